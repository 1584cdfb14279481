/*
 * Drives the world scenes (Mondo1 on foot, Mondo2 swimming, Mondo3 flying) through the joystick,
 * the action buttons, taps and messages. The code then reads back happiness, GUI state, positions
 * and motor states. World loads a scene for a chosen dino and keeps that dino in a field, which
 * the other helpers and checks then use. Hold, Stick and Release move the finger around the
 * joystick centre at (140, 140), and Action taps the row of action buttons. The rule tests also
 * call the happiness controllers and the bar directly.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 12–19: the world scenes as the example lays them out (see WorldScenes, WorldGui for the places and the
/// screen positions), then the rules they rest on.
/// </summary>
public class WorldTests : GameTest {
	
	/// <summary>
	/// Set again by every World call, so a test that loads several scenes always works on the
	/// newest dino.
	/// </summary>
	GameObject dino;
	
	void World (string scene, string nome = "") {
		CurrentState.DinoName = nome;
		Load(scene);
		Host.Step();
		// One step lets the scene start before its dino is asked for.
		dino = UnityEngine.Object.FindObjectOfType<MondoController>().GetDino();
	}
	
	static int Bar () {
		return UnityEngine.Object.FindObjectOfType<BarraFelicita>().GetFelicita();
	}
	
	static bool Paused () {
		return UnityEngine.Object.FindObjectOfType<MondoGUIController>().IsInteractivityPaused();
	}
	
	/// <summary>The action button's place on the screen (Bevi, Erba, Dormi, Bistecca, Amichetto).</summary>
	static void Action (string azione) {
		// The buttons are 100 pixels apart from x = 480 at y = 580, in the order of
		// WorldGui.Azioni. An unknown name gives index −1, which is x = 380.
		Tap(480 + 100 * Array.IndexOf(WorldGui.Azioni, azione), 580);
	}
	
	/// <summary>The finger held on the joystick (at 140,140; 60 pixels of travel), dx, dy pixels from its centre,
	/// for the given frames (a drag from the joystick far off holds it pushed fully through most of its frames).</summary>
	static void Hold (float dx, float dy, int frames) {
		for (int i = 0; i < frames; i++) {
			Host.SetMouse(new Vector2(140 + dx, 140 + dy), true);
		}
		Host.Step(frames);
	}
	
	static void Release () {
		Host.SetMouse(new Vector2(140, 140), false);
		Host.Step();
	}
	
	/// <summary>Pushes the joystick by dx, dy pixels for the given frames and lets it go.</summary>
	static void Stick (float dx, float dy, int frames) {
		// The press starts at the joystick's centre and passes the halfway point before the full
		// push, so the joystick sees a grab at its centre first.
		Hold(0, 0, 1);
		Hold(dx / 2, dy / 2, 1);
		Hold(dx, dy, frames);
		Release();
	}
	
	static bool Near (Vector3 a, Vector3 b) {
		return (a - b).magnitude < 0.01f;
	}
	
	static string Sprite (string button) {
		return Find(button + "Button").GetComponentInChildren<UISprite>().spriteName;
	}
	
	// ---- jobs ----
	
	[Fact]
	public void Job12_TheChosenDinoWithItsDecayedHappiness_CameraBySwipeOrGyro () {
		// The time is written on the same seconds scale as the LastUpdate key. Three days back is
		// 259200 s. At 6048 s a point (see the Happiness test) that is about 42.9 points, so the
		// stored 80 shows as 38.
		int now = (int)(DateTime.Now - new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		PlayerPrefs.SetInt("triceratopoHappyness", 80);
		PlayerPrefs.SetInt("triceratopoLastUpdate", now - 3 * 86400);
		World("Mondo1", "triceratopo");
		Assert.Equal("triceratopo", dino.name);
		Assert.Null(Find("allosauro"));
		Assert.Contains("Score label \"38%\"", Screen());
		
		Vector3 before = Camera.main.transform.position;
		Drag(300, 200, 500, 200);
		// A rightward swipe moves the camera more than a unit to the left.
		Assert.True(Camera.main.transform.position.x < before.x - 1);
		
		// (80, 580) is the camera button. Without a gyroscope, tapping it keeps SWIPE.
		Tap(80, 580);
		Assert.Equal(MondoController.CAMTYPE.SWIPE, UnityEngine.Object.FindObjectOfType<MondoController>().CamType);
		Assert.Equal("swipe_on", Sprite("Gyro"));
		Host.GyroSupported = true;
		Tap(80, 580);
		Assert.Equal("gyro_on", Sprite("Gyro"));
		before = Camera.main.transform.position;
		Drag(300, 450, 500, 450);
		// In gyro mode a swipe no longer moves the camera.
		Assert.Equal(before, Camera.main.transform.position);
		// on a device with a gyroscope the follow camera switches it on from the start
		World("Mondo1");
		Assert.True(Input.gyro.enabled);
		
		// The flying world's camera, FollowCamMoveWithGyro, follows the device's attitude once switched to gyro
		World("Mondo3");
		Tap(80, 580);
		before = Camera.main.transform.position;
		Host.GyroAttitude = Quaternion.Euler(0, 90f, 0);
		Host.Step();
		Assert.NotEqual(before, Camera.main.transform.position);
		// The follow camera keeps its (0, 3, −15) offset, so its distance is √(9 + 225) = √234 ≈
		// 15.3.
		Assert.Equal(Mathf.Sqrt(234f), (Camera.main.transform.position - dino.transform.position).magnitude, 1);
	}
	
	[Fact]
	public void Job13_TheJoystickWalksTurnsAndBrakesTheDino_SpaceJumps () {
		World("Mondo1");
		CharacterController cc = dino.GetComponent<CharacterController>();
		Hold(0, 0, 1);
		Hold(0, 60, 6);
		float speed = cc.velocity.magnitude;
		Hold(0, 60, 20);
		// The speed still grows between the 6th and the 26th frame of a full push, up to a top
		// speed of about 6.
		Assert.True(speed < cc.velocity.magnitude);
		Assert.Equal(6f, cc.velocity.magnitude, 1);
		Release();
		Host.Step(6);
		// Six frames after release the dino has stopped.
		Assert.Equal(0, cc.velocity.magnitude, 2);
		Assert.True(dino.transform.position.z > 2);
		Stick(60, 0, 30);
		// A push to the right turns the dino and walks it right.
		Assert.True(dino.transform.position.x > 1 && dino.transform.forward.x > 0.5f);
		
		Key("space");
		Assert.True(dino.transform.position.y > 0.3f);
		Wait(1.5f);
		// By 1.5 s after the jump it is back at ground level and grounded.
		Assert.Equal(0, dino.transform.position.y, 1);
		Assert.True(dino.GetComponent<CharacterMotor>().grounded);
	}
	
	[Fact]
	public void Job14_ZonesTurnTheirButton_AnActionPausesTheGuiAndShowsAnnulla () {
		World("Mondo1", "apatosauro");
		Assert.Equal("bevi_off", Sprite("Bevi"));
		// 600 pixels up, held for 90 frames, walks the apatosaurus into the Bevi zone.
		Drag(140, 140, 140, 740, 90);
		Wait(1);
		Assert.Equal("bevi_on", Sprite("Bevi"));
		
		Action("Bevi");
		Assert.True(Paused());
		string screen = Screen();
		Assert.Contains("Icon sprite bevi_on alpha 1", screen);
		Wait(0.5f);
		// Half a second into the action the joystick has faded out. About 5 s later the GUI is
		// back.
		Assert.Contains("Joystick sprite joystick alpha 0 ", Screen());
		Wait(5);
		Assert.False(Paused());
		Assert.DoesNotContain("Icon sprite", Screen());
		Assert.Contains("Joystick sprite joystick alpha 1 ", Screen());
		
		// Walking back out of the zone turns Bevi off again.
		Drag(140, 140, 140, 0, 120);
		Wait(1);
		Assert.Equal("bevi_off", Sprite("Bevi"));
	}
	
	[Fact]
	public void Job15_WalkToTheWaterAndDrink_TapRoars_AnnullaCancels () {
		World("Mondo1", "tyrannosauro");
		Drag(140, 140, 140, 740, 90);
		Wait(1);
		int felicita = Bar();
		Action("Bevi");
		Wait(6);
		Assert.True(Bar() > felicita);
		Assert.Contains("Score label \"" + Bar() + "%\"", Screen());
		
		// One unit above the dino's position is a point on its body, so a tap there makes it roar.
		Vector3 at = Camera.main.WorldToScreenPoint(dino.transform.position + Vector3.up);
		Tap(at.x, at.y);
		Assert.True(dino.animation.IsPlaying("roar"));
		Assert.Equal("roar", dino.audio.clip.name);
		Wait(3);
		
		felicita = Bar();
		Action("Bevi");
		Wait(0.5f);
		// (480, 80) is where the Annulla button is tapped. Cancelling half a second in stops the
		// drink, and the happiness stays as it was.
		Tap(480, 80);
		Wait(1);
		Assert.False(Paused());
		Assert.False(dino.animation.IsPlaying("drink"));
		Wait(5);
		Assert.Equal(felicita, Bar());
	}
	
	[Fact]
	public void Job16_TheSwimmerSwimsFloating_CatchesAFishWithItsMouthAndEatsIt () {
		World("Mondo2");
		float y = dino.transform.position.y;
		Drag(140, 140, 140, 740, 100);
		Wait(1);
		Assert.True(dino.transform.position.z > 12);
		Assert.NotEqual(y, dino.transform.position.y);
		Assert.Equal("bistecca_on", Sprite("Bistecca"));
		
		int felicita = Bar();
		Action("Bistecca");
		Transform bocca = dino.transform.Find("bocca");
		// The fish is caught when it appears under "bocca". The loop gives up after 300 frames,
		// and fish is then null.
		for (int i = 0; i < 300 && bocca.childCount == 0; i++) {
			Host.Step();
		}
		FishController fish = bocca.GetComponentInChildren<FishController>();
		Assert.True(fish.IsMangiato);
		Wait(0.6f);
		// Timeline after the catch: particles by 0.6 s, moved to "stomaco" by 1.1 s, destroyed by
		// 4.7 s, with happiness raised.
		Assert.NotNull(fish.GetComponentInChildren<ParticleSystem>());
		Wait(0.5f);
		Assert.Equal(dino.transform.Find("stomaco"), fish.transform.parent);
		Wait(3.6f);
		Assert.True(fish == null);
		Assert.True(Bar() > felicita);
		
		Vector3 at = Camera.main.WorldToScreenPoint(dino.transform.position);
		Tap(at.x, at.y);
		Assert.True(dino.animation.IsPlaying("roar"));
	}
	
	[Fact]
	public void Job18_AfterHalfAMinuteStandingStillTheDinoGetsSadder_TheBarShowsTheChange () {
		World("Mondo1");
		float start = Time.time;
		// Happiness starts at 60. The loop waits in half-second steps until the bar changes, or
		// until 61 s have passed.
		while (Bar() == 60 && Time.time < start + 61) {
			Wait(0.5f);
		}
		Assert.InRange(Time.time - start, 30, 61);
		// The first drop comes after 30 to 61 s of standing still, down to between 46 and 55.
		Assert.InRange(Bar(), 46, 55);
		Wait(1);
		string screen = Screen();
		Assert.Contains("Score label \"" + Bar() + "%\"", screen);
		// The floating score shows the change, which is negative (for example −10 at a bar of 50).
		Assert.Contains("FloatingScore label \"" + (Bar() - 60) + "%\"", screen);
		Transform colore = Find("Colore").transform;
		// The bar's width is twice the value and its colour runs from red to green. At 50 the
		// width is 100 and the colour is (0.5, 0.5, 0).
		Assert.Equal(2f * Bar(), colore.localScale.x, 1);
		Color expected = Color.Lerp(Color.red, Color.green, Bar() / 100f), color = colore.GetComponent<UITexture>().color;
		Assert.Equal(expected.r, color.r, 2);
		Assert.Equal(expected.g, color.g, 2);
	}
	
	[Fact]
	public void Job19_FishSwimInTheirZone_ShadowsPass_TheLakeSplashes () {
		World("Mondo2");
		FishController[] fish = UnityEngine.Object.FindObjectsOfType<FishController>();
		Assert.Equal(4, fish.Length);
		Bounds zone = Find("BisteccaZone").collider.bounds;
		Wait(3);
		// After 3 s all four fish are still inside BisteccaZone's bounds.
		Assert.All(fish, f => Assert.True(zone.Contains(f.transform.position)));
		Assert.True(Find("Fishes").transform.childCount > 0);
		Assert.NotNull(Find("Fishes").GetComponentInChildren<ParticleEmitter>());
		
		World("Mondo1");
		// A long walk up reaches the lake, which makes its splash sound between z = 23 and 25.
		Drag(140, 140, 140, 740, 150);
		AudioSource splash = Find("Splash").audio;
		Assert.True(splash.isPlaying);
		Assert.InRange(splash.transform.position.z, 23, 25);
	}
	
	// ---- rules ----
	
	[Fact]
	public void Happiness_DecaysWithTime_FirstReadSeeds_SetAndIncreaseClamp () {
		HappyController happy = new GameObject().AddComponent<HappyController>();
		// The first read of an unknown name seeds it at 60 and stores a LastUpdate time.
		Assert.Equal(60, happy.getHappyness("rex"));
		Assert.True(PlayerPrefs.HasKey("rexLastUpdate"));
		// A quarter of a week, 151200 s, costs 25 points (60 down to 35), which is 6048 s a point.
		PlayerPrefs.SetInt("rexLastUpdate", PlayerPrefs.GetInt("rexLastUpdate") - 604800 / 4);
		Assert.Equal(35, happy.getHappyness("rex"));
		// A read straight after a decay loses nothing more, because the decay moved the timestamp
		// on.
		Assert.Equal(35, happy.getHappyness("rex"));
		// Two reads, each under a point's worth of time (6048 s) after the last, still lose the point
		PlayerPrefs.SetInt("rexLastUpdate", PlayerPrefs.GetInt("rexLastUpdate") - 4000);
		Assert.Equal(35, happy.getHappyness("rex"));
		PlayerPrefs.SetInt("rexLastUpdate", PlayerPrefs.GetInt("rexLastUpdate") - 4000);
		// The first 4000 s read lost no point and did not reset the time to now. The second read
		// sees 8000 s in total and loses one point.
		Assert.Equal(34, happy.getHappyness("rex"));
		PlayerPrefs.SetInt("rexLastUpdate", PlayerPrefs.GetInt("rexLastUpdate") - 604800);
		// A whole week is 100 points, so the value floors at 0.
		Assert.Equal(0, happy.getHappyness("rex"));
		
		happy.setHappyness("rex", 150);
		// setHappyness stores 150 as it is. increaseHappyness then clamps to 0–100.
		Assert.Equal(150, happy.getHappyness("rex"));
		happy.increaseHappyness("rex", 1);
		Assert.Equal(100, happy.getHappyness("rex"));
		happy.increaseHappyness("rex", -130);
		Assert.Equal(0, happy.getHappyness("rex"));
		happy.increaseHappyness("nuovo", 5);
		// An unseen name under increaseHappyness starts from 0, not from the seed of 60.
		Assert.Equal(5, happy.getHappyness("nuovo"));
	}
	
	[Fact]
	public void InGame_RepeatsGiveLessThenNothing_RefusalsAlwaysHurt_TheBarClamps () {
		World("Mondo1");
		HappyControllerInGame happy = UnityEngine.Object.FindObjectOfType<HappyControllerInGame>();
		BarraFelicita barra = UnityEngine.Object.FindObjectOfType<BarraFelicita>();
		barra.SetFelicita(10, false);
		int[] gains = new int[4];
		for (int i = 0; i < 4; i++) {
			int before = Bar();
			happy.OnBevi();
			// Each drink's gain is measured from the bar before it.
			gains[i] = Bar() - before;
		}
		Assert.InRange(gains[0], 5, 19);
		Assert.True(gains[1] < gains[0]);
		Assert.True(gains[2] < gains[1] || gains[2] == 0);
		// The first gain is 5 to 19, each later one is smaller, and by the fourth drink there is
		// nothing left to gain.
		Assert.Equal(0, gains[3]);
		happy.OnMangia();
		// Eating still adds, even after the drinks.
		Assert.True(Bar() > 10 + gains.Sum());
		
		happy.OnRifiutaCibo();
		int felicita = Bar();
		happy.OnRifiutaCibo();
		// Each refusal costs between 5 and 19, however often it happens.
		Assert.InRange(felicita - Bar(), 5, 19);
		
		barra.SetFelicita(95, false);
		happy.OnDormi();
		Assert.Equal(100, Bar());
		// The clamped 100 is also saved under "allosauroHappyness", the key used when World is
		// called with no name.
		Assert.Equal(100, PlayerPrefs.GetInt("allosauroHappyness"));
		barra.AddFelicita(-250);
		// A drop of 250 clamps at 0.
		Assert.Equal(0, Bar());
	}
	
	[Theory]
	[InlineData("Erba", -20, 0)]
	[InlineData("Dormi", 20, 0)]
	[InlineData("Bistecca", 0, -20)]
	[InlineData("Amichetto", -15, -15)]
	public void EachZoneTurnsItsButtonOnWhileTheDinoIsInside (string button, float x, float z) {
		World("Mondo1");
		// Each zone's place in Mondo1, set straight into the dino's position. Exactly one action
		// button lights, and it goes off again at the origin.
		dino.transform.position = new Vector3(x, 0, z);
		Wait(1);
		Assert.True(Find(button + "Button").GetComponent<ActionButton>().IsOn());
		Assert.Equal(button.ToLowerInvariant() + "_on", Sprite(button));
		Assert.Single(WorldGui.Azioni, a => Find(a + "Button").GetComponent<ActionButton>().IsOn());
		dino.transform.position = Vector3.zero;
		Wait(1);
		Assert.False(Find(button + "Button").GetComponent<ActionButton>().IsOn());
	}
	
	[Theory]
	[InlineData("triceratopo", "OnButtonErba", 1)]
	[InlineData("allosauro", "OnButtonErba", -1)]
	[InlineData("allosauro", "OnButtonBistecca", 1)]
	[InlineData("triceratopo", "OnButtonBistecca", -1)]
	[InlineData("triceratopo", "OnButtonDormi", 1)]
	[InlineData("triceratopo", "OnButtonAmichetto", 1)]
	[InlineData("allosauro", "OnButtonAmichetto", -1)]
	public void EachWalkingActionChangesHappinessItsWay (string nome, string azione, int segno) {
		World("Mondo1", nome);
		dino.SendMessage(azione);
		Assert.True(Paused());
		Wait(25);
		Assert.False(Paused());
		// Whether an action raises or lowers happiness depends on the dino: grass pleases the
		// triceratops, steak pleases the allosaurus, and so on. By 25 s the action is over, and
		// the friend has gone back to SLEEP.
		Assert.Equal(segno, Math.Sign(Bar() - 60));
		Assert.Equal(DinoAIAmico.DinoAmicoState.SLEEP, Find("Amico").GetComponent<DinoAIAmico>().getState());
	}
	
	[Theory]
	[InlineData("OnButtonBistecca", 4)]
	[InlineData("OnButtonBistecca", 2.8f)]
	[InlineData("OnButtonDormi", 8)]
	[InlineData("OnButtonAmichetto", 5)]
	[InlineData("OnButtonAmichetto", 1.2f)]
	public void AnnullaStopsEachWalkingActionWithoutChange (string azione, float dopo) {
		World("Mondo1", "triceratopo");
		Light sole = Find("Sole").light;
		dino.SendMessage(azione);
		Wait(dopo);
		// Only sleeping dims the sun below 0.2 at the sampled time.
		Assert.Equal(azione == "OnButtonDormi", sole.intensity < 0.2f);
		dino.SendMessage("OnButtonAnnulla");
		Wait(5);
		Assert.False(Paused());
		Assert.Equal(1f, sole.intensity);
		// After Annulla: the GUI is free, the sun is back at 1, the steak is at full size, and 20
		// s later happiness is still 60.
		Assert.True(Near(new Vector3(1f, 0.5f, 1f), Find("Bistecca").transform.localScale));
		Wait(20);
		Assert.Equal(60, Bar());
		Assert.Equal(DinoAIAmico.DinoAmicoState.SLEEP, Find("Amico").GetComponent<DinoAIAmico>().getState());
	}
	
	[Fact]
	public void TheSwimmerSleepsSinkingAndFading_FightsItsFriendUntilTheyTouch_AnnullaDropsTheFish () {
		World("Mondo2");
		dino.SendMessage("OnButtonDormi");
		Wait(8);
		// Sleeping makes the swimmer sink below −7 within 8 s. By 24 s the GUI is free and
		// happiness has risen.
		Assert.True(dino.transform.position.y < -7);
		Wait(16);
		Assert.False(Paused());
		Assert.True(Bar() > 60);
		
		int felicita = Bar();
		dino.SendMessage("OnButtonAmichetto");
		Wait(15);
		// The fight with the friend lowers happiness.
		Assert.True(Bar() < felicita);
		
		dino.SendMessage("OnButtonBistecca");
		Transform bocca = dino.transform.Find("bocca");
		for (int i = 0; i < 600 && bocca.childCount == 0; i++) {
			Host.Step();
		}
		GameObject fish = bocca.GetChild(0).gameObject;
		dino.SendMessage("OnButtonAnnulla");
		Host.Step();
		// Annulla while the fish is in the mouth destroys the fish within one frame.
		Assert.True(fish == null);
		Assert.False(Paused());
	}
	
	[Fact]
	public void TheSwimmerRefusesTheWeedWhereItFloatsOnce_AnnullaOnTheWayOrSinking_NoFishUndoesTheMeat () {
		World("Mondo2");
		// Swimming far to the left brings the dino where it can ask for weed.
		Drag(140, 140, -1000, 140, 100);
		Wait(2);
		Action("Erba");
		Wait(8);
		Assert.False(Paused());
		// The output must contain exactly one line "set", so the refusal happened once.
		Assert.Single(Output.ToString().Split('\n'), l => l.Trim() == "set");
		
		World("Mondo2");
		int felicita = Bar();
		dino.SendMessage("OnButtonErba");
		Wait(3.5f);
		dino.SendMessage("OnButtonAnnulla");
		Wait(8);
		// Cancelling 3.5 s into the weed trip leaves happiness unchanged.
		Assert.Equal(felicita, Bar());
		
		World("Mondo2");
		dino.SendMessage("OnButtonDormi");
		Wait(8);
		dino.SendMessage("OnButtonAnnulla");
		float top = dino.transform.position.y;
		for (int i = 0; i < 8; i++) {
			Wait(0.5f);
			top = Mathf.Max(top, dino.transform.position.y);
		}
		// Cancelling the sinking sleep brings the swimmer back above −5 within 4 s.
		Assert.True(top > -5);
		
		World("Mondo2");
		foreach (FishController fish in UnityEngine.Object.FindObjectsOfType<FishController>()) {
			UnityEngine.Object.Destroy(fish.gameObject);
		}
		// Destroyed objects are only gone after a frame, so a step is needed before the steak is
		// asked for. With no fish, the action gives way within a second.
		Host.Step();
		dino.SendMessage("OnButtonBistecca");
		Wait(1);
		Assert.False(Paused());
	}
	
	[Fact]
	public void TheSwimmerRefusesTheWeedOnce_TheGuiComesBack () {
		World("Mondo2");
		dino.SendMessage("OnButtonErba");
		Wait(15);
		Assert.False(Paused());
		Assert.Single(Output.ToString().Split('\n'), l => l.Trim() == "set");
		Assert.True(Bar() < 60);
	}
	
	[Fact]
	public void AnnullaOfTheSwimmersSleepInTheDarkBringsTheDayBack () {
		World("Mondo2");
		dino.SendMessage("OnButtonDormi");
		Wait(16);
		// During the swimmer's sleep a full-alpha overlay is drawn. Annulla removes it within 6 s.
		Assert.Equal(1f, GL.Drawn.Value.a);
		dino.SendMessage("OnButtonAnnulla");
		Wait(6);
		Assert.Null(GL.Drawn);
	}
	
	[Fact]
	public void TheSteakShrinksWithEachBiteAndRegrowsAStepEveryTenSeconds () {
		World("Mondo1");
		Bistecca bistecca = Find("Bistecca").GetComponent<Bistecca>();
		for (int i = 0; i < 4; i++) {
			// Four bites take the steak to its minimum, (0.3, 0.15, 0.3).
			bistecca.OnEaten();
		}
		Vector3 full = new Vector3(1f, 0.5f, 1f), min = new Vector3(0.3f, 0.15f, 0.3f);
		Wait(1);
		Assert.True(Near(min, bistecca.transform.localScale));
		Wait(10);
		Assert.True(Near(min, bistecca.transform.localScale));
		Wait(10);
		// It still shows the minimum at 11 s and has grown back one third of the range by 21 s.
		// One step from the minimum gives x ≈ 0.3 + 0.7 / 3 ≈ 0.53. It is full by 41 s.
		Assert.True(Near(Vector3.Lerp(full, min, 2f / 3), bistecca.transform.localScale));
		Wait(20);
		Assert.True(Near(full, bistecca.transform.localScale));
	}
	
	[Fact]
	public void TheGeneratorTopsTheFishUpEveryTwentySecondsToItsMaximumAndNoFurther () {
		World("Mondo2");
		FishController[] fish = UnityEngine.Object.FindObjectsOfType<FishController>();
		for (int i = 0; i < 3; i++) {
			UnityEngine.Object.Destroy(fish[i].gameObject);
		}
		Wait(19);
		// With 3 of the 4 fish destroyed, nothing comes back for 19 s. By 20.1 s there are 6 fish,
		// and 60 s later there are still 6.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<FishController>());
		Wait(1.1f);
		Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<FishController>().Length);
		Wait(60);
		Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<FishController>().Length);
	}
	
	[Fact]
	public void Job17_ThePteranodonTakesOffOnlyAboveTwoThirdsOfTopSpeedFliesAndLandsBelowHalf () {
		World("Mondo3");
		FlyCharacterMotor motor = dino.GetComponent<FlyCharacterMotor>();
		Hold(0, 0, 1);
		// 38 pixels is about 0.63 of the 60-pixel travel. That is below two thirds of top speed,
		// so the flyer stays on the ground.
		Hold(0, 38, 30);
		Assert.Equal(FlyCharacterMotor.FlyState.TERRA, motor.State);
		Hold(0, 60, 60);
		Assert.Equal(FlyCharacterMotor.FlyState.FLY, motor.State);
		Assert.True(dino.transform.position.y > 4);
		Assert.True(dino.animation.IsPlaying("fly"));
		// The same 0.63 while flying is above a half, so it keeps flying.
		Hold(0, 38, 30);
		Assert.Equal(FlyCharacterMotor.FlyState.FLY, motor.State);
		// 26 pixels is about 0.43, below a half, so it starts to land. Within 3 s of release it is
		// on the ground again.
		Hold(0, 26, 10);
		Assert.Equal(FlyCharacterMotor.FlyState.LAND, motor.State);
		Release();
		Wait(3);
		Assert.Equal(0, dino.transform.position.y, 1);
		Assert.Equal(FlyCharacterMotor.FlyState.TERRA, motor.State);
	}
	
	[Fact]
	public void TheFlyerStaysOverTheGroundAfterALongFlight () {
		World("Mondo3");
		Drag(140, 140, 140, 740, 600);
		Wait(8);
		// After a long flight it comes down between z = 50 and 60, at ground height.
		Assert.InRange(dino.transform.position.z, 50, 60);
		Assert.Equal(0, dino.transform.position.y, 1);
	}
}
