// Stand-in for Unity's engine: the object model (Object with the null rule for destroyed objects, GameObject,
// Component, Behaviour, MonoBehaviour, Transform), messages, coroutines, Invoke, Instantiate, Find, Destroy.
// The frame loop that drives them is in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum Space { World = 0, Self = 1 }
	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int nextId = 1;
		internal int instanceId = nextId++;
		internal bool destroyed;
		string mName = "";
		public HideFlags hideFlags;

		public virtual string name { get { return mName; } set { mName = value; } }
		public int GetInstanceID() { return instanceId; }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o)
		{
			Object other = o as Object;
			if (other == null && o != null && !(o is Object)) return false;
			return this == other;
		}
		public override int GetHashCode() { return instanceId; }
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		// ---- destruction ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			Engine.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			Engine.DestroyNow(obj, true);
		}
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target)) return;
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		// ---- cloning ----
		public static Object Instantiate(Object original)
		{
			return Engine.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate(original, true, position, rotation);
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		/// <summary>Copy of a non-scene object (texture, material, ...): a memberwise clone. Engine-parts may override.</summary>
		internal virtual Object CloneAsset()
		{
			Object o = (Object)MemberwiseClone();
			o.instanceId = nextId++;
			return o;
		}

		// ---- finding ----
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindAll(type, false)) return o;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) { return Engine.FindAll(type, false).ToArray(); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<Object> l = Engine.FindAll(typeof(T), false);
			T[] r = new T[l.Count];
			for (int i = 0; i < r.Length; i++) r[i] = (T)l[i];
			return r;
		}
		public static Object[] FindObjectsOfTypeAll(Type type) { return Engine.FindAll(type, true).ToArray(); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool mActiveSelf = true;
		internal bool dontDestroyOnLoad;
		internal bool isAsset;
		Transform mTransform;
		public string tag = "Untagged";
		int mLayer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			mTransform = new Transform();
			Engine.Attach(this, mTransform);
			Engine.Register(this);
			foreach (Type t in components) AddComponent(t);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return mTransform; } }
		public int layer {
			get { return mLayer; }
			set { if (value < 0 || value > 31) { Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]"); return; } mLayer = value; }
		}
		public bool CompareTag(string t) { return tag == t; }
		public bool isStatic;

		// ---- activation ----
		public bool activeSelf { get { return mActiveSelf; } }
		public bool activeInHierarchy {
			get { return mActiveSelf && (mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy); }
		}
		/// <summary>Unity 4: reads activeInHierarchy; setting it is SetActive.</summary>
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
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

		// ---- components ----
		public Component AddComponent(Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract) {
				Debug.LogError("AddComponent asking for invalid type " + type);
				return null;
			}
			if (type == typeof(Transform)) return mTransform;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			Component c = (Component)Activator.CreateInstance(type, true);
			Engine.Attach(this, c);
			c.OnAdded();
			Engine.ActivateAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = Engine.FindType(className);
			if (t == null) { Debug.LogError("AddComponent: class '" + className + "' not found"); return null; }
			return AddComponent(t);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!IsNull(c) && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (!IsNull(c) && Engine.TypeNameIs(c.GetType(), type)) return c;
			return null;
		}
		public Component[] GetComponents(Type type)
		{
			List<Component> l = new List<Component>();
			foreach (Component c in components) if (!IsNull(c) && type.IsInstanceOfType(c)) l.Add(c);
			return l.ToArray();
		}
		public T[] GetComponents<T>() { return Engine.Cast<T>(GetComponents(typeof(T))); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			foreach (Transform t in Engine.Subtree(mTransform)) {
				if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> l = new List<Component>();
			foreach (Transform t in Engine.Subtree(mTransform)) {
				if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
				l.AddRange(t.gameObject.GetComponents(type));
			}
			return l.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return Engine.Cast<T>(GetComponentsInChildren(typeof(T), false)); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Engine.Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = mTransform; t != null; t = t.parent) {
				if (!t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
		{
			List<Component> l = new List<Component>();
			for (Transform t = mTransform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) l.AddRange(t.gameObject.GetComponents(type));
			return l.ToArray();
		}
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return Engine.Cast<T>(GetComponentsInParent(typeof(T), includeInactive)); }

		// Unity 4 shortcut properties (types owned by the engine-parts stand-in)
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		// ---- messages ----
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool got = Engine.Deliver(this, methodName, value, true);
			if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool got = false;
			for (Transform t = mTransform; t != null; t = t.parent) got |= Engine.Deliver(t.gameObject, methodName, value, true);
			if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool got = false;
			foreach (Transform t in Engine.Subtree(mTransform)) got |= Engine.Deliver(t.gameObject, methodName, parameter, true);
			if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// ---- finding ----
		/// <summary>An active object by name, or by path ("a/b", "/root/b").</summary>
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') < 0) {
				foreach (GameObject g in Engine.LiveObjects())
					if (g.name == name && g.activeInHierarchy) return g;
				return null;
			}
			bool rooted = name.StartsWith("/");
			string path = rooted ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? null : path.Substring(slash + 1);
			foreach (GameObject g in Engine.LiveObjects()) {
				if (g.name != first || (rooted && g.transform.parent != null)) continue;
				Transform t = rest == null ? g.transform : g.transform.Find(rest);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Engine.LiveObjects()) if (g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject g in Engine.LiveObjects()) if (g.tag == tag && g.activeInHierarchy) l.Add(g);
			return l.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject mGameObject;
		internal bool awoken, started, enableCalled;
		internal MethodInfo[] lifecycle;   // the frame loop's cache of this type's Start/FixedUpdate/Update/LateUpdate/OnGUI

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject == null ? null : mGameObject.transform; } }
		public override string name {
			get { return mGameObject == null ? base.name : mGameObject.name; }
			set { if (mGameObject == null) base.name = value; else mGameObject.name = value; }
		}
		public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }
		public bool CompareTag(string t) { return mGameObject.tag == t; }

		/// <summary>Called once right after the component is attached by AddComponent (also in prefabs and
		/// during scene layout, where Awake waits). Engine-parts components may override it.</summary>
		internal virtual void OnAdded() { }
		/// <summary>Instantiate: copies the source's state into this fresh copy. remap turns references to
		/// objects inside the copied hierarchy into their copies. Default: reflection copy (Engine.CopyFields).</summary>
		internal virtual void CloneFrom(Component source, Func<Object, Object> remap) { Engine.CopyFields(source, this, remap); }

		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return mGameObject.GetComponent(type); }
		public Component[] GetComponents(Type type) { return mGameObject.GetComponents(type); }
		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return mGameObject.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return mGameObject.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return mGameObject.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type type) { return mGameObject.GetComponentInParent(type); }
		public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return mGameObject.GetComponentsInParent<T>(includeInactive); }

		public Renderer renderer { get { return mGameObject.renderer; } }
		public Collider collider { get { return mGameObject.collider; } }
		public Rigidbody rigidbody { get { return mGameObject.rigidbody; } }
		public Animation animation { get { return mGameObject.animation; } }
		public AudioSource audio { get { return mGameObject.audio; } }
		public Camera camera { get { return mGameObject.camera; } }
		public Light light { get { return mGameObject.light; } }
		public ParticleSystem particleSystem { get { return mGameObject.particleSystem; } }
		public ParticleEmitter particleEmitter { get { return mGameObject.particleEmitter; } }

		public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { mGameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName) { mGameObject.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { mGameObject.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { mGameObject.SendMessageUpwards(methodName, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName) { mGameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { mGameObject.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { mGameObject.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { mGameObject.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;
		public bool enabled {
			get { return mEnabled; }
			set { if (mEnabled == value) return; mEnabled = value; Engine.RefreshComponent(this); }
		}
		public bool isActiveAndEnabled { get { return mEnabled && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public int priority;
		public bool allowSceneActivation = true;
	}

	/// <summary>A running coroutine: a stack of enumerators and what it waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator routine;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal int resumeFrame;          // not before this frame
		internal double resumeTime = -1;   // WaitForSeconds: not before this time
		internal int waitKind;             // 0 normal phase, 1 after FixedUpdate, 2 end of frame
		internal Coroutine waitFor;
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<Engine.Invocation> invokes = new List<Engine.Invocation>();
		public bool useGUILayout = true;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value != null ? 1 : 0);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			IEnumerator e = (IEnumerator)Engine.Invoke(this, m, value, m.GetParameters().Length == 1);
			if (e == null) return null;
			return Engine.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in coroutines) if (c.methodName == methodName) c.done = true;
			coroutines.RemoveAll(c => c.done);
		}
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in coroutines) if (c.routine == routine) c.done = true;
			coroutines.RemoveAll(c => c.done);
		}
		public void StopCoroutine(Coroutine routine)
		{
			if (routine == null) return;
			routine.done = true;
			coroutines.Remove(routine);
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines) c.done = true;
			coroutines.Clear();
		}

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { invokes.Clear(); }
		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }
		public bool IsInvoking() { return invokes.Count > 0; }
		public bool IsInvoking(string methodName) { return invokes.Exists(i => i.method == methodName); }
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
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (mParent != null) p = mParent.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(mLocalRotation) * (p - mLocalPosition), mLocalScale);
		}
		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 InverseTransformDirection(float x, float y, float z) { return InverseTransformDirection(new Vector3(x, y, z)); }
		public Vector3 TransformVector(Vector3 v) { return TransformPoint(v) - TransformPoint(Vector3.zero); }
		public Vector3 InverseTransformVector(Vector3 v) { return InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero); }
		static Vector3 Div(Vector3 a, Vector3 s)
		{
			return new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);
		}

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRotation = mLocalRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Vector3 worldAxis = relativeTo == Space.Self ? TransformDirection(axis) : axis;
			rotation = Quaternion.AngleAxis(angle, worldAxis) * rotation;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void RotateAround(Vector3 axis, float angle) { Rotate(axis, angle, Space.World); }
		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo)
		{
			if (relativeTo == Space.World) position += translation;
			else position += TransformDirection(translation);
		}
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
		public void Translate(Vector3 translation, Transform relativeTo)
		{
			if (relativeTo != null) position += relativeTo.TransformDirection(translation);
			else position += translation;
		}
		public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { if (target != null) LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		// ---- hierarchy ----
		public Transform parent { get { return mParent; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == mParent) return;
			for (Transform t = p; t != null; t = t.mParent)
				if (t == this) { Debug.LogError("Cannot make a transform a child of itself or of its children"); return; }
			Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
			if (mParent != null) mParent.children.Remove(this);
			mParent = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) {
				position = wp; rotation = wr;
				localScale = p == null ? ws : Div(ws, p.lossyScale);
			}
			Engine.RefreshActivation(gameObject);
		}
		public Transform root { get { Transform t = this; while (t.mParent != null) t = t.mParent; return t; } }
		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index)
		{
			if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
			return children[index];
		}
		public int GetSiblingIndex() { return mParent == null ? 0 : mParent.children.IndexOf(this); }
		public void SetSiblingIndex(int i)
		{
			if (mParent == null) return;
			mParent.children.Remove(this);
			mParent.children.Insert(Mathf.Clamp(i, 0, mParent.children.Count), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		/// <summary>A child by name or by path "a/b" (inactive ones too).</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) {
				if (part.Length == 0) continue;
				Transform found = null;
				if (part == "..") found = t.mParent;
				else foreach (Transform c in t.children) if (c.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
		public void DetachChildren()
		{
			foreach (Transform c in children.ToArray()) c.parent = null;
		}
		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.mParent) if (t == p) return true;
			return false;
		}
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < children.Count; i++) yield return children[i];
		}
	}

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}
	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message) { }
	}

	/// <summary>The engine's bookkeeping: live objects, activation, messages, coroutines, invokes, destroy, cloning.</summary>
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static int deferDepth;
		static readonly List<Component> deferred = new List<Component>();
		internal static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		internal static int prefabDepth;

		public class Invocation
		{
			public string method;
			public double time;
			public float repeat;
			public int frame;
		}

		// ---- registry ----
		internal static void Register(GameObject g)
		{
			if (prefabDepth > 0) { g.isAsset = true; return; }
			objects.Add(g);
		}
		internal static void Attach(GameObject g, Component c)
		{
			c.mGameObject = g;
			g.components.Add(c);
		}
		internal static bool IsLive(GameObject g) { return g != null && !g.destroyed && !g.isAsset; }
		/// <summary>Live scene objects (inactive ones too), in creation order; a snapshot.</summary>
		public static List<GameObject> LiveObjects()
		{
			List<GameObject> l = new List<GameObject>(objects.Count);
			foreach (GameObject g in objects) if (!g.destroyed) l.Add(g);
			return l;
		}
		/// <summary>Every live component of the type (only on active objects unless includeInactive).</summary>
		public static List<T> AllComponents<T>(bool includeInactive = false)
		{
			List<T> l = new List<T>();
			foreach (GameObject g in LiveObjects()) {
				if (!includeInactive && !g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray()) if (!c.destroyed && c is T) l.Add((T)(object)c);
			}
			return l;
		}
		internal static List<Object> FindAll(Type type, bool includeInactive)
		{
			List<Object> l = new List<Object>();
			if (typeof(GameObject).IsAssignableFrom(type)) {
				foreach (GameObject g in LiveObjects()) if (includeInactive || g.activeInHierarchy) l.Add(g);
				return l;
			}
			foreach (GameObject g in LiveObjects()) {
				if (!includeInactive && !g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) l.Add(c);
			}
			return l;
		}
		internal static IEnumerable<Transform> Subtree(Transform t)
		{
			List<Transform> l = new List<Transform>();
			AddSubtree(t, l);
			return l;
		}
		static void AddSubtree(Transform t, List<Transform> l)
		{
			l.Add(t);
			foreach (Transform c in t.children) AddSubtree(c, l);
		}
		internal static T[] Cast<T>(Component[] a)
		{
			T[] r = new T[a.Length];
			for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i];
			return r;
		}

		// ---- types and methods by name ----
		static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			Type t;
			if (typesByName.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type x in types)
					if (x != null && typeof(Component).IsAssignableFrom(x) && (x.Name == name || x.FullName == name)) { t = x; break; }
				if (t != null) break;
			}
			typesByName[name] = t;
			return t;
		}
		internal static bool TypeNameIs(Type t, string name)
		{
			for (; t != null; t = t.BaseType) if (t.Name == name || t.FullName == name) return true;
			return false;
		}
		static readonly Dictionary<ValueTuple<Type, string, int>, MethodInfo> methodCache = new Dictionary<ValueTuple<Type, string, int>, MethodInfo>();
		/// <summary>An instance method by name, of any visibility, from the type or its bases; argCount 0 prefers
		/// a parameterless one, 1 a one-parameter one (either is accepted). Null if none.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var key = ValueTuple.Create(type, name, argCount);
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			MethodInfo other = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == argCount) { found = m; break; }
					if (n <= 1 && other == null) other = m;
				}
				if (found != null) break;
			}
			if (found == null) found = other;
			methodCache[key] = found;
			return found;
		}
		internal static object Invoke(object target, MethodInfo m, object arg, bool hasArg)
		{
			object[] args = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1) {
				object a = hasArg ? arg : null;
				Type pt = ps[0].ParameterType;
				if (a == null && pt.IsValueType) a = Activator.CreateInstance(pt);
				else if (a != null && !pt.IsInstanceOfType(a)) {
					try { a = Convert.ChangeType(a, pt); }
					catch { Debug.LogError("Failed to call function " + m.Name + " of class " + m.DeclaringType.Name + ": the argument is a " + arg.GetType().Name); return null; }
				}
				args = new object[] { a };
			}
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}
		/// <summary>Calls a lifecycle method (no argument) if the component declares it; returns its result.</summary>
		internal static object Call(Component c, string name)
		{
			MethodInfo m = FindMethod(c.GetType(), name, 0);
			if (m == null || m.GetParameters().Length != 0) return null;
			return CallMethod(c, m);
		}
		internal static object CallMethod(Component c, MethodInfo m)
		{
			object r = Invoke(c, m, null, false);
			if (r is IEnumerator && c is MonoBehaviour && !c.destroyed) return StartCoroutine((MonoBehaviour)c, (IEnumerator)r, m.Name);
			return r;
		}
		internal static bool Has(Component c, string name)
		{
			MethodInfo m = FindMethod(c.GetType(), name, 0);
			return m != null && m.GetParameters().Length == 0;
		}
		/// <summary>A message to every MonoBehaviour of the object that has the method (disabled ones too;
		/// nothing for an inactive object). True if any had it.</summary>
		internal static bool Deliver(GameObject g, string methodName, object value, bool hasArg)
		{
			if (Object.IsNull(g) || !g.activeInHierarchy) return false;
			bool got = false;
			foreach (Component c in g.components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (Object.IsNull(mb)) continue;
				MethodInfo m = FindMethod(mb.GetType(), methodName, value != null ? 1 : 0);
				if (m == null) continue;
				got = true;
				Invoke(mb, m, value, value != null);
			}
			return got;
		}

		// ---- activation ----
		/// <summary>Brings every component under g in line with its object's activity: Awake and OnEnable when
		/// active, OnDisable (and coroutines stopped) when not.</summary>
		internal static void RefreshActivation(GameObject g)
		{
			if (Object.IsNull(g)) return;
			foreach (Transform t in Subtree(g.transform)) {
				GameObject o = t.gameObject;
				if (o.destroyed) continue;
				foreach (Component c in o.components.ToArray()) RefreshComponent(c);
			}
		}
		internal static void RefreshComponent(Component c)
		{
			if (c.destroyed || c.mGameObject == null) return;
			GameObject g = c.mGameObject;
			if (!IsLive(g) || (deferDepth > 0 && deferred.Contains(c))) return;
			if (g.activeInHierarchy) {
				if (!c.awoken) {
					c.awoken = true;
					Call(c, "Awake");
					if (c.destroyed || !g.activeInHierarchy) return;
				}
				Behaviour b = c as Behaviour;
				if (b != null && b.mEnabled && !c.enableCalled) {
					c.enableCalled = true;
					Call(c, "OnEnable");
				} else if (b != null && !b.mEnabled && c.enableCalled) {
					c.enableCalled = false;
					Call(c, "OnDisable");
				}
			} else {
				if (c.enableCalled) {
					c.enableCalled = false;
					Call(c, "OnDisable");
				}
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) mb.StopAllCoroutines();
			}
		}
		/// <summary>A component just added: Awake/OnEnable now, or after the scene layout when one is running.</summary>
		internal static void ActivateAdded(Component c)
		{
			if (!IsLive(c.mGameObject)) return;
			if (deferDepth > 0) { deferred.Add(c); return; }
			RefreshComponent(c);
		}
		/// <summary>While deferred, components added wait for their Awake/OnEnable until EndDefer (as a scene's
		/// objects all exist, with their Inspector values, before any Awake).</summary>
		public static void BeginDefer() { deferDepth++; }
		internal static void ClearDeferred() { deferDepth = 0; deferred.Clear(); }
		public static void EndDefer()
		{
			if (--deferDepth > 0) return;
			List<Component> l = new List<Component>(deferred);
			deferred.Clear();
			foreach (Component c in l) RefreshComponent(c);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner.gameObject == null || !owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, methodName = methodName, routine = routine };
			co.stack.Push(routine);
			owner.coroutines.Add(co);
			running.Add(co);
			Advance(co);
			return co;
		}
		/// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
		internal static void Advance(Coroutine co)
		{
			while (!co.done) {
				if (Object.IsNull(co.owner)) { co.done = true; break; }
				IEnumerator e = co.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); more = false; co.stack.Clear(); }
				if (co.done) break;
				if (!more) {
					if (co.stack.Count > 0) co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; break; }
					continue;   // back in the outer routine at once
				}
				object y = e.Current;
				co.resumeFrame = Time.frameCount + 1;
				co.resumeTime = -1; co.waitKind = 0; co.waitFor = null;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				if (y is WaitForSeconds) co.resumeTime = Time.timeD + ((WaitForSeconds)y).seconds;
				else if (y is WaitForFixedUpdate) { co.waitKind = 1; co.resumeFrame = Time.frameCount; }
				else if (y is WaitForEndOfFrame) { co.waitKind = 2; co.resumeFrame = Time.frameCount; }
				else if (y is Coroutine) co.waitFor = (Coroutine)y;
				return;
			}
			if (co.owner != null) co.owner.coroutines.Remove(co);
			// whoever waits on it goes on at once
			foreach (Coroutine w in running.ToArray())
				if (w.waitFor == co && !w.done && w.waitKind == 0 && w.resumeTime < 0 && Time.frameCount >= w.resumeFrame) Advance(w);
		}
		/// <summary>Resumes the coroutines of that kind whose wait is over (kind 0: after Update).</summary>
		internal static void RunCoroutines(int kind)
		{
			foreach (Coroutine co in running.ToArray()) {
				if (co.done || co.waitKind != kind) continue;
				if (Object.IsNull(co.owner) || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (Time.frameCount < co.resumeFrame) continue;
				if (kind == 1 && co.resumeFrame > Time.frameCount) continue;
				if (co.resumeTime >= 0 && Time.timeD + 1e-5 < co.resumeTime) continue;
				if (co.waitFor != null && !co.waitFor.done) continue;
				Advance(co);
			}
			running.RemoveAll(c => c.done);
		}

		// ---- invoke ----
		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			if (FindMethod(mb.GetType(), method, 0) == null) {
				Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called.");
				return;
			}
			mb.invokes.Add(new Invocation { method = method, time = Time.timeD + time, repeat = repeat, frame = Time.frameCount });
			if (!invokers.Contains(mb)) invokers.Add(mb);
		}
		internal static readonly List<MonoBehaviour> invokers = new List<MonoBehaviour>();
		internal static void RunInvokes()
		{
			invokers.RemoveAll(x => x.destroyed || x.invokes.Count == 0);
			foreach (MonoBehaviour mb in invokers.ToArray()) {
				if (mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
				foreach (Invocation inv in mb.invokes.ToArray()) {
					if (mb.destroyed || !mb.gameObject.activeInHierarchy) break;
					if (!mb.invokes.Contains(inv) || inv.frame >= Time.frameCount || Time.timeD + 1e-5 < inv.time) continue;
					if (inv.repeat > 0f) inv.time += inv.repeat;
					else mb.invokes.Remove(inv);
					MethodInfo m = FindMethod(mb.GetType(), inv.method, 0);
					if (m != null) Invoke(mb, m, null, false);
				}
			}
		}

		// ---- destroy ----
		internal static void ScheduleDestroy(Object obj, float t)
		{
			foreach (var p in pendingDestroy) if (ReferenceEquals(p.Key, obj) && p.Value <= Time.timeD + t) return;
			pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeD + t));
		}
		internal static void RunPendingDestroys()
		{
			var due = pendingDestroy.FindAll(p => p.Value <= Time.timeD + 1e-5);
			pendingDestroy.RemoveAll(p => p.Value <= Time.timeD + 1e-5);
			foreach (var p in due) DestroyNow(p.Key, true);
		}
		/// <summary>Destroys at once: OnDisable and OnDestroy (when messages), then the object counts as null.</summary>
		internal static void DestroyNow(Object obj, bool messages)
		{
			if (Object.IsNull(obj)) return;
			GameObject g = obj as GameObject;
			Component comp = obj as Component;
			if (comp != null) {
				if (messages) {
					if (comp.enableCalled) { comp.enableCalled = false; Call(comp, "OnDisable"); }
					if (comp.awoken) Call(comp, "OnDestroy");
				}
				Kill(comp);
				if (comp.mGameObject != null) comp.mGameObject.components.Remove(comp);
				return;
			}
			if (g == null) { obj.destroyed = true; return; }
			List<Transform> sub = new List<Transform>(Subtree(g.transform));
			if (messages) {
				foreach (Transform t in sub)
					foreach (Component c in t.gameObject.components.ToArray())
						if (c.enableCalled && !c.destroyed) { c.enableCalled = false; Call(c, "OnDisable"); }
				foreach (Transform t in sub)
					foreach (Component c in t.gameObject.components.ToArray())
						if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
			}
			if (g.transform.mParent != null) { g.transform.mParent.children.Remove(g.transform); g.transform.mParent = null; }
			foreach (Transform t in sub) {
				foreach (Component c in t.gameObject.components) Kill(c);
				t.gameObject.destroyed = true;
			}
			objects.RemoveAll(o => o.destroyed);
		}
		static void Kill(Component c)
		{
			c.destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) { mb.StopAllCoroutines(); mb.invokes.Clear(); }
		}

		// ---- instantiate ----
		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			if (srcGo == null && original is Component) srcGo = ((Component)original).gameObject;
			if (srcGo == null) {
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(new RefEq());
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			BeginDefer();
			GameObject root;
			try {
				root = CloneNode(srcGo, null, map, pairs);
				Func<Object, Object> remap = o => { Object r; return !ReferenceEquals(o, null) && map.TryGetValue(o, out r) ? r : o; };
				foreach (var p in pairs) p.Value.CloneFrom(p.Key, remap);
				root.name = srcGo.name + "(Clone)";
				if (place) { root.transform.position = position; root.transform.rotation = rotation; }
				else { root.transform.position = srcGo.transform.position; root.transform.rotation = srcGo.transform.rotation; }
				root.transform.localScale = srcGo.transform.localScale;
			} finally {
				EndDefer();
			}
			if (original is Component) return map[original];
			return root;
		}
		class RefEq : IEqualityComparer<Object>
		{
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
		static GameObject CloneNode(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name);
			dst.tag = src.tag; dst.layer = src.layer; dst.mActiveSelf = src.mActiveSelf; dst.isStatic = src.isStatic;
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
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
				ActivateAdded(nc);
			}
			foreach (Transform child in st.children) CloneNode(child.gameObject, dt, map, pairs);
			return dst;
		}

		/// <summary>Copies fields as Unity's serializer would: for scripts (MonoBehaviour), public or [SerializeField]
		/// fields of serializable types; for built-in components, every field. References to objects inside the
		/// copied hierarchy go through remap; arrays, lists and [Serializable] classes are copied.</summary>
		public static void CopyFields(object src, object dst, Func<Object, Object> remap)
		{
			bool script = src is MonoBehaviour;
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (script && !Serialized(f)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), remap, script, 0));
				}
			}
		}
		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) return false;
			return SerializableType(f.FieldType);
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
				IList src = (IList)v, r = (IList)Activator.CreateInstance(t);
				foreach (object o in src) r.Add(CopyValue(o, remap, script, depth + 1));
				return r;
			}
			if (t.IsValueType && t.Namespace == "UnityEngine") return v;
			if (depth < 7 && t.IsSerializable && !t.IsAbstract) {
				if (!script && !t.IsValueType) return v;   // built-in components share their helper objects
				object r = t.IsValueType ? v : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				if (!t.IsValueType) {
					ConstructorInfo ci = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
					if (ci != null) r = ci.Invoke(null);
				}
				for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.IsNotSerialized || (script && !Serialized(f))) continue;
						f.SetValue(r, CopyValue(f.GetValue(v), remap, script, depth + 1));
					}
				return r;
			}
			return v;
		}
	}
}
