// Stand-in for UnityEngine.GameObject (Unity engine): an object in the scene holding components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal Transform tr;
		internal bool selfActive = true;
		internal bool prefab;
		string _tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			if (components != null) foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, bool inScene, bool isPrefab = false)
		{
			base.name = name;
			prefab = isPrefab;
			tr = new Transform();
			tr.go = this;
			comps.Add(tr);
			if (inScene && !isPrefab) UnityStandIn.Engine.AddRoot(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tr; } }
		public string tag { get { return _tag; } set { _tag = value; } }
		public int layer { get; set; }
		public bool CompareTag(string tag) { return _tag == tag; }
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !selfActive) return false;
				var p = tr.parentTr;
				return p == null ? !prefab : p.go.activeInHierarchy;
			}
		}
		public void SetActive(bool value)
		{
			if (selfActive == value || destroyed) return;
			bool was = activeInHierarchy;
			selfActive = value;
			bool now = activeInHierarchy;
			if (was != now) UnityStandIn.Engine.ActivationChanged(this, now);
		}

		public Component AddComponent(Type componentType) { return UnityStandIn.Engine.AddComponent(this, componentType); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			if (type == null) return null;
			foreach (var c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (var c in comps) if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}
		public Component[] GetComponents(Type type) { var l = new List<Component>(); Collect(type, l, false, true); return l.ToArray(); }
		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			var l = new List<Component>(); Collect(type, l, true, includeInactive);
			return l.Count > 0 ? l[0] : null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { var l = new List<Component>(); Collect(type, l, true, includeInactive); return l.ToArray(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
		public Component GetComponentInParent(Type type)
		{
			for (var t = tr; t != null; t = t.parentTr)
				if (t.go.activeInHierarchy) { var c = t.go.GetComponent(type); if (c != null) return c; }
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var l = new List<Component>();
			for (var t = tr; t != null; t = t.parentTr)
				if (includeInactive || t.go.activeInHierarchy) t.go.Collect(typeof(T), l, false, true);
			return Cast<T>(l.ToArray());
		}
		void Collect(Type type, List<Component> into, bool children, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (var c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) into.Add(c);
			if (children) foreach (var ch in tr.children) ch.go.Collect(type, into, true, includeInactive);
		}
		static T[] Cast<T>(Component[] a) { var r = new T[a.Length]; for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i]; return r; }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!UnityStandIn.Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			for (var t = tr; t != null; t = t.parentTr) any |= UnityStandIn.Messages.Send(t.go, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Broadcast(string methodName, object parameter)
		{
			if (!activeInHierarchy) return false;
			bool any = UnityStandIn.Messages.Send(this, methodName, parameter);
			foreach (var ch in tr.children.ToArray()) any |= ch.go.Broadcast(methodName, parameter);
			return any;
		}

		public static GameObject Find(string name) { return UnityStandIn.Engine.FindActive(name); }
		public static GameObject FindWithTag(string tag)
		{
			foreach (var go in UnityStandIn.Engine.AllSceneObjects()) if (go.activeInHierarchy && go._tag == tag) return go;
			return null;
		}
	}
}
