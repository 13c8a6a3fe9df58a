// Stand-in for UnityEngine.ParticleSystem (Unity engine): emits nothing; keeps whether it is playing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool playing, paused;
		public bool isPlaying { get { return playing && !paused; } }
		public float time { get; set; }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { playing = true; paused = false; if (withChildren) ForChildren(p => p.Play(false)); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { playing = false; paused = false; if (withChildren) ForChildren(p => p.Stop(false)); }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { if (withChildren) ForChildren(p => p.Clear(false)); }
		// Fast-forwards t seconds, then pauses (as Unity's Simulate does).
		public void Simulate(float t) { Simulate(t, true, true); }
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
