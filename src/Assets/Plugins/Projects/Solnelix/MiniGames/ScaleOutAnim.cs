using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 子を順に、等倍から拡大しながら消す（スタートの「スタート！」）
/// </summary>
public class ScaleOutAnim : TweenAnimation
{
	public override void StartAnim()
	{
		for (int i = 0; i < m_Children.Length; i++)
		{
			GameObject child = m_Children[i];
			child.transform.localScale = Vector3.one;
			child.SetActive(true);
			HOTween.To(child.transform, UnitTime, new TweenParms().Prop("localScale", Vector3.one * 2f).Delay(DelayTime * i).Ease(EaseType.EaseInQuad)
				.OnComplete(() => child.SetActive(false)));
		}
	}
}
