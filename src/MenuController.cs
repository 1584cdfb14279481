using UnityEngine;

/* Description:     Il menu della scena: si apre e si chiude dal suo bottone (questo oggetto, con il collider),
 *                  le voci (MenuButton) mandano la scelta a receiver
 **/
public class MenuController : MonoBehaviour {
	public GameObject receiver; //riceve i messaggi dei MenuButton
	public GameObject voci; //contiene i MenuButton, visibile a menu aperto
	public GameObject blackMask; //oscura la scena dietro al menu aperto (facoltativa)
	
	private bool aperto = false;
	private bool conMaschera = false;
	
	void Start () {
		Aggiorna();
	}
	
	//click sul bottone del menu
	void OnClick () {
		if(aperto){
			Close();
		}else{
			Open();
		}
	}
	
	void Open () {
		aperto = true;
		conMaschera = true;
		Aggiorna();
	}
	
	//usato a fine puzzle, quando la scena ha spento tutto il menu
	public void OpenWithoutBlackMask () {
		gameObject.SetActiveRecursively(true);
		aperto = true;
		conMaschera = false;
		Aggiorna();
	}
	
	public void Close () {
		aperto = false;
		Aggiorna();
	}
	
	private void Aggiorna () {
		if(voci != null){
			if(aperto){
				voci.SetActiveRecursively(true);
			}else{
				voci.SetActive(false);
			}
		}
		if(blackMask != null){
			blackMask.SetActive(aperto && conMaschera);
		}
	}
}
