/*
 * Table data source for the partner list. It reads rows from the FriendDataList of
 * CommonScrollListPopupSceneController.Instance. Becoming visible triggers a reload. The first
 * reload registers this object as data source and generates avatar photos asynchronously before
 * reloading the table, and later reloads go straight to the table. There is one extra row beyond
 * the list, and an empty list gives two rows with their own heights.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Table view controller.
/// </summary>
public class PartnerTableViewController : FriendTableViewBasicController 
{
	public PartnerTableViewController() {
	}
	
	/// <summary>
	/// Raises the start event.
	/// </summary>
	protected override void Start() {
	}
	
	public override void SetIsVisible(bool isVisible)
	{
		base.SetIsVisible(isVisible);
		if(isVisible) ReloadData();
	}
	
	public void ReloadData()
	{
		// Does nothing while the game object is inactive.
		if (gameObject.activeSelf) {
			
			if (_tableView.DataSource == null) {
				
				// Setting the data source first means this branch runs only on the first reload.
				_tableView.DataSource = this;
				
				AsyncGenerateAvatarPhotos<PartnerCellController, FriendData>(
					CommonScrollListPopupSceneController.Instance.FriendDataList.Count, 
					CommonScrollListPopupSceneController.Instance.FriendDataList.Count, 
					CommonScrollListPopupSceneController.Instance.FriendDataList,
					() => {
						_tableView.ReloadData();
					}
					);
			}else {
				_tableView.ReloadData();
			}
		}
	}
	
	private void AfterAnimate()
	{
	}
	
	#region UITableView dataSource
	
	protected override UITableViewCell CellForRowAtIndexInTableViewControl(UITableView tableView, int rowIndex)
	{
		UITableViewCell cell = null;
		// Row indexes with no list entry, such as the extra last row, return a null cell.
		if (CommonScrollListPopupSceneController.Instance.FriendDataList.Count != 0) {
			if (rowIndex < CommonScrollListPopupSceneController.Instance.FriendDataList.Count) {
				cell = tableView.DequeueReusableCellWithIndentifier( "PartnerCellIndentifier" );
				
				if( cell == null ) {
					cell = tableView.AttachCellWithReuseIndentifier( _prefabTableViewCell, "PartnerCellIndentifier" );
				}
				
				var data = CommonScrollListPopupSceneController.Instance.FriendDataList [rowIndex] as PartnerData;
				cell.GetComponent<PartnerCellController> ().UpdateCellData (data);
			} 
		}
		return cell;
	}
	
	protected override int NumberOfRowsInTableViewControl(UITableView tableView)
	{
		// Five partners give 6 rows, and an empty list gives 2.
		if (CommonScrollListPopupSceneController.Instance.FriendDataList.Count == 0) {
			return 2;
		}

		return CommonScrollListPopupSceneController.Instance.FriendDataList.Count + 1;
	}
	
	protected override float HeightForRowInTableViewControl(UITableView tableView, int rowIndex)
	{
		// With an empty list, row 0 is 160 high and the other rows 220. Otherwise every row is
		// 130.
		if (CommonScrollListPopupSceneController.Instance.FriendDataList.Count == 0) {
			if( rowIndex != 0 )
				return 220f;
			
			return 160f;
		}else
			return 130f;
	}
	
	protected override void CellForRowWillBeKilledControl(UITableView tableView, int rowIndex) {
		if (CommonScrollListPopupSceneController.Instance.FriendDataList.Count == 0) {
			//空リストの場合は下記実行しない。
			return;
		}
		
		var cell = tableView.CellForRow(rowIndex + 1);
		if( cell != null && cell.GetComponent<PartnerCellController>() != null )
		{
		}
	}
	
	#endregion
	
	protected override void DidSelectedRowAtIndexInTableViewControl(UITableView tableView, int rowIndex)
	{
		Debug.Log ("Get cell " + rowIndex + " touched event!");
	}
}
