// Stand-in for the plug-ins and services the game calls: Flurry analytics, Etcetera's alerts and toasts, the Google
// Play expansion files (in GooglePlayDownloader.ExpansionPath), CameraFade, the store's billing (prices from a list
// the host sets; unpaid unless a test called PayForTest) and the locomotion helpers (Util). What a device would show
// is printed to Host.Out.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Analytics {
	public class Flurry {
		static Flurry mInstance;

		static Flurry () {
			Host.OnReset += () => mInstance = null;
		}

		// the API keys of the sessions started
		public List<string> sessions = new List<string>();

		public static Flurry Instance {
			get { return mInstance ?? (mInstance = new Flurry()); }
		}

		public void StartSession (string apiKey) {
			sessions.Add(apiKey);
			Host.Out.WriteLine("[Flurry] session started: " + apiKey);
		}

		public void LogEvent (string eventName, Dictionary<string, string> parameters = null) {
			List<string> parts = new List<string>();
			if (parameters != null) foreach (KeyValuePair<string, string> kv in parameters) parts.Add(kv.Key + "=" + kv.Value);
			Host.Out.WriteLine("[Flurry] event: " + eventName + (parts.Count > 0 ? " {" + string.Join(", ", parts) + "}" : ""));
		}
	}
}

public static class EtceteraAndroid {
	// each alert shown: "title: message [button]"
	public static List<string> alerts = new List<string>();

	static EtceteraAndroid () {
		Host.OnReset += alerts.Clear;
	}

	public static void showAlert (string title, string message, string positiveButton) {
		alerts.Add(title + ": " + message + " [" + positiveButton + "]");
		Host.Out.WriteLine("[Alert] " + alerts[alerts.Count - 1]);
	}

	public static void showToast (string text, bool useShortDuration) {
		Host.Out.WriteLine("[Toast] " + text);
	}
}

public static class GooglePlayDownloader {
	public static string ExpansionPath;
	// how many downloads were asked for
	public static int FetchCount;

	static GooglePlayDownloader () {
		Host.OnReset += () => FetchCount = 0;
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
		string path = folder == null ? null : Path.Combine(folder, kind + ".1.com.example.dino.obb");
		return path != null && File.Exists(path) ? path : null;
	}

	public static void FetchOBB () {
		FetchCount++;
		Host.Out.WriteLine("[GooglePlayDownloader] fetching the expansion files into " + ExpansionPath);
	}
}

// a full-screen colour whose alpha goes from 1 to 0 (fade in) or 0 to 1 (fade out) over the time, on an object
// "CameraFade" that outlives scene loads
public class CameraFade : MonoBehaviour {
	public static CameraFade instance;

	public float alpha;
	bool isFadeIn, fading;
	float fadeTime, mElapsed;

	public static CameraFade StartAlphaFade (Color color, bool isFadeIn, float time) {
		if (instance == null) {
			GameObject go = new GameObject("CameraFade");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<CameraFade>();
		}
		instance.isFadeIn = isFadeIn;
		instance.fadeTime = time;
		instance.mElapsed = 0f;
		instance.alpha = isFadeIn ? 1f : 0f;
		instance.fading = true;
		return instance;
	}

	void Update () {
		if (!fading) return;
		mElapsed += Time.deltaTime;
		float p = fadeTime > 0f ? Mathf.Clamp01(mElapsed / fadeTime) : 1f;
		alpha = isFadeIn ? 1f - p : p;
		fading = p < 1f;
	}
}

// the app store's billing; each answer is raised inside the call that asks
public static class Billing {
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string, string> purchaseFailedEvent;
	public static event Action<string> purchaseRestoredEvent;
	public static event Action<string, string> productDataReceivedEvent;

	// each product's price string as the store lists it: the host sets it
	public static Dictionary<string, string> prices = new Dictionary<string, string>();

	static List<string> mPaid = new List<string>();
	// every product asked for
	public static List<string> requests = new List<string>();

	static Billing () {
		Host.OnReset += Reset;
	}

	public static void purchaseProduct (string productId) {
		requests.Add(productId);
		bool paid = mPaid.Contains(productId);
		Host.Out.WriteLine("[Billing] purchase " + productId + (paid ? ": paid" : ": unpaid"));
		if (paid) EasyTouch.Raise(purchaseSucceededEvent, h => ((Action<string>)h)(productId));
		else EasyTouch.Raise(purchaseFailedEvent, h => ((Action<string, string>)h)(productId, "unpaid"));
	}

	public static void restoreTransactions () {
		Host.Out.WriteLine("[Billing] restore: " + mPaid.Count + " paid product(s)");
		foreach (string id in mPaid.ToArray()) {
			EasyTouch.Raise(purchaseRestoredEvent, h => ((Action<string>)h)(id));
		}
	}

	// answers with the id and price of each listed product asked for
	public static void requestProductData (string[] productIds) {
		foreach (string id in new HashSet<string>(productIds)) {
			if (prices.ContainsKey(id)) EasyTouch.Raise(productDataReceivedEvent, h => ((Action<string, string>)h)(id, prices[id]));
		}
	}

	// makes the product paid: only a test calls this
	public static void PayForTest (string productId) {
		if (!mPaid.Contains(productId)) mPaid.Add(productId);
	}

	public static void Reset () {
		mPaid.Clear();
		requests.Clear();
		prices.Clear();
	}
}

// vector helpers of the character motors
public static class Util {
	// v without its part along normal
	public static Vector3 ProjectOntoPlane (Vector3 v, Vector3 normal) {
		return v - normal * (Vector3.Dot(v, normal) / Vector3.Dot(normal, normal));
	}

	// from turned towards to by at most angle degrees (its length moving towards to's length by the same share);
	// to itself when the angle between them is no more than angle
	public static Vector3 ConstantSlerp (Vector3 from, Vector3 to, float angle) {
		float lf = from.magnitude, lt = to.magnitude;
		if (lf < 1e-6f || lt < 1e-6f) return to;
		Vector3 a = from / lf, b = to / lt;
		float between = (float)Math.Acos(Mathf.Clamp(Vector3.Dot(a, b), -1f, 1f)) * Mathf.Rad2Deg;
		if (between <= angle || between < 1e-4f) return to;
		Vector3 axis = Vector3.Cross(a, b);
		// opposite directions: turn about any axis square to from
		if (axis.magnitude < 1e-6f) axis = Mathf.Abs(a.x) < 0.9f ? new Vector3(0f, -a.z, a.y) : new Vector3(-a.z, 0f, a.x);
		return Quaternion.AngleAxis(angle, axis) * a * (lf + (lt - lf) * angle / between);
	}
}
