// Stand-in for NGUI's EventDelegate: a callback, or a target's method found by name with its parameters; lists of them run in order.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[System.Serializable]
	public class Parameter
	{
		public Object obj;
		public string field;
		public System.Type expectedType = typeof(void);
		public object value
		{
			get
			{
				if (obj == null || string.IsNullOrEmpty(@field)) return obj;
				var t = obj.GetType();
				var f = t.GetField(@field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) return f.GetValue(obj);
				var p = t.GetProperty(@field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				return p != null ? p.GetValue(obj, null) : null;
			}
		}
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	[System.NonSerialized] Callback mCallback;
	[System.NonSerialized] MethodInfo mMethod;
	public bool oneShot;

	EventDelegate() { }

	public EventDelegate(Callback call)
	{
		mCallback = call;
		mTarget = call != null ? call.Target as MonoBehaviour : null;
		if (mTarget != null) mMethodName = call.Method.Name;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
		var ps = Method() != null ? mMethod.GetParameters() : new ParameterInfo[0];
		mParameters = new Parameter[ps.Length];
		for (int i = 0; i < ps.Length; i++) mParameters[i] = new Parameter { expectedType = ps[i].ParameterType };
	}

	MethodInfo Method()
	{
		for (var t = mTarget != null ? mTarget.GetType() : null; t != null && mMethod == null; t = t.BaseType)
			mMethod = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
		return mMethod;
	}

	public Parameter[] parameters { get { return mParameters ?? (mParameters = new Parameter[0]); } }

	public bool Execute()
	{
		if (ReferenceEquals(mTarget, null) ? mCallback == null : mTarget == null) return false;
		if (mCallback != null) { mCallback(); return true; }
		if (Method() == null) return false;
		var args = new object[mMethod.GetParameters().Length];
		for (int i = 0; i < args.Length && i < parameters.Length; i++) args[i] = mParameters[i] != null ? mParameters[i].value : null;
		mMethod.Invoke(mTarget, args);
		return true;
	}

	public override bool Equals(object o)
	{
		var d = o as EventDelegate;
		if (d == null) return false;
		if (!ReferenceEquals(mTarget, null) || !ReferenceEquals(d.mTarget, null)) return ReferenceEquals(mTarget, d.mTarget) && mMethodName == d.mMethodName;
		return Equals(mCallback, d.mCallback);
	}

	public override int GetHashCode() { return mCallback != null ? mCallback.GetHashCode() : (mMethodName ?? "").GetHashCode(); }

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (var d in list.ToArray())
		{
			if (d == null || !list.Contains(d)) continue;
			if (d.oneShot) list.Remove(d);
			d.Execute();
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		var d = new EventDelegate(callback) { oneShot = oneShot };
		foreach (var e in list) if (e.Equals(d)) return e;
		list.Add(d);
		return d;
	}
}
