// Stand-in for Unity's engine: the math types (Vector2/3/4, Quaternion, Matrix4x4, Color, Color32, Rect, Bounds,
// Ray, Plane, Mathf, Random, LayerMask), with Unity's conventions (left-handed, Euler order Z, X, Y, degrees).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public float this[int i] { get { return i == 0 ? x : y; } set { if (i == 0) x = value; else y = value; } }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 one { get { return new Vector2(1, 1); } }
		public static Vector2 up { get { return new Vector2(0, 1); } }
		public static Vector2 down { get { return new Vector2(0, -1); } }
		public static Vector2 right { get { return new Vector2(1, 0); } }
		public static Vector2 left { get { return new Vector2(-1, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public float sqrMagnitude { get { return x * x + y * y; } }
		public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public void Normalize() { this = normalized; }
		public void Set(float nx, float ny) { x = nx; y = ny; }
		public void Scale(Vector2 s) { x *= s.x; y *= s.y; }
		public static Vector2 Scale(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }
		public static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
		public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }
		public static float Angle(Vector2 a, Vector2 b) { return Mathf.Acos(Mathf.Clamp(Dot(a.normalized, b.normalized), -1f, 1f)) * Mathf.Rad2Deg; }
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t); }
		public static Vector2 MoveTowards(Vector2 c, Vector2 target, float maxDelta) { Vector2 d = target - c; float m = d.magnitude; return m <= maxDelta || m == 0f ? target : c + d / m * maxDelta; }
		public static Vector2 ClampMagnitude(Vector2 v, float max) { return v.sqrMagnitude > max * max ? v.normalized * max : v; }
		public static Vector2 Min(Vector2 a, Vector2 b) { return new Vector2(Math.Min(a.x, b.x), Math.Min(a.y, b.y)); }
		public static Vector2 Max(Vector2 a, Vector2 b) { return new Vector2(Math.Max(a.x, b.x), Math.Max(a.y, b.y)); }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public override bool Equals(object o) { return o is Vector2 && ((Vector2)o).x == x && ((Vector2)o).y == y; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
		public string ToString(string f) { return "(" + x.ToString(f, System.Globalization.CultureInfo.InvariantCulture) + ", " + y.ToString(f, System.Globalization.CultureInfo.InvariantCulture) + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public const float kEpsilon = 1E-05f;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
		public float this[int i] {
			get { return i == 0 ? x : i == 1 ? y : z; }
			set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
		}
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 back { get { return new Vector3(0, 0, -1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { return Normalize(this); } }
		public void Normalize() { this = Normalize(this); }
		public void Set(float nx, float ny, float nz) { x = nx; y = ny; z = nz; }
		public void Scale(Vector3 s) { x *= s.x; y *= s.y; z *= s.z; }
		public static Vector3 Normalize(Vector3 v) { float m = v.magnitude; return m > kEpsilon ? v / m : zero; }
		public static float Magnitude(Vector3 v) { return v.magnitude; }
		public static float SqrMagnitude(Vector3 v) { return v.sqrMagnitude; }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Angle(Vector3 a, Vector3 b) { return Mathf.Acos(Mathf.Clamp(Dot(a.normalized, b.normalized), -1f, 1f)) * Mathf.Rad2Deg; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }
		public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) { return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t); }
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float ma = a.magnitude, mb = b.magnitude;
			if (ma < kEpsilon || mb < kEpsilon) return Lerp(a, b, t);
			Vector3 na = a / ma, nb = b / mb;
			float angle = Angle(na, nb);
			Vector3 axis = Cross(na, nb);
			if (axis.sqrMagnitude < 1e-12f) {
				if (Dot(na, nb) > 0) return Lerp(a, b, t);
				axis = Cross(na, Math.Abs(na.x) < 0.9f ? right : up);
			}
			return Quaternion.AngleAxis(angle * t, axis) * na * Mathf.Lerp(ma, mb, t);
		}
		public static Vector3 MoveTowards(Vector3 c, Vector3 target, float maxDelta)
		{
			Vector3 d = target - c; float m = d.magnitude;
			return m <= maxDelta || m == 0f ? target : c + d / m * maxDelta;
		}
		public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
		{
			float mc = current.magnitude, mt = target.magnitude;
			if (mc < kEpsilon || mt < kEpsilon) return MoveTowards(current, target, maxMagnitudeDelta);
			float angle = Angle(current, target) * Mathf.Deg2Rad;
			float step = Math.Min(angle, maxRadiansDelta);
			Vector3 axis = Cross(current, target);
			if (axis.sqrMagnitude < 1e-12f) axis = Cross(current, Math.Abs(current.normalized.x) < 0.9f ? right : up);
			Vector3 dir = angle > 0 ? Quaternion.AngleAxis(step * Mathf.Rad2Deg, axis) * (current / mc) : current / mc;
			return dir * Mathf.MoveTowards(mc, mt, maxMagnitudeDelta);
		}
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, Mathf.Infinity, Time.deltaTime);
		}
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
		}
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			float vx = currentVelocity.x, vy = currentVelocity.y, vz = currentVelocity.z;
			Vector3 r = new Vector3(
				Mathf.SmoothDamp(current.x, target.x, ref vx, smoothTime, maxSpeed, deltaTime),
				Mathf.SmoothDamp(current.y, target.y, ref vy, smoothTime, maxSpeed, deltaTime),
				Mathf.SmoothDamp(current.z, target.z, ref vz, smoothTime, maxSpeed, deltaTime));
			currentVelocity = new Vector3(vx, vy, vz);
			return r;
		}
		public static Vector3 Project(Vector3 v, Vector3 n) { float d = Dot(n, n); return d < 1e-12f ? zero : n * (Dot(v, n) / d); }
		public static Vector3 ProjectOnPlane(Vector3 v, Vector3 planeNormal) { return v - Project(v, planeNormal); }
		public static Vector3 Exclude(Vector3 excludeThis, Vector3 fromThat) { return fromThat - Project(fromThat, excludeThis); }
		public static Vector3 Reflect(Vector3 dir, Vector3 n) { return -2f * Dot(n, dir) * n + dir; }
		public static Vector3 ClampMagnitude(Vector3 v, float max) { return v.sqrMagnitude > max * max ? v.normalized * max : v; }
		public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
		public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }
		public static void OrthoNormalize(ref Vector3 normal, ref Vector3 tangent)
		{
			normal = normal.normalized;
			tangent = (tangent - Project(tangent, normal)).normalized;
		}
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 && ((Vector3)o).x == x && ((Vector3)o).y == y && ((Vector3)o).z == z; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
		public string ToString(string f)
		{
			var c = System.Globalization.CultureInfo.InvariantCulture;
			return "(" + x.ToString(f, c) + ", " + y.ToString(f, c) + ", " + z.ToString(f, c) + ")";
		}
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public Vector4(float x, float y, float z) { this.x = x; this.y = y; this.z = z; w = 0; }
		public float this[int i] {
			get { return i == 0 ? x : i == 1 ? y : i == 2 ? z : w; }
			set { if (i == 0) x = value; else if (i == 1) y = value; else if (i == 2) z = value; else w = value; }
		}
		public static Vector4 zero { get { return new Vector4(0, 0, 0, 0); } }
		public static Vector4 one { get { return new Vector4(1, 1, 1, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(Dot(this, this)); } }
		public float sqrMagnitude { get { return Dot(this, this); } }
		public Vector4 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static float Dot(Vector4 a, Vector4 b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
		public static Vector4 Lerp(Vector4 a, Vector4 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static Vector4 operator +(Vector4 a, Vector4 b) { return new Vector4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w); }
		public static Vector4 operator -(Vector4 a, Vector4 b) { return new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w); }
		public static Vector4 operator -(Vector4 a) { return new Vector4(-a.x, -a.y, -a.z, -a.w); }
		public static Vector4 operator *(Vector4 a, float d) { return new Vector4(a.x * d, a.y * d, a.z * d, a.w * d); }
		public static Vector4 operator *(float d, Vector4 a) { return a * d; }
		public static Vector4 operator /(Vector4 a, float d) { return new Vector4(a.x / d, a.y / d, a.z / d, a.w / d); }
		public static bool operator ==(Vector4 a, Vector4 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector4 a, Vector4 b) { return !(a == b); }
		public static implicit operator Vector4(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0); }
		public static implicit operator Vector3(Vector4 v) { return new Vector3(v.x, v.y, v.z); }
		public static implicit operator Vector4(Vector2 v) { return new Vector4(v.x, v.y, 0, 0); }
		public static implicit operator Vector2(Vector4 v) { return new Vector2(v.x, v.y); }
		public override bool Equals(object o) { return o is Vector4 && this == (Vector4)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
		public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public const float kEpsilon = 1E-06f;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public float this[int i] {
			get { return i == 0 ? x : i == 1 ? y : i == 2 ? z : w; }
			set { if (i == 0) x = value; else if (i == 1) y = value; else if (i == 2) z = value; else w = value; }
		}
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
		public void Set(float nx, float ny, float nz, float nw) { x = nx; y = ny; z = nz; w = nw; }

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
			float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
			float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2, xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
			float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
				(xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
				(xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
		}
		public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }
		public override bool Equals(object o) { return o is Quaternion && ((Quaternion)o).x == x && ((Quaternion)o).y == y && ((Quaternion)o).z == z && ((Quaternion)o).w == w; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }

		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
		public static Quaternion Inverse(Quaternion q)
		{
			float n = Dot(q, q);
			if (n < 1e-12f) return identity;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}
		public Quaternion normalized { get { return Normalize(this); } }
		public void Normalize() { this = Normalize(this); }
		public static Quaternion Normalize(Quaternion q)
		{
			float m = (float)Math.Sqrt(Dot(q, q));
			return m < 1e-12f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			if (n.sqrMagnitude < 1e-12f) return identity;
			double h = angle * Mathf.Deg2Rad * 0.5;
			float s = (float)Math.Sin(h);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
		}
		public void ToAngleAxis(out float angle, out Vector3 axis)
		{
			Quaternion q = Normalize(this);
			if (q.w < 0) q = new Quaternion(-q.x, -q.y, -q.z, -q.w);
			angle = 2f * (float)Math.Acos(Math.Min(1f, q.w)) * Mathf.Rad2Deg;
			float s = (float)Math.Sqrt(Math.Max(0f, 1f - q.w * q.w));
			axis = s < 1e-6f ? Vector3.right : new Vector3(q.x / s, q.y / s, q.z / s);
		}
		// Unity's Euler: rotates about z, then x, then y (q = qy * qx * qz).
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}
		public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }
		public Vector3 eulerAngles {
			get {
				Quaternion q = Normalize(this);
				// rotation matrix terms
				float m12 = 2f * (q.y * q.z - q.w * q.x);
				float sx = -m12;
				float ex, ey, ez;
				if (sx > 0.99999f || sx < -0.99999f) {
					ex = sx > 0 ? 90f : -90f;
					float m20 = 2f * (q.x * q.z - q.w * q.y), m00 = 1f - 2f * (q.y * q.y + q.z * q.z);
					ey = (float)Math.Atan2(-m20, m00) * Mathf.Rad2Deg;
					ez = 0f;
				} else {
					ex = (float)Math.Asin(sx) * Mathf.Rad2Deg;
					float m02 = 2f * (q.x * q.z + q.w * q.y), m22 = 1f - 2f * (q.x * q.x + q.y * q.y);
					float m10 = 2f * (q.x * q.y + q.w * q.z), m11 = 1f - 2f * (q.x * q.x + q.z * q.z);
					ey = (float)Math.Atan2(m02, m22) * Mathf.Rad2Deg;
					ez = (float)Math.Atan2(m10, m11) * Mathf.Rad2Deg;
				}
				return new Vector3(Wrap360(ex), Wrap360(ey), Wrap360(ez));
			}
			set { this = Euler(value); }
		}
		static float Wrap360(float a) { a = a % 360f; if (a < 0) a += 360f; if (a >= 360f) a -= 360f; return a; }
		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			if (f.sqrMagnitude < 1e-12f) return identity;
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1e-12f) r = Vector3.Cross(Math.Abs(f.y) < 0.9f ? Vector3.up : Vector3.forward, f);
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			return FromBasis(r, u, f);
		}
		// rotation whose columns are the given orthonormal axes
		internal static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
		{
			float m00 = r.x, m10 = r.y, m20 = r.z, m01 = u.x, m11 = u.y, m21 = u.z, m02 = f.x, m12 = f.y, m22 = f.z;
			float tr = m00 + m11 + m22;
			Quaternion q;
			if (tr > 0) {
				float s = (float)Math.Sqrt(tr + 1f) * 2f;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			} else if (m00 > m11 && m00 > m22) {
				float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			} else if (m11 > m22) {
				float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			} else {
				float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return Normalize(q);
		}
		public void SetLookRotation(Vector3 view) { this = LookRotation(view); }
		public void SetLookRotation(Vector3 view, Vector3 up) { this = LookRotation(view, up); }
		public static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			Vector3 a = from.normalized, b = to.normalized;
			float d = Vector3.Dot(a, b);
			if (d > 0.999999f) return identity;
			if (d < -0.999999f) {
				Vector3 axis = Vector3.Cross(Vector3.right, a);
				if (axis.sqrMagnitude < 1e-6f) axis = Vector3.Cross(Vector3.up, a);
				return AngleAxis(180f, axis);
			}
			Vector3 c = Vector3.Cross(a, b);
			return Normalize(new Quaternion(c.x, c.y, c.z, 1f + d));
		}
		public void SetFromToRotation(Vector3 from, Vector3 to) { this = FromToRotation(from, to); }
		public static float Angle(Quaternion a, Quaternion b)
		{
			float d = Math.Min(Math.Abs(Dot(Normalize(a), Normalize(b))), 1f);
			return d > 0.999999f ? 0f : (float)Math.Acos(d) * 2f * Mathf.Rad2Deg;
		}
		public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			a = Normalize(a); b = Normalize(b);
			float d = Dot(a, b);
			if (d < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
			if (d > 0.9995f) return Normalize(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
			double th = Math.Acos(d), s = Math.Sin(th);
			float wa = (float)(Math.Sin((1 - t) * th) / s), wb = (float)(Math.Sin(t * th) / s);
			return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
		}
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return SlerpUnclamped(a, b, Mathf.Clamp01(t)); }
		public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			if (Dot(a, b) < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			return Normalize(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
		}
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }
		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = Angle(from, to);
			if (angle == 0f) return to;
			return SlerpUnclamped(from, to, Math.Min(1f, maxDegreesDelta / angle));
		}
		public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	public struct Matrix4x4
	{
		public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

		public float this[int row, int col] {
			get { return this[row + col * 4]; }
			set { this[row + col * 4] = value; }
		}
		// column-major index as in Unity
		public float this[int i] {
			get {
				switch (i) {
				case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
				case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
				case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
				case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
				}
				throw new IndexOutOfRangeException("Invalid matrix index!");
			}
			set {
				switch (i) {
				case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
				case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
				case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
				case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
				default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}
		public static Matrix4x4 zero { get { return new Matrix4x4(); } }
		public static Matrix4x4 identity { get { var m = new Matrix4x4(); m.m00 = m.m11 = m.m22 = m.m33 = 1f; return m; } }
		public bool isIdentity { get { return this == identity; } }

		public Vector4 GetColumn(int c) { return new Vector4(this[0, c], this[1, c], this[2, c], this[3, c]); }
		public Vector4 GetRow(int r) { return new Vector4(this[r, 0], this[r, 1], this[r, 2], this[r, 3]); }
		public void SetColumn(int c, Vector4 v) { this[0, c] = v.x; this[1, c] = v.y; this[2, c] = v.z; this[3, c] = v.w; }
		public void SetRow(int r, Vector4 v) { this[r, 0] = v.x; this[r, 1] = v.y; this[r, 2] = v.z; this[r, 3] = v.w; }

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			var m = new Matrix4x4();
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++)
					m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
			return m;
		}
		public static Vector4 operator *(Matrix4x4 a, Vector4 v)
		{
			return new Vector4(
				a.m00 * v.x + a.m01 * v.y + a.m02 * v.z + a.m03 * v.w,
				a.m10 * v.x + a.m11 * v.y + a.m12 * v.z + a.m13 * v.w,
				a.m20 * v.x + a.m21 * v.y + a.m22 * v.z + a.m23 * v.w,
				a.m30 * v.x + a.m31 * v.y + a.m32 * v.z + a.m33 * v.w);
		}
		public static bool operator ==(Matrix4x4 a, Matrix4x4 b) { for (int i = 0; i < 16; i++) if (a[i] != b[i]) return false; return true; }
		public static bool operator !=(Matrix4x4 a, Matrix4x4 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Matrix4x4 && this == (Matrix4x4)o; }
		public override int GetHashCode() { int h = 0; for (int i = 0; i < 16; i++) h = h * 31 + this[i].GetHashCode(); return h; }

		public Vector3 MultiplyPoint(Vector3 v)
		{
			float x = m00 * v.x + m01 * v.y + m02 * v.z + m03;
			float y = m10 * v.x + m11 * v.y + m12 * v.z + m13;
			float z = m20 * v.x + m21 * v.y + m22 * v.z + m23;
			float w = m30 * v.x + m31 * v.y + m32 * v.z + m33;
			if (w != 0f && w != 1f) { w = 1f / w; x *= w; y *= w; z *= w; }
			return new Vector3(x, y, z);
		}
		public Vector3 MultiplyPoint3x4(Vector3 v)
		{
			return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z + m03, m10 * v.x + m11 * v.y + m12 * v.z + m13, m20 * v.x + m21 * v.y + m22 * v.z + m23);
		}
		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);
		}
		public Matrix4x4 transpose { get { var m = new Matrix4x4(); for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) m[r, c] = this[c, r]; return m; } }
		public Matrix4x4 inverse { get { return Inverse(this); } }
		public static Matrix4x4 Inverse(Matrix4x4 m)
		{
			// Gauss-Jordan on a double copy
			double[,] a = new double[4, 8];
			for (int r = 0; r < 4; r++) { for (int c = 0; c < 4; c++) a[r, c] = m[r, c]; a[r, 4 + r] = 1; }
			for (int c = 0; c < 4; c++) {
				int p = c;
				for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
				if (Math.Abs(a[p, c]) < 1e-12) return zero;
				if (p != c) for (int k = 0; k < 8; k++) { double t = a[c, k]; a[c, k] = a[p, k]; a[p, k] = t; }
				double d = a[c, c];
				for (int k = 0; k < 8; k++) a[c, k] /= d;
				for (int r = 0; r < 4; r++) {
					if (r == c) continue;
					double f = a[r, c];
					if (f != 0) for (int k = 0; k < 8; k++) a[r, k] -= f * a[c, k];
				}
			}
			var res = new Matrix4x4();
			for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) res[r, c] = (float)a[r, 4 + c];
			return res;
		}
		public float determinant {
			get {
				Matrix4x4 m = this;
				Func<int, int, float> M = (r, c) => m[r, c];
				float det = 0;
				for (int c = 0; c < 4; c++) {
					int[] cols = new int[3]; int k = 0;
					for (int j = 0; j < 4; j++) if (j != c) cols[k++] = j;
					float minor = M(1, cols[0]) * (M(2, cols[1]) * M(3, cols[2]) - M(2, cols[2]) * M(3, cols[1]))
						- M(1, cols[1]) * (M(2, cols[0]) * M(3, cols[2]) - M(2, cols[2]) * M(3, cols[0]))
						+ M(1, cols[2]) * (M(2, cols[0]) * M(3, cols[1]) - M(2, cols[1]) * M(3, cols[0]));
					det += ((c & 1) == 0 ? 1 : -1) * M(0, c) * minor;
				}
				return det;
			}
		}
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 r = q * Vector3.right, u = q * Vector3.up, f = q * Vector3.forward;
			var m = new Matrix4x4();
			m.m00 = r.x * s.x; m.m10 = r.y * s.x; m.m20 = r.z * s.x;
			m.m01 = u.x * s.y; m.m11 = u.y * s.y; m.m21 = u.z * s.y;
			m.m02 = f.x * s.z; m.m12 = f.y * s.z; m.m22 = f.z * s.z;
			m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z; m.m33 = 1f;
			return m;
		}
		public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) { this = TRS(pos, q, s); }
		public static Matrix4x4 Scale(Vector3 s) { var m = new Matrix4x4(); m.m00 = s.x; m.m11 = s.y; m.m22 = s.z; m.m33 = 1f; return m; }
		public static Matrix4x4 Translate(Vector3 v) { var m = identity; m.m03 = v.x; m.m13 = v.y; m.m23 = v.z; return m; }
		public static Matrix4x4 Rotate(Quaternion q) { return TRS(Vector3.zero, q, Vector3.one); }
		public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar)
		{
			var m = identity;
			m.m00 = 2f / (right - left); m.m11 = 2f / (top - bottom); m.m22 = -2f / (zFar - zNear);
			m.m03 = -(right + left) / (right - left); m.m13 = -(top + bottom) / (top - bottom); m.m23 = -(zFar + zNear) / (zFar - zNear);
			return m;
		}
		public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
		{
			float f = 1f / (float)Math.Tan(fov * Mathf.Deg2Rad * 0.5f);
			var m = new Matrix4x4();
			m.m00 = f / aspect; m.m11 = f;
			m.m22 = -(zFar + zNear) / (zFar - zNear); m.m23 = -2f * zFar * zNear / (zFar - zNear);
			m.m32 = -1f;
			return m;
		}
		public override string ToString()
		{
			var sb = new System.Text.StringBuilder();
			for (int r = 0; r < 4; r++)
				sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n", this[r, 0], this[r, 1], this[r, 2], this[r, 3]);
			return sb.ToString();
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1f; }
		public float this[int i] {
			get { return i == 0 ? r : i == 1 ? g : i == 2 ? b : a; }
			set { if (i == 0) r = value; else if (i == 1) g = value; else if (i == 2) b = value; else a = value; }
		}
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
		public static Color blue { get { return new Color(0, 0, 1, 1); } }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color yellow { get { return new Color(1, 0.921568632f, 0.0156862754f, 1); } }
		public static Color cyan { get { return new Color(0, 1, 1, 1); } }
		public static Color magenta { get { return new Color(1, 0, 1, 1); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
		public static Color clear { get { return new Color(0, 0, 0, 0); } }
		public float grayscale { get { return 0.299f * r + 0.587f * g + 0.114f * b; } }
		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
		public static Color operator +(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
		public static Color operator -(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }
		public static Color operator *(Color a, Color b) { return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a); }
		public static Color operator *(Color a, float f) { return new Color(a.r * f, a.g * f, a.b * f, a.a * f); }
		public static Color operator *(float f, Color a) { return a * f; }
		public static Color operator /(Color a, float f) { return new Color(a.r / f, a.g / f, a.b / f, a.a / f); }
		public static bool operator ==(Color a, Color b) { return (Vector4)a == (Vector4)b; }
		public static bool operator !=(Color a, Color b) { return !(a == b); }
		public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }
		public static implicit operator Color(Vector4 v) { return new Color(v.x, v.y, v.z, v.w); }
		public override bool Equals(object o) { return o is Color && this == (Color)o; }
		public override int GetHashCode() { return ((Vector4)this).GetHashCode(); }
		public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		static byte B(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }
		public static implicit operator Color32(Color c) { return new Color32(B(c.r), B(c.g), B(c.b), B(c.a)); }
		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
		public static Color32 Lerp(Color32 a, Color32 b, float t) { return (Color32)Color.Lerp(a, b, t); }
		public override string ToString() { return string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a); }
	}

	public struct Rect
	{
		float mx, my, mw, mh;
		public Rect(float x, float y, float width, float height) { mx = x; my = y; mw = width; mh = height; }
		public Rect(Vector2 position, Vector2 size) { mx = position.x; my = position.y; mw = size.x; mh = size.y; }
		public float x { get { return mx; } set { mx = value; } }
		public float y { get { return my; } set { my = value; } }
		public float width { get { return mw; } set { mw = value; } }
		public float height { get { return mh; } set { mh = value; } }
		public float xMin { get { return mx; } set { float xm = xMax; mx = value; mw = xm - mx; } }
		public float yMin { get { return my; } set { float ym = yMax; my = value; mh = ym - my; } }
		public float xMax { get { return mx + mw; } set { mw = value - mx; } }
		public float yMax { get { return my + mh; } set { mh = value - my; } }
		public Vector2 position { get { return new Vector2(mx, my); } set { mx = value.x; my = value.y; } }
		public Vector2 size { get { return new Vector2(mw, mh); } set { mw = value.x; mh = value.y; } }
		public Vector2 center { get { return new Vector2(mx + mw / 2f, my + mh / 2f); } set { mx = value.x - mw / 2f; my = value.y - mh / 2f; } }
		public Vector2 min { get { return new Vector2(xMin, yMin); } }
		public Vector2 max { get { return new Vector2(xMax, yMax); } }
		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) { return new Rect(xmin, ymin, xmax - xmin, ymax - ymin); }
		public void Set(float x, float y, float w, float h) { mx = x; my = y; mw = w; mh = h; }
		public bool Contains(Vector2 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }
		public bool Contains(Vector3 p) { return Contains(new Vector2(p.x, p.y)); }
		public bool Overlaps(Rect o) { return o.xMax > xMin && o.xMin < xMax && o.yMax > yMin && o.yMin < yMax; }
		public static bool operator ==(Rect a, Rect b) { return a.mx == b.mx && a.my == b.my && a.mw == b.mw && a.mh == b.mh; }
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }
		public override bool Equals(object o) { return o is Rect && this == (Rect)o; }
		public override int GetHashCode() { return mx.GetHashCode() ^ (mw.GetHashCode() << 2) ^ (my.GetHashCode() >> 2) ^ (mh.GetHashCode() >> 1); }
		public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", mx, my, mw, mh); }
	}

	public struct Bounds
	{
		Vector3 mCenter, mExtents;
		public Bounds(Vector3 center, Vector3 size) { mCenter = center; mExtents = size * 0.5f; }
		public Vector3 center { get { return mCenter; } set { mCenter = value; } }
		public Vector3 extents { get { return mExtents; } set { mExtents = value; } }
		public Vector3 size { get { return mExtents * 2f; } set { mExtents = value * 0.5f; } }
		public Vector3 min { get { return mCenter - mExtents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return mCenter + mExtents; } set { SetMinMax(min, value); } }
		public void SetMinMax(Vector3 mn, Vector3 mx) { mExtents = (mx - mn) * 0.5f; mCenter = mn + mExtents; }
		public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
		public void Encapsulate(Bounds b) { Encapsulate(b.center - b.extents); Encapsulate(b.center + b.extents); }
		public void Expand(float amount) { mExtents += new Vector3(amount, amount, amount) * 0.5f; }
		public void Expand(Vector3 amount) { mExtents += amount * 0.5f; }
		public bool Contains(Vector3 p)
		{
			Vector3 a = min, b = max;
			return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
		}
		public bool Intersects(Bounds o)
		{
			Vector3 a = min, b = max, c = o.min, d = o.max;
			return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
		}
		public Vector3 ClosestPoint(Vector3 p) { return Vector3.Min(Vector3.Max(p, min), max); }
		public float SqrDistance(Vector3 p) { return (ClosestPoint(p) - p).sqrMagnitude; }
		public bool IntersectRay(Ray ray) { float d; return IntersectRay(ray, out d); }
		public bool IntersectRay(Ray ray, out float distance)
		{
			// slab test
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			Vector3 o = ray.origin, dir = ray.direction, mn = min, mx = max;
			distance = 0f;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(dir[i]) < 1e-12f) {
					if (o[i] < mn[i] || o[i] > mx[i]) return false;
				} else {
					float t1 = (mn[i] - o[i]) / dir[i], t2 = (mx[i] - o[i]) / dir[i];
					if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
					tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
					if (tmin > tmax) return false;
				}
			}
			if (tmax < 0) return false;
			distance = tmin < 0 ? 0f : tmin;
			return true;
		}
		public static bool operator ==(Bounds a, Bounds b) { return a.center == b.center && a.extents == b.extents; }
		public static bool operator !=(Bounds a, Bounds b) { return !(a == b); }
		public override bool Equals(object o) { return o is Bounds && this == (Bounds)o; }
		public override int GetHashCode() { return mCenter.GetHashCode() ^ (mExtents.GetHashCode() << 2); }
		public override string ToString() { return "Center: " + mCenter + ", Extents: " + mExtents; }
	}

	public struct Ray
	{
		Vector3 mOrigin, mDirection;
		public Ray(Vector3 origin, Vector3 direction) { mOrigin = origin; mDirection = direction.normalized; }
		public Vector3 origin { get { return mOrigin; } set { mOrigin = value; } }
		public Vector3 direction { get { return mDirection; } set { mDirection = value.normalized; } }
		public Vector3 GetPoint(float distance) { return mOrigin + mDirection * distance; }
		public override string ToString() { return "Origin: " + mOrigin + ", Dir: " + mDirection; }
	}

	public struct Plane
	{
		Vector3 mNormal; float mDistance;
		public Plane(Vector3 inNormal, Vector3 inPoint) { mNormal = inNormal.normalized; mDistance = -Vector3.Dot(mNormal, inPoint); }
		public Plane(Vector3 inNormal, float d) { mNormal = inNormal.normalized; mDistance = d; }
		public Plane(Vector3 a, Vector3 b, Vector3 c) { mNormal = Vector3.Cross(b - a, c - a).normalized; mDistance = -Vector3.Dot(mNormal, a); }
		public Vector3 normal { get { return mNormal; } set { mNormal = value; } }
		public float distance { get { return mDistance; } set { mDistance = value; } }
		public void SetNormalAndPosition(Vector3 n, Vector3 p) { mNormal = n.normalized; mDistance = -Vector3.Dot(mNormal, p); }
		public float GetDistanceToPoint(Vector3 p) { return Vector3.Dot(mNormal, p) + mDistance; }
		public bool GetSide(Vector3 p) { return GetDistanceToPoint(p) > 0f; }
		public bool SameSide(Vector3 a, Vector3 b) { return GetSide(a) == GetSide(b); }
		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, mNormal);
			float ndot = -Vector3.Dot(ray.origin, mNormal) - mDistance;
			if (Math.Abs(vdot) < 1e-12f) { enter = 0f; return false; }
			enter = ndot / vdot;
			return enter > 0f;
		}
	}

	public static class Mathf
	{
		public const float PI = 3.14159274f;
		public const float Infinity = float.PositiveInfinity;
		public const float NegativeInfinity = float.NegativeInfinity;
		public const float Deg2Rad = 0.0174532924f;
		public const float Rad2Deg = 57.29578f;
		public static readonly float Epsilon = float.Epsilon;
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Tan(float f) { return (float)Math.Tan(f); }
		public static float Asin(float f) { return (float)Math.Asin(f); }
		public static float Acos(float f) { return (float)Math.Acos(f); }
		public static float Atan(float f) { return (float)Math.Atan(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int v) { return Math.Abs(v); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static float Min(params float[] v) { if (v.Length == 0) return 0; float m = v[0]; foreach (float f in v) if (f < m) m = f; return m; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static int Min(params int[] v) { if (v.Length == 0) return 0; int m = v[0]; foreach (int f in v) if (f < m) m = f; return m; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static float Max(params float[] v) { if (v.Length == 0) return 0; float m = v[0]; foreach (float f in v) if (f > m) m = f; return m; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static int Max(params int[] v) { if (v.Length == 0) return 0; int m = v[0]; foreach (int f in v) if (f > m) m = f; return m; }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Exp(float p) { return (float)Math.Exp(p); }
		public static float Log(float f, float p) { return (float)Math.Log(f, p); }
		public static float Log(float f) { return (float)Math.Log(f); }
		public static float Log10(float f) { return (float)Math.Log10(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return v < 0f ? 0f : v > 1f ? 1f : v; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float LerpUnclamped(float a, float b, float t) { return a + (b - a) * t; }
		public static float LerpAngle(float a, float b, float t)
		{
			float d = Repeat(b - a, 360f);
			if (d > 180f) d -= 360f;
			return a + d * Clamp01(t);
		}
		public static float MoveTowards(float c, float target, float maxDelta) { return Math.Abs(target - c) <= maxDelta ? target : c + Sign(target - c) * maxDelta; }
		public static float MoveTowardsAngle(float c, float target, float maxDelta)
		{
			float d = DeltaAngle(c, target);
			if (-maxDelta < d && d < maxDelta) return target;
			return MoveTowards(c, c + d, maxDelta);
		}
		public static float SmoothStep(float from, float to, float t)
		{
			t = Clamp01(t);
			t = -2f * t * t * t + 3f * t * t;
			return to * t + from * (1f - t);
		}
		public static bool Approximately(float a, float b) { return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f); }
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
		}
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
		}
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			smoothTime = Max(0.0001f, smoothTime);
			float num = 2f / smoothTime;
			float x = num * deltaTime;
			float e = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float original = target;
			float maxChange = maxSpeed * smoothTime;
			change = Clamp(change, -maxChange, maxChange);
			target = current - change;
			float temp = (currentVelocity + num * change) * deltaTime;
			currentVelocity = (currentVelocity - num * temp) * e;
			float result = target + (change + temp) * e;
			if (original - current > 0f == result > original) {
				result = original;
				currentVelocity = (result - original) / deltaTime;
			}
			return result;
		}
		public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			target = current + DeltaAngle(current, target);
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, deltaTime);
		}
		public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
		{
			return SmoothDampAngle(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
		}
		public static float Repeat(float t, float length) { return t - Floor(t / length) * length; }
		public static float PingPong(float t, float length) { t = Repeat(t, length * 2f); return length - Math.Abs(t - length); }
		public static float InverseLerp(float a, float b, float v) { return a != b ? Clamp01((v - a) / (b - a)) : 0f; }
		public static float DeltaAngle(float current, float target) { float d = Repeat(target - current, 360f); if (d > 180f) d -= 360f; return d; }
		public static bool IsPowerOfTwo(int v) { return v > 0 && (v & (v - 1)) == 0; }
		public static int NextPowerOfTwo(int v) { int p = 1; while (p < v) p <<= 1; return p; }
		public static int ClosestPowerOfTwo(int v) { int n = NextPowerOfTwo(v); int l = n >> 1; return (v - l < n - v && l > 0) ? l : n; }
	}

	/// <summary>Unity's Random: Range(int, int) excludes max, Range(float, float) includes it. Seeded again by Host.Reset.</summary>
	public static class Random
	{
		internal static System.Random rng = new System.Random(12345);
		public static int seed { get { return mSeed; } set { mSeed = value; rng = new System.Random(value); } }
		static int mSeed = 12345;
		public static float value { get { return (float)rng.NextDouble(); } }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
		public static Vector3 onUnitSphere {
			get {
				Vector3 v;
				do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f || v.sqrMagnitude < 1e-6f);
				return v.normalized;
			}
		}
		public static Vector3 insideUnitSphere { get { return onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0); } }
		public static Vector2 insideUnitCircle {
			get { double a = rng.NextDouble() * Math.PI * 2, r = Math.Sqrt(rng.NextDouble()); return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r)); }
		}
		public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
		public static Quaternion rotationUniform { get { return rotation; } }
	}

	/// <summary>Layers: the built-in names, and a project layer for each new name asked (numbered from 8).</summary>
	public struct LayerMask
	{
		int mMask;
		public int value { get { return mMask; } set { mMask = value; } }
		public static implicit operator int(LayerMask m) { return m.mMask; }
		public static implicit operator LayerMask(int i) { LayerMask m = new LayerMask(); m.mMask = i; return m; }
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };
		public static int NameToLayer(string name)
		{
			if (string.IsNullOrEmpty(name)) return -1;
			int i = names.IndexOf(name);
			if (i >= 0) return i;
			if (names.Count >= 32) return -1;
			names.Add(name);
			return names.Count - 1;
		}
		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Count ? names[layer] ?? "" : ""; }
		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
			return m;
		}
	}
}
