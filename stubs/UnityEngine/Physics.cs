// Stand-in for Unity's engine: physics (colliders, CharacterController, Rigidbody, Physics, RaycastHit, Collision).
// Plain: every collider is its world axis-aligned box (a sphere also touches as a ball); rays and capsule casts
// test those boxes; Physics.Simulate (called by the host after FixedUpdate) integrates rigidbodies, pushes them out
// of static solid boxes and sends trigger/collision enter/exit messages from overlaps.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Collider c;
		internal Vector3 p;
		internal float d;

		public Vector3 point { get { return p; } }
		public Collider collider { get { return c; } }
		public Transform transform {
			get {
				if (c == null)
					return null;
				Rigidbody rb = c.attachedRigidbody;
				return rb != null ? rb.transform : c.transform;
			}
		}
	}

	public class Collision
	{
		internal Collider c;
		public GameObject gameObject { get { return c != null ? c.gameObject : null; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// The Rigidbody on this object or the nearest parent that has one.
		internal Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null)
						return rb;
				}
				return null;
			}
		}

		// Takes part in physics: enabled, on an active object, not destroyed.
		internal bool Live { get { return this != null && enabled && gameObject.activeInHierarchy; } }

		// The box in the object's own space (turned into world bounds through the transform).
		internal virtual Bounds Local() { return MeshBounds(); }

		public virtual Bounds bounds { get { return Physics.ToWorld(transform.localToWorldMatrix, Local()); } }

		// Whether this collider touches the other's box (within slack).
		internal virtual bool Touches(Collider o, float slack) { return Physics.Overlap(bounds, o.bounds, slack); }

		internal Bounds MeshBounds()
		{
			MeshFilter mf = GetComponent<MeshFilter>();
			return mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
		}

		internal bool HasMesh { get { MeshFilter mf = GetComponent<MeshFilter>(); return mf != null && mf.sharedMesh != null; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// Unity sizes a new collider to the object's mesh.
		internal override void OnAdded()
		{
			if (HasMesh) {
				Bounds b = MeshBounds();
				center = b.center;
				size = b.size;
			}
		}

		internal override Bounds Local() { return new Bounds(center, size); }
	}

	public class SphereCollider : Collider
	{
		internal Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override void OnAdded()
		{
			if (HasMesh) {
				Bounds b = MeshBounds();
				center = b.center;
				radius = Math.Max(b.extents.x, Math.Max(b.extents.y, b.extents.z));
			}
		}

		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				float r = 2f * radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r));
			}
		}

		// The ball itself against the other's box (or ball).
		internal override bool Touches(Collider o, float slack)
		{
			Bounds b = bounds, ob = o.bounds;
			Vector3 d = b.center - ob.center;
			Vector3 near = o is SphereCollider ? ob.center + d.normalized * Math.Min(ob.extents.x, d.magnitude) : ob.ClosestPoint(b.center);
			return base.Touches(o, slack) && (near - b.center).magnitude < b.extents.x + slack;
		}
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;   // 0 x, 1 y, 2 z

		// The box around its two end balls.
		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale, half = Vector3.zero;
				half[direction] = Math.Max(0f, height * 0.5f - radius);
				Bounds b = new Bounds(transform.TransformPoint(half), Vector3.zero);
				b.Encapsulate(transform.TransformPoint(-half));
				b.Expand(2f * radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))));
				return b;
			}
		}
	}

	public class MeshCollider : Collider
	{
	}

	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class CharacterController : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		float height = 2f;
		[NonSerialized] CollisionFlags flags;
		[NonSerialized] Vector3 moved;

		public bool isGrounded { get { return (flags & CollisionFlags.Below) != 0; } }
		public Vector3 velocity { get { return moved; } }

		// An upright box (the controller does not turn with its object), scaled by the object's scale.
		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				float w = 2f * radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
				return new Bounds(transform.TransformPoint(center), new Vector3(w, Math.Max(height, 2f * radius) * Math.Abs(s.y), w));
			}
		}

		// Moves axis by axis, stopping at solid colliders; Below when stopped going down.
		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 start = transform.position;
			flags = CollisionFlags.None;
			List<Collider> solids = Physics.Solids(this);
			for (int axis = 0; axis < 3; axis++) {
				float d = motion[axis];
				if (d == 0f)
					continue;
				Vector3 p = transform.position;
				p[axis] += d;
				transform.position = p;
				foreach (Collider o in solids) {
					Bounds me = bounds, ob = o.bounds;
					if (!Physics.Overlap(me, ob, 0f))
						continue;
					p = transform.position;
					p[axis] += d > 0f ? ob.min[axis] - me.max[axis] : ob.max[axis] - me.min[axis];
					transform.position = p;
					flags |= axis != 1 ? CollisionFlags.Sides : (d < 0f ? CollisionFlags.Below : CollisionFlags.Above);
				}
			}
			float dt = Time.deltaTime;
			moved = dt > 0f ? (transform.position - start) / dt : Vector3.zero;
			return flags;
		}
	}

	[Flags]
	public enum RigidbodyConstraints { FreezeRotationX = 16, FreezeRotationZ = 64 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public float maxAngularVelocity = 7f;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		[NonSerialized] Vector3 spin, force, torque;

		public Quaternion rotation { get { return transform.rotation; } }

		public void AddForce(Vector3 f) { force += f; }
		public void AddRelativeTorque(Vector3 t) { torque += transform.TransformDirection(t); }

		// A force at a world point also turns the body about its centre of mass.
		public void AddForceAtPosition(Vector3 f, Vector3 position)
		{
			force += f;
			torque += Vector3.Cross(position - Box().center, f);
		}

		// The world box of its own colliders (a unit cube at its position without any).
		internal Bounds Box()
		{
			List<Collider> own = Physics.Own(this);
			if (own.Count == 0)
				return new Bounds(transform.position, Vector3.one);
			Bounds b = own[0].bounds;
			foreach (Collider c in own)
				b.Encapsulate(c.bounds);
			return b;
		}

		// One step: forces, gravity, drag, then the pose; torque through the inertia of a solid box.
		internal void Integrate(float dt)
		{
			float m = Math.Max(mass, 1e-6f);
			velocity += force / m * dt;
			if (useGravity)
				velocity += Physics.gravity * dt;
			velocity *= Math.Max(0f, 1f - drag * dt);
			if (torque != Vector3.zero) {
				Vector3 s = Box().size, l = Quaternion.Inverse(rotation) * (torque * dt);
				float k = m / 12f;
				Vector3 I = new Vector3(k * (s.y * s.y + s.z * s.z), k * (s.x * s.x + s.z * s.z), k * (s.x * s.x + s.y * s.y));
				spin += rotation * new Vector3(l.x / Math.Max(I.x, 1e-4f), l.y / Math.Max(I.y, 1e-4f), l.z / Math.Max(I.z, 1e-4f));
			}
			spin *= Math.Max(0f, 1f - angularDrag * dt);
			if (spin.magnitude > maxAngularVelocity)
				spin *= maxAngularVelocity / spin.magnitude;
			force = torque = Vector3.zero;
			if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) spin.x = 0;
			if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) spin.z = 0;
			transform.position += velocity * dt;
			float w = spin.magnitude;
			if (w > 1e-7f)
				transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, spin / w) * transform.rotation;
		}
	}

	public static class Physics
	{
		static Physics() { Host.OnReset += ResetParts; }

		// Host.Reset also clears what the engine parts keep in statics (hooked here: the frame loop always uses Physics).
		static void ResetParts()
		{
			touching.Clear();
			GUI.Reset();
			GL.Reset();
			Gizmos.Calls.Clear();
			Gizmos.color = Color.white;
			Gizmos.matrix = Matrix4x4.identity;
			AudioSource.History.Clear();
			AudioListener.volume = 1f;
			Handheld.lastMovie = null;
			Handheld.movieCount = 0;
			RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		}

		internal static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
		// Solid boxes this close count as touching (so resting bodies keep their contact).
		const float ContactOffset = 0.01f;

		sealed class Pair { public Collider a, b; public bool trigger; }
		// Pairs touching after the last step, by their instance ids.
		static Dictionary<long, Pair> touching = new Dictionary<long, Pair>();

		// World bounds of a local box under a matrix.
		internal static Bounds ToWorld(Matrix4x4 m, Bounds local)
		{
			Vector3 e = local.extents, ext = Vector3.zero;
			for (int i = 0; i < 3; i++) {
				Vector3 a = Vector3.zero;
				a[i] = e[i];
				a = m.MultiplyVector(a);
				ext += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
			}
			return new Bounds(m.MultiplyPoint3x4(local.center), ext * 2f);
		}

		// Boxes overlapping by more than a hair (or within slack of each other).
		internal static bool Overlap(Bounds a, Bounds b, float slack)
		{
			for (int i = 0; i < 3; i++)
				if (a.max[i] - b.min[i] <= 1e-5f - slack || b.max[i] - a.min[i] <= 1e-5f - slack)
					return false;
			return true;
		}

		internal static List<Collider> Live()
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c.Live)
					list.Add(c);
			return list;
		}

		internal static List<Collider> Own(Rigidbody rb)
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in rb.GetComponentsInChildren<Collider>())
				if (c.Live && c.attachedRigidbody == rb)
					list.Add(c);
			return list;
		}

		// Solid colliders a controller bumps into (not its own, nor its children's).
		internal static List<Collider> Solids(Collider self)
		{
			List<Collider> list = Live();
			list.RemoveAll(c => c.isTrigger || c.transform.IsChildOf(self.transform));
			return list;
		}

		// The nearest collider in the mask whose box the ray enters (a ray starting inside a box misses it).
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			hitInfo.d = float.PositiveInfinity;
			foreach (Collider c in Live()) {
				Bounds b = c.bounds;
				float t;
				if (((1 << c.gameObject.layer) & layerMask) != 0 && !b.Contains(ray.origin) && b.IntersectRay(ray, out t) && t <= distance && t < hitInfo.d) {
					hitInfo.c = c;
					hitInfo.d = t;
					hitInfo.p = ray.GetPoint(t);
				}
			}
			return hitInfo.c != null;
		}

		// The capsule's box swept along direction against every box in the mask, nearest first (0: touching at the start).
		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance, int layerMask)
		{
			Bounds me = new Bounds((point1 + point2) * 0.5f, Vector3.zero);
			me.Encapsulate(point1);
			me.Encapsulate(point2);
			me.Expand(2f * radius);
			Ray ray = new Ray(me.center, direction);
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Live()) {
				Bounds b = c.bounds;
				b.Expand(me.size);
				float t;
				if (((1 << c.gameObject.layer) & layerMask) != 0 && b.IntersectRay(ray, out t) && t <= distance) {
					RaycastHit h = new RaycastHit();
					h.c = c;
					h.d = t;
					h.p = c.bounds.ClosestPoint(ray.GetPoint(t));
					hits.Add(h);
				}
			}
			hits.Sort((x, y) => x.d.CompareTo(y.d));
			return hits.ToArray();
		}

		// Called by the host once per frame after FixedUpdate.
		internal static void Simulate(float dt)
		{
			if (dt > 0f)
				foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
					if (rb.gameObject.activeInHierarchy && !rb.isKinematic) {
						rb.Integrate(dt);
						Resolve(rb);
					}
			Dispatch();
		}

		// Pushes a body out of the static solid boxes it went into (the least way out) and takes away its velocity into them;
		// bodies pass through each other (their collision messages are still sent).
		static void Resolve(Rigidbody rb)
		{
			List<Collider> own = Own(rb);
			foreach (Collider mine in own)
				foreach (Collider other in Live()) {
					Bounds a = mine.bounds, b = other.bounds;
					if (mine.isTrigger || other.isTrigger || other.attachedRigidbody != null || !Overlap(a, b, 0f))
						continue;
					int axis = 0;
					float best = float.PositiveInfinity;
					for (int i = 0; i < 3; i++) {
						float up = b.max[i] - a.min[i], down = a.max[i] - b.min[i];
						if (up < Math.Abs(best)) { best = up; axis = i; }
						if (down < Math.Abs(best)) { best = -down; axis = i; }
					}
					Vector3 n = Vector3.zero;
					n[axis] = Math.Sign(best);
					rb.transform.position += n * Math.Abs(best);
					if (Vector3.Dot(rb.velocity, n) < 0f)
						rb.velocity -= n * Vector3.Dot(rb.velocity, n);
				}
		}

		// Triggers need a rigidbody or a controller on one side; collisions a rigidbody.
		static void Dispatch()
		{
			List<Collider> live = Live();
			Dictionary<long, Pair> now = new Dictionary<long, Pair>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++) {
					Collider a = live[i], b = live[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					bool trigger = a.isTrigger || b.isTrigger;
					if ((ra != null && ra == rb) || (ra == null && rb == null && !(trigger && (a is CharacterController || b is CharacterController))))
						continue;
					if (!a.Touches(b, trigger ? 0f : ContactOffset) || !b.Touches(a, trigger ? 0f : ContactOffset))
						continue;
					Pair p = new Pair();
					p.a = a;
					p.b = b;
					p.trigger = trigger;
					now[Key(a, b)] = p;
				}
			Dictionary<long, Pair> before = touching;
			touching = now;
			// Exits first (Unity sends none for a collider that was disabled or destroyed), then enters.
			foreach (KeyValuePair<long, Pair> kv in before)
				if (!now.ContainsKey(kv.Key) && kv.Value.a.Live && kv.Value.b.Live)
					Send(kv.Value, kv.Value.trigger ? "OnTriggerExit" : "OnCollisionExit");
			foreach (KeyValuePair<long, Pair> kv in now)
				if (!before.ContainsKey(kv.Key))
					Send(kv.Value, kv.Value.trigger ? "OnTriggerEnter" : "OnCollisionEnter");
		}

		static long Key(Collider a, Collider b)
		{
			long x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
		}

		static void Send(Pair p, string msg)
		{
			Deliver(p.a, msg, p.trigger ? (object)p.b : new Collision { c = p.b });
			Deliver(p.b, msg, p.trigger ? (object)p.a : new Collision { c = p.a });
		}

		// To the collider's object, and to its rigidbody's object when that is another one.
		static void Deliver(Collider to, string msg, object arg)
		{
			if (to == null)
				return;
			GameObject go = to.gameObject;
			go.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = to == null ? null : to.attachedRigidbody;
			if (rb != null && rb.gameObject != go)
				rb.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
