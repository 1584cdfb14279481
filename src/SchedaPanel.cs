/*
 * Fills and fades the dino detail card. InitWithDino copies a DinoInfoHome's data into the title,
 * happiness bar, picture, background colour, puzzle check marks and a table of localised label and
 * value rows cloned from two templates. Show and Hide fade every child widget, with Show restoring
 * the alpha each widget had at the first Show. The puzzle handlers store a difficulty and load
 * PuzzleScene; the back handler forwards OnSchedaIndietro to eventsReceiver.
 */
using System.Collections.Generic;
using UnityEngine;


#region Public Class SchedaPanel : UnityEngine.MonoBehaviour
public class SchedaPanel : MonoBehaviour{
	
	public GameObject eventsReceiver; //lo schermo con HomeController (usato in questo caso per gestire messaggi OnSchedaIndietro)
	
	public UILabel templateLabel;
	public UILabel templateValue;
	/// <summary>
	/// Vertical gap between rows; row i is placed i*templateYDistance below the templates.
	/// </summary>
	public float templateYDistance;
	
	public UILabel nomeDino;
	public BarraFelicitaHome barraFelicita;
	
	public UITexture figurina;
	public UITexture background;
	
	public SchedaPanelPuzzleButton puzzleFacile;
	public SchedaPanelPuzzleButton puzzleNormale;
	public SchedaPanelPuzzleButton puzzleDifficile;
	
	private HappyController happyController;
	private DinoInfoHome dinoInfo; //i dati attuali del dino visualizzati
	
	/// <summary>
	/// Clones from the last InitWithDino, destroyed at the start of the next one so rows never pile
	/// up.
	/// </summary>
	private List<GameObject> labelsCreated = new List<GameObject>();
	
	/// <summary>
	/// Null until the first Show, then fixed; widgets created later are not in it and fade to 1.
	/// </summary>
	private Dictionary<UIWidget, float> widgetToOriginalAlphaMap = null;
	
	
	// Use this for initialization
	void Awake () {
		happyController = (HappyController) FindObjectOfType(typeof(HappyController));
	}
	
	#region Event Handlers

	void OnButtonIndietro(){
		if(eventsReceiver!=null){
			// DontRequireReceiver means no error if nothing on the receiver handles the message.
			eventsReceiver.SendMessage("OnSchedaIndietro", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnPuzzleFacile()
	{
		CurrentState.PuzzleDifficolta = Puzzle.DifficoltaEnum.FACILE;
		ChangeLevel.LoadLevel("PuzzleScene");
	}
	
	void OnPuzzleNormale(){
		CurrentState.PuzzleDifficolta = Puzzle.DifficoltaEnum.NORMALE;
		ChangeLevel.LoadLevel("PuzzleScene");
	}
	
	void OnPuzzleDifficile(){
		CurrentState.PuzzleDifficolta = Puzzle.DifficoltaEnum.DIFFICILE;
		ChangeLevel.LoadLevel("PuzzleScene");
	}
	
	#endregion
	
	//inizializza
	public void InitWithDino(DinoInfoHome info){
		//salvo
		dinoInfo = info;
		//elimina labels se create
		DestroyLabelsCreated();
		//crea labels e values in tabella per il dino corrente
		CreateLabelsAndValues();
		
		//aggiorno
		nomeDino.text = Localization.instance.Get( dinoInfo.titolo );
		// Relies on the HappyController found in Awake.
		barraFelicita.SetFelicita(happyController.getHappyness(dinoInfo.nome), false);
		// Each call creates a new texture copy from Resources and destroys the previous one.
		Destroy(figurina.mainTexture);
		figurina.mainTexture = Instantiate( Resources.Load("scheda_"+dinoInfo.nome) ) as Texture;
		background.color = dinoInfo.bgColor;
		
		// Each button shows its checked sprite when that difficulty is complete for this dino.
		puzzleFacile.Checked = PuzzleStateController.IsPuzzleCompleted(dinoInfo.nome, Puzzle.DifficoltaEnum.FACILE);
		puzzleNormale.Checked = PuzzleStateController.IsPuzzleCompleted(dinoInfo.nome, Puzzle.DifficoltaEnum.NORMALE);
		puzzleDifficile.Checked = PuzzleStateController.IsPuzzleCompleted(dinoInfo.nome, Puzzle.DifficoltaEnum.DIFFICILE);
	}
	
	public void Show(float duration)
	{
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		
		//prendi alpha originale solo la prima volta 
		if(widgetToOriginalAlphaMap == null){
			// Captured only once, so a Show during or after a Hide restores the real alpha rather
			// than the faded value.
			widgetToOriginalAlphaMap = new Dictionary<UIWidget, float>();
			foreach(UIWidget widget in widgets){
				widgetToOriginalAlphaMap.Add(widget, widget.alpha);
			}
		}
		
		foreach(UIWidget widget in widgets){
			float alpha;
			if(!widgetToOriginalAlphaMap.TryGetValue(widget, out alpha)){
				alpha = 1;
			}

			// Starting from 0 makes every Show a full fade-in, e.g. a label with original alpha
			// 0.8 goes from 0 to 0.8 over duration.
			widget.alpha = 0;
			TweenAlpha.Begin(widget.gameObject, duration, alpha);
		}
	}
	
	public void Hide(float duration)
	{
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		foreach(UIWidget widget in widgets){
			// Leaves the recorded alphas untouched; widgets stay in place at alpha 0.
			TweenAlpha.Begin(widget.gameObject, duration, 0f);
		}
	}
	
	/// <summary>
	/// Five rows; both key and value go through Localization, so the info fields are used as
	/// localisation keys.
	/// </summary>
	private void CreateLabelsAndValues()
	{
		Dictionary<string, string>	infosDictionary = new Dictionary<string, string>();
		infosDictionary["LARGHEZZA"] = dinoInfo.infoLarghezza;
		infosDictionary["PESO"] = dinoInfo.infoPeso;
		infosDictionary["ALIMENTAZIONE"] = dinoInfo.infoAlimentazione; //maiuscolo perchè cosi è salvato nel dizionario del gioco
		infosDictionary["HABITAT"] = dinoInfo.infoHabitat; //maiuscolo perchè cosi è salvato nel dizionario del gioco
		infosDictionary["PERIODO"] = dinoInfo.infoPeriodo; //maiuscolo perchè cosi è salvato nel dizionario del gioco
		
		int index = 0;
		foreach(var key in infosDictionary.Keys)
		{
			string value = infosDictionary[key];
			GameObject labelKey = (GameObject)Instantiate(templateLabel.gameObject);
			labelKey.transform.parent = templateLabel.transform.parent;
			labelKey.transform.localScale = templateLabel.transform.localScale;
			// E.g. with templateYDistance 40 the third row (index 2) sits 80 units below the
			// template.
			labelKey.transform.localPosition = templateLabel.transform.localPosition - new Vector3(0, index*templateYDistance, 0);
			labelKey.GetComponent<UILabel>().text = Localization.instance.Get(key);
			// Clones are activated explicitly, so inactive templates still work.
			labelKey.SetActive(true);
			
			GameObject labelValue = (GameObject)Instantiate(templateValue.gameObject);
			labelValue.transform.parent = templateValue.transform.parent;
			labelValue.transform.localScale = templateValue.transform.localScale;
			labelValue.transform.localPosition = templateValue.transform.localPosition - new Vector3(0, index*templateYDistance, 0);
			labelValue.GetComponent<UILabel>().text = Localization.instance.Get(value); 
			labelValue.SetActive(true);
				
			labelsCreated.Add(labelKey);
			labelsCreated.Add(labelValue);
			
			index++;
		}	
	}
	
	private void DestroyLabelsCreated()
	{
		foreach(GameObject go in labelsCreated){
			Destroy(go);
		}
		labelsCreated.Clear();
	}
	
	private void UpdateValues()
	{
		
	}

}
#endregion
