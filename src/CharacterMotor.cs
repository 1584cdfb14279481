using UnityEngine;

/// <summary>
/// Base of the dinosaur motors. A controller writes what it wants (desiredMovementDirection in the
/// character's local space, desiredFacingDirection in world space, shouldInstantStop); the motor
/// subclass reads it every frame, moves and turns the body and reports grounded and jumping.
/// </summary>
public abstract class CharacterMotor : MonoBehaviour {

	public float maxForwardSpeed = 6.0f;
	/// <summary>
	/// Largest change of speed per frame while speeding up; braking may use three times as much.
	/// </summary>
	public float maxVelocityChange = 0.5f;
	public float gravity = 9.81f;
	public bool canJump = false;
	public float jumpHeight = 2.0f;

	/// <summary>
	/// Set by the motor from its last move.
	/// </summary>
	[HideInInspector]
	public bool grounded = false;
	[HideInInspector]
	public bool jumping = false;

	/// <summary>
	/// Set by fermati; the motor zeroes its velocity once and clears it.
	/// </summary>
	[HideInInspector]
	public bool shouldInstantStop = false;

	/// <summary>
	/// Turns the wanted movement before the facing is computed; identity for models whose
	/// forward is the z axis.
	/// </summary>
	protected Quaternion alignCorrection = Quaternion.identity;

	private Vector3 movementDirection = Vector3.zero;
	private Vector3 facingDirection = Vector3.zero;

	/// <summary>
	/// Local-space direction, magnitude 0 (stand) to 1 (full speed); longer vectors are cut to 1.
	/// </summary>
	public Vector3 desiredMovementDirection {
		get { return movementDirection; }
		set { movementDirection = Taglia(value); }
	}

	/// <summary>
	/// World-space direction to face; magnitude 1 overrides the movement direction completely,
	/// zero lets the body turn where it walks.
	/// </summary>
	public Vector3 desiredFacingDirection {
		get { return facingDirection; }
		set { facingDirection = Taglia(value); }
	}

	private static Vector3 Taglia(Vector3 v) {
		return v.magnitude > 1 ? v.normalized : v;
	}

	/// <summary>
	/// World-space velocity wanted: the movement direction turned by the body's rotation, at
	/// maxForwardSpeed times its magnitude.
	/// </summary>
	public Vector3 desiredVelocity {
		get {
			return transform.rotation * (movementDirection * maxForwardSpeed);
		}
	}
}
