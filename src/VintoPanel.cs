/*
 * Shows the win panel for a puzzle difficulty. Init sets the icon sprite and the localized label.
 * Show fades child widgets and textures in over a duration, then starts the particles and their
 * sound. Hide fades everything out and stops the effect. Show and Hide only start coroutines and
 * return at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VintoPanel : MonoBehaviour {
	public UISprite puzzleIcon;
	public UILabel labelCompletato;

	public ParticleSystem particleVinto;
	
	public string puzzleFacileSpriteName;
	public string puzzleNormaleSpriteName;
	public string puzzleDifficileSpriteName;
		
	Dictionary<UIWidget, float> widgetToOriginalAlphaMap = null;
	
	public void Init(Puzzle.DifficoltaEnum difficolta) {
		UpdateIcon(difficolta);
		UpdateLabel(difficolta);		
	}
	
	public void Show (float duration) {
		StartCoroutine(ShowRoutine(duration));
	}
	
	public void Hide (float duration) {
		StartCoroutine(HideRoutine(duration));
	}
	
	IEnumerator ShowRoutine (float duration) {
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		UITexture[] textures = GetComponentsInChildren<UITexture>();	
		
		//salvo l'alpha iniziale
		if (widgetToOriginalAlphaMap == null) {
			// Alphas are captured only on the first Show, before any fade, so later Shows fade
			// back to the design alphas rather than the zeros Hide leaves.
			widgetToOriginalAlphaMap = new Dictionary<UIWidget, float>();
			foreach (UIWidget w in widgets) {
				widgetToOriginalAlphaMap.Add(w, w.alpha);
			}
		}
		
		//faccio la tween
		foreach (UIWidget w in widgets) {
			float toAlpha;
			if (!widgetToOriginalAlphaMap.TryGetValue(w, out toAlpha)) {
				// A widget that appears after the first Show has no recorded alpha and fades to 1.
				toAlpha = 1;
			}
			w.alpha = 0;
			TweenAlpha.Begin(w.gameObject, duration, toAlpha);
			
		}
		
		// Textures fade to 1 whatever their starting alpha.
		foreach (UITexture t in textures) {
			t.alpha = 0;
			TweenAlpha.Begin(t.gameObject, duration, 1);
		}
		
		particleVinto.Stop();
		// The particles stay stopped through the fade, so the burst and its audio start as the
		// panel becomes fully visible.
		yield return new WaitForSeconds(duration);
		particleVinto.Play();
		particleVinto.audio.Play();
	}
	
	IEnumerator HideRoutine (float duration) {
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		UITexture[] textures = GetComponentsInChildren<UITexture>();	
		
		foreach (UIWidget w in widgets) {
			TweenAlpha.Begin(w.gameObject, duration, 0);	
		}

		foreach (UITexture t in textures) {
			TweenAlpha.Begin(t.gameObject, duration, 0);	
		}				
		
		particleVinto.Stop();
		particleVinto.audio.Stop();
		yield return new WaitForSeconds(duration);
	}
	
	void UpdateLabel(Puzzle.DifficoltaEnum diff) {
		string toLabel = string.Empty;
		
 		if (diff == Puzzle.DifficoltaEnum.FACILE) {
			toLabel = "Livello facile completato";	
		}
		if (diff == Puzzle.DifficoltaEnum.NORMALE) {
			toLabel = "Livello normale completato";	
		}
		if (diff == Puzzle.DifficoltaEnum.DIFFICILE) {
			toLabel = "Livello difficile completato";	
		}		
		
		// The English sentence serves as the key passed to Localization.
		labelCompletato.text = Localization.instance.Get(toLabel);
	}
	
	void UpdateIcon(Puzzle.DifficoltaEnum diff) {
		// The easy sprite is the default when no difficulty matches.
		string icon = puzzleFacileSpriteName;
		
		if (diff == Puzzle.DifficoltaEnum.FACILE) {
			icon = puzzleFacileSpriteName;	
		}
		if (diff == Puzzle.DifficoltaEnum.NORMALE) {
			icon = puzzleNormaleSpriteName;	
		}
		if (diff == Puzzle.DifficoltaEnum.DIFFICILE) {
			icon = puzzleDifficileSpriteName;	
		}		
		
		puzzleIcon.spriteName = icon;
	}
}
