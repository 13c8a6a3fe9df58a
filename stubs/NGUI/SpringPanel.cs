// Stand-in for NGUI's SpringPanel: eases a scroll view's panel to a target position over game time, then calls onFinished.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	UIScrollView mDrag;

	void Update()
	{
		float delta = RealTime.deltaTime;
		var before = transform.localPosition;
		var after = Vector3.Lerp(before, target, NGUIMath.SpringLerp(strength, delta));
		bool done = (target - after).sqrMagnitude < 0.01f;
		if (done) { after = target; enabled = false; }
		var offset = after - before;
		if (mDrag == null) mDrag = GetComponent<UIScrollView>();
		if (mDrag != null) { mDrag.MoveRelative(offset); mDrag.UpdateScrollbars(); }
		else transform.localPosition = after;
		if (done && onFinished != null) onFinished();
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		var sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
