// Stand-in for the game's NGUI add-on UISpriteAnimationExt: a sprite animation that Reset() restarts from its first frame
// and that calls onFinished (wired by the scene) when a run that does not loop has played its last frame.
using System.Collections.Generic;

public class UISpriteAnimationExt : UISpriteAnimation
{
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	protected override void OnFinished() { EventDelegate.Execute(onFinished); }

	public void Reset()
	{
		if (mSprite == null) RebuildSpriteList();
		mIndex = 0;
		mDelta = 0f;
		mActive = true;
		if (mSprite != null && mSpriteNames.Count > 0) mSprite.spriteName = mSpriteNames[0];
	}
}
