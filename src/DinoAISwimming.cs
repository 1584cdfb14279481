using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent( typeof(Rigidbody) )]
public class DinoAISwimming : DinoAIBase
{
	public Transform headMixingTransform;
	bool isMoving = false;
	
	
	public enum DinoState {
		NONE = 0,
		BISTECCA = 1,
		ERBA = 2,
		SONNO = 3,
		VICINOBISTECCA = 4,
		ROAR = 5,
		AMICHETTO = 6
	}
	
	public enum SonnoState {
		NONE = 0,
		CAMMINA = 1,
		CORICA = 2,
		SONNO = 3,
		ALBA = 4,
		RISVEGLIO = 5
	}
	
	public string animazioneNuota = "nuota";
	public string animazioneCorri = "corri";
	public float animazioneCorriSpeedMax = 3f;
	public float velocityThreshold = 4f;
	
	public float dormiSpegniDuration = 5f;
	public float dormiDormiDuration = 2.5f;
	public float dormiAccendiDuration = 5f;
	
	public float amicoDistance = 6f;
	
	public string boccaTargetName = "bocca";
	public string stomacoTargetName = "stomaco";
	
	public float fishAttractionTime = 0.4f;
	public float fishBleedTime = 0.5f;
	public float fishCapturedTime = 1.0f;
	public float fishDisappearTime = 0.5f;
	public float fishDestroyTime = 3.0f;
	
	protected GameObject erbaTrigger;
	protected GameObject dormiTrigger;
	protected Bistecca bistecca;
	protected RenderController renderController;

	protected DinoState state = DinoState.NONE;
	protected SonnoState sonnoState = SonnoState.NONE;
	Material fadingMaterial;
	
	
	// The triggers the dino is inside, by name, so leaving another one does not forget the zone it is in.
	protected HashSet<string> latestCollidersEntered = new HashSet<string>();
	
	protected bool amichettoCollided = false;
	
	

	// Use this for initialization
	public void Start ()
	{
		erbaTrigger = GameObject.Find("ErbaTrigger");
		dormiTrigger = GameObject.Find("DormiTrigger");
		renderController = (RenderController) FindObjectOfType(typeof(RenderController));
		
		happyController.InitWithDino(dinoInfo);
		
		InitAnimations();
		fadingMaterial = new Material("Shader \"Plane/No zTest\" { SubShader { Pass { Blend SrcAlpha OneMinusSrcAlpha ZWrite Off Cull Off Fog { Mode Off } BindChannels { Bind \"Color\",color } } } }");//plane/no ztest
	}

	void Update ()
	{
		// While a fish is being eaten the locomotion blending is skipped so it cannot cross-fade
		// over the eat animation.
		if( state != DinoState.VICINOBISTECCA )
		{
			float currentSpeed = rigidbody.velocity.magnitude;
			
			//animazioni di movimento
			
			if(currentSpeed >= velocityThreshold && !isMoving)
			{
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
		}
	}
	
	public override void OnFelicitaChanged()
	{
		base.OnFelicitaChanged();
	}
	
	public override bool IsMoving()
	{
		// Squared magnitude 0.001 is a speed of about 0.03, far below velocityThreshold, so
		// "moving" here is any drift at all.
		return rigidbody.velocity.sqrMagnitude >= 0.001f;
	}
	
	public string GetLocomotionAnimName()
	{
		// The clip of a dino at rest, which Update switches to corri once it swims fast.
		return animazioneNuota;
	}
	



	protected override void OnButtonErba ()
	{
		StopAllCoroutines();
		
		PauseInteractivity();
		NotifyHappynessControllerActionStarted();
		
		state = DinoState.ERBA;
		
		
		// Only the trigger name is compared, so another collider with the same name counts as
		// already being in the zone.
		if( !latestCollidersEntered.Contains( erbaTrigger.name ) )
		{
			controller.vaiVerso( erbaTrigger );
		}
		else {
			OnErba();
		}
	}

	protected override void OnButtonDormi ()
	{
		StopAllCoroutines();
		
		PauseInteractivity();
		NotifyHappynessControllerActionStarted();
		
		state = DinoState.SONNO;
		
		if( !latestCollidersEntered.Contains( dormiTrigger.name ) )
		{
			controller.vaiVerso( dormiTrigger );
		}
		else {
			OnDormi();
		}
	}

	protected override void OnButtonBistecca ()
	{
		StopAllCoroutines();
		
		PauseInteractivity();
		NotifyHappynessControllerActionStarted();
		
		state = DinoState.BISTECCA;
		
		
		// Targets the first FishController found; with no fish in the scene the action is undone.
		FishController fish = FindObjectOfType<FishController>();
		if( fish == null )
		{
			StartCoroutine( StopAzioneRoutine() );
			return;
		}
		controller.vaiVerso( fish.gameObject );
		controller.voltaVerso( fish.gameObject.transform.position );
	}

	protected override void OnButtonAmichetto ()
	{
		StopAllCoroutines();
		
		PauseInteractivity();
		NotifyHappynessControllerActionStarted();
		
		state = DinoState.AMICHETTO;
		
		StartCoroutine("amichettoAggressivoRoutine");
	}
	
	
	protected override void OnDinoClicked ()
	{
		// Roar starts only when idle, so clicking never interrupts an action in progress.
		if( state == DinoState.NONE )
		{
			StopAllCoroutines();
			
			state = DinoState.ROAR;
			
			
			StartCoroutine("roarRoutine");
		}
	}

	/// <summary>
	/// StopAllCoroutines runs first so the running action routine cannot finish afterwards and
	/// overwrite state or resume interactivity twice.
	/// </summary>
	protected override void OnButtonAnnulla ()
	{
		StopAllCoroutines();
		
		if( state == DinoState.SONNO )
		{
			StartCoroutine( StopDormiRoutine() );
		}
		else if( state == DinoState.AMICHETTO )
		{
			StartCoroutine( StopAmichettoRoutine() );
		}
		else if( state == DinoState.VICINOBISTECCA )
		{
			StartCoroutine( StopMangiaRoutine() );
		}
		else
		{
			StartCoroutine( StopAzioneRoutine() );
		}
	}

	public override void StartInitialAnimation ()
	{
		
	}
	
	


	
	public void OnTriggerEnter(Collider otherObject)
	{
		// Records the triggers entered; the button handlers use them to act immediately when the
		// dino is already in the zone.
		latestCollidersEntered.Add( otherObject.name );
		
		// Only an arrival on the way starts the action: its routine stops the dino, so floating out
		// of the trigger and back in does not start it again.
		if( otherObject.gameObject == erbaTrigger && state == DinoState.ERBA && !controller.isArrivato() )
		{
			OnErba();
		}
		
		if( otherObject.gameObject == dormiTrigger && state == DinoState.SONNO && !controller.isArrivato() )
		{
			OnDormi();
		}
		
		EnableActionButtonsIfNeeded( otherObject, true );
	}

	public void OnTriggerExit(Collider otherObject)
	{
		latestCollidersEntered.Remove( otherObject.name );
		
		EnableActionButtonsIfNeeded( otherObject, false );
	}
	
	public void OnCollisionEnter(Collision collision)
	{
		if( state == DinoState.AMICHETTO &&  collision.gameObject == dinoAmico )
		{
			OnAmichettoCollided();
		}
	}
	
	/// <summary>
	/// Reached through SendMessageUpwards from SwimBocca, by method name; renaming it silently
	/// breaks fish eating. The fish is marked eaten, so SwimBocca skips it and its Update no longer
	/// overrides the fast swim of NuotaVeloce.
	/// </summary>
	protected void OnPesceCollision( FishController fish )
	{
		fish.IsMangiato = true;
		state = DinoState.VICINOBISTECCA;
		StartCoroutine( mangiaPesceRoutine( fish ) );
	}
	
	protected void OnErba()
	{
		StartCoroutine("erbaRoutine");
	}
	
	protected void OnDormi()
	{
		StartCoroutine("dormiRoutine");
	}
	
	protected void OnErbaMangiaEnd()
	{
		happyController.OnMangia();
	}
	
	protected void OnErbaRifiutaEnd()
	{
		happyController.OnRifiutaCibo();
	}
	
	protected void OnDormiEnd()
	{
		happyController.OnDormi();
	}
	
	protected void OnAmicoSocievoleEnd()
	{
		happyController.OnAmichettoSocievole();
	}
	
	protected void OnAmicoAggressivoEnd()
	{
		happyController.OnAmichettoScontro();
	}
	
	protected void OnRoarEnd()
	{
		
	}
	



	
	IEnumerator StopAzioneRoutine()
	{
		yield return new WaitForSeconds(0.5f);
		// Reaching the weed during the wait starts erbaRoutine: it is stopped, and this routine
		// still runs to its end as it yields no more.
		if( state == DinoState.ERBA )
		{
			StopAllCoroutines();
		}
		controller.fermatiPiano();
		animation.CrossFade( GetLocomotionAnimName(), 0.4f );
		
		state = DinoState.NONE;
		
		ResumeInteractivity();
	}
	
	IEnumerator StopDormiRoutine()
	{
		controller.fermatiPiano();
		
		// dormiRoutine, stopped while sinking or in the dark, has not turned floating back on.
		SwimCharacterMotor swimMotor = motor as SwimCharacterMotor;
		if( swimMotor != null )
		{
			swimMotor.floatingEnabled = true;
		}
		
		// Only the dark phase needs the scene turned back on; the ALBA case stops the sounds,
		// which the line after the switch also does.
		switch( sonnoState )
		{
			case SonnoState.SONNO :
				renderController.accendi( dormiAccendiDuration );
				break;
				
				
			case SonnoState.ALBA :
				sounds.Stop();
				break;
		}
		
		sounds.Stop();
		
		state = DinoState.NONE;
		sonnoState = SonnoState.NONE;
		
		ResumeInteractivity();
		
		yield return null;
	}
	
	IEnumerator StopAmichettoRoutine()
	{
		DinoAISwimmingAmico dinoAIAmico = dinoAmico.GetComponent<DinoAISwimmingAmico>();
		DinoSounds dinoAmicoSounds = dinoAmico.GetComponent<DinoSounds>();

		yield return new WaitForSeconds(0.5f);
		controller.fermatiPiano();
		sounds.Stop();
		dinoAmicoSounds.Stop();
		
		dinoAIAmico.SetNeverStopToTarget( false );
		dinoAIAmico.vaiADormire();
		
		state = DinoState.NONE;
		
		ResumeInteractivity();
	}
	
	IEnumerator StopMangiaRoutine()
	{
		//rimuove il pesce dalla bocca e dallo stomaco del drago
		
		//rimuove probabile pesce in bocca
		Transform bocca = gameObject.transform.Search( boccaTargetName );
		if( bocca != null)
		{
			// Destroy is deferred to the end of the frame, so iterating the children while
			// destroying them is fine here.
			foreach( Transform child in bocca)
			{
				Destroy( child.gameObject );
			}
		}
		
		
		//rimuove probabile pesce in stomaco
		Transform stomaco = gameObject.transform.Search( stomacoTargetName );
		if( stomaco != null)
		{
			foreach( Transform child in stomaco)
			{
				Destroy( child.gameObject );
			}
		}
		
		//rimuove probabile pesce in altri attachment
		FishController[] fishes = transform.GetComponentsInChildren<FishController>();
		foreach( FishController fish  in fishes )
		{
			Destroy( fish.gameObject );
		}
		
		controller.fermatiPiano();
		
		state = DinoState.NONE;
		
		ResumeInteractivity();
		
		yield return null;
	}
	

	
	
	protected virtual void InitAnimations()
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
		
		OnFelicitaChanged();
	}
	
	private void EnableActionButtonsIfNeeded( Collider collider, bool entering )
	{
		if( collider.name == "ErbaZone" )
		{
			guiController.actionButtonErba.Turn( entering );
		}
		
		if( collider.name == "DormiZone")
		{
			guiController.actionButtonDormi.Turn( entering );
		}
		
		if( collider.name == "BisteccaZone")
		{
			guiController.actionButtonCarne.Turn( entering );
		}
		
		if( collider.name == "AmicoZone")
		{
			guiController.actionButtonAmichetto.Turn( entering );
		}
	}
	
	

	


	
	private IEnumerator erbaRoutine()
	{
		controller.fermati();
		controller.voltaVerso( erbaTrigger );
		
		string locomotionAnim = GetLocomotionAnimName();
		
		// Waits for the locomotion clip to be playing before the eat cross-fade, so the two blends
		// do not overlap.
		while( !animation.IsPlaying( locomotionAnim ) )
		{
			yield return null;
		}
		
		yield return new WaitForSeconds(0.7f);

		// An ERBIVORO eats and a CARNIVORO refuses; any other nutrition type plays neither clip
		// and goes straight to the reset.
		if( dinoInfo.nutrizione == DinoInfo.TipoNutrizione.ERBIVORO )
		{
			animation.CrossFade( "eat", 0.4f );
			sounds.PlayMangia();
			
			yield return new WaitForSeconds( animation["eat"].length );
			
			OnErbaMangiaEnd();
		}
		
		if ( dinoInfo.nutrizione == DinoInfo.TipoNutrizione.CARNIVORO )
		{
			animation.CrossFade( "rifiuto", 0.4f );
			sounds.PlayRifiuto();
			
			yield return new WaitForSeconds( animation["rifiuto"].length );
			
			OnErbaRifiutaEnd();
		}

		sounds.Stop();
		
		animation.CrossFade( GetLocomotionAnimName(), 0.5f );
		
		state = DinoState.NONE;
		controller.resetVoltaVerso();
		ResumeInteractivity();
	}
	
	private IEnumerator dormiRoutine()
	{
		controller.fermati();
		
		SwimCharacterMotor swimMotor = motor as SwimCharacterMotor;
		if( swimMotor != null )
		{
			// Floating is turned off so the dino can sink; it is turned back on after the dark
			// phase, or by StopDormiRoutine when Annulla stops this coroutine before that point.
			swimMotor.floatingEnabled = false;
		}
		
		// Pushes down with 3% of gravity every physics step until the speed is under 0.01 before
		// starting the sleep.
		while( gameObject.rigidbody.velocity.magnitude >= 0.01f)
		{
			gameObject.rigidbody.AddForce( Vector3.down * motor.gravity * rigidbody.mass * 0.03f );
			
			yield return new WaitForFixedUpdate();
		}
		
		sounds.PlaySleep();
		
		sonnoState = SonnoState.SONNO;
		
		renderController.dissolvi( dormiSpegniDuration, 1.0f );
		
		// Waits through the full fade-out plus the time spent dark before the fade-in begins.
		yield return new WaitForSeconds( dormiSpegniDuration + dormiDormiDuration );
		
		if( swimMotor != null )
		{
			swimMotor.floatingEnabled = true;
		}
		sounds.Stop();
		
		renderController.dissolvi( dormiAccendiDuration, 0.0f );
		
		sonnoState = SonnoState.ALBA;
		
		yield return new WaitForSeconds( dormiAccendiDuration );
		
		OnDormiEnd();
		
		//resetto stato dormi
		state = DinoState.NONE;
		sonnoState = SonnoState.NONE;
		
		ResumeInteractivity();
	}	
	
	
	private IEnumerator amichettoAggressivoRoutine()
	{
		//cercare il riferimento all'amico
		DinoAISwimmingAmico dinoAIAmico = dinoAmico.GetComponent<DinoAISwimmingAmico>();
		DinoSounds dinoAmicoSounds = dinoAmico.GetComponent<DinoSounds>();

		// Stops the companion's own coroutines, such as going back to sleep, so they do not fight
		// the approach toward the mouth.
		dinoAIAmico.StopAllCoroutines();
		controller.fermati();
		controller.voltaVerso( dinoAmico );
		
		amichettoCollided = false;
		
		//grabba la bocca del drago per dire al dino amico di andarci
		Transform bocca = transform.Search( boccaTargetName );
		
		// Keeps the companion pushing at the mouth so the two bodies actually collide;
		// OnCollisionEnter sets amichettoCollided.
		dinoAIAmico.SetNeverStopToTarget( true );
		dinoAIAmico.vaiVerso( bocca.gameObject );
		
		yield return new WaitForSeconds(0.7f);
		
		//vai verso l'amico!
		controller.vaiVerso( dinoAIAmico.gameObject );
		
		// There is no timeout: if the collision never happens only Annulla ends the action.
		while( !amichettoCollided )
		{
			yield return null;
		}
		
		yield return new WaitForSeconds( 5f );
		
		
		dinoAIAmico.SetNeverStopToTarget( false );
		dinoAIAmico.vaiADormire();
		
		state = DinoState.NONE;
		
		controller.fermati();
		
		OnAmicoAggressivoEnd();
		
		controller.resetVoltaVerso();
		ResumeInteractivity();
	}
	
	
	private void OnAmichettoCollided()
	{
		// A blend weight of 20 is far above 1, so the roar dominates the other clips on the mixed
		// head transform.
		animation.Blend( "roar", 20 );

		amichettoCollided = true;
	}
	
	
	private IEnumerator roarRoutine()
	{
		animation.Blend( "roar", 20 );
		sounds.PlayRoar();
		
		yield return new WaitForSeconds( animation[ "roar" ].length );
		
		sounds.Stop();
		
		// Resetting isMoving lets Update's threshold check start again from the swim state after
		// the cross-fade.
		isMoving = false;
		animation.CrossFade( animazioneNuota, 0.5f );
		
		yield return new WaitForSeconds( 0.5f );
		
		state = DinoState.NONE;
		
		OnRoarEnd();
	}
	
	
	private IEnumerator mangiaPesceRoutine( FishController fish )
	{
		animation.Blend( "eat", 20 );
		
		
		//ferma movimenti dell'iperattivo dino
		controller.fermatiPiano();
		controller.resetVoltaVerso();
		
		//ferma la routine del pesce
		iTween.Stop( fish.gameObject );
		
		Transform bocca = transform.Search( boccaTargetName );
		//attacca il pesce alla bocca del drago e portalo al centro della bocca
		
		//trasforma il pesce da child of the dino gameObject a child of the bocca
		fish.transform.parent = bocca;
		Hashtable hMove = new Hashtable();
		hMove[ "position" ] = Vector3.zero;
		hMove[ "orienttopath" ] = false;
		hMove[ "time" ] = fishAttractionTime;
		hMove[ "islocal" ] = true;
		hMove[ "easetype" ] = iTween.EaseType.easeInCubic;
		hMove[ "delay" ] = 0;

		iTween.MoveTo( fish.gameObject, hMove );
		
		
		Hashtable hRotate = new Hashtable();
		hRotate[ "rotation" ] = Vector3.zero;
		hRotate[ "time" ] = fishAttractionTime;
		hRotate[ "islocal" ] = true;
		hRotate[ "easetype" ] = iTween.EaseType.easeInCubic;
		hRotate[ "delay" ] = 0;
		
		iTween.RotateTo( fish.gameObject, hRotate );
		
		//cambia animazione di nuoto del pesce
		fish.NuotaVeloce();
		
		//lo facciamo sanguinare :)
		yield return new WaitForSeconds(fishBleedTime);
		fish.Bleed();
		
		//scuotilo!
		fish.Shake( 3f );
		
		//mettilo per bene in stomaco...
		yield return new WaitForSeconds( fishCapturedTime - fishBleedTime );
		
		Transform stomaco = transform.Search( stomacoTargetName );
		if( stomaco != null)
		{
			fish.Disappear( stomaco.gameObject, fishDisappearTime );
		}
		else
		{
			// With no stomach transform it shrinks into the root object to scale 0.5, not to the
			// target's own scale.
			fish.Disappear( gameObject, fishDisappearTime, 0.5f );
		}
		
		yield return new WaitForSeconds( fishDisappearTime);
		
		//spegnilo
		yield return new WaitForSeconds( fishDestroyTime );
		
		// The total from collision to removal is attraction-independent: bleed 0.5 + 0.5 +
		// disappear 0.5 + destroy 3 = 4.5s with the defaults.
		DestroyImmediate( fish.gameObject );
		
		
		//comunica felicità di mangiato
		happyController.OnMangia();
		
		state = DinoState.NONE;
		ResumeInteractivity();
	}

	
	//Disegna un quad a schermo intero del colore indicato
	private void DrawQuad (Color aColor, float aAlpha) {
		aColor.a = aAlpha;
		fadingMaterial.SetPass(0);
		GL.Color(aColor);
		
		GL.PushMatrix();
		GL.LoadOrtho();
		GL.Begin(GL.QUADS);
		
		GL.Vertex3(0, 0, -1);
		GL.Vertex3(0, 1, -1);
		GL.Vertex3(1, 1, -1);
		GL.Vertex3(1, 0, -1);
		
		GL.End();
		GL.PopMatrix();
	}

}
