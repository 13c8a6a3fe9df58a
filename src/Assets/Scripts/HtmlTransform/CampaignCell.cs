/*
 * Fills one row of a campaign list from a CampaignData and forwards the row's taps to its owner.
 * SetData is the entry point: it calls set to choose which icon object is visible, fills the
 * labels and badges, and then hands the button text, detail text and URL to the CampaignCellDetail
 * below it. Taps come back from that detail view and are re-raised as onClick (with the campaign's
 * No) and onClickURL. The checkbox reports m_Index and its value through CheckBoxEvent, and a
 * CouponList can lock unchecked boxes through RegisterCheckLimitEvent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Beltelio.Data;
using ZendeTra;
using Solnelix.Models;

/// <summary>
/// キャンペーンのセル
/// </summary>
public class CampaignCell : MonoBehaviour
{
    [SerializeField]
	private UISprite m_Icon;
    [SerializeField]
    private GameObject m_New;
    [SerializeField]
	private UILabel m_Title;
    [SerializeField]
    private UILabel m_Explain;
    [SerializeField]
    private int m_ExplainLength;
    [SerializeField]
	private UILabel m_StoreName;
    [SerializeField]
    private GameObject m_NeedPtObj;
    [SerializeField]
	private UILabel m_NeedPt;
    [SerializeField]
    private GameObject m_DiscountObj;
    [SerializeField]
	private UILabel m_DiscountBase;
    [SerializeField]
	private UILabel m_DiscountAfter;
    [SerializeField]
    private GameObject m_PointUnit;
    [SerializeField]
	private UILabel m_SpanTitle; 
    [SerializeField]
	private DateTimeLabel m_SpanDate; 
    [SerializeField]
    private UISprite m_State;
    [SerializeField]
    private UISprite m_State2;
    [SerializeField]
    private UILabel m_State2Label;
    [SerializeField]
    private UILabel m_State2Unit;
    /// <summary>
    /// Indexed by state: element 0 colours the apply count and element 1 the finished count, so the
    /// array needs at least two entries.
    /// </summary>
    [SerializeField]
    private Color[] m_StateColor;
    [SerializeField]
	private UILabel m_LastSpan;
    [SerializeField]
	private CampaignCellDetail m_Detail;
	[SerializeField]
	protected UIToggle m_checkBoxToggle;
    [SerializeField]
    private UISprite m_ItemIcon;
    [SerializeField]
    private CAItemController m_Equipment;
    // 終了が近いかどうか
    [SerializeField]
    private GameObject m_EndObj;
    [SerializeField]
    private UILabel m_End;
    [SerializeField]
    private DateTimeLabel m_EndDate;
    // 応募数が残りわずか
    [SerializeField]
    private GameObject m_AppNumObj;
    [SerializeField]
    private UILabel m_AppNumber;
    // 当選人数
    [SerializeField]
    private GameObject m_WinnerObj;
    [SerializeField]
    private UILabel m_WinnerNumber;

    // クーポンデータ
    public CampaignData m_Data;
    // 何行目か
    public int m_Index;
    // クーポンセルがタップされた
    public Action<int> onClick;
    // URLがタップされた
    public Action<string> onClickURL;

    /// <summary>
    /// Receives the row index stored in m_Index and the toggle's value after the click.
    /// </summary>
    public delegate void CheckBoxHandler(int rowIndex, bool isChecked);
    public event CheckBoxHandler CheckBoxEvent;

    private void Start()
    {
		if (m_checkBoxToggle != null) {
			// Listens for clicks on the toggle's object and not for value changes, so setting the
			// value in code (as ResetCheck does) does not go through OnCheckBoxClick.
			UIEventListener.Get(m_checkBoxToggle.gameObject).onClick = OnCheckBoxClick;
		}
    }

    private void Update()
    {

    }

    // 装備のセット
    private void SetEquipment(int id)
    {
        // The ID divided by 100000 picks the slot, e.g. 312345 / 100000 = 3, which gives Top. Any
        // other prefix leaves m_Equipment unchanged.
        int prefix = id / 100000;
        switch (prefix)
        {
            case 3: // Top
                m_Equipment.SetItem(Beltelio.Data.GameDb.From<EquipmentData>().Get(id), CAItemType.Top);
                break;
            case 4: // Bottom
                m_Equipment.SetItem(Beltelio.Data.GameDb.From<EquipmentData>().Get(id), CAItemType.Bottom);
                break;
            case 2: // Hair
                m_Equipment.SetItem(Beltelio.Data.GameDb.From<EquipmentData>().Get(id), CAItemType.Hair);
                break;
        }
    }
    
    // セット
    private void set(CampaignData data, Dictionary<string, UIAtlas> atlas)
    {
        // Exactly one icon object stays visible: m_Equipment for equipment, m_Icon for lottery and
        // coupon items, and m_ItemIcon for everything else. m_Equipment and m_ItemIcon are
        // optional, but m_Icon must be assigned.
        switch(data.ItemType)
        {
            case GameItemType.Equipment:
                if(m_Equipment != null)
                {
                    m_Equipment.gameObject.SetActive(true);
                    SetEquipment(data.ItemID);
                }
                if(m_ItemIcon != null)
                {
                    m_ItemIcon.gameObject.SetActive(false);
                }
                m_Icon.gameObject.SetActive(false);
                break;

            case GameItemType.Lottery:
            case GameItemType.YCoupon:
                if(m_Equipment != null)
                {
                    m_Equipment.gameObject.SetActive(false);
                }
                if(m_ItemIcon != null)
                {
                    m_ItemIcon.gameObject.SetActive(false);
                }
                m_Icon.gameObject.SetActive(true);

                // If the atlas dictionary has no matching key, m_Icon keeps the atlas it had
                // before and only the sprite name changes.
                if(data.ItemType == GameItemType.YCoupon && atlas.ContainsKey("Coupon"))
                {
                    m_Icon.atlas = atlas["Coupon"];
                }
                if(data.ItemType == GameItemType.Lottery && atlas.ContainsKey("Campaign"))
                {
                    m_Icon.atlas = atlas["Campaign"];
                }
                m_Icon.spriteName = data.IconName;
                break;

            default:
                // アイテムアイコンとアトラスの取得(アイテム)
                if(m_Equipment != null)
                {
                    m_Equipment.gameObject.SetActive(false);
                }
                if(m_ItemIcon != null)
                {
                    m_ItemIcon.gameObject.SetActive(true);
                    // Unlike the lottery and coupon branch, this branch takes its atlas from the
                    // global GameItem atlas and not from the dictionary that was passed in.
                    m_ItemIcon.atlas = GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.GameItem);
                    m_ItemIcon.spriteName = data.IconName;
                }
                m_Icon.gameObject.SetActive(false);
                break;
        }
    }

    // セット
    public void SetData(int index, CampaignData data, Dictionary<string, UIAtlas> atlas, bool apply)
    {
        m_Index = index;

        m_New.SetActive(data.IsNew);
        // データセット
        set(data, atlas);

        m_Title.text = data.Title;

        string drawExp = data.Explain;
        // Without a ChatController instance the explanation is shown unwrapped and at full length.
        if(ChatController.Instance != null)
        {
            drawExp = TextUtils.AutoReturn(data.Explain, m_ExplainLength, true, ChatController.Instance.GetWrapKeys, true, 1, "…");
        }
        m_Explain.text = drawExp;
        m_StoreName.text = data.StoreName;

        bool exchange = false; // 交換かどうか(画像等が異なる)
        string button = Solnelix.SR.CouponButtonExchange; // ボタンの名前
        // Acquire campaigns show the winner count and an application period. Every other type
        // shows a procedure period, and its button text depends on whether the item is a coupon.
        if(data.Type == CouponData.CouponType.Acquire)     // 周知か？
        {
            if(apply == true)
            {
                // 周知は応募のみ
                button = "応募する";
            }
            m_SpanTitle.text = "応募可能期間";
            m_WinnerObj.SetActive(true);
            m_WinnerNumber.text = data.Winners.ToString();
        }
        else
        {
            if(data.ItemType == GameItemType.YCoupon)
            {
                button = Solnelix.SR.CouponButtonUse;
            }
            else
            {
                button = "受取手続きをする";
            }
            m_SpanTitle.text = "手続き可能期間";
            m_WinnerObj.SetActive(false);
            exchange = true;
        }

        // 必要なP（割引きがない場合）
        if(data.Type == CouponData.CouponType.Acquire)
        {
            m_NeedPtObj.SetActive(false);
            m_DiscountObj.SetActive(false);
            m_PointUnit.SetActive(false);
        }
        else if(data.IsDiscount == true) // 割引き可能か
        {
            m_NeedPtObj.SetActive(false);
            m_DiscountObj.SetActive(true);
            m_DiscountBase.text = data.BasePoint + "";
            m_DiscountAfter.text = data.DiscountPoint + "";
            m_PointUnit.SetActive(true);
        }
        else
        {
            m_NeedPtObj.SetActive(true);
            m_NeedPt.text = data.BasePoint + "";
            m_DiscountObj.SetActive(false);
            m_PointUnit.SetActive(true);
        }

        // 期間
        m_SpanDate.SetData(data.Span);

        m_State.spriteName = data.StateSprite;
        m_State2.spriteName = data.StateSprite + "2";
        // States other than apply and finished leave the label colours as they were. Those labels
        // are only shown for these two states anyway.
        switch(data.State)
        {
            case CouponData.CouponState.apply:
                m_State2Label.color = m_StateColor[0];
                m_State2Unit.color = m_StateColor[0];
                break;
            case CouponData.CouponState.finished:
                m_State2Label.color = m_StateColor[1];
                m_State2Unit.color = m_StateColor[1];
                break;
        }
        // The counter replaces the plain state sprite only for multi-entry campaigns, e.g. AppDone
        // 1 and AppCount 3 show "1/3". With AppCount 1 the single sprite is shown.
        if( (data.State == CouponData.CouponState.apply || data.State == CouponData.CouponState.finished) && data.AppCount > 1)
        {
            m_State.gameObject.SetActive(false);
            m_State2.gameObject.SetActive(true);
            m_State2Label.text = string.Format("{0}/{1}", data.AppDone, data.AppCount);
        }
        else
        {
            m_State.gameObject.SetActive(true);
            m_State2.gameObject.SetActive(false);
        }

        // 残りわずか
        if(data.AppNum >= 0)
        {
            m_AppNumObj.SetActive(true);
            m_AppNumber.text = data.AppNum.ToString();
        }
        else
        {
            m_AppNumObj.SetActive(false);
        }

        m_SpanTitle.gameObject.SetActive(true);
        m_LastSpan.gameObject.SetActive(false);

        // 詳細ビューの取得
        m_Detail.SetData(exchange, !data.Expire, button, data.Detail, data.ShopURL); // データセット
        // ボタン登録
        m_Detail.onClick = OnClickCoupon;
        // URL登録
        m_Detail.onClickURL = OnClickURL;

        // Runs after m_Detail.SetData, so the EnableOKButton call further down sets the value that
        // stays on the OK button.
        bool isEnableOk = true;
        // 条件
        if(data.Type == CouponData.CouponType.Acquire)
        {
            if(data.AppStatus == CampaignLineupStatus.SOLNELIX_CAMPAIGN_EXCHANGE_STATUS_DRAWING) // 抽選中
            {
                isEnableOk = false;
                // m_End.text is set only where the button gets disabled. When isEnableOk stays
                // true, m_EndObj is hidden, so leftover text from an earlier use is not shown.
                m_End.text = "抽選準備中";
            }
            else if(data.State == CouponData.CouponState.finished) // すでにクーポンを交換済み
            {
                // A finished Acquire campaign counts as applied only once every allowed entry is
                // used, e.g. 2 of 3 entries still leaves the button enabled.
                if(data.AppDone >= data.AppCount) // 応募済み
                {
                    isEnableOk = false;
                    m_End.text = "応募済み";
                }
            }
        }

        m_EndDate.SetData(data.LotEnd);
        m_EndObj.SetActive(!isEnableOk);
        m_Detail.EnableOKButton(isEnableOk); // ボタンのON-OFF

        // 選択済み解除
        ResetCheck(false);

        // Stored last; OnClickCoupon reads m_Data.No, so clicks report the campaign most recently
        // set.
        m_Data = data;
    }

    // OKボタンの有効化
    public void EnableOKButton(bool enable)
    {
        m_Detail.EnableOKButton(enable);
    }

    // クーポンデータが押された
    private void OnClickCoupon()
    {
        if(onClick != null)
        {
            onClick(m_Data.No);
        }
    }

    // URLが押された
    private void OnClickURL(string url)
    {
        if(onClickURL != null)
        {
            onClickURL(url);
        }
    }

	protected void OnCheckBoxClick(GameObject go){
		if (CheckBoxEvent != null) {
			CheckBoxEvent(m_Index, m_checkBoxToggle.value);
		}
	}

	public void ResetCheck(bool check){
		m_checkBoxToggle.value = check;
	}

	/// <summary>
	/// Once the limit is reached, unchecked boxes lose their collider and button so no more can be
	/// selected. Checked boxes stay active so they can still be unchecked.
	/// </summary>
	protected void OnCheckReachLimit(bool isReachLimit){
		if (isReachLimit) {
			if(!m_checkBoxToggle.value){
				m_checkBoxToggle.GetComponent<BoxCollider>().enabled = false;
				m_checkBoxToggle.GetComponent<UIButton>().enabled = false;
			}else{
				m_checkBoxToggle.GetComponent<BoxCollider>().enabled = true;
				m_checkBoxToggle.GetComponent<UIButton>().enabled = true;
			}
		} else {
			m_checkBoxToggle.GetComponent<BoxCollider>().enabled = true;
			m_checkBoxToggle.GetComponent<UIButton>().enabled = true;
		}
	}

	/// <summary>
	/// Pass false with the same list to detach. As with any C# event, registering twice with true
	/// adds the handler twice.
	/// </summary>
	public void RegisterCheckLimitEvent(CouponList list, bool isRegister){
		if (isRegister) {
			list.CheckLimitEvent += OnCheckReachLimit;
		} else {
			list.CheckLimitEvent -= OnCheckReachLimit;
		}
	}

    public void OnTap()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_page", 1f, false);
    }

	/// <summary>
	/// Clears the atlas references on both icon sprites. Each sprite is null-checked first, so a
	/// cell without one of them is fine.
	/// </summary>
	public void ReleaseAtlas()
	{
        if(m_Icon != null)
        {
		    m_Icon.atlas = null;
        }
        if(m_ItemIcon != null)
        {
            m_ItemIcon.atlas = null;
        }
	}
}
