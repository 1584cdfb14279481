/*
 * A button that starts hidden and appears when an OnPauseInteractivity message arrives, showing
 * the icon of the last ActionButton that fired. A click sends methodName to the dino, hides the
 * button again and logs the event. OnResumeInteractivity hides it without sending anything.
 */
using UnityEngine;

public class ActionAnnulla : MonoBehaviour {
	public string methodName;
	
	private MondoController mondoController;
	private UISlicedSprite bgSprite;
	private UISlicedSprite iconSprite;
	
	void Awake () {
	   	mondoController = FindObjectOfType(typeof(MondoController)) as MondoController;
		bgSprite = transform.FindChild("Background").GetComponent<UISlicedSprite>();
		iconSprite = transform.FindChild("Icon").GetComponent<UISlicedSprite>();
		
		// With the collider off, no OnClick can reach this button until a pause message shows it
		// again.
		EnableButton (false);
	}
	 
	// NGUI's UICamera sends OnClick while the collider is on.
	void OnClick() {
		OnValidClick();
	}
	
	void OnValidClick() {
		mondoController.GetDino().SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
		EnableButton (false);

		// log on flurry
		Analytics.Flurry.Instance.LogEvent(methodName, new System.Collections.Generic.Dictionary<string,string>{
			{"dino", CurrentState.DinoName}
		});
	}
	
	void OnPauseInteractivity() {
		// The icon comes from the static name ActionButton stores on its last click made while on,
		// so it matches the most recently used action.
		iconSprite.spriteName = ActionButton.LastSpriteNamePressed;
		EnableButton(true);
	}
	
	void OnResumeInteractivity() {
		EnableButton (false);
	}
	
	private void EnableButton(bool enable) {
		if (enable) {
			collider.enabled = true;
			bgSprite.gameObject.SetActive(true);
			iconSprite.gameObject.SetActive(true);
		} else {
			collider.enabled = false;
			bgSprite.gameObject.SetActive(false);
			iconSprite.gameObject.SetActive(false);
		}
	}
}
