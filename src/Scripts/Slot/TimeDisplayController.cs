/*
 * Adds a pulse to a number display used for time: every distinct value below 10 briefly scales the
 * inherited grid up and then back down.
 */
using UnityEngine;

using Holoville.HOTween;

public class TimeDisplayController : NumberDisplayController {
	private Transform m_GridTrans;
	private int m_LastValue;

	//time with second, sub
	public override void Set(int num, float time, bool isInscrease) {
		// Resetting to -1 lets the first value below 10 after a new Set pulse, even if it equals
		// the last shown value.
		m_LastValue = -1;
		base.Set(num, time, isInscrease);
	}

	protected override void Apply() {
		base.Apply();

		// The check on the last value keeps the pulse to one per distinct value, even when Apply
		// runs repeatedly.
		if (CurrentValue < 10 && m_LastValue != CurrentValue)
		{
			if (m_GridTrans == null)
			{
				m_GridTrans = m_Grid.transform;
			}
			
			// The grid jumps to 1.3 times its size and eases back to normal size over 0.2 seconds.
			m_GridTrans.localScale = new Vector3(1.3f, 1.3f, 1f);
			HOTween.To(m_GridTrans, 0.2f,
				new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInQuad));

			m_LastValue = CurrentValue;
		}
	}
}
