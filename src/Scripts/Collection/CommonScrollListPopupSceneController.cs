/*
 * A reusable popup that fills a list with one kind of cell. The kind comes from the "Type" entry
 * of the OnSet dictionary, which also supplies "Title", "List", "Finished" and "Callback". Type is
 * cast to CellType to pick the builder, and the same number indexes m_ListPrefab, so the prefab
 * order must match the enum order. Cells report picks through OnSelected or OnSelectedIndex, which
 * pass the choice to the caller once, start the close animation and clear the cancel flag. When
 * the close tween completes, Finished receives that flag. Open and close animations differ by cell
 * type.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Beltelio.UI;
using System;
using Teldanor;
using Solnelix;
using Solnelix.Models;
using ZendeTra;

/// <summary>
/// 共用スクロールリストポップアップ
/// </summary>
public class CommonScrollListPopupSceneController : PopupBase 
{
	/// <summary>
	/// Each value is also the index into m_ListPrefab: Partner 0, CouponLog 1, up to
	/// GachaChasissList 5.
	/// </summary>
	public enum CellType {
		Partner,
		CouponLog,
		TitleMenu,
		Circle,
		MyRoomNice,
		GachaChasissList,
	}
	#region Members

	[SerializeField]
	protected GameObject m_Base;

	[SerializeField]
	protected Camera m_Camera;

	[SerializeField]
	protected UILabel m_Title;

	[SerializeField]
	protected UIPrefabReference m_ListPrefab;

	[SerializeField]
	protected GameObject m_Parent;

	/// <summary>
	/// Called after closing with true when the popup closed through back, and false after a
	/// selection.
	/// </summary>
	private Action<bool> OnFinished;
	private bool m_Cancel;
	/// <summary>
	/// Guards against double selection, so only the first pick is reported.
	/// </summary>
	private bool m_Selected;
	private CellType m_CellType;

	private Action<PartnerData> OnSelect;
	/// <summary>
	/// Only the TitleMenu and GachaChasissList builders set this.
	/// </summary>
	private Action<int> OnSelectIndex;
	#endregion

	public static FriendListPage Instance {get; private set;}

	public List<PartnerData> FriendDataList { get; private set;}
	#region Methods/

	/// <summary>
	/// Configure the specified baseCameraDepth and position.
	/// </summary>
	/// <param name="baseCameraDepth">Base camera depth.</param>
	/// <param name="position">Position.</param>
	public override void Config( int baseCameraDepth, Vector3 position )
	{
		m_Camera.depth += baseCameraDepth;
		this.gameObject.transform.localPosition = position;
	}
	
	/// <summary>
	/// Raises the set event.
	/// </summary>
	/// <param name="data">Data.</param>
	public override void OnSet( object data )
	{
		m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
		// The previous back-key state is saved for the close callbacks, and the key stays disabled
		// while the popup is open.
		GlobalUIController.Instance.EnableBackKey = false;

		var decodedData = data as Dictionary<string, object>;
		var title = decodedData ["Title"] as string;
		// "Type" must hold a boxed int. Otherwise this is null and .Value below throws.
		var type = decodedData ["Type"] as int?;
		var finished = decodedData ["Finished"] as Action<bool>;
		// Only Partner uses this delegate type. The TitleMenu and Gacha builders read the same key
		// as Action<int>, so for those types this cast yields null.
		var callback = decodedData ["Callback"] as Action<PartnerData>;

		m_Title.text = title;
		m_CellType = (CellType)type.Value;
		// type.Value goes to each builder as the prefab index.
		switch (m_CellType) {
		case CellType.Partner:
			CreatePartner(type.Value, data);
			break;
		case CellType.CouponLog:
			CreateCouponLog(type.Value, data);
			break;
		case CellType.TitleMenu:
			CreateTitleMenu(type.Value, data);
			break;
		case CellType.Circle:
			CreateCircleNewsList(type.Value, data);
			break;
		case CellType.MyRoomNice:
			CreateMyRoomNiceList(type.Value, data);
			break;
		case CellType.GachaChasissList:
			CreateGachaChasissList(type.Value, data);
			break;
		}
		OnSelect = callback;
		OnFinished = finished;
		// Starts as cancelled, and only a selection clears it.
		m_Cancel = true;
		m_Selected = false;
	}
	
	/// <summary>
	/// Initialize
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize ();
	}
	
	/// <summary>
	/// Start callback
	/// </summary>
	void Start()
	{
		// TitleMenu scales m_Base in from 20%, while the other types leave it in place and only
		// play a sound.
		switch (m_CellType) {
		case CellType.TitleMenu:
			SoundManager.Instance.PlaySE ("Sound/SE/se_window_pop");
			m_Base.transform.localScale = new Vector3 (0.2f, 0.2f, 1f);
			HOTween.To (m_Base.transform, 0.3f, new TweenParms ().Prop ("localScale", Vector3.one).Ease (EaseType.EaseOutBack));
			break;
		case CellType.CouponLog:
			SoundManager.Instance.PlaySE ("Sound/SE/se_window_pop");
			break;
		case CellType.Circle:
			// Asks the UITable to lay out the cells added in OnSet again.
			m_Parent.GetComponent<UITable>().repositionNow = true;
			SoundManager.Instance.PlaySE( "Sound/SE/se_window_slide" );
			break;
		default:
			SoundManager.Instance.PlaySE( "Sound/SE/se_window_slide" );
			break;
		}

	}
	
	/// <summary>
	/// Raises the back tap event.
	/// </summary>
	public void OnBackTap()
	{
		SoundManager.Instance.PlaySE( "Sound/SE/se_btn_cancel" );
		// TitleMenu shrinks to nothing. Every other type slides m_Base out to x = -1000, and then
		// Close and OnFinished run.
		switch (m_CellType) {
		case CellType.TitleMenu:
			HOTween.To (m_Base.transform, 0.3f, new TweenParms ().Prop ("localScale", Vector3.zero).Ease (EaseType.EaseInBack).OnComplete (() => {
				Close (CloseType.Ok);
				GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
				if (OnFinished != null) {
					OnFinished (m_Cancel);
				}
			}));
			break;
		default:
			HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop ("localPosition", new Vector3 (-1000f, 0f, 0f)).Ease (EaseType.EaseInBack).OnComplete( () => {
				Close( CloseType.Ok );
				GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
				if (OnFinished != null) {
					OnFinished (m_Cancel);
				}
			} ) );
			break;
		}
	}

	/// <summary>
	/// クリック時の処理
	/// </summary>
	/// <param name="index">Index.</param>
	public void OnSelectedIndex(int index)
	{
		// Taps that arrive during the close animation are ignored.
		if (m_Selected) {
			return;
		}
		m_Selected = true;
		if (OnSelectIndex != null) {
			OnSelectIndex (index);
		}

		OnBackTap ();

		// Clearing this after OnBackTap still works, because OnFinished runs later in the tween's
		// completion and sees false.
		m_Cancel = false;
	}
	/// <summary>
	/// 君とのチャット
	/// </summary>
	/// <param name="data">Data.</param>
	private void CreatePartner(int no, object data)
	{
		var decodedData = data as Dictionary<string, object>;
		var list = decodedData ["List"] as List<PartnerData>;
		// Kept on the instance even when it is null, in which case no cells are built.
		FriendDataList = list;
		
		if (FriendDataList == null) {
			return;
		}
		
		int size = FriendDataList.Count;
		for(int i = 0; i < size; i++) {
			var prefab = Instantiate( m_ListPrefab[no] ) as GameObject;
			prefab.transform.SetParent( m_Parent.transform, false);
			
			var cell = prefab.GetComponent<PartnerCellController>();
			cell.UpdateCellData( FriendDataList[i] );
			// Each partner cell reports its click back into OnSelected.
			cell.OnSelected = OnSelected;
		}		
	}

	/// <summary>
	/// Follows the same once-only pattern as OnSelectedIndex, but passes the PartnerData to
	/// OnSelect.
	/// </summary>
	public void OnSelected(PartnerData data)
	{
		if (m_Selected) {
			return;
		}
		m_Selected = true;
		if (OnSelect != null) {
			OnSelect (data);
		}
		
		OnBackTap ();
		
		m_Cancel = false;
	}
	/// <summary>
	/// クーポンリスト
	/// </summary>
	/// <param name="no">No.</param>
	/// <param name="data">Data.</param>
	private void CreateCouponLog(int no, object data)
	{
		var decodedData = data as Dictionary<string, object>;
		var list = decodedData ["List"] as List<CouponData>;

		if (list == null) {
			return;
		}
		
		int size = list.Count;
		for(int i = 0; i < size; i++) {
			var prefab = Instantiate( m_ListPrefab[no] ) as GameObject;
			prefab.transform.SetParent( m_Parent.transform, false);
			
			var cell = prefab.GetComponent<CouponLogCellController>();
			// Each coupon row shows only its title and date.
			cell.SetData( list[i].Title, list[i].GetDate );
		}		
	}
	/// <summary>
	/// 肩書
	/// </summary>
	/// <param name="no">No.</param>
	/// <param name="data">Data.</param>
	private void CreateTitleMenu(int no, object data)
	{
		var decodedData = data as Dictionary<string, object>;
		var list = decodedData ["List"] as List<string>;
		
		if (list == null) {
			return;
		}

		var callback = decodedData ["Callback"] as Action<int>;
		
		int size = list.Count;
		for(int i = 0; i < size; i++) {
			var prefab = Instantiate( m_ListPrefab[no] ) as GameObject;
			prefab.transform.SetParent( m_Parent.transform, false);
			
			var cell = prefab.GetComponent<TitleMenuCellController>();
			// Each row gets its list index, so tapping the third entry reports 2 through
			// OnSelectedIndex.
			cell.SetData( i, list[i] );
			cell.OnClickMenu = OnSelectedIndex;
		}	
		// The caller's Action<int> that OnSelectedIndex forwards to.
		OnSelectIndex = callback;
	}
	/// <summary>
	/// サークルニュースリスト
	/// </summary>
	/// <param name="data">Data.</param>
	private void CreateCircleNewsList(int no, object data)
	{
		var decodedData = data as Dictionary<string, object>;
		var list = decodedData ["List"] as List<Solnelix.Models.CircleModel.CircleNewsContentData>;
		for (int i = 0; i < list.Count; i++) {
			var newDate = list[i];
			// AddChild instantiates the prefab under m_Parent.
			var prefab = NGUITools.AddChild(m_Parent, m_ListPrefab[no] as GameObject);
			
			var cell = prefab.GetComponent<CircleNewsCellController>();
			cell.SetUp(newDate);
		}
		// Repositions the table once all news cells exist.
		m_Parent.GetComponent<UITable>().repositionNow = true;

	}
	/// <summary>
	/// 拍手リスト
	/// </summary>
	/// <param name="no">No.</param>
	/// <param name="data">Data.</param>
	private void CreateMyRoomNiceList(int no, object data)
	{
		var decodedData = data as Dictionary<string, object>;
		var list = decodedData ["List"] as List<Solnelix.Models.FurnitureModel.NiceHistoryResult>;
		
		if (list == null) {
			return;
		}
		
		int size = list.Count;
		for(int i = 0; i < size; i++) {
			var prefab = Instantiate( m_ListPrefab[no] ) as GameObject;
			prefab.transform.SetParent( m_Parent.transform, false);			
			var cell = prefab.GetComponent<MyRoomNiceHistoryCellController>();
			cell.UpdateCellData( list[i] );
		}	
	}
	/// <summary>
	/// ガチャ大会シャシリスト
	/// </summary>
	/// <param name="no">No.</param>
	/// <param name="data">Data.</param>
	private void CreateGachaChasissList(int no, object data)
	{
		var decodedData = data as Dictionary<string, object>;
		var list = decodedData ["List"] as List<GachaTypeItemController>;
		var callback = decodedData ["Callback"] as Action<int>;
		
		if (list == null) {
			return;
		}
		
		int size = list.Count;
		for(int i = 0; i < size; i++) {
			var prefab = Instantiate( m_ListPrefab[no] ) as GameObject;
			prefab.transform.SetParent( m_Parent.transform, false);
			
			var cell = prefab.GetComponent<GachaChasissListBannerController>();
			// Banners call OnSelectedIndex, so their picks pass through the same once-only guard.
			cell.Init( list[i], OnSelectedIndex);
		}	
		OnSelectIndex = callback;
	}
	#endregion

}
