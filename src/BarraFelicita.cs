/*
 * Shows a 0 to 100 happiness value as a bar whose x scale and colour are interpolated from zero
 * and colorMin up to the loaded width and colorMax. SetFelicita clamps and stores the value and
 * keeps the change in delta. The animated path skips zero changes and runs a coroutine that floats
 * a change label upward, tweens the bar and pulses the parent panel. It then plays particles and a
 * rise sound, or a fall sound. GUI activation messages fade the bar, score and colour together.
 */
using UnityEngine;
using System.Collections;

public class BarraFelicita : MonoBehaviour {
	public UILabel score;
	public UILabel floatingScore;
	public UITexture colore;
	public UnityEngine.ParticleSystem particles;
	public string deactiveSpriteName;
	public float deactiveAlpha = 0.4f;
	public float animScaleDuration = 0.3f;
	public float animFloatingDuration = 1f;
	public float deltaYFloatingScore = 100;
	public Color colorMax = new Color(0f, 1f, 0f);
	public Color colorMin = new Color(1f, 0f, 0f);
	
	private MondoGUIController guiController;
	private UISprite sprite;
	private string activeSpriteName;
	private int felicita;
	private float coloreScaleMax;
	private float delta;
	private MondoSoundmanager soundManager;
	private Vector3 startFLoatingScorePosition;
	
	void Awake () {
		floatingScore.alpha = 0f;
		startFLoatingScorePosition = floatingScore.transform.localPosition;
		soundManager = GameObject.Find("MondoSoundManager").GetComponent<MondoSoundmanager>();
		sprite = GetComponent<UISprite>();
		activeSpriteName = sprite.spriteName;
	   	guiController = FindObjectOfType(typeof(MondoGUIController)) as MondoGUIController;
	   	
		if (guiController == null) {
			Debug.LogError("Impossibile trovare MondoGUIController");
		}
		
		// The bar's width at load is the width for 100, so it must be laid out full.
		coloreScaleMax = colore.transform.localScale.x;
		
		particles.Stop();
	}
	
	void OnGUIActivated() {
		TweenAlpha.Begin (gameObject, guiController.animActiveDuration, 1);
		TweenAlpha.Begin(score.gameObject, guiController.animActiveDuration, 1);
		TweenAlpha.Begin (colore.gameObject, guiController.animActiveDuration, 1);
	}
	
	void OnGUIDeactivated() {
		TweenAlpha.Begin(gameObject, guiController.animDeactiveDuration, guiController.animDeactiveAlpha);
		TweenAlpha.Begin(score.gameObject, guiController.animDeactiveDuration, guiController.animDeactiveAlpha);
		TweenAlpha.Begin (colore.gameObject, guiController.animDeactiveDuration, guiController.animDeactiveAlpha);
	}
	
	public void AddFelicita(int amount) {
		SetFelicita(felicita + amount, true);	
	}
	
	public void SetFelicita(int val, bool animated) {
		// Clamping comes before delta is computed, so delta is the change shown, not the one asked
		// for. At 90, AddFelicita(20) stores 100 with delta 10.
		val = Mathf.Clamp(val, 0, 100);
		float normalized = val / 100f;
		// For example, 50 gives half of coloreScaleMax and a colour midway between colorMin and
		// colorMax.
		float newscale = Mathf.Lerp(0, coloreScaleMax, normalized);
		
		Color newcolor = Color.Lerp(colorMin, colorMax, normalized);		
		
		bool goParticles = felicita < val;
		delta = val - felicita;
		felicita = val;
		
		if (animated) {
			// The value is already stored, so a zero change, such as adding to 100, just skips the
			// animation. The non-animated path always redraws both labels.
			if (delta == 0) return;
			
			StartCoroutine(AnimFelicitaRoutine(newscale, newcolor, goParticles));
		} else {
			colore.transform.localScale = new Vector3(newscale, colore.transform.localScale.y, colore.transform.localScale.z);
			colore.color = newcolor;
			score.text = felicita + "%";
			floatingScore.text = delta + "%";
		}
	}
	
	public int GetFelicita() {
		return felicita;
	}
	
	IEnumerator AnimFelicitaRoutine(float newscale, Color newcolor, bool goParticles) {
		
		if (delta > 0) {
			floatingScore.color = colorMax;
		} else {
			floatingScore.color = colorMin;
		}
		floatingScore.transform.localPosition = startFLoatingScorePosition;
		// A rise of 10 shows as "10%" with no plus sign, and a drop shows as "-10%"; only the
		// colour set above tells them apart.
		floatingScore.text = delta + "%";
		TweenAlpha.Begin(floatingScore.gameObject, animFloatingDuration, 1);
		// The label fades in over animFloatingDuration while rising deltaYFloatingScore over twice
		// that time.
		TweenPosition.Begin(floatingScore.gameObject, animFloatingDuration * 2, new Vector3(startFLoatingScorePosition.x, startFLoatingScorePosition.y + deltaYFloatingScore, startFLoatingScorePosition.z));
		
		
		Vector3 scale = new Vector3(newscale, colore.transform.localScale.y, colore.transform.localScale.z);
		TweenScale.Begin(colore.gameObject, animScaleDuration, scale).method = UITweener.Method.EaseOut;
		TweenColor.Begin (colore.gameObject, animScaleDuration, newcolor).method = UITweener.Method.EaseOut;

		
		Vector3 panelScale = new Vector3(1.3f, 1.3f, 1f);
		TweenScale.Begin(transform.parent.gameObject, animScaleDuration, panelScale).method = UITweener.Method.EaseOut;
		
		if (goParticles) {
			particles.Play();		
			soundManager.PlayFelicitaIncrease();
		} else {
			soundManager.PlayFelicitaDecrease();
		}
		
		// With the defaults 0.3 and 1, the score text updates and the panel shrinks back at 0.3 s,
		// and the floating label starts fading out at 1 s.
		yield return new WaitForSeconds(animScaleDuration);
		score.text = felicita + "%";
		TweenScale.Begin(transform.parent.gameObject, animScaleDuration, new Vector3(1f, 1f, 1f)).method = UITweener.Method.EaseOut;
		
		particles.Stop();
		yield return new WaitForSeconds(animFloatingDuration - animScaleDuration);
		TweenAlpha.Begin(floatingScore.gameObject, animFloatingDuration, 0);
	}
}
