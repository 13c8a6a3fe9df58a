using System.Collections;
using UnityEngine;
using Solnelix.Models;

/// <summary>
/// ミニゲーム後のリザルト：タイトル → 成績（スコア・コイン・アイテム）→ ノルマと経験値 → 仲間（お礼・友達申請、選んだ仲間へのお礼は次へで送る）の順に、
/// 「次へ」をタップするごとに進み、最後にミッション選択へ戻る。
/// </summary>
public class MissionResultController : MonoBehaviour
{
	[SerializeField] private MissionResultTitleController m_Title = null;
	[SerializeField] private MissionResultStatisticsController m_Statistics = null;
	[SerializeField] private MissionQuotaController m_Quota = null;
	[SerializeField] private MissionAddFriendController m_AddFriend = null;
	[SerializeField] private GameObject m_NextButton = null;

	private MissionResult m_Result;
	private MissionCharaAvatar m_Charas;
	private ZendeTra.MissionSceneController m_Scene;
	private bool m_WaitNext;
	private MiniGameType m_GameType;

	public void Init(MissionResult result, MissionCharaAvatar charas, ZendeTra.MissionSceneController scene, bool isFake)
	{
		m_Result = result;
		m_Charas = charas;
		m_Scene = scene;
		m_GameType = SystemManager.Instance.CurrentMission.MiniGameType;

		m_Title.Init();
		m_Statistics.Init(result);
		m_Quota.Init(result);
		m_AddFriend.Init(result.CurrentPlayer, result.OtherMembers);
		m_NextButton.SetActive(false);

		m_Charas.ResultMode();
		m_Charas.CreateByTeam(result.CurrentPlayer, result.OtherMembers, isFake);
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void ShowResultAnim()
	{
		StartCoroutine(IShowResultAnim());
	}

	/// <summary>「次へ」ボタン</summary>
	public void OnNextTap()
	{
		if (!m_WaitNext) { return; }
		m_WaitNext = false;
		m_NextButton.SetActive(false);
		SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");
	}

	private IEnumerator IShowResultAnim()
	{
		SoundManager.Instance.PlayBGM("Sound/BGM/bgm_result");
		m_Title.Show();
		m_Charas.ShowResultAnim();
		yield return new WaitForSeconds(0.5f);

		bool shown = false;
		m_Statistics.Show(() => shown = true);
		while (!shown) { yield return null; }
		m_Charas.PlayHappyAnim(m_Result.Ranking > 0, m_Result.Ranking);
		yield return WaitNext();

		while (m_Statistics.IsNextItemPage())
		{
			m_Statistics.NextItemPage();
			yield return WaitNext();
		}
		m_Statistics.Hide();

		shown = false;
		m_Quota.Show(() => shown = true);
		while (!shown) { yield return null; }
		yield return WaitNext();
		m_Quota.Hide();

		if (m_Result.OtherMembers != null && m_Result.OtherMembers.Length > 0)
		{
			m_AddFriend.Show();
			yield return WaitNext();
			if (m_AddFriend.ThankProfile != null)
			{
				var thanks = FriendModel.Instance.SendThanksAsync(m_AddFriend.ThankProfile.PlayerInfo.Id, m_GameType);
				while (!thanks.IsCompleted) { yield return null; }
			}
		}

		bool hidden = false;
		m_Charas.HideResultAnim(() => hidden = true);
		while (!hidden) { yield return null; }

		m_Scene.ShowMission();
	}

	private IEnumerator WaitNext()
	{
		m_WaitNext = true;
		m_NextButton.SetActive(true);
		while (m_WaitNext) { yield return null; }
	}
}
