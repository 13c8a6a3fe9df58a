using UnityEngine;
using Solnelix.Models;

/// <summary>
/// Game item row of a notification detail.
/// </summary>
public class NotiGameItemData : FAQWebViewData
{
    public Run ItemRun { get; private set; }
    public GameItemType ItemType { get; private set; }

    public NotiGameItemData(FAQElementType type, Run run, GameItemType itemType) : base(type)
    {
        ItemRun = run;
        ItemType = itemType;
    }

    // the item id is the first value of the run ("item:ID")
    public int ItemId
    {
        get
        {
            int id;
            int.TryParse(ItemRun.ImageName, out id);
            return id;
        }
    }
}
