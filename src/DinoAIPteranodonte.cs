/*
 * Adds no members of its own, so it behaves exactly as the inherited DinoAISimple.
 */
using UnityEngine;

public class DinoAIPteranodonte : DinoAISimple {

}
