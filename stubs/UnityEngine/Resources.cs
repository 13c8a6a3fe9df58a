// Stand-in for UnityEngine.Resources (Unity engine): files under src/**/Resources/, else blank prefabs and placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using UnityStandIn;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static Dictionary<string, Type> behaviours;
		static int scannedAssemblies;

		static List<string> dirs;

		internal static void ClearCache() { loaded.Clear(); dirs = null; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			var type = systemTypeInstance ?? typeof(Object);
			string key = type.FullName + "|" + path;
			Object o;
			if (loaded.TryGetValue(key, out o) && o != null) return o;
			o = Make(path, type);
			if (o != null) loaded[key] = o;
			return o;
		}
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { loaded = Load(path, type) }; }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		static Object Make(string path, Type type)
		{
			string last = path.TrimEnd('/');
			last = last.Substring(last.LastIndexOf('/') + 1);
			if (type == typeof(Object) || type == typeof(TextAsset))
			{
				var file = FindFile(path);
				if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = last };
				if (type == typeof(TextAsset)) return null;
			}
			var mb = FindBehaviour(last);
			if (mb != null && (type == typeof(Object) || type == typeof(GameObject) || type.IsAssignableFrom(mb)))
			{
				var p = Prefab(mb.FullName);
				var c = p.AddComponent(mb);
				return typeof(Component).IsAssignableFrom(type) ? c : p;
			}
			if (type == typeof(Object) || type == typeof(GameObject)) return Prefab(last);
			if (type.IsAbstract) return null;
			if (typeof(Component).IsAssignableFrom(type)) return Prefab(last).AddComponent(type);
			if (typeof(ScriptableObject).IsAssignableFrom(type)) { var s = ScriptableObject.CreateInstance(type); if (s != null) s.name = last; return s; }
			var a = Placeholders.New(type) as Object;
			if (a != null) a.name = last;
			return a;
		}

		static GameObject Prefab(string name) { return new GameObject(name, false, true); }

		// A new blank prefab named name carrying the MonoBehaviours whose full names are typeNames; null if one is no such type.
		internal static GameObject BlankPrefab(string name, string[] typeNames)
		{
			var types = Array.ConvertAll(typeNames, FindBehaviour);
			if (types.Length == 0 || Array.IndexOf(types, null) >= 0) return null;
			var p = Prefab(name ?? types[0].FullName);
			foreach (var t in types) p.AddComponent(t);
			return p;
		}

		static string FindFile(string path)
		{
			if (dirs == null)
			{
				dirs = new List<string>();
				var src = Engine.SourceRoot == null ? null : Path.Combine(Engine.SourceRoot, "src");
				if (src != null && Directory.Exists(src)) dirs.AddRange(Directory.EnumerateDirectories(src, "Resources", SearchOption.AllDirectories));
			}
			foreach (var dir in dirs)
			{
				var full = Path.Combine(dir, path.Replace('/', Path.DirectorySeparatorChar));
				var d = Path.GetDirectoryName(full);
				if (!Directory.Exists(d)) continue;
				var n = Path.GetFileName(full);
				foreach (var f in Directory.EnumerateFiles(d, n + ".*"))
					if (Path.GetFileNameWithoutExtension(f) == n && !f.EndsWith(".cs") && !f.EndsWith(".meta")) return f;
			}
			return null;
		}

		static Type FindBehaviour(string name)
		{
			var asms = AppDomain.CurrentDomain.GetAssemblies();
			if (behaviours == null || asms.Length != scannedAssemblies)
			{
				behaviours = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
				scannedAssemblies = asms.Length;
				foreach (var a in asms)
				{
					if (a.IsDynamic) continue;
					Type[] ts;
					try { ts = a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { ts = e.Types; }
					foreach (var t in ts)
						if (t != null && !t.IsAbstract && !t.ContainsGenericParameters && typeof(MonoBehaviour).IsAssignableFrom(t) && t.FullName != null)
							behaviours[t.FullName] = t;
				}
			}
			Type r;
			return behaviours.TryGetValue(name, out r) ? r : null;
		}
	}
}
