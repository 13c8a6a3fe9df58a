/*
 * Feeds the friend-request table from FriendListPage.Instance.RequestDataList, which it reads and
 * changes directly. Accepting a request moves it into FriendDataList after the server call
 * returns. DeleteSelectedFriend rejects a batch of requests and removes their rows. Edit mode and
 * the delete-limit state reach the visible cells through EnterEditModeEvent and CheckLimitEvent.
 * Cells join these events in CellForRowAtIndexInTableViewControl and leave them in
 * CellForRowWillBeKilledControl. Both server calls raise FriendListPage's IsMask before they start
 * and clear it in OnCompleted.
 */
using Beltelio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Solnelix;
using ZendeTra;
using Solnelix.Models;

public class RequestTableViewController : FriendTableViewBasicController
{
    public delegate void CheckLimitHandler(bool isReachLimit);

    public event CheckLimitHandler CheckLimitEvent;

    public delegate void EnterEditModeHandler(bool isEditMode, System.Action afterAction, bool isPlayAnimate);

    public event EnterEditModeHandler EnterEditModeEvent;
    protected override void Start()
    {
        // Subscribing here lets edit toggles reach this table even while it is hidden;
        // OnEditButtonClick ignores them when the GameObject is inactive.
        FriendListPage.Instance.EditEvent += new FriendListPage.EditHandler(this.OnEditButtonClick);
    }

    public override void SetIsVisible(bool isVisible)
    {
        base.SetIsVisible(isVisible);

        if (isVisible)
        {
            // The table is rebuilt on every show so that it reflects the shared request list as it
            // is now.
            ReloadData();
        }
    }

    public void ReloadData()
    {
        // An inactive table is left untouched and reloads on the next SetIsVisible(true).
        if (base.gameObject.activeSelf)
        {
            // On the first load the table has no data source, so this controller registers itself
            // and starts avatar photo generation for all requests. The callback handed to
            // AsyncGenerateAvatarPhotos performs the reload.
            if (_tableView.DataSource == null)
            {
                _tableView.DataSource = this;
                AsyncGenerateAvatarPhotos<RequestCellController, RequestData>(FriendListPage.Instance.RequestDataList.Count, FriendListPage.Instance.RequestDataList.Count, FriendListPage.Instance.RequestDataList, () =>
                {
                    _tableView.ReloadData();
                });
                // The mask is cleared at once and does not wait for the avatar callback.
                FriendListPage.Instance.IsMask = false;
            }
            else
            {
                _tableView.ReloadData();
                FriendListPage.Instance.IsMask = false;
            }
        }
    }

    private void OnConfirmButtonClick(int rowIndex)
    {
        RequestData rData = FriendListPage.Instance.RequestDataList[rowIndex];

        PopUp.CreateCommonPopup(SR.FriendPopupRequestTitle, SR.FriendPopupRequestMsg(rData.UserName),
        () =>
        {
            FriendListPage.Instance.IsMask = true;
            FriendModel.Instance.AcceptFriendRequestAsync(rData.friendProfile)
                .ContinueWith(_ =>
                {
                    // The new friend entry reuses the request's profile object, so both lists
                    // refer to the same profile.
                    FriendData fd = new FriendData(rData.PlayerID, rData.UserName, rData.LastDate, "Hello");
                    fd.friendProfile = rData.friendProfile;
                    FriendListPage.Instance.FriendDataList.Add(fd);
                    FriendListPage.Instance.RequestDataList.RemoveAt(rowIndex);
                    // The badge shows the remaining request count; for example, 3 requests minus
                    // the accepted one gives 2.
                    FriendListPage.Instance.UpdateBadge(FriendListPage.Instance.RequestDataList.Count);
                })
                .OnCompleted(result =>
                {
                    _tableView.ReloadData();
                    FriendListPage.Instance.IsMask = false;
                });
        });
    }

    protected override void OnEditButtonClick(bool isEditMode, bool isPlayAnimate)
    {
        if (!this.gameObject.activeSelf)
        {
            return;
        }
        // With no subscribed cells, edit mode is not stored and check marks are not cleared; only
        // the row-0 label below is updated.
        if (EnterEditModeEvent != null)
        {
            EnterEditModeEvent(isEditMode, AfterAnimate, isPlayAnimate);
            _isTableViewEditMode = isEditMode;
            if (!isEditMode)
            {
                // Leaving edit mode unchecks every request, so the next edit session starts with
                // nothing selected.
                foreach (RequestData rData in FriendListPage.Instance.RequestDataList)
                {
                    rData.IsChecked = false;
                }
            }
        }

        // Only a row-0 cell that carries a TextEmptyCellController receives the edit state;
        // request cells fail the component check.
        UITableViewCell cell = _tableView.CellForRow(0);
        if (cell != null && cell.GetComponent<TextEmptyCellController>() != null)
        {
            cell.GetComponent<TextEmptyCellController>().UpdateCellData(isEditMode);
        }
    }

    private void OnCheckBoxClick(int rowIndex, bool isChecked)
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_select");
        RequestData rData = FriendListPage.Instance.RequestDataList[rowIndex];
        rData.IsChecked = isChecked;
        FriendListPage.Instance.ModifyDelteFriendList(isChecked, rData);
        if (CheckLimitEvent != null)
        {
            // After each toggle, the cells are told whether the delete limit has been reached; the
            // conditional yields the same bool it tests.
            CheckLimitEvent(FriendListPage.Instance.IsReachLimitDeleteNumber ? true : false);
        }
    }

    private void AfterAnimate()
    {
    }

    public void DeleteSelectedFriend(List<FriendDataBasic> deleteDataList, System.Action afterAction)
    {
        FriendListPage.Instance.IsMask = true;
        // Select is lazy, so the profiles are read from deleteDataList only when
        // RejectFriendRequestAsync enumerates them.
        IEnumerable<OthersSummaryProfile> deleteFriendList = deleteDataList.Select(s => s.friendProfile);
        FriendModel.Instance.RejectFriendRequestAsync(deleteFriendList)
            .ContinueWith(_ =>
            {
                foreach (FriendDataBasic friendData in deleteDataList)
                {
                    // deleteDataList must hold only RequestData items, or this cast throws.
                    FriendListPage.Instance.RequestDataList.Remove((RequestData)friendData);
                }
                // The remaining rows are unchecked, so no selection survives the delete.
                foreach (RequestData friendData in FriendListPage.Instance.RequestDataList)
                {
                    friendData.IsChecked = false;
                }
                // afterAction runs before the reload and must not be null.
                afterAction();
                _tableView.ReloadData();
                FriendListPage.Instance.UpdateBadge(FriendListPage.Instance.RequestDataList.Count);
            })
            .OnCompleted(result =>
            {
                // A failed result gets its own reload here; on success the continuation has
                // already reloaded the table.
                if (!result.Success)
                {
                    _tableView.ReloadData();
                }
                FriendListPage.Instance.IsMask = false;
            });
    }

    protected override UITableViewCell CellForRowAtIndexInTableViewControl(UITableView tableView, int rowIndex)
    {
        UITableViewCell cell;

        // With no requests the table shows two rows: row 0 uses the plain empty prefab, and row 1
        // is an image cell set to the no-request state. This matches the 2 returned by
        // NumberOfRowsInTableViewControl.
        if (0 == FriendListPage.Instance.RequestDataList.Count)
        {
            if (0 == rowIndex)
            {
                cell = tableView.AttachCellWithReuseIndentifier(_prefabEmptyTableViewCell);
            }
            else
            {
                cell = tableView.AttachCellWithReuseIndentifier(_prefabEmptyImgTableViewCell);
                cell.GetComponent<FriendEmptyCellController>().UpdateCell(FriendEmptyCellController.EmptyType.NoReqeust);
            }
        }
        else if (rowIndex >= FriendListPage.Instance.RequestDataList.Count)
        {
            cell = tableView.AttachCellWithReuseIndentifier(_prefabEmptyTableViewCell);
        }
        else
        {
            string identifier = "RequestCellIndentifier";
            cell = tableView.DequeueReusableCellWithIndentifier(identifier);
            // Check-box and confirm handlers are added only when a cell is first created, so a
            // reused cell keeps a single subscription to each.
            if (cell == null)
            {
                cell = tableView.AttachCellWithReuseIndentifier(_prefabTableViewCell, identifier);
                cell.GetComponent<RequestCellController>().CheckBoxEvent += new FriendCellBaseController.CheckBoxHandler(this.OnCheckBoxClick);
                cell.GetComponent<RequestCellController>().ConfirmEvent += new RequestCellController.ConfirmHandler(this.OnConfirmButtonClick);
            }

            RequestData requestData = FriendListPage.Instance.RequestDataList[rowIndex];
            cell.GetComponent<RequestCellController>().UpdateCellData(requestData, _isTableViewEditMode);
            // Edit and limit subscriptions are added on every fill and removed in
            // CellForRowWillBeKilledControl.
            cell.GetComponent<RequestCellController>().RegisterEditEvent(this, true);
            cell.GetComponent<RequestCellController>().RegisterCheckLimitEvent(this, true);
        }
        return cell;
    }

    protected override int NumberOfRowsInTableViewControl(UITableView tableView)
    {
        if (0 == FriendListPage.Instance.RequestDataList.Count)
        {
            return 2;
        }
        return FriendListPage.Instance.RequestDataList.Count + 1;
    }

    protected override float HeightForRowInTableViewControl(UITableView tableView, int rowIndex)
    {
        // In the empty layout, row 0 is 160 high and the image row is 220; otherwise every row,
        // the trailing empty one included, is 130.
        if (FriendListPage.Instance.RequestDataList.Count == 0)
        {
            if (rowIndex == 0)
            {
                return 160f;
            }
            return 220f;
        }
        return 130f;
    }

    protected override void CellForRowWillBeKilledControl(UITableView tableView, int rowIndex)
    {
        // In the empty layout there are no request cells, so there is nothing to unregister.
        if (0 == FriendListPage.Instance.RequestDataList.Count)
        {
            return;
        }
        UITableViewCell cell = tableView.CellForRow(rowIndex);
        if (cell != null && cell.GetComponent<RequestCellController>() != null)
        {
            cell.GetComponent<RequestCellController>().RegisterEditEvent(this, false);
            cell.GetComponent<RequestCellController>().RegisterCheckLimitEvent(this, false);
        }
    }

    protected override void DidSelectedRowAtIndexInTableViewControl(UITableView tableView, int rowIndex)
    {
        Debug.Log("Get cell " + rowIndex + " touched event!");
    }
}
