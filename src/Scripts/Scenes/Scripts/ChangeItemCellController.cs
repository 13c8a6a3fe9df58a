/*
 * Fills one exchange cell from a ChangeItemData. It first applies the shared GoodData labels
 * through the base class, then writes the consumption text and diamond price. For four item types
 * it also picks the icon atlas and sprite, the title and the player's current amount from the
 * profile. ItemCoinSpriteName maps any item type to a sprite name and is static, so it can be
 * called without a cell.
 */
using UnityEngine;
using MLN;
using Solnelix.Models;

public class ChangeItemCellController : GoodCellController
{
    #region SerializeField
    [SerializeField]
	private UILabel _consumptionLabel;
	[SerializeField]
	private UILabel _currentNumberLabel;
	[SerializeField]
	private UILabel _labelTitle;
    #endregion

    #region Event
    /// <summary>
    /// Only forwards to the base, so clicks are handled exactly as in GoodCellController.
    /// </summary>
    protected override void OnBuyClick(GameObject go)
	{
		base.OnBuyClick(go);
    }
	#endregion

    #region Pblic Method
    /// <summary>
    /// Overloads the base UpdateCellData: a call made through a ChangeItemCellController reference
    /// with a ChangeItemData argument runs this version, while a GoodData argument or a
    /// GoodCellController reference runs only the base one.
    /// </summary>
    public void UpdateCellData(ChangeItemData cItemData)
	{
		// Sets the message and button-title labels before the item-specific labels below.
		base.UpdateCellData(cItemData);

		var items = cItemData.ItemExchangeData;
		_consumptionLabel.text = cItemData.Txt_Consumption;
        // The price shown is RequiredDiamond for every item type.
        _moneyNumberLabel.text = items.RequiredDiamond.ToString();

        // For types outside these four branches, nothing resets the sprite, title or current
        // count, so the cell keeps whatever it showed before.
        if (items.ItemType == GameItemType.SkillRecovertyItem)
        {
            _picSprite.atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.SkillRecovertyItem));
            _picSprite.spriteName = "icon_item_game_02";
            _labelTitle.text = Solnelix.SR.ShopChangeItemOwn;
            _currentNumberLabel.text = ProfileModel.Instance.CurrentPlayer.BasicInfo.SkillPotionCount.ToString();
        }
        else if (items.ItemType == GameItemType.StaminaRecoveryItem)
        {
            _picSprite.atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.StaminaRecoveryItem));
            _picSprite.spriteName = "icon_item_game_01";
            _labelTitle.text = Solnelix.SR.ShopChangeItemOwn;
            // For stamina items the owned count shown is the player's current stamina.
            _currentNumberLabel.text = ProfileModel.Instance.CurrentPlayer.BasicInfo.CurrentStamina.ToString();
        }
        else if (items.ItemType == GameItemType.EquipmentCapacity)
        {
            _picSprite.atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.EquipmentCapacity));
            _picSprite.spriteName = "icon_item_game_03";
            _labelTitle.text = Solnelix.SR.ShopChangeItemCapacity;
            _currentNumberLabel.text = ProfileModel.Instance.CurrentPlayer.BasicInfo.EquipmentCapacity.ToString();
        }
        else if (items.ItemType == GameItemType.RoomItemCapacity)
        {
            _picSprite.atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.RoomItemCapacity));
            // The name returned here is the one ItemCoinSpriteName maps this type to,
            // "icon_item_game_04".
            _picSprite.spriteName = ItemCoinSpriteName(GameItemType.RoomItemCapacity);
            _labelTitle.text = Solnelix.SR.ShopChangeItemDepotTitle;
            _currentNumberLabel.text = ProfileModel.Instance.CurrentPlayer.BasicInfo.FurnitureCapacity.ToString();
        }
    }
    
    /// <summary>
    /// Starts from a default name that every case overwrites, so Equipment and any unlisted type
    /// both end with "icon_game_02".
    /// </summary>
    public static string ItemCoinSpriteName(GameItemType type)
    {
        var spriteName = "icon_game_02";
        switch (type)
        {
            case GameItemType.CraftMaterial:
                spriteName = "icon_item_power_00";
                break;
            case GameItemType.EvolutionMaterial:
                spriteName = "icon_item_evolution_00";
                break;
            case GameItemType.SkillRecovertyItem:
                spriteName = "icon_item_game_02";
                break;
            case GameItemType.StaminaRecoveryItem:
                spriteName = "icon_item_game_01";
                break;
            case GameItemType.EventStaminaRecovertyItem:
                spriteName = "icon_item_game_01";
                break;
            case GameItemType.EquipmentCapacity:
                spriteName = "icon_item_game_03";
                break;
            case GameItemType.GachaTicket:
                spriteName = "icon_item_game_02";
                break;
            // YCoupon falls through to Lottery, so both share the coupon sprite.
            case GameItemType.YCoupon:
            case GameItemType.Lottery:
                spriteName = "icon_coupon";
                break;
            case GameItemType.FriendPoint:
                spriteName = "icon_waipoint";
                break;
            case GameItemType.Coin:
                // The Coin and Diamond names begin with an underscore, and the atlas must hold
                // them spelled that way.
                spriteName = "_icon_item_game_coin";
                break;
            case GameItemType.Diamond:
                spriteName = "_icon_item_game_dia";
                break;
            case GameItemType.Medal:
                spriteName = "icon_item_game_medal";
                break;
            case GameItemType.RoomItemCapacity:
                spriteName = "icon_item_game_04";
                 break;
            case GameItemType.Equipment:
                 spriteName = "icon_game_02";
                 break;
            default:
                spriteName = "icon_game_02";
                break;
        }
        return spriteName;
    }
    #endregion

    
}
