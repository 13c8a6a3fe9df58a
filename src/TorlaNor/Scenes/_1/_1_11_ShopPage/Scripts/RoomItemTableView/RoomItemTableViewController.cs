/*
 * Builds the paged list of exchangeable room items, keeps selection and page indicators in step
 * with the scroll bar, and runs the exchange when the detail view raises its buy event. Start
 * wires the scroll bar, arrows and BuyEvent, then CreateList fetches the exchange list and owned
 * furniture, filters, sorts and lays items out eight per page. _roomItemCellList lets selection
 * and buying find cells by furniture id; _myFurnitureDatas supplies owned counts and the capacity
 * check. BuyItem checks funds, capacity and confirmation before calling the exchange API, holding
 * the navigation shield and the shop's IsPopup flag until each path ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Beltelio;
using Beltelio.Data;
using UnityEngine;
using Solnelix;
using Solnelix.Models;

namespace TorlaNor.Scenes._1._1_11_ShopPage.Scripts.RoomItemTableView
{
    public class RoomItemTableViewController : BaseListController
    {
        /// <summary>
        /// Cells per page; e.g. 17 items give ceil(17/8) = 3 pages, with 7 blank fillers on the
        /// last.
        /// </summary>
        private const int ItemPerPage = 8;
        [SerializeField] private ArrowController _arrow;

        [SerializeField]private RoomItemDetailController _roomItemDetailController;

        [SerializeField] private TextPagerController _textPagerController;

        [SerializeField] private GameObject _emptyShopItemPrefab;

        /// <summary>
        /// Only real item cells are added, in sorted order; fillers are not, so index 0 is the
        /// first sorted item.
        /// </summary>
        private readonly List<RoomItemCellController> _roomItemCellList = new List<RoomItemCellController>();

        /// <summary>
        /// Furniture id last shown in the detail view; OnSelectItem returns early when that id is
        /// chosen again.
        /// </summary>
        private int _lastSelectId = -1;

        /// <summary>
        /// The player's owned furniture, replaced on each successful UpdateMyFurnitureCount; its
        /// total is compared with capacity and its per-id count is shown as the owned amount.
        /// </summary>
        private List<FurnitureModel.Get_MyFurnitureDataResult> _myFurnitureDatas = new List<FurnitureModel.Get_MyFurnitureDataResult>();

        // ページのMaxを取得
        private int GetMaxPageNum
        {
            // Counts every child of the scroll view, so the single empty-shop placeholder also
            // counts as one page.
            get { return m_ScrollView.transform.childCount; }
        }

        private int NowPageNum
        {
            get
            {
                var mmaxvalue = GetMaxPageNum;
                var val = m_ScrollBar.value;
                // Maps the scroll value 0..1 to a page index: with 3 pages, 0.5 * 2 rounds to page
                // 1.
                var rounded = Mathf.RoundToInt(val * (mmaxvalue - 1));

                return rounded;
            }
            set
            {
                var mmaxvalue = GetMaxPageNum;
                // Converts a page index back to a scroll value; with 3 pages, page 2 gives 2/2 =
                // 1, and with one page or none the value stays 1.
                var val = Mathf.Clamp(value, 0, mmaxvalue);
                var rfVal = 1f;
                if (mmaxvalue > 1)
                    rfVal = val/ (float)(mmaxvalue-1);
                m_ScrollBar.value = rfVal;
                var lDragPanel = m_ScrollView.GetComponent<UIScrollView>();
                if (lDragPanel == null) return;
                // Moves the view to the new scroll value, then invokes its onDragFinished delegate
                // as a finished drag would.
                lDragPanel.UpdatePosition();
                lDragPanel.onDragFinished();
            }
        }

        // Use this for initialization
        private void Start()
        {
            // Every scroll bar change refreshes the arrows and page text through ScrollChange.
            m_ScrollBar.onChange.Add(new EventDelegate(ScrollChange));
            if (_arrow != null)
            {
                _arrow.gameObject.SetActive(true);
                _arrow.onClickPrev = OnClickPrev;
                _arrow.onClickNext = OnClickNext;
                // Arrows start at page 0 of 1 until CreateList knows the real page count.
                _arrow.SetValue(0, 1, false);
            }
            _roomItemDetailController.BuyEvent += BuyEvent;
            StartCoroutine(CreateList());
        }

        private void OnClickNext()
        {
            // サウンド再生
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySE("Sound/SE/se_select", 1f, false);
            }
            // The setter clamps the index and moves the scroll view one page on.
            NowPageNum = NowPageNum + 1;
        }

        private void OnClickPrev()
        {
            // サウンド再生
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySE("Sound/SE/se_select", 1f, false);
            }
            NowPageNum = NowPageNum - 1;
        }

        private IEnumerator CreateList()
        {
            // The loading indicator stays up until both requests have finished and every page is
            // built, or until the empty case is shown.
            LoadingLite.Show();
            var roomItemList = ShopModel.Instance.GetExchangeRoomitemList();
            yield return roomItemList.AsCoroutine();
            yield return StartCoroutine(UpdateMyFurnitureCount());
            yield return new WaitForFixedUpdate();
            var furnitureDatas = GameDb.From<FurnitureData>();

            // Entries are kept only inside their time window, ordered by Sort, and paired with the
            // FurnitureData row of the same ItemId; entries with no row are dropped. A failed
            // request yields an empty sequence, which leads to the empty-shop branch.
            var shopButtonDatas = roomItemList.Success ?
                roomItemList.Result.Where(x => TimeWindowValidator.WithinTimeWindow(x.StartAt, x.EndAt))
                    .OrderBy(x => x.Sort)
                    .Select(x => new RoomItemExchangeData
                    {
                        ExchangeData = x,
                        ItemFurnitureData = furnitureDatas.FirstOrDefault(y => y.Id == x.ItemId)
                    })
                    .Where(x => x.ItemFurnitureData != null)
                    .Where(x => x.ExchangeData != null)
                    : new List<RoomItemExchangeData>().OrderBy(x => x.ExchangeData.Sort);

            // Materializes the query once so the count and the index lookups below do not re-run
            // it.
            var roomItemExchangeDatas = shopButtonDatas as IList<RoomItemExchangeData> ?? shopButtonDatas.ToList();
            var itemCount = roomItemExchangeDatas.Count;

            // With no items a placeholder replaces the pages, the buy button is disabled, and no
            // cell is selected.
            if(itemCount <= 0)
            {
                LoadingLite.Hide();
                var empty = NGUITools.AddChild(m_ScrollView, _emptyShopItemPrefab);
                empty.transform.localPosition = new Vector3(0.0f, 100.0f, 0.0f);
                _roomItemDetailController.SetBuyButton(false);
                yield break;
            }
                
            var pageCount = Mathf.CeilToInt(itemCount / ((float)ItemPerPage));
            for (var i = 0; i < pageCount; i++)
            {
                // 動的にItemをタブ毎のページに配置します.
                var page = NGUITools.AddChild(m_ScrollView, m_PagePrefab);
                page.name = "Page_" + (i + 1);
                for (var j = 0; j < ItemPerPage; j++)
                {
                    //各アイテムに表示するItemを取得します.
                    var itemIndex = j + i * ItemPerPage;
                    //終了条件を満たせば処理を終了します.（アイテムがなくなるまで処理が続くので）
                    if (roomItemExchangeDatas.Count > itemIndex)
                    {
                        AddItemToPage(page, roomItemExchangeDatas[itemIndex]);
                    }
                    // アイテムがなければ、Itemを空として作成します。
                    else
                    {
                        // Filler slot: the item prefab stripped of its children and cell
                        // controller, left as a bare 140x140 widget so the grid keeps its spacing.
                        var itemObject = NGUITools.AddChild(page, m_ItemPrefab);
                        foreach(Transform child in itemObject.transform)
                            Destroy(child.gameObject);       
                        var roomItemCellController = itemObject.GetComponent<RoomItemCellController>();
                        if(roomItemCellController != null)
                            Destroy(roomItemCellController);
                        
                        UIWidget widget = itemObject.AddComponent<UIWidget>();
                        widget.width = 140;
                        widget.height = 140;
                    }
                }
                page.GetComponent<UIGrid>().Reposition();
                // ページの位置を調整します。
                page.transform.localPosition = new Vector3((640 * i), 0.0f, 0.0f);
                // Yields one frame per page, spreading construction over several frames.
                yield return 0;
            }
            if (_arrow != null) _arrow.SetValue(0, pageCount, false);
            // Selects the first sorted item; the list holds at least one cell here because
            // itemCount > 0.
            OnSelectItem(_roomItemCellList[0].FurnitureData);
            OnChange(NowPageNum);
            LoadingLite.Hide();
            yield return 0;
        }

        protected override void AddItemToPage(GameObject page, object data)
        {
            var itemObject = NGUITools.AddChild(page, m_ItemPrefab);
            // Each cell raises OnItemClick with its data, routed to OnSelectItem.
            var roomItemCellController = itemObject.GetComponent<RoomItemCellController>();
            // ItemにTypeによらない共通のデータを登録
            roomItemCellController.Init(((RoomItemExchangeData)data));

            // Itemにタップ時の処理イベントを登録.
            roomItemCellController.OnItemClick += OnSelectItem;

            _roomItemCellList.Add(roomItemCellController);
        }

        public void ScrollChange()
        {
            var now = NowPageNum;
            OnChange(now);
        }

        private void OnChange(int lNowPage)
        {
            // Both the arrows and the page text must exist, otherwise nothing is updated.
            if (_arrow == null || _textPagerController == null) return;
            _arrow.SetValue(lNowPage, GetMaxPageNum, false);
            _textPagerController.Begin(GetMaxPageNum,lNowPage);
        }
        public void OnSelectItem(RoomItemExchangeData data)
        {
            if (_lastSelectId == data.ItemFurnitureData.Id) return;
            _roomItemCellList.ForEach(x => x.SetSelectMask(false));
            // Clears every mask, then masks the cell with the same furniture id before the detail
            // view is given the owned count for that id.
            _roomItemCellList.Find(x => x.FurnitureData.ItemFurnitureData.Id == data.ItemFurnitureData.Id).SetSelectMask(true);

            _lastSelectId = data.ItemFurnitureData.Id;

            var roomItemChangeData = new RoomItemChangeData(data, _myFurnitureDatas.Count(x => x.Furniture.Id == data.ItemFurnitureData.Id), "交換");

            _roomItemDetailController.UpdateCellData(roomItemChangeData);
        }

        private IEnumerator UpdateMyFurnitureCount()
        {
            // Waits for the owned-furniture request; on success the list is replaced, otherwise
            // the previous list is kept.
            yield return FurnitureModel.Instance.GetMyFurnitureData()
                .ContinueWith(api =>
                {
                    return;
                })
                .OnCompleted(result =>
                {
                    if (result.Success)
                    {
                        _myFurnitureDatas = new List<FurnitureModel.Get_MyFurnitureDataResult>(result.Result);
                    }
                }).AsCoroutine();
        }

        private void BuyEvent(int id)
        {
            // Ignored while a shop popup is open or navigation is animating, so only one purchase
            // flow starts at a time.
            if (ZendeTra.ShopPage.Instance.IsPopup || ZendeTra.ShopPage.Instance.MainNavigation.IsAnimating)
                return;

            StartCoroutine(BuyItem(id));
        }

        private IEnumerator BuyItem(int id)
        {
            // Unlock, enable, lock: the shield is turned on and held until a later path unlocks
            // and disables it.
            GlobalUIController.Instance.SetNaviShieldLock(false);
            GlobalUIController.Instance.EnableNaviShield(true);
            GlobalUIController.Instance.SetNaviShieldLock(true);

            // Finds the cell whose furniture matches the requested id; its data drives the price
            // check and the exchange call.
            var furnitureData = _roomItemCellList.Find(x => x.FurnitureData.ItemFurnitureData.Id == id);
            if(furnitureData == null)
                yield break;
            var roomItemChangeData = new RoomItemChangeData(furnitureData.FurnitureData,
                _myFurnitureDatas.Count(x => x.Furniture.Id == id), "交換");
            var shopChangeInfo = new ShopChangeInfo(roomItemChangeData, ShopChangeInfo.ChangeType.FromExchangeRoomItem);

            //購入が完了するまで閉じれないようにするよ
            ZendeTra.ShopPage.Instance.IsPopup = true;

            // Stays true only when the needed currency is Coin or Diamond and the player has
            // enough; any other exchange type ends the flow.
            var isMoneyCheck = true;
            switch (roomItemChangeData.FurnitureData.ExchangeData.NeedItem)
            {
                case ShopItemExchangeTypeEnum.Coin:
                    //コイン不足時に処理を止める
                    if (roomItemChangeData.FurnitureData.ItemFurnitureData.Coin > ProfileModel.Instance.CurrentPlayer.BasicInfo.Coin)
                    {
                        // Both callbacks of the shortfall popup clear IsPopup, and the second one
                        // also re-enables the back key.
                        ZendeTra.ShopPage.ShopErrorPopup(GameItemType.Coin, roomItemChangeData.FurnitureData.ItemFurnitureData.Coin, () =>
                        {
                            ZendeTra.ShopPage.Instance.IsPopup = false;
                        }, () =>
                        {
                            ZendeTra.ShopPage.Instance.IsPopup = false;
                            GlobalUIController.Instance.EnableBackKey = true; //AND戻る対応
                        });
                        isMoneyCheck = false;
                    }
                    break;
                case ShopItemExchangeTypeEnum.Diamond:
                    //ダイヤ不足時
                    if (roomItemChangeData.FurnitureData.ItemFurnitureData.Diamond > ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond)
                    {
                        ZendeTra.ShopPage.ShopErrorPopup(GameItemType.Diamond, roomItemChangeData.FurnitureData.ItemFurnitureData.Diamond, () =>
                        {
                            ZendeTra.ShopPage.Instance.IsPopup = false;
                        }, () =>
                        {
                            ZendeTra.ShopPage.Instance.IsPopup = false;
                            GlobalUIController.Instance.EnableBackKey = true; //AND戻る対応
                        });
                        isMoneyCheck = false;
                    }
                    break;
                default:
                    isMoneyCheck = false;
                    ZendeTra.ShopPage.Instance.IsPopup = false;
                    break;
            }

            // A failed funds check releases the shield here; IsPopup is cleared by the popup
            // callbacks or by the default branch.
            if (!isMoneyCheck)
            {
                GlobalUIController.Instance.SetNaviShieldLock(false);
                GlobalUIController.Instance.EnableNaviShield(false);
                yield break;
            }

            //上限まで所持してたら処理を止める
            if (_myFurnitureDatas.Count >= ProfileModel.Instance.CurrentPlayer.BasicInfo.FurnitureCapacity)
            {
                // Owned pieces at or above capacity stop the exchange; e.g. 100 owned with a
                // capacity of 100 shows the capacity popup.
                ZendeTra.ShopPage.Instance.IsPopup = true;
                PopUp.CreateFurnitureCapacityOverPopup(closeType =>
                {
                    ZendeTra.ShopPage.Instance.IsPopup = false;
                    GlobalUIController.Instance.EnableBackKey = true; //AND戻る対応
                    ShopItemMaxPopupController.RoomCloseActionBase(closeType, ZendeTra.ShopPage.ShopType.ShopRoomItemChange.ToString());
                });

                GlobalUIController.Instance.SetNaviShieldLock(false);
                GlobalUIController.Instance.EnableNaviShield(false);
                yield break;
            }


            // The confirm popup's two callbacks set isBuy and clear loop; the coroutine polls once
            // per frame until one fires.
            var loop = true;
            var isBuy = false;
            PopUp.CreateShopChangePopup(shopChangeInfo, () =>
            {
                isBuy = true;
                loop = false;
            }, () =>
            {
                isBuy = false;
                loop = false;
            });
            while (loop)
            {
                yield return 0;
            }
            if (!isBuy)
            {
                GlobalUIController.Instance.SetNaviShieldLock(false);
                GlobalUIController.Instance.EnableNaviShield(false);
                ZendeTra.ShopPage.Instance.IsPopup = false;
                yield break;
            }

            LoadingLite.Show();
            // Sends the exchange request using the selected cell's exchange data.
            var exchange = ShopModel.Instance.ExchangeRoomItemAsync(furnitureData.FurnitureData.ExchangeData);
            yield return exchange.AsCoroutine();
            // On failure the loading indicator, the popup flag and the shield are released without
            // a message.
            if(!exchange.Success)
            {
                LoadingLite.Hide();
                ZendeTra.ShopPage.Instance.IsPopup = false;
                GlobalUIController.Instance.SetNaviShieldLock(false);
                GlobalUIController.Instance.EnableNaviShield(false);
            }
            else
            {
                // The profile is refreshed before the coin and diamond displays update, and the
                // owned list is reloaded before any result popup.
                yield return ProfileModel.Instance.RefreshAsync().AsCoroutine();
                ZendeTra.ShopPage.Instance.UpdateCoins();
                ZendeTra.ShopPage.Instance.UpdateDiamonds();
                yield return StartCoroutine(UpdateMyFurnitureCount());
                LoadingLite.Hide();
                // NO_ERROR shows the success popup; closing it rebuilds the detail view with the
                // new owned count, then releases the flag and the shield.
                if(exchange.Result.Status == ShopModel.ItemExchangeStatusEnum.SOLNELIX_SHOP_ROOMITEM_NG_STATUS_NO_ERROR)
                {
                    PopUp.CreateShopChangeSuccessPopup(shopChangeInfo, () =>
                    {
                        var data = furnitureData.FurnitureData;
                        var roomItemChangeDataNew = new RoomItemChangeData(data, _myFurnitureDatas.Count(x => x.Furniture.Id == data.ItemFurnitureData.Id), "交換");

                        _roomItemDetailController.UpdateCellData(roomItemChangeDataNew);

                        ZendeTra.ShopPage.Instance.IsPopup = false;
                        GlobalUIController.Instance.SetNaviShieldLock(false);
                        GlobalUIController.Instance.EnableNaviShield(false);
                    });
                }
                else if (exchange.Result.Status == ShopModel.ItemExchangeStatusEnum.SOLNELIX_SHOP_ROOMITEM_NG_STATUS_NO_ERROR)
                {
                    PopUp.CreateCommonPrompt("エラー", "購入タイプが違います。", () =>
                    {
                        ZendeTra.ShopPage.Instance.IsPopup = false;
                        GlobalUIController.Instance.SetNaviShieldLock(false);
                        GlobalUIController.Instance.EnableNaviShield(false);
                    });
                }
                else
                {
                    // Any other status releases the flag and the shield without a popup.
                    ZendeTra.ShopPage.Instance.IsPopup = false;
                    GlobalUIController.Instance.SetNaviShieldLock(false);
                    GlobalUIController.Instance.EnableNaviShield(false);
                }
            }
            yield return 0;
        }
    }
}
