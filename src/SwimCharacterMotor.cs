/*
 * Runs each physics step on the Rigidbody from the base motor, using its desired velocity, gravity
 * and speed limits. At or above waterPositionY it only adds gravity as a force. Below that line it
 * pushes the body at an offset point, adds a roll torque that follows the sideways part of the
 * push, adds another that rights the body, and can bob it up and down.
 */
using UnityEngine;

public class SwimCharacterMotor : CharacterMotor {

	private Vector3 currentVelocity;
	public float maxRotationSpeed = 270.0f;
	public float friction = 0.05f;
	public float waterPositionY = 31.0f;
	public Vector3 tractionOffset = new Vector3(0.0f, 1.0f, 5.0f);
	public float torqueMovement = 2.0f;
	public float torqueStability = 2.0f;
	
	public float minFloating = 0.5f;
	public float maxFloating = 5.0f;
	public bool floatingEnabled = true;
	
	private bool firstframe = true;
		
	private void OnEnable()
	{
		firstframe = true;
	}
	
	void FixedUpdate() {
		
		UpdateVelocity();
		
	}
	
	void UpdateVelocity() {
		if (rigidbody == null) {
			return;
		}
		
		
		Vector3 velocity = rigidbody.velocity;
		
		if (firstframe) {
			velocity = Vector3.zero;
			firstframe = false;
		}
		
		
		/*	
		* Linear part
		*
		*/
		Vector3 currentVelocity = desiredVelocity*rigidbody.mass;
		if (shouldInstantStop) {
			currentVelocity = Vector3.zero;
			shouldInstantStop = false;
		}
		//enemy float
		if (transform.position.y >= waterPositionY) {
			//outside the water (at least above the swimming height)
			//apply gravity
			rigidbody.AddForce(- Vector3.up * gravity * rigidbody.mass);
		}
		else {
			//inside the water
			
			//linear forward applied at a given position 
			rigidbody.AddForceAtPosition(currentVelocity, transform.TransformPoint(tractionOffset));
			// The x of this point in local space is the sideways part of the push, and it sets the
			// roll torque.
			Vector3 localDest = transform.InverseTransformPoint(transform.position + currentVelocity);
			rigidbody.AddRelativeTorque(-Vector3.forward*localDest.x * rigidbody.angularDrag*torqueMovement);
			
			// eulerAngles.z lies in [0, 360); for example 350 becomes -10, so the righting torque
			// turns back the short way.
			float zAngle = rigidbody.rotation.eulerAngles.z;
			//we force this angle in the [-180, 180] range
			if(zAngle > 180.0f) {
				zAngle -= 360;
			}
			rigidbody.AddRelativeTorque(-Vector3.forward*rigidbody.angularDrag*zAngle*rigidbody.mass*torqueStability);
			
			if (floatingEnabled){
				// Lerp clamps its factor, so the bob is maxFloating at rest and minFloating at
				// maxForwardSpeed or above.
				float floatingNormalized = Mathf.Lerp(maxFloating, minFloating, velocity.magnitude/maxForwardSpeed);
				float time = Mathf.Repeat (Time.time, 2.0f);
            	// time runs from 0 to 2 and maps to 0 to 2π, so the bob repeats every two seconds.
            	float timeBasedOffset = Mathf.Lerp (0, 2.0f * Mathf.PI, time / 2.0f);
            	transform.Translate(new Vector3(0.0f, floatingNormalized*Mathf.Sin (timeBasedOffset) * Time.deltaTime, 0.0f));
			}
		}
	}
}
