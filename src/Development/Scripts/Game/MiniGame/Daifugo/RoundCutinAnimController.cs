using System.Collections;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// ラウンド開始のカットイン（「ROUND n」）
/// </summary>
public class RoundCutinAnimController : MonoBehaviour
{
	private const string ROUND_NUMBER = "mgm_dfg_txt_{0}";
	private const float SHOW_TIME = 1.2f;

	[SerializeField]
	private GameObject m_Root;
	[SerializeField]
	private UISprite m_RoundNumber;

	public void StartAnim(int a_Round)
	{
		m_RoundNumber.spriteName = string.Format(ROUND_NUMBER, a_Round);
		m_RoundNumber.MakePixelPerfect();
		StopAllCoroutines();
		StartCoroutine(IAnim());
	}

	private IEnumerator IAnim()
	{
		Transform trans = m_Root.transform;
		m_Root.SetActive(true);
		HOTween.Kill(trans);
		trans.localScale = new Vector3(2f, 2f, 1f);
		HOTween.To(trans, 0.2f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
		yield return new WaitForSeconds(SHOW_TIME);
		HOTween.To(trans, 0.2f, new TweenParms().Prop("localScale", new Vector3(1f, 0f, 1f)).Ease(EaseType.EaseInSine));
		yield return new WaitForSeconds(0.2f);
		m_Root.SetActive(false);
	}
}
