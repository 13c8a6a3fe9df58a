/*
 * Runs a per-frame phase machine that shows catalogue-quest reward popups, then optionally new
 * appeal-mark popups, each possibly followed by a tutorial scenario popup, and ends by raising a
 * finish callback. Begin, BeginCatalogue or BeginAppealMark set m_Phase, save the back-key state
 * and block input. Update advances the phases. The popup callbacks, CatalogueFinish and
 * AppealFinish, pick the next reward, the appeal stage or phase 50. m_RewardCount indexes
 * whichever list the current stage uses and is reset when a stage begins. The static helpers only
 * build popup argument dictionaries, so they can be called without an instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Solnelix.Models;

public class CatalogueComp : MonoBehaviour
{
	public enum Level
	{
		/// <summary>
		/// NO_TUTORIAL and SUCCEEDED below share this value, so comparing against any of the three
		/// gives the same result, and a switch cannot list them as separate cases.
		/// </summary>
		TUTORIAL_NONE,
		TUTORIAL_RUNNING,
		NO_TUTORIAL = TUTORIAL_NONE,	// GlobalUIController：チュートリアル終了後は戻るボタンとコイン＋を出す
		SUCCEEDED = TUTORIAL_NONE,		// LoginBonusSceneController：チュートリアル終了後はお知らせとキャンペーン結果
	}
	
	/// <summary>
	/// 図鑑クエストの段階（初心者クエスト中 = チュートリアル中）
	/// </summary>
	public static class CatalogueQuestLevel
	{
		public const Level beginner = Level.TUTORIAL_RUNNING;
	}
	
	/// <summary>
	/// 0 is idle, 10–16 catalogue rewards, 20–26 appeal marks, 30–31 fetching the catalogue, 40
	/// appeal check and 50 finish. The waiting phases 11, 16, 21, 26 and 41 do nothing until a
	/// popup callback sets a new phase.
	/// </summary>
	private int m_Phase;
	
	/// <summary>
	/// Stays 6 until phase 15 or BeginAppealMark overwrites it.
	/// </summary>
	private int m_TotalCount = 6;
	/// <summary>
	/// Index into m_CatalogueComp.reward during the catalogue stage and into m_AppealMark during
	/// the appeal stage.
	/// </summary>
	private int m_RewardCount;
	private int m_NowCount;
	
	private bool m_IsCatalogueReady;
	private bool m_CheckAppeal;
	/// <summary>
	/// Back-key state captured when a run begins and put back by the finish handlers.
	/// </summary>
	private bool m_EnableBackKey;
	
	private List<MarkData> m_AppealMark;
	private CatalogQuestNewComp m_CatalogueComp;
	
	public Action OnFinish;
	
	public Action OnCatalogueFinish;
	
	public Action OnAppealFinish;
	
	/// <summary>
	/// When set, pages replay their tutorial even if PlayerPrefs records it as played.
	/// </summary>
	public static bool ForceTutorial = false;
	
	public static Level QuestLevel{
		get{ return questLevel; }
		set{ questLevel = value; }
	}
	/// <summary>
	/// Starts as running until phase 30 compares cleared and total beginner quests.
	/// </summary>
	private static Level questLevel = Level.TUTORIAL_RUNNING;
	
	private void Start ()
	{
	}
	
	private void Update ()
	{
		switch (m_Phase)
		{
		// 待機
		case 0:
			break;
		
		//===========================================
		// カタログ処理
		//===========================================
		
		// 報酬チェック
		case 10:
			// Waits for any navigation to end so the popup does not open during a transition.
			if (NavigationHelper.Instance.IsNavigating) {
				break;
			}
			GlobalUIController.Instance.EnableNaviShield(false);
			// The popup callback ignores its int. A reward with story_id above 0 leads to phase 15
			// for its tutorial; otherwise CatalogueFinish(-1) moves on without changing scene.
			CreateCataloguePopup(m_CatalogueComp.reward[m_RewardCount], delegate { 
				if (m_RewardCount < m_CatalogueComp.reward.Length && m_CatalogueComp.reward[m_RewardCount].story_id > 0) // with TUTORIAL
				{
					m_Phase = 15;
				}				
				else
				{ // without TUTORIAL
					Debug.LogWarning("m_RewardCount < m_CatalogueComp.reward.Length : " + m_RewardCount + "/" + m_CatalogueComp.reward.Length);
					CatalogueFinish(-1);
				}
			});
			// Parks in phase 11 until the popup callback sets the phase.
			m_Phase++;
			break;
		
		// カタログポップアップ表示完了待ち
		case 11:
			break;
		
		case 15:
			// These counts are passed on, but the private CreateTutorialPopup overload replaces
			// them before building the popup.
			m_NowCount = m_CatalogueComp.number_of_quest.beginner_cleared;
			m_TotalCount = m_CatalogueComp.number_of_quest.beginner_all;
			CreateTutorialPopup(true, m_NowCount, m_TotalCount);
			m_Phase++;
			break;
		
		case 16:
			break;
		
		//===========================================
		// アピールマーク処理
		//===========================================
		
		// 報酬チェック
		case 20:
			if (NavigationHelper.Instance.IsNavigating) {
				break;
			}
			GlobalUIController.Instance.EnableNaviShield(false);
			PopUp.CreateGetAppealMarkPopup(m_AppealMark[m_RewardCount], delegate { 
				if (m_RewardCount < m_AppealMark.Count && m_AppealMark[m_RewardCount].story_id > 0) // with TUTORIAL
				{
					m_Phase = 25;
				}
				else
				{ // without TUTORIAL
					Debug.LogWarning("m_RewardCount < m_AppealMark.Count : " + m_RewardCount + "/" + m_AppealMark.Count);
					AppealFinish(-1);
				}
			});
			m_Phase++;
			break;
		
		// アピールマークポップアップ表示完了待ち
		case 21:
			break;

		case 25:
			CreateTutorialPopup(false, m_NowCount, m_TotalCount);
			m_Phase++;
			break;
		
		case 26:
			break;
		
		//===========================================
		// コレクション取得完了待ち
		//===========================================
		
		case 30:
			m_IsCatalogueReady = false;
			// Fetches the catalogue asynchronously. For example, 3 of 5 beginner quests cleared
			// sets TUTORIAL_RUNNING, and 5 of 5 sets TUTORIAL_NONE. m_IsCatalogueReady turns true
			// only on success, so after a failure phase 31 keeps waiting.
			CatalogQuestModel.Instance.GetNewComp().ContinueWith(result => {
				m_CatalogueComp = result.Result;
				
				if (m_CatalogueComp.number_of_quest.beginner_cleared != m_CatalogueComp.number_of_quest.beginner_all) {
					QuestLevel = Level.TUTORIAL_RUNNING;
				} else {
					QuestLevel = Level.TUTORIAL_NONE;
				}
			}).OnCompleted(result => {
				// 更新失敗
				if (!result.Success) {
				}
				else {
					// 準備完了
					m_IsCatalogueReady = true;
				}
			});
			m_Phase++;
			break;
		
		case 31:
			// コレクション更新完了待ち
			if (m_IsCatalogueReady && !PopUp.IsAnyPopup()) {
				// Also waits until no popup is open, so the reward popup is not stacked on
				// another.
				m_Phase++;
			}
			break;
		
		//===========================================
		// カタログチェック
		//===========================================
		
		case 32:
			// カタログチェック
			if (m_CatalogueComp.reward.Length > 0) {
				// イベント呼び出し
				GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
				// The line above restores the saved back-key state first, so BeginCatalogue
				// re-captures the caller's original value rather than the false set by Begin.
				// BeginCatalogue then resets m_RewardCount and moves to phase 10.
				BeginCatalogue(m_CatalogueComp);
			}
			// アピールマークチェック
			else if (m_CheckAppeal) {
				m_Phase = 40;
			}
			// 終了
			else {
				m_Phase = 50;
			}
			break;

		//===========================================
		// アピールマークチェック
		//===========================================
		
		case 40:
			// CheckAppealMark also calls SetUsed on the marks it finds, before any popup is shown.
			if (CheckAppealMark()) {
				BeginAppealMark(m_AppealMark, m_NowCount, m_TotalCount);
			}
			// 終了
			else {
				m_Phase = 50;
			}
			break;

		case 41:
			break;

		//===========================================
		// 終了
		//===========================================
		
		// 終了
		case 50:
			Finish();
			// Finish already sets phase 0; repeating it here keeps the machine idle.
			m_Phase = 0;
			break;
		}
	}
	
	/// <summary>
	/// Restores the saved back-key state, lifts the navigation shield and raises OnFinish.
	/// </summary>
	private void Finish() {
		GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
		GlobalUIController.Instance.EnableNaviShield(false);
		
		if (OnFinish != null) {
			OnFinish();
		}
		m_Phase = 0;
	}
	
	// カタログ確認開始
	public void Begin(bool appeal = false)
	{
		m_CheckAppeal = appeal;
		// A null catalogue sends the machine to phase 30, so the data is fetched before any popup.
		BeginCatalogue(null);
	}

	// カタログ処理後イベント
	private void CatalogueFinish(int scene)
	{
		// A negative scene means stay on the current screen. For example, with 2 rewards, closing
		// the first makes m_RewardCount 1, which is below 2, so phase 10 shows the second. When
		// OnFinish is set, phase 50 raises it; otherwise OnCatalogueFinish is raised here
		// directly.
		GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
		if (scene < 0) { // 遷移しない
			m_RewardCount++;
			if (m_RewardCount < m_CatalogueComp.reward.Length) {
				m_Phase = 10;
			}
			else if (m_CheckAppeal) {
				m_Phase = 40;
			}
			else if (OnFinish != null) {
				m_Phase = 50;
			}
			else {
				m_Phase = 0;
				
				// イベント呼び出し
				if (OnCatalogueFinish != null) {
					OnCatalogueFinish();
				}
			}
			return;
		}
		
		// If ToNextScene does not return SCENE, the flow goes on to the appeal or finish step,
		// skipping any remaining rewards. If it changes scene, the back key is enabled and the
		// phase stays parked at 16.
		GlobalUIController.NaviResult result = GlobalUIController.Instance.ToNextScene(scene, String.Empty);
		if (result != GlobalUIController.NaviResult.SCENE) {
			if (m_CheckAppeal) {
				m_Phase = 40;
			}
			else if (OnFinish != null) {
				m_Phase = 50;
			}
			else {
				m_Phase = 0;
				
				// イベント呼び出し
				if (OnCatalogueFinish != null) {
					OnCatalogueFinish();
				}
			}
		}
		else {
			GlobalUIController.Instance.EnableBackKey = true;
		}
	}

	// カタログ確認開始
	public void BeginCatalogue(CatalogQuestNewComp catalogue)
	{
		// A non-null catalogue starts at phase 10 with the rewards given; null starts at phase 30
		// to fetch them.
		m_CatalogueComp = catalogue;
		
		// カタログ確認
		m_RewardCount = 0;
		if (m_CatalogueComp == null) {
			m_Phase = 30;
		}
		else {
			m_Phase = 10;
		}

		// 操作無効
		m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
		// The value saved just above is the one restored by Finish, CatalogueFinish and
		// AppealFinish.
		GlobalUIController.Instance.EnableBackKey = false;
		GlobalUIController.Instance.EnableNaviShield(true);
	}
	
	// アピールマークの表示処理後イベント
	private void AppealFinish(int scene)
	{
		// m_RewardCount is not advanced here, so the appeal stage ends after the mark at the
		// current index.
		GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
		if (scene < 0) { // 遷移しない
			if (OnFinish != null) {
				m_Phase = 50;
			}
			else {
				m_Phase = 0;
				
				// イベント呼び出し
				if (OnAppealFinish != null) {
					OnAppealFinish();
				}
			}
			return;
		}
		
		GlobalUIController.NaviResult result = GlobalUIController.Instance.ToNextScene(scene, String.Empty);
		if (result != GlobalUIController.NaviResult.SCENE) {
			if (OnFinish != null) {
				m_Phase = 50;
			}
			else {
				m_Phase = 0;
				
				// イベント呼び出し
				if (OnAppealFinish != null) {
					OnAppealFinish();
				}
			}
		}
		else {
			GlobalUIController.Instance.EnableBackKey = true;
		}
	}
	
	// アピールマークのチェック処理
	private bool CheckAppealMark()
	{
		var marks = MarkData.GetAvailableMarks();
		if (marks == null) {
			return false;
		}
		
		// Only marks with is_new equal to 1 are appealed.
		var newMarks = marks.FindAll(obj => obj.is_new == 1);
		if (newMarks == null) {
			return false;
		}
		
		var count = newMarks.Count;
		if (count <= 0) {
			return false;
		}
		
		// Stores the list and calls SetUsed on every mark found. GetAppealMark therefore has this
		// side effect too.
		m_AppealMark = newMarks;
		for (var i = 0; i < newMarks.Count; i++) {
			MarkData.SetUsed(newMarks[i].MarkID);
		}
		return true;
	}
	
	public List<MarkData> GetAppealMark()
	{
		// Returns null when no new marks exist.
		if (CheckAppealMark()) {
			return m_AppealMark;
		}
		return null;
	}
	
	// アピールマーク獲得処理
	public void BeginAppealMark(List<MarkData> marks, int now, int total)
	{
		// アピールマークの設定
		m_AppealMark = marks;
		m_NowCount = now;
		m_TotalCount = total;
		m_RewardCount = 0;
		m_Phase = 20;
		
		// 操作無効
		m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
		GlobalUIController.Instance.EnableBackKey = false;
		GlobalUIController.Instance.EnableNaviShield(true);
	}
	
	//------------------------------------
	// Static
	//------------------------------------
	
	// チュートリアルシナリオ演出
	
	// シナリオ番号計算
	private void CreateTutorialPopup(bool catalogue, int now, int total)
	{
		// Stays 0 when m_RewardCount is past the end of the list.
		var notice = 0;
		Action<int> callback = null;
		if (catalogue) {
			if (m_RewardCount < m_CatalogueComp.reward.Length) {
				notice = m_CatalogueComp.reward[m_RewardCount].story_id;
			}
			callback = CatalogueFinish;
		}
		else {
			if (m_RewardCount < m_AppealMark.Count) {
				notice = m_AppealMark[m_RewardCount].story_id;
			}
			callback = AppealFinish;
		}
		
		// The passed progress is replaced: for example, story_id 3 is shown as 3 of 6.
		now = notice;
		total = 6;
		CreateTutorialPopup(notice, now, total, callback);
	}
	
	public static void CreateCataloguePopup(CatalogQuestNewCompContent data, Action<int> callback)
	{
		var itemType = (GameItemType)data.prize.item_type;
		var caption = data.prize.caption;
		var rewardMsg = String.Empty;
		var number = string.Format("No.{0}", data.prize.quest_id);
		// Wraps the prize type, id and amount for the popup icon.
		var reward = new NewCommonPopupIcons.DataSet(itemType, data.prize.item_id, data.prize.amount);
			
		var args = new Dictionary<string, object>();
		args.Add("Description", caption);
		args.Add("RewardMsg", rewardMsg);
		args.Add("Number", number);
		args.Add("Reward", reward);
		args.Add("Callback", callback);
		
		UIAtlas atlas = null;
		// PaintPiece prizes use their own atlas, Equipment gets a null atlas, and every other type
		// uses the GameItem atlas.
		if (itemType == GameItemType.PaintPiece) {
			atlas = GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.PaintPiece);
		}
		else if (itemType != GameItemType.Equipment) {
			atlas = GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.GameItem);
		}
		args.Add("Atlas", atlas);
		
		PopUp.CreateCatalogueQuestCompletePopup(args);
	}
	
	public static void CreateTutorialPopup(ZendeTra.TorlaNorPage scene, Action callback)
	{
		var notice = 0;
		// Maps the page type to a scenario index. Any other page keeps 0 and goes straight to the
		// callback.
		if (scene is ZendeTra.FriendListPage) {
			notice = 10;
		}
		else if (scene is MyRoomSceneController) {
			notice = 7;
		}
		else if (scene is CircleSceneController) {
			notice = 8;
		}
		else if (scene is ZendeTra.ShopPage) {
			notice = 9;
		}

		// チュートリアル再生済みか確認
		var key = string.Format("Tutorial_{0}", scene.name);
		var tutorial = PlayerPrefs.GetInt(key, 0);
		if (ForceTutorial) {
			tutorial = 0;
		}
		
		if (notice == 0 || tutorial == 1) {
			if (callback != null) {
				callback();
			}
			return;
		}
		
		// チュートリアルを行う
		var now = notice;
		// -1 is passed as Total for these page tutorials, which carry no quest count.
		var total = -1; // カウントなし
		CreateTutorialPopup(notice, now, total,	delegate(int next) {
			Debug.Log("Tutorial NextScene = " + next);
			// The page is marked as played only after the popup reports back, so closing the app
			// before then replays it.
			PlayerPrefs.SetInt(key, 1);
			PlayerPrefs.Save();
			if (callback != null) {
				callback();
			}
		});
	}
	
	/// <summary>
	/// Packs the scenario index, progress and callback under the keys the tutorial popup reads.
	/// </summary>
	public static void CreateTutorialPopup(int index, int now, int total, Action<int> callback)
	{
		var args = new Dictionary<string, object>();
		args.Add("Index", index);
		args.Add("Now", now);
		args.Add("Total", total);
		args.Add("Callback", callback);
		
		PopUp.CreateTutorialPopup(args);
	}

	/// <summary>
	/// Builds a one-reward catalogue for testing. Random.Range with ints excludes the upper bound,
	/// so the item type is 1–11 and the amount 1–100. A story above 0 sends phase 10 into the
	/// tutorial branch.
	/// </summary>
	public static Solnelix.Models.CatalogQuestNewComp GetDummy(int story)
	{
		var content = new Solnelix.Models.CatalogQuestNewCompContentIn();
		content.id = 1;
		content.quest_id = 1;
		content.item_type = UnityEngine.Random.Range(1,12);
		content.item_id = 1;
		if (content.item_type == (int)GameItemType.Equipment)
		{
			content.item_id = PopupIconData.RandomEquipment();
		}
		if (content.item_type == (int)GameItemType.PaintPiece)
		{
			content.item_id = 101;
		}
		content.item_para = 0;
		content.amount = UnityEngine.Random.Range(0,100) + 1;
		content.item_per = 0;
		content.caption = "カタログクエスト内容";
		
		var prize = new Solnelix.Models.CatalogQuestNewCompContent();
		prize.prize = content;
		prize.story_id = story;
		var reward = new Solnelix.Models.CatalogQuestNewCompContent[]{prize};
		
		var numberOfQuest = new Solnelix.Models.CatalogQuestNumberOfQuest();
		numberOfQuest.beginner_all = 5;
		// Zero of five cleared, so phase 30 logic would treat this data as TUTORIAL_RUNNING.
		numberOfQuest.beginner_cleared = 0;
		
		var comp = new Solnelix.Models.CatalogQuestNewComp();
		comp.reward = reward;
		comp.number_of_quest = numberOfQuest;
		return comp;
	}
}
