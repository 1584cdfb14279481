using UnityEngine;

/// <summary>
/// Every scene that the code loads, by name, with the function that lays it out.
/// </summary>
public static class Scenes {
	
	public static void RegisterAll () {
		Host.RegisterScene("InitialStartUp", StartScenes.InitialStartUp);
		Host.RegisterScene("PlayVideo", StartScenes.PlayVideo);
		Host.RegisterScene("Home", HomeScene.Layout);
		HomeScene.RegisterResources();
		Host.RegisterScene("PuzzleScene", PuzzleScene.Layout);
		PuzzleScene.RegisterResources();
		Host.RegisterScene("Mondo1", WorldScenes.Mondo1);
		Host.RegisterScene("Mondo2", WorldScenes.Mondo2);
		Host.RegisterScene("Mondo3", WorldScenes.Mondo3);
		WorldScenes.RegisterResources();
	}
}
