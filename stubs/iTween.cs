// Stand-in for iTween (a tweening library for Unity): Hash, the tweens the game calls with the keys it passes, and
// Stop. Each call adds an iTween component that animates over frames, sends its callbacks and removes itself.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour {
	/// <summary>
	/// The library has many more curves than these seven. Launch maps a name missing from this list
	/// to easeOutExpo.
	/// </summary>
	public enum EaseType { linear, easeInQuad, easeInOutQuad, easeInCubic, easeOutExpo, easeInOutBack, easeOutElastic }

	// move, move+ (by), rotate, rotate+ (add), scale, scale* (by), shake, value; a move, rotate or scale that
	// starts stops the running one of its group
	public string kind;
	public Hashtable args;
	float mTime, mDelay, mElapsed, mLastEased;
	EaseType mEase;
	bool mLocal, mStarted, mDone;
	Vector3 mFromV, mToV;
	Color mFromC, mToC;
	float mFromF, mToF;
	List<Vector3> mPath;
	List<float> mLengths;

	/// <summary>
	/// Unlike iTween, which logs an error and returns null when given an odd number of arguments,
	/// this stub drops the unpaired last argument and returns the pairs before it.
	/// </summary>
	public static Hashtable Hash (params object[] args) {
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			h[args[i]] = args[i + 1];
		}
		return h;
	}

	public static void MoveTo (GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void MoveBy (GameObject target, Vector3 amount, float time) { Launch(target, "move+", Hash("amount", amount, "time", time)); }
	public static void RotateTo (GameObject target, Hashtable args) { Launch(target, "rotate", args); }
	public static void RotateTo (GameObject target, Vector3 rotation, float time) { Launch(target, "rotate", Hash("rotation", rotation, "time", time)); }
	public static void RotateAdd (GameObject target, Vector3 amount, float time) { Launch(target, "rotate+", Hash("amount", amount, "time", time)); }
	public static void ScaleTo (GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void ScaleTo (GameObject target, Vector3 scale, float time) { Launch(target, "scale", Hash("scale", scale, "time", time)); }
	public static void ScaleBy (GameObject target, Vector3 amount, float time) { Launch(target, "scale*", Hash("amount", amount, "time", time)); }
	public static void ShakeRotation (GameObject target, Vector3 amount, float time) { Launch(target, "shake", Hash("amount", amount, "time", time)); }
	public static void ValueTo (GameObject target, Hashtable args) { Launch(target, "value", args); }

	// stops and removes every tween on the object, waiting ones included
	public static void Stop (GameObject target) {
		foreach (iTween t in target.GetComponents<iTween>()) {
			t.Finish();
		}
	}

	static void Launch (GameObject target, string kind, Hashtable args) {
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = args;
		t.mTime = args["time"] != null ? Convert.ToSingle(args["time"]) : 1f;
		t.mDelay = args["delay"] != null ? Convert.ToSingle(args["delay"]) : 0f;
		t.mLocal = args["islocal"] != null && Convert.ToBoolean(args["islocal"]);
		EaseType e = EaseType.easeOutExpo;
		if (args["easetype"] is EaseType) e = (EaseType)args["easetype"];
		// "linearTween" is linear
		else if (args["easetype"] != null && !Enum.TryParse(((string)args["easetype"]).Replace("Tween", ""), true, out e)) e = EaseType.easeOutExpo;
		t.mEase = e;
	}

	void Finish () {
		if (!mDone) Destroy(this);
		mDone = true;
	}

	void Update () {
		if (mDone) return;
		float dt = Time.deltaTime;
		if (!mStarted) {
			mDelay -= dt;
			if (mDelay > 0f) return;
			dt = -mDelay;
			Begin();
		}
		mElapsed += dt;
		float t = mTime > 0f ? Mathf.Clamp01(mElapsed / mTime) : 1f;
		float eased = Ease(t);
		Apply(eased);
		mLastEased = eased;
		if (kind != "value") Callback("onupdate", null);
		if (t >= 1f) {
			if (kind == "shake") transform.localEulerAngles = mFromV;
			Callback("oncomplete", null);
			Finish();
		}
	}

	// takes the start values and stops the running tween of the same group
	void Begin () {
		mStarted = true;
		Transform tr = transform;
		mToV = args["amount"] is Vector3 ? (Vector3)args["amount"] : Vector3.zero;
		mFromV = kind.StartsWith("scale") ? tr.localScale : tr.localEulerAngles;
		switch (kind) {
			case "move":
				mFromV = mLocal ? tr.localPosition : tr.position;
				if (args["path"] != null) BuildPath();
				else mToV = (Vector3)args["position"];
				if (args["speed"] != null) {
					float dist = mPath != null ? mLengths[mLengths.Count - 1] : (mToV - mFromV).magnitude;
					mTime = dist / Convert.ToSingle(args["speed"]);
				}
				break;
			case "rotate":
				mFromV = mLocal ? tr.localEulerAngles : tr.eulerAngles;
				Vector3 goal = (Vector3)args["rotation"];
				mToV = mFromV + new Vector3(DeltaAngle(mFromV.x, goal.x), DeltaAngle(mFromV.y, goal.y), DeltaAngle(mFromV.z, goal.z));
				break;
			case "scale":
				mToV = (Vector3)args["scale"];
				break;
			case "scale*":
				mToV = Vector3.Scale(mFromV, mToV);
				break;
			case "value":
				object from = args["from"], to = args["to"];
				if (from is Color) { mFromC = (Color)from; mToC = (Color)to; }
				else if (from is Vector3) { mFromV = (Vector3)from; mToV = (Vector3)to; }
				else { mFromF = Convert.ToSingle(from); mToF = Convert.ToSingle(to); }
				break;
		}
		if (kind == "shake" || kind == "value") return;
		foreach (iTween other in GetComponents<iTween>()) {
			if (other != this && other.mStarted && !other.mDone && other.kind.Substring(0, 4) == kind.Substring(0, 4)) other.Finish();
		}
	}

	static float DeltaAngle (float from, float to) {
		float d = (to - from) % 360f;
		return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
	}

	// the path as a polyline sampled from a Catmull-Rom curve through the current position and the points,
	// with the running length at each sample
	void BuildPath () {
		List<Vector3> pts = new List<Vector3> { mFromV };
		pts.AddRange((Vector3[])args["path"]);
		mPath = new List<Vector3> { mFromV };
		mLengths = new List<float> { 0f };
		for (int i = 0; i + 1 < pts.Count; i++) {
			Vector3 p0 = pts[Math.Max(i - 1, 0)], p1 = pts[i], p2 = pts[i + 1], p3 = pts[Math.Min(i + 2, pts.Count - 1)];
			for (int s = 1; s <= 16; s++) {
				float u = s / 16f;
				Vector3 p = 0.5f * ((2f * p1) + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
				mLengths.Add(mLengths[mLengths.Count - 1] + (p - mPath[mPath.Count - 1]).magnitude);
				mPath.Add(p);
			}
		}
		mToV = mPath[mPath.Count - 1];
	}

	Vector3 PathPoint (float f) {
		float want = Mathf.Clamp01(f) * mLengths[mLengths.Count - 1];
		for (int i = 1; i < mPath.Count; i++) {
			if (mLengths[i] >= want && mLengths[i] > mLengths[i - 1]) {
				return Vector3.Lerp(mPath[i - 1], mPath[i], (want - mLengths[i - 1]) / (mLengths[i] - mLengths[i - 1]));
			}
		}
		return mPath[mPath.Count - 1];
	}

	void Apply (float e) {
		Transform tr = transform;
		Vector3 v = mFromV + (mToV - mFromV) * e;
		switch (kind) {
			case "move":
				if (mPath != null) v = PathPoint(e);
				Vector3 before = mLocal ? tr.localPosition : tr.position;
				if (mLocal) tr.localPosition = v;
				else tr.position = v;
				if (args["orienttopath"] != null && Convert.ToBoolean(args["orienttopath"])) {
					Vector3 dir = (mPath != null ? PathPoint(e + 0.01f) : mToV) - v;
					if (dir.sqrMagnitude < 1e-10f) dir = v - before;
					if (dir.sqrMagnitude > 1e-10f) tr.LookAt(mLocal && tr.parent != null ? tr.parent.TransformPoint(v + dir) : v + dir);
				}
				break;
			case "move+":
				tr.Translate(mToV * (e - mLastEased));
				break;
			case "rotate":
				if (mLocal) tr.localEulerAngles = v;
				else tr.eulerAngles = v;
				break;
			case "rotate+":
				tr.Rotate(mToV * (e - mLastEased));
				break;
			case "scale":
			case "scale*":
				tr.localScale = v;
				break;
			case "shake":
				float left = 1f - Mathf.Clamp01(mTime > 0f ? mElapsed / mTime : 1f);
				tr.localEulerAngles = mFromV + new Vector3(UnityEngine.Random.Range(-mToV.x, mToV.x), UnityEngine.Random.Range(-mToV.y, mToV.y), UnityEngine.Random.Range(-mToV.z, mToV.z)) * left;
				break;
			case "value":
				Callback("onupdate", args["from"] is Color ? Color.Lerp(mFromC, mToC, e) : args["from"] is Vector3 ? (object)v : mFromF + (mToF - mFromF) * e);
				break;
		}
	}

	// sends the method named by the key to its target ("key" + "target", default this object)
	void Callback (string key, object value) {
		string method = args[key] as string;
		if (method == null) return;
		GameObject target = args[key + "target"] as GameObject ?? gameObject;
		target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}

	// 0..1 to the eased fraction (back and elastic overshoot)
	float Ease (float t) {
		switch (mEase) {
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
			case EaseType.easeInOutBack: {
				const float s = 1.70158f * 1.525f;
				float u = 2f * t;
				if (u < 1f) return 0.5f * (u * u * ((s + 1f) * u - s));
				u -= 2f;
				return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
			}
			case EaseType.easeOutElastic:
				return t >= 1f ? 1f : (float)Math.Pow(2, -10 * t) * Mathf.Sin((t - 0.075f) * 2f * Mathf.PI / 0.3f) + 1f;
		}
		return t;
	}
}
