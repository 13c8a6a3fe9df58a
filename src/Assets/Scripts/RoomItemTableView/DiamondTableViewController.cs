/*
 * Drives the diamond shop list. Start registers the controller with the shop page and calls
 * RequestItems, which fetches the available items, wraps each one as DiamondData and reloads the
 * table. The table then asks CellForRowAtIndexInTableViewControl for one row per item plus a
 * trailing compliance row. Buy taps in diamond cells come back to OnBuyDiamond, which runs the
 * purchase. The shop page's IsShield and IsPopup flags and the global back key are shared state:
 * each request raises IsShield before it starts and clears it in its OnCompleted callback. A
 * birth-date requirement stops the fetch before any rows are built, and SetBirthday confirms a
 * date and fetches again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Solnelix;
using Solnelix.Models;

public class DiamondTableViewController : ShopTableViewController
{
    [SerializeField]
    protected GameObject _prefabTableViewCellMonthly;
    
    [SerializeField]
	private GameObject _prefabTableViewCellCompliance = null;
    
    [SerializeField]
    private UILabel _teacherMsg = null;
    
    [SerializeField]
    private GameObject _prepared = null;

    protected override void Start()
    {
        _prepared.SetActive(false);
        base.Start();

        ZendeTra.ShopPage.Instance.DiamondTableViewController = this;
        // The list must exist before RequestItems, because its callback appends to it.
        _goodDataList = new List<GoodData>();

        RequestItems();
    }

    public void RequestItems()
    {
        // The shield stays up until the OnCompleted callback below clears it. The back key is
        // turned back on only where the page is popped: on the monthly-limit path or on failure.
        ZendeTra.ShopPage.Instance.IsShield = true;
        GlobalUIController.Instance.EnableBackKey = false;
        ShopModel.Instance.GetAvailableItemsAsync().ContinueWith(op =>
        {
            // While a birth date is still needed, no rows are built and the age popup is shown
            // instead.
            if (ShopModel.Instance.NeedEnterBirthDate)
            {
                PopUp.CreateShopAgeConfirmPopup(null, null);
            }
            else
            {
                GlobalUIController.Instance.SetNaviShieldLock(false);
				GlobalUIController.Instance.EnableNaviShield(false);

                // Reaching the monthly purchase limit closes the shop page instead of listing
                // items.
                if (ShopModel.Instance.ReachedMonthlyPurchaseLimit)
                {
                    ZendeTra.ShopPage.Instance.MainNavigation.PopNavigationItem();
                    GlobalUIController.Instance.EnableBackKey = true;
                }
                else
                {
                    var shopItems = op.Result;
                    foreach (var shopItem in shopItems)
                    {
                        // Each row shows the shop label plus the item's amount as text; for
                        // example, an amount of 100 shows as "100".
                        var cData = new DiamondData(shopItem);
                        cData.Msg_1 = SR.ShopDiamond;
                        cData.Msg_2 = shopItem.Amount.ToString();
                        _goodDataList.Add(cData);
                    }
                    _tableView.DataSource = this;

                    // DataSource is set even when the result is empty, but with zero items the
                    // table is not reloaded.
                    if (shopItems.ToList().Count > 0)
                    {
                        _tableView.ReloadData();
                    }
                }
            }
        }).OnCompleted(result => {
            ZendeTra.ShopPage.Instance.IsShield = false;
            // A failed fetch closes the shop page and gives the back key back.
            if (!result.Success)
            {
                ZendeTra.ShopPage.Instance.MainNavigation.PopNavigationItem();
                GlobalUIController.Instance.EnableBackKey = true;
            }
        });
    }

    public void SetBirthday(int year, int month)
    {
        // The first callback sends the chosen date. The second closes the shop page. Both end by
        // unlocking the navigation shield.
        PopUp.CreateYearMonthConfirmPopup(year, month, 
            delegate
            {
                ZendeTra.ShopPage.Instance.IsShield = true;
                ShopModel.Instance.ConfirmBirthDateAsync(year, month).ContinueWith(_ =>
                {
                    Debug.Log("ConfirmBirthDateAsync................");
                }).OnCompleted(result => {
                    ZendeTra.ShopPage.Instance.IsShield = false;
                    // Items are requested again whatever the outcome. A failed confirmation also
                    // closes the page.
                    RequestItems();
                    if (!result.Success)
                    {
                        ZendeTra.ShopPage.Instance.MainNavigation.PopNavigationItem();
                        GlobalUIController.Instance.EnableBackKey = true;
                    }
                    GlobalUIController.Instance.SetNaviShieldLock(false);
                    GlobalUIController.Instance.EnableNaviShield(false);
                });
            },
            delegate
            {
                ZendeTra.ShopPage.Instance.MainNavigation.PopNavigationItem();
                GlobalUIController.Instance.EnableBackKey = true;
                GlobalUIController.Instance.SetNaviShieldLock(false);
                GlobalUIController.Instance.EnableNaviShield(false);
            }
        );
    }
    
    // ----------------------------------------------------------
    // TableView Event
    // ----------------------------------------------------------
    private void OnBuyDiamond(int rowIndex)
    {
        // IsPopup also works as a busy flag here. It stays set for the whole purchase, so a second
        // tap before completion is ignored.
        if (ZendeTra.ShopPage.Instance.IsPopup)
        {
            Debug.Log("OnBuyDiamond failed. Popup alive. [" + rowIndex + "]");
            return;
        }
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1f, false);

        // Loading 表示
        Solnelix.LoadingLite.Show();

        ZendeTra.ShopPage.Instance.IsShield = true;
        ZendeTra.ShopPage.Instance.IsPopup = true;
        GlobalUIController.Instance.EnableBackKey = false;

        // The cast holds because RequestItems only adds DiamondData. Since the compliance row
        // comes last, rowIndex matches the list index.
        DiamondData diamondData = (DiamondData)_goodDataList[rowIndex];

        ShopModel.Instance.PurchaseAsync(diamondData.ShopItem).ContinueWith(purchase =>
        {
            // The diamond balance is refreshed only after a successful purchase. The flags below
            // are cleared either way.
            if(purchase.Success) {
                ZendeTra.ShopPage.Instance.UpdateDiamonds();
            }
        }).OnCompleted(_ =>
        {
            // Loading 非表示
            Solnelix.LoadingLite.Hide();

            ZendeTra.ShopPage.Instance.IsShield = false;
            ZendeTra.ShopPage.Instance.IsPopup = false;
            GlobalUIController.Instance.EnableBackKey = true;
        });
    }
    
    private void OnBuyMonthly(int rowIndex)
    {
        if (ZendeTra.ShopPage.Instance.IsPopup)
        {
            Debug.Log("OnBuyMonthly failed. Popup alive. [" + rowIndex + "]");
            return;
        }
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1f, false);
    }
    
    private void OnMonthlyExplain()
    {
        if (ZendeTra.ShopPage.Instance.IsPopup)
        {
            Debug.Log("OnMonthlyExplain failed. Popup alive.");
            return;
        }
        GlobalUIController.Instance.EnableBackKey = false;
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1f, false);
        
        //-------------------------
        // リソースリスト
        //-------------------------
        List<string> resourceList = new List<string>();
        // One resource is listed, so setting.Count below comes to 1.
        resourceList.Add("icon_shopdid_04");
        //-------------------------
        // ボタン表示情報を設定
        //-------------------------
        List<NewCommonPopupButton.ButtonInfo> buttonInfoList = new List<NewCommonPopupButton.ButtonInfo>();
        buttonInfoList.Add(new NewCommonPopupButton.ButtonInfo("購入する", NewCommonPopupButton.BGType.Money));
        buttonInfoList.Add(new NewCommonPopupButton.ButtonInfo("やめる", NewCommonPopupButton.BGType.Normal));
        // 情報を設定
        NewCommonPopupSettings setting = new NewCommonPopupSettings();
        setting.Title = string.Format(SR.ShopPopupSpecialTitle, "月額パック");
        setting.Content = SR.ShopPopupSpecialDetailsMonthlyPack;
        setting.Caption = SR.ShopPopupSpecialPriceMoney;
        setting.Count = resourceList.Count;
        setting.Cost = 0;
        setting.Buttons = buttonInfoList;
        setting.Icon = NewCommonPopupIcons.IconType.ShopItem;
        //--------------------------
        // 共通ポップアップ表示
        //--------------------------
        PopUp.CreateNewCommonPopup(
            setting,            // 表示情報
            resourceList,       // リソース一覧
            PopupFinished,      // ボタンタップ時のコールバック
            null                // ポップアップ表示完了時のコールバック
        );
    }

	/// <summary>
	/// cType comes from the compliance row's ComplianceEvent, subscribed in
	/// CellForRowAtIndexInTableViewControl.
	/// </summary>
	void OnComplianceClick(ZendeTra.CommonCompliancePopup.ComplianceType cType)
	{
		GlobalUIController.Instance.EnableBackKey = false;
		ZendeTra.ShopPage.Instance.IsShield = false;
		PopUp.CreateCommonCompliancePopup(cType, null);
	}
    
    private void PopupFinished(int index)
    {
        // IsPopup is cleared before OnBuyMonthly runs so that its guard lets a first-button tap
        // through. Any other index just closes the popup.
        GlobalUIController.Instance.EnableBackKey = true;
        ZendeTra.ShopPage.Instance.IsPopup = false;

        if(index == 0)
        {
            OnBuyMonthly(0);
        }
    }
    
    // ----------------------------------------------------------
    // TableView 委譲メソッド（UITabelView.cs）
    // ----------------------------------------------------------
    
    // 行ごとのCell生成
    protected override UITableViewCell CellForRowAtIndexInTableViewControl(UITableView tableView, int rowIndex)
    {
        // Indexes 0 to Count-1 map to items and index Count is the compliance row. With 3 items,
        // rows 0 to 2 are diamonds and row 3 is compliance.
        int rowNum = _goodDataList.Count;		// 最後の行はcomplianceCell（表示ずらしているのでこうずれる）
		UITableViewCell cell = null;

        if (rowIndex == rowNum)
        {
			// The compliance cell has no reuse identifier. It is attached, and ComplianceEvent
			// subscribed, each time this row is requested.
			cell = tableView.AttachCellWithReuseIndentifier(_prefabTableViewCellCompliance, null);
			cell.GetComponent<ComplianceCellController>().ComplianceEvent += OnComplianceClick;
        }
        else
        {
            cell = tableView.DequeueReusableCellWithIndentifier("DiamondCellIndentifier");
            if (cell == null)
            {
                // BuyEvent is subscribed only when a cell is first attached. Dequeued cells
                // already carry the handler, so a reused cell does not call OnBuyDiamond twice.
                cell = tableView.AttachCellWithReuseIndentifier(_prefabTableViewCell, "DiamondCellIndentifier");
                cell.GetComponent<DiamondCellController>().BuyEvent += OnBuyDiamond;
            }

            var dData = (DiamondData)_goodDataList[rowIndex];
            // Reused cells are refilled with this row's data on every request.
            cell.GetComponent<DiamondCellController>().UpdateCellData(dData);
        }


        return cell;
    }
    
    // cellの表示数を返す
	protected override int NumberOfRowsInTableViewControl(UITableView tableView)
    {
        // The extra row is the trailing compliance cell.
        return _goodDataList.Count + 1;
    }
}
