/*
 * Fills a UITableView with rows built from a list of GiftBoxData. ReloadData stores the list,
 * registers this component as the table's data source and asks the table to reload. The table then
 * calls back for the row count, a fixed row height of 126 and each row's cell, which is filled
 * from the list entry at that row index.
 */
using System.Collections.Generic;
using UnityEngine;
using ZendeTra;

public class GiftItemTableView : MonoBehaviour, IUITableViewDataSource
{
	[SerializeField]
	protected GameObject	_prefabTableViewCell;
	[SerializeField]
	protected UITableView	_tableView;

	List<GiftBoxData> _giftItemList;
	
#region IUITableViewDataSource

	UITableViewCell															
	IUITableViewDataSource.CellForRowAtIndexInTableView (
		UITableView tableView, int rowIndex)
	{
		UITableViewCell cell = tableView.DequeueReusableCellWithIndentifier ("GiftItemCellIndentifier");
		
		// When no idle cell has this identifier, a new cell is attached from the prefab, so cells
		// are created only as the table needs them.
		if( cell == null ) {
			cell = tableView.AttachCellWithReuseIndentifier(_prefabTableViewCell, "GiftItemCellIndentifier");
		}

		GiftBoxData giftItem = _giftItemList[rowIndex];
		cell.GetComponent<GiftItemCellController>().UpdateCellData(giftItem);
		
		return cell;
	}

	int 
	IUITableViewDataSource.NumberOfRowsInTableView (
		UITableView tableView)
	{
		// The list is assigned only in ReloadData, so the table must not ask for rows before that
		// call.
		return _giftItemList.Count;
	}

	float
	IUITableViewDataSource.HeightForRowInTableView (
		UITableView tableView, int rowIndex)
	{
		return 126f;
	}

	void
	IUITableViewDataSource.CellForRowWillBeKilled (
		UITableView tableView, int rowIndex)
	{
	}

	void
	IUITableViewDataSource.UpdateCell (
		UITableViewCell cell, int rowIndex)
	{
	}

#endregion

	void Start ()
	{
	}

	public void ReloadData(List<GiftBoxData> giftItemList)
	{
		_giftItemList 		= giftItemList;
		_tableView.DataSource = this;
		_tableView.ReloadData ();
	}
}
