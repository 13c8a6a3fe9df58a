using UnityEngine;
using System;
using Solnelix.Models;

/// <summary>
/// ガチャを回す前の所持枠チェックで一杯だった時のポップアップ（増枠・売却へ誘導）
/// </summary>
public class GachaMaxPopupController : MonoBehaviour
{
	public void CreateClosetFullPopup(GachaTypeItemController a_Item, GameItemType a_ItemType, int a_Num, int a_Max, Action a_OnClose)
	{
		Debug.Log("所持枠が一杯 " + a_ItemType + " " + a_Num + "/" + a_Max);

		Action<ShopItemMaxPopupController.MaxPopupCloseType> onClose = closeType =>
		{
			if (closeType == ShopItemMaxPopupController.MaxPopupCloseType.Cancel)
			{
				if (a_OnClose != null) a_OnClose();
				return;
			}
			if (a_ItemType == GameItemType.RoomItem)
			{
				ShopItemMaxPopupController.RoomCloseActionBase(closeType, null);
			}
			else
			{
				ShopItemMaxPopupController.AvaterCloseActionBase(closeType);
			}
		};

		if (a_ItemType == GameItemType.RoomItem)
		{
			PopUp.CreateFurnitureCapacityOverPopup(onClose);
		}
		else
		{
			PopUp.CreateEquipmentCapacityOverPopup(onClose);
		}
	}
}
