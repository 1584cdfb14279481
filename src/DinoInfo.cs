using UnityEngine;

/// <summary>
/// Who the dinosaur of a world scene is: its name (the key under which HappyController keeps its
/// happiness, the same name Home uses), how it treats a friend and what it eats.
/// </summary>
public class DinoInfo : MonoBehaviour {

	/// <summary>
	/// SOCIEVOLE greets the friend, AGGRESSIVO fights it.
	/// </summary>
	public enum TipoSocialita
	{
		SOCIEVOLE,
		AGGRESSIVO
	}

	/// <summary>
	/// ERBIVORO eats grass and refuses meat, CARNIVORO the other way round.
	/// </summary>
	public enum TipoNutrizione
	{
		ERBIVORO,
		CARNIVORO
	}

	public string dinoName;
	public TipoSocialita socialita = TipoSocialita.SOCIEVOLE;
	public TipoNutrizione nutrizione = TipoNutrizione.ERBIVORO;
}
