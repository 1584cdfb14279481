using System;
using UnityEngine;

/// <summary>
/// The host's part: settings from the environment, the scenes registered, the first scene loaded,
/// then one input line at a time (see Commands) until the input ends or the game quits.
/// </summary>
public static class Program {
	
	public static int Main (string[] args) {
		Host.PrefsPath = Setting("DINO_PREFS", "playerprefs.txt");
		GooglePlayDownloader.ExpansionPath = Setting("DINO_EXPANSION_PATH", null);
		string firstScene = Setting("DINO_FIRST_SCENE", "InitialStartUp");
		Host.GyroSupported = Setting("DINO_GYRO", null) != null;
		
		Scenes.RegisterAll();
		Application.LoadLevel(firstScene);
		Host.Step();
		
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null) {
			if (!Commands.Run(line)) {
				Console.WriteLine("? " + line.Trim() + "   (tap x y | drag x1 y1 x2 y2 [frames] | key name | wait seconds | tilt x y z | show)");
			}
			Host.Step(3);
		}
		if (Host.QuitRequested) {
			Console.WriteLine("quit");
		}
		// as Unity does when the application quits
		PlayerPrefs.Save();
		return 0;
	}
	
	static string Setting (string name, string fallback) {
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}
}
