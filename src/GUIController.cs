using UnityEngine;
using System.Collections;

/* Description:     I widgets della home: vista home (0) e vista scheda (1), la scheda del dino e lo schermo di acquisto.
 *                  Gli acquisti e i prezzi passano dallo store: solo un acquisto pagato (o ripristinato) sblocca i dino del suo prodotto
 **/
public class GUIController : MonoBehaviour {
	public SchedaPanel schedaPanel;
	public AcquistoPanel acquistoPanel;
	public GameObject[] widgetsHome; //visibili solo nella vista home (lista dei dino, scegli)
	public GameObject[] widgetsScheda; //visibili solo nella vista scheda (indietro)
	public float durataFade = 0.4f;
	
	private int stato = 0; //0 home, 1 scheda
	private bool schedaVisibile = false;
	private bool acquistaVisibile = false;
	private string productIdInAcquisto;
	
	private HomeController homeController;
	private GenericDinoInfos genericDinoInfos;
	
	void Start () {
		homeController = (HomeController) FindObjectOfType(typeof(HomeController));
		genericDinoInfos = GameObject.Find("GenericDinoInfos").GetComponent<GenericDinoInfos>();
		
		schedaPanel.gameObject.SetActive(false);
		acquistoPanel.gameObject.SetActive(false);
		Mostra(widgetsScheda, false, 0);
		
		StartCoroutine(restoreRoutine());
	}
	
	void OnEnable () {
		Billing.purchaseSucceededEvent += OnPurchaseSucceeded;
		Billing.purchaseFailedEvent += OnPurchaseFailed;
		Billing.purchaseRestoredEvent += OnPurchaseRestored;
		Billing.productDataReceivedEvent += OnProductDataReceived;
	}
	
	void OnDisable () {
		Billing.purchaseSucceededEvent -= OnPurchaseSucceeded;
		Billing.purchaseFailedEvent -= OnPurchaseFailed;
		Billing.purchaseRestoredEvent -= OnPurchaseRestored;
		Billing.productDataReceivedEvent -= OnProductDataReceived;
	}
	
	#region viste
	
	public int GetStato () {
		return stato;
	}
	
	public void vaiAScheda () {
		stato = 1;
		Mostra(widgetsHome, false, durataFade);
		Mostra(widgetsScheda, true, durataFade);
		showScheda();
	}
	
	public void vaiAHome () {
		stato = 0;
		Mostra(widgetsScheda, false, durataFade);
		Mostra(widgetsHome, true, durataFade);
		if(schedaVisibile){
			hideScheda();
		}
	}
	
	#endregion
	
	#region scheda
	
	//sopra la vista home la lista e scegli si spengono, come nella vista scheda
	public void showScheda () {
		schedaVisibile = true;
		if(stato == 0){
			Mostra(widgetsHome, false, durataFade);
		}
		schedaPanel.gameObject.SetActive(true);
		schedaPanel.InitWithDino(homeController.GetActualDinoInfo());
		schedaPanel.Show(durataFade);
	}
	
	public void hideScheda () {
		schedaVisibile = false;
		if(stato == 0){
			Mostra(widgetsHome, true, durataFade);
		}
		schedaPanel.Hide(durataFade);
		StartCoroutine(spegniRoutine(schedaPanel.gameObject));
	}
	
	public bool isSchedaVisible () {
		return schedaVisibile;
	}
	
	//dal bottone indietro della scheda
	void OnSchedaIndietro () {
		hideScheda();
	}
	
	#endregion
	
	#region acquisto
	
	//mostra i dino che si sbloccano con lo stesso acquisto di info
	public void showAcquista (DinoInfoHome info) {
		GenericDinoInfo[] dinos = genericDinoInfos.getInfoDinoToPurchase(info.nome);
		productIdInAcquisto = dinos[0].productId;
		acquistaVisibile = true;
		acquistoPanel.gameObject.SetActive(true);
		acquistoPanel.InitWithDinos(dinos[0], dinos[dinos.Length-1]);
		acquistoPanel.Show(durataFade);
	}
	
	public void hideAcquista () {
		acquistaVisibile = false;
		acquistoPanel.Hide(durataFade);
		StartCoroutine(spegniRoutine(acquistoPanel.gameObject));
	}
	
	void OnAcquistaChiudi () {
		hideAcquista();
	}
	
	//chiede l'acquisto allo store: la risposta arriva con gli eventi di Billing
	void OnAcquistaRequested () {
		if(acquistaVisibile){
			Billing.purchaseProduct(productIdInAcquisto);
		}
	}
	
	void OnPurchaseSucceeded (string productId) {
		registraAcquisto(productId);
		homeController.SendMessage("OnPurchaseSuccessful");
	}
	
	void OnPurchaseRestored (string productId) {
		registraAcquisto(productId);
		homeController.SendMessage("OnPurchaceRestored");
	}
	
	void OnPurchaseFailed (string productId, string error) {
		Debug.Log("acquisto non riuscito: " + productId + " " + error);
	}
	
	//il prezzo dato dallo store, letto da AcquistoPanel
	void OnProductDataReceived (string productId, string price) {
		PlayerPrefs.SetString("price_" + productId, price);
		PlayerPrefs.Save();
	}
	
	//la chiave letta da GenericDinoInfos.isPurchasedDinoNamed
	private void registraAcquisto (string productId) {
		PlayerPrefs.SetInt(genericDinoInfos.bundleIdentifier + "." + productId, 1);
		PlayerPrefs.Save();
	}
	
	private IEnumerator restoreRoutine () {
		//dopo il primo frame, quando la home ha avviato tutto
		yield return null;
		Billing.restoreTransactions();
		string[] productIds = new string[genericDinoInfos.infos.Length];
		for(int i = 0; i < productIds.Length; i++){
			productIds[i] = genericDinoInfos.infos[i].productId;
		}
		Billing.requestProductData(productIds);
	}
	
	#endregion
	
	//fade dei widgets e collider accesi solo se visibili
	private void Mostra (GameObject[] objs, bool visibile, float durata) {
		foreach(GameObject go in objs){
			foreach(UIWidget w in go.GetComponentsInChildren<UIWidget>()){
				TweenAlpha.Begin(w.gameObject, durata, visibile ? 1f : 0f);
			}
			foreach(Collider c in go.GetComponentsInChildren<Collider>()){
				c.enabled = visibile;
			}
		}
	}
	
	//spegne il pannello a fine fade, se nel frattempo non e' stato riaperto
	private IEnumerator spegniRoutine (GameObject panel) {
		yield return new WaitForSeconds(durataFade);
		if((panel == schedaPanel.gameObject && !schedaVisibile) || (panel == acquistoPanel.gameObject && !acquistaVisibile)){
			panel.SetActive(false);
		}
	}
}
