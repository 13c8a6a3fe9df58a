/*
 * Builds a paged grid of exchangeable avatar items inside the base list's scroll view and runs the
 * exchange flow for the selected item. Start wires the scrollbar, the arrow buttons and the detail
 * panel's buy event, then the CreateList coroutine fetches exchange entries, joins them to
 * equipment data and lays them out eight per page. OnSelectItem and BuyItem share
 * _roomItemCellList and _lastSelectId to find cells by equipment id. BuyItem raises the navigation
 * shield and sets ShopPage.IsPopup, checks currency and equipment capacity, waits on a
 * confirmation popup, calls the server and refreshes the profile. Each exit after the shield is
 * raised releases it, either directly or from a popup callback.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Solnelix;
using Solnelix.Models;
using Beltelio;
using Beltelio.Data;
using AvaterItemExchange = Solnelix.Models.AvaterItemExchange;

namespace TorlaNor.Scenes._1._1_11_ShopPage.Scripts.AvaterItemTableView
{
    /// <summary>
    /// One child of m_ScrollView is created per page, and the page count is read back from that
    /// child count.
    /// </summary>
    public class AvaterItemTableViewController : BaseListController
    {
        #region SerializeField

        [SerializeField] private ArrowController _arrow;
        [SerializeField] private AvaterItemDetailController _roomItemDetailController;
        [SerializeField] private TextPagerController _textPagerController;
        [SerializeField] private GameObject _emptyShopItemPrefab;

        #endregion

        #region Private Member

        /// <summary>
        /// With 8 cells per page, 17 items give CeilToInt(17 / 8f) = 3 pages, and the last page
        /// holds 1 real cell and 7 blank fillers.
        /// </summary>
        private const int ItemPerPage = 8;

        private readonly List<AvaterItemCellController> _roomItemCellList = new List<AvaterItemCellController>();

        /// <summary>
        /// Starts at -1 so the first OnSelectItem call passes its repeat guard for any equipment id
        /// other than -1.
        /// </summary>
        private int _lastSelectId = -1;

        #endregion

        #region 追加

        private int GetMaxPageNum
        {
            // Counts every child of the scroll view, which CreateList fills with one object per
            // page.
            get { return m_ScrollView.transform.childCount; }
        }

        private int NowPageNum
        {
            // Maps the scrollbar fraction to a page index: with 3 pages a value of 0.5 gives
            // RoundToInt(0.5 * 2) = 1. With one page the factor is 0, so the result is always 0.
            get { return Mathf.RoundToInt(m_ScrollBar.value*(GetMaxPageNum - 1)); }
            set
            {
                // Converts the page back to a scrollbar fraction: with 3 pages, page 1 gives 1 / 2
                // = 0.5. With one page or none, the fraction is fixed at 1.
                var page = Mathf.Clamp(value, 0, GetMaxPageNum);
                var val = 1.0f;
                if (GetMaxPageNum > 1)
                {
                    val = (float) page/(GetMaxPageNum - 1);
                }
                m_ScrollBar.value = val;
                var sv2 = m_ScrollView.GetComponent<UIScrollView>();
                // Without a UIScrollView component, only the scrollbar value changes and the view
                // is not repositioned.
                if(sv2==null) return;
                sv2.UpdatePosition();
                sv2.onDragFinished(); // これやっときゃ一番端で止まる
            }
        }

        #endregion

        #region Event

        private void Start()
        {
            // ScrollChange fires on every scrollbar change, including the one made by the
            // NowPageNum setter, so the arrow and pager labels follow both drags and button
            // presses.
            m_ScrollBar.onChange.Add(new EventDelegate(ScrollChange));

            if (_arrow != null)
            {
                _arrow.gameObject.SetActive(true);
                _arrow.onClickPrev = OnClickPrev;
                _arrow.onClickNext = OnClickNext;
                // Shows page 0 of 1 until CreateList knows the real page count.
                _arrow.SetValue(0, 1);
            }

            // The detail panel raises BuyEvent with the equipment id of the item to exchange.
            _roomItemDetailController.BuyEvent += BuyEvent;

            // Runs as a coroutine because it waits on a server request and yields a frame after
            // each page it builds.
            StartCoroutine(CreateList());
        }

        #endregion

        #region private Method

        private void OnClickNext()
        {
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySE("Sound/SE/se_select");
            }
            // Setting the page moves the scrollbar, which triggers ScrollChange to refresh the
            // labels.
            NowPageNum += 1;
        }

        private void OnClickPrev()
        {
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySE("Sound/SE/se_select");
            }
            NowPageNum -= 1;
        }

        private IEnumerator CreateList()
        {
            LoadingLite.Show();
            var avaterItemList = ShopModel.Instance.GetExchangeAvaterItemList();
            // Blocks this coroutine until the exchange list request completes, whether it succeeds
            // or fails.
            yield return avaterItemList.AsCoroutine();
            var furnitureDatas = GameDb.From<EquipmentData>();
            // Keeps only entries inside their time window, sorts them by Sort, and pairs each with
            // the EquipmentData whose Id equals its ItemId. Entries with no matching equipment are
            // dropped. A failed request yields an empty sequence, so it shows the empty shop.
            var shopButtonDatas = avaterItemList.Success
                ? avaterItemList.Result.Where(x => TimeWindowValidator.WithinTimeWindow(x.StartAt, x.EndAt)).OrderBy(x => x.Sort).Select(x=> new AvaterItemExchangeData
                                                                                                                { 
                                                                                                                    ExchangeData = x, 
                                                                                                                    ItemEquipmentData = furnitureDatas.FirstOrDefault(y=>y.Id==x.ItemId)
                                                                                                                }).Where(x=> x.ItemEquipmentData!=null && x.ExchangeData!=null)
                : new List<AvaterItemExchangeData>().OrderBy(x => x.ExchangeData.Sort);
                                                            
            
            // Materialises the query once, so Count and indexing below do not re-run the filter
            // and lookup.
            var avaterItemExchangeDatas = shopButtonDatas as IList<AvaterItemExchangeData> ?? shopButtonDatas.ToList();
            var itemCount = avaterItemExchangeDatas.Count;
            // With no items, only the empty placeholder is added and the buy button is disabled.
            // No cells exist, so the first-item selection at the end is never reached.
            if (itemCount <= 0)
            {
                LoadingLite.Hide();
                var empty = NGUITools.AddChild(m_ScrollView, _emptyShopItemPrefab);
                empty.transform.localPosition = new Vector3(0,100,0);
                _roomItemDetailController.SetBuyButton(false);
                yield break;
            }
            // Float division so a partial page counts: 9 items give CeilToInt(1.125) = 2.
            var pageCount = Mathf.CeilToInt(itemCount / ((float)ItemPerPage));

            for (var i = 0; i < pageCount; ++i)
            {
                var page = NGUITools.AddChild(m_ScrollView, m_PagePrefab);
                page.name = "Page_" + (i + 1);
                for (var j = 0; j < ItemPerPage; ++j)
                {
                    // Flat index of the slot: slot 3 on page 1 is 3 + 1 * 8 = 11.
                    var itemIndex = j + i * ItemPerPage;

                    if (avaterItemExchangeDatas.Count > itemIndex)
                    {
                        AddItemToPage(page, avaterItemExchangeDatas[itemIndex]);
                    }
                    else
                    {
                        // ダミーアイテムを作る
                        var itemObject = NGUITools.AddChild(page, m_ItemPrefab);
                        // The filler keeps the prefab's slot size but loses its visuals and its
                        // cell controller, so it cannot be clicked and is never added to
                        // _roomItemCellList.
                        foreach (Transform child in itemObject.transform)
                        {
                            Destroy(child.gameObject);
                        }

                        // コントローラーをコンポーネントから削除
                        var roomItemCellController = itemObject.GetComponent<AvaterItemCellController>();
                        if (roomItemCellController != null)
                        {
                            Destroy(roomItemCellController);
                        }

                        // The 140 x 140 widget gives the grid something to size the blank slot by.
                        var widget = itemObject.AddComponent<UIWidget>();
                        widget.width = 140;
                        widget.height = 140;
                    }
                }

                // Lays out the page's cells in the grid, then places pages 640 units apart
                // horizontally: page 2 sits at x = 1280.
                page.GetComponent<UIGrid>().Reposition();
                page.transform.localPosition = new Vector3(640*i, 0, 0);

                // Yields a frame after each page so large lists are built across several frames.
                yield return 0;
            }

            if (_arrow != null) _arrow.SetValue(0, pageCount);

            // Index 0 always exists here because itemCount is above zero and slot 0 of page 0 is
            // always a real item.
            OnSelectItem(_roomItemCellList[0].avaterItemExchangeData);
            OnChange(NowPageNum);
            Solnelix.LoadingLite.Hide();
            yield return 0;
        }

        #endregion

        #region Public Method

        protected override void AddItemToPage(GameObject page, object data)
        {
            // Each real item gets a cell that is appended to _roomItemCellList in display order,
            // and its click is routed to OnSelectItem. The data must be an AvaterItemExchangeData
            // for the cast to succeed.
            var item = NGUITools.AddChild(page, m_ItemPrefab);

            var roomItemCellController = item.GetComponent<AvaterItemCellController>();
            roomItemCellController.Init((AvaterItemExchangeData)data);
            roomItemCellController.OnItemClick += OnSelectItem;
            _roomItemCellList.Add(roomItemCellController);
        }

        public void ScrollChange()
        {
            var nowPage = NowPageNum;
            OnChange(nowPage);
        }

        /// <summary>
        /// Does nothing unless both the arrow and the text pager are assigned. Note the argument
        /// order: the arrow takes (current, max) and the pager takes (max, current).
        /// </summary>
        private void OnChange(int lNowPage)
        {
            if (_arrow == null || _textPagerController == null)
            {
                return;
            }
            _arrow.SetValue(lNowPage, GetMaxPageNum);
            _textPagerController.Begin(GetMaxPageNum, lNowPage);
        }

        public void OnSelectItem(AvaterItemExchangeData data)
        {
            // Clicking the already selected item is ignored. Selection is keyed by equipment id,
            // so two entries sharing an ItemId count as the same selection and Find highlights the
            // first of them.
            if (_lastSelectId == data.ItemEquipmentData.Id) {
                return;
            }

            _roomItemCellList.ForEach(x=> x.SetSelectMask(false));
            _roomItemCellList.Find(x=>x.avaterItemExchangeData.ItemEquipmentData.Id==data.ItemEquipmentData.Id).SetSelectMask(true);

            _lastSelectId = data.ItemEquipmentData.Id;

            // The owned count is the number of the player's equipment instances with this id; the
            // detail panel shows it with the exchange data.
            var itemData = new AvaterItemChangeData(data, ProfileModel.Instance.CurrentPlayer.Equipments.Count(x=>x.Data.Id==data.ItemEquipmentData.Id), "交換");
            _roomItemDetailController.UpdateCellData(itemData);
        }

        /*
         * 購入
         */
        private void BuyEvent(int id)
        {
            // Ignored while a popup is open or navigation is animating. BuyItem sets IsPopup, so a
            // repeat tap cannot start a second purchase while one is in progress.
            if (ZendeTra.ShopPage.Instance.IsPopup || ZendeTra.ShopPage.Instance.MainNavigation.IsAnimating)
            {
                return;
            }

            StartCoroutine(BuyItem(id));
        }

        private IEnumerator BuyItem(int id)
        {
            // An id not found among the cells ends the flow before the shield or IsPopup is
            // touched.
            var furnitureData = _roomItemCellList.Find(x => x.avaterItemExchangeData.ItemEquipmentData.Id == id);
            if (furnitureData == null)
            {
                yield break;
            }

            // The shield is raised and locked for the whole purchase, and every later exit clears
            // the lock before disabling it.
            GlobalUIController.Instance.SetNaviShieldLock(false);
            GlobalUIController.Instance.EnableNaviShield(true);
            // 押したらブロックする
            GlobalUIController.Instance.SetNaviShieldLock(true);
            var roomItemChangeData = new AvaterItemChangeData(furnitureData.avaterItemExchangeData, ProfileModel.Instance.CurrentPlayer.Equipments.Count(x => x.Data.Id == id), "交換");
            ShopChangeInfo shopChangeInfo = new ShopChangeInfo(roomItemChangeData, ShopChangeInfo.ChangeType.FromExchangeRoomItem);
            ZendeTra.ShopPage.Instance.IsPopup = true;

            bool isMoneyCheck = true;
            // Checks the price against the matching balance: Coin against Coin, Diamond against
            // TotalDiamond. For example, a price of 300 with 250 coins shows the shop error popup
            // and stops. Any other NeedItem type also stops here.
            switch(roomItemChangeData.avaterItemExchangeData.ExchangeData.NeedItem)
            {
                    case ShopItemExchangeTypeEnum.Coin:
                        if (roomItemChangeData.avaterItemExchangeData.ExchangeData.Price > ProfileModel.Instance.CurrentPlayer.BasicInfo.Coin) {
                            ZendeTra.ShopPage.ShopErrorPopup(GameItemType.Coin, roomItemChangeData.avaterItemExchangeData.ExchangeData.Price,
                                    () => {
                                        //OKボタン : 表示中のポップアップをクリア
                                        ZendeTra.ShopPage.Instance.IsPopup = false;
                                    },
                                    () => {
                                        //Cancelボタン : 表示中のポップアップをクリア、戻るボタンを再開
                                        ZendeTra.ShopPage.Instance.IsPopup = false;
                                        GlobalUIController.Instance.EnableBackKey = true;
                                    });
                            // IsPopup stays true until the error popup's OK or Cancel callback
                            // clears it.
                            isMoneyCheck = false;
                        }
                        break;
                    case ShopItemExchangeTypeEnum.Diamond:
                        if (roomItemChangeData.avaterItemExchangeData.ExchangeData.Price > ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond) {
                            ZendeTra.ShopPage.ShopErrorPopup(GameItemType.Diamond, roomItemChangeData.avaterItemExchangeData.ExchangeData.Price,
                                    () => {
                                        //OKボタン : 表示中のポップアップをクリア
                                        ZendeTra.ShopPage.Instance.IsPopup = false;
                                    },
                                    () => {
                                        //Cancelボタン : 表示中のポップアップをクリア、戻るボタンを再開
                                        ZendeTra.ShopPage.Instance.IsPopup = false;
                                        GlobalUIController.Instance.EnableBackKey = true;
                                    });
                            isMoneyCheck = false;
                        }
                        break;
                    default:
                        isMoneyCheck = false;
                        ZendeTra.ShopPage.Instance.IsPopup = false;
                        break;
            }

            // The shield is released right away, while IsPopup is left to the popup callbacks set
            // above (or already cleared in the default branch).
            if (!isMoneyCheck) {
		        GlobalUIController.Instance.SetNaviShieldLock( false );
                GlobalUIController.Instance.EnableNaviShield( false );
                yield break;
            }
            // The inventory counts as full once the owned count reaches capacity: 100 items with a
            // capacity of 100 blocks the exchange.
            if (ProfileModel.Instance.CurrentPlayer.Equipments.Count() >= ProfileModel.Instance.CurrentPlayer.BasicInfo.EquipmentCapacity ) {
                ZendeTra.ShopPage.Instance.IsPopup = true;
                PopUp.CreateEquipmentCapacityOverPopup(
                        (closeType) => {
                            // OKボタン : 表示中のポップアップをクリア、戻るボタンを再開
                            ZendeTra.ShopPage.Instance.IsPopup = false;
                            GlobalUIController.Instance.EnableBackKey = true;
                            ShopItemMaxPopupController.AvaterCloseActionBase(closeType);
                        });
                GlobalUIController.Instance.SetNaviShieldLock( false );
                GlobalUIController.Instance.EnableNaviShield( false );
                yield break;
            }



            // The confirmation popup's callback sets these two flags, and the loop below polls
            // them.
            var loop = true;

            var isBuy = false;

            var iconData = new PopupIconData{
                           Index = 0,
                           Icon = NewCommonPopupIcons.IconType.Equipment,
                           ItemID = furnitureData.avaterItemExchangeData.ItemEquipmentData.Id};
            iconData.Obj = new NewCommonPopupIcons.EquipData ( iconData.ItemID  );
            // The same one-entry icon list is reused for the success popup.
            var popupIconDatalist = new List<PopupIconData>{ iconData };


            var popupSetting = new NewCommonPopupSettings ( NewCommonPopupIcons.IconType.Equipment );
            popupSetting.Title = SR.ShopPopupChangeTitle;
            popupSetting.Content = SR.ShopPopupChangeMsg ( furnitureData.avaterItemExchangeData.ItemEquipmentData.Name, ItemTypeData.GetItemData(101).name );
            popupSetting.Caption = "必要";
            popupSetting.Cost     = furnitureData.avaterItemExchangeData.ExchangeData.Price;
            popupSetting.Count = popupIconDatalist.Count;
            // The popup shows the balance that matches the cost type being spent.
            switch(roomItemChangeData.avaterItemExchangeData.ExchangeData.NeedItem)
            {
                    case ShopItemExchangeTypeEnum.Coin:
                        popupSetting.Have = ProfileModel.Instance.CurrentPlayer.BasicInfo.Coin;
                        popupSetting.CostType = GameItemType.Coin;
                        break;
                    case ShopItemExchangeTypeEnum.Diamond:
                        popupSetting.Have = ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond;
                        popupSetting.CostType = GameItemType.Diamond;
                        break;
                    default:
                        popupSetting.CostType = GameItemType.Medal;
                        popupSetting.Have     = 0;
                        break;
            }
             

            popupSetting.AddButtons(SR.ShopChangeButton, NewCommonPopupButton.BGType.Attention);
            popupSetting.AddButtons("やめる", NewCommonPopupButton.BGType.Normal);

            // Button index 0 is the first button added (the exchange button) and confirms. Any
            // other index cancels.
            PopUp.CreateNewCommonPopup(popupSetting, popupIconDatalist, 
                x=>{
                    // OKボタン : 獲得処理へ
                    if (x == 0) {
                        isBuy = true;
                        loop = false;
                    }
                    // Cancelボタン : ポップアップを閉じる
                    else{
                         isBuy = false;
                         loop = false;
                    }
                }, null);

            // Yields a frame per check until the popup callback clears loop.
            while (loop)
            {

                yield return 0;
            }

            // On cancel, the shield and IsPopup are released immediately.
            if (!isBuy)
            {
                GlobalUIController.Instance.SetNaviShieldLock( false );
                GlobalUIController.Instance.EnableNaviShield( false );
                ZendeTra.ShopPage.Instance.IsPopup = false;
                yield break;
            }

            LoadingLite.Show();
            var exchange = ShopModel.Instance.ExchangeAvaterItemAsync( furnitureData.avaterItemExchangeData.ExchangeData);
            yield return exchange.AsCoroutine();
            // A failed request ends silently after hiding the loader and releasing the shield and
            // popup state.
            if (!exchange.Success)
            {
                LoadingLite.Hide();
                ZendeTra.ShopPage.Instance.IsPopup = false;
                GlobalUIController.Instance.SetNaviShieldLock( false );
                GlobalUIController.Instance.EnableNaviShield( false );
            } else {
                // The profile is refreshed before the balances and owned counts are read, so the
                // coin and diamond labels and the detail panel reflect the exchange.
                yield return ProfileModel.Instance.RefreshAsync().AsCoroutine();
                
                // 表示を更新
                ZendeTra.ShopPage.Instance.UpdateCoins(); // コインの所持数
                ZendeTra.ShopPage.Instance.UpdateDiamonds();
                Solnelix.LoadingLite.Hide();
                // A successful request can still carry an error status; only this status is
                // treated as a completed exchange.
                if (exchange.Result.Status == ShopModel.ItemExchangeStatusEnum.SOLNELIX_SHOP_ROOMITEM_NG_STATUS_NO_ERROR)
                {

                   
                    var successSetting = new NewCommonPopupSettings ( NewCommonPopupIcons.IconType.Equipment );
                    successSetting.Title = SR.ShopPopupChangeFinishTitle;
                    successSetting.Content = SR.ShopPopupChangeFinishMsg ( furnitureData.avaterItemExchangeData.ItemEquipmentData.Name, furnitureData.avaterItemExchangeData.ExchangeData.Amount);
                    successSetting.Count = popupIconDatalist.Count;
                    successSetting.AddButtons("閉じる", NewCommonPopupButton.BGType.Attention);
                    PopUp.CreateNewCommonPopup(successSetting, popupIconDatalist, _=>{
                        // Recomputes the owned count from the refreshed profile and pushes it to
                        // the detail panel when the success popup closes.
                        Func<int, int> func = (equipmentId) =>
                        {
                            // 装備している個数も見るため、一致するものも情報をもう一度設定してあげる
                            var itemData = new AvaterItemChangeData(furnitureData.avaterItemExchangeData, ProfileModel.Instance.CurrentPlayer.Equipments.Count(x=>x.Data.Id==equipmentId), "交換");
                            _roomItemDetailController.UpdateCellData(itemData);
                            return 0;
                        };
                        func(furnitureData.avaterItemExchangeData.ItemEquipmentData.Id);
                        // The purchase state is released only after the success popup closes, so
                        // input stays blocked while it is shown.
                        ZendeTra.ShopPage.Instance.IsPopup = false;
                        GlobalUIController.Instance.SetNaviShieldLock( false );
                        GlobalUIController.Instance.EnableNaviShield( false );
                    },null);
                }
                else if (exchange.Result.Status == ShopModel.ItemExchangeStatusEnum.SOLNELIX_SHOP_ROOMITEM_NG_STATUS_NEED_ITEM_NOT_MATCH)
                {
                    PopUp.CreateCommonPrompt("エラー", "購入タイプが違います。", ()=>{
                        ZendeTra.ShopPage.Instance.IsPopup = false;
                        GlobalUIController.Instance.SetNaviShieldLock( false );
                        GlobalUIController.Instance.EnableNaviShield( false );
                    }, null);
                }
                else
                {
                        // Any other status releases the purchase state without a message.
                        ZendeTra.ShopPage.Instance.IsPopup = false;
                        GlobalUIController.Instance.SetNaviShieldLock( false );
                        GlobalUIController.Instance.EnableNaviShield( false );
                }
            }

            yield return 0;
        }
      
        #endregion
    }
}
