/*
 * Builds the home screen's horizontal thumbnail strip, one button per name in
 * HomeController.dinoPrefabsNames, so the child index of each button equals that name's index.
 * When a drag ends, the nearest thumbnail is sprung to the centre, and after a delay
 * HomeController is told to switch dino if that thumbnail is still centred. Taps centre through
 * HomeController calling center. refreshLocks shows a padlock on each unpurchased thumbnail, and
 * the choose button stays disabled while any delayed switch is pending.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/* Description:     Classe per gestire il menu in basso nella home
 **/

#region Public Class MenuBottom : UnityEngine.MonoBehaviour 
public class MenuBottom : MonoBehaviour {
	public HomeController homeController;
	/// <summary>
	/// Cloned once per dino in Start and then destroyed.
	/// </summary>
	public GameObject templateBtn; //il button template per istanziare la lista
	public GameObject btnScegli;
	
	private BtnScegliEvents btnScegliEvents;
	
	private UIDraggablePanel mDrag;
	/// <summary>
	/// The button last asked to centre; isCentered compares against it, not against the panel
	/// position.
	/// </summary>
	private GameObject mCenteredObject; 
	private int numDinos;
	private Vector3 deltaPosition; //utile per calcoli di spostamento
	private GenericDinoInfos genericDinoInfos;
	/// <summary>
	/// Seconds a drag-triggered switch waits so the spring can settle before centring is checked
	/// again.
	/// </summary>
	private float changeDinoDelay = 1.5f;
	/// <summary>
	/// E.g. two drags in quick succession make it 2; the first coroutine to finish drops it to 1
	/// and the button stays off until the second ends.
	/// </summary>
	private int changeDinoPending = 0; //changeDino in attesa: scegli si riaccende solo quando sono finiti tutti
	/// <summary>
	/// Button i sits at x = i*190 in panel space, so index 3 is at 570.
	/// </summary>
	private float deltaX = 190f;
	
	void Awake(){
		genericDinoInfos = GameObject.Find("GenericDinoInfos").GetComponent<GenericDinoInfos>();
	}
	// Use this for initialization
	void Start () {
		mDrag = gameObject.GetComponent<UIDraggablePanel>();
		mDrag.onDragFinished += centerNearest;
		// Read in Start, after HomeController.Awake has reordered the names, so the buttons follow
		// the purchased-first order.
		numDinos = homeController.dinoPrefabsNames.Length;
		
		//setup pannello laterale
		Vector3 localPos = templateBtn.transform.localPosition;
		
		btnScegliEvents = btnScegli.GetComponent<BtnScegliEvents>();
		
		//creo tanti button per num dino dentro il panel
		for(int i=0; i<numDinos; i++)
		{
			GameObject newBtn = (GameObject)Instantiate(templateBtn.gameObject);
			newBtn.transform.parent = gameObject.transform;
			newBtn.transform.localScale = new Vector3(1,1,1);
			
			//piazza per bene
			newBtn.transform.localPosition = new Vector3(i*deltaX, localPos.y, localPos.z);
			
			//setup cliccabile
			BtnHomeEvents btn = newBtn.GetComponent<BtnHomeEvents>();
			btn.indexBtn = i;
			//imposta image
			string dinoName = homeController.dinoPrefabsNames[i];
			
			UISlicedSprite background = newBtn.transform.FindChild("Background").GetComponent<UISlicedSprite>();
			background.spriteName = "thumb_"+dinoName;
			
			
			//imposta il dino 0 come quello al centro
			if(i==0){
				mCenteredObject = newBtn;		
			}
		}
		
		//distruggi il button template
		DestroyImmediate(templateBtn);
		refreshLocks();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void onAnimCompleted(object vals){
		Debug.Log("onAnimCompleted");
	}
	
	//a fine drag centra il thumb piu vicino al centro del pannello
	private void centerNearest()
	{
		// Finds the world point at the centre of the panel's clip range and picks the child
		// closest to it, an earlier child winning ties; that child is then sprung into place and
		// the delayed switch is scheduled.
		Transform myTrans = mDrag.panel.cachedTransform;
		Vector4 clip = mDrag.panel.clipRange;
		Vector3 mid = myTrans.parent.TransformPoint(myTrans.localPosition + new Vector3(clip.x, clip.y, 0));
		Transform nearest = null;
		for(int i=0; i<transform.childCount; i++){
			Transform t = transform.GetChild(i);
			if(nearest == null || Vector3.Distance(t.position, mid) < Vector3.Distance(nearest.position, mid)){
				nearest = t;
			}
		}
		if(nearest != null){
			center(nearest.gameObject);
			centering(nearest.gameObject);
		}
	}
	
	public void centering(GameObject btn)
	{
		int indexDino = btn.GetComponent<BtnHomeEvents>().indexBtn;
		mCenteredObject = btn;
		
		StartCoroutine(changeDino(indexDino, btn));		
	}
	
	/// <summary>
	/// Every call disables the choose button and waits changeDinoDelay; the switch fires only if
	/// btn is still the latest centred button and the panel sits within 2 units of it, so a later
	/// drag overrides this one.
	/// </summary>
	public IEnumerator changeDino(int index, GameObject btn)
	{
		changeDinoPending++;
		btnScegliEvents.enabled = false;
		
		yield return new WaitForSeconds(changeDinoDelay);
		
		if(btn == mCenteredObject && isCenteredOnBtn(btn)){
			homeController.OnThumbCentered(index, btn);
		}
		
		if(--changeDinoPending == 0)
			btnScegliEvents.enabled = true;
	}
	
	//center by dino index
	public void center(int indexDino)
	{
		Transform objTransf = transform.GetChild(indexDino);
		if(objTransf!=null){
			center(objTransf.gameObject);
		}
	}	
	
	//center by btn ref
	public void center(GameObject btn)
	{
		// Measures the button's offset from the clip centre in panel space and moves the panel by
		// the opposite amount; axes the drag panel cannot scroll (scale 0) are zeroed, so a
		// horizontal strip moves only in x. SpringPanel eases it there with strength 8.
		mCenteredObject = btn;
		Vector4 clip = mDrag.panel.clipRange;
		Transform myTrans = mDrag.panel.cachedTransform;
		
		Vector3 center = myTrans.localPosition;
		center.x += clip.x;
		center.y += clip.y;
		center = myTrans.parent.TransformPoint(center);
		
		Vector3 offset = myTrans.InverseTransformPoint(mCenteredObject.transform.position);
		Vector3 relative = myTrans.InverseTransformPoint(center);
		Vector3 corner = (offset - relative);
		
		if (mDrag.scale.x == 0f) corner.x = 0f;
		if (mDrag.scale.y == 0f) corner.y = 0f;
		if (mDrag.scale.z == 0f) corner.z = 0f;
		
		SpringPanel.Begin(mDrag.gameObject, myTrans.localPosition - corner, 8f);
	}
	
	/// <summary>
	/// Repeats center's offset maths without moving anything.
	/// </summary>
	private bool isCenteredOnBtn(GameObject btn){
		Vector4 clip = mDrag.panel.clipRange;
		Transform myTrans = mDrag.panel.cachedTransform;
		
		Vector3 center = myTrans.localPosition;
		center.x += clip.x;
		center.y += clip.y;
		center = myTrans.parent.TransformPoint(center);
		
		Vector3 offset = myTrans.InverseTransformPoint(mCenteredObject.transform.position);
		Vector3 relative = myTrans.InverseTransformPoint(center);
		Vector3 corner = (offset - relative);
		
		if (mDrag.scale.x == 0f) corner.x = 0f;
		if (mDrag.scale.y == 0f) corner.y = 0f;
		if (mDrag.scale.z == 0f) corner.z = 0f;
		
		Debug.Log(corner.x);
		// Only x is tested: under 2 units either side counts as centred.
		if(Mathf.Abs(corner.x)<2){
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// True as soon as center was called for btn, even while the spring is still moving.
	/// </summary>
	public bool isCentered(GameObject btn){
		if(mCenteredObject == btn){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Pairs child i with dinoPrefabsNames[i], so every child must be a generated button in list
	/// order with a Lucchetto child, which is hidden for purchased dinos.
	/// </summary>
	public void refreshLocks()
	{
		for(int i=0; i<transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			string dinoName = homeController.dinoPrefabsNames[i];
			UISlicedSprite lock1 = child.transform.FindChild("Lucchetto").GetComponent<UISlicedSprite>();
			
			bool dinoPurchased = genericDinoInfos.isPurchasedDinoNamed(dinoName);
			
			if(dinoPurchased){
				lock1.gameObject.SetActive(false);
			}else{
				lock1.gameObject.SetActive(true);	
			}
		}
	}
}
#endregion
