// Stand-in for NGUI's UIDragScrollView: links an item to the scroll view above it that its drags would move.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	UIScrollView mScroll;

	public UIScrollView scrollView
	{
		get { if (mScroll == null) mScroll = NGUITools.FindInParents<UIScrollView>(gameObject); return mScroll; }
		set { mScroll = value; }
	}
}
