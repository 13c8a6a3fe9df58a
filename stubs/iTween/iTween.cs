// Stand-in for iTween (Bob Berkebile's iTween, carried as source): a component added to the target that moves
// it along a path, scales it, feeds a value to "onupdate" or shakes it over game time, then sends "oncomplete".
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInOutQuad, easeOutExpo }

	enum Kind { Move, Scale, Value, Shake }

	Kind kind;
	Hashtable args;
	float time, delay, elapsed;
	EaseType ease;
	Vector3[] path;
	Vector3 from, to, shake;
	float valueFrom, valueTo;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, Kind.Shake, args); }

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		var tw = target.AddComponent<iTween>();
		tw.kind = kind;
		tw.args = args;
		tw.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		tw.delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		tw.ease = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
		tw.Setup();
	}

	void Setup()
	{
		Transform t = transform;
		switch (kind) {
		case Kind.Move:
			var nodes = new List<Vector3>((Vector3[])args["path"]);
			if (nodes.Count == 0 || nodes[0] != t.position) nodes.Insert(0, t.position);
			path = nodes.ToArray();
			if (args.Contains("speed")) {
				float len = 0; Vector3 prev = path[0];
				for (int i = 1; i <= 20 * (path.Length - 1); i++) { Vector3 p = PathPoint(i / (20f * (path.Length - 1))); len += Vector3.Distance(prev, p); prev = p; }
				time = len / Convert.ToSingle(args["speed"]);
			}
			break;
		case Kind.Scale:
			from = t.localScale;
			to = new Vector3(Arg("x", from.x), Arg("y", from.y), Arg("z", from.z));
			if (args.Contains("speed")) time = Vector3.Distance(from, to) / Convert.ToSingle(args["speed"]);
			break;
		case Kind.Value:
			valueFrom = Convert.ToSingle(args["from"]);
			valueTo = Convert.ToSingle(args["to"]);
			break;
		case Kind.Shake:
			from = t.position;
			shake = new Vector3(Arg("x", 0), Arg("y", 0), Arg("z", 0));
			break;
		}
	}

	float Arg(string key, float def) { return args.Contains(key) ? Convert.ToSingle(args[key]) : def; }

	void Update()
	{
		if (delay > 0) { delay -= Time.deltaTime; return; }
		elapsed += Time.deltaTime;
		float pct = time > 0 ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(pct);
		if (kind == Kind.Value && args.Contains("onupdate")) Send("onupdate", Mathf.Lerp(valueFrom, valueTo, Ease(pct)));
		if (pct < 1f) return;
		Destroy(this);
		if (args.Contains("oncomplete")) Send("oncomplete", args["oncompleteparams"]);
	}

	void Apply(float pct)
	{
		float e = Ease(pct);
		switch (kind) {
		case Kind.Move: transform.position = PathPoint(e); break;
		case Kind.Scale: transform.localScale = Vector3.LerpUnclamped(from, to, e); break;
		case Kind.Shake:
			transform.position = pct >= 1f ? from : from + Vector3.Scale(shake, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f))) * (1f - pct);
			break;
		}
	}

	void Send(string key, object value)
	{
		var target = args[key + "target"] as GameObject ?? gameObject;
		if (value == null) target.SendMessage((string)args[key], SendMessageOptions.DontRequireReceiver);
		else target.SendMessage((string)args[key], value, SendMessageOptions.DontRequireReceiver);
	}

	float Ease(float t)
	{
		switch (ease) {
		case EaseType.linear: return t;
		case EaseType.easeInOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
		default: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		}
	}

	// Catmull-Rom through the nodes, u from 0 to 1 over the whole path.
	Vector3 PathPoint(float u)
	{
		int n = path.Length - 1;
		if (n < 1) return path[0];
		float f = Mathf.Clamp01(u) * n;
		int k = Mathf.Min((int)f, n - 1);
		f -= k;
		Vector3 p0 = path[Math.Max(k - 1, 0)], p1 = path[k], p2 = path[k + 1], p3 = path[Math.Min(k + 2, n)];
		return 0.5f * (2f * p1 + (p2 - p0) * f + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (f * f) + (3f * p1 - p0 - 3f * p2 + p3) * (f * f * f));
	}
}
