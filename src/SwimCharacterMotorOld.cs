/*
 * Moves a CharacterController each frame as a swimmer. It first turns toward a blend of the
 * movement and facing directions, with pitch allowed. It then eases the stored velocity toward the
 * target through friction and acceleration, caps it at maxForwardSpeed, and pulls it down at or
 * above the water line. Finally it adds a sine bob, moves the controller and sets grounded from
 * contact below.
 */
using UnityEngine;

// Require a character controller to be attached to the same game object
[RequireComponent (typeof (CharacterController))]
public class SwimCharacterMotorOld : CharacterMotor {
	
	private CharacterController controller;
	private Vector3 currentVelocity;
	public float maxRotationSpeed = 270.0f;
	public float friction = 0.05f;
	public float accelerationMultiplier = 0.5f;
	public float waterPositionY = 31.0f;
	
	private bool firstframe = true;
		
	private void OnEnable()
	{
		
		controller = GetComponent(typeof(CharacterController)) as CharacterController;
		firstframe = true;
	}
	
	void Update() {
		UpdateFacingDirection();
		UpdateVelocity();
	}
	
	void UpdateFacingDirection() {
		// Calculate how fast we should be moving		
		float controlAmount = desiredFacingDirection.magnitude;
		// With a facing magnitude of 1 only the facing direction counts, and with 0 only the
		// movement direction rotated into world space counts.
		Vector3 movement =	( transform.rotation * desiredMovementDirection ) * (1 - controlAmount) +  
				(desiredFacingDirection) * controlAmount;
	
		movement = alignCorrection * movement;
		movement.y = desiredMovementDirection.y; //always fly where you want
		// Move the controller
		Debug.Log(movement);
		if (movement.sqrMagnitude > 0.01f)
		{
			Vector3 look = Util.ConstantSlerp(transform.forward, movement, maxRotationSpeed * Time.deltaTime);
			// This up is perpendicular to look and lies in the plane of look and world up, so the
			// rotation has no roll.
			Vector3 up = Vector3.Cross(Vector3.Cross(look, Vector3.up), look);
			Quaternion rotation = new Quaternion();
			rotation.SetLookRotation(look, up); 
			transform.rotation = rotation;
			
			
		}

		
	}
	
	void UpdateVelocity() {
		if (controller == null) {
			return;
		}
		
		
		Vector3 velocity = controller.velocity;
		
		if (firstframe) {
			velocity = Vector3.zero;
			firstframe = false;
		}
		
		Vector3 targetVelocity = desiredVelocity;
		if (shouldInstantStop) {
			targetVelocity = Vector3.zero;
			shouldInstantStop = false;
		}
		
		// Friction removes a share each frame; with friction 0.05 and no target, a speed of 10
		// drops to 9.5.
		currentVelocity = currentVelocity - currentVelocity * friction + targetVelocity*accelerationMultiplier*Time.deltaTime;
		
		if (currentVelocity.magnitude > maxForwardSpeed) {
			currentVelocity = currentVelocity.normalized * maxForwardSpeed;
		}
		
		//enemy float
		if (transform.position.y >= waterPositionY) {
			// Gravity is taken off the stored velocity after the cap, without scaling by the frame
			// time.
			currentVelocity -= Vector3.up * gravity;
		}
		// The bob is 0.5 at rest and 5 at maxForwardSpeed.
		float floating = Mathf.Lerp(0.5f, 5, currentVelocity.magnitude/maxForwardSpeed);
		float time = Mathf.Repeat (Time.time, 2.0f);
        float timeBasedOffset = Mathf.Lerp (0, 2.0f * Mathf.PI, time / 2.0f);
		// The bob goes only into this frame's move and is never stored in currentVelocity.
		Vector3 moveVelocity = currentVelocity + new Vector3(0.0f, floating*Mathf.Sin (timeBasedOffset), 0.0f);
		CollisionFlags flags = controller.Move(moveVelocity * Time.deltaTime);
		grounded = (flags & CollisionFlags.Below) != 0;
	}
}
