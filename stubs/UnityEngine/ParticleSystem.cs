// Stand-in for UnityEngine.ParticleSystem (Unity engine): emits nothing; keeps whether it is playing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool playing, paused;
		public bool isPlaying { get { return playing && !paused; } }
		public bool isPaused { get { return paused; } }
		public bool isStopped { get { return !playing; } }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float duration { get; set; } = 5f;
		public float time { get; set; }
		public int particleCount { get { return 0; } }
		public bool enableEmission { get; set; } = true;

		public void Play() { Play(true); }
		public void Play(bool withChildren) { playing = true; paused = false; if (withChildren) ForChildren(p => p.Play(false)); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { playing = false; paused = false; if (withChildren) ForChildren(p => p.Stop(false)); }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { if (playing) paused = true; if (withChildren) ForChildren(p => p.Pause(false)); }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { if (withChildren) ForChildren(p => p.Clear(false)); }
		public void Simulate(float t) { Simulate(t, true, true); }
		public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
		public void Simulate(float t, bool withChildren, bool restart)
		{
			time = restart ? t : time + t; paused = true; playing = true;
			if (withChildren) ForChildren(p => p.Simulate(t, false, restart));
		}
		void ForChildren(System.Action<ParticleSystem> act)
		{
			if (gameObject == null) return;
			foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) act(p);
		}
	}
}
