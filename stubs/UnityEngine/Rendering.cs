// Stand-in for Unity's engine: rendering placeholders (Renderer, MeshRenderer, SkinnedMeshRenderer, Material, Shader,
// Texture, Texture2D, Mesh, MeshFilter, CombineInstance, Light, RenderSettings), particles (ParticleSystem,
// ParticleEmitter), Gizmos, GL and Handheld (full-screen movie, vibration). Nothing is drawn: each keeps the values it
// is given, meshes keep their geometry and bounds, renderers report bounds from their mesh and transform, particles
// are counted on simulated time, and Gizmos/GL/Handheld record what they were asked to do.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		internal static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		public Shader() {}
		public Shader(string shaderName) { name = shaderName; }

		// Unity finds shaders by name; this stand-in has no shader files, so every name is "found" and the
		// same name gives the same Shader.
		public static Shader Find(string name)
		{
			if (name == null)
				return null;
			Shader s;
			if (!found.TryGetValue(name, out s) || s == null) {
				s = new Shader(name);
				found[name] = s;
			}
			return s;
		}

		public bool isSupported { get { return true; } }
		public int renderQueue = 2000;
	}

	public class Texture : Object
	{
		public int width;
		public int height;
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
		public int anisoLevel = 1;
	}

	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) {}
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			pixels = new Color[Math.Max(0, width * height)];
		}

		public TextureFormat format;

		// A blank placeholder texture with a name (what the host gives for art).
		public static Texture2D CreateBlank(string name, int width, int height)
		{
			Texture2D t = new Texture2D(width, height);
			t.name = name;
			return t;
		}

		public Color GetPixel(int x, int y)
		{
			if (pixels.Length == 0)
				return new Color(0, 0, 0, 0);
			x = Math.Min(Math.Max(x, 0), width - 1);
			y = Math.Min(Math.Max(y, 0), height - 1);
			return pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color c)
		{
			if (x < 0 || y < 0 || x >= width || y >= height)
				return;
			pixels[y * width + x] = c;
		}

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }

		public void SetPixels(Color[] colors)
		{
			if (colors != null && colors.Length == pixels.Length)
				Array.Copy(colors, pixels, pixels.Length);
		}

		internal override Object CloneAsset()
		{
			Texture2D t = (Texture2D)base.CloneAsset();
			t.pixels = (Color[])pixels.Clone();
			return t;
		}

		public void Apply() {}
		public void Apply(bool updateMipmaps) {}
	}

	public class Material : Object
	{
		Shader _shader;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		int _renderQueue = -1;
		// The renderer that owns this material as its instance (Renderer.material / materials).
		internal Renderer instanceOf;

		public Material(Shader shader)
		{
			_shader = shader;
			colors["_Color"] = Color.white;
		}

		// Unity 4 can build a material from shader source text; the shader's name is read from it.
		public Material(string contents)
		{
			string n = "Custom";
			if (contents != null) {
				int i = contents.IndexOf('"');
				int j = i >= 0 ? contents.IndexOf('"', i + 1) : -1;
				if (i >= 0 && j > i)
					n = contents.Substring(i + 1, j - i - 1);
			}
			_shader = new Shader(n);
			colors["_Color"] = Color.white;
		}

		public Material(Material source)
		{
			if (source != null) {
				name = source.name;
				_shader = source._shader;
				foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
				foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
				foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
				_renderQueue = source._renderQueue;
				passes = source.passes;
			}
			else
				colors["_Color"] = Color.white;
		}

		public Shader shader {
			get { return _shader; }
			set { _shader = value; }
		}

		public Color color {
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture {
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset = new Vector2(0, 0);
		public Vector2 mainTextureScale = new Vector2(1, 1);

		// -1 means "the shader's queue", as in Unity.
		public int renderQueue {
			get { return _renderQueue >= 0 ? _renderQueue : (_shader != null ? _shader.renderQueue : 2000); }
			set { _renderQueue = value; }
		}

		public int passes = 1;
		public int lastPassSet = -1;

		public bool HasProperty(string propertyName)
		{
			return colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
		}

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : new Color(0, 0, 0, 0);
		}

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName)
		{
			float f;
			return floats.TryGetValue(propertyName, out f) ? f : 0f;
		}

		public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}

		// Would make this material's pass current for GL drawing; here it only records the pass.
		public bool SetPass(int pass)
		{
			lastPassSet = pass;
			GL.currentMaterial = this;
			return pass >= 0 && pass < passes;
		}

		// Instantiate(material): a copy with its own properties.
		internal override Object CloneAsset()
		{
			Material m = (Material)base.CloneAsset();
			m.colors = new Dictionary<string, Color>(colors);
			m.floats = new Dictionary<string, float>(floats);
			m.textures = new Dictionary<string, Texture>(textures);
			m.instanceOf = null;
			return m;
		}

		public void CopyPropertiesFromMaterial(Material mat)
		{
			if (mat == null)
				return;
			foreach (var kv in mat.colors) colors[kv.Key] = kv.Value;
			foreach (var kv in mat.floats) floats[kv.Key] = kv.Value;
			foreach (var kv in mat.textures) textures[kv.Key] = kv.Value;
		}
	}

	public class Renderer : Component
	{
		Material[] _shared = new Material[0];
		bool _enabled = true;

		public bool enabled {
			get { return _enabled; }
			set { _enabled = value; }
		}

		public bool castShadows = true;
		public bool receiveShadows = true;
		public int lightmapIndex = -1;
		public int sortingOrder;

		// Rendered when enabled on an active object (no frustum test: nothing is drawn).
		public bool isVisible {
			get { return _enabled && gameObject != null && gameObject.activeInHierarchy; }
		}

		public Material sharedMaterial {
			get { return _shared.Length > 0 ? _shared[0] : null; }
			set {
				if (_shared.Length == 0)
					_shared = new Material[1];
				else
					_shared = (Material[])_shared.Clone();
				_shared[0] = value;
			}
		}

		public Material[] sharedMaterials {
			get { return (Material[])_shared.Clone(); }
			set { _shared = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		// As in Unity, reading material(s) gives this renderer its own copies of the shared materials
		// (named "<name> (Instance)") the first time, and those copies afterwards.
		public Material material {
			get {
				if (_shared.Length == 0)
					return null;
				MakeInstances();
				return _shared[0];
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials {
			get {
				MakeInstances();
				return (Material[])_shared.Clone();
			}
			set { sharedMaterials = value; }
		}

		void MakeInstances()
		{
			Material[] m = null;
			for (int i = 0; i < _shared.Length; i++) {
				Material src = _shared[i];
				if (src == null || ReferenceEquals(src.instanceOf, this))
					continue;
				if (m == null)
					m = (Material[])_shared.Clone();
				Material inst = new Material(src);
				inst.name = src.name + " (Instance)";
				inst.instanceOf = this;
				m[i] = inst;
			}
			if (m != null)
				_shared = m;
		}

		// Local bounds of what this renderer draws (the MeshFilter's mesh for a MeshRenderer).
		internal virtual Mesh RenderedMesh()
		{
			MeshFilter mf = GetComponent<MeshFilter>();
			return mf != null ? mf.sharedMesh : null;
		}

		public Bounds bounds {
			get {
				Mesh m = RenderedMesh();
				if (m == null)
					return new Bounds(transform.position, Vector3.zero);
				return PhysicsMath.TransformBounds(transform, m.bounds);
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform rootBone;
		public Transform[] bones = new Transform[0];
		public bool updateWhenOffscreen;

		internal override Mesh RenderedMesh() { return sharedMesh; }

		public void BakeMesh(Mesh mesh)
		{
			if (mesh == null || sharedMesh == null)
				return;
			mesh.CopyFrom(sharedMesh);
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public sealed class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		Vector3[] _normals = new Vector3[0];
		Vector2[] _uv = new Vector2[0];
		Vector2[] _uv2 = new Vector2[0];
		Color[] _colors = new Color[0];
		Vector4[] _tangents = new Vector4[0];
		int[] _triangles = new int[0];
		Bounds _bounds;
		// The MeshFilter whose own instance this mesh is (MeshFilter.mesh).
		internal MeshFilter instanceOf;

		public Mesh() {}

		public Vector3[] vertices {
			get { return (Vector3[])_vertices.Clone(); }
			set {
				_vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
				RecalculateBounds();
			}
		}

		public Vector3[] normals {
			get { return (Vector3[])_normals.Clone(); }
			set { _normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public Vector2[] uv {
			get { return (Vector2[])_uv.Clone(); }
			set { _uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		public Vector2[] uv2 {
			get { return (Vector2[])_uv2.Clone(); }
			set { _uv2 = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		public Color[] colors {
			get { return (Color[])_colors.Clone(); }
			set { _colors = value == null ? new Color[0] : (Color[])value.Clone(); }
		}

		public Vector4[] tangents {
			get { return (Vector4[])_tangents.Clone(); }
			set { _tangents = value == null ? new Vector4[0] : (Vector4[])value.Clone(); }
		}

		public int[] triangles {
			get { return (int[])_triangles.Clone(); }
			set { _triangles = value == null ? new int[0] : (int[])value.Clone(); }
		}

		public int vertexCount { get { return _vertices.Length; } }
		public int subMeshCount { get { return 1; } set {} }

		public Bounds bounds {
			get { return _bounds; }
			set { _bounds = value; }
		}

		internal Vector3[] RawVertices { get { return _vertices; } }
		internal int[] RawTriangles { get { return _triangles; } }

		public void RecalculateBounds()
		{
			if (_vertices.Length == 0) {
				_bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 min = _vertices[0], max = _vertices[0];
			for (int i = 1; i < _vertices.Length; i++) {
				Vector3 v = _vertices[i];
				min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
				max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
			}
			_bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[_vertices.Length];
			for (int t = 0; t + 2 < _triangles.Length; t += 3) {
				int a = _triangles[t], b = _triangles[t + 1], c = _triangles[t + 2];
				if (a >= n.Length || b >= n.Length || c >= n.Length)
					continue;
				Vector3 fn = PhysicsMath.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
				n[a] += fn; n[b] += fn; n[c] += fn;
			}
			for (int i = 0; i < n.Length; i++)
				n[i] = PhysicsMath.Normalized(n[i]);
			_normals = n;
		}

		public void Optimize() {}

		public void Clear()
		{
			_vertices = new Vector3[0];
			_normals = new Vector3[0];
			_uv = new Vector2[0];
			_uv2 = new Vector2[0];
			_colors = new Color[0];
			_tangents = new Vector4[0];
			_triangles = new int[0];
			_bounds = new Bounds(Vector3.zero, Vector3.zero);
		}

		internal void CopyFrom(Mesh m)
		{
			_vertices = (Vector3[])m._vertices.Clone();
			_normals = (Vector3[])m._normals.Clone();
			_uv = (Vector2[])m._uv.Clone();
			_uv2 = (Vector2[])m._uv2.Clone();
			_colors = (Color[])m._colors.Clone();
			_tangents = (Vector4[])m._tangents.Clone();
			_triangles = (int[])m._triangles.Clone();
			_bounds = m._bounds;
		}

		internal override Object CloneAsset()
		{
			Mesh m = (Mesh)base.CloneAsset();
			m.CopyFrom(this);
			m.instanceOf = null;
			return m;
		}

		internal Mesh Copy()
		{
			Mesh m = new Mesh();
			m.CopyFrom(this);
			m.name = name;
			return m;
		}

		public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }

		// Appends every instance's mesh, its vertices (and normals) taken through the instance's matrix.
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> v = new List<Vector3>();
			List<Vector3> n = new List<Vector3>();
			List<Vector2> uv0 = new List<Vector2>();
			List<int> tri = new List<int>();
			bool allNormals = true, allUv = true;
			if (combine != null) {
				foreach (CombineInstance ci in combine) {
					if (ci.mesh == null)
						continue;
					Mesh m = ci.mesh;
					int baseIndex = v.Count;
					for (int i = 0; i < m._vertices.Length; i++)
						v.Add(useMatrices ? ci.transform.MultiplyPoint3x4(m._vertices[i]) : m._vertices[i]);
					if (m._normals.Length == m._vertices.Length) {
						for (int i = 0; i < m._normals.Length; i++)
							n.Add(useMatrices ? PhysicsMath.Normalized(ci.transform.MultiplyVector(m._normals[i])) : m._normals[i]);
					}
					else
						allNormals = false;
					if (m._uv.Length == m._vertices.Length)
						uv0.AddRange(m._uv);
					else
						allUv = false;
					for (int i = 0; i < m._triangles.Length; i++)
						tri.Add(m._triangles[i] + baseIndex);
				}
			}
			Clear();
			_vertices = v.ToArray();
			if (allNormals) _normals = n.ToArray();
			if (allUv) _uv = uv0.ToArray();
			_triangles = tri.ToArray();
			RecalculateBounds();
		}

		// A unit cube centred on the origin (the placeholder mesh the host gives to art).
		public static Mesh CreateCube(string name)
		{
			Mesh m = new Mesh();
			m.name = name;
			Vector3[] c = {
				new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(0.5f, -0.5f, -0.5f), new Vector3(0.5f, 0.5f, -0.5f), new Vector3(-0.5f, 0.5f, -0.5f),
				new Vector3(-0.5f, -0.5f, 0.5f), new Vector3(0.5f, -0.5f, 0.5f), new Vector3(0.5f, 0.5f, 0.5f), new Vector3(-0.5f, 0.5f, 0.5f)
			};
			m._vertices = c;
			m._triangles = new int[] {
				0, 2, 1, 0, 3, 2,   4, 5, 6, 4, 6, 7,   0, 1, 5, 0, 5, 4,
				3, 7, 6, 3, 6, 2,   0, 4, 7, 0, 7, 3,   1, 2, 6, 1, 6, 5
			};
			Vector2[] uvs = new Vector2[8];
			for (int i = 0; i < 8; i++)
				uvs[i] = new Vector2(c[i].x + 0.5f, c[i].y + 0.5f);
			m._uv = uvs;
			m.RecalculateNormals();
			m.RecalculateBounds();
			return m;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh _mesh;

		public Mesh sharedMesh {
			get { return _mesh; }
			set { _mesh = value; }
		}

		// As in Unity, reading mesh gives this filter its own copy of a shared mesh the first time.
		public Mesh mesh {
			get {
				if (_mesh == null)
					return null;
				if (!ReferenceEquals(_mesh.instanceOf, this)) {
					Mesh copy = _mesh.Copy();
					copy.name = _mesh.name + " Instance";
					copy.instanceOf = this;
					_mesh = copy;
				}
				return _mesh;
			}
			set {
				_mesh = value;
				if (value != null)
					value.instanceOf = this;
			}
		}
	}

	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

	public sealed class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
		public float spotAngle = 30f;
		public LightShadows shadows = LightShadows.None;
		public float shadowStrength = 1f;
		public int cullingMask = -1;
		public Texture cookie;
	}

	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public sealed class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static bool fog;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogDensity = 0.01f;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static float fogStartDistance = 0f;
		public static float fogEndDistance = 300f;
		public static Material skybox;
		public static float haloStrength = 0.5f;
		public static float flareStrength = 1f;
	}
}

namespace UnityEngine
{
	// Particles are counted, not simulated: each emitted particle lives for its lifetime on simulated time.
	internal sealed class ParticleClock
	{
		public bool decided;          // playOnAwake applied
		public bool emitting;         // emission running (Play until Stop, or the duration for a non-looping system)
		public bool paused;
		public bool decidedStop;      // stopped by Stop() (the particles still alive no longer count as playing)
		public float playStart;
		public float lastTime = float.NaN;
		public float carry;           // fractional particles owed by the rate
		public readonly Queue<float> deaths = new Queue<float>();   // Time.time at which each live particle dies

		public void Advance(float now, float rate, float lifetime, int max, float duration, bool loop)
		{
			if (float.IsNaN(lastTime) || now < lastTime)
				lastTime = now;
			float dt = now - lastTime;
			lastTime = now;
			if (paused)
				return;
			if (emitting && dt > 0f) {
				float until = now;
				if (!loop && now > playStart + duration)
					until = Math.Max(now - dt, playStart + duration);
				float span = Math.Max(0f, until - (now - dt));
				carry += rate * span;
				int n = (int)carry;
				carry -= n;
				for (int i = 0; i < n; i++)
					Add(now, lifetime, max);
				if (!loop && now >= playStart + duration)
					emitting = false;
			}
			while (deaths.Count > 0 && deaths.Peek() <= now)
				deaths.Dequeue();
		}

		public void Add(float now, float lifetime, int max)
		{
			if (deaths.Count >= max)
				return;
			deaths.Enqueue(now + lifetime);
		}
	}

	public sealed class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		public float startLifetime = 5f;
		public float startSpeed = 5f;
		public float startSize = 1f;
		public float startRotation;
		public Color startColor = Color.white;
		public float startDelay;
		public float gravityModifier;
		public float playbackSpeed = 1f;
		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public bool enableEmission = true;
		public int maxParticles = 1000;
		public int randomSeed;
		public float time;

		Owned<ParticleClock> clock;

		void Awake() { C(); }

		ParticleClock C()
		{
			ParticleClock c = Owned<ParticleClock>.Get(ref clock, this);
			if (!c.decided) {
				c.decided = true;
				if (playOnAwake) {
					c.emitting = true;
					c.playStart = Time.time;
				}
			}
			c.Advance(Time.time, enableEmission ? emissionRate * playbackSpeed : 0f, startLifetime, maxParticles, duration, loop);
			time = c.emitting ? Time.time - c.playStart : time;
			return c;
		}

		List<ParticleSystem> Systems(bool withChildren)
		{
			List<ParticleSystem> list = new List<ParticleSystem>();
			if (withChildren)
				list.AddRange(GetComponentsInChildren<ParticleSystem>());
			if (!list.Contains(this))
				list.Insert(0, this);
			return list;
		}

		public bool isPlaying { get { ParticleClock c = C(); return !c.paused && (c.emitting || c.deaths.Count > 0 && !c.decidedStop); } }
		public bool isStopped { get { ParticleClock c = C(); return !c.emitting && c.deaths.Count == 0 && !c.paused; } }
		public bool isPaused { get { return C().paused; } }
		public int particleCount { get { return C().deaths.Count; } }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) {
				ParticleClock c = ps.C();
				if (c.paused) {
					c.paused = false;
					continue;
				}
				if (!c.emitting) {
					c.emitting = true;
					c.decidedStop = false;
					c.playStart = Time.time;
					c.carry = 0f;
				}
			}
		}

		// Stops emitting; live particles fade out over their lifetime.
		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) {
				ParticleClock c = ps.C();
				c.emitting = false;
				c.paused = false;
				c.decidedStop = true;
			}
		}

		public void Pause() { Pause(true); }
		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
				ps.C().paused = true;
		}

		public void Clear() { Clear(true); }
		public void Clear(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
				ps.C().deaths.Clear();
		}

		public void Emit(int count)
		{
			ParticleClock c = C();
			for (int i = 0; i < count; i++)
				c.Add(Time.time, startLifetime, maxParticles);
		}

		public void Simulate(float t) { Simulate(t, true, true); }
		public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) {
				ParticleClock c = ps.C();
				if (restart)
					c.deaths.Clear();
				int n = (int)(ps.emissionRate * Math.Min(t, ps.loop ? t : ps.duration));
				for (int i = 0; i < n; i++)
					c.Add(Time.time, ps.startLifetime, ps.maxParticles);
				c.paused = true;
			}
		}

		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) {
				ParticleClock c = ps.C();
				if (c.emitting || c.deaths.Count > 0)
					return true;
			}
			return false;
		}
	}

	public sealed class ParticleEmitter : Component
	{
		public bool emit = true;
		bool _enabled = true;
		public float minSize = 0.1f;
		public float maxSize = 0.1f;
		public float minEnergy = 3f;
		public float maxEnergy = 3f;
		public float minEmission = 50f;
		public float maxEmission = 50f;
		public float emitterVelocityScale = 0.05f;
		public Vector3 worldVelocity;
		public Vector3 localVelocity;
		public Vector3 rndVelocity;
		public bool useWorldSpace = true;
		public bool rndRotation;
		public float angularVelocity;
		public float rndAngularVelocity;

		Owned<ParticleClock> clock;

		public bool enabled {
			get { return _enabled; }
			set { _enabled = value; }
		}

		ParticleClock C()
		{
			ParticleClock c = Owned<ParticleClock>.Get(ref clock, this);
			c.decided = true;
			c.emitting = emit && _enabled && gameObject != null && gameObject.activeInHierarchy;
			c.Advance(Time.time, c.emitting ? (minEmission + maxEmission) * 0.5f : 0f, (minEnergy + maxEnergy) * 0.5f, 10000, 0f, true);
			return c;
		}

		public int particleCount { get { return C().deaths.Count; } }

		public void Emit() { Emit((int)Math.Round((minEmission + maxEmission) * 0.5f)); }

		public void Emit(int count)
		{
			ParticleClock c = C();
			for (int i = 0; i < count; i++)
				c.Add(Time.time, (minEnergy + maxEnergy) * 0.5f, 10000);
		}

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			C().Add(Time.time, energy, 10000);
		}

		public void ClearParticles() { C().deaths.Clear(); }
	}

	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
	public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

	// The phone: a full-screen movie is announced and returns at once (there is no player); vibrations are counted.
	public sealed class Handheld
	{
		public static string lastMovie;
		public static int movieCount;
		public static int vibrations;
		public static bool use32BitDisplayBuffer = true;

		public static bool PlayFullScreenMovie(string path) { return PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit); }
		public static bool PlayFullScreenMovie(string path, Color bgColor) { return PlayFullScreenMovie(path, bgColor, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit); }
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit); }

		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			lastMovie = path;
			movieCount++;
			Host.Out.WriteLine("video: " + path);
			return true;
		}

		public static void Vibrate() { vibrations++; }
		public static void StartActivityIndicator() {}
		public static void StopActivityIndicator() {}
		public static void ClearShaderCache() {}
	}

	// Gizmos are drawn by the editor; here every call is recorded so an editor-only script's drawing can be seen.
	public sealed class Gizmos
	{
		public sealed class Call
		{
			public string kind;          // "WireCube", "Cube", "WireSphere", "Sphere", "Line", "Ray", "Icon"
			public Vector3 center;       // in the space of `matrix` (Line/Ray: from)
			public Vector3 size;         // cubes: size; spheres: radius in x; Line/Ray: to / direction
			public float radius;
			public Color color;
			public Matrix4x4 matrix;
			public Vector3 worldCenter { get { return matrix.MultiplyPoint3x4(center); } }
			public override string ToString() { return kind + " " + worldCenter + " " + (radius > 0f ? "r=" + radius : size.ToString()) + " " + color; }
		}

		public static readonly List<Call> Calls = new List<Call>();
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		static void Add(string kind, Vector3 center, Vector3 size, float radius)
		{
			Call c = new Call();
			c.kind = kind;
			c.center = center;
			c.size = size;
			c.radius = radius;
			c.color = color;
			c.matrix = matrix;
			Calls.Add(c);
		}

		public static void DrawWireCube(Vector3 center, Vector3 size) { Add("WireCube", center, size, 0f); }
		public static void DrawCube(Vector3 center, Vector3 size) { Add("Cube", center, size, 0f); }
		public static void DrawWireSphere(Vector3 center, float radius) { Add("WireSphere", center, new Vector3(radius, radius, radius) * 2f, radius); }
		public static void DrawSphere(Vector3 center, float radius) { Add("Sphere", center, new Vector3(radius, radius, radius) * 2f, radius); }
		public static void DrawLine(Vector3 from, Vector3 to) { Add("Line", from, to, 0f); }
		public static void DrawRay(Vector3 from, Vector3 direction) { Add("Ray", from, direction, 0f); }
		public static void DrawRay(Ray r) { Add("Ray", r.origin, r.direction, 0f); }
		public static void DrawIcon(Vector3 center, string name) { Add("Icon:" + name, center, new Vector3(0, 0, 0), 0f); }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { DrawIcon(center, name); }
		public static void DrawGUITexture(Rect screenRect, Texture texture) { Add("GUITexture", new Vector3(screenRect.x, screenRect.y, 0), new Vector3(screenRect.width, screenRect.height, 0), 0f); }
		public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { Add("Frustum", center, new Vector3(fov, maxRange, minRange), 0f); }
	}

	// Low-level drawing: no-ops that keep their state; each finished primitive is recorded for the frame.
	public sealed class GL
	{
		public const int TRIANGLES = 4;
		public const int TRIANGLE_STRIP = 5;
		public const int QUADS = 7;
		public const int LINES = 1;

		public sealed class Primitive
		{
			public int mode;
			public UnityEngine.Color color;
			public bool ortho;
			public Material material;
			public List<Vector3> vertices = new List<Vector3>();
		}

		public static readonly List<Primitive> Drawn = new List<Primitive>();
		static int drawnFrame = -1;
		static Primitive building;
		static UnityEngine.Color currentColor = UnityEngine.Color.white;
		static bool ortho;
		static Matrix4x4 _modelview = Matrix4x4.identity;
		static readonly Stack<KeyValuePair<Matrix4x4, bool>> stack = new Stack<KeyValuePair<Matrix4x4, bool>>();
		internal static Material currentMaterial;
		public static bool wireframe;
		public static bool invertCulling;

		public static Matrix4x4 modelview {
			get { return _modelview; }
			set { _modelview = value; }
		}

		public static int matrixDepth { get { return stack.Count; } }
		public static bool isOrtho { get { return ortho; } }
		public static UnityEngine.Color color { get { return currentColor; } }

		public static void Color(UnityEngine.Color c) { currentColor = c; }

		internal static void ResetState()
		{
			Drawn.Clear();
			drawnFrame = -1;
			building = null;
			currentColor = UnityEngine.Color.white;
			ortho = false;
			_modelview = Matrix4x4.identity;
			stack.Clear();
			currentMaterial = null;
		}

		public static void Begin(int mode)
		{
			if (drawnFrame != Time.frameCount) {
				drawnFrame = Time.frameCount;
				Drawn.Clear();
			}
			building = new Primitive();
			building.mode = mode;
			building.color = currentColor;
			building.ortho = ortho;
			building.material = currentMaterial;
		}

		public static void End()
		{
			if (building != null)
				Drawn.Add(building);
			building = null;
		}

		public static void Vertex3(float x, float y, float z) { Vertex(new Vector3(x, y, z)); }

		public static void Vertex(Vector3 v)
		{
			if (building != null)
				building.vertices.Add(_modelview.MultiplyPoint3x4(v));
		}

		public static void TexCoord2(float x, float y) {}
		public static void TexCoord3(float x, float y, float z) {}
		public static void TexCoord(Vector3 v) {}
		public static void MultiTexCoord2(int unit, float x, float y) {}

		public static void PushMatrix() { stack.Push(new KeyValuePair<Matrix4x4, bool>(_modelview, ortho)); }

		public static void PopMatrix()
		{
			if (stack.Count == 0)
				return;
			KeyValuePair<Matrix4x4, bool> top = stack.Pop();
			_modelview = top.Key;
			ortho = top.Value;
		}

		public static void LoadOrtho() { ortho = true; _modelview = Matrix4x4.identity; }
		public static void LoadIdentity() { _modelview = Matrix4x4.identity; }
		public static void LoadPixelMatrix() { ortho = true; _modelview = Matrix4x4.identity; }
		public static void LoadPixelMatrix(float left, float right, float bottom, float top) { LoadPixelMatrix(); }
		public static void LoadProjectionMatrix(Matrix4x4 mat) { ortho = false; }
		public static void MultMatrix(Matrix4x4 mat) { _modelview = _modelview * mat; }
		public static void Viewport(Rect pixelRect) {}
		public static void Clear(bool clearDepth, bool clearColor, UnityEngine.Color backgroundColor) {}
		public static void Flush() {}
		public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) { return proj; }
	}
}
