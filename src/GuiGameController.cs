using UnityEngine;

public class GuiGameController : MonoBehaviour {
	void OnGUI () {
		// Scale GUI 2D graphics to fit the screen
		GUI.matrix = Matrix4x4.Scale(new Vector3(Screen.width/1024.0f, Screen.height/768.0f, 1));
		
		GUI.Box(new Rect(0,-4,1024,30),string.Empty);
		GUILayout.Label("Game Controller example");
		// Back to main menu button
	
		if (GUI.Button(new Rect(412, 30, 200, 50), "Main menu")) {
			// The StartMenu scene must be in the build for this to load.
			Application.LoadLevel("StartMenu");
		}

	}
	
}
