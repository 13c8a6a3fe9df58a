using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Solnelix.Models;
using ZendeTra;
using UnityEngine;

/// <summary>
/// パクパク（ひとり用ミニゲーム）のシーン.
/// プレイヤー、モンスター、マップ、時間の myStart/myUpdate を呼び、クッキーとフルーツを食べる判定、
/// モンスターとの当たり判定、残機、ステージクリア、ゲーム終了とリザルト送信を行う。
/// </summary>
public class PacmanController : MiniGameSingleSceneBase {

	private const int lifeMax = 3;
	private const int cookiePoint = 10;
	private const int powerCookiePoint = 50;
	private const float hitRange = 48f;
	private const float readyTime = 2f;
	private const float monsterEatPauseTime = 0.5f;

	public PacmanDefine m_Define;

	[SerializeField] private GameObject pacmanObj;
	[SerializeField] private PacmanMapController m_Map;
	[SerializeField] private MonsterMoveController m_Monsters;
	[SerializeField] private PacmanScore m_Score;
	[SerializeField] private PacmanTimeCount m_Time;
	[SerializeField] private PacmanSoundController m_Sound;
	[SerializeField] private PacmanLife m_Life;

	public static PacmanController Instance {
		get { return TorlaNorPage.Instance as PacmanController; }
	}

	/// <summary>パクパクのInパラメータ.</summary>
	public PacmanInParam pacmanInParam { get; private set; }

	private PacmanMove pacmanMove;
	private PacmanSkillController skillController;
	private CreateCookie createCookie;
	private CreateFluits createFluits;
	private MissionSingleResultPacman result;
	private int stage;
	private bool playing;
	private float pauseTime;

	public GameObject getPacmanObj() {
		return pacmanObj;
	}

	/// <summary>現在のステージ（1から）.</summary>
	public int getStage() {
		return stage;
	}

	protected override void Initialize() {
		base.Initialize();

		pacmanInParam = GetComponent<PacmanInParam>();
		if (pacmanInParam == null) pacmanInParam = gameObject.AddComponent<PacmanInParam>();
		pacmanMove = pacmanObj.GetComponent<PacmanMove>();
		skillController = pacmanObj.GetComponent<PacmanSkillController>();
		createCookie = m_Map.GetComponent<CreateCookie>();
		createFluits = m_Map.GetComponent<CreateFluits>();

		m_Define.Init(MiniGameType.PACMAN, Retire, null);
		MiniGameSinglePlayerStatusData status = m_Define.m_PlayerStatusData;
		pacmanInParam.setParam(status.Get_MissionDifficulty(), status.Get_Technique(), status.Get_Power());
		m_Define.SkillSet(onUseSkill);

		result = new MissionSingleResultPacman();
		result.useSkill = new List<int>();
		result.eatFluits = new List<int>();
		stage = 1;

		m_Sound.myStart();
		m_Map.myStart();
		setPassiveSkill(status.Get_PassiveSkill());
		pacmanMove.myStart(m_Define.ReCheckSkill);
		m_Score.myStart();
		m_Time.myStart();
		m_Monsters.myStart();
		m_Life.Init(lifeMax);

		m_Define.OpenLoad();
		m_Define.MinigameHUD_Show();
	}

	protected override void OnNavigatedTo(Beltelio.UI.NavigationEventArgs e) {
		StartCoroutine(IReady());
	}

	private void setPassiveSkill(SkillData skill) {
		if (skill == null) { return; }
		if (skill.EffectType == SkillEffectType.PACMAN_SPEED) {
			skillController.setPassiveSkill(skill.Id, 6001, skill.Parameter);
		} else if (skill.EffectType == SkillEffectType.PACMAN_TIME) {
			skillController.setPassiveSkill(skill.Id, 6002, skill.Parameter);
		}
	}

	/// <summary>レディー：少し待ってから動き出す.</summary>
	private IEnumerator IReady() {
		playing = false;
		yield return new WaitForSeconds(readyTime);
		if (m_Gameover) { yield break; }
		pacmanMove.moveStart();
		m_Define.ActiveSkillWhenAnswerQuestion(true, 0);
		playing = true;
	}

	void Update() {
		ApplicationPauseUpdate(null);
		if (!playing || m_Gameover) { return; }
		if (pauseTime > 0f) {
			pauseTime -= Time.deltaTime;
			return;
		}

		pacmanMove.myUpdate();
		m_Monsters.myUpdate();
		m_Map.myUpdate();
		m_Time.myUpdate();
		if (m_Gameover) { return; }

		eatCheck();
		hitMonsterCheck();

		if (pacmanMove.deadFlg) {
			StartCoroutine(IDead());
		} else if (createCookie.getCookieCount() == 0) {
			StartCoroutine(IStageClear());
		}
	}

	/// <summary>クッキーとフルーツを食べる.</summary>
	private void eatCheck() {
		Vector3 pos = pacmanObj.transform.localPosition;
		switch (createCookie.eatCookie(pos)) {
		case 1:
			result.cookieNum++;
			addScore(cookiePoint);
			m_Sound.playSe(2);
			break;
		case 2:
			result.powerCookieNum++;
			addScore(powerCookiePoint);
			pacmanMove.setPowerCookieFlgAndTime();
			m_Monsters.startPowerDown();
			break;
		}
		int fluits = createFluits.eatFluits(pos);
		if (fluits >= 0) {
			result.fluitsNum++;
			result.eatFluits.Add(fluits);
			addScore(createFluits.getFluitsPoint(fluits));
			m_Sound.playSe(3);
		}
	}

	private void addScore(int point) {
		m_Score.addScore(point + skillController.getPointUpCookieMagnification(point));
	}

	/// <summary>
	/// モンスターとの当たり判定（Unityでは Collider2D の衝突で MonsterMoveController.hitCheck が呼ばれる）.
	/// 巣の外にいるモンスター（isTriggerでない）に触れたら、パワーダウン中なら食べ、そうでなければ死ぬ。
	/// </summary>
	private void hitMonsterCheck() {
		Vector3 pos = pacmanObj.transform.localPosition;
		foreach (GameObject monster in m_Monsters.monsterObj) {
			Collider2D collider = monster.GetComponent<Collider2D>();
			if (collider == null || collider.isTrigger) { continue; }
			Vector3 p = monster.transform.localPosition;
			if (Mathf.Abs(p.x - pos.x) >= hitRange || Mathf.Abs(p.y - pos.y) >= hitRange) { continue; }
			if (monster.GetComponent<MonsterMove>().getPowerDownFlg()) {
				m_Monsters.eatMonster(monster);
			} else {
				pacmanMove.deadFlg = true;
				return;
			}
		}
	}

	/// <summary>死んだ：残機を減らし、残っていればやり直し.</summary>
	private IEnumerator IDead() {
		playing = false;
		pacmanMove.enableDead();
		m_Monsters.stopPowerDown();
		yield return new WaitForSeconds(readyTime);
		if (m_Gameover) { yield break; }
		if (m_Life.getLife() <= 0) {
			enabledGameEndFlg();
			yield break;
		}
		pacmanMove.nextStart();
		pacmanMove.continueStart();
		m_Map.continueStart();
		m_Monsters.myStart();
		m_Sound.switchPlayBgm(0);
		yield return StartCoroutine(IReady());
	}

	/// <summary>全部のクッキーを食べた：次のステージ.</summary>
	private IEnumerator IStageClear() {
		playing = false;
		pacmanMove.moveStop();
		pacmanMove.stopAllActiveSkill();
		m_Sound.switchCongratulations();
		m_Map.mapFlashEnable();
		yield return new WaitForSeconds(readyTime);
		if (m_Gameover) { yield break; }
		stage++;
		result.stage = stage - 1;
		m_Map.mapFlashDisable();
		m_Map.nextStart();
		pacmanMove.nextStart();
		m_Monsters.myStart();
		m_Sound.switchPlayBgm(0);
		yield return StartCoroutine(IReady());
	}

	/// <summary>スキルボタン：回数を減らして発動する.</summary>
	private void onUseSkill(int index) {
		if (!playing) { return; }
		m_Define.SkillCountDecrease(index);
		skillController.useActiveSkill(index);
	}

	/// <summary>スキル使用の記録.</summary>
	public void UseSkillAdd(SkillEffectType type) {
		result.useSkillNum++;
		result.useSkill.Add((int)type);
	}

	/// <summary>モンスターを食べた数.</summary>
	public void cntUpMonsterEat() {
		result.monsterEatNum++;
	}

	/// <summary>モンスターを食べた瞬間に少し止める.</summary>
	public void startMonsterEatPauseTime() {
		pauseTime = monsterEatPauseTime;
	}

	/// <summary>時間切れまたは残機なし：ゲーム終了、リザルトを送る.</summary>
	public void enabledGameEndFlg() {
		if (m_Gameover) { return; }
		m_Gameover = true;
		playing = false;
		pacmanMove.moveStop();
		pacmanMove.stopAllActiveSkill();
		m_Sound.stopAll();
		m_Define.End();
		result.score = m_Score.getScorePoint();
		Common_SendResult(JsonConvert.SerializeObject(result));
	}
}
