/*
 * Fills the item detail panel of the evolution screen and lets it switch between the current
 * equipment and its evolution target. SetData picks the mode. Without a target id only the source
 * can be shown. With one, the target's master data is loaded and the panel records whether GameDb
 * holds any Equipment record with that data id. ViewSourceData and ViewTargetData rewrite the
 * labels through the SetInfor overloads, and HideItemIcon and ShowItemIcon fade the icons around a
 * swap. When no such record exists, the target's icon is never set, and a preview icon fades in
 * over the half-faded previous one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using Solnelix.Models;

public class EvolutionItemInfor : MonoBehaviour
{
    [SerializeField] private UILabel m_ItemName;
    [SerializeField] private UILabel m_Level;
    [SerializeField] private GameObject[] m_RarityStars;
    [SerializeField] private UILabel m_HPValue;
    [SerializeField] private UILabel m_TechValue;
    [SerializeField] private UILabel m_PowerValue;
    [SerializeField] private UILabel m_LuckValue;
    [SerializeField] private UISprite m_SkillIcon;
    [SerializeField] private UILabel m_SkillName;
    [SerializeField] private UISprite m_SkillBg;
    [SerializeField] private UILabel m_SkillDescription;
    [SerializeField] private UILabel m_SkillUseCount;
    [SerializeField] private Transform m_SkillUseTrans;
    [SerializeField] private GameObject m_SkillGrp;
    [SerializeField] private EquipmentIconController m_ItemIconController;
    [SerializeField] private UISprite m_ItemPreviewIcon;

    /// <summary>
    /// True when at least one Equipment record in GameDb has the target's data id; it controls
    /// whether the real icon is set for the target.
    /// </summary>
    private bool m_TargetFullInfor;
    private Equipment m_Source;
    private EquipmentData m_TargetData;

    /// <summary>
    /// True only after SetData is called with a target id; ChangeViewMode in the scene requires it.
    /// </summary>
    public bool CanViewTarget { get; private set; }
    public bool IsShowingSource { get; private set; }

    public void SetData(Equipment source)
    {
        m_Source = source;
        CanViewTarget = false;
        ViewSourceData();
    }

    public void SetData(Equipment source, int targetId)
    {
        m_Source = source;
        CanViewTarget = true;
        IEnumerable<Equipment> e = (from s
            in Beltelio.Data.GameDb.From<Equipment>()
            where s.Data.Id == targetId
            select s);
        m_TargetData = Beltelio.Data.GameDb.From<EquipmentData>().Get(targetId);
        // Count() enumerates the query; only whether it is non-empty matters here.
        if (e.Count() > 0)
        {
            m_TargetFullInfor = true;
        }
        else
        {
            m_TargetFullInfor = false;
        }
        ViewSourceData();
    }

    public void HideItemIcon()
    {
        HOTween.To(m_ItemIconController, .3f, new TweenParms().Prop("alpha", 0).Ease(EaseType.EaseOutQuad));
        HOTween.To(m_ItemPreviewIcon, .3f, new TweenParms().Prop("alpha", 0).Ease(EaseType.EaseOutQuad));
    }

    public void ShowItemIcon()
    {
        // The source always gets the real icon at full alpha, and so does a target found in
        // GameDb; otherwise the preview sprite is used.
        if (m_TargetFullInfor || IsShowingSource)
        {
            m_ItemPreviewIcon.gameObject.SetActive(false);
            HOTween.To(m_ItemIconController, .3f, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseOutQuad));
        }
        else
        {
            m_ItemPreviewIcon.alpha = 0;
            m_ItemPreviewIcon.gameObject.SetActive(true);
            HOTween.To(m_ItemIconController, .3f, new TweenParms().Prop("alpha", 0.5f).Ease(EaseType.EaseOutQuad));
            HOTween.To(m_ItemPreviewIcon, .3f, new TweenParms().Prop("alpha", 1).Ease(EaseType.EaseOutQuad));
        }
    }

    public void ViewSourceData()
    {
        // Exactly max level shows MAX in one color, and any other level shows the number in
        // another; both colors come from hex strings.
        if (m_Source.Level==m_Source.Data.MaxLevel)
        {
            m_Level.text = "MAX";
            m_Level.color=Utilities.HexStringToColor("ffdb00");
        }
        else
        {
            m_Level.text = m_Source.Level.ToString();
            m_Level.color = Utilities.HexStringToColor("fff8c0");
        }

        IsShowingSource = true;

        SetInfor(m_Source);
    }

    public void ViewTargetData()
    {
        // The target is always labeled level 1 and shows the base stats from its master data.
        m_Level.text = "1";
        IsShowingSource = false;

        SetInfor(m_TargetData);
    }

    private void SetInfor(EquipmentData equipmentData)
    {
        m_ItemName.text = equipmentData.Name;
        
        // The icon is updated only for the source or a target found in GameDb; otherwise the
        // previous icon stays under the preview.
        if (IsShowingSource || m_TargetFullInfor)
        {
            m_ItemIconController.Set(equipmentData);
        }

        // One star per rarity point: Rarity 3 with five star objects shows the first three, and
        // values above the array length show all of them.
        for (int i = 0; i < m_RarityStars.Length; i++)
        {
            m_RarityStars[i].SetActive(i < equipmentData.Rarity);
        }
        
        m_HPValue.text = string.Format("+{0}", equipmentData.BaseHp);
        m_TechValue.text = string.Format("+{0}", equipmentData.BaseTechnique);
        m_PowerValue.text = string.Format("+{0}", equipmentData.BasePower);
        m_LuckValue.text = string.Format("+{0}", equipmentData.BaseLuck);

        SkillData skillData = equipmentData.SkillData;

        if (skillData != null)
        {
            m_SkillGrp.SetActive(true);
            Utilities.SetSkillIcon(m_SkillIcon, m_SkillBg, skillData);
            m_SkillName.text = skillData.Name;
            // Head equipment hides the use-count row instead of filling in a count.
            if (equipmentData.Type == EquipmentType.Head)
            {
                m_SkillUseTrans.gameObject.SetActive(false);
            }
            else
            {
                m_SkillUseCount.text = skillData.MaxUseInAGame.ToString();
            }
            m_SkillDescription.text = skillData.Description;
        }
        else
        {
            m_SkillGrp.SetActive(false);
        }
    }

    /// <summary>
    /// Source view: the master-data stats written by the other overload are overwritten with this
    /// equipment's current values.
    /// </summary>
    private void SetInfor(Equipment equipment)
    {
        SetInfor(equipment.Data);

        m_HPValue.text = string.Format("+{0}", equipment.HitPoint);
        m_TechValue.text = string.Format("+{0}", equipment.Technique);
        m_PowerValue.text = string.Format("+{0}", equipment.Power);
        m_LuckValue.text = string.Format("+{0}", equipment.Luck);
    }
}
