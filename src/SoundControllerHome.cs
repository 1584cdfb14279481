using UnityEngine;

public class SoundControllerHome : MonoBehaviour {

	public AudioSource bgSound;
	// Use this for initialization
	void Start () {
		// Sets the global listener volume for the whole scene, so every audio source is scaled,
		// not only bgSound.
		AudioListener.volume = 0.4f;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void playBgSound(){

		bgSound.Play();

	}

}
