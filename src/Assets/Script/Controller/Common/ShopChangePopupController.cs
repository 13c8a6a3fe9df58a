/*
 * Shows the confirmation popup for shop exchanges. ShopChangeInfo bundles the goods, the kind of
 * exchange and optional OK and cancel actions. OnSet shows the player's diamond and coin totals,
 * then casts the goods to the data type its exchange kind expects. It fills the cost, icon and
 * currency display, and builds the message from the item name and the paying currency's name.
 * Finally the actions go to the base popup's yes and no callbacks. OnDestroy clears the icon atlas
 * before the base teardown.
 */
using UnityEngine;
using System;

/// <summary>
/// Type and goods are fixed at construction, while the OK and cancel actions can be set afterwards.
/// </summary>
public class ShopChangeInfo
{
    public ChangeType CType { get; private set; }
    public GoodData GoodItemData { get; private set; }

    public System.Action OKAction { get; set; }
    public System.Action CancelAction { get; set; }

    /// <summary>
    /// Chooses the branch of OnSet that handles the goods, and so which GoodData subclass the goods
    /// must be.
    /// </summary>
    public enum ChangeType
    {
        FromDiamondToCoin,
        FromDiamondToItem,
        FromDiamondToSetItem,
        FromExchangeRoomItem,
        FromExchangeAvaterItem,

    }

    public ShopChangeInfo(GoodData goodData, ChangeType type)
    {
        this.CType = type;
        this.GoodItemData = goodData;
    }
}

namespace ZendeTra
{
	using TorlaNor.Scenes._1._1_11_ShopPage.Scripts.RoomItemTableView;
	using Solnelix.Models;
	using TorlaNor.Scenes._1._1_11_ShopPage.Scripts.AvaterItemTableView;

	public class ShopChangePopupController : CommonPopupController
    {
        [SerializeField]
        UISprite	m_IconSprite;

        [SerializeField]
        UISprite	m_IconBGSprite;

        [SerializeField]
        UILabel     m_MyDiamondLabel;

        [SerializeField]
        UILabel     m_CostLabel;

        [SerializeField]
        UISprite    m_CostSprite;

        [SerializeField]
        GameObject _myDiamondTop;

        [SerializeField]
        GameObject _myCoinTop;

		[SerializeField]
		UILabel _myCoinLabel;

        /// <summary>
        /// Shown only for room item exchanges, where it replaces the plain foreground icon.
        /// </summary>
        [SerializeField]
        RoomItemCellController _roomItemCellController;

        [SerializeField]
        GameObject _foreIcon;


        public override void OnSet(object data)
        {
            base.Init();
            ShopChangeInfo info = data as ShopChangeInfo;

			// Balances are written before the null check, so they appear even when data is not a
			// ShopChangeInfo.
			m_MyDiamondLabel.text = Solnelix.Models.ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond.ToString();
            _myCoinLabel.text = Solnelix.Models.ProfileModel.Instance.CurrentPlayer.BasicInfo.Coin.ToString();

            
			m_Title.text = Solnelix.SR.ShopPopupChangeTitle;

			var content = string.Empty;

			// Without info, the popup keeps only its title and balances: no message is written and
			// no callbacks are assigned.
			if (info == null)
			{
				return;
			}
            // Holds the currency that pays for the exchange, whose item name goes into the
            // message. It stays None when a branch's cast fails or the currency kind is not coin
            // or diamond.
            Solnelix.Models.GameItemType changeItemType = GameItemType.None;

			switch (info.CType)
			{

				case ShopChangeInfo.ChangeType.FromDiamondToItem:
				{
					// If the goods are not ChangeItemData, the texts are skipped, but the icon
					// background is still hidden and the icon resized.
					var itemData = info.GoodItemData as ChangeItemData;
					if (itemData != null)
					{
						changeItemType = GameItemType.Diamond;
						var nameChange = itemData.ItemExchangeData;

						content = Solnelix.SR.ShopPopupChangeMsg(nameChange.Name, ItemTypeData.GetItemData((int)changeItemType).name);

						m_CostLabel.text = nameChange.RequiredDiamond.ToString();
                        // Only these four item types set an icon. For any other type the icon
                        // keeps its previous atlas and sprite.
                        if (nameChange.ItemType == GameItemType.SkillRecovertyItem)
                        {
                            m_IconSprite.atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.SkillRecovertyItem));
                            m_IconSprite.spriteName = "icon_item_game_02";
                        }
                        else if (nameChange.ItemType == GameItemType.StaminaRecoveryItem)
                        {
                            m_IconSprite.atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.StaminaRecoveryItem));
                            m_IconSprite.spriteName = "icon_item_game_01";
                        }
                        else if (nameChange.ItemType == GameItemType.EquipmentCapacity)
                        {
                            m_IconSprite.atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.EquipmentCapacity));
                            m_IconSprite.spriteName = "icon_item_game_03";
                        }
                        else if (nameChange.ItemType == GameItemType.RoomItemCapacity)
                        {
                            m_IconSprite.atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetGameItemIconAtlas(GameItemType.RoomItemCapacity));
                            m_IconSprite.spriteName = ChangeItemCellController.ItemCoinSpriteName(GameItemType.RoomItemCapacity);
                        }
					}
                    m_IconBGSprite.gameObject.SetActive(false);
					m_IconSprite.MakePixelPerfect();

					break;
				}

				case ShopChangeInfo.ChangeType.FromDiamondToCoin:
				{
					// Coin packs are paid in diamonds. The shown amount is base plus bonus, so 100
					// base and 20 bonus shows "120" followed by the coin item's name.
					var coinData = info.GoodItemData as CoinData;
					if (coinData != null)
					{
						changeItemType = GameItemType.Diamond;
						CoinExchangeOptionData coinChange = coinData.CoinExchangeData;

						var coinItemType = ItemTypeData.GetItemData((int)GameItemType.Coin);
						var totalCoin = coinChange.BaseCoin + coinChange.BonusCoin;
						var coinText = totalCoin.ToString() + coinItemType.name;

                        content = Solnelix.SR.ShopPopupChangeMsg(coinText, ItemTypeData.GetItemData((int)changeItemType).name);

						m_CostLabel.text = coinChange.RequiredDiamond.ToString();

						// The sprite is chosen by pack id, and the atlas is left as it was.
						m_IconSprite.spriteName = CoinCellController.CoinIconSpriteName(coinChange.Id);
					}
					m_IconSprite.MakePixelPerfect();

					break;

				}

				case ShopChangeInfo.ChangeType.FromDiamondToSetItem:
				{
					// Set items carry their own atlas and icon name, which are applied directly.
					var setItemData = info.GoodItemData as ChangeSetItemData;
					if (setItemData != null)
					{
						changeItemType = GameItemType.Diamond;
						var itemSetChange = setItemData.SetItemExchangeData;

						content = Solnelix.SR.ShopPopupChangeMsg(itemSetChange.Name, ItemTypeData.GetItemData((int)changeItemType).name);

						m_CostLabel.text = itemSetChange.RequiredDiamond.ToString();
                        
                        m_IconSprite.atlas = setItemData.UiAtlas;
                        m_IconSprite.spriteName = itemSetChange.Icon;
						
					}
					m_IconSprite.MakePixelPerfect();
					break;
				}
                case ShopChangeInfo.ChangeType.FromExchangeRoomItem:
				{
                    // Room items may cost coins or diamonds. The matching balance display is
                    // shown, the other is hidden, and the cost is read from the furniture's coin
                    // or diamond price.
                    var exchangeData = info.GoodItemData as RoomItemChangeData;
                    if (exchangeData != null)
					{
                        var furni = exchangeData.FurnitureData;
						
                        switch (furni.ExchangeData.NeedItem)
                        {
                        case ShopItemExchangeTypeEnum.Coin:
                            m_CostSprite.spriteName = "icon_coin";
                            m_CostLabel.text = furni.ItemFurnitureData.Coin.ToString();
                            _myCoinTop.SetActive(true);
                            _myDiamondTop.SetActive(false);
                            changeItemType = GameItemType.Coin;
                            break;
                        case ShopItemExchangeTypeEnum.Diamond:
                            m_CostSprite.spriteName = "icon_dia";
                            m_CostLabel.text = furni.ItemFurnitureData.Diamond.ToString();
                            _myCoinTop.SetActive(false);
                            _myDiamondTop.SetActive(true);
                            changeItemType = GameItemType.Diamond;
                            break;
                        // For any other currency the cost sprite is hidden and 0 is shown.
                        // changeItemType stays None, so the message is built with
                        // GameItemType.None.
                        default:
                            m_CostSprite.gameObject.SetActive(false);
                            m_CostLabel.text = "0";
                            _myCoinTop.SetActive(false);
                            _myDiamondTop.SetActive(false);
                            break;
                        }
                        content = Solnelix.SR.ShopPopupChangeMsg(furni.ItemFurnitureData.Name, ItemTypeData.GetItemData((int)changeItemType).name);
                        // The room item cell takes the place of the foreground icon.
                        _roomItemCellController.gameObject.SetActive(true);
                        _foreIcon.SetActive(false);
                        _roomItemCellController.Init(furni);
                    }
					break;
				}

                case ShopChangeInfo.ChangeType.FromExchangeAvaterItem:
                    {
                        // Unlike room items, the price comes from a single Price field whatever
                        // the currency.
                        var exchangeData = info.GoodItemData as AvaterItemChangeData;

                        if (exchangeData != null)
                        {
                            var avaterItemExchangeData = exchangeData.avaterItemExchangeData;
                            m_CostLabel.text = avaterItemExchangeData.ExchangeData.Price.ToString ();

                            switch (avaterItemExchangeData.ExchangeData.NeedItem)
                            {
                                case ShopItemExchangeTypeEnum.Coin:
                                    m_CostSprite.spriteName = "icon_coin";
                                    _myCoinTop.SetActive(true);
                                    _myDiamondTop.SetActive(false);
                                    changeItemType = GameItemType.Coin;
                                    break;

                                case ShopItemExchangeTypeEnum.Diamond:
                                    m_CostSprite.spriteName = "icon_dia";
                                    _myCoinTop.SetActive(false);
                                    _myDiamondTop.SetActive(true);
                                    changeItemType = GameItemType.Diamond;
                                    break;

                                default:
                                    m_CostSprite.gameObject.SetActive(false);
                                    // This overwrites the price already written above with 0.
                                    m_CostLabel.text = "0";
                                    _myCoinTop.SetActive(false);
                                    _myDiamondTop.SetActive(false);
                                    break;
                            }
                            content = Solnelix.SR.ShopPopupChangeMsg(avaterItemExchangeData.ItemEquipmentData.Name, ItemTypeData.GetItemData((int)changeItemType).name);
                            Debug.Log(ItemTypeData.GetItemData((int)changeItemType).name);
                        }
                        break;
                    }


			}
			
			// Set after the switch, so a case that built no message leaves the content at its
			// initial value.
			m_Content.text = content;

			// Callbacks are replaced only when given, so a null action leaves the base popup's
			// existing callback in place.
			if (info.OKAction != null)
			{
				m_YesCallback = info.OKAction;
			}
			if (info.CancelAction != null)
			{
				m_NoCallback = info.CancelAction;
			}
        }

        protected override void OnDestroy()
        {
            // OnSet may point this at a set item's own atlas, and that reference is dropped here
            // before the base teardown.
            m_IconSprite.atlas = null;
            base.OnDestroy();
        }
    }
}
