/*
 * Turns releases of Escape (the Android back key) into single- and double-press actions. A first
 * press lets BackButtonEvent subscribers handle it, or else shows a toast. A second press within
 * the timeout raises DoubleBackButtonEvent and, by default, quits.
 */
using UnityEngine;

public class ExitWithBackButton : MonoBehaviour {
	public delegate bool BackButtonEventHandler();

	public event BackButtonEventHandler BackButtonEvent;
	public event BackButtonEventHandler DoubleBackButtonEvent;

	public bool autoQuitOnDoubleBackButton = true;

	private float lastPressed;
	private float doubleBackTimeout = 1.0f;

	void Start () {
		// Starting one timeout in the past means a press at Time.time 0 counts as single, because
		// 0 < -1 + 1 is false.
		lastPressed = -doubleBackTimeout;
	}

	void LateUpdate () {
		if (Input.GetKeyUp (KeyCode.Escape)) {
			if (Time.time < lastPressed + doubleBackTimeout) {
				if (DoubleBackButtonEvent != null)
					DoubleBackButtonEvent();
				if (autoQuitOnDoubleBackButton)
					OnDoubleBackButton();
				
				lastPressed = Time.time;
			} else {
				bool eventHandled = false;
				if (BackButtonEvent != null)
					eventHandled = BackButtonEvent();
				// lastPressed moves only when no subscriber returns true, so a handled press never
				// opens the double-press window.
				if (!eventHandled) {
					OnBackButton();
					lastPressed = Time.time;
				}
			}
		}
	}

	void OnBackButton () {
		print("OnBackButton");
		
		EtceteraAndroid.showToast("Premi indietro un'altra volta per uscire dall'applicazione", true);
	}

	void OnDoubleBackButton () {
		print("OnDoubleBackButton");

		Application.Quit();
	}
}
