/*
 * Table data source for owned items, where each row is a list of MyItemData drawn as one gift-grid
 * cell. LoadData builds those lists; here it leaves the list empty, and it is virtual. Start runs
 * LoadData before setting the data source and reloading, because the row callbacks read the list.
 */
using System.Collections.Generic;
using UnityEngine;
using Solnelix.Models;
using Beltelio;

public class MyItemTableViewController : MonoBehaviour, IUITableViewDataSource {
    [SerializeField]
    private UITableView _tableView;

    [SerializeField]
    private GameObject _prefabTableViewCell;

    private List<List<MyItemData>> _myItemDataGroupList;

    [SerializeField]
    private GameObject _scrollBarGameObject;

    UITableViewCell IUITableViewDataSource.CellForRowAtIndexInTableView(UITableView tableView, int rowIndex) {
        string indentifier = "ItemCellIndentifier";
        UITableViewCell cell = tableView.DequeueReusableCellWithIndentifier(indentifier);
        if (null == cell) {
            cell = tableView.AttachCellWithReuseIndentifier(_prefabTableViewCell, indentifier);
        }
        List<MyItemData> itemDataList = _myItemDataGroupList[rowIndex];
        cell.GetComponent<MyItemCellController>().UpdateCellData<MyItemData, MyItemController>(itemDataList, true);
        return cell;
    }

    int IUITableViewDataSource.NumberOfRowsInTableView(UITableView tableView) {
        return _myItemDataGroupList.Count;
    }

    float IUITableViewDataSource.HeightForRowInTableView(UITableView tableView, int rowIndex) {
        int itemCount = _myItemDataGroupList[rowIndex].Count;
        float cellHeight = 150;
        // The height is grid rows times 150, plus 70. For example, 6 items give ceil(1.5) = 2
        // rows, which is 370. The divisor 4 equals BasicGiftCellController.NUM_PER_ROW.
        float height = (Mathf.CeilToInt((float)itemCount / 4) * cellHeight);
        return height + 50 + 20; //cell cap height
    }

    void IUITableViewDataSource.CellForRowWillBeKilled(UITableView tableView, int rowIndex) {
    }

    void IUITableViewDataSource.UpdateCell(UITableViewCell cell, int rowIndex) {
    }

    protected virtual void LoadData() {
        _myItemDataGroupList = new List<List<MyItemData>>();
    }

    protected virtual void Start() {
        LoadData();
        _tableView.DataSource = this;
        _tableView.ReloadData();
    }

    public void SetIsVisible(bool isVisible) {
        gameObject.SetActive(isVisible);
        _scrollBarGameObject.SetActive(isVisible);
    }
}
