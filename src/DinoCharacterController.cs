using UnityEngine;

/// <summary>
/// Steers the CharacterMotor on the same object. With a target (vaiVerso) it walks there, slowing
/// down near it and stopping within distanzaArrivo; without one it follows the joystick
/// (JoystickControl), pushed directions being relative to the main camera, unless the joystick is
/// disabled. voltaVerso keeps the body turned towards an object or a point until resetVoltaVerso,
/// also while walking elsewhere (it then walks sideways or backwards).
/// </summary>
public class DinoCharacterController : MonoBehaviour {

	/// <summary>
	/// A target closer than this counts as reached.
	/// </summary>
	public float distanzaArrivo = 0.3f;
	/// <summary>
	/// Within this distance from the target the speed falls with the distance, down to
	/// velocitaMinima of the top speed.
	/// </summary>
	public float distanzaRallentamento = 2.0f;
	public float velocitaMinima = 0.3f;
	/// <summary>
	/// Joystick values shorter than this are read as zero.
	/// </summary>
	public float zonaMorta = 0.1f;

	protected CharacterMotor motor;
	protected bool joystickEnabled = true;

	protected bool hasTarget = false;
	protected GameObject targetObject;
	protected Vector3 targetPoint;

	protected bool hasFacing = false;
	protected GameObject facingObject;
	protected Vector3 facingPoint;

	/// <summary>
	/// The dino walks to the object, following it if it moves.
	/// </summary>
	public void vaiVerso(GameObject target)
	{
		targetObject = target;
		targetPoint = target.transform.position;
		hasTarget = true;
	}

	public void vaiVerso(Vector3 target)
	{
		targetObject = null;
		targetPoint = target;
		hasTarget = true;
	}

	/// <summary>
	/// The dino keeps facing the object, following it if it moves.
	/// </summary>
	public void voltaVerso(GameObject target)
	{
		facingObject = target;
		facingPoint = target.transform.position;
		hasFacing = true;
	}

	public void voltaVerso(Vector3 point)
	{
		facingObject = null;
		facingPoint = point;
		hasFacing = true;
	}

	/// <summary>
	/// The body turns again where it walks.
	/// </summary>
	public void resetVoltaVerso()
	{
		hasFacing = false;
		facingObject = null;
		if (GetMotor() != null) {
			motor.desiredFacingDirection = Vector3.zero;
		}
	}

	/// <summary>
	/// Drops the target and stops dead in the motor's next step.
	/// </summary>
	public void fermati()
	{
		hasTarget = false;
		targetObject = null;
		if (GetMotor() != null) {
			motor.desiredMovementDirection = Vector3.zero;
			motor.shouldInstantStop = true;
		}
	}

	/// <summary>
	/// Drops the target and lets the motor brake.
	/// </summary>
	public void fermatiPiano()
	{
		hasTarget = false;
		targetObject = null;
		if (GetMotor() != null) {
			motor.desiredMovementDirection = Vector3.zero;
		}
	}

	public void enableJoystick(bool enable)
	{
		joystickEnabled = enable;
	}

	/// <summary>
	/// True with no target left (reached or dropped) or when within distanzaArrivo of it.
	/// </summary>
	public bool isArrivato()
	{
		if (!hasTarget) {
			return true;
		}
		return Distanza(TargetPosition()).magnitude <= distanzaArrivo;
	}

	protected virtual void Update()
	{
		if (GetMotor() == null) {
			return;
		}

		if (hasTarget) {
			Vector3 diff = Distanza(TargetPosition());
			float distance = diff.magnitude;
			if (distance <= distanzaArrivo) {
				OnArrivato(diff);
			} else {
				float speed = Mathf.Clamp(distance / distanzaRallentamento, velocitaMinima, 1f);
				SetWorldMovement(diff / distance * speed);
			}
		} else if (joystickEnabled) {
			SetWorldMovement(JoystickDirection());
		} else {
			motor.desiredMovementDirection = Vector3.zero;
		}

		if (hasFacing) {
			motor.desiredFacingDirection = FacingDirection();
		}
	}

	/// <summary>
	/// On the target: the target is dropped and the motor brakes.
	/// </summary>
	protected virtual void OnArrivato(Vector3 diff)
	{
		hasTarget = false;
		targetObject = null;
		motor.desiredMovementDirection = Vector3.zero;
	}

	/// <summary>
	/// From the dino to the point, on the ground plane: walkers ignore heights.
	/// </summary>
	protected virtual Vector3 Distanza(Vector3 point)
	{
		Vector3 diff = point - transform.position;
		diff.y = 0;
		return diff;
	}

	protected Vector3 TargetPosition()
	{
		if (targetObject != null) {
			targetPoint = targetObject.transform.position;
		}
		return targetPoint;
	}

	/// <summary>
	/// Unit direction on the ground plane towards the facing object or point, zero when on it.
	/// </summary>
	protected Vector3 FacingDirection()
	{
		if (facingObject != null) {
			facingPoint = facingObject.transform.position;
		}
		Vector3 dir = facingPoint - transform.position;
		dir.y = 0;
		if (dir.sqrMagnitude < 0.0001f) {
			return Vector3.zero;
		}
		return dir.normalized;
	}

	/// <summary>
	/// The joystick's x and y as a world direction seen from the main camera (up on the stick
	/// walks away from the camera), its vertical value as world up.
	/// </summary>
	protected Vector3 JoystickDirection()
	{
		Vector3 input = JoystickControl.GetPosition3();
		Vector2 planar = new Vector2(input.x, input.y);
		if (planar.magnitude < zonaMorta) {
			planar = Vector2.zero;
		}
		float vertical = Mathf.Abs(input.z) < zonaMorta ? 0 : input.z;

		Vector3 forward = Vector3.forward;
		Camera cam = Camera.main;
		if (cam != null) {
			forward = cam.transform.forward;
			forward.y = 0;
			if (forward.sqrMagnitude < 0.0001f) {
				// Looking straight down: the camera's up is where the stick's up points.
				forward = cam.transform.up;
				forward.y = 0;
			}
			forward = forward.sqrMagnitude < 0.0001f ? Vector3.forward : forward.normalized;
		}
		Vector3 right = new Vector3(forward.z, 0, -forward.x);

		return right * planar.x + forward * planar.y + Vector3.up * vertical;
	}

	/// <summary>
	/// The motor wants its movement in local space.
	/// </summary>
	protected void SetWorldMovement(Vector3 world)
	{
		motor.desiredMovementDirection = Quaternion.Inverse(transform.rotation) * world;
	}

	protected CharacterMotor GetMotor()
	{
		if (motor == null) {
			motor = GetComponent<CharacterMotor>();
		}
		return motor;
	}
}
