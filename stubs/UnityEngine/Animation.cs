// Stand-in for UnityEngine.Animation and AnimationState (Unity engine): legacy animation whose clips are blank, so a played
// state ends after its length (0 unless a clip given by AddClip says more); a clip's events reach the object's scripts
// by SendMessage once the playing state's time passes them; the default clip plays automatically when enabled.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0 }

	public sealed class AnimationState
	{
		internal bool playing;
		internal float startTime;
		internal float eventsDone = -1f;
		float t;
		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public bool enabled { get; set; }
		public float weight { get; set; } = 1f;
		public float speed { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float time
		{
			get { return playing ? t + (Time.time - startTime) * speed : t; }
			set { t = value; startTime = Time.time; }
		}
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		internal bool IsPlaying(WrapMode owner)
		{
			if (!playing || !enabled) return false;
			WrapMode m = wrapMode == WrapMode.Default ? owner : wrapMode;
			if (m == WrapMode.Loop || m == WrapMode.PingPong || m == WrapMode.ClampForever) return length > 0f;
			float at = time;
			return speed >= 0f ? at < length : at > 0f;
		}
	}

	public class Animation : Behaviour
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name] { get { return State(name); } }

		AnimationState State(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			foreach (var s in states) if (s.name == name) return s;
			var st = new AnimationState { name = name, clip = clip != null && clip.name == name ? clip : new AnimationClip { name = name } };
			states.Add(st);
			return st;
		}

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return clip != null ? Play(clip.name, mode) : false; }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			var s = State(animation);
			if (s == null) return false;
			foreach (var o in states) if (o != s) o.playing = false;
			s.enabled = true; s.playing = true; s.time = s.speed < 0f ? s.length : 0f; s.eventsDone = -1f;
			return true;
		}
		public void AddClip(AnimationClip clip, string newName) { State(newName).clip = clip; }

		// the default clip plays when the animation comes alive
		void OnEnable() { if (playAutomatically && clip != null) Play(); }

		void Update()
		{
			for (int i = 0; i < states.Count; i++)
			{
				var s = states[i];
				if (!s.playing || !s.enabled || s.clip == null || s.clip.events.Count == 0) continue;
				float now = Mathf.Min(s.time, s.length), done = s.eventsDone;
				s.eventsDone = now;
				foreach (var e in s.clip.events.ToArray())
					if (e.time > done && e.time <= now) gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
			}
		}

		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void Stop() { foreach (var s in states) { s.playing = false; s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { var s = State(name); if (s != null) { s.playing = false; s.enabled = false; s.time = 0f; } }
		public void Sample() { }
		public bool IsPlaying(string name) { foreach (var s in states) if (s.name == name) return s.IsPlaying(wrapMode); return false; }
		public bool isPlaying { get { foreach (var s in states) if (s.IsPlaying(wrapMode)) return true; return false; } }
	}
}
