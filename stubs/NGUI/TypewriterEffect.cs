// Stand-in for NGUI's TypewriterEffect: reveals its label's text a few characters per second of real time.
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;

	UILabel mLabel;
	string mFullText = "";
	int mOffset;
	float mNextChar;
	bool mReset = true;

	public void ResetToBeginning()
	{
		mReset = true;
		enabled = true;
		Update();
	}

	void Update()
	{
		if (mReset)
		{
			mReset = false;
			mLabel = GetComponent<UILabel>();
			mFullText = mLabel != null ? mLabel.text : "";
			mOffset = 0;
			mNextChar = RealTime.time;
		}
		if (mLabel == null || mOffset >= mFullText.Length) return;
		while (mOffset < mFullText.Length && mNextChar <= RealTime.time)
		{
			mOffset++;
			mNextChar += 1f / Mathf.Max(1, charsPerSecond);
		}
		mLabel.text = mFullText.Substring(0, mOffset);
	}
}
