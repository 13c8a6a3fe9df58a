/*
 * Shows an equipment's level, four stats, name, coin cost and experience gauge on the power-up
 * screen, comparing current values with a preview. SetPreview writes the current values as the
 * base of each ItemValueChangeDisplay, asks PowerUpHelper for the result of using the materials,
 * and shows the preview values as targets. With null materials it falls back to SetInfor, which
 * writes either base or target values directly from an Equipment. AddExp and SubtractExp adjust
 * the stored experience afterward. Each path that changes experience ends in UpdateExpGauge.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Solnelix.Models;

/// <summary>
/// アイテムの強化時に反映するデータ管理クラス
/// </summary>
public class ItemUpInforDisplayController : MonoBehaviour {
    [SerializeField] private ItemValueChangeDisplay m_LvValue;
    
    [SerializeField] private ItemValueChangeDisplay m_HpValue;

    [SerializeField] private ItemValueChangeDisplay m_PowerValue;

    [SerializeField] private ItemValueChangeDisplay m_TechValue;
    
    [SerializeField] private ItemValueChangeDisplay m_LuckValue;

    [SerializeField] private UILabel m_ItemName;
    
    [SerializeField] private UILabel m_LvExp;

    [SerializeField] private UIProgressBar m_ExpGauge;
    
    [SerializeField] private UILabel m_CoinCost;
    
    //現在表示中のアイテム情報
    private Equipment m_Equipt;

    //現在の経験値
    private int m_CurrentExp;

    //現在のレベル最大経験値
    private int m_CurrentMaxExp;

    //消費するコイン
    private int m_Cost;

    /// <summary>
    /// ItemUp時Preview表示
    /// </summary>
    /// <param name="equipment"></param>
    /// <param name="materials"></param>
    public bool SetPreview(Equipment equipment, IEnumerable<CraftMaterial> materials)
    {
        // Returned to the caller: true when the preview reaches the item's max level.
        bool isMax = false;

        // 素材なしの場合はまだ強化状態になっていないため、編集するのをやめる
        if (materials == null)
        {
            // Null materials shows the equipment as base values, with the cost label at "0", and
            // reports not max.
            SetInfor(equipment, true);
            return false;
        }

        m_Equipt = equipment;

        // Base values must be set before targets, because SetToValue only shows a target above the
        // stored base. Level is shown plain; the stats get a "+" prefix.
        m_LvValue.SetBaseValue(m_Equipt.Level, false);
        m_HpValue.SetBaseValue(m_Equipt.HitPoint, true);
        m_TechValue.SetBaseValue(m_Equipt.Technique, true);
        m_PowerValue.SetBaseValue(m_Equipt.Power, true);
        m_LuckValue.SetBaseValue(m_Equipt.Luck, true);

        var preview = PowerUpHelper.PreviewPowerUpWithMaterials(m_Equipt, materials);

        // A preview at max level shows MAX as the level target and hides the experience label.
        if (preview.Level != m_Equipt.Data.MaxLevel)
        {
            m_LvValue.SetToValue(preview.Level);
            m_LvExp.enabled = true;
        }
        else
        {
            m_LvValue.SetToMax();
            m_LvExp.enabled = false;

            isMax = true;
        }

        m_HpValue.SetToValue(preview.Hp);
        m_TechValue.SetToValue(preview.Technique);
        m_PowerValue.SetToValue(preview.Power);
        m_LuckValue.SetToValue(preview.Luck);

        m_Cost = preview.CostCoin;

        m_CoinCost.text = m_Cost.ToString();

        m_ItemName.text = m_Equipt.Data.Name;

        // The gauge shows the preview's experience within its level, not the current item's
        // experience.
        m_CurrentExp = preview.CurrentExperience;
        m_CurrentMaxExp = preview.NextLevelExperience;

        UpdateExpGauge();

        return isMax;
    }

    /// <summary>
    /// Infor表示
    /// </summary>
    /// <param name="equipt"></param>
    /// <param name="isBase"></param>
    public void SetInfor(Equipment equipt, bool isBase)
    {
        m_Equipt = equipt;

        // The cost field is reset to 0 on both paths, but the coin label is rewritten to "0" only
        // on the base path.
        m_Cost = 0;

        // 元々のパラメータを更新するのはまだなくす(PowerupSceneの都合上。必要なら追加してください)
        if (isBase == true)
        {
            m_CoinCost.text = "0";

            if (equipt.Level != equipt.Data.MaxLevel)
            {
                m_LvValue.SetBaseValue(equipt.Level, false);
                m_LvExp.enabled = true;
            }
            else
            {
                m_LvValue.SetBaseMax();
                m_LvExp.enabled = false;
            }

            m_HpValue.SetBaseValue(equipt.HitPoint, true);
            m_TechValue.SetBaseValue(equipt.Technique, true);
            m_PowerValue.SetBaseValue(equipt.Power, true);
            m_LuckValue.SetBaseValue(equipt.Luck, true);
        }
        else
        {
            if (equipt.Level != equipt.Data.MaxLevel)
            {
                m_LvValue.SetToValue(equipt.Level);
                m_LvExp.enabled = true;
            }
            else
            {
                m_LvValue.SetToMax();
                m_LvExp.enabled = false;
            }

            m_HpValue.SetToValue(equipt.HitPoint);
            m_TechValue.SetToValue(equipt.Technique);
            m_PowerValue.SetToValue(equipt.Power);
            m_LuckValue.SetToValue(equipt.Luck);
        }


        m_ItemName.text = equipt.Data.Name;

        m_CurrentExp = equipt.CurrentExperience;
        m_CurrentMaxExp = equipt.NextLevelExperience;

        UpdateExpGauge();
    }

    public void AddExp(int exp)
    {
        // Negative amounts are ignored rather than applied as the opposite change.
        if (exp < 0)
        {
            return;
        }

        // There is no upper clamp: 90 + 30 with a maximum of 100 shows "120 / 100".
        m_CurrentExp += exp;

        UpdateExpGauge();
    }

    public void SubtractExp(int exp)
    {
        if (exp < 0)
        {
            return;
        }

        m_CurrentExp -= exp;

        // Clamped at 0, e.g. 20 - 50 leaves 0.
        if (m_CurrentExp < 0)
        {
            m_CurrentExp = 0;
        }

        UpdateExpGauge();
    }

    public float GetCurExpPercent()
    {
        // This is the fraction last set by UpdateExpGauge.
        return m_ExpGauge.value;
    }
    
    private void UpdateExpGauge()
    {
        // Multiplying by 1f makes the division floating point: 30 of 120 gives 0.25 and the label
        // "30 / 120".
        m_ExpGauge.value = m_CurrentExp * 1f / m_CurrentMaxExp;
        m_LvExp.text = string.Format("{0} / {1}", m_CurrentExp, m_CurrentMaxExp);
    }
}
