using UnityEngine;

/// <summary>
/// Drives the dino's happiness: actions add or remove a random amount, and idle time lowers it on a
/// random timer.
/// </summary>
public class HappyControllerInGame : MonoBehaviour {
	
	public float secondsBeforeSadnessMin = 30.0f;	// Seconds to wait before sadness occurs
	public float secondsBeforeSadnessMax = 60.0f;	// Seconds to wait before sadness occurs

	public int happynessPerActionMin = 5;		// Increases the dino's happiness when being fed
	public int happynessPerActionMax = 20;		// Increases the dino's happiness when being fed

	public int sadnessPerActionMin = 5;			// Decreases the dino's happiness when fed something it does not like
	public int sadnessPerActionMax = 20;		// Decreases the dino's happiness when fed something it does not like

	public int maxRepeatingAction = 3;	// Maximum amount of times a food can repeat. Additional repeats have 0 happiness benefit

	public int automaticSadnessMin = 5;			// Decreases the dino's happiness when left alone
	public int automaticSadnessMax = 15;		// Decreases the dino's happiness when left alone

	private HappyController mainHappyController;
	private BarraFelicita barra;
	private DinoInfo dinoInfo;
	private DinoAIBase dinoAIBase;

	private bool actionStarted = false;
	private bool dinoWasMoving = false;
	private float futureTimeSadnessWillOccure;
	private string lastAction;
	private int lastHappynessAction;
	private int countAction;
	
	void Awake(){
		mainHappyController = (HappyController) FindObjectOfType(typeof(HappyController));
		barra = (BarraFelicita) FindObjectOfType(typeof(BarraFelicita));
	}
	
	// Use this for initialization
	void Start () {
		UpdateFutureTimeSadnessWillOccur();
	}
	
	// Update is called once per frame
	void Update () {
		// dinoAIBase is set only in InitWithDino, so that must run before the first Update.
		bool moving = dinoAIBase.IsMoving();
		
		// Here we check for sadness
		if(futureTimeSadnessWillOccure < Time.time) {
			// If it's time for sadness, but we haven't performed an action, or if we're moving
			// then delay sadness for a bit
			if(!actionStarted && !moving) {
				AddAutomaticSadness();
			} else {
				UpdateFutureTimeSadnessWillOccur();
			}
		}
		
		// if we were moving and we stopped then wait before giving sadness to the dino again
		if(dinoWasMoving && !moving) {
			UpdateFutureTimeSadnessWillOccur();
		}
		
		// Recorded after the checks so the stop in the next frame can be seen.
		dinoWasMoving = dinoAIBase.IsMoving();
	}
	
	public void InitWithDino(DinoInfo dino) {
		dinoInfo = dino;
		dinoAIBase = dino.GetComponent<DinoAIBase>();
		barra.SetFelicita(mainHappyController.getHappyness(dinoInfo.dinoName), false);
	}
	
	// this can be called when we perform an action such as feed the dino
	public void OnActionStarted(){
		actionStarted = true;
	}

	// these are public callable methods for various actions
	public void OnMangia() {
		AddHappyness("mangia");
	}
	
	public void OnBevi() {
		AddHappyness("bevi");
	}
	
	public void OnRifiutaCibo() {
		AddSadness("rifiuta");
	}
	
	public void OnDormi() {
		AddHappyness("dormi");
	}
	
	public void OnAmichettoScontro() {
		AddSadness("amico_scontro");
	}

	public void OnAmichettoSocievole() {
		AddHappyness("amico_socievole");
	}

	// this is the actual adding and subtracting logic
	protected void AddFelicitaToDino(int amount) {
		barra.AddFelicita(amount);
		// The bar clamps or stores the value first, and that stored value is what gets saved for
		// the dino.
		mainHappyController.setHappyness(dinoInfo.dinoName, barra.GetFelicita());
		dinoAIBase.OnFelicitaChanged();
	}
	
	protected void AddHappyness(string action){		
		// Repeating the same action gives less each time: each amount is drawn below the previous
		// one, and nothing is given after maxRepeatingAction repeats or once it hits the minimum.
		if(action == lastAction) {
			if(countAction < maxRepeatingAction) {
				// if it's the last action, decrease the amount of happyness we give based on it
				if(lastHappynessAction != happynessPerActionMin) {
					// int Random.Range excludes the upper bound, so with the last gain at 12 the
					// next falls in 5 to 11.
					int amount = Random.Range(happynessPerActionMin, lastHappynessAction);
					AddFelicitaToDino(amount);
					lastHappynessAction = amount;
					countAction++;
				}
			}
		} else {
			// Draws 5 to 19 with the defaults, since the upper bound is excluded.
			int amount = Random.Range(happynessPerActionMin, happynessPerActionMax);
			AddFelicitaToDino(amount);
			lastAction = action;
			lastHappynessAction = amount;
			countAction = 1;
		}
		
		actionStarted = false;
		UpdateFutureTimeSadnessWillOccur();	
	}
	
	protected void AddSadness(string action) {
		int amount = Random.Range(sadnessPerActionMin, sadnessPerActionMax);
		AddFelicitaToDino(-amount);
		
		// Repeated sadness still counts toward the repeat limit, so a later happy action of the
		// same name is capped.
		if(lastAction == action) {
			countAction++; 
		} else {
			lastAction = action;
			countAction = 1;
		}
		
		actionStarted = false;
		UpdateFutureTimeSadnessWillOccur();			
	}
	
	protected void UpdateFutureTimeSadnessWillOccur() {
		// Next idle sadness lands 30 to 60 seconds from now with the defaults.
		futureTimeSadnessWillOccure = Time.time + Random.Range(secondsBeforeSadnessMin, secondsBeforeSadnessMax);
	}
	
	protected void AddAutomaticSadness() {
		int amount = Random.Range(automaticSadnessMin, automaticSadnessMax);
		AddFelicitaToDino(-amount);
		UpdateFutureTimeSadnessWillOccur();		
	}
}
