/*
 * Times one active skill. myStart sets a 7-second limit and stores a callback. The owner calls
 * timeCnt every frame; during the last 2 seconds it enlarges the object and doubles its animation
 * speed. When the time reaches 0, stopSkill resets the limit and flag, deactivates the object and
 * invokes the callback.
 */
using UnityEngine;
using System;

public class PacmanSkill : MonoBehaviour {
	
	//Private変数
	private float skillTime;
	private bool skillFlg;

	public GameObject skillEffect;

	private Action		m_skillCheck;
	
	public void myStart(Action a_skillCheck){
		skillTime = 7;													//スキル制限時間を７秒に初期化
		skillFlg  = false;												//スキルモードを未使用に設定
		m_skillCheck = a_skillCheck;
	}
	
	//制限時間をセット
	public void setSkillTime(float time){
		skillTime = time;
	}
	
	//スキルの制限時間
	public void timeCnt(){
		skillTime -= Time.deltaTime;
		//制限時間2秒前だったら
		if(skillTime <= 2){
			//制限時間2秒前だぞ～点滅モードに
			transform.localScale = new Vector2(1.5f, 1.5f);
			GetComponent<Animator>().speed = 2;
		}
		if(skillTime <= 0){
			stopSkill();
		}
	}
	
	//リセットする
	public void stopSkill(){
		// The limit goes back to 7 s here, but the enlarged scale and animator speed set by
		// timeCnt are left unchanged.
		skillTime = 7;
		skillFlg  = false;
		
		gameObject.SetActive(false);
		m_skillCheck();
	}
	
	public bool getSkillFlg(){
		return skillFlg;
	}
	
	public void setSkillFlg(bool skillFlg){
		this.skillFlg = skillFlg;
	}
}
