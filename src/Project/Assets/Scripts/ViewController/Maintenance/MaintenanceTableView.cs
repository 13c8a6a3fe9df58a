/*
 * A UITableView data source that lists MaintenanceData rows. Start fills the list, registers
 * itself as the data source and reloads. Cells are reused by identifier, and each newly attached
 * cell's ConfirmEvent is wired to OnReceiveClick. Row height is measured from the message text
 * through _whiteRatLabel.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaintenanceTableView : MonoBehaviour, IUITableViewDataSource
{
    [SerializeField]
    UILabel _whiteRatLabel;

    [SerializeField]
    protected GameObject _prefabTableViewCell;
    [SerializeField]
    protected UITableView _tableView;

    List<MaintenanceData> _maintenanceDataList;

    UITableViewCell IUITableViewDataSource.CellForRowAtIndexInTableView(UITableView tableView, int rowIndex)
    {
        // A dequeued cell already carries its subscription, so the handler is added only when a
        // new cell is attached; each cell subscribes once.
        UITableViewCell cell = tableView.DequeueReusableCellWithIndentifier("MaintenanceCellIndentifier");
        if (cell == null)
        {
            cell = tableView.AttachCellWithReuseIndentifier(_prefabTableViewCell, "MaintenanceCellIndentifier");
            cell.GetComponent<MaintenanceCellController>().ConfirmEvent += this.OnReceiveClick;
        }

        MaintenanceData mData = _maintenanceDataList[rowIndex];

        cell.GetComponent<MaintenanceCellController>().UpdateCellData(mData);
        return cell;
    }

    int IUITableViewDataSource.NumberOfRowsInTableView(UITableView tableView)
    {
        return _maintenanceDataList.Count;
    }

    float IUITableViewDataSource.HeightForRowInTableView(UITableView tableView, int rowIndex)
    {
        MaintenanceData mData = _maintenanceDataList[rowIndex];

        // Printed message height plus a fixed 250 for the rest of the cell; for example, a message
        // measuring 120 gives a row of 370.
        return this.HeightOfMessage(mData.Message) + 250;
    }

    void IUITableViewDataSource.CellForRowWillBeKilled(UITableView tableView, int rowIndex)
    {
    }

    void IUITableViewDataSource.UpdateCell(UITableViewCell cell, int rowIndex)
    {
    }

    void Start()
    {
        _maintenanceDataList = new List<MaintenanceData>();
        // Builds 30 entries, each with ItemID 111 and ItemNumber equal to its index 0 to 29, all
        // unreceived.
        for (int i = 0; i < 30; i++)
        {
            MaintenanceData mData = new MaintenanceData("5.18", "Error", "MessageMessageMessageMessageMessageMessageMessageMessageMessageMessageMessageMessageMessageMessageMessageMessageMessageMessageMessageMessageMessageMeMessageMessageMessageMessageMessageMessageessagkdcfljdsklfjdlskjflkdsjfkldjklfjdlkfnjldksnfls\n\n\n\n\neMessageMessageMessageMessagege", "5.18");
            mData.IsReceiveItem = false;
            mData.ItemID = 111;
            mData.ItemNumber = i;
            _maintenanceDataList.Add(mData);
        }
        // The list is filled before the data source is set, so the reload can read the row count
        // and cells.
        _tableView.DataSource = this;
        _tableView.ReloadData();
    }

    /// <summary>
    /// Writes the message into _whiteRatLabel so UpdateNGUIText loads that label's font and width
    /// settings into NGUIText, then measures the printed size. The label's text is left changed
    /// afterwards.
    /// </summary>
    float HeightOfMessage(string message)
    {
        UILabel lblMessage = _whiteRatLabel;
        lblMessage.text = message;
        lblMessage.UpdateNGUIText();
        Vector2 lableSize = NGUIText.CalculatePrintedSize(message);
        return lableSize.y;
    }

    /// <summary>
    /// Updates only the data; the cell has already changed its own visuals, and the flag keeps
    /// reused cells showing the received state.
    /// </summary>
    void OnReceiveClick(int rowIndex)
    {
        MaintenanceData mData = _maintenanceDataList[rowIndex];
        mData.IsReceiveItem = true;
    }

    /// <summary>
    /// Collects a GiftItemData from ItemID and ItemNumber for every row still not received.
    /// </summary>
    public void OnReceiveAllClick()
    {
        List<GiftItemData> itemReceiveList = new List<GiftItemData>();
        foreach (MaintenanceData mData in _maintenanceDataList)
        {
            if (!mData.IsReceiveItem)
            {
                GiftItemData giftItem = new GiftItemData(mData.ItemID, mData.ItemNumber);
                itemReceiveList.Add(giftItem);
            }
        }

    }
}
