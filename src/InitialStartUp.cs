/*
 * Runs the startup sequence. Awake activates the StartFlurry singleton; then, only when no
 * persistent "isFirstLaunch" marker object exists, Start creates one and checks for the Play
 * expansion (OBB) file, fetching it if absent, before the intro video plays and Home loads. Escape
 * quits at any time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class InitialStartUp : MonoBehaviour {
	public string videoFilename;
	public string videoFilenameAndroid;
	
	private string nextScene = "Home";
	private string expPath;
	
	private bool alreadyLogged = false;
	
	private bool downloadStarted = false;
	
	void Awake () {
		MonoSingleton<StartFlurry>.Instance.Activate();
	}
	
	void Start () {		
		// The marker survives scene loads through DontDestroyOnLoad, so returning to this scene
		// later finds it and skips the startup work.
		if(GameObject.Find("isFirstLaunch") == null)
        {
            // Its first launch
            GameObject go = new GameObject("isFirstLaunch");
            DontDestroyOnLoad(go);
			
			StartCoroutine("initRoutineAndroid");
        }
	}

	void Update () {
	
	}
	
	protected void init () {
	}
	
	protected IEnumerator initRoutine () {
		Handheld.PlayFullScreenMovie(videoFilename, Color.black, FullScreenMovieControlMode.CancelOnInput,  FullScreenMovieScalingMode.AspectFit);
		CameraFade.StartAlphaFade( Color.black, true, 4f);
		yield return new WaitForSeconds(1f);
		ChangeLevel.LoadLevel("Home");
	}
	
	void LateUpdate () {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			Application.Quit();
		}
	}
	
	protected IEnumerator initRoutineAndroid () {
		expPath = GooglePlayDownloader.GetExpansionFilePath();
		
		if (expPath == null) {
			EtceteraAndroid.showAlert ("Error", "External storage is not available!", "Ok");
		}
		else {
			//controllo se esiste il file obb
			string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
 			string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
			
			
			if (!alreadyLogged) {
				alreadyLogged = true;
				if (mainPath != null) {
					StartCoroutine(loadLevel());
				}
			}
			
			// With no main OBB, FetchOBB is called and loadLevel still runs; its one-second wait
			// is followed by a second check of the path.
			if (mainPath == null) {
				GooglePlayDownloader.FetchOBB();
				StartCoroutine(loadLevel());
			}
		}
	
		yield return null;
	}
		
		
	
	protected IEnumerator loadLevel () {
		
		yield return new WaitForSeconds(1f);
		string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
		
		// If the main OBB is still missing after the wait, the app logs an error and quits instead
		// of loading Home.
		if (mainPath == null) {
			Debug.LogError("MainOBBPAth is NULL! Exiting...");
			Application.Quit();
			yield break;
		}
		
		//finito, ora parte il video e il caricamento della prima scena
		
		Handheld.PlayFullScreenMovie(videoFilenameAndroid, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
		CameraFade.StartAlphaFade( Color.black, true, 4f);
		yield return new WaitForSeconds(1f);
		ChangeLevel.LoadLevel("Home");
		
	}
}
