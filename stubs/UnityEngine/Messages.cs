// Stand-in for Unity's script messaging: calls methods by name on any visibility (Awake, Update, SendMessage...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
	internal static class Messages
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		// Methods named so, most derived type first (a derived method hides a base one with the same parameters).
		internal static MethodInfo[] Find(Type type, string name)
		{
			MethodInfo[] r;
			if (cache.TryGetValue((type, name), out r)) return r;
			var l = new List<MethodInfo>();
			for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var m in t.GetMethods(All))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
						&& !l.Exists(x => x.GetParameters().Length == m.GetParameters().Length && (x.GetParameters().Length == 0 || x.GetParameters()[0].ParameterType == m.GetParameters()[0].ParameterType)))
						l.Add(m);
			cache[(type, name)] = r = l.ToArray();
			return r;
		}

		// Lifecycle message without arguments; an IEnumerator result runs as a coroutine (IEnumerator Start()).
		internal static void Call(Object target, string name)
		{
			foreach (var m in Find(target.GetType(), name))
			{
				if (m.GetParameters().Length != 0) continue;
				Invoke(target, m, null);
				return;
			}
		}

		static void Invoke(Object target, MethodInfo m, object[] args)
		{
			try
			{
				var r = m.Invoke(target, args);
				if (r is IEnumerator e && target is MonoBehaviour mb) Scheduler.Start(mb, e, m.Name);
			}
			catch (Exception e) { Engine.Report(e); }
		}

		static MethodInfo Pick(Type type, string name, object value)
		{
			MethodInfo none = null, nullable = null;
			foreach (var m in Find(type, name))
			{
				var ps = m.GetParameters();
				if (ps.Length == 0) { if (none == null) none = m; continue; }
				var pt = ps[0].ParameterType;
				if (value != null && pt.IsInstanceOfType(value)) return m;
				if (value == null && nullable == null && (!pt.IsValueType || Nullable.GetUnderlyingType(pt) != null)) nullable = m;
			}
			return none ?? nullable;
		}

		// SendMessage to one GameObject's scripts; true when some script had the method.
		internal static bool Send(GameObject go, string name, object value)
		{
			bool any = false;
			foreach (var c in go.comps.ToArray())
			{
				if (c.destroyed || !(c is MonoBehaviour)) continue;
				var m = Pick(c.GetType(), name, value);
				if (m == null) continue;
				any = true;
				Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			return any;
		}

		internal static void Send1(Component c, string name, object value)
		{
			var m = Pick(c.GetType(), name, value);
			if (m != null) Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
		}

		internal static void CallNamed(MonoBehaviour target, string name)
		{
			var m = Pick(target.GetType(), name, null);
			if (m == null || m.GetParameters().Length != 0) { Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called."); return; }
			Invoke(target, m, null);
		}
	}
}
