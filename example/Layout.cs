using UnityEngine;

/// <summary>
/// What the scene layouts share: placed objects, placeholder cubes, NGUI widgets and buttons, silent sounds.
/// </summary>
public static class Layout {
	
	public static GameObject Obj (string name, GameObject parent, float x, float y, float z) {
		GameObject g = new GameObject(name);
		if (parent != null) {
			g.transform.parent = parent.transform;
			g.layer = parent.layer;
		}
		g.transform.localPosition = new Vector3(x, y, z);
		g.transform.localScale = Vector3.one;
		return g;
	}
	
	/// <summary>The placeholder for a model: a unit cube.</summary>
	public static GameObject Cube (GameObject g) {
		g.AddComponent<MeshFilter>().sharedMesh = Mesh.CreateCube("cube");
		g.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		return g;
	}
	
	public static T Widget<T> (string name, GameObject parent, float x, float y, float z = 0) where T : UIWidget {
		return Obj(name, parent, x, y, z).AddComponent<T>();
	}
	
	/// <summary>A collider of w x h pixels: what NGUI's camera finds under the finger.</summary>
	public static GameObject Button (Component c, float w, float h) {
		return Button(c.gameObject, w, h);
	}
	
	public static GameObject Button (GameObject g, float w, float h) {
		g.AddComponent<BoxCollider>().size = new Vector3(w, h, 1f);
		return g;
	}
	
	/// <summary>A silent source that plays only when the scripts ask (no clip when clip is null).</summary>
	public static AudioSource Audio (GameObject g, string clip, float length) {
		AudioSource source = g.AddComponent<AudioSource>();
		source.playOnAwake = false;
		if (clip != null) {
			source.clip = AudioClip.CreateSilent(clip, length);
		}
		return source;
	}
}
