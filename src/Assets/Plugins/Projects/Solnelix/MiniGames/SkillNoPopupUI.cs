/*
 * Provides a skill HUD without the description popup, where tapping a skill button fires the skill
 * at once. Setup and activation come from the base class. This class adds the sleep handling over
 * the two buttons and the tap handler that plays the sounds.
 */
using Holoville.HOTween.Core;
using UnityEngine;
using Solnelix.Models;

public class SkillNoPopupUI : SkillUIBase
{
	public override void Init(MinigameHUDBase a_MinigameHUD, MiniGameDefineBase a_DefineBase, Vector3 a_Show, Vector3 a_Hide)
	{
		//ベースのボタンとか常設ポップとか初期化
		Common_Init(a_MinigameHUD, a_DefineBase, a_Show, a_Hide);
	}

	//スキル全部を眠らせる
	public override void SleepAllSkill()
	{

		// Covers exactly two buttons. Clearing m_SkillFlg makes OnButtonTap ignore later taps.
		for (int i = 0; i < 2; i++)
		{
			m_SkillButtons[i].ShineActive(false);
			m_SkillFlg[i] = false;
		}
		RecoverySkillActive(false);
	}
	
	//ボタンとスキルを眠たくさせる
	public override void SleepAllSkillBtn()
	{
		for (int i = 0; i < 2; i++)
		{
			m_SkillButtons[i].Sleep();
		}
		m_RecoverFlg = false;
		RecoverySkillActive(false);
	}

	public override void ActiveSkill(bool[] isActive)
	{
		Common_ActiveSkill(isActive);
	}

	public override void OnButtonTap(int a_ID)
	{
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");
		}

		// The tap sound plays before these checks, so it sounds even when the skill is refused.
		if (!m_SkillFlg[a_ID]) { return; }

		//使えないスキルボタンを押したと話に
		if (Get_Skill(a_ID) == null) { return; }

		// The skill sound plays only when UseSkill accepted the use, chosen by sound id 1 or 2.
		if( m_SkillButtons[a_ID].UseSkill() )
		{
			//スキルの発動音
			if (SoundManager.Instance != null)
			{
				if (m_SkillButtons[a_ID].m_SkillDataBase.SoundEffectId == 1)
				{
					SoundManager.Instance.PlaySE("Sound/SE/se_btn_skill_tap");
				}
				else if (m_SkillButtons[a_ID].m_SkillDataBase.SoundEffectId == 2)
				{
					SoundManager.Instance.PlaySE("Sound/SE/se_btn_skill_tap_02");
				}
			}
		}
	}
}
