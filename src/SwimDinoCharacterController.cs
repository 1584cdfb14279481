using UnityEngine;

/// <summary>
/// DinoCharacterController for swimmers: targets are reached in three dimensions, and with
/// neverStopToTarget the dino keeps pushing into the target instead of stopping on it (so two
/// bodies really collide). The swim motor turns the body only through its push, so voltaVerso
/// turns it here with a yaw torque on the Rigidbody.
/// </summary>
public class SwimDinoCharacterController : DinoCharacterController {

	public bool neverStopToTarget = false;
	/// <summary>
	/// Yaw torque per unit of mass used to face the voltaVerso object or point.
	/// </summary>
	public float coppiaVoltaVerso = 2.0f;

	protected override Vector3 Distanza(Vector3 point)
	{
		return point - transform.position;
	}

	protected override void OnArrivato(Vector3 diff)
	{
		if (!neverStopToTarget) {
			base.OnArrivato(diff);
			return;
		}
		// Full push straight into the target, whatever the distance.
		if (diff.sqrMagnitude > 0.0001f) {
			SetWorldMovement(diff.normalized);
		}
	}

	void FixedUpdate()
	{
		if (!hasFacing || rigidbody == null) {
			return;
		}
		Vector3 dir = FacingDirection();
		if (dir == Vector3.zero) {
			return;
		}
		// Positive yaw turns the nose to the right; a target behind gets the full torque.
		float side = Vector3.Dot(transform.right, dir);
		if (Vector3.Dot(transform.forward, dir) < 0) {
			side = side >= 0 ? 1 : -1;
		}
		rigidbody.AddRelativeTorque(Vector3.up * side * coppiaVoltaVerso * rigidbody.mass);
	}
}
