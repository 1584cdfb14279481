using UnityEngine;
using System.Collections;

/// <summary>
/// Switches the fly motor between ground and flight from planar speed alone.
/// </summary>
public class DinoAIPteranodonteAddon : MonoBehaviour {
	
	protected DinoCharacterController controller;
	
	// fly dino motor
	protected FlyCharacterMotor motor;
	
	protected CharacterController charController;
	
	protected DinoAIBase dinoAIBase;
		
	
	void Awake(){
		controller = GetComponent<DinoCharacterController>();
		motor = GetComponent<FlyCharacterMotor>();
		
		charController = GetComponent<CharacterController>();
		
		dinoAIBase = GetComponent<DinoAIBase>();		
	}
	
	// Update is called once per frame
	void Update () {
		
		// dipende dallo stato
		float planarSpeed = GetPlanarVelocity();
		
		// per ora si limita a verificare quando passare a FLY e quando tornare a terra
		if(motor.State == FlyCharacterMotor.FlyState.TERRA && planarSpeed > (motor.maxForwardSpeed * 2 / 3 ))
		{
			// TAKEOFF!!
			Takeoff();
		} else if (motor.State == FlyCharacterMotor.FlyState.FLY && planarSpeed < (motor.maxForwardSpeed / 2 ))
		{
			// riatterra
			Land();
		}
		
	}
	
	// PRIVATE METHODS
	
	private void Takeoff()
	{
		StartCoroutine(TakeoffRoutine());
	}
	
	private void Land()
	{
		StartCoroutine(LandRoutine());
	}
	
	
	private float GetPlanarVelocity()
	{
		// considera solo velocità x e z
		Vector3 ccVel = charController.velocity;
		// Vertical speed is dropped so climbing or falling never triggers take-off or landing.
		return new Vector3(ccVel.x, 0, ccVel.z).magnitude;
	}
	
	private IEnumerator TakeoffRoutine()
	{
		
		print ("takeoff: " + Time.time);
		
		// The motor changes state first, so the next Update no longer sees TERRA and does not
		// start another take-off.
		motor.Takeoff();
		
		// lancia animazione takeoff
		animation.CrossFade("takeoff", 0.3f);
		
		yield return new WaitForSeconds(animation["takeoff"].length);
		
		// wait finito
		animation["fly"].wrapMode = WrapMode.Loop;		
		animation.CrossFade("fly", 0.2f);
		
		motor.Fly();
		
	}
	
	private IEnumerator LandRoutine()
	{
		
		print ("land: " + Time.time);
		
		// Waits for both the land clip and real ground contact before returning to walking, so
		// locomotion never starts mid-air.
		motor.Land();
		
		// lancia animazione land
		animation["land"].wrapMode = WrapMode.ClampForever;
		animation.CrossFade("land", 0.3f);
		
		yield return new WaitForSeconds(animation["land"].length);
		
		// aspetta che il charcontroller sia terra
		while(!charController.isGrounded)
			yield return null;		
		
		// torna in locomotion
		print ("start blending locomotion");
		animation.CrossFade(dinoAIBase.GetLocomotionAnimName(), 0.5f);
		motor.Walk ();
		yield return new WaitForSeconds(0.5f);
		
		print ("blending END");
	}
}
