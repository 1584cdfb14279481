// Stand-in for the plug-ins and services the game calls: the Flurry analytics plug-in (Analytics.Flurry),
// Prime31's Etcetera plug-in for Android (EtceteraAndroid: alerts and toasts), the Google Play expansion-file
// downloader (GooglePlayDownloader), the CameraFade screen-fade script, the app store's billing (Billing) and the
// locomotion helpers (Util). What a device or a store would show or do is printed to Host.Out and recorded.
//
// GooglePlayDownloader settings (public static fields):
//   ExpansionPath  the expansion folder (the program sets it from env var DINO_EXPANSION_PATH; null = no storage)
//   Version = 1, PackageName = "com.example.dino": the expansion files are named
//   "main.<Version>.<PackageName>.obb" and "patch.<Version>.<PackageName>.obb" (main.1.com.example.dino.obb).
// Host.Reset() also resets Flurry, EtceteraAndroid, the fetch count and Billing (as their Reset() does).
// Billing: every purchase answers unpaid (purchaseFailedEvent(productId, "unpaid")) unless a test called
//   PayForTest(productId); restoreTransactions raises purchaseRestoredEvent for each product made paid that way.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Analytics {
	/// <summary>The analytics session: prints each event with its parameters and keeps them.</summary>
	public class Flurry {
		public class Event {
			public string name;
			public Dictionary<string, string> parameters;
			
			public override string ToString () {
				if (parameters == null || parameters.Count == 0) return name;
				List<string> parts = new List<string>();
				foreach (KeyValuePair<string, string> kv in parameters) parts.Add(kv.Key + "=" + kv.Value);
				return name + " {" + string.Join(", ", parts.ToArray()) + "}";
			}
		}
		
		static Flurry mInstance;
		
		static Flurry () {
			Host.OnReset += Reset;
		}
		
		/// <summary>The API keys of the sessions started, in order.</summary>
		public List<string> sessions = new List<string>();
		/// <summary>Every event logged, in order.</summary>
		public List<Event> events = new List<Event>();
		
		public static Flurry Instance {
			get {
				if (mInstance == null) mInstance = new Flurry();
				return mInstance;
			}
		}
		
		/// <summary>Forgets the sessions and events (for tests).</summary>
		public static void Reset () {
			mInstance = null;
		}
		
		public bool sessionStarted { get { return sessions.Count > 0; } }
		
		public void StartSession (string apiKey) {
			sessions.Add(apiKey);
			Host.Out.WriteLine("[Flurry] session started: " + apiKey);
		}
		
		public void LogEvent (string eventName) {
			LogEvent(eventName, null);
		}
		
		public void LogEvent (string eventName, Dictionary<string, string> parameters) {
			Event e = new Event();
			e.name = eventName;
			e.parameters = parameters != null ? new Dictionary<string, string>(parameters) : new Dictionary<string, string>();
			events.Add(e);
			Host.Out.WriteLine("[Flurry] event: " + e);
		}
	}
}

/// <summary>Native alerts and toasts, printed and kept.</summary>
public static class EtceteraAndroid {
	/// <summary>Each alert shown: "title: message [button]".</summary>
	public static List<string> alerts = new List<string>();
	/// <summary>Each toast's message.</summary>
	public static List<string> toasts = new List<string>();
	
	static EtceteraAndroid () {
		Host.OnReset += Reset;
	}
	
	public static void showAlert (string title, string message, string positiveButton) {
		string text = title + ": " + message + " [" + positiveButton + "]";
		alerts.Add(text);
		Host.Out.WriteLine("[Alert] " + text);
	}
	
	public static void showToast (string text, bool useShortDuration) {
		toasts.Add(text);
		Host.Out.WriteLine("[Toast] " + text);
	}
	
	public static void Reset () {
		alerts.Clear();
		toasts.Clear();
	}
}

/// <summary>The expansion files: the folder from ExpansionPath, the files found there by name.</summary>
public static class GooglePlayDownloader {
	/// <summary>The expansion folder; null means no external storage.</summary>
	public static string ExpansionPath;
	/// <summary>The app version code in the files' names.</summary>
	public static int Version = 1;
	/// <summary>The app package in the files' names.</summary>
	public static string PackageName = "com.example.dino";
	/// <summary>How many downloads were asked for.</summary>
	public static int FetchCount;
	
	static GooglePlayDownloader () {
		Host.OnReset += Reset;
	}
	
	public static string GetExpansionFilePath () {
		return ExpansionPath;
	}
	
	public static string GetMainOBBPath (string expansionFilePath) {
		return Find(expansionFilePath, "main");
	}
	
	public static string GetPatchOBBPath (string expansionFilePath) {
		return Find(expansionFilePath, "patch");
	}
	
	static string Find (string folder, string kind) {
		if (string.IsNullOrEmpty(folder)) return null;
		string path = Path.Combine(folder, kind + "." + Version + "." + PackageName + ".obb");
		return File.Exists(path) ? path : null;
	}
	
	public static void FetchOBB () {
		FetchCount++;
		Host.Out.WriteLine("[GooglePlayDownloader] fetching the expansion files of " + PackageName + " into " + ExpansionPath);
	}
	
	public static void Reset () {
		FetchCount = 0;
	}
}

/// <summary>A full-screen colour over the view whose alpha goes from 1 to 0 (fade in) or 0 to 1 (fade out) over
/// the time, on an object "CameraFade" that outlives scene loads; instance.alpha is the overlay's alpha now.</summary>
public class CameraFade : MonoBehaviour {
	public static CameraFade instance;
	
	public Color fadeColor = Color.black;
	public float alpha;
	public bool isFadeIn;
	public float fadeTime;
	public float delay;
	public bool fading;
	
	float mElapsed;
	Action mOnFinished;
	
	/// <summary>The overlay colour with its current alpha.</summary>
	public Color currentColor { get { return new Color(fadeColor.r, fadeColor.g, fadeColor.b, alpha); } }
	
	public static CameraFade StartAlphaFade (Color color, bool isFadeIn, float time) {
		return StartAlphaFade(color, isFadeIn, time, 0f, null);
	}
	
	public static CameraFade StartAlphaFade (Color color, bool isFadeIn, float time, float delay) {
		return StartAlphaFade(color, isFadeIn, time, delay, null);
	}
	
	public static CameraFade StartAlphaFade (Color color, bool isFadeIn, float time, float delay, Action onFadeFinish) {
		if (instance == null) {
			GameObject go = new GameObject("CameraFade");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<CameraFade>();
		}
		CameraFade f = instance;
		f.fadeColor = color;
		f.isFadeIn = isFadeIn;
		f.fadeTime = time;
		f.delay = delay;
		f.mElapsed = 0f;
		f.mOnFinished = onFadeFinish;
		f.alpha = isFadeIn ? 1f : 0f;
		f.fading = true;
		return f;
	}
	
	void Awake () {
		if (instance == null) instance = this;
	}
	
	void OnDestroy () {
		if (instance == this) instance = null;
	}
	
	void Update () {
		if (!fading) return;
		mElapsed += Time.deltaTime;
		if (mElapsed < delay) return;
		float p = fadeTime > 0f ? Mathf.Clamp01((mElapsed - delay) / fadeTime) : 1f;
		alpha = isFadeIn ? 1f - p : p;
		if (p >= 1f) {
			fading = false;
			Action done = mOnFinished;
			mOnFinished = null;
			if (done != null) done();
		}
	}
}

/// <summary>The app store's billing. Synchronous: each answer is raised inside the call that asks.</summary>
public static class Billing {
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string, string> purchaseFailedEvent;
	public static event Action<string> purchaseRestoredEvent;
	
	static List<string> mPaid = new List<string>();
	
	/// <summary>Every product asked for, in order.</summary>
	public static List<string> requests = new List<string>();
	
	static Billing () {
		Host.OnReset += Reset;
	}
	
	public static void purchaseProduct (string productId) {
		requests.Add(productId);
		if (mPaid.Contains(productId)) {
			Host.Out.WriteLine("[Billing] purchase " + productId + ": paid");
			Raise(purchaseSucceededEvent, h => ((Action<string>)h)(productId));
		}
		else {
			Host.Out.WriteLine("[Billing] purchase " + productId + ": unpaid");
			Raise(purchaseFailedEvent, h => ((Action<string, string>)h)(productId, "unpaid"));
		}
	}
	
	public static void restoreTransactions () {
		Host.Out.WriteLine("[Billing] restore: " + mPaid.Count + " paid product(s)");
		foreach (string id in mPaid.ToArray()) {
			Raise(purchaseRestoredEvent, h => ((Action<string>)h)(id));
		}
	}
	
	/// <summary>Makes the product paid: only a test calls this.</summary>
	public static void PayForTest (string productId) {
		if (!mPaid.Contains(productId)) mPaid.Add(productId);
	}
	
	/// <summary>Nothing paid, no requests recorded (the subscribers stay).</summary>
	public static void Reset () {
		mPaid.Clear();
		requests.Clear();
	}
	
	/// <summary>Calls each handler, skipping those whose object has been destroyed.</summary>
	static void Raise (Delegate list, Action<Delegate> call) {
		if (list == null) return;
		foreach (Delegate h in list.GetInvocationList()) {
			UnityEngine.Object owner = h.Target as UnityEngine.Object;
			if (h.Target is UnityEngine.Object && owner == null) continue;
			call(h);
		}
	}
}

/// <summary>Vector helpers of the character motors.</summary>
public static class Util {
	/// <summary>v without its part along normal.</summary>
	public static Vector3 ProjectOntoPlane (Vector3 v, Vector3 normal) {
		float n2 = normal.x * normal.x + normal.y * normal.y + normal.z * normal.z;
		if (n2 <= 0f) return v;
		float k = (v.x * normal.x + v.y * normal.y + v.z * normal.z) / n2;
		return new Vector3(v.x - normal.x * k, v.y - normal.y * k, v.z - normal.z * k);
	}
	
	/// <summary>from turned towards to by at most angle degrees (its length moving towards to's length by the same
	/// share); to itself when the angle between them is no more than angle.</summary>
	public static Vector3 ConstantSlerp (Vector3 from, Vector3 to, float angle) {
		float lf = from.magnitude;
		float lt = to.magnitude;
		if (lf < 1e-6f || lt < 1e-6f) return to;
		Vector3 a = from / lf;
		Vector3 b = to / lt;
		float cos = Mathf.Clamp(a.x * b.x + a.y * b.y + a.z * b.z, -1f, 1f);
		float between = (float)(Math.Acos(cos) * 180.0 / Math.PI);
		if (between <= angle || between < 1e-4f) return to;
		float share = angle / between;
		Vector3 axis = new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		if (axis.magnitude < 1e-6f) {
			// Opposite directions: turn about any axis square to from.
			axis = Mathf.Abs(a.x) < 0.9f ? new Vector3(0f, -a.z, a.y) : new Vector3(-a.z, 0f, a.x);
		}
		axis = axis / axis.magnitude;
		float rad = angle * (float)Math.PI / 180f;
		float c = Mathf.Cos(rad);
		float s = Mathf.Sin(rad);
		float d = axis.x * a.x + axis.y * a.y + axis.z * a.z;
		Vector3 cross = new Vector3(axis.y * a.z - axis.z * a.y, axis.z * a.x - axis.x * a.z, axis.x * a.y - axis.y * a.x);
		Vector3 dir = a * c + cross * s + axis * (d * (1f - c));
		return dir * (lf + (lt - lf) * share);
	}
}
