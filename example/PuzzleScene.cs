using UnityEngine;
using static Layout;

/// <summary>
/// The PuzzleScene: the Puzzle and its Inspector references, "Sounds", the sweep effect, GenericDinoInfos, the menu
/// (hidden until the puzzle ends), EasyTouch and NGUI's camera; and each dinosaur's placeholder prefabs.
/// Worlds side by side: the puzzle's two cameras look at the origin (the main GUICamera sees the list of pieces and
/// the drag area, DinoCamera the skeleton), NGUI's pixel-scaled root sits at x 1000.
/// </summary>
public static class PuzzleScene {
	
	public static void RegisterResources () {
		foreach (string nome in HomeScene.Dinos) {
			Host.RegisterResource(nome + "_skeleton", Host.CreatePrefab(nome + "_skeleton", Skeleton));
			Host.RegisterResource(nome + "_skinned", Host.CreatePrefab(nome + "_skinned", Skinned));
		}
	}
	
	/// <summary>Two children, each with two grandchildren, each with two great-grandchildren (the only meshes, cubes side
	/// by side in a 4 x 2 block): easy merges 2 pieces, normal 4, hard 8. The root's collider is the skeleton's area.</summary>
	static void Skeleton (GameObject root) {
		root.AddComponent<BoxCollider>().size = new Vector3(2.4f, 1.2f, 0.6f);
		for (int i = 0; i < 2; i++) {
			GameObject figlio = Obj("parte" + i, root, i * 1.2f - 0.6f, 0, 0);
			for (int j = 0; j < 2; j++) {
				GameObject nipote = Obj("ramo" + j, figlio, 0, j * 0.6f - 0.3f, 0);
				for (int k = 0; k < 2; k++) {
					Cube(Obj("frammento" + k, nipote, k * 0.6f - 0.3f, 0, 0)).transform.localScale = Vector3.one * 0.6f;
				}
			}
		}
	}
	
	static void Skinned (GameObject root) {
		Cube(root).AddComponent<BoxCollider>().size = new Vector3(2.4f, 1.2f, 0.6f);
		Cube(Obj("boccone", root, 1.2f, 0.3f, 0));
	}
	
	public static void Layout () {
		int pezzi = LayerMask.NameToLayer("Pezzi"), ossa = LayerMask.NameToLayer("Ossa");
		int container = LayerMask.NameToLayer("ScheletroContainer"), skinned = LayerMask.NameToLayer("Skinned"), ui = LayerMask.NameToLayer("UI");
		
		GameObject sounds = new GameObject("Sounds");
		PuzzleSoundManager sm = sounds.AddComponent<PuzzleSoundManager>();
		sm.sottofondo = Audio(sounds, "sottofondo", 60f);
		sm.sottofondo.loop = true;
		sm.errore = Audio(sounds, "errore", 0.5f);
		sm.pezzoOk = Audio(sounds, "pezzo_ok", 0.5f);
		sm.explode = Audio(sounds, "explode", 1f);
		
		new GameObject("EasyTouch").AddComponent<EasyTouch>();
		HomeScene.CreateGenericDinoInfos();
		
		// NGUI: the root scaled so that a unit is a pixel, its event camera, the widgets in front of the camera (pixels
		// from the screen's centre); the menu: its own button and the choices
		GameObject root = Obj("UI Root", null, 1000f, 0, 0);
		root.transform.localScale = Vector3.one * 2f / Screen.height;
		root.layer = ui;
		Camera uiCam = Cam("UICamera", root, -1000f, 1f, 1 << ui);
		uiCam.gameObject.AddComponent<UICamera>();
		uiCam.depth = 1;
		GameObject a = Obj("Anchor", uiCam.gameObject, 0, 0, 1000f);
		
		UISprite menuSprite = Widget<UISprite>("Menu", a, -420, 270);
		menuSprite.spriteName = "menu";
		GameObject menu = Button(menuSprite, 80, 80);
		GameObject voci = Obj("Voci", menu, 0, 0, 0);
		string[] scelte = { "Gioco", "Home", "PuzzleFacile", "PuzzleNormale", "PuzzleDifficile" };
		for (int i = 0; i < scelte.Length; i++) {
			UILabel voce = Widget<UILabel>(scelte[i], voci, 120, -90 - 70 * i);
			voce.text = scelte[i];
			Button(voce, 200, 60).AddComponent<MenuButton>().methodName = "OnMenu" + scelte[i];
		}
		MenuController menuController = menu.AddComponent<MenuController>();
		menuController.voci = voci;
		
		GameObject puzzleObj = new GameObject("Puzzle");
		Puzzle puzzle = puzzleObj.AddComponent<Puzzle>();
		menuController.receiver = puzzleObj;
		puzzle.menuPanel = menu.AddComponent<UIPanel>();
		puzzle.DefaultDinoName = "allosauro";
		puzzle.pezziLayer = pezzi;
		puzzle.ossaLayer = ossa;
		puzzle.scheletroContainerLayer = container;
		puzzle.materialOssoNormal = new Material(Shader.Find("Diffuse"));
		puzzle.materialOssoSelected = new Material(Shader.Find("Diffuse"));
		puzzle.materialOssoSelected.color = Color.yellow;
		puzzle.transparentShader = Shader.Find("Transparent/Diffuse");
		puzzle.materialOssoTransparent = new Material(puzzle.transparentShader);
		
		puzzle.GUICamera = Cam("GUICamera", null, -10f, 5f, 1 | 1 << pezzi);
		puzzle.GUICamera.tag = "MainCamera";
		puzzle.DinoCamera = Cam("DinoCamera", null, -10f, 2.1f, 1 << ossa | 1 << container | 1 << skinned);
		puzzle.DinoCamera.depth = -1;
		
		// The skeleton is anchored at 40% of the screen's width, in the game panel left of the list
		puzzle.dinoAnchor = new GameObject("DinoAnchor").AddComponent<UIAnchor>();
		puzzle.dinoAnchor.uiCamera = puzzle.DinoCamera;
		puzzle.dinoAnchor.side = UIAnchor.Side.Left;
		puzzle.dinoAnchor.relativeOffset = new Vector2(0.4f, 0);
		
		// The list of pieces along the right edge; its collider (behind the pieces) bounds the game panel on the right
		GameObject lista = Obj("Pezzi", null, 6f, 4.5f, 0);
		BoxCollider listaCollider = lista.AddComponent<BoxCollider>();
		listaCollider.center = new Vector3(0, -10f, 1f);
		listaCollider.size = new Vector3(3f, 21f, 0.1f);
		puzzle.Pezzi = lista.AddComponent<PezziList>();
		
		// The area where a drag turns the skeleton, in front of it
		GameObject scheletro = Obj("Scheletro", null, -1.5f, 0, -5f);
		scheletro.AddComponent<BoxCollider>().size = new Vector3(12f, 10f, 0.1f);
		puzzle.ScheletroContr = scheletro.AddComponent<ScheletroController>();
		
		GameObject destra = Obj("Destra", a, 0, 0, 0);
		UIAnchor anchor = destra.AddComponent<UIAnchor>();
		anchor.uiCamera = uiCam;
		anchor.side = UIAnchor.Side.Right;
		puzzle.PezziBackground = Widget<UITexture>("PezziBackground", destra, 0, 0).gameObject;
		puzzle.PezziBackground.transform.localScale = new Vector3(200, Screen.height, 1);
		puzzle.scoreLabel = Widget<UILabel>("Score", destra, 0, Screen.height / 2 - 40);
		puzzle.flash = Widget<UITexture>("Flash", a, 0, 0);
		puzzle.flash.alpha = 0;
		
		puzzle.vintoPanel = Obj("VintoPanel", a, 0, 0, 0).AddComponent<VintoPanel>();
		puzzle.vintoPanel.puzzleIcon = Widget<UISprite>("Icona", puzzle.vintoPanel.gameObject, 0, 80);
		puzzle.vintoPanel.labelCompletato = Widget<UILabel>("Completato", puzzle.vintoPanel.gameObject, 0, -40);
		puzzle.vintoPanel.puzzleFacileSpriteName = "puzzle_facile";
		puzzle.vintoPanel.puzzleNormaleSpriteName = "puzzle_normale";
		puzzle.vintoPanel.puzzleDifficileSpriteName = "puzzle_difficile";
		GameObject particelle = Obj("ParticleVinto", puzzle.vintoPanel.gameObject, 0, 0, 0);
		puzzle.vintoPanel.particleVinto = particelle.AddComponent<ParticleSystem>();
		Audio(particelle, "vinto", 2f);
		
		// The sweep that reveals the skinned dino: a tall box with a particle system (and its sound) inside
		GameObject clip = Cube(Obj("ClipParticleEffect", null, 0, 0, -3f));
		clip.AddComponent<BoxCollider>().size = new Vector3(0.6f, 6f, 0.6f);
		clip.AddComponent<ClipParticleEffect>().skinnedLayer = skinned;
		GameObject scintille = Obj("Scintille", clip, 0, 0, 0);
		scintille.AddComponent<ParticleSystem>();
		Audio(scintille, "scintille", 2f);
	}
	
	static Camera Cam (string name, GameObject parent, float z, float size, int mask) {
		Camera c = Obj(name, parent, 0, 0, z).AddComponent<Camera>();
		c.orthographic = true;
		c.orthographicSize = size;
		c.cullingMask = mask;
		return c;
	}
	
}
