// Stand-in for NGUI's tweens (Tasharen Entertainment's GUI library for Unity): UITweener and TweenAlpha,
// TweenScale, TweenColor, TweenPosition. Begin(go, duration, value) adds the tween to go (or reuses the one it
// has), starts from the current value and animates over frames by Time.deltaTime; duration 0 or less sets the
// value at once. TweenAlpha and TweenColor change the UIWidget on go, or, when go has none, every UIWidget in
// go's children; TweenScale and TweenPosition change go's local scale and position.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }
	public delegate void OnFinished (UITweener tween);
	
	public Method method = Method.Linear;
	public Style style = Style.Once;
	/// <summary>Seconds waited after Begin/Play before the value starts changing.</summary>
	public float delay = 0f;
	public float duration = 1f;
	/// <summary>When set, callWhenFinished is sent to it (with this tween) at the end of a Once tween.</summary>
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;
	
	float mFactor = 0f;
	float mDirection = 1f;
	float mDelayed = 0f;
	
	/// <summary>Progress 0..1 before easing.</summary>
	public float factor { get { return mFactor; } }
	
	void Update () {
		float dt = Time.deltaTime;
		if (mDelayed < delay) {
			mDelayed += dt;
			if (mDelayed < delay) return;
			dt = mDelayed - delay;
		}
		mFactor += (duration > 0f ? dt / duration : 1f) * mDirection;
		if (style == Style.Loop) {
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor += Mathf.Ceil(-mFactor);
		}
		else if (style == Style.PingPong) {
			if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -1f; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDirection = 1f; }
		}
		if (style == Style.Once && (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f)) {
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			if (onFinished != null) onFinished(this);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) {
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
			return;
		}
		Sample(mFactor, false);
	}
	
	/// <summary>Applies the value at progress f (0..1), eased by method.</summary>
	public void Sample (float f, bool isFinished) {
		f = Mathf.Clamp01(f);
		const float pi = 3.14159265f;
		float v;
		switch (method) {
			case Method.EaseIn: v = 1f - Mathf.Sin(0.5f * pi * (1f - f)); break;
			case Method.EaseOut: v = Mathf.Sin(0.5f * pi * f); break;
			case Method.EaseInOut: v = f - Mathf.Sin(2f * pi * f) / (2f * pi); break;
			default: v = f; break;
		}
		OnUpdate(v, isFinished);
	}
	
	protected abstract void OnUpdate (float factor, bool isFinished);
	
	/// <summary>Runs the tween forward (towards to) or backward (towards from) from where it is.</summary>
	public void Play (bool forward) {
		mDirection = forward ? 1f : -1f;
		mDelayed = 0f;
		if (forward && mFactor >= 1f) mFactor = 0f;
		if (!forward && mFactor <= 0f) mFactor = 1f;
		enabled = true;
	}
	
	/// <summary>Puts the tween back at its start (the from value when playing forward).</summary>
	public void Reset () {
		mFactor = mDirection < 0f ? 1f : 0f;
		mDelayed = 0f;
		Sample(mFactor, false);
	}
	
	/// <summary>Adds (or reuses) the tween on go and starts it afresh: Linear, Once, no delay, no callbacks.</summary>
	public static T Begin<T> (GameObject go, float duration) where T : UITweener {
		T found = go.GetComponent<T>();
		if (found == null) found = go.AddComponent<T>();
		UITweener comp = found;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.mDelayed = 0f;
		comp.duration = duration;
		comp.delay = 0f;
		comp.method = Method.Linear;
		comp.style = Style.Once;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.onFinished = null;
		comp.enabled = true;
		return found;
	}
	
	/// <summary>After Begin has set from/to: a tween of no duration is applied at once.</summary>
	protected void StartOrFinish () {
		if (duration <= 0f) {
			mFactor = 1f;
			Sample(1f, true);
			enabled = false;
		}
	}
	
	/// <summary>The widget on go, else every widget in go's children.</summary>
	protected static List<UIWidget> WidgetsOf (GameObject go) {
		List<UIWidget> list = new List<UIWidget>();
		UIWidget own = go.GetComponent<UIWidget>();
		if (own != null) {
			list.Add(own);
			return list;
		}
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) list.Add(w);
		return list;
	}
}

public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;
	
	/// <summary>The alpha of the first widget tweened (1 without widgets); setting it sets all of them.</summary>
	public float alpha {
		get {
			List<UIWidget> ws = WidgetsOf(gameObject);
			return ws.Count > 0 ? ws[0].alpha : 1f;
		}
		set {
			foreach (UIWidget w in WidgetsOf(gameObject)) w.alpha = value;
		}
	}
	
	protected override void OnUpdate (float factor, bool isFinished) {
		alpha = from + (to - from) * factor;
	}
	
	public static TweenAlpha Begin (GameObject go, float duration, float alpha) {
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		comp.StartOrFinish();
		return comp;
	}
}

public class TweenColor : UITweener {
	public Color from = Color.white;
	public Color to = Color.white;
	
	public Color color {
		get {
			List<UIWidget> ws = WidgetsOf(gameObject);
			return ws.Count > 0 ? ws[0].color : Color.white;
		}
		set {
			foreach (UIWidget w in WidgetsOf(gameObject)) w.color = value;
		}
	}
	
	protected override void OnUpdate (float factor, bool isFinished) {
		color = new Color(from.r + (to.r - from.r) * factor, from.g + (to.g - from.g) * factor,
			from.b + (to.b - from.b) * factor, from.a + (to.a - from.a) * factor);
	}
	
	public static TweenColor Begin (GameObject go, float duration, Color color) {
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		comp.StartOrFinish();
		return comp;
	}
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	
	public Vector3 scale {
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}
	
	protected override void OnUpdate (float factor, bool isFinished) {
		scale = from + (to - from) * factor;
	}
	
	public static TweenScale Begin (GameObject go, float duration, Vector3 scale) {
		TweenScale comp = UITweener.Begin<TweenScale>(go, duration);
		comp.from = comp.scale;
		comp.to = scale;
		comp.StartOrFinish();
		return comp;
	}
}

public class TweenPosition : UITweener {
	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.zero;
	
	public Vector3 position {
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}
	
	protected override void OnUpdate (float factor, bool isFinished) {
		position = from + (to - from) * factor;
	}
	
	public static TweenPosition Begin (GameObject go, float duration, Vector3 pos) {
		TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
		comp.from = comp.position;
		comp.to = pos;
		comp.StartOrFinish();
		return comp;
	}
}
