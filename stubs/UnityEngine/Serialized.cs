// Stand-in for Unity's serialization rules: which fields a scene or prefab would store (public or [SerializeField]).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
	internal static class Serialized
	{
		internal static readonly Assembly EngineAssembly = typeof(Object).Assembly;
		const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

		// Fields Unity serializes, declared in the game's own types (engine base classes hold no script data).
		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] r;
			if (cache.TryGetValue(type, out r)) return r;
			var l = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object) && t.Assembly != EngineAssembly; t = t.BaseType)
				foreach (var f in t.GetFields(Inst))
				{
					if (f.IsInitOnly || f.IsLiteral || f.Name.IndexOf('<') >= 0 || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && !HasAttr(f, "SerializeField")) continue;
					if (!IsSerializable(f.FieldType, 0)) continue;
					l.Add(f);
				}
			cache[type] = r = l.ToArray();
			return r;
		}

		static bool HasAttr(MemberInfo m, string name)
		{
			foreach (var a in m.GetCustomAttributes(true)) if (a.GetType().Name == name) return true;
			return false;
		}

		internal static bool IsSerializable(Type t, int depth)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return depth == 0 && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), 1);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return depth == 0 && IsSerializable(t.GetGenericArguments()[0], 1);
			if (t.IsValueType && t.Assembly == EngineAssembly) return true;
			return IsUserClass(t);
		}

		internal static bool IsUserClass(Type t)
		{
			if (t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (!t.IsDefined(typeof(SerializableAttribute), false)) return false;
			var an = t.Assembly.GetName().Name;
			return t.Assembly != typeof(object).Assembly && !an.StartsWith("System") && !an.StartsWith("Microsoft") && !an.StartsWith("Newtonsoft");
		}
	}
}
