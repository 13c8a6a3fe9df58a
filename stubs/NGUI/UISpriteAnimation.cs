// Stand-in for NGUI's UISpriteAnimation: steps its sprite through the atlas sprites named namePrefix* at framesPerSecond.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;

	protected UISprite mSprite;
	protected List<string> mSpriteNames = new List<string>();
	protected int mIndex;
	protected float mDelta;
	protected bool mActive = true;

	protected virtual void Start() { RebuildSpriteList(); }

	protected void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		if (mSprite == null || mSprite.atlas == null) return;
		foreach (var sd in mSprite.atlas.spriteList)
			if (string.IsNullOrEmpty(namePrefix) || sd.name.StartsWith(namePrefix)) mSpriteNames.Add(sd.name);
		mSpriteNames.Sort(string.CompareOrdinal);
	}

	void Update()
	{
		if (!mActive || mSpriteNames.Count < 2 || framesPerSecond <= 0) return;
		mDelta += RealTime.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mActive && mDelta >= rate)
		{
			mDelta -= rate;
			if (++mIndex >= mSpriteNames.Count) { mIndex = 0; mActive = loop; if (!loop) OnFinished(); }
			if (mActive) mSprite.spriteName = mSpriteNames[mIndex];
		}
	}

	protected virtual void OnFinished() { }
}
