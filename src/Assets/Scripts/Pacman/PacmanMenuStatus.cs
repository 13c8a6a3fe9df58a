using UnityEngine;

public class PacmanMenuStatus : MonoBehaviour
{
    [SerializeField] private NumberDisplayController m_ScoreNum;

    public void InitScore()
    {
        this.m_ScoreNum.Preload(6);
    }

    public void SetScore(int score)
    {
        if (score == 0)
            this.m_ScoreNum.StaticSet(score);
        else
            this.m_ScoreNum.IncrementalSet(score, 0.5f);
    }
}
