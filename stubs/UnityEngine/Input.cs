// Stand-in for Unity's engine: Input (mouse, the one touch, keys, axes, accelerometer, gyroscope, compass) fed by
// what the host sets through Host.SetMouse / PressKey / SetKey and the device values; Touch, TouchPhase, KeyCode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public class Gyroscope
	{
		internal bool mEnabled;
		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
		bool On { get { return Host.GyroSupported && mEnabled; } }
		/// <summary>Device attitude as the host sets it (identity when there is no gyroscope or it is off).</summary>
		public Quaternion attitude { get { return On ? Host.GyroAttitude : Quaternion.identity; } }
		/// <summary>Gravity in device axes: the world's down (z is up in the attitude's frame) seen from the device.</summary>
		public Vector3 gravity { get { return On ? Quaternion.Inverse(Host.GyroAttitude) * new Vector3(0, 0, -1) : Vector3.zero; } }
		public Vector3 userAcceleration { get { return On ? Host.Acceleration - gravity : Vector3.zero; } }
		public Vector3 rotationRate { get { return On ? Input.gyroRate : Vector3.zero; } }
		public Vector3 rotationRateUnbiased { get { return rotationRate; } }
		public float updateInterval = 1f / 60f;
	}

	public class Compass
	{
		public bool enabled;
		public float magneticHeading { get { return Input.Heading(); } }
		public float trueHeading { get { return Input.Heading(); } }
		public float headingAccuracy { get { return 5f; } }
		public Vector3 rawVector { get { return Quaternion.Inverse(Host.GyroAttitude) * new Vector3(0, 40, 0); } }
		public double timestamp { get { return Time.realtimeSinceStartup; } }
	}

	public static class Input
	{
		// mouse / the one finger: each SetMouse call is one frame's sample
		internal static readonly Queue<KeyValuePair<Vector2, bool>> mouseQueue = new Queue<KeyValuePair<Vector2, bool>>();
		static Vector2 mPos, mPrevPos;
		static bool mDown, mPrevDown, mDownEdge, mUpEdge;
		static Touch[] mTouches = new Touch[0];
		static float mTouchStart;
		// keys
		internal static readonly HashSet<KeyCode> pendingPress = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> hostHeld = new HashSet<KeyCode>();
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), downNow = new HashSet<KeyCode>(), upNow = new HashSet<KeyCode>();
		static Quaternion prevAttitude = Quaternion.identity;
		internal static Vector3 gyroRate;
		static Gyroscope mGyro = new Gyroscope();
		static Compass mCompass = new Compass();

		public static bool multiTouchEnabled = true;
		public static bool simulateMouseWithTouches = true;
		public static bool compensateSensors = true;

		internal static void Reset()
		{
			mouseQueue.Clear(); pendingPress.Clear(); hostHeld.Clear();
			held = new HashSet<KeyCode>(); downNow = new HashSet<KeyCode>(); upNow = new HashSet<KeyCode>();
			mPos = mPrevPos = Vector2.zero; mDown = mPrevDown = mDownEdge = mUpEdge = false;
			mTouches = new Touch[0];
			mGyro = new Gyroscope(); mCompass = new Compass();
			prevAttitude = Quaternion.identity; gyroRate = Vector3.zero;
			multiTouchEnabled = true;
		}

		/// <summary>Start of a frame: takes the next mouse sample and the keys, and computes the edges.</summary>
		internal static void BeginFrame()
		{
			mPrevPos = mPos; mPrevDown = mDown;
			if (mouseQueue.Count > 0) { var s = mouseQueue.Dequeue(); mPos = s.Key; mDown = s.Value; }
			mDownEdge = mDown && !mPrevDown;
			mUpEdge = !mDown && mPrevDown;
			if (mDownEdge) mTouchStart = Time.time;
			if (mDown || mUpEdge) {
				Touch t = new Touch();
				t.fingerId = 0; t.position = mPos; t.rawPosition = mPos; t.tapCount = 1;
				t.deltaPosition = mDownEdge ? Vector2.zero : mPos - mPrevPos;
				t.deltaTime = mDownEdge ? 0f : Time.deltaTime;
				t.phase = mDownEdge ? TouchPhase.Began : mUpEdge ? TouchPhase.Ended : (mPos != mPrevPos ? TouchPhase.Moved : TouchPhase.Stationary);
				mTouches = new[] { t };
			} else mTouches = new Touch[0];

			HashSet<KeyCode> prev = held;
			held = new HashSet<KeyCode>(hostHeld);
			held.UnionWith(pendingPress);
			pendingPress.Clear();
			if (mDown) held.Add(KeyCode.Mouse0);
			downNow = new HashSet<KeyCode>(held); downNow.ExceptWith(prev);
			upNow = new HashSet<KeyCode>(prev); upNow.ExceptWith(held);

			Quaternion att = Host.GyroAttitude;
			Quaternion d = Quaternion.Inverse(prevAttitude) * att;
			float angle; Vector3 axis;
			d.ToAngleAxis(out angle, out axis);
			if (angle > 180f) angle -= 360f;
			gyroRate = Time.deltaTime > 0 && angle != 0f ? axis * (angle * Mathf.Deg2Rad / Time.deltaTime) : Vector3.zero;
			prevAttitude = att;
		}

		public static Vector3 mousePosition { get { return new Vector3(mPos.x, mPos.y, 0f); } }
		public static bool mousePresent { get { return false; } }
		public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
		public static bool GetMouseButton(int button) { return button == 0 && mDown; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mDownEdge; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mUpEdge; }

		public static int touchCount { get { return mTouches.Length; } }
		public static Touch[] touches { get { return (Touch[])mTouches.Clone(); } }
		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= mTouches.Length) throw new ArgumentException("Index out of bounds.");
			return mTouches[index];
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return downNow.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return upNow.Contains(key); }
		public static bool GetKey(string name) { return held.Contains(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return downNow.Contains(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return upNow.Contains(KeyFromName(name)); }
		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return downNow.Count > 0; } }
		public static string inputString {
			get {
				string s = "";
				foreach (KeyCode k in downNow) {
					if (k >= KeyCode.A && k <= KeyCode.Z) s += (char)('a' + (k - KeyCode.A));
					else if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) s += (char)('0' + (k - KeyCode.Alpha0));
					else if (k == KeyCode.Space) s += " ";
					else if (k == KeyCode.Return) s += "\n";
					else if (k == KeyCode.Backspace) s += "\b";
				}
				return s;
			}
		}

		/// <summary>Unity's key names ("a", "5", "escape", "space", "up", "left shift", "mouse 0", "[1]", ...).</summary>
		public static KeyCode KeyFromName(string name)
		{
			string n = (name ?? "").Trim().ToLowerInvariant();
			if (n.Length == 1) {
				char c = n[0];
				if (c >= '0' && c <= '9') return KeyCode.Alpha0 + (c - '0');
				if (c >= 'a' && c <= 'z') return KeyCode.A + (c - 'a');
				if (c == ' ') return KeyCode.Space;
			}
			if (n.Length == 3 && n[0] == '[' && n[2] == ']' && n[1] >= '0' && n[1] <= '9') return KeyCode.Keypad0 + (n[1] - '0');
			if (n.StartsWith("mouse ")) { int b; if (int.TryParse(n.Substring(6), out b)) return KeyCode.Mouse0 + b; }
			if (n.StartsWith("f")) { int f; if (int.TryParse(n.Substring(1), out f) && f >= 1 && f <= 15) return KeyCode.F1 + (f - 1); }
			switch (n) {
			case "escape": return KeyCode.Escape;
			case "space": return KeyCode.Space;
			case "return": case "enter": return KeyCode.Return;
			case "backspace": return KeyCode.Backspace;
			case "tab": return KeyCode.Tab;
			case "delete": return KeyCode.Delete;
			case "up": return KeyCode.UpArrow;
			case "down": return KeyCode.DownArrow;
			case "left": return KeyCode.LeftArrow;
			case "right": return KeyCode.RightArrow;
			case "left shift": return KeyCode.LeftShift;
			case "right shift": return KeyCode.RightShift;
			case "left ctrl": return KeyCode.LeftControl;
			case "right ctrl": return KeyCode.RightControl;
			case "left alt": return KeyCode.LeftAlt;
			case "right alt": return KeyCode.RightAlt;
			case "menu": return KeyCode.Menu;
			case "home": return KeyCode.Home;
			case "end": return KeyCode.End;
			case "page up": return KeyCode.PageUp;
			case "page down": return KeyCode.PageDown;
			}
			KeyCode k;
			if (Enum.TryParse(name, true, out k)) return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		// the default Input Manager's buttons and axes
		public static bool GetButton(string name) { foreach (KeyCode k in ButtonKeys(name)) if (GetKey(k)) return true; return false; }
		public static bool GetButtonDown(string name) { foreach (KeyCode k in ButtonKeys(name)) if (GetKeyDown(k)) return true; return false; }
		public static bool GetButtonUp(string name) { foreach (KeyCode k in ButtonKeys(name)) if (GetKeyUp(k)) return true; return false; }
		static KeyCode[] ButtonKeys(string name)
		{
			switch (name) {
			case "Jump": return new[] { KeyCode.Space };
			case "Fire1": return new[] { KeyCode.LeftControl, KeyCode.Mouse0 };
			case "Fire2": return new[] { KeyCode.LeftAlt, KeyCode.Mouse1 };
			case "Fire3": return new[] { KeyCode.LeftShift, KeyCode.Mouse2 };
			case "Submit": return new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space };
			case "Cancel": return new[] { KeyCode.Escape };
			case "Horizontal": return new[] { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.A, KeyCode.D };
			case "Vertical": return new[] { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.W, KeyCode.S };
			}
			throw new ArgumentException("Input Button " + name + " is not setup.\n To change the input settings use: Edit -> Project Settings -> Input");
		}
		public static float GetAxis(string name) { return GetAxisRaw(name); }
		public static float GetAxisRaw(string name)
		{
			switch (name) {
			case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
			case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
			case "Mouse X": return (mPos.x - mPrevPos.x) * 0.1f;
			case "Mouse Y": return (mPos.y - mPrevPos.y) * 0.1f;
			case "Mouse ScrollWheel": return 0f;
			}
			throw new ArgumentException("Input Axis " + name + " is not setup.\n To change the input settings use: Edit -> Project Settings -> Input");
		}
		public static void ResetInputAxes() { held.Clear(); downNow.Clear(); upNow.Clear(); }

		public static Vector3 acceleration { get { return Host.Acceleration; } }
		public static int accelerationEventCount { get { return 1; } }
		public static Gyroscope gyro { get { return mGyro; } }
		public static Compass compass { get { return mCompass; } }
		internal static float Heading()
		{
			Vector3 f = Host.GyroAttitude * new Vector3(0, 1, 0);
			float h = Mathf.Atan2(f.x, f.y) * Mathf.Rad2Deg;
			return h < 0 ? h + 360f : h;
		}
		public static DeviceOrientation deviceOrientation {
			get {
				switch (Screen.orientation) {
				case ScreenOrientation.Portrait: return DeviceOrientation.Portrait;
				case ScreenOrientation.PortraitUpsideDown: return DeviceOrientation.PortraitUpsideDown;
				case ScreenOrientation.LandscapeRight: return DeviceOrientation.LandscapeRight;
				default: return DeviceOrientation.LandscapeLeft;
				}
			}
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127,
		Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263,
		Keypad8 = 264, Keypad9 = 265, KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269,
		KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		F13 = 294, F14 = 295, F15 = 296,
		Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310,
		LeftWindows = 311, RightWindows = 312, AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329,
	}
}
