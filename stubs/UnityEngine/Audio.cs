// Stand-in for Unity's engine: audio (AudioClip, AudioSource, AudioListener). No sound is made: a source plays its
// clip on simulated time (Time.time) and stops when the clip's length has passed, unless it loops.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		float _length;
		int _samples;
		int _frequency = 44100;
		int _channels = 1;

		public AudioClip() {}

		public float length { get { return _length; } }
		public int samples { get { return _samples; } }
		public int frequency { get { return _frequency; } }
		public int channels { get { return _channels; } }
		public bool isReadyToPlay { get { return true; } }

		// Unity 4's way to make a clip in code; the clip is silent here.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name;
			c._samples = Math.Max(0, lengthSamples);
			c._channels = Math.Max(1, channels);
			c._frequency = Math.Max(1, frequency);
			c._length = (float)c._samples / c._frequency;
			return c;
		}

		// For the host: a silent clip with a name and a length in seconds.
		public static AudioClip CreateSilent(string name, float length)
		{
			AudioClip c = new AudioClip();
			c.name = name;
			c._length = Math.Max(0f, length);
			c._samples = (int)Math.Round(c._length * c._frequency);
			return c;
		}
	}

	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public bool ignoreListenerVolume;
		public bool ignoreListenerPause;
		public bool bypassEffects;
		public int priority = 128;
		public float pan;
		public float panLevel = 1f;
		public float spread;
		public float dopplerLevel = 1f;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;

		// What the source is doing, kept apart so that a copy made by Instantiate starts silent.
		sealed class Playback
		{
			public bool playing;
			public bool paused;
			public float clipTime;       // seconds into the clip at syncTime
			public float syncTime;       // Time.time when clipTime was last brought up to date
			public float startAt = -1f;  // Time.time when a delayed Play begins
			public AudioClip clip;
			// One-shots: clip and the Time.time at which each ends.
			public readonly List<KeyValuePair<AudioClip, float>> shots = new List<KeyValuePair<AudioClip, float>>();
		}
		Owned<Playback> playback;

		// Every Play/PlayOneShot/Stop as "<object>: play <clip>", for a host that wants to see what sounded.
		public static readonly List<string> History = new List<string>();

		void Awake()
		{
			if (playOnAwake && clip != null)
				Play();
		}

		// Brings the clip position up to Time.time (pitch scales the rate; the end stops or wraps it).
		Playback Sync()
		{
			Playback p = Owned<Playback>.Get(ref playback, this);
			float now = Time.time;
			if (!p.playing || p.paused || now < p.syncTime) {
				p.syncTime = now;
				return p;
			}
			if (p.startAt >= 0f) {
				if (now < p.startAt) {
					p.syncTime = now;
					return p;
				}
				p.syncTime = p.startAt;
				p.startAt = -1f;
			}
			float dt = now - p.syncTime;
			p.syncTime = now;
			if (dt <= 0f)
				return p;
			p.clipTime += dt * Math.Abs(pitch);
			float len = p.clip != null ? p.clip.length : 0f;
			if (p.clipTime >= len) {
				if (loop && len > 0f)
					p.clipTime %= len;
				else {
					p.playing = false;
					p.clipTime = 0f;
				}
			}
			return p;
		}

		public bool isPlaying {
			get {
				Playback p = Sync();
				if (p.playing && !p.paused && p.startAt < 0f)
					return true;
				float now = Time.time;
				p.shots.RemoveAll(kv => kv.Value <= now);
				return p.shots.Count > 0;
			}
		}

		public float time {
			get { return Sync().clipTime; }
			set {
				Playback p = Sync();
				float len = clip != null ? clip.length : 0f;
				p.clipTime = Math.Max(0f, Math.Min(value, len));
			}
		}

		public int timeSamples {
			get { return clip != null ? (int)(time * clip.frequency) : 0; }
			set { if (clip != null) time = (float)value / clip.frequency; }
		}

		public void Play()
		{
			Playback p = Sync();
			if (clip == null)
				return;
			// Play after Pause resumes; otherwise the clip starts from the beginning.
			if (!(p.paused && p.clip == clip))
				p.clipTime = 0f;
			p.clip = clip;
			p.playing = true;
			p.paused = false;
			p.startAt = -1f;
			p.syncTime = Time.time;
			Record("play " + clip.name);
		}

		public void Play(ulong delay)
		{
			// delay is in samples at 44.1 kHz
			PlayDelayed(delay / 44100f);
		}

		public void PlayDelayed(float delay)
		{
			Play();
			Playback p = Sync();
			if (p.playing)
				p.startAt = Time.time + Math.Max(0f, delay);
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null)
				return;
			Playback p = Sync();
			p.shots.Add(new KeyValuePair<AudioClip, float>(clip, Time.time + clip.length / Math.Max(0.01f, Math.Abs(pitch))));
			Record("play one shot " + clip.name);
		}

		public void Stop()
		{
			Playback p = Sync();
			if (p.playing)
				Record("stop " + (p.clip != null ? p.clip.name : ""));
			p.playing = false;
			p.paused = false;
			p.clipTime = 0f;
			p.startAt = -1f;
			p.shots.Clear();
		}

		public void Pause()
		{
			Playback p = Sync();
			if (p.playing)
				p.paused = true;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null)
				return;
			History.Add("play clip at point " + clip.name);
		}

		void Record(string what)
		{
			string owner = gameObject != null ? gameObject.name : "?";
			History.Add(owner + ": " + what);
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
