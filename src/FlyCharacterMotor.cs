using UnityEngine;

/// <summary>
/// Motor of the flying dinosaur. On the ground (TERRA) it walks like NormalCharacterMotor; Takeoff
/// lifts it to flyHeight above the ground it left, Fly keeps it there (the vertical wish of the
/// controller moves it up or down) without gravity, Land lets it sink until it touches the ground
/// and Walk returns to TERRA. DinoAIPteranodonteAddon chooses when.
/// </summary>
[RequireComponent (typeof (CharacterController))]
public class FlyCharacterMotor : CharacterMotor {

	public enum FlyState
	{
		TERRA,
		TAKEOFF,
		FLY,
		LAND
	}

	public float maxRotationSpeed = 270.0f;
	/// <summary>
	/// Height above the take-off ground that the flight keeps.
	/// </summary>
	public float flyHeight = 6.0f;
	public float takeoffSpeed = 4.0f;
	public float landSpeed = 3.0f;
	/// <summary>
	/// Highest vertical speed while flying, reached when the wanted height is far away or the
	/// vertical wish is full.
	/// </summary>
	public float maxVerticalSpeed = 3.0f;

	private CharacterController controller;
	private FlyState state = FlyState.TERRA;
	private float groundHeight;
	private bool firstframe = true;

	public FlyState State {
		get { return state; }
	}

	public void Takeoff()
	{
		groundHeight = transform.position.y;
		state = FlyState.TAKEOFF;
	}

	public void Fly()
	{
		state = FlyState.FLY;
	}

	public void Land()
	{
		state = FlyState.LAND;
	}

	public void Walk()
	{
		state = FlyState.TERRA;
	}

	private void OnEnable()
	{
		controller = GetComponent<CharacterController>();
		firstframe = true;
	}

	void Update()
	{
		UpdateFacingDirection();
		UpdateVelocity();
	}

	void UpdateFacingDirection()
	{
		float controlAmount = desiredFacingDirection.magnitude;
		Vector3 movement = (transform.rotation * desiredMovementDirection) * (1 - controlAmount) + desiredFacingDirection * controlAmount;
		// Only the heading turns: the body never pitches, even when climbing.
		movement = Util.ProjectOntoPlane(movement, Vector3.up);
		movement = alignCorrection * movement;
		if (movement.sqrMagnitude > 0.01f) {
			Vector3 delta = Util.ConstantSlerp(transform.forward, movement, maxRotationSpeed * Time.deltaTime);
			delta = Util.ProjectOntoPlane(delta, Vector3.up);
			Quaternion rotation = new Quaternion();
			rotation.SetLookRotation(delta, Vector3.up);
			transform.rotation = rotation;
		}
	}

	void UpdateVelocity()
	{
		if (controller == null) {
			return;
		}

		Vector3 velocity = controller.velocity;
		if (firstframe) {
			velocity = Vector3.zero;
			firstframe = false;
		}

		// The planar part speeds up and brakes as on the ground, in every state.
		Vector3 planar = Util.ProjectOntoPlane(velocity, Vector3.up);
		Vector3 desiredPlanar = Util.ProjectOntoPlane(desiredVelocity, Vector3.up);
		Vector3 velocityChange = desiredPlanar - planar;
		float maxChange = desiredPlanar.sqrMagnitude < planar.sqrMagnitude ? maxVelocityChange * 3 : maxVelocityChange;
		if (velocityChange.magnitude > maxChange) {
			velocityChange = velocityChange.normalized * maxChange;
		}
		planar += velocityChange;

		if (shouldInstantStop) {
			planar = Vector3.zero;
			shouldInstantStop = false;
		}

		float vertical = velocity.y;
		jumping = false;

		switch (state) {
		case FlyState.TERRA:
			if (grounded) {
				vertical = 0;
				if (canJump && Input.GetButton("Jump")) {
					vertical = Mathf.Sqrt(2 * jumpHeight * gravity);
					jumping = true;
				}
			}
			vertical -= gravity * Time.deltaTime;
			break;
		case FlyState.TAKEOFF:
			// Climbs at takeoffSpeed until the flight height, then holds it.
			vertical = transform.position.y < groundHeight + flyHeight ? takeoffSpeed : 0;
			break;
		case FlyState.FLY:
			// The vertical wish moves the flight height; with none it is pulled back towards it.
			float wish = desiredVelocity.y / Mathf.Max(maxForwardSpeed, 0.0001f);
			if (Mathf.Abs(wish) > 0.01f) {
				groundHeight = transform.position.y - flyHeight;
				vertical = wish * maxVerticalSpeed;
			} else {
				float diff = groundHeight + flyHeight - transform.position.y;
				vertical = Mathf.Clamp(diff, -maxVerticalSpeed, maxVerticalSpeed);
			}
			break;
		case FlyState.LAND:
			// Keeps pushing down, so the move touching the ground reports it (isGrounded).
			vertical = -landSpeed;
			break;
		}

		Vector3 currentVelocity = planar + Vector3.up * vertical;
		CollisionFlags flags = controller.Move(currentVelocity * Time.deltaTime);
		grounded = (flags & CollisionFlags.Below) != 0;
	}
}
