// Stand-in for what a scene's serialized data gives a new component: blank placeholders in its null serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
	internal static class Placeholders
	{
		const int MaxDepth = 3;
		[ThreadStatic] static List<Type> path;

		// Script code run during a fill (Awake of a placeholder) starts a fresh path of its own.
		internal static void Isolated(Action a)
		{
			var saved = path;
			path = null;
			try { a(); } finally { path = saved; }
		}

		internal static void Fill(Object target)
		{
			if (path == null) path = new List<Type>();
			if (path.Count >= MaxDepth) return;
			path.Add(target.GetType());
			try { FillFields(target, (target as Component)?.gameObject); }
			catch (Exception e) { Engine.Report(e); }
			finally { path.RemoveAt(path.Count - 1); }
		}

		static void FillFields(object obj, GameObject host)
		{
			foreach (var f in Serialized.Fields(obj.GetType()))
			{
				if (f.FieldType.IsValueType || f.GetValue(obj) != null) continue;
				var v = Make(f.FieldType, f.Name, host);
				if (v != null) f.SetValue(obj, v);
			}
		}

		static object Make(Type t, string name, GameObject host)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (t == typeof(GameObject)) return host == null ? null : Child(host, name);
			if (t == typeof(Transform)) return host == null ? null : Child(host, name).transform;
			if (t.IsAbstract || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject)) return null;
			if (typeof(Component).IsAssignableFrom(t))
			{
				if (host == null || path.Contains(t) || path.Count >= MaxDepth) return null;
				var c = Child(host, name).AddComponent(t);
				return c;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(t)) return path.Contains(t) ? null : Engine.NewScriptable(t);
			if (typeof(Object).IsAssignableFrom(t))
			{
				var o = New(t) as Object;
				if (o != null) o.name = name;
				return o;
			}
			if (Serialized.IsUserClass(t) && !path.Contains(t) && path.Count < MaxDepth)
			{
				var o = New(t);
				if (o == null) return null;
				path.Add(t);
				try { FillFields(o, host); } finally { path.RemoveAt(path.Count - 1); }
				return o;
			}
			return null;
		}

		internal static object New(Type t)
		{
			if (t.IsAbstract || t.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			try { return Activator.CreateInstance(t, true); }
			catch (Exception e) { Engine.Report(e); return null; }
		}

		static GameObject Child(GameObject host, string name)
		{
			var g = new GameObject(name);
			g.layer = host.layer;
			g.transform.SetParent(host.transform, false);
			return g;
		}
	}
}
