using UnityEngine;

// Require a character controller to be attached to the same game object
[RequireComponent (typeof (CharacterController))]
public class NormalCharacterMotor : CharacterMotor {
	
	private CharacterController controller;
	public float maxRotationSpeed = 270.0f;
	private bool firstframe = true;
		
	private void OnEnable()
	{
		
		controller = GetComponent(typeof(CharacterController)) as CharacterController;
		firstframe = true;
	}
	
	void UpdateFacingDirection() {
		// Calculate how fast we should be moving		
		float controlAmount = desiredFacingDirection.magnitude;
		// With no facing input, the local movement direction steers. Full facing input (magnitude
		// 1) makes the facing direction take over.
		Vector3 movement =	( transform.rotation * desiredMovementDirection ) * (1 - controlAmount) +  
				(desiredFacingDirection) * controlAmount;
		// Flattening onto the character's own up plane keeps turning from ever pitching the body.
		movement = Util.ProjectOntoPlane(movement, transform.up);
		movement = alignCorrection * movement;
		// Move the controller
		if (movement.sqrMagnitude > 0.01f)
		{
			// The turn per frame is capped at maxRotationSpeed * Time.deltaTime; 270 at 60 fps
			// allows 4.5 per frame.
			Vector3 delta = Util.ConstantSlerp(transform.forward, movement, maxRotationSpeed * Time.deltaTime);
			delta = Util.ProjectOntoPlane(delta, transform.up);
			Quaternion rotation = new Quaternion();
			rotation.SetLookRotation(delta, transform.up); 
			transform.rotation = rotation;
			
			
		}

		
	}
	
	void UpdateVelocity() {
		if (controller == null) {
			return;
		}
		
		
		Vector3 velocity = controller.velocity;
		
		// Right after enabling, the controller's leftover velocity is ignored.
		if (firstframe) {
			velocity = Vector3.zero;
			firstframe = false;
		}
		if (grounded == true) {
			
			// On ground the vertical part is dropped, so built-up fall speed does not carry into
			// walking.
			velocity = Util.ProjectOntoPlane(velocity, transform.up);
		}
		Vector3 currentVelocity = velocity;
		jumping = false;
		if (grounded == true) {
			 
			// Calculate the delta velocity.
			Vector3 velocityChange = (desiredVelocity - velocity);
			//if we are reducing our speed, apply some amplification
			if (desiredVelocity.sqrMagnitude < velocity.sqrMagnitude) {
				// Braking may change speed three times faster than speeding up.
				if (velocityChange.magnitude > maxVelocityChange * 3) {
					velocityChange = velocityChange.normalized * maxVelocityChange * 3;
				}
			}
			else if (velocityChange.magnitude > maxVelocityChange) {
				velocityChange = velocityChange.normalized * maxVelocityChange;
			}
			currentVelocity += velocityChange;
			
			if (shouldInstantStop) {
				currentVelocity = Vector3.zero;
				shouldInstantStop = false;
			}
			// Jump! Only jumps when on ground.
			// Override the above movement code.
			if (canJump && Input.GetButton("Jump")) {
				// sqrt(2 * h * g) is the launch speed that peaks at height h; h = 2, g = 9.81
				// gives about 6.26.
				currentVelocity += transform.up * Mathf.Sqrt(2 * jumpHeight * gravity);
				jumping = true;
			}
		}
		
		// Apply gravity.
		currentVelocity += transform.up * -gravity * Time.deltaTime;
		
		// Delta time once more to ramp gravity, once for gravity increase, other for velocity.
		if (jumping) {
			// On the jump frame half of the gravity step is given back, leaving -gravity *
			// deltaTime / 2.
			currentVelocity -= transform.up * -gravity * Time.deltaTime / 2;
		}
		CollisionFlags flags = controller.Move(currentVelocity * Time.deltaTime);
		// Grounded comes only from this move and is read on the next frame.
		grounded = (flags & CollisionFlags.Below) != 0;
		
	}
	
	void Update() {
		UpdateFacingDirection();
		UpdateVelocity();
	}
}
