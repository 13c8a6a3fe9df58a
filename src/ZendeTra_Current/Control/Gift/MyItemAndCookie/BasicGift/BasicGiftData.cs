/*
 * Describes one gift item by its type and looks up the icon atlas for that type once, at
 * construction, through GlobalUIController. EnteranceType names the page a gift list was opened
 * from.
 */
using Beltelio;
using UnityEngine;
using Solnelix.Models;

public class BasicGiftData
{
    public BasicGiftData(GameItemType itemType)
    {
        ItemType = itemType;
        string iconAtlasName = Utilities.GetGameItemIconAtlas(ItemType);
        IconAtlas = GlobalUIController.Instance.GetAtlas(iconAtlasName);
    }

    public GameItemType ItemType { get; private set; }

    public UIAtlas IconAtlas { get; set; }

    public enum EnteranceType
    {
        FromSendGiftPage,
        FromMyItem,
        FromWantedItem
    }
}
