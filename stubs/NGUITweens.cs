// Stand-in for NGUI's tweens (a GUI library for Unity): Begin(go, duration, value) animates from the current value
// over frames (at once when duration is 0 or less).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each tween here plays once, with no delay, Loop or PingPong style or finish callback such as
/// NGUI's UITweener has.
/// </summary>
public abstract class UITweener : MonoBehaviour {
	public enum Method { Linear, EaseOut }

	public Method method;
	public float duration;
	float mFactor;

	void Update () {
		// Time.deltaTime follows Time.timeScale here, whereas NGUI's tweens ignore the time scale
		// by default.
		mFactor = Mathf.Clamp01(mFactor + Time.deltaTime / duration);
		Sample(mFactor);
		if (mFactor >= 1f) enabled = false;
	}

	void Sample (float f) {
		OnUpdate(method == Method.EaseOut ? Mathf.Sin(0.5f * Mathf.PI * f) : f);
	}

	protected abstract void OnUpdate (float factor);

	// adds (or reuses) the tween on go and starts it afresh, linear
	protected static T Begin<T> (GameObject go, float duration) where T : UITweener {
		T comp = go.GetComponent<T>() ?? go.AddComponent<T>();
		comp.mFactor = 0f;
		comp.duration = duration;
		comp.method = Method.Linear;
		comp.enabled = true;
		return comp;
	}

	// after Begin has set from and to: a tween of no duration is applied at once
	protected void StartOrFinish () {
		if (duration > 0f) return;
		Sample(1f);
		enabled = false;
	}

	protected static List<UIWidget> WidgetsOf (GameObject go) {
		UIWidget own = go.GetComponent<UIWidget>();
		return own != null ? new List<UIWidget> { own } : new List<UIWidget>(go.GetComponentsInChildren<UIWidget>());
	}
}

public class TweenAlpha : UITweener {
	public float from, to;

	protected override void OnUpdate (float factor) {
		foreach (UIWidget w in WidgetsOf(gameObject)) w.alpha = from + (to - from) * factor;
	}

	public static TweenAlpha Begin (GameObject go, float duration, float alpha) {
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		List<UIWidget> ws = WidgetsOf(go);
		comp.from = ws.Count > 0 ? ws[0].alpha : 1f;
		comp.to = alpha;
		comp.StartOrFinish();
		return comp;
	}
}

public class TweenColor : UITweener {
	public Color from, to;

	protected override void OnUpdate (float factor) {
		// Only widgets are tinted here; NGUI's TweenColor also tints a Light or a renderer's
		// material.
		foreach (UIWidget w in WidgetsOf(gameObject)) w.color = Color.Lerp(from, to, factor);
	}

	public static TweenColor Begin (GameObject go, float duration, Color color) {
		TweenColor comp = Begin<TweenColor>(go, duration);
		List<UIWidget> ws = WidgetsOf(go);
		comp.from = ws.Count > 0 ? ws[0].color : Color.white;
		comp.to = color;
		comp.StartOrFinish();
		return comp;
	}
}

public class TweenScale : UITweener {
	public Vector3 from, to;

	protected override void OnUpdate (float factor) {
		transform.localScale = Vector3.Lerp(from, to, factor);
	}

	public static TweenScale Begin (GameObject go, float duration, Vector3 scale) {
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		comp.StartOrFinish();
		return comp;
	}
}

public class TweenPosition : UITweener {
	public Vector3 from, to;

	protected override void OnUpdate (float factor) {
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}

	public static TweenPosition Begin (GameObject go, float duration, Vector3 pos) {
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		comp.StartOrFinish();
		return comp;
	}
}
