/*
 * Empty component; it adds no fields or behaviour of its own.
 */
using UnityEngine;

#region public class Scheda : UnityEngine.MonoBehaviour
public class Scheda : MonoBehaviour {
}
#endregion
