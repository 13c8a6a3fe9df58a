/*
 * Supplies rows to a UITableView from a list of GoodData by implementing IUITableViewDataSource
 * explicitly, with each interface member only forwarding to a protected virtual method that
 * subclasses can override. The base versions build no cell, give a fixed row height and do nothing
 * on update or removal. The row count reads _goodDataList, so the list must be assigned before the
 * table asks for it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopTableViewController : MonoBehaviour,IUITableViewDataSource 
{
	#region SerializeField

	[SerializeField]
	protected UITableView _tableView;
	[SerializeField]
	protected GameObject _prefabTableViewCell;

	#endregion
	#region Protected Member

	/// <summary>
	/// Must be set before the table queries its row count; while it is null,
	/// NumberOfRowsInTableViewControl throws.
	/// </summary>
	protected List<GoodData> _goodDataList;

	#endregion

    #region Public Member

    /// <summary>
    /// Because these members are explicit, callers reach them only through the interface, and
    /// subclasses change behaviour through the Control methods instead.
    /// </summary>
    UITableViewCell IUITableViewDataSource.CellForRowAtIndexInTableView(UITableView tableView, int rowIndex)
	{
		return CellForRowAtIndexInTableViewControl(tableView, rowIndex);
	}

	int IUITableViewDataSource.NumberOfRowsInTableView(UITableView tableView)
	{
		return NumberOfRowsInTableViewControl(tableView);
	}

	float IUITableViewDataSource.HeightForRowInTableView(UITableView tableView, int rowIndex)
	{
        return HeightForRowInTableViewControl (tableView, rowIndex);
	}

	void IUITableViewDataSource.CellForRowWillBeKilled(UITableView tableView, int rowIndex)
	{
		CellForRowWillBeKilledControl (tableView, rowIndex);
	}

    void IUITableViewDataSource.UpdateCell(UITableViewCell cell, int rowIndex)
    {
        UpdateCell(cell, rowIndex);
    }
    #endregion

    #region Event

    protected virtual void Start()
	{
		
    }
	#endregion

    #region public Method

    protected virtual UITableViewCell CellForRowAtIndexInTableViewControl(UITableView tableView, int rowIndex)
	{
		// No cell is built here; a subclass override supplies one.
		return null;
	}

	protected virtual int NumberOfRowsInTableViewControl(UITableView tableView)
	{
		return _goodDataList.Count;
	}

	protected virtual float HeightForRowInTableViewControl(UITableView tableView, int rowIndex)
	{
		// Every row gets the same height of 176 unless a subclass overrides this.
		return 176;
	}

	protected virtual void CellForRowWillBeKilledControl(UITableView tableView, int rowIndex)
	{
	}

    protected virtual void UpdateCell(UITableViewCell cell, int rowIndex)
    {
    }

    #endregion


}
