/*
 * Builds announcement entries on top of the campaign data. One constructor fills in random test
 * values, one copies existing campaign data, and one takes a campaign lineup entry and marks it
 * expired once the server's current time has passed the entry's input deadline.
 */
using System;
using UnityEngine;
using Solnelix.Models;
using Solnelix.Net;

/// <summary>
/// お知らせ用のデータです
/// </summary>
public class AnnounceData : CampaignData
{
	public AnnounceData(CampaignResult result, int id)
	{
		dummyData(result, id);
	}

	public AnnounceData(CouponData.CouponType type, int id, CampaignData data)
		: base(type, id, data)
	{
	}

	public AnnounceData(CouponData.CouponType type, int id, CampaignLineupContent data)
		: base(type, id, data)
	{
		// お知らせ独自の表示設定を行う
		DateTime now = Solnelix.SessionContext.Current.ServerTime.Now;
		// The announcement's period is the lineup's input_end, not a use period; an input_end one
		// day before server now gives Expire = true.
		Span = Solnelix.ServerTime.FromUnixTime(data.input_end);
		if (now > Span)
		{
			Expire = true;
		}
		else
		{
			Expire = false;
		}
	}

	// テスト用にランダムなデータを入れる
	private void dummyData(CampaignResult result, int id)
	{
		Type = CouponData.CouponType.Display;
		Index = id;
		No = id;
		ItemID = id;
		IconName = "calendar1509_600_600_coupon_omutsu";
		IsNew = false;
		Title = "キャンペーン" + id.ToString();
		Explain = Title + " の説明";
		StoreName = string.Empty;
		IsDiscount = false;
		BasePoint = 0;
		DiscountPoint = 0;
		Exchange = 0;

		DateTime DateTime = Solnelix.SessionContext.Current.ServerTime.Now;
		DateTime span = DateTime;
		TimeSpan randam = TimeSpan.FromDays(UnityEngine.Random.Range(0, 31));
		// A non-default result gives a deadline 0 to 30 days ahead and a live entry; a default
		// result gives one 0 to 30 days back and an expired entry.
		if (result != default(CampaignResult))
		{
			// 取得可能
			span = span + randam;
			Expire = false;
		}
		else
		{
			// 期限切れ
			span = span - randam;
			Expire = true;
		}

		Span = span;
		GetDate = span;
		WarningDay = 1;
		Detail = string.Empty;
		Stock = 0;
		URL = Solnelix.SR.WebSite;
		if (UnityEngine.Random.Range(0, 2) == 0)
		{
			ShopURL = URL;	// 店舗リンクは空か規定値のみ
		}
		else
		{
			ShopURL = string.Empty;
		}

		// Because Stock was set to 0 above, a live entry ends up as stockout and an expired one as
		// expire.
		CouponData.CouponState state = CouponData.CouponState.ok;
		if (Expire)
		{
			state = CouponData.CouponState.expire;
		}
		else if (Stock == 0)
		{
			state = CouponData.CouponState.stockout;
		}
		else if (UnityEngine.Random.Range(0, 2) == 0)
		{
			state = CouponData.CouponState.possession;
		}
		else if (UnityEngine.Random.Range(0, 2) == 0)
		{
			IsLimit = true;
		}
		else
		{
			IsLimit = false;
		}

		StateSprite = "state_" + state;
		// Only coupon and campaign types are drawn, so the switch below leaves IconName at the
		// fixed sprite name set earlier.
		GameItemType[] types = { GameItemType.YCoupon, GameItemType.Lottery };
		int rnd = UnityEngine.Random.Range(0, types.Length);
		ItemType = types[rnd];

		switch (ItemType)
		{
			case GameItemType.Equipment:
				ItemID = PopupIconData.RandomEquipment();
				break;

			case GameItemType.CraftMaterial:
				ItemID = UnityEngine.Random.Range(1, 10);
				IconName = Define.GameItemPowerupIconName(ItemID);
				break;

			case GameItemType.EvolutionMaterial:
				ItemID = UnityEngine.Random.Range(1, 10);
				IconName = Define.GameItemEvolutionIconName(ItemID);
				break;

			case GameItemType.GachaTicket:
			case GameItemType.YCoupon:
			case GameItemType.Lottery:
				break;

			default:
				IconName = ChangeItemCellController.ItemCoinSpriteName(ItemType);
				break;
		}

		IsChecked = false;
		State = state;
	}
}
