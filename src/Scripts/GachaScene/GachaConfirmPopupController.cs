using UnityEngine;
using System;
using System.Collections.Generic;
using Solnelix;
using Solnelix.Models;

/// <summary>
/// ガチャを回す前の確認ポップアップ（支払いが足りない場合は不足のポップアップ）
/// </summary>
public class GachaConfirmPopupController : MonoBehaviour
{
	public void CreatePopup(GachaTypeItemController a_Item, GachaOptionData a_Option, int a_IsDiscount, Action a_OnConfirm, Action a_OnClose)
	{
		int cost = a_Option.Cost(a_IsDiscount);

		if (!a_Option.CanGacha(a_IsDiscount))
		{
			CreateShortagePopup(a_Option, cost, a_OnClose);
			return;
		}

		var settings = new NewCommonPopupSettings();
		settings.Title = a_Item.m_ChassisData.AssetTitleName;
		settings.Content = string.Format("{0}を回しますか？", a_Option.Name);
		settings.Caption = "消費";
		settings.CostType = a_Option.CostType;
		settings.Cost = cost;
		settings.Have = Possession(a_Option.CostType, a_IsDiscount);
		settings.Icon = NewCommonPopupIcons.IconType.None;
		settings.Layout = NewCommonPopupSettings.ButtonLayout.Hori;
		settings.Buttons = new List<NewCommonPopupButton.ButtonInfo>
		{
			new NewCommonPopupButton.ButtonInfo("はい", NewCommonPopupButton.BGType.Decide),
			new NewCommonPopupButton.ButtonInfo("いいえ", NewCommonPopupButton.BGType.Normal),
		};

		PopUp.CreateNewCommonPopup(settings, null, x =>
		{
			if (x == 0)
			{
				if (a_OnConfirm != null) a_OnConfirm();
			}
			else
			{
				if (a_OnClose != null) a_OnClose();
			}
		});
	}

	/// <summary>
	/// 支払いに使える所持数（割引ガチャは有償ダイヤのみ）
	/// </summary>
	static int Possession(GameItemType a_CostType, int a_IsDiscount)
	{
		var info = ProfileModel.Instance.CurrentPlayer.BasicInfo;
		switch (a_CostType)
		{
			case GameItemType.Diamond:
				return a_IsDiscount == 1 ? info.PaidDiamond : info.TotalDiamond;
			case GameItemType.FriendPoint:
				return info.FriendPoint;
			default:
				return 0;
		}
	}

	void CreateShortagePopup(GachaOptionData a_Option, int a_Cost, Action a_OnClose)
	{
		var itemName = ItemTypeData.GetItemData((int)a_Option.CostType).name;
		if (a_Option.CostType != GameItemType.Diamond)
		{
			PopUp.CreateCommonPrompt("ガチャを回せません", string.Format("{0}が不足しています。", itemName), a_OnClose);
			return;
		}

		var settings = new NewCommonPopupSettings();
		settings.Title = SR.ShopPopupDiamondNotEnoughTitle;
		settings.Content = SR.ShopPopupDiamondNotEnoughMsg;
		settings.Caption = string.Format("必要{0}", itemName);
		settings.CostType = GameItemType.Diamond;
		settings.Cost = a_Cost;
		settings.Layout = NewCommonPopupSettings.ButtonLayout.Hori;
		settings.Buttons = new List<NewCommonPopupButton.ButtonInfo>
		{
			new NewCommonPopupButton.ButtonInfo("はい", NewCommonPopupButton.BGType.Attention),
			new NewCommonPopupButton.ButtonInfo("いいえ", NewCommonPopupButton.BGType.Normal),
		};
		PopUp.CreateNewCommonPopup(settings, null, x =>
		{
			if (x == 0)
			{
				// ダイヤ購入へ
				NavigationHelper.Instance.Navigate(typeof(ZendeTra.ShopPage), ZendeTra.ShopPage.ShopType.ShopDiamond.ToString());
			}
			else if (a_OnClose != null)
			{
				a_OnClose();
			}
		});
	}
}
