using UnityEngine;

/* Description:     I dati del dino mostrato nella home (sul prefab <nome>_home)
 **/
public class DinoInfoHome : MonoBehaviour {
	public string nome; //come in GenericDinoInfos
	public string titolo; //chiavi di localizzazione
	public string sottotitolo;
	public AudioClip soundRespiro;
	public Color bgColor = Color.white; //sfondo della scheda
	
	//valori della scheda (chiavi di localizzazione)
	public string infoLarghezza;
	public string infoPeso;
	public string infoAlimentazione;
	public string infoHabitat;
	public string infoPeriodo;
}
