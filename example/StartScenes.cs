using UnityEngine;

/// <summary>
/// The start-up scenes: InitialStartUp (the Android start: expansion file, intro video, Home) and PlayVideo
/// (intro video, then the background music of "Sounds").
/// </summary>
public static class StartScenes {
	
	public static void InitialStartUp () {
		InitialStartUp start = new GameObject("InitialStartUp").AddComponent<InitialStartUp>();
		start.videoFilename = "intro.mp4";
		start.videoFilenameAndroid = "intro_android.mp4";
	}
	
	public static void PlayVideo () {
		new GameObject("PlayVideo").AddComponent<PlayVideo>().videoFilename = "intro.mp4";
		
		GameObject sounds = new GameObject("Sounds");
		AudioSource bg = sounds.AddComponent<AudioSource>();
		bg.playOnAwake = false;
		bg.loop = true;
		bg.clip = AudioClip.CreateSilent("musica_home", 60f);
		sounds.AddComponent<SoundControllerHome>().bgSound = bg;
	}
}
