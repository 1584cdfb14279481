using UnityEngine;

/// <summary>
/// The world's GUI sounds, on the scene object named "MondoSoundManager" (ActionButton and
/// BarraFelicita find it by that name). A source left empty plays nothing.
/// </summary>
public class MondoSoundmanager : MonoBehaviour {

	/// <summary>
	/// An action button lighting up.
	/// </summary>
	public AudioSource actionButtonOn;
	public AudioSource felicitaIncrease;
	public AudioSource felicitaDecrease;

	public void PlayActionButtonOn()
	{
		Play(actionButtonOn);
	}

	public void PlayFelicitaIncrease()
	{
		Play(felicitaIncrease);
	}

	public void PlayFelicitaDecrease()
	{
		Play(felicitaDecrease);
	}

	private void Play(AudioSource source)
	{
		if (source != null) {
			source.Play();
		}
	}
}
