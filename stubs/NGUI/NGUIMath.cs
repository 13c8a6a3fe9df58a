// Stand-in for NGUI's NGUIMath: rectangle conversion, widget bounds and spring easing.
using UnityEngine;

public static class NGUIMath
{
	public static Rect ConvertToPixels(Rect rect, int width, int height, bool round)
	{
		var r = new Rect(rect.xMin * width, rect.yMin * height, rect.width * width, rect.height * height);
		if (round) r = new Rect(Mathf.RoundToInt(r.x), Mathf.RoundToInt(r.y), Mathf.RoundToInt(r.width), Mathf.RoundToInt(r.height));
		return r;
	}

	// Bounds of the widgets under content, in relativeTo's local space (scale and position only; UI is not rotated).
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		bool any = false;
		var b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (var w in content.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			Vector2 po = w.pivotOffset;
			var lo = new Vector3(-po.x * w.width, -po.y * w.height, 0f);
			var hi = new Vector3(lo.x + w.width, lo.y + w.height, 0f);
			lo = ToLocal(relativeTo, w.transform, lo);
			hi = ToLocal(relativeTo, w.transform, hi);
			if (!any) { b = new Bounds(lo, Vector3.zero); any = true; } else b.Encapsulate(lo);
			b.Encapsulate(hi);
		}
		return b;
	}

	static Vector3 ToLocal(Transform relativeTo, Transform t, Vector3 p)
	{
		for (; t != null && t != relativeTo; t = t.parent) p = Vector3.Scale(p, t.localScale) + t.localPosition;
		return p;
	}

	public static float SpringLerp(float strength, float deltaTime) { return 1f - Mathf.Exp(-strength * deltaTime); }
}
