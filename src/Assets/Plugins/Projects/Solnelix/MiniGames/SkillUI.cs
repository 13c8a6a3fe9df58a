/*
 * Provides a skill HUD where tapping a skill button opens SkillDescriptionPopup instead of firing
 * the skill; the skill fires from the popup's activate button. Each override also keeps the
 * popup's activate button in step with the buttons' state.
 */
using Holoville.HOTween.Core;
using UnityEngine;
using Solnelix.Models;

public class SkillUI : SkillUIBase
{
	//各スキルボタンに対するポップアップとか、アクティブポップアップ
	[SerializeField]
	protected SkillDescriptionPopup m_DescriptionPopup;

	public override void Init(MinigameHUDBase a_MinigameHUD, MiniGameDefineBase a_DefineBase, Vector3 a_Show, Vector3 a_Hide)
	{
		//ベースのボタンとか常設ポップとか初期化
		Common_Init(a_MinigameHUD, a_DefineBase, a_Show, a_Hide);
		//ポップアップ初期化
		m_DescriptionPopup.Init(m_SkillButtons);
	}
	//スキル全部を眠らせる
	public override void SleepAllSkill()
	{
		// Passing -1 disables the popup's activate button without touching any button's shine.
		m_DescriptionPopup.BtnActive(false , -1);
		
		for (int i = 0; i < 2; i++)	//ここで練習とかに関係なく無効化
		{
			m_SkillButtons[i].ShineActive(false);
			m_SkillFlg[i] = false;
		}
		RecoverySkillActive(false);
	}

	//ボタンとスキルとポップアップを眠たくさせる
	public override void SleepAllSkillBtn()
	{
		for (int i = 0; i < 2; i++)	//ここで練習とかに関係なく無効化
		{
			m_SkillButtons[i].Sleep();
		}
		m_RecoverFlg = false;
		// OnCloseTap does nothing when the popup shows no button.
		m_DescriptionPopup.OnCloseTap();

		RecoverySkillActive(false);
	}

	public override void ActiveSkill(bool[] isActive)
	{
		Common_ActiveSkill(isActive);
		//ポップアップいじる
		if (m_DescriptionPopup.m_ShowButtonID != -1)
		{
			// The open popup's activate button follows whether its shown button has just become
			// active.
			m_DescriptionPopup.BtnActive(m_SkillButtons[m_DescriptionPopup.m_ShowButtonID].IsActive, -1);
		}
	}

	public override void OnButtonTap(int a_ID)
	{
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");
		}
		// The button's skill flag decides whether the popup opens with its activate button
		// enabled.
		m_DescriptionPopup.Show(a_ID , m_SkillFlg[a_ID]);
	}
}
