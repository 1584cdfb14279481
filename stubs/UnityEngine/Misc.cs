// Stand-in for Unity's engine: Time, Application, Resources, PlayerPrefs (a text file), Debug (to Host.Out and
// Host.Log), Screen, SleepTimeout, SystemInfo, and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	// one fixed step per frame
	public static class Time
	{
		internal static double timeD;
		static int frames;
		static float mDelta;

		internal static void Reset() { timeD = 0; frames = 0; mDelta = Host.FrameTime; }
		internal static void Advance(float frameTime)
		{
			frames++;
			mDelta = frameTime;
			timeD += frameTime;
		}
		public static float time { get { return (float)timeD; } }
		public static float deltaTime { get { return mDelta; } }
		/// <summary>
		/// fixedDeltaTime gives the same value as deltaTime in this stub, the last frame's step,
		/// whereas Unity keeps a separate fixed timestep that is set on its own.
		/// </summary>
		public static float fixedDeltaTime { get { return mDelta; } }
		internal static int frameCount { get { return frames; } }
	}

	public static class Application
	{
		internal static string mLoadedName = "", pendingLevel;

		// deferred to the end of the frame; an unknown name is logged as Unity does
		public static void LoadLevel(string name)
		{
			if (Host.scenes.ContainsKey(name)) pendingLevel = name;
			else Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
		}
		public static string loadedLevelName { get { return mLoadedName; } }
		public static void Quit() { Host.RequestQuit(); }
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			Object o;
			return Host.resources.TryGetValue(path, out o) ? o : null;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	// kept in memory; loaded from Host.PrefsPath on first use, written there by Save and on quit
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		static string loadedFrom;
		static bool loaded;

		internal static void Reset() { values.Clear(); loaded = false; }
		static void Ensure()
		{
			if (loaded && loadedFrom == Host.PrefsPath) return;
			loaded = true;
			loadedFrom = Host.PrefsPath;
			values.Clear();
			if (Host.PrefsPath == null || !File.Exists(Host.PrefsPath)) return;
			foreach (string line in File.ReadAllLines(Host.PrefsPath)) {
				string[] p = line.Split('\t');
				values[p[1]] = p[0] == "i" ? (object)int.Parse(p[2]) : p[2];
			}
		}
		public static void SetInt(string key, int value) { Ensure(); values[key] = value; }
		public static void SetString(string key, string value) { Ensure(); values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { Ensure(); object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { Ensure(); object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { Ensure(); return values.ContainsKey(key); }
		public static void Save()
		{
			Ensure();
			if (Host.PrefsPath == null) return;
			StringBuilder b = new StringBuilder();
			foreach (var p in values) b.Append(p.Value is int ? "i\t" : "s\t").Append(p.Key).Append('\t').Append(p.Value).Append('\n');
			File.WriteAllText(Host.PrefsPath, b.ToString());
		}
	}

	public static class Debug
	{
		static void Write(string line)
		{
			Host.Out.WriteLine(line);
			Host.Log.Add(line);
		}
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogException(Exception exception) { Write("Exception: " + exception); }
	}

	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }

	public static class Screen
	{
		internal static int mWidth = 960, mHeight = 640;
		internal static ScreenOrientation mOrientation = ScreenOrientation.LandscapeLeft;
		internal static void Reset() { mWidth = 960; mHeight = 640; mOrientation = ScreenOrientation.LandscapeLeft; }
		public static int width { get { return mWidth; } }
		public static int height { get { return mHeight; } }
		/// <summary>
		/// dpi is a fixed 160 in this stub, whereas Unity reports the actual screen's density.
		/// </summary>
		public static float dpi { get { return 160f; } }
		// a portrait or landscape orientation turns the screen (width and height swap) as a device does
		public static ScreenOrientation orientation {
			get { return mOrientation; }
			set {
				mOrientation = value;
				bool portrait = value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
				if (portrait == mWidth > mHeight) { int t = mWidth; mWidth = mHeight; mHeight = t; }
			}
		}
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class SystemInfo
	{
		public static bool supportsGyroscope { get { return Host.GyroSupported; } }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}
	/// <summary>
	/// The menu name is ignored in this stub, whereas Unity keeps it and uses it to place the
	/// component in the editor's component menu.
	/// </summary>
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class SerializeField : Attribute { }
	public sealed class HideInInspector : Attribute { }
}
