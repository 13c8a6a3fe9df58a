/*
 * Keeps the running score in scorePoint and sends each new total to the menu status display.
 * myStart only reinitialises the display.
 */
using UnityEngine;
using Solnelix.Models;

public class PacmanScore : MonoBehaviour {
	
	int scorePoint;
	[SerializeField]
	private PacmanDefine			m_Define;
	
	public void myStart(){
		//Score
		m_Define.m_MenuStatus.InitScore();
	}
	//スコアを増やす
	public void addScore(int score){
		// The full running total is sent to the display, not the increment.
		scorePoint	   += score;
		
		//Score
		m_Define.m_MenuStatus.SetScore( scorePoint );
	}
	//スコアの値を取得
	public int getScorePoint(){
		return scorePoint;
	}
}
