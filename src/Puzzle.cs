/*
 * Runs a bone-assembly puzzle for one dinosaur, from loading the models to the win sequence. Start
 * loads a skeleton and a skinned model for the chosen dinosaur. FlatDinoHierarchy merges the
 * skeleton's meshes to a depth set by the difficulty. An intro coroutine clones each merged bone
 * into a draggable piece, scatters the pieces with physics and sends them into the Pezzi panel.
 * The puzzle then waits for OnBeforePezzoCompletato and OnPezzoCompletato calls, which update the
 * score. When the Pezzi list is empty, a final routine reveals the skinned dinosaur and opens the
 * menu. The two parallel arrays mfiltersOssa and mfiltersPezzi link each bone to its piece by
 * index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Puzzle : MonoBehaviour
{
	/// <summary>
	/// Set in Awake by the first instance only; any later instance leaves it pointing at the first.
	/// </summary>
	public static Puzzle Instance;

	public string DefaultDinoName;

	public GameObject DinoSkeleton;
    public GameObject DinoSkinned;

    /// <summary>
    /// World-space offset the dino camera moves by while the win panel is shown.
    /// </summary>
    public Vector3 cameraOffsetInFinalAnimation = new Vector3(-1.24f, 0f, 0);

	public PezziList Pezzi;
	public GameObject PezziBackground;
    public ScheletroController ScheletroContr;

    public Camera GUICamera;
    public Camera DinoCamera;

	public UILabel scoreLabel;
    public VintoPanel vintoPanel;

    public UIAnchor dinoAnchor;

    public UITexture flash;

    public UIPanel menuPanel;

	/// <summary>
	/// Pieces are moved to this layer once they reach the panel; before that they share ossaLayer
	/// with the bones.
	/// </summary>
	public int pezziLayer;
	public int ossaLayer;
    public int scheletroContainerLayer;

    public Material materialOssoNormal;
    public Material materialOssoSelected;
	public Material materialOssoTransparent;
    public Shader transparentShader;

    public DifficoltaEnum difficolta = DifficoltaEnum.FACILE;

	/// <summary>
	/// Mesh filters of the merged skeleton bones; the element at index x pairs with
	/// mfiltersPezzi[x]. Their count is the total number of pieces.
	/// </summary>
	private MeshFilter[] mfiltersOssa;
	private MeshFilter[] mfiltersPezzi;

	/// <summary>
	/// The label's original scale, captured in Start, so the pulse animation can return to it.
	/// </summary>
	private Vector3 scoreBaseScale;
	/// <summary>
	/// Viewport x of the Pezzi panel's left edge, computed when interaction starts.
	/// </summary>
	private float gamepanelViewportWidth;

    private ClipParticleEffect clipEffect;

    private PuzzleSoundManager soundManager;

    private MenuController menuController;

    void Awake()
    {
        // Only the first instance claims the static slot.
        if (Instance == null)
        {
            Instance = this;
        }

        if (soundManager == null)
        {
            // Expects a scene object named "Sounds" that carries the sound manager.
            soundManager = GameObject.Find("Sounds").GetComponent<PuzzleSoundManager>();
        }

        menuController = (MenuController)FindObjectOfType(typeof(MenuController));
        if (menuController == null)
        {
            Debug.LogError("Impossibile trovare il MenuController");
        }
    }

    // Use this for initialization
    void Start()
    {

        AudioListener.volume = 0.5f;

        string dinoName = CurrentState.DinoName;
        DifficoltaEnum diff = CurrentState.PuzzleDifficolta;

        // With no dinosaur chosen, both the name and the difficulty fall back to the inspector
        // values. The fallback name is also written back into CurrentState.
        if (string.IsNullOrEmpty(dinoName))
        {
            dinoName = CurrentState.DinoName = DefaultDinoName;
            diff = difficolta;
        }

        difficolta = diff;

		// Prefabs are loaded from Resources by name, e.g. a dinosaur "rex" loads "rex_skeleton"
		// and "rex_skinned".
		DinoSkeleton = Instantiate(Resources.Load(dinoName + "_skeleton")) as GameObject;
        DinoSkinned = Instantiate(Resources.Load(dinoName + "_skinned")) as GameObject;

		// The prefab's position is captured before reparenting so it can be reapplied relative to
		// the anchor.
		Vector3 targetPos = DinoSkeleton.transform.localPosition;

		DinoSkeleton.transform.parent = dinoAnchor.transform;
        DinoSkinned.transform.parent = dinoAnchor.transform;

        DinoSkeleton.transform.localPosition = targetPos;
        DinoSkinned.transform.localPosition = targetPos;

        DinoSkinned.layer = LayerMask.NameToLayer("Skinned");
        DinoSkeleton.layer = LayerMask.NameToLayer("ScheletroContainer");

        Transform boccone = DinoSkinned.transform.FindChild("boccone");
        if (boccone != null)
        {
            boccone.gameObject.SetActive(false);
        }
        
        ScheletroContr.Init();

        clipEffect = (ClipParticleEffect)FindObjectOfType(typeof(ClipParticleEffect));
        // The skinned model stays hidden and half-transparent until the final animation turns its
        // renderers back on.
        MakeTransparent(DinoSkinned);
        DisableRenderers(DinoSkinned);

        menuPanel.gameObject.SetActiveRecursively(false);

		PezziBackground.active = false;
		scoreBaseScale = scoreLabel.transform.localScale;
		scoreLabel.alpha = 0f;

        vintoPanel.gameObject.SetActive(false);

        // Runs after the score label and panel are hidden, so they can fade in once interaction
        // starts.
        StartPuzzle();

        Analytics.Flurry.Instance.LogEvent("puzzle", new Dictionary<string, string>
        {
            {"dino", CurrentState.DinoName},
            {"difficolta", diff.ToString()}
        });
    }

    /// <summary>
    /// Looks up the current dinosaur's info to load its world scene.
    /// </summary>
    void OnMenuGioco()
	{
		GenericDinoInfos dinoInfos = GameObject.Find("GenericDinoInfos").GetComponent<GenericDinoInfos>();
		
		GenericDinoInfo currDinoInfo = dinoInfos.getInfoDinoNamed(CurrentState.DinoName);

		ChangeLevel.LoadLevel(currDinoInfo.mondoScene);
	}
	
	void OnMenuHome()
	{
		ChangeLevel.LoadLevel("Home");
	}
	
	/// <summary>
	/// The menu difficulty handlers store the choice in CurrentState and reload the scene; Start
	/// reads it back.
	/// </summary>
	void OnMenuPuzzleFacile()
	{
        CurrentState.PuzzleDifficolta = DifficoltaEnum.FACILE;

		ChangeLevel.LoadLevel("PuzzleScene");
	}
	
	void OnMenuPuzzleNormale()
	{
        CurrentState.PuzzleDifficolta = DifficoltaEnum.NORMALE;

		ChangeLevel.LoadLevel("PuzzleScene");
	}
	
	void OnMenuPuzzleDifficile()
	{
        CurrentState.PuzzleDifficolta = DifficoltaEnum.DIFFICILE;

		ChangeLevel.LoadLevel("PuzzleScene");
	}

	/// <summary>
	/// The piece has not been removed yet, so the count is one higher. With 10 bones and 4 pieces
	/// left, the label shows 7 / 10.
	/// </summary>
	public void OnBeforePezzoCompletato(Pezzo pezzo, Osso osso)
	{
		UpdateScoreAnimated(mfiltersOssa.Length - Pezzi.GetPezzi().Count + 1);
	}

	public void OnPezzoCompletato(Pezzo pezzo, Osso osso)
	{
		osso.SetCompleted(true);

		// Removing the piece first is what lets IsDinoCompleted see the updated count.
		Pezzi.RemovePezzo(pezzo.gameObject);
		pezzo.gameObject.active = false;

		if(IsDinoCompleted())
		{
			StartCoroutine(StartFinalAnimationRoutine());
		}
	}

	public void StartPuzzle()
	{
        FlatDinoHierarchy();
		StartCoroutine(StartIntroAnimation());
	}

	public float GetGamePanelViewportWidth()
	{
		return gamepanelViewportWidth;	
	}

	/// <summary>
	/// A piece counts as attached once it is no longer in the Pezzi list.
	/// </summary>
	public int GetPezziCountAgganciati()
	{
		return mfiltersOssa.Length - Pezzi.GetPezzi().Count;	
	}

	public bool IsDinoCompleted()
	{
		// True exactly when the Pezzi list is empty.
		return mfiltersOssa.Length == GetPezziCountAgganciati();
	}

	/// <summary>
	/// A shortened version of the intro with the same step order and pauses of about 0.1 s.
	/// </summary>
	private IEnumerator StartIntroAnimationSpeedy()
	{
		yield return new WaitForSeconds(0.1f);
		
		PrepareOssaAnimation();
		
		ShakePezzi(0.2f);
		
		yield return new WaitForSeconds(0.1f);
		
		ExplodePezzi();
		
		yield return new WaitForSeconds(0.1f);
		
		RicomponiPezzi(0.1f);
		
		yield return new WaitForSeconds(0.1f);
		
		StartInteraction();
	}

	/// <summary>
	/// The intro takes about 11.4 s: shake and zoom out, explode, gather the pieces and zoom in,
	/// then a full turn of the skeleton. Each wait covers the tween started before it; the 2.6 s
	/// wait outlasts the 2.5 s rotation.
	/// </summary>
	private IEnumerator StartIntroAnimation()
	{
        yield return new WaitForSeconds(0.9f);
		
		PrepareOssaAnimation();

        ScheletroContr.StopZoom(true);

        yield return new WaitForSeconds(0.1f);

		// The 3.8 s wait below lets both the 4 s shake and the 3.5 s zoom run mostly to
		// completion.
		ShakePezzi(4f);

        ZoomOutCamera(3.5f);
		
		yield return new WaitForSeconds(3.8f);
		
		// Adding a Rigidbody to each piece hands it to the physics engine, which makes the pieces
		// fly apart.
		ExplodePezzi();

        soundManager.explode.Play();
		
		yield return new WaitForSeconds(2f);
		
		RicomponiPezzi(2f);

        ZoomInCamera(1.5f);

        yield return new WaitForSeconds(2f);

        RotateDino(2.5f);

        yield return new WaitForSeconds(2.6f);
		
		ScheletroContr.StopZoom(false);
		StartInteraction();

        soundManager.sottofondo.Play();
	}

	/// <summary>
	/// Touch stays off until StartInteraction so pieces can't be grabbed mid-animation. Must run
	/// after FlatDinoHierarchy, because it collects the merged meshes.
	/// </summary>
	private void PrepareOssaAnimation()
	{
        EasyTouch.SetEnabled(false);

        mfiltersOssa = DinoSkeleton.GetComponentsInChildren<MeshFilter>();
        mfiltersPezzi = new MeshFilter[mfiltersOssa.Length];

        Color c1 = materialOssoTransparent.GetColor("_Color");
        // Sets the target bones to fully invisible; RicomponiPezzi later fades them in to alpha
        // 0.3.
        materialOssoTransparent.SetColor("_Color", new Color(c1.r, c1.g, c1.b, 0f));

        for (int x = 0; x < mfiltersOssa.Length; x++)
		{
			MeshFilter mf = mfiltersOssa[ x ];

            GameObject pezzo = Instantiate(mf.gameObject, mf.gameObject.transform.position, mf.gameObject.transform.rotation) as GameObject;
            // The clone is created without a parent. Copying lossyScale makes its world size match
            // the bone before it is reparented beside the skeleton.
            pezzo.transform.localScale = mf.transform.lossyScale;
			pezzo.transform.parent = DinoSkeleton.transform.parent;
			
			pezzo.layer = ossaLayer;
			pezzo.name = mf.name + "_pezzo";
			pezzo.renderer.sharedMaterial = materialOssoNormal;
			pezzo.AddComponent<SphereCollider>();
			pezzo.AddComponent<Pezzo>();
			
			// Renames the bone to "osso" plus its index, then renames the piece to match, so bone
			// 3 gets the piece "osso3_pezzo".
			mf.name = "osso" + x;
			pezzo.name = mf.name + "_pezzo";
			
			// The same index x links the piece to its bone for every later step.
			mfiltersPezzi[x] = pezzo.GetComponent<MeshFilter>();
			
			mf.gameObject.layer = ossaLayer;
			mf.gameObject.renderer.sharedMaterial = materialOssoTransparent;
			mf.gameObject.AddComponent<Osso>();
			
			// Bones get a mesh collider only if the prefab lacks one.
			if(mf.gameObject.GetComponent<MeshCollider>() == null)                                                                     
			{                                                    
				mf.gameObject.AddComponent<MeshCollider>();
			}
		}
	}

    private void ZoomOutCamera(float duration)
    {
        // Animates the dino camera's orthographic size to the GUI camera's size, so the whole
        // dinosaur and its pieces fit in view.
        iTween.ValueTo(gameObject, iTween.Hash("from",
            DinoCamera.orthographicSize, "to", GUICamera.orthographicSize, "onupdate", "OnUpdateZoomCamera", "time", duration, "easetype", "easeInOutQuad"));
    }

    private void ZoomInCamera(float duration)
    {
        // Zooms back in to the closest size the skeleton controller allows.
        iTween.ValueTo(gameObject, iTween.Hash("from",
            DinoCamera.orthographicSize, "to", ScheletroContr.minCamSize, "onupdate", "OnUpdateZoomCamera", "time", duration));
    }

    private void RotateDino(float duration)
    {
        iTween.RotateAdd(DinoSkeleton, new Vector3(0, 360, 0), duration);
    }

    private void OnUpdateZoomCamera(float zoom)
    {
        DinoCamera.orthographicSize = zoom;
    }

	private void ShakePezzi(float duration)
	{
		int x = 0;
		while(x < mfiltersPezzi.Length)
		{
			mfiltersPezzi[x].GetComponent<Pezzo>().Shake(duration);
			
			x++;
		}
	}
	
	private void ExplodePezzi()
	{	
		for(int i = 0; i < mfiltersPezzi.Length; i++)
			mfiltersPezzi[i].gameObject.AddComponent<Rigidbody>();
	}

	/// <summary>
	/// Each piece is added to the Pezzi panel to find its slot there. It is then put back where it
	/// landed and tweened to that slot over the given duration.
	/// </summary>
	private void RicomponiPezzi(float duration)
	{
		int x = 0;
		while(x < mfiltersPezzi.Length)
		{
			// The Rigidbody is removed at once so physics stops before the piece is repositioned.
			DestroyImmediate(mfiltersPezzi[x].gameObject.GetComponent<Rigidbody>());
            Vector3 oldPos = mfiltersPezzi[x].transform.position;
            Pezzi.AddPezzo(mfiltersPezzi[x].gameObject);
            Vector3 newPos = mfiltersPezzi[x].transform.position;
            
            //restore pezzo position
            mfiltersPezzi[x].transform.position = oldPos;

            mfiltersPezzi[x].GetComponent<Pezzo>().MoveTo(newPos, duration);
			
			x++;
		}

        int x2 = 0;
        while (x2 < mfiltersPezzi.Length)
        {
            mfiltersPezzi[x2].gameObject.layer = pezziLayer;
            x2++;
        }

        Color c1 = materialOssoTransparent.GetColor("_Color");
        // The bones fade from alpha 0 to 0.3 over the second half of the duration. Until the delay
        // ends, the line below keeps them at alpha 0.
        iTween.ValueTo(gameObject, iTween.Hash("from",
            new Color(c1.r, c1.g, c1.b, 0f), "to", new Color(c1.r, c1.g, c1.b, 0.3f), "delay", duration / 2f, "time", duration / 2f, "onupdate", "OnUpdateAlphaMaterial", "onupdatetarget", gameObject));
        materialOssoTransparent.SetColor("_Color", new Color(c1.r, c1.g, c1.b, 0f));
    }

    /// <summary>
    /// Each piece's current local position is stored as its start position, so it has a place to
    /// return to.
    /// </summary>
    private void StartInteraction()
    {
        EasyTouch.SetEnabled(true);

        for (int i = 0; i < mfiltersPezzi.Length; i++)
        {
            Pezzo pezzo = mfiltersPezzi[i].gameObject.GetComponent<Pezzo>();
            pezzo.SetBeginPosition(mfiltersPezzi[i].transform.localPosition);
            pezzo.NormalState();
        }

        // The panel must be resized before the score is placed, because the label's position
        // depends on the panel width.
        ResizePezziBackground();
        UpdateScorePosition();
        UpdateScore();

		TweenAlpha.Begin(scoreLabel.gameObject, 0.4f, 1f);

        // Turning the anchor off stops it from repositioning the dinosaur after the intro.
        dinoAnchor.enabled = false;

        PezziBackground.active = true;
        PezziBackground.GetComponent<UITexture>().alpha = 0f;
        TweenAlpha.Begin(PezziBackground, 1f, 1f);

        gamepanelViewportWidth = CalcGamePanelViewportWidth();
	}

    private void OnUpdateAlphaMaterial(Color col)
    {
        materialOssoTransparent.SetColor("_Color", col);
    }

	/// <summary>
	/// Returns the viewport x (0 at the left edge, 1 at the right) of the left edge of the Pezzi
	/// collider, not a width.
	/// </summary>
	private float CalcGamePanelViewportWidth()
	{
		Bounds b = Pezzi.collider.bounds;
		
		Vector3 _min = GUICamera.WorldToViewportPoint(b.min);
		
		return _min.x;
	}
	
	/// <summary>
	/// Merges meshes at a depth set by difficulty: FACILE merges each child of the skeleton,
	/// NORMALE each grandchild, the rest each great-grandchild. Deeper merging yields more and
	/// smaller pieces. A skeleton with 3 children of 4 children each gives 3 pieces on FACILE and
	/// up to 12 on NORMALE.
	/// </summary>
	private void FlatDinoHierarchy()
	{
		//Flat esterno
        if(difficolta == DifficoltaEnum.FACILE)
		{
			int count = DinoSkeleton.transform.childCount;
			for(int x = 0; x < count; x++)
			{
				Transform t = DinoSkeleton.transform.GetChild(x);
				CombineChildrenMeshes(t.gameObject);
			}
		}
		//Flat interno1
        else if (difficolta == DifficoltaEnum.NORMALE)
		{
			int count = DinoSkeleton.transform.childCount;
			for(int x = 0; x < count; x++)
			{
				Transform t = DinoSkeleton.transform.GetChild(x);
				
				int count2 = t.childCount;
				for(int y = 0; y < count2; y++)
				{
					Transform t2 = t.GetChild(y);
					CombineChildrenMeshes(t2.gameObject);
				}
			}
		}
		//Flat interno2
        else
		{
			int count = DinoSkeleton.transform.childCount;
			for(int x = 0; x < count; x++)
			{
				Transform t = DinoSkeleton.transform.GetChild(x);
				
				int count2 = t.childCount;
				for(int y = 0; y < count2; y++)
				{
					Transform t2 = t.GetChild(y);

                    int count3 = t2.childCount;
                    for (int z = 0; z < count3; z++)
                    {
                        Transform t3 = t2.GetChild(z);
                        CombineChildrenMeshes(t3.gameObject);
                    }
				}
			}
		}
	}

	
	/// <summary>
	/// Applies the layer to the object and to every descendant.
	/// </summary>
	private void SetLayerRecursive(GameObject obj, int layer)
	{
		obj.layer = layer;
		for(int i = 0; i < obj.transform.GetChildCount(); i++)
		{
			Transform child = obj.transform.GetChild(i);
			child.gameObject.layer = layer;
			SetLayerRecursive(child.gameObject, layer);
		}
	}
	
	/// <summary>
	/// Merges every active mesh under target, including its own, into a single mesh on target.
	/// Child objects are then destroyed. A target with no meshes is left unchanged.
	/// </summary>
	private void CombineChildrenMeshes(GameObject target)
	{
		MeshFilter[] mfs = target.GetComponentsInChildren<MeshFilter>();
		CombineInstance[] cis = new CombineInstance[mfs.Length];
		if(mfs.Length == 0)
			return;
		
		Matrix4x4 myMat = target.transform.worldToLocalMatrix;
		
		for (int i=0;i<mfs.Length;i++)
		{
			Matrix4x4 worldMat = mfs[i].transform.localToWorldMatrix;
			
			// Maps each mesh from its own local space into target's local space, so the merged
			// mesh lines up with where the parts were in the world.
			Matrix4x4 mat = myMat * worldMat;
			
			cis[i].mesh = mfs[i].mesh;
			cis[i].transform = mat;
			mfs[i].gameObject.active = false;
		}
		
		MeshFilter mf = target.GetComponent<MeshFilter>();
		if(mf == null)
			mf = target.AddComponent<MeshFilter>();
		mf.mesh = new Mesh ();
		mf.mesh.CombineMeshes (cis);
		mf.gameObject.active = true;
		
		MeshRenderer mr = target.GetComponent<MeshRenderer>();
		if(mr == null)
			mr = target.AddComponent<MeshRenderer>();
		mr.sharedMaterial = materialOssoNormal;
		
		int child_count = target.transform.childCount;
		// Destroys from the last index down, because DestroyImmediate removes each child at once
		// and shifts the indices.
		for (int i=child_count-1;i>=0;i--) {
			DestroyImmediate (target.transform.GetChild(i).gameObject);
		}
	}
	
	/// <summary>
	/// Sets up bones and pieces the same way as PrepareOssaAnimation, but puts the pieces straight
	/// into the panel with no animation.
	/// </summary>
	void SplitDino()
	{
			for(int i = 0; i < mfiltersOssa.Length; i++)
			{	
				GameObject pezzo = Instantiate(mfiltersOssa[i].gameObject) as GameObject;
				pezzo.transform.localScale = mfiltersOssa[i].transform.lossyScale;
				pezzo.layer = pezziLayer;
				pezzo.name = mfiltersOssa[i].name + "_pezzo";
				pezzo.renderer.sharedMaterial = materialOssoNormal;
				pezzo.AddComponent<SphereCollider>();
				pezzo.AddComponent<Pezzo>();

				mfiltersOssa[i].gameObject.layer = ossaLayer;
				mfiltersOssa[i].gameObject.renderer.sharedMaterial = materialOssoTransparent;
				mfiltersOssa[i].gameObject.AddComponent<Osso>();

				if(mfiltersOssa[i].gameObject.GetComponent<MeshCollider>() == null)                                                                     
				{                                                    
					mfiltersOssa[i].gameObject.AddComponent<MeshCollider>();
				}
				
				Pezzi.AddPezzo(pezzo);
			}
	}

	private void UpdateScorePosition()
	{
		Vector3 oldPos = scoreLabel.transform.localPosition;
		// Puts the label 10 units to the left of the panel, using the panel's x scale as its
		// width.
		scoreLabel.transform.localPosition = new	Vector3(-(PezziBackground.transform.localScale.x) - 10, oldPos.y, oldPos.z);
	}

	private void UpdateScore()
	{
		int totPezzi = mfiltersOssa.Length;
		int pezziOk = totPezzi - Pezzi.GetPezzi().Count;
		
		scoreLabel.text = pezziOk + " / " + totPezzi;
	}

	private void UpdateScore(int cur)
	{
		int totPezzi = mfiltersOssa.Length;
		
		scoreLabel.text = cur + " / " + totPezzi;
	}

	private void UpdateScoreAnimated(int cur)
	{
		StartCoroutine(UpdateScoreAnimatedRoutine(cur));
	}

    /// <summary>
    /// Waits 0.3 s, scales the label up to 1.8 times over 0.1 s, changes the text at the peak, then
    /// scales it back.
    /// </summary>
    private IEnumerator UpdateScoreAnimatedRoutine(int cur)
	{
		yield return new WaitForSeconds(0.3f);

        TweenScale.Begin(scoreLabel.gameObject, 0.1f, scoreBaseScale * 1.8f);
        yield return new WaitForSeconds(0.1f);

		UpdateScore(cur);
        TweenScale.Begin(scoreLabel.gameObject, 0.1f, scoreBaseScale);
    }

    /// <summary>
    /// Uses the same fallback as Start when no dinosaur name has been set.
    /// </summary>
    private string GetCurrentDinoName()
    {
        string dinoName = CurrentState.DinoName;
        if (string.IsNullOrEmpty(dinoName))
        {
            dinoName = DefaultDinoName;
        }
        return dinoName;
    }

    /// <summary>
    /// The win sequence takes about 7.7 s. It fades out the score and panel (0.2 s), then reveals
    /// the skinned model while the pieces are hidden (2.3 s). Next it shows the win panel while the
    /// camera drifts (4.6 s), hides the panel (0.6 s) and opens the menu.
    /// </summary>
    private IEnumerator StartFinalAnimationRoutine()
	{
        float durationFadeOut = 0.2f;
        float durationShow = 2.3f;
        float durationWinFadeIn = 0.6f;
        float durationWinFadeOut = 0.6f;

        float durationWin = 4f;

        // Completion is saved before the animation, so it is recorded even if the scene changes
        // partway through.
        PuzzleStateController.SetPuzzleCompleted(GetCurrentDinoName(), difficolta, true);
        
        EasyTouch.SetEnabled(false);
		
		//hide table and hide score
		TweenAlpha.Begin(scoreLabel.gameObject, durationFadeOut, 0);
        TweenAlpha.Begin(PezziBackground, durationFadeOut, 0);
		
		yield return new WaitForSeconds(durationFadeOut);

		EnableRenderers(DinoSkinned);
        clipEffect.StartEffect(durationShow);

		// The pieces are hidden only after the reveal effect starts, which avoids an empty frame.
		for(int i = 0; i < mfiltersPezzi.Length; i++)
			mfiltersPezzi[i].gameObject.active = false;
        Pezzi.gameObject.SetActive(false);
		
		yield return new WaitForSeconds(durationShow);

        EasyTouch.SetEnabled(true);
        
        // The camera move lasts as long as the win panel's fade-in plus its display time.
        iTween.MoveBy(DinoCamera.gameObject, cameraOffsetInFinalAnimation, durationWinFadeIn + durationWin);
        
        vintoPanel.gameObject.SetActive(true);
        vintoPanel.Init(difficolta);
        vintoPanel.Show(durationWinFadeIn);
        
        yield return new WaitForSeconds(durationWinFadeIn + durationWin);

        vintoPanel.Hide(durationWinFadeOut);
        
        yield return new WaitForSeconds(durationWinFadeOut);

        vintoPanel.gameObject.SetActive(false);

        menuController.OpenWithoutBlackMask();

        yield break;
	}

	/// <summary>
	/// Turns off every renderer on the object and its children; EnableRenderers below does the
	/// reverse.
	/// </summary>
	private void DisableRenderers(GameObject obj)
	{
		if(obj.renderer != null)
			obj.renderer.enabled = false;
		
		Renderer[] renders = obj.GetComponentsInChildren<Renderer>();
		foreach(Renderer ren in renders)
		{
			ren.enabled = false;
		}
	}

	private void EnableRenderers(GameObject obj)
	{
		if(obj.renderer != null)
			obj.renderer.enabled = true;
		
		Renderer[] renders = obj.GetComponentsInChildren<Renderer>();
		foreach(Renderer ren in renders)
		{
			ren.enabled = true;
		}
	}

	/// <summary>
	/// Accessing renderer.materials gives per-renderer material instances, so the loaded prefab's
	/// shared materials are left unchanged. Every material gets the transparent shader at 50%
	/// white.
	/// </summary>
	private void MakeTransparent(GameObject obj)
	{
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
        {
            foreach (Material material in renderer.materials)
            {
                material.shader = transparentShader;
                material.color = new Color(1, 1, 1, 0.5f);
            }
        }
	}

    /// <summary>
    /// Finds the leftmost edge of all pieces. Each piece is treated as a square as wide as its
    /// largest bounds dimension, so rotated pieces still fit. The panel then stretches from there
    /// to the right edge of the screen plus 20 pixels. On a 1024-pixel screen with the leftmost
    /// edge at x 700, the width is 344.
    /// </summary>
    private void ResizePezziBackground()
    {
        float minX = 100000;
        foreach(MeshFilter mfilter in mfiltersPezzi)
        {
            float maxValue = GetMaxValue(mfilter.collider.bounds.size);
            float xMin = mfilter.collider.bounds.center.x - maxValue / 2;

            if(xMin < minX)
            {
                minX = xMin;
            }
        }

        Vector3 screenPos = GUICamera.WorldToScreenPoint(new Vector3(minX, 0, 0));

        float newWidth = Screen.width - screenPos.x + 20;

        Vector3 oldScale = PezziBackground.transform.localScale;
        PezziBackground.transform.localScale = new Vector3(newWidth, oldScale.y, oldScale.z);
    }

    /// <summary>
    /// Returns the largest component, e.g. (2, 5, 3) gives 5.
    /// </summary>
    private float GetMaxValue(Vector3 vect)
    {
        float retVal = vect.x;
        if (vect.y > retVal)
        {
            retVal = vect.y;
        }
        if (vect.z > retVal)
        {
            retVal = vect.z;
        }
        return retVal;
    }

    /// <summary>
    /// Shows the skinned dinosaur at once, without the fades used by the final routine.
    /// </summary>
    private void ShowDinoSkinned()
	{
		EasyTouch.SetEnabled(true);
		
        Pezzi.gameObject.active = false;
		PezziBackground.active = false;
		
		for(int i = 0; i < mfiltersPezzi.Length; i++)
			mfiltersPezzi[i].renderer.enabled = false;

        scoreLabel.enabled = false;

        DinoSkinned.SetActiveRecursively(true);

        ClipParticleEffect clipEffect = (ClipParticleEffect)FindObjectOfType(typeof(ClipParticleEffect));
        clipEffect.StartEffect(4);
	}

    /// <summary>
    /// The order of the values matches how deep FlatDinoHierarchy merges meshes, from shallowest to
    /// deepest.
    /// </summary>
    public enum DifficoltaEnum
    {
        FACILE,
        NORMALE,
        DIFFICILE,
    }

	/// <summary>
	/// Labels must match exactly, including the trailing " &gt; ". Any other label leaves the
	/// difficulty as it was but still reloads the puzzle scene.
	/// </summary>
	public void OnSelectionPuzzleChange(string livello){
		if (livello == "Facile > ") {
			Debug.Log("facile");
			CurrentState.PuzzleDifficolta = DifficoltaEnum.FACILE;
		}
		else if (livello == "Normale > ") {
			Debug.Log("normale");
			CurrentState.PuzzleDifficolta = DifficoltaEnum.NORMALE;
		}
		else if (livello == "Difficile > ") {
			Debug.Log("difficile");
			CurrentState.PuzzleDifficolta = DifficoltaEnum.DIFFICILE;
		}

        ChangeLevel.LoadLevel("PuzzleScene", 0.6f, 1.5f, new Color(0, 0, 0));
	}

}
