/*
 * Plays the dinosaur skeleton puzzle through the scene's own input, by screen taps and drags and
 * by messages. The small helpers turn objects into screen points: At finds where a camera shows an
 * object, and TapOn, DragTo and Scegli act on that point. A puzzle is reached either through
 * Home's menu (FromHome) or by loading PuzzleScene directly (Gioca), and then waiting out its
 * intro. Vinci drops every piece on its own bone until the list is empty. The piece list is read
 * again on every access, so a piece that is placed drops out of it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 8-11: the puzzle, from Home's menu, played with the finger; then the rules they rest on.</summary>
public class PuzzleTests : GameTest {
	
	static Puzzle P { get { return Puzzle.Instance; } }
	/// <summary>
	/// Builds a new array on every read, so a value held in a local keeps its pieces even after
	/// some of them are placed.
	/// </summary>
	static GameObject[] Pezzi { get { return P.Pezzi.GetPezzi().ToArray(); } }
	/// <summary>
	/// A piece named "X_pezzo" belongs to the bone named "X". This naming is the only link between
	/// a piece and its bone that these tests use.
	/// </summary>
	static GameObject OssoDi (GameObject pezzo) { return Find(pezzo.name.Replace("_pezzo", "")); }
	
	/// <summary>Where the camera that draws the object's layer (the frontmost one) shows it.</summary>
	static Vector2 At (GameObject g) {
		// The shift binds tighter than the &, so this tests the object's own layer bit in each
		// camera's culling mask. Last throws if no camera draws that layer.
		Camera c = Camera.allCameras.Last(cam => (cam.cullingMask & 1 << g.layer) != 0);
		Vector3 p = c.WorldToScreenPoint(g.transform.position);
		return new Vector2(p.x, p.y);
	}
	
	static void TapOn (GameObject g) {
		Vector2 p = At(g);
		Tap(p.x, p.y);
	}
	
	/// <summary>Taps the menu's choice that sends OnMenu + voce.</summary>
	static void Scegli (string voce) {
		// First throws when no button sends that method. A bad menu choice therefore fails at once
		// rather than tapping nothing.
		TapOn(Object.FindObjectsOfType<MenuButton>().First(b => b.methodName == "OnMenu" + voce).gameObject);
	}
	
	static void DragTo (GameObject from, GameObject to) {
		Vector2 a = At(from), b = At(to);
		Drag(a.x, a.y, b.x, b.y);
	}
	
	/// <summary>From Home: the menu, a puzzle choice, the transition and the intro.</summary>
	static void FromHome (string scelta, float attesa = 13f) {
		Load("Home");
		Wait(2f);
		TapOn(Find("Menu"));
		Scegli(scelta);
		Wait(attesa);
		Assert.Equal("PuzzleScene", Host.LoadedScene);
	}
	
	/// <summary>The puzzle of the default dino at that difficulty, after its intro.</summary>
	static void Gioca (Puzzle.DifficoltaEnum difficolta) {
		// Both values are set before Load, so the scene reads them when it starts.
		CurrentState.DinoName = "allosauro";
		CurrentState.PuzzleDifficolta = difficolta;
		Load("PuzzleScene");
		Wait(12f);
	}
	
	/// <summary>Drops the top piece of the list on its bone until none is left.</summary>
	static void Vinci () {
		// n only counts how many drops to make. Each drop takes Pezzi[0] afresh, because the piece
		// placed before has already left the list.
		for (int n = Pezzi.Length; n > 0; n--) {
			DragTo(Pezzi[0], OssoDi(Pezzi[0]));
			Wait(1f);
		}
		// Fails if any drop missed its bone, because a missed piece stays in the list.
		Assert.Empty(Pezzi);
	}
	
	[Fact]
	public void Job8_TheEasyPuzzleSplitsIntoTheListAndARightDropSnapsAndScores () {
		// mid-intro: the camera has zoomed out to the list's size and the pieces have exploded
		FromHome("PuzzleFacile", 6.5f);
		// The two sizes are compared to 2 decimal places. Mid-intro the dino camera has already
		// zoomed out to the size of the GUI camera.
		Assert.Equal(P.GUICamera.orthographicSize, P.DinoCamera.orthographicSize, 2);
		// Every piece has a rigidbody at this point, which is what throws them apart during the
		// explosion.
		Assert.All(Object.FindObjectsOfType<Pezzo>(), p => Assert.True(p.rigidbody != null));
		Wait(6.5f);
		// The easy puzzle splits into 2 pieces, so the score starts at "0 / 2".
		Assert.Equal(2, Pezzi.Length);
		Assert.All(Pezzi, p => Assert.Equal(P.Pezzi.transform, p.transform.parent));
		Assert.Contains("Sounds: play explode", AudioSource.History);
		Assert.Equal("0 / 2", P.scoreLabel.text);
		
		GameObject pezzo = Pezzi[0], osso = OssoDi(pezzo);
		DragTo(pezzo, osso);
		Wait(1f);
		// One right drop adds one point ("1 / 2"), completes the bone, hides the piece and removes
		// it from the list.
		Assert.Equal("1 / 2", P.scoreLabel.text);
		Assert.True(osso.GetComponent<Osso>().IsCompleted());
		Assert.False(pezzo.activeSelf);
		Assert.Single(Pezzi);
		Assert.Contains("Sounds: play pezzo_ok", AudioSource.History);
	}
	
	[Fact]
	public void Job9_WinningSavesRevealsTheDinoShowsTheVictoryAndOpensTheMenu () {
		FromHome("PuzzleFacile");
		Vinci();
		// Only the difficulty that was won is saved. NORMALE stays incomplete.
		Assert.True(PuzzleStateController.IsPuzzleCompleted("allosauro", Puzzle.DifficoltaEnum.FACILE));
		Assert.False(PuzzleStateController.IsPuzzleCompleted("allosauro", Puzzle.DifficoltaEnum.NORMALE));
		Wait(3f);
		Assert.True(P.DinoSkinned.renderer.enabled);
		Assert.Contains("Completato label \"Livello facile completato\" alpha 1", Screen());
		Assert.Contains("Icona sprite puzzle_facile alpha 1", Screen());
		// About 8 s after the win the victory panel has gone and the puzzle menu is showing.
		Wait(5f);
		Assert.False(P.vintoPanel.gameObject.activeSelf);
		Assert.Contains("PuzzleNormale label", Screen());
		
		// Home's fact sheet shows the tick
		Scegli("Home");
		Wait(2f);
		TapOn(Find("Menu"));
		Scegli("Scheda");
		// The fact sheet reads the saved result, so only the easy puzzle is ticked.
		Assert.True(Object.FindObjectOfType<SchedaPanel>().puzzleFacile.Checked);
		Assert.False(Object.FindObjectOfType<SchedaPanel>().puzzleNormale.Checked);
	}
	
	[Fact]
	public void Job10_DraggingTheSkeletonTurnsAndTiltsItWithFrictionAndTheSizeFollowsTheTilt () {
		FromHome("PuzzleNormale");
		Transform scheletro = P.DinoSkeleton.transform;
		Quaternion prima = scheletro.rotation;
		Drag(300, 400, 150, 340, 5);
		Quaternion dopo = scheletro.rotation;
		// The skeleton must turn while the finger moves.
		Assert.True(Quaternion.Angle(prima, dopo) > 1f);
		Wait(0.3f);
		// It keeps turning after release, because the drag leaves it moving.
		Assert.True(Quaternion.Angle(dopo, scheletro.rotation) > 1f);
		Wait(3f);
		Quaternion ferma = scheletro.rotation;
		Wait(1f);
		// Once 3 s have passed the motion has died out: in a further second it turns less than
		// 0.01 degrees.
		Assert.True(Quaternion.Angle(ferma, scheletro.rotation) < 0.01f);
		// tilted back (about x, up to 45 degrees), the camera's size goes from 2.1 towards 5
		float tilt = -Mathf.Atan2(scheletro.up.z, scheletro.up.y) * Mathf.Rad2Deg;
		Assert.InRange(tilt, 5f, 45f);
		Assert.Equal(Mathf.Lerp(2.1f, 5f, tilt / 45f), P.DinoCamera.orthographicSize, 2);
	}
	
	[Fact]
	public void Job11_ThePuzzleMenuReplaysAnotherDifficulty () {
		FromHome("PuzzleFacile");
		Vinci();
		// 8 s covers the win and the opening of the puzzle menu.
		Wait(8f);
		Scegli("PuzzleDifficile");
		Wait(13f);
		Assert.Equal(Puzzle.DifficoltaEnum.DIFFICILE, P.difficolta);
		// A hard puzzle splits into 8 pieces.
		Assert.Equal(8, Pezzi.Length);
		
		Vinci();
		Wait(8f);
		Scegli("Gioco");
		Wait(1.5f);
		Assert.Equal("Mondo1", Host.LoadedScene);
	}
	
	[Theory]
	[InlineData("Gioco", "Mondo1", 0)]
	[InlineData("PuzzleDifficile", "PuzzleScene", 8)]
	public void TheMenuOfAPuzzleSceneStartedDirectlyGoesToTheWorldAndToAnotherDifficulty (string scelta, string scena, int ossa) {
		// No menu path and no CurrentState set beforehand. The default puzzle still plays, and its
		// menu still leads on: to Mondo1 with no bones left, or to a hard puzzle with 8 bones.
		Load("PuzzleScene");
		Wait(12f);
		Vinci();
		Wait(8f);
		Scegli(scelta);
		Wait(13f);
		Assert.Equal(scena, Host.LoadedScene);
		Assert.Equal(ossa, Object.FindObjectsOfType<Osso>().Length);
	}
	
	[Theory]
	[InlineData(Puzzle.DifficoltaEnum.NORMALE, 4)]
	[InlineData(Puzzle.DifficoltaEnum.DIFFICILE, 8)]
	public void EachDifficultyMergesTheSkeletonAtItsDepth (Puzzle.DifficoltaEnum difficolta, int pezzi) {
		Gioca(difficolta);
		// Pieces, bones and the score's total always match: 4 for NORMALE, 8 for DIFFICILE (and 2
		// for the easy puzzle in Job8).
		Assert.Equal(pezzi, Pezzi.Length);
		Assert.Equal(pezzi, Object.FindObjectsOfType<Osso>().Length);
		Assert.Equal("0 / " + pezzi, P.scoreLabel.text);
	}
	
	[Fact]
	public void AWrongDropFliesBackWithTheErrorSound () {
		Gioca(Puzzle.DifficoltaEnum.NORMALE);
		// Pezzi[1] is dropped on the bone of Pezzi[0], which is the wrong bone as long as the two
		// pieces have different names.
		GameObject pezzo = Pezzi[1], altro = OssoDi(Pezzi[0]);
		Vector3 posto = pezzo.transform.localPosition;
		DragTo(pezzo, altro);
		Assert.Contains("Sounds: play errore", AudioSource.History);
		Wait(1.5f);
		// Within 1.5 s the piece is back at its place in the list. The bone stays incomplete and
		// the score is unchanged.
		Assert.Equal(posto, pezzo.transform.localPosition);
		Assert.False(altro.GetComponent<Osso>().IsCompleted());
		Assert.Equal(4, Pezzi.Length);
		Assert.Equal("0 / 4", P.scoreLabel.text);
	}
	
	[Fact]
	public void TheListScrollsBetweenItsTopAndItsLowestPiece () {
		Gioca(Puzzle.DifficoltaEnum.DIFFICILE);
		Transform lista = P.Pezzi.transform;
		float cima = lista.localPosition.y;
		// The lowest edge of any piece: its starting y minus half its collider's height.
		float fondo = Pezzi.Min(p => p.GetComponent<Pezzo>().GetBeginPosition().y - p.collider.bounds.extents.y);
		Vector2 a = At(Pezzi[2]);
		Drag(a.x, a.y, a.x, a.y + 600);
		Wait(2f);
		// Pushing the list far up stops where the lowest piece comes into view. That is the top
		// position plus |fondo| minus the GUI camera's half-height.
		Assert.Equal(cima + Mathf.Abs(fondo) - P.GUICamera.orthographicSize, lista.localPosition.y, 2);
		a = At(Pezzi[7]);
		Drag(a.x, a.y, a.x, a.y - 600);
		Wait(2f);
		// Pulling it far down stops exactly back at the top position.
		Assert.Equal(cima, lista.localPosition.y, 2);
	}
	
	[Fact]
	public void HoveringABoneZoomsToItAndLettingGoRestores () {
		Gioca(Puzzle.DifficoltaEnum.FACILE);
		GameObject pezzo = Pezzi[1], osso = OssoDi(Pezzi[0]);
		Vector3 posizione = P.DinoSkeleton.transform.position;
		float dimensione = P.DinoCamera.orthographicSize;
		Vector2 a = At(pezzo), b = At(osso);
		// The press starts on the piece, and then ten frames move it step by step to a different
		// piece's bone while it stays held.
		Host.SetMouse(a, true);
		Host.Step();
		for (int i = 1; i <= 10; i++) {
			Host.SetMouse(Vector2.Lerp(a, b, i / 10f), true);
			Host.Step();
		}
		Wait(1f);
		Assert.True(P.ScheletroContr.IsZoomedIn());
		// While hovering a bone, the dino camera zooms to size 2.
		Assert.Equal(2f, P.DinoCamera.orthographicSize, 2);
		Host.SetMouse(b, false);
		Wait(1f);
		Assert.False(P.ScheletroContr.IsZoomedIn());
		Assert.Equal(dimensione, P.DinoCamera.orthographicSize, 2);
		// Letting go restores both the camera size and the skeleton's position, even though this
		// drop is on the wrong bone.
		Assert.Equal(posizione, P.DinoSkeleton.transform.position);
	}
	
	[Fact]
	public void OnSelectionPuzzleChangeSetsTheDifficultyTheReloadedScenePlays () {
		Gioca(Puzzle.DifficoltaEnum.FACILE);
		// The message is sent straight to the puzzle, with the string as the menu's label passes
		// it. The reloaded scene then plays NORMALE with 4 pieces.
		P.SendMessage("OnSelectionPuzzleChange", "Normale > ");
		Wait(13f);
		Assert.Equal(Puzzle.DifficoltaEnum.NORMALE, P.difficolta);
		Assert.Equal(4, Pezzi.Length);
	}
}
