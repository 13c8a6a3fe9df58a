/*
 * Fills one equipment card from either an owned Equipment (SetInfor) or catalogue EquipmentData at
 * a chosen level (SetInforData). Both paths end in SetInforDetail. When neither source is set, it
 * hides the card and shows an empty placeholder. Otherwise it passes data, level and experience
 * progress to SetData and shows stats. An owned Equipment takes priority over stored data, and
 * most UI references are skipped when unassigned.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Solnelix.Models;
using ZendeTra;

public class ClosetItemDisplayController : MonoBehaviour
{
    [SerializeField] EquipmentIconController m_ItemIcon;
    [SerializeField] UILabel m_ItemName;
    [SerializeField] UILabel m_SkillName;
    [SerializeField] UILabel m_SkillDescription;
    [SerializeField] UIProgressBar m_Exp;
    [SerializeField] UILabel m_SkillLevel;
    [SerializeField] UILabel m_SkillMaxLevel;
    [SerializeField] UISprite m_SkillIcon;
    [SerializeField] UISprite m_SkillBG;
    [SerializeField] Transform m_EmptyTransform;

    [SerializeField] SkillStatusPlusController m_SkillStatusPlusController;
    
    /// <summary>
    /// Setting this to null does not clear the card if EquipmentData was stored earlier, since
    /// neither setter resets the other source.
    /// </summary>
    [HideInInspector]
    public Equipment CurrentEquipment { get; private set; }
    EquipmentData CurrentEquipmentData;

    /// <summary>
    /// Level used for catalogue data. It is clamped to 0..MaxLevel in SetInforData and raised to 1
    /// when not positive.
    /// </summary>
    int showLavel;

    public void SetInfor(Equipment equipment)
    {
        CurrentEquipment = equipment;

        SetInforDetail();
    }

    public void SetInforData(EquipmentData equipment, int level = 0)
    {
        CurrentEquipmentData = equipment;

        // For example, level 15 with MaxLevel 10 becomes 10, and -3 becomes 0, which is later
        // shown as level 1.
        showLavel = Mathf.Clamp(level, 0, CurrentEquipmentData.MaxLevel);

        SetInforDetail();
    }

    void SetInforDetail()
    {
        // With no source, the card is deactivated and its empty placeholder is shown in its place.
        if (CurrentEquipment == null && CurrentEquipmentData == null)
        {
            gameObject.SetActive(false);
            if (!m_EmptyTransform.gameObject.activeSelf)
            {
                m_EmptyTransform.gameObject.SetActive(true);
            }

            return;
        }

        // Reactivating the card also hides the placeholder; when the card is already active, the
        // placeholder is left as it is.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            if (m_EmptyTransform.gameObject.activeSelf)
            {
                m_EmptyTransform.gameObject.SetActive(false);
            }
        }

        if (CurrentEquipment != null)
        {
            SetData(CurrentEquipment.Data, CurrentEquipment.Level, CurrentEquipment.ExperienceProgress);
            if (m_SkillStatusPlusController != null)
            {
                m_SkillStatusPlusController.SetStatus(new AvatarStatusController.AvatarStatus()
                {
                    HP = CurrentEquipment.HitPoint,
                    Technic = CurrentEquipment.Technique,
                    Power = CurrentEquipment.Power,
                    Luck = CurrentEquipment.Luck
                }
                );
            }
        }
        else if (CurrentEquipmentData != null)
        {
            // Level 0 shows level 1 with an empty experience bar, while a positive level shows a
            // full bar (progress 1).
            if(showLavel <= 0)
            {
                showLavel = 1;
                SetData(CurrentEquipmentData, 1, 0);
            }
            else
            {
                SetData(CurrentEquipmentData, showLavel, 1);
            }

            if (m_SkillStatusPlusController != null)
            {
                m_SkillStatusPlusController.SetStatus(new AvatarStatusController.AvatarStatus()
                {
                    HP = CurrentEquipmentData.GetHpForLevel(showLavel),
                    Technic = CurrentEquipmentData.GetTechniqueForLevel(showLavel),
                    Power = CurrentEquipmentData.GetPowerForLevel(showLavel),
                    Luck = CurrentEquipmentData.GetLuckForLevel(showLavel)
                }
                );
            }
        }
    }

    void SetData (EquipmentData Data, int Level, float progress)
    {
        if(m_SkillMaxLevel != null)
        {
            m_SkillMaxLevel.text = "/" + Data.MaxLevel;
            if(!m_SkillMaxLevel.gameObject.activeSelf)
            {
                m_SkillMaxLevel.gameObject.SetActive(true);
            }
        }
        if(m_SkillLevel != null)
        {
            // A level equal to MaxLevel shows "MAX" and hides the "/max" label. For example, level
            // 5 of 10 shows "5" and "/10".
            string showLevel = Level == Data.MaxLevel ? "MAX" : Level.ToString();
            m_SkillLevel.text = showLevel;
            if(Level == Data.MaxLevel && m_SkillMaxLevel != null)
            {
                m_SkillMaxLevel.gameObject.SetActive(false);
            }
        }
        if (m_ItemIcon != null)
        {
            m_ItemIcon.Set(Data);
        }
        if (m_ItemName != null)
        {
            m_ItemName.text = Data.Name;
        }
        if (m_SkillName != null)
        {
            m_SkillName.text = Data.SkillData.Name;
        }
        if (m_SkillDescription != null)
        {
            m_SkillDescription.text = Data.SkillData.Description;
        }
        if(m_Exp != null)
        {
            m_Exp.value = progress;
        }
        Utilities.SetSkillIcon(m_SkillIcon, m_SkillBG, Data.SkillData);
    }
}
