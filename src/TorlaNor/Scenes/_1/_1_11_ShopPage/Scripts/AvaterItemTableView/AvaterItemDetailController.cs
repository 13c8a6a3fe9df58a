/*
 * Detail panel for the selected avatar item in the shop. Start resets the labels, the coin icon
 * and the closet preview before base.Start runs. UpdateCellData then fills the price, currency
 * icon, owned count, preview and skill-use count from an AvaterItemChangeData and remembers the
 * item id. The buy button raises BuyEvent with that id.
 */
using Solnelix.Models;
using System.Collections;
using UnityEngine;

namespace TorlaNor.Scenes._1._1_11_ShopPage.Scripts.AvaterItemTableView
{
    public class AvaterItemDetailController : GoodCellController
    {
        [SerializeField] private UILabel    _consumptionLabel;
        [SerializeField] private UILabel    _haveCountLabel;
        [SerializeField] private UISprite   _moneySprite;
        [SerializeField] private ClosetItemDisplayController   closetItemDisplayController;
        [SerializeField] private UILabel    _skillUseCount;

        private int _itemId ;
        private IEnumerator _loadEnumerator;


        public event BuyHandler BuyEvent;


        /// <summary>
        /// Shows a zero price and zero count with the coin icon, and keeps the preview hidden until
        /// UpdateCellData turns it on.
        /// </summary>
        protected override void Start()
        {
            _haveCountLabel.text = "0";
            _moneySprite.spriteName = "icon_coin";
            _moneyNumberLabel.text  = "0";
            closetItemDisplayController.gameObject.SetActive(false);
            base.Start();
        }

        public void UpdateCellData(AvaterItemChangeData cItemData)
        {
            _buttonTitle.text = cItemData.ButtonTitle;
            _itemId = cItemData.avaterItemExchangeData.ItemEquipmentData.Id;

            _haveCountLabel.text = cItemData.HaveCount.ToString();

            _moneyNumberLabel.text = cItemData.avaterItemExchangeData.ExchangeData.Price.ToString();
            // Picks the currency icon from the item the exchange needs; an unknown type hides the
            // icon and overwrites the price with 0.
            switch (cItemData.avaterItemExchangeData.ExchangeData.NeedItem)
            {
                case ShopItemExchangeTypeEnum.Coin:   // コイン
                    _moneySprite.spriteName = "icon_coin";
                    break;
                case ShopItemExchangeTypeEnum.Diamond:   // ダイヤ
                    _moneySprite.spriteName = "icon_dia";
                    break;
                case ShopItemExchangeTypeEnum.Medal:   // メダル
                    _moneySprite.spriteName = "icon_medal";
                    break;
                default:
                    _moneySprite.gameObject.SetActive(false);
                    _moneyNumberLabel.text = "0";
                    break;
            }
            // Stops any coroutine still held in _loadEnumerator before the panel is refilled.
            if (_loadEnumerator != null)
            {
                StopCoroutine(_loadEnumerator);
                _loadEnumerator = null;
            }
            // The preview is activated before its data is set.
            if (!closetItemDisplayController.gameObject.activeInHierarchy)
            {
                closetItemDisplayController.gameObject.SetActive(true);
            }
            closetItemDisplayController.SetInforData(cItemData.avaterItemExchangeData.ItemEquipmentData, cItemData.avaterItemExchangeData.ItemEquipmentData.MaxLevel);
            // The skill-use label appears only when the skill has a positive per-game limit; 0 or
            // less hides it.
            if (cItemData.avaterItemExchangeData.ItemEquipmentData.SkillData.MaxUseInAGame > 0)
            {
                _skillUseCount.text = cItemData.avaterItemExchangeData.ItemEquipmentData.SkillData.MaxUseInAGame.ToString();
                _skillUseCount.gameObject.SetActive(true);
            }
            else
            {
                _skillUseCount.gameObject.SetActive(false);
            }
        }

        protected override void OnBuyClick(GameObject go)
        {
            // Sends the id from the last UpdateCellData, or 0 if none has run; nothing happens
            // when no handler is attached.
            if (BuyEvent != null)BuyEvent(_itemId);
        }

        public void SetBuyButton(bool active)
        {
            _buyButton.isEnabled = active;
        }
    }
}
