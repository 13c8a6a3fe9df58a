/*
 * Builds the campaign entries shown on the campaign screens. An entry comes from one of three
 * server models (entry results, entry history or the lineup), from a copy of another entry, or
 * from random test data. Each server constructor first copies the lineup fields through set. It
 * then derives IsNew from the days passed since a server time, and sets the deadline in Span, the
 * Expire flag and a CouponState. Last, setStateSprite turns that state into a sprite name. Because
 * set writes ItemType and AppStatus, it must run before the state is chosen.
 */
using System;
using UnityEngine;
using Solnelix;
using Solnelix.Models;

/// <summary>
/// キャンペーンと友達紹介など送られるキャンペーンデータを保持
/// </summary>
public class CampaignData : CouponData
{
    //	参加条件（回数毎のユーザー数）0の場合は制限なし
    public int AppLimit;
    //	参加人数
    public int AppNum;
    //	参加条件（アプリ参加回数）
    public int AppCount;
    //	参加者が参加した回数
    public int AppDone;
    //	当選人数
    public int Winners;
    //	参加条件（キャンペーンのステータス）
    public CampaignLineupStatus AppStatus;
    //	応募期間	開始
    public DateTime LotStart;
    //	応募期間	終了
    public DateTime LotEnd;
    //	[応募]タブ	応募API
    public string ReceiptURL;
    //	[応募]タブ	「キャンペーン応募」点ツイート
    public string TweetApp;
    //	[応募]タブ	「商品ゲット」ツイート
    public string TweetRecieve;

    public CampaignData() { }
    /// <summary>
    /// Builds an entry from an entry result. The state depends on the item type and on whether
    /// is_send_info is above zero.
    /// </summary>
    public CampaignData(CouponType type, int id, CamaignResultContents data)
    {
        Type = type;
        Index = id;

        No = data.id;
        set(data.detail);

        URL = data.detail.acceptance_url;

        DateTime gdate = ServerTime.FromUnixTime(data.regist_at);
        DateTime now = SessionContext.Current.ServerTime.Now;
        TimeSpan dif = now - gdate;
        // Example: an entry registered two days before now with new_icon set to 3 is within three
        // days, so IsNew is true; at four days it is false.
        IsNew = dif <= TimeSpan.FromDays(data.detail.new_icon) ? true : false;

        GetDate = gdate;
        Span = ServerTime.FromUnixTime(data.detail.input_end);

        // The deadline here is not compared with now, so Expire stays false whatever Span holds.
        Expire = false;
        WarningDay = 10;
        CouponState state = CouponState.apply;
        // The history constructor and the Acquire path of dummyData also put -1 in AppNum.
        AppNum = -1;
        // set chose ItemType from the length of campaign_id. A YCoupon entry takes the plain state
        // sprite and skips the send-info check.
        if (ItemType == GameItemType.YCoupon) { state = CouponState.state; }
        else if (data.is_send_info > 0) { state = CouponState.proceduresalready; }
        else { state = CouponState.notproceeding; }
        StateSprite = setStateSprite(state);
        State = state;

        IsLimit = false;
    }

    /// <summary>
    /// Builds an entry from an entry history record. Unlike the result constructor, it sets Expire
    /// once the server time has passed input_end, and any item that is not a YCoupon is shown as
    /// finished.
    /// </summary>
    public CampaignData(CouponType type, int id, CampaignHistory data)
    {
        Type = type;
        Index = id;

        set(data.detail);

        URL = data.detail.acceptance_url;

        DateTime gdate = ServerTime.FromUnixTime(data.entry_at);
        DateTime now = SessionContext.Current.ServerTime.Now;
        TimeSpan dif = now - gdate;
        IsNew = dif <= TimeSpan.FromDays(data.detail.new_icon) ? true : false;

        GetDate = gdate;
        Span = ServerTime.FromUnixTime(data.detail.input_end);
        if (now > Span) { Expire = true; }
        else { Expire = false; }
        WarningDay = 10;
        CouponState state = CouponState.apply;
        AppNum = -1;
        if(ItemType == GameItemType.YCoupon) { state = CouponState.state; }
        else { state = CouponState.finished; }
        StateSprite = setStateSprite(state);
        State = state;

        IsLimit = false;
    }

    /// <summary>
    /// Builds a lineup entry, whose state comes from the lineup status and the user's own entry
    /// count.
    /// </summary>
    public CampaignData(CouponType type, int id, CampaignLineupContent data)
    {
        Type = type;
        Index = id;

        No = data.Id;
        set(data);

        DateTime gdate = ServerTime.FromUnixTime(data.start_at);
        DateTime now = SessionContext.Current.ServerTime.Now;
        TimeSpan dif = now - gdate;
        IsNew = dif <= TimeSpan.FromDays(data.new_icon) ? true : false;

        //	まだ最新情報が来ていない [レジストリ状態] & [抽選開始 < 現在日付] & [抽選終了 > 現在日付]  [Span]
        gdate = ServerTime.FromUnixTime(data.lottery_start);
        // Span ends one second before lottery_start, so a lottery opening at 12:00:00 shows a
        // deadline of 11:59:59.
        Span = gdate - TimeSpan.FromSeconds(1);

        // Only a status of exactly 1 leaves the entry unexpired; any other value marks it expired.
        if (data.status != 1) { Expire = true; }
        else { Expire = false; }
        WarningDay = 10;
        CouponState state = CouponState.apply;
        // set already filled AppStatus from data.status, so the switch sees this lineup's status.
        switch (AppStatus)
        {
            case CampaignLineupStatus.SOLNELIX_CAMPAIGN_EXCHANGE_STATUS_ENTRY:    //	応募済　[jandi_count の値が >0]
                if (AppDone > 0) { state = CouponState.finished; }
                break;
            case CampaignLineupStatus.SOLNELIX_CAMPAIGN_EXCHANGE_STATUS_OVER_LIMIT:   //	在庫切れ（参加締切）
                state = CouponState.stockout;
                break;
            case CampaignLineupStatus.SOLNELIX_CAMPAIGN_EXCHANGE_STATUS_DRAWING:  //	抽選中
            case CampaignLineupStatus.SOLNELIX_CAMPAIGN_EXCHANGE_STATUS_REGIST:   //	応募受付中
            default:
                break;
        }

        //	エントリーしている場合は他の状態より優先されてある
        if (AppDone > 0) { state = CouponState.finished; }
        StateSprite = setStateSprite(state);
        State = state;
    }

    /// <summary>
    /// The base constructor receives the source entry first. Each listed field is then assigned
    /// from it, including the campaign-only ones such as the lottery dates and tweet texts.
    /// </summary>
    public CampaignData(CouponType type, int id, CampaignData data) : base(type, id, data)
    {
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
        ReceiptURL = data.ReceiptURL;
        IsChecked = data.IsChecked;
        IsLimit = data.IsLimit;
        State = data.State;
        ItemType = data.ItemType;
        ExCode = data.ExCode;
        AppNum = data.AppNum;
        AppCount = data.AppCount;
        AppDone = data.AppDone;
        Winners = data.Winners;
        AppStatus = data.AppStatus;
        LotStart = data.LotStart;
        LotEnd = data.LotEnd;
        TweetApp = data.TweetApp;
        TweetRecieve = data.TweetRecieve;
        DebugData = data.DebugData;
    }

    /// <summary>
    /// Fills the entry with random test data through the overridden dummyData.
    /// </summary>
    public CampaignData(CouponType type, int id )
    {
        dummyData(type,id);
    }

    /// <summary>
    /// Prefixes the enum name, so CouponState.finished gives state_finished. Only CouponState.state
    /// maps to the bare name state.
    /// </summary>
    private string setStateSprite(CouponState state)
    {
        string sprite = "state_" + state.ToString();
        if (state == CouponState.state) { sprite = "state"; }
        return sprite;
    }

    /// <summary>
    /// Copies the lineup fields for all three server constructors. They call it before choosing a
    /// state because it sets ItemType and AppStatus.
    /// </summary>
    void set(CampaignLineupContent data)
    {
        Unique = data.Id;
        Title = data.name;  //  キャンペーン内容の表示するタイトル
        Explain = data.explanation; //  public 、キャンペーン内容の表示する説明文
        StoreName = data.provider_name; //  [応募]タブ	提供元表示名
        // Any nonzero discount rate marks the entry as discounted, a negative one included.
        if (data.discount == 0f) { IsDiscount = false; }
        else { IsDiscount = true; }
        BasePoint = data.point;
        // The discount is the fraction taken off the base: 100 points at 0.25 gives 100 × 0.75 =
        // 75.
        float discount = BasePoint * (1f - data.discount);  //  40CV
        // Mathf.RoundToInt rounds halves to the even number: half off 25 points is 12.5, which
        // becomes 12.
        DiscountPoint = Mathf.RoundToInt(discount); //  24CV
        Detail = data.caption;  //  [応募]タブ	景品	商品詳細の表示文字列
        Stock = 1;
        URL = data.url; //　[応募]タブ	「最新情報を見る」リンク	キャンペーン紹介URL
        ShopURL = data.provider_url;    //  [応募]タブ	提供元URL	提供元のURL
        ReceiptURL = data.acceptance_url;   //  [応募]タブ	応募API	キャンペーンの応募API
        coupon_id = data.campaign_id;   //  [応募]タブ	景品	景品ID
        ItemType = GameItemType.Lottery;
        // A campaign_id longer than two characters makes the item a YCoupon. A null or shorter id
        // keeps it a Lottery.
        if (coupon_id != null && coupon_id.Length > 2) { ItemType = GameItemType.YCoupon; }
        ItemID = 0;
        // For the two types chosen just above, the icon name is the lineup's icon_name.
        switch (ItemType)
        {
            case GameItemType.Equipment:
                break;
            case GameItemType.CraftMaterial:
                IconName = Define.GameItemPowerupIconName(ItemID);
                break;
            case GameItemType.EvolutionMaterial:
                IconName = Define.GameItemEvolutionIconName(ItemID);
                break;
            case GameItemType.YCoupon:
            case GameItemType.Lottery:
                IconName = data.icon_name;
                break;
            default: IconName = ChangeItemCellController.ItemCoinSpriteName(ItemType); break;
        }
        IsChecked = false;
        ExCode = data.exclusive_code.ToString();
        AppLimit = data.limited_number_people;
        AppNum = data.all_of_entry; //  参加人数
        AppCount = data.limited_number_times;   //  参加条件（期間中の回数）
        AppDone = data.entry_count; //  参加者が参加した回数
        Winners = data.winners_number;  //  当選人数
        // The raw status integer is cast straight to the enum. A value with no named member passes
        // through and lands in the default cases of the state switches.
        AppStatus = (CampaignLineupStatus)data.status;  //  参加条件（キャンペーンのステータス）
        LotStart = ServerTime.FromUnixTime(data.lottery_start); //  応募期間	開始
        LotEnd = ServerTime.FromUnixTime(data.lottery_end); //  応募期間	終了
        TweetApp = data.twitter_application;    //  [応募]タブ	「キャンペーン応募」点ツイート	応募後点ツイートのテキスト
        TweetRecieve = data.twitter_receive;    //  [応募]タブ	「商品ゲット」ツイート	当たったらツイートできるテキスト
        DebugData = false;
    }

    /// <summary>
    /// Fills random test data and sets DebugData. Unity's integer Random.Range leaves out its upper
    /// bound, so BasePoint runs from 100 to 1000 in steps of 100 and DiscountPoint is 80 percent of
    /// it, 400 giving 320.
    /// </summary>
    protected override void dummyData(CouponType type, int id)
    {
        Type = type;
        Index = id;
        No = id;
        ItemID = id;
        IconName = "calendar1509_600_600_coupon_omutsu";
        IsNew = (UnityEngine.Random.Range(0, 2) == 0) ? true : false;
        Title = "キャンペーン" + id.ToString();
        Explain = Title + " の説明\n「60文字」まで設定できるようにしてください。\nこちらも、文字数に合わせてサイズが変わるようにしてください。\n最大60文字として、最少でも見やすいサイズにしてください。";
        StoreName = Title + " 取り扱い店";
        IsDiscount = (UnityEngine.Random.Range(0, 2) == 0) ? true : false;
        BasePoint = UnityEngine.Random.Range(1, 11) * 100;
        DiscountPoint = BasePoint * 8 / 10;
        // Integer division: 300 points gives 30, and 150 gives 15.
        Exchange = BasePoint / 10;
        DateTime now = SessionContext.Current.ServerTime.Now;
        DateTime span = now;
        // One offset of 0 to 30 days moves the deadline forward for a live entry or back for an
        // expired one. The same offset later sets LotStart.
        TimeSpan offset = TimeSpan.FromDays(UnityEngine.Random.Range(0, 31));
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            span += offset;
            Expire = false;
        }
        else
        {
            span -= offset;
            Expire = true;
        }
        Span = span;
        GetDate = span;
        WarningDay = 10;
        Detail = Title + " の詳細説明\n「1000文字」まで設定できるようにしてください。スクロール対応。";
        Stock = UnityEngine.Random.Range(0, 10);
        URL = Solnelix.SR.WebSite;
        if (UnityEngine.Random.Range(0, 2) == 0) { ShopURL = URL; }
        else { ShopURL = string.Empty; }
        ReceiptURL = "https://entry.example/form.php?param=PLACEHOLDER";

        GameItemType[] itemTypes = new GameItemType[]
        {
            GameItemType.Equipment,
            GameItemType.CraftMaterial,   //  パワーアップアイテム
            GameItemType.EvolutionMaterial,   //  進化アイテム
            GameItemType.YCoupon,
            GameItemType.Lottery,
        };
        int ran = UnityEngine.Random.Range(0, itemTypes.Length);
        ItemType = itemTypes[ran];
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
            case GameItemType.YCoupon:
                // キャンペーンアイコンを使うのでそのまま
                break;
            case GameItemType.Lottery:
                // キャンペーンアイコンを使うのでそのまま
                break;
            case GameItemType.GachaTicket:
            default:
                IconName = ChangeItemCellController.ItemCoinSpriteName(ItemType);
                break;
        }
        ExCode = "12345";
        // AppLimit runs from 100 to 1000 and AppNum stays below it. AppCount runs from 1 to 5, and
        // AppDone from 1 up to AppCount.
        AppLimit = UnityEngine.Random.Range(1, 11) * 100;
        AppNum = UnityEngine.Random.Range(0, AppLimit);
        AppCount = UnityEngine.Random.Range(0, 5) + 1;
        AppDone = UnityEngine.Random.Range(0, AppCount) + 1;
        Winners = UnityEngine.Random.Range(0, 5) + 1;
        // AppStatus takes raw values 1 to 4.
        AppStatus = (CampaignLineupStatus)(UnityEngine.Random.Range(0, 4) + 1);
        CouponState state = CouponState.apply;
        // Only lineup entries go through the status switch and the entry-count override. IsLimit
        // is set when the user has no entries and AppNum has reached AppLimit.
        if ((int)type == (int)CouponType.Lineup)
        {
            switch (AppStatus)
            {
                case CampaignLineupStatus.SOLNELIX_CAMPAIGN_EXCHANGE_STATUS_ENTRY:    //	応募済　[jandi_count の値が >0]
                    if (AppDone > 0) { state = CouponState.finished; }
                    break;
                case CampaignLineupStatus.SOLNELIX_CAMPAIGN_EXCHANGE_STATUS_OVER_LIMIT:   //	在庫切れ（参加締切）
                    state = CouponState.stockout;
                    break;
                case CampaignLineupStatus.SOLNELIX_CAMPAIGN_EXCHANGE_STATUS_DRAWING:  //	抽選中
                case CampaignLineupStatus.SOLNELIX_CAMPAIGN_EXCHANGE_STATUS_REGIST:   //	応募受付中
                default:
                    break;
            }

            //	エントリーしている場合は他の状態より優先されてある
            if (AppDone > 0)
            {
                state = CouponState.finished;
            }
            else if (AppNum >= AppLimit)
            {
                IsLimit = true;
            }
            else
            {
                IsLimit = false;
            }
        }
        // Acquire entries get the received-screen states instead, chosen by item type or by a coin
        // flip.
        if (type == CouponType.Acquire)
        {
            //	受け取り画面用に抽選期間の要素を追加
            AppNum = -1;
            if (ItemType == GameItemType.YCoupon) { state = CouponState.state; }
            else if (UnityEngine.Random.Range(0, 2) == 0) { state = CouponState.proceduresalready; }
            else { state = CouponState.notproceeding; }
        }
        StateSprite = setStateSprite(state);
        IsChecked = false;
        State = state;
        // The lottery window runs from offset days before now until now.
        LotStart = now - offset;
        LotEnd = now;
        TweetApp = "応募時のTwitterテキスト";
        TweetRecieve = "受取時のTwitterテキスト";
        DebugData = true;
    }
}
