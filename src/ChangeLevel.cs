using UnityEngine;
using System.Collections;

/* Description:     Cambio scena con transizione: lo schermo si chiude nel colore, si carica la scena, e si riapre
 **/
public class ChangeLevel : MonoBehaviour {
	
	private static ChangeLevel inCorso; //un solo cambio alla volta
	
	public static void LoadLevel(string name)
	{
		LoadLevel(name, 0.5f, 0.5f, Color.black);
	}
	
	public static void LoadLevel(string name, float durationFade, float durationIris, Color color)
	{
		if(inCorso != null){
			return;
		}
		
		//sopravvive al caricamento per riaprire lo schermo nella nuova scena
		GameObject go = new GameObject("ChangeLevel");
		DontDestroyOnLoad(go);
		inCorso = go.AddComponent<ChangeLevel>();
		inCorso.StartCoroutine(inCorso.changeRoutine(name, durationFade, durationIris, color));
	}
	
	private IEnumerator changeRoutine(string name, float durationFade, float durationIris, Color color)
	{
		CameraFade.StartAlphaFade(color, false, durationFade);
		yield return new WaitForSeconds(durationFade);
		
		Application.LoadLevel(name);
		//la scena viene caricata a fine frame
		yield return null;
		
		CameraFade.StartAlphaFade(color, true, durationIris);
		yield return new WaitForSeconds(durationIris);
		
		Destroy(gameObject);
	}
}
