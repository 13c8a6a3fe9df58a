/*
 * Equipment description panel for the gacha result: Set fills the icon and the inherited info
 * display from an Equipment, and Hide and Show toggle only the m_Description part.
 */
using UnityEngine;
using Solnelix.Models;

public class GachaResultEquipmentDescription : CharaItemInforDisplay 
{
    public GachaResultDescriptionBase m_Description;
    GachaResultDescriptionMastar m_Mastar;
    
    public void Init(GachaResultDescriptionMastar a_Mastar)
    {
        m_Mastar = a_Mastar;
    }

    public override void Set(Solnelix.Models.Equipment equipment)
    {
        m_ItemIcon.Set(equipment.Data);
        base.Set(equipment);
        m_Description.Set();
    }

    public void Hide()
    {
        m_Description.Hide();
    }

    /// <summary>
    /// 装備説明を表示
    /// </summary>
    public void Show()
    {
        m_Description.Show();
    }
}
