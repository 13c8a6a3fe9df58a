/*
 * Adds the maximum skill uses per game and the hit points to the equipment panel, written only
 * when the base SetInfor accepted non-null equipment.
 */
using UnityEngine;
using Solnelix.Models;

public class EquipmentInforFullDisplayer : EquipmentInforDisplayer
{
    [SerializeField]
    protected UIProgressBar m_Exp;

    [SerializeField]
    protected UILabel m_HP;

    [SerializeField]
    protected UILabel m_MaxUse;

    public override bool SetInfor(Equipment equipment)
    {
        // Both labels are optional and are skipped when unassigned.
        if (base.SetInfor(equipment))
        {
            if (m_MaxUse != null)
            {
                m_MaxUse.text = equipment.SkillMaxUseInAGame.ToString();
            }

            if (m_HP != null)
            {
                m_HP.text = equipment.HitPoint.ToString();
            }

            return true;
        }

        return false;
    }
}
