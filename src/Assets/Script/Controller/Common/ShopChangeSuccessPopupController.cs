using UnityEngine;
using Solnelix;
using Solnelix.Models;

namespace ZendeTra
{
	using TorlaNor.Scenes._1._1_11_ShopPage.Scripts.RoomItemTableView;

	/// <summary>
	/// 50-1-1 交換完了ポップアップ
	/// </summary>
	public class ShopChangeSuccessPopupController : CommonPopupController
	{
		public override void OnSet(object data)
		{
			base.Init();
			ShopChangeInfo info = data as ShopChangeInfo;

			m_Title.text = SR.ShopPopupChangeFinishTitle;
			m_YesButton.SetActive(true);
			m_NoButton.SetActive(false);

			if (info == null)
			{
				return;
			}

			var content = string.Empty;
			switch (info.CType)
			{
				case ShopChangeInfo.ChangeType.FromDiamondToCoin:
					var coinData = info.GoodItemData as CoinData;
					if (coinData != null)
					{
						content = SR.ShopPopupChangeCoinFinishMsg(coinData.CoinExchangeData.TotalCoin);
					}
					break;
				case ShopChangeInfo.ChangeType.FromDiamondToItem:
					var itemData = info.GoodItemData as ChangeItemData;
					if (itemData != null)
					{
						content = SR.ShopPopupChangeFinishMsg(itemData.ItemExchangeData.Name, itemData.ItemExchangeData.Amount);
					}
					break;
				case ShopChangeInfo.ChangeType.FromDiamondToSetItem:
					var setItemData = info.GoodItemData as ChangeSetItemData;
					if (setItemData != null)
					{
						content = SR.ShopPopupChangeFinishMsg(setItemData.SetItemExchangeData.Name, 1);
					}
					break;
				case ShopChangeInfo.ChangeType.FromExchangeRoomItem:
					var roomItemData = info.GoodItemData as RoomItemChangeData;
					if (roomItemData != null)
					{
						content = SR.ShopPopupChangeFinishHaveItemMsg(roomItemData.FurnitureData.ItemFurnitureData.Name);
					}
					break;
			}
			m_Content.text = content;

			if (info.OKAction != null)
			{
				m_YesCallback = info.OKAction;
			}
		}
	}
}
