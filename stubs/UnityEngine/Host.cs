// Stand-in for Unity's engine: the host side of the player (what Unity's runtime does around the scripts):
// scenes and resources registered by the example, the frame loop, the device input and values, the log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		public static float FrameTime = 1f / 30f;
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<string> sceneOrder = new List<string>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static bool quit, quitHandled, inFrame;

		// device values
		public static bool GyroSupported;
		public static Quaternion GyroAttitude = Quaternion.identity;
		public static Vector3 Acceleration = new Vector3(0, 0, -1);
		public static float Dpi = 160f;
		public static RuntimePlatform Platform = RuntimePlatform.Android;
		/// <summary>Root of Application.dataPath / persistentDataPath / temporaryCachePath / streamingAssetsPath.</summary>
		public static string DataRoot = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-standin");

		public static string PrefsPath;
		public static List<string> Log = new List<string>();
		public static System.IO.TextWriter Out = Console.Out;
		/// <summary>Raised by Reset, after the engine's own state is cleared: other stand-ins clear their statics here.</summary>
		public static event Action OnReset;

		public static void RegisterScene(string name, Action layout)
		{
			if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
			scenes[name] = layout;
		}
		/// <summary>What Resources.Load(path) returns. A GameObject given here becomes a prefab: it leaves the scene
		/// (not found, not updated); Instantiate makes live copies.</summary>
		public static void RegisterResource(string path, Object asset)
		{
			GameObject g = asset as GameObject;
			if (g != null) MakeAsset(g);
			if (asset != null && string.IsNullOrEmpty(asset.name)) {
				int s = path.LastIndexOf('/');
				asset.name = s < 0 ? path : path.Substring(s + 1);
			}
			resources[path] = asset;
		}
		/// <summary>A prefab: the object and everything created inside build are assets (no Awake, not in the scene).</summary>
		public static GameObject CreatePrefab(string name, Action<GameObject> build = null)
		{
			Engine.prefabDepth++;
			try {
				GameObject g = new GameObject(name);
				if (build != null) build(g);
				return g;
			} finally {
				Engine.prefabDepth--;
			}
		}
		static void MakeAsset(GameObject g)
		{
			foreach (Transform t in Engine.Subtree(g.transform)) t.gameObject.isAsset = true;
			Engine.objects.RemoveAll(o => o.isAsset);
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
			if (quitHandled) return;
			quitHandled = true;
			foreach (MonoBehaviour mb in Engine.AllComponents<MonoBehaviour>()) Engine.Call(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// <summary>Destroys every object (no messages); clears scenes, resources, input, time, PlayerPrefs (memory
		/// only: PrefsPath null), the quit flag, device values and the log.</summary>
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
			scenes.Clear(); sceneOrder.Clear(); resources.Clear();
			Application.mLoadedName = ""; Application.mLoadedIndex = -1; Application.pendingLevel = null;
			quit = quitHandled = inFrame = false;
			GyroSupported = false; GyroAttitude = Quaternion.identity; Acceleration = new Vector3(0, 0, -1); Dpi = 160f;
			Platform = RuntimePlatform.Android;
			Input.Reset();
			Screen.Reset();
			Time.Reset();
			Random.seed = 12345;
			PrefsPath = null;
			PlayerPrefs.Reset();
			Log.Clear();
			if (OnReset != null) OnReset();
		}

		/// <summary>Lays out a registered scene now (outside the frame loop), as LoadLevel does at a frame's end.</summary>
		public static void LoadScene(string name)
		{
			if (!scenes.ContainsKey(name ?? "")) {
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			DoLoad(name, false);
		}
		static void DoLoad(string name, bool notify)
		{
			foreach (GameObject g in Engine.LiveObjects())
				if (!g.destroyed && g.transform.parent == null && !g.dontDestroyOnLoad) Engine.DestroyNow(g, true);
			Application.mLoadedName = name;
			Application.mLoadedIndex = sceneOrder.IndexOf(name);
			Time.levelLoadD = Time.timeD;
			Engine.BeginDefer();
			try {
				scenes[name]();
			} finally {
				Engine.EndDefer();
			}
			if (!notify) return;
			foreach (MonoBehaviour mb in Engine.AllComponents<MonoBehaviour>()) {
				if (mb.destroyed) continue;
				var m = Engine.FindMethod(mb.GetType(), "OnLevelWasLoaded", 1);
				if (m != null && m.GetParameters().Length == 1) Engine.Invoke(mb, m, Application.mLoadedIndex, true);
			}
		}

		// ---- input ----
		/// <summary>One frame's sample of the mouse (= the one finger). Samples queue up: each frame takes the next.</summary>
		public static void SetMouse(Vector2 screenPos, bool down) { Input.mouseQueue.Enqueue(new KeyValuePair<Vector2, bool>(screenPos, down)); }
		/// <summary>GetKeyDown and GetKey in the next frame, GetKeyUp in the one after.</summary>
		public static void PressKey(KeyCode key) { Input.pendingPress.Add(key); }
		/// <summary>Holds a key down (true) from the next frame until released (false).</summary>
		public static void SetKey(KeyCode key, bool down) { if (down) Input.hostHeld.Add(key); else Input.hostHeld.Remove(key); }
		public static void SetScreen(int width, int height)
		{
			Screen.mWidth = width; Screen.mHeight = height;
			bool portrait = Screen.mOrientation == ScreenOrientation.Portrait || Screen.mOrientation == ScreenOrientation.PortraitUpsideDown;
			if (width > height && portrait) Screen.mOrientation = ScreenOrientation.LandscapeLeft;
			if (height > width && !portrait) Screen.mOrientation = ScreenOrientation.Portrait;
		}

		// ---- the frame loop ----
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames && !quit; i++) Frame();
		}
		/// <summary>Steps frames until that much simulated (unscaled) time has passed.</summary>
		public static void Wait(float seconds)
		{
			int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
			Step(Math.Max(n, 0));
		}

		static void Frame()
		{
			inFrame = true;
			try {
				Time.Advance(FrameTime);
				Input.BeginFrame();
				StartPhase();
				if (Time.timeScale > 0f) {
					Phase(FIXED);
					Physics.Simulate(Time.fixedDeltaTime);
					Engine.RunCoroutines(1);
				}
				StartPhase();
				Phase(UPDATE);
				Engine.RunCoroutines(0);
				Engine.RunInvokes();
				Phase(LATE);
				Phase(ONGUI);
				Engine.RunCoroutines(2);
				Engine.RunPendingDestroys();
				if (Application.pendingLevel != null) {
					string level = Application.pendingLevel;
					Application.pendingLevel = null;
					DoLoad(level, true);
				}
			} finally {
				inFrame = false;
			}
			if (quit) HandleQuit();
		}

		// per type, the lifecycle methods it has: Start, FixedUpdate, Update, LateUpdate, OnGUI (null when absent)
		const int START = 0, FIXED = 1, UPDATE = 2, LATE = 3, ONGUI = 4;
		static readonly string[] phaseNames = { "Start", "FixedUpdate", "Update", "LateUpdate", "OnGUI" };
		static readonly Dictionary<Type, System.Reflection.MethodInfo[]> lifecycle = new Dictionary<Type, System.Reflection.MethodInfo[]>();
		static System.Reflection.MethodInfo[] Methods(Component c)
		{
			return c.lifecycle ?? (c.lifecycle = Methods(c.GetType()));
		}
		static System.Reflection.MethodInfo[] Methods(Type t)
		{
			System.Reflection.MethodInfo[] ms;
			if (lifecycle.TryGetValue(t, out ms)) return ms;
			ms = new System.Reflection.MethodInfo[phaseNames.Length];
			for (int i = 0; i < ms.Length; i++) {
				if (i == ONGUI && !typeof(MonoBehaviour).IsAssignableFrom(t)) continue;
				var m = Engine.FindMethod(t, phaseNames[i], 0);
				if (m != null && m.GetParameters().Length == 0) ms[i] = m;
			}
			lifecycle[t] = ms;
			return ms;
		}
		static readonly List<Component> buffer = new List<Component>();
		// the components that run this phase, taken before any of them runs
		static Component[] Eligible(int phase)
		{
			buffer.Clear();
			List<GameObject> objs = Engine.objects;
			for (int i = 0; i < objs.Count; i++) {
				GameObject g = objs[i];
				if (g.destroyed || !g.activeInHierarchy) continue;
				List<Component> cs = g.components;
				for (int j = 0; j < cs.Count; j++) {
					Component c = cs[j];
					if (phase == START ? c.started : Methods(c)[phase] == null) continue;
					if (Runs(c)) buffer.Add(c);
				}
			}
			return buffer.ToArray();
		}
		static bool Runs(Component c)
		{
			if (c.destroyed || !c.awoken || c.mGameObject == null || c.mGameObject.destroyed || !c.mGameObject.activeInHierarchy) return false;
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
			var m = Methods(c)[START];
			if (m != null) Engine.CallMethod(c, m);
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
