using UnityEngine;

/// <summary>
/// The voice of a dinosaur: one AudioSource on the same object (added if missing) plays one clip
/// at a time; each Play replaces what is playing, Stop silences it. Sleep loops with PlaySleep and
/// plays once with PlaySleepOnce; the others play once. A missing clip plays nothing.
/// </summary>
public class DinoSounds : MonoBehaviour {

	public AudioClip bevi;
	public AudioClip mangia;
	public AudioClip rifiuto;
	public AudioClip corica;
	public AudioClip sleep;
	public AudioClip roar;
	public AudioClip aggressivo;

	private AudioSource source;

	public void PlayBevi()
	{
		Play(bevi, false);
	}

	public void PlayMangia()
	{
		Play(mangia, false);
	}

	public void PlayRifiuto()
	{
		Play(rifiuto, false);
	}

	public void PlayCorica()
	{
		Play(corica, false);
	}

	public void PlaySleep()
	{
		Play(sleep, true);
	}

	public void PlaySleepOnce()
	{
		Play(sleep, false);
	}

	public void PlayRoar()
	{
		Play(roar, false);
	}

	public void PlayAggressivo()
	{
		Play(aggressivo, false);
	}

	public void Stop()
	{
		if (GetSource() != null) {
			source.Stop();
		}
	}

	private void Play(AudioClip clip, bool loop)
	{
		GetSource().Stop();
		if (clip == null) {
			return;
		}
		source.clip = clip;
		source.loop = loop;
		source.Play();
	}

	private AudioSource GetSource()
	{
		if (source == null) {
			source = GetComponent<AudioSource>();
			if (source == null) {
				source = gameObject.AddComponent<AudioSource>();
				source.playOnAwake = false;
			}
		}
		return source;
	}
}
