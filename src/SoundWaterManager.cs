using UnityEngine;

public class SoundWaterManager : MonoBehaviour {
	
	// Oggetto che riproduce il suono dello schizzo d'acqua
	public GameObject splashSound ; 
	   
	// Use this for initialization
	private void Start () {
	
	}
	
	// Update is called once per frame
	private void Update () {
	
	}
	
	// Funzione richiamata ogni volta che un dinosauro entra nell'acqua
	public void OnTriggerEnter(Collider otherObject) {
		// Only colliders carrying DinoInfo splash; anything else entering is ignored.
		if (otherObject.GetComponent<DinoInfo>()) {
			
			// The one shared source moves here, so overlapping entries restart the sound.
			splashSound.transform.position = otherObject.transform.position;
			splashSound.audio.Play();
			
		}
	}
	
	// Funzione richiamata ogni volta che un dinosauro esce dall'acqua
	public void OnTriggerExit(Collider otherObject) {
		if (otherObject.GetComponent<DinoInfo>()) {
			
			
		}

	}
		
	
}
