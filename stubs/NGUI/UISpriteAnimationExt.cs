// Stand-in for the game's NGUI add-on UISpriteAnimationExt: a sprite animation that Reset() restarts from its first frame.
public class UISpriteAnimationExt : UISpriteAnimation
{
	public void Reset()
	{
		if (mSprite == null) RebuildSpriteList();
		mIndex = 0;
		mDelta = 0f;
		mActive = true;
		if (mSprite != null && mSpriteNames.Count > 0) mSprite.spriteName = mSpriteNames[0];
	}
}
