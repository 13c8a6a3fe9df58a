/*
 * Fills one gift list cell from a GiftBoxData. UpdateCellData writes the name and count labels and
 * hides every icon view. It then shows the one view that fits the gift's item type and loads that
 * view's content from the gift's typed item data. OnDestroy drops the sprite's atlas reference.
 * GiftItemData is a separate holder of an item ID, a count and a name that starts as the ID's
 * text.
 */
using UnityEngine;
using MyJsonData;
using Solnelix.Models;

public class GiftItemCellController : MonoBehaviour
{
    //Mark:UIs
    [SerializeField] private UISprite _itemIcon;
    [SerializeField] private EquipmentIconController _equipmentIconController;
    /// <summary>
    /// Optional view: every use is null-checked, so a prefab without it still works, and room items
    /// then show no icon at all.
    /// </summary>
    [SerializeField] private MyRoomFurnitureIcon m_FurnitureIconController;
    //Mark:Texts
    [SerializeField] private UILabel _itemNameLabel;
    [SerializeField] private UILabel _itemNumberLabel;

    /// <summary>
    /// Visibility and content are set in two separate passes over the item type, so a new type
    /// needs a branch in both chains. Types named only in the second chain, such as Coin or Medal,
    /// fall into the first chain's else branch and use _itemIcon.
    /// </summary>
    public void UpdateCellData(GiftBoxData gData)
    {
        _itemNameLabel.text = gData.ItemName;
        // For an ItemNumber of 5 the count label reads "x 5".
        _itemNumberLabel.text = "x " + gData.ItemNumber.ToString();

        // Hiding all three views first means a cell that is filled again does not keep the
        // previous gift's icon view visible alongside the new one.
        _equipmentIconController.gameObject.SetActive(false);
        _itemIcon.gameObject.SetActive(false);
        if (m_FurnitureIconController != null)
        {
            m_FurnitureIconController.gameObject.SetActive(false);
        }

        if (gData.gift.ItemType == GameItemType.Equipment)
        {
            _equipmentIconController.gameObject.SetActive(true);
        }
        else if (gData.gift.ItemType == GameItemType.RoomItem)
        {
            if (m_FurnitureIconController != null)
            {
                m_FurnitureIconController.gameObject.SetActive(true);
            }
        }                                 
        else
        {
            _itemIcon.gameObject.SetActive(true);
        }
        
        // The lookup keys on the enum's integer value. Its result is only used for the names of
        // the two recovery item types below.
        var itemData = ItemTypeData.GetItemData((int)gData.gift.ItemType);
        if (gData.gift.ItemType == GameItemType.Equipment)
        {
            _equipmentIconController.Set(gData.gift.GetItemDataAs<EquipmentData>());
        }
        else if(gData.gift.ItemType == GameItemType.Coin)
        {
            _itemIcon.atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.Coin));
            _itemIcon.spriteName = "_icon_item_game_coin";   
        }
        else if (gData.gift.ItemType == GameItemType.Diamond)
        {
            _itemIcon.atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.Diamond));
            _itemIcon.spriteName = "_icon_item_game_dia";
        }
        else if (gData.gift.ItemType == GameItemType.Medal)
        {
            _itemIcon.atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.Medal));
            _itemIcon.spriteName = "icon_item_game_medal";
        }
        else if(gData.gift.ItemType == GameItemType.FriendPoint)
        {
            _itemIcon.atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.FriendPoint));
            _itemIcon.spriteName = "icon_waipoint";
        }
        else if(gData.gift.ItemType == GameItemType.PaintPiece)
        {
            var paintPieceData = gData.gift.GetItemDataAs<PaintPieceData>();
            var paintPiecetype = paintPieceData.PaintData.Id;

            // Paint pieces, evolution materials and craft materials replace the name set at the
            // top with the Name from their own typed data.
            _itemNameLabel.text = paintPieceData.Name;

            // The atlas is picked by the paint's Id, while the sprite name is built from both the
            // paint Id and the piece Id.
            _itemIcon.atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetPaintPieceIconAtlas(paintPiecetype));
            _itemIcon.spriteName = Define.GamePaintPieceIconName(paintPieceData.PaintData.Id, paintPieceData.Id);
        }
        else if (gData.gift.ItemType == GameItemType.EvolutionMaterial)
        {
            var data = gData.gift.GetItemDataAs<EvolutionMaterialData>();

            _itemNameLabel.text =  data.Name;
            _itemIcon.atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.EvolutionMaterial));
            _itemIcon.spriteName = Define.GameItemEvolutionIconName(data.Id);
        }
        else if (gData.gift.ItemType == GameItemType.CraftMaterial)
        {
            var data = gData.gift.GetItemDataAs<CraftMaterialData>();
            _itemNameLabel.text = data.Name;

            _itemIcon.atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.CraftMaterial));
            _itemIcon.spriteName = Define.GameItemPowerupIconName(data.Id);
        }
        else if(gData.gift.ItemType == GameItemType.SkillRecovertyItem)
        {
            _itemNameLabel.text = itemData.name;
            _itemIcon.atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.SkillRecovertyItem));
            _itemIcon.spriteName = "icon_item_game_02";
        }
        else if(gData.gift.ItemType == GameItemType.StaminaRecoveryItem)
        {
            _itemNameLabel.text = itemData.name;
            _itemIcon.atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.StaminaRecoveryItem));
            _itemIcon.spriteName = "icon_item_game_01";
        }
        else if (gData.gift.ItemType == GameItemType.RoomItem)
        {
            if (m_FurnitureIconController != null)
            {
                // Guarded like the visibility pass above, so a missing furniture view leaves room
                // items with nothing drawn.
                m_FurnitureIconController.Set(gData.gift.GetItemDataAs<FurnitureData>(), false);
            }
        }
    }

    void OnDestroy()
    {
        // Releases this sprite's reference to the atlas obtained from GlobalUIController once the
        // cell is destroyed.
        _itemIcon.atlas = null;
    }
}

public class GiftItemData
{
    public GiftItemData(int itemID, int itemNumer)
    {
        ItemID = itemID;
        ItemNumber = itemNumer;
        // The name defaults to the ID as text, so ID 1203 gives the name "1203". All setters are
        // private, so only this class can change these values after construction.
        ItemName = itemID.ToString();
    }
     
    public int ItemID { get; private set; }
    
    public string ItemName { get; private set; }

    public int ItemNumber { get; private set; }
}
