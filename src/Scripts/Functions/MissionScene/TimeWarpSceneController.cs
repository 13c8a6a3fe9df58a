using System;
using System.Collections;
using UnityEngine;
using Solnelix.Models;

namespace ZendeTra
{
    /// <summary>
    /// マッチング完了後のタイムワープ演出。組まれた班（Team）のミニゲーム画面へ進む。
    /// </summary>
    public class TimeWarpSceneController : TorlaNorPage
    {
        [SerializeField] private float m_WarpTime = 1.5f;
        [SerializeField] private UILabel m_MissionName = null;

        private Team m_Team;

        /// <summary>
        /// ミニゲームの種類ごとの画面
        /// </summary>
        public static Type GetGamePage(MiniGameType type)
        {
            switch (type)
            {
                case MiniGameType.MagicalWord:
                    return typeof(MagicalFireSceneController);
                case MiniGameType.ChainSlot:
                    return typeof(SlotQuizController);
                case MiniGameType.DAIFUGO:
                    return typeof(DaifugoSceneController);
                case MiniGameType.BINGO:
                    return typeof(Bingo.BingoQuizSceneController);
                case MiniGameType.TruckRunner:
                    return typeof(TruckQuizController);
                case MiniGameType.PACMAN:
                    return typeof(PacmanController);
                case MiniGameType.YOKAI:
                    return typeof(YokaiSweeperController);
                default:
                    return null;
            }
        }

        protected override void OnNavigatedTo(Beltelio.UI.NavigationEventArgs e)
        {
            m_Team = e.Parameter as Team;
            if (m_Team == null)
            {
                m_Team = MissionModel.Instance.CurrentTeam;
            }
            if (m_MissionName != null && m_Team != null)
            {
                m_MissionName.text = m_Team.MissionData.Name;
            }

            GlobalUIController.Instance.Show(false);
            SoundManager.Instance.StopBGM();
            SoundManager.Instance.PlaySE("Sound/SE/se_timewarp");
            StartCoroutine(IWarp());
        }

        private IEnumerator IWarp()
        {
            yield return new WaitForSeconds(m_WarpTime);

            Type page = m_Team != null ? GetGamePage(m_Team.MissionData.MiniGameType) : null;
            if (page == null)
            {
                Debug.LogError("TimeWarp: no page for mini game " + (m_Team != null ? m_Team.MissionData.MiniGameType.ToString() : "(no team)"));
                MissionModel.Instance.Retire();
                NavigationHelper.Instance.Navigate(typeof(MissionSceneController), null, true);
                yield break;
            }

            NavigationHelper.Instance.Navigate(page, m_Team, true);
        }
    }
}
