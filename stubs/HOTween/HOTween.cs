// Stand-in for HOTween's entry point (Holoville.HOTween.HOTween): makes tweens and drives the live ones
// by Time.deltaTime from a hidden host object's Update.
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public static class HOTween
	{
		public static EaseType defEaseType = EaseType.EaseOutQuad;

		static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();
		static HOTweenHost host;

		public static void Init() { EnsureHost(); }

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			var t = new Tweener(p_target, p_duration, p_parms);
			Add(t);
			return t;
		}

		public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal)
		{
			return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
		}

		// Kills every tween (or every tween of one target); returns how many.
		public static int Kill()
		{
			int n = tweens.Count;
			foreach (var t in tweens.ToArray()) t.Kill();
			return n;
		}

		public static int Kill(object p_target)
		{
			int n = 0;
			foreach (var t in tweens.ToArray()) {
				if (t is Tweener && t.Targets(p_target)) { t.Kill(); n++; }
				else if (t is Sequence s && s.KillTweensOf(p_target)) n++;
			}
			return n;
		}

		public static bool IsTweening(object p_target)
		{
			foreach (var t in tweens) if (!t._isPaused && !t._isComplete && t.Targets(p_target)) return true;
			return false;
		}

		public static bool IsLinkedTo(object p_target)
		{
			foreach (var t in tweens) if (t.Targets(p_target)) return true;
			return false;
		}

		internal static void Add(ABSTweenComponent t) { EnsureHost(); tweens.Add(t); }
		internal static void Remove(ABSTweenComponent t) { tweens.Remove(t); }

		static void EnsureHost()
		{
			if (host != null) return;
			tweens.Clear();
			var go = new GameObject("HOTween");
			UnityEngine.Object.DontDestroyOnLoad(go);
			host = go.AddComponent<HOTweenHost>();
		}

		internal static void Step(float dt)
		{
			foreach (var t in tweens.ToArray()) {
				if (t.destroyed) continue;
				try { t.Update(dt); }
				catch (Exception e) { Debug.LogException(e); }
				if (t._isComplete && !t.destroyed) { t.destroyed = true; tweens.Remove(t); }
			}
		}
	}

	internal class HOTweenHost : MonoBehaviour
	{
		void Update() { HOTween.Step(Time.deltaTime); }
	}
}
