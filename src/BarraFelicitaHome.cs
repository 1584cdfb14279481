/*
 * Draws a happiness bar from 0 to 100. The value sets the x scale of the colore texture as a
 * fraction of its width at Awake, lerps its color from colorMin to colorMax, and sets the
 * percentage label. Changes are applied at once or animated by a coroutine that also pulses the
 * parent's scale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BarraFelicitaHome : MonoBehaviour
{
	public UILabel score;
	public UITexture colore;
	
	//colors
	public Color colorMax = new Color(0,1,0);
	public Color colorMin = new Color(1,0,0);
	
	//animation duration
	public float animScaleDuration = 0.3f;
	
	private UISprite sprite;
	private int felicita;
	private float coloreScaleMax;
	
	
	void Awake()
	{
		sprite = GetComponent<UISprite>();
		// Whatever x scale the texture has at Awake counts as 100%.
		coloreScaleMax = (colore.transform.localScale.x);
	}
	
	/// <summary>
	/// Sets the alpha at once, unlike FadeIn and FadeOut, which tween it.
	/// </summary>
	public void SetAlpha (float alpha)
	{
		sprite.alpha = alpha;
		score.alpha = alpha;
		colore.alpha = alpha;
	}
	
	public void FadeIn(float duration)
	{
		TweenAlpha.Begin(sprite.gameObject, duration, 1);
		TweenAlpha.Begin(score.gameObject, duration, 1);//settare colore alpha del testo
		TweenAlpha.Begin(colore.gameObject, duration, 1);//settare colore alpha delle texture
	}
	
	public void FadeOut(float duration)
	{
		TweenAlpha.Begin(sprite.gameObject, duration, 0);
		TweenAlpha.Begin(score.gameObject, duration, 0);//settare colore alpha del testo
		TweenAlpha.Begin(colore.gameObject, duration, 0);//settare colore alpha delle texture
	}
	
	//set the felicita with an animated effect
	public void AddFelicita(int amount)
	{
		// A negative amount lowers the value, and the result is clamped in SetFelicita.
		SetFelicita(felicita + amount, true);
	}
	
	//set the felicita
	public void SetFelicita(int val, bool animated)
	{
		// Example: 150 becomes 100; 40 gives percFelicita 0.4, a scale of 0.4 times the maximum
		// and a color 40% of the way from colorMin to colorMax.
		val= Mathf.Clamp(val, 0,100);
		float percFelicita = val/100f;
		float colorScale = Mathf.Lerp(0,coloreScaleMax,percFelicita);
		Color color = Color.Lerp (colorMin, colorMax, percFelicita);
		bool goParticles = felicita<val;
		// Stored before any animation, so GetFelicita returns the new value right away, while the
		// animated label lags behind.
		felicita = val;
		            
		if(animated)
		{
			StartCoroutine(AnimFelicitaRoutine(colorScale, color, goParticles));
		}
		else
		{
			colore.transform.localScale = new Vector3(colorScale, colore.transform.localScale.y, colore.transform.localScale.z);
			colore.color = color;
			score.text = felicita+"%";
		}
	}
	
	public int GetFelicita()
	{
		return felicita;
	}
	
	private IEnumerator AnimFelicitaRoutine(float newscale,Color newcolor, bool goParticles)
	{
		Vector3 scale = new Vector3(newscale, colore.transform.localScale.y, colore.transform.localScale.z);
		TweenScale.Begin(colore.gameObject, animScaleDuration, scale).method = UITweener.Method.EaseOut;
		TweenColor.Begin(colore.gameObject, animScaleDuration, newcolor).method = UITweener.Method.EaseOut;
		
		Vector3 panelScale = new Vector3(1.3f, 1.3f,1f);
		TweenScale.Begin(transform.parent.gameObject, animScaleDuration, panelScale).method = UITweener.Method.EaseOut;
		// The label changes at the peak of the pulse, so the whole pulse lasts twice
		// animScaleDuration.
		yield return new WaitForSeconds(animScaleDuration);
		score.text = felicita+"%";
		TweenScale.Begin(transform.parent.gameObject,animScaleDuration, new Vector3(1,1,1)).method=UITweener.Method.EaseOut;
	}
}
