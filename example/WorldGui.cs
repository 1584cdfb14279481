/*
 * Build lays out a world's non-scene half in one pass: it creates the manager objects, the follow
 * camera aimed at the given dino, a UI camera, and a pixel-scaled GUI root under it, then hangs
 * widgets off that root. Objects created under the root copy its layer, so the root's layer has to
 * be set before any widget is made. Stick and the local Button helper place colliders as offsets
 * from the screen's centre, and Build hands the created components to MondoGUIController through
 * its fields. verticalStick adds the second stick; gyroCamera chooses the camera script.
 */
using UnityEngine;
using static Layout;

/// <summary>
/// What every world scene has besides its places: the managers, the follow camera (FollowCamMoveWithGyro in the
/// flying world, FollowCamMoveWithSwipeAndGyro in the others) and the NGUI GUI under MondoGUIController, one pixel a
/// unit, under its UICamera at x 1000. Screen positions on 960x640 (from the bottom left): the action buttons
/// Bevi, Erba, Dormi, Bistecca, Amichetto at y 580, x 480, 580, 680, 780, 880; the gyro button at 80,580; the
/// happiness bar at 280,580; Annulla at 480,80; the joystick at 140,140 (60 pixels of travel); the vertical stick
/// (swimming and flying worlds) at 860,140.
/// </summary>
public static class WorldGui {
	
	/// <summary>
	/// The order is a contract: Build assigns buttons[0..4] to MondoGUIController's fields by
	/// index, so reordering this array rewires the buttons.
	/// </summary>
	public static readonly string[] Azioni = { "Bevi", "Erba", "Dormi", "Bistecca", "Amichetto" };
	
	public static void Build (GameObject dino, bool verticalStick, bool gyroCamera) {
		int ui = LayerMask.NameToLayer("UI");
		new GameObject("MondoController").AddComponent<MondoController>();
		GameObject happy = new GameObject("HappyController");
		happy.AddComponent<HappyController>();
		happy.AddComponent<HappyControllerInGame>();
		EasyTouch easyTouch = new GameObject("EasyTouch").AddComponent<EasyTouch>();
		// Every layer but "Ignore Raycast" can be picked, so touches on the ground and trigger
		// places fall through to camera swipes.
		easyTouch.pickableLayers = ~(1 << LayerMask.NameToLayer("Ignore Raycast"));
		easyTouch.enabledNGuiMode = true;
		new GameObject("RenderController").AddComponent<RenderController>();
		new GameObject("Sole").AddComponent<Light>().type = LightType.Directional;
		GameObject sounds = new GameObject("MondoSoundManager");
		MondoSoundmanager sm = sounds.AddComponent<MondoSoundmanager>();
		sm.actionButtonOn = Audio(sounds, "button_on", 0.5f);
		sm.felicitaIncrease = Audio(sounds, "felicita_su", 1f);
		sm.felicitaDecrease = Audio(sounds, "felicita_giu", 1f);
		
		Camera main = Obj("Main Camera", null, 0, 3f, -15f).AddComponent<Camera>();
		main.tag = "MainCamera";
		// The world camera skips the UI layer, and the UI camera renders only that layer, so
		// widgets never show twice.
		main.cullingMask = ~(1 << ui);
		if (gyroCamera) {
			main.gameObject.AddComponent<FollowCamMoveWithGyro>().target = dino;
		}
		else {
			main.gameObject.AddComponent<FollowCamMoveWithSwipeAndGyro>().target = dino;
		}
		
		Camera cam = Obj("UICamera", null, 1000f, 0, -10f).AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 1f;
		cam.cullingMask = 1 << ui;
		// Depth 1 draws the GUI over the world camera, which keeps Unity's default depth of 0.
		cam.depth = 1;
		cam.gameObject.AddComponent<UICamera>();
		GameObject root = Obj("GUI", cam.gameObject, 0, 0, 10f);
		// With an orthographic size of 1 the view is 2 units tall, so scaling by 2 / height makes
		// one local unit one pixel. For example, y 260 on a 640-pixel screen is 320 + 260 = 580
		// from the bottom.
		root.transform.localScale = Vector3.one * 2f / Screen.height;
		root.layer = ui;
		
		MondoGUIController gui = root.AddComponent<MondoGUIController>();
		ActionButton[] buttons = new ActionButton[Azioni.Length];
		for (int i = 0; i < Azioni.Length; i++) {
			// The lowercased name prefixes the three sprite states, so "Bevi" becomes bevi_on,
			// bevi_off and bevi_spento.
			string nome = Azioni[i].ToLowerInvariant();
			GameObject b = Button(Azioni[i] + "Button", root, i * 100f, 260f, 80f, 80f);
			b.AddComponent<UIButton>();
			Widget<UISlicedSprite>("Icona", b, 0, 0);
			buttons[i] = b.AddComponent<ActionButton>();
			buttons[i].methodName = "OnButton" + Azioni[i];
			buttons[i].activeOnSpriteName = nome + "_on";
			buttons[i].activeOffSpriteName = nome + "_off";
			buttons[i].deactiveSpriteName = nome + "_spento";
		}
		gui.actionButtonBevi = buttons[0];
		gui.actionButtonErba = buttons[1];
		gui.actionButtonDormi = buttons[2];
		// The "Bistecca" button goes to actionButtonCarne.
		gui.actionButtonCarne = buttons[3];
		gui.actionButtonAmichetto = buttons[4];
		
		GameObject annulla = Button("Annulla", root, 0, -240f, 80f, 80f);
		Widget<UISlicedSprite>("Background", annulla, 0, 0).spriteName = "annulla";
		Widget<UISlicedSprite>("Icon", annulla, 0, 0);
		annulla.AddComponent<ActionAnnulla>().methodName = "OnButtonAnnulla";
		
		GameObject gyroButton = Button("GyroButton", root, -400f, 260f, 80f, 80f);
		Widget<UISlicedSprite>("Icona", gyroButton, 0, 0);
		GyroButton gyro = gyroButton.AddComponent<GyroButton>();
		gyro.activeGyroSpriteName = "gyro_on";
		gyro.deactiveGyroSpriteName = "gyro_off";
		gyro.activeSwipeSpriteName = "swipe_on";
		gyro.deactiveSwipeSpriteName = "swipe_off";
		
		GameObject felicita = Obj("Felicita", root, -200f, 260f, 0);
		UISprite barSprite = Widget<UISprite>("Barra", felicita, 0, 0);
		barSprite.spriteName = "barra";
		BarraFelicita barra = barSprite.gameObject.AddComponent<BarraFelicita>();
		barra.score = Widget<UILabel>("Score", barSprite.gameObject, 0, 0);
		barra.floatingScore = Widget<UILabel>("FloatingScore", barSprite.gameObject, 0, -40f);
		barra.colore = Widget<UITexture>("Colore", barSprite.gameObject, -100f, 0);
		barra.colore.transform.localScale = new Vector3(200f, 20f, 1f);
		barra.particles = Obj("Particelle", barSprite.gameObject, 0, 0, 0).AddComponent<ParticleSystem>();
		
		// A stick's x is taken from the centre and its y is fixed at -180 by Stick. For example,
		// -340 puts the joystick at screen 140,140.
		GameObject stick = Stick("Joystick", root, -340f, 160f, 160f);
		stick.AddComponent<Joystick>().centerPoint = Widget<UISprite>("Centro", stick, 0, 0).transform;
		if (verticalStick) {
			stick = Stick("JoystickVerticale", root, 380f, 80f, 200f);
			stick.AddComponent<JoystickVertical>().centerPoint = Widget<UISprite>("Centro", stick, 0, 0).transform;
		}
	}
	
	static GameObject Stick (string name, GameObject root, float x, float w, float h) {
		GameObject g = Button(name, root, x, -180f, w, h);
		// The sprite name is the lowercased object name: "joystick" or "joystickverticale".
		g.AddComponent<UISprite>().spriteName = name.ToLowerInvariant();
		g.AddComponent<JoystickControl>();
		return g;
	}
	
	/// <summary>An object with a collider of w x h pixels: what NGUI's camera finds under the finger.</summary>
	static GameObject Button (string name, GameObject parent, float x, float y, float w, float h) {
		GameObject g = Obj(name, parent, x, y, 0);
		g.AddComponent<BoxCollider>().size = new Vector3(w, h, 1f);
		return g;
	}
}
