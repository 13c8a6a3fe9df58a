/*
 * Scales the stage in and out with HOTween and keeps the pot's current shake level. Pot splashes
 * are played together with a food-drop sound.
 */
using UnityEngine;
using Holoville.HOTween;

public class MFStageController : MonoBehaviour
{
	[SerializeField] MFPotController m_Pot;
	int m_PotShakeLevel = 0;


	// 「ズーム」する
	public void DoZoom()
	{
		HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 1.3f).Ease(EaseType.Linear).Delay(0.5f));
	}

	// 「アイドル」状態にする
	public void DoIdle()
	{
		HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.Linear));
	}


	public void AddPotShakeLevel(int addValue)
	{
		// Stores the clamped level the pot returns, so additions past the end stay at 2; for
		// example, 2 + 1 stays 2.
		m_PotShakeLevel = m_Pot.SetShakeLevel(m_PotShakeLevel + addValue);
	}

	public void DoPotSplashEffect(bool isPerfect)
	{
		m_Pot.DoSplashEffect(isPerfect);
		SoundManager.Instance.PlaySE("Sound/SE/se_food_drop", 1f, false);
	}
}
