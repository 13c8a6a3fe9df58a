/*
 * Table view data source that shows a notification's detail elements one per row. It picks a
 * prefab by element type and lets the table reuse cells per type. ReloadData, called by
 * NotificationDetailPopup after its open tween, binds the list once. Row heights come from each
 * element's Height, and button cells call OnNoTap on NotificationDetailPopup.Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using Solnelix;
using Solnelix.Models;
using ZendeTra;

public class NotificationDetailTableView : MonoBehaviour, IUITableViewDataSource
{
    [SerializeField]
    UITableView _tableView;

    [SerializeField]
    GameObject _prefabTextCell;

    [SerializeField]
    GameObject _prefabImageCell;

    [SerializeField]
    GameObject _prefabButtonCell;

    [SerializeField]
    GameObject _prefabItemCell;

    /// <summary>
    /// Set only by ReloadData, which also makes this the data source, so the interface methods
    /// below run only after the list exists.
    /// </summary>
    List<FAQWebViewData> _detailDataList;

    UITableViewCell IUITableViewDataSource.CellForRowAtIndexInTableView(UITableView tableView, int rowIndex)
    {
        UITableViewCell cell = null;

        FAQWebViewData data = _detailDataList[rowIndex];

        // Each element type has its own reuse identifier, so a dequeued cell always carries the
        // controller that the cast below expects. An element of any other type produces a null
        // cell.
        if (data.ElementType == FAQWebViewData.FAQElementType.Text)
        {
            cell = tableView.DequeueReusableCellWithIndentifier("TextCellIndentifier");
            if (cell == null)
            {
                cell = tableView.AttachCellWithReuseIndentifier(_prefabTextCell, "TextCellIndentifier");
            }
            cell.GetComponent<FAQTextCellController>().UpdateCellData((FAQTextData)data);
        }
        else if (data.ElementType == FAQWebViewData.FAQElementType.Image)
        {
            cell = tableView.DequeueReusableCellWithIndentifier("ImgCellIndentifier");
            if (cell == null)
            {
                cell = tableView.AttachCellWithReuseIndentifier(_prefabImageCell, "ImgCellIndentifier");
            }
            cell.GetComponent<NotiImgCellController>().UpdateCellData((NotiImgData)data);
        }
        else if (data.ElementType == FAQWebViewData.FAQElementType.Button)
        {
            cell = tableView.DequeueReusableCellWithIndentifier("ButtonCellIndentifier");
            if (cell == null)
            {
                cell = tableView.AttachCellWithReuseIndentifier(_prefabButtonCell, "ButtonCellIndentifier");
                // The handler is attached only when the cell is created, so a reused button cell
                // keeps one subscription. The null check skips the call when no popup is
                // registered.
                cell.GetComponent<NotiButtonCellController>().ButtonClickEvent += () =>
                {
                    if (NotificationDetailPopup.Instance != null)
                    {
                        NotificationDetailPopup.Instance.OnNoTap();
                    }
                };
            }
            cell.GetComponent<NotiButtonCellController>().UpdateCellData((NotiButtonData)data);
        }
        else if (data.ElementType == FAQWebViewData.FAQElementType.GameItem)
        {
            cell = tableView.DequeueReusableCellWithIndentifier("ItemCellIndentifier");
            if (cell == null)
            {
                cell = tableView.AttachCellWithReuseIndentifier(_prefabItemCell, "ItemCellIndentifier");
            }
            cell.GetComponent<NotiGameItemCellController>().UpdateCellData((NotiGameItemData)data);
        }
        return cell;
    }

    int IUITableViewDataSource.NumberOfRowsInTableView(UITableView tableView)
    {
        return _detailDataList.Count;
    }

    float IUITableViewDataSource.HeightForRowInTableView(UITableView tableView, int rowIndex)
    {
        FAQWebViewData itemData = _detailDataList[rowIndex];
        // Heights come from each element, so rows differ in size.
        return itemData.Height;
    }

    void IUITableViewDataSource.CellForRowWillBeKilled(UITableView tableView, int rowIndex)
    {
        //Killed cell
    }

    /// <summary>
    /// Left empty, so rows do not change once the list is bound.
    /// </summary>
    void IUITableViewDataSource.UpdateCell(UITableViewCell cell, int rowIndex)
    {
        //Updated Cell
    }

    void Start()
    {

    }

    public void ReloadData(List<FAQWebViewData> dataList)
    {
        // Binds only the first time, and only while the object is active. Later calls are ignored
        // because DataSource is then set.
        if (_tableView.DataSource == null && gameObject.activeSelf)
        {
            _detailDataList = dataList;
            _tableView.DataSource = this;
            _tableView.ReloadData();
            _tableView.ResetPosition();
        }
    }
}
