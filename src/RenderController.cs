using UnityEngine;

/// <summary>
/// Day and night of a world scene. spegni dims the lights (to intensitaSpenta of their intensity)
/// and the ambient light (to ambienteSpento) over a duration, accendi brings them back to what
/// they were at Start and clears the fade over the same duration; dissolvi fades a full-screen
/// quad of coloreDissolvenza to an alpha (1 black, 0 clear) over a duration. A new call starts
/// from where the previous one has got to.
/// </summary>
public class RenderController : MonoBehaviour {

	/// <summary>
	/// Lights that dim; left empty, every Light in the scene at Start.
	/// </summary>
	public Light[] luci;
	public float intensitaSpenta = 0.1f;
	public Color ambienteSpento = new Color(0.05f, 0.05f, 0.1f, 1f);
	public Color coloreDissolvenza = Color.black;

	private float[] intensitaOriginali;
	private Color ambienteOriginale;
	private bool iniziato = false;

	// 1 day, 0 night
	private float luce = 1f;
	private float luceDa = 1f;
	private float luceA = 1f;
	private float luceInizio;
	private float luceDurata;

	private float alpha = 0f;
	private float alphaDa = 0f;
	private float alphaA = 0f;
	private float alphaInizio;
	private float alphaDurata;

	private Material material;

	void Start()
	{
		Inizia();
	}

	public void spegni(float duration)
	{
		Inizia();
		luceDa = luce;
		luceA = 0f;
		luceInizio = Time.time;
		luceDurata = duration;
	}

	public void accendi(float duration)
	{
		Inizia();
		luceDa = luce;
		luceA = 1f;
		luceInizio = Time.time;
		luceDurata = duration;
		dissolvi(duration, 0f);
	}

	public void dissolvi(float duration, float alpha)
	{
		alphaDa = this.alpha;
		alphaA = alpha;
		alphaInizio = Time.time;
		alphaDurata = duration;
	}

	void Update()
	{
		if (!iniziato) {
			return;
		}

		// The lights are touched only while they change.
		float nuovaLuce = Avanza(luceDa, luceA, luceInizio, luceDurata);
		if (nuovaLuce != luce) {
			luce = nuovaLuce;
			for (int i = 0; i < luci.Length; i++) {
				if (luci[i] != null) {
					luci[i].intensity = intensitaOriginali[i] * Mathf.Lerp(intensitaSpenta, 1f, luce);
				}
			}
			RenderSettings.ambientLight = Color.Lerp(ambienteSpento, ambienteOriginale, luce);
		}

		alpha = Avanza(alphaDa, alphaA, alphaInizio, alphaDurata);
	}

	void OnGUI()
	{
		if (alpha <= 0f) {
			return;
		}
		if (material == null) {
			material = new Material("Shader \"Plane/No zTest\" { SubShader { Pass { Blend SrcAlpha OneMinusSrcAlpha ZWrite Off Cull Off Fog { Mode Off } BindChannels { Bind \"Color\",color } } } }");
		}
		Color c = coloreDissolvenza;
		c.a = alpha;
		material.SetPass(0);
		GL.PushMatrix();
		GL.LoadOrtho();
		GL.Begin(GL.QUADS);
		GL.Color(c);
		GL.Vertex3(0, 0, -1);
		GL.Vertex3(0, 1, -1);
		GL.Vertex3(1, 1, -1);
		GL.Vertex3(1, 0, -1);
		GL.End();
		GL.PopMatrix();
	}

	/// <summary>
	/// Records the day values once, before the first change.
	/// </summary>
	private void Inizia()
	{
		if (iniziato) {
			return;
		}
		iniziato = true;

		if (luci == null || luci.Length == 0) {
			Object[] found = FindObjectsOfType(typeof(Light));
			luci = new Light[found.Length];
			for (int i = 0; i < found.Length; i++) {
				luci[i] = (Light)found[i];
			}
		}
		intensitaOriginali = new float[luci.Length];
		for (int i = 0; i < luci.Length; i++) {
			intensitaOriginali[i] = luci[i] != null ? luci[i].intensity : 0f;
		}
		ambienteOriginale = RenderSettings.ambientLight;
	}

	private float Avanza(float from, float to, float start, float duration)
	{
		if (duration <= 0f) {
			return to;
		}
		return Mathf.Lerp(from, to, (Time.time - start) / duration);
	}
}
