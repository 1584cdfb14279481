/*
 * Drives the home scene: one dinosaur model at a time is loaded from Resources, framed by a
 * camera, and picked through the bottom thumbnail strip and the menu callbacks. Awake reorders the
 * name list so purchased dinos come first, and MenuBottom builds its thumbnails from that same
 * list, so an index means the same dino in both classes. Switching goes through changeDino, which
 * either swaps at once or runs a coroutine that pulls the camera away, replaces the model and
 * flies back, with the changing flag blocking selection meanwhile. Selecting a purchased dino
 * opens its scheda view; an unpurchased one opens the purchase screen instead.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;

#region Public Class HomeController : UnityEngine.MonoBehaviour
/* Description:     Classe principale per la scena home dell app
 **/
public class HomeController : MonoBehaviour 
{	
	/// <summary>
	/// Tweened between the model's LookAt or LookAtNear child transforms and awayCamera; its
	/// AudioSource also plays the breathing loop.
	/// </summary>
	public Camera dinocam;
	/// <summary>
	/// Only its position and rotation are used, as the point the camera retreats to while a model
	/// is swapped.
	/// </summary>
	public Camera awayCamera;
	/// <summary>
	/// Its useMouse and useTouch flags are switched off during an animated change so NGUI input is
	/// ignored.
	/// </summary>
	public UICamera nguiCamera;
	
	/// <summary>
	/// Fallback when CurrentState holds no name; if it is not in dinoPrefabsNames,
	/// GetIndexDinoByName logs an error and index 0 is used.
	/// </summary>
	public string defaultDinoName = "allosauro";
	/// <summary>
	/// Each name N is loaded as the Resources prefab N_home and shown by MenuBottom as thumbnail
	/// sprite thumb_N; Awake replaces this order.
	/// </summary>
	public string[] dinoPrefabsNames = { "allosauro", "apatosauro", "pachiocefalo", "triceratopo", "tyrannosauro"};
	public GameObject LabelTitolo;
	public GameObject LabelSottoTitolo;
	public GameObject schedaDino; //UIPanel che racchiude i widgets della scheda
	
	public Shader transparentShader;
	
	/// <summary>
	/// -1 means no model yet; forceChangeDino also sets it to -1 so changeDino's same-index guard
	/// lets a reload of the current dino through.
	/// </summary>
	private int indexActualDino = -1;
	private int indexFutureDino = -1;
	private GameObject actualDino; //riferimento all istanza del dioniso prefab
	private GUIController guiController; //i controlli della ui
	private MenuBottom menuBottom;
	private GenericDinoInfos genericDinoInfos;
	private MenuController menuController;
	private ExitWithBackButton backButton;
	
	/// <summary>
	/// True while changeDinoRoutine runs; OnDinoSelected ignores taps during that time.
	/// </summary>
	private bool changing = false;
	
	private Transform swipeCamTarget = null;
	
	void Awake()
	{
		// Looked up by object name, so the scene must contain an object called GenericDinoInfos;
		// it is needed here already because the reorder below queries purchase state.
		genericDinoInfos = GameObject.Find("GenericDinoInfos").GetComponent<GenericDinoInfos>();
		menuController = (MenuController) FindObjectOfType(typeof(MenuController));
		backButton = GetComponent<ExitWithBackButton>();
		
		//riordina i nomi per quelli gia acquistati in testa
		dinoPrefabsNames = OrderDinoNamesByPurchase(dinoPrefabsNames);
	}
	
	// Use this for initialization
	void Start () 
	{
		guiController = (GUIController) FindObjectOfType(typeof(GUIController));
		menuBottom = (MenuBottom) FindObjectOfType(typeof(MenuBottom));
		
		//ripristina eventuale dino salvato in stato precedente
		String nomedino = CurrentState.DinoName;
		// A null or empty saved name, as on a first visit, falls back to defaultDinoName.
		if(String.IsNullOrEmpty(nomedino)){
			nomedino = defaultDinoName;
		}
			
		StartCoroutine(initialDinoSelectRoutine(GetIndexDinoByName(nomedino)));
		
		
		Analytics.Flurry.Instance.LogEvent("home");
	}
	
	#region Events and Handlers
	
	/// <summary>
	/// Handlers are attached here and detached in both OnDisable and OnDestroy; removal with a
	/// freshly built delegate works because delegates compare by target and method, and removing
	/// one that is not attached does nothing, so the double detach is harmless.
	/// </summary>
	void OnEnable()
	{
		//input easytouch
		EasyTouch.On_TouchDown += new EasyTouch.TouchDownHandler(HandleEasyTouchOn_TouchDown);
		EasyTouch.On_SwipeStart += new EasyTouch.SwipeStartHandler(HandleEasyTouchOn_SwipeStart);
		EasyTouch.On_Swipe += new EasyTouch.SwipeHandler(HandleEasyTouchOn_Swipe);
		EasyTouch.On_SwipeEnd += new EasyTouch.SwipeEndHandler(HandleEasyTouchOn_SwipeEnd);
		
		backButton.BackButtonEvent += OnBackButtonEventHandler;
		
	}
	
	void HandleEasyTouchOn_TouchDown (Gesture gesture)
	{
	}
	
	void OnDisable()
	{
		EasyTouch.On_TouchDown -= new EasyTouch.TouchDownHandler(HandleEasyTouchOn_TouchDown);
		EasyTouch.On_SwipeStart -= new EasyTouch.SwipeStartHandler(HandleEasyTouchOn_SwipeStart);
		EasyTouch.On_Swipe -= new EasyTouch.SwipeHandler(HandleEasyTouchOn_Swipe);
		EasyTouch.On_SwipeEnd -= new EasyTouch.SwipeEndHandler(HandleEasyTouchOn_SwipeEnd);
		
		backButton.BackButtonEvent -= OnBackButtonEventHandler;
		
	}
	
	void OnDestroy()
	{
		EasyTouch.On_TouchDown -= new EasyTouch.TouchDownHandler(HandleEasyTouchOn_TouchDown);
		EasyTouch.On_SwipeStart -= new EasyTouch.SwipeStartHandler(HandleEasyTouchOn_SwipeStart);
		EasyTouch.On_Swipe -= new EasyTouch.SwipeHandler(HandleEasyTouchOn_Swipe);
		EasyTouch.On_SwipeEnd -= new EasyTouch.SwipeEndHandler(HandleEasyTouchOn_SwipeEnd);
		
		backButton.BackButtonEvent -= OnBackButtonEventHandler;
	}
	
	//in caso OnPurchaseSuccessful
	void OnPurchaseSuccessful()
	{
		// Locks are refreshed first, then the current model is reloaded; the reload matters
		// because StartCurrentDinoSound only plays the breathing clip for purchased dinos, so the
		// sound starts now.
		menuBottom.refreshLocks();
		guiController.hideAcquista();
		
		//refresh dino corrente
		forceChangeDino(indexActualDino, true);
		
		Analytics.Flurry.Instance.LogEvent("acquisto_effettuato", new Dictionary<string, string>() {{"dino", CurrentState.DinoName}} );
	}
	
	//in caso OnPurchaceRestored
	void OnPurchaceRestored()
	{
		menuBottom.refreshLocks();
	}
	
	//callbacks menu
	private void OnMenuGioco()
	{
		//check dino corrente è acquistato e quindi posso mostrare puzzle,scheda, ecc.
		if(CheckOnMenuCurrentDinoIsPurchased())
		{	
			//vai al gioco del mondo associato al dino corrente
			GenericDinoInfo info = genericDinoInfos.getInfoDinoNamed(GetActualDinoInfo().nome);
			// Loads the world scene stored in the GenericDinoInfo entry that matches the current
			// dino's name.
			ChangeLevel.LoadLevel(info.mondoScene);
		}
	}
	/// <summary>
	/// IsInScheda and isSchedaVisible are separate states, so both are checked: the dino view
	/// returns to home and the scheda overlay is hidden.
	/// </summary>
	private void OnMenuHome(){
		menuController.Close();
		if(IsInScheda()){
			OnBackWhenSelected();
		}
		if(guiController.isSchedaVisible()){
			guiController.hideScheda();
		}
	}
	
	//menu puzzles
	private void OnMenuPuzzleFacile()
	{
		// The three puzzle callbacks differ only in the difficulty stored in CurrentState before
		// PuzzleScene loads; an unpurchased dino gets the purchase screen instead.
		if(CheckOnMenuCurrentDinoIsPurchased()){
			CurrentState.PuzzleDifficolta = Puzzle.DifficoltaEnum.FACILE;
			ChangeLevel.LoadLevel("PuzzleScene");
		}
	}
	
	private void OnMenuPuzzleNormale()
	{
		if(CheckOnMenuCurrentDinoIsPurchased()){
			CurrentState.PuzzleDifficolta = Puzzle.DifficoltaEnum.NORMALE;
			ChangeLevel.LoadLevel("PuzzleScene");
		}
	}
	
	private void OnMenuPuzzleDifficile()
	{
		if(CheckOnMenuCurrentDinoIsPurchased()){
			CurrentState.PuzzleDifficolta = Puzzle.DifficoltaEnum.DIFFICILE;
			ChangeLevel.LoadLevel("PuzzleScene");
		}
	}
	
	//scheda menu
	private void OnMenuScheda()
	{
		if(CheckOnMenuCurrentDinoIsPurchased()){
			guiController.showScheda();
		}
	}
	
	private void HandleEasyTouchOn_SwipeStart (Gesture gesture)
	{
		if(!IsInScheda()){
			swipeCamTarget = actualDino.transform.FindChild("LookAt");
		}
	}

	void HandleEasyTouchOn_Swipe (Gesture gesture)
	{
		if(!IsInScheda()){
			Vector3 angles = dinocam.transform.eulerAngles;
			angles.y = swipeCamTarget.eulerAngles.y + gesture.swipeLength*20;
		}
	}
	
	void HandleEasyTouchOn_SwipeEnd (Gesture gesture)
	{
	}
	
	/// <summary>
	/// True means the press was consumed here, closing the scheda overlay before leaving the dino
	/// view; false leaves the press to ExitWithBackButton.
	/// </summary>
	bool OnBackButtonEventHandler ()
	{
		//controllo se apertura scheda mostrata
		if(guiController.isSchedaVisible()){
			guiController.hideScheda();
			return true;
		}
		
		//se nella scheda di un dino esce dalla scheda
		if(IsInScheda()){
			OnBackWhenSelected();
			return true;
		}
		
		//BACK BUTTON default
		return false;
	}

	#endregion
	
	#region PUBLIC METHODS
	
	/// <summary>
	/// Matches the label text exactly, trailing " &gt; " included; any other string does nothing.
	/// Matching levels load PuzzleScene with 0.6 s fade and iris and a fully transparent black
	/// colour.
	/// </summary>
	public void OnSelectionPuzzleChange(string livello){
		float durationIris = 0.6f;
		float durationFade = 0.6f;
		Color c = new Color(0,0,0,0);
		if(livello=="facile > "){
			Debug.Log("facile");
			CurrentState.PuzzleDifficolta = Puzzle.DifficoltaEnum.FACILE;
			ChangeLevel.LoadLevel("PuzzleScene", durationFade, durationIris, c);
		}else if(livello=="normale > "){
			Debug.Log("normale");
			CurrentState.PuzzleDifficolta = Puzzle.DifficoltaEnum.NORMALE;
			ChangeLevel.LoadLevel("PuzzleScene", durationFade, durationIris, c);
		}else if(livello=="difficile > "){
			Debug.Log("difficile");
			CurrentState.PuzzleDifficolta = Puzzle.DifficoltaEnum.DIFFICILE;	
			ChangeLevel.LoadLevel("PuzzleScene", durationFade, durationIris, c);
		}
	}
	
	//call from MenuBottom OnClick
	public void OnThumbClick(int index, GameObject btn)
	{
		// A first tap centres the thumbnail and switches the model; tapping the already-centred
		// one, once it is the dino shown, opens the scheda or the purchase screen.
		if(!menuBottom.isCentered(btn)){ //primo click
			
			menuBottom.center(btn);
			
			changeDino(index, true);
		}else if(index == indexActualDino){ //secondo click
			OnDinoSelected();
		}
	}
	
	//call by MenuBottom OnCentered
	public void OnThumbCentered(int index, GameObject btn)
	{
		// Called by MenuBottom's delayed check after a drag; centring the dino already shown does
		// nothing because changeDino returns on the same index.
		changeDino(index, true);
	}
	
	/// <summary>
	/// Blocked while a change runs, so neither screen opens for a model that is being replaced.
	/// </summary>
	public void OnDinoSelected()
	{
		if(changing){
			return;
		}
		
		//display 'scheda' del dino
		DinoInfoHome info = GetActualDinoInfo();
		if(genericDinoInfos.isPurchasedDinoNamed(info.nome)){
			guiController.vaiAScheda();
			// Moves the camera to the LookAtNear child; models without one keep the current
			// framing.
			LookatDinoNear();
		}//if not Purchased
		else{ 
			//show schermo acquista
			guiController.showAcquista(info);
		}
	}
	
	//call from SchedaPanel
	public void OnBackWhenSelected()
	{
		//torno alla vista home
		guiController.vaiAHome();
		
		//refresh camera
		LookatDino();
	}
	
	public GameObject GetActualDino()
	{
		return actualDino;
	}
	
	public DinoInfoHome GetActualDinoInfo()
	{
		// Requires a loaded model: actualDino stays null until the first changeDino.
		return actualDino.GetComponent<DinoInfoHome>();
	}
	
	public bool IsInScheda()
	{
		// A GUIController state of 1 is treated as the dino detail view.
		return guiController.GetStato() == 1;
	}
	
	public void SelectNextDino()
	{
		// No wrap-around: with five names, index 4 has no next, so the camera just returns to the
		// LookAt framing; SelectPrevDino does the same at index 0.
		if(indexActualDino+1 < dinoPrefabsNames.Length){
			menuBottom.center(indexActualDino+1);
			changeDino(indexActualDino+1, true);
		}else{
			ResetCamera();
		}
	}
	
	public void SelectPrevDino()
	{
		if(indexActualDino-1 >= 0){
			menuBottom.center(indexActualDino-1);
			changeDino(indexActualDino-1, true);
		}else{
			ResetCamera();
		}
	}
	
	public void ResetCamera()
	{
		LookatDino();	
	}
	
	#endregion
	
	#region PRIVATE METHODS
	
	/// <summary>
	/// Destroys the previous model and unloads unreferenced assets before loading the next; e.g.
	/// the index of triceratopo loads the Resources prefab triceratopo_home, whose DinoInfoHome
	/// supplies the localisation keys for both title labels.
	/// </summary>
	private void istanzia(int index)
	{
		if(actualDino!=null){
			Destroy(actualDino);
			Resources.UnloadUnusedAssets();
		}
			
		Debug.Log(dinoPrefabsNames[index]+"_home");
		actualDino = Instantiate(Resources.Load(dinoPrefabsNames[index]+"_home")) as GameObject;
		DinoInfoHome home = actualDino.GetComponent<DinoInfoHome>();
		LabelTitolo.GetComponent<UILabel>().text = Localization.instance.Get(home.titolo);
		LabelSottoTitolo.GetComponent<UILabel>().text = Localization.instance.Get(home.sottotitolo);
		//animazione di respiro in loop
			actualDino.animation.wrapMode = WrapMode.Loop;
	}
	
	/// <summary>
	/// Gives every material of every skinned mesh under obj the transparentShader at half alpha;
	/// Renderer.materials returns per-renderer copies, so the prefab's shared materials are not
	/// changed.
	/// </summary>
	private void MakeTransparent(GameObject obj){
		SkinnedMeshRenderer[] smr = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (SkinnedMeshRenderer mesh in smr) {
			foreach (Material mat in mesh.materials) {
				mat.shader = transparentShader;
				mat.color = new Color(1,1,1, 0.5f);
			}
		}
	}
	
	/// <summary>
	/// Timeline: the camera flies to awayCamera in 0.8 s, the model is swapped off screen, 0.2 s
	/// passes after texture preloading, then the camera flies 0.8 s to the new LookAt. Input is
	/// back after about 1 s while that return flight still runs; mouse input gets its earlier
	/// setting back, touch is simply switched on.
	/// </summary>
	private IEnumerator changeDinoRoutine(int newIndex)
	{
		//locka il cambio
		changing = true;
		
		//stoppa il suono del dino
		StopCurrentDinoSound();
		
		//blocca input da utente
		bool useMouseOrig = nguiCamera.useMouse;
		
		nguiCamera.useMouse = false;
		nguiCamera.useTouch = false;
		
		//allontana la camera dal dino
		iTween.MoveTo(dinocam.gameObject, iTween.Hash("position", awayCamera.transform.position, "time", 0.8f));
		iTween.RotateTo(dinocam.gameObject, iTween.Hash("rotation", awayCamera.transform.eulerAngles, "time", 0.8f));
		yield return new WaitForSeconds(0.8f);
		
		//istanzia nuovo dino
		istanzia(newIndex);
		// Index and saved name change only after the swap, so until here OnThumbClick's index
		// check fails for the new dino.
		indexActualDino = newIndex;
		CurrentState.DinoName = actualDino.GetComponent<DinoInfoHome>().nome;
		
		//posiziona camera come la LookAt
		Transform camtarget = actualDino.transform.FindChild("LookAt");
		// LookAt and LookAtNear are only camera markers and are deactivated; LookAt must exist,
		// LookAtNear may be missing.
		camtarget.gameObject.active = false; //non serve sia visibile
		
		Transform camtargetnear = actualDino.transform.FindChild("LookAtNear");
		if(camtargetnear!=null){
			camtargetnear.gameObject.active = false; //non serve sia visibile
		}
		
		//precarico le textures prima di abilitare tutta la gestione
		PreloadTextureInSkinnedMesh(actualDino);
		
		yield return new WaitForSeconds(0.2f);
		
		iTween.MoveTo(dinocam.gameObject, iTween.Hash("position", camtarget.transform.position, "time", 0.8f));
		iTween.RotateTo(dinocam.gameObject, iTween.Hash("rotation", camtarget.transform.eulerAngles, "time", 0.8f));
			
		//sblocca input da utente
		nguiCamera.useMouse = useMouseOrig;
		nguiCamera.useTouch = true;
			
		//avvia suono
		StartCurrentDinoSound();
		
		//unlock cambio
		changing = false;
		
		Analytics.Flurry.Instance.LogEvent("select_dino", new Dictionary<string, string>() {{"dino", CurrentState.DinoName}} );
	}
	
	/// <summary>
	/// Rebuilds the current model even though its index has not changed.
	/// </summary>
	private void forceChangeDino(int newIndex, bool animated)
	{
		indexActualDino = -1; //reset per rendere il test change dino true
		changeDino(newIndex, animated);	
	}
	
	private void changeDino(int newIndex, bool animated)
	{
		if(newIndex == indexActualDino){
			return;	
		}
		
		// Path used by initialDinoSelectRoutine: the same steps as the coroutine, but the camera
		// is placed directly on LookAt with no tween and input is left untouched.
		if(!animated){
			istanzia(newIndex);
			indexActualDino = newIndex;
			CurrentState.DinoName = actualDino.GetComponent<DinoInfoHome>().nome;
			Transform camtarget = actualDino.transform.FindChild("LookAt");
			camtarget.gameObject.active = false; //non serve sia visibile
			dinocam.transform.position = camtarget.position;
			dinocam.transform.eulerAngles = camtarget.eulerAngles;
			
			Transform camtargetnear = actualDino.transform.FindChild("LookAtNear");
			if(camtargetnear!=null){
				camtargetnear.gameObject.active = false; //non serve sia visibile
			}
			
			StartCurrentDinoSound();
		}else{
			StartCoroutine(changeDinoRoutine(newIndex));	
		}
	}
	
	/// <summary>
	/// Flies the camera back to the normal LookAt framing over 0.8 s; unlike LookatDinoNear it
	/// expects the marker to exist.
	/// </summary>
	private void LookatDino()
	{
		//muove camera a target lookAt
		Transform camtargetnear = actualDino.transform.FindChild("LookAt");
		iTween.MoveTo(dinocam.gameObject, iTween.Hash("position", camtargetnear.position, "time", 0.8f));
		iTween.RotateTo(dinocam.gameObject, iTween.Hash("rotation", camtargetnear.transform.eulerAngles, "time", 0.8f));
	}
	
	private void LookatDinoNear()
	{
		//muove camera a target lookAt
		Transform camtargetnear = actualDino.transform.FindChild("LookAtNear");
		if(camtargetnear==null){
			return;	
		}
		iTween.MoveTo(dinocam.gameObject, iTween.Hash("position", camtargetnear.position, "time", 0.8f));
		iTween.RotateTo(dinocam.gameObject, iTween.Hash("rotation", camtargetnear.transform.eulerAngles, "time", 0.8f));
	}
	
	/// <summary>
	/// Linear search over the reordered list; an unknown name logs an error and gives 0, the first
	/// entry.
	/// </summary>
	private int GetIndexDinoByName(string name)
	{
		for(int i=0; i<dinoPrefabsNames.Length; i++)
		{
			if( dinoPrefabsNames[i] == name){
				return i;
			}
		}
		
		Debug.LogError("Impossibile trovare il DinoInfoMondo col nome: "+name);
		return 0;
	}
	
	/// <summary>
	/// The model is placed at once, and 0.1 s later the strip is centred on it; the delay lets
	/// MenuBottom.Start, which creates the thumbnails, run before center looks up a child by index.
	/// </summary>
	private IEnumerator initialDinoSelectRoutine(int index){
		changeDino(index, false);
		yield return new WaitForSeconds(0.1f);
		menuBottom.center(index);
	}
	
	/// <summary>
	/// Any playing clip is stopped first; the breathing loop plays only for a purchased dino that
	/// has a soundRespiro clip, so locked dinos stay silent.
	/// </summary>
	private void StartCurrentDinoSound(){
		dinocam.audio.Stop();
		DinoInfoHome homeInfo = GetActualDinoInfo();
		if(homeInfo.soundRespiro!=null && genericDinoInfos.isPurchasedDinoNamed(homeInfo.nome)){
			dinocam.audio.clip = homeInfo.soundRespiro;
			dinocam.audio.loop = true;
			dinocam.audio.Play();
		}
	}
	
	private void StopCurrentDinoSound(){
		dinocam.audio.Stop();
	}
	
	/// <summary>
	/// Besides answering, a false result closes the menu and opens the purchase screen, so callers
	/// only act on true.
	/// </summary>
	private bool CheckOnMenuCurrentDinoIsPurchased()
	{
		DinoInfoHome info = GetActualDinoInfo();
		if(genericDinoInfos.isPurchasedDinoNamed(info.nome))
		{
			return true;
		}//if not Purchased
			
		//acquista
		menuController.Close();
		guiController.showAcquista(info);
		return false;
	}
	
	//force inizializzazione della texture per evitare lag successivi
	private void PreloadTextureInSkinnedMesh(GameObject gameObj)
	{
		// Only the first SkinnedMeshRenderer found is handled; reading mainTexture.width on each
		// shared material touches the textures now rather than on first render. Any exception is
		// logged and the remaining materials are skipped.
		try{
			SkinnedMeshRenderer mesh = gameObj.GetComponentInChildren<SkinnedMeshRenderer>();
	        if (mesh != null)
	        {
	            mesh.updateWhenOffscreen = false;
				
				Material[] materials = mesh.sharedMaterials;

	            foreach (Material mat in materials)
	            {
	                if(mat!=null){
	                    Texture t = mat.mainTexture;
	                    int w = t.width;
	                }
	            }
	        }
		}catch(Exception e){
			Debug.LogException(e);	
		}
	}
	
	/// <summary>
	/// Stable partition: with only apatosauro and triceratopo purchased, {allosauro, apatosauro,
	/// pachiocefalo, triceratopo, tyrannosauro} becomes {apatosauro, triceratopo, allosauro,
	/// pachiocefalo, tyrannosauro}.
	/// </summary>
	private string[] OrderDinoNamesByPurchase(string[] names)
	{
		//metto in testa i dinosauri acquistati e poi quelli non
		List<string> ordered = new List<string>();
		ordered.AddRange(names.Where(x => genericDinoInfos.isPurchasedDinoNamed(x)));
		ordered.AddRange(names.Where(x => !genericDinoInfos.isPurchasedDinoNamed(x)));
			
			
		return ordered.ToArray();
	}
	
	#endregion
}
#endregion
