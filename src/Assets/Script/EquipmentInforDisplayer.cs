/*
 * Fills a panel with an equipment's icon, level, name and skill details, or with an empty
 * placeholder for a slot type. SetInfor hides the whole panel and returns false for null
 * equipment; otherwise it fills each assigned widget and returns true, and subclasses use that
 * result to add their own fields. SetEquipmentEmpty swaps the item icon for a slot-specific empty
 * sprite and puts dashes in the text fields.
 */
using UnityEngine;
using Solnelix.Models;

public class EquipmentInforDisplayer : MonoBehaviour
{
    [SerializeField]
    protected EquipmentIconController m_EquipmentIcon;

    [SerializeField]
    protected UISprite m_EmptyIcon;

    [SerializeField]
    protected UILabel m_EquipmentName;

    [SerializeField]
    protected UILabel m_SkillName;

    [SerializeField]
    protected UILabel m_EquipmentLevel;

    [SerializeField]
    protected UISprite m_SkillIcon;

    [SerializeField]
    protected UISprite m_SkillBg;

    [SerializeField]
    protected UISprite m_SkillEmptyBg;

    [SerializeField]
    protected UILabel m_SkillDescription;

    public virtual bool SetInfor(Equipment equipment)
    {
        if (equipment == null)
        {
            gameObject.SetActive(false);
            return false;
        }

        gameObject.SetActive(true);

        // Switching from the empty icon back to the item icon happens only when a level label is
        // assigned.
        if (m_EquipmentLevel != null)
        {
            m_EquipmentIcon.gameObject.SetActive(true);
            m_EmptyIcon.gameObject.SetActive(false);

            Utilities.SetEquipmentLevel(m_EquipmentLevel, equipment);
        }

        if (m_EquipmentIcon != null)
        {
            m_EquipmentIcon.Set(equipment.Data);
        }

        if (m_EquipmentName != null)
        {
            m_EquipmentName.text = equipment.Data.Name;
        }

        // Without skill data the skill widgets are left as they were, so they keep whatever a
        // previous call showed.
        if (equipment.Data.SkillData != null)
        {
            if (m_SkillName != null)
            {
                m_SkillName.text = equipment.Data.SkillData.Name;
            }

            if (m_SkillDescription != null)
            {
                m_SkillDescription.text = equipment.Data.SkillData.Description;
            }

            if (m_SkillEmptyBg != null)
            {
                m_SkillEmptyBg.enabled = false;
            }

            if (m_SkillIcon != null)
            {
                m_SkillIcon.enabled = true;
            }

            if (m_SkillBg != null)
            {
                m_SkillBg.enabled = true;
            }

            // The skill widgets are enabled first, then Utilities.SetSkillIcon sets their sprites
            // from the skill data.
            Utilities.SetSkillIcon(
                m_SkillIcon,
                m_SkillBg,
                equipment.Data.SkillData);
        }

        return true;
    }

    public void SetEquipmentEmpty(EquipmentType type)
    {
        // Any other type leaves the empty icon's previous sprite name.
        switch (type)
        {
            case EquipmentType.Head:
                m_EmptyIcon.spriteName = "icon_empty_hats_mychara";
                break;
            case EquipmentType.Body:
                m_EmptyIcon.spriteName = "icon_empty_tops_mychara";
                break;
            case EquipmentType.Foot:
                m_EmptyIcon.spriteName = "icon_empty_bottoms_mychara";
                break;
        }

        m_EmptyIcon.gameObject.SetActive(true);
        m_EquipmentIcon.gameObject.SetActive(false);

        // Unlike in SetInfor, the level label and the three skill sprites are not null-checked
        // here, so they must be assigned; only the name and description labels are optional.
        m_EquipmentLevel.text = "ー";
        m_SkillIcon.enabled = false;
        m_SkillBg.enabled = false;
        m_SkillEmptyBg.enabled = true;

        if (m_SkillName != null)
        {
            m_SkillName.text = "ー";
        }

        if (m_SkillDescription != null)
        {
            m_SkillDescription.text = "ー";
        }

        gameObject.SetActive(true);
    }
}
