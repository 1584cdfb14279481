/*
 * Drives one dinosaur's response to the action buttons (drink, grass, sleep, steak, friend), to
 * clicks and to cancel, as a small state machine over DinoState with a sub-state for the sleep
 * sequence. Each button handler stops running coroutines, pauses interactivity, tells the
 * happiness controller an action started, sets the state, and then either walks toward a scene
 * trigger or starts the action at once. The action starts at once when that trigger's name is
 * already in latestCollidersEntered. Trigger callbacks, and for the steak a per-frame distance
 * check, start the matching coroutine. That coroutine plays animations and sounds, reports the
 * outcome to happyController, returns the state to NONE and resumes interactivity. Start must have
 * run first, since it finds the triggers, the steak and the RenderController in the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DinoAISimple : DinoAIBase {

	/// <summary>
	/// Top-level action state. NONE means idle: only then does a click start a roar, and only then
	/// does a happiness change re-fade the locomotion animation.
	/// </summary>
	public enum DinoState
	{
		NONE,
		ACQUA,
		BISTECCA,
		ERBA,
		SONNO,
		VICINOBISTECCA,
		ROAR,
		AMICHETTO
	}
	
	/// <summary>
	/// Phase of the sleep sequence, updated by dormiRoutine before each wait so StopDormiRoutine
	/// can undo the phase that was interrupted; CAMMINA marks the walk to the bed.
	/// </summary>
	public enum SonnoState
	{
		NONE,
		CAMMINA,
		CORICA,
		SONNO,
		ALBA,
		RISVEGLIO
	}
	
	protected GameObject waterTrigger;
	protected GameObject erbaTrigger;
	protected GameObject dormiTrigger;
	protected Bistecca bistecca;
	protected RenderController renderController;
	protected DinoState state = DinoState.NONE;
	protected SonnoState sonnoState = SonnoState.NONE;
	/// <summary>
	/// Child used as the mouthful shown while eating the steak; it may stay null, and every use
	/// checks for that.
	/// </summary>
	protected Transform boccone;
	
	/// <summary>
	/// Distance from the steak at which the dino stops; with the threshold below, BisteccaUpdate
	/// accepts any distance from 2.5 to 3.5 by default.
	/// </summary>
	public float bisteccaDistance = 3.0f;
	public float bisteccaDistanceThreshold = 0.5f;
	/// <summary>
	/// Gap the friend routines set up between this dino and the friend before they interact.
	/// </summary>
	public float amicoDistance = 6.0f;
	
	// Mantenedendo la lista dei collider precedentemente encontrati siamo in grado di fare azioni adeguate anche nel caso
	// in cui alla fine di un'azione abbiamo ancora il collider vicino e che quindi non venga chiamata la funzione OnTriggerEnter.
	protected HashSet<string> latestCollidersEntered = new HashSet<string>();
	
	/// <summary>
	/// Scene objects are found by exact name or type; if "Bistecca" is absent, GetComponent is
	/// called on null and Start throws.
	/// </summary>
	public void Start()
	{
		// Oggetti scena
		waterTrigger = GameObject.Find("WaterTrigger");
		erbaTrigger = GameObject.Find("ErbaTrigger");
		dormiTrigger = GameObject.Find("DormiTrigger");
		bistecca = GameObject.Find("Bistecca").GetComponent<Bistecca>();
		renderController = (RenderController)GameObject.FindObjectOfType(typeof(RenderController));
		
		// DinoTOH controller
		happyController.InitWithDino(dinoInfo);
		
		// Init animations
		InitAnimations();
	}
	
	/// <summary>
	/// Only the steak action is polled each frame, because it has no trigger to say the dino has
	/// arrived.
	/// </summary>
	private void Update()
	{
		if ( state == DinoState.BISTECCA ) {
			BisteccaUpdate();
		}
	}
	
	/// <summary>
	/// The re-fade is skipped during any action, so a happiness change never cuts into an action's
	/// animation.
	/// </summary>
	public override void OnFelicitaChanged()
	{
		base.OnFelicitaChanged();

		if ( state == DinoState.NONE ) {
			animation.CrossFade(GetLocomotionAnimName(), 0.3f);
		}
	}

	protected override void OnButtonBevi()
	{
		StopAllCoroutines();
		
		PauseInteractivity();
		NotifyHappynessControllerActionStarted();
		
		state = DinoState.ACQUA;
		
		// The set is keyed by collider name, so this only works if the trigger object's name
		// matches the collider the dino entered.
		if ( !latestCollidersEntered.Contains(waterTrigger.name) ) {
			controller.vaiVerso(waterTrigger);
		} else {
			OnWater();
		}
	}

	protected override void OnButtonErba()
	{
		StopAllCoroutines();

		PauseInteractivity();
		NotifyHappynessControllerActionStarted();
		
		state = DinoState.ERBA;

		if ( !latestCollidersEntered.Contains(erbaTrigger.name) ) {
			controller.vaiVerso(erbaTrigger);
		} else {
			OnErba();
		}
	}

	protected override void OnButtonDormi()
	{
		StopAllCoroutines();
		
		PauseInteractivity();
		NotifyHappynessControllerActionStarted();

		state = DinoState.SONNO;
		// CAMMINA lets a cancel during the walk skip the reverse lie-down animation.
		sonnoState = SonnoState.CAMMINA;

		if ( !latestCollidersEntered.Contains(dormiTrigger.name) ) {
			controller.vaiVerso(dormiTrigger);
		} else {
			OnDormi();
		}
	}

	protected override void OnButtonBistecca()
	{
		StopAllCoroutines();
		
		PauseInteractivity();
		NotifyHappynessControllerActionStarted();
		
		state = DinoState.BISTECCA;
		
		// The target lies on the line from the steak toward the dino, bisteccaDistance away from
		// the steak: dino at (10,0,0) and steak at the origin give direction (1,0,0) and target
		// (3,0,0).
		Vector3 direction = (transform.position - bistecca.transform.position).normalized;
		Vector3 target = bistecca.transform.position + direction * bisteccaDistance;
		controller.vaiVerso( target );
		controller.voltaVerso( bistecca.transform.position );
	}

	/// <summary>
	/// There is no walk here; the friend routines position both dinos themselves, and the dino's
	/// socialita alone picks which routine runs.
	/// </summary>
	protected override void OnButtonAmichetto()
	{
		StopAllCoroutines();
		
		PauseInteractivity();
		NotifyHappynessControllerActionStarted();
		
		state = DinoState.AMICHETTO;

		if ( dinoInfo.socialita == DinoInfo.TipoSocialita.AGGRESSIVO ) {
			StartCoroutine("amichettoAggressivoRoutine");
		} else {
			StartCoroutine("amichettoSocialeRoutine");
		}
	}
	
	/// <summary>
	/// Setting ROAR blocks further clicks until roarRoutine sets NONE again.
	/// </summary>
	protected override void OnDinoClicked()
	{
		if ( state == DinoState.NONE ) {
			StopAllCoroutines();
			state = DinoState.ROAR;
			StartCoroutine("roarRoutine");
		}
	}

	/// <summary>
	/// The running action routine is stopped first, so it cannot finish and report to
	/// happyController; the state then picks which undo routine restores the idle pose.
	/// </summary>
	protected override void OnButtonAnnulla()
	{
		StopAllCoroutines();

		if ( state == DinoState.SONNO ) {
			StartCoroutine( StopDormiRoutine() );
		} else if ( state == DinoState.AMICHETTO ) {
			StartCoroutine( StopAmichettoRoutine() );
		} else {
			StartCoroutine( StopAzioneRoutine() );
		}
	}

	//-----------------------------------------------
	// Behaviour
	//-----------------------------------------------	
	public void OnTriggerEnter( Collider otherObject )
	{
		// Every collider entered is recorded, not only the three triggers, so a later button press
		// can start at once without a new enter event.
		if ( !latestCollidersEntered.Contains( otherObject.name ) ) {
			latestCollidersEntered.Add( otherObject.name );
		}
		
		// An action runs only if the dino is in that action's state, so passing through a trigger
		// on the way somewhere else only records the entry.
		if ( otherObject.gameObject == waterTrigger && state == DinoState.ACQUA ) {
			OnWater();
		}
		
		if ( otherObject.gameObject == erbaTrigger && state == DinoState.ERBA ) {
			OnErba();
		}

		if ( otherObject.gameObject == dormiTrigger && state == DinoState.SONNO ) {
			OnDormi();
		}
		
		EnableActionButtonsIfNeeded( otherObject, true );
	}
	
	/// <summary>
	/// Leaving removes the name, so a button pressed after the dino has walked away makes it walk
	/// back.
	/// </summary>
	public void OnTriggerExit( Collider otherObject )
	{
		if ( latestCollidersEntered.Contains( otherObject.name ) ) {
			latestCollidersEntered.Remove( otherObject.name );
		}

		EnableActionButtonsIfNeeded( otherObject, false );
	}
	
	protected void OnWater()
	{
		StartCoroutine("beviRoutine");
	}
	
	protected void OnErba()
	{
		StartCoroutine("erbaRoutine");
	}
	
	protected void OnDormi()
	{
		StartCoroutine("dormiRoutine");
	}
	
	/// <summary>
	/// Leaving BISTECCA stops Update from calling BisteccaUpdate, so bisteccaRoutine starts only
	/// once per steak action.
	/// </summary>
	protected void OnBistecca()
	{
		state = DinoState.VICINOBISTECCA;
		
		StartCoroutine("bisteccaRoutine");
	}
	
	/// <summary>
	/// These end handlers translate each outcome into a happiness event: eating grass or steak both
	/// count as OnMangia, and both refusals as OnRifiutaCibo.
	/// </summary>
	protected void OnWaterEnd()
	{
		happyController.OnBevi();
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

	protected void OnBisteccaMangiaEnd()
	{
		happyController.OnMangia();
	}
	
	protected void OnBisteccaRifiutaEnd()
	{
		happyController.OnRifiutaCibo();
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
	
	// Non ho definito nelle azioni con permanenza il relativo nodo da cui ripartire nel ToH perché
	// nella scena di Dino, in testa o ad ogni azione si re-inizializza a zero tutto e poi si riparte.
	// Ciò sicuramente non è corretto per una scena dove idealmente ci saranno più dinini e non ha 
	// senso rimandarli all'inizio del ToH ma bisogna poi far riprendere quello dove eravamo rimasti,
	// per evitare ciò sarà necessario isolare il ToH in modo che ogni dinino abbia il proprio e passarlo
	// come parametro tra le scene...altrimenti si perde.
	
	private IEnumerator StopAzioneRoutine()
	{
		// Aspetta che il dinino sia fermo e in idle
		yield return new WaitForSeconds(0.5f);				
		// Arriving during the wait starts the action's routine (water, grass or steak): it is
		// stopped, and this routine still runs to its end as it yields no more.
		StopAllCoroutines();
		// Stopping, hiding the mouthful and fading to locomotion undo whatever part of the drink,
		// grass or steak routine had already run.
		controller.fermatiPiano();
		if ( boccone != null ) {
			boccone.gameObject.SetActive(false);
		}
		animation.CrossFade( GetLocomotionAnimName(), 0.4f );
		state = DinoState.NONE;
		
		ResumeInteractivity();		
	}
	
	private IEnumerator StopDormiRoutine()
	{
		controller.fermatiPiano();

		// Only phases with a visible lie-down are reversed; NONE, CAMMINA and RISVEGLIO go
		// straight to the locomotion fade below.
		switch ( sonnoState ) {
		case SonnoState.CORICA:
			// During CORICA the full clip length is waited before reversing, so the lie-down
			// visibly completes first; the lights were not yet dimmed, so no accendi is needed.
			yield return new WaitForSeconds( animation["corica"].length );
			sounds.Stop();
			// Starting at the clip's end with speed -1 plays the lie-down backwards, which is how
			// standing up is animated here and in dormiRoutine.
			animation["corica"].time = animation["corica"].length;
			animation["corica"].speed = -1.0f;
			animation.CrossFade( "corica", 0.3f );
			yield return new WaitForSeconds( animation["corica"].length );
			break;
		case SonnoState.SONNO:
			sounds.Stop();
			animation["corica"].time = animation["corica"].length;
			animation["corica"].speed = -1.0f;
			animation.CrossFade( "corica", 0.3f );
			yield return new WaitForSeconds( animation["corica"].length );
			// Only in SONNO are the lights still off, so they are brought back over the same time
			// as the stand-up; in ALBA, dormiRoutine has already called accendi.
			renderController.accendi( animation["corica"].length );
			break;
		case SonnoState.ALBA:
			sounds.Stop();
			animation["corica"].time = animation["corica"].length;
			animation["corica"].speed = -1.0f;
			animation.CrossFade( "corica", 0.3f );
			yield return new WaitForSeconds( animation["corica"].length );			
			break;
		}
		
		sounds.Stop();
		animation.CrossFade( GetLocomotionAnimName(), 0.4f );
		state = DinoState.NONE;

		ResumeInteractivity();
	}

	private IEnumerator StopAmichettoRoutine()
	{
		// The friend's coroutines were stopped when the friend action began, so here it is
		// explicitly sent back with vaiADormire and its sounds are stopped.
		DinoAIAmico dinoAIAmico = dinoAmico.GetComponent<DinoAIAmico>();
		DinoSounds dinoAmicoSounds = dinoAmico.GetComponent<DinoSounds>();
		
		yield return new WaitForSeconds(0.5f);				

		controller.fermatiPiano();

		sounds.Stop();
		dinoAmicoSounds.Stop();
		
		dinoAIAmico.vaiADormire();

		animation.CrossFade( GetLocomotionAnimName(), 0.4f );
		state = DinoState.NONE;

		ResumeInteractivity();	
	}
	
	/// <summary>
	/// One-shot clips use Once; sleep uses ClampForever so its last frame holds through the long
	/// sleep wait. Every clip but "angry" is indexed without a check, so the model must have them.
	/// </summary>
	protected virtual void InitAnimations()
	{	
		animation["roar"].wrapMode = WrapMode.Once; 			 
		animation["drink"].wrapMode = WrapMode.Once;
		animation["corica"].wrapMode = WrapMode.Once;
		animation["eat"].wrapMode = WrapMode.Once;
		animation["rifiuto"].wrapMode = WrapMode.Once;
		animation["sleep"].wrapMode = WrapMode.ClampForever;
		
		if ( animation["angry"] != null ) {
			animation["angry"].wrapMode = WrapMode.Once;		
		}
		
		// The mouthful child is looked up under two names and hidden until bisteccaRoutine shows
		// it.
		boccone = transform.FindChild("boccone");
		
		if ( boccone == null ) {
			boccone = transform.FindChild("Boccone_ptero");
		}
		
		if ( boccone != null ) {
			boccone.gameObject.SetActive(false);
		}

		// Calling this at the end starts the locomotion animation, since state is still NONE.
		OnFelicitaChanged();
	}
	
	/// <summary>
	/// The zones are separate colliders from the action triggers: entering one turns its button on
	/// and leaving turns it off.
	/// </summary>
	private void EnableActionButtonsIfNeeded( Collider collider, bool entering )
	{
		if ( collider.name == "WaterZone" ) {
			guiController.actionButtonBevi.Turn( entering );
		}
		
		if ( collider.name == "ErbaZone" ) {
			guiController.actionButtonErba.Turn( entering );
		}
		
		if ( collider.name == "DormiZone" ) {
			guiController.actionButtonDormi.Turn( entering );
		}
		
		if ( collider.name == "BisteccaZone" ) {
			guiController.actionButtonCarne.Turn( entering );
		}
		
		if ( collider.name == "AmicoZone" ) {
			guiController.actionButtonAmichetto.Turn( entering );
		}
	}
	
	private void BisteccaUpdate()
	{
		Vector3 diff = transform.position - bistecca.transform.position;
		// Full 3D distance is used. With the defaults, 3.2 falls inside [2.5, 3.5] and fires,
		// while 3.6 keeps the dino walking.
		if ( diff.magnitude >= bisteccaDistance - bisteccaDistanceThreshold && diff.magnitude <= bisteccaDistance + bisteccaDistanceThreshold ) {
			OnBistecca();
		}
	}
		
	private IEnumerator beviRoutine()
	{
		controller.fermati();
		controller.voltaVerso( waterTrigger );
		// Among the action routines, only drinking also disables the joystick.
		controller.enableJoystick( false );

		string locomotionAnim = GetLocomotionAnimName();
		// Waiting until the locomotion clip is playing lets the stop from fermati settle before
		// the 0.7 s pause and the drink begins.
		while ( !animation.IsPlaying( locomotionAnim ) ) {
			yield return null;
		}
		
		yield return new WaitForSeconds(0.7f);
			
		animation.CrossFade("drink", 0.3f);
		
		sounds.PlayBevi();

		yield return new WaitForSeconds( animation["drink"].length );
		
		sounds.Stop();		
		
		animation.CrossFade( GetLocomotionAnimName(), 0.5f );
		state = DinoState.NONE;		
		// The drink is reported only after the state returns to NONE, so a happiness change raised
		// by the report re-fades to the locomotion animation.
		OnWaterEnd();
		controller.resetVoltaVerso();
		
		ResumeInteractivity();
	}
	
	private IEnumerator erbaRoutine()
	{
		controller.fermati();
		controller.voltaVerso( erbaTrigger );

		string locomotionAnim = GetLocomotionAnimName();
		while ( !animation.IsPlaying( locomotionAnim ) ) {
			yield return null;
		}
		
		yield return new WaitForSeconds(0.7f);
		
		// Nutrition decides between eating and refusing; a value that is neither skips both
		// branches and reports nothing.
		if ( dinoInfo.nutrizione == DinoInfo.TipoNutrizione.ERBIVORO  ) {
			animation.CrossFade("eat", 0.4f);
			
			sounds.PlayMangia();
			
			yield return new WaitForSeconds( animation["eat"].length );
			OnErbaMangiaEnd();
		}
			
		if ( dinoInfo.nutrizione == DinoInfo.TipoNutrizione.CARNIVORO ) {
			animation.CrossFade("rifiuto", 0.4f);
			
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
	
	/// <summary>
	/// Sequence: lie down, dim the lights over 3 s, sleep for ten clip lengths (a 2 s sleep clip
	/// gives 20 s), relight over 3 s, wait 2 s, then stand up with the reversed lie-down. Happiness
	/// is reported only if the sequence is not cancelled.
	/// </summary>
	private IEnumerator dormiRoutine()
	{
		controller.fermati();

		string locomotionAnim = GetLocomotionAnimName();
		while ( !animation.IsPlaying( locomotionAnim ) ) {
			yield return null;
		}
		
		yield return new WaitForSeconds(0.3f);
			
		animation["corica"].time = 0.0f;
		animation["corica"].speed = 1.0f;
		animation.CrossFade("corica", 0.3f);
		sounds.PlayCorica();
		
		sonnoState = SonnoState.CORICA;
		yield return new WaitForSeconds( animation["corica"].length );
		
		sounds.Stop();
		renderController.spegni(3.0f);
		animation.CrossFade("sleep", 0.3f);
		sounds.PlaySleep();
		
		sonnoState = SonnoState.SONNO;
		yield return new WaitForSeconds( animation["sleep"].length * 10.0f );
		
		sounds.Stop();
		renderController.accendi(3.0f);
		sonnoState = SonnoState.ALBA;
		yield return new WaitForSeconds( 2.0f ); // Aspetta che sia quasi giorno prima di alzarsi
				
		animation["corica"].time = animation["corica"].length;
		animation["corica"].speed = -1.0f;
		animation.CrossFade("corica", 0.3f);
		
		sonnoState = SonnoState.RISVEGLIO;
		yield return new WaitForSeconds( animation["corica"].length );
		
		OnDormiEnd();
		animation.CrossFade( GetLocomotionAnimName(), 0.5f );
		state = DinoState.NONE;
		sonnoState = SonnoState.NONE;
		
		ResumeInteractivity();		
	}

	private IEnumerator bisteccaRoutine()
	{
		controller.fermati();
		controller.voltaVerso( bistecca.gameObject );
		
		string locomotionAnim = GetLocomotionAnimName();
		while ( !animation.IsPlaying( locomotionAnim ) ) {
			yield return null;
		}
		
		yield return new WaitForSeconds(0.7f);
		
		if ( boccone != null ) {
			// The mouthful is shown even when an herbivore refuses the steak, and hidden again in
			// both cases.
			boccone.gameObject.SetActive(true);
		}
		
		if ( dinoInfo.nutrizione == DinoInfo.TipoNutrizione.CARNIVORO ) {
			animation.CrossFade("eat", 0.4f);
			
			sounds.PlayMangia();
			
			yield return new WaitForSeconds( animation["eat"].length );
			// The steak is told it was eaten before the happiness report, and only by a carnivore.
			bistecca.OnEaten();
			OnBisteccaMangiaEnd();
		}
		
		if ( dinoInfo.nutrizione == DinoInfo.TipoNutrizione.ERBIVORO  ) {
			animation.CrossFade("rifiuto", 0.4f);
			
			sounds.PlayRifiuto();
			
			yield return new WaitForSeconds( animation["rifiuto"].length );
			OnBisteccaRifiutaEnd();
		}
		
		if ( boccone != null ) {
			boccone.gameObject.SetActive(false);
		}
		
		sounds.Stop();
		
		animation.CrossFade( GetLocomotionAnimName(), 1.0f );
		state = DinoState.NONE;
		controller.resetVoltaVerso();
		
		ResumeInteractivity();		
	}

	private IEnumerator amichettoSocialeRoutine()
	{
		DinoAIAmico dinoAIAmico = dinoAmico.GetComponent<DinoAIAmico>();
		DinoSounds dinoAmicoSounds = dinoAmico.GetComponent<DinoSounds>();

		// The friend's own behaviour is stopped so its coroutines cannot move it while this
		// routine directs it.
		dinoAIAmico.StopAllCoroutines();
	
		controller.fermati();
		controller.voltaVerso( dinoAmico );

		string locomotionAnim = GetLocomotionAnimName();
		while ( !animation.IsPlaying( locomotionAnim ) ) {
			yield return null;
		}

		yield return new WaitForSeconds(0.7f);

		Vector3 direction = ( dinoAmico.transform.position - transform.position ).normalized;
		float distance = ( dinoAmico.transform.position - transform.position ).magnitude;
		
		// Both branches leave the dinos amicoDistance apart. If farther, the friend walks to that
		// gap. If nearer, say 4 apart with a gap of 6, this dino backs off 6-4+5=7 while the
		// friend advances 5, giving 4+7-5=6.
		if ( distance > amicoDistance ) {
			Vector3 target = transform.position + direction * amicoDistance;
			dinoAIAmico.vaiVerso( target );
			while ( !dinoAIAmico.isArrivato() ) {
				yield return null;
			}
		} else {
			controller.vaiVerso( transform.position - direction * ( amicoDistance - distance + 5.0f ) );
			controller.voltaVerso( dinoAmico );
			dinoAIAmico.vaiVerso( dinoAmico.transform.position - direction * 5.0f );
			while ( !controller.isArrivato() || !dinoAIAmico.isArrivato() ) {
				yield return null;
			}
		}

		dinoAmico.animation.CrossFade("rifiuto", 0.2f);
		dinoAmicoSounds.PlayRifiuto();
		// Each dino plays only 60% of its refusal clip before fading back, so the exchange
		// overlaps slightly.
		yield return new WaitForSeconds( dinoAmico.animation["rifiuto"].length * 0.6f );
		dinoAmicoSounds.Stop();
		dinoAmico.animation.CrossFade( GetLocomotionAnimName(), 0.5f );

		animation.CrossFade("rifiuto", 0.2f);
		sounds.PlayRifiuto();
		yield return new WaitForSeconds( animation["rifiuto"].length * 0.6f );
		sounds.Stop();
		animation.CrossFade( GetLocomotionAnimName(), 1.0f );

		// The friend is sent back before the final second, and happiness is reported only after
		// it.
		dinoAIAmico.vaiADormire();
		
		yield return new WaitForSeconds( 1.0f );
		
		state = DinoState.NONE;
		OnAmicoSocievoleEnd();
		controller.resetVoltaVerso();
		
		ResumeInteractivity();
	}

	private IEnumerator amichettoAggressivoRoutine()
	{
		DinoAIAmico dinoAIAmico = dinoAmico.GetComponent<DinoAIAmico>();
		DinoSounds dinoAmicoSounds = dinoAmico.GetComponent<DinoSounds>();

		dinoAIAmico.StopAllCoroutines();
		
		controller.fermati();
		controller.voltaVerso( dinoAmico );

		string locomotionAnim = GetLocomotionAnimName();
		while ( !animation.IsPlaying( locomotionAnim ) ) {
			yield return null;
		}
		
		yield return new WaitForSeconds(0.7f);
		
		Vector3 direction = ( dinoAmico.transform.position - transform.position ).normalized;
		float distance = ( dinoAmico.transform.position - transform.position ).magnitude;

		// The same positioning as the social routine sets up a gap of amicoDistance before the
		// fight.
		if ( distance > amicoDistance ) {
			Vector3 target = transform.position + direction * amicoDistance;
			dinoAIAmico.vaiVerso( target );
			while ( !dinoAIAmico.isArrivato() ) {
				yield return null;
			}
		} else {
			controller.vaiVerso( transform.position - direction * ( amicoDistance - distance + 5.0f ) );
			controller.voltaVerso( dinoAmico );
			dinoAIAmico.vaiVerso( dinoAmico.transform.position - direction * 5.0f );
			while ( !controller.isArrivato() || !dinoAIAmico.isArrivato() ) {
				yield return null;
			}
		}
		
		print ("L'amico ci attacca e noi indietreggiamo");

		dinoAmico.animation.CrossFade("angry", 0.2f);
		dinoAmicoSounds.PlayAggressivo();
		// The far retreat target only sets a direction; fermatiPiano stops the retreat after 60%
		// of the friend's angry clip. This routine needs an "angry" clip on both dinos.
		controller.vaiVerso( transform.position - direction * 100.0f  );
		controller.voltaVerso( dinoAmico );
		yield return new WaitForSeconds( dinoAmico.animation["angry"].length * 0.6f );
		
		print ("Noi rispondiamo");
		
		controller.fermatiPiano();		
		animation.CrossFade( GetLocomotionAnimName(), 0.2f );
		yield return new WaitForSeconds( 0.2f);
		animation.CrossFade("roar", 0.2f);
		sounds.PlayRoar();
		dinoAmico.animation.CrossFade("locomotion", 0.2f);
		yield return new WaitForSeconds( animation["roar"].length * 0.8f );
		
		print ("L'amico si avvicina e risponde ancora");
		
		// The friend advances 3.5 toward us for 1.5 s, then is stopped before it roars back.
		dinoAIAmico.vaiVerso( dinoAmico.transform.position -  direction * 3.5f  );
		yield return new WaitForSeconds( 1.5f );
		
		dinoAIAmico.fermatiPiano();		
		animation.CrossFade( GetLocomotionAnimName(), 0.2f );
		dinoAmico.animation.CrossFade("locomotion", 0.2f);
		yield return new WaitForSeconds( 0.2f);
		dinoAmico.animation.CrossFade("roar", 0.2f);
		dinoAmicoSounds.PlayRoar();
		yield return new WaitForSeconds( dinoAmico.animation["roar"].length * 0.8f );
		
		print ("Ci avviciniamo e rispondiamo noi e nel frattempo l'amico se ne va a dormire");

		controller.vaiVerso( transform.position + direction * 2.0f );
		animation.CrossFade("angry", 0.2f);
		sounds.PlayAggressivo();
		yield return new WaitForSeconds( animation["angry"].length * 0.5f );
		// The friend is sent away halfway through our angry clip, so it leaves while we still show
		// anger.
		dinoAmico.GetComponent<Animation>().CrossFade("locomotion", 0.4f);
		dinoAIAmico.vaiADormire();
		yield return new WaitForSeconds( animation["angry"].length * 0.5f );

		animation.CrossFade( GetLocomotionAnimName(), 1.0f );

		state = DinoState.NONE;
		OnAmicoAggressivoEnd();
		controller.resetVoltaVerso();

		ResumeInteractivity();
	}	
	
	private IEnumerator roarRoutine()
	{
		animation.CrossFade("roar", 0.3f);
		sounds.PlayRoar();
		yield return new WaitForSeconds( animation["roar"].length );
		sounds.Stop();
		animation.CrossFade( GetLocomotionAnimName(), 0.5f );
		
		// The extra 0.5 s keeps the state at ROAR during the blend to locomotion, so clicks are
		// ignored until it ends.
		yield return new WaitForSeconds( 0.5f );
		
		state = DinoState.NONE;
		
		OnRoarEnd();
	}
}
