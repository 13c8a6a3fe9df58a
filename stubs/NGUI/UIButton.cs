// Stand-in for NGUI's UIButton: OnClick (sent by a tap) runs its onClick list while enabled; state swaps colour and sprite.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] string mNormalSprite = "";
	[SerializeField] bool mCollider = true;
	UISprite mSprite;

	public bool isEnabled
	{
		get { return enabled && mCollider; }
		set
		{
			if (isEnabled == value) return;
			mCollider = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public string normalSprite
	{
		get { OnInit(); return mNormalSprite; }
		set { OnInit(); mNormalSprite = value; if (mState == State.Normal && mSprite != null) mSprite.spriteName = value; }
	}

	protected override void OnInit()
	{
		if (mInitDone) return;
		base.OnInit();
		var t = tweenTarget;
		mSprite = t != null ? t.GetComponent<UISprite>() : null;
		if (mSprite != null && string.IsNullOrEmpty(mNormalSprite)) mNormalSprite = mSprite.spriteName;
	}

	public override void SetState(State state, bool immediate)
	{
		base.SetState(state, immediate);
		if (state == State.Normal && mSprite != null && !string.IsNullOrEmpty(mNormalSprite)) mSprite.spriteName = mNormalSprite;
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}
