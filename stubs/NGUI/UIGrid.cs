// Stand-in for NGUI's UIGrid: Reposition places the (active) children in rows of maxPerLine cells of cellWidth x cellHeight.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public Sorting sorting = Sorting.None;
	public System.Comparison<Transform> onCustomSort;

	bool mReposition;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	public List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		var t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			var c = t.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
		}
		switch (sorting)
		{
			case Sorting.Alphabetic: Sort(list, (a, b) => string.CompareOrdinal(a.name, b.name)); break;
			case Sorting.Horizontal: Sort(list, (a, b) => a.localPosition.x.CompareTo(b.localPosition.x)); break;
			case Sorting.Vertical: Sort(list, (a, b) => b.localPosition.y.CompareTo(a.localPosition.y)); break;
			case Sorting.Custom: if (onCustomSort != null) Sort(list, onCustomSort); break;
		}
		return list;
	}

	static void Sort(List<Transform> list, System.Comparison<Transform> cmp)
	{
		// stable, as the order of equal children must not change between calls
		var tmp = new List<KeyValuePair<int, Transform>>();
		for (int i = 0; i < list.Count; i++) tmp.Add(new KeyValuePair<int, Transform>(i, list[i]));
		tmp.Sort((a, b) => { int c = cmp(a.Value, b.Value); return c != 0 ? c : a.Key.CompareTo(b.Key); });
		for (int i = 0; i < list.Count; i++) list[i] = tmp[i].Value;
	}

	public Transform GetChild(int index)
	{
		var list = GetChildList();
		return index < list.Count ? list[index] : null;
	}

	public void AddChild(Transform t)
	{
		if (t == null) return;
		t.SetParent(transform, false);
		ResetPosition(GetChildList());
	}

	public bool RemoveChild(Transform t)
	{
		var list = GetChildList();
		if (!list.Remove(t)) return false;
		ResetPosition(list);
		return true;
	}

	void Start()
	{
		Reposition();
		enabled = false;
	}

	void Update()
	{
		if (mReposition) Reposition();
		enabled = false;
	}

	public void Reposition()
	{
		mReposition = false;
		ResetPosition(GetChildList());
	}

	void ResetPosition(List<Transform> list)
	{
		int x = 0, y = 0;
		foreach (var t in list)
		{
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
			if (maxPerLine > 0 && ++x >= maxPerLine) { x = 0; ++y; }
			else if (maxPerLine <= 0) ++x;
		}
	}
}
