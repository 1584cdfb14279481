using UnityEngine;

/// <summary>
/// On-screen vertical slider, on a GUI object with a collider (UICamera sends it OnPress and
/// OnDrag). The vertical part of the drag moves the knob (centerPoint) up or down by the dragged
/// pixels, up to raggio, and sends OnJoystickVertical(knob offset / raggio, -1 to 1) upwards
/// (JoystickControl, on this object or a parent). Releasing brings the knob back and sends zero.
/// </summary>
public class JoystickVertical : MonoBehaviour {

	public Transform centerPoint;
	/// <summary>
	/// Knob travel, in pixels, that means full deflection.
	/// </summary>
	public float raggio = 60.0f;

	private Vector3 restPosition;
	private float dragged;

	void Start()
	{
		// Taken at Start, so a knob assigned after Awake counts too.
		if (centerPoint != null) {
			restPosition = centerPoint.localPosition;
		}
	}

	void OnPress(bool pressed)
	{
		dragged = 0;
		Apply(0);
	}

	void OnDrag(Vector2 delta)
	{
		dragged += delta.y;
		Apply(Mathf.Clamp(dragged, -raggio, raggio));
	}

	private void Apply(float offset)
	{
		if (centerPoint != null) {
			centerPoint.localPosition = restPosition + new Vector3(0, offset, 0);
		}
		SendMessageUpwards("OnJoystickVertical", offset / raggio, SendMessageOptions.DontRequireReceiver);
	}
}
