/*
 * In-game HUD with sliding top and bottom bars, coin and box counters, and two skill buttons. It
 * also drives a skill description popup, a skill recovery button, a retire menu, a disconnect
 * notice and skill cut-ins. m_PopupFlg is shared by the menu and recovery taps, so only one of
 * their popups opens at a time; each popup's close callback sets it back. The recovery button's
 * enabled state is recomputed in one place, RecoverySkillActive, from the usage state of the skill
 * buttons.
 */
using UnityEngine;

public class MinigameHUD : MonoBehaviour {
	/// <summary>
	/// スキルボタンの数
	/// </summary>
	private const short MAX_SKILL_BTN = 2;
	protected MiniGameDefine m_Define;
	
	public Transform m_Top;
	[SerializeField] private Transform m_Bottom;
	[SerializeField] private DisconnectNotifyLine m_DisconnectLine;
	[SerializeField] private GameObject m_Content;
	[SerializeField] private UILabel m_CoinCount;
	[SerializeField] private UILabel m_BagCount;
	[HideInInspector] public System.Action OnRetireTap;
	[SerializeField] private Collider m_ButtonColl;
	
	public SkillButton[] m_SkillButtons = null;
	//スキルの使用中判定を格納するＦmag
	//　最大サイズで格納　使用
	public bool[] m_SkillFlg;
	[SerializeField] private SkillDescriptionPopup m_DescriptionPopup;
	//スキル復活ボタン
	[SerializeField] private UIButton m_RecoverButton;
	private bool m_RecoverFlg;	
	private bool m_ButtonFlg;
	private System.Action m_RecoverSkillAction;

	//カットインパス
	[SerializeField]public GameObject m_CutInBase;
	[SerializeField]public GameObject m_CutInPrefab;
	//カットインの表示位置
	public Vector3 CUTIN_SHOW_POSITION;
	public Vector3 CUTIN_HIDE_POSITION;
	
	/// <summary>
	/// True while no menu or recovery popup opened from the HUD is showing.
	/// </summary>
	private bool m_PopupFlg = true;

	/// <summary>
	/// The bars start off-screen at ±900 so that Show can slide them in to ±568.
	/// </summary>
	public virtual void Init( MiniGameDefine a_Define){
		m_Define = a_Define;
		InitCoinTreasueBox();
		m_Top.localPosition = new Vector3(0,900,0);
		m_Bottom.localPosition = new Vector3(0,-900,0);
		m_DisconnectLine.Init();
		InitSkill(Vector3.zero,Vector3.zero);
	}

	public void End(){
		SleepAllSkill();
		m_RecoverButton.enabled = false;
		m_ButtonColl.enabled = false;
	}

	public void Show(){
		Holoville.HOTween.HOTween.To(m_Top,0.4f,new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(0,568,0)).Ease(Holoville.HOTween.EaseType.EaseOutSine));
		Holoville.HOTween.HOTween.To(m_Bottom,0.4f,new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(0,-568,0)).Ease(Holoville.HOTween.EaseType.EaseOutSine));
	}
	public void Hide(){
		Holoville.HOTween.HOTween.To(m_Top,0.4f,new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(0,900,0)).Ease(Holoville.HOTween.EaseType.EaseOutSine));
		Holoville.HOTween.HOTween.To(m_Bottom,0.4f,new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(0,-900,0)).Ease(Holoville.HOTween.EaseType.EaseOutSine));
	}

	public void ShowDisconnectMessage(string a_Message, int playerIndex, Solnelix.MiniGames.GamePlayerData a_Avatar){
		m_DisconnectLine.ShowLine( a_Message, a_Avatar.Name, playerIndex, a_Avatar.Character);
	}

	/// <summary>
    /// ミニゲーム通信切断時に表示するポップアップを表示する。ゲーム終了後に表示されます。
    /// </summary>
    /// <param name="a_EndAction">ユーザーのアクションにより実行する処理</param>
	public void ShowLostConnectionMessage( System.Action a_EndAction){
		// The popup flag, the menu collider and the recovery flag are all cleared here and nothing
		// in this class restores them, so menu and recovery taps stay blocked from then on.
		m_PopupFlg = false;;
		m_ButtonColl.enabled = false;
		m_RecoverFlg = false;
		PopUp.CloseTop();
		m_DisconnectLine.ShowPopup(a_EndAction);
		Hide();
	}

	

	public int CurrentCoin { get; private set; }
	public int CurrentBox { get; private set;	}

	private void InitCoinTreasueBox(){
		SetCoin(0);
		SetTreasueBox(0);
	}

	private void SetCoin(int coin) {
		CurrentCoin = coin;
		m_CoinCount.text = coin.ToString();
	}
	private void SetTreasueBox(int box) {
		CurrentBox = box;
		m_BagCount.text = box.ToString();
	}

	//現在のアクセス中のコインと宝箱の合計を受ける
	public void SetData(int coin,int box){
		// Only the properties change here. The labels keep the old numbers until
		// RefreshCoinAndBox.
		CurrentCoin = coin;
		CurrentBox = box;
	}

	//SetDataで届いた値を反映
	public void RefreshCoinAndBox(){
		m_CoinCount.text = CurrentCoin.ToString();
		m_BagCount.text = CurrentBox.ToString();
	}

	//通信メニューボタン
	public GameObject CreateMenuStatus(GameObject a_prefab){
		GameObject menu = NGUITools.AddChild(this.gameObject,a_prefab);
		menu.transform.parent = m_Content.transform;
		menu.transform.localPosition = new Vector3(80,-25,0);
		return menu;
	}
	public  void OnMenuTap(){
		// Both guards are cleared until the retire popup's close callback turns them back on.
		if(m_PopupFlg == false){ return; }
		if(m_ButtonColl.enabled == false){ return; }
		m_PopupFlg = false;
		m_ButtonColl.enabled = false;
		// do pop up
		PopUp.CreateRetirePopup(OnRetireTap, () => {
			m_ButtonColl.enabled = true;
			m_PopupFlg = true;
		});
		
	}

	//---------------------------------//
	//スキルボタン関数達---------------------//
	//---------------------------------//
	public virtual void InitSkill(Vector3 a_Show,Vector3 a_Hide){
		AllButtonIsUnUseable();
		m_DescriptionPopup.Init();
		m_SkillFlg = new bool[MAX_SKILL_BTN];
		CUTIN_SHOW_POSITION = a_Show;
		CUTIN_HIDE_POSITION = a_Hide;
		m_RecoverFlg = true;
		for(int i = 0 ; i < MAX_SKILL_BTN;i++){
			m_SkillFlg[i] = false;
		}
		
	}

	/// <summary>
	/// Null or empty skill data disables every slot and hides the recovery button. Otherwise each
	/// slot with data is initialized, and counts as usable when SkillButton.Init returns true;
	/// slots without data are disabled and data beyond two entries is ignored. For example, one
	/// skill sets up slot 0 and disables slot 1. The recovery button is then shown if at least one
	/// slot is usable, but starts disabled until ActiveSkill.
	/// </summary>
	public void SetSkillData(Solnelix.Models.MiniGameType a_GameType, Solnelix.MiniGames.PlayerSkillData[] a_SkillData, System.Action<int> a_UseSkillAction, System.Action a_RecoverSkillAction)
	{
		this.m_RecoverSkillAction = a_RecoverSkillAction;

		if (a_SkillData == null)
		{
			AllButtonIsUnUseable();
			return;
		}

		if (a_SkillData.Length == 0)
		{
			AllButtonIsUnUseable();
			return;
		}

		UIAtlas atlas = null;
		if ( m_Define != null)
		{
			atlas = m_Define.SkillIconAtlas;
		}
		int usable = 0;
		for( int i = 0; i < MAX_SKILL_BTN; i++) {
			if( i < a_SkillData.Length) {
				if(m_SkillButtons[i].Init(a_GameType, i, a_SkillData[i], OnButtonTap, atlas, a_UseSkillAction)){
					++usable;
				}
			}
			else {
				m_SkillButtons[i].DisableInCurrentMinigame();
			}
		}
		// 1つでもスキルがあれば
		if (usable == 0)
		{
			m_RecoverButton.gameObject.SetActive(false);
		}
		else
		{
			m_RecoverButton.gameObject.SetActive(true);
			RecoverySkillActive(false);
		}
	}

	private void AllButtonIsUnUseable()
	{
		for (int i = 0; i < MAX_SKILL_BTN; i++)
		{
			m_SkillButtons[i].DisableInCurrentMinigame();
		}
		m_RecoverButton.gameObject.SetActive(false);
	}

	//全部消す
	public void SleepAllSkill(){
		m_DescriptionPopup.BtnActive(false);
		for( int i = 0 ;i < MAX_SKILL_BTN;i++){
			m_SkillButtons[i].ShineActive(false);
			m_SkillFlg[i] = false;
		}
		RecoverySkillActive(false);
	}
	public void SleepAllSkillBtn(){
		Debug.Log("スキルボタン終了");
		for( int i = 0; i  < MAX_SKILL_BTN;i++){
			m_SkillButtons[i].Sleep();
		}
		m_RecoverFlg = false;
		m_DescriptionPopup.OnCloseTap();
		RecoverySkillActive(false);
	}

	//送られた配列の数値回し
	public void ActiveSkill(bool[] isActive){
		for( int i = 0 ;i < MAX_SKILL_BTN;i++){
			if (m_SkillButtons[i].CanUseInCurrentMinigame == false)
			{
				continue;
			}
			m_SkillButtons[i].SetActive(isActive[i]);
			m_SkillFlg[i] = m_SkillButtons[i].IsActive;
		}
		Debug.Log("スキルフラグ"+isActive[0]+"と"+isActive[1]);
		m_DescriptionPopup.BtnActive(m_SkillButtons[m_DescriptionPopup.parent].IsActive);
		RecoverySkillActive(true);
	}
	//最大スキルカウントから回数を引っ張ってくる
	public bool IsUpdateSkillCount(int[] count){
		bool atLeastOneSkillHasActivated = false;
		for( int i = 0 ;i < count.Length && i < MAX_SKILL_BTN ;i++){
			bool loop = m_SkillButtons[i].SetRemain(count[i]);
			//使用回数があったら通る
			if(loop == true){
				atLeastOneSkillHasActivated = loop;			
			}
			if(m_SkillButtons[i].IsActive == false){
				m_SkillFlg[i] = false;
			}
		}
		//使用したなら再度スキルの判定回し
		return atLeastOneSkillHasActivated;
	}

	//スキルを押した後
	public virtual void OnButtonTap(int a_ID){
		if(SoundManager.Instance != null){
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");
		}
		m_DescriptionPopup.Show(m_SkillButtons[a_ID],m_SkillFlg[a_ID]);
	}

	//スキル復活ボタンを押した後
	public void RecoverySkillTap(){
		// The button stays disabled while a popup is open. With no potions and fewer than 5
		// diamonds, the failure popup opens and its close restores the button. For example, 0
		// potions and 4 diamonds fail, while 0 potions and 5 diamonds reach the recovery popup.
		// There, the first callback restores the flags, leaves the button disabled and runs the
		// action passed to SetSkillData; the second callback re-enables the button.
		if(m_PopupFlg == false){ return; }
		if(m_RecoverFlg == false){ return; }
		// disable
		m_RecoverFlg = false;
		m_PopupFlg = false;
		RecoverySkillActive(false);
		
		// sound tap
		SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");
		
		int totalDiamond = Solnelix.Models.ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond;
		int skillPotionNum = Solnelix.Models.ProfileModel.Instance.CurrentPlayer.BasicInfo.SkillPotionCount;
	
		if( skillPotionNum == 0 && totalDiamond < 5)
		{
			PopUp.CreateSkillRecoveryFailedPopup(
				() => { 
					m_RecoverFlg = true;
					m_PopupFlg = true;
					RecoverySkillActive(true);
				}
			);
		}
		else
		{
			PopUp.CreateSkillRecoveryPopup(
				() => { 
						m_RecoverFlg = true;
						m_PopupFlg = true;
						RecoverySkillActive(false);
						m_RecoverSkillAction();
					},
				() => {
						m_RecoverFlg = true;
						m_PopupFlg = true;
						RecoverySkillActive(true);
					}
			);
		}
	}

	/// <summary>
	/// Nothing happens while the button is hidden or its collider is off. A request to enable is
	/// turned into disable when every skill button reports IsMaxUsage, so the button can't be
	/// offered when no skill is left to recover.
	/// </summary>
	private void RecoverySkillActive(bool a_flg){
		if(m_RecoverButton.gameObject.activeSelf == false){
			return ;
		}
		if(m_RecoverButton.GetComponent<Collider>().enabled == false){
			return ;
		}
		if( a_flg == true){ 
			a_flg = false;
			//どれか一つでも未使用のスキルボタンがあればtrue
			for(int i = 0 ; i < MAX_SKILL_BTN;i++){
				if(m_SkillButtons[i].IsMaxUsage == false){
					a_flg = true;
				}
			}
		}
		
		if(a_flg == true){ 
			m_RecoverButton.enabled = true;
			m_RecoverButton.SetState(UIButtonColor.State.Normal,true);
		}
		else{
			m_RecoverButton.enabled = false;
			m_RecoverButton.SetState(UIButtonColor.State.Disabled,true);
		}
	}
	
	//スキルカットイン作成
	public virtual void ShowSkillEffect(int teamIndex ,Solnelix.MiniGames.PlayerSkillData playerSkillData) {

		// Each call makes a new cut-in instance under m_CutInBase. It is given the hide and show
		// positions set by InitSkill, and Show and then Hide(2f) are called on it straight away.
		GameObject cut = NGUITools.AddChild(m_CutInBase, m_CutInPrefab);
		SkillCutInController ctrl = cut.GetComponent<SkillCutInController>();
		ctrl.Init(CUTIN_HIDE_POSITION,CUTIN_SHOW_POSITION);
		ctrl.SetData(teamIndex,playerSkillData.Id);
		ctrl.Relocate(teamIndex);
		
		ctrl.Show();
		ctrl.Hide(2f);
	}
}
