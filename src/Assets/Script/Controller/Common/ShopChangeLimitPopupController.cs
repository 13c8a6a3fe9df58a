using UnityEngine;
using Solnelix;
using Solnelix.Models;

namespace ZendeTra
{
	/// <summary>
	/// 所持上限アップ（クローゼット・家具の所持数拡張）の交換完了ポップアップ
	/// </summary>
	public class ShopChangeLimitPopupController : CommonPopupController
	{
		public override void OnSet(object data)
		{
			base.Init();
			ShopChangeInfo info = data as ShopChangeInfo;

			m_Title.text = SR.ShopChangeItemDepotTitle;
			m_YesButton.SetActive(true);
			m_NoButton.SetActive(false);

			if (info == null)
			{
				return;
			}

			var itemData = info.GoodItemData as ChangeItemData;
			if (itemData != null)
			{
				var basicInfo = ProfileModel.Instance.CurrentPlayer.BasicInfo;
				int capacity = itemData.ItemExchangeData.ItemType == GameItemType.RoomItemCapacity
					? basicInfo.FurnitureCapacity
					: basicInfo.EquipmentCapacity;
				m_Content.text = SR.ShopPopupChangeFinishMsg(itemData.ItemExchangeData.Name, itemData.ItemExchangeData.Amount)
					+ "\n" + SR.ShopPopupChangeFinishHaveItemLimit + " " + capacity;
			}

			if (info.OKAction != null)
			{
				m_YesCallback = info.OKAction;
			}
		}
	}
}
