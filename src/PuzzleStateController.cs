/*
 * Remembers which puzzles are completed, per dinosaur and difficulty, as 1 or 0 in PlayerPrefs; a
 * pair that was never set reads as not completed.
 */
using UnityEngine;

/* Description:     Ricorda in PlayerPrefs i puzzle completati per dino e difficolta
 **/
public static class PuzzleStateController {
	
	public static void SetPuzzleCompleted(string dino, Puzzle.DifficoltaEnum difficolta, bool completato)
	{
		PlayerPrefs.SetInt(Chiave(dino, difficolta), completato ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public static bool IsPuzzleCompleted(string dino, Puzzle.DifficoltaEnum difficolta)
	{
		return PlayerPrefs.GetInt(Chiave(dino, difficolta)) > 0;
	}
	
	private static string Chiave(string dino, Puzzle.DifficoltaEnum difficolta)
	{
		// The difficulty goes into the key by its enum name, so renaming a difficulty loses the
		// progress saved under the old name.
		return "puzzle_" + dino + "_" + difficolta;
	}
}
