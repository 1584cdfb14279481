using UnityEngine;
using System.Collections;

/// <summary>
/// Drives a friend dinosaur that starts asleep, wakes on request, walks to a point and lies down
/// again; manual joystick control is switched off at start.
/// </summary>
public class DinoAIAmico : MonoBehaviour 
{ 
	// componenti
	protected DinoCharacterController controller; 
	protected DinoSounds sounds;
	
	// stati
	public enum DinoAmicoState
	{
		IDLE,
		SLEEP,
		GETUP,
		MOVING,
		OTHER
	}
	
	
	// posizione originale
	protected Vector3 originalPosition;
	
	// traccia stato e attends
	protected DinoAmicoState state;
	
	void Awake()
	{
		controller = GetComponent<DinoCharacterController>();
		sounds = GetComponent<DinoSounds>();
		
		
	}
	
	void Start()
	{
		InitAll();
	}
	
	// ritorna lo stato
	public DinoAmicoState getState ()
	{
		return state;
	}
	
	
	public void vaiVerso(Vector3 target)
	{
		vaiVerso(target, Vector3.zero);
	}
	
	// l'amico si sveglia e va verso il target
	public void vaiVerso(Vector3 target, Vector3 facing)
	{
		// A walk back to sleep (MOVING) or its lie-down (SLEEP) still running is stopped, so it
		// cannot lay the dinosaur down once it gets where it is now sent.
		if(state == DinoAmicoState.MOVING || state == DinoAmicoState.SLEEP)
			StopAllCoroutines();
		
		// A sleeping dinosaur must first play the get-up animation, so the move and facing are
		// deferred until SvegliatiRoutine reaches IDLE.
		if(state == DinoAmicoState.SLEEP)
		{
			ExecuteAfter after = () =>
			{
				controller.vaiVerso(target);
				
				// se il faccing non è zero
				if(facing != Vector3.zero)
				{
					controller.voltaVerso(facing);
					
				}  else
				{
					controller.resetVoltaVerso();
					
				}
			};
			
			StartCoroutine(SvegliatiRoutine(after));
			
			
		} else
		{
			controller.vaiVerso(target);
			
			// se il faccing non è zero
			if(facing != Vector3.zero)
			{
				controller.voltaVerso(facing);
				
			}  else
			{
				controller.resetVoltaVerso();
				
			}
		}
	}
	
	/// <summary>
	/// GETUP, SLEEP and OTHER always report false, even if the controller says it has arrived.
	/// </summary>
	public bool isArrivato()
	{
		// arrivato solo se in IDLE o MOVING
		if(state == DinoAmicoState.IDLE|| state == DinoAmicoState.MOVING)
			if(controller.isArrivato())
			return true;
		
		return false;
	}
	
	
	
	// il prossimo metodo richiede un delegate
	public delegate void ExecuteAfter();

	
	public void vaiADormire()
	{
		vaiADormire(originalPosition);
	}
	
	
	public void vaiADormire(Vector3 target)
	{		
		// A get-up still running is stopped, so it cannot send the dinosaur off again once up.
		StopAllCoroutines();
		// Set before the coroutine starts, so isArrivato can report arrival while walking;
		// VaiADomireRoutine then switches to SLEEP on arrival.
		state = DinoAmicoState.MOVING;
		StartCoroutine (VaiADomireRoutine(target));
	}
	
	
	public void svegliati()
	{
		StartCoroutine (SvegliatiRoutine(null));
	}
	
	public void fermatiPiano()
	{
		controller.fermatiPiano();
	}
	
	//////////////
	/// PRIVATE
	//////////////
	
	protected void InitAll()
	{
		InitAnimations();
		InitDino();
	}
	
	protected void InitAnimations()
	{
		// override da altre animazioni
		animation["corica"].wrapMode = WrapMode.ClampForever;
		animation["sleep"].wrapMode = WrapMode.PingPong;
		animation["roar"].wrapMode = WrapMode.ClampForever;
		
		// angry (potrebbe non esserci)
		if(animation["angry"] != null)
			animation["angry"].wrapMode = WrapMode.ClampForever;
		
	}
	
	// inizializza il dinosauro che dorme
	protected void InitDino()
	{
		originalPosition = transform.position;
		
		// disabilita manuale
		controller.enableJoystick(false);
		
		// dorme tutto il giorno
		animation.CrossFade("sleep");
		state = DinoAmicoState.SLEEP;
	}
	
	
	/// <summary>
	/// State stays GETUP for the reversed lie-down plus 0.3 s, and only then becomes IDLE before
	/// the callback runs.
	/// </summary>
	protected IEnumerator SvegliatiRoutine(ExecuteAfter after)
	{
		// si alza, eseguendo la funzione dopo passata come parametro
		
		state = DinoAmicoState.GETUP;
		// svegliati
		animation["corica"].time = animation["corica"].length;
		// Playing "corica" backwards from its last frame turns the lie-down into a stand-up
		// without a separate clip.
		animation["corica"].speed = -1;
		animation.CrossFade("corica",0.3f);
		
		// aspetta che finisca
		yield return new WaitForSeconds(animation["corica"].length);
		
		// tornato in piedi
		animation.CrossFade("locomotion",0.5f);
		
		yield return new WaitForSeconds(0.3f);
		
		state = DinoAmicoState.IDLE;
		
		// chiama il delegate
		if(after != null)
			after();
		
		yield break;
	}
	
	
	/// <summary>
	/// Same lie-down as part 2 of VaiADomireRoutine, but here SLEEP is set only after the animation
	/// ends.
	/// </summary>
	protected IEnumerator DormiRoutine()
	{
		// va a dormire
		
		// nota: da arrivato a sleeping con una coricata estesa.
		// (sembra strano un pò, credo anche per la posiizone di inizio dell'animazione che è un pò troppo "accoccolata"
		
		animation["corica"].time = 0f;
		animation["corica"].speed = 1;
		animation.CrossFade("corica",0.3f);
		
		// play sound
		sounds.PlayCorica();
		
		// aspetta che finisca
		yield return new WaitForSeconds(animation["corica"].length);
		
		// A CAPO
		animation.CrossFade("sleep",0.2f);
		state = DinoAmicoState.SLEEP;
		
		sounds.PlaySleepOnce();
		
		yield break;
	}
	
	protected IEnumerator VaiADomireRoutine(Vector3 dove)
	{
		// PARTE 1: si muove verso il target
		///////////////////////////////////
		
		controller.vaiVerso(dove);
		
		// si gira verso la destinazione
		controller.voltaVerso(dove);
		
		while(!controller.isArrivato())
		{
			yield return null;
		}
		
		// resetta la rotazione "voltaverso"
		controller.resetVoltaVerso();
		
		// SLEEP is set on arrival, before lying down, so a vaiVerso during the lie-down takes the
		// wake-up path.
		state = DinoAmicoState.SLEEP;
		
		// PARTE 2: CORICATI E DORMI
		//////////////////////////
		
		// va a dormire
		
		// nota: da arrivato a sleeping con una coricata estesa.
		// (sembra strano un pò, credo anche per la posiizone di inizio dell'animazione che è un pò troppo "accoccolata"
		
		animation["corica"].time = 0f;
		// Speed is reset to 1 because SvegliatiRoutine leaves "corica" playing backwards.
		animation["corica"].speed = 1;
		animation.CrossFade("corica",0.3f);
		
		// play sound
		sounds.PlayCorica();
		
		// aspetta che finisca
		yield return new WaitForSeconds(animation["corica"].length);
		
		// A CAPO
		animation.CrossFade("sleep",0.3f);
		sounds.PlaySleepOnce();
		
		yield break;
	}
}
