// Stand-in for Unity's engine: physics (Collider, BoxCollider, SphereCollider, CapsuleCollider, MeshCollider,
// CharacterController, CollisionFlags, Rigidbody, ForceMode, RigidbodyConstraints, Physics, RaycastHit, Collision,
// ContactPoint, ControllerColliderHit). Plain geometry: colliders take their world shape from their transform
// (boxes and meshes as oriented boxes, mesh triangles for rays, spheres, capsules); queries test rays and swept
// spheres against those shapes; Physics.Simulate (called by the host once per frame after FixedUpdate) integrates
// rigidbodies, pushes them out of solid colliders and sends trigger/collision enter/stay/exit messages from overlaps.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	// Runtime state that a copy made by Instantiate (which copies fields by value) must not share with the
	// original: the holder remembers its owner, and an owner that finds someone else's holder makes a fresh one.
	internal sealed class Owned<T> where T : class, new()
	{
		object owner;
		T value;

		public static T Get(ref Owned<T> slot, object owner)
		{
			if (slot == null || !ReferenceEquals(slot.owner, owner)) {
				slot = new Owned<T>();
				slot.owner = owner;
				slot.value = new T();
			}
			return slot.value;
		}
	}

	// The engine parts' statics, cleared on Host.Reset (hooked from Physics, which the frame loop always uses).
	internal static class EngineParts
	{
		internal static void Reset()
		{
			Physics.Reset();
			Camera.current = null;
			GUI.ResetState();
			Gizmos.Calls.Clear();
			Gizmos.color = Color.white;
			Gizmos.matrix = Matrix4x4.identity;
			GL.ResetState();
			AudioSource.History.Clear();
			AudioListener.volume = 1f;
			AudioListener.pause = false;
			Handheld.lastMovie = null;
			Handheld.movieCount = 0;
			Handheld.vibrations = 0;
			Shader.found.Clear();
			RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			RenderSettings.fog = false;
			RenderSettings.fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			RenderSettings.fogDensity = 0.01f;
			RenderSettings.skybox = null;
		}
	}

	internal static class PhysicsMath
	{
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static float Length(Vector3 v) { return (float)Math.Sqrt(Dot(v, v)); }

		public static Vector3 Normalized(Vector3 v)
		{
			float m = Length(v);
			return m > 1e-12f ? v / m : new Vector3(0, 0, 0);
		}

		public static float Comp(Vector3 v, int i) { return i == 0 ? v.x : (i == 1 ? v.y : v.z); }

		// World axis-aligned bounds of local bounds under the transform.
		public static Bounds TransformBounds(Transform t, Bounds local)
		{
			Matrix4x4 m = t.localToWorldMatrix;
			Vector3 c = m.MultiplyPoint3x4(local.center);
			Vector3 e = local.extents;
			Vector3 ax = m.MultiplyVector(new Vector3(e.x, 0, 0));
			Vector3 ay = m.MultiplyVector(new Vector3(0, e.y, 0));
			Vector3 az = m.MultiplyVector(new Vector3(0, 0, e.z));
			Vector3 ext = new Vector3(
				Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
				Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
				Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			return new Bounds(c, ext * 2f);
		}

		// Closest point to p on the segment a-b, as a parameter 0..1.
		public static float SegmentParam(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float d = Dot(ab, ab);
			if (d < 1e-12f)
				return 0f;
			float t = Dot(p - a, ab) / d;
			return t < 0f ? 0f : (t > 1f ? 1f : t);
		}

		// Closest points between segments p1-q1 and p2-q2 (parameters s, t).
		public static void SegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
		{
			Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
			float a = Dot(d1, d1), e = Dot(d2, d2), f = Dot(d2, r);
			float s, t;
			if (a <= 1e-12f && e <= 1e-12f) {
				c1 = p1; c2 = p2;
				return;
			}
			if (a <= 1e-12f) {
				s = 0f;
				t = Clamp01(f / e);
			}
			else {
				float c = Dot(d1, r);
				if (e <= 1e-12f) {
					t = 0f;
					s = Clamp01(-c / a);
				}
				else {
					float b = Dot(d1, d2);
					float denom = a * e - b * b;
					s = denom != 0f ? Clamp01((b * f - c * e) / denom) : 0f;
					t = (b * s + f) / e;
					if (t < 0f) {
						t = 0f;
						s = Clamp01(-c / a);
					}
					else if (t > 1f) {
						t = 1f;
						s = Clamp01((b - c) / a);
					}
				}
			}
			c1 = p1 + d1 * s;
			c2 = p2 + d2 * t;
		}

		public static float Clamp01(float v) { return v < 0f ? 0f : (v > 1f ? 1f : v); }
	}

	// The world shape of a collider at this moment.
	internal sealed class Shape
	{
		public const int Box = 0, Sphere = 1, Capsule = 2;
		public int kind;
		public Collider collider;
		// Box: centre, unit axes, half extents along them. Sphere: centre + radius. Capsule: segment p0-p1 + radius.
		public Vector3 center;
		public Vector3[] axes;
		public Vector3 half;
		public float radius;
		public Vector3 p0, p1;
		// Mesh colliders: world triangles (rays hit these; overlaps use the box of the mesh bounds).
		public Vector3[] triangles;
		public Bounds bounds;

		public static Shape MakeBox(Collider c, Matrix4x4 m, Vector3 localCenter, Vector3 localSize)
		{
			Shape s = new Shape();
			s.kind = Box;
			s.collider = c;
			s.center = m.MultiplyPoint3x4(localCenter);
			s.axes = new Vector3[3];
			float[] h = new float[3];
			Vector3[] local = { new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(0, 0, 1) };
			for (int i = 0; i < 3; i++) {
				Vector3 v = m.MultiplyVector(local[i]);
				float len = PhysicsMath.Length(v);
				s.axes[i] = len > 1e-12f ? v / len : local[i];
				h[i] = Math.Abs(PhysicsMath.Comp(localSize, i)) * 0.5f * len;
			}
			s.half = new Vector3(h[0], h[1], h[2]);
			Vector3 ext = new Vector3(0, 0, 0);
			for (int i = 0; i < 3; i++) {
				Vector3 a = s.axes[i] * h[i];
				ext += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
			}
			s.bounds = new Bounds(s.center, ext * 2f);
			return s;
		}

		public static Shape MakeSphere(Collider c, Vector3 center, float radius)
		{
			Shape s = new Shape();
			s.kind = Sphere;
			s.collider = c;
			s.center = center;
			s.radius = Math.Abs(radius);
			s.bounds = new Bounds(center, new Vector3(2 * s.radius, 2 * s.radius, 2 * s.radius));
			return s;
		}

		public static Shape MakeCapsule(Collider c, Vector3 p0, Vector3 p1, float radius)
		{
			Shape s = new Shape();
			s.kind = Capsule;
			s.collider = c;
			s.p0 = p0;
			s.p1 = p1;
			s.radius = Math.Abs(radius);
			s.center = (p0 + p1) * 0.5f;
			Vector3 r = new Vector3(s.radius, s.radius, s.radius);
			Bounds b = new Bounds();
			b.SetMinMax(Vector3.Min(p0, p1) - r, Vector3.Max(p0, p1) + r);
			s.bounds = b;
			return s;
		}

		// Segment (a point for spheres, a degenerate one for boxes) and radius, for the round shapes.
		public void Core(out Vector3 a, out Vector3 b, out float r)
		{
			if (kind == Capsule) { a = p0; b = p1; }
			else { a = center; b = center; }
			r = kind == Box ? 0f : radius;
		}

		public Vector3 ToLocal(Vector3 p)
		{
			Vector3 d = p - center;
			return new Vector3(PhysicsMath.Dot(d, axes[0]), PhysicsMath.Dot(d, axes[1]), PhysicsMath.Dot(d, axes[2]));
		}

		public Vector3 FromLocal(Vector3 l) { return center + axes[0] * l.x + axes[1] * l.y + axes[2] * l.z; }

		// Closest point of a box to p (p itself when inside).
		public Vector3 BoxClosest(Vector3 p)
		{
			Vector3 l = ToLocal(p);
			l = new Vector3(Math.Max(-half.x, Math.Min(half.x, l.x)), Math.Max(-half.y, Math.Min(half.y, l.y)), Math.Max(-half.z, Math.Min(half.z, l.z)));
			return FromLocal(l);
		}

		public bool BoxContains(Vector3 p)
		{
			Vector3 l = ToLocal(p);
			return Math.Abs(l.x) <= half.x && Math.Abs(l.y) <= half.y && Math.Abs(l.z) <= half.z;
		}

		// Closest point on this shape's surface/solid to p.
		public Vector3 Closest(Vector3 p)
		{
			if (kind == Box)
				return BoxClosest(p);
			Vector3 a, b; float r;
			Core(out a, out b, out r);
			Vector3 c = a + (b - a) * PhysicsMath.SegmentParam(a, b, p);
			Vector3 d = p - c;
			float len = PhysicsMath.Length(d);
			if (len <= r)
				return p;
			return c + d * (r / len);
		}
	}

	public struct RaycastHit
	{
		Vector3 m_Point;
		Vector3 m_Normal;
		float m_Distance;
		Collider m_Collider;
		Vector2 m_Uv;
		int m_Triangle;

		internal RaycastHit(Collider c, Vector3 point, Vector3 normal, float distance, int triangle)
		{
			m_Collider = c;
			m_Point = point;
			m_Normal = normal;
			m_Distance = distance;
			m_Uv = new Vector2(0, 0);
			m_Triangle = triangle;
		}

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		public Transform transform {
			get {
				if (m_Collider == null)
					return null;
				Rigidbody rb = m_Collider.attachedRigidbody;
				return rb != null ? rb.transform : m_Collider.transform;
			}
		}
		public int triangleIndex { get { return m_Triangle; } }
		public Vector2 textureCoord { get { return m_Uv; } }
		public Vector3 barycentricCoordinate { get { return new Vector3(0, 0, 0); } }
	}

	public struct ContactPoint
	{
		internal Vector3 m_Point, m_Normal;
		internal Collider m_This, m_Other;
		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Collider thisCollider { get { return m_This; } }
		public Collider otherCollider { get { return m_Other; } }
	}

	public class Collision
	{
		internal Collider m_Collider;
		internal Vector3 m_RelativeVelocity;
		internal ContactPoint[] m_Contacts = new ContactPoint[0];

		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
		public Vector3 impactForceSum { get { return m_RelativeVelocity; } }
	}

	public class ControllerColliderHit
	{
		internal CharacterController m_Controller;
		internal Collider m_Collider;
		internal Vector3 m_Point, m_Normal, m_MoveDirection;
		internal float m_MoveLength;

		public CharacterController controller { get { return m_Controller; } }
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Vector3 moveDirection { get { return m_MoveDirection; } }
		public float moveLength { get { return m_MoveLength; } }
	}

	public sealed class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f;
		public float staticFriction = 0.6f;
		public float bounciness;
	}

	public class Collider : Component
	{
		bool _enabled = true;
		public bool isTrigger;
		public PhysicMaterial sharedMaterial;

		public bool enabled {
			get { return _enabled; }
			set { _enabled = value; }
		}

		public PhysicMaterial material {
			get { return sharedMaterial; }
			set { sharedMaterial = value; }
		}

		// The Rigidbody on this object or the nearest parent that has one.
		public Rigidbody attachedRigidbody {
			get {
				Transform t = transform;
				while (t != null) {
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null)
						return rb;
					t = t.parent;
				}
				return null;
			}
		}

		// Takes part in physics: enabled, on an active object, not destroyed.
		internal bool Live {
			get { return this != null && _enabled && gameObject != null && gameObject.activeInHierarchy; }
		}

		internal virtual Shape GetShape()
		{
			return Shape.MakeBox(this, transform.localToWorldMatrix, new Vector3(0, 0, 0), new Vector3(0, 0, 0));
		}

		// For rays: mesh colliders add their triangles.
		internal virtual Shape GetRayShape() { return GetShape(); }

		// Unity sizes a new box/sphere/capsule collider to the object's mesh: its local bounds.
		internal bool MeshBounds(out Bounds b)
		{
			b = new Bounds();
			MeshFilter mf = GetComponent<MeshFilter>();
			Mesh m = mf != null ? mf.sharedMesh : null;
			if (m == null) {
				SkinnedMeshRenderer smr = GetComponent<SkinnedMeshRenderer>();
				m = smr != null ? smr.sharedMesh : null;
			}
			if (m == null)
				return false;
			b = m.bounds;
			return true;
		}

		public Bounds bounds { get { return GetShape().bounds; } }

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			if (!Live) {
				hitInfo = new RaycastHit();
				return false;
			}
			return PhysicsQueries.RayShape(GetRayShape(), ray.origin, PhysicsMath.Normalized(ray.direction), distance, out hitInfo);
		}

		protected static float MaxAbs(float a, float b) { return Math.Max(Math.Abs(a), Math.Abs(b)); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = new Vector3(0, 0, 0);
		public Vector3 size = new Vector3(1, 1, 1);

		public Vector3 extents {
			get { return size * 0.5f; }
			set { size = value * 2f; }
		}

		internal override void OnAdded()
		{
			Bounds b;
			if (MeshBounds(out b)) {
				center = b.center;
				size = b.size;
			}
		}

		internal override Shape GetShape() { return Shape.MakeBox(this, transform.localToWorldMatrix, center, size); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = new Vector3(0, 0, 0);
		public float radius = 0.5f;

		internal override void OnAdded()
		{
			Bounds b;
			if (MeshBounds(out b)) {
				center = b.center;
				Vector3 e = b.extents;
				radius = Math.Max(e.x, Math.Max(e.y, e.z));
			}
		}

		internal override Shape GetShape()
		{
			Vector3 s = transform.lossyScale;
			float scale = Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return Shape.MakeSphere(this, transform.TransformPoint(center), radius * scale);
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = new Vector3(0, 0, 0);
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;   // 0 x, 1 y, 2 z

		internal override void OnAdded()
		{
			Bounds b;
			if (MeshBounds(out b)) {
				center = b.center;
				Vector3 e = b.extents;
				direction = e.x > e.y && e.x > e.z ? 0 : (e.z > e.y ? 2 : 1);
				height = PhysicsMath.Comp(e, direction) * 2f;
				radius = direction == 0 ? Math.Max(e.y, e.z) : (direction == 1 ? Math.Max(e.x, e.z) : Math.Max(e.x, e.y));
			}
		}

		internal override Shape GetShape()
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3 s = transform.lossyScale;
			float axisScale = Math.Abs(PhysicsMath.Comp(s, direction));
			float radScale = direction == 0 ? MaxAbs(s.y, s.z) : (direction == 1 ? MaxAbs(s.x, s.z) : MaxAbs(s.x, s.y));
			Vector3 axisLocal = direction == 0 ? new Vector3(1, 0, 0) : (direction == 1 ? new Vector3(0, 1, 0) : new Vector3(0, 0, 1));
			Vector3 axis = PhysicsMath.Normalized(m.MultiplyVector(axisLocal));
			float r = radius * radScale;
			float halfSeg = Math.Max(0f, height * 0.5f * axisScale - r);
			Vector3 c = m.MultiplyPoint3x4(center);
			return Shape.MakeCapsule(this, c - axis * halfSeg, c + axis * halfSeg, r);
		}
	}

	public class MeshCollider : Collider
	{
		Mesh _mesh;
		bool _meshSet;
		public bool convex;
		public bool smoothSphereCollisions;

		// Unset, it uses the MeshFilter's mesh (as AddComponent<MeshCollider> does in Unity).
		public Mesh sharedMesh {
			get {
				if (_meshSet)
					return _mesh;
				MeshFilter mf = GetComponent<MeshFilter>();
				return mf != null ? mf.sharedMesh : null;
			}
			set {
				_mesh = value;
				_meshSet = true;
			}
		}

		internal override void OnAdded()
		{
			MeshFilter mf = GetComponent<MeshFilter>();
			if (mf != null && mf.sharedMesh != null)
				sharedMesh = mf.sharedMesh;
		}

		internal override Shape GetShape() { return MakeShape(false); }
		internal override Shape GetRayShape() { return MakeShape(true); }

		Shape MakeShape(bool withTriangles)
		{
			Mesh mesh = sharedMesh;
			Matrix4x4 m = transform.localToWorldMatrix;
			if (mesh == null)
				return Shape.MakeBox(this, m, new Vector3(0, 0, 0), new Vector3(0, 0, 0));
			Bounds lb = mesh.bounds;
			Shape s = Shape.MakeBox(this, m, lb.center, lb.size);
			Vector3[] v = mesh.RawVertices;
			int[] t = mesh.RawTriangles;
			if (v.Length > 0) {
				Vector3[] w = new Vector3[v.Length];
				for (int i = 0; i < v.Length; i++)
					w[i] = m.MultiplyPoint3x4(v[i]);
				Vector3 mn = w[0], mx = w[0];
				foreach (Vector3 p in w) {
					mn = Vector3.Min(mn, p);
					mx = Vector3.Max(mx, p);
				}
				Bounds b = new Bounds();
				b.SetMinMax(mn, mx);
				s.bounds = b;
				if (withTriangles && t.Length >= 3 && !convex) {
					List<Vector3> tri = new List<Vector3>(t.Length);
					for (int i = 0; i + 2 < t.Length; i += 3) {
						if (t[i] >= w.Length || t[i + 1] >= w.Length || t[i + 2] >= w.Length)
							continue;
						tri.Add(w[t[i]]); tri.Add(w[t[i + 1]]); tri.Add(w[t[i + 2]]);
					}
					s.triangles = tri.ToArray();
				}
			}
			return s;
		}
	}

	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, CollidedSides = 1, Above = 2, CollidedAbove = 2, Below = 4, CollidedBelow = 4 }

	public class CharacterController : Collider
	{
		public Vector3 center = new Vector3(0, 0, 0);
		public float radius = 0.5f;
		public float height = 2f;
		public float slopeLimit = 45f;
		public float stepOffset = 0.3f;
		public float skinWidth = 0.08f;
		public bool detectCollisions = true;

		sealed class MoveState
		{
			public CollisionFlags flags;
			public Vector3 velocity;
			public float fallSpeed;
		}
		Owned<MoveState> moveState;
		MoveState S() { return Owned<MoveState>.Get(ref moveState, this); }

		public bool isGrounded { get { return (S().flags & CollisionFlags.Below) != 0; } }
		public CollisionFlags collisionFlags { get { return S().flags; } }
		public Vector3 velocity { get { return S().velocity; } }

		// An upright capsule (the controller does not turn with its object), scaled by the object's scale.
		internal override Shape GetShape()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * MaxAbs(s.x, s.z);
			float halfSeg = Math.Max(0f, height * 0.5f * Math.Abs(s.y) - r);
			Vector3 c = transform.TransformPoint(center);
			Vector3 up = new Vector3(0, halfSeg, 0);
			return Shape.MakeCapsule(this, c - up, c + up, r);
		}

		// Moves by motion, stopping at and sliding along solid colliders; Below when something solid is under it.
		public CollisionFlags Move(Vector3 motion)
		{
			MoveState st = S();
			Vector3 start = transform.position;
			CollisionFlags flags = CollisionFlags.None;
			List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
			float len = PhysicsMath.Length(motion);
			Shape me = GetShape();
			float stepLen = Math.Max(0.01f, me.radius * 0.5f);
			int steps = Math.Max(1, Math.Min(32, (int)Math.Ceiling(len / stepLen)));
			Vector3 step = motion / steps;
			List<Collider> solids = PhysicsQueries.Solids(this);
			for (int k = 0; k < steps; k++) {
				transform.position = transform.position + step;
				for (int iter = 0; iter < 4; iter++) {
					bool moved = false;
					foreach (Collider other in solids) {
						if (!other.Live)
							continue;
						me = GetShape();
						Shape os = other.GetShape();
						if (!me.bounds.Intersects(os.bounds))
							continue;
						Vector3 n; float depth;
						if (!PhysicsQueries.Overlap(me, os, out n, out depth) || depth <= 1e-5f)
							continue;
						if (n.y < 0.5f && n.y > -0.5f && TryStepUp(me, os, solids)) {
							moved = true;
							continue;
						}
						transform.position = transform.position + n * depth;
						moved = true;
						if (n.y >= 0.5f) flags |= CollisionFlags.Below;
						else if (n.y <= -0.5f) flags |= CollisionFlags.Above;
						else flags |= CollisionFlags.Sides;
						// Slide: the rest of the motion loses its part going into the surface.
						float into = PhysicsMath.Dot(step, n);
						if (into < 0f)
							step -= n * into;
						if (!hits.Exists(h => h.m_Collider == other)) {
							ControllerColliderHit h = new ControllerColliderHit();
							h.m_Controller = this;
							h.m_Collider = other;
							h.m_Normal = n;
							h.m_Point = os.Closest(GetShape().center);
							h.m_MoveDirection = PhysicsMath.Normalized(motion);
							h.m_MoveLength = len;
							hits.Add(h);
						}
					}
					if (!moved)
						break;
				}
			}
			float dt = Time.deltaTime;
			st.velocity = dt > 0f ? (transform.position - start) / dt : new Vector3(0, 0, 0);
			st.flags = flags;
			foreach (ControllerColliderHit h in hits)
				if (this != null && gameObject != null)
					gameObject.SendMessage("OnControllerColliderHit", h, SendMessageOptions.DontRequireReceiver);
			return flags;
		}

		// Climbs a ledge no higher than stepOffset above the controller's bottom instead of stopping at it.
		bool TryStepUp(Shape me, Shape os, List<Collider> solids)
		{
			float bottom = me.bounds.min.y;
			float rise = os.bounds.max.y - bottom;
			if (rise <= 0f || rise > stepOffset)
				return false;
			Vector3 old = transform.position;
			transform.position = old + new Vector3(0, rise + 0.001f, 0);
			Shape moved = GetShape();
			foreach (Collider other in solids) {
				if (!other.Live)
					continue;
				Vector3 n; float d;
				if (PhysicsQueries.Overlap(moved, other.GetShape(), out n, out d) && d > 1e-5f) {
					transform.position = old;
					return false;
				}
			}
			return true;
		}

		// Moves at speed (units per second) with gravity; true when grounded.
		public bool SimpleMove(Vector3 speed)
		{
			MoveState st = S();
			float dt = Time.deltaTime;
			if (isGrounded)
				st.fallSpeed = 0f;
			st.fallSpeed += Physics.gravity.y * dt;
			Move(new Vector3(speed.x, st.fallSpeed, speed.z) * dt);
			return isGrounded;
		}
	}

	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
		FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }
	public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public bool detectCollisions = true;
		public float maxAngularVelocity = 7f;
		public RigidbodyConstraints constraints = RigidbodyConstraints.None;
		public RigidbodyInterpolation interpolation = RigidbodyInterpolation.None;
		public CollisionDetectionMode collisionDetectionMode = CollisionDetectionMode.Discrete;
		public float sleepVelocity = 0.14f;
		public float sleepAngularVelocity = 0.14f;
		Vector3 _centerOfMass;
		bool _centerOfMassSet;
		Vector3 _inertia;
		bool _inertiaSet;

		// Forces and torques gathered since the last step (world space).
		sealed class Pending
		{
			public Vector3 force, accel, impulse, velChange;
			public Vector3 torque, angAccel, angImpulse, angVelChange;
			public bool sleeping;
		}
		Owned<Pending> pending;
		Pending P() { return Owned<Pending>.Get(ref pending, this); }

		public bool freezeRotation {
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set {
				if (value) constraints |= RigidbodyConstraints.FreezeRotation;
				else constraints &= ~RigidbodyConstraints.FreezeRotation;
			}
		}

		public Vector3 position {
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation {
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		// Local centre of mass: the centre of its colliders' local bounds unless set.
		public Vector3 centerOfMass {
			get {
				if (_centerOfMassSet)
					return _centerOfMass;
				List<Collider> own = Physics.OwnColliders(this);
				if (own.Count == 0)
					return new Vector3(0, 0, 0);
				Bounds b = own[0].bounds;
				for (int i = 1; i < own.Count; i++)
					b.Encapsulate(own[i].bounds);
				return transform.InverseTransformPoint(b.center);
			}
			set {
				_centerOfMass = value;
				_centerOfMassSet = true;
			}
		}

		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

		// Diagonal inertia of a solid box the size of its colliders' bounds (a unit cube without colliders).
		public Vector3 inertiaTensor {
			get {
				if (_inertiaSet)
					return _inertia;
				Vector3 s = new Vector3(1, 1, 1);
				List<Collider> own = Physics.OwnColliders(this);
				if (own.Count > 0) {
					Bounds b = own[0].bounds;
					for (int i = 1; i < own.Count; i++)
						b.Encapsulate(own[i].bounds);
					s = b.size;
				}
				float k = mass / 12f;
				Vector3 I = new Vector3(k * (s.y * s.y + s.z * s.z), k * (s.x * s.x + s.z * s.z), k * (s.x * s.x + s.y * s.y));
				return new Vector3(Math.Max(I.x, 1e-4f), Math.Max(I.y, 1e-4f), Math.Max(I.z, 1e-4f));
			}
			set {
				_inertia = value;
				_inertiaSet = true;
			}
		}

		public Quaternion inertiaTensorRotation = Quaternion.identity;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
		public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			Pending p = P();
			p.sleeping = false;
			switch (mode) {
			case ForceMode.Force: p.force += force; break;
			case ForceMode.Acceleration: p.accel += force; break;
			case ForceMode.Impulse: p.impulse += force; break;
			case ForceMode.VelocityChange: p.velChange += force; break;
			}
		}

		public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force), ForceMode.Force); }
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }
		public void AddRelativeForce(float x, float y, float z) { AddRelativeForce(new Vector3(x, y, z)); }

		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z), ForceMode.Force); }

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			Pending p = P();
			p.sleeping = false;
			switch (mode) {
			case ForceMode.Force: p.torque += torque; break;
			case ForceMode.Acceleration: p.angAccel += torque; break;
			case ForceMode.Impulse: p.angImpulse += torque; break;
			case ForceMode.VelocityChange: p.angVelChange += torque; break;
			}
		}

		public void AddRelativeTorque(Vector3 torque) { AddTorque(transform.TransformDirection(torque), ForceMode.Force); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(transform.TransformDirection(torque), mode); }
		public void AddRelativeTorque(float x, float y, float z) { AddRelativeTorque(new Vector3(x, y, z)); }

		// A force at a world point also turns the body about its centre of mass.
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			AddTorque(PhysicsMath.Cross(position - worldCenterOfMass, force), mode);
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force); }

		// Pushes away from the explosion, weaker with distance, nothing beyond the radius (0: no limit).
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 c = worldCenterOfMass;
			Vector3 from = explosionPosition - new Vector3(0, upwardsModifier, 0);
			Vector3 d = c - from;
			float dist = PhysicsMath.Length(c - explosionPosition);
			if (explosionRadius > 0f && dist > explosionRadius)
				return;
			float k = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			Vector3 dir = PhysicsMath.Length(d) > 1e-6f ? PhysicsMath.Normalized(d) : new Vector3(0, 1, 0);
			AddForce(dir * explosionForce * k, mode);
		}

		public Vector3 GetPointVelocity(Vector3 worldPoint)
		{
			return velocity + PhysicsMath.Cross(angularVelocity, worldPoint - worldCenterOfMass);
		}

		public Vector3 GetRelativePointVelocity(Vector3 relativePoint) { return GetPointVelocity(transform.TransformPoint(relativePoint)); }

		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

		public void Sleep()
		{
			P().sleeping = true;
			velocity = new Vector3(0, 0, 0);
			angularVelocity = new Vector3(0, 0, 0);
		}

		public void WakeUp() { P().sleeping = false; }
		public bool IsSleeping() { return P().sleeping; }

		public void SetDensity(float density)
		{
			Vector3 s = new Vector3(1, 1, 1);
			List<Collider> own = Physics.OwnColliders(this);
			if (own.Count > 0) {
				Bounds b = own[0].bounds;
				for (int i = 1; i < own.Count; i++)
					b.Encapsulate(own[i].bounds);
				s = b.size;
			}
			mass = Math.Max(1e-4f, density * s.x * s.y * s.z);
		}

		// One step: pending forces, gravity, drag, then the pose.
		internal void Integrate(float dt)
		{
			Pending p = P();
			if (isKinematic || p.sleeping) {
				p.force = p.accel = p.impulse = p.velChange = new Vector3(0, 0, 0);
				p.torque = p.angAccel = p.angImpulse = p.angVelChange = new Vector3(0, 0, 0);
				return;
			}
			float m = mass > 1e-6f ? mass : 1e-6f;
			velocity += p.force / m * dt + p.accel * dt + p.impulse / m + p.velChange;
			if (useGravity)
				velocity += Physics.gravity * dt;
			velocity *= Math.Max(0f, 1f - drag * dt);

			Vector3 angImpulse = p.torque * dt + p.angImpulse;
			if (PhysicsMath.Dot(angImpulse, angImpulse) > 0f) {
				// Through the inertia, in the body's frame.
				Quaternion r = transform.rotation;
				Vector3 l = Quaternion.Inverse(r) * angImpulse;
				Vector3 I = inertiaTensor;
				angularVelocity += r * new Vector3(l.x / I.x, l.y / I.y, l.z / I.z);
			}
			angularVelocity += p.angAccel * dt + p.angVelChange;
			angularVelocity *= Math.Max(0f, 1f - angularDrag * dt);
			float w = PhysicsMath.Length(angularVelocity);
			if (w > maxAngularVelocity)
				angularVelocity *= maxAngularVelocity / w;

			p.force = p.accel = p.impulse = p.velChange = new Vector3(0, 0, 0);
			p.torque = p.angAccel = p.angImpulse = p.angVelChange = new Vector3(0, 0, 0);

			ApplyConstraints();
			transform.position = transform.position + velocity * dt;
			w = PhysicsMath.Length(angularVelocity);
			if (w > 1e-7f) {
				Quaternion dq = Quaternion.AngleAxis(w * dt * 180f / (float)Math.PI, angularVelocity / w);
				transform.rotation = dq * transform.rotation;
			}
		}

		internal void ApplyConstraints()
		{
			RigidbodyConstraints c = constraints;
			if (c == RigidbodyConstraints.None)
				return;
			if ((c & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
			if ((c & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
			if ((c & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
			if ((c & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0;
			if ((c & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0;
			if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0;
		}
	}

	// Shape tests shared by queries, controllers and the simulation.
	internal static class PhysicsQueries
	{
		// Solid colliders a controller can stand on or bump into (not its own, nor its children's).
		public static List<Collider> Solids(Collider self)
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Physics.LiveColliders())
				if (!c.isTrigger && c != self && !c.transform.IsChildOf(self.transform) && !Physics.Ignored(self, c))
					list.Add(c);
			return list;
		}

		// Ray (unit direction) against a shape; a ray starting inside does not hit it (as in Unity).
		public static bool RayShape(Shape s, Vector3 o, Vector3 d, float maxDist, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float t; Vector3 n;
			int tri = -1;
			if (s.triangles != null) {
				if (!RayTriangles(s.triangles, o, d, out t, out n, out tri))
					return false;
			}
			else if (s.kind == Shape.Box) {
				if (!RayBox(s, s.half, o, d, out t, out n))
					return false;
			}
			else {
				Vector3 a, b; float r;
				s.Core(out a, out b, out r);
				if (!RayCapsule(a, b, r, o, d, out t, out n))
					return false;
			}
			if (t < 0f || t > maxDist)
				return false;
			hit = new RaycastHit(s.collider, o + d * t, n, t, tri);
			return true;
		}

		public static bool RayBox(Shape s, Vector3 half, Vector3 o, Vector3 d, out float t, out Vector3 n)
		{
			t = 0f; n = new Vector3(0, 0, 0);
			Vector3 lo = s.ToLocal(o);
			Vector3 ld = new Vector3(PhysicsMath.Dot(d, s.axes[0]), PhysicsMath.Dot(d, s.axes[1]), PhysicsMath.Dot(d, s.axes[2]));
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1; float sign = 0f;
			for (int i = 0; i < 3; i++) {
				float oi = PhysicsMath.Comp(lo, i), di = PhysicsMath.Comp(ld, i), hi = PhysicsMath.Comp(half, i);
				if (Math.Abs(di) < 1e-12f) {
					if (oi < -hi || oi > hi)
						return false;
					continue;
				}
				float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
				float sg = -1f;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sg = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = sg; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax)
					return false;
			}
			if (axis < 0 || tmin < 0f)
				return false;   // parallel to every slab inside, or starting inside
			t = tmin;
			n = s.axes[axis] * sign;
			return true;
		}

		// Ray against the capsule a-b of radius r (a sphere when a == b).
		public static bool RayCapsule(Vector3 a, Vector3 b, float r, Vector3 o, Vector3 d, out float t, out Vector3 n)
		{
			t = 0f; n = new Vector3(0, 0, 0);
			float best = float.PositiveInfinity;
			Vector3 ba = b - a;
			float baba = PhysicsMath.Dot(ba, ba);
			// Start inside: no hit.
			Vector3 cs = a + ba * PhysicsMath.SegmentParam(a, b, o);
			if (PhysicsMath.Dot(o - cs, o - cs) < r * r)
				return false;
			if (baba > 1e-12f) {
				// Cylinder part.
				Vector3 oa = o - a;
				float bard = PhysicsMath.Dot(ba, d), baoa = PhysicsMath.Dot(ba, oa);
				float rdoa = PhysicsMath.Dot(d, oa), oaoa = PhysicsMath.Dot(oa, oa);
				float qa = baba - bard * bard;
				float qb = baba * rdoa - baoa * bard;
				float qc = baba * oaoa - baoa * baoa - r * r * baba;
				float h = qb * qb - qa * qc;
				if (qa > 1e-12f && h >= 0f) {
					float tc = (-qb - (float)Math.Sqrt(h)) / qa;
					float y = baoa + tc * bard;
					if (tc >= 0f && y > 0f && y < baba)
						best = tc;
				}
			}
			// End caps (or the sphere).
			foreach (Vector3 c in new Vector3[] { a, b }) {
				Vector3 oc = o - c;
				float bq = PhysicsMath.Dot(oc, d);
				float cq = PhysicsMath.Dot(oc, oc) - r * r;
				float h = bq * bq - cq;
				if (h < 0f)
					continue;
				float ts = -bq - (float)Math.Sqrt(h);
				if (ts >= 0f && ts < best)
					best = ts;
			}
			if (float.IsPositiveInfinity(best))
				return false;
			t = best;
			Vector3 p = o + d * t;
			Vector3 axisPoint = a + ba * PhysicsMath.SegmentParam(a, b, p);
			n = PhysicsMath.Normalized(p - axisPoint);
			return true;
		}

		// Nearest triangle hit, either side (Möller-Trumbore).
		public static bool RayTriangles(Vector3[] tris, Vector3 o, Vector3 d, out float t, out Vector3 n, out int index)
		{
			t = float.PositiveInfinity; n = new Vector3(0, 0, 0); index = -1;
			for (int i = 0; i + 2 < tris.Length; i += 3) {
				Vector3 v0 = tris[i], e1 = tris[i + 1] - v0, e2 = tris[i + 2] - v0;
				Vector3 pv = PhysicsMath.Cross(d, e2);
				float det = PhysicsMath.Dot(e1, pv);
				if (Math.Abs(det) < 1e-12f)
					continue;
				float inv = 1f / det;
				Vector3 tv = o - v0;
				float u = PhysicsMath.Dot(tv, pv) * inv;
				if (u < 0f || u > 1f)
					continue;
				Vector3 qv = PhysicsMath.Cross(tv, e1);
				float v = PhysicsMath.Dot(d, qv) * inv;
				if (v < 0f || u + v > 1f)
					continue;
				float tt = PhysicsMath.Dot(e2, qv) * inv;
				if (tt >= 0f && tt < t) {
					t = tt;
					Vector3 fn = PhysicsMath.Normalized(PhysicsMath.Cross(e1, e2));
					n = PhysicsMath.Dot(fn, d) > 0f ? -fn : fn;
					index = i / 3;
				}
			}
			return index >= 0;
		}

		// A sphere of radius r swept from o along unit d: the first distance at which it touches the shape
		// (0 when it overlaps at the start), and the contact point/normal.
		public static bool SweepSphere(Shape s, Vector3 o, float r, Vector3 d, float maxDist, out float t, out Vector3 point, out Vector3 normal)
		{
			t = 0f; point = o; normal = -d;
			Vector3 closest = s.Closest(o);
			if (PhysicsMath.Dot(closest - o, closest - o) <= r * r) {
				point = closest;
				normal = -d;
				return true;
			}
			Vector3 n;
			bool hit;
			if (s.kind == Shape.Box)
				hit = RayBox(s, s.half + new Vector3(r, r, r), o, d, out t, out n);
			else {
				Vector3 a, b; float sr;
				s.Core(out a, out b, out sr);
				hit = RayCapsule(a, b, sr + r, o, d, out t, out n);
			}
			if (!hit || t > maxDist)
				return false;
			Vector3 c = o + d * t;
			point = s.Closest(c);
			normal = PhysicsMath.Normalized(c - point);
			if (PhysicsMath.Dot(normal, normal) < 0.5f)
				normal = -d;
			return true;
		}

		// Whether two shapes overlap; normal points from b to a (move a by normal * depth to separate them).
		// depth < 0 is the gap between shapes that do not overlap (exact for the round pairs, the least
		// separating-axis gap for boxes).
		public static bool Overlap(Shape a, Shape b, out Vector3 normal, out float depth)
		{
			if (a.kind != Shape.Box && b.kind != Shape.Box)
				return RoundRound(a, b, out normal, out depth);
			if (a.kind != Shape.Box)
				return RoundBox(a, b, out normal, out depth);
			if (b.kind != Shape.Box) {
				bool r = RoundBox(b, a, out normal, out depth);
				normal = -normal;
				return r;
			}
			return BoxBox(a, b, out normal, out depth);
		}

		static bool RoundRound(Shape a, Shape b, out Vector3 normal, out float depth)
		{
			Vector3 a0, a1, b0, b1; float ra, rb;
			a.Core(out a0, out a1, out ra);
			b.Core(out b0, out b1, out rb);
			Vector3 ca, cb;
			PhysicsMath.SegmentSegment(a0, a1, b0, b1, out ca, out cb);
			Vector3 d = ca - cb;
			float len = PhysicsMath.Length(d);
			normal = len > 1e-6f ? d / len : FallbackNormal(a.center - b.center);
			depth = ra + rb - len;
			return depth >= 0f;
		}

		// A round shape (sphere/capsule) against a box.
		static bool RoundBox(Shape round, Shape box, out Vector3 normal, out float depth)
		{
			Vector3 a, b; float r;
			round.Core(out a, out b, out r);
			// The point of the segment nearest the box: distance to a convex box is convex along the segment.
			float lo = 0f, hi = 1f;
			if (PhysicsMath.Dot(b - a, b - a) > 1e-12f) {
				for (int i = 0; i < 40; i++) {
					float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
					Vector3 p1 = a + (b - a) * m1, p2 = a + (b - a) * m2;
					float d1 = (box.BoxClosest(p1) - p1).sqrMagnitude, d2 = (box.BoxClosest(p2) - p2).sqrMagnitude;
					if (d1 <= d2) hi = m2; else lo = m1;
				}
			}
			Vector3 q = a + (b - a) * ((lo + hi) * 0.5f);
			Vector3 c = box.BoxClosest(q);
			Vector3 d = q - c;
			float len = PhysicsMath.Length(d);
			if (len > 1e-6f) {
				normal = d / len;
				depth = r - len;
				return depth >= 0f;
			}
			// The segment passes inside the box: out through the nearest face.
			Vector3 l = box.ToLocal(q);
			float best = float.PositiveInfinity;
			normal = new Vector3(0, 1, 0);
			for (int i = 0; i < 3; i++) {
				float li = PhysicsMath.Comp(l, i), hi2 = PhysicsMath.Comp(box.half, i);
				float up = hi2 - li, down = hi2 + li;
				if (up < best) { best = up; normal = box.axes[i]; }
				if (down < best) { best = down; normal = -box.axes[i]; }
			}
			// For a capsule, push along the face normal far enough to clear its whole segment.
			float extra = 0f;
			foreach (Vector3 e in new Vector3[] { a, b }) {
				float pen = PhysicsMath.Dot(q - e, normal);
				if (pen > extra) extra = pen;
			}
			depth = best + r + extra;
			return true;
		}

		static bool BoxBox(Shape a, Shape b, out Vector3 normal, out float depth)
		{
			List<Vector3> axes = new List<Vector3>(15);
			axes.AddRange(a.axes);
			axes.AddRange(b.axes);
			for (int i = 0; i < 3; i++)
				for (int j = 0; j < 3; j++) {
					Vector3 c = PhysicsMath.Cross(a.axes[i], b.axes[j]);
					if (PhysicsMath.Dot(c, c) > 1e-8f)
						axes.Add(PhysicsMath.Normalized(c));
				}
			Vector3 between = a.center - b.center;
			depth = float.PositiveInfinity;
			normal = new Vector3(0, 1, 0);
			foreach (Vector3 ax in axes) {
				float ra = Radius(a, ax), rb = Radius(b, ax);
				float dist = PhysicsMath.Dot(between, ax);
				float overlap = ra + rb - Math.Abs(dist);
				if (overlap < depth) {
					depth = overlap;
					normal = dist >= 0f ? ax : -ax;
				}
			}
			return depth >= 0f;
		}

		static float Radius(Shape box, Vector3 axis)
		{
			return box.half.x * Math.Abs(PhysicsMath.Dot(box.axes[0], axis))
				+ box.half.y * Math.Abs(PhysicsMath.Dot(box.axes[1], axis))
				+ box.half.z * Math.Abs(PhysicsMath.Dot(box.axes[2], axis));
		}

		static Vector3 FallbackNormal(Vector3 d)
		{
			float len = PhysicsMath.Length(d);
			return len > 1e-6f ? d / len : new Vector3(0, 1, 0);
		}
	}

	public static class Physics
	{
		// Host.Reset also clears what the engine parts keep in statics.
		static Physics() { Host.OnReset += EngineParts.Reset; }

		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~4;
		public const int AllLayers = -1;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public static float minPenetrationForPenalty = 0.01f;
		public static float bounceThreshold = 2f;
		public static float sleepVelocity = 0.15f;
		public static float sleepAngularVelocity = 0.14f;
		public static int solverIterationCount = 6;
		// Unity 4's raycasts hit trigger colliders too.
		public static bool raycastsHitTriggers = true;

		// How close two solid colliders count as touching (for OnCollisionStay while resting on each other).
		const float ContactOffset = 0.01f;

		static readonly HashSet<int> ignoredLayers = new HashSet<int>();
		static readonly List<KeyValuePair<Collider, Collider>> ignoredPairs = new List<KeyValuePair<Collider, Collider>>();

		sealed class PairComparer : IEqualityComparer<KeyValuePair<Collider, Collider>>
		{
			public bool Equals(KeyValuePair<Collider, Collider> x, KeyValuePair<Collider, Collider> y)
			{
				return (ReferenceEquals(x.Key, y.Key) && ReferenceEquals(x.Value, y.Value))
					|| (ReferenceEquals(x.Key, y.Value) && ReferenceEquals(x.Value, y.Key));
			}

			public int GetHashCode(KeyValuePair<Collider, Collider> p)
			{
				return RuntimeHelpers.GetHashCode(p.Key) ^ RuntimeHelpers.GetHashCode(p.Value);
			}
		}

		sealed class Contact
		{
			public bool trigger;
			public Vector3 normal;      // from Value toward Key
			public Vector3 point;
			public Vector3 relativeVelocity;
		}

		// Pairs touching after the last step.
		static Dictionary<KeyValuePair<Collider, Collider>, Contact> touching = new Dictionary<KeyValuePair<Collider, Collider>, Contact>(new PairComparer());

		// Colliders taking part: enabled, on active objects, not destroyed.
		internal static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider))) {
				Collider c = o as Collider;
				if (c != null && c.Live)
					list.Add(c);
			}
			return list;
		}

		internal static List<Collider> OwnColliders(Rigidbody rb)
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in rb.GetComponentsInChildren<Collider>())
				if (c.Live && c.attachedRigidbody == rb)
					list.Add(c);
			return list;
		}

		internal static bool Ignored(Collider a, Collider b)
		{
			if (ignoredLayers.Contains(LayerPairKey(a.gameObject.layer, b.gameObject.layer)))
				return true;
			foreach (var p in ignoredPairs)
				if ((ReferenceEquals(p.Key, a) && ReferenceEquals(p.Value, b)) || (ReferenceEquals(p.Key, b) && ReferenceEquals(p.Value, a)))
					return true;
			return false;
		}

		static int LayerPairKey(int a, int b) { return a < b ? a * 32 + b : b * 32 + a; }

		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (ignore) ignoredLayers.Add(LayerPairKey(layer1, layer2));
			else ignoredLayers.Remove(LayerPairKey(layer1, layer2));
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignoredLayers.Contains(LayerPairKey(layer1, layer2)); }

		public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			ignoredPairs.RemoveAll(p => (ReferenceEquals(p.Key, collider1) && ReferenceEquals(p.Value, collider2)) || (ReferenceEquals(p.Key, collider2) && ReferenceEquals(p.Value, collider1)));
			if (ignore)
				ignoredPairs.Add(new KeyValuePair<Collider, Collider>(collider1, collider2));
		}

		static bool InMask(Collider c, int layerMask)
		{
			return ((1 << c.gameObject.layer) & layerMask) != 0 && (raycastsHitTriggers || !c.isTrigger);
		}

		// ---- rays ----

		static List<RaycastHit> RayAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 d = PhysicsMath.Normalized(direction);
			if (PhysicsMath.Dot(d, d) < 0.5f)
				return hits;
			foreach (Collider c in LiveColliders()) {
				if (!InMask(c, layerMask))
					continue;
				RaycastHit h;
				if (PhysicsQueries.RayShape(c.GetRayShape(), origin, d, distance, out h))
					hits.Add(h);
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			return RayAll(origin, direction, distance, layerMask).Count > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers); }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			List<RaycastHit> hits = RayAll(origin, direction, distance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static bool Raycast(Ray ray) { return Raycast(ray.origin, ray.direction, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float distance) { return Raycast(ray.origin, ray.direction, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, distance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }

		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray.origin, ray.direction, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance) { return RaycastAll(ray.origin, ray.direction, distance, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) { return RaycastAll(ray.origin, ray.direction, distance, layerMask); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) { return RaycastAll(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance) { return RaycastAll(origin, direction, distance, DefaultRaycastLayers); }

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			return RayAll(origin, direction, distance, layerMask).ToArray();
		}

		public static bool Linecast(Vector3 start, Vector3 end) { return Linecast(start, end, DefaultRaycastLayers); }

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
		{
			return Raycast(start, end - start, PhysicsMath.Length(end - start), layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) { return Linecast(start, end, out hitInfo, DefaultRaycastLayers); }

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			return Raycast(start, end - start, out hitInfo, PhysicsMath.Length(end - start), layerMask);
		}

		// ---- sweeps ----

		// A capsule p1-p2 of radius r swept along direction: sampled as spheres no further apart than r.
		static List<RaycastHit> CapsuleSweep(Vector3 p1, Vector3 p2, float radius, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 d = PhysicsMath.Normalized(direction);
			if (PhysicsMath.Dot(d, d) < 0.5f)
				return hits;
			float segLen = PhysicsMath.Length(p2 - p1);
			int samples = radius > 1e-6f ? Math.Min(64, (int)Math.Ceiling(segLen / radius)) + 1 : 2;
			if (segLen < 1e-6f)
				samples = 1;
			foreach (Collider c in LiveColliders()) {
				if (!InMask(c, layerMask))
					continue;
				Shape s = c.GetShape();
				float best = float.PositiveInfinity;
				Vector3 bp = new Vector3(0, 0, 0), bn = new Vector3(0, 0, 0);
				for (int i = 0; i < samples; i++) {
					Vector3 o = samples == 1 ? p1 : p1 + (p2 - p1) * ((float)i / (samples - 1));
					float t; Vector3 p, n;
					if (PhysicsQueries.SweepSphere(s, o, radius, d, distance, out t, out p, out n) && t < best) {
						best = t; bp = p; bn = n;
					}
				}
				if (!float.IsPositiveInfinity(best))
					hits.Add(new RaycastHit(c, bp, bn, best, -1));
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits;
		}

		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction) { return CapsuleCastAll(point1, point2, radius, direction, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance) { return CapsuleCastAll(point1, point2, radius, direction, distance, DefaultRaycastLayers); }

		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance, int layerMask)
		{
			return CapsuleSweep(point1, point2, radius, direction, distance, layerMask).ToArray();
		}

		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction) { RaycastHit h; return CapsuleCast(point1, point2, radius, direction, out h, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance) { RaycastHit h; return CapsuleCast(point1, point2, radius, direction, out h, distance, DefaultRaycastLayers); }
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance, int layerMask) { RaycastHit h; return CapsuleCast(point1, point2, radius, direction, out h, distance, layerMask); }
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo) { return CapsuleCast(point1, point2, radius, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float distance) { return CapsuleCast(point1, point2, radius, direction, out hitInfo, distance, DefaultRaycastLayers); }

		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			List<RaycastHit> hits = CapsuleSweep(point1, point2, radius, direction, distance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo) { return SphereCast(origin, radius, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance) { return SphereCast(origin, radius, direction, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { return CapsuleCast(origin, origin, radius, direction, out hitInfo, distance, layerMask); }
		public static bool SphereCast(Ray ray, float radius) { RaycastHit h; return SphereCast(ray.origin, radius, ray.direction, out h, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool SphereCast(Ray ray, float radius, float distance) { RaycastHit h; return SphereCast(ray.origin, radius, ray.direction, out h, distance, DefaultRaycastLayers); }
		public static bool SphereCast(Ray ray, float radius, float distance, int layerMask) { RaycastHit h; return SphereCast(ray.origin, radius, ray.direction, out h, distance, layerMask); }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo) { return SphereCast(ray.origin, radius, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance) { return SphereCast(ray.origin, radius, ray.direction, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance, int layerMask) { return SphereCast(ray.origin, radius, ray.direction, out hitInfo, distance, layerMask); }

		public static RaycastHit[] SphereCastAll(Ray ray, float radius) { return SphereCastAll(ray, radius, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance) { return SphereCastAll(ray, radius, distance, DefaultRaycastLayers); }
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance, int layerMask) { return CapsuleCastAll(ray.origin, ray.origin, radius, ray.direction, distance, layerMask); }
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction) { return CapsuleCastAll(origin, origin, radius, direction, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance) { return CapsuleCastAll(origin, origin, radius, direction, distance, DefaultRaycastLayers); }
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance, int layerMask) { return CapsuleCastAll(origin, origin, radius, direction, distance, layerMask); }

		// ---- overlaps ----

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> list = new List<Collider>();
			Shape probe = Shape.MakeSphere(null, position, radius);
			foreach (Collider c in LiveColliders()) {
				if (((1 << c.gameObject.layer) & layerMask) == 0)
					continue;
				Vector3 n; float d;
				if (PhysicsQueries.Overlap(probe, c.GetShape(), out n, out d))
					list.Add(c);
			}
			return list.ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius) { return CheckSphere(position, radius, DefaultRaycastLayers); }
		public static bool CheckSphere(Vector3 position, float radius, int layerMask) { return OverlapSphere(position, radius, layerMask).Length > 0; }

		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius) { return CheckCapsule(start, end, radius, DefaultRaycastLayers); }

		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask)
		{
			Shape probe = Shape.MakeCapsule(null, start, end, radius);
			foreach (Collider c in LiveColliders()) {
				if (((1 << c.gameObject.layer) & layerMask) == 0)
					continue;
				Vector3 n; float d;
				if (PhysicsQueries.Overlap(probe, c.GetShape(), out n, out d))
					return true;
			}
			return false;
		}

		// ---- the step ----

		// For the host: forget contacts and ignore lists (a new run).
		internal static void Reset()
		{
			touching = new Dictionary<KeyValuePair<Collider, Collider>, Contact>(new PairComparer());
			ignoredLayers.Clear();
			ignoredPairs.Clear();
			gravity = new Vector3(0, -9.81f, 0);
		}

		// Called by the host once per frame after FixedUpdate: moves the rigidbodies, pushes them out of solid
		// colliders, then sends OnTriggerEnter/Stay/Exit(Collider) and OnCollisionEnter/Stay/Exit(Collision)
		// for the pairs that started, kept or stopped touching.
		internal static void Simulate(float dt)
		{
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody))) {
				Rigidbody rb = o as Rigidbody;
				if (rb != null && rb.gameObject != null && rb.gameObject.activeInHierarchy)
					bodies.Add(rb);
			}
			if (dt > 0f) {
				foreach (Rigidbody rb in bodies) {
					if (rb == null)
						continue;
					rb.Integrate(dt);
					if (!rb.isKinematic && rb.detectCollisions)
						Resolve(rb);
				}
			}
			Dispatch();
		}

		// Pushes a moving body out of the solid colliders it went into and takes away its velocity into them.
		static void Resolve(Rigidbody rb)
		{
			List<Collider> own = OwnColliders(rb);
			if (own.Count == 0)
				return;
			List<Collider> all = LiveColliders();
			for (int iter = 0; iter < 4; iter++) {
				bool moved = false;
				foreach (Collider mine in own) {
					if (mine.isTrigger)
						continue;
					Shape ms = mine.GetShape();
					foreach (Collider other in all) {
						if (other.isTrigger || own.Contains(other) || Ignored(mine, other))
							continue;
						Shape os = other.GetShape();
						if (!ms.bounds.Intersects(os.bounds))
							continue;
						Vector3 n; float depth;
						if (!PhysicsQueries.Overlap(ms, os, out n, out depth) || depth <= 1e-5f)
							continue;
						Rigidbody orb = other.attachedRigidbody;
						bool otherMoves = orb != null && !orb.isKinematic && orb != rb;
						float share = otherMoves ? 0.5f : 1f;
						rb.transform.position = rb.transform.position + n * (depth * share);
						if (otherMoves)
							orb.transform.position = orb.transform.position - n * (depth * share);
						float into = PhysicsMath.Dot(rb.velocity, n);
						if (into < 0f)
							rb.velocity -= n * into;
						if (otherMoves) {
							float oin = PhysicsMath.Dot(orb.velocity, n);
							if (oin > 0f)
								orb.velocity -= n * oin;
						}
						moved = true;
						ms = mine.GetShape();
					}
				}
				if (!moved)
					break;
			}
		}

		static bool HasBody(Collider c, bool needDynamic)
		{
			Rigidbody rb = c.attachedRigidbody;
			if (rb != null)
				return !needDynamic || !rb.isKinematic;
			return !needDynamic && c is CharacterController;
		}

		static void Dispatch()
		{
			List<Collider> live = LiveColliders();
			int count = live.Count;
			Shape[] shapes = new Shape[count];
			Rigidbody[] bodies = new Rigidbody[count];
			bool[] anyBody = new bool[count], dynamicBody = new bool[count];
			for (int i = 0; i < count; i++) {
				bodies[i] = live[i].attachedRigidbody;
				anyBody[i] = HasBody(live[i], false);
				dynamicBody[i] = HasBody(live[i], true);
			}
			var now = new Dictionary<KeyValuePair<Collider, Collider>, Contact>(new PairComparer());
			for (int i = 0; i < count; i++) {
				Collider a = live[i];
				Rigidbody ra = bodies[i];
				for (int j = i + 1; j < count; j++) {
					if (!anyBody[i] && !anyBody[j])
						continue;
					Collider b = live[j];
					Rigidbody rb = bodies[j];
					if (ra != null && ReferenceEquals(ra, rb))
						continue;   // parts of one body
					bool trigger = a.isTrigger || b.isTrigger;
					// Unity's rule: triggers need a rigidbody or a controller on one side; collisions a moving rigidbody.
					if (!trigger && !(dynamicBody[i] || dynamicBody[j]))
						continue;
					if (Ignored(a, b))
						continue;
					Shape sa = shapes[i] ?? (shapes[i] = a.GetShape());
					Shape sb = shapes[j] ?? (shapes[j] = b.GetShape());
					Bounds ba = sa.bounds;
					if (!trigger)
						ba.Expand(ContactOffset * 2f);
					if (!ba.Intersects(sb.bounds))
						continue;
					Vector3 n; float depth;
					PhysicsQueries.Overlap(sa, sb, out n, out depth);
					if (depth < (trigger ? 0f : -ContactOffset))
						continue;
					Contact ct = new Contact();
					ct.trigger = trigger;
					ct.normal = n;
					ct.point = sb.Closest(sa.center);
					Vector3 va = ra != null ? ra.velocity : new Vector3(0, 0, 0);
					Vector3 vb = rb != null ? rb.velocity : new Vector3(0, 0, 0);
					ct.relativeVelocity = va - vb;
					now[new KeyValuePair<Collider, Collider>(a, b)] = ct;
				}
			}
			var before = touching;
			touching = now;
			List<KeyValuePair<KeyValuePair<Collider, Collider>, Contact>> order = new List<KeyValuePair<KeyValuePair<Collider, Collider>, Contact>>();
			// Exits first (pairs whose colliders both still take part but no longer touch), then enters and stays.
			foreach (var kv in before) {
				if (now.ContainsKey(kv.Key))
					continue;
				Collider a = kv.Key.Key, b = kv.Key.Value;
				if (a == null || b == null || !a.Live || !b.Live)
					continue;   // Unity sends no exit for a collider that was disabled or destroyed
				Send(a, b, kv.Value, kv.Value.trigger ? "OnTriggerExit" : "OnCollisionExit");
			}
			foreach (var kv in now) {
				bool stay = before.ContainsKey(kv.Key);
				string msg = kv.Value.trigger ? (stay ? "OnTriggerStay" : "OnTriggerEnter") : (stay ? "OnCollisionStay" : "OnCollisionEnter");
				Send(kv.Key.Key, kv.Key.Value, kv.Value, msg);
			}
		}

		static void Send(Collider a, Collider b, Contact ct, string msg)
		{
			if (ct.trigger) {
				Deliver(a, msg, b);
				Deliver(b, msg, a);
			}
			else {
				Deliver(a, msg, MakeCollision(a, b, ct.normal, ct.point, ct.relativeVelocity));
				Deliver(b, msg, MakeCollision(b, a, -ct.normal, ct.point, -ct.relativeVelocity));
			}
		}

		static Collision MakeCollision(Collider self, Collider other, Vector3 normal, Vector3 point, Vector3 relVel)
		{
			Collision c = new Collision();
			c.m_Collider = other;
			c.m_RelativeVelocity = relVel;
			ContactPoint cp = new ContactPoint();
			cp.m_Point = point;
			cp.m_Normal = normal;
			cp.m_This = self;
			cp.m_Other = other;
			c.m_Contacts = new ContactPoint[] { cp };
			return c;
		}

		// To the collider's object, and to its rigidbody's object when that is another one.
		static void Deliver(Collider to, string msg, object arg)
		{
			if (to == null || to.gameObject == null)
				return;
			GameObject go = to.gameObject;
			go.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = to == null ? null : to.attachedRigidbody;
			if (rb != null && rb.gameObject != null && rb.gameObject != go)
				rb.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
