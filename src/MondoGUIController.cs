using UnityEngine;

/// <summary>
/// The world GUI's state, on the GUI root: its widgets (ActionButton, GyroButton, BarraFelicita,
/// ActionAnnulla) must be below it, since they are reached by messages broadcast down from here.
///
/// Active: the widgets are shown (OnGUIActivated) and the buttons that are on take clicks. With no
/// touch for inactivityTimeout seconds the GUI deactivates (OnGUIDeactivated: faded to
/// animDeactiveAlpha, no clicks); the end of a touch, or an ActionButton turning on, activates it
/// again.
///
/// Paused (PauseInteractivity, while the dino performs an action): the GUI deactivates and stays so
/// until ResumeInteractivity; both raise the events of the same names (JoystickControl) and
/// broadcast the messages of the same names (ActionAnnulla).
/// </summary>
public class MondoGUIController : MonoBehaviour {

	public delegate void GUIEventHandler();

	public event GUIEventHandler OnPauseInteractivity;
	public event GUIEventHandler OnResumeInteractivity;

	public float animActiveDuration = 0.3f;
	public float animDeactiveDuration = 1.0f;
	public float animDeactiveAlpha = 0.3f;
	public float animPauseDuration = 0.3f;
	/// <summary>
	/// Seconds without a touch before the GUI fades.
	/// </summary>
	public float inactivityTimeout = 5.0f;

	public ActionButton actionButtonBevi;
	public ActionButton actionButtonErba;
	public ActionButton actionButtonDormi;
	public ActionButton actionButtonCarne;
	public ActionButton actionButtonAmichetto;

	private bool active = false;
	private bool paused = false;
	private float lastActivity;

	void Start()
	{
		Activate();
	}

	/// <summary>
	/// Runs after UICamera has handled the touch, so the tap that wakes a faded GUI (on its
	/// release) is not also a click on a faded button; a held touch keeps an active GUI awake.
	/// </summary>
	void LateUpdate()
	{
		if (Input.GetMouseButtonUp(0)) {
			Activate();
		} else if (Input.GetMouseButton(0)) {
			if (active) {
				lastActivity = Time.time;
			}
		} else if (active && Time.time - lastActivity > inactivityTimeout) {
			Deactivate();
		}
	}

	public bool IsActive()
	{
		return active;
	}

	public bool IsInteractivityPaused()
	{
		return paused;
	}

	/// <summary>
	/// Shows the widgets and restarts the inactivity count; does nothing while paused.
	/// </summary>
	public void Activate()
	{
		if (paused) {
			return;
		}
		lastActivity = Time.time;
		if (active) {
			return;
		}
		active = true;
		BroadcastMessage("OnGUIActivated", SendMessageOptions.DontRequireReceiver);
	}

	public void PauseInteractivity()
	{
		paused = true;
		Deactivate();
		if (OnPauseInteractivity != null) {
			OnPauseInteractivity();
		}
		BroadcastMessage("OnPauseInteractivity", SendMessageOptions.DontRequireReceiver);
	}

	public void ResumeInteractivity()
	{
		if (!paused) {
			return;
		}
		paused = false;
		if (OnResumeInteractivity != null) {
			OnResumeInteractivity();
		}
		BroadcastMessage("OnResumeInteractivity", SendMessageOptions.DontRequireReceiver);
		Activate();
	}

	private void Deactivate()
	{
		if (!active) {
			return;
		}
		active = false;
		BroadcastMessage("OnGUIDeactivated", SendMessageOptions.DontRequireReceiver);
	}
}
