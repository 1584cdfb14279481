/*
 * Plays the intro movie once per application run: the first load creates a persistent marker
 * object, and later loads of this scene find it and skip. A 4 s black alpha fade starts with the
 * movie, and background music starts a second later.
 */
using UnityEngine;
using System.Collections;

#region Public Class PlayVideo : UnityEngine.MonoBehaviour
public class PlayVideo : MonoBehaviour{
	
	public string videoFilename;
	
	// Use this for initialization
	void Start () {
		if(GameObject.Find("isFirstLaunch") == null)
		{
			GameObject firstLaunch = new GameObject("isFirstLaunch");
			DontDestroyOnLoad(firstLaunch);
			StartCoroutine("initRoutine");
		}
	}
	
	void Update(){
		
	}
	
	protected IEnumerator initRoutine(){
		Handheld.PlayFullScreenMovie(videoFilename, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
		CameraFade.StartAlphaFade(Color.black, true, 4f);
		yield return new WaitForSeconds(1.0f);
		SoundControllerHome sc = GameObject.Find("Sounds").GetComponent<SoundControllerHome>();
		sc.playBgSound();
	}
}
#endregion
