// Stand-in for Unity's engine: Camera. Nothing is rendered; a camera maps points between world, viewport and the
// whole screen with a perspective or orthographic projection, and makes rays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;

		static IEnumerable<Camera> Enabled() { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled && c.gameObject.activeInHierarchy); }

		// Unity 4's main camera: the first enabled camera on an active object tagged "MainCamera".
		public static Camera main { get { return Enabled().FirstOrDefault(c => c.gameObject.tag == "MainCamera"); } }
		public static Camera mainCamera { get { return main; } }
		// By depth, the order Unity renders them in.
		public static Camera[] allCameras { get { return Enabled().OrderBy(c => c.depth).ToArray(); } }

		// Half the view's height at a distance in front (world units for orthographic; Unity's default 60 degrees
		// field of view), and the screen's aspect.
		float HalfHeight(float distance) { return orthographic ? orthographicSize : distance * (float)Math.Tan(Math.PI / 6.0); }
		static float Aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hh = HalfHeight(l.z);
			return new Vector3(0.5f + 0.5f * l.x / (hh * Aspect), 0.5f + 0.5f * l.y / hh, l.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float hh = HalfHeight(position.z);
			return transform.position + transform.rotation * new Vector3((position.x - 0.5f) * 2f * hh * Aspect, (position.y - 0.5f) * 2f * hh, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		// From the near plane through the point (along the view for orthographic).
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = ScreenToViewportPoint(position);
			Vector3 origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.rotation * Vector3.forward : ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane + 1f)) - origin;
			return new Ray(origin, dir);
		}
	}
}
