// Stand-in for Unity's engine: legacy animation (Animation, AnimationState, AnimationClip, WrapMode, PlayMode, QueueMode,
// AnimationBlendMode). Clips have only a name and a length (no curves, nothing is posed); states keep time, speed,
// weight and wrap mode and advance with simulated time, so plays, cross-fades, blends and clip ends behave as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }
	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1, BasedOnClipBounds = 2, BasedOnUserBounds = 3 }

	public sealed class AnimationClip : Object
	{
		public float length;
		public float frameRate = 30f;
		public WrapMode wrapMode = WrapMode.Default;
		public Bounds localBounds;

		public AnimationClip() {}

		// For the host: a clip with only a name and a length in seconds.
		public AnimationClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public sealed class AnimationState
	{
		internal Animation owner;
		internal float fadeTarget;
		internal float fadeRate;        // weight per second toward fadeTarget (0: no fade running)
		internal bool stopWhenFadedOut;
		internal List<Transform> mixing = new List<Transform>();

		public AnimationClip clip;
		public string name;
		public float time;
		public float speed = 1f;
		public float weight;
		public bool enabled;
		public int layer;
		public AnimationBlendMode blendMode = AnimationBlendMode.Blend;
		WrapMode _wrapMode;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner;
			this.clip = clip;
			this.name = name;
			_wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
		}

		public float length { get { return clip != null ? clip.length : 0f; } }

		public WrapMode wrapMode {
			get { return _wrapMode; }
			set { owner.Sync(); _wrapMode = value; }
		}

		internal void wrapModeWithoutSync(WrapMode value) { _wrapMode = value; }

		public float normalizedTime {
			get { owner.Sync(); return length > 0f ? time / length : 0f; }
			set { owner.Sync(); time = value * length; }
		}

		public float normalizedSpeed {
			get { return length > 0f ? speed / length : 0f; }
			set { speed = value * length; }
		}

		public void AddMixingTransform(Transform mix) { AddMixingTransform(mix, true); }
		public void AddMixingTransform(Transform mix, bool recursive)
		{
			if (mix != null && !mixing.Contains(mix))
				mixing.Add(mix);
		}

		public void RemoveMixingTransform(Transform mix) { mixing.Remove(mix); }

		// The wrap mode in effect: the state's own, else the Animation's, else Once.
		internal WrapMode EffectiveWrap()
		{
			if (_wrapMode != WrapMode.Default)
				return _wrapMode;
			if (owner.wrapModeValue != WrapMode.Default)
				return owner.wrapModeValue;
			return WrapMode.Once;
		}

		internal void Rewind() { time = speed < 0f ? length : 0f; }

		internal void StopNow()
		{
			enabled = false;
			weight = 0f;
			fadeRate = 0f;
			stopWhenFadedOut = false;
			time = 0f;
		}

		internal void FadeTo(float target, float duration, bool stopAtZero)
		{
			fadeTarget = target;
			stopWhenFadedOut = stopAtZero && target <= 0f;
			if (duration <= 0f) {
				weight = target;
				fadeRate = 0f;
				if (stopWhenFadedOut)
					StopNow();
			}
			else
				fadeRate = Math.Max(Math.Abs(target - weight), 1e-6f) / duration;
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
					if (stopWhenFadedOut) {
						StopNow();
						return;
					}
				}
				else
					weight += weight < fadeTarget ? step : -step;
			}
			time += dt * speed;
			float len = length;
			switch (EffectiveWrap()) {
			case WrapMode.Loop:
			case WrapMode.PingPong:
				// Unity lets a looping state's time run on; normalizedTime goes past 1.
				break;
			case WrapMode.ClampForever:
				if (time > len) time = len;
				if (time < 0f) time = 0f;
				break;
			default:
				// Once/Clamp: the clip stops at its end (the start when playing backwards) and rewinds.
				if ((speed >= 0f && time >= len) || (speed < 0f && time <= 0f))
					StopNow();
				break;
			}
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public bool animatePhysics;
		public AnimationCullingType cullingType = AnimationCullingType.AlwaysAnimate;
		public Bounds localBounds;
		// The clips the Animation has (what Unity's inspector lists); the host sets them.
		public AnimationClip[] animations = new AnimationClip[0];

		internal WrapMode wrapModeValue = WrapMode.Default;

		sealed class Runtime
		{
			public readonly List<AnimationState> states = new List<AnimationState>();
			public readonly List<KeyValuePair<AnimationState, bool>> queued = new List<KeyValuePair<AnimationState, bool>>();  // state, cross-fade
			public float lastTime = float.NaN;
			public AnimationClip[] builtFrom;   // the `animations` list last turned into states
			public bool autoPlayed;
		}
		Owned<Runtime> runtime;

		void Awake() { States(); }

		void Start()
		{
			Runtime r = R();
			if (playAutomatically && !r.autoPlayed && clip != null && !isPlaying) {
				r.autoPlayed = true;
				Play();
			}
		}

		void Update() { Sync(); }

		Runtime R() { return Owned<Runtime>.Get(ref runtime, this); }

		// The states, one per clip given to this Animation (the list, the default clip, AddClip).
		List<AnimationState> States()
		{
			Runtime r = R();
			AnimationClip[] list = animations ?? new AnimationClip[0];
			if (!ReferenceEquals(r.builtFrom, list)) {
				foreach (AnimationClip c in list)
					if (c != null && Find(r, c.name) == null)
						r.states.Add(NewState(c, c.name));
				r.builtFrom = list;
			}
			if (clip != null && Find(r, clip.name) == null)
				r.states.Add(NewState(clip, clip.name));
			return r.states;
		}

		AnimationState NewState(AnimationClip c, string n)
		{
			AnimationState s = new AnimationState(this, c, n);
			if (s.wrapMode == WrapMode.Default && wrapModeValue != WrapMode.Default)
				s.wrapModeWithoutSync(wrapModeValue);
			return s;
		}

		static AnimationState Find(Runtime r, string n)
		{
			foreach (AnimationState s in r.states)
				if (s.name == n)
					return s;
			return null;
		}

		// Advances every state by the simulated time since the last call (once per frame in effect).
		internal void Sync()
		{
			Runtime r = R();
			float now = Time.time;
			if (float.IsNaN(r.lastTime) || now < r.lastTime) {
				r.lastTime = now;
				return;
			}
			float dt = now - r.lastTime;
			if (dt <= 0f)
				return;
			r.lastTime = now;
			if (!enabled)
				return;
			foreach (AnimationState s in States().ToArray())
				s.Advance(dt);
			// A queued copy goes away once it has played.
			r.states.RemoveAll(s => !s.enabled && s.name.EndsWith(" - Queued Clone") && !r.queued.Exists(q => q.Key == s));
			RunQueue(r);
		}

		void RunQueue(Runtime r)
		{
			while (r.queued.Count > 0) {
				KeyValuePair<AnimationState, bool> q = r.queued[0];
				bool othersPlaying = false;
				foreach (AnimationState s in r.states)
					if (s != q.Key && s.enabled && s.layer == q.Key.layer && !r.queued.Exists(k => k.Key == s))
						othersPlaying = true;
				if (othersPlaying)
					return;
				r.queued.RemoveAt(0);
				if (q.Value)
					CrossFadeState(q.Key, 0.3f, PlayMode.StopSameLayer);
				else
					PlayState(q.Key, PlayMode.StopSameLayer);
			}
		}

		public AnimationState this[string name] {
			get {
				Sync();
				List<AnimationState> st = States();
				foreach (AnimationState s in st)
					if (s.name == name)
						return s;
				return null;
			}
		}

		public WrapMode wrapMode {
			get { return wrapModeValue; }
			set {
				Sync();
				wrapModeValue = value;
				foreach (AnimationState s in States())
					s.wrapModeWithoutSync(value);
			}
		}

		public bool isPlaying {
			get {
				Sync();
				foreach (AnimationState s in States())
					if (s.enabled)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public int GetClipCount() { return States().Count; }

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s != null ? s.clip : null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null || newName == null)
				return;
			Runtime r = R();
			States();
			AnimationState old = Find(r, newName);
			if (old != null)
				r.states.Remove(old);
			r.states.Add(NewState(clip, newName));
		}

		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName, firstFrame, lastFrame, false); }

		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame)
		{
			if (clip == null)
				return;
			float fps = clip.frameRate > 0f ? clip.frameRate : 30f;
			AnimationClip part = new AnimationClip(newName, Math.Max(0, lastFrame - firstFrame + (addLoopFrame ? 1 : 0)) / fps);
			part.frameRate = clip.frameRate;
			part.wrapMode = clip.wrapMode;
			AddClip(part, newName);
		}

		public void RemoveClip(string clipName)
		{
			Runtime r = R();
			States();
			r.states.RemoveAll(s => s.name == clipName);
		}

		public void RemoveClip(AnimationClip clip)
		{
			Runtime r = R();
			States();
			r.states.RemoveAll(s => s.clip == clip);
		}

		public bool Play() { return Play(PlayMode.StopSameLayer); }

		public bool Play(PlayMode mode)
		{
			if (clip == null)
				return false;
			return Play(clip.name, mode);
		}

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		// Plays the state at full weight at once and stops the others (in its layer, or all); its time is
		// not rewound (a clip that ended or was stopped is back at its start already).
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null) {
				Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			PlayState(s, mode);
			return true;
		}

		void PlayState(AnimationState s, PlayMode mode)
		{
			foreach (AnimationState o in States())
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer))
					o.StopNow();
			s.enabled = true;
			s.weight = 1f;
			s.fadeRate = 0f;
			s.stopWhenFadedOut = false;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }

		// Fades the state in over fadeLength and the others (same layer, or all) out; they stop when faded out.
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null) {
				Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
				return;
			}
			CrossFadeState(s, fadeLength, mode);
		}

		void CrossFadeState(AnimationState s, float fadeLength, PlayMode mode)
		{
			foreach (AnimationState o in States())
				if (o != s && o.enabled && (mode == PlayMode.StopAll || o.layer == s.layer))
					o.FadeTo(0f, fadeLength, true);
			if (!s.enabled) {
				s.enabled = true;
				s.weight = 0f;
			}
			s.FadeTo(1f, fadeLength, false);
		}

		public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }

		// Fades the state's weight toward targetWeight without touching the other states.
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = this[animation];
			if (s == null)
				return;
			if (!s.enabled) {
				s.enabled = true;
				s.weight = 0f;
			}
			s.FadeTo(targetWeight, fadeLength, false);
		}

		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }

		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			return Queue(animation, queue, mode, false);
		}

		public AnimationState CrossFadeQueued(string animation) { return CrossFadeQueued(animation, 0.3f, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return CrossFadeQueued(animation, fadeLength, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return CrossFadeQueued(animation, fadeLength, queue, PlayMode.StopSameLayer); }

		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode)
		{
			return Queue(animation, queue, mode, true);
		}

		// A queued play uses its own copy of the state ("<name> - Queued Clone"), as Unity does.
		AnimationState Queue(string animation, QueueMode queue, PlayMode mode, bool fade)
		{
			AnimationState src = this[animation];
			if (src == null)
				return null;
			Runtime r = R();
			AnimationState q = new AnimationState(this, src.clip, src.name + " - Queued Clone");
			q.wrapModeWithoutSync(src.wrapMode);
			q.speed = src.speed;
			q.layer = src.layer;
			q.blendMode = src.blendMode;
			r.states.Add(q);
			if (queue == QueueMode.PlayNow) {
				if (fade)
					CrossFadeState(q, 0.3f, mode);
				else
					PlayState(q, mode);
			}
			else {
				r.queued.Add(new KeyValuePair<AnimationState, bool>(q, fade));
				RunQueue(r);
			}
			return q;
		}

		public void Stop()
		{
			Sync();
			foreach (AnimationState s in States())
				s.StopNow();
			R().queued.Clear();
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null)
				s.StopNow();
		}

		public void Rewind()
		{
			foreach (AnimationState s in States())
				s.Rewind();
		}

		public void Rewind(string name)
		{
			AnimationState s = this[name];
			if (s != null)
				s.Rewind();
		}

		// Would pose the object at the current state times; clips have no curves here.
		public void Sample() { Sync(); }

		public void SyncLayer(int layer)
		{
			float nt = -1f;
			foreach (AnimationState s in States())
				if (s.enabled && s.layer == layer && s.weight > 0f) {
					if (nt < 0f)
						nt = s.normalizedTime;
					else
						s.normalizedTime = nt;
				}
		}

		public IEnumerator GetEnumerator() { return States().ToArray().GetEnumerator(); }
	}
}
