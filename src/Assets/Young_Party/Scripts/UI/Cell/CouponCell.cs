/*
 * Fills one prize-list row from a CouponData. SetData chooses which icon widget to show, then the
 * point or discount display, the validity-period or countdown labels and the end-state overlay,
 * and passes the button label and detail values to the CouponCellDetail child. Clicks from the
 * child come back through the cell, which attaches m_Data.No (or passes the URL on) to the
 * onClick, onClickURL and onClickCode actions set by the owner. The checkbox reports its value
 * with m_Index through CheckBoxEvent, and a CouponList registered through RegisterCheckLimitEvent
 * can lock unchecked boxes. SetData must run before any click callback, since they read m_Data.
 */
using System;
using UnityEngine;
using Beltelio.Data;
using ZendeTra;
using Solnelix;
using Solnelix.Models;

/// <summary>
/// 景品一覧のセル
/// </summary>
public class CouponCell : MonoBehaviour
{
    /// <summary>
    /// Raised from OnCheckBoxClick with this cell's m_Index and the toggle value as it stands after
    /// the click.
    /// </summary>
    public delegate void CheckBoxHandler(int rowIndex, bool isChecked);
    public event CheckBoxHandler CheckBoxEvent;

    [SerializeField]
    UISprite m_Icon;        //ジャンルアイコン

    [SerializeField]
    GameObject m_New;       //新着OBJ
    [SerializeField]
    UILabel m_Title;        //クーポン名（タイトル）
    [SerializeField]
    UILabel m_Explain;      //説明文
    [SerializeField]
    int m_ExplainLength;
    [SerializeField]
    UILabel m_StoreName;    //お店の名前

    [SerializeField]
    GameObject m_NeedPtObj; //必要Pt数OBJ
    [SerializeField]
    UILabel m_NeedPt;       //必要Pt数

    [SerializeField]
    GameObject m_DiscountObj;   //割引年別OBJ
    [SerializeField]
    UILabel m_DiscountBase;     //割引元
    [SerializeField]
    UILabel m_DiscountAfter;    //割引後

    [SerializeField]
    GameObject m_PointUnit; //ポイント単位

    [SerializeField]
    UILabel m_SpanTitle;    //利用可能期間のタイトルラベル
    [SerializeField]
    GameObject[] m_SpanDates;   //利用可能期間の日付＆情報

    [SerializeField]
    UISprite m_State;       //状態アイコン
    [SerializeField]
    UILabel m_LastSpan;     //交換可能あといつまで

    [SerializeField]
    UILabel m_NoLimit;      // 無制限ラベル

    [SerializeField]
    CouponCellDetail m_Detail;  //説明一覧ページ

    [SerializeField]
    protected UIToggle m_checkBoxToggle;

    [SerializeField]
    UISprite m_ItemIcon;
    [SerializeField]
    CAItemController m_Equipment;
    [SerializeField]
    MyRoomFurnitureIcon m_Furniture;


    [SerializeField]
    GameObject m_EndObj;    //交換不可能OBJ
    [SerializeField]
    UILabel m_End;          //交換不可能OBJ

    [SerializeField]
    GameObject m_Cursor;    //カーソル

    public CouponData m_Data;
    public int m_Index;     //データの配列番号
    public System.Action<int> onClick;
    public System.Action<string> onClickURL;
    public System.Action<int> onClickCode;

    /// <summary>
    /// The click listener is attached only when a toggle is assigned, so cells without a checkbox
    /// never raise CheckBoxEvent.
    /// </summary>
    void Start()
    {
        if (m_checkBoxToggle)
        {
            UIEventListener.Get(m_checkBoxToggle.gameObject).onClick = this.OnCheckBoxClick;
        }
    }

    void Update()
    {
        if (m_Cursor != null)
        {
            // The cursor is visible only while the detail page is hidden; m_Detail must be
            // assigned whenever m_Cursor is, since it is read every frame.
            m_Cursor.SetActive(!m_Detail.gameObject.activeSelf);
        }
    }

    void SetEquipment(int id)
    {
        // The slot comes from the digits above the hundred-thousands: 312345 / 100000 = 3 gives a
        // top, 4 a bottom, 2 hair; any other quotient leaves m_Equipment as it was.
        int part = id / 100000;
        switch (part)
        {
            case 3:
                m_Equipment.SetItem(GameDb.From<EquipmentData>().Get(id), CAItemType.Top);
                break;
            case 4:
                m_Equipment.SetItem(GameDb.From<EquipmentData>().Get(id), CAItemType.Bottom);
                break;
            case 2:
                m_Equipment.SetItem(GameDb.From<EquipmentData>().Get(id), CAItemType.Hair);
                break;
        }
    }

    /// <summary>
    /// All four icon widgets are turned off before one is turned back on by item type, so a reused
    /// cell never keeps the previous item's icon visible.
    /// </summary>
    void set(CouponData data, UIAtlas atlas)
    {
        //先に非表示
        if (m_Equipment != null) m_Equipment.gameObject.SetActive(false);
        if (m_ItemIcon != null) m_ItemIcon.gameObject.SetActive(false);
        if (m_Furniture != null) m_Furniture.gameObject.SetActive(false);
        m_Icon.gameObject.SetActive(false);
        switch (data.ItemType)
        {
            //着せ替え
            case GameItemType.Equipment:
                if (m_Equipment != null)
                {
                    m_Equipment.gameObject.SetActive(true);
                    SetEquipment(data.ItemID);
                }
                break;
            //家具
            case GameItemType.RoomItem:
                if (m_Furniture != null)
                {
                    m_Furniture.gameObject.SetActive(true);
                    // Linear search by id; when nothing matches, the furniture widget stays active
                    // but keeps whatever it showed before.
                    var furniture = FurnitureModel.Instance.GetFurnitureData().Find(f => f.Id == data.ItemID);
                    if (furniture != null)
                    {
                        m_Furniture.Set(furniture, false);
                    }
                }
                break;
            //デフォルト
            case GameItemType.YCoupon:
            case GameItemType.Lottery:
                m_Icon.gameObject.SetActive(true);
                // Coupons and lotteries draw from the atlas given by the caller, while every other
                // item type uses the global GameItem atlas.
                m_Icon.atlas = atlas;
                m_Icon.spriteName = data.IconName;
                m_Icon.MakePixelPerfect();
                break;
            case GameItemType.CraftMaterial:
            case GameItemType.EvolutionMaterial:
            default:
                if (m_ItemIcon != null)
                {
                    m_ItemIcon.gameObject.SetActive(true);
                    m_ItemIcon.atlas = GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.GameItem);
                    m_ItemIcon.spriteName = data.IconName;
                }
                break;

        }
    }

    void ShowLimit(bool show)
    {
        // With no date objects assigned it returns before m_NoLimit is touched, so the no-limit
        // label keeps its last state.
        if (this.m_SpanDates == null)
            return;

        foreach (var o in this.m_SpanDates)
        {
            if (o != null)
                o.SetActive(show);
        }

        if (m_NoLimit != null)
        {
            m_NoLimit.gameObject.SetActive(!show);
        }
    }

    //データからセル作成
    public void SetData(int index, CouponData data, UIAtlas atlas, bool apply)
    {
        m_Index = index;
        m_New.SetActive(data.IsNew);

        set(data, atlas);

        m_Title.text = data.Title;   //クーポン名（タイトル）
        string explain = data.Explain;
        // Without a ChatController the explanation is shown as is, with no wrapping or "…"
        // truncation.
        if (ChatController.Instance != null)
        {
            explain = TextUtils.AutoReturn(data.Explain, m_ExplainLength,
                                           true, ChatController.Instance.GetWrapKeys,
                                           true, 1, "…");
        }
        m_Explain.text = explain;     //説明文
        m_StoreName.text = data.StoreName;     //お店の名前

        // Only non-Coupon types ask the detail page to show stock.
        bool isNeedStock = false;
        // Label choice: a Coupon keeps the exchange label unless apply is set, which switches it
        // to "応募する"; any other type gets the use label.
        string type = Solnelix.SR.CouponButtonExchange;   //"交換"；
        if (data.Type == CouponData.CouponType.Coupon)
        {
            //クーポンの場合、応募状態で表示を分ける
            if (apply)
            {
                type = "応募する";
            }

            m_SpanTitle.text = "交換可能期間";
        }
        else
        {
            type = Solnelix.SR.CouponButtonUse;   //"使用";
            m_SpanTitle.text = "表示期間";
            isNeedStock = true;
        }

        //必要なPt数
        //割引の場合は割引になるPt数も表示
        if (data.Type == CouponData.CouponType.Acquire)
        {
            // Acquire types show no point cost at all; discounts show both the base and the
            // discounted points, and plain coupons show only the base.
            m_NeedPtObj.SetActive(false);
            m_DiscountObj.SetActive(false);
            m_PointUnit.SetActive(false);
        }
        else if (data.IsDiscount)
        {
            m_NeedPtObj.SetActive(false);
            m_DiscountObj.SetActive(true);
            m_DiscountBase.text = data.BasePoint.ToString();
            m_DiscountAfter.text = data.DiscountPoint.ToString();
            m_PointUnit.SetActive(true);
        }
        else
        {
            m_NeedPtObj.SetActive(true);
            m_NeedPt.text = data.BasePoint.ToString();
            m_DiscountObj.SetActive(false);
            m_PointUnit.SetActive(true);
        }

        //利用可能期間
        var common = m_SpanTitle.GetComponent<DateTimeLabel>();
        if (common != null)
        {
            common.SetData(data.Span);
        }

        //状態アイコン
        m_State.spriteName = data.StateSprite;

        //あと何日で終了するよ警告
        var now = SessionContext.Current.ServerTime.Now;
        // TimeSpan.Days truncates toward zero: with 2 days 20 hours left, span.Days is 2, so with
        // WarningDay 3 the countdown reads "あと2日で交換終了".
        var span = data.Span - now;
        // Unlimited items hide the dates and show the no-limit label; items that are not expired
        // and fall inside the warning window swap the period title for the countdown; all others
        // show the dates.
        if (data.IsLimit == false)
        {
            ShowLimit(false);
            m_SpanTitle.gameObject.SetActive(true);
            m_LastSpan.gameObject.SetActive(false);
        }
        else if (data.Expire == false && span.Days < data.WarningDay)
        {
            m_SpanTitle.gameObject.SetActive(false);
            m_LastSpan.gameObject.SetActive(true);
            explain = string.Format("あと{0}日で交換終了", span.Days);
            m_LastSpan.text = explain;
        }
        else
        {
            ShowLimit(true);
            m_SpanTitle.gameObject.SetActive(true);
            m_LastSpan.gameObject.SetActive(false);
        }

        // くじの場合はstockのラベルを変える
        bool isLottery = false;
        if (data.ItemType == GameItemType.Lottery)
        {
            isLottery = true;
        }
        //詳細ページ
        m_Detail.SetData(isNeedStock, !data.Expire, type, data.Detail, data.Stock, data.ShopURL, data.ExCode, isLottery);
        // The detail callbacks are assigned with =, so calling SetData again on a reused cell
        // replaces them instead of stacking them.
        m_Detail.onClick = this.OnClickCoupon;
        m_Detail.onClickURL = this.OnClickURL;
        m_Detail.onClickCode = this.OnClickCode;

        //交換できない状態？
        bool enable = true;
        // Possession blocks only Coupon types; other types the user already owns stay enabled, and
        // m_End keeps its old text behind the hidden overlay.
        switch (data.State)
        {
            case CouponData.CouponState.expire:
                enable = false;
                m_End.text = "期限切れ";
                break;
            case CouponData.CouponState.stockout:
                enable = false;
                m_End.text = "在庫切れ";
                break;
            case CouponData.CouponState.possession:
                if (data.Type == CouponData.CouponType.Coupon)
                {
                    enable = false;
                    m_End.text = "交換済み";
                }
                break;
        }

        m_EndObj.SetActive(!enable);
        m_Detail.EnableOKButton(enable);
        // Every new data set clears the checkbox, so a reused cell never carries over a previous
        // row's check.
        ResetCheck(false);

        // Stored last; the click handlers read m_Data.No from here.
        m_Data = data;
    }

    public void EnableOKButton(bool enable)
    {
        m_Detail.EnableOKButton(enable);
    }

    //詳細表示
    void OnClickCoupon()
    {
        if (onClick != null)
        {
            // Reports the coupon's own number, not the row index m_Index.
            onClick(m_Data.No);
        }
    }

    //公式サイトに飛ぶよ
    void OnClickURL(string url)
    {
        if (onClickURL != null)
        {
            onClickURL(url);
        }
    }

    // 交換コードダイアログ表示
    void OnClickCode()
    {
        if (onClickCode != null)
        {
            onClickCode(m_Data.No);
        }
    }

    protected void OnCheckBoxClick(GameObject go)
    {
        if (CheckBoxEvent != null && m_checkBoxToggle)
        {
            CheckBoxEvent(m_Index, m_checkBoxToggle.value);
        }
    }

    public void OnTap()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_page");
    }

    public void ResetCheck(bool check)
    {
        if (m_checkBoxToggle)
        {
            m_checkBoxToggle.value = check;
        }
    }

    /// <summary>
    /// Once the list reports the limit is reached, only unchecked boxes lose their collider and
    /// button so they cannot be added, while checked boxes can still be cleared. The toggle object
    /// needs both a BoxCollider and a UIButton.
    /// </summary>
    protected void OnCheckReachLimit(bool isReachLimit)
    {
        if (!m_checkBoxToggle)
        {
            return;
        }

        if (isReachLimit)
        {
            if (m_checkBoxToggle.value == false)
            {
                m_checkBoxToggle.GetComponent<BoxCollider>().enabled = false;
                m_checkBoxToggle.GetComponent<UIButton>().enabled = false;
            }
            else
            {
                m_checkBoxToggle.GetComponent<BoxCollider>().enabled = true;
                m_checkBoxToggle.GetComponent<UIButton>().enabled = true;
            }
        }
        else
        {
            m_checkBoxToggle.GetComponent<BoxCollider>().enabled = true;
            m_checkBoxToggle.GetComponent<UIButton>().enabled = true;
        }
    }

    /// <summary>
    /// The caller must unregister from the same list; otherwise that list keeps calling this cell.
    /// </summary>
    public void RegisterCheckLimitEvent(CouponList list, bool isRegister)
    {
        if (isRegister)
        {
            list.CheckLimitEvent += this.OnCheckReachLimit;
        }
        else
        {
            list.CheckLimitEvent -= this.OnCheckReachLimit;
        }
    }

    /// <summary>
    /// アトラス破棄
    /// セルに表示中のを触っては駄目です
    /// </summary>
    public void ReleaseAtlas()
    {
        // Only the two sprite widgets drop their atlas; the equipment and furniture widgets are
        // left as they are.
        if (m_Icon != null)
        {
            m_Icon.atlas = null;
        }
        if (m_ItemIcon != null)
        {
            m_ItemIcon.atlas = null;
        }
    }
}
