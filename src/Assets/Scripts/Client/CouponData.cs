/*
 * Holds the display fields of one coupon or campaign prize and fills them from several sources.
 * These are an owned coupon, a lineup coupon or a history record from the server, another
 * CouponData or CampaignData instance, or random test values. The two server coupon constructors
 * share set for the common fields, then derive the new flag, the expiry period, the state and the
 * limit flag by comparing Unix times with the session's server time. State becomes a sprite name
 * by prefixing its enum name, so renaming a CouponState member changes the sprite that is looked
 * up.
 */
using System;
using UnityEngine;
using Solnelix.Models;

/// <summary>
/// クーポン表示用の基本データです
/// </summary>
public class CouponData
{
    /// <summary>
    /// Display and Acquire are the only distinct values; Get, Lineup, Coupon and Campaign all equal
    /// Display, so a comparison cannot tell them apart.
    /// </summary>
    public enum CouponType
    {
        Display = 0,
        Acquire = 1,
        Get = Display,          // CouponList：ラインナップのクーポンはポイントが足りないと交換できない
        Lineup = Display,       // CampaignData：ラインナップの応募状態
        Coupon = Display,       // CouponCell：ラインナップのクーポンは「交換」、交換済みは選べない
        Campaign = Display,     // CampaignList：ラインナップのキャンペーンはコード入力とポイントで応募
    }

	/// <summary>
	/// Of these, the constructors here set only ok, possession, stockout and expire; the names turn
	/// into sprite names through StateSprite, e.g. expire gives "state_expire".
	/// </summary>
	public enum CouponState
	{
		ok = 0,
		possession,
		stockout,
		expire,

		apply,              //応募中
		finished,           //応募終了 + 当選者掲載
		state,              //現在の獲得状況
		proceduresalready,  //手続済 + 賞の発送
		notproceeding,      //手続未（受取拒否+期限切れ）
	}
	
	//
    // ベースデータ
    //
	
    public CouponType Type;
    public int Index;
    public int No;
    public int Unique;
    public int ItemID;					// 景品ID
    public string IconName;				// 景品アイコン
	public bool IsNew;            		// NEWアイコンを表示するかどうか
    public string Title;				// タイトル
    public string Explain;				// 説明
    public string StoreName;			// 取扱店舗
    public bool IsDiscount;				// 現在が割引中かどうか
    public int BasePoint;				// 欲しいポイント
    public int DiscountPoint;			// 割引価格のポイント
    public Solnelix.Models.GameItemType ExchangeType;	// 引き換えに必要なアイテムの種類
    public int ExchangeID;				// 引き換えに必要なアイテムのID
	public int Exchange;				// 引き換えに必要な数
    public DateTime Span;               // 使用期限
    public int WarningDay;      		// 警告期間
    public string StateSprite;          // 有効期限などのスプライト
    public DateTime GetDate;            // 取得日
    public string Detail;				// 注意書き
    public int Stock;                   // 在庫
    public bool Expire;					// 期限切れかどうか

    public string URL;
    public string ShopURL;

    public string ExCode;				// 発行コード

    public bool IsChecked;				// すでにクーポンが取得済みになっているかどうか
    public bool IsLimit;                //有効期限の制限付きクーポン
	public CouponState State;           // アイテムの使用状況

	public Solnelix.Models.GameItemType ItemType;  // アイテムの種類

	public bool DebugData;				// デバッグデータかどうか

	public string coupon_id;

    public CouponData()
    {

    }

	// 通信で獲得したクーポン情報のセット
    public CouponData(CouponType type, int id, CouponContentOwn data)
    {
		// A null payload leaves every field at its default.
		if (data == null)
			return;
		
		Type = type;
		Index = id;
		No = data.my_id;	//クーポン固有ID

		set(data);

		int urlType;
		// The Url field is read as a type number: 1 puts unique_item into URL, 2 keeps it as the
		// issued code, and any other number clears the code; a non-numeric Url keeps the value
		// that set copied into URL.
		if (int.TryParse(data.Url, out urlType))
		{
			switch (urlType)
			{
				case 1:
					ExCode = null;
					URL = data.unique_item;
					break;

				case 2:
					ExCode = data.unique_item;
					break;

				default:
					ExCode = null;
					break;
			}
		}

		DateTime createTime = Solnelix.ServerTime.FromUnixTime(data.receive_at);
		DateTime nowTime =  Solnelix.SessionContext.Current.ServerTime.Now;
		TimeSpan compare = nowTime - createTime;
		// new_icon counts days here: a coupon received 2 days ago with new_icon 3 is new, while
		// one received 4 days ago is not.
		if(compare <= TimeSpan.FromDays(data.new_icon))
		{
			IsNew = true;
		}
		else
		{
			IsNew = false;
		}

		GetDate = createTime;

		Span = Solnelix.ServerTime.FromUnixTime(data.use_at);
		// Coupon and campaign items take their expiry from the nested use end when it is present,
		// in place of use_at.
		switch (ItemType)
		{
			case Solnelix.Models.GameItemType.YCoupon:
			case Solnelix.Models.GameItemType.Lottery:
				if (data.Date != null)
				{
					Span =  Solnelix.ServerTime.FromUnixTime(data.Date.Use.End);
				}
				break;
		}

		// Expire is judged on the type-specific period chosen above.
		if (nowTime > Span)
		{
			Expire = true;
		}
		else
		{
			Expire = false;
		}

		WarningDay = 10;
		CouponState state = CouponState.possession;
		if (Expire)
		{
			state = CouponState.expire;
		}

        if (CheckSpanLimit(data.use_at))
        {
            IsLimit = true;
        }
        else
        {
            IsLimit = false;
        }

        // After the limit check, Span holds use_at again, including for coupon and campaign types
        // whose expiry was judged on the Date use end.
        Span = Solnelix.ServerTime.FromUnixTime(data.use_at);
		StateSprite = "state_" + state;
		State = state;
    }

	// 通信でクーポンを取得した
	public CouponData(CouponType type, int id, CouponContentLineup data)
	{
		if (data == null)
			return;
		
		Type = type;
		Index = id;
		No = data.Id;
		
		set(data);
		
		ExCode = null;

		DateTime startTime = Solnelix.ServerTime.FromUnixTime(data.start_at);
		DateTime nowTime = Solnelix.SessionContext.Current.ServerTime.Now;

        // In the lineup constructor new_icon counts hours since start_at, unlike the days since
        // receipt used for owned coupons.
        if (nowTime - startTime <= TimeSpan.FromHours(data.new_icon))
        {
            IsNew = true;
        }
        else
        {
            IsNew = false;
        }

		Span = Solnelix.ServerTime.FromUnixTime(data.end_at);
		switch (ItemType)
		{
			case Solnelix.Models.GameItemType.YCoupon:
			case Solnelix.Models.GameItemType.Lottery:
				if (data.Date != null)
				{
					Span = Solnelix.ServerTime.FromUnixTime(data.Date.Use.End);
				}
				break;
		}

		if (DateTime.Now > Span)
		{
			Expire = true;
		}
		else
		{
			Expire = false;
		}

		WarningDay = 10;
		// The order decides the state: expire wins, then stockout when item_amount is 0, then
		// possession when the player already has one, and otherwise ok.
		CouponState state = CouponState.ok;
		if (Expire)
        {
            state = CouponState.expire;
        }
		else if (Stock == 0)
        {
            state = CouponState.stockout;
        }
		else if (data.have > 0)
        {
            state = CouponState.possession;
        }

		if (CheckSpanLimit (data.end_at))
        {
            IsLimit = true;
        }
        else
        {
            IsLimit = false;
        }


        StateSprite = "state_" + state;
		State = state;
	}

	// お知らせ用のデータ
	public CouponData(CouponType type, int id, CouponContentHistory data)
	{
		if (data == null)
			return;
		
		Type = type;
		Index = id;
		// No is the coupon master ID here, while Unique is the history record's own ID.
		No = data.coupon_id;	//クーポンマスター固有ID
		Unique = data.id;

		Title = data.name;
		Explain = data.explanation;
		StoreName = string.Empty;
		BasePoint = data.point;
		IsDiscount = false;
		DiscountPoint = BasePoint;
		ExchangeType = Solnelix.Models.GameItemType.None;
		ExchangeID = 0;
		Exchange = 0;
		Detail = data.caption;
		Stock = 0;
		URL = string.Empty;
		ShopURL = string.Empty;
		coupon_id = string.Empty;
		// The icon comes only from the numeric type, since ItemID is 0 for history entries.
		ItemType = (Solnelix.Models.GameItemType)data.type;
		ItemID = 0;
		IconName = ChangeItemCellController.ItemCoinSpriteName(ItemType);
		IsChecked = false;
		DebugData = false;

		ExCode = null; 

		DateTime createTime = Solnelix.ServerTime.FromUnixTime(data.receive_at);
		DateTime nowTime =  Solnelix.SessionContext.Current.ServerTime.Now;
		TimeSpan compare = nowTime - createTime;

		IsNew = false;

		GetDate = createTime;

		Span = Solnelix.ServerTime.FromUnixTime(data.expire_at);
		if (nowTime > Span)
		{
			Expire = true;
		}
		else
		{
			Expire = false;
		}
		
		WarningDay = 10;
		// History entries start as possession and become expire once past expire_at; IsNew is
		// always false for them.
		CouponState state = CouponState.possession;
		if (Expire)
		{
			state = CouponState.expire;
		}
        else
        {
            IsLimit = false;
        }

        StateSprite = "state_" + state;
		State = state;
	}

	// 既に該当データがある場合はそのコピー
	// データ構造違っちゃうので、コピーコンストラクタ
	public CouponData(CouponType type, int id, CouponData data)
	{
		// Copies display fields only: Unique, ExchangeType, ExchangeID, coupon_id and DebugData
		// keep their defaults, and Type and Index come from the arguments.
		Type = type;
		Index = id;
		No = data.No;
		ItemID = data.ItemID;
		IconName = data.IconName;
		IsNew = data.IsNew;
		Title = data.Title;
		Explain = data.Explain;
		StoreName = data.StoreName;
		IsDiscount = data.IsDiscount;
		BasePoint = data.BasePoint;
		DiscountPoint = data.DiscountPoint;
		Exchange = data.Exchange;
        Span = data.Span;
		WarningDay = data.WarningDay;
		StateSprite = data.StateSprite;
		GetDate = data.GetDate;
		Detail = data.Detail;
		Stock = data.Stock;
		Expire = data.Expire;
		URL = data.URL;
		ShopURL = data.ShopURL;
		ExCode = data.ExCode;
		IsChecked = data.IsChecked;
		IsLimit = data.IsLimit;
		State = data.State;
		ItemType = data.ItemType;
	}

	// キャンペーンを使用する
	public CouponData(CampaignData data)
	{
		// Copies the same fields as the copy constructor above, but takes Type, Index and
		// DebugData from the source as well.
		Type = data.Type;
		Index = data.Index;
		No = data.No;
		ItemID = data.ItemID;
		IconName = data.IconName;
		IsNew = data.IsNew;
		Title = data.Title;
		Explain = data.Explain;
		StoreName = data.StoreName;
		IsDiscount = data.IsDiscount;
		BasePoint = data.BasePoint;
		DiscountPoint = data.DiscountPoint;
		Exchange = data.Exchange;
		Span = data.Span;
		WarningDay = data.WarningDay;
		StateSprite = data.StateSprite;
		GetDate = data.GetDate;
		Detail = data.Detail;
		Stock = data.Stock;
		Expire = data.Expire;
		URL = data.URL;
		ShopURL = data.ShopURL;
		ExCode = data.ExCode;
		IsChecked = data.IsChecked;
		IsLimit = data.IsLimit;
		State = data.State;
		ItemType = data.ItemType;
		DebugData = data.DebugData;
	}

	public CouponData(CouponType type, int id)
	{
		dummyData(type, id);
	}

	// データセット
	protected void set(CouponContentBase data)
	{
		// Shared by the owned and lineup constructors; it does not touch No, Type, Index, the
		// dates or the state, which the callers set.
		Unique = data.Id;
		Title = data.name;
		Explain = data.explanation;
		StoreName = data.provider_name;
		BasePoint = data.point;
		// A non-zero discount multiplies the point cost: point 100 with discount 2 gives
		// DiscountPoint 200, and zero leaves it equal to BasePoint.
		if (data.discount != 0)
		{
			IsDiscount = true;
			DiscountPoint = BasePoint * data.discount;
		}
		else
		{
			IsDiscount = false;
			DiscountPoint = BasePoint;
		}
		ExchangeType = (GameItemType)data.exchange_item_type;
		ExchangeID = data.exchange_item_id;
		Exchange = data.exchange_item_amount;
		Detail = data.caption;
		Stock = data.item_amount;
		URL = data.Url;
		ShopURL = data.provider_url;
		coupon_id = data.coupon_id;
		ItemType = (Solnelix.Models.GameItemType)data.item_type;
		ItemID = data.item_id;
		// Equipment and room items keep whatever IconName already held, since cells draw them from
		// ItemID.
		switch (ItemType)
		{
			case Solnelix.Models.GameItemType.Equipment:
				break;

			case Solnelix.Models.GameItemType.CraftMaterial:
				// アイコン
				IconName = Define.GameItemPowerupIconName(ItemID);
				break;

			case Solnelix.Models.GameItemType.EvolutionMaterial:
				// アイコン
				IconName = Define.GameItemEvolutionIconName(ItemID);
				break;

			case Solnelix.Models.GameItemType.YCoupon:		// クーポン
			case Solnelix.Models.GameItemType.Lottery:		// キャンペーン
				if (data.Discount != null)
				{
					var sale = string.Empty;
					if (data.Discount.Type == 1)
					{
						sale = string.Format("商品の合計金額より{0}円OFF", data.Discount.Price);
					}
					else if (data.Discount.Type == 2)
					{
						sale = string.Format("商品の合計金額より{0}％OFF", data.Discount.Ratio);
					}
					if (data.Combine == 0)
					{
						// 複数使用不可
						sale += "※他のクーポンとの同時併用不可";
					}
					else
					{
						sale += "※他のクーポンとの同時併用可";
					}
				}
				// Coupon and campaign items take their sprite name straight from the server's
				// image field.
				IconName = data.Image;
				break;

			case Solnelix.Models.GameItemType.RoomItem:		// 家具
				break;

			default:
				// 汎用アイテム
				IconName = ChangeItemCellController.ItemCoinSpriteName(ItemType);
				break;
		}
		IsChecked = false;
		DebugData = false;
	}

	// 2099年以降の場合は無期限 true:使用期限有 false:使用期限無
	private bool CheckSpanLimit(long time)
	{
		// The month and day tests hold for every date, so any time in 2099 or later counts as
		// having no expiry limit and returns false.
		System.DateTime data_time = Solnelix.ServerTime.FromUnixTime(time);
		if(data_time.Year >= 2099 && data_time.Month >= 1 && data_time.Day >= 1)
		{
			return false;
		}
		
		return true;
	}
	
	// テスト用にランダムなデータを入れる
	protected virtual void dummyData(CouponType type, int id)
	{
		// Fills a test coupon with random values and marks it with DebugData; derived classes can
		// replace it because it is virtual.
		Type = type;
		Index = id;
		No = id;
		ItemID = id;
		IconName = "item_00";
		IsNew = UnityEngine.Random.Range(0, 2) == 0;
		Title = "クーポン" + id.ToString();
		Explain = Title + " の説明\n長いと端折られるようになってます";
		StoreName = Title + " 取り扱い店";
		IsDiscount = UnityEngine.Random.Range(0, 2) == 0;
		BasePoint = UnityEngine.Random.Range(1, 11) * 100;
		// Derived prices: BasePoint 500 gives DiscountPoint 400 and Exchange 50.
		DiscountPoint = BasePoint * 8 / 10;
		Exchange = BasePoint / 10;

		DateTime DateTime = Solnelix.SessionContext.Current.ServerTime.Now;
		DateTime span = DateTime;
		TimeSpan randam = TimeSpan.FromDays(UnityEngine.Random.Range(0, 31));
		if (UnityEngine.Random.Range(0, 2) == 0)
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
		WarningDay = 10;
		Detail = Title + " の詳細説明\n長くてもそのまま表示します";
		Stock = UnityEngine.Random.Range(0, 10);
		URL = Solnelix.SR.WebSite;
		if (UnityEngine.Random.Range(0, 2) == 0)
		{
			ShopURL = URL;	// 店舗リンクは空か規定値のみ
		}
		else
		{
			ShopURL = string.Empty;
		}
		ExCode = null;

		// Acquire starts as possession, but expired or out-of-stock test coupons still switch to
		// expire or stockout.
		CouponState state = CouponState.ok;
		if (type == CouponType.Acquire)
        {
            state = CouponState.possession;
        }
		if (Expire)
		{
			state = CouponState.expire;
		}
		else if (Stock == 0)
		{
			state = CouponState.stockout;
		}
		else if (UnityEngine.Random.Range(0, 2) == 0)
		{
			state = CouponState.possession;
		}

		if (UnityEngine.Random.Range(0, 2) == 0)
		{
			IsLimit = true;
		}
		else
		{
			IsLimit = false;
		}

		StateSprite = "state_" + state;
		GameItemType[] types = { GameItemType.Equipment, GameItemType.CraftMaterial, GameItemType.EvolutionMaterial, GameItemType.YCoupon, GameItemType.RoomItem };
		int rnd = UnityEngine.Random.Range(0, types.Length);
		ItemType = types[rnd];

		// Material types replace ItemID and IconName with a matching random material, while coupon
		// types keep the fixed item_00 icon.
		switch (ItemType)
		{
			case GameItemType.Equipment:
				ItemID = PopupIconData.RandomEquipment();
				break;

			case GameItemType.CraftMaterial:
				ItemID = PopupIconData.RandomCraftMaterial();
				// アイコン
				IconName = Define.GameItemPowerupIconName(ItemID);
				break;

			case GameItemType.EvolutionMaterial:
				ItemID = PopupIconData.RandomEvolutionMaterial();
				// アイコン
				IconName = Define.GameItemEvolutionIconName(ItemID);
				break;

			case GameItemType.GachaTicket:
			case GameItemType.YCoupon:		// クーポン
				// 景品になってる場合はコードが必要
				if (type == CouponType.Acquire)
				{
					if (UnityEngine.Random.Range(0, 2) == 0)
					{
						ExCode = "123456789";
						ShopURL = URL;
					}
				}
				break;
			case GameItemType.RoomItem:		// 家具
				ItemID = PopupIconData.RandomFurniture();
				break;

			default:
				// 汎用アイテム
				IconName = ChangeItemCellController.ItemCoinSpriteName(ItemType);
				break;
		}
		IsChecked = false;
		State = state;
		DebugData = true;
		Debug.Log(id.ToString("00") + ":" + ItemType + "[" + IconName + "]");
	}
}
