// Stand-in for the Unity engine: legacy Animation with named clips and their states. Nothing is
// drawn; a state's time runs at its speed while it plays, CrossFade moves the weights over the
// fade length, Once stops (and rewinds) at the end, Loop keeps going (normalizedTime passes 1, as
// in Unity); CrossFadeQueued waits for the others to finish. Also AnimationCurve.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public enum WrapMode {
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public class AnimationClip : Object {
		float _length = 1f;

		public WrapMode wrapMode = WrapMode.Default;

		/// <summary>Seconds; the host sets it when it makes the clip.</summary>
		public float length {
			get { return _length; }
			set { _length = value; }
		}
	}

	public class AnimationState {
		readonly Animation owner;
		internal float fadeTarget = -1f; // < 0: no fade running
		internal float fadeSpeed;

		public readonly string name;
		public readonly AnimationClip clip;
		public float time;
		public float speed = 1f;
		public float weight;
		public bool enabled;
		public WrapMode wrapMode;

		internal AnimationState (Animation owner, AnimationClip clip, string name) {
			this.owner = owner;
			this.clip = clip;
			this.name = name;
			wrapMode = clip.wrapMode;
		}

		public float length { get { return clip.length; } }

		public float normalizedTime {
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		internal WrapMode EffectiveWrap {
			get {
				if (wrapMode != WrapMode.Default) return wrapMode;
				if (owner.wrapMode != WrapMode.Default) return owner.wrapMode;
				return WrapMode.Once;
			}
		}

		internal void Stop () {
			enabled = false;
			weight = 0f;
			time = 0f;
			fadeTarget = -1f;
		}
	}

	public class Animation : Behaviour {
		readonly List<AnimationState> states = new List<AnimationState>();
		readonly List<KeyValuePair<string, float>> queue = new List<KeyValuePair<string, float>>();
		[NonSerialized] bool autoPlayed;

		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode = WrapMode.Default;

		public AnimationState this[string name] {
			get {
				foreach (AnimationState s in states) {
					if (s.name == name) return s;
				}
				return null;
			}
		}

		public void AddClip (AnimationClip clip, string newName) {
			if (clip == null) return;
			AnimationState old = this[newName];
			if (old != null) states.Remove(old);
			states.Add(new AnimationState(this, clip, newName));
		}

		public AnimationClip GetClip (string name) {
			AnimationState s = this[name];
			return s != null ? s.clip : null;
		}

		public bool isPlaying {
			get {
				foreach (AnimationState s in states) {
					if (s.enabled) return true;
				}
				return false;
			}
		}

		public bool Play () {
			if (clip == null) return false;
			if (this[clip.name] == null) AddClip(clip, clip.name);
			return Play(clip.name);
		}

		/// <summary>Plays the state at full weight and stops the others; a state already playing is not rewound.</summary>
		public bool Play (string animation) {
			AnimationState target = this[animation];
			if (target == null) return false;
			foreach (AnimationState s in states) {
				if (s != target) s.Stop();
			}
			queue.Clear();
			target.enabled = true;
			target.weight = 1f;
			target.fadeTarget = -1f;
			return true;
		}

		public void CrossFade (string animation) { CrossFade(animation, 0.3f); }

		/// <summary>Fades the state in and all others out over fadeLength seconds.</summary>
		public void CrossFade (string animation, float fadeLength) {
			AnimationState target = this[animation];
			if (target == null) {
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return;
			}
			queue.Clear();
			StartFade(target, fadeLength);
		}

		void StartFade (AnimationState target, float fadeLength) {
			if (fadeLength <= 0f) {
				Play(target.name);
				return;
			}
			target.enabled = true;
			foreach (AnimationState s in states) {
				if (s == target) {
					s.fadeTarget = 1f;
				} else if (s.enabled) {
					s.fadeTarget = 0f;
				} else {
					continue;
				}
				s.fadeSpeed = 1f / fadeLength;
			}
		}

		/// <summary>Cross-fades (0.3 s) to the state once the others have finished; at once when nothing plays.</summary>
		public AnimationState CrossFadeQueued (string animation) {
			AnimationState target = this[animation];
			if (target == null) return null;
			if (!isPlaying) {
				queue.Clear();
				StartFade(target, 0.3f);
			} else {
				queue.Add(new KeyValuePair<string, float>(animation, 0.3f));
			}
			return target;
		}

		public void Stop () {
			foreach (AnimationState s in states) s.Stop();
			queue.Clear();
		}

		/// <summary>One frame of animation time (Runtime.Step calls it for enabled animations on active objects).</summary>
		internal void Tick (float dt) {
			if (!autoPlayed) {
				autoPlayed = true;
				if (playAutomatically && clip != null && !isPlaying) Play();
			}
			foreach (AnimationState s in states.ToArray()) {
				if (!s.enabled) continue;
				if (s.fadeTarget >= 0f) {
					s.weight = Mathf.MoveTowards(s.weight, s.fadeTarget, s.fadeSpeed * dt);
					if (s.weight == s.fadeTarget) {
						if (s.fadeTarget == 0f) {
							s.Stop();
							continue;
						}
						s.fadeTarget = -1f;
					}
				}
				s.time += dt * s.speed;
				WrapMode wrap = s.EffectiveWrap;
				if (wrap == WrapMode.Once && (s.time >= s.length || s.time < 0f)) s.Stop();
			}
			if (queue.Count > 0) {
				bool othersPlaying = false;
				foreach (AnimationState s in states) {
					if (s.enabled && s.fadeTarget != 0f) othersPlaying = true;
				}
				if (!othersPlaying) {
					KeyValuePair<string, float> next = queue[0];
					queue.RemoveAt(0);
					AnimationState target = this[next.Key];
					if (target != null) StartFade(target, next.Value);
				}
			}
		}

		internal override void AfterClone (Component original) {
			foreach (AnimationState s in ((Animation)original).states) AddClip(s.clip, s.name);
		}
	}

	[Serializable]
	public struct Keyframe {
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe (float time, float value) {
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}

		public Keyframe (float time, float value, float inTangent, float outTangent) {
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	/// <summary>A curve through its keys, evaluated linearly between them and held flat outside.</summary>
	[Serializable]
	public class AnimationCurve {
		Keyframe[] m_Keys;

		public AnimationCurve () { m_Keys = new Keyframe[0]; }

		public AnimationCurve (params Keyframe[] keys) {
			m_Keys = keys != null ? (Keyframe[])keys.Clone() : new Keyframe[0];
			Sort();
		}

		public Keyframe[] keys {
			get { return (Keyframe[])m_Keys.Clone(); }
			set {
				m_Keys = value != null ? (Keyframe[])value.Clone() : new Keyframe[0];
				Sort();
			}
		}

		void Sort () {
			Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
		}

		public float Evaluate (float time) {
			if (m_Keys.Length == 0) return 0f;
			if (time <= m_Keys[0].time) return m_Keys[0].value;
			Keyframe last = m_Keys[m_Keys.Length - 1];
			if (time >= last.time) return last.value;
			for (int i = 1; i < m_Keys.Length; i++) {
				Keyframe b = m_Keys[i];
				if (time <= b.time) {
					Keyframe a = m_Keys[i - 1];
					float span = b.time - a.time;
					return span > 0f ? a.value + (b.value - a.value) * (time - a.time) / span : b.value;
				}
			}
			return last.value;
		}
	}
}
