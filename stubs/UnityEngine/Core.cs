// Stand-in for Unity's engine: the object model (Object with the null rule for destroyed objects, GameObject,
// Component, Behaviour, MonoBehaviour, Transform), messages, coroutines, Invoke, Instantiate, Find, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public class Object
	{
		static int nextId = 1;
		int instanceId = nextId++;
		internal bool destroyed;
		string mName = "";

		public virtual string name { get { return mName; } set { mName = value; } }
		internal int GetInstanceID() { return instanceId; }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj, float t = 0f) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t); }
		/// <summary>
		/// The allowDestroyingAssets argument is ignored, so an asset is destroyed here; Unity
		/// refuses to destroy an asset unless that argument is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { Engine.DestroyNow(obj, true); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		// copy of a non-scene object (texture, material, ...); engine parts override it
		internal virtual Object CloneAsset()
		{
			Object o = (Object)MemberwiseClone();
			o.instanceId = nextId++;
			return o;
		}

		public static Object FindObjectOfType(Type type) { List<Object> l = Engine.FindAll(type); return l.Count > 0 ? l[0] : null; }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) { return Engine.FindAll(type).ToArray(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindAll(typeof(T)).ConvertAll(o => (T)o).ToArray(); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool mActiveSelf = true, dontDestroyOnLoad, isAsset;
		Transform mTransform;
		/// <summary>
		/// Any string is taken as a tag and any int as a layer here; Unity throws for a tag that is
		/// not defined in the project and rejects a layer outside 0 to 31.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name = "New Game Object", params Type[] components)
		{
			this.name = name;
			mTransform = new Transform();
			Engine.Attach(this, mTransform);
			Engine.Register(this);
			foreach (Type t in components) AddComponent(t);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return mTransform; } }

		public bool activeSelf { get { return mActiveSelf; } }
		public bool activeInHierarchy { get { return mActiveSelf && (mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy); } }
		// Unity 4: setting it is SetActive
		public bool active { set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (destroyed || mActiveSelf == value) return;
			mActiveSelf = value;
			Engine.RefreshActivation(this);
		}
		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in Engine.Subtree(mTransform)) t.gameObject.mActiveSelf = state;
			Engine.RefreshActivation(this);
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return mTransform;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.type) == null) AddComponent(rc.type);
			Component c = (Component)Activator.CreateInstance(type, true);
			Engine.Attach(this, c);
			c.OnAdded();
			Engine.ActivateAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.Find(c => !IsNull(c) && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return components.FindAll(c => !IsNull(c) && type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return Engine.Cast<T>(GetComponents(typeof(T))); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			Component[] a = GetComponentsInChildren(type, includeInactive);
			return a.Length > 0 ? a[0] : null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> l = new List<Component>();
			foreach (Transform t in Engine.Subtree(mTransform))
				if (includeInactive || t.gameObject.activeInHierarchy) l.AddRange(t.gameObject.GetComponents(type));
			return l.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return Engine.Cast<T>(GetComponentsInChildren(typeof(T))); }
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = mTransform; t != null; t = t.parent) {
				Component c = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent(type) : null;
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		// Unity 4 shortcut properties (types owned by the engine-parts stand-in)
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Light light { get { return GetComponent<Light>(); } }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Report(Engine.Deliver(this, methodName, value), methodName, options);
		}
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool got = false;
			for (Transform t = mTransform; t != null; t = t.parent) got |= Engine.Deliver(t.gameObject, methodName, value);
			Report(got, methodName, options);
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool got = false;
			foreach (Transform t in Engine.Subtree(mTransform)) got |= Engine.Deliver(t.gameObject, methodName, parameter);
			Report(got, methodName, options);
		}
		static void Report(bool got, string methodName, SendMessageOptions options)
		{
			if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// an active object by name
		public static GameObject Find(string name)
		{
			// A name with '/' must match one object's whole name here, whereas Unity's
			// GameObject.Find reads such a name as a path down the hierarchy.
			return Engine.LiveObjects().Find(g => g.name == name && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		internal GameObject mGameObject;
		internal bool awoken, started, enableCalled;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject == null ? null : mGameObject.transform; } }
		public override string name {
			get { return mGameObject == null ? base.name : mGameObject.name; }
			set { if (mGameObject == null) base.name = value; else mGameObject.name = value; }
		}
		/// <summary>
		/// Write-only in this stub; Unity's Component.tag can also be read.
		/// </summary>
		public string tag { set { mGameObject.tag = value; } }

		// right after AddComponent attaches it; engine parts override it
		internal virtual void OnAdded() { }

		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }

		public Renderer renderer { get { return mGameObject.renderer; } }
		public Collider collider { get { return mGameObject.collider; } }
		public Rigidbody rigidbody { get { return mGameObject.rigidbody; } }
		public Animation animation { get { return mGameObject.animation; } }
		public AudioSource audio { get { return mGameObject.audio; } }

		public void SendMessage(string methodName, object value = null) { mGameObject.SendMessage(methodName, value); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { mGameObject.BroadcastMessage(methodName, options); }
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;
		public bool enabled {
			get { return mEnabled; }
			set { if (mEnabled == value) return; mEnabled = value; Engine.RefreshComponent(this); }
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public class AsyncOperation : YieldInstruction { }

	// a running coroutine and what it waits for
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done, afterFixed;
		internal int resumeFrame;          // not before this frame
		internal double resumeTime;        // WaitForSeconds: not before this time
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<Engine.Invocation> invokes = new List<Engine.Invocation>();

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)Engine.Invoke(this, Engine.FindMethod(GetType(), methodName, 0), null)); }
		/// <summary>
		/// This stub has no StopCoroutine as Unity has; besides finishing or throwing, a coroutine
		/// here ends only through StopAllCoroutines or when its object is deactivated or destroyed.
		/// </summary>
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines) c.done = true;
			coroutines.Clear();
		}
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			// This stub has no CancelInvoke as Unity has, so a repeating call is cleared only when
			// the behaviour is destroyed; while its object is inactive the call is skipped but
			// kept.
			invokes.Add(new Engine.Invocation { method = methodName, time = Time.timeD + time, repeat = repeatRate, frame = Time.frameCount });
			if (!Engine.invokers.Contains(this)) Engine.invokers.Add(this);
		}
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 mLocalPosition;
		Quaternion mLocalRotation = Quaternion.identity;
		Vector3 mLocalScale = Vector3.one;
		internal Transform mParent;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = Quaternion.Normalize(value); } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
		public Vector3 localEulerAngles { get { return mLocalRotation.eulerAngles; } set { mLocalRotation = Quaternion.Euler(value); } }

		public Vector3 position {
			get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

		public Matrix4x4 localToWorldMatrix {
			get {
				Matrix4x4 m = Matrix4x4.TRS(mLocalPosition, mLocalRotation, mLocalScale);
				return mParent == null ? m : mParent.localToWorldMatrix * m;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 r = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, p);
			return mParent == null ? r : mParent.TransformPoint(r);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (mParent != null) p = mParent.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(mLocalRotation) * (p - mLocalPosition), mLocalScale);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		static Vector3 Div(Vector3 a, Vector3 s)
		{
			return new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRotation = mLocalRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d);
		}

		// setting the parent keeps the world pose
		public Transform parent {
			get { return mParent; }
			set {
				if (value == mParent) return;
				Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
				if (mParent != null) mParent.children.Remove(this);
				mParent = value;
				if (value != null) value.children.Add(this);
				position = wp; rotation = wr;
				localScale = value == null ? ws : Div(ws, value.lossyScale);
				Engine.RefreshActivation(gameObject);
			}
		}
		public Transform root { get { return mParent == null ? this : mParent.root; } }
		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }
		// a child by name or by path "a/b" (inactive ones too)
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) {
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
		public bool IsChildOf(Transform p) { return this == p || (mParent != null && mParent.IsChildOf(p)); }
		public IEnumerator GetEnumerator() { for (int i = 0; i < children.Count; i++) yield return children[i]; }
	}

	// the engine's bookkeeping: live objects, activation, messages, coroutines, invokes, destroy, cloning
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static int deferDepth, prefabDepth;
		static readonly List<Component> deferred = new List<Component>();
		internal static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		internal static readonly List<MonoBehaviour> invokers = new List<MonoBehaviour>();

		public class Invocation
		{
			public string method;
			public double time;
			public float repeat;
			public int frame;
		}

		internal static void Register(GameObject g)
		{
			if (prefabDepth > 0) g.isAsset = true;
			else objects.Add(g);
		}
		internal static void Attach(GameObject g, Component c)
		{
			c.mGameObject = g;
			g.components.Add(c);
		}
		internal static bool IsLive(GameObject g) { return g != null && !g.destroyed && !g.isAsset; }
		// live scene objects (inactive ones too), in creation order; a snapshot
		internal static List<GameObject> LiveObjects() { return objects.FindAll(g => !g.destroyed); }
		internal static List<Object> FindAll(Type type)
		{
			List<Object> l = new List<Object>();
			foreach (GameObject g in LiveObjects()) {
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) l.Add(g);
				foreach (Component c in g.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) l.Add(c);
			}
			return l;
		}
		internal static List<Transform> Subtree(Transform t)
		{
			List<Transform> l = new List<Transform> { t };
			foreach (Transform c in t.children) l.AddRange(Subtree(c));
			return l;
		}
		internal static T[] Cast<T>(Component[] a) { return Array.ConvertAll(a, c => (T)(object)c); }

		static readonly Dictionary<ValueTuple<Type, string, int>, MethodInfo> methodCache = new Dictionary<ValueTuple<Type, string, int>, MethodInfo>();
		// an instance method by name, of any visibility, from the type or its bases (not the engine's);
		// argCount 0 prefers a parameterless one, 1 a one-parameter one (either is accepted); null if none
		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var key = ValueTuple.Create(type, name, argCount);
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			MethodInfo other = null;
			for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == argCount) { found = m; break; }
					if (n == 0 && other == null) other = m;
				}
			}
			return methodCache[key] = found ?? other;
		}
		// an exception in the script is logged and the frame goes on, as in Unity
		internal static object Invoke(object target, MethodInfo m, object arg)
		{
			object[] args = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1) {
				Type pt = ps[0].ParameterType;
				if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
				else if (arg != null && !pt.IsInstanceOfType(arg)) arg = Convert.ChangeType(arg, pt);
				args = new object[] { arg };
			}
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}
		// a lifecycle method (no argument) if the component has it; an IEnumerator one runs as a coroutine
		internal static void Call(Component c, string name)
		{
			MethodInfo m = FindMethod(c.GetType(), name, 0);
			if (m != null && m.GetParameters().Length == 0) CallMethod(c, m);
		}
		internal static void CallMethod(Component c, MethodInfo m)
		{
			object r = Invoke(c, m, null);
			if (r is IEnumerator && !c.destroyed) StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
		}
		// a message to every MonoBehaviour of the active object that has the method (disabled ones too)
		internal static bool Deliver(GameObject g, string methodName, object value)
		{
			if (Object.IsNull(g) || !g.activeInHierarchy) return false;
			bool got = false;
			foreach (Component c in g.components.ToArray()) {
				MethodInfo m = c is MonoBehaviour && !c.destroyed ? FindMethod(c.GetType(), methodName, value != null ? 1 : 0) : null;
				if (m == null) continue;
				got = true;
				Invoke(c, m, value);
			}
			return got;
		}

		// brings every component under g in line with its object's activity
		internal static void RefreshActivation(GameObject g)
		{
			foreach (Transform t in Subtree(g.transform))
				foreach (Component c in t.gameObject.components.ToArray()) RefreshComponent(c);
		}
		// Awake and OnEnable when active (and enabled), OnDisable (and coroutines stopped) when not
		internal static void RefreshComponent(Component c)
		{
			GameObject g = c.mGameObject;
			if (c.destroyed || !IsLive(g) || (deferDepth > 0 && deferred.Contains(c))) return;
			Behaviour b = c as Behaviour;
			bool on = g.activeInHierarchy;
			if (on && !c.awoken) {
				c.awoken = true;
				Call(c, "Awake");
				if (c.destroyed || !g.activeInHierarchy) return;
			}
			if (b == null) return;
			if (on && b.mEnabled && !c.enableCalled) {
				c.enableCalled = true;
				Call(c, "OnEnable");
			} else if ((!on || !b.mEnabled) && c.enableCalled) {
				c.enableCalled = false;
				Call(c, "OnDisable");
			}
			if (!on && b is MonoBehaviour) ((MonoBehaviour)b).StopAllCoroutines();
		}
		internal static void ActivateAdded(Component c)
		{
			if (!IsLive(c.mGameObject)) return;
			if (deferDepth > 0) deferred.Add(c);
			else RefreshComponent(c);
		}
		// while deferred, components added wait for their Awake/OnEnable until EndDefer (a scene's objects all
		// exist, with their Inspector values, before any Awake)
		internal static void BeginDefer() { deferDepth++; }
		internal static void ClearDeferred() { deferDepth = 0; deferred.Clear(); }
		internal static void EndDefer()
		{
			if (--deferDepth > 0) return;
			List<Component> l = new List<Component>(deferred);
			deferred.Clear();
			foreach (Component c in l) RefreshComponent(c);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			owner.coroutines.Add(co);
			running.Add(co);
			Advance(co);
			return co;
		}
		// runs the coroutine to its next yield (null, WaitForSeconds or WaitForFixedUpdate) and records the wait
		static void Advance(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception ex) { Debug.LogException(ex); more = false; }
			if (!more || co.done) {
				co.done = true;
				co.owner.coroutines.Remove(co);
				return;
			}
			object y = co.routine.Current;
			co.afterFixed = y is WaitForFixedUpdate;
			// Any yielded value other than WaitForSeconds and WaitForFixedUpdate, including a
			// Coroutine from StartCoroutine or an AsyncOperation, only waits one frame here; Unity
			// waits until the nested coroutine or the operation has finished.
			co.resumeFrame = co.afterFixed ? Time.frameCount : Time.frameCount + 1;
			co.resumeTime = y is WaitForSeconds ? Time.timeD + ((WaitForSeconds)y).seconds : 0;
		}
		// resumes the coroutines whose wait is over: after the fixed step, or after Update
		internal static void RunCoroutines(bool afterFixed)
		{
			foreach (Coroutine co in running.ToArray()) {
				if (co.done || co.afterFixed != afterFixed) continue;
				if (Object.IsNull(co.owner) || !co.owner.gameObject.activeInHierarchy) co.done = true;
				else if (Time.frameCount >= co.resumeFrame && Time.timeD + 1e-5 >= co.resumeTime) Advance(co);
			}
			running.RemoveAll(c => c.done);
		}

		internal static void RunInvokes()
		{
			invokers.RemoveAll(x => x.destroyed || x.invokes.Count == 0);
			foreach (MonoBehaviour mb in invokers.ToArray())
				foreach (Invocation inv in mb.invokes.ToArray()) {
					if (mb.destroyed || !mb.gameObject.activeInHierarchy) break;
					if (!mb.invokes.Contains(inv) || inv.frame >= Time.frameCount || Time.timeD + 1e-5 < inv.time) continue;
					inv.time += inv.repeat;
					MethodInfo m = FindMethod(mb.GetType(), inv.method, 0);
					if (m != null) Invoke(mb, m, null);
				}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeD + t));
		}
		internal static void RunPendingDestroys()
		{
			var due = pendingDestroy.FindAll(p => p.Value <= Time.timeD + 1e-5);
			pendingDestroy.RemoveAll(p => p.Value <= Time.timeD + 1e-5);
			foreach (var p in due) DestroyNow(p.Key, true);
		}
		// destroys at once: OnDisable and OnDestroy (when messages), then the object counts as null
		internal static void DestroyNow(Object obj, bool messages)
		{
			if (Object.IsNull(obj)) return;
			Component comp = obj as Component;
			List<Component> cs = new List<Component>();
			if (obj is Component) cs.Add(comp);
			else if (obj is GameObject) foreach (Transform t in Subtree(((GameObject)obj).transform)) cs.AddRange(t.gameObject.components);
			else { obj.destroyed = true; return; }
			if (messages) {
				foreach (Component c in cs) if (c.enableCalled && !c.destroyed) { c.enableCalled = false; Call(c, "OnDisable"); }
				foreach (Component c in cs) if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
			}
			foreach (Component c in cs) {
				c.destroyed = true;
				if (c is MonoBehaviour) { ((MonoBehaviour)c).StopAllCoroutines(); ((MonoBehaviour)c).invokes.Clear(); }
			}
			if (obj is Component) { comp.mGameObject.components.Remove(comp); return; }
			Transform tr = ((GameObject)obj).transform;
			if (tr.mParent != null) { tr.mParent.children.Remove(tr); tr.mParent = null; }
			foreach (Transform t in Subtree(tr)) t.gameObject.destroyed = true;
			objects.RemoveAll(o => o.destroyed);
		}

		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			GameObject srcGo = original as GameObject;
			if (srcGo == null && original is Component) srcGo = ((Component)original).gameObject;
			if (srcGo == null) {
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> sources = new List<Component>();
			BeginDefer();
			GameObject root = CloneNode(srcGo, null, map, sources);
			Func<Object, Object> remap = o => { Object r; return !ReferenceEquals(o, null) && map.TryGetValue(o, out r) ? r : o; };
			foreach (Component c in sources) CopyFields(c, map[c], remap);
			root.name = srcGo.name + "(Clone)";
			root.transform.position = place ? position : srcGo.transform.position;
			root.transform.rotation = place ? rotation : srcGo.transform.rotation;
			root.transform.localScale = srcGo.transform.localScale;
			EndDefer();
			return original is Component ? map[original] : root;
		}
		static GameObject CloneNode(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject dst = new GameObject(src.name);
			dst.tag = src.tag; dst.layer = src.layer; dst.mActiveSelf = src.mActiveSelf;
			map[src] = dst; map[src.transform] = dst.transform;
			Transform dt = dst.transform, st = src.transform;
			if (parent != null) { dt.mParent = parent; parent.children.Add(dt); }
			dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
			foreach (Component c in src.components) {
				if (c is Transform || c.destroyed) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(dst, nc);
				if (c is Behaviour) ((Behaviour)nc).mEnabled = ((Behaviour)c).mEnabled;
				map[c] = nc;
				sources.Add(c);
				ActivateAdded(nc);
			}
			foreach (Transform child in st.children) CloneNode(child.gameObject, dt, map, sources);
			return dst;
		}

		// copies fields as Unity's serializer would: for scripts, public or [SerializeField] fields of serializable
		// types; for built-in components, every field. References into the copied hierarchy go through remap;
		// arrays, lists and [Serializable] classes are copied
		internal static void CopyFields(object src, object dst, Func<Object, Object> remap)
		{
			bool script = src is MonoBehaviour;
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType) && (!script || Serialized(f)))
						f.SetValue(dst, CopyValue(f.GetValue(src), remap, script, 0));
		}
		static bool Serialized(FieldInfo f)
		{
			return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && SerializableType(f.FieldType);
		}
		static bool SerializableType(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType && t.Namespace == "UnityEngine") return true;
			if (t.IsGenericType || t.IsAbstract || t.IsInterface) return false;
			return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t);
		}
		static object CopyValue(object v, Func<Object, Object> remap, bool script, int depth)
		{
			if (v == null) return null;
			if (v is Object) return remap((Object)v);
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (t.IsArray) {
				Array a = (Array)v;
				if (a.Rank != 1) return a.Clone();
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), remap, script, depth + 1), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList r = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)v) r.Add(CopyValue(o, remap, script, depth + 1));
				return r;
			}
			if (depth >= 7 || !t.IsSerializable || t.IsAbstract || (t.IsValueType && t.Namespace == "UnityEngine")) return v;
			if (!script && !t.IsValueType) return v;   // built-in components share their helper objects
			object c = t.IsValueType ? v : Activator.CreateInstance(t, true);
			for (Type bt = t; bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && (!script || Serialized(f))) f.SetValue(c, CopyValue(f.GetValue(v), remap, script, depth + 1));
			return c;
		}
	}
}
