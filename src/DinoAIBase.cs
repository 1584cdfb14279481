using UnityEngine;

/// <summary>
/// Base of the player's dinosaur behaviours (DinoAISimple, DinoAISwimming, DinoAITest). Holds the
/// parts they use, found when first needed: on the dino DinoInfo, DinoCharacterController,
/// DinoSounds and CharacterMotor; in the scene HappyControllerInGame, MondoGUIController and
/// BarraFelicita; the friend (dinoAmico) is the Inspector's object, else the DinoAIAmico or
/// DinoAISwimmingAmico in the scene.
///
/// The action buttons' messages (ActionButton.methodName: OnButtonBevi, OnButtonErba,
/// OnButtonDormi, OnButtonBistecca, OnButtonAmichetto; ActionAnnulla: OnButtonAnnulla) and a tap on
/// the dino or on one of its children (EasyTouch On_SimpleTap) reach the virtual handlers, which do
/// nothing here. During an action the GUI is paused and the joystick does not steer the dino.
/// </summary>
public class DinoAIBase : MonoBehaviour {

	/// <summary>
	/// Locomotion clip at medium happiness; sadder and happier dinos use the clips below when the
	/// model has them.
	/// </summary>
	public string animazioneLocomotion = "locomotion";
	public string animazioneLocomotionTriste = "locomotion_triste";
	public string animazioneLocomotionFelice = "locomotion_felice";
	/// <summary>
	/// Happiness below which the sad clip plays, and from which the happy one plays.
	/// </summary>
	public int sogliaTristezza = 30;
	public int sogliaFelicita = 70;

	private GameObject amico;
	private HappyControllerInGame happyControllerInGame;
	private DinoInfo info;
	private DinoCharacterController characterController;
	private DinoSounds dinoSounds;
	private MondoGUIController mondoGUIController;
	private BarraFelicita barra;
	private CharacterMotor characterMotor;

	/// <summary>
	/// The friend dinosaur.
	/// </summary>
	public GameObject dinoAmico {
		get {
			if (amico == null) {
				Component found = (Component)FindObjectOfType(typeof(DinoAIAmico));
				if (found == null) {
					found = (Component)FindObjectOfType(typeof(DinoAISwimmingAmico));
				}
				if (found != null) {
					amico = found.gameObject;
				}
			}
			return amico;
		}
		set { amico = value; }
	}

	protected HappyControllerInGame happyController {
		get {
			if (happyControllerInGame == null) {
				happyControllerInGame = (HappyControllerInGame)FindObjectOfType(typeof(HappyControllerInGame));
			}
			return happyControllerInGame;
		}
	}

	protected DinoInfo dinoInfo {
		get {
			if (info == null) {
				info = GetComponent<DinoInfo>();
			}
			return info;
		}
	}

	protected DinoCharacterController controller {
		get {
			if (characterController == null) {
				characterController = GetComponent<DinoCharacterController>();
			}
			return characterController;
		}
	}

	protected DinoSounds sounds {
		get {
			if (dinoSounds == null) {
				dinoSounds = GetComponent<DinoSounds>();
			}
			return dinoSounds;
		}
	}

	protected MondoGUIController guiController {
		get {
			if (mondoGUIController == null) {
				mondoGUIController = (MondoGUIController)FindObjectOfType(typeof(MondoGUIController));
			}
			return mondoGUIController;
		}
	}

	protected BarraFelicita barraFelicita {
		get {
			if (barra == null) {
				barra = (BarraFelicita)FindObjectOfType(typeof(BarraFelicita));
			}
			return barra;
		}
	}

	protected CharacterMotor motor {
		get {
			if (characterMotor == null) {
				characterMotor = GetComponent<CharacterMotor>();
			}
			return characterMotor;
		}
	}

	void OnEnable()
	{
		EasyTouch.On_SimpleTap += On_SimpleTap;
	}

	void OnDisable()
	{
		EasyTouch.On_SimpleTap -= On_SimpleTap;
	}

	void On_SimpleTap(Gesture gesture)
	{
		// Taps on child colliders count too, so a model split across several colliders reacts
		// as one.
		if (gesture.pickObject != null && (gesture.pickObject == gameObject || gesture.pickObject.transform.IsChildOf(transform))) {
			OnDinoClicked();
		}
	}

	/// <summary>
	/// Called by HappyControllerInGame after each change of happiness.
	/// </summary>
	public virtual void OnFelicitaChanged()
	{
	}

	/// <summary>
	/// Whether the dino is moving on the ground plane (HappyControllerInGame holds back the idle
	/// sadness while it does).
	/// </summary>
	public virtual bool IsMoving()
	{
		Vector3 velocity = Vector3.zero;
		CharacterController charController = GetComponent<CharacterController>();
		if (charController != null) {
			velocity = charController.velocity;
		} else if (rigidbody != null) {
			velocity = rigidbody.velocity;
		}
		velocity.y = 0;
		return velocity.sqrMagnitude >= 0.01f;
	}

	/// <summary>
	/// The locomotion clip for the current happiness (the bar's value).
	/// </summary>
	public virtual string GetLocomotionAnimName()
	{
		int felicita = barraFelicita != null ? barraFelicita.GetFelicita() : sogliaTristezza;
		if (felicita < sogliaTristezza && HasClip(animazioneLocomotionTriste)) {
			return animazioneLocomotionTriste;
		}
		if (felicita >= sogliaFelicita && HasClip(animazioneLocomotionFelice)) {
			return animazioneLocomotionFelice;
		}
		return animazioneLocomotion;
	}

	/// <summary>
	/// Called by MondoController when the scene starts: the locomotion clip plays.
	/// </summary>
	public virtual void StartInitialAnimation()
	{
		string clip = GetLocomotionAnimName();
		if (HasClip(clip)) {
			animation.Play(clip);
		}
	}

	protected virtual void OnButtonBevi()
	{
	}

	protected virtual void OnButtonErba()
	{
	}

	protected virtual void OnButtonDormi()
	{
	}

	protected virtual void OnButtonBistecca()
	{
	}

	protected virtual void OnButtonAmichetto()
	{
	}

	protected virtual void OnButtonAnnulla()
	{
	}

	protected virtual void OnDinoClicked()
	{
	}

	/// <summary>
	/// An action begins: the GUI pauses (ActionAnnulla shows, the joystick fades) and the joystick
	/// stops steering the dino.
	/// </summary>
	protected void PauseInteractivity()
	{
		if (controller != null) {
			controller.enableJoystick(false);
		}
		if (guiController != null) {
			guiController.PauseInteractivity();
		}
	}

	/// <summary>
	/// The action is over or cancelled: the GUI and the joystick come back, and the dino no longer
	/// keeps turned to what the action faced (a cancelled action leaves it set).
	/// </summary>
	protected void ResumeInteractivity()
	{
		if (controller != null) {
			controller.resetVoltaVerso();
			controller.enableJoystick(true);
		}
		if (guiController != null) {
			guiController.ResumeInteractivity();
		}
	}

	/// <summary>
	/// Tells HappyControllerInGame an action has started, which holds back the idle sadness.
	/// </summary>
	protected void NotifyHappynessControllerActionStarted()
	{
		happyController.OnActionStarted();
	}

	private bool HasClip(string clip)
	{
		return !string.IsNullOrEmpty(clip) && animation != null && animation[clip] != null;
	}
}
