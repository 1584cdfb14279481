// Stand-in for Unity's engine: audio (AudioClip, AudioSource, AudioListener). No sound is made: a source plays its
// clip on simulated time (Time.time) until the clip's length has passed, unless it loops.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal float length;

		// For the host: a silent clip with a name and a length in seconds.
		public static AudioClip CreateSilent(string name, float length) { return new AudioClip { name = name, length = Math.Max(0f, length) }; }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		[NonSerialized] AudioClip playing;
		[NonSerialized] float end;   // Time.time when the clip ends

		// Every Play/Stop as "<object>: play <clip>", for a host that wants to see what sounded.
		public static readonly List<string> History = new List<string>();

		void Awake()
		{
			if (playOnAwake && clip != null)
				Play();
		}

		public bool isPlaying { get { return playing != null && (loop || Time.time < end); } }

		public void Play()
		{
			if (clip == null)
				return;
			playing = clip;
			end = Time.time + clip.length;
			History.Add(gameObject.name + ": play " + clip.name);
		}

		public void Stop()
		{
			if (isPlaying)
				History.Add(gameObject.name + ": stop " + playing.name);
			playing = null;
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
