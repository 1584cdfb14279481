/*
 * Stores the latest joystick values passed to OnJoystick and OnJoystickVertical in static fields,
 * so any code can read them through GetPosition or GetPosition3. It fades this object and the
 * joystick center points out on the GUI controller's pause event and back in on resume.
 */
using UnityEngine;

public class JoystickControl : MonoBehaviour {
	
	/// <summary>
	/// These fields are static, so every instance writes the same values and the latest message
	/// wins. The values start at zero and stay until the next message.
	/// </summary>
	private static Vector2 lastDelta;
	private static float lastDeltaVertical;

	private MondoGUIController guiController;
	private Joystick joystick;
	private JoystickVertical joystickVertical;
		
	void OnJoystick(Vector2 delta) {
		lastDelta = delta;
	}
	
	void OnJoystickVertical(float vertical) {
		lastDeltaVertical = vertical;
	}
	
	public static Vector2 GetPosition(){
		return lastDelta;	
	}
	
	public static Vector3 GetPosition3(){
		// Packs the vertical value into z, next to the planar x and y delta.
		return new Vector3(lastDelta.x, lastDelta.y, lastDeltaVertical);	
	}
	
	void Awake () {
		guiController = (MondoGUIController) FindObjectOfType(typeof(MondoGUIController));
		if(guiController == null) Debug.LogError("Impossibile trovare MondoGUIController");
		
		joystick = GetComponent<Joystick>();
		joystickVertical = GetComponent<JoystickVertical>();

		guiController.OnPauseInteractivity += new MondoGUIController.GUIEventHandler(OnPauseInteractivityHandler);
		guiController.OnResumeInteractivity += new MondoGUIController.GUIEventHandler(OnResumeInteractivityHandler);		
	}
	
	void OnPauseInteractivityHandler() {
		TweenAlpha.Begin(gameObject, guiController.animPauseDuration, 0);
		// A center point fades only when the matching joystick component sits on this object.
		if(joystick != null) TweenAlpha.Begin(joystick.centerPoint.gameObject, guiController.animPauseDuration, 0);
		if(joystickVertical != null) TweenAlpha.Begin(joystickVertical.centerPoint.gameObject, guiController.animPauseDuration, 0);
	}
	
	void OnResumeInteractivityHandler() {
		TweenAlpha.Begin(gameObject, guiController.animPauseDuration, 1);
		if(joystick != null) TweenAlpha.Begin(joystick.centerPoint.gameObject, guiController.animPauseDuration, 1);
		if(joystickVertical != null) TweenAlpha.Begin(joystickVertical.centerPoint.gameObject, guiController.animPauseDuration, 1);
	}
}
