/*
 * Fills one item-detail panel from equipment: name, icon, level or max-level marker, the four stat
 * bonuses and the attached skill. Set(Equipment) writes the level and the stat values from the
 * owned instance, then calls Set(EquipmentData), which handles name, icon and skill. Calling the
 * data overload by itself leaves level and stats as they were. UseDefaultParam writes level and
 * stats from a profile equipment record instead, or fixed defaults when the record is null.
 * Several references are null-checked, so panel layouts that lack them can use the same component.
 */
using UnityEngine;
using System;
using ZendeTra;
using Solnelix.Models;

/// <summary>
/// アイテムの所持している一覧の、詳細データ管理クラス
/// </summary>
public class CharaItemInforDisplay : MonoBehaviour {
	/// <summary>
	/// Format for every stat label: a value of 12 is shown as "+12".
	/// </summary>
	private const string PARAM = "+{0}";

	[SerializeField]
	protected EquipmentIconController m_ItemIcon;

	[SerializeField]
	UILabel m_ItemName;

	[SerializeField]
	UILabel m_ItemLevel;

	[SerializeField]
	Transform m_ItemLevelTrans;

	[SerializeField]
	Transform m_ItemLevelMaxTrans;

	[SerializeField]
	UILabel m_SkillName;

	[SerializeField]
	UISprite m_SkillIcon;

	[SerializeField]
	UISprite m_SkillBg;

	[SerializeField]
	UILabel m_SkillDescription;

	[SerializeField]
	UILabel m_SkillCount;

	[SerializeField]
	Transform m_SkillCountTrans;

	[SerializeField]
	UILabel m_HPValue;

	[SerializeField]
	UILabel m_PowerValue;

	[SerializeField]
	UILabel m_TechValue;

	[SerializeField]
	UILabel m_LuckValue;

	/// <summary>
	/// Data most recently shown by Set(EquipmentData).
	/// </summary>
	EquipmentData m_EquipmentData;

	/// <summary>
	/// アイコンのみをセットするメソッド
	/// </summary>
	/// <param name="equipment">Equipment.</param>
	public void SetIconOnly(Equipment equipment)
	{
		// Writes only the icon and name; level, stats and skill keep whatever an earlier call put
		// there.
		if (m_ItemIcon != null)
		{
			m_ItemIcon.Set(equipment.Data);
		}

		if (m_ItemName != null)
		{
			m_ItemName.text = equipment.Data.Name;
		}
	}

	/// <summary>
	/// Equipment型でのセット用メソッド
	/// </summary>
	/// <param name="equipment">Equipment.</param>
	public virtual void Set(Equipment equipment)
	{
		if (m_ItemLevel != null)
		{
			Utilities.SetEquipmentLevel(m_ItemLevel, equipment);
		}

		// The max marker and the normal level group are toggled as a pair. Only an exact match
		// with Data.MaxLevel shows the marker, e.g. level 40 of max 40.
		if (m_ItemLevelMaxTrans != null)
		{
			if (equipment.Level == equipment.Data.MaxLevel)
			{
				m_ItemLevelMaxTrans.gameObject.SetActive(true);
				m_ItemLevelTrans.gameObject.SetActive(false);
			}
			else
			{
				m_ItemLevelMaxTrans.gameObject.SetActive(false);
				m_ItemLevelTrans.gameObject.SetActive(true);
			}
		}

		// Stat bonuses come from the Equipment instance; the data overload called next does not
		// write them.
		m_HPValue.text = string.Format(PARAM, equipment.HitPoint);
		m_PowerValue.text = string.Format(PARAM, equipment.Power);
		m_TechValue.text = string.Format(PARAM, equipment.Technique);
		m_LuckValue.text = string.Format(PARAM, equipment.Luck);

		// Hands off to the data overload for name, icon and skill. Because that overload is
		// virtual, a subclass override also runs on this path.
		Set(equipment.Data);
	}

	/// <summary>
	/// EquipmentData型でのセット用メソッド
	/// </summary>
	/// <param name="equipment">Equipment data.</param>
	public virtual void Set(EquipmentData equipment)
	{
		m_EquipmentData = equipment;

		//デザインでもEquipmentのものを使用すること
		m_ItemName.text = equipment.Name;

		if (m_ItemIcon != null)
		{
			m_ItemIcon.Set(equipment);
		}

		SkillData skillData = equipment.SkillData;

		// A null skill hides the icon, background and name, plus the description and count when
		// present. A non-null skill re-enables them all, since an earlier call may have hidden
		// them.
		if (skillData != null)
		{
			m_SkillIcon.enabled = true;
			m_SkillBg.enabled = true;
			m_SkillName.enabled = true;

			//デザインでもEquipmentのものを使用すること
			//スキルNameはSkillじゃないと持てない為、ここで取得
			m_SkillName.text = skillData.Name;
			Utilities.SetSkillIcon(m_SkillIcon, m_SkillBg, skillData);

			if (m_SkillDescription != null)
			{
				m_SkillDescription.enabled = true;
				m_SkillDescription.text = skillData.Description;
			}

			if (m_SkillCount != null)
			{
				// Head equipment hides the count container, but the count label is still filled
				// and enabled inside it.
				if (equipment.Type == EquipmentType.Head)
				{
					if (m_SkillCountTrans != null)
					{
						m_SkillCountTrans.gameObject.SetActive(false);
					}
				}
				else
				{
					if (m_SkillCountTrans != null)
					{
						m_SkillCountTrans.gameObject.SetActive(true);
					}
				}
				m_SkillCount.enabled = true;
				// Shows the skill's per-game use limit.
				m_SkillCount.text = skillData.MaxUseInAGame.ToString();
			}
		} else {
			m_SkillIcon.enabled = false;
			m_SkillBg.enabled = false;
			m_SkillName.enabled = false;

			if (m_SkillDescription != null)
			{
				m_SkillDescription.enabled = false;
			}

			if (m_SkillCount != null)
			{
				m_SkillCount.enabled = false;
			}
		}
	}

	/// <summary>
	/// デフォルトの装備情報をセットする
	/// </summary>
	/// <param name="equipment"></param>
	public void UseDefaultParam(ProfilePageEquipment equipment)
	{
		// The default display never shows the max-level marker.
		if (m_ItemLevelMaxTrans != null)
		{
			m_ItemLevelMaxTrans.gameObject.SetActive(false);
			m_ItemLevelTrans.gameObject.SetActive(true);
		}

		if (equipment != null)
		{
			if (m_ItemLevel != null)
				m_ItemLevel.text = equipment.Level.ToString();

			m_HPValue.text = string.Format(PARAM, equipment.Hp);
			m_PowerValue.text = string.Format(PARAM, equipment.Power);
			m_TechValue.text = string.Format(PARAM, equipment.Technique);
			m_LuckValue.text = string.Format(PARAM, equipment.Luck);
		}
		else
		{
			// With no record, the panel shows level 1, HP +100 and +1 for each of the other three
			// stats.
			if (m_ItemLevel != null)
				m_ItemLevel.text = "1";

			m_HPValue.text = string.Format(PARAM, 100);
			m_PowerValue.text = string.Format(PARAM, 1);
			m_TechValue.text = string.Format(PARAM, 1);
			m_LuckValue.text = string.Format(PARAM, 1);
		}
	}
}
