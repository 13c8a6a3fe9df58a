// Stand-in for the Unity player loop: the scene, the frame loop and the lifecycle of objects, driven by the player and tests.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
	public static class Engine
	{
		public static float FrameTime = 1f / 30f;
		public static Action<Exception> OnException = e => Console.WriteLine("Exception: " + e);
		public static bool QuitRequested { get; internal set; }

		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Behaviour> live = new List<Behaviour>();
		static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		internal static readonly HashSet<GameObject> keep = new HashSet<GameObject>();
		static double fixedAcc;
		static string sourceRoot;

		public static string SourceRoot
		{
			get { return sourceRoot ?? (sourceRoot = FindSourceRoot(Directory.GetCurrentDirectory()) ?? FindSourceRoot(AppContext.BaseDirectory)); }
			set { sourceRoot = value; Resources.ClearCache(); }
		}
		static string FindSourceRoot(string dir)
		{
			for (var d = dir; !string.IsNullOrEmpty(d); d = Path.GetDirectoryName(d))
				if (Directory.Exists(Path.Combine(d, "src")) && File.Exists(Path.Combine(d, "Game.csproj"))) return d;
			return null;
		}

		public static IEnumerable<GameObject> Roots { get { return roots.ToArray(); } }

		public static GameObject Find(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			var parts = path.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (var r in roots)
				if (r.name == parts[0])
				{
					if (parts.Length == 1) return r;
					var t = r.transform.Find(parts[1]);
					if (t != null) return t.gameObject;
				}
			return null;
		}

		// a new scene and clock; the device's PlayerPrefs go too unless kept (the app started again on the same device)
		public static void Reset(bool keepPrefs = false)
		{
			foreach (var r in roots.ToArray()) Guard(() => DestroyNow(r));
			roots.Clear(); live.Clear(); destroyQueue.Clear(); keep.Clear();
			Scheduler.Clear(); WWW.Clear();
			Time.Reset(); fixedAcc = 0; QuitRequested = false;
			if (!keepPrefs) PlayerPrefs.DeleteAll();
			UnityEngine.Random.InitState(0);
			Input.mousePosition = Vector3.zero; Input.mouseHeld = false; Input.EndFrame();
			Resources.ClearCache();
		}

		public static void Frame()
		{
			Time.BeginFrame(FrameTime);
			WWW.Poll();
			fixedAcc += Time.deltaTime;
			while (fixedAcc >= Time.fixedDeltaTime)
			{
				fixedAcc -= Time.fixedDeltaTime;
				Time.inFixed = true;
				try { ForLive(b => { if (b.started) Messages.Call(b, "FixedUpdate"); }); } finally { Time.inFixed = false; }
			}
			ForLive(b => { if (!b.started) { b.started = true; Messages.Call(b, "Start"); } });
			ForLive(b => { if (b.started) Messages.Call(b, "Update"); });
			Scheduler.TickInvokes();
			Scheduler.Tick(false);
			ForLive(b => { if (b.started) Messages.Call(b, "LateUpdate"); });
			Scheduler.Tick(true);
			ProcessDestroyQueue();
			live.RemoveAll(b => b.destroyed);
			Input.EndFrame();
			Time.EndFrame();
		}

		// What the OS does when the app goes to the background and comes back: OnApplicationPause / OnApplicationFocus to active scripts.
		public static void ApplicationPause(bool paused)
		{
			if (paused) ForLive(b => Messages.Send1(b, "OnApplicationFocus", false));
			ForLive(b => Messages.Send1(b, "OnApplicationPause", paused));
			if (!paused) ForLive(b => Messages.Send1(b, "OnApplicationFocus", true));
		}

		public static void Run(float seconds)
		{
			double end = Time.unscaledAsDouble + seconds - 1e-6;
			while (Time.unscaledAsDouble < end) Frame();
		}

		public static bool RunUntil(Func<bool> done, float maxSeconds)
		{
			double end = Time.unscaledAsDouble + maxSeconds;
			while (true)
			{
				if (done()) return true;
				if (Time.unscaledAsDouble >= end) return false;
				Frame();
			}
		}

		static void ForLive(Action<Behaviour> a)
		{
			foreach (var b in live.ToArray())
				if (!b.destroyed && b.isActiveAndEnabled) a(b);
		}

		internal static void Report(Exception e)
		{
			while (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
			if (OnException != null) OnException(e);
		}
		internal static void Guard(Action a) { try { a(); } catch (Exception e) { Report(e); } }

		internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
		internal static int RootIndex(GameObject go) { return roots.IndexOf(go); }
		internal static void SetRootIndex(GameObject go, int i) { roots.Remove(go); roots.Insert(Math.Max(0, Math.Min(i, roots.Count)), go); }

		internal static IEnumerable<GameObject> AllSceneObjects()
		{
			var stack = new List<Transform>();
			for (int i = roots.Count - 1; i >= 0; i--) stack.Add(roots[i].transform);
			while (stack.Count > 0)
			{
				var t = stack[stack.Count - 1]; stack.RemoveAt(stack.Count - 1);
				if (t.destroyed) continue;
				yield return t.gameObject;
				for (int i = t.children.Count - 1; i >= 0; i--) stack.Add(t.children[i]);
			}
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (var go in AllSceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) { yield return go; continue; }
				foreach (var c in go.comps.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static GameObject FindActive(string name)
		{
			if (name.Contains("/"))
			{
				var go = Find(name);
				return go != null && go.activeInHierarchy ? go : null;
			}
			foreach (var go in AllSceneObjects()) if (go.activeInHierarchy && go.name == name) return go;
			return null;
		}

		// --- lifecycle ---
		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == null || go == null || go.destroyed) { Debug.LogError("AddComponent: invalid type or object"); return null; }
			if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("AddComponent: cannot add " + type); return null; }
			foreach (var attr in type.GetCustomAttributes(true))
			{
				if (attr.GetType().Name != "RequireComponent") continue;
				foreach (var f in attr.GetType().GetFields())
					if (f.FieldType == typeof(Type) && f.GetValue(attr) is Type req && go.GetComponent(req) == null) AddComponent(go, req);
				foreach (var p in attr.GetType().GetProperties())
					if (p.PropertyType == typeof(Type) && p.GetIndexParameters().Length == 0 && p.GetValue(attr) is Type req && go.GetComponent(req) == null) AddComponent(go, req);
			}
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (Exception e) { Report(e); return null; }
			c.go = go;
			go.comps.Add(c);
			Placeholders.Fill(c);
			if (go.activeInHierarchy && !c.destroyed) Awaken(c);
			return c;
		}

		static void Awaken(Component c)
		{
			c.awoken = true;
			var b = c as Behaviour;
			if (b != null) live.Add(b);
			Placeholders.Isolated(() =>
			{
				Messages.Call(c, "Awake");
				if (b != null && !c.destroyed && b.enabled && !b.onEnabled && c.go.activeInHierarchy) { b.onEnabled = true; Messages.Call(c, "OnEnable"); }
			});
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.go == null || b.destroyed || !b.awoken || !b.go.activeInHierarchy) return;
			if (b.enabled && !b.onEnabled) { b.onEnabled = true; Messages.Call(b, "OnEnable"); }
			else if (!b.enabled && b.onEnabled) { b.onEnabled = false; Messages.Call(b, "OnDisable"); }
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			if (active) Activate(go); else Deactivate(go, true);
		}

		static void Activate(GameObject go)
		{
			if (go.destroyed || !go.activeInHierarchy) return;
			foreach (var c in go.comps.ToArray())
			{
				if (c.destroyed || !go.activeInHierarchy) continue;
				if (!c.awoken) Awaken(c);
				else if (c is Behaviour b && b.enabled && !b.onEnabled) { b.onEnabled = true; Messages.Call(b, "OnEnable"); }
			}
			foreach (var ch in go.transform.children.ToArray()) if (ch.go.selfActive) Activate(ch.go);
		}

		static void Deactivate(GameObject go, bool top)
		{
			if (!top && !go.selfActive) return;
			foreach (var c in go.comps.ToArray())
			{
				if (c is MonoBehaviour mb) Scheduler.StopAll(mb);
				if (c is Behaviour b && b.onEnabled) { b.onEnabled = false; Messages.Call(b, "OnDisable"); }
			}
			foreach (var ch in go.transform.children.ToArray()) Deactivate(ch.go, false);
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			if (obj == null) return;
			destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + Math.Max(0f, t)));
		}

		static void ProcessDestroyQueue()
		{
			if (destroyQueue.Count == 0) return;
			var due = new List<Object>();
			for (int i = 0; i < destroyQueue.Count; i++)
				if (destroyQueue[i].Value <= Time.timeAsDouble + 1e-9) { due.Add(destroyQueue[i].Key); destroyQueue.RemoveAt(i--); }
			foreach (var o in due) Guard(() => DestroyNow(o));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go, true);
				Kill(go);
				var p = go.transform.parentTr;
				if (p != null) p.children.Remove(go.transform); else roots.Remove(go);
				keep.Remove(go);
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb) Scheduler.StopAll(mb);
				if (c is Behaviour b && b.onEnabled) { b.onEnabled = false; Messages.Call(b, "OnDisable"); }
				if (c.awoken) Messages.Call(c, "OnDestroy");
				c.destroyed = true;
				Scheduler.CancelInvoke(c, null);
				c.go.comps.Remove(c);
			}
			else
			{
				if (obj is ScriptableObject) { Messages.Call(obj, "OnDisable"); Messages.Call(obj, "OnDestroy"); }
				obj.destroyed = true;
			}
		}

		static void Kill(GameObject go)
		{
			foreach (var c in go.comps.ToArray())
			{
				if (c.awoken) Messages.Call(c, "OnDestroy");
				c.destroyed = true;
				if (c is MonoBehaviour mb) { Scheduler.StopAll(mb); Scheduler.CancelInvoke(mb, null); }
			}
			foreach (var ch in go.transform.children.ToArray()) Kill(ch.go);
			go.destroyed = true;
		}

		internal static void DontDestroy(Object o)
		{
			var go = o as GameObject ?? (o as Component)?.gameObject;
			if (go != null) keep.Add(go.transform.root.gameObject);
		}

		internal static void LoadScene(bool additive)
		{
			if (additive) return;
			foreach (var r in roots.ToArray()) if (!keep.Contains(r)) QueueDestroy(r, 0f);
		}

		internal static ScriptableObject NewScriptable(Type type)
		{
			if (type == null || type.IsAbstract) return null;
			var s = (ScriptableObject)Activator.CreateInstance(type, true);
			Placeholders.Fill(s);
			Placeholders.Isolated(() => { Messages.Call(s, "Awake"); Messages.Call(s, "OnEnable"); });
			return s;
		}
	}
}
