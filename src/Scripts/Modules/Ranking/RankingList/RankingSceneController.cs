using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Solnelix;
using Solnelix.Models;
using ZendeTra;

/// <summary>
/// ランキング画面：ゲームごとのハイスコア・累計の順位 (全体とフレンド) と順位報酬
/// </summary>
public class RankingSceneController : TorlaNorPage
{
	public enum RankScene
	{
		None,
		MyRoom,
		Result,
		Normal,
		Compile,
	}

	public enum RankType
	{
		HIGH,
		TOTAL,
		REWARD,
	}

	[SerializeField]
	private RankingList m_HighList;
	[SerializeField]
	private RankingList m_TotalList;
	[SerializeField]
	private RankingList m_RewardList;
	[SerializeField]
	private int m_PageMax = 10;

	public RankScene Scene { get; private set; }
	public RankType CurrentType { get; private set; }
	/// <summary>選んでいるゲーム (1～5、RANKING_TYPE の HIGH_ 側の値)</summary>
	public int Game { get; private set; }
	public List<RankReward> Rewards { get; private set; }

	private int[] m_Friends = new int[0];

	public static string GetThumbName(int userId)
	{
		return "rank_" + userId.ToString();
	}

	protected override void Initialize()
	{
		base.Initialize();
		Game = (int)RANKING_TYPE.HIGH_WORD;
		Rewards = new List<RankReward>();
		foreach (var list in new[] { m_HighList, m_TotalList })
		{
			list.updateList = (page, type, target) => RankingModel.Instance.GetPage(page, (int)type).OnCompleted(op => OnPage(op, target, true));
			list.updateFriend = (page, type, target) => RankingModel.Instance.GetFriendPage(m_Friends, (int)type).OnCompleted(op => OnPage(op, target, false));
			list.errorPopup = code => PopUp.CreateCommonPrompt(SR.RankingErrorTitle, code == (int)RANKING_ERROR.NOW_CALC ? SR.RankingErrorBusy : SR.RankingErrorAnother);
		}
	}

	protected override void OnNavigatedTo(Beltelio.UI.NavigationEventArgs e)
	{
		base.OnNavigatedTo(e);
		Scene = e.Parameter is MyRoomSceneMoveData ? RankScene.MyRoom : e.Parameter is RankScene ? (RankScene)e.Parameter : RankScene.Normal;
		GlobalUIController.Instance.SetTitle(this);
		GlobalUIController.Instance.Show(true);
		FriendModel.Instance.GetFriendsAsync().OnCompleted(op =>
		{
			if (op.Success)
			{
				m_Friends = op.Result.Select(f => f.PlayerInfo.Id).ToArray();
			}
			SelectGame(Game);
		});
	}

	private void OnPage(Beltelio.Operation<RankingPageData> op, RankingList target, bool all)
	{
		GlobalUIController.Instance.EnableNaviShield(false);
		if (op.Success && op.Result != null)
		{
			target.UpdateList(op.Result, all);
			target.ClearPage();
			target.set(target.Page, null);
		}
	}

	/// <summary>ゲームを選び直し、3つの一覧を作り直す</summary>
	private void SelectGame(int game)
	{
		Game = game;
		var high = (RANKING_TYPE)game;
		var total = (RANKING_TYPE)(game + 10);
		var mini = MissionLevelData.MiniGameType.Battle;
		m_HighList.InitList(Scene, RankType.HIGH, mini, true, new List<RankData>(), m_PageMax, high, m_Friends, null, 0);
		m_TotalList.InitList(Scene, RankType.TOTAL, mini, true, new List<RankData>(), m_PageMax, total, m_Friends, null, 0);
		RankingModel.Instance.GetRankingRewardList().OnCompleted(op =>
		{
			Rewards = op.Success && op.Result != null && op.Result.reward_list != null
				? RankReward.FromContents(op.Result.reward_list, game)
				: new List<RankReward>();
			m_RewardList.ClearReward();
			m_RewardList.InitList(Scene, RankType.REWARD, mini, false, Rewards, 1, high, m_Friends, null, 0);
		});
		OnTabSelect(CurrentType);
	}

	public void OnTabSelect(RankType type)
	{
		CurrentType = type;
		m_HighList.gameObject.SetActive(type == RankType.HIGH);
		m_TotalList.gameObject.SetActive(type == RankType.TOTAL);
		m_RewardList.gameObject.SetActive(type == RankType.REWARD);
		if (type != RankType.REWARD)
		{
			var list = type == RankType.HIGH ? m_HighList : m_TotalList;
			list.SetPage(0);
		}
	}

	public void OnHighTabClick()
	{
		OnTabSelect(RankType.HIGH);
	}

	public void OnTotalTabClick()
	{
		OnTabSelect(RankType.TOTAL);
	}

	public void OnRewardTabClick()
	{
		OnTabSelect(RankType.REWARD);
	}

	public void OnNextGameClick()
	{
		SelectGame(Game % (int)RANKING_TYPE.HIGH_BINGO + 1);
	}
}
