// Stand-in for NGUI's UIButtonColor: tints its target widget by state (normal, hover, pressed, disabled).
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	GameObject mTarget;
	bool mTargetSet;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;

	protected State mState = State.Normal;
	protected bool mInitDone;
	Color mStartingColor, mDefaultColor;
	UIWidget mWidget;

	public GameObject tweenTarget
	{
		get { return mTargetSet ? mTarget : gameObject; }
		set { mTarget = value; mTargetSet = true; mInitDone = false; }
	}

	public Color defaultColor
	{
		get { OnInit(); return mDefaultColor; }
		set { OnInit(); mDefaultColor = value; if (mState == State.Normal) Apply(); }
	}

	public void ResetDefaultColor() { defaultColor = mStartingColor; }

	protected virtual void OnInit()
	{
		if (mInitDone) return;
		mInitDone = true;
		var t = tweenTarget;
		mWidget = t != null ? t.GetComponent<UIWidget>() : null;
		mStartingColor = mDefaultColor = mWidget != null ? mWidget.color : Color.white;
	}

	public virtual void SetState(State state, bool instant)
	{
		OnInit();
		mState = state;
		Apply();
	}

	void Apply()
	{
		if (mWidget == null) return;
		switch (mState)
		{
			case State.Hover: mWidget.color = hover; break;
			case State.Pressed: mWidget.color = pressed; break;
			case State.Disabled: mWidget.color = disabledColor; break;
			default: mWidget.color = mDefaultColor; break;
		}
	}
}
