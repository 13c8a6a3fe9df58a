using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Solnelix.Models;
using ZendeTra;

/// <summary>
/// フレンド一覧タブのテーブル
/// </summary>
public class FriendTableViewController : FriendTableViewBasicController
{
    public delegate void CheckLimitHandler(bool isReachLimit);
    public event CheckLimitHandler CheckLimitEvent;

    public delegate void EnterEditModeHandler(bool isEditMode, System.Action afterAction, bool isPlayAnimate);
    public event EnterEditModeHandler EnterEditModeEvent;

    protected override void Start()
    {
        FriendListPage.Instance.EditEvent += new FriendListPage.EditHandler(this.OnEditButtonClick);
    }

    public override void SetIsVisible(bool isVisible)
    {
        base.SetIsVisible(isVisible);
        if (isVisible)
        {
            ReloadData();
        }
    }

    public void ReloadData()
    {
        if (_tableView.DataSource == null)
        {
            _tableView.DataSource = this;
            _tableView.DelegateTarget = this;
            var list = FriendListPage.Instance.FriendDataList;
            AsyncGenerateAvatarPhotos<FriendCellController, FriendData>(list.Count, list.Count, list, () => _tableView.ReloadData());
        }
        else
        {
            _tableView.ReloadData();
        }
    }

    protected override void OnEditButtonClick(bool isEditMode, bool isPlayAnimate)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        base.OnEditButtonClick(isEditMode, isPlayAnimate);
        if (!isEditMode)
        {
            foreach (var data in FriendListPage.Instance.FriendDataList)
            {
                data.IsChecked = false;
            }
        }
        if (EnterEditModeEvent != null)
        {
            EnterEditModeEvent(isEditMode, () => { }, isPlayAnimate);
        }
    }

    private void OnCheckBoxClick(int rowIndex, bool isChecked)
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_select");
        FriendData data = FriendListPage.Instance.FriendDataList[rowIndex];
        data.IsChecked = isChecked;
        FriendListPage.Instance.ModifyDelteFriendList(isChecked, data);
        if (CheckLimitEvent != null)
        {
            CheckLimitEvent(FriendListPage.Instance.IsReachLimitDeleteNumber);
        }
    }

    public void DeleteSelectedFriend(List<FriendDataBasic> deleteDataList, System.Action afterAction)
    {
        FriendListPage.Instance.IsMask = true;
        FriendModel.Instance.RemoveFriendAsync(deleteDataList.Select(s => s.friendProfile))
            .ContinueWith(_ =>
            {
                foreach (FriendDataBasic data in deleteDataList)
                {
                    FriendListPage.Instance.FriendDataList.Remove((FriendData)data);
                }
                afterAction();
            })
            .OnCompleted(result =>
            {
                _tableView.ReloadData();
                FriendListPage.Instance.IsMask = false;
            });
    }

    protected override UITableViewCell CellForRowAtIndexInTableViewControl(UITableView tableView, int rowIndex)
    {
        var list = FriendListPage.Instance.FriendDataList;
        UITableViewCell cell;
        if (list.Count == 0)
        {
            if (rowIndex == 0)
            {
                return tableView.AttachCellWithReuseIndentifier(_prefabEmptyTableViewCell);
            }
            cell = tableView.AttachCellWithReuseIndentifier(_prefabEmptyImgTableViewCell);
            cell.GetComponent<FriendEmptyCellController>().UpdateCell(FriendEmptyCellController.EmptyType.NoFriend);
            return cell;
        }
        if (rowIndex >= list.Count)
        {
            return tableView.AttachCellWithReuseIndentifier(_prefabEmptyTableViewCell);
        }
        const string identifier = "FriendCellIndentifier";
        cell = tableView.DequeueReusableCellWithIndentifier(identifier);
        if (cell == null)
        {
            cell = tableView.AttachCellWithReuseIndentifier(_prefabTableViewCell, identifier);
            cell.GetComponent<FriendCellController>().CheckBoxEvent += new FriendCellBaseController.CheckBoxHandler(this.OnCheckBoxClick);
        }
        var friendCell = cell.GetComponent<FriendCellController>();
        friendCell.UpdateCellData(list[rowIndex], _isTableViewEditMode, false);
        friendCell.RegisterEditEvent(this, true);
        return cell;
    }

    protected override int NumberOfRowsInTableViewControl(UITableView tableView)
    {
        int count = FriendListPage.Instance.FriendDataList.Count;
        return count == 0 ? 2 : count + 1;
    }

    protected override float HeightForRowInTableViewControl(UITableView tableView, int rowIndex)
    {
        if (FriendListPage.Instance.FriendDataList.Count == 0)
        {
            return rowIndex == 0 ? 160f : 220f;
        }
        return 130f;
    }

    protected override void CellForRowWillBeKilledControl(UITableView tableView, int rowIndex)
    {
        UITableViewCell cell = tableView.CellForRow(rowIndex);
        if (cell != null && cell.GetComponent<FriendCellController>() != null)
        {
            cell.GetComponent<FriendCellController>().RegisterEditEvent(this, false);
        }
    }
}
