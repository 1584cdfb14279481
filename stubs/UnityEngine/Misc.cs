// Stand-in for Unity's engine: Time, Application, Resources, PlayerPrefs (a text file), Debug (to the console and
// Host.Log), Screen, SystemInfo, and the script attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD, unscaledD, levelLoadD;
		internal static int frames;
		internal static float mDelta, mUnscaledDelta;
		static float mScale = 1f;

		internal static void Reset() { timeD = unscaledD = levelLoadD = 0; frames = 0; mScale = 1f; mDelta = mUnscaledDelta = Host.FrameTime; }
		internal static void Advance(float frameTime)
		{
			frames++;
			mUnscaledDelta = frameTime;
			mDelta = frameTime * mScale;
			timeD += mDelta;
			unscaledD += frameTime;
		}
		public static float time { get { return (float)timeD; } }
		public static float deltaTime { get { return mDelta; } }
		public static float smoothDeltaTime { get { return mDelta; } }
		public static float unscaledTime { get { return (float)unscaledD; } }
		public static float unscaledDeltaTime { get { return mUnscaledDelta; } }
		/// <summary>One fixed step per frame: equal to deltaTime (setting it has no effect).</summary>
		public static float fixedDeltaTime { get { return mDelta; } set { } }
		public static float fixedTime { get { return (float)timeD; } }
		public static float maximumDeltaTime { get { return 0.333f; } set { } }
		public static float realtimeSinceStartup { get { return (float)unscaledD; } }
		public static float timeSinceLevelLoad { get { return (float)(timeD - levelLoadD); } }
		public static int frameCount { get { return frames; } }
		public static int renderedFrameCount { get { return frames; } }
		public static int captureFramerate;
		public static float timeScale { get { return mScale; } set { mScale = Math.Max(0f, value); } }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, LinuxPlayer = 13, FlashPlayer = 15,
		NaCl = 12, MetroPlayerX86 = 18, WP8Player = 20, BlackBerryPlayer = 22
	}
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, Unknown, Hungarian = 18
	}

	public static class Application
	{
		internal static string mLoadedName = "";
		internal static int mLoadedIndex = -1;
		internal static string pendingLevel;

		/// <summary>Deferred to the end of the frame; an unknown name is logged as Unity does.</summary>
		public static void LoadLevel(string name)
		{
			if (!Host.scenes.ContainsKey(name ?? "")) {
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingLevel = name;
		}
		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= Host.sceneOrder.Count) {
				Debug.LogError("Level '' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingLevel = Host.sceneOrder[index];
		}
		public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return new AsyncOperation(); }
		public static AsyncOperation LoadLevelAsync(int index) { LoadLevel(index); return new AsyncOperation(); }
		public static bool CanStreamedLevelBeLoaded(string name) { return Host.scenes.ContainsKey(name ?? ""); }
		public static bool CanStreamedLevelBeLoaded(int index) { return index >= 0 && index < Host.sceneOrder.Count; }
		public static int loadedLevel { get { return mLoadedIndex; } }
		public static string loadedLevelName { get { return mLoadedName; } }
		public static bool isLoadingLevel { get { return false; } }
		public static int levelCount { get { return Host.sceneOrder.Count; } }
		/// <summary>Sets Host.QuitRequested; OnApplicationQuit and the PlayerPrefs save follow at the end of the frame.</summary>
		public static void Quit() { Host.RequestQuit(); }
		public static void CancelQuit() { }
		public static RuntimePlatform platform { get { return Host.Platform; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isWebPlayer { get { return false; } }
		public static bool isMobilePlatform { get { return Host.Platform == RuntimePlatform.Android || Host.Platform == RuntimePlatform.IPhonePlayer; } }
		public static bool runInBackground;
		public static int targetFrameRate = -1;
		public static string unityVersion { get { return "4.3.4f1"; } }
		public static string version { get { return "1.0"; } }
		public static string bundleIdentifier { get { return "com.standin.game"; } }
		public static SystemLanguage systemLanguage = SystemLanguage.Italian;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string dataPath { get { return Path.Combine(Host.DataRoot, "Data"); } }
		public static string persistentDataPath { get { return Path.Combine(Host.DataRoot, "files"); } }
		public static string temporaryCachePath { get { return Path.Combine(Host.DataRoot, "cache"); } }
		public static string streamingAssetsPath { get { return Path.Combine(Host.DataRoot, "StreamingAssets"); } }
		/// <summary>Opening a page: printed, as a device would hand it to the browser.</summary>
		public static void OpenURL(string url) { Host.Out.WriteLine("[OpenURL] " + url); }
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			Object o;
			return path != null && Host.resources.TryGetValue(path, out o) && !Object.IsNull(o) ? o : null;
		}
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Load(path);
			return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object[] LoadAll(string path, Type type)
		{
			List<Object> l = new List<Object>();
			string prefix = string.IsNullOrEmpty(path) ? "" : path.TrimEnd('/') + "/";
			foreach (var p in Host.resources)
				if ((prefix == "" || p.Key.StartsWith(prefix) || p.Key == path) && (type == null || type.IsInstanceOfType(p.Value))) l.Add(p.Value);
			return l.ToArray();
		}
		public static Object[] LoadAll(string path) { return LoadAll(path, null); }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		public static void UnloadAsset(Object assetToUnload) { }
		public static Object[] FindObjectsOfTypeAll(Type type) { return Object.FindObjectsOfTypeAll(type); }
	}

	/// <summary>Kept in memory; loaded from Host.PrefsPath on first use, written there by Save and on quit.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		static bool loaded;
		static string loadedFrom;

		internal static void Reset() { values = new Dictionary<string, object>(); loaded = false; loadedFrom = null; }
		static void Ensure()
		{
			if (loaded && loadedFrom == Host.PrefsPath) return;
			loaded = true;
			loadedFrom = Host.PrefsPath;
			values = new Dictionary<string, object>();
			if (string.IsNullOrEmpty(Host.PrefsPath) || !File.Exists(Host.PrefsPath)) return;
			foreach (string line in File.ReadAllLines(Host.PrefsPath)) {
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]), v = Unescape(p[2]);
				if (p[0] == "i") { int i; if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) values[key] = i; }
				else if (p[0] == "f") { float f; if (float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) values[key] = f; }
				else if (p[0] == "s") values[key] = v;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] == '\\' && i + 1 < s.Length) {
					char c = s[++i];
					b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				} else b.Append(s[i]);
			}
			return b.ToString();
		}
		public static void SetInt(string key, int value) { Ensure(); values[key] = value; }
		public static void SetFloat(string key, float value) { Ensure(); values[key] = value; }
		public static void SetString(string key, string value) { Ensure(); values[key] = value ?? ""; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { Ensure(); object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { Ensure(); object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { Ensure(); object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { Ensure(); return values.ContainsKey(key); }
		public static void DeleteKey(string key) { Ensure(); values.Remove(key); }
		public static void DeleteAll() { Ensure(); values.Clear(); }
		public static void Save()
		{
			Ensure();
			if (string.IsNullOrEmpty(Host.PrefsPath)) return;
			StringBuilder b = new StringBuilder();
			foreach (var p in values) {
				string t = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string v = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				b.Append(t).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(Host.PrefsPath));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(Host.PrefsPath, b.ToString());
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		static void Write(string line)
		{
			Host.Out.WriteLine(line);
			Host.Log.Add(line);
		}
		static string Str(object message) { return message == null ? "Null" : message.ToString(); }
		public static void Log(object message) { Write(Str(message)); }
		public static void Log(object message, Object context) { Write(Str(message)); }
		public static void LogFormat(string format, params object[] args) { Write(string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning: " + Str(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { Write("Error: " + Str(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception) { Write("Exception: " + exception); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) LogError(message); }
		public static void Break() { }
		public static void ClearDeveloperConsole() { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public static class Screen
	{
		internal static int mWidth = 960, mHeight = 640;
		internal static ScreenOrientation mOrientation = ScreenOrientation.LandscapeLeft;
		internal static void Reset() { mWidth = 960; mHeight = 640; mOrientation = ScreenOrientation.LandscapeLeft; sleepTimeout = SleepTimeout.SystemSetting; }
		public static int width { get { return mWidth; } }
		public static int height { get { return mHeight; } }
		public static float dpi { get { return Host.Dpi; } }
		/// <summary>Setting a portrait or landscape orientation turns the screen (width and height swap) as a device does.</summary>
		public static ScreenOrientation orientation {
			get { return mOrientation; }
			set {
				mOrientation = value;
				bool portrait = value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
				bool landscape = value == ScreenOrientation.LandscapeLeft || value == ScreenOrientation.LandscapeRight;
				if ((portrait && mWidth > mHeight) || (landscape && mHeight > mWidth)) { int t = mWidth; mWidth = mHeight; mHeight = t; }
			}
		}
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static bool autorotateToPortrait = true, autorotateToPortraitUpsideDown = true, autorotateToLandscapeLeft = true, autorotateToLandscapeRight = true;
		public static bool fullScreen = true;
		public static bool showCursor = true;
		public static bool lockCursor;
		public static Resolution currentResolution { get { Resolution r = new Resolution(); r.width = mWidth; r.height = mHeight; r.refreshRate = 60; return r; } }
		public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
		public static void SetResolution(int width, int height, bool fullscreen) { mWidth = width; mHeight = height; fullScreen = fullscreen; }
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { SetResolution(width, height, fullscreen); }
	}

	public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
	public static class SystemInfo
	{
		public static bool supportsGyroscope { get { return Host.GyroSupported; } }
		public static bool supportsAccelerometer { get { return true; } }
		public static bool supportsLocationService { get { return false; } }
		public static bool supportsVibration { get { return true; } }
		public static bool supportsImageEffects { get { return false; } }
		public static bool supportsRenderTextures { get { return false; } }
		public static bool supportsShadows { get { return false; } }
		public static string deviceModel { get { return "Stand-in phone"; } }
		public static string deviceName { get { return "stand-in"; } }
		public static string deviceUniqueIdentifier { get { return "0123456789abcdef"; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string operatingSystem { get { return "Android OS 4.0.4 / API-15"; } }
		public static int processorCount { get { return 2; } }
		public static string processorType { get { return "ARMv7"; } }
		public static int systemMemorySize { get { return 1024; } }
		public static int graphicsMemorySize { get { return 256; } }
		public static string graphicsDeviceName { get { return "Stand-in GPU"; } }
		public static string graphicsDeviceVendor { get { return "Stand-in"; } }
		public static string graphicsDeviceVersion { get { return "OpenGL ES 2.0"; } }
		public static int graphicsShaderLevel { get { return 30; } }
	}

	// ---- attributes ----
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public string componentMenu;
		public AddComponentMenu(string menuName) { componentMenu = menuName; }
		public AddComponentMenu(string menuName, int order) { componentMenu = menuName; }
	}
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute { public readonly string menuItem; public ContextMenu(string name) { menuItem = name; } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class RPC : Attribute { }
}
