/*
 * Checks, one component at a time, the small parts that scenes use by themselves. Each component
 * is placed on bare GameObjects, with just the camera, input, renderers or colliders it needs. The
 * host is then stepped or waited, and what the component changed is read back. TouchScene sets up
 * an orthographic main camera and the touch input for the finger-driven parts. FollowCam and
 * AssertOrbit set up the follow camera and check its offset from the target.
 */
using UnityEngine;
using Xunit;

/// <summary>Job 20: the parts that a scene uses on their own, each as a scene would hold it.</summary>
public class SmallPartsTests : GameTest {
	
	/// <summary>The main camera (orthographic, 64 pixels a unit, the origin at the screen's centre) and EasyTouch.</summary>
	static Camera TouchScene () {
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 0, -10);
		Camera cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		// Half-height 5 on the 640-pixel screen gives 10 units over 640 pixels, which is 64 pixels
		// a unit.
		cam.orthographicSize = 5;
		new GameObject("EasyTouch").AddComponent<EasyTouch>();
		return cam;
	}
	
	static void Near (Vector3 expected, Vector3 actual) {
		// Compares within a distance of 0.01 and prints both vectors on failure.
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", got " + actual);
	}
	
	[Fact]
	public void GUIScale_ScalesWithScreenHeightWithinLimits () {
		Host.SetScreen(1280, 720);
		Transform hd = new GameObject("GUI").AddComponent<GUIScale>().transform;
		// Each GUIScale is stepped before the screen changes, so each one reads its own screen
		// size.
		Host.Step();
		Host.SetScreen(2560, 1440);
		Transform big = new GameObject("GUI").AddComponent<GUIScale>().transform;
		Host.Step();
		Near(Vector3.one * 1.5f, hd.localScale);
		// At 720 pixels high the scale is 1.5, but twice that height gives only 2.1, not double.
		// The scale does not simply grow in proportion to the height.
		Near(Vector3.one * 2.1f, big.localScale);
	}
	
	[Fact]
	public void SetRenderQueue_SetsItsOwnMaterialsQueuesRepeatingTheLast () {
		Material shared = new Material(Shader.Find("Diffuse"));
		GameObject go = new GameObject("Acqua");
		// The object stays inactive while the private queue list is set through reflection. The
		// component's setup therefore only runs at SetActive(true), when the queues are already
		// there.
		go.SetActive(false);
		go.AddComponent<MeshRenderer>().sharedMaterials = new[] { shared, shared, shared };
		GameObject child = new GameObject("Riflesso");
		child.transform.parent = go.transform;
		child.AddComponent<MeshRenderer>().sharedMaterial = shared;
		typeof(SetRenderQueue).GetField("m_queues", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.SetValue(go.AddComponent<SetRenderQueue>(), new[] { 3000, 3100 });
		go.SetActive(true);
		// Two queues for three materials: the last queue, 3100, is used again for the third
		// material.
		Assert.Equal(new[] { 3000, 3100, 3100 }, System.Array.ConvertAll(go.renderer.sharedMaterials, m => m.renderQueue));
		// The child's renderer gets the first queue.
		Assert.Equal(3000, child.renderer.sharedMaterial.renderQueue);
		// The shared material keeps the default queue 2000, so the queues were set on the
		// renderers' own copies of the material.
		Assert.Equal(2000, shared.renderQueue);
	}
	
	[Fact]
	public void Score_IncrementWritesOutOfTenAndPops () {
		GameObject go = new GameObject("Score");
		UILabel label = go.AddComponent<UILabel>();
		Score score = go.AddComponent<Score>();
		Host.Step();
		score.Increment();
		score.Increment();
		// The text counts out of a fixed 10.
		Assert.Equal("Score: 2 / 10", label.text);
		Wait(0.5f);
		// Half a second in, the pop has grown the label to 1.2. By 1.1 s it is back to 1.
		Near(Vector3.one * 1.2f, go.transform.localScale);
		Wait(0.6f);
		Near(Vector3.one, go.transform.localScale);
		// a score while the pop runs still comes back to the label's own size
		score.Increment();
		Wait(0.3f);
		// This second Increment arrives 0.3 s into a running pop. The scale must still settle at 1
		// and not at a grown size.
		score.Increment();
		Wait(1.5f);
		Near(Vector3.one, go.transform.localScale);
	}
	
	[Fact]
	public void Shell_IsDestroyedAfterItsLife () {
		GameObject shell = new GameObject("Proiettile");
		shell.AddComponent<Shell>();
		Wait(1.9f);
		Assert.True(shell != null);
		Wait(0.2f);
		// A destroyed Unity object compares equal to null. Its life is therefore between 1.9 and
		// 2.1 s.
		Assert.True(shell == null);
	}
	
	[Fact]
	public void DragOnSender_ScrollsTheTargetVerticallyWithTheFinger () {
		Camera cam = TouchScene();
		Transform lista = new GameObject("Lista").transform;
		lista.position = new Vector3(3, 1, 0);
		VerticalScroll scroll = new GameObject("Scroll").AddComponent<VerticalScroll>();
		scroll.curCamera = cam;
		scroll.target = lista.gameObject;
		GameObject maniglia = new GameObject("Maniglia");
		// The 2×2 collider at the origin covers the screen centre (480, 320), where the drag
		// starts.
		maniglia.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
		maniglia.AddComponent<DragEventsSender>().target = scroll.gameObject;
		// 200 pixels up in 10 steps is 20 pixels a step. The 40 pixels of sideways movement must
		// leave x at 3.
		Drag(480, 320, 520, 520, 10);
		// The drag starts 20 pixels up (the first step), and follows the finger for the other 180.
		Near(new Vector3(3, 1 + 180 / 64f, 0), lista.position);
	}
	
	[Fact]
	public void GuiGameController_MainMenuButtonLoadsStartMenu () {
		new GameObject("GUI").AddComponent<GuiGameController>();
		Host.Step();
		Assert.Contains(GUI.Drawn, e => e.text == "Game Controller example");
		string notInBuild = "Error: Level 'StartMenu' (-1) couldn't be loaded because it has not been added to the build settings.";
		// (480, 300) is below the button's rect, so no load is tried.
		Tap(480, 300);
		Assert.DoesNotContain(notInBuild, Host.Log);
		// The button's GUI rect (412, 30, 200, 50) on a 1024x768 layout, scaled to 960x640, y from the bottom.
		Tap(480, 640 - 55 * 640 / 768f);
		// The log line proves that the button tried to load StartMenu.
		Assert.Contains(notInBuild, Host.Log);
	}
	
	[Fact]
	public void GetDinoAndSearch_FindByName () {
		DinoManagerPuzzle manager = new GameObject("DinoManager").AddComponent<DinoManagerPuzzle>();
		manager.dinosauri = new[] { new DinoPuzzle { name = "triceratopo" }, new DinoPuzzle { name = "allosauro" } };
		// Lookup by name returns the very element in the array, and null for an unknown name.
		Assert.Same(manager.dinosauri[1], manager.getDino("allosauro"));
		Assert.Null(manager.getDino("stegosauro"));
		
		Transform root = new GameObject("Dino").transform;
		Transform[] parts = new Transform[4];
		string[] names = { "Corpo", "Testa", "Coda", "Testa" };
		for (int i = 0; i < 4; i++) {
			parts[i] = new GameObject(names[i]).transform;
			// parts[1] ("Testa") is a child of "Corpo". The second "Testa" sits directly under the
			// root, after "Corpo".
			parts[i].parent = i == 1 ? parts[0] : root;
		}
		// The search checks the starting transform itself first.
		Assert.Same(root, root.Search("Dino"));
		// The nested "Testa" is found before the root's later child of the same name. Each child's
		// subtree is searched before the next sibling.
		Assert.Same(parts[1], root.Search("Testa"));
		Assert.Null(root.Search("Zampa"));
	}
	
	[Fact]
	public void DrawColliderGizmo_DrawsABoxAndASphereForItsColliders () {
		GameObject recinto = new GameObject("Recinto");
		recinto.transform.position = new Vector3(5, 0, 0);
		recinto.AddComponent<BoxCollider>().size = new Vector3(2, 3, 4);
		GameObject sasso = new GameObject("Sasso");
		sasso.transform.parent = recinto.transform;
		sasso.transform.localPosition = Vector3.up;
		sasso.AddComponent<SphereCollider>().radius = 0.75f;
		// The capsule gets no gizmo. Only the box and the sphere are drawn.
		sasso.AddComponent<CapsuleCollider>();
		recinto.AddComponent<DrawColliderGizmo>();
		Wait(4.1f);
		recinto.SendMessage("OnDrawGizmos");
		Assert.Equal(2, Gizmos.Calls.Count);
		Assert.Equal("WireCube", Gizmos.Calls[0].kind);
		Assert.Equal(new Vector3(2, 3, 4), Gizmos.Calls[0].size);
		// The box is centred on the object it belongs to.
		Near(new Vector3(5, 0, 0), Gizmos.Calls[0].worldCenter);
		Assert.Equal("WireSphere", Gizmos.Calls[1].kind);
		Assert.Equal(0.75f, Gizmos.Calls[1].radius);
		// The sphere's world centre is its parent's (5, 0, 0) plus the local (0, 1, 0).
		Near(new Vector3(5, 1, 0), Gizmos.Calls[1].worldCenter);
		Assert.All(Gizmos.Calls, c => Assert.Equal(Color.yellow, c.color));
	}
	
	[Fact]
	public void DinoAIMangiaTest_RunsAndBlendsEatWhenTapped () {
		TouchScene();
		GameObject dino = new GameObject("Dino");
		Animation anim = dino.AddComponent<Animation>();
		anim.AddClip(new AnimationClip("corriveloce", 0.8f), "corriveloce");
		anim.AddClip(new AnimationClip("eat", 1.2f), "eat");
		GameObject testa = new GameObject("Testa");
		testa.transform.parent = dino.transform;
		testa.AddComponent<BoxCollider>();
		dino.AddComponent<DinoAIMangiaTest>();
		Wait(1f);
		Assert.True(anim.IsPlaying("corriveloce"));
		Assert.Equal(WrapMode.Loop, anim["corriveloce"].wrapMode);
		// (100, 100) misses the head's collider, so eat does not start.
		Tap(100, 100);
		Assert.False(anim.IsPlaying("eat"));
		// The screen centre maps to the origin, where the unit box of "Testa" is.
		Tap(480, 320);
		Wait(0.4f);
		Assert.True(anim.IsPlaying("eat"));
		Assert.Equal(1f, anim["eat"].weight);
		// Eat plays at full weight while the run keeps playing underneath it.
		Assert.True(anim.IsPlaying("corriveloce"));
		Assert.Contains("DINO CLICKED!!!", Host.Log);
	}
	
	/// <summary>The follow camera at its offset (0, 3, -15) from the target, turned about the target's vertical.</summary>
	static void AssertOrbit (FollowCamMoveWithGyro cam, float degrees) {
		// The expected offset is (0, 3, −15) turned about y. The target is at (10, 0, 10), so only
		// the difference between the two positions is compared.
		Near(Quaternion.Euler(0, degrees, 0) * new Vector3(0, 3, -15), cam.transform.position - cam.target.transform.position);
	}
	
	static FollowCamMoveWithGyro FollowCam () {
		GameObject dino = new GameObject("Dino");
		dino.transform.position = new Vector3(10, 0, 10);
		FollowCamMoveWithGyro cam = new GameObject("FollowCam").AddComponent<FollowCamMoveWithGyro>();
		cam.target = dino;
		Host.Step();
		return cam;
	}
	
	[Fact]
	public void FollowCamMoveWithGyro_SwipeOrbitsTheTarget () {
		TouchScene();
		FollowCamMoveWithGyro cam = FollowCam();
		AssertOrbit(cam, 0);
		Assert.False(cam.useGyro());
		// A horizontal swipe of 200 pixels.
		Drag(300, 320, 500, 320, 10);
		// The orbit angle is the swipe's pixels times rotationSpeed.
		AssertOrbit(cam, 200 * cam.rotationSpeed);
	}
	
	[Fact]
	public void FollowCamMoveWithGyro_FollowsTheGyroscopeWhereTheDeviceHasOne () {
		Host.GyroSupported = true;
		TouchScene();
		FollowCamMoveWithGyro cam = FollowCam();
		Assert.True(cam.useGyro());
		// An attitude that the camera reads, its parts reordered, as a turn of 40 degrees about the vertical.
		Host.GyroAttitude = new Quaternion(Mathf.Sin(20 * Mathf.Deg2Rad), 0, Mathf.Cos(20 * Mathf.Deg2Rad), 0);
		Drag(300, 320, 500, 320, 10);
		// With a gyroscope the 200-pixel swipe is ignored. The orbit follows the attitude alone.
		AssertOrbit(cam, 40);
	}
	
	[Fact]
	public void SwimCharacterMotorOld_TurnsSwimsAndSinksBackUnderWater () {
		GameObject pesce = new GameObject("Plesiosauro");
		pesce.AddComponent<CharacterController>();
		SwimCharacterMotorOld motor = pesce.AddComponent<SwimCharacterMotorOld>();
		motor.desiredMovementDirection = Vector3.forward;
		motor.desiredFacingDirection = Vector3.right;
		Wait(3f);
		// Three seconds are enough to face the desired facing direction.
		Near(Vector3.right, pesce.transform.forward);
		// Forward movement ends up along x, so the movement direction is taken relative to the
		// facing. The depth stays within about a unit of 0.
		Assert.InRange(pesce.transform.position.x, 3f, 6f);
		Assert.InRange(pesce.transform.position.y, -0.5f, 1.5f);
		
		motor.desiredMovementDirection = Vector3.zero;
		// Placed high above the water with no movement, it must fall below waterPositionY within a
		// second.
		pesce.transform.position = new Vector3(0, 35, 0);
		Wait(1f);
		Assert.True(pesce.transform.position.y < motor.waterPositionY);
	}
	
	[Fact]
	public void DinoAITest_BeviCyclesHappinessAndTogglesOneAction () {
		GameObject dino = new GameObject("Dino");
		DinoAITest ai = dino.AddComponent<DinoAITest>();
		// The world GUI is built for this dino. (480, 580) is where the Bevi button is, the first
		// of the action buttons.
		WorldGui.Build(dino, false, false);
		Wait(1f);
		MondoGUIController gui = Object.FindObjectOfType<MondoGUIController>();
		BarraFelicita barra = Object.FindObjectOfType<BarraFelicita>();
		ActionButton[] others = { gui.actionButtonErba, gui.actionButtonDormi, gui.actionButtonCarne, gui.actionButtonAmichetto };
		Assert.True(gui.actionButtonBevi.IsOn());
		Assert.All(others, b => Assert.False(b.IsOn()));
		
		// Bevi: 0 becomes 50, 100 becomes 0, and one of the other four buttons toggles; with the flags off, nothing.
		void Bevi (int from, int to, int toggled) {
			bool[] before = System.Array.ConvertAll(others, b => b.IsOn());
			barra.SetFelicita(from, false);
			Tap(480, 580);
			Wait(1f);
			Assert.Equal(to, barra.GetFelicita());
			Assert.Equal(toggled, System.Array.FindAll(new[] { 0, 1, 2, 3 }, k => others[k].IsOn() != before[k]).Length);
		}
		Bevi(0, 50, 1);
		Bevi(100, 0, 1);
		ai.cambiaFelicita = ai.cambiaActions = false;
		// With both flags off, the same tap changes neither the bar nor any button.
		Bevi(0, 0, 0);
	}
}
