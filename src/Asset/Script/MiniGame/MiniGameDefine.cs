/*
 * Base component for a four-player minigame screen. It maps each player's global seat id to a
 * local id that puts this client at 0, and tracks who has left the room. It passes game state,
 * skill activation, the communication indicator and the intro, start and result animations on to a
 * MinigameHUD and a guide controller. Init must run first, because it creates the last-activation
 * record that ReCheckSkill reads. SetupMyGlobalId then builds the tables that the id lookups and
 * room checks index into.
 */
using UnityEngine;
using System.Collections;

public class MiniGameDefine : MonoBehaviour {
	public const int PLAYER_NUM = 4;
	//	０４２でターン経過前の通信データと判断させるためのオフセット
	//	０４１ターンでクリティカルが出た場合、１５ビット以上必要なので
	//	現在ターン数５桁＋１クリティカルを用意する。
	private const int TURNCOUNT_OFFSET = 10000;
	/// <summary>
	/// スキルボタンの数
	/// </summary>
	protected const short MAX_SKILL_BTN = 2;
	
	/// <summary>
	/// These are indexed 0..PLAYER_NUM-1 and stay null until SetupMyGlobalId runs.
	/// </summary>
	private int[]	GlobalId = null;
	private int[]	LocalId = null;
	private bool[]	InRoom = null;

	[SerializeField] protected MinigameHUD				m_MinigameHUD;
	[SerializeField] protected UIPanel					m_UIPanel;
	[SerializeField] protected GameObject				m_NowCommunicationShow;
	[SerializeField] protected MinigameGuideController	m_GuideController;
	
	public UIAtlas	SkillIconAtlas;
	public UIAtlas	MissionPopupAtlas;
	/// <summary>
	/// HUD上にメニューボタンを出した場合のプレハブ
	/// </summary>
	public	GameObject	m_MenuStatusPrefab;

	protected Solnelix.Models.MiniGameType m_MiniGameType;

	/// <summary>
	/// The turn count goes above the data value, and the data's sign is kept on the whole result.
	/// Turn 3 with data 25 gives 30025, and turn 3 with data -25 gives -30025. The turn stays
	/// recoverable only while the data's magnitude is below TURNCOUNT_OFFSET.
	/// </summary>
	public static int TurnRecvDataSet( int a_TurnCount, int a_Data) {
		int turndata = 0;
		
		if( a_Data >= 0) {
			turndata = a_TurnCount * TURNCOUNT_OFFSET + a_Data;
		}
		else {
			turndata = -a_TurnCount * TURNCOUNT_OFFSET + a_Data;
		}

		return turndata;
	}

	public int MyGlobalId{ get; private set;}

	public int GetGlobalId( int a_LocalId) {
		// Before SetupMyGlobalId (MyGlobalId is -1 from Init), or for an id outside 0..3, this
		// returns 0, which is also a valid id.
		if( MyGlobalId == -1 || a_LocalId < 0 || a_LocalId >= PLAYER_NUM) {
			Debug.Log("GetGlobalIdエラー");
			return 0;
		}

		return GlobalId[a_LocalId];
	}

	public int GetLocalId( int a_GlobalId) {
		if( MyGlobalId == -1 || a_GlobalId < 0 || a_GlobalId >= PLAYER_NUM) {
			Debug.Log("GetLocalIdエラー");
			return 0;
		}
		return LocalId[a_GlobalId];
	}

	/// <summary>
	/// グローバルＩＤ設定
	/// </summary>
	/// <param name="a_MyGlobalId"></param>
	protected void SetupMyGlobalId( int a_MyGlobalId) {
		MyGlobalId = a_MyGlobalId;
		
		GlobalId = new int[PLAYER_NUM];
		LocalId = new int[PLAYER_NUM];
		InRoom = new bool[PLAYER_NUM];
		// Ids are rotated so local 0 is this client, and LocalId is the inverse of GlobalId. With
		// MyGlobalId 1, GlobalId is {1,2,3,0} and LocalId is {3,0,1,2}. MyGlobalId is expected to
		// be in 0..PLAYER_NUM-1.
		for( int i = 0; i < PLAYER_NUM; i++) {
			GlobalId[i] = ( i + MyGlobalId) % PLAYER_NUM;
			LocalId[i] = ( PLAYER_NUM + i - MyGlobalId) % PLAYER_NUM;
			InRoom[i] = true;
		}
	}

	/// <summary>
	/// OutRoomDraw runs, and true is returned, only on the first call for a given id.
	/// </summary>
	protected bool OutRoom( int a_GlobalId) {
		if( InRoom[a_GlobalId] == true) {
			InRoom[a_GlobalId] = false;
			OutRoomDraw( a_GlobalId);
			return true;
		}

		return false;
	}

	protected virtual void OutRoomDraw( int a_GlobalId) {
	}


	/// <summary>
	/// ゲームも終わったか判断
	/// </summary>
	/// <param name="a_GlobalId"></param>
	/// <returns></returns>
	public virtual bool IsGameOver( int a_GlobalId) {
		if( InRoom[a_GlobalId] == false) {
			return true;
		}
		return IsHP(a_GlobalId);
	}

	protected virtual bool IsHP(int a_GlobalId){
		return false;
	}
	
	/// <summary>
	/// ゲームステータス更新
	/// </summary>
	/// <param name="data"></param>
	public void UpdateGameState(Solnelix.MiniGames.GameData data){
		//コインと宝箱をセット
		m_MinigameHUD.SetData(data.Coin,data.TreasureBox);
		// If any skill's remaining count changed, the last activation is replayed so that button
		// states match the new counts.
		UpdateSkillCount(data.CurrentPlayer.State.SkillCounts);
	}
	
	public void ShowLostConnectionMessage(System.Action a_EndAction){
		m_MinigameHUD.ShowLostConnectionMessage(a_EndAction);
	}

	public void NowCommunicationShow(bool a_flg){
		m_NowCommunicationShow.SetActive(a_flg);
	}


	public System.Collections.IEnumerator MissonPopup(){
		yield return StartCoroutine( m_GuideController.IRunIntroAnim());
	}

	public System.Collections.IEnumerator StartAnim(){
		yield return StartCoroutine( m_GuideController.IRunStartAnim());
	}

	public void FinishAnim(System.Action onFinish)
	{
		m_MinigameHUD.End();
		PopUp.CloseAll();
		m_GuideController.InitResultAnim();
		m_GuideController.ShowResultAnim(onFinish);
		if(SoundManager.Instance != null){
			SoundManager.Instance.PlaySE("Sound/SE/se_timeOver");
			SoundManager.Instance.StopBGM();
		}
	}

	public virtual void Init( Solnelix.Models.MiniGameType a_MiniGameType, System.Action OnRetireTap){
		MyGlobalId = -1;
		
		m_MiniGameType = a_MiniGameType;
		InitMinigameHUD(OnRetireTap);
		m_NowCommunicationShow.SetActive(true);
	}

	private void InitMinigameHUD(System.Action OnRetireTap){
		// HUD Init calls InitSkill with zero cut-in positions, so SkillInit must come after it to
		// set the real ones.
		m_MinigameHUD.Init(this);
		SkillInit();
		m_LastActiveAction = new LastActiveSkillAction();
		m_MinigameHUD.OnRetireTap = OnRetireTap;
	}

	public void MinigameHUD_Show(){
		m_MinigameHUD.Show();
	}


	public void RefreshCoinAndBox()
	{
		m_MinigameHUD.RefreshCoinAndBox();
	}


	protected virtual void SkillInit(){
		m_MinigameHUD.InitSkill(new Vector3(-130f,-10,0f),new Vector3(412,-10,0));
	}

	public void End(){
		RefreshCoinAndBox();
		m_MinigameHUD.SleepAllSkill();
		m_MinigameHUD.SleepAllSkillBtn();
		NowCommunicationShow (false);
	}

	public virtual void SkillCutInShow(int a_GlobalId, Solnelix.MiniGames.PlayerSkillData a_Skill, int skillIndex = 0, int a_Num = 0)
	{
		m_MinigameHUD.ShowSkillEffect(a_GlobalId, a_Skill);
	}

	public void UpdateSkillCount( int[] SkillCounts)
	{
		bool bStatus = false;
		bStatus = m_MinigameHUD.IsUpdateSkillCount(SkillCounts);
		if( bStatus == true)
		{
			ReCheckSkill();
		}
	}

	public void SleepAllSkill(){
		m_MinigameHUD.SleepAllSkill();
	}

	public void ReCheckSkill(){
		// Mode 1 replays the select-question activation and mode 2 the answer-question one with
		// its saved genre. Mode 0, the value before any activation, does nothing.
		switch (m_LastActiveAction.IsWhenSelecQuestion) {
		case 1:
			ActiveSkillWhenSelectQuestion(m_LastActiveAction.IsMyTurn);
			break;
		case 2:
			ActiveSkillWhenAnswerQuestion(m_LastActiveAction.IsMyTurn, m_LastActiveAction.QuizGenreId);
			break;
		}
	}


	public virtual void ActiveSkillWhenSelectQuestion(bool isMyTurn){
		// The call is recorded so ReCheckSkill can repeat it. The base version then sends two
		// false flags, one per HUD skill slot, which sets every usable button inactive.
		m_LastActiveAction.IsWhenSelecQuestion = 1;
		m_LastActiveAction.IsMyTurn = isMyTurn;
		m_LastActiveAction.QuizGenreId = 0;
		//最大のスキルボタンの数をつかう
		bool[] flg = new bool[2];
		for (int i = 0; i < 2;i ++) {
			flg[i] = false;
		}
		m_MinigameHUD.ActiveSkill(flg);
	}
	public virtual void ActiveSkillWhenAnswerQuestion(bool isMyTurn, int genreID){
		m_LastActiveAction.IsWhenSelecQuestion = 2;
		m_LastActiveAction.IsMyTurn = isMyTurn;
		m_LastActiveAction.QuizGenreId = genreID;
		bool[] flg = new bool[2];
		for (int i = 0; i < 2; ++i) {
			flg[i] = false;
		}
		m_MinigameHUD.ActiveSkill(flg);
	}

	protected LastActiveSkillAction m_LastActiveAction;
	protected class LastActiveSkillAction{
		public int IsWhenSelecQuestion;
		public bool IsMyTurn;
		public int QuizGenreId;
	}

	// 0が全ジャンルに有効
	// それ以外は数値が一致したら有効に
	protected bool CompareGenre(int genreA, int genreB){
		return (genreA == 0) || (genreA == genreB);
	}


}
