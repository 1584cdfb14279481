/*
 * Drives the Home scene through the GameTest helpers. Each test may seed state first (the saved
 * dino name, a paid pack, a completed puzzle), then loads Home and lets half a second pass. It
 * then taps, drags, presses keys or calls HomeController methods, and checks labels, thumbnails,
 * the camera, CurrentState, PlayerPrefs, Billing and the loaded scene. The GameTest constructor
 * resets the engine and statics, so whatever is set before Home() is exactly what the scene sees
 * at start-up.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 2-7: the Home scene as the example lays it out, driven by taps, drags and keys.
/// Screen points: centred thumbnail 480,90 (the next 670,90); menu 900,590 and its choices at x 880 from y 500
/// down by 60 (Gioco, PuzzleFacile, PuzzleNormale, PuzzleDifficile, Scheda, Home); Indietro 80,590; Mondo 80,510;
/// purchase panel: buy 480,170, close 780,570.</summary>
public class HomeTests : GameTest {
	
	/// <summary>
	/// Prefix of the PlayerPrefs keys that record purchases; pack_1 is stored under Bundle +
	/// "pack_1".
	/// </summary>
	const string Bundle = "it.esempio.dinosauri.";
	
	/// <summary>
	/// Sets the saved name before loading, so the scene opens on that dino. The empty default gives
	/// the scene's own choice, allosauro in these tests. The returned controller is the first one
	/// found.
	/// </summary>
	static HomeController Home (string saved = "") {
		CurrentState.DinoName = saved;
		Load("Home");
		Wait(0.5f);
		return Object.FindObjectOfType<HomeController>();
	}
	
	/// <summary>
	/// Find returns null for a missing name, so this throws rather than returning text.
	/// </summary>
	static string Text (string name) {
		return Find(name).GetComponent<UILabel>().text;
	}
	
	/// <summary>
	/// Picks the thumbnail whose sprite is "thumb_" + nome and returns the sprite's parent, the
	/// thumbnail root. First throws when no sprite matches.
	/// </summary>
	static Transform Thumb (string nome) {
		return Find("Lista").GetComponentsInChildren<UISlicedSprite>().First(s => s.spriteName == "thumb_" + nome).transform.parent;
	}
	
	/// <summary>
	/// A thumbnail counts as locked while its "Lucchetto" child is active.
	/// </summary>
	static bool Locked (string nome) {
		return Thumb(nome).FindChild("Lucchetto").gameObject.activeSelf;
	}
	
	/// <summary>
	/// The camera must sit within 0.01 units of the named child of the dino currently shown.
	/// </summary>
	static void AssertCameraAt (HomeController home, string target) {
		Assert.True(Vector3.Distance(home.GetActualDino().transform.FindChild(target).position, home.dinocam.transform.position) < 0.01f);
	}
	
	[Fact]
	public void Job2_ShowsTheSavedDinoWithTitlesBreathingAndTheCameraAtLookAt () {
		HomeController home = Home("plesiosauro");
		Assert.Equal("PLESIOSAURO", Text("Titolo"));
		Assert.Equal("sottotitolo_plesiosauro", Text("Sottotitolo"));
		Assert.True(home.dinocam.audio.isPlaying);
		Assert.Equal("respiro_plesiosauro", home.dinocam.audio.clip.name);
		AssertCameraAt(home, "LookAt");
	}
	
	[Fact]
	public void PurchasedDinosComeFirstTheOthersAreLockedAndTheDefaultIsShown () {
		Home();
		Assert.Equal("ALLOSAURO", Text("Titolo"));
		Transform strip = Find("Lista").transform;
		string[] order = { "allosauro", "plesiosauro", "pteranodonte", "apatosauro", "pachiocefalo", "triceratopo", "tyrannosauro" };
		for (int i = 0; i < order.Length; i++) {
			Assert.Equal("thumb_" + order[i], strip.GetChild(i).FindChild("Background").GetComponent<UISprite>().spriteName);
			// The first three in the strip are the owned ones; every later one must show the lock.
			Assert.Equal(i >= 3, Locked(order[i]));
		}
	}
	
	[Fact]
	public void ALockedDinoDoesNotBreathe () {
		HomeController home = Home("tyrannosauro");
		Assert.Equal("TYRANNOSAURO", Text("Titolo"));
		Assert.False(home.dinocam.audio.isPlaying);
	}
	
	[Fact]
	public void Job3_TapSwitchesTheDinoAndATapOnTheCentredOneOpensTheScheda () {
		HomeController home = Home();
		Tap(670, 90);
		Wait(2f);
		Assert.Equal("PLESIOSAURO", Text("Titolo"));
		Assert.Contains("thumb_plesiosauro alpha 1 at 480,90", Screen());
		Tap(480, 90);
		Wait(1f);
		Assert.True(home.IsInScheda());
		Assert.NotNull(Find("Scheda"));
	}
	
	[Fact]
	public void Job3_ADragCentresTheNearestThumbnailWhichSwitchesAfterASecondAndAHalf () {
		Home();
		// A drag of 500 px to the left, with thumbnails 190 apart, moves allosauro to -20,
		// pteranodonte to 360 and apatosauro to 550. Apatosauro is nearest to 480 (70 px against
		// 120), so it is the one centred.
		Drag(860, 90, 360, 90);
		Wait(1f);
		Assert.Contains("thumb_apatosauro alpha 1 at 480,90", Screen());
		Assert.Equal("allosauro", CurrentState.DinoName);
		// The name changes only after 2.5 s in all, while the strip has already centred by 1 s.
		Wait(1.5f);
		Assert.Equal("apatosauro", CurrentState.DinoName);
	}
	
	[Fact]
	public void Job3_SelectNextAndPrevMoveAlongTheStripButNotPastItsStart () {
		HomeController home = Home();
		// At the start of the strip SelectPrevDino has no effect, so one SelectNextDino lands on
		// plesiosauro.
		home.SelectPrevDino();
		home.SelectNextDino();
		Wait(2f);
		Assert.Equal("plesiosauro", CurrentState.DinoName);
		Assert.Contains("thumb_plesiosauro alpha 1 at 480,90", Screen());
	}
	
	[Fact]
	public void Job4_TheSchedaShowsTheFactSheetCloseUpItsIndietroClosesItAndIndietroLeaves () {
		// Marked before loading so the sheet shows NORMALE as done and FACILE as empty.
		PuzzleStateController.SetPuzzleCompleted("allosauro", Puzzle.DifficoltaEnum.NORMALE, true);
		HomeController home = Home();
		Object.FindObjectOfType<HappyController>().setHappyness("allosauro", 85);
		Tap(480, 90);
		Wait(1f);
		Assert.Equal("ALLOSAURO", Text("NomeDino"));
		string[] valori = Object.FindObjectsOfType<UILabel>().Where(l => l.name == "Valore(Clone)").Select(l => l.text).ToArray();
		// The labels are compared after sorting, so the order in which they were created does not
		// matter.
		Assert.Equal(new[] { "alimentazione_allosauro", "habitat_allosauro", "larghezza_allosauro", "periodo_allosauro", "peso_allosauro" }, valori.OrderBy(v => v));
		Assert.Equal("85%", Text("Punteggio"));
		Assert.Equal("puzzle_vuoto", Find("PuzzleFacile").GetComponentInChildren<UISprite>().spriteName);
		Assert.Equal("puzzle_fatto", Find("PuzzleNormale").GetComponentInChildren<UISprite>().spriteName);
		AssertCameraAt(home, "LookAtNear");
		// This tap closes the fact sheet but leaves the Scheda state on; only Indietro leaves it.
		Tap(800, 500);
		Wait(1f);
		Assert.Null(Find("Scheda"));
		Assert.True(home.IsInScheda());
		Tap(80, 590);
		Wait(1f);
		Assert.False(home.IsInScheda());
		Assert.Null(Find("Scheda"));
		AssertCameraAt(home, "LookAt");
	}
	
	[Fact]
	public void Job4_TheSchedaOfTheNextDinoDestroysThePreviousPicture () {
		Home();
		Tap(480, 90);
		Wait(1f);
		Texture first = Find("Figurina").GetComponent<UITexture>().mainTexture;
		// The first escape closes the sheet and the second leaves the Scheda, as Job7 shows.
		Key("escape");
		Key("escape");
		Wait(1f);
		Tap(670, 90);
		Wait(2f);
		Tap(480, 90);
		Wait(1f);
		Assert.Equal("scheda_plesiosauro(Clone)", Find("Figurina").GetComponent<UITexture>().mainTexture.name);
		// Unity's == makes a destroyed object equal null, so this checks the old picture was
		// destroyed.
		Assert.True(first == null);
	}
	
	[Fact]
	public void Job5_ThePurchasePanelFillsWithAMissingDinoAndDropsThePreviousPictures () {
		Home();
		AcquistoPanel panel = Object.FindObjectOfType<GUIController>().acquistoPanel;
		GenericDinoInfos infos = Object.FindObjectOfType<GenericDinoInfos>();
		panel.InitWithDinos(null, infos.getInfoDinoNamed("triceratopo"));
		Texture picture = panel.dino2.mainTexture;
		// With no first dino the label keeps the joining " e " at its start.
		Assert.Equal(" e Triceratopo", panel.dinosauriLabel.text);
		Assert.Equal("scheda_triceratopo(Clone)", picture.name);
		panel.InitWithDinos(infos.getInfoDinoNamed("apatosauro"), infos.getInfoDinoNamed("triceratopo"));
		// Destroy takes effect at the end of the frame, so a short wait runs a frame before
		// checking.
		Wait(0.1f);
		Assert.True(picture == null);
	}
	
	[Fact]
	public void Job5_APaidPurchaseIsRecordedUnlocksBothDinosAndClosesThePanel () {
		HomeController home = Home("apatosauro");
		Tap(480, 90);
		Wait(0.5f);
		Assert.Equal("Apatosauro e Triceratopo", Text("Dinosauri"));
		// The price is shown with a decimal comma.
		Assert.EndsWith("0,89 €", Text("Prezzo"));
		// Arranged before the buy tap so the store reports the purchase as paid.
		Billing.PayForTest("pack_1");
		Tap(480, 170);
		Wait(1.5f);
		Assert.Equal(1, PlayerPrefs.GetInt(Bundle + "pack_1"));
		Assert.Null(Find("Acquisto"));
		Assert.False(Locked("apatosauro"));
		Assert.False(Locked("triceratopo"));
		// pack_1 unlocks only apatosauro and triceratopo.
		Assert.True(Locked("pachiocefalo"));
		Assert.True(home.dinocam.audio.isPlaying);
	}
	
	[Fact]
	public void AnUnpaidPurchaseStaysLockedAndCloseHidesThePanel () {
		Home("pachiocefalo");
		Tap(480, 90);
		Wait(0.5f);
		Assert.EndsWith("1,79 €", Text("Prezzo"));
		Tap(480, 170);
		Wait(1f);
		// The request reaches Billing, but nothing is stored and the dino stays locked until the
		// store pays.
		Assert.Equal(new[] { "pack_2" }, Billing.requests);
		Assert.False(PlayerPrefs.HasKey(Bundle + "pack_2"));
		Assert.True(Locked("pachiocefalo"));
		Assert.NotNull(Find("Acquisto"));
		Tap(780, 570);
		Wait(1f);
		Assert.Null(Find("Acquisto"));
	}
	
	[Fact]
	public void APurchaseRestoredByTheStoreUnlocksItsDinos () {
		// Paid before load, so the start-up restore already stores and unlocks pack_2.
		Billing.PayForTest("pack_2");
		Home();
		Assert.Equal(1, PlayerPrefs.GetInt(Bundle + "pack_2"));
		Assert.False(Locked("pachiocefalo"));
		Assert.False(Locked("tyrannosauro"));
		Assert.True(Locked("apatosauro"));
	}
	
	[Fact]
	public void Job6_TheMenuGoesToTheWorldOfTheShownDino () {
		Home("pteranodonte");
		Tap(900, 590);
		// First menu choice, Gioco. It loads the world of the shown dino, Mondo3 for pteranodonte.
		Tap(880, 500);
		Wait(1f);
		Assert.Equal("Mondo3", Host.LoadedScene);
	}
	
	[Fact]
	public void Job6_TheMenuPuzzleChoiceSetsTheDifficulty () {
		Home();
		Tap(900, 590);
		// Third choice down (500, 440, 380): PuzzleNormale.
		Tap(880, 380);
		Wait(1f);
		Assert.Equal(Puzzle.DifficoltaEnum.NORMALE, CurrentState.PuzzleDifficolta);
		Assert.Equal("PuzzleScene", Host.LoadedScene);
	}
	
	[Fact]
	public void Job6_TheMenuOpensTheSchedaAndHomeClosesItAndTheMenu () {
		HomeController home = Home();
		Tap(900, 590);
		// Fifth choice, Scheda; 200 below is Home.
		Tap(880, 260);
		Wait(0.5f);
		Assert.NotNull(Find("Scheda"));
		Assert.NotNull(Find("Voci"));
		Tap(880, 200);
		Wait(0.5f);
		Assert.Null(Find("Scheda"));
		Assert.Null(Find("Voci"));
		Assert.Null(Find("MascheraNera"));
	}
	
	[Fact]
	public void ALockedDinoGetsThePurchaseScreenFromTheMenu () {
		Home("tyrannosauro");
		Tap(900, 590);
		Tap(880, 500);
		Wait(1f);
		Assert.Equal("Home", Host.LoadedScene);
		Assert.NotNull(Find("Acquisto"));
		Assert.Null(Find("Voci"));
	}
	
	[Fact]
	public void ALockedDinoCannotBeOpenedOrPlayedFromHome () {
		Home("pteranodonte");
		Tap(900, 590);
		Tap(880, 260);
		Wait(1f);
		Tap(670, 40);
		Wait(3f);
		Assert.Equal("pteranodonte", CurrentState.DinoName);
		Tap(880, 200);
		Wait(1f);
		Drag(670, 90, 480, 90);
		Wait(0.3f);
		Tap(480, 90);
		Wait(3f);
		// The drag centres apatosauro, which is locked, so tapping it gives no Scheda.
		Assert.Equal("apatosauro", CurrentState.DinoName);
		Assert.Null(Find("Scheda"));
		Tap(80, 510);
		Wait(3f);
		// Mondo on a locked dino keeps the Home scene.
		Assert.Equal("Home", Host.LoadedScene);
	}
	
	[Fact]
	public void Job6_ThePuzzleListChoiceAndTheMondoButtonLoadTheirScenes () {
		HomeController home = Home();
		// The choice arrives as the list's text, "difficile > ".
		home.OnSelectionPuzzleChange("difficile > ");
		Wait(1.5f);
		Assert.Equal(Puzzle.DifficoltaEnum.DIFFICILE, CurrentState.PuzzleDifficolta);
		Assert.Equal("PuzzleScene", Host.LoadedScene);
		Home();
		Tap(80, 510);
		// The Mondo load is delayed: Home is still loaded at 0.8 s and Mondo1 by 1.3 s.
		Wait(0.8f);
		Assert.Equal("Home", Host.LoadedScene);
		Wait(0.5f);
		Assert.Equal("Mondo1", Host.LoadedScene);
	}
	
	[Fact]
	public void Job7_BackClosesTheSheetThenLeavesTheSchedaThenWarnsThenQuits () {
		HomeController home = Home();
		Tap(480, 90);
		Wait(1f);
		Key("escape");
		Wait(1f);
		Assert.Null(Find("Scheda"));
		Assert.True(home.IsInScheda());
		Key("escape");
		Wait(1f);
		Assert.False(home.IsInScheda());
		// The first escape outside the Scheda only prints a toast; the next one asks to quit.
		Assert.DoesNotContain("[Toast]", Output.ToString());
		Key("escape");
		Assert.Contains("[Toast]", Output.ToString());
		Assert.False(Host.QuitRequested);
		Key("escape");
		Assert.True(Host.QuitRequested);
	}
}
