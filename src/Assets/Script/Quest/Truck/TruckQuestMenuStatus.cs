/*
 * Shows the team score on a number display; changes count up over 0.5 seconds, and zero is set
 * directly.
 */
using UnityEngine;

public class TruckQuestMenuStatus : MonoBehaviour {

    /// <summary>
    /// スコア
    /// </summary>
    [SerializeField]
    private NumberDisplayController m_ScoreNum;

    public void InitScore()
    {
        //とりあえず保証値(表示値：最大距離は999999)
        m_ScoreNum.Preload(6);
    }

    public void SetScore(int score)
    {
        if (score == 0)
        {
            //0の場合は明示的に表示だけしておく
            m_ScoreNum.StaticSet(score);
        }
        else
        {
            m_ScoreNum.IncrementalSet(score, 0.5f);
        }
    }

    public void AddScore(int addValue)
    {
        // The new score builds on the displayed CurrentValue, and a result of zero or below is
        // shown as 0.
        int score = m_ScoreNum.CurrentValue + addValue;

        if (score <= 0)
        {
            m_ScoreNum.StaticSet(0);
        }
        else
        {
            m_ScoreNum.IncrementalSet(score, 0.5f);
        }
    }

    public int GetScore()
    {
        return m_ScoreNum.CurrentValue;
    }
}
