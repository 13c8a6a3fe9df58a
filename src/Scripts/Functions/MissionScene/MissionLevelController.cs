using System;
using UnityEngine;
using Solnelix.Models;

/// <summary>
/// 授業（ミニゲーム）のレベル・経験値・ハイスコア・ランキングの状態を表示する
/// </summary>
public class MissionLevelController : MonoBehaviour
{
    [SerializeField] protected UILabel m_GameName;
    [SerializeField] protected UILabel m_TypeName;
    [SerializeField] protected UISprite m_LevelIcon;
    [SerializeField] protected UILabel m_Level;
    [SerializeField] protected UIProgressBar m_ExpGauge;
    [SerializeField] protected UILabel m_NextExp;
    [SerializeField] protected UILabel m_HighScore;
    [SerializeField] protected UILabel m_MonthlyScore;
    [SerializeField] protected UISprite m_RankingState;
    [SerializeField] protected UILabel m_RankingDate;

    public void SetLevelInfo(MissionLevelData data, RankingSceneController.RankScene rankScene, long rankingDate)
    {
        m_GameName.text = data.MiniGameName;
        m_TypeName.text = data.MiniGameTypeName;
        m_LevelIcon.spriteName = data.MiniGameLevelIconName;
        m_Level.text = data.MiniGameLevel.ToString();
        m_ExpGauge.value = data.TotalLevelUpPoint > 0 ? (float)data.NextLevelUpPoint / data.TotalLevelUpPoint : 0f;
        m_NextExp.text = data.NextLevelUpPointMsg;
        m_HighScore.text = data.HighScore.ToString();
        m_MonthlyScore.text = data.MonthyScore.ToString();

        m_RankingState.gameObject.SetActive(rankScene != RankingSceneController.RankScene.None);
        m_RankingState.spriteName = "icon_ranking_" + rankScene.ToString().ToLower();
        m_RankingDate.text = rankingDate > 0
            ? new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(rankingDate).ToLocalTime().ToString("M/d HH:mm")
            : string.Empty;
    }
}
