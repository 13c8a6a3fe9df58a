/*
 * Wraps a number display that shows the score. Zero is set at once and other values animate over
 * 0.5, and AddScore clamps the result at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class MagicalFireMenuStatus : MonoBehaviour {

	[SerializeField]
	NumberDisplayController m_ScoreNum;

	public void InitScore() {
		m_ScoreNum.Preload (6);
	}

	public void SetScore(int score) {
		if (score == 0)
			m_ScoreNum.StaticSet (score);
		else
			m_ScoreNum.IncrementalSet (score, 0.5f);
	}
	public void AddScore(int addValue) {
		int tmpScore = m_ScoreNum.CurrentValue + addValue;
		// A sum at or below zero is set to 0 at once, so 3 plus -5 shows as 0.
		if (tmpScore <= 0)
			m_ScoreNum.StaticSet (0);
		else
			m_ScoreNum.IncrementalSet (tmpScore, 0.5f);
	}

	public int GetScore() {

		return m_ScoreNum.CurrentValue;
	}


}
