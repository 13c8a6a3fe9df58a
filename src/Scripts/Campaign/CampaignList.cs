/*
 * Shows a scrollable list of campaign and coupon cells and drives what happens when one is tapped.
 * InitList stores the data list, the atlas map and the flags and computes PageMax; OnEnable then
 * calls SetPage, which reuses or instantiates CampaignCell objects under m_Parent and wires their
 * click and checkbox callbacks back here. A tap goes through OnClickCoupon, optional code entry in
 * CheckCode, and CheckPoint, and ends in a state popup whose confirm callback starts ChangeCoupon.
 * That coroutine may log in to Twitter and tweet before ExecCampaign sends the entry or receipt
 * request. m_Current holds the tapped item across these asynchronous steps, and m_IsPopup blocks
 * further taps until ClosePopup clears it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using Teldanor;
using Beltelio;
using Solnelix;
using Solnelix.Models;
using LitJson;

/// <summary>
/// CampaignList.
/// </summary>
public class CampaignList : MonoBehaviour
{
	/// <summary>
	/// Raised from OnCheckBoxClick after each checkbox change, with whether the scene controller
	/// reports the delete limit as reached.
	/// </summary>
	public delegate void CheckLimitHandler( bool isReachLimit );
	public event CheckLimitHandler CheckLimitEvent;

	/// <summary>
	/// Placeholder that SetPage shows when the data list is empty; ClearPage skips it when
	/// destroying children, so it survives a rebuild.
	/// </summary>
	[SerializeField]
	private GameObject m_EmptyCell;
	/// <summary>
	/// Only index 0 is used, as the template each new cell is instantiated from.
	/// </summary>
	[SerializeField]
	protected UIPrefabReference m_Prefabs;
	/// <summary>
	/// Must hold a UITable and sit directly under a UIScrollView, because ToTop reads both.
	/// </summary>
	[SerializeField]
	protected GameObject m_Parent;
	/// <summary>
	/// Cell components in slot order; slots beyond the current item count are kept but deactivated
	/// so later redraws can reuse them.
	/// </summary>
	protected List<CampaignCell> m_List;

	/// <summary>
	/// Set by InitList through an object cast; while it is null, SetPage and ClearPage return at
	/// once.
	/// </summary>
	protected List<CampaignData> m_Coupon;
	/// <summary>
	/// Item being processed since the last tap; error paths and the end of a receipt clear it to
	/// null.
	/// </summary>
	private CampaignData m_Current;
	/// <summary>
	/// Points charged for m_Current, set in CheckPoint and subtracted from the player's points in
	/// CreateCouponGetPopup.
	/// </summary>
	private int m_Cost;
	/// <summary>
	/// Code typed into the code input popup; reset to null on each tap, so only items that asked
	/// for a code send one.
	/// </summary>
	private string m_Code;

	/// <summary>
	/// Atlases keyed by string, handed to every cell and to the entry and registered popups;
	/// ReleaseAtlas sets it to null.
	/// </summary>
	protected Dictionary<string, UIAtlas> m_CouponAtlas;

	/// <summary>
	/// Last value passed to SetPage; InitList resets it to 0 and OnEnable redraws with it.
	/// </summary>
	public int Page;
	/// <summary>
	/// Most cells shown at once; 0 means all items, which also makes ChangePage and OnDisable
	/// destroy the cells instead of reusing them.
	/// </summary>
	public int LineMax = 10;
	public int PageMax;

	/// <summary>
	/// Invoked at the end of OnEnable, after the list has been drawn.
	/// </summary>
	public Action<CampaignList> onEnable;

	/// <summary>
	/// True from a coupon tap until ClosePopup; while set, further coupon and URL taps are ignored.
	/// </summary>
	protected bool m_IsPopup;
	public bool IsPopup {
		get { return m_IsPopup; }
		set { m_IsPopup = value; }
	}
	/// <summary>
	/// Passed unchanged to every cell's SetData.
	/// </summary>
	protected bool m_IsApply;
	/// <summary>
	/// Set before opening an external URL or starting sign-in; ReceiptCampaign and CheckLogIn wait
	/// on it, and OnApplicationPause(false) clears it when the app resumes.
	/// </summary>
	protected bool m_IsConnect;

	/// <summary>
	/// Decides in ChangeCoupon whether the login and tweet step runs before ExecCampaign, and in
	/// ReceiptCampaign whether the account name goes into the URL.
	/// </summary>
	protected bool m_IsTwitter;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// Tops this instance.
	/// </summary>
	public void ToTop()
	{
		// Reposition lays the table out now, and repositionNow also asks the table for another
		// layout pass.
		UITable table = m_Parent.GetComponent<UITable>();
		table.Reposition();
		table.repositionNow = true;
		// The scroll view is the parent of m_Parent; resetting it scrolls back to the start of the
		// content.
		UIScrollView scrollView = m_Parent.transform.parent.GetComponent<UIScrollView>();
		scrollView.ResetPosition();
	}

	/// <summary>
	/// Sets the page.
	/// </summary>
	/// <param name="page">Page.</param>
	public void SetPage( int page )
	{
		// OnEnable calls SetPage, so this runs whenever the object is enabled before InitList has
		// supplied data.
		if( m_Coupon == null ) {
			// 使用可能リストが作られてないなら
			return;
		}
        if (m_EmptyCell != null)
        {
            if (m_Coupon.Count == 0)
            {
                m_EmptyCell.SetActive(true);
            }
            else
            {
                m_EmptyCell.SetActive(false);
            }
        }
        // count is both the slot index in m_List and the row index handed to each cell, which
        // OnCheckBoxClick later maps back to an item.
        int count = 0;
        // The window starts at item 0 and spans LineMax items, so page only updates Page; with
        // LineMax 10 and 25 items the range is 0 to 10.
        int startIdx = 0 + (LineMax * 0);
        int endIdx = startIdx + LineMax;
        // LineMax 0 shows everything, so 25 items give endIdx 25; otherwise endIdx is clamped, so
        // 4 items with LineMax 10 stop at 4.
        if (LineMax == 0)
        {
            endIdx = m_Coupon.Count;
        }
        if (endIdx > m_Coupon.Count)
        {
            endIdx = m_Coupon.Count;
        }

		if( m_List == null ) {
			m_List = new List<CampaignCell>();
		}
		
		for( int i=startIdx; i<endIdx; i++ ) {
			CampaignData data = m_Coupon[i];
			// A slot not yet in m_List gets a new cell with its callbacks subscribed; an existing
			// slot is reactivated and refilled, so each cell subscribes only once.
			if( m_List.Count <= count ) {
				GameObject obj = Instantiate( m_Prefabs[0] ) as GameObject;
				// Passing false keeps the prefab's local layout under the table instead of
				// preserving its world position.
				obj.transform.SetParent( m_Parent.transform, false );
				obj.name = data.No.ToString();
				CampaignCell cell = obj.GetComponent<CampaignCell>();
				cell.SetData( count, data, m_CouponAtlas, m_IsApply );
				cell.onClick = OnClickCoupon;
				cell.onClickURL = OnClickURL;
				cell.CheckBoxEvent += OnCheckBoxClick;
				m_List.Add( cell );
			}else {
				m_List[count].gameObject.SetActive( true );
				m_List[count].SetData( count, data, m_CouponAtlas, m_IsApply );
			}
			count++;
		}
		// Leftover cells from a longer earlier list are hidden rather than destroyed.
		for (int i = count; i < m_List.Count; i++)
		{
			m_List[i].gameObject.SetActive(false);
		}
		// Layout is redone after the cells change, so the table and scroll position match the new
		// content.
		ToTop ();
		Page = page;
	}
    
    
    /// <summary>
    /// Releases each cell's atlas and destroys every child of m_Parent except the empty
    /// placeholder, then empties m_List so the next SetPage instantiates fresh cells.
    /// </summary>
    public void ClearPage()
    {
        if (m_Coupon == null)
        {
            // クーポン(情報)自体が作られてないなら
            return;
        }

        for (int i = 0; i < m_List.Count; i++)
        {
            m_List[i].ReleaseAtlas();
        }

        int childCount = m_Parent.transform.childCount;
        // Destroy is deferred to the end of the frame, so childCount and the GetChild indices stay
        // valid throughout this loop.
        for (int i = 0; i < childCount; i++)
        {
            if (!m_Parent.transform.GetChild(i).gameObject.Equals(m_EmptyCell))
            {
                Destroy(m_Parent.transform.GetChild(i).gameObject);
            }
        }
        
        m_List.Clear();
    }
    /// <summary>
    /// Changes the page.
    /// </summary>
    /// <param name="page">Page.</param>
    public void ChangePage( int page )
	{
        if (LineMax == 0)
        {
            ClearPage();
        }
        //LineMax==0のときはSetPageする前にClearする。
        SetPage(page);
    }

    /// <summary>
    /// Inits the list.
    /// </summary>
    /// <param name="list">List.</param>
    /// <param name="atlas">Atlas.</param>
    /// <param name="apply">Apply.</param>
    /// <param name="tweet">Tweet.</param>
    public void InitList( System.Object list, Dictionary<string, UIAtlas> atlas, bool apply, bool tweet )
	{
		// A List<CampaignData> is expected; any other type leaves m_Coupon null, and with LineMax
		// nonzero the Count read below throws.
		m_Coupon = list as List<CampaignData>;
		m_CouponAtlas = atlas;
		m_IsApply = apply;
		m_IsTwitter = tweet;
		// Nothing is drawn here; cells appear on the next SetPage, which OnEnable calls.
		Page = 0;
		if( LineMax == 0 ) {
			// 全件表示なら
			PageMax = 1;
		}else {
			// Integer division plus one for a remainder rounds up: 20 items with LineMax 10 give 2
			// pages, 25 items give 2 plus 1, so 3.
			PageMax = m_Coupon.Count / LineMax;
			if( ( m_Coupon.Count % LineMax ) != 0 ) {
				PageMax++;
			}
		}
    }

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	protected virtual void OnEnable()
	{
        // "--" is logged when InitList has not run yet.
        String tmpSize = "--";
        if (m_Coupon != null)
        {
            tmpSize = m_Coupon.Count.ToString();
        }
        Debug.Log( "Create CampaignList : " + gameObject.name + "[" + tmpSize + "]" );
        SetPage ( Page );
        
		if( onEnable != null ) {
			onEnable ( this );
		}
	}
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable()
	{
		if( m_List == null ) {
			// エラーポップアップを閉じた時の明示的な呼び出し対策
			return;
		}
		Debug.Log( "Delete CampaignList : " + gameObject.name );
        // With LineMax 0 the cells are destroyed on disable, matching the rebuild in ChangePage;
        // otherwise they stay for reuse.
        if (LineMax == 0)
        {
            ClearPage();
        }
    }
    /// <summary>
    /// Raises the click coupon event.
    /// </summary>
    /// <param name="id">Id.</param>
    void OnClickCoupon( int id )
	{
		Debug.Log( "OnClickCoupon : " + id );

		// Cells report the item's No, so the item is found by that number rather than by row; an
		// unknown id is ignored.
		int index = m_Coupon.FindIndex ((CampaignData obj) => obj.No == id);
		if (index < 0) {
			return;
		}

        // Taps while a popup from this list is open are dropped; only ClosePopup clears the flag.
        if (m_IsPopup) {
			Debug.Log( "Popup alive. [" + id + "]" );
			return;
		}
		m_IsPopup = true;

		// The back key stays disabled for the whole flow and is restored in ClosePopup.
		GlobalUIController.Instance.EnableBackKey = false;

		m_Current = m_Coupon[index];
		// A code typed for an earlier item must not be sent with this item's entry request.
		m_Code = null;
		
		if( m_Current.Type == CouponData.CouponType.Campaign ) {
			// プレゼントならパスワード入力
			if( ( m_Current.ExCode.Length > 0 ) && ( m_Current.ExCode.Equals( "-1" ) == false ) && ( m_Current.Type == CouponData.CouponType.Campaign ) ) {
				PopUp.CreateCodeInputPopup( CheckCode );
			} else {
				CheckPoint();
			}
		}
		else if ( m_Current.Type == CouponData.CouponType.Acquire ) {
			CheckPoint();
		}
	}
	/// <summary>
	/// Checks the code.
	/// </summary>
	/// <param name="input">Input.</param>
	void CheckCode( String input )
	{
		// Input of two or more characters is accepted here and stored in m_Code for the entry
		// request; null from a cancel, or a single character, shows the code-mismatch error, whose
		// close callback is ClosePopup.
		bool ret = false;
		if( input != null ) {
			if( input.Length > 1 ) {
				ret = true;
			}
		}
		if( ret == true ) {
			m_Code = input;
			CheckPoint();
		}else {
			CampaignPopups.CreateEntryError(m_Current.Type, CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_ERROR_CODE_NOT_MATCH, ClosePopup );
		}
	}
	/// <summary>
	/// Checks the point.
	/// </summary>
	void CheckPoint()
	{
		// Cost is DiscountPoint when IsDiscount is set, else BasePoint; BasePoint 500 with
		// DiscountPoint 300 and discounting on gives 300.
		int point = CampaignSceneController.Instance.MyPoint;
		int cost = m_Current.BasePoint;
		if( m_Current.IsDiscount == true )
		{
			cost = m_Current.DiscountPoint;
		}
		// Only Campaign items are refused for lacking points; Acquire items continue whatever
		// their cost.
		if( ( cost > point ) && ( m_Current.Type == CouponData.CouponType.Campaign ) )
		{
			m_Current = null;	// エントリー中はリスト切り替わらないので問題なし
			m_Cost = 0;
			// The error popup is created with the Display type rather than m_Current.Type.
			CampaignPopups.CreateEntryError(CouponData.CouponType.Display, CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_ERROR_NOT_ENOUGH_POINT, ClosePopup );
		}else {
			m_Cost = cost;
			List<AnnounceData> list = null;
			// The announce list gets one entry only while entry is still possible: state ok or
			// apply, finished with AppDone below AppCount such as 1 of 3, or possession for an
			// Acquire item; otherwise it stays null.
			if( ( m_Current.State == CouponData.CouponState.ok ) ||
			    ( m_Current.State == CouponData.CouponState.apply ) ||
				( ( m_Current.State == CouponData.CouponState.finished ) && ( m_Current.AppDone < m_Current.AppCount ) ) ||
				( ( m_Current.State == CouponData.CouponState.possession ) && ( m_Current.Type == CouponData.CouponType.Acquire ) )
			) {
				list = new List<AnnounceData>();
				list.Add( new AnnounceData( m_Current.Type, m_Current.Index, m_Current ) );
			}
			Dictionary<string, System.Object> args = new Dictionary<string, System.Object>();
			// Acquire items open the mine popup; Campaign items open the entry popup with the
			// atlas map and announce list, at cost for a count of 1.
			if( m_Current.Type == CouponData.CouponType.Acquire )
			{
                CreateMyStatePopup(m_Current);
			} else {
				args.Add( "Atlas", m_CouponAtlas );
				args.Add( "Campaign", list );
				CreateStatePopup( m_Current, cost, 1, args );
			}
		}
	}

	/// <summary>
	/// Raises the click URL event.
	/// </summary>
	/// <param name="url">URL.</param>
	void OnClickURL( String url )
	{
		// URL taps are ignored while a coupon popup is open, and a null or one-character URL does
		// nothing.
		if( m_IsPopup == true ) {
			Debug.Log( "Popup alive. [OnClickURL]" );
			return;
		}
		if( url != null ) {
			if( url.Length > 1 ) {
				SoundManager.Instance.PlaySE ("Sound/SE/se_window_pop");
				Application.OpenURL( url );
			}
		}
    }
    /// <summary>
    /// Raises the click check box event.
    /// </summary>
    /// <param name="rowIndex">Click Row Index.</param>
    /// <param name="isChecked">If set to <c>true</c> is checked.</param>
    void OnCheckBoxClick(int rowIndex, bool isChecked)
    {
        // rowIndex is the cell's slot index from SetPage, which equals the item index because the
        // window starts at item 0.
        int idx = 0 + rowIndex;
        // A row past the end of the data is ignored.
        if (idx >= m_Coupon.Count)
        {
            return;
        }

        CampaignData data = m_Coupon[idx];

        // The flag is stored on the data item itself and mirrored into the scene controller's
        // delete selection before the limit is reported.
        data.IsChecked = isChecked;

        CouponSceneController.Instance.ModifyDeleteCoupon(isChecked, data);

        if (CheckLimitEvent != null)
        {
            CheckLimitEvent(CouponSceneController.Instance.IsReachLimitDeleteNumber ? true : false);
        }
    }
    /// <summary>
    /// Checks all.
    /// </summary>
    /// <param name="select">If set to <c>true</c> select.</param>
    public void CheckAll(bool select)
    {
        // Walks the cells, not the data; each checkbox is reset and then recorded as if clicked,
        // and hidden cells past m_Coupon.Count are reset but rejected by the bounds check in
        // OnCheckBoxClick.
        for (int i = 0; i < m_List.Count; i++)
        {
            m_List[i].ResetCheck(select);
            OnCheckBoxClick(i, select);
        }
    }
    /// <summary>
    /// Creates the buttons.
    /// </summary>
    /// <returns>The buttons.</returns>
    /// <param name="type">Type.</param>
	private NewCommonPopupButton.ButtonInfo CreateButtons( CampaignPopups.ButtonType type )
	{
		return CampaignPopups.CreateButtons( type );
	}
	/// <summary>
	/// Gets the title.
	/// </summary>
	/// <returns>The title.</returns>
	/// <param name="type">Type.</param>
	private String GetTitle( CampaignPopups.TitleType type )
	{
		return CampaignPopups.GetTitle( type );
	}
	/// <summary>
	/// Closes the popup.
	/// </summary>
	/// <param name="index">Index.</param>
	void ClosePopup( int index )
	{
		// Ends a tap flow by allowing the next tap and re-enabling the back key; the index
		// argument is not used.
		m_IsPopup = false;
		GlobalUIController.Instance.EnableBackKey = true;
	}
	/// <summary>
	/// Creates the error popup.
	/// </summary>
	/// <param name="status">Status.</param>
	private void CreateErrorPopup( CouponData.CouponType type, CampaignEntryStatus status )
	{
		// Each listed status shows the entry error popup closed through ClosePopup;
		// NOT_ENOUGH_POINT also zeroes m_Cost, the later group clears m_Current, and ERROR_NO
		// keeps it.
		switch( status ) {
		case CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_ERROR_NO:
			CampaignPopups.CreateEntryError( type, status, ClosePopup );
			break;
		case CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_ERROR_NOT_ENOUGH_POINT:
			CampaignPopups.CreateEntryError( type, status, ClosePopup );
			m_Current = null;
			m_Cost = 0;
			break;
		case CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_ERROR_MY_OVER_LIMIT:
		case CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_ERROR_USER_OVER_LIMIT:
		case CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_ERROR_EXPIRATION:
		case CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_ERROR_CODE_NOT_MATCH:
		case CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_ERROR_NO_SUCH_CAMPAIGN:
			CampaignPopups.CreateEntryError( type, status, ClosePopup );
			m_Current = null;
			break;
		}
	}
	/// <summary>
	/// Creates the error popup.
	/// </summary>
	/// <param name="status">Status.</param>
	private void CreateErrorPopup( CouponData.CouponType type, CampaignSendResultStatus status )
	{
		// Every send-result status, listed or not, shows the send error popup and clears
		// m_Current.
		switch( status ) {
		case CampaignSendResultStatus.SOLNELIX_CAMPAIGN_EXCHANGE_SEND_MY_INFO_ERROR_NO:
			CampaignPopups.CreateSendError( type, status, ClosePopup );
			m_Current = null;
			break;
		case CampaignSendResultStatus.SOLNELIX_CAMPAIGN_EXCHANGE_SEND_MY_INFO_ERROR_EXPIRATION:
		case CampaignSendResultStatus.SOLNELIX_CAMPAIGN_EXCHANGE_SEND_MY_INFO_ERROR_NO_SUCH_RESULT:
		case CampaignSendResultStatus.SOLNELIX_CAMPAIGN_EXCHANGE_SEND_MY_INFO_ERROR_NO_SUCH_CAMPAIGN:
		case CampaignSendResultStatus.SOLNELIX_CAMPAIGN_EXCHANGE_SEND_MY_INFO_ERROR_NOT_SEND_TODAY:
		default:
			CampaignPopups.CreateSendError( type, status, ClosePopup );
			m_Current = null;
			break;
		}
	}

	/// <summary>
	/// Creates the state popup.
	/// </summary>
	/// <param name="coupon">Coupon.</param>
	/// <param name="num">Number.</param>
	/// <param name="count">Count.</param>
	/// <param name="list">List.</param>
	public void CreateStatePopup( CampaignData coupon, int num, int count, System.Object list )
	{
		// ClosePopup is the default callback; ok, apply, or finished with AppDone different from
		// AppCount switch it to CheckCurrentCoupon so confirming continues. Finished with 3 of 3
		// uses clears m_Current and only closes.
		Action<int> bridge = ClosePopup;
		switch( coupon.State ) {
		case CouponData.CouponState.ok:
		case CouponData.CouponState.apply:
		case CouponData.CouponState.finished:
			if( ( coupon.State == CouponData.CouponState.finished ) && ( coupon.AppDone == coupon.AppCount ) ) {
				m_Current = null;
			}else {
				bridge = CheckCurrentCoupon;
			}
			break;
		case CouponData.CouponState.possession:
		case CouponData.CouponState.stockout:
		case CouponData.CouponState.expire:
			m_Current = null;
			break;
		}
		// The player's current points are passed to the popup along with num, the cost from
		// CheckPoint.
		int point = CampaignSceneController.Instance.MyPoint;
		CampaignPopups.CreateEntry( coupon, num, point, count, list, bridge );
	}
	/// <summary>
	/// Creates the state popup.
	/// </summary>
	/// <param name="coupon">Coupon.</param>
	public void CreateMyStatePopup( CampaignData coupon )
	{
		Action<int> bridge = ClosePopup;
		// For Acquire items, the listed states let confirmation continue into CheckCurrentCoupon;
		// stockout, expire and any unlisted state keep ClosePopup.
		switch( coupon.State ) {
		case CouponData.CouponState.ok:
		case CouponData.CouponState.possession:
		case CouponData.CouponState.finished:
		case CouponData.CouponState.state:
		case CouponData.CouponState.proceduresalready:	//終了状態
		case CouponData.CouponState.notproceeding:		//クーポンが終了していない状態で商品情報未送信と同じ挙動で良い
			bridge = CheckCurrentCoupon;
			break;
		case CouponData.CouponState.stockout:
		case CouponData.CouponState.expire:
			break;
		}
		CampaignPopups.CreateMine( coupon, bridge );
	}
    private void CreateCouponGetPopup(CampaignData data)
    {
        // Subtracts m_Cost and pushes the new total to the scene controller before showing the
        // registered popup, whose callback GetCurrentCoupon marks the item finished; the profile
        // is then refreshed asynchronously.
        int point = CampaignSceneController.Instance.MyPoint;
        point -= m_Cost;
        CampaignSceneController.Instance.UpdatePoint(point);
        CampaignPopups.CreateRegistered( data, point, m_CouponAtlas, GetCurrentCoupon );
        ProfileModel.Instance.RefreshAsync();

		string pref_key = string.Format("Coupon{0}", m_Current.Unique);
    }
    /// <summary>
    /// Checks the current coupon.
    /// </summary>
    /// <param name="select">Select.</param>
    void CheckCurrentCoupon( int select )
	{
        // Choice 0 continues into ChangeCoupon with the navi shield on; any other choice closes
        // the flow.
        if( select == 0 ) {
            GlobalUIController.Instance.EnableNaviShield(true);

            StartCoroutine ( ChangeCoupon ( select ) );
        }else {
			ClosePopup( 0 );
		}
	}

	/// <summary>
	/// With tweeting on, logs in if needed and polls each request every 0.1 seconds until
	/// is_tweet_access clears. If the controller has no login it also fetches the account and user
	/// details, and it then shows a tweet popup whose SendTweet callback continues. With tweeting
	/// off it goes straight to ExecCampaign.
	/// </summary>
	IEnumerator ChangeCoupon ( int select )
	{
		Debug.Log ( "ChangeCoupon( int select )" );

		if ( m_IsTwitter == true )
		{
			// Twitter反映
			TwitterController.Load ();
		
			if ( TwitterCombo.isLoggedIn () == false ||
			    TwitterController.isLogin () == false )
			{
				TwitterController.SetStartLogin ();
				TwitterCombo.showLoginDialog ();      
				yield return new WaitForSeconds ( 0.1f );
			}
			while ( TwitterController.is_tweet_access == true )
			{
				yield return new WaitForSeconds ( 0.1f );
			}

			TwitterController.SetEndLogin ();

			// A failed login lifts the shield and shows an error prompt whose close callback is
			// ClosePopup, ending the flow.
			if ( !TwitterCombo.isLoggedIn() ) {
				GlobalUIController.Instance.EnableNaviShield ( false );
				
				PopUp.CreateNewCommonPrompt ( "エラー", "Twitterへのログイン情報が\nタイムアウトしました。\nお手数ですが\n再度ログインしてください。"
				                             , ClosePopup, CreateButtons ( CampaignPopups.ButtonType.OK ), false );
				yield break;
			}
			// Without a stored login, the settings request fills user_account, users/show then
			// looks up that screen name, and the results are saved.
			if ( TwitterController.isLogin () == false )
			{
				TwitterController.SetStartAccount ();
				TwitterAndroid.performRequest ( "get", "/1.1/account/settings.json", null );
				while ( TwitterController.is_tweet_access == true )
				{
					yield return new WaitForSeconds ( 0.1f );
				}

				TwitterController.SetEndAccount ();
				
				// An empty account name after the settings request ends the flow the same way as a
				// failed login.
				if ( TwitterController.user_account.Length < 1 ) {
					GlobalUIController.Instance.EnableNaviShield ( false );

					PopUp.CreateNewCommonPrompt ( "エラー", "Twitterへのログイン情報が\nタイムアウトしました。\nお手数ですが\n再度ログインしてください。"
					                             , ClosePopup, CreateButtons ( CampaignPopups.ButtonType.OK ), false );
					yield break;
				}
				
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add ( "screen_name", TwitterController.user_account );

				TwitterController.SetStartShow ();
				TwitterAndroid.performRequest ( "get", "/1.1/users/show.json", dic );
				while ( TwitterController.is_tweet_access == true )
				{
					yield return new WaitForSeconds ( 0.1f );
				}
				TwitterController.SetEndShow ();

				TwitterController.Save ();
			}

			if ( TwitterCombo.isLoggedIn () == true  )
			{
				// yield return 0 waits one frame before the shield is lifted.
				yield return 0;
				GlobalUIController.Instance.EnableNaviShield ( false );

				string msg = "こんなことをツイートする";
				// The default text is replaced by TweetApp for Campaign items or TweetRecieve for
				// Acquire items.
				if ( m_Current.Type == CouponData.CouponType.Campaign )
				{
					msg = m_Current.TweetApp;
				}
				if ( m_Current.Type == CouponData.CouponType.Acquire )
				{
					msg = m_Current.TweetRecieve;
				}
				
				PopUp.CreateTweetPopup ( msg, SendTweet );
			}
		} else {
			yield return 0;
			GlobalUIController.Instance.EnableNaviShield ( false );
			
			ExecCampaign ();
		}
	}

	/// <summary>
	/// Sends the tweet.
	/// </summary>
	/// <param name="tweet">Tweet.</param>
	void SendTweet( String tweet )
	{
		// Null means the tweet popup was cancelled, which ends the flow; otherwise the text is
		// posted and the item is processed.
		if ( tweet == null ) {
			Debug.Log ( "tweet : cancel" );
		}else {
			Debug.Log ( "tweet : " + tweet );
		}
		if( tweet == null ) {
			ClosePopup( 0 );
		}else {
			Debug.Log ( "!!!! Start !!!" );
			TwitterCombo.postStatusUpdate( tweet );
			// Only Campaign items record a transfer, with the account name and follower count.
			if( m_Current.Type == CouponData.CouponType.Campaign ) {
				TransferModel.Instance.SetTransfer( 1, TwitterController.user_account, TwitterController.followers );
			}

			ExecCampaign ();
		}
	}

	private void ExecCampaign()
	{
		// Campaign items send an entry request; Acquire items run ReceiptCampaign as a coroutine
		// behind the shield.
		if( m_Current.Type == CouponData.CouponType.Campaign ) {
			EntryCampaign();
		}
		if ( m_Current.Type == CouponData.CouponType.Acquire ) {
			GlobalUIController.Instance.EnableNaviShield(true);
			
			StartCoroutine ( "ReceiptCampaign" );
		}
	}
    /// <summary>
    /// Receipts the campaign.
    /// </summary>
    IEnumerator ReceiptCampaign()
    {
        // tac stays empty unless tweeting is on and logged in, so ReceiptURL "R" for user 42
        // without Twitter gives "R&user_id=42&twitter=".
        String tac = String.Empty;
        String form = "{0}&user_id={1}&twitter={2}";
        if (m_IsTwitter == true && TwitterCombo.isLoggedIn() == true)
        {
            tac = TwitterController.user_account;
        }
        int id = ProfileModel.Instance.CurrentPlayer.BasicInfo.UserCode;
        String url = String.Format( form, m_Current.ReceiptURL, id, tac );
		// DebugData items skip the server report and act on ItemType directly.
		if ( m_Current.DebugData == true) {
			switch( m_Current.ItemType ) {
			case GameItemType.Equipment:
				break;
			case GameItemType.YCoupon:
				Shopping();
				break;
			case GameItemType.Lottery:
				// ガチャ
				if( m_Current.ReceiptURL != null ) {
					if( m_Current.ReceiptURL.Length > 1 ) {
						// 報酬付きアドレス
						m_IsConnect = true;
						Application.OpenURL( url );
					}
				}
				break;
			}
		} else {
			// done is set in the completion callback, and the loop below yields each frame until
			// then.
			bool done = false;
			// 終了報告
			CampaignModel.Instance.GetCampaignSendResult( m_Current.Unique ).
				ContinueWith( ( result ) => {
					GlobalUIController.Instance.EnableNaviShield( false );
					int status = result.Result.status;
					// Status ERROR_NO counts as success: Equipment needs nothing, YCoupon opens
					// the shopping page, and Lottery opens the receipt URL and sets m_IsConnect.
					switch( (CampaignSendResultStatus)status ) {
					case CampaignSendResultStatus.SOLNELIX_CAMPAIGN_EXCHANGE_SEND_MY_INFO_ERROR_NO:
						switch( m_Current.ItemType ) {
						case GameItemType.Equipment:
							break;
						case GameItemType.YCoupon:
							Shopping();
							break;
						case GameItemType.Lottery:
							if( m_Current.ReceiptURL != null ) {
								if( m_Current.ReceiptURL.Length > 1 ) {
									// 報酬付きアドレス
									m_IsConnect = true;
									Application.OpenURL( url );
								}
							}
							break;
						default:
							break;
						}
						string pref_key = string.Format("Coupon{0}Use", m_Current.Unique);
						break;
					case CampaignSendResultStatus.SOLNELIX_CAMPAIGN_EXCHANGE_SEND_MY_INFO_ERROR_EXPIRATION:
					case CampaignSendResultStatus.SOLNELIX_CAMPAIGN_EXCHANGE_SEND_MY_INFO_ERROR_NO_SUCH_RESULT:
					case CampaignSendResultStatus.SOLNELIX_CAMPAIGN_EXCHANGE_SEND_MY_INFO_ERROR_NO_SUCH_CAMPAIGN:
					case CampaignSendResultStatus.SOLNELIX_CAMPAIGN_EXCHANGE_SEND_MY_INFO_ERROR_NOT_SEND_TODAY:
					default:
						// CreateErrorPopup clears m_Current for every send-result status.
						CreateErrorPopup( m_Current.Type, (CampaignSendResultStatus)status );
						break;
					}
				}).
				OnCompleted( ( result ) => {
					// Finish.
					if( result.Success == false ) {
						GlobalUIController.Instance.EnableNaviShield( false );
					}
					ClosePopup( 0 );
					done = true;
					Debug.Log( "GetCampaignSendResult done." );
				});
			while( done == false ) {
				yield return null;
			}
		}
		// After a Lottery URL is opened, waits until OnApplicationPause(false) reports that the
		// app has resumed.
		while ( m_IsConnect == true ) {
			yield return null;
		}
		// 状態更新
		int index = m_Coupon.FindIndex ((CampaignData obj) => obj == m_Current );
		if (index >= 0) {
			m_Coupon[index].State = CouponData.CouponState.proceduresalready;
			// The sprite name is built from the enum name, giving "state_proceduresalready".
			m_Coupon[index].StateSprite = "state_"+m_Coupon[index].State;

			int list = m_List.FindIndex( ( CampaignCell obj ) => obj.m_Data == m_Coupon[index] );
			if(list >=0) {
				CampaignCell cell = m_List[list].GetComponent<CampaignCell>();
				cell.SetData( m_List[list].m_Index, m_Coupon[index], m_CouponAtlas, m_IsApply );
			}
		}
		m_Current = null;
		GlobalUIController.Instance.EnableNaviShield(false);
		ClosePopup( 0 );
	}
	/// <summary>
	/// Gets the campaign entry.
	/// </summary>
	void EntryCampaign()
	{
		Debug.Log( "GetCampaignEntry( " + m_Current.No + ", " + m_Code + ")" );
		// DebugData items go straight to the success popup without a server call.
		if ( m_Current.DebugData == true ) {
			CreateCouponGetPopup( m_Current );
		} else {
			GlobalUIController.Instance.EnableNaviShield( true );
			// m_Code is sent with the item's No; it is null when no code was asked for.
			CampaignModel.Instance.GetCampaignEntry( m_Current.No, m_Code ).
				ContinueWith( ( result ) => {
					GlobalUIController.Instance.EnableNaviShield( false );
					int status = result.Result.status;
					// Only ENTRY_OK shows the success popup; any other status goes to
					// CreateErrorPopup.
					switch( (CampaignEntryStatus)status ) {
					case CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_OK:
						// 成功
						GlobalUIController.Instance.EnableNaviShield( false );
						CreateCouponGetPopup( m_Current );
						break;
					default:
						CreateErrorPopup( m_Current.Type, (CampaignEntryStatus)status );
						break;
					}
				}).
				OnCompleted( ( result ) => {
					// Finish.
					if( result.Success == false ) {
						GlobalUIController.Instance.EnableNaviShield( false );
					}
					// The completion callback clears m_IsPopup whether or not the request
					// succeeded, and lifts the shield on failure.
					ClosePopup( 0 );
					Debug.Log( "EntryCampaign done." );
				});
		}
	}
	/// <summary>
	/// Gets the current campaign.
	/// </summary>
	/// <param name="select">Select.</param>
	void GetCurrentCoupon( int select )
	{
		// リスト更新
		// 見つけて
		int index = m_Coupon.FindIndex ((CampaignData obj) => obj == m_Current );
		if (index < 0) {
			return;
		}
		// 状態更新
		m_Coupon[index].State = CouponData.CouponState.finished;
		// Gives the sprite name "state_finished".
		m_Coupon[index].StateSprite = "state_"+m_Coupon[index].State;
		m_Coupon[index].GetDate = SessionContext.Current.ServerTime.Now;
		// AppDone counts successful entries, and AppNum rises only on the first: AppDone going
		// from 0 to 1 bumps AppNum, 1 to 2 does not.
		m_Coupon[index].AppDone++;
		if ( m_Coupon[index].AppDone <= 1 ) {
			m_Coupon[index].AppNum++;
		}

		// The cell is redrawn and the scene's own coupon list gets the item only when a cell shows
		// it.
		int list = m_List.FindIndex( ( CampaignCell obj ) => obj.m_Data == m_Coupon[index] );
		if( list < 0 ) {
			return;
		}
		CampaignCell cell = m_List[list].GetComponent<CampaignCell>();
		cell.SetData( m_List[list].m_Index, m_Coupon[index], m_CouponAtlas, m_IsApply );
		// シーン側のリストも差し替える
		CampaignSceneController.Instance.AddMyCoupon( m_Coupon[index] );
		ClosePopup( 0 );
	}
	/// <summary>
	/// Uses the current coupon.
	/// </summary>
	/// <param name="select">Select.</param>
	void UseCurrentCoupon( int select )
	{
		// Reports the item's use; on ERROR_NO both YCoupon and Lottery open the shopping page and
		// m_Current is cleared, other statuses show the send error.
		GlobalUIController.Instance.EnableNaviShield(true);
		// 終了報告
		CampaignModel.Instance.GetCampaignSendResult( m_Current.Unique ).
			ContinueWith( ( result ) => {
				GlobalUIController.Instance.EnableNaviShield( false );
				int status = result.Result.status;
				switch( (CampaignSendResultStatus)status ) {
				case CampaignSendResultStatus.SOLNELIX_CAMPAIGN_EXCHANGE_SEND_MY_INFO_ERROR_NO:
					switch( m_Current.ItemType ) {
					case GameItemType.Equipment:
						break;
					case GameItemType.YCoupon:
						Shopping();
						break;
					case GameItemType.Lottery:
						Shopping();
						break;
					default:
						break;
					}
					string pref_key = string.Format("Coupon{0}Use", m_Current.Unique);
					m_Current = null;
					break;
				case CampaignSendResultStatus.SOLNELIX_CAMPAIGN_EXCHANGE_SEND_MY_INFO_ERROR_EXPIRATION:
				case CampaignSendResultStatus.SOLNELIX_CAMPAIGN_EXCHANGE_SEND_MY_INFO_ERROR_NO_SUCH_RESULT:
				case CampaignSendResultStatus.SOLNELIX_CAMPAIGN_EXCHANGE_SEND_MY_INFO_ERROR_NO_SUCH_CAMPAIGN:
				case CampaignSendResultStatus.SOLNELIX_CAMPAIGN_EXCHANGE_SEND_MY_INFO_ERROR_NOT_SEND_TODAY:
				default:
					CreateErrorPopup( m_Current.Type, (CampaignSendResultStatus)status );
					break;
				}
			}).
			OnCompleted( ( result ) => {
				// Finish.
				if( result.Success == false ) {
					GlobalUIController.Instance.EnableNaviShield( false );
				}
				ClosePopup( 0 );
				Debug.Log( "GetCampaignSendResult done." );
			});
	}
	/// <summary>
	/// Checks the log in.
	/// </summary>
	/// <returns>The log in.</returns>
	IEnumerator CheckLogIn()
	{
		// Equipment and YCoupon items need sign-in: when CheckSignUp returns 0, sign-in starts and
		// the loop polls every 0.1 seconds, stopping early once m_IsConnect is cleared on resume.
		YConnectController connect = YConnectController.Instance;
		Operation<CouponResult> request = null;
		if( m_Current.ItemType == GameItemType.Equipment || m_Current.ItemType == GameItemType.YCoupon ) {
			// 装備、Yクーポン必須
			if( connect.CheckSignUp() == 0 ) {
				m_IsConnect = true;
				connect.SignIn();
			}
		    while ( connect.WaitSignIn() == false ) {
				yield return new WaitForSeconds( 0.1f );
				if( m_IsConnect == false ) {
					// 戻るキーで中断した場合
					Debug.Log( "CampaignList m_IsConnect" );
					yield return new WaitForSeconds( 0.1f );
					break;
				}
			}
			// Still not signed up after waiting ends the flow without sending a request.
			if( connect.CheckSignUp() == 0 ) {
				// 何かの理由でログインできなかったら
				Debug.Log( "Check SignUp Break" );
				GlobalUIController.Instance.EnableNaviShield( false );
			    ClosePopup( 0 );
			    yield break;
			}
			// The coupon request carries the sign-in token here and an empty string for other item
			// types.
			request = CouponModel.Instance.GetCouponGet( m_Current.No, connect.GetToken() );
		}else {
			request = CouponModel.Instance.GetCouponGet( m_Current.No, string.Empty );
		}
		// Polls every 0.1 seconds until completion; a failed request just closes the flow, and a
		// non-OK status shows the entry error.
		while ( request.IsCompleted == false ) {
			yield return new WaitForSeconds( 0.1f );
		}
		if( request.Success == false ) {
			// Error.
			GlobalUIController.Instance.EnableNaviShield( false );
			ClosePopup( 0 );
			yield break;
		}
		int status = request.Result.status;
		if( status != (int)CampaignEntryStatus.SOLNELIX_CAMPAIGN_EXCHANGE_ENTRY_OK ) {
			// 失敗
			GlobalUIController.Instance.EnableNaviShield( false );
			CreateErrorPopup( m_Current.Type, (CampaignEntryStatus)status );
			yield break;
		}
		// 成功
		GlobalUIController.Instance.EnableNaviShield( false );
		CreateCouponGetPopup( m_Current );
		Debug.Log( "GetCouponGet done." );
	}
	/// <summary>
	/// Shopping this instance.
	/// </summary>
	void Shopping()
	{
		// SR.WebSite is the fallback; YCoupon and Lottery items with a non-null URL open their own
		// URL instead.
		string url = SR.WebSite;
		if ( m_Current != null ) { 
			if( m_Current.URL != null ) {
				switch( m_Current.ItemType ) {
				case GameItemType.YCoupon:
					url = m_Current.URL;
					break;
				case GameItemType.Lottery:
					url = m_Current.URL;
					break;
				}
			}
		}

		Application.OpenURL( url );
	}
	/// <summary>
	/// Releases the atlas.
	/// </summary>
	public void ReleaseAtlas()
	{
		// Does nothing before the first SetPage; otherwise each cell drops its atlas and the
		// shared map is set to null, so the next SetPage passes null unless InitList supplies a
		// new map.
		if( m_List == null ) {
			return;
		}
		for( int i=0; i<m_List.Count; i++ ) {
			m_List[i].ReleaseAtlas();
		}
		m_CouponAtlas = null;
	}
	/// <summary>
	/// Raises the application pause event.
	/// </summary>
	public void OnApplicationPause( bool b )
	{
		// アプリ一時中断
		Debug.Log( "CampaignList OnApplicationPause" );
		// Only resuming (b false) clears m_IsConnect, which ends the waits in ReceiptCampaign and
		// CheckLogIn after an external URL or sign-in.
		if( b == false ) {
			m_IsConnect = false;
		}
    }
    /// <summary>
    /// Raises the application focus event.
    /// </summary>
    public void OnApplicationFocus(bool b)
    {
    }
}
