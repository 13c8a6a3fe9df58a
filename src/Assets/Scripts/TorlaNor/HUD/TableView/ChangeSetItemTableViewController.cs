/*
 * Lists diamond-for-item-set exchanges that are within their time window and not yet sold out for
 * the player, and runs the exchange flow for a tapped row. Start turns off the UITable and starts
 * a coroutine that waits for the shop atlas asset bundle, then binds the data source and calls
 * ResetData. ResetData rebuilds _goodDataList through SetUpData, reloads the table and toggles the
 * empty-list object. After a successful exchange, ShopPage's m_ExchangeStatus is updated locally
 * and ResetData runs again, so daily limits and sold-out rows take effect immediately.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// アイテムセット一定数交換.
/// </summary>
public class ChangeSetItemTableViewController : ShopTableViewController
{
    ShopChangeInfo _shopChangeInfo;
	[SerializeField] private GameObject m_SetItemEmptyObject;

	/// <summary>
	/// Loaded once in SetDataList and copied into every row, so SetUpData has to run after the load
	/// finishes.
	/// </summary>
	private UIAtlas _atlas;

	private UITable _uiTable;
    /// <summary>
    /// Looks up the UITable component on the same object the first time and caches it.
    /// </summary>
    public UITable UiTable
    {
        get
        {
            if(_uiTable) {
                return _uiTable;
            }
            return _uiTable = GetComponent<UITable>();
        }
    }

	/// <summary>
	/// Start this instance.
	/// ShopModelより、交換できるアイテムリストを作成して表示する
	/// </summary>
	 protected override void Start ()
    {
        // Turned off before base.Start runs.
        UiTable.enabled = false;
		base.Start();

		StartCoroutine(SetDataList());
	}

	/// <summary>
	/// アイテムセットのデータを設定する
	/// </summary>
	/// <returns>The data list.</returns>
	IEnumerator SetDataList() 
	{
		// atlas情報を取得
		var resource = ResourceManager.Instance.LoadRequestStr("Textures/ShopItems/ShopPageAtlas", string.Empty, EResDataType.ASSET_BUNDLE);
		// Polls once per frame until the asset bundle reports loaded; there is no timeout, so a
		// load that never finishes leaves the table unbound.
		while (!resource.isLoaded)
		{
			yield return 0;
		}
		_atlas = resource.getUIAtlas ();

		// The data source is set only after the atlas is ready, so no cell is built before the
		// atlas has loaded.
		_tableView.DataSource = this;

		ResetData();
	}
	
	/// <summary>
	/// アイテムセット情報を作る
	/// </summary>
	private void SetUpData()
	{
		// Copied so the detail lookups below work on a snapshot of the model's list.
		List<Solnelix.Models.ItemSetExchangeDetailData> itemDetailList = 
			new List<Solnelix.Models.ItemSetExchangeDetailData>(Solnelix.Models.ShopModel.Instance.ItemSetExchangeDetail);

		// どちらにしろ、初期化されるので、nullの場合のみ処理
		if(_goodDataList == null)
		{
			_goodDataList = new List<GoodData>(); 
		}
		else
		{
			_goodDataList.Clear();
		}
		foreach(var cData in Solnelix.Models.ShopModel.Instance.ItemSetExchangeOptions)
		{
			// 期間条件を満たしているかどうか
			if(Solnelix.Models.TimeWindowValidator.WithinTimeWindow(cData.start_at,cData.end_at) == false)
			{
				// Options outside their start_at to end_at window are dropped from the list.
				continue;
			}

			// 該当するセットアイテムの購入数をチェックする
			Solnelix.Models.ShopModel.ExchangeSetItemStatusData statusData = 
				ZendeTra.ShopPage.Instance.m_ExchangeStatus.Find(x => x.SetItemID == cData.CommodityId);

			// A row is hidden once TotalBuyCount reaches a positive TotalLimit: TotalLimit 5 with
			// 5 bought removes it, while TotalLimit 0 never hides it. The daily limit is left to
			// the cell, which disables its button instead.
			if(statusData != null && cData.TotalLimit > 0 && cData.TotalLimit <= statusData.TotalBuyCount)
			{
				// 制限個数上限を超えているのでオブジェクトを生成しない
				continue;
			}

			// データ作成
			var gData = new ChangeSetItemData(cData, 
				itemDetailList.Find(x => x.CommodityId == cData.CommodityId), 
				Solnelix.SR.ShopChangeButton);
			gData.SetFixedLocalizedText(Solnelix.SR.ShopConsume, Solnelix.SR.ShopConsume);
			gData.Msg_1 = cData.Name;
			gData.Msg_2 = cData.Description;
			gData.UiAtlas = _atlas;					// atlasを設定
			_goodDataList.Add(gData);
		}

	}

	/// <summary>
	/// ItemBuyを呼ばれたらダイアログを呼ぶ.
	/// </summary>
	private void ChangeSetItem(int rowIndex)
	{
		// Rejects a tap while another popup is open, so _shopChangeInfo is not overwritten in the
		// middle of a flow.
		if (ZendeTra.ShopPage.Instance.IsPopup)
		{
			Debug.Log ("ChangeSetItem failed. Popup alive. [" + rowIndex.ToString () + "]");
			return;
		}
		GlobalUIController.Instance.EnableBackKey = false;

		ZendeTra.ShopPage.Instance.IsShield = true;

		var listData = _goodDataList[rowIndex] as ChangeSetItemData;
		_shopChangeInfo = new ShopChangeInfo(listData, ShopChangeInfo.ChangeType.FromDiamondToSetItem);

		ZendeTra.ShopPage.Instance.IsShield = false;

		// Set before the branch so the error popup and the exchange popup both hold the lock.
		ZendeTra.ShopPage.Instance.IsPopup = true;

		// ダイアログが出る前にダイヤを多く持っているか確認して
		// もってない場合ダイヤ不足ダイアログを表示
		if (listData.SetItemExchangeData.RequiredDiamond > Solnelix.Models.ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond)
		{
			// Reached only when RequiredDiamond is strictly greater than TotalDiamond.
			ZendeTra.ShopPage.ShopErrorPopup(Solnelix.Models.GameItemType.Diamond, listData.SetItemExchangeData.RequiredDiamond, 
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

		var exChangeSetItemData = (_shopChangeInfo.GoodItemData as ChangeSetItemData);
		// Stops before sending a request if the stored row is not a ChangeSetItemData.
		if (exChangeSetItemData == null)
			return;

		Solnelix.Models.ShopModel.Instance.ExchangeSetItemAsync(exChangeSetItemData.SetItemExchangeData)
			.ContinueWith(operation =>
				{
                    // ネットワークエラーの場合はアイテムのデータだけ取り直して終わり
					if(!operation.Success)
					{
						// On a failed request, only the list is rebuilt; OnCompleted still
						// releases the locks afterwards.
						ResetData();
						return;
					}

					// Any status other than NG_NONE is a refusal. The daily and total limit
					// statuses get their own messages, any other status gets a generic message,
					// and closing the prompt rebuilds the list.
					if(operation.Result.Status != Solnelix.Models.ShopModel.eSetItemStatus.SOLNELIX_SHOP_SETITEM_NG_NONE)
					{
                        // 状態
                        string strStatus = string.Empty;
                        switch(operation.Result.Status)
                        {
                        case Solnelix.Models.ShopModel.eSetItemStatus.SOLNELIX_SHOP_SETITEM_NG_STATUS_LIMIT_A_DAY:
                            // 1日制限超え
                            strStatus = Solnelix.SR.ShopErrorSetItemOverDayLimit;
                            break;
						
                        case Solnelix.Models.ShopModel.eSetItemStatus.SOLNELIX_SHOP_SETITEM_NG_STATUS_LIMIT_A_TOTAL:
                            // 総制限超え
                            strStatus = Solnelix.SR.ShopErrorSetItemOverTotalLimit;
                            break;
                        }
                        PopUp.CreateCommonPrompt(Solnelix.SR.ShopErrorSetItemTitle,
                        !string.IsNullOrEmpty(strStatus) ? strStatus : "エラーが発生しました。", ResetData);
                        return;
					}

					ZendeTra.ShopPage.Instance.UpdateCoins();
					ZendeTra.ShopPage.Instance.UpdateDiamonds();

                    PopUp.CreateShopChangeSuccessPopup(_shopChangeInfo, () =>
                                                       {
						// Updates the local purchase counts so the rebuilt list and cells show
						// this exchange at once. A first exchange adds an entry with both counts
						// set to 1.
						var statusData = ZendeTra.ShopPage.Instance.m_ExchangeStatus.Find(x => x.SetItemID == exChangeSetItemData.SetItemExchangeData.Id);
						if(statusData != null)
						{
							// 該当するアイテムを交換したことがあれば交換回数を加算
							statusData.ToDayBuyCount++;
							statusData.TotalBuyCount++;
						}
						else
						{
							// 該当するアイテムを交換したことがないならばリストに追加
							var statusInfo = new Solnelix.Models.ShopModel.ExchangeSetItemStatusData(exChangeSetItemData.SetItemExchangeData.Id, 
								1,	// ひとまず1とする(サーバからデータを取ってくるのであとから修正が入る)
								1);
							ZendeTra.ShopPage.Instance.m_ExchangeStatus.Add(statusInfo);
						}

						// Rebuilding here removes the row if this exchange just reached its total
						// limit.
						ResetData();
					});
			})
			.OnCompleted(result =>
				{
					// Releases the popup lock, shield and back key after the continuation has
					// finished.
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
	protected override UITableViewCell CellForRowAtIndexInTableViewControl(UITableView tableView, int rowIndex) {

		var cell = tableView.DequeueReusableCellWithIndentifier("ChangeSetItemCellIndentifier");
		if (cell == null)
		{
			cell = tableView.AttachCellWithReuseIndentifier(_prefabTableViewCell, "ChangeSetItemCellIndentifier");
			cell.GetComponent<ChangeSetItemCellController>().BuyEvent += ChangeSetItem;
		}
		var cData = (ChangeSetItemData)_goodDataList[rowIndex];

		// Status is looked up again at every bind, so counts changed by an exchange show on the
		// next reload.
		cData.SetItemExchangeStatus = 
			ZendeTra.ShopPage.Instance.m_ExchangeStatus.Find(x => x.SetItemID == cData.SetItemExchangeData.Id);

		cell.GetComponent<ChangeSetItemCellController>().UpdateCellData(cData);
		return cell;
	}

    protected override float HeightForRowInTableViewControl(UITableView tableView, int rowIndex)
    {
        // Every row has the same fixed height of 240.
        return 240.0f;
    }

	/// <summary>
	/// 表示すべきデータを作成して、リストを更新する
	/// ※交換データ
	/// </summary>
	private void ResetData()
	{
		// データをリセット
		SetUpData();

		// リスト更新
		_tableView.ReloadData();
		// Scrolls back to the top after every rebuild.
		_tableView.ResetPosition();

		// Shows the empty-state object when filtering leaves no rows, and hides it otherwise.
		if (_goodDataList.Count <= 0)
		{
			Debug.Log ("Data is Zero.");
			if(!m_SetItemEmptyObject.activeInHierarchy)
			{
				m_SetItemEmptyObject.SetActive(true);
			}
		}
		else
		{
			if(m_SetItemEmptyObject.activeInHierarchy)
			{
				m_SetItemEmptyObject.SetActive(false);
			}
		}
	}
}
