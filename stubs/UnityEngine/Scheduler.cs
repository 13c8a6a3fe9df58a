// Stand-in for Unity's coroutine and Invoke scheduling, stepped by the frame loop in game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UnityStandIn
{
	internal static class Scheduler
	{
		const int NextFrame = 0, Seconds = 1, OnCoroutine = 2, Until = 3, EndOfFrame = 4;
		static readonly List<Coroutine> running = new List<Coroutine>();

		sealed class Pending { public MonoBehaviour owner; public string method; public double due; public float repeat; public bool dead; }
		static readonly List<Pending> invokes = new List<Pending>();

		internal static void Clear() { foreach (var c in running) c.done = true; running.Clear(); invokes.Clear(); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (owner == null || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner == null ? "null" : owner.name) + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, root = routine, method = method };
			co.stack.Push(routine);
			running.Add(co);
			Step(co);
			return co;
		}

		internal static Coroutine StartByName(MonoBehaviour owner, string name, object arg)
		{
			foreach (var m in Messages.Find(owner.GetType(), name))
			{
				if (!typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
				int n = m.GetParameters().Length;
				if (n == 1 || (n == 0 && arg == null))
				{
					IEnumerator e;
					try { e = (IEnumerator)m.Invoke(owner, n == 0 ? null : new[] { arg }); }
					catch (Exception ex) { Engine.Report(ex); return null; }
					return Start(owner, e, name);
				}
			}
			Debug.LogError("Coroutine '" + name + "' couldn't be started!");
			return null;
		}

		static void Step(Coroutine co)
		{
			co.stepFrame = Time.frameCount;
			co.waitOn = null;
			co.wait = NextFrame;
			while (!co.done)
			{
				var top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Engine.Report(e); Finish(co); return; }
				if (co.done) return;
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { Finish(co); return; }
					continue;
				}
				var y = top.Current;
				if (y == null) return;
				if (y is WaitForSeconds w) { co.wait = Seconds; co.until = Time.timeAsDouble + w.seconds; return; }
				if (y is WaitForEndOfFrame) { co.wait = EndOfFrame; return; }
				if (y is Coroutine c) { if (c.done) continue; co.wait = OnCoroutine; co.waitOn = c; return; }
				if (y is WWW || y is AsyncOperation) { co.wait = Until; co.waitOn = y; if (IsDone(y)) continue; return; }
				if (y is IEnumerator e2) { co.stack.Push(e2); continue; }
				return;
			}
		}

		static bool IsDone(object o)
		{
			if (o is WWW w) return w.isDone;
			if (o is AsyncOperation a) return a.isDone;
			return true;
		}

		static void Finish(Coroutine co) { co.done = true; }

		internal static void Tick(bool endOfFrame)
		{
			foreach (var co in running.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed) { Finish(co); continue; }
				bool ready;
				if (endOfFrame) ready = co.wait == EndOfFrame;
				else if (co.stepFrame == Time.frameCount || co.wait == EndOfFrame) ready = false;
				else switch (co.wait)
				{
					case Seconds: ready = Time.timeAsDouble + 1e-6 >= co.until; break;
					case OnCoroutine: ready = ((Coroutine)co.waitOn).done; break;
					case Until: ready = IsDone(co.waitOn); break;
					default: ready = true; break;
				}
				if (ready) Step(co);
			}
			running.RemoveAll(c => c.done);
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (var co in running) if (co.owner == owner && co.root == routine) Finish(co);
		}
		internal static void Stop(MonoBehaviour owner, Coroutine routine)
		{
			if (routine != null && ReferenceEquals(routine.owner, owner)) Finish(routine);
		}
		internal static void Stop(MonoBehaviour owner, string method)
		{
			foreach (var co in running) if (co.owner == owner && co.method == method) Finish(co);
		}
		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (var co in running) if (ReferenceEquals(co.owner, owner)) Finish(co);
		}

		internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new Pending { owner = owner, method = method, due = Time.timeAsDouble + Math.Max(0f, time), repeat = repeat });
		}
		internal static void CancelInvoke(Component owner, string method)
		{
			foreach (var p in invokes) if (ReferenceEquals(p.owner, owner) && (method == null || p.method == method)) p.dead = true;
			invokes.RemoveAll(p => p.dead);
		}
		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			foreach (var p in invokes) if (!p.dead && ReferenceEquals(p.owner, owner) && (method == null || p.method == method)) return true;
			return false;
		}
		internal static void TickInvokes()
		{
			foreach (var p in invokes.ToArray())
			{
				if (p.dead) continue;
				if (p.owner.destroyed) { p.dead = true; continue; }
				if (p.due > Time.timeAsDouble + 1e-6) continue;
				if (p.repeat > 0f) p.due += p.repeat; else p.dead = true;
				Messages.CallNamed(p.owner, p.method);
			}
			invokes.RemoveAll(p => p.dead);
		}
	}
}
