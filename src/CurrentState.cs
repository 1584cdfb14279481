using UnityEngine;

/// <summary>
/// In questa classe si salvano dati che devono essere disponibili fra le scene
/// </summary>
public class CurrentState : MonoBehaviour {
	/// <summary>
	/// Static, so the values outlive scene loads without any instance. DinoName is empty until set.
	/// </summary>
	private static string dinoName = string.Empty;
	
	public static string DinoName {
		get { return dinoName; }
		set { dinoName = value; }
	}
	
	/// <summary>
	/// Holds the enum's zero value until set.
	/// </summary>
	private static Puzzle.DifficoltaEnum puzzleDifficolta;
	public static Puzzle.DifficoltaEnum PuzzleDifficolta {
		get { return puzzleDifficolta; }
		set { puzzleDifficolta = value; }
	}
}
