using UnityEngine;

/// <summary>
/// On-screen stick, on a GUI object with a collider (UICamera sends it OnPress and OnDrag). The
/// drag moves the knob (centerPoint) away from its rest position by the dragged pixels, up to
/// raggio, and sends OnJoystick(knob offset / raggio) upwards (JoystickControl, on this object or
/// a parent): x right, y up, length up to 1. Releasing brings the knob back and sends zero.
/// </summary>
public class Joystick : MonoBehaviour {

	public Transform centerPoint;
	/// <summary>
	/// Knob travel, in pixels, that means full deflection.
	/// </summary>
	public float raggio = 60.0f;

	private Vector3 restPosition;
	private Vector2 dragged;

	void Start()
	{
		// Taken at Start, so a knob assigned after Awake counts too.
		if (centerPoint != null) {
			restPosition = centerPoint.localPosition;
		}
	}

	void OnPress(bool pressed)
	{
		dragged = Vector2.zero;
		Apply(Vector2.zero);
	}

	void OnDrag(Vector2 delta)
	{
		dragged += delta;
		Vector2 offset = dragged;
		if (offset.magnitude > raggio) {
			offset = offset.normalized * raggio;
		}
		Apply(offset);
	}

	private void Apply(Vector2 offset)
	{
		if (centerPoint != null) {
			centerPoint.localPosition = restPosition + new Vector3(offset.x, offset.y, 0);
		}
		SendMessageUpwards("OnJoystick", offset / raggio, SendMessageOptions.DontRequireReceiver);
	}
}
