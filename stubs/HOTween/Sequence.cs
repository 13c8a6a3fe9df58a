// Stand-in for HOTween's Sequence (Holoville.HOTween.Sequence, SequenceParms): a timeline of tweens,
// intervals and callbacks played as one tween.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class SequenceParms : TweenParms
	{
		public new SequenceParms Loops(int p_loops) { base.Loops(p_loops); return this; }
		public new SequenceParms Loops(int p_loops, LoopType p_loopType) { base.Loops(p_loops, p_loopType); return this; }
	}

	public class Sequence : ABSTweenComponent
	{
		class Item { public float time; public ABSTweenComponent tween; public TweenDelegate.TweenCallback callback; public bool fired; }

		readonly List<Item> items = new List<Item>();

		public Sequence() : this(null) { }
		public Sequence(SequenceParms p)
		{
			_isPaused = true;
			if (p != null) SetOptions(p);
			HOTween.Add(this);
		}

		public float Append(IHOTweenComponent twMember) { return Insert(_duration, twMember); }
		public float AppendInterval(float p_duration) { _duration += p_duration; return _duration; }
		public float AppendCallback(TweenDelegate.TweenCallback p_callback)
		{
			items.Add(new Item { time = _duration, callback = p_callback });
			return _duration;
		}

		public float Insert(float p_time, IHOTweenComponent twMember)
		{
			var tw = (ABSTweenComponent)twMember;
			HOTween.Remove(tw);
			tw._isPaused = false;
			items.Add(new Item { time = p_time, tween = tw });
			_duration = Math.Max(_duration, p_time + tw.fullDuration);
			return _duration;
		}

		internal override void ApplyAt(float local)
		{
			foreach (var it in items.ToArray()) {
				if (destroyed) return;
				if (it.callback != null) {
					if (!it.fired && local >= it.time) { it.fired = true; it.callback(); }
				} else if (!it.tween.destroyed && (it.tween.started || local >= it.time))
					it.tween.GoTo(local - it.time);
			}
		}

		internal override void Rewind()
		{
			for (int i = items.Count - 1; i >= 0; i--) {
				var it = items[i];
				it.fired = false;
				if (it.tween != null && it.tween.started && !it.tween.destroyed) { it.tween.GoTo(0); it.tween.Rewind(); }
			}
		}

		internal override void OnKill()
		{
			foreach (var it in items) if (it.tween != null) it.tween.Kill();
		}

		internal override bool Targets(object target)
		{
			foreach (var it in items) if (it.tween != null && !it.tween.destroyed && it.tween.Targets(target)) return true;
			return false;
		}

		internal bool KillTweensOf(object target)
		{
			bool any = false;
			foreach (var it in items) {
				if (it.tween == null || it.tween.destroyed) continue;
				if (it.tween is Sequence s) any |= s.KillTweensOf(target);
				else if (it.tween.Targets(target)) { it.tween.Kill(); any = true; }
			}
			return any;
		}
	}
}
