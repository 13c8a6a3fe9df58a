// Stand-in for HOTween's tween base (Holoville.HOTween.IHOTweenComponent, Core.ABSTweenComponent): play state,
// delay, loops (restart/yoyo) and callbacks over game time; Tweener and Sequence fill in what a moment looks like.
using System;
using System.Collections;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public interface IHOTweenComponent
	{
		void Play();
		void Pause();
		void Kill();
		bool isComplete { get; }
	}
}

namespace Holoville.HOTween.Core
{
	public abstract class ABSTweenComponent : IHOTweenComponent
	{
		internal float _duration, delay, delayElapsed, _elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal bool started, _isPaused, _isComplete, destroyed;
		internal TweenDelegate.TweenCallback onUpdate, onComplete;
		internal TweenDelegate.TweenCallbackWParms onCompleteP;
		internal object[] onCompleteArgs;

		internal float fullDuration { get { return loops < 0 ? float.PositiveInfinity : _duration * loops; } }
		public bool isComplete { get { return _isComplete; } }

		internal void SetOptions(TweenParms p)
		{
			delay = p.delay; loops = p.loops; loopType = p.loopType;
			onUpdate = p.onUpdate; onComplete = p.onComplete; onCompleteP = p.onCompleteP; onCompleteArgs = p.onCompleteArgs;
		}

		public void Play() { _isPaused = false; }
		public void Pause() { _isPaused = true; }
		public void Kill() { if (destroyed) return; destroyed = true; OnKill(); HOTween.Remove(this); }

		// Waits (as a coroutine) until the tween has completed or been killed.
		public IEnumerator WaitForCompletion()
		{
			while (!_isComplete && !destroyed) yield return null;
		}

		internal void Update(float dt)
		{
			if (_isPaused || _isComplete || destroyed) return;
			if (delayElapsed < delay) {
				delayElapsed += dt;
				if (delayElapsed < delay) return;
				dt = delayElapsed - delay;
			}
			GoTo(_elapsed + dt);
		}

		// Puts the tween at the given time from its start (all loops), firing callbacks on the way.
		internal void GoTo(float time)
		{
			if (destroyed) return;
			if (!started) { started = true; Startup(); if (destroyed) return; }
			float full = fullDuration;
			time = Math.Max(0, Math.Min(full, time));
			bool wasComplete = _isComplete;
			if (_duration > 0 && time > _elapsed) {
				long from = (long)(_elapsed / _duration), to = (long)(time / _duration);
				if (loops >= 0) to = Math.Min(to, loops - 1);
				for (long i = from; i < to; i++) {
					ApplyAt(LoopEnd(i));
					if (loopType == LoopType.Restart) Rewind();
				}
			}
			_elapsed = time;
			_isComplete = time >= full;
			if (_isComplete) ApplyAt(LoopEnd(loops - 1));
			else {
				long i = _duration > 0 ? (long)(time / _duration) : 0;
				float local = time - i * _duration;
				ApplyAt(loopType == LoopType.Yoyo && i % 2 == 1 ? _duration - local : local);
			}
			if (destroyed) return;
			Fire(onUpdate, null, null);
			if (_isComplete && !wasComplete) Fire(onComplete, onCompleteP, onCompleteArgs);
		}

		float LoopEnd(long i) { return loopType == LoopType.Yoyo && i % 2 == 1 ? 0 : _duration; }

		void Fire(TweenDelegate.TweenCallback cb, TweenDelegate.TweenCallbackWParms cbp, object[] args)
		{
			if (cb != null) cb();
			if (cbp != null) cbp(new TweenEvent(this, args));
		}

		internal virtual void Startup() { }
		internal virtual void Rewind() { }
		internal virtual void OnKill() { }
		internal abstract void ApplyAt(float local);
		internal virtual bool Targets(object target) { return false; }
	}
}
