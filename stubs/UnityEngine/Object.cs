// Stand-in for UnityEngine.Object (Unity engine): base of engine objects; destroyed objects compare equal to null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId = 1;
		readonly int id = nextId++;
		internal bool destroyed;
		string _name = "";
		public virtual string name { get { return _name; } set { _name = value ?? ""; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return id; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object o) { return o is Object other ? this == other : (o == null && destroyed); }
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { UnityStandIn.Engine.QueueDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { UnityStandIn.Engine.DestroyNow(obj); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { UnityStandIn.Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target) { UnityStandIn.Engine.DontDestroy(target); }

		public static Object Instantiate(Object original) { return UnityStandIn.Cloner.Clone(original, null, false, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return UnityStandIn.Cloner.Clone(original, null, false, true, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return UnityStandIn.Cloner.Clone(original, parent, false, true, position, rotation); }
		public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return UnityStandIn.Cloner.Clone(original, parent, instantiateInWorldSpace, false, default(Vector3), default(Quaternion)); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }

		public static Object FindObjectOfType(Type type) { foreach (var o in UnityStandIn.Engine.FindObjects(type)) return o; return null; }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) { return new List<Object>(UnityStandIn.Engine.FindObjects(type)).ToArray(); }
		public static T[] FindObjectsOfType<T>() where T : Object { var l = new List<T>(); foreach (var o in UnityStandIn.Engine.FindObjects(typeof(T))) l.Add((T)o); return l.ToArray(); }
	}
}
