/*
 * Supplies a table view with one row per paint, each row holding that paint's pieces grouped by
 * paint id from the game database. When the send-gift page is the entrance, a gift-type row sits
 * at index 0 and every piece row shifts down by one. Row count, height and cell lookup all account
 * for that offset. Row height grows with the number of four-wide lines of pieces. Start loads the
 * groups before assigning the data source and reloading, because every callback indexes the group
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using Solnelix.Models;
using ZendeTra;
using System.Linq;
using Beltelio.Data;

public class PieceTableViewController : MonoBehaviour, IUITableViewDataSource
{

		#region SerializeField

		[SerializeField] private UITableView _tableView;
		[SerializeField] private GameObject _prefabTableViewCell;
		[SerializeField] private GameObject _prefabGiftTypeCell;
		[SerializeField] private GameObject _scrollBarGameObject;
		[SerializeField] private bool _isCellTouchable;

		#endregion

		#region Private field

		private const string CELL_INDENTIFIER = "PieceCellIndentifier";
		/// <summary>
		/// Piece groups keyed by paint id, filled by LoadData; null until Start has run.
		/// </summary>
		private List<IGrouping<int,PaintPieceData>> _peiceDataGroupList;
		#endregion

		#region Public Methods
		#region IUITableViewDataSource implementation

		UITableViewCell IUITableViewDataSource.CellForRowAtIndexInTableView (UITableView tableView, int rowIndex)
		{
		UITableViewCell cell = null;

		if (FromType() == BasicGiftData.EnteranceType.FromSendGiftPage) {
			if (rowIndex == 0) {
				// Row 0 on the send-gift page is the gift-type cell and receives no data.
				cell = tableView.AttachCellWithReuseIndentifier (_prefabGiftTypeCell);
			
			} else {
				
				
				// Reuses a piece cell by identifier, or attaches a new one from the prefab when
				// none is free.
				cell = tableView.DequeueReusableCellWithIndentifier (CELL_INDENTIFIER);
				if (cell == null) {
					cell = tableView.AttachCellWithReuseIndentifier (_prefabTableViewCell, CELL_INDENTIFIER);
				}
			
				// Subtracting one skips the gift-type row, so row 1 shows group 0.
				IGrouping<int,PaintPieceData> list = _peiceDataGroupList [rowIndex-1];
				cell.GetComponent<PieceCellController> ().UpdateCellData (list, _isCellTouchable);

			}
		} else {
			cell = tableView.DequeueReusableCellWithIndentifier (CELL_INDENTIFIER);
			if (cell == null) {
				cell = tableView.AttachCellWithReuseIndentifier (_prefabTableViewCell, CELL_INDENTIFIER);
			}
			
			IGrouping<int,PaintPieceData> list = _peiceDataGroupList [rowIndex];
			cell.GetComponent<PieceCellController> ().UpdateCellData (list, _isCellTouchable);
		}

		return cell;

	}

	int IUITableViewDataSource.NumberOfRowsInTableView (UITableView tableView)
		{
			if (FromType() == BasicGiftData.EnteranceType.FromSendGiftPage) {
				return _peiceDataGroupList.Count + 1;
			} else {
				return _peiceDataGroupList.Count;
			}
	}

	float IUITableViewDataSource.HeightForRowInTableView (UITableView tableView, int rowIndex)
		{
			if (FromType() == BasicGiftData.EnteranceType.FromSendGiftPage) {
				if (rowIndex == 0) {
					// Fixed height of the gift-type row.
					return 76f;
				}
		
				int link_cloth_len = _peiceDataGroupList[rowIndex-1].ToList().Count;
				
				var height = 150.0f;
				// Four pieces per line at 150 each: 9 pieces give ceil(2.25) = 3 lines, or 450,
				// plus 90 of fixed space, making 540.
				var blockHeight = Mathf.CeilToInt(link_cloth_len /4.0f) * height;
				
				return blockHeight + 50 + 40;

			} else {
				int link_cloth_len = _peiceDataGroupList[rowIndex].ToList().Count;
				
				var height = 150.0f;
				var blockHeight = Mathf.CeilToInt(link_cloth_len /4.0f) * height;				
				return blockHeight + 50 + 40;
			}

		}
		


		void IUITableViewDataSource.CellForRowWillBeKilled (UITableView tableView, int rowIndex)
		{

		}

		void IUITableViewDataSource.UpdateCell (UITableViewCell cell, int rowIndex)
		{
		}

		#endregion





		protected virtual void LoadData () {
			var paintPieceList = GameDb.From<PaintPieceData> ()
				.GroupBy (p => p.PaintData.Id);
			
			// Materialised as a list so rows can address groups by position.
			_peiceDataGroupList = paintPieceList.ToList ();


		}

		protected virtual void Start () {
			
			LoadData();
			// The data source is assigned only after LoadData, so the first reload already has the
			// groups.
			_tableView.DataSource=this;

			_tableView.ReloadData();
		}

		/// <summary>
		/// Shows or hides the table together with its scroll bar, which is a separate object.
		/// </summary>
		public void SetIsVisible(bool isVisible)
		{
			gameObject.SetActive(isVisible);
			_scrollBarGameObject.SetActive(isVisible);
		}

		/// <summary>
		/// LoadData is not run again, so the same groups are redrawn and each cell re-reads its
		/// piece's current progress.
		/// </summary>
		public void ReloadData()
		{
			_tableView.ReloadData();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Same lookup as PieceController.OnClick: the first live page among MyItemAndPiecePage,
		/// SendGiftPage and WantedItemPopup decides, defaulting to FromMyItem.
		/// </summary>
		private BasicGiftData.EnteranceType FromType() {
		BasicGiftData.EnteranceType enteranceType = BasicGiftData.EnteranceType.FromMyItem;
		if (MyItemAndPiecePage.Instance != null) {//自分のアイテム
			enteranceType = MyItemAndPiecePage.Instance.EnteranceType;
		} else if (SendGiftPage.Instance != null) {//プレゼント
			enteranceType = SendGiftPage.Instance.EnteranceType;
		} else if (WantedItemPopup.Instance != null) {//欲しい
            enteranceType = WantedItemPopup.Instance.EnteranceType;
		}

		return enteranceType;
		}

		#endregion
	
}
