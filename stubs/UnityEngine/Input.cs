// Stand-in for Unity's engine: Input (the mouse, which is the one finger, keys, gyroscope) fed by what the host
// sets through Host.SetMouse / PressKey and the device values; KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Gyroscope
	{
		public bool enabled;
		bool On { get { return Host.GyroSupported && enabled; } }
		// the device attitude as the host sets it
		public Quaternion attitude { get { return On ? Host.GyroAttitude : Quaternion.identity; } }
		// the world's down (z is up in the attitude's frame) seen from the device
		public Vector3 gravity { get { return On ? Quaternion.Inverse(Host.GyroAttitude) * new Vector3(0, 0, -1) : Vector3.zero; } }
	}

	public class Compass { }

	public static class Input
	{
		internal static readonly Queue<KeyValuePair<Vector2, bool>> mouseQueue = new Queue<KeyValuePair<Vector2, bool>>();
		static Vector2 mPos;
		static bool mDown, mDownEdge, mUpEdge;
		internal static readonly HashSet<KeyCode> pendingPress = new HashSet<KeyCode>();
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), downNow = new HashSet<KeyCode>(), upNow = new HashSet<KeyCode>();
		static Gyroscope mGyro = new Gyroscope();

		internal static void Reset()
		{
			mouseQueue.Clear(); pendingPress.Clear(); held.Clear(); downNow.Clear(); upNow.Clear();
			mPos = Vector2.zero; mDown = mDownEdge = mUpEdge = false;
			mGyro = new Gyroscope();
		}

		// start of a frame: takes the next mouse sample and the keys, and computes the edges
		internal static void BeginFrame()
		{
			bool wasDown = mDown;
			if (mouseQueue.Count > 0) { var s = mouseQueue.Dequeue(); mPos = s.Key; mDown = s.Value; }
			mDownEdge = mDown && !wasDown;
			mUpEdge = !mDown && wasDown;
			HashSet<KeyCode> prev = held;
			held = new HashSet<KeyCode>(pendingPress);
			pendingPress.Clear();
			downNow = new HashSet<KeyCode>(held); downNow.ExceptWith(prev);
			upNow = new HashSet<KeyCode>(prev); upNow.ExceptWith(held);
		}

		public static Vector3 mousePosition { get { return new Vector3(mPos.x, mPos.y, 0f); } }
		public static bool GetMouseButton(int button) { return button == 0 && mDown; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mDownEdge; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mUpEdge; }

		internal static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return upNow.Contains(key); }
		// Unity's names of the digit, letter and space keys are their characters, which are their codes
		public static bool GetKeyDown(string name) { return downNow.Contains((KeyCode)name[0]); }
		// the default Input Manager's "Jump"
		public static bool GetButton(string name) { return name == "Jump" && GetKey(KeyCode.Space); }

		public static Gyroscope gyro { get { return mGyro; } }
	}

	public enum KeyCode { Escape = 27, Space = 32 }
}
