// Stand-in for Unity's engine: rendering placeholders (renderers, Material, Shader, textures, Mesh, MeshFilter, Light,
// RenderSettings), particles, Gizmos, GL and Handheld. Nothing is drawn: each keeps the values it is given, meshes
// keep their vertices for their bounds, and Gizmos/GL/Handheld keep what they were asked to do.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// No shader files: every name is found.
	public sealed class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public int width;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; }
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color> { { "_Color", Color.white } };
		int queue = -1;
		public Shader shader;
		public Texture mainTexture;
		internal Renderer instanceOf;   // the renderer whose own copy this is

		public Material(Shader shader) { this.shader = shader; }

		// Built from shader source text: the shader is the first quoted name in it.
		public Material(string contents)
		{
			string[] parts = contents.Split('"');
			shader = Shader.Find(parts.Length > 1 ? parts[1] : "Custom");
		}

		public Color color {
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		// -1: the shader's queue (Geometry, 2000).
		public int renderQueue {
			get { return queue >= 0 ? queue : 2000; }
			set { queue = value; }
		}

		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : new Color(0, 0, 0, 0);
		}

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }

		public bool SetPass(int pass) { return pass == 0; }

		internal override Object CloneAsset()
		{
			Material m = (Material)base.CloneAsset();
			m.colors = new Dictionary<string, Color>(colors);
			m.instanceOf = null;
			return m;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] shared = new Material[0];

		public Material sharedMaterial {
			get { return shared.Length > 0 ? shared[0] : null; }
			set {
				Material[] m = shared.Length > 0 ? (Material[])shared.Clone() : new Material[1];
				m[0] = value;
				shared = m;
			}
		}

		public Material[] sharedMaterials {
			get { return (Material[])shared.Clone(); }
			set { shared = (Material[])value.Clone(); }
		}

		// As in Unity, reading materials gives this renderer its own copies ("<name> (Instance)") the first time.
		public Material[] materials {
			get {
				Material[] m = (Material[])shared.Clone();
				for (int i = 0; i < m.Length; i++)
					if (m[i] != null && !ReferenceEquals(m[i].instanceOf, this)) {
						Material copy = (Material)m[i].CloneAsset();
						copy.name = m[i].name + " (Instance)";
						copy.instanceOf = this;
						m[i] = copy;
					}
				shared = m;
				return (Material[])m.Clone();
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public bool updateWhenOffscreen;
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public sealed class Mesh : Object
	{
		internal Vector3[] vertices = new Vector3[0];
		internal Bounds bounds;

		void Set(Vector3[] v)
		{
			vertices = v;
			bounds = new Bounds(v.Length > 0 ? v[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 p in v)
				bounds.Encapsulate(p);
		}

		// Every instance's vertices taken through its matrix.
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> v = new List<Vector3>();
			foreach (CombineInstance ci in combine)
				if (ci.mesh != null)
					foreach (Vector3 p in ci.mesh.vertices)
						v.Add(ci.transform.MultiplyPoint3x4(p));
			Set(v.ToArray());
		}

		// A unit cube centred on the origin (the placeholder the host gives to art).
		public static Mesh CreateCube(string name)
		{
			Mesh m = new Mesh { name = name };
			Vector3[] v = new Vector3[8];
			for (int i = 0; i < 8; i++)
				v[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
			m.Set(v);
			return m;
		}
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;

		public Mesh mesh {
			get { return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public enum LightType { Directional = 1, Point = 2 }

	public sealed class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public float intensity = 1f;
	}

	public sealed class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	// Plays from the start (playOnAwake) until stopped; no particles are made.
	public sealed class ParticleSystem : Component
	{
		[NonSerialized] bool stopped;

		public bool isPlaying { get { return !stopped; } }
		public void Play() { stopped = false; }
		public void Stop() { stopped = true; }
	}

	public sealed class ParticleEmitter : Component
	{
		public Vector3 localVelocity;
	}

	public enum FullScreenMovieControlMode { CancelOnInput = 2 }
	public enum FullScreenMovieScalingMode { AspectFit = 1 }

	// The phone: a full-screen movie is announced and counted and returns at once (there is no player).
	public sealed class Handheld
	{
		public static string lastMovie;
		public static int movieCount;

		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			lastMovie = path;
			movieCount++;
			Host.Out.WriteLine("video: " + path);
			return true;
		}
	}

	// Gizmos are drawn by the editor; here every call is recorded.
	public sealed class Gizmos
	{
		public sealed class Call
		{
			public string kind;          // "WireCube", "WireSphere"
			internal Vector3 center;     // in the space of matrix
			internal Matrix4x4 matrix;
			public Vector3 size;
			public float radius;
			public Color color;
			public Vector3 worldCenter { get { return matrix.MultiplyPoint3x4(center); } }
		}

		public static readonly List<Call> Calls = new List<Call>();
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		static void Add(string kind, Vector3 center, Vector3 size, float radius)
		{
			Calls.Add(new Call { kind = kind, center = center, size = size, radius = radius, color = color, matrix = matrix });
		}

		public static void DrawWireCube(Vector3 center, Vector3 size) { Add("WireCube", center, size, 0f); }
		public static void DrawWireSphere(Vector3 center, float radius) { Add("WireSphere", center, Vector3.one * (2f * radius), radius); }
	}

	// Low-level drawing: nothing is drawn; the colour, the ortho flag (pushed and popped), the primitive being built and the frame of the last one ended are kept.
	public sealed class GL
	{
		public const int QUADS = 7;
		internal static UnityEngine.Color color = UnityEngine.Color.white;
		internal static bool ortho;
		internal static int mode = -1;
		internal static readonly List<Vector3> vertices = new List<Vector3>();
		static int endFrame = -1;
		static readonly Stack<bool> stack = new Stack<bool>();

		public static void Color(UnityEngine.Color c) { color = c; }
		public static void PushMatrix() { stack.Push(ortho); }
		public static void PopMatrix() { ortho = stack.Count > 0 && stack.Pop(); }
		public static void LoadOrtho() { ortho = true; }

		public static void Begin(int primitive)
		{
			mode = primitive;
			vertices.Clear();
		}

		public static void Vertex3(float x, float y, float z) { vertices.Add(new Vector3(x, y, z)); }
		public static void End() { mode = -1; endFrame = Time.frameCount; }
		// the colour of a primitive ended in the frame just run, else null (what the host shows)
		public static UnityEngine.Color? Drawn { get { return endFrame == Time.frameCount ? color : (UnityEngine.Color?)null; } }

		internal static void Reset()
		{
			color = UnityEngine.Color.white;
			ortho = false;
			mode = -1;
			endFrame = -1;
			vertices.Clear();
			stack.Clear();
		}
	}
}
