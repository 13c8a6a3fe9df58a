/*
 * Renders one diamond-for-item-set exchange row: cost, icon, per-day and per-player purchase
 * counts, and the exchange deadline. UpdateCellData disables the exchange button once today's
 * count reaches DayLimit, and it hides any count label whose limit is zero. The explain button
 * opens a common popup with the set's detail text. Choosing that popup's first button while
 * exchanging is still allowed leads to OnBuyClick, the same path as tapping the buy button.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 交換アイテム用cell.
/// </summary>
public class ChangeSetItemCellController : GoodCellController 
{
	[SerializeField]
	private UILabel _consumptionLabel; //消費項目文字

	/// <summary>
	/// Set on each UpdateCellData call; OnExplainClick reads it, so the popup always describes the
	/// row currently bound to this cell.
	/// </summary>
	protected ChangeSetItemData _itemSetData;


	[SerializeField]
	protected UIButton _explainButton;	//説明ボタン

    [SerializeField]
    protected UILabel _DayCountLabel; 
    [SerializeField]
    protected UILabel _TotalCountLabel;
    [SerializeField]
    protected UILabel _TimeLimitLabel;

	protected override void OnBuyClick(GameObject go)
	{
		base.OnBuyClick (go);
	}

	/// <summary>
	/// Updates the cell data.
	/// </summary>
	/// <param name="cItemData">C item data.</param>
	public void UpdateCellData(ChangeSetItemData cItemData)
	{
		base.UpdateCellData (cItemData);

		_itemSetData = cItemData;

		Solnelix.Models.ItemSetExchangeOptionData itemSetData = cItemData.SetItemExchangeData;
		_consumptionLabel.text = cItemData.TxtConsumption;
		_moneyNumberLabel.text = itemSetData.RequiredDiamond.ToString ();
		_picSprite.atlas = cItemData.UiAtlas;
		_picSprite.spriteName = cItemData.SetItemExchangeData.Icon;

		// Reset first because cells are reused, and a button disabled for another row must not
		// stay disabled.
		_buyButton.isEnabled = true;
		// 制限個数確定して表示含めた処理を行いたいので、
		// オプションで０のものは表示を行わない
		if(cItemData.SetItemExchangeData.DayLimit > 0)
		{
			// With no status data the set has never been exchanged, so the count starts at zero.
			// For example, DayLimit 3 and ToDayBuyCount 3 give the label 1日 3/3個まで and a disabled
			// button.
			int buyCount = 0;
			string strLimitCount = "∞";

			if(cItemData.SetItemExchangeStatus != null)
			{
				buyCount = cItemData.SetItemExchangeStatus.ToDayBuyCount;
			}

			if(cItemData.SetItemExchangeData.DayLimit > 0)
			{
				strLimitCount = cItemData.SetItemExchangeData.DayLimit.ToString();

				if(cItemData.SetItemExchangeData.DayLimit <= buyCount)
				{
					_buyButton.isEnabled = false;
				}
			}

            // 表示オブジェクトを有効化
            if (!_DayCountLabel.gameObject.activeInHierarchy)
            {
                _DayCountLabel.gameObject.SetActive(true);
            }
			
			_DayCountLabel.text = string.Format("1日 {0}/{1}個まで", buyCount, strLimitCount);
		}
		else
		{
			// 表示オブジェクトを非表示にして
			if(_DayCountLabel.gameObject.activeInHierarchy)
			{
				_DayCountLabel.gameObject.SetActive(false);
			}
		}

		// TotalLimit only changes the label here; rows that already reached it are filtered out by
		// the table controller before they reach a cell.
		if(cItemData.SetItemExchangeData.TotalLimit > 0)
		{
			int buyCount = 0;
			string strLimitCount = "∞";

			if(cItemData.SetItemExchangeData.TotalLimit > 0)
			{
				strLimitCount = cItemData.SetItemExchangeData.TotalLimit.ToString();
			}

			if(cItemData.SetItemExchangeStatus != null)
			{
				buyCount = cItemData.SetItemExchangeStatus.TotalBuyCount;
			}

			_TotalCountLabel.text = string.Format("1人 {0}/{1}個まで", buyCount, strLimitCount);
				
			if(!_TotalCountLabel.gameObject.activeInHierarchy)
			{
				_TotalCountLabel.gameObject.SetActive(true);
			}
		}
		else
		{
			// 表示オブジェクトを非表示にして
			if(_TotalCountLabel.gameObject.activeInHierarchy)
			{
				_TotalCountLabel.gameObject.SetActive(false);
			}
		}

		// 交換期間
		DateTime dateTime = Solnelix.ServerTime.FromUnixTime(cItemData.SetItemExchangeData.end_at);
		_TimeLimitLabel.text = string.Format("交換期間：{0} {1}まで", dateTime.ToString("yyyy/MM/dd"), dateTime.ToString("HH:mm:ss"));

		// クリック取得委イベント登録
		UIEventListener.Get(_explainButton.gameObject).onClick = OnExplainClick;
	}

	/// <summary>
	/// ヘルプボタン押下
	/// </summary>
	private void OnExplainClick(GameObject go)
	{
		// すでにポップアップが出現していたらなにもしない
		if (ZendeTra.ShopPage.Instance.IsPopup)
		{
			Debug.Log ("OnMonthlyExplain failed. Popup alive.");
			return;
		}
		// The back key stays disabled until PopupFinished runs.
		GlobalUIController.Instance.EnableBackKey = false;

		// SE再生
		SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1f, false);

        List<NewCommonPopupButton.ButtonInfo> buttons = new List<NewCommonPopupButton.ButtonInfo>();
		
		// The exchange button is added only while the buy button is enabled, so index 0 means
		// exchange only in that case; PopupFinished checks the same flag.
		if(_buyButton.isEnabled)
		{
			// 交換ボタン
            buttons.Add(new NewCommonPopupButton.ButtonInfo(Solnelix.SR.ShopPopupAdvertisingButtonExchange, NewCommonPopupButton.BGType.Money));
		}

        // 閉じるボタン
		buttons.Add(new NewCommonPopupButton.ButtonInfo(Solnelix.SR.ShopPopupAdvertisingButtonClose, NewCommonPopupButton.BGType.Normal));
		
        // counts stays empty, so the popup is created with Count 0.
        List<string> counts = new List<string>();
        NewCommonPopupSettings settings = new NewCommonPopupSettings()
        {
			Title = _itemSetData.Msg_1,
            Content = _itemSetData.SetItemDetailData.Detail,
            Caption = string.Empty,
            Count = counts.Count,
            Cost = 0,
            Buttons = buttons,
            Icon = NewCommonPopupIcons.IconType.Item,
        };
        PopUp.CreateNewCommonPopup(settings, counts, PopupFinished);
	}

	/// <summary>
	/// Receives the index of the pressed popup button, restores the back key and popup flag, and
	/// for index 0 with exchanging allowed, runs the buy path.
	/// </summary>
	private void PopupFinished(int index)
	{
		GlobalUIController.Instance.EnableBackKey = true;
		ZendeTra.ShopPage.Instance.IsPopup = false;
		
		// 交換ボタン
		if(index == 0 && _buyButton.isEnabled)
		{
			OnBuyClick(this.gameObject);
		}
	}
}
