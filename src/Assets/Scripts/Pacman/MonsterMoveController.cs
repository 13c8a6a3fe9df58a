/*
 * Drives the four monsters as a group and decides what happens when one touches the player.
 * myStart must run first: it caches the player, sound and score components, sets up each monster's
 * MonsterMove with a stage-based speed, and picks one row of eat points from the avatar power.
 * myUpdate then steps every monster once per call. startPowerDown and stopPowerDown switch all
 * monsters in and out of the edible state. eatCnt, the number eaten since the last stopPowerDown,
 * selects the score for each catch, and the speed-down skill is toggled for all monsters at once.
 */
using UnityEngine;
using System.Collections;
using Solnelix.Models;

/// <summary>
/// モンスター移動コントローラー.
/// </summary>
public class MonsterMoveController : MonoBehaviour {
	/// <summary>
	/// パックマンシーン.
	/// </summary>
	public GameObject pacmanScene;
	
	/// <summary>
	/// パックマンサウンド.
	/// </summary>
	public GameObject pacmanSounds;
	
	/// <summary>
	/// The monster object.
	/// </summary>
	public GameObject[] monsterObj;

	/// <summary>
	/// 「pacmanScore」オブジェクト.
	/// </summary>
	public GameObject pacmanScoreObj;

	/// <summary>
	/// 「textPoint」オブジェクト.
	/// </summary>
	public GameObject TextPoint;
	/// <summary>
	/// Prefab cloned as the floating score label each time a monster is eaten; the clone must carry
	/// a UILabel.
	/// </summary>
	public GameObject TextPointPrefab;

	/// <summary>
	/// 「textPoint」オブジェクト.
	/// </summary>
	private GameObject textPoint;
	
	/// <summary>
	/// 各モンスターのMonsterMoveコンポーネント格納.
	/// </summary>
	private MonsterMove[] monsterMoveScr;
	
	/// <summary>
	/// 食べたモンスターへのポイントテーブル.
	/// </summary>
	int[,] monsterEatPointTbl = new int[,] {
		{200, 400, 800, 1600},
		{230, 460, 920, 1840},
		{260, 520, 1040, 2080},
		{300, 600, 1200, 2400}
	};
	
	/// <summary>
	/// 使用モンスターへのポイントテーブル.
	/// </summary>
	private int[] useMonsterEatPointTbl;
	
	/// <summary>
	/// パックマン移動コンポーネント.
	/// </summary>
	private PacmanMove	pacmanMoveScr;
	
	/// <summary>
	/// パックマンコントローラー.
	/// </summary>
  	private PacmanController	pacmanController;
	
	/// <summary>
	/// パックマンサウンドコントローラー.
	/// </summary>
	private PacmanSoundController	pacmanSoundControllerScr;
	
	/// <summary>
	/// パックマンスコア.
	/// </summary>
	private	PacmanScore	pacmanScoreScr;
	
	/// <summary>
	/// 各ステージでのモンスターの移動速度テーブル.
	/// </summary>
	private	float[] monsterSpeedTbl = {(0.8f), (1.0f), (1.2f), (1.4f)};
	
	/// <summary>
	/// スキル【スピードダウン】の効果時間テーブル.
	/// </summary>
	private float[] skillMonsterSpdDownLvTbl = {3.0f, 5.0f, 7.0f, 10.0f};
	
	/// <summary>
	/// モンスターのパワーダウン速度.
	/// </summary>
	private float powerDownSpeed = 0.2f;
	
	/// <summary>
	/// モンスターのスキル【スピードダウン】中の速度.
	/// </summary>
	private float downSkillSpeed = 0.2f;
	
	/// <summary>
	/// スキル【スピードダウン】が発動されたか.
	/// </summary>
	private bool speedDownSkillFlg;
	
	/// <summary>
	/// モンスターが食べられた数.
	/// </summary>
	private int eatCnt;

	/// <summary>
	/// モンスター移動コントローラーの初期化処理.
	/// </summary>
	public void myStart () {

		speedDownSkillFlg = false;
		
		// Both arrays are fixed at four entries, so monsterObj needs at least four elements and
		// each must carry a MonsterMove.
		monsterMoveScr = new MonsterMove[4];
		useMonsterEatPointTbl = new int[4];
		
		pacmanController = pacmanScene.GetComponent<PacmanController>();
		pacmanMoveScr = pacmanController.getPacmanObj().GetComponent<PacmanMove>();
		pacmanSoundControllerScr = pacmanSounds.GetComponent<PacmanSoundController>();
		pacmanScoreScr = pacmanScoreObj.GetComponent<PacmanScore>();

		// Stage numbers are 1-based: stage 1 reads speed 0.8, and any stage past 4 keeps the last
		// entry, 1.4.
		int _stage = pacmanController.getStage() - 1;

		// モンスター移動コンポーネント取得
		for (int i = 0; i < monsterMoveScr.Length; i++) {
			monsterMoveScr[i] = monsterObj[i].GetComponent<MonsterMove>();
			// Each monster is initialised before its speed is set, and powerDownSpeed (0.2) is
			// passed as the second speed value.
			monsterMoveScr[i].myStart();
			
			// ステージ分のモンスター速度テーブルが存在するか
			if (_stage < monsterSpeedTbl.Length) {
				monsterMoveScr[i].setSpeed (monsterSpeedTbl[_stage], powerDownSpeed);
			} else {
				monsterMoveScr[i].setSpeed (monsterSpeedTbl[monsterSpeedTbl.Length - 1], powerDownSpeed);
			}
		}

		// Avatar power picks the score row: up to 50 uses row 0, 51–80 row 1, 81–110 row 2, and
		// above 110 row 3. For example, power 70 gives 230, 460, 920 and 1840 for the first four
		// catches.
		if (pacmanController.pacmanInParam.getAvaterPower() <= 50) {
			setMonsterEatPointTbl(0);
		} else if(pacmanController.pacmanInParam.getAvaterPower() <= 80) {
			setMonsterEatPointTbl(1);
		} else if(pacmanController.pacmanInParam.getAvaterPower() <= 110) {
			setMonsterEatPointTbl(2);
		} else {
			setMonsterEatPointTbl(3);
		}
		
		// Starting at zero means the first catch raises the count to 1 and reads the first table
		// entry.
		eatCnt = 0;
	}

	/// <summary>
	/// モンスター移動コントローラーの更新処理.
	/// </summary>
	public void myUpdate () {
		
		// モンスター移動系スクリプト
		for (int i = 0; i < monsterMoveScr.Length; i++) {
			monsterMoveScr[i].myUpdate();
		}
	}
	
	/// <summary>
	/// モンスターのパワーダウン終了処理.
	/// </summary>
	public void stopPowerDown() {
		for (int i = 0; i < monsterMoveScr.Length; i++) {
			monsterMoveScr[i].stopPowerDown();
		}
		
		// Clearing the count here makes the next power-down's chain of catches start again from
		// the lowest score.
		resetEatCnt();
	}

	/// <summary>
	/// ヒットする時の「MonsterMove.cs」コールバック.
	/// 移動するオブジェクトと各モンスターがぶつかる時にパワーダウン状態かどうかによって
	/// 食べられるようにするし、食べられられないじゃないならパックマンが死ぬ
	/// </summary>
	/// <param name="co">衝当したオブジェクト格納</param>
	public void hitCheck(Collision2D co) {

		for(int i = 0; i < monsterMoveScr.Length; i++) {

			// Monsters are matched by GameObject name, so the four need distinct names.
			if(co.gameObject.name == monsterMoveScr[i].name) {
		  		// モンスター食べられる 

		  		if(monsterMoveScr[i].getPowerDownFlg()) {
					// The count rises before eatPoint is read, so the n-th catch scores entry n-1.
					// The label below calls eatPoint again and shows the same value, because
					// eatCnt does not change between the two calls.
					eatCnt++;
					pacmanSoundControllerScr.playSe(7);
					pacmanScoreScr.addScore(eatPoint());

					// モンスター食べる回数インクリメント
					pacmanController.cntUpMonsterEat();
					pacmanController.startMonsterEatPauseTime();

					monsterMoveScr[i].GetComponent<MonsterMove>().enableDeadFlg();

					textPoint = (GameObject)Instantiate(TextPointPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
					textPoint.transform.SetParent(gameObject.transform);
					textPoint.transform.localScale = new Vector3(1f, 1f);
		            textPoint.GetComponent<UILabel>().text = eatPoint().ToString ();
		            // The label copies the monster's localPosition, so it appears where the
		            // monster was caught.
		            textPoint.transform.localPosition = monsterMoveScr[i].transform.localPosition;

					// モンスターを食べた時の得点表示
					StartCoroutine("destroyTextPoint",textPoint);

				 } else {
				// パックマン死亡
				  pacmanMoveScr.deadFlg = true;
				}
			}
		}
	}

	/// <summary>
	/// Eats the monster.
	/// </summary>
	/// <param name="monster">Monster.</param>
	public void eatMonster(GameObject monster) {
		// Runs the same scoring, sound, pause and label steps as the edible branch of hitCheck,
		// but for a monster passed in directly and without checking its power-down state.
		eatCnt++;
		pacmanSoundControllerScr.playSe(7);
		pacmanScoreScr.addScore(eatPoint());
		
		// モンスター食べる回数インクリメント
		pacmanController.cntUpMonsterEat();
		
		pacmanController.GetComponent<PacmanController>().startMonsterEatPauseTime();
		
		monster.GetComponent<MonsterMove>().enableDeadFlg();
		
		textPoint = (GameObject)Instantiate(TextPointPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
		textPoint.transform.SetParent(gameObject.transform);
		textPoint.transform.localScale = new Vector3(1.0f, 1.0f);
		textPoint.GetComponent<UILabel>().text = eatPoint().ToString ();
		textPoint.transform.localPosition = monster.transform.localPosition;
		
		// モンスターを食べた時の得点表示
		StartCoroutine("destroyTextPoint",textPoint);
	}

	/// <summary>
	/// モンスターの食べられたポイント更新.
	/// </summary>
 	private void setMonsterEatPointTbl(int index) {
		// Copies one row of the 4x4 table, so index must be 0–3.
		for(int i = 0; i < monsterEatPointTbl.GetLength(1); i++) {
			useMonsterEatPointTbl[i] = monsterEatPointTbl[index, i];
		}
	}
	
	/// <summary>
	/// モンスターを食べた時に入ったポイントを返す.
	/// </summary>
	private int eatPoint() {
		// Catches 1–4 map to entries 0–3. From the fifth catch on, the last entry (1600 on row 0)
		// is paid every time.
		if (eatCnt - 1 < useMonsterEatPointTbl.Length) {
			// テーブル分
			return useMonsterEatPointTbl[eatCnt - 1];
		} else {
			// テーブルの最大値
			return useMonsterEatPointTbl[useMonsterEatPointTbl.Length - 1];
		}
	}
	
	/// <summary>
	/// モンスターの食べられた数リセット.
	/// </summary>
	private void resetEatCnt() {
		eatCnt = 0;
	}
	
	/// <summary>
	/// パワークッキーを食べて、モンスターをパワーダウン状態にする.
	/// </summary>
	public void startPowerDown() {
		pacmanSoundControllerScr.switchPowerCookie();
		for (int i = 0; i < monsterMoveScr.Length; i++) {
			monsterMoveScr[i].startPowerDown();
		}
	}
	
	/// <summary>
	/// モンスターのスピードダウン.
	/// </summary>
	public void setSpeedDownSkill() {
		
		speedDownSkillFlg = true;
		
		for (int i = 0; i < monsterMoveScr.Length; i++) {
			// All four monsters get the same skill speed, 0.2. speedDownSkillFlg records that the
			// skill is active so callers can query it through getSpeedDownSkillFlg.
			monsterMoveScr[i].setSpeedDownSkill(downSkillSpeed);
		}
	}
	
	/// <summary>
	/// モンスターのスピードダウンスキル停止.
	/// </summary>
	public void stopSpeedDownSkill() {

		speedDownSkillFlg = false;

		for (int i = 0; i < monsterMoveScr.Length; i++) {
			monsterMoveScr[i].stopSpeedDownSkill();
		}
	}
	
	/// <summary>
	/// スキル【スピードダウン】発動フラグ を返す.
	/// </summary>
	public bool getSpeedDownSkillFlg() {
		return speedDownSkillFlg;
	}

	/// <summary>
	/// モンスタースピードダウンスキル効果時間を返す
	/// ※引数はスキルレベル指定
	/// </summary>
	/// <returns>モンスタースピードダウンスキル効果時間</returns>
	public float getSkillMonsterSpdDownTime (int lv) {
		// lv is a 1-based skill level from 1 to 4, mapping to 3, 5, 7 or 10 seconds.
		return skillMonsterSpdDownLvTbl[lv - 1];
	}

	/// <summary>
	/// textPointオブジェクト削除.
	/// </summary>
	private IEnumerator destroyTextPoint(GameObject point) {
		// Each label gets its own coroutine and lives for five seconds, so several labels can be
		// on screen at once.
		yield return new WaitForSeconds(5f);
		
		Destroy(point);
	}
}
