/*
 * Furniture counterpart of the equipment description panel: Set writes the icon, name, description
 * text and category labels from a FurnitureData, and Hide and Show toggle only the m_Description
 * part.
 */
using UnityEngine;
using Solnelix.Models;

public class GachaResultFurnitureDescription : MonoBehaviour
{
    public GachaResultDescriptionBase m_Description;
    [SerializeField] protected MyRoomFurnitureIcon m_ItemIcon;
    [SerializeField] UILabel m_ItemName;
    [SerializeField] UILabel m_MainCategory;
    [SerializeField] UILabel m_SubCategory;
    [SerializeField] UILabel m_Message;
    GachaResultDescriptionMastar m_Mastar;

    public void Init(GachaResultDescriptionMastar a_Mastar)
    {
        m_Mastar = a_Mastar;
    }

    public void Set(FurnitureData a_Item)
    {
        m_ItemIcon.Set(a_Item, false);
        m_Description.Set();
        m_ItemName.text = a_Item.Name;
        m_Message.text = a_Item.Description;
        m_MainCategory.text = FurnitureData.MainCategory(a_Item.Type_Main);
        // The sub-category label is looked up from both the main type and the sub type.
        m_SubCategory.text = FurnitureData.SubCategory(a_Item.Type_Main,a_Item.Type_Sub);
    }

    public void Hide()
    {
        m_Description.Hide();
    }

    public void Show()
    {
        m_Description.Show();
    }
}
