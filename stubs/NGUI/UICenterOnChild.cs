// Stand-in for NGUI's UICenterOnChild: springs its scroll view so that the child nearest the view's centre (or the one asked) sits there.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	public OnCenterCallback onCenter;
	public SpringPanel.OnFinished onFinished;

	protected UIScrollView mScrollView;
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void Start() { Recenter(); }
	void OnEnable() { if (mScrollView != null) Recenter(); }
	void OnDragFinished() { if (enabled) Recenter(); }

	bool FindScrollView()
	{
		if (mScrollView != null) return true;
		mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (mScrollView == null) return false;
		mScrollView.onDragFinished += OnDragFinished;
		return true;
	}

	protected virtual Transform[] Candidates()
	{
		var list = new System.Collections.Generic.List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
			if (transform.GetChild(i).gameObject.activeInHierarchy) list.Add(transform.GetChild(i));
		return list.ToArray();
	}

	public void Recenter()
	{
		if (!FindScrollView()) return;
		var center = Center();
		Transform best = null;
		float min = float.MaxValue;
		foreach (var t in Candidates())
		{
			float d = (PosInView(t) - center).sqrMagnitude;
			if (d < min) { min = d; best = t; }
		}
		CenterOn(best);
	}

	public void CenterOn(Transform target)
	{
		if (!FindScrollView() || target == null) return;
		var offset = PosInView(target) - Center();
		if (!mScrollView.canMoveHorizontally) offset.x = 0f;
		if (!mScrollView.canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		mCenteredObject = target.gameObject;
		SpringPanel.Begin(mScrollView.gameObject, mScrollView.transform.localPosition - offset, springStrength).onFinished = onFinished;
		if (onCenter != null) onCenter(mCenteredObject);
	}

	Vector3 Center()
	{
		var p = mScrollView.panel;
		if (p == null) return Vector3.zero;
		var clip = p.finalClipRegion;
		return new Vector3(clip.x, clip.y, 0f);
	}

	Vector3 PosInView(Transform t)
	{
		return mScrollView.transform.InverseTransformPoint(t.position);
	}
}
