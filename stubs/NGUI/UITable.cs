// Stand-in for NGUI's UITable: Reposition stacks the (active) children by the size of their widgets, columns across, rows down.
using System.Collections.Generic;
using UnityEngine;

public class UITable : UIWidgetContainer
{
	public delegate void OnReposition();

	public int columns;
	public Vector2 padding = Vector2.zero;
	public bool hideInactive = true;
	public OnReposition onReposition;

	bool mReposition;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	void Start()
	{
		Reposition();
		enabled = false;
	}

	void LateUpdate()
	{
		if (mReposition) Reposition();
		enabled = false;
	}

	public void Reposition()
	{
		mReposition = false;
		var list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			var c = transform.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
		}
		int cols = columns > 0 ? columns : Mathf.Max(list.Count, 1);
		int rows = (list.Count + cols - 1) / cols;
		var bounds = new Bounds[list.Count];
		var colW = new float[cols];
		var rowH = new float[Mathf.Max(rows, 1)];
		for (int i = 0; i < list.Count; i++)
		{
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i], list[i]);
			colW[i % cols] = Mathf.Max(colW[i % cols], bounds[i].size.x);
			rowH[i / cols] = Mathf.Max(rowH[i / cols], bounds[i].size.y);
		}
		float y = 0f;
		for (int r = 0; r < rows; r++)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < list.Count; c++)
			{
				int i = r * cols + c;
				var t = list[i];
				t.localPosition = new Vector3(x + padding.x - bounds[i].min.x, -y - padding.y - bounds[i].max.y, t.localPosition.z);
				x += colW[c] + padding.x * 2f;
			}
			y += rowH[r] + padding.y * 2f;
		}
		if (onReposition != null) onReposition();
	}
}
