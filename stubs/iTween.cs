// Stand-in for iTween (Bob Berkebile's tweening library for Unity): Hash and the tweens the game calls
// (MoveTo, MoveBy, RotateTo, RotateAdd, ScaleTo, ScaleBy, ShakeRotation, ValueTo) and Stop.
// Each call adds an iTween component to the target that animates over frames by Time.deltaTime and then
// removes itself. Keys read: "position" (Vector3 or Transform), "path" (Vector3[] or Transform[], a smooth
// curve from the current position through the points, in order), "rotation" (Euler Vector3 or Transform),
// "scale" (Vector3 or Transform), "amount", "from"/"to" (float, Vector3, Vector2 or Color), "time" (seconds,
// default 1), "speed" (units per second; replaces time for moves), "delay" (seconds), "islocal" (local instead
// of world space; default false), "orienttopath" (face the way it moves), "easetype" (an iTween.EaseType or its
// name; default easeOutExpo), "onstart"/"onupdate"/"oncomplete" (method names sent by SendMessage to
// "onstarttarget"/"onupdatetarget"/"oncompletetarget", default the target itself, with "onstartparams"/
// "onupdateparams"/"oncompleteparams"; a ValueTo's onupdate gets the current value).
// The start values are taken when the delay is over; a move, rotate or scale tween that starts then stops the
// running one of the same kind on that object (value and shake tweens run side by side).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType {
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc,
		linear, spring,
		easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic
	}
	
	/// <summary>What the running tween does ("move", "moveby", "rotate", "rotateadd", "scale", "shake", "value").</summary>
	public string kind;
	/// <summary>The keys it was given (lower case).</summary>
	public Hashtable args;
	
	float mTime;
	float mDelay;
	EaseType mEase;
	bool mLocal;
	bool mStarted;
	bool mDone;
	bool mRemoved;
	float mWaited;
	float mElapsed;
	float mLastEased;
	
	Vector3 mFromV, mToV;
	Color mFromC, mToC;
	float mFromF, mToF;
	int mValueType; // 0 float, 1 Vector3, 2 Color, 3 Vector2
	List<Vector3> mPathPoints;
	List<float> mPathLengths;
	
	public bool isRunning { get { return mStarted && !mDone; } }
	
	#region Static API
	
	public static Hashtable Hash (params object[] args) {
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			h[args[i]] = args[i + 1];
		}
		return h;
	}
	
	public static void MoveTo (GameObject target, Hashtable args) {
		Launch(target, "move", args);
	}
	
	public static void MoveTo (GameObject target, Vector3 position, float time) {
		Launch(target, "move", Hash("position", position, "time", time));
	}
	
	public static void MoveBy (GameObject target, Hashtable args) {
		Launch(target, "moveby", args);
	}
	
	/// <summary>Moves by amount along the object's own axes.</summary>
	public static void MoveBy (GameObject target, Vector3 amount, float time) {
		Launch(target, "moveby", Hash("amount", amount, "time", time));
	}
	
	public static void RotateTo (GameObject target, Hashtable args) {
		Launch(target, "rotate", args);
	}
	
	public static void RotateTo (GameObject target, Vector3 rotation, float time) {
		Launch(target, "rotate", Hash("rotation", rotation, "time", time));
	}
	
	public static void RotateAdd (GameObject target, Hashtable args) {
		Launch(target, "rotateadd", args);
	}
	
	/// <summary>Turns by amount (Euler degrees, whole turns included) about the object's own axes.</summary>
	public static void RotateAdd (GameObject target, Vector3 amount, float time) {
		Launch(target, "rotateadd", Hash("amount", amount, "time", time));
	}
	
	public static void ScaleTo (GameObject target, Hashtable args) {
		Launch(target, "scale", args);
	}
	
	public static void ScaleTo (GameObject target, Vector3 scale, float time) {
		Launch(target, "scale", Hash("scale", scale, "time", time));
	}
	
	public static void ScaleBy (GameObject target, Hashtable args) {
		Launch(target, "scaleby", args);
	}
	
	/// <summary>Multiplies the local scale by amount, axis by axis.</summary>
	public static void ScaleBy (GameObject target, Vector3 amount, float time) {
		Launch(target, "scaleby", Hash("amount", amount, "time", time));
	}
	
	public static void ShakeRotation (GameObject target, Hashtable args) {
		Launch(target, "shake", args);
	}
	
	/// <summary>Shakes the local rotation by up to amount degrees per axis, dying out over time, then puts it back.</summary>
	public static void ShakeRotation (GameObject target, Vector3 amount, float time) {
		Launch(target, "shake", Hash("amount", amount, "time", time));
	}
	
	public static void ValueTo (GameObject target, Hashtable args) {
		Launch(target, "value", args);
	}
	
	/// <summary>Stops and removes every tween on the object, waiting ones included.</summary>
	public static void Stop (GameObject target) {
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>()) {
			t.Finish();
		}
	}
	
	static void Launch (GameObject target, string kind, Hashtable args) {
		if (target == null) return;
		Hashtable a = new Hashtable();
		if (args != null) {
			foreach (DictionaryEntry e in args) a[e.Key.ToString().ToLowerInvariant()] = e.Value;
		}
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = a;
		t.mTime = a.ContainsKey("time") ? ToFloat(a["time"]) : 1f;
		t.mDelay = a.ContainsKey("delay") ? ToFloat(a["delay"]) : 0f;
		t.mLocal = a.ContainsKey("islocal") && Convert.ToBoolean(a["islocal"]);
		t.mEase = ParseEase(a["easetype"]);
	}
	
	#endregion
	
	static float ToFloat (object o) {
		return Convert.ToSingle(o, System.Globalization.CultureInfo.InvariantCulture);
	}
	
	static EaseType ParseEase (object o) {
		if (o is EaseType) return (EaseType)o;
		string name = o as string;
		if (name != null) {
			EaseType e;
			if (Enum.TryParse<EaseType>(name, true, out e)) return e;
			// A name with a trailing "Tween" (e.g. "linearTween") means the same curve.
			if (name.EndsWith("Tween", StringComparison.OrdinalIgnoreCase)
				&& Enum.TryParse<EaseType>(name.Substring(0, name.Length - 5), true, out e)) return e;
		}
		return EaseType.easeOutExpo;
	}
	
	void Finish () {
		mDone = true;
		if (mRemoved) return;
		mRemoved = true;
		enabled = false;
		Destroy(this);
	}
	
	void Update () {
		if (mDone) return;
		float dt = Time.deltaTime;
		if (!mStarted) {
			mWaited += dt;
			if (mWaited < mDelay) return;
			dt = mWaited - mDelay;
			Begin();
			if (mDone) return;
		}
		mElapsed += dt;
		float t = mTime > 0f ? Mathf.Clamp01(mElapsed / mTime) : 1f;
		float eased = Ease(mEase, t);
		Apply(eased);
		mLastEased = eased;
		if (kind != "value") Callback("onupdate", null);
		if (t >= 1f) {
			if (kind == "shake") transform.localEulerAngles = mFromV;
			mDone = true;
			Callback("oncomplete", null);
			Finish();
		}
	}
	
	/// <summary>Takes the start values, stops the running tween of the same kind, sends onstart.</summary>
	void Begin () {
		mStarted = true;
		mElapsed = 0f;
		mLastEased = 0f;
		Transform tr = transform;
		switch (kind) {
			case "move":
				mFromV = mLocal ? tr.localPosition : tr.position;
				if (args.ContainsKey("path")) {
					BuildPath();
				}
				else {
					mToV = ReadVector("position", mFromV, true);
				}
				if (args.ContainsKey("speed")) {
					float speed = ToFloat(args["speed"]);
					float dist = mPathPoints != null ? mPathLengths[mPathLengths.Count - 1] : (mToV - mFromV).magnitude;
					mTime = speed > 0f ? dist / speed : 0f;
				}
				break;
			case "moveby":
			case "rotateadd":
				mToV = ReadVector("amount", Vector3.zero, false);
				break;
			case "rotate":
				mFromV = mLocal ? tr.localEulerAngles : tr.eulerAngles;
				Vector3 goal = ReadRotation("rotation", mFromV);
				mToV = new Vector3(mFromV.x + DeltaAngle(mFromV.x, goal.x), mFromV.y + DeltaAngle(mFromV.y, goal.y),
					mFromV.z + DeltaAngle(mFromV.z, goal.z));
				break;
			case "scale":
				mFromV = tr.localScale;
				mToV = ReadScale("scale", mFromV);
				break;
			case "scaleby":
				mFromV = tr.localScale;
				Vector3 by = ReadVector("amount", Vector3.one, false);
				mToV = new Vector3(mFromV.x * by.x, mFromV.y * by.y, mFromV.z * by.z);
				break;
			case "shake":
				mFromV = tr.localEulerAngles;
				mToV = ReadVector("amount", Vector3.zero, false);
				break;
			case "value":
				object from = args["from"];
				object to = args["to"];
				if (from is Color) { mValueType = 2; mFromC = (Color)from; mToC = to is Color ? (Color)to : mFromC; }
				else if (from is Vector3) { mValueType = 1; mFromV = (Vector3)from; mToV = to is Vector3 ? (Vector3)to : mFromV; }
				else if (from is Vector2) {
					mValueType = 3;
					Vector2 f2 = (Vector2)from;
					Vector2 t2 = to is Vector2 ? (Vector2)to : f2;
					mFromV = new Vector3(f2.x, f2.y, 0f);
					mToV = new Vector3(t2.x, t2.y, 0f);
				}
				else { mValueType = 0; mFromF = from != null ? ToFloat(from) : 0f; mToF = to != null ? ToFloat(to) : mFromF; }
				break;
		}
		if (kind == "move" || kind == "moveby" || kind == "rotate" || kind == "rotateadd" || kind == "scale" || kind == "scaleby") {
			string group = Group(kind);
			foreach (iTween other in GetComponents<iTween>()) {
				if (other != this && other.isRunning && Group(other.kind) == group) other.Finish();
			}
		}
		Callback("onstart", null);
	}
	
	static string Group (string k) {
		if (k == "move" || k == "moveby") return "move";
		if (k == "rotate" || k == "rotateadd") return "rotate";
		if (k == "scale" || k == "scaleby") return "scale";
		return k;
	}
	
	Vector3 ReadVector (string key, Vector3 fallback, bool isPosition) {
		object o = args[key];
		if (o is Vector3) return (Vector3)o;
		if (o is Vector2) { Vector2 v = (Vector2)o; return new Vector3(v.x, v.y, 0f); }
		Transform t = o as Transform;
		if (t == null && o is GameObject) t = ((GameObject)o).transform;
		if (t != null && isPosition) return mLocal ? t.localPosition : t.position;
		return fallback;
	}
	
	Vector3 ReadRotation (string key, Vector3 fallback) {
		object o = args[key];
		if (o is Vector3) return (Vector3)o;
		Transform t = o as Transform;
		if (t == null && o is GameObject) t = ((GameObject)o).transform;
		if (t != null) return mLocal ? t.localEulerAngles : t.eulerAngles;
		return fallback;
	}
	
	Vector3 ReadScale (string key, Vector3 fallback) {
		object o = args[key];
		if (o is Vector3) return (Vector3)o;
		Transform t = o as Transform;
		if (t == null && o is GameObject) t = ((GameObject)o).transform;
		if (t != null) return t.localScale;
		return fallback;
	}
	
	static float DeltaAngle (float from, float to) {
		float d = (to - from) % 360f;
		if (d > 180f) d -= 360f;
		if (d < -180f) d += 360f;
		return d;
	}
	
	/// <summary>The path as a polyline sampled from a Catmull-Rom curve through the current position and
	/// the given points, with the running length at each sample.</summary>
	void BuildPath () {
		List<Vector3> pts = new List<Vector3>();
		pts.Add(mFromV);
		object o = args["path"];
		if (o is Vector3[]) {
			foreach (Vector3 v in (Vector3[])o) pts.Add(v);
		}
		else if (o is Transform[]) {
			foreach (Transform t in (Transform[])o) {
				if (t != null) pts.Add(mLocal ? t.localPosition : t.position);
			}
		}
		if (pts.Count > 1 && (pts[1] - pts[0]).sqrMagnitude < 1e-8f) pts.RemoveAt(0);
		mPathPoints = new List<Vector3>();
		mPathLengths = new List<float>();
		mPathPoints.Add(pts[0]);
		mPathLengths.Add(0f);
		const int steps = 16;
		for (int i = 0; i + 1 < pts.Count; i++) {
			Vector3 p0 = pts[Math.Max(i - 1, 0)];
			Vector3 p1 = pts[i];
			Vector3 p2 = pts[i + 1];
			Vector3 p3 = pts[Math.Min(i + 2, pts.Count - 1)];
			for (int s = 1; s <= steps; s++) {
				float u = s / (float)steps;
				float u2 = u * u;
				float u3 = u2 * u;
				Vector3 p = 0.5f * ((2f * p1) + (-p0 + p2) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (-p0 + 3f * p1 - 3f * p2 + p3) * u3);
				mPathLengths.Add(mPathLengths[mPathLengths.Count - 1] + (p - mPathPoints[mPathPoints.Count - 1]).magnitude);
				mPathPoints.Add(p);
			}
		}
		mToV = mPathPoints[mPathPoints.Count - 1];
	}
	
	Vector3 PathPoint (float f) {
		f = Mathf.Clamp01(f);
		float total = mPathLengths[mPathLengths.Count - 1];
		if (total <= 0f || mPathPoints.Count == 1) return mPathPoints[mPathPoints.Count - 1];
		float want = f * total;
		for (int i = 1; i < mPathPoints.Count; i++) {
			if (mPathLengths[i] >= want) {
				float seg = mPathLengths[i] - mPathLengths[i - 1];
				float k = seg > 0f ? (want - mPathLengths[i - 1]) / seg : 1f;
				return mPathPoints[i - 1] + (mPathPoints[i] - mPathPoints[i - 1]) * k;
			}
		}
		return mPathPoints[mPathPoints.Count - 1];
	}
	
	void Apply (float e) {
		Transform tr = transform;
		switch (kind) {
			case "move": {
				Vector3 p = mPathPoints != null ? PathPoint(e) : mFromV + (mToV - mFromV) * e;
				Vector3 before = mLocal ? tr.localPosition : tr.position;
				if (mLocal) tr.localPosition = p;
				else tr.position = p;
				if (args.ContainsKey("orienttopath") && Convert.ToBoolean(args["orienttopath"])) {
					Vector3 ahead = mPathPoints != null ? PathPoint(Mathf.Min(1f, e + 0.01f)) : mToV;
					Vector3 dir = ahead - p;
					if (dir.sqrMagnitude < 1e-10f) dir = p - before;
					if (dir.sqrMagnitude > 1e-10f) {
						Vector3 worldAhead = mLocal && tr.parent != null ? tr.parent.TransformPoint(p + dir) : p + dir;
						tr.LookAt(worldAhead);
					}
				}
				break;
			}
			case "moveby":
				tr.Translate(mToV * (e - mLastEased));
				break;
			case "rotate": {
				Vector3 r = mFromV + (mToV - mFromV) * e;
				if (mLocal) tr.localEulerAngles = r;
				else tr.eulerAngles = r;
				break;
			}
			case "rotateadd":
				tr.Rotate(mToV * (e - mLastEased));
				break;
			case "scale":
			case "scaleby":
				tr.localScale = mFromV + (mToV - mFromV) * e;
				break;
			case "shake": {
				float left = 1f - Mathf.Clamp01(mTime > 0f ? mElapsed / mTime : 1f);
				tr.localEulerAngles = mFromV + new Vector3(
					UnityEngine.Random.Range(-mToV.x, mToV.x) * left,
					UnityEngine.Random.Range(-mToV.y, mToV.y) * left,
					UnityEngine.Random.Range(-mToV.z, mToV.z) * left);
				break;
			}
			case "value":
				object value;
				if (mValueType == 2) {
					value = new Color(mFromC.r + (mToC.r - mFromC.r) * e, mFromC.g + (mToC.g - mFromC.g) * e,
						mFromC.b + (mToC.b - mFromC.b) * e, mFromC.a + (mToC.a - mFromC.a) * e);
				}
				else if (mValueType == 1) value = mFromV + (mToV - mFromV) * e;
				else if (mValueType == 3) { Vector3 v = mFromV + (mToV - mFromV) * e; value = new Vector2(v.x, v.y); }
				else value = mFromF + (mToF - mFromF) * e;
				Callback("onupdate", value);
				break;
		}
	}
	
	/// <summary>Sends the method named by the key to its target ("key" + "target", default this object) with
	/// value, else with the "key" + "params" argument, else with nothing.</summary>
	void Callback (string key, object value) {
		string method = args[key] as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject target = args[key + "target"] as GameObject;
		if (target == null) target = gameObject;
		if (target == null) return;
		object param = value != null ? value : args[key + "params"];
		if (param != null) target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}
	
	#region Easing (0..1 to the eased fraction; back, elastic and spring overshoot)
	
	static float Ease (EaseType type, float t) {
		const float pi = 3.14159265f;
		switch (type) {
			case EaseType.linear: return t;
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return -t * (t - 2f);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: { float u = t - 1f; return u * u * u + 1f; }
			case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
			case EaseType.easeInQuart: return t * t * t * t;
			case EaseType.easeOutQuart: { float u = t - 1f; return 1f - u * u * u * u; }
			case EaseType.easeInOutQuart: { if (t < 0.5f) return 8f * t * t * t * t; float u = t - 1f; return 1f - 8f * u * u * u * u; }
			case EaseType.easeInQuint: return t * t * t * t * t;
			case EaseType.easeOutQuint: { float u = t - 1f; return 1f + u * u * u * u * u; }
			case EaseType.easeInOutQuint: { if (t < 0.5f) return 16f * t * t * t * t * t; float u = t - 1f; return 1f + 16f * u * u * u * u * u; }
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * pi / 2f);
			case EaseType.easeOutSine: return Mathf.Sin(t * pi / 2f);
			case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(pi * t) - 1f);
			case EaseType.easeInExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
			case EaseType.easeInOutExpo:
				if (t <= 0f) return 0f;
				if (t >= 1f) return 1f;
				return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
			case EaseType.easeInCirc: return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
			case EaseType.easeOutCirc: { float u = t - 1f; return Mathf.Sqrt(Mathf.Max(0f, 1f - u * u)); }
			case EaseType.easeInOutCirc:
				if (t < 0.5f) return 0.5f * (1f - Mathf.Sqrt(Mathf.Max(0f, 1f - 4f * t * t)));
				{ float u = 2f * t - 2f; return 0.5f * (Mathf.Sqrt(Mathf.Max(0f, 1f - u * u)) + 1f); }
			case EaseType.spring: {
				// Overshoots and settles on 1.
				float v = (Mathf.Sin(t * pi * (0.2f + 2.5f * t * t * t)) * (float)Math.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
				return t >= 1f ? 1f : v;
			}
			case EaseType.easeInBounce: return 1f - Bounce(1f - t);
			case EaseType.easeOutBounce: return Bounce(t);
			case EaseType.easeInOutBounce: return t < 0.5f ? 0.5f * (1f - Bounce(1f - 2f * t)) : 0.5f * Bounce(2f * t - 1f) + 0.5f;
			case EaseType.easeInBack: { const float s = 1.70158f; return t * t * ((s + 1f) * t - s); }
			case EaseType.easeOutBack: { const float s = 1.70158f; float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
			case EaseType.easeInOutBack: {
				const float s = 1.70158f * 1.525f;
				float u = 2f * t;
				if (u < 1f) return 0.5f * (u * u * ((s + 1f) * u - s));
				u -= 2f;
				return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
			}
			case EaseType.easeInElastic: {
				if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
				const float p = 0.3f;
				return -(float)Math.Pow(2, 10 * (t - 1f)) * Mathf.Sin((t - 1f - p / 4f) * (2f * pi) / p);
			}
			case EaseType.easeOutElastic: {
				if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
				const float p = 0.3f;
				return (float)Math.Pow(2, -10 * t) * Mathf.Sin((t - p / 4f) * (2f * pi) / p) + 1f;
			}
			case EaseType.easeInOutElastic: {
				if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
				const float p = 0.45f;
				float u = 2f * t - 1f;
				if (u < 0f) return -0.5f * (float)Math.Pow(2, 10 * u) * Mathf.Sin((u - p / 4f) * (2f * pi) / p);
				return 0.5f * (float)Math.Pow(2, -10 * u) * Mathf.Sin((u - p / 4f) * (2f * pi) / p) + 1f;
			}
		}
		return t;
	}
	
	static float Bounce (float t) {
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
	
	#endregion
}
