// Stand-in for UnityEngine.Transform (Unity engine): position, rotation, scale and the hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTr;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lpos;
		Quaternion lrot = Quaternion.identity;
		Vector3 lscale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
		public Quaternion localRotation { get { return lrot; } set { lrot = value; } }
		public Vector3 localScale { get { return lscale; } set { lscale = value; } }
		public Vector3 localEulerAngles { get { return lrot.eulerAngles; } set { lrot = Quaternion.Euler(value); } }
		public Vector3 position
		{
			get { return parentTr == null ? lpos : parentTr.TransformPoint(lpos); }
			set { lpos = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentTr == null ? lrot : parentTr.rotation * lrot; }
			set { lrot = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentTr == null ? lscale : Vector3.Scale(parentTr.lossyScale, lscale); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			for (var t = this; t != null; t = t.parentTr) p = t.lrot * Vector3.Scale(t.lscale, p) + t.lpos;
			return p;
		}
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentTr != null) p = parentTr.InverseTransformPoint(p);
			p = Quaternion.Inverse(lrot) * (p - lpos);
			return new Vector3(Div(p.x, lscale.x), Div(p.y, lscale.y), Div(p.z, lscale.z));
		}
		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : rotation * translation;
		}
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			var q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) lrot = lrot * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) lrot = lrot * q;
			else rotation = q * rotation;
		}

		public Transform parent { get { return parentTr; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentTr || (p != null && p.IsChildOf(this))) return;
			Vector3 wpos = position, wscale = lossyScale; Quaternion wrot = rotation;
			bool was = go.activeInHierarchy;
			if (parentTr != null) parentTr.children.Remove(this); else UnityStandIn.Engine.RemoveRoot(go);
			parentTr = p;
			if (p != null) { p.children.Add(this); if (go.prefab && !p.go.prefab) go.prefab = false; }
			else if (!go.prefab) UnityStandIn.Engine.AddRoot(go);
			if (worldPositionStays)
			{
				position = wpos; rotation = wrot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				lscale = new Vector3(Div(wscale.x, ps.x), Div(wscale.y, ps.y), Div(wscale.z, ps.z));
			}
			bool now = go.activeInHierarchy;
			if (was != now) UnityStandIn.Engine.ActivationChanged(go, now);
		}
		public Transform root { get { var t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentTr) if (t == p) return true; return false; }
		public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null, true); }
		public int GetSiblingIndex() { return parentTr == null ? UnityStandIn.Engine.RootIndex(go) : parentTr.children.IndexOf(this); }
		public void SetSiblingIndex(int index)
		{
			if (parentTr == null) { UnityStandIn.Engine.SetRootIndex(go, index); return; }
			var l = parentTr.children; l.Remove(this);
			l.Insert(System.Math.Max(0, System.Math.Min(index, l.Count)), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public Transform Find(string name)
		{
			var t = this;
			foreach (var part in name.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.children) if (c.go.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
