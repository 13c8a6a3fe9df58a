/*
 * Shows the current round and the round maximum as two number displays; InitScore preloads one
 * digit for each and must run before either setter.
 */
using UnityEngine;
using Solnelix.Models;

public class TacticsBingoMenuStatus : MonoBehaviour
{
    [SerializeField]
    private NumberDisplayController m_ScoreNum;

    [SerializeField]
    private NumberDisplayController m_ScoreNumMax;

    public void InitScore()
    {
        m_ScoreNum.Preload(1);
        m_ScoreNumMax.Preload(1);
    }

    public void SetScoreMax(int score)
    {
        // Zero is set instantly; other values count up over 0.5 s.
        if ( score == 0 )
            m_ScoreNumMax.StaticSet(score);
        else
            m_ScoreNumMax.IncrementalSet(score, 0.5f);
    }
    public void SetScore(int score)
    {
        if ( score == 0 )
            m_ScoreNum.StaticSet(score);
        else
            m_ScoreNum.IncrementalSet(score, 0.5f); 
    }
}
