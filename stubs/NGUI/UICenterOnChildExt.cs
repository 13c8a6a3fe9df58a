// Stand-in for the game's NGUI add-on UICenterOnChildExt: centres on one of a given list of children by index, with Next/Prev.
using UnityEngine;

public class UICenterOnChildExt : UICenterOnChild
{
	public Transform[] mChildren = new Transform[0];
	int mIndex;

	public int CurrentCenterIndex
	{
		get
		{
			int i = centeredObject != null && mChildren != null ? System.Array.IndexOf(mChildren, centeredObject.transform) : -1;
			return i >= 0 ? i : mIndex;
		}
	}

	protected override Transform[] Candidates() { return mChildren != null && mChildren.Length > 0 ? mChildren : base.Candidates(); }

	public void CenterOn(int index)
	{
		if (mChildren == null || index < 0 || index >= mChildren.Length) return;
		mIndex = index;
		CenterOn(mChildren[index]);
	}

	public void Next() { CenterOn(CurrentCenterIndex + 1); }
	public void Prev() { CenterOn(CurrentCenterIndex - 1); }
}
