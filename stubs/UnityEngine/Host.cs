// Stand-in for Unity's engine: the host side of the player (scenes and resources that the example registers,
// the frame loop, the device values and input, the log).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public static float FrameTime = 1f / 30f;
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static bool quit, quitHandled, inFrame;

		public static bool GyroSupported;
		public static Quaternion GyroAttitude = Quaternion.identity;
		public static string PrefsPath;
		public static List<string> Log = new List<string>();
		public static System.IO.TextWriter Out = Console.Out;
		// raised by Reset: other stand-ins clear their statics here
		public static event Action OnReset;

		public static void RegisterScene(string name, Action layout) { scenes[name] = layout; }
		// what Resources.Load(path) returns; a GameObject given here becomes a prefab
		public static void RegisterResource(string path, Object asset)
		{
			GameObject g = asset as GameObject;
			if (g != null) {
				foreach (Transform t in Engine.Subtree(g.transform)) t.gameObject.isAsset = true;
				Engine.objects.RemoveAll(o => o.isAsset);
			}
			if (asset != null && string.IsNullOrEmpty(asset.name)) asset.name = path.Substring(path.LastIndexOf('/') + 1);
			resources[path] = asset;
		}
		// a prefab: the object and everything build creates are assets (no Awake, not in the scene)
		public static GameObject CreatePrefab(string name, Action<GameObject> build = null)
		{
			Engine.prefabDepth++;
			GameObject g = new GameObject(name);
			if (build != null) build(g);
			Engine.prefabDepth--;
			return g;
		}

		public static bool QuitRequested { get { return quit; } }
		public static string LoadedScene { get { return Application.loadedLevelName; } }
		internal static void RequestQuit()
		{
			quit = true;
			if (!inFrame) HandleQuit();
		}
		static void HandleQuit()
		{
			if (!quitHandled) PlayerPrefs.Save();
			quitHandled = true;
		}

		// destroys every object (no messages); clears scenes, resources, input, time, PlayerPrefs (in memory:
		// PrefsPath null), the quit flag, device values and the log
		public static void Reset()
		{
			foreach (GameObject g in Engine.objects) {
				foreach (Component c in g.components) {
					c.destroyed = true;
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null) { mb.coroutines.Clear(); mb.invokes.Clear(); }
				}
				g.destroyed = true;
			}
			Engine.objects.Clear();
			Engine.running.Clear();
			Engine.invokers.Clear();
			Engine.pendingDestroy.Clear();
			Engine.ClearDeferred();
			Engine.prefabDepth = 0;
			scenes.Clear(); resources.Clear();
			Application.mLoadedName = ""; Application.pendingLevel = null;
			quit = quitHandled = inFrame = false;
			GyroSupported = false; GyroAttitude = Quaternion.identity;
			Input.Reset();
			Screen.Reset();
			Time.Reset();
			Random.seed = 12345;
			PrefsPath = null;
			PlayerPrefs.Reset();
			Log.Clear();
			if (OnReset != null) OnReset();
		}

		static void DoLoad(string name)
		{
			foreach (GameObject g in Engine.LiveObjects())
				if (!g.destroyed && g.transform.parent == null && !g.dontDestroyOnLoad) Engine.DestroyNow(g, true);
			Application.mLoadedName = name;
			Engine.BeginDefer();
			scenes[name]();
			Engine.EndDefer();
		}

		// one frame's sample of the mouse (= the one finger); samples queue up, each frame takes the next
		public static void SetMouse(Vector2 screenPos, bool down) { Input.mouseQueue.Enqueue(new KeyValuePair<Vector2, bool>(screenPos, down)); }
		// GetKeyDown and GetKey in the next frame, GetKeyUp in the one after
		public static void PressKey(KeyCode key) { Input.pendingPress.Add(key); }
		public static void SetScreen(int width, int height)
		{
			Screen.mWidth = width; Screen.mHeight = height;
			bool portrait = Screen.mOrientation == ScreenOrientation.Portrait || Screen.mOrientation == ScreenOrientation.PortraitUpsideDown;
			if (width > height && portrait) Screen.mOrientation = ScreenOrientation.LandscapeLeft;
			if (height > width && !portrait) Screen.mOrientation = ScreenOrientation.Portrait;
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames && !quit; i++) Frame();
		}
		// steps frames until that much simulated time has passed
		public static void Wait(float seconds) { Step((int)Math.Ceiling(seconds / FrameTime - 1e-4)); }

		static void Frame()
		{
			inFrame = true;
			Time.Advance(FrameTime);
			Input.BeginFrame();
			StartPhase();
			Phase(FIXED);
			Physics.Simulate(Time.deltaTime);
			Engine.RunCoroutines(true);
			StartPhase();
			Phase(UPDATE);
			Engine.RunCoroutines(false);
			Engine.RunInvokes();
			Phase(LATE);
			Phase(ONGUI);
			Engine.RunPendingDestroys();
			if (Application.pendingLevel != null) {
				string level = Application.pendingLevel;
				Application.pendingLevel = null;
				DoLoad(level);
			}
			inFrame = false;
			if (quit) HandleQuit();
		}

		// per type, the lifecycle methods it has (null when absent)
		const int START = 0, FIXED = 1, UPDATE = 2, LATE = 3, ONGUI = 4;
		static readonly string[] phaseNames = { "Start", "FixedUpdate", "Update", "LateUpdate", "OnGUI" };
		static readonly Dictionary<Type, MethodInfo[]> lifecycle = new Dictionary<Type, MethodInfo[]>();
		static MethodInfo[] Methods(Component c)
		{
			MethodInfo[] ms;
			if (lifecycle.TryGetValue(c.GetType(), out ms)) return ms;
			ms = new MethodInfo[phaseNames.Length];
			for (int i = 0; i < ms.Length; i++) {
				MethodInfo m = i == ONGUI && !(c is MonoBehaviour) ? null : Engine.FindMethod(c.GetType(), phaseNames[i], 0);
				if (m != null && m.GetParameters().Length == 0) ms[i] = m;
			}
			return lifecycle[c.GetType()] = ms;
		}
		// the components that run this phase, taken before any of them runs
		static List<Component> Eligible(int phase)
		{
			List<Component> l = new List<Component>();
			foreach (GameObject g in Engine.objects.ToArray())
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.components.ToArray())
						if ((phase == START ? !c.started : Methods(c)[phase] != null) && Runs(c)) l.Add(c);
			return l;
		}
		static bool Runs(Component c)
		{
			if (c.destroyed || !c.awoken || c.mGameObject.destroyed || !c.mGameObject.activeInHierarchy) return false;
			Behaviour b = c as Behaviour;
			return b == null || b.mEnabled;
		}
		static void StartPhase()
		{
			foreach (Component c in Eligible(START)) if (!c.started && Runs(c)) DoStart(c);
		}
		static void DoStart(Component c)
		{
			c.started = true;
			if (Methods(c)[START] != null) Engine.CallMethod(c, Methods(c)[START]);
		}
		static void Phase(int phase)
		{
			foreach (Component c in Eligible(phase)) {
				if (!Runs(c)) continue;
				if (!c.started) { DoStart(c); if (!Runs(c)) continue; }
				Engine.CallMethod(c, Methods(c)[phase]);
			}
		}
	}
}
