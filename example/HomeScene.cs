using UnityEngine;
using static Layout;

/// <summary>
/// The Home scene: GenericDinoInfos, the dino camera (with the breathing loop's AudioSource) and the pose it backs off
/// to, EasyTouch, "Sounds", the HappyController, the "Home" object (HomeController, GUIController, ExitWithBackButton),
/// and NGUI's pixel-scaled root at x 1000: titles, menu, thumbnail strip, "Scegli", "Indietro", "Mondo", the fact sheet
/// and the purchase panel. Widget coordinates are pixels from the screen's centre (screen = 480 + x, 320 + y).
/// </summary>
public static class HomeScene {
	
	public static readonly string[] Dinos = { "allosauro", "apatosauro", "pachiocefalo", "triceratopo", "tyrannosauro", "plesiosauro", "pteranodonte" };
	
	/// <summary>A placeholder `nome_home` prefab and `scheda_nome` texture per dino.</summary>
	public static void RegisterResources () {
		foreach (string nome in Dinos) {
			Host.RegisterResource(nome + "_home", Host.CreatePrefab(nome + "_home", g => DinoHome(g, nome)));
			Host.RegisterResource("scheda_" + nome, new Texture2D(4, 4));
		}
	}
	
	static void DinoHome (GameObject g, string nome) {
		Cube(g);
		DinoInfoHome info = g.AddComponent<DinoInfoHome>();
		info.nome = nome;
		info.titolo = nome.ToUpper();
		info.sottotitolo = "sottotitolo_" + nome;
		info.soundRespiro = AudioClip.CreateSilent("respiro_" + nome, 3f);
		info.bgColor = Color.green;
		info.infoLarghezza = "larghezza_" + nome;
		info.infoPeso = "peso_" + nome;
		info.infoAlimentazione = "alimentazione_" + nome;
		info.infoHabitat = "habitat_" + nome;
		info.infoPeriodo = "periodo_" + nome;
		Animation anim = g.AddComponent<Animation>();
		anim.clip = new AnimationClip("respiro", 3f);
		anim.AddClip(anim.clip, "respiro");
		Obj("LookAt", g, 0, 1, -6);
		Obj("LookAtNear", g, 0, 0.5f, -2.5f);
	}
	
	/// <summary>The dinos' shared data (products, worlds, purchased by default); other scenes may reuse it.</summary>
	public static GenericDinoInfos CreateGenericDinoInfos () {
		GenericDinoInfos infos = new GameObject("GenericDinoInfos").AddComponent<GenericDinoInfos>();
		infos.bundleIdentifier = "it.esempio.dinosauri";
		// allosauro alone; two packs of two; the swimming and the flying dino, purchased with allosauro by default
		string[] prodotti = { "pack_0", "pack_1", "pack_2", "pack_1", "pack_2", "pack_3", "pack_3" };
		infos.infos = new GenericDinoInfo[Dinos.Length];
		for (int i = 0; i < Dinos.Length; i++) {
			infos.infos[i] = new GenericDinoInfo { nome = Dinos[i], nomeCompleto = char.ToUpper(Dinos[i][0]) + Dinos[i].Substring(1),
				productId = prodotti[i], mondoScene = i < 5 ? "Mondo1" : i == 5 ? "Mondo2" : "Mondo3" };
		}
		infos.defaultDinosPurchased = new string[] { "allosauro", "plesiosauro", "pteranodonte" };
		return infos;
	}
	
	public static void Layout () {
		int ui = LayerMask.NameToLayer("UI");
		GenericDinoInfos infos = CreateGenericDinoInfos();
		// The store's price list, which the game asks for when Home starts
		Billing.prices["pack_1"] = "0,89 €";
		Billing.prices["pack_2"] = "1,79 €";
		new GameObject("EasyTouch").AddComponent<EasyTouch>();
		new GameObject("HappyController").AddComponent<HappyController>();
		GameObject sounds = new GameObject("Sounds");
		sounds.AddComponent<SoundControllerHome>().bgSound = Audio(sounds, "musica_home", 60f);
		
		GameObject homeObj = new GameObject("Home");
		homeObj.AddComponent<ExitWithBackButton>();
		HomeController home = homeObj.AddComponent<HomeController>();
		GUIController gui = homeObj.AddComponent<GUIController>();
		home.dinoPrefabsNames = (string[])Dinos.Clone();
		home.dinocam = Obj("DinoCamera", null, 0, 1, -6).AddComponent<Camera>();
		home.dinocam.tag = "MainCamera";
		Audio(home.dinocam.gameObject, null, 0);
		home.awayCamera = Obj("AwayCamera", null, 0, 3, -15).AddComponent<Camera>();
		home.awayCamera.enabled = false;
		
		// NGUI: root scaled so that a unit is a pixel, its camera, and the widgets in front of the camera
		GameObject root = Obj("UI Root", null, 1000f, 0, 0);
		root.transform.localScale = Vector3.one * 2f / UnityEngine.Screen.height;
		root.layer = ui;
		Camera uiCam = Obj("UICamera", root, 0, 0, -1000).AddComponent<Camera>();
		uiCam.orthographic = true;
		uiCam.orthographicSize = 1;
		uiCam.cullingMask = 1 << ui;
		uiCam.depth = 1;
		home.nguiCamera = uiCam.gameObject.AddComponent<UICamera>();
		GameObject a = Obj("Anchor", uiCam.gameObject, 0, 0, 1000);
		
		home.LabelTitolo = Widget<UILabel>("Titolo", a, 0, 270).gameObject;
		home.LabelSottoTitolo = Widget<UILabel>("Sottotitolo", a, 0, 230).gameObject;
		
		// The menu: its button, the choices under it, and the black mask behind them
		UISprite maschera = Widget<UISprite>("MascheraNera", a, 0, 0);
		maschera.spriteName = "nero";
		maschera.alpha = 0.5f;
		GameObject menu = Button(Widget<UISprite>("Menu", a, 420, 270, -30), 80, 80);
		GameObject voci = Obj("Voci", menu, 0, 0, 0);
		string[] scelte = { "Gioco", "PuzzleFacile", "PuzzleNormale", "PuzzleDifficile", "Scheda", "Home" };
		for (int i = 0; i < scelte.Length; i++) {
			Button(Label(scelte[i], voci, -20, -90 - 60 * i), 200, 50).AddComponent<MenuButton>().methodName = "OnMenu" + scelte[i];
		}
		MenuController menuController = menu.AddComponent<MenuController>();
		menuController.receiver = homeObj;
		menuController.voci = voci;
		menuController.blackMask = maschera.gameObject;
		
		// The thumbnail strip: a horizontal draggable panel and the template thumbnail (background and lock)
		GameObject lista = Obj("Lista", a, 0, -230, 0);
		lista.AddComponent<UIPanel>().clipRange = new Vector4(0, 0, 960, 160);
		lista.AddComponent<UIDraggablePanel>().scale = new Vector3(1, 0, 0);
		MenuBottom menuBottom = lista.AddComponent<MenuBottom>();
		menuBottom.homeController = home;
		GameObject thumb = Button(Obj("Thumb", lista, 0, 0, 0), 150, 140);
		thumb.AddComponent<BtnHomeEvents>();
		Widget<UISlicedSprite>("Background", thumb, 0, 0);
		Widget<UISlicedSprite>("Lucchetto", thumb, 50, -45).spriteName = "lucchetto";
		menuBottom.templateBtn = thumb;
		menuBottom.btnScegli = Button(Label("Scegli", a, 0, -100), 200, 60);
		menuBottom.btnScegli.AddComponent<BtnScegliEvents>().homeController = home;
		
		GameObject indietro = Button(Label("Indietro", a, -400, 270), 120, 60);
		indietro.AddComponent<BtnIndietroSchedaEvents>();
		Button(Label("Mondo", a, -400, 190), 120, 60).AddComponent<BtnMondoDaHomeEvents>();
		gui.widgetsHome = new GameObject[] { lista, menuBottom.btnScegli };
		gui.widgetsScheda = new GameObject[] { indietro };
		
		// The fact sheet, in front of the strip: picture, name, five rows from the templates, happiness, puzzle ticks
		GameObject s = Obj("Scheda", a, 0, 0, -10);
		SchedaPanel scheda = s.AddComponent<SchedaPanel>();
		scheda.eventsReceiver = homeObj;
		scheda.background = Widget<UITexture>("Sfondo", s, 0, 0, 1);
		Button(scheda.background, 760, 440);
		scheda.figurina = Widget<UITexture>("Figurina", s, -220, 40);
		scheda.nomeDino = Label("NomeDino", s, 100, 170);
		scheda.templateLabel = Label("Voce", s, 0, 110);
		scheda.templateValue = Label("Valore", s, 200, 110);
		scheda.templateLabel.gameObject.SetActive(false);
		scheda.templateValue.gameObject.SetActive(false);
		scheda.templateYDistance = 40;
		GameObject felicita = Obj("Felicita", s, -220, -140, 0);
		GameObject barra = Obj("Barra", felicita, 0, 0, 0);
		barra.AddComponent<UISprite>().spriteName = "barra";
		BarraFelicitaHome barraFelicita = barra.AddComponent<BarraFelicitaHome>();
		barraFelicita.score = Label("Punteggio", barra, 0, 30);
		barraFelicita.colore = Widget<UITexture>("Colore", barra, 0, 0);
		barraFelicita.colore.transform.localScale = new Vector3(200, 20, 1);
		scheda.barraFelicita = barraFelicita;
		string[] livelli = { "Facile", "Normale", "Difficile" };
		SchedaPanelPuzzleButton[] puzzles = new SchedaPanelPuzzleButton[3];
		for (int i = 0; i < 3; i++) {
			GameObject p = Button(Obj("Puzzle" + livelli[i], s, 60 + 110 * i, -150, -1), 100, 60);
			Widget<UISlicedSprite>("Spunta", p, 0, 0).spriteName = "puzzle_fatto";
			puzzles[i] = p.AddComponent<SchedaPanelPuzzleButton>();
			puzzles[i].uncheckedSpriteName = "puzzle_vuoto";
			Message(p, s, "OnPuzzle" + livelli[i]);
		}
		scheda.puzzleFacile = puzzles[0];
		scheda.puzzleNormale = puzzles[1];
		scheda.puzzleDifficile = puzzles[2];
		Message(Button(Label("IndietroScheda", s, 320, 180, -1), 100, 50), s, "OnButtonIndietro");
		gui.schedaPanel = scheda;
		
		// The purchase panel, in front of everything: the two dinos of the product, the price, buy and close
		GameObject p2 = Obj("Acquisto", a, 0, 0, -20);
		AcquistoPanel acquisto = p2.AddComponent<AcquistoPanel>();
		acquisto.receiver = homeObj;
		Button(Widget<UISprite>("SfondoAcquisto", p2, 0, 0), 960, 640);
		acquisto.dinosauriLabel = Label("Dinosauri", p2, 0, 170);
		acquisto.dino1 = Widget<UITexture>("Dino1", p2, -160, 40);
		acquisto.dino2 = Widget<UITexture>("Dino2", p2, 160, 40);
		GameObject compra = Button(Obj("Compra", p2, 0, -150, -1), 240, 80);
		compra.AddComponent<BuyBtn>().homeController = home;
		Message(compra, p2, "OnButtonAcquista");
		acquisto.acquistaLabel = Label("Prezzo", compra, 0, 0);
		Message(Button(Label("Chiudi", p2, 300, 250, -1), 100, 60), p2, "OnButtonChiudi");
		gui.acquistoPanel = acquisto;
	}
	
	static UILabel Label (string name, GameObject parent, float x, float y, float z = 0) {
		UILabel l = Obj(name, parent, x, y, z).AddComponent<UILabel>();
		l.text = name;
		return l;
	}
	
	/// <summary>NGUI's button message: a click on the button calls functionName on target.</summary>
	static void Message (GameObject button, GameObject target, string functionName) {
		UIButtonMessage m = button.AddComponent<UIButtonMessage>();
		m.target = target;
		m.functionName = functionName;
	}
	
}
