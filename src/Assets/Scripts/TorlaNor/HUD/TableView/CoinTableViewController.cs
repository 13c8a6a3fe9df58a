/*
 * Lists diamond-for-coin exchanges from ShopModel's CoinExchangeOptions and runs the purchase flow
 * for a tapped row. Start builds one CoinData per option, using the coin item name as the first
 * message and the bonus amount as the second. BuyCoin checks the player's diamonds and shows an
 * error popup when they fall short; otherwise it opens the exchange popup. OnChangeClick sends the
 * request and refreshes the coin and diamond displays. In this flow IsPopup is set only on the
 * shortage path.
 */
using UnityEngine;
using System.Collections.Generic;
using Solnelix.Models;

/// <summary>
/// 商品交換表示.
/// </summary>
public class CoinTableViewController : ShopTableViewController
{
	ShopChangeInfo _shopChangeInfo;
	/// <summary>
	/// Start this instance.
	/// ShopModelより、交換できるコインリストを作成して表示する
	/// </summary>
	protected override void Start ()
	{
		base.Start();

		_goodDataList = new List<GoodData>();

		var coinList = Solnelix.Models.ShopModel.Instance.CoinExchangeOptions;

		// Looked up once; every row uses its name as the first message.
		ItemTypeData type = ItemTypeData.GetItemData((int)Solnelix.Models.GameItemType.Coin);
		
		foreach(var cData in coinList)
		{
			// データ作成
			var gData = new CoinData(cData, Solnelix.SR.ShopChangeButton);
			gData.SetFixedLocalizedText(Solnelix.SR.ShopConsume);
			gData.Msg_1 = type.name;
			gData.Msg_2 = cData.BonusCoin.ToString();

			_goodDataList.Add(gData);
		}

		_tableView.DataSource = this;
		_tableView.ReloadData();
	}

	/// <summary>
	/// CoinBuyを呼ばれたらダイアログを呼ぶ.
	/// </summary>
	private void BuyCoin(int rowIndex)
	{
		// Rejects a tap while another popup is open.
		if (ZendeTra.ShopPage.Instance.IsPopup)
		{
			Debug.Log ("BuyCoin failed. Popup alive. [" + rowIndex.ToString () + "]");
			return;
		}
		GlobalUIController.Instance.EnableBackKey = false;

		ZendeTra.ShopPage.Instance.IsShield = true;

		var listData = _goodDataList[rowIndex] as CoinData;
		_shopChangeInfo = new ShopChangeInfo(listData, ShopChangeInfo.ChangeType.FromDiamondToCoin);
		
		ZendeTra.ShopPage.Instance.IsShield = false;
		
		// ダイアログが出る前にダイヤを多く持っているか確認して
		// もってない場合ダイヤ不足ダイアログを表示
		if (listData.CoinExchangeData.RequiredDiamond > Solnelix.Models.ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond)
		{
			// IsPopup is set only on the shortage path; the exchange popup path leaves it
			// unchanged.
			ZendeTra.ShopPage.Instance.IsPopup = true;

			ZendeTra.ShopPage.ShopErrorPopup(Solnelix.Models.GameItemType.Diamond, listData.CoinExchangeData.RequiredDiamond, 
					// はいの場合、ダイヤショップを開く
					() =>
					{
						ZendeTra.ShopPage.Instance.IsPopup = false;
					},
					// いいえの場合はこの処理が走る
					() =>
					{
						ZendeTra.ShopPage.Instance.IsPopup = false;
						GlobalUIController.Instance.EnableBackKey = true;
					}
			);
			
		}
		else
		{
			//ダイアログ呼び出し
			PopUp.CreateShopChangePopup(_shopChangeInfo, OnChangeClick, OnCancelClick);
		}
	}
	/// <summary>
	/// ダイアログでその時商品のデータを持っていく
	/// </summary>
	private void OnChangeClick()
	{
		ZendeTra.ShopPage.Instance.IsShield = true;
		// The back key is not disabled here; it stays disabled from BuyCoin.
		Solnelix.Models.ShopModel.Instance.ExchangeCoinAsync((_shopChangeInfo.GoodItemData as CoinData).CoinExchangeData).ContinueWith(_ =>
        {				
                ZendeTra.ShopPage.Instance.UpdateCoins();
				ZendeTra.ShopPage.Instance.UpdateDiamonds();

				// After a successful exchange, the shield and back key are released when the
				// success popup closes.
				PopUp.CreateShopChangeSuccessPopup(_shopChangeInfo, () =>
                {
					ZendeTra.ShopPage.Instance.IsShield = false;
                    GlobalUIController.Instance.EnableBackKey = true;
			});
					
			}).OnCompleted(result =>
        {
            // Releases the shield and back key when the request reports failure; on success, the
            // success popup's callback does this instead.
            if (result.Success == false)
            {
                ZendeTra.ShopPage.Instance.IsShield = false;
                GlobalUIController.Instance.EnableBackKey = true;
            }
        } );
	}
	
	/// <summary>
	/// ダイアログクローズ.
	/// </summary>
	private void OnCancelClick()
	{
		// Restores only the back key; IsPopup was not set for the exchange popup, so it is left as
		// it is.
		_shopChangeInfo = null;
		GlobalUIController.Instance.EnableBackKey = true;
	}

	/// <summary>
	/// 指定されたセルに、設定した参照を付加して返還する
	/// </summary>
	protected override UITableViewCell CellForRowAtIndexInTableViewControl(UITableView tableView, int rowIndex)
	{
		var cell = tableView.DequeueReusableCellWithIndentifier("CoinCellIndentifier");
		if (cell == null)
		{
			cell = tableView.AttachCellWithReuseIndentifier(_prefabTableViewCell, "CoinCellIndentifier");
			// Attached only when a new cell is created, so a recycled cell keeps one subscription.
			cell.GetComponent<CoinCellController>().BuyEvent += BuyCoin;
		}
		var cData = (CoinData)_goodDataList[rowIndex];
		cell.GetComponent<CoinCellController>().UpdateCellData(cData);
		return cell;
	}
}
