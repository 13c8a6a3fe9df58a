// Stand-in for NGUI's TweenWidth: changes a widget's width from 'from' to 'to'.
using UnityEngine;

public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	UIWidget mWidget;
	UIWidget cachedWidget { get { if (mWidget == null) mWidget = GetComponent<UIWidget>(); return mWidget; } }

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (cachedWidget != null) cachedWidget.width = Mathf.RoundToInt(from * (1f - factor) + to * factor);
	}

	public static TweenWidth Begin(UIWidget widget, float duration, int width)
	{
		var comp = Begin<TweenWidth>(widget.gameObject, duration);
		comp.from = widget.width;
		comp.to = width;
		if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
		return comp;
	}
}
