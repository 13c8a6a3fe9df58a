/*
 * Drives two skill buttons, a skill-recovery button and the skill cut-in animation for a minigame
 * HUD. Common_Init must run before SetSkillData, because it supplies the define used for the icon
 * atlas and the HUD used by the recovery tap. SetSkillData binds skill data and callbacks to the
 * buttons. Common_ActiveSkill, IsUpdateSkillCount and SkillCountDecrease then keep m_SkillFlg in
 * step with each button's active state. RecoverySkillActive recomputes whether recovery can be
 * tapped.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using Solnelix.Models;

public abstract class SkillUIBase : MonoBehaviour
{
	/// <summary>
	/// One flag per skill button, sized 2 by Common_Init; it mirrors whether that button is active
	/// and is cleared once the button stops being active.
	/// </summary>
	protected bool[] m_SkillFlg;
	[SerializeField]
	protected UIButton m_RecoverButton;
	[SerializeField]
	[Tooltip("スキルカットイン生成先\nCenterの子にあるCutInオブジェクトを指定")]
	private GameObject m_CutInBase;
	[SerializeField]
	private GameObject m_CutInPrefab;
	[HideInInspector]
	public bool m_RecoverFlg;
	protected System.Action<int> m_UseSkillAction;
	protected System.Action m_RecoverSkillAction;
	protected Vector3 CUTIN_SHOW_POSITION;
	protected Vector3 CUTIN_HIDE_POSITION;
	private MinigameHUDBase m_MinigameHUD;
	private MiniGameDefineBase m_DefineBase;
	[SerializeField]
	protected SkillButton[] m_SkillButtons;
	public abstract void Init(MinigameHUDBase a_MinigameHUD, MiniGameDefineBase a_DefineBase, Vector3 a_Show, Vector3 a_Hide);
	public abstract void ActiveSkill(bool[] isActive);
	public abstract void SleepAllSkill();
	public abstract void SleepAllSkillBtn();
	public abstract void OnButtonTap(int a_ID);
	/// <summary>
	/// Returns null when the buttons are unassigned, the index is out of range, or the button was
	/// disabled for the current minigame.
	/// </summary>
	public SkillData Get_Skill(int a_BottonIndex)
	{
		if (this.m_SkillButtons == null)
		{
			return null;
		}
		if (a_BottonIndex < 0 || a_BottonIndex >= this.m_SkillButtons.Length)
		{
			return null;
		}
		if (!this.m_SkillButtons[a_BottonIndex].CanUseInCurrentMinigame)
		{
			return null;
		}
		return this.m_SkillButtons[a_BottonIndex].m_SkillDataBase;
	}
	protected void Common_Init(MinigameHUDBase a_MinigameHUD, MiniGameDefineBase a_DefineBase, Vector3 a_Show, Vector3 a_Hide)
	{
		this.m_MinigameHUD = a_MinigameHUD;
		this.m_DefineBase = a_DefineBase;
		this.CUTIN_SHOW_POSITION = a_Show;
		this.CUTIN_HIDE_POSITION = a_Hide;
		// The button count is fixed at 2 throughout this class, so m_SkillButtons must hold at
		// least two entries or these loops throw.
		this.m_SkillFlg = new bool[2];
		for (int i = 0; i < 2; i++)
		{
			this.m_SkillFlg[i] = false;
		}
		this.m_RecoverFlg = true;
		this.AllButtonIsUnUseable();
	}
	public void End()
	{
		this.SleepAllSkill();
		this.SleepAllSkillBtn();
		this.m_RecoverButton.enabled = false;
	}
	public void SetSkillData(MiniGameType a_GameType, SkillData[] a_SkillData, System.Action<int> a_UseSkillAction, System.Action a_RecoverSkillAction)
	{
		// Callbacks are stored before the empty checks, so they are replaced even when no skills
		// arrive.
		this.m_UseSkillAction = a_UseSkillAction;
		this.m_RecoverSkillAction = a_RecoverSkillAction;
		if (a_SkillData == null)
		{
			this.AllButtonIsUnUseable();
			return;
		}
		if (a_SkillData.Length == 0)
		{
			this.AllButtonIsUnUseable();
			return;
		}
		UIAtlas a_Atlas = null;
		if (this.m_DefineBase != null)
		{
			a_Atlas = this.m_DefineBase.SkillIconAtlas;
		}
		// Counts buttons whose Init reports success; a one-entry array sets up button 0 and
		// disables button 1, giving at most 1.
		int num = 0;
		for (int i = 0; i < 2; i++)
		{
			if (i < a_SkillData.Length)
			{
				if (this.m_SkillButtons[i].Init(a_GameType, this.m_DefineBase, i, a_SkillData[i], new System.Action<int>(this.OnButtonTap), a_Atlas, a_UseSkillAction))
				{
					num++;
				}
			}
			else
			{
				this.m_SkillButtons[i].DisableInCurrentMinigame();
			}
		}
		if (num == 0)
		{
			this.m_RecoverButton.gameObject.SetActive(false);
			return;
		}
		this.m_RecoverButton.gameObject.SetActive(true);
		// The recovery button is shown but disabled until Common_ActiveSkill calls
		// RecoverySkillActive(true).
		this.RecoverySkillActive(false);
	}
	protected void AllButtonIsUnUseable()
	{
		for (int i = 0; i < 2; i++)
		{
			this.m_SkillButtons[i].DisableInCurrentMinigame();
		}
		this.m_RecoverButton.gameObject.SetActive(false);
	}
	public bool IsUpdateSkillCount(int[] count)
	{
		bool result = false;
		for (int i = 0; i < count.Length && i < 2; i++)
		{
			bool flag = this.m_SkillButtons[i].SetRemain(count[i]);
			if (flag)
			{
				result = flag;
			}
			if (!this.m_SkillButtons[i].IsActive)
			{
				this.m_SkillFlg[i] = false;
			}
		}
		return result;
	}
	public void SkillCountDecrease(int a_Index)
	{
		this.m_SkillButtons[a_Index].SetRemain(this.m_SkillButtons[a_Index].AsyncGetRemain() - 1);
		if (!this.m_SkillButtons[a_Index].IsActive)
		{
			this.m_SkillFlg[a_Index] = false;
		}
	}
	/// <summary>
	/// isActive needs at least two entries, since the log reads indexes 0 and 1 even when a button
	/// is skipped; skipped buttons keep their previous flag.
	/// </summary>
	protected void Common_ActiveSkill(bool[] isActive)
	{
		for (int i = 0; i < 2; i++)
		{
			if (this.m_SkillButtons[i].CanUseInCurrentMinigame)
			{
				this.m_SkillButtons[i].SetActive(isActive[i]);
				this.m_SkillFlg[i] = this.m_SkillButtons[i].IsActive;
			}
		}
		Debug.Log("スキルフラグ" + isActive[0] + "と" + isActive[1]);
		this.RecoverySkillActive(true);
	}
	/// <summary>
	/// Ignored unless the HUD reports its buttons as tappable; HUD buttons stay off while a popup
	/// is open, and every exit path turns them back on.
	/// </summary>
	public void RecoverySkillTap()
	{
		if (!this.m_MinigameHUD.IsBotton())
		{
			return;
		}
		this.m_MinigameHUD.BottonFlg(false, false);
		this.RecoverySkillActive(false);
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1f, false);
		}
		if (MissionModel.Instance.CurrentTeam == null)
		{
			this.m_MinigameHUD.BottonFlg(true, false);
			this.RecoverySkillActive(false);
			this.m_RecoverSkillAction.Invoke();
			return;
		}
		int totalDiamond = ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond;
		int skillPotionCount = ProfileModel.Instance.CurrentPlayer.BasicInfo.SkillPotionCount;
		// The failed popup appears only with zero potions and fewer than 5 diamonds; 0 potions and
		// 4 diamonds fails, while 5 diamonds or any potion opens the confirm popup.
		if (skillPotionCount == 0 && totalDiamond < 5)
		{
			PopUp.CreateSkillRecoveryFailedPopup(delegate
			{
				this.m_MinigameHUD.BottonFlg(true, false);
				this.RecoverySkillActive(true);
			});
		}
		else
		{
			// The first delegate is the confirm path and runs the recovery callback with the
			// button left disabled; the second restores the button.
			PopUp.CreateSkillRecoveryPopup(delegate
			{
				this.m_MinigameHUD.BottonFlg(true, false);
				this.RecoverySkillActive(false);
				this.m_RecoverSkillAction.Invoke();
			}, delegate
			{
				this.m_MinigameHUD.BottonFlg(true, false);
				this.RecoverySkillActive(true);
			});
		}
	}
	protected void RecoverySkillActive(bool a_flg)
	{
		if (!this.m_RecoverButton.gameObject.activeSelf)
		{
			return;
		}
		if (!this.m_RecoverButton.GetComponent<Collider>().enabled)
		{
			return;
		}
		// A request to enable holds only while at least one skill button is not at max usage; with
		// both at max the button is disabled instead.
		if (a_flg)
		{
			a_flg = false;
			for (int i = 0; i < 2; i++)
			{
				if (!this.m_SkillButtons[i].IsMaxUsage)
				{
					a_flg = true;
				}
			}
		}
		if (a_flg)
		{
			this.m_RecoverButton.enabled = true;
			this.m_RecoverButton.SetState(UIButtonColor.State.Normal, true);
			return;
		}
		this.m_RecoverButton.enabled = false;
		this.m_RecoverButton.SetState(UIButtonColor.State.Disabled, true);
	}
	/// <summary>
	/// Creates a new cut-in instance under m_CutInBase on every call, initialised with the hide
	/// position before the show position, then passes 2f and the caller's callback to Hide.
	/// </summary>
	public virtual void ShowSkillEffect(int teamIndex, string a_PlayerName, SkillData a_SkillData, TweenDelegate.TweenCallback a_Hide = null)
	{
		GameObject gameObject = NGUITools.AddChild(this.m_CutInBase, this.m_CutInPrefab);
		SkillCutInController component = gameObject.GetComponent<SkillCutInController>();
		component.Init(this.m_DefineBase, this.CUTIN_HIDE_POSITION, this.CUTIN_SHOW_POSITION);
		component.SetData(teamIndex, a_PlayerName, a_SkillData);
		component.Relocate(teamIndex);
		component.Show(null);
		component.Hide(2f, a_Hide);
	}
}
