/*
 * Static state holding the chosen dinosaur and terrain indices, plus lookup arrays of names and
 * positions.
 */
using UnityEngine;
using System.Security;
using System.Xml.Serialization;

public static class StaticGlobals {
	
	/// <summary>
	/// Starts at -1, outside dinoNames' valid range of 0 to 1.
	/// </summary>
	public static int indiceDino = -1 ;
	
	public static string[] dinoNames = new string[2] {"Triceratopo","T-rex_animations 1" };

	public static int indiceTerreno = -1 ;
	
	public static string[] terrenoNames = new string[4] {"TerrenoMondo1","TerrenoMondo2","TerrenoMondo3","TerrenoMondo4" };

	/// <summary>
	/// Four entries, the same count as terrenoNames.
	/// </summary>
	public static  Vector3[] dinoPositions = new Vector3[4] 
	{ new Vector3 (0,40,0),
	 new Vector3 (0,6,-160),
	 new Vector3 (0,41,0),
	new Vector3 (0,41,0) 
	
};




}
