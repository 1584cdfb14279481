// Stand-in for Unity's engine: legacy animation (Animation, AnimationState, AnimationClip, WrapMode). Clips have only
// a name and a length (nothing is posed); states keep time, speed, weight and wrap mode and advance with simulated
// time, so plays, cross-fades, blends and clip ends behave as in Unity (one layer).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class AnimationClip : Object
	{
		internal float length;
		public WrapMode wrapMode = WrapMode.Default;

		// For the host: a clip with only a name and a length in seconds.
		public AnimationClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public sealed class AnimationState
	{
		internal AnimationClip clip;
		internal float fadeTarget, fadeRate;   // weight per second toward fadeTarget (0: no fade running)
		internal bool stopWhenFaded;
		internal string name;
		internal bool enabled;
		public float time, weight, speed = 1f;
		public WrapMode wrapMode;

		public float length { get { return clip.length; } }

		public float normalizedTime {
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		// Clips have no curves here: the bones a state drives change nothing.
		public void AddMixingTransform(Transform mix) {}

		internal void StopNow()
		{
			enabled = false;
			weight = time = fadeRate = 0f;
		}

		internal void FadeTo(float target, float duration, bool stopAtZero)
		{
			if (!enabled) {
				enabled = true;
				weight = 0f;
			}
			fadeTarget = target;
			stopWhenFaded = stopAtZero;
			fadeRate = duration > 0f ? Math.Max(Math.Abs(target - weight), 1e-6f) / duration : 0f;
			if (duration <= 0f) {
				weight = target;
				if (stopAtZero)
					StopNow();
			}
		}

		internal void Advance(float dt)
		{
			if (!enabled)
				return;
			if (fadeRate > 0f) {
				float step = fadeRate * dt;
				if (Math.Abs(fadeTarget - weight) <= step) {
					weight = fadeTarget;
					fadeRate = 0f;
					if (stopWhenFaded) {
						StopNow();
						return;
					}
				}
				else
					weight += weight < fadeTarget ? step : -step;
			}
			time += dt * speed;
			// Loop and PingPong let time run on; ClampForever holds the ends; Once stops at the end (the start backwards).
			if (wrapMode == WrapMode.ClampForever)
				time = Math.Max(0f, Math.Min(time, length));
			else if (wrapMode != WrapMode.Loop && wrapMode != WrapMode.PingPong && ((speed >= 0f && time >= length) || (speed < 0f && time <= 0f)))
				StopNow();
		}
	}

	public sealed class Animation : Behaviour
	{
		public AnimationClip clip;
		// The clips the Animation has (what Unity's inspector lists); the host sets them.
		public AnimationClip[] animations = new AnimationClip[0];
		WrapMode wrap;
		[NonSerialized] List<AnimationState> states;
		[NonSerialized] AnimationClip[] builtFrom;
		[NonSerialized] float lastTime = float.NaN;

		// Plays its clip at the start (Unity's playAutomatically).
		void Start()
		{
			if (clip != null && !States().Exists(s => s.enabled))
				Play(clip.name);
		}

		void Update() { Sync(); }

		// One state per clip given (the list, the default clip, AddClip).
		List<AnimationState> States()
		{
			if (states == null)
				states = new List<AnimationState>();
			if (!ReferenceEquals(builtFrom, animations)) {
				builtFrom = animations;
				foreach (AnimationClip c in animations)
					if (c != null && Find(c.name) == null)
						Add(c, c.name);
			}
			if (clip != null && Find(clip.name) == null)
				Add(clip, clip.name);
			return states;
		}

		AnimationState Find(string n) { return states.Find(s => s.name == n); }

		void Add(AnimationClip c, string n)
		{
			states.RemoveAll(s => s.name == n);
			states.Add(new AnimationState { clip = c, name = n, wrapMode = c.wrapMode != WrapMode.Default ? c.wrapMode : wrap });
		}

		// Advances every state by the simulated time since the last call.
		void Sync()
		{
			float now = Time.time, dt = now - lastTime;
			lastTime = now;
			if (dt > 0f && enabled)
				foreach (AnimationState s in States())
					s.Advance(dt);
		}

		public AnimationState this[string name] {
			get {
				Sync();
				return States().Find(s => s.name == name);
			}
		}

		public WrapMode wrapMode {
			get { return wrap; }
			set {
				wrap = value;
				foreach (AnimationState s in States())
					s.wrapMode = value;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			States();
			Add(clip, newName);
		}

		AnimationState Get(string name)
		{
			AnimationState s = this[name];
			if (s == null)
				Debug.LogError("The animation state " + name + " could not be played because it couldn't be found!");
			return s;
		}

		// Full weight at once; the others stop.
		public bool Play(string animation)
		{
			AnimationState s = Get(animation);
			if (s == null)
				return false;
			foreach (AnimationState o in States())
				if (o != s)
					o.StopNow();
			s.enabled = true;
			s.weight = 1f;
			s.fadeRate = 0f;
			return true;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f); }

		// Fades the state in and the others out over fadeLength; they stop when faded out.
		public void CrossFade(string animation, float fadeLength)
		{
			AnimationState s = Get(animation);
			if (s == null)
				return;
			foreach (AnimationState o in States())
				if (o != s && o.enabled)
					o.FadeTo(0f, fadeLength, true);
			s.FadeTo(1f, fadeLength, false);
		}

		public void Blend(string animation) { Blend(animation, 1f); }

		// Fades the state's weight toward targetWeight over 0.3 s without touching the others.
		public void Blend(string animation, float targetWeight)
		{
			AnimationState s = this[animation];
			if (s != null)
				s.FadeTo(targetWeight, 0.3f, false);
		}
	}
}
