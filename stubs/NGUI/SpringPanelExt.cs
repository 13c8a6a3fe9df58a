// Stand-in for the game's NGUI add-on SpringPanelExt: eases a chosen transform (its own by default) to target, then calls onFinished.
using UnityEngine;

public class SpringPanelExt : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public SpringPanel.OnFinished onFinished;

	Transform mTarget;

	public void SetTargetTransform(Transform t) { mTarget = t; }

	void Update()
	{
		var t = mTarget != null ? mTarget : transform;
		var pos = Vector3.Lerp(t.localPosition, target, NGUIMath.SpringLerp(strength, RealTime.deltaTime));
		bool done = (target - pos).sqrMagnitude < 0.01f;
		t.localPosition = done ? target : pos;
		if (!done) return;
		enabled = false;
		if (onFinished != null) onFinished();
	}
}
