/*
 * Counts down the game's time limit. myStart picks 90, 120 or 180 seconds by difficulty, adds any
 * skill bonus and shows the result. myUpdate, called each frame, subtracts the elapsed time, shows
 * whole seconds, triggers the time-limit sound at 10 s or less, and ends the game when the
 * whole-second value reaches 0.
 */
using UnityEngine;
using System;

public class PacmanTimeCount : MonoBehaviour {

	private float				time;										//制限時間カウント
	private float				skillTime;

	public	GameObject			pacmanSoundControllerObj;
	private PacmanSoundController	pacmanSoundControllerScr;					//PacmanSoundController

	public	GameObject			hpAndTimeObj;								//LifeAndTimeを持つオブジェクト
	private LifeAndTime			hpAndTimeScr;								//LifeAndTime

	public	GameObject			pacmanController;							//PacmanControllerにアタッチされたPacmanControllerを取得
	
	private float[] timeCountTbl	= {90, 120, 180};		//難易度別の制限時間設定
	private float[] skillTimeLimitUpTbl = {5,10,20,30};		//スキルによる制限時間アップ
	
	public void	myStart(){
		pacmanSoundControllerScr = pacmanSoundControllerObj.GetComponent<PacmanSoundController>();
		time = timeCountTbl[pacmanController.GetComponent<PacmanInParam>().getDifficulty()];
		// The skill bonus counts only if setSkillTime was called before myStart.
		time += skillTime;
		hpAndTimeScr = hpAndTimeObj.GetComponent<LifeAndTime>();
		
		hpAndTimeScr.SetGameTime( new TimeSpan( 0,0,((int)time) ) );
	}
	//制限時間が終了するまで1loopで経過時間を引く。終了時に起動
	public void myUpdate(){
		time -= Time.deltaTime;
		
		hpAndTimeScr.SetGameTime( new TimeSpan( 0,0,((int)time) ) );
		
		//10秒以下で
		if((int)time <= 10){
			pacmanSoundControllerScr.switchTimeLimit();
		}
		//時間が尽きたら
		if((int)time <= 0){
			time = 0;
			//ゲーム終了フラグをTrueに
			pacmanController.GetComponent<PacmanController>().enabledGameEndFlg();
		}
	}
	
	public void setSkillTime(float skillTime){
		this.skillTime = skillTime;
	}
}
