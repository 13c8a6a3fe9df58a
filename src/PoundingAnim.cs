using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 吹き出しなどを表示して、どくどくと拡大縮小させ続ける
/// </summary>
public class PoundingAnim : MonoBehaviour
{
	[SerializeField] float m_Scale = 1.15f;
	[SerializeField] float m_Interval = 0.3f;

	public void StartAnim()
	{
		HOTween.Kill(transform);
		transform.localScale = Vector3.one;
		gameObject.SetActive(true);
		HOTween.To(transform, m_Interval, new TweenParms().Prop("localScale", Vector3.one * m_Scale).Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseInOutSine));
	}

	public void StopAnim()
	{
		HOTween.Kill(transform);
		transform.localScale = Vector3.one;
		gameObject.SetActive(false);
	}
}
