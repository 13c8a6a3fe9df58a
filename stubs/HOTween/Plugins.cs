// Stand-in for HOTween's plug-ins (Holoville.HOTween.Plugins.Core.ABSTweenPlugin, Plugins.PlugVector3Path):
// each turns eased progress into the value set on the tweened member.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween.Plugins.Core
{
	public abstract class ABSTweenPlugin
	{
		internal EaseType? easeType;
		internal abstract void Startup(object start, Type memberType);
		internal abstract object Evaluate(float t);
	}

	// A plain end value: interpolates float, int, double, Vector2/3/4 and Color from the start value.
	internal class PlugValue : ABSTweenPlugin
	{
		object end, from, to;
		internal PlugValue(object end) { this.end = end; }

		internal override void Startup(object start, Type memberType)
		{
			from = start;
			to = end;
			if (to != null && to.GetType() != memberType && to is IConvertible && typeof(IConvertible).IsAssignableFrom(memberType))
				to = Convert.ChangeType(to, memberType);
		}

		internal override object Evaluate(float t)
		{
			switch (to) {
			case float b: return (float)from + (b - (float)from) * t;
			case double b: return (double)from + (b - (double)from) * t;
			case int b: return (int)Math.Round((int)from + (b - (int)from) * (double)t);
			case long b: return (long)Math.Round((long)from + (b - (long)from) * (double)t);
			case Vector3 b: { var a = (Vector3)from; return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t); }
			case Vector2 b: { var a = (Vector2)from; return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t); }
			case Vector4 b: { var a = (Vector4)from; return new Vector4(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t); }
			case Color b: { var a = (Color)from; return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t); }
			}
			return t >= 1 ? to : from;
		}
	}
}

namespace Holoville.HOTween.Plugins
{
	using Holoville.HOTween.Plugins.Core;

	// Moves a Vector3 member along waypoints that start at its current value, at even speed.
	public class PlugVector3Path : ABSTweenPlugin
	{
		readonly Vector3[] path;
		readonly PathType pathType;
		Vector3[] pts;
		readonly List<float> lengths = new List<float>();
		const int Steps = 16;

		public PlugVector3Path(Vector3[] p_path, PathType p_type = PathType.Curved) { path = p_path; pathType = p_type; }
		public PlugVector3Path(Vector3[] p_path, EaseType p_easeType, PathType p_type) : this(p_path, p_type) { easeType = p_easeType; }

		internal override void Startup(object start, Type memberType)
		{
			pts = new Vector3[path.Length + 1];
			pts[0] = (Vector3)start;
			Array.Copy(path, 0, pts, 1, path.Length);
			lengths.Clear();
			lengths.Add(0);
			Vector3 prev = pts[0];
			for (int i = 1; i <= (pts.Length - 1) * Steps; i++) {
				Vector3 p = Point(i / (float)Steps);
				lengths.Add(lengths[i - 1] + Dist(prev, p));
				prev = p;
			}
		}

		internal override object Evaluate(float t)
		{
			if (pts.Length < 2) return pts[0];
			t = Math.Max(0, Math.Min(1, t));
			float total = lengths[lengths.Count - 1], d = t * total;
			int i = 1;
			while (i < lengths.Count - 1 && lengths[i] < d) i++;
			float seg = lengths[i] - lengths[i - 1];
			float u = (i - 1 + (seg > 0 ? (d - lengths[i - 1]) / seg : 1)) / Steps;
			return total > 0 ? Point(u) : pts[pts.Length - 1];
		}

		// u runs from 0 to the number of segments; segment k goes from pts[k] to pts[k+1].
		Vector3 Point(float u)
		{
			int k = Math.Min((int)u, pts.Length - 2);
			float f = u - k;
			Vector3 p1 = pts[k], p2 = pts[k + 1];
			if (pathType == PathType.Linear) return Mix(p1, p2, f);
			Vector3 p0 = k > 0 ? pts[k - 1] : p1, p3 = k + 2 < pts.Length ? pts[k + 2] : p2;
			float f2 = f * f, f3 = f2 * f;
			return new Vector3(CR(p0.x, p1.x, p2.x, p3.x, f, f2, f3), CR(p0.y, p1.y, p2.y, p3.y, f, f2, f3), CR(p0.z, p1.z, p2.z, p3.z, f, f2, f3));
		}

		static float CR(float a, float b, float c, float d, float f, float f2, float f3)
		{
			return 0.5f * (2 * b + (c - a) * f + (2 * a - 5 * b + 4 * c - d) * f2 + (3 * b - a - 3 * c + d) * f3);
		}
		static Vector3 Mix(Vector3 a, Vector3 b, float f) { return new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f); }
		static float Dist(Vector3 a, Vector3 b) { float x = a.x - b.x, y = a.y - b.y, z = a.z - b.z; return (float)Math.Sqrt(x * x + y * y + z * z); }
	}
}
