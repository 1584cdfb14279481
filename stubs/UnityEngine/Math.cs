// Stand-in for Unity's engine: the math types, with Unity's conventions (left-handed, Euler order Z, X, Y, degrees).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public float sqrMagnitude { get { return x * x + y * y; } }
		public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		/// <summary>
		/// Any index other than 0 or 1 reads and writes z in this stub, whereas Unity throws
		/// IndexOutOfRangeException for an index outside 0 to 2.
		/// </summary>
		public float this[int i] {
			get { return i == 0 ? x : i == 1 ? y : z; }
			set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
		}
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { return Normalize(this); } }
		public void Set(float nx, float ny, float nz) { x = nx; y = ny; z = nz; }
		public static Vector3 Normalize(Vector3 v) { float m = v.magnitude; return m > 1e-5f ? v / m : zero; }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime)
		{
			return SmoothDamp(current, target, ref velocity, smoothTime, Mathf.Infinity, Time.deltaTime);
		}
		/// <summary>
		/// This stub smooths each axis on its own with Mathf.SmoothDamp, so maxSpeed caps each
		/// component separately and the overshoot snap happens per axis. Unity's Vector3.SmoothDamp
		/// instead caps the length of the whole change and checks overshoot along the vector.
		/// </summary>
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			Vector3 r = current;
			for (int i = 0; i < 3; i++) {
				float v = velocity[i];
				r[i] = Mathf.SmoothDamp(current[i], target[i], ref v, smoothTime, maxSpeed, deltaTime);
				velocity[i] = v;
			}
			return r;
		}
		public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
		public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override string ToString() { return FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})"); }
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z), t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}
		static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
		public static Quaternion Inverse(Quaternion q)
		{
			float n = Dot(q, q);
			return n < 1e-12f ? identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}
		public static Quaternion Normalize(Quaternion q)
		{
			float m = (float)Math.Sqrt(Dot(q, q));
			return m < 1e-12f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			if (n.sqrMagnitude < 1e-12f) return identity;
			float h = angle * Mathf.Deg2Rad * 0.5f, s = Mathf.Sin(h);
			return new Quaternion(n.x * s, n.y * s, n.z * s, Mathf.Cos(h));
		}
		// rotates about z, then x, then y
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}
		public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }
		public Vector3 eulerAngles {
			get {
				Quaternion q = Normalize(this);
				float sx = 2f * (q.w * q.x - q.y * q.z), ex, ey, ez = 0f;
				if (Math.Abs(sx) > 0.99999f) {
					ex = Math.Sign(sx) * 90f;
					ey = Mathf.Atan2(2f * (q.w * q.y - q.x * q.z), 1f - 2f * (q.y * q.y + q.z * q.z)) * Mathf.Rad2Deg;
				} else {
					ex = (float)Math.Asin(sx) * Mathf.Rad2Deg;
					ey = Mathf.Atan2(2f * (q.x * q.z + q.w * q.y), 1f - 2f * (q.x * q.x + q.y * q.y)) * Mathf.Rad2Deg;
					ez = Mathf.Atan2(2f * (q.x * q.y + q.w * q.z), 1f - 2f * (q.x * q.x + q.z * q.z)) * Mathf.Rad2Deg;
				}
				return new Vector3(W(ex), W(ey), W(ez));
			}
			set { this = Euler(value); }
		}
		static float W(float a) { a = Mathf.Repeat(a, 360f); return a >= 360f ? 0f : a; }
		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			// A zero forward gives identity here without a message, while Unity also returns
			// identity but logs that the viewing vector is zero.
			if (f.sqrMagnitude < 1e-12f) return identity;
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1e-12f) r = Vector3.Cross(Math.Abs(f.y) < 0.9f ? Vector3.up : Vector3.forward, f);
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			// the rotation whose columns are r, u, f
			float tr = r.x + u.y + f.z, s;
			Quaternion q;
			if (tr > 0) {
				s = (float)Math.Sqrt(tr + 1f) * 2f;
				q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			} else if (r.x > u.y && r.x > f.z) {
				s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
				q = new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			} else if (u.y > f.z) {
				s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
				q = new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			} else {
				s = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
				q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s);
			}
			return Normalize(q);
		}
		public void SetLookRotation(Vector3 view, Vector3 up) { this = LookRotation(view, up); }
		public static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			Vector3 a = from.normalized, b = to.normalized;
			float d = Vector3.Dot(a, b);
			if (d > 0.999999f) return identity;
			if (d < -0.999999f) {
				Vector3 axis = Vector3.Cross(Vector3.right, a);
				return AngleAxis(180f, axis.sqrMagnitude < 1e-6f ? Vector3.Cross(Vector3.up, a) : axis);
			}
			Vector3 c = Vector3.Cross(a, b);
			return Normalize(new Quaternion(c.x, c.y, c.z, 1f + d));
		}
		public static float Angle(Quaternion a, Quaternion b)
		{
			float d = Math.Min(Math.Abs(Dot(Normalize(a), Normalize(b))), 1f);
			return d > 0.999999f ? 0f : (float)Math.Acos(d) * 2f * Mathf.Rad2Deg;
		}
	}

	// column-major: mRC is row R, column C
	public struct Matrix4x4
	{
		public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;
		float[] A() { return new[] { m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33 }; }
		static Matrix4x4 From(float[] a)
		{
			return new Matrix4x4 { m00 = a[0], m10 = a[1], m20 = a[2], m30 = a[3], m01 = a[4], m11 = a[5], m21 = a[6], m31 = a[7],
				m02 = a[8], m12 = a[9], m22 = a[10], m32 = a[11], m03 = a[12], m13 = a[13], m23 = a[14], m33 = a[15] };
		}
		public static Matrix4x4 identity { get { return Scale(Vector3.one); } }
		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			float[] x = a.A(), y = b.A(), m = new float[16];
			for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) for (int k = 0; k < 4; k++) m[r + c * 4] += x[r + k * 4] * y[k + c * 4];
			return From(m);
		}
		public Vector3 MultiplyPoint3x4(Vector3 v) { return MultiplyVector(v) + new Vector3(m03, m13, m23); }
		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);
		}
		// Gauss-Jordan
		public Matrix4x4 inverse {
			get {
				float[] m = A();
				double[,] a = new double[4, 8];
				for (int r = 0; r < 4; r++) { for (int c = 0; c < 4; c++) a[r, c] = m[r + c * 4]; a[r, 4 + r] = 1; }
				for (int c = 0; c < 4; c++) {
					int p = c;
					for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
					if (Math.Abs(a[p, c]) < 1e-12) return new Matrix4x4();
					for (int k = 0; k < 8; k++) { double t = a[c, k]; a[c, k] = a[p, k]; a[p, k] = t; }
					double d = a[c, c];
					for (int k = 0; k < 8; k++) a[c, k] /= d;
					for (int r = 0; r < 4; r++) {
						double f = a[r, c];
						if (r != c) for (int k = 0; k < 8; k++) a[r, k] -= f * a[c, k];
					}
				}
				for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) m[r + c * 4] = (float)a[r, 4 + c];
				return From(m);
			}
		}
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 r = q * Vector3.right * s.x, u = q * Vector3.up * s.y, f = q * Vector3.forward * s.z;
			return From(new[] { r.x, r.y, r.z, 0, u.x, u.y, u.z, 0, f.x, f.y, f.z, 0, pos.x, pos.y, pos.z, 1f });
		}
		public static Matrix4x4 Scale(Vector3 s) { return new Matrix4x4 { m00 = s.x, m11 = s.y, m22 = s.z, m33 = 1f }; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0); } }
		public static Color yellow { get { return new Color(1, 0.921568632f, 0.0156862754f); } }
		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }
		public bool Contains(Vector2 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		public void SetMinMax(Vector3 mn, Vector3 mx) { extents = (mx - mn) * 0.5f; center = mn + extents; }
		public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
		public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
		public void Expand(float amount) { extents += Vector3.one * (amount * 0.5f); }
		public void Expand(Vector3 amount) { extents += amount * 0.5f; }
		public bool Contains(Vector3 p)
		{
			Vector3 a = min, b = max;
			return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
		}
		public Vector3 ClosestPoint(Vector3 p) { return Vector3.Min(Vector3.Max(p, min), max); }
		// slab test
		public bool IntersectRay(Ray ray, out float distance)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			Vector3 o = ray.origin, d = ray.direction, mn = min, mx = max;
			distance = 0f;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-12f) {
					if (o[i] < mn[i] || o[i] > mx[i]) return false;
					continue;
				}
				float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
				if (tmin > tmax) return false;
			}
			distance = Math.Max(tmin, 0f);
			return tmax >= 0;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public static class Mathf
	{
		public const float PI = 3.14159274f, Infinity = float.PositiveInfinity, Deg2Rad = 0.0174532924f, Rad2Deg = 57.29578f;
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		internal static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float SmoothDamp(float current, float target, ref float velocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			smoothTime = Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime, x = omega * deltaTime;
			float e = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float original = target, maxChange = maxSpeed * smoothTime;
			float change = Clamp(current - target, -maxChange, maxChange);
			target = current - change;
			float temp = (velocity + omega * change) * deltaTime;
			velocity = (velocity - omega * temp) * e;
			float result = target + (change + temp) * e;
			if (original - current > 0f == result > original) {
				result = original;
				velocity = 0f;
			}
			return result;
		}
		/// <summary>
		/// Unity clamps this result to the range 0 to length, and this stub does not, so float
		/// rounding can give exactly length. W above turns such a 360 into 0.
		/// </summary>
		public static float Repeat(float t, float length) { return t - Floor(t / length) * length; }
		public static float InverseLerp(float a, float b, float v) { return a != b ? Clamp01((v - a) / (b - a)) : 0f; }
	}

	// Range(int, int) excludes max, Range(float, float) includes it; Host.Reset seeds it again
	public static class Random
	{
		/// <summary>
		/// The generator is System.Random with a fixed seed of 12345, so every run draws the same
		/// sequence. Unity uses its own generator, seeded differently at each start, so the values
		/// here do not match Unity's.
		/// </summary>
		static System.Random rng = new System.Random(12345);
		internal static int seed { set { rng = new System.Random(value); } }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	// the built-in layers, and a new one for each new name asked (from 8)
	public struct LayerMask
	{
		public int value;
		public static implicit operator LayerMask(int i) { return new LayerMask { value = i }; }
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };
		/// <summary>
		/// A name that is not yet a layer is appended and gets the next index: the first new name
		/// gets 8, the next 9, and so on. Unity returns -1 for an undefined name and has only 32
		/// layers, while this list grows without limit.
		/// </summary>
		public static int NameToLayer(string name)
		{
			if (string.IsNullOrEmpty(name)) return -1;
			if (!names.Contains(name)) names.Add(name);
			return names.IndexOf(name);
		}
	}
}
