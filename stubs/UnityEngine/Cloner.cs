// Stand-in for Unity's Instantiate: a deep copy of a GameObject hierarchy, its components' serialized data remapped to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
	internal static class Cloner
	{
		const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Transform parent, bool worldStays, bool place, Vector3 pos, Quaternion rot)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.gameObject;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			if (src == null)
			{
				var copy = Placeholders.New(original.GetType()) as Object;
				if (copy == null) throw new ArgumentException("Cannot instantiate " + original.GetType());
				map[original] = copy;
				CopyData(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var g = Shell(src, map);
			g.name = src.name + "(Clone)";
			foreach (var kv in new List<KeyValuePair<Object, Object>>(map))
				if (kv.Key is Component && !(kv.Key is Transform)) CopyData(kv.Key, kv.Value, map);
			var t = g.transform;
			if (parent != null) t.SetParent(parent, false);
			else Engine.AddRoot(g);
			if (place) { t.position = pos; t.rotation = rot; }
			else if ((parent == null || worldStays) && src.transform.parent != null) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
			if (g.activeInHierarchy) Engine.ActivationChanged(g, true);
			return original is Component ? map[original] : g;
		}

		static GameObject Shell(GameObject src, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name, false);
			g.tag = src.tag; g.layer = src.layer; g.selfActive = src.selfActive; g.hideFlags = src.hideFlags;
			map[src] = g; map[src.transform] = g.transform;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (var c in src.comps)
			{
				if (c is Transform || c.destroyed) continue;
				Component n;
				try { n = (Component)Activator.CreateInstance(c.GetType(), true); }
				catch (Exception e) { Engine.Report(e); continue; }
				n.go = g;
				if (c is Behaviour b) ((Behaviour)n)._enabled = b._enabled;
				g.comps.Add(n);
				map[c] = n;
			}
			foreach (var ch in src.transform.children)
			{
				if (ch.destroyed) continue;
				var cg = Shell(ch.gameObject, map);
				cg.transform.parentTr = g.transform;
				g.transform.children.Add(cg.transform);
			}
			return g;
		}

		static void CopyData(object from, object to, Dictionary<Object, Object> map)
		{
			var type = from.GetType();
			foreach (var f in Serialized.Fields(type)) f.SetValue(to, Copy(f.GetValue(from), map, 0));
			for (var t = type; t != null && t.Assembly == Serialized.EngineAssembly && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
				foreach (var f in t.GetFields(Inst)) if (!f.IsLiteral) f.SetValue(to, Copy(f.GetValue(from), map, 0));
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			var t = v.GetType();
			if (t.IsValueType || v is string || depth > 7) return v;
			if (v is Array a && t.GetArrayRank() == 1)
			{
				var r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) r.Add(Copy(e, map, depth + 1));
				return r;
			}
			if (Serialized.IsUserClass(t))
			{
				var r = Placeholders.New(t) ?? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				foreach (var f in Serialized.Fields(t)) f.SetValue(r, Copy(f.GetValue(v), map, depth + 1));
				return r;
			}
			return v;
		}
	}
}
