/*
 * Builds a shop table of diamond-for-item exchanges from ShopModel's ItemExchangeOptions and runs
 * the exchange flow for a tapped row. Start fills _goodDataList with ChangeItemData and binds the
 * table. Each new cell's BuyEvent goes to ChangeItem, which checks the player's diamonds and opens
 * either a diamond-shortage error or the exchange popup. _shopChangeInfo carries the chosen row
 * from ChangeItem into OnChangeClick or OnCancelClick. The shared ShopPage flags IsPopup and
 * IsShield, together with GlobalUIController.EnableBackKey, block repeated taps and the back key
 * until the flow ends.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アイテム交換表示.
/// </summary>
public class ChangeItemTableViewController : ShopTableViewController
{
	ShopChangeInfo _shopChangeInfo;
	/// <summary>
	/// Start this instance.
	/// ShopModelより、交換できるアイテムリストを作成して表示する
	/// </summary>
	protected override void Start ()
	{
		base.Start();

		// The list is rebuilt on Start in ItemExchangeOptions order, and
		// CellForRowAtIndexInTableViewControl uses those indexes as row indexes.
		_goodDataList = new List<GoodData>(); 
		foreach(var cData in Solnelix.Models.ShopModel.Instance.ItemExchangeOptions)
		{
			// データ作成
			var gData = new ChangeItemData(cData, Solnelix.SR.ShopChangeButton);
			// The same localized string is passed for both the held-count caption and the
			// consumption caption.
			gData.SetFixedLocalizedText(Solnelix.SR.ShopConsume, Solnelix.SR.ShopConsume);
			gData.Msg_1 = cData.Name;
			gData.Msg_2 = cData.Description;
			gData.CurrentNumber = cData.Amount;

			_goodDataList.Add(gData);
		}

		_tableView.DataSource = this;
		_tableView.ReloadData();
	}

	/// <summary>
	/// ItemBuyを呼ばれたらダイアログを呼ぶ.
	/// </summary>
	private void ChangeItem(int rowIndex)
	{
		// Rejects a tap while another popup is open, so a second row cannot overwrite
		// _shopChangeInfo in the middle of a flow.
		if (ZendeTra.ShopPage.Instance.IsPopup)
		{
			Debug.Log("ChangeItem failed. Popup alive. [" + rowIndex.ToString() + "]");
			return;
		}
		GlobalUIController.Instance.EnableBackKey = false;

		ZendeTra.ShopPage.Instance.IsShield = true;

		var listData = _goodDataList[rowIndex] as ChangeItemData;
		_shopChangeInfo = new ShopChangeInfo(listData, ShopChangeInfo.ChangeType.FromDiamondToItem);

		ZendeTra.ShopPage.Instance.IsShield = false;

		// IsPopup is set before the branch, so both the error popup and the exchange popup hold
		// the lock until one of their callbacks clears it.
		ZendeTra.ShopPage.Instance.IsPopup = true;

		// ダイアログが出る前にダイヤを多く持っているか確認して
		// もってない場合ダイヤ不足ダイアログを表示
		if (listData.ItemExchangeData.RequiredDiamond > Solnelix.Models.ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond)
		{
			// Reached only when RequiredDiamond is strictly greater than TotalDiamond; with 100
			// required and 100 held, the exchange popup opens instead.
			ZendeTra.ShopPage.ShopErrorPopup(Solnelix.Models.GameItemType.Diamond, listData.ItemExchangeData.RequiredDiamond, 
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
		GlobalUIController.Instance.EnableBackKey = false;
		// Read before the async call so the continuation can choose a result popup by item type.
		var exchanteItemData = (_shopChangeInfo.GoodItemData as ChangeItemData).ItemExchangeData;
		Solnelix.Models.ShopModel.Instance.ExchangeItemAsync((_shopChangeInfo.GoodItemData as ChangeItemData).ItemExchangeData)
		.ContinueWith(_ =>
		{
			ZendeTra.ShopPage.Instance.UpdateCoins();
			ZendeTra.ShopPage.Instance.UpdateDiamonds();

			// Only recovery items and capacity items get a result popup; any other item type just
			// refreshes the coin and diamond displays.
			if (exchanteItemData.ItemType == Solnelix.Models.GameItemType.SkillRecovertyItem ||
				exchanteItemData.ItemType == Solnelix.Models.GameItemType.StaminaRecoveryItem) 
			{
				PopUp.CreateShopChangeSuccessPopup(_shopChangeInfo, 
						() => 
						{
							_tableView.ReloadData();
						});
			}
			else if (exchanteItemData.ItemType == Solnelix.Models.GameItemType.EquipmentCapacity ||
					 exchanteItemData.ItemType == Solnelix.Models.GameItemType.RoomItemCapacity)
			{
				PopUp.CreateShopChangeLimitPopup(_shopChangeInfo, 
						() => 
						{
							_tableView.ReloadData();
						});
			}
		})
		.OnCompleted(result =>
		{
			// Runs after the continuation and releases the popup lock, shield and back key that
			// were set for this exchange.
			ZendeTra.ShopPage.Instance.IsPopup = false;
			ZendeTra.ShopPage.Instance.IsShield = false;
			GlobalUIController.Instance.EnableBackKey = true;
		});
	}
	
	/// <summary>
	/// ダイアログクローズ.
	/// </summary>
	private void OnCancelClick()
	{ 
		_shopChangeInfo = null;
		GlobalUIController.Instance.EnableBackKey = true;
		ZendeTra.ShopPage.Instance.IsPopup = false;

		Debug.Log("Cancel Button pressed.");
	}

	/// <summary>
	/// 指定されたセルに、設定した参照を付加して返還する
	/// </summary>
	protected override UITableViewCell CellForRowAtIndexInTableViewControl(UITableView tableView, int rowIndex)
	{
		// Handlers are attached only when a new cell is created, so a recycled cell keeps a single
		// BuyEvent subscription instead of gaining one on each reuse.
		var cell = tableView.DequeueReusableCellWithIndentifier("ChangeItemCellIndentifier");
		if (cell == null)
		{
			cell = tableView.AttachCellWithReuseIndentifier(_prefabTableViewCell, "ChangeItemCellIndentifier");
			cell.GetComponent<ChangeItemCellController>().BuyEvent += ChangeItem;
		}
		var cData = (ChangeItemData)_goodDataList[rowIndex];
		// Cells are reused, so every row rewrites the cell's contents from its own data.
		cell.GetComponent<ChangeItemCellController>().UpdateCellData(cData);
		return cell;
	}
}
