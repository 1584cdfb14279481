using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// One input line, as a finger or a key would give it. Screen coordinates in pixels from the bottom left
/// (Input.mousePosition's), on the 960x640 screen unless the host sets another size.
///   tap x y                        down for one frame, then up
///   drag x1 y1 x2 y2 [frames]      down, moves in steps over frames (default 10), up
///   key name                       a KeyCode name (escape, space...), pressed and released
///   wait seconds                   runs frames for that much game time
///   tilt x y z                     the device's attitude (DINO_GYRO), Euler angles in degrees
///   show                           prints Screen()
/// </summary>
public static class Commands {
	
	public static bool Run (string line) {
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) {
			return true;
		}
		try {
			switch (w[0].ToLowerInvariant()) {
			case "tap":
				Vector2 p = new Vector2(F(w[1]), F(w[2]));
				Host.SetMouse(p, true);
				Host.Step();
				Host.SetMouse(p, false);
				Host.Step(2);
				return true;
			case "drag":
				Vector2 from = new Vector2(F(w[1]), F(w[2]));
				Vector2 to = new Vector2(F(w[3]), F(w[4]));
				int frames = w.Length > 5 ? int.Parse(w[5], CultureInfo.InvariantCulture) : 10;
				Host.SetMouse(from, true);
				Host.Step();
				for (int i = 1; i <= frames; i++) {
					Host.SetMouse(Vector2.Lerp(from, to, (float)i / frames), true);
					Host.Step();
				}
				Host.SetMouse(to, false);
				Host.Step(2);
				return true;
			case "key":
				Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
				Host.Step(3);
				return true;
			case "wait":
				Host.Wait(F(w[1]));
				return true;
			case "tilt":
				Host.GyroAttitude = Quaternion.Euler(F(w[1]), F(w[2]), F(w[3]));
				return true;
			case "show":
				Host.Out.Write(Screen());
				return true;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException) {
		}
		return false;
	}
	
	/// <summary>
	/// The loaded scene, the fade over it, the lights dimmed from day (the layouts' intensity 1), the full-screen dark
	/// drawn in the frame, the active widgets (text, sprite or texture, effective alpha, screen position) and the names
	/// of the active root objects.
	/// </summary>
	public static string Screen () {
		StringBuilder s = new StringBuilder();
		s.Append("scene ").Append(Host.LoadedScene).Append('\n');
		if (CameraFade.instance != null && CameraFade.instance.alpha > 0f) {
			s.AppendFormat(CultureInfo.InvariantCulture, "  fade alpha {0:0.##}\n", CameraFade.instance.alpha);
		}
		foreach (Light l in UnityEngine.Object.FindObjectsOfType<Light>()) {
			if (l.intensity != 1f) {
				s.AppendFormat(CultureInfo.InvariantCulture, "  light {0} intensity {1:0.##}\n", l.name, l.intensity);
			}
		}
		if (GL.Drawn != null) {
			s.AppendFormat(CultureInfo.InvariantCulture, "  dark alpha {0:0.##}\n", GL.Drawn.Value.a);
		}
		foreach (UIWidget w in UnityEngine.Object.FindObjectsOfType<UIWidget>()) {
			if (!w.enabled) {
				continue;
			}
			string what;
			if (w is UILabel) {
				what = "label \"" + ((UILabel)w).text + "\"";
			}
			else if (w is UISprite) {
				what = "sprite " + ((UISprite)w).spriteName;
			}
			else if (w is UITexture) {
				Texture t = ((UITexture)w).mainTexture;
				what = "texture " + (t != null ? t.name : "-");
			}
			else {
				what = "widget";
			}
			Vector2 at = ScreenPosition(w.transform);
			s.AppendFormat(CultureInfo.InvariantCulture, "  {0} {1} alpha {2:0.##} at {3:0},{4:0}\n", w.name, what, w.alpha, at.x, at.y);
		}
		List<string> roots = new List<string>();
		foreach (GameObject g in UnityEngine.Object.FindObjectsOfType<GameObject>()) {
			if (g.transform.parent == null) {
				roots.Add(g.name);
			}
		}
		s.Append("objects ").Append(string.Join(", ", roots)).Append('\n');
		return s.ToString();
	}
	
	static Vector2 ScreenPosition (Transform t) {
		Camera cam = t.GetComponentInParent<Camera>();
		if (cam == null) {
			cam = Camera.main;
		}
		if (cam == null) {
			return new Vector2(t.position.x, t.position.y);
		}
		Vector3 p = cam.WorldToScreenPoint(t.position);
		return new Vector2(p.x, p.y);
	}
	
	static float F (string v) {
		return float.Parse(v, CultureInfo.InvariantCulture);
	}
}
