using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 子を順に、0 から等倍へ拡大して表示する（スタートの「よーい」）
/// </summary>
public class ScaleInAnim : TweenAnimation
{
	public override void StartAnim()
	{
		Reset();
		for (int i = 0; i < m_Children.Length; i++)
		{
			Transform child = m_Children[i].transform;
			child.localScale = Vector3.zero;
			m_Children[i].SetActive(true);
			HOTween.To(child, UnitTime, new TweenParms().Prop("localScale", Vector3.one).Delay(DelayTime * i).Ease(EaseType.EaseOutBack));
		}
	}
}
