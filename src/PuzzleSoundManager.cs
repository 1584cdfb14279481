/*
 * Holds the puzzle's four audio sources; Puzzle plays explode and sottofondo during its intro.
 */
using UnityEngine;

public class PuzzleSoundManager : MonoBehaviour {
	
	public AudioSource sottofondo;
	public AudioSource errore;
	public AudioSource pezzoOk;
	public AudioSource explode;

	void Start () {
	
	}
	

	void Update () {
	
	}

   
}
