/*
 * Drives an action button whose on/off state picks its sprite and whether its NGUI button
 * components respond. A click while on stores the on sprite in the static LastSpriteNamePressed,
 * which ActionAnnulla reads, then sends methodName to the dino and logs it. TurnOn and TurnOff set
 * isOn first. Depending on whether the GUI controller is paused or active, they then only swap the
 * sprite, run a scale coroutine, or switch at once. OnGUIActivated and OnGUIDeactivated fade the
 * button and re-enable its scripts only when it is on.
 */
using UnityEngine;
using System;
using System.Collections;

public class ActionButton : MonoBehaviour {
	public static string LastSpriteNamePressed;
	
	public string methodName;
	public string activeOnSpriteName;
	public string activeOffSpriteName;
	public string deactiveSpriteName;
	public float animOnDuration = 0.4f;
	public float animOffDuration = 0.4f;
	
	private MondoController mondoController;
	private MondoGUIController guiController;
	private MondoSoundmanager soundManager;
	private UIButton uiButton;
	private UISlicedSprite sprite;
	private bool isOn;
	private Vector3 originalScale;
	
	void Awake () {
	   	mondoController = FindObjectOfType(typeof(MondoController)) as MondoController;
	   	guiController = FindObjectOfType(typeof(MondoGUIController)) as MondoGUIController;
		uiButton = GetComponent<UIButton>();
		sprite = GetComponentInChildren<UISlicedSprite>();
		soundManager = GameObject.Find("MondoSoundManager").GetComponent<MondoSoundmanager>();
		
		if (mondoController == null) {
			Debug.LogError("Impossibile trovare MondoController");
		}
		if (guiController == null) {
			Debug.LogError("Impossibile trovare MondoGUIController");
		}
		
		originalScale = transform.localScale;
		
		// Starts off without animation. When the GUI is neither paused nor active, this only
		// clears isOn.
		TurnOff(false);
		
		EnableButtonScripts(false);
	}
	 
	// NGUI's UICamera sends OnClick; it counts only while the button scripts are enabled.
	void OnClick() {
		// A missing UIButton counts as enabled, so such a button reacts to every click.
		if (uiButton == null || uiButton.enabled) {
			OnValidClick();
		}
	}
	
	void OnValidClick() {
		// Clicks on a button that is off do nothing, even if its scripts are enabled.
		if (isOn) {
			LastSpriteNamePressed = activeOnSpriteName;
			mondoController.GetDino().SendMessage(methodName, SendMessageOptions.DontRequireReceiver);

			// log on flurry
			Analytics.Flurry.Instance.LogEvent(methodName, new System.Collections.Generic.Dictionary<string,string>{
				{"dino", CurrentState.DinoName}
			});
		}
	}
	
	void OnGUIActivated() {
		sprite.spriteName = isOn ? activeOnSpriteName : activeOffSpriteName;
		
		if (isOn) {
			EnableButtonScripts(true);
		}
		
		TweenAlpha.Begin(gameObject, guiController.animActiveDuration, 1);
	}
	
	void OnGUIDeactivated() {
		EnableButtonScripts(false);
		TweenAlpha.Begin(gameObject, guiController.animDeactiveDuration, guiController.animDeactiveAlpha);
	}
	
	public bool IsOn() {
		return isOn;
	}
	
	public void Turn(bool on) {
		if (on) {
			TurnOn();
		} else {
			TurnOff();
		}
	}
	
	public void TurnOn() {
		TurnOn(true);
	}
	
	public void TurnOn(bool animated) {
		isOn = true;
		
		// While interactivity is paused, only the sprite changes. Scripts stay as they are, and
		// the state is applied on the next OnGUIActivated.
		if (guiController.IsInteractivityPaused()) {
			sprite.spriteName = activeOnSpriteName;
			return;
		}
		
		// An animated turn-on wakes the GUI if needed. A non-animated one does nothing visible
		// while the GUI is inactive.
		if (animated) {
			if (!guiController.IsActive()) {
				guiController.Activate();
			}
			StartCoroutine(TurnOnRoutine());
		} 
		else if (guiController.IsActive()) {
			
			TurnOnNoAnimation();
		}
	}
	
	public void TurnOff() {
		TurnOff(true);
	}
	
	public void TurnOff(bool animated) {
		isOn = false;
		
		if (guiController.IsInteractivityPaused()) {
			sprite.spriteName = activeOffSpriteName;
			return;
		}
		
		// Turning off never activates the GUI; when it is inactive, only isOn changes.
		if (guiController.IsActive()) {
			if (animated) {
				StartCoroutine(TurnOffRoutine());
			}
			else {
				TurnOffNoAnimation();
			}
			
		}
	}
	
	public void Toggle() {
		if (isOn) {
			TurnOff();
		} else {
			TurnOn();
		}
	}
	
	/// <summary>
	/// animOnDuration is split into four equal tween steps plus a 0.1 s pause for the sprite swap.
	/// With 0.4 each step takes 0.1 s: up to 1.3x, back, up to 1.4x, back, about 0.5 s in all. The
	/// scripts are enabled only at the end.
	/// </summary>
	private IEnumerator TurnOnRoutine () {
		soundManager.PlayActionButtonOn();
		TweenScale.Begin (gameObject, animOnDuration / 4, originalScale * 1.3f).method = UITweener.Method.EaseOut;
		yield return new WaitForSeconds(animOnDuration / 4);
		sprite.spriteName = activeOnSpriteName;
		yield return new WaitForSeconds(0.1f);
		TweenScale.Begin (gameObject, animOnDuration / 4, originalScale).method = UITweener.Method.EaseOut;
		yield return new WaitForSeconds(animOnDuration / 4);
		TweenScale.Begin (gameObject, animOnDuration / 4, originalScale * 1.4f).method = UITweener.Method.EaseOut;
		yield return new WaitForSeconds(animOnDuration / 4);
		TweenScale.Begin (gameObject, animOnDuration / 4, originalScale).method = UITweener.Method.EaseOut;
		yield return new WaitForSeconds(animOnDuration / 4);
		EnableButtonScripts(true);
	}
	
	/// <summary>
	/// Each phase takes animOnDuration / 2. With 0.4 the button shrinks to 1/1.3 in 0.2 s, swaps
	/// sprite 0.1 s later, regrows in 0.2 s, and only then disables its scripts.
	/// </summary>
	private IEnumerator TurnOffRoutine () {
		TweenScale.Begin (gameObject, animOnDuration / 2, originalScale / 1.3f).method = UITweener.Method.EaseOut;
		yield return new WaitForSeconds(animOnDuration / 2);
		sprite.spriteName = activeOffSpriteName;
		yield return new WaitForSeconds(0.1f);
		TweenScale.Begin (gameObject, animOnDuration / 2, originalScale).method = UITweener.Method.EaseOut;
		yield return new WaitForSeconds(animOnDuration / 2);
		EnableButtonScripts(false);
	}
	
	private void TurnOnNoAnimation() {
		sprite.spriteName = activeOnSpriteName;
		EnableButtonScripts(true);
	}
	
	private void TurnOffNoAnimation() {		
		sprite.spriteName = activeOffSpriteName;
		EnableButtonScripts(false);
	}
	
	private void EnableButtonScripts(bool enable) {
		EnableComponent(typeof(UIButton), enable);
		EnableComponent(typeof(UIButtonScale), enable);
		EnableComponent(typeof(UIButtonSound), enable);
	}
	
	private void EnableComponent(Type type, bool enable) {
		// Components that are absent are skipped, so the others still toggle.
		MonoBehaviour script = GetComponent(type) as MonoBehaviour;
		if (script != null) {
			script.enabled = enable;
		}
	}
}
