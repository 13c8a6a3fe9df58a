using UnityEngine;
using Solnelix.Models;

/// <summary>
/// 対戦ゲームのリザルトで、スコアと称号（RatingData）を表示する
/// </summary>
public class RatingDisplayer : MonoBehaviour
{
	[SerializeField]
	private NumberDisplayController m_Score = null;
	[SerializeField]
	private UISprite m_Background = null;
	[SerializeField]
	private UISprite m_RatingIcon = null;

	public void Enable(bool enable)
	{
		gameObject.SetActive(enable);
	}

	public void SetBackground(string spriteName)
	{
		m_Background.spriteName = spriteName;
	}

	public void Preload()
	{
		m_Score.Preload(5);
	}

	public void Set(int score)
	{
		m_Score.StaticSet(score);
		RatingData rating = RatingData.GetRatingData(score);
		m_RatingIcon.gameObject.SetActive(rating != null);
		if (rating != null)
		{
			m_RatingIcon.spriteName = rating.icon;
			m_RatingIcon.MakePixelPerfect();
		}
	}
}
