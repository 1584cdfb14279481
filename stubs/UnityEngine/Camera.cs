// Stand-in for Unity's engine: Camera. Nothing is rendered; a camera keeps its settings and maps points between
// world, viewport and screen (the core's Screen size) with a perspective or orthographic projection, and makes rays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }

	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public int eventMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
		public bool useOcclusionCulling = true;
		public bool hdr;
		Rect _rect = new Rect(0, 0, 1, 1);
		float _aspect = -1f;   // -1: from the pixel rect

		// The camera being rendered (set while a host renders one); Unity's Camera.current.
		public static Camera current;

		// Unity 4's main camera: the first enabled camera on an active object tagged "MainCamera".
		public static Camera main {
			get {
				foreach (Camera c in AllEnabled(false))
					if (c.gameObject.tag == "MainCamera")
						return c;
				return null;
			}
		}

		// The old name for Camera.main.
		public static Camera mainCamera { get { return main; } }

		public static Camera[] allCameras { get { return AllEnabled(true).ToArray(); } }
		public static int allCamerasCount { get { return AllEnabled(true).Count; } }

		static List<Camera> AllEnabled(bool byDepth)
		{
			List<Camera> list = new List<Camera>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Camera))) {
				Camera c = o as Camera;
				if (c != null && c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy)
					list.Add(c);
			}
			if (!byDepth)
				return list;
			// Stable by depth (the order Unity renders them in).
			List<Camera> sorted = new List<Camera>();
			foreach (Camera c in list) {
				int i = sorted.Count;
				while (i > 0 && sorted[i - 1].depth > c.depth)
					i--;
				sorted.Insert(i, c);
			}
			return sorted;
		}

		// Normalized viewport rect on the screen (clamped to 0..1 as Unity does).
		public Rect rect {
			get { return _rect; }
			set {
				float x0 = Clamp01(value.x), y0 = Clamp01(value.y);
				float x1 = Clamp01(value.x + value.width), y1 = Clamp01(value.y + value.height);
				_rect = new Rect(x0, y0, Math.Max(0f, x1 - x0), Math.Max(0f, y1 - y0));
			}
		}

		public Rect pixelRect {
			get {
				float w = Screen.width, h = Screen.height;
				return new Rect(_rect.x * w, _rect.y * h, _rect.width * w, _rect.height * h);
			}
			set {
				float w = Screen.width, h = Screen.height;
				rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
			}
		}

		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }

		public float aspect {
			get {
				if (_aspect > 0f)
					return _aspect;
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
			set { _aspect = value; }
		}

		public void ResetAspect() { _aspect = -1f; }

		public Vector3 velocity { get { return Vector3.zero; } }

		static float Clamp01(float v) { return v < 0f ? 0f : (v > 1f ? 1f : v); }

		// Half extents of the view at distance 1 (perspective) or in world units (orthographic).
		void HalfExtents(float distance, out float hw, out float hh)
		{
			if (orthographic) {
				hh = orthographicSize;
			}
			else {
				hh = distance * (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
			}
			hw = hh * aspect;
		}

		// World point to camera-local coordinates: x right, y up, z forward (distance in front of the camera).
		Vector3 ToLocal(Vector3 world)
		{
			return Quaternion.Inverse(transform.rotation) * (world - transform.position);
		}

		Vector3 FromLocal(Vector3 local)
		{
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = ToLocal(position);
			float hw, hh;
			if (orthographic)
				HalfExtents(1f, out hw, out hh);
			else {
				// A point in the camera plane has no projection; Unity gives infinities there too.
				HalfExtents(l.z, out hw, out hh);
			}
			float vx = 0.5f + 0.5f * l.x / hw;
			float vy = 0.5f + 0.5f * l.y / hh;
			return new Vector3(vx, vy, l.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float hw, hh;
			HalfExtents(position.z, out hw, out hh);
			Vector3 l = new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z);
			return FromLocal(l);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			float w = p.width > 0f ? p.width : 1f, h = p.height > 0f ? p.height : 1f;
			return new Vector3((position.x - p.x) / w, (position.y - p.y) / h, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		// A ray from the near plane through the viewport point (parallel to the view for orthographic).
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir;
			if (orthographic)
				dir = transform.rotation * new Vector3(0, 0, 1);
			else {
				Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
				dir = PhysicsMath.Normalized(far - origin);
			}
			return new Ray(origin, dir);
		}

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

		// Unity's camera-space convention: looks down -z.
		public Matrix4x4 worldToCameraMatrix {
			get {
				Matrix4x4 flip = Matrix4x4.Scale(new Vector3(1, 1, -1));
				return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
			}
		}

		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

		// OpenGL-style projection of this camera (what Unity reports before the platform's adjustments).
		public Matrix4x4 projectionMatrix {
			get {
				Matrix4x4 m = Matrix4x4.identity;
				float n = nearClipPlane, f = farClipPlane;
				if (orthographic) {
					float hh = orthographicSize, hw = hh * aspect;
					m.m00 = 1f / hw; m.m11 = 1f / hh;
					m.m22 = -2f / (f - n); m.m23 = -(f + n) / (f - n);
					m.m33 = 1f;
				}
				else {
					float t = 1f / (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
					m.m00 = t / aspect; m.m11 = t;
					m.m22 = -(f + n) / (f - n); m.m23 = -2f * f * n / (f - n);
					m.m32 = -1f; m.m33 = 0f;
				}
				return m;
			}
		}

		// Nothing is drawn; Render only makes this the current camera while its OnPostRender-style hooks
		// would run (none are called here).
		public void Render() {}

		public void CopyFrom(Camera other)
		{
			if (other == null)
				return;
			fieldOfView = other.fieldOfView;
			orthographic = other.orthographic;
			orthographicSize = other.orthographicSize;
			nearClipPlane = other.nearClipPlane;
			farClipPlane = other.farClipPlane;
			depth = other.depth;
			cullingMask = other.cullingMask;
			clearFlags = other.clearFlags;
			backgroundColor = other.backgroundColor;
			_rect = other._rect;
			_aspect = other._aspect;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
		}
	}
}
