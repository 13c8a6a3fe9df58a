/*
 * Shows a scrollable list of coupon cells built from a list of coupon data, and runs the popups
 * and server requests that get, use and delete those coupons. InitList stores the data, atlas and
 * applied flag and computes PageMax; SetPage, run from OnEnable and ChangePage, creates or reuses
 * CouponCell rows under m_Parent and hides the surplus. A cell click goes to OnClickCoupon, which
 * picks a popup by coupon type, item type and state; the popup's button callback then leads to
 * ChangeCoupon (get), UseCurrentCoupon or DeleteCurrentCoupon. m_Current, m_Cost and m_Delete
 * carry the chosen coupon from popup to callback, and m_IsPopup, together with the disabled back
 * key, blocks new clicks until ClosePopup clears it.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// クーポンリスト
/// </summary>
public class CouponList : MonoBehaviour {
	//==============================================
	// 定数定義
	//==============================================
	public		int		LineMax = 10;				// 1ページの行数
	/// <summary>
	/// Key under which m_CouponAtlas is passed to popups in atlas dictionaries, used for YCoupon
	/// and Lottery items.
	/// </summary>
	private		const string	ThumbAtlasName = "Coupon";	// クーポンのアトラス名


	//==============================================
	// SerializeField定義
	//==============================================


	//==============================================
	// ローカル変数宣言
	//==============================================
	[SerializeField] private	GameObject			m_EmptyCell;				// 空表示セル
	/// <summary>
	/// Element 0 is the row prefab instantiated for each new cell in SetPage.
	/// </summary>
	[SerializeField] protected	Teldanor.UIPrefabReference m_Prefabs = null;	// プレハブ群
	/// <summary>
	/// Holds the UITable that cells are parented to; ToTop expects a UIScrollView on this object's
	/// parent, and ClearPage destroys every child here except m_EmptyCell.
	/// </summary>
	[SerializeField] protected	GameObject			m_Parent;					// 親ボタン
	/// <summary>
	/// Played by GetCurrentCoupon after a coupon is obtained; its finish handler closes the popup.
	/// </summary>
	[SerializeField] private	CatalogueComp		m_Complete;
	/// <summary>
	/// Cells reused by position; it can hold more cells than are shown, and the extra ones stay
	/// inactive.
	/// </summary>
	protected		List<CouponCell>	m_List = null;							// クーポン
	/// <summary>
	/// Set by InitList; SetPage and ClearPage return at once while it is null, and entries are
	/// removed from it after use or delete.
	/// </summary>
	protected		List<CouponData>	m_Coupon = null;						// クーポン
	/// <summary>
	/// Set by OnClickCoupon or OnClickCode and read later by popup callbacks; error paths and a
	/// finished use set it back to null.
	/// </summary>
	private			CouponData			m_Current = null;						// 使用中のクーポン
	/// <summary>
	/// Cost fixed when the popup opens, then subtracted from MyPoint in CreateCouponGetPopup
	/// (display) and GetCurrentCoupon (actual update).
	/// </summary>
	private			int					m_Cost = 0;								// 使用(ゲット)中のクーポンの消費ポイント
	/// <summary>
	/// Either a one-item list built by CreateMyStatePopup or the batch given to
	/// CreateCouponDeleteConfirmPopup; DeleteCurrentCoupon sends its ids to the server.
	/// </summary>
	protected		List<CouponData>	m_Delete = null;						// 削除予定のクーポン
	protected		UIAtlas				m_CouponAtlas = null;					// クーポンのアトラス
	/// <summary>
	/// Stored by CreateCouponDeleteConfirmPopup and invoked after a successful use or a confirmed
	/// delete.
	/// </summary>
	private			Action				onFinishDelete = null;					// 削除終了時処理

	/// <summary>
	/// Only stored by SetPage; the shown rows always start from the first coupon.
	/// </summary>
	public			int					Page = 0;								// 表示位置
	/// <summary>
	/// Ceiling of coupon count over LineMax, for example 23 coupons and 10 lines give 3; 1 when
	/// LineMax is 0.
	/// </summary>
	public			int					PageMax = 0;							// 最大表示位置
	/// <summary>
	/// Invoked at the end of OnEnable, after the rows are built.
	/// </summary>
	public			Action<CouponList>	onEnable = null;						// 有効時処理

	protected		bool				m_IsPopup = false;						// ポップアップか否か
	/// <summary>
	/// Passed to every cell's SetData.
	/// </summary>
	protected		bool				m_IsApply = false;						// 交換済みか否か
	/// <summary>
	/// Set true when ChangeCoupon starts sign-in or a token refresh; OnApplicationPause(false)
	/// clears it, which ends that coroutine's wait loop.
	/// </summary>
	private			bool				m_IsConnect = false;					// 外部アクセス通知フラグ

	//==============================================
	// イベントハンドラメソッド宣言
	//==============================================
	public delegate void CheckLimitHandler(bool isReachLimit);
	/// <summary>
	/// Raised after each checkbox change with whether the scene controller reports the delete limit
	/// as reached.
	/// </summary>
	public event CheckLimitHandler CheckLimitEvent;


	//==============================================
	// パブリクメンバ変数
	//==============================================
	/// <summary>
	/// Popup状態中かどうかを返す(クーポン)
	/// </summary>
	public bool IsPopup {
		get { return m_IsPopup; }
		// Lets outside code set or clear the same gate that OnClickCoupon and OnClickCode check.
		set { m_IsPopup = value; }
	}


	//==============================================
	// パブリクメソッド宣言
	//==============================================
	/// <summary>
	/// スクロールを最初に戻す
	/// </summary>
	/// <returns>なし</returns>
	public void ToTop() {
		// Lays the table out now and also flags it to lay out again on its next update, so cells
		// activated this frame are placed.
		UITable table = m_Parent.GetComponent<UITable>();
		table.Reposition();
		table.repositionNow = true;

		// Returns the scroll content to its start position; the scroll view must sit on m_Parent's
		// parent.
		UIScrollView scroll = m_Parent.transform.parent.GetComponent<UIScrollView>();
		scroll.ResetPosition();
	}

	/// <summary>
	/// 指定ページのリストを更新する
	/// </summary>
	/// <param name="page">ページ番号</param>
	/// <returns>なし</returns>
	public void SetPage(int page) {
		// Nothing is drawn before InitList has supplied data.
		if(m_Coupon == null) return;

		// 空表示
		if(m_EmptyCell != null) {
			// The empty cell is shown only for an empty list; ClearPage skips it so it survives
			// rebuilds.
			if(m_Coupon.Count == 0) {m_EmptyCell.SetActive(true);}
			else {m_EmptyCell.SetActive(false);}
		}


		// 表示リストの算出
		int no = 0;
		// The window always starts at index 0 and covers at most LineMax rows; LineMax 0 means all
		// rows. With 23 coupons, LineMax 10 gives max 10 and LineMax 0 gives 23.
		int max = no + LineMax;
		if(LineMax == 0) {
			max = m_Coupon.Count;
		}
		// Clamp for short lists, for example 4 coupons with LineMax 10 gives max 4.
		if(max > m_Coupon.Count) max = m_Coupon.Count;


		// 生成
		if(m_List == null) {
			m_List = new List<CouponCell>();
		}

		int index = 0;
		for(int i = no;i < max;i++)
		{
			CouponData data = m_Coupon[i];

			// A new cell is created only when no cell exists yet at this position; otherwise the
			// existing one is reactivated and refilled.
			if(m_List.Count <= index) {
				// アイテムオブジェクト生成
				GameObject row_obj = Instantiate(m_Prefabs[0]) as GameObject;
				row_obj.transform.SetParent(m_Parent.transform, false);
				// The row object is named after the coupon's No.
				row_obj.name = data.No.ToString();
				CouponCell cell = row_obj.GetComponent<CouponCell>();
				// index is the cell's row position, which the cell passes back as rowIndex in
				// checkbox events.
				cell.SetData(index, data, m_CouponAtlas, m_IsApply);
				cell.onClick = OnClickCoupon;
				cell.onClickURL = OnClickURL;
				cell.onClickCode = OnClickCode;
				// Handlers are hooked only when a cell is created; reused cells keep the handlers
				// from their creation.
				cell.CheckBoxEvent += OnCheckBoxClick;	// 選択ボックスをタップした時の処理
				m_List.Add(cell);
			}
			else {
				m_List[index].gameObject.SetActive(true);
				m_List[index].SetData(index, data, m_CouponAtlas, m_IsApply);
			}

			index++;
		}

		// Cells past the shown count are hidden rather than destroyed, for example 10 cells and 4
		// coupons leaves 6 inactive.
		for(int i = index;i < m_List.Count;i++) {
			m_List[i].gameObject.SetActive(false);
		}


		// ページ表示位置を調整
		ToTop();
		// Only recorded; it does not change which rows were drawn.
		Page = page;
	}

	/// <summary>
	/// ページを削除する
	/// </summary>
	/// <returns>なし</returns>
	public void ClearPage() {
		// Returns early when no data was set.
		if(m_Coupon == null) return;


		// リリース
		for(int i = 0;i < m_List.Count;i++) {
			// Each cell releases its atlas before its object is destroyed.
			m_List[i].ReleaseAtlas();
		}

		// オブジェクト削除
		int total = m_Parent.transform.childCount;
		// Destroy is deferred to the end of the frame, so childCount and child indices stay valid
		// while this loop runs.
		for(int i = 0;i < total;i++) {
			if(m_Parent.transform.GetChild(i).gameObject.Equals(m_EmptyCell)) continue;
			GameObject.Destroy(m_Parent.transform.GetChild(i).gameObject);
		}

		// Emptied so the next SetPage creates fresh cells.
		m_List.Clear();
	}

	/// <summary>
	/// スクロールページを切り替える
	/// </summary>
	/// <param name="page">位置</param>
	public void ChangePage(int page) {
		// With LineMax 0 every cell is destroyed and rebuilt; otherwise SetPage reuses the
		// existing cells.
		if(LineMax == 0) {
			ClearPage();
		}

		SetPage(page);
	}

	/// <summary>
	/// リスト情報を設定する
	/// </summary>
	/// <param name="list">リスト情報</param>
	/// <param name="apply">交換済みか否か</param>
	public void InitList(object list, UIAtlas atlas, bool apply) {
		// The object must be a List<CouponData>; the as cast gives null for anything else.
		m_Coupon = list as List<CouponData>;
		m_CouponAtlas = atlas;
		m_IsApply = apply;

		// Resets the page but draws nothing; rows appear on the next OnEnable or ChangePage.
		Page = 0;
		if(LineMax == 0) {
			PageMax = 1;
		}
		else {
			// Ceiling division: 25 coupons over 10 lines gives 2 with remainder 5, so 3; 20 gives
			// exactly 2; an empty list gives 0.
			PageMax = m_Coupon.Count / LineMax;
			if(m_Coupon.Count % LineMax != 0) PageMax++;
		}
	}


	//==============================================
	// 継承メソッド
	//==============================================
	/// <summary>
	/// 開始処理
	/// </summary>
	/// <returns>なし</returns>
	private void Start() {
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	/// <returns>なし</returns>
	private void Update() {
	}

	/// <summary>
	/// 有効時イベント
	/// </summary>
	/// <returns>なし</returns>
	protected virtual void OnEnable() {
		string msg = "--";
		// Logs "--" when enabled before InitList.
		if(m_Coupon != null) msg = m_Coupon.Count.ToString();
		Debug.Log("Create CouponList : " + this.name + "[" + msg + "]");

		// Rebuilds the rows on every enable.
		SetPage(Page);

		if(onEnable != null) {onEnable(this);}
	}

	/// <summary>
	/// 無効時イベント
	/// </summary>
	/// <returns>なし</returns>
	private void OnDisable() {
		// Nothing to tear down when no cells were ever built.
		if(m_List == null) return;
		Debug.Log("Delete CouponList : " + this.name);


		// 削除
		if(LineMax == 0) {
			// Only with LineMax 0 are cells destroyed on disable; otherwise they are kept for
			// reuse.
			ClearPage();
		}
	}

	/// <summary>
	/// クーポン選択時イベント
	/// </summary>
	/// <returns>なし</returns>
	private void OnClickCoupon(int id) {
		Debug.Log("OnClickCoupon : " + id);
		// id is the coupon's No; ids not in the list are ignored.
		int index = m_Coupon.FindIndex(obj => obj.No == id);
		if(index < 0){return;}


		// ポップアップチェック
		if(m_IsPopup) {
			// A click while a popup is open is dropped.
			Debug.Log("Popup alive. [" + id + "]");
			return;
		}
		else {
			// Sets the gate and disables the back key; ClosePopup restores both.
			m_IsPopup = true;
			GlobalUIController.Instance.EnableBackKey = false;
		}


		// 有効ポイント取得
		int now = CouponSceneController.Instance.MyPoint;
		int point = m_Coupon[index].BasePoint;
		if(m_Coupon[index].IsDiscount) point = m_Coupon[index].DiscountPoint;


		// クーポン情報
		if(point > now && m_Coupon[index].Type == CouponData.CouponType.Get) {
			m_Current = null;
			m_Cost = 0;
			CreateErrorPopup(m_Coupon[index].Type, Solnelix.Models.CouponStatus.SOLNELIX_COUPON_ERROR_NOT_ENOUGH_POINT);
			return;
		}


		// m_Cost is kept for the later deduction once the get succeeds.
		m_Current = m_Coupon[index];
		m_Cost = point;


		// アイコン作成
		List<string> list_icon = null;
		List<NewCommonPopupIcons.EquipData> list_equip = null;

		// Icon data is built only for ok coupons and for possessed Acquire coupons; in other cases
		// both lists stay null and are passed on as null.
		switch(m_Current.State) {
		case CouponData.CouponState.ok:
			{
				switch(m_Current.ItemType) {
				// Equipment is shown from its ItemID; other items by icon name.
				case Solnelix.Models.GameItemType.Equipment:
					list_equip = new List<NewCommonPopupIcons.EquipData>();
					list_equip.Add(new NewCommonPopupIcons.EquipData(m_Current.ItemID));
					break;
				default:
					list_icon = new List<string>();
					list_icon.Add(m_Current.IconName);
					break;
				}
			}
			break;
		case CouponData.CouponState.possession:
			if(m_Current.Type == CouponData.CouponType.Acquire) {
				switch(m_Current.ItemType) {
				case Solnelix.Models.GameItemType.Equipment:
					list_equip = new List<NewCommonPopupIcons.EquipData>();
					list_equip.Add(new NewCommonPopupIcons.EquipData(m_Current.ItemID));
					break;
				default:
					list_icon = new List<string>();
					list_icon.Add(m_Current.IconName);
					break;
				}
			}
			break;
		default:
			break;
		}


		// ポップアップ
		Dictionary<string, UIAtlas> list_atlas = new Dictionary<string, UIAtlas>();
		Dictionary<string, object> list_param = new Dictionary<string, object>();

		// Acquire coupons open CreateMyStatePopup with Exchange as the number; other coupons open
		// CreateStatePopup with the point cost, except RoomItem, which passes Exchange.
		if(m_Current.Type == CouponData.CouponType.Acquire) {
			switch(m_Current.ItemType) {
            case Solnelix.Models.GameItemType.Equipment:
                CreateMyStatePopup(m_Current, m_Current.Exchange, 1, list_equip);
                break;
			case Solnelix.Models.GameItemType.YCoupon:
			case Solnelix.Models.GameItemType.Lottery:
				list_atlas.Add(ThumbAtlasName, m_CouponAtlas);
				list_param.Add("Atlas", list_atlas);
				list_param.Add("IconName", list_icon);

				// A possessed YCoupon or Lottery opens its shopping URL with no popup, so
				// ClosePopup(0) clears the gate at once.
				if(m_Current.State == CouponData.CouponState.possession) {	//買い物画面に飛ばす
					Shopping();
					ClosePopup(0);
				}
				else {
                    CreateMyStatePopup(m_Current, m_Current.Exchange, 1, list_param);
				}
				break;

			case Solnelix.Models.GameItemType.RoomItem:
				// RoomItem passes its ItemID as the popup's list object.
				CreateMyStatePopup(m_Current, m_Current.Exchange, 1, m_Current.ItemID);
				break;

			default:
				CreateMyStatePopup(m_Current, m_Current.Exchange, 1, list_icon);
				break;
			}
		}
		else {
			switch(m_Current.ItemType) {
			case Solnelix.Models.GameItemType.Equipment:
				CreateStatePopup(m_Current, point, 1, list_equip);
				break;
			case Solnelix.Models.GameItemType.YCoupon:
			case Solnelix.Models.GameItemType.Lottery:	// 宝くじ
				list_atlas.Add(ThumbAtlasName, m_CouponAtlas);
				list_param.Add("Atlas", list_atlas);
				list_param.Add("IconName", list_icon);
				CreateStatePopup(m_Current, point, 1, list_param);
				break;
			case Solnelix.Models.GameItemType.RoomItem:
				CreateStatePopup(m_Current, m_Current.Exchange, 1, m_Current.ItemID);
				break;
			default:
				CreateStatePopup(m_Current, point, 1, list_icon);
				break;
			}
		}
	}

	/// <summary>
	/// リンク選択時イベント
	/// </summary>
	/// <returns>なし</returns>
	private void OnClickURL(string url) {
		// Links are blocked while a popup is open.
		if(m_IsPopup) {
			Debug.Log("Popup alive. [OnClickURL]");
			return;
		}

		// The URL needs more than one character; null or one-character values do nothing, not even
		// the sound.
		if(url != null && url.Length > 1) {
			SoundManager.Instance.PlaySE("Sound/SE/se_window_pop", 1f, false);
			Application.OpenURL(url);
		}
	}

	/// <summary>
	/// コード選択時イベント
	/// </summary>
	/// <returns>なし</returns>
	private void OnClickCode(int id) {
		Debug.Log("OnClickCode : " + id);
		// id is the coupon's No; unknown ids are ignored.
		int index = m_Coupon.FindIndex(obj => obj.No == id);
		if(index < 0){return;}


		// ポップアップチェック
		if(m_IsPopup) {
			Debug.Log("Popup alive. [" + id + "]");
			return;
		}
		else {
			m_IsPopup = true;
			GlobalUIController.Instance.EnableBackKey = false;
		}


		// クーポン情報
		m_Current = m_Coupon[index];


		// データ引き継ぎ入力
		Action<int> callback = ClosePopup;

		// ClosePopup is passed as the callback so closing the entry popup clears the gate and
		// re-enables the back key.
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("Type", 1);
		param.Add("Code", m_Current.ExCode);
		param.Add("Callback", callback);

		PopUp.CreateDataMigEntryPopup(param);
	}


	/// <summary>
	/// 削除用のボックスにチェックが入ったときの処理
	/// </summary>
	/// <param name="rowIndex"></param>
	/// <param name="isChecked"></param>
	/// <returns>なし</returns>
	private void OnCheckBoxClick(int rowIndex, bool isChecked) {
		// rowIndex from the cell is used directly as an index into m_Coupon, which lines up
		// because rows start at coupon 0; out-of-range indices are ignored.
		int index = 0;
		index += rowIndex;
		if (index >= m_Coupon.Count) {
			return;
		}

		CouponData couponData = m_Coupon[index];
		// The flag is stored on the data so it survives cell reuse.
		couponData.IsChecked = isChecked;
		CouponSceneController.Instance.ModifyDeleteCoupon(isChecked, couponData);

		if (CheckLimitEvent != null) {
			// Listeners are told after every change whether the delete limit is reached.
			CheckLimitEvent(CouponSceneController.Instance.IsReachLimitDeleteNumber ? true : false);
		}
	}


	/// <summary>
	/// そのリストにあるクーポンをすべて選択する
	/// </summary>
	/// <param name="select"></param>
	/// <returns>なし</returns>
	public void CheckAll(bool select) {
		// ResetCheck updates the cell's box and OnCheckBoxClick updates the data; list position i
		// is the same row index SetPage gave each cell.
		for (int i = 0; i < m_List.Count; i++) {
			m_List[i].ResetCheck(select);
			OnCheckBoxClick(i, select);
		}
	}


	/// <summary>
	/// ポップアップ用ボタンを作成する
	/// </summary>
	private NewCommonPopupButton.ButtonInfo CreateButtons(CouponPopups.ButtonType type) {
		// Thin wrappers over CouponPopups.
		return CouponPopups.CreateButtons(type);
	}

	/// <summary>
	/// ポップアップ用タイトルを作成する
	/// </summary>
	private string GetTitle(CouponPopups.TitleType type) {
		return CouponPopups.GetTitle(type);
	}

	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
	private void ClosePopup(int index) {
		// The int argument is ignored; the signature only matches the Action<int> popup callbacks.
		m_IsPopup = false;
		GlobalUIController.Instance.EnableBackKey = true;
	}


	/// <summary>
	/// ポップアップを作成する
	/// </summary>
	private void CreateErrorPopup(CouponData.CouponType type, Solnelix.Models.CouponStatus status) {
		// NOT_ENOUGH_POINT clears m_Current and m_Cost, the other listed errors clear only
		// m_Current, and NO_ERROR keeps both; a status not listed creates no popup and leaves
		// m_IsPopup as it is.
		switch(status) {
		case Solnelix.Models.CouponStatus.SOLNELIX_COUPON_ERROR_NO_ERROR:
			CouponPopups.CreateError(type, status, ClosePopup);
			break;


		case Solnelix.Models.CouponStatus.SOLNELIX_COUPON_ERROR_NOT_ENOUGH_POINT:
			CouponPopups.CreateError(type, status, ClosePopup);

			m_Current = null;
			m_Cost = 0;
			break;

		case Solnelix.Models.CouponStatus.SOLNELIX_COUPON_ERROR_STOCKOUT:
		case Solnelix.Models.CouponStatus.SOLNELIX_COUPON_ERROR_ALREADY_HAVE:
		case Solnelix.Models.CouponStatus.SOLNELIX_COUPON_ERROR_GET_EXPIRATION:
		case Solnelix.Models.CouponStatus.SOLNELIX_COUPON_ERROR_USE_EXPIRATION:
		case Solnelix.Models.CouponStatus.SOLNELIX_COUPON_ERROR_NO_COUPON_ID:
		case Solnelix.Models.CouponStatus.SOLNELIX_COUPON_ERROR_ALREADY_USE:
		case Solnelix.Models.CouponStatus.SOLNELIX_COUPON_ERROR_ALREADY_DELETE:
		case Solnelix.Models.CouponStatus.SOLNELIX_COUPON_ERROR_NOT_EXPIRATION:
		case Solnelix.Models.CouponStatus.SOLNELIX_COUPON_ERROR_YCOUPON_TOKEN:
		case Solnelix.Models.CouponStatus.SOLNELIX_COUPON_ERROR_YSHOPPING:
			CouponPopups.CreateError(type, status, ClosePopup);

			m_Current = null;
			break;
		}
	}

	/// <summary>
	/// ポップアップを作成する
	/// </summary>
	public void CreateStatePopup(CouponData coupon, int num, int count, object list) {
		// The ok state gets CheckCurrentCoupon, which starts the get flow; possession, stockout
		// and expire clear m_Current and only close; any other state keeps ClosePopup.
		Action<int> callback = ClosePopup;
		switch(coupon.State) {
		case CouponData.CouponState.ok:
			callback = CheckCurrentCoupon;
			break;
		case CouponData.CouponState.possession:
		case CouponData.CouponState.stockout:
		case CouponData.CouponState.expire:
			m_Current = null;
			break;
		}

		CouponPopups.CreateGet(coupon, num, count, list, callback);
	}

	/// <summary>
	/// ポップアップを作成する
	/// </summary>
	public void CreateMyStatePopup(CouponData coupon, int num, int count, object list) {
		// ok and possession lead to UseCurrentCoupon; stockout and expire lead to
		// DeleteCurrentCoupon with m_Delete holding just this coupon.
		Action<int> callback = ClosePopup;
		switch(coupon.State) {
		case CouponData.CouponState.ok:
		case CouponData.CouponState.possession:
			callback = UseCurrentCoupon;
			break;
		case CouponData.CouponState.stockout:
		case CouponData.CouponState.expire:
			callback = DeleteCurrentCoupon;
			// Reset first, so any earlier batch is dropped and the list always holds only this
			// coupon.
			m_Delete = null;
			if(m_Delete == null) {
				m_Delete = new List<CouponData>();
				m_Delete.Add(coupon);
			}
			break;
		}

		CouponPopups.CreateMine(coupon, num, count, list, callback);
	}

	/// <summary>
	/// ポップアップを作成する
	/// </summary>
	private void CreateCouponGetPopup(CouponData data) {
		// ポイント計算
		int now = CouponSceneController.Instance.MyPoint;
		// Shows the balance after the cost, for example 500 minus 80 is 420; MyPoint itself is
		// updated later in GetCurrentCoupon.
		now -= m_Cost;

		// 表示
		Action<int> callback = ClosePopup;
		Dictionary<string, UIAtlas> atlases = new Dictionary<string, UIAtlas>();

		// Every branch uses GetCurrentCoupon; only YCoupon and Lottery also pass the coupon atlas.
		switch(m_Current.ItemType) {
		case Solnelix.Models.GameItemType.Equipment:
			callback = GetCurrentCoupon;
			break;

		case Solnelix.Models.GameItemType.YCoupon:
		case Solnelix.Models.GameItemType.Lottery:	// 宝くじ
			if(!atlases.ContainsKey(ThumbAtlasName)) {
				atlases.Add(ThumbAtlasName, m_CouponAtlas);
			}
			callback = GetCurrentCoupon;
			break;

		default:
			callback = GetCurrentCoupon;
			break;
		}
		CouponPopups.CreateDone(data, now, atlases, callback);



		// プロフィールリフレッシュ
		Solnelix.Models.ProfileModel.Instance.RefreshAsync();


		// ログ
		if(data.DebugData) return;
		// Debug data is not tracked; the event label is built from Unique.
		string label = string.Format("Coupon{0}", m_Current.Unique);
		MetapsAnalyticsScript.TrackEvent("Coupon", label, 1);
	}

	/// <summary>
	/// ポップアップを作成する
	/// </summary>
	private void CreateCouponDeletePopup(List<CouponData> data) {
		// ログ
		int point = 0;
		// Exchange is summed over all coupons, debug ones included, while tracking skips debug
		// ones.
		for(int i = 0;i < data.Count;i++) {
			point += data[i].Exchange;
			if(data[i].DebugData) continue;
			string label = string.Format("Coupon{0}Delete", data[i].Unique);
			MetapsAnalyticsScript.TrackEvent("Coupon", label, 1);
		}


		// 表示
		Dictionary<string, UIAtlas> atlases = new Dictionary<string, UIAtlas>();
		// The coupon atlas is added at most once, however many YCoupon or Lottery items are in the
		// batch.
		for(int i = 0;i < data.Count;i++) {
			switch(data[i].ItemType) {
			case Solnelix.Models.GameItemType.YCoupon:
			case Solnelix.Models.GameItemType.Lottery:	// 宝くじ
				if(!atlases.ContainsKey(ThumbAtlasName)) {
					atlases.Add(ThumbAtlasName, m_CouponAtlas);
				}
				break;
			case Solnelix.Models.GameItemType.Equipment:
			default:
				break;
			}
		}
		// Its callback, DeleteCurrentCouponConfirm, removes m_Current from m_Coupon, clears
		// m_Delete and closes the popup.
		CouponPopups.CreateDelete(data, point, atlases, DeleteCurrentCouponConfirm);
	}

	/// <summary>
	/// 削除確認ポップアップを作成する
	/// </summary>
	public void CreateCouponDeleteConfirmPopup(List<CouponData> data, Action callback) {
		// ポイント計算
		int point = 0;
		// Total shown in the confirm, for example Exchange values 30 and 20 give 50.
		for(int i = 0;i < data.Count;i++) {
			point += data[i].Exchange;
		}


		// 表示
		Dictionary<string, UIAtlas> atlases = new Dictionary<string, UIAtlas>();
		for(int i = 0;i < data.Count;i++) {
			switch(data[i].ItemType) {
			case Solnelix.Models.GameItemType.YCoupon:
			case Solnelix.Models.GameItemType.Lottery:	// 宝くじ
				if(!atlases.ContainsKey(ThumbAtlasName)) {
					atlases.Add(ThumbAtlasName, m_CouponAtlas);
				}
				break;
			case Solnelix.Models.GameItemType.Equipment:
			default:
				break;
			}
		}


		// 後の処理を保管しておく
		CouponPopups.CreateDeleteConfirm(data, point, atlases, DeleteCurrentCoupon);
		// DeleteCurrentCoupon, the popup's callback, reads m_Delete, so it must be set before a
		// button is pressed.
		m_Delete = data;
		onFinishDelete = callback;
	}

	/// <summary>
	/// クーポンのチェック
	/// </summary>
	private void CheckCurrentCoupon(int select) {
		// 0 is the confirm choice; the navigation shield blocks input while the get request runs.
		if(select == 0) {
			GlobalUIController.Instance.EnableNaviShield(true);
			StartCoroutine(ChangeCoupon(select));
		}
		else {
			ClosePopup(0);
		}
	}

	/// <summary>
	/// クーポンをゲットする
	/// </summary>
	private IEnumerator ChangeCoupon(int select) {
		// デバッグ
		if(m_Current.DebugData) {
			// Debug coupons skip the server: Range with ints excludes MAX, so a random status from
			// 0 to MAX-1 decides between an error popup and the success popup.
			int rnd = UnityEngine.Random.Range(0, (int)Solnelix.Models.CouponStatus.MAX);
			Solnelix.Models.CouponStatus st = (Solnelix.Models.CouponStatus)rnd;
			if(st != Solnelix.Models.CouponStatus.SOLNELIX_COUPON_ERROR_NO_ERROR) {
				GlobalUIController.Instance.EnableNaviShield(false);
				CreateErrorPopup(m_Current.Type, st);
			}
			else {
				GlobalUIController.Instance.EnableNaviShield(false);
				CreateCouponGetPopup(m_Current);

				// ログ
				Debug.Log("GetCouponGet done.");
			}
			yield break;
		}


		// 通信
		Beltelio.Operation<Solnelix.Models.CouponResult> req = null;
		// Equipment and YCoupon need a sign-in token; other items send an empty token.
		if(m_Current.ItemType == Solnelix.Models.GameItemType.Equipment || m_Current.ItemType == Solnelix.Models.GameItemType.YCoupon) {
			//y!ID連携
			bool isSingup = false;
			// A result of 0 starts sign-in and 2 refreshes the token; both set m_IsConnect so a
			// resume can end the wait.
			if(YConnectController.Instance.CheckSignUp() == 0) {
				m_IsConnect = true;
				isSingup = true;
				YConnectController.Instance.SignIn();	//サインインへ
			}
			else if(YConnectController.Instance.CheckSignUp() == 2) {
				// トークンのリフレッシュ処理を行う
				m_IsConnect = true;
				YConnectController.Instance.RefreshToken();
			}

			// Polls every 0.1 s until sign-in completes or m_IsConnect is cleared; when neither
			// branch above set m_IsConnect, the loop stops after the first wait if WaitSignIn is
			// still false.
			while(YConnectController.Instance.WaitSignIn() == false) {
				yield return new WaitForSeconds(0.1f);
				if(m_IsConnect == false) {
					Debug.Log("CouponList m_IsConnect");
					yield return new WaitForSeconds(0.1f);
					break;
				}
			}

			// 認証取得できたかどうかを調べる
			if(YConnectController.Instance.CheckSignUp() == 0) {
				Debug.Log("Check SignUp Break");

				// サインアウトへ
				YConnectController.Instance.Clear();
				GlobalUIController.Instance.EnableNaviShield(false);
				ClosePopup(0);
				yield break;
			}

			//引き継ぎ処理
			if(isSingup) {
				// Runs only when this call started a new sign-in.
				Solnelix.Models.TransferModel.Instance.SetTransfer(0, "dummy", 1);	//新規y!IDアクセストークンを設定
			}


			req = Solnelix.Models.CouponModel.Instance.GetCouponGet(m_Current.No, YConnectController.Instance.GetToken());

		}
		else {
			req = Solnelix.Models.CouponModel.Instance.GetCouponGet(m_Current.No, string.Empty);
		}


		// Polls the request every 0.1 s.
		while(!req.IsCompleted) {
			yield return new WaitForSeconds(0.1f);
		}


		// A failed request closes the popup with no message.
		if(!req.Success) {
			GlobalUIController.Instance.EnableNaviShield(false);
			ClosePopup(0);
			yield break;
		}

		int status = req.Result.status;
		// A token error also clears the account before the error popup is shown.
		if(status != (int)Solnelix.Models.CouponResult.ERROR.NONE) {
			GlobalUIController.Instance.EnableNaviShield(false);

			// 認証エラーだった場合はアカウント情報を削除する
			if(req.Result.ConvError() == (int)Solnelix.Models.CouponResult.ERROR.TOKEN) {
				YConnectController.Instance.Clear();
			}

			CouponPopups.CreateShoppingError((Solnelix.Models.CouponResult.ERROR)req.Result.ConvError(), ClosePopup);
			yield break;
		}

		// ポップアップ表示
		GlobalUIController.Instance.EnableNaviShield(false);
		CreateCouponGetPopup(m_Current);

		// ログ
		Debug.Log("GetCouponGet done.");
	}

	/// <summary>
	/// クーポンを取得する
	/// </summary>
	private void GetCurrentCoupon(int select) {
		// Matched by reference to the coupon picked in OnClickCoupon.
		int index = m_Coupon.FindIndex(obj => obj == m_Current);
		if(index < 0) {return;}


		// 在庫数を調整
		m_Coupon[index].State = CouponData.CouponState.possession;
		// The sprite name follows the enum name, giving "state_possession".
		m_Coupon[index].StateSprite = "state_" + m_Coupon[index].State;
		m_Coupon[index].GetDate = Solnelix.SessionContext.Current.ServerTime.Now;
		int stock = m_Coupon[index].Stock;
		// Only non-negative stock is decremented and floored at 0: 5 becomes 4, 0 stays 0, and
		// negative values are kept as they are.
		if(stock >= 0) {
			stock--;
			if(stock < 0) stock = 0;
		}
		m_Coupon[index].Stock = stock;


		// リスト更新
		int num = m_List.FindIndex(obj => obj.m_Data == m_Coupon[index]);
		// If no cell shows this coupon, the method returns before adding it to my coupons and
		// before deducting points.
		if(num < 0) return;
		CouponCell cell = m_List[num].GetComponent<CouponCell>();
		cell.SetData(m_List[num].m_Index, m_Coupon[index], m_CouponAtlas, m_IsApply);	//リスト更新


		// マイクーポンに追加
		CouponSceneController.Instance.AddMyCoupon(m_Coupon[index]);


		// ポイント計算
		int now = CouponSceneController.Instance.MyPoint;
		// Deducts the stored cost, for example 500 minus 80 gives 420.
		now -= m_Cost;
		CouponSceneController.Instance.UpdatePoint(now);


		// 演出を表示
		if(select == 1) {
			// Choice 1 also uses the coupon straight away.
			UseCurrentCoupon(select);
		}
		m_Complete.Begin(false);
		// The popup closes when the completion animation finishes.
		m_Complete.OnFinish = delegate {CatalogueFinish();};
	}
	void CatalogueFinish() {
		ClosePopup(0);
	}

	/// <summary>
	/// クーポンを使用する
	/// </summary>
	private void UseCurrentCoupon(int select) {
		// デバッグ
		if(m_Current.DebugData) {
			// Debug coupons pick a random status instead of calling the server.
			int rnd = UnityEngine.Random.Range(0, (int)Solnelix.Models.CouponStatus.MAX);
			Solnelix.Models.CouponStatus status = (Solnelix.Models.CouponStatus)rnd;
			if(status != Solnelix.Models.CouponStatus.SOLNELIX_COUPON_ERROR_NO_ERROR) {
				CreateErrorPopup(m_Current.Type, status);
			}
			else {
				// m_Current is cleared last because Shopping and SubMyCoupon still read it.
				m_Coupon.Remove(m_Current);
				ChangePage(0);
				if(onFinishDelete != null) onFinishDelete();

				switch(m_Current.ItemType) {
                case Solnelix.Models.GameItemType.Equipment:
                    break;
				case Solnelix.Models.GameItemType.YCoupon:
					Shopping();
					break;
				case Solnelix.Models.GameItemType.Lottery:
					Shopping();
					break;
				default:
					break;
				}

				CouponSceneController.Instance.SubMyCoupon(m_Current);

				m_Current = null;
			}

			// Closes the popup whatever the random outcome.
			ClosePopup(0);

			// ログ
			Debug.Log("CouponUse done.");
			return;
		}


		// 通信
		GlobalUIController.Instance.EnableNaviShield(true);
		// The status is cast to CouponStatus for the error popup; OnCompleted closes the popup in
		// every case and lowers the shield when the request failed.
		Solnelix.Models.CouponModel.Instance.CouponUse(m_Current.No).ContinueWith(result => {
			GlobalUIController.Instance.EnableNaviShield(false);

			int status = result.Result.status;
			if(status != (int)Solnelix.Models.CouponResult.ERROR.NONE) {
				CreateErrorPopup(m_Current.Type, (Solnelix.Models.CouponStatus)status);
			}
			else {
				m_Coupon.Remove(m_Current);
				ChangePage(0);
				if(onFinishDelete != null) onFinishDelete();

				switch(m_Current.ItemType) {
                case Solnelix.Models.GameItemType.Equipment:
                    break;
				case Solnelix.Models.GameItemType.YCoupon:
					Shopping();
					break;
				case Solnelix.Models.GameItemType.Lottery:
					Shopping();
					break;
				default:
					break;
				}

				CouponSceneController.Instance.SubMyCoupon(m_Current);


				// Tracked only for real coupons; the debug branch logs nothing.
				string label = string.Format("Coupon{0}Use", m_Current.Unique);
				MetapsAnalyticsScript.TrackEvent("Coupon", label, 1);

				m_Current = null;
			}
		}).OnCompleted(result => {
			if(!result.Success) {
				GlobalUIController.Instance.EnableNaviShield(false);
			}
			ClosePopup(0);


			// ログ
			Debug.Log("CouponUse done.");
		});
	}

	/// <summary>
	/// 選択したクーポンを削除する
	/// </summary>
	private void DeleteCurrentCoupon(int select) {
		// Nothing happens without a pending deletion.
		if(m_Delete == null) return;

		// ポップアップ表示
		if(select == 0) {
			GlobalUIController.Instance.EnableNaviShield(true);

			// Sends the No of every coupon in m_Delete.
			int[] ids = new int[m_Delete.Count];
			for(int i = 0;i < m_Delete.Count;i++) {
				ids[i] = m_Delete[i].No;
			}


			List<CouponData> done = new List<CouponData>();
			Solnelix.Models.CouponModel.Instance.CouponDelete(ids).ContinueWith(result => {
				GlobalUIController.Instance.EnableNaviShield(false);
                List<Solnelix.Models.CouponDeleteResult> list = result.Result.deleted;


				Solnelix.Models.CouponStatus error = Solnelix.Models.CouponStatus.SOLNELIX_COUPON_ERROR_NO_ERROR;
				for(int i = 0;i < list.Count;i++) {
					// Returned entries are matched by id; unknown ids are skipped, successes go to
					// done, the three listed errors keep the last one seen, and other statuses are
					// ignored.
					int temp = m_Delete.FindIndex(obj => obj.No == list[i].id);
					if(temp < 0) continue;
					switch((Solnelix.Models.CouponStatus)list[i].status) {
					case Solnelix.Models.CouponStatus.SOLNELIX_COUPON_ERROR_NO_ERROR:
						done.Add(m_Delete[temp]);
						break;

					case Solnelix.Models.CouponStatus.SOLNELIX_COUPON_ERROR_ALREADY_USE:
					case Solnelix.Models.CouponStatus.SOLNELIX_COUPON_ERROR_ALREADY_DELETE:
					case Solnelix.Models.CouponStatus.SOLNELIX_COUPON_ERROR_NOT_EXPIRATION:
						error = (Solnelix.Models.CouponStatus)list[i].status;
						break;
					}
				}


				// 削除完了
				if(list.Count == 0) {
					string title = CouponPopups.GetTitle(CouponPopups.TitleType.CouponDelete);
                    PopUp.CreateNewCommonPrompt(title, "クーポンが削除できませんでした。", null, null, false);
				}
				else if(error == Solnelix.Models.CouponStatus.SOLNELIX_COUPON_ERROR_NO_ERROR) {
					CreateCouponDeletePopup(done);
				}
				else {
					CreateErrorPopup(m_Delete[0].Type, error);
				}
			}).OnCompleted(result => {
				// A failed request lowers the shield and closes the popup.
				if(!result.Success) {
					GlobalUIController.Instance.EnableNaviShield(false);
					ClosePopup(0);
				}


				// ログ
				Debug.Log("CouponDelete done. [" + done.Count + "/" + m_Delete.Count + "]");
			});
		}
		else {
			ClosePopup(0);
		}
	}

	/// <summary>
	/// クーポンを削除する
	/// </summary>
	private void DeleteCurrentCouponConfirm(int select) {
		// Removes only m_Current; the select value is ignored.
		m_Coupon.Remove(m_Current);
		ChangePage(0);

		m_Current = null;
		m_Delete = null;
		if(onFinishDelete != null) onFinishDelete();
		ClosePopup(0);
	}

	/// <summary>
	/// 買い物画面に遷移する
	/// </summary>
	private void Shopping() {
		// デフォルトURL取得
		string url = Solnelix.SR.WebSite;
		// Falls back to the default web site unless the current coupon is a YCoupon or Lottery
		// with a non-null URL.
		if(m_Current != null) {
			if(m_Current.URL != null) {
				switch(m_Current.ItemType) {
				case Solnelix.Models.GameItemType.YCoupon:
					url = m_Current.URL;
					break;
				case Solnelix.Models.GameItemType.Lottery:
					url = m_Current.URL;
					break;
				}
			}
		}

		Application.OpenURL(url);
	}


	/// <summary>
	/// アトラスの解放を行う
	/// </summary>
	/// <returns>なし</returns>
	public void ReleaseAtlas() {
		// Cells release first; then only the reference to the atlas is dropped.
		if(m_List == null) return;

		for(int i = 0;i < m_List.Count;i++) {
			m_List[i].ReleaseAtlas();
		}
		m_CouponAtlas = null;
	}


	/// <summary>
	/// アプリのポーズ状態が変更になったときの処理
	/// </summary>
	public void OnApplicationPause(bool b) {
		Debug.Log("CouponList OnApplicationPause");
		// Unity calls this with false when the app resumes, for example after returning from an
		// external sign-in; clearing m_IsConnect ends ChangeCoupon's wait loop.
		if(b == false) {
			m_IsConnect = false;
		}
	}

	/// <summary>
	/// アプリのフォーカスが変更になったときの処理
	/// </summary>
	public void OnApplicationFocus(bool b) {
	}
}
