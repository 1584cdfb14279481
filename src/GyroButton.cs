/*
 * Switches MondoController's camera type between GYRO and SWIPE on valid clicks. Whenever the type
 * changes, it sets the child sprite to the active or inactive variant for that type, depending on
 * whether the GUI controller reports itself active. It then fades the button's alpha using that
 * controller's durations and alpha values.
 */
using UnityEngine;

public class GyroButton : MonoBehaviour {

	public string activeGyroSpriteName;
	public string deactiveGyroSpriteName;
	public string activeSwipeSpriteName;
	public string deactiveSwipeSpriteName;

	private MondoController mondoController;
	private MondoGUIController guiController;
	
	private UISlicedSprite sprite;

	void Awake () {
		mondoController = (MondoController) FindObjectOfType(typeof(MondoController));
		// Missing components are only logged and Awake keeps going, but the subscription below
		// needs mondoController.
		if(mondoController == null) Debug.LogError("Impossibile trovare MondoController");

		guiController = (MondoGUIController) FindObjectOfType(typeof(MondoGUIController));
		if(guiController == null) Debug.LogError("Impossibile trovare MondoGUIController");
		
		sprite = GetComponentInChildren<UISlicedSprite>();
		if(sprite == null) Debug.LogError("Impossibile trovare UISlicedSprite");

		// Only this handler sets the sprite name, so the sprite keeps its scene value until the
		// first camera type change.
		mondoController.OnCamTypeChanged += new MondoController.MondoEventHandler(OnCamTypeChangedHandler);
	}
	
	// NGUI's UICamera sends OnClick; it counts only while the button scripts are enabled.
	void OnClick(){
		UIButton button = GetComponent<UIButton>();
		if(button == null || button.enabled) {
			OnValidClick();
		}
	}
	
	void OnValidClick(){
		// Any type other than GYRO switches to GYRO.
		if(mondoController.CamType == MondoController.CAMTYPE.GYRO) {
			mondoController.CamType = MondoController.CAMTYPE.SWIPE;
		} else {
			mondoController.CamType = MondoController.CAMTYPE.GYRO;
		}
	}

	void OnCamTypeChangedHandler(){
		if(guiController.IsActive()) {
			OnGUIActivated();	
		} else {
			OnGUIDeactivated();	
		}
	}
	
	void OnGUIActivated() {
		if(mondoController.CamType == MondoController.CAMTYPE.GYRO) {
			sprite.spriteName = activeGyroSpriteName;
		} else {
			sprite.spriteName = activeSwipeSpriteName;			
		}
		
		TweenAlpha.Begin(gameObject, guiController.animActiveDuration, 1f);
	}

	void OnGUIDeactivated() {
		if(mondoController.CamType == MondoController.CAMTYPE.GYRO) {
			sprite.spriteName = deactiveGyroSpriteName;
		} else {
			sprite.spriteName = deactiveSwipeSpriteName;			
		}
		
		TweenAlpha.Begin(gameObject, guiController.animDeactiveDuration, guiController.animDeactiveAlpha);
	}
}
