/*
 * Builds and plays the statistics panel of a mission result. Init reads the result and the current
 * mission's mastery, then picks a score-unit sprite for the mini-game type. It then prepares the
 * item board and calls SetMode, which picks one of two layouts. A rank above 0 gives the ranked
 * layout with rank art and rating; otherwise the normal layout shows the high score and the score.
 * Show runs IShow as a timed sequence that ends by invoking the caller's callback, so Init must
 * run first because Show uses the widget Init caches. Afterwards IsNextItemPage and NextItemPage
 * step to a second item page when the board needs one.
 */
using UnityEngine;
using Solnelix.Models;

public class MissionResultStatisticsController : MonoBehaviour
{
	/// <summary>
	/// SetMode fills these in with the rank. For example, rank 3 gives "bg_3", "bg_score_3" and
	/// "icon_result_3".
	/// </summary>
	private const string BG_PATTERN = "bg_{0}";
	private const string BG_PATTERN_2 = "bg_score_{0}";
	private const string ICON_PATTERN = "icon_result_{0}";
	private const string TITLE_PATTERN = "title_d{0:D2}";
	private const string TITLE_PATTERN2 = "title_k{0:D2}";

	#region UnityEditor Field
	[SerializeField]
	private StatisticsDiplayer m_CoinDisplayer = null;
	[SerializeField]
	private StatisticsDiplayer m_FriendPointDisplayer = null;
	[SerializeField]
	private UISprite m_ResultIcon = null;
	[SerializeField]
	private GameObject m_TitleIconObj = null;
	[SerializeField]
	private UISprite m_TitleIcon = null;
	[SerializeField]
	private NumberDisplayController m_Score = null;
	[SerializeField]
	private UISprite m_ScoreUnit = null;
	[SerializeField]
	private MissionGetItemBoardController m_GetItemBoard = null;
	[SerializeField]
	private SlimStatisticsDisplayer m_HighScore = null;
	[SerializeField]
	private SlimStatisticsDisplayer m_RankNormalMode = null;
	[SerializeField]
	private SlimStatisticsDisplayer m_RankBattleMode = null;
	[SerializeField]
	private RatingDisplayer m_RatingDisplayer = null;
	[SerializeField]
	private UISprite m_LeftBackground = null;
	[SerializeField]
	private UISprite m_RightBackground = null;

	[SerializeField]
	private UIWidget[] m_ChildWidgets = null;
	#endregion

	#region Private Field
	private UIWidget m_Widget = null;
	private int m_PlayerScore = 0;
	private int m_PlayerHighScore = 0;
	private int m_PlayerCoin = 0;
	private int m_PlayerFriendPoint = 0;
	private int m_PlayerRank = 0;
	private int m_ItemPage = 0;
	private Solnelix.Models.MiniGameType m_MiniGameType;
	#endregion

	#region Public Method
	public void Init(MissionResult result)
	{
		if (m_Widget == null)
			m_Widget = GetComponent<UIWidget>();
		// The panel stays inactive until Show.
		gameObject.SetActive(false);

		m_CoinDisplayer.Init();
		m_FriendPointDisplayer.Init();

		m_PlayerScore = result.Score;

		MiniGameMastery mastery = SystemManager.Instance.CurrentMission.Class.Mastery;
		m_PlayerHighScore = mastery.HighScore;
		// The high score shown is the larger of the stored high score and this score. For example,
		// a stored 800 and a score of 950 show 950.
		if (m_PlayerHighScore < m_PlayerScore)
			m_PlayerHighScore = m_PlayerScore;
		m_PlayerCoin = result.Coin;
		m_PlayerFriendPoint = result.FriendPoints;
		m_PlayerRank = result.Ranking;

		m_Score.Preload(5);
		m_TitleIconObj.SetActive(false);
		m_MiniGameType = SystemManager.Instance.CurrentMission.MiniGameType;
		// Any mini-game type not listed keeps the unit sprite set in the editor.
		switch (m_MiniGameType)
		{
			case MiniGameType.ChainSlot:
				m_ScoreUnit.spriteName = "txt_mai";
				break;
			case MiniGameType.TruckRunner:
				m_ScoreUnit.spriteName = "txt_m";
				break;
			case MiniGameType.MagicalWord:
				m_ScoreUnit.spriteName = "txt_kcal";
				break;
			// These types hide the rating displayer and show a title icon picked from the score.
			// If no rating data matches, the icon keeps its current sprite.
			case MiniGameType.DAIFUGO:
			case MiniGameType.BINGO:
				m_RatingDisplayer.gameObject.SetActive(false);
				m_TitleIconObj.SetActive(true);
				RatingData ratingData = RatingData.GetRatingData(m_PlayerScore);
				if (ratingData != null)
				{
					m_TitleIcon.spriteName = ratingData.icon;
				}
				m_ScoreUnit.spriteName = "txt_kcal";
				break;
			case MiniGameType.PACMAN:
				m_ScoreUnit.spriteName = "txt_pts";
				break;
			case MiniGameType.YOKAI:
				m_ScoreUnit.spriteName = "txt_pts";
				break;
		}

		m_ScoreUnit.MakePixelPerfect();
		m_GetItemBoard.Init(result);

		// Holds the number of pages still to show: 2 when the board needs a new page, otherwise 1.
		m_ItemPage = m_GetItemBoard.NeedNewPage ? 2 : 1;

		SetMode();
	}

	public void Show(System.Action callback)
	{
		// Alpha is zeroed before activation so the panel does not flash before IShow fades it in.
		m_Widget.alpha = 0.0f;
		gameObject.SetActive(true);
		StartCoroutine(IShow(callback));
	}

	public void Hide()
	{
		Holoville.HOTween.HOTween.To(m_Widget, 0.2f, new Holoville.HOTween.TweenParms()
			.Prop("alpha", 0)
			.OnComplete(() =>
			{
				gameObject.SetActive(false);
			}));
	}

	public bool IsNextItemPage()
	{
		// This is true only while two pages remain, and NextItemPage lowers the count, so it is
		// true for at most one call.
		return (m_ItemPage - 1 > 0);
	}

	public void NextItemPage()
	{
		--m_ItemPage;
		StartCoroutine(INextItemPage());
	}

	private System.Collections.IEnumerator INextItemPage()
	{
		// Every child widget fades out over 0.2 s, and the board changes page only after that
		// wait.
		for (int i = 0, cnt = m_ChildWidgets.Length; i < cnt; ++i)
		{
			Holoville.HOTween.HOTween.To(m_ChildWidgets[i], 0.2f, new Holoville.HOTween.TweenParms()
				.Prop("alpha", 0));
		}
		yield return new WaitForSeconds(0.2f);
		m_GetItemBoard.NextPage();
	}
	#endregion

	#region Private Method
	private System.Collections.IEnumerator IShow(System.Action callback)
	{
		Holoville.HOTween.HOTween.To(m_Widget, 0.2f, new Holoville.HOTween.TweenParms()
			.Prop("alpha", 1));

		yield return new WaitForSeconds(0.5f);

		// The score is active only in the normal layout (see SetMode). A score of 0 is set at once
		// instead of waiting 1.5 s for a count.
		if (m_Score.gameObject.activeSelf)
		{
			if (m_PlayerScore == 0)
				m_Score.StaticSet(0);
			else
			{
				m_Score.IncrementalSet(m_PlayerScore, 1.5f);
				yield return new WaitForSeconds(1.5f);
			}
		}
		else
		{
			//スコアを見せない時はエフェクトだけ出す。
			var trans = m_ResultIcon.transform;
			// In the ranked layout, the result icon starts at twice its size and shrinks to
			// normal.
			trans.localScale = Vector3.one * 2.0f;
			m_ResultIcon.gameObject.SetActive(true);
			Holoville.HOTween.HOTween.To(trans, 0.4f, new Holoville.HOTween.TweenParms()
				.Prop("localScale", Vector3.one)
				.Ease(Holoville.HOTween.EaseType.EaseInOutBack));
			yield return new WaitForSeconds(0.5f);
		}
		
		//コイン・なかよしポイント表示処理（0.3秒）
		m_CoinDisplayer.Show(0.3f);
		m_FriendPointDisplayer.Show(0.3f);

		yield return new WaitForSeconds(0.3f);

		// With no coins, both values are set at once and nothing counts up, even when friend
		// points are above 0.
		if (m_PlayerCoin > 0)
		{
			EquipmentSet equip = ProfileModel.Instance.CurrentPlayer.Avatar.CurrentEquipmentSet;
			if (equip.HeadEquipment != null)
			{
				SkillData skill = equip.HeadEquipment.Data.SkillData;
				SkillEffectType effect = skill.EffectType;
				// The coin bonus is only split out when the head item's skill belongs to the
				// mini-game just played.
				if ((effect == SkillEffectType.WORD_Coin && m_MiniGameType == MiniGameType.MagicalWord)
					|| (effect == SkillEffectType.TRUCK_Coin && m_MiniGameType == MiniGameType.TruckRunner)
					|| (effect == SkillEffectType.SLOT_Coin && m_MiniGameType == MiniGameType.ChainSlot)
					|| (effect == SkillEffectType.DAIFUGO_COIN_UP && m_MiniGameType == MiniGameType.DAIFUGO)
					|| (effect == SkillEffectType.BINGO_COIN_UP && m_MiniGameType == MiniGameType.BINGO))
				{
					// エフェクトがかかっていて、それが今回のゲームで有効だったらここに入ってくる
					float percent = (100 + skill.Parameter) / 100.0f;
					int baseCoin = Mathf.CeilToInt(m_PlayerCoin / percent);
					m_CoinDisplayer.IncrementalSetWithBonus(baseCoin, m_PlayerCoin - baseCoin, skill.Parameter, 2.3f);
				}
				else
				{
					// ヘッドエフェクトはついているけど、ゲームでまったく効果がなかったらここ
					m_CoinDisplayer.IncrementalSet(m_PlayerCoin, 2.3f);
				}
			}
			else
			{
				// ヘッドエフェクトが何もついていなかったらここ
				m_CoinDisplayer.IncrementalSet(m_PlayerCoin, 2.3f);
			}
			m_FriendPointDisplayer.IncrementalSet(m_PlayerFriendPoint, 2.3f);
			yield return new WaitForSeconds(2.3f);
		}
		else
		{
			m_CoinDisplayer.CurrentValue = m_PlayerCoin;
			m_FriendPointDisplayer.CurrentValue = m_PlayerFriendPoint;
		}

		// The board's Show returns how long its animation runs, and the sequence waits that long.
		float animTime = m_GetItemBoard.Show();

		yield return new WaitForSeconds(animTime);

		// The callback is invoked without a null check, so Show needs a non-null action.
		callback();
	}

	void SetMode()
	{
		if (m_PlayerRank > 0)
		{
			var bg = string.Format(BG_PATTERN, m_PlayerRank);
			var bg2 = string.Format(BG_PATTERN_2, m_PlayerRank);
			m_LeftBackground.spriteName = bg;
			m_RightBackground.spriteName = bg;
			m_ResultIcon.spriteName = string.Format(ICON_PATTERN, m_PlayerRank);
			m_ResultIcon.MakePixelPerfect();

			m_RankBattleMode.Enable(true);
			m_RankBattleMode.SetLabel("111111");
			m_RankBattleMode.SetBackground(bg2);

			m_RatingDisplayer.Enable(true);
			m_RatingDisplayer.SetBackground(bg2);
			m_RatingDisplayer.Preload();
			m_RatingDisplayer.Set(m_PlayerScore);


			m_HighScore.Enable(false);
			m_RankNormalMode.Enable(false);

			// With the score hidden, IShow plays the result-icon effect instead of the count.
			m_Score.gameObject.SetActive(false);
		}
		else
		{
			// The normal layout always uses the rank-1 backgrounds. The rank label shows
			// m_PlayerRank, which in this branch is 0 or below.
			var bg = string.Format(BG_PATTERN, 1);
			var bg2 = string.Format(BG_PATTERN_2, 1);
			m_LeftBackground.spriteName = bg;
			m_RightBackground.spriteName = bg;

			m_HighScore.Enable(true);
			m_HighScore.SetLabel(m_PlayerHighScore.ToString());

			m_RankNormalMode.Enable(true);
			m_RankNormalMode.SetLabel(m_PlayerRank.ToString());

			m_RankBattleMode.Enable(false);
			m_RatingDisplayer.Enable(false);

			// The result icon is hidden and the score shown, so IShow takes the count-up branch.
			m_ResultIcon.gameObject.SetActive(false);
			m_Score.gameObject.SetActive(true);
		}
	}
	#endregion
}
