/*
 * Drives a companion dino that only code moves: it starts asleep at its spawn point and picks its
 * swim clip from its rigidbody speed. Awake caches the controller, sounds and motor that every
 * other method uses. DinoAISwimming steers it by sending it to its mouth with neverStopToTarget
 * on, then calling vaiADormire to bring it back.
 */
using System.Collections;
using UnityEngine;

public class DinoAISwimmingAmico : MonoBehaviour
{
	public delegate void ExecuteAfter();
	
	public Transform headMixingTransform;
	
	public enum DinoAmicoState
	{
		IDLE,
		SLEEP,
		GETUP,
		MOVING,
		OTHER
	}
	
	public string animazioneNuota = "nuota";
	public string animazioneCorri = "corri";
	public float animazioneCorriSpeedMax = 3f;
	public float velocityThreshold = 4f;
	
	protected SwimDinoCharacterController controller;
	
	protected DinoSounds sounds;
	protected CharacterMotor motor;
	
	protected Vector3 originalPosition;

	/// <summary>
	/// Update reads only SLEEP, which adds a downward push; vaiADormire sets MOVING while it
	/// travels.
	/// </summary>
	protected DinoAmicoState state = DinoAmicoState.IDLE;
	
	protected bool isMoving = false;
	
	
	//inizializza il controller
	void Awake()
	{
		controller = GetComponent<SwimDinoCharacterController>();
		sounds = GetComponent<DinoSounds>();
		motor = GetComponent<CharacterMotor>();
	}
	
	// Use this for initialization
	void Start ()
	{
		InitAll();
	}
	
	void Update ()
	{
		// Speeds from velocityThreshold up to a fixed 6 scale corri from 1 to
		// animazioneCorriSpeedMax. With the defaults 4 and 3, a speed of 5 gives InverseLerp 0.5
		// and a clip speed of 2.
		float currentSpeed = rigidbody.velocity.magnitude;
			
		//animazioni di movimento
		
		if(currentSpeed >= velocityThreshold && !isMoving)
		{
			// The flag makes the crossfade fire once per threshold crossing, not every frame. The
			// incoming clip starts at the outgoing clip's normalizedTime so the stroke keeps its
			// phase.
			isMoving = true;
			
			//blend dell'animazione nuota nell'animazione corri
			animation[ animazioneCorri ].normalizedTime = animation[ animazioneNuota ].normalizedTime;
			animation.CrossFade( animazioneCorri, 0.2f );
		}
		else if( currentSpeed < velocityThreshold && isMoving )
		{
			isMoving = false;
			
			//blend dell'animazione corri nell'animazione nuota
			animation[ animazioneNuota ].normalizedTime = animation[ animazioneCorri ].normalizedTime;
			animation.CrossFade( animazioneNuota, 0.2f );
		}
		
		//accelera l'animazione corri con la velocità
		animation[ animazioneCorri ].speed = Mathf.Lerp(1f, animazioneCorriSpeedMax, Mathf.InverseLerp(velocityThreshold, 6f, currentSpeed) );
		
		//mentre dorme spingilo verso il basso
		if( state == DinoAmicoState.SLEEP )
		{
			// Applied each frame in Update, so it is scaled by the frame's share of a physics step:
			// the push per second is the same at any frame rate.
			gameObject.rigidbody.AddForce( Vector3.down * motor.gravity * rigidbody.mass * 0.03f * Time.deltaTime / Time.fixedDeltaTime );
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if( collision.gameObject.GetComponent<DinoAISwimming>() != null )
		{
			// Touching the player dino blends the roar clip in over the swim with weight 20.
			animation.Blend( "roar", 20 );
		}
	}
	
	
	
	
	public DinoAmicoState getState()
	{
		return state;
	}
	
	

	
	public void vaiVerso( Vector3 target )
	{
		controller.vaiVerso( target );
	}
	
	public void vaiVerso( GameObject target )
	{
		controller.vaiVerso( target );
	}
	
	public bool isArrivato()
	{
		return controller.isArrivato();
	}
	
	
	public void vaiADormire()
	{
		// Returns to the position that InitDino recorded at Start.
		vaiADormire( originalPosition );
	}
	
	public void vaiADormire( Vector3 target )
	{
		// MOVING stops the downward push until VaiADomireRoutine arrives and sets SLEEP.
		state = DinoAmicoState.MOVING;
		StartCoroutine( VaiADomireRoutine( target ) );
	}
	
	public void fermatiPiano()
	{
		controller.fermatiPiano();
	}
	
	
	public void SetNeverStopToTarget( bool value )
	{
		controller.neverStopToTarget = value;
	}

	/*
	 * INITS!
	 */

	protected void InitAll()
	{
		InitAnimations();
		InitDino();
	}
	
	protected void InitAnimations()
	{
		animation[ animazioneNuota ].wrapMode = WrapMode.Loop;
		
		animation[ animazioneCorri ].wrapMode = WrapMode.Loop;
		
		animation.Play( animazioneNuota );
		
		if( animation[ "roar" ] != null )
		{
			animation[ "roar" ].wrapMode = WrapMode.Once;
			
			if( headMixingTransform != null ) {
				animation[ "roar" ].AddMixingTransform( headMixingTransform );
			}
		}
		
		if( animation[ "eat" ] != null )
		{
			animation[ "eat" ].wrapMode = WrapMode.Once;
			
			if( headMixingTransform != null ) {
				animation[ "eat" ].AddMixingTransform( headMixingTransform );
			}
		}
	}
	
	protected void InitDino()
	{
		originalPosition = transform.position;
		
		// With the joystick off, only calls from code move this dino.
		controller.enableJoystick( false );
		state = DinoAmicoState.SLEEP;
	}
	
	protected IEnumerator DormiRoutine()
	{
		animation[ "corica" ].time = 0f;
		animation[ "corica" ].speed = 1f;
		animation.CrossFade( "corica", 0.3f );
		sounds.PlayCorica();
		yield return new WaitForSeconds( animation[ "corica" ].length );
		
		animation.CrossFade( "sleep", 0.2f );
		state = DinoAmicoState.SLEEP;
		
		sounds.PlaySleepOnce();

	}
	
	protected IEnumerator VaiADomireRoutine( Vector3 dove )
	{
		controller.vaiVerso( dove );
		controller.voltaVerso( dove );
		
		// Polls the controller once a frame until it reports arrival.
		while( !controller.isArrivato() )
		{
			yield return null;
		}
		
		controller.resetVoltaVerso();
		
		state = DinoAmicoState.SLEEP;
	}
}
