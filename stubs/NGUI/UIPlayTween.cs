// Stand-in for NGUI's UIPlayTween: plays the tweens of a target (its own object by default) on a click or on Play(),
// then runs onFinished when all of them have ended.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	public static UIPlayTween current;

	public int tweenGroup;
	public Trigger trigger = Trigger.OnClick;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay;
	public bool includeChildren;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	GameObject mTarget;
	int mActive;

	public GameObject tweenTarget { get { return mTarget != null ? mTarget : gameObject; } set { mTarget = value; } }

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Play(true); }

	public void Play(bool forward)
	{
		if (playDirection == Direction.Reverse) forward = !forward;
		var go = tweenTarget;
		var tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
		mActive = 0;
		foreach (var tw in tweens)
		{
			if (tw.tweenGroup != tweenGroup) continue;
			if (resetOnPlay) tw.ResetToBeginning();
			mActive++;
			EventDelegate.Add(tw.onFinished, OnFinished, true);
			tw.Play(forward);
		}
	}

	void OnFinished()
	{
		if (--mActive != 0 || current != null) return;
		current = this;
		try { EventDelegate.Execute(onFinished); }
		finally { current = null; }
	}
}
