/*
 * Handles Pacman skills. Passive skills change move speed or the time limit once. Active skills
 * map to one of three slots (0 point up, 1 monster slow, 2 power cookie), and each slot number
 * indexes both skill and pacmanSkillScr. myStart must run first, because it fills the script array
 * and the component references the other methods use. useActiveSkill shows a slot's effect and
 * starts it; timeCntActiveSkill advances each flagged slot and undoes point up or slow once its
 * flag clears; stopAllActiveSkill undoes them immediately.
 */
using UnityEngine;
using System;
using Solnelix.Models;

public class PacmanSkillController : MonoBehaviour {
	/// <summary>
	/// Parallel to skill: entry i is the PacmanSkill taken from skill[i].
	/// </summary>
	PacmanSkill[]	  pacmanSkillScr;									//スキルスクリプト
	public	GameObject[]	skill;										//アビリティオブジェクト
	public 	GameObject 	  pacmanControllerObj;
	public	GameObject	  pacmanMapObj;										//マップに貼り付かせるオブジェクト
	public  GameObject	  pacmanTime;										//パックマンの制限時間と連携するObj
	private PacmanController	pacmanController;						//PacmanControllerClass
	private PacmanInParam		pacmanInParam;							//PacmanInParamClass
	private	MonsterMoveController monsterMoveControllerScr;				//モンスターコントローラークラス
	private PacmanMove		      pacmanMoveScr;						//PacmanMoveClass
	private	CreateCookie		  createCookieScr;						//CreateCookieScrClass
	/// <summary>
	/// 1 means no bonus; it holds param / 100 while point up runs and is reset to 1 when it stops.
	/// </summary>
	private	float				  pointUpCookieMagnification = 1f;		//ポイントアップの倍率
	
	//skillの発動時間
	public	void myStart(Action a_skillCheck){
		pacmanController	= pacmanControllerObj.GetComponent<PacmanController>();
		monsterMoveControllerScr 		= pacmanMapObj.GetComponent<MonsterMoveController>();
		pacmanMoveScr				= GetComponent<PacmanMove>();
		createCookieScr				= pacmanMapObj.GetComponent<CreateCookie>();
		// Slots 0 to 2 are indexed directly elsewhere, so skill needs at least three entries.
		pacmanSkillScr				= new PacmanSkill[skill.GetLength(0)];

		//スキルオブジェクトに貼り付けられたスキルスクリプトを取得して初期化
		for (int i = 0; i < skill.GetLength(0); ++i) {
			pacmanSkillScr[i] = skill[i].GetComponent<PacmanSkill>();
			pacmanSkillScr[i].myStart(a_skillCheck);
		}
	}
	//パッシブスキルの設定
	public void setPassiveSkill(int id, int type, int param){
		switch(type){
		//--------------パクパク速さアップ--------------
		case 6001:
			// param is a percentage, so 150 becomes a factor of 1.5.
			GetComponent<PacmanMove>().setSkillSpeed(param / 100f);		//速さを上げるスキルでパクパクの速さを上昇させる
			break;
		//--------------パクパク制限時間アップ--------------
		case 6002:
			pacmanTime.GetComponent<PacmanTimeCount>().setSkillTime(param);		//制限時間をスキルの値プラスする
			break;
		}
	}
	//アクティブスキルの設定
	public bool checkActiveSkill(int type){
		// A type not listed keeps index 0 and is checked against the point up slot.
		int index = 0;	
		switch(type){
		//--------------パクパク得点アップ--------------
		case 6004:
			index = 0;
			break;
		//------------パクパク相手速さダウン-------------
		case 6003:
			index = 1;
			break;
		//-------------パクパクパワークッキー------------
		case 6005:
			index = 2;
			break;
		}
		//第一引数の部類のアクティブスキルスクリプトのスキルフラグがtrueならアニメーションとスキルを終了
		if(pacmanSkillScr[index].getSkillFlg()){return false;}
		return true;
	}
	public void useActiveSkill(int id){
		SkillEffectType type 	= PacmanController.Instance.m_Define.m_PlayerStatusData.Get_BottonSetSkillDataBase(id).EffectType;
		int param				= PacmanController.Instance.m_Define.m_PlayerStatusData.Get_BottonSetSkillDataBase(id).Parameter;
		useActiveSkill(id,type,param);
	}
	//アクティブスキルの設定
	public void useActiveSkill(int id, SkillEffectType type, int param){
		// An unlisted type falls back to slot 0, the point up slot.
		int index = 0;	
		switch(type){
		//--------------パクパク得点アップ--------------
		case SkillEffectType.PACMAN_POINT:
			index = 0;
			break;
		//------------パクパク相手速さダウン-------------
		case SkillEffectType.PACMAN_SLOW:
			index = 1;
			break;
		//-------------パクパクパワークッキー------------
		case SkillEffectType.PACMAN_POWER:
			index = 2;
			break;
		}
		//第一引数の部類のアクティブスキルスクリプトのスキルフラグがtrueならアニメーションとスキルを終了
		if(pacmanSkillScr[index].getSkillFlg()){return;}

		// The use is only recorded after the flag check, so a repeat while the slot is running
		// adds nothing.
		pacmanController.UseSkillAdd(type);							//UseSkillListに保存
		skill[index].SetActive(true);								//スキルエフェクト表示
		// Scale and speed are reset so each use plays the animation from full size at normal
		// speed.
		skill[index].transform.localScale = new Vector2(1f, 1f);	//アニメーションの大きさを初期化
		skill[index].GetComponent<Animator>().speed = 1;			//アニメーションの速さを初期化
		//受け取った第一引数の部類でswitch文
		switch(index){
		//--------------パクパク得点アップ--------------
		case 0:
			// Unlike the other two slots, no skill time is set here.
			skillPointUp(param);
			break;
		//------------パクパク相手速さダウン-------------
		case 1:
			pacmanSkillScr[index].setSkillTime(param);
			skillMonsterSpdDown();
			break;
		//-------------パクパクパワークッキー------------
		case 2:
			pacmanSkillScr[index].setSkillTime(param);
			// The same param serves as the slot's skill time and as the power cookie duration,
			// converted to float.
			skillPowerCookie(param);
			break;
		}
	}
	
	//スキルスクリプトのスキルフラグをtrueに & パックマンが食べた時に加算されるポイントを倍にするメソッド
	private void skillPointUp(int param){
		pacmanSkillScr[0].setSkillFlg(true);
		// Cookies go from 192 to 256 while point up runs; stopSkillPointUp sets them back.
		createCookieScr.setScaleCookie(256f);										//62cookieのscaleを4pacに設定
		// For example, 200 gives a factor of 2.0.
		pointUpCookieMagnification = param / 100f;
	}
	//スキルスクリプトのスキルフラグをtrueに & スキル発動中にモンスターの動きを遅くなる設定にする
	private void skillMonsterSpdDown(){
		pacmanSkillScr[1].setSkillFlg(true);
		monsterMoveControllerScr.setSpeedDownSkill();
	}
	
	//スキルスクリプトのスキルフラグをtrueに & スキル発動中にパワークッキーの効果を受ける。有効時間からを超えたら終了
	private void skillPowerCookie(float param){
		pacmanSkillScr[2].setSkillFlg(true);
		startSkillPowerCookie(param);
	}
	
	//スキルによるパワークッキースキルの開始
	public void startSkillPowerCookie(float time){
		pacmanMoveScr.startSkillPowerCookie(time);
	}
	
	//アクティブスキルで効果のあるskillフラグがtrueだったらその時間をカウント
	public void timeCntActiveSkill(){
		for(int i = 0; i < skill.GetLength(0); ++i){
			if(pacmanSkillScr[i].getSkillFlg()){
				pacmanSkillScr[i].timeCnt();
				//終了処理
				if(!pacmanSkillScr[i].getSkillFlg()){
					switch(i){
					//--------------パクパク得点アップ--------------
					case 0:
						stopSkillPointUp();
						break;
					//------------パクパク相手速さダウン-------------
					case 1:
						stopSkillMonsterSpdDown();
						break;
					//-------------パクパクパワークッキー------------
					case 2:
						break;
					}
				}
			}
		}
	}
	
	//アクティブスキルのスキルフラグがtrueで終了処理
	public void stopAllActiveSkill(){
		for(int i = 0; i < skill.GetLength(0); ++i){
			if(pacmanSkillScr[i].getSkillFlg()){
				// The undo step below runs right after stopSkill, without checking the flag again.
				pacmanSkillScr[i].stopSkill();
				//終了処理
					switch(i){
					//--------------パクパク得点アップ--------------
					case 0:
						stopSkillPointUp();
						break;
					//------------パクパク相手速さダウン-------------
					case 1:
						stopSkillMonsterSpdDown();
						break;
					//-------------パクパクパワークッキー------------
					case 2:
						break;
					}
			}
		}
	}
	
	//アクティブスキルのエフェクトをオフに
	public void killEffect(int type){
		int index = 0;	
		switch(type){
		//--------------パクパク得点アップ--------------
		case 6004:
			index = 0;
			break;
		//------------パクパク相手速さダウン-------------
		case 6003:
			index = 1;
			break;
		//-------------パクパクパワークッキー------------
		case 6005:
			index = 2;
			break;
		}
		// Only hides the effect object; flags, timers and effects are left as they are.
		skill[index].SetActive(false);
	}

	public	int getPointUpCookieMagnification(int cookiePoint){
		// Returns only the extra points, truncated: with factor 1.5 and cookiePoint 10 this gives
		// 15 - 10 = 5, and with factor 1 it gives 0.
		return (int)(pointUpCookieMagnification * cookiePoint - cookiePoint);
	}
	
	//増加得点スキル発動終了 & ポイントをもとに戻す
	private void stopSkillPointUp(){
		createCookieScr.setScaleCookie(192f);
		pointUpCookieMagnification  = 1;
	}
	//対象の移動速度低下スキル発動終了 & モンスターをもとに戻す(アリビティスキルは消えていない)
	private void stopSkillMonsterSpdDown(){
		monsterMoveControllerScr.stopSpeedDownSkill();
	}
	//パクパクパワークッキー終了
	private void stopSkillPowerCookie(){
		monsterMoveControllerScr.stopPowerDown();	
	}
}
