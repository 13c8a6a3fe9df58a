/*
 * Shows the result of a friend search by player code in a table that receives one result per
 * search. OnSearchWithUserID, raised through FriendListPage's SearchEvent, empties the list, asks
 * FriendModel for the player, adds a row and reloads. The ReloadAvatarIcon coroutine reloads again
 * once the avatar thumbnail is built. Confirming a row opens a popup and sends a friend request,
 * after which the request button in row 0 is disabled.
 */
using Beltelio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Solnelix;
using ZendeTra;
using Solnelix.Models;

public class SearchTableViewController : MonoBehaviour, IUITableViewDataSource {
    [SerializeField]
    private GameObject _prefabTableViewCell;

    [SerializeField]
    private UITableView _tableView;

    /// <summary>
    /// The list is created in Start, and the data-source callbacks assume Start has already run.
    /// </summary>
    private List<SearchData> _searchDataList;

    UITableViewCell IUITableViewDataSource.CellForRowAtIndexInTableView(UITableView tableView, int rowIndex) {
        string indentifier = "SearchCellIndentifier";
        UITableViewCell cell = tableView.DequeueReusableCellWithIndentifier(indentifier);
        if (null == cell) {
            cell = tableView.AttachCellWithReuseIndentifier(_prefabTableViewCell, indentifier);
            // The confirm handler is attached only when a cell is created, so reused cells are not
            // subscribed twice.
            cell.GetComponent<SearchCellController>().ConfirmEvent += new SearchCellController.ConfirmHandler(this.OnConfirmButtonClick);
        }

        SearchData searchData = _searchDataList[rowIndex];
        cell.GetComponent<SearchCellController>().UpdateCellData(searchData);
        return cell;
    }

    int IUITableViewDataSource.NumberOfRowsInTableView(UITableView tableView) {
        return _searchDataList.Count;
    }
    float IUITableViewDataSource.HeightForRowInTableView(UITableView tableView, int rowIndex) {
        return 140f;
    }
    void IUITableViewDataSource.CellForRowWillBeKilled(UITableView tableView, int rowIndex) {
    }
    void IUITableViewDataSource.UpdateCell(UITableViewCell cell, int rowIndex) {
    }

    private void Start() {
        FriendListPage.Instance.SearchEvent += OnSearchWithUserID;
        _searchDataList = new List<SearchData>();
        _tableView.DataSource = this;
    }

    private void OnConfirmButtonClick(int rowIndex) {
        SearchData sData = _searchDataList[rowIndex];

        PopUp.CreateCommonPopup(SR.FriendPopupRequestTitle, SR.FriendPopupRequestFriendMsg(sData.UserName),
        () => {
            FriendListPage.Instance.IsMask = true;
            FriendModel.Instance.SendFriendRequestAsync(sData.friendProfile.PlayerInfo)
               .ContinueWith(_ => {
                   // Row 0 is targeted because each search fills only the first row.
                   UITableViewCell cell = _tableView.CellForRow(0);
                   if (cell != null) {
                       cell.GetComponent<SearchCellController>().SetRequestBtnEnabled(false);
                   }
               })
               .OnCompleted(result => {
                   FriendListPage.Instance.IsMask = false;
               });
        });
    }

    public void OnSearchWithUserID(int userID, bool isSearch) {
        // Clearing and reloading first empties the table, even when the search is then refused.
        _searchDataList.Clear();
        _tableView.ReloadData();
        if (isSearch) {
            FriendListPage.Instance.IsMask = true;
            FriendModel.Instance.FindPlayerByCodeAsync(userID)
                .ContinueWith(items => {
                    OthersSummaryProfile othersProfile = items.Result;

                    SearchData sData = new SearchData(othersProfile.PlayerInfo.Id,
                othersProfile.PlayerInfo.Name, othersProfile.PlayerInfo.LocalTimeLastLogin.ToString());
                    _searchDataList.Add(sData);
                    // friendProfile is set before ReloadData because filling the cell reads
                    // friendProfile.CanSendFriendRequest.
                    sData.friendProfile = othersProfile;

                    _tableView.ReloadData();
                    StartCoroutine(ReloadAvatarIcon(sData));
                })
                .OnCompleted(result => {
                    // A failed lookup gets its own reload, and the mask drops whatever the result.
                    if (!result.Success) {
                        _tableView.ReloadData();
                    }
                    FriendListPage.Instance.IsMask = false;
                });
        } else {
            // When isSearch is false, no lookup happens; the table stays empty and an error prompt
            // is shown.
            PopUp.CreateCommonPrompt(SR.FriendPopupErrorTitle, SR.FriendPopupErrorInvalidMsg, null, null, false);
        }
    }

    /// <summary>
    /// Queues the thumbnail build and waits for LiveThumbTexture to report that its queue has
    /// finished. If the generator is not running, it skips that wait. It then waits 0.1 s and the
    /// end of a frame before reloading the table.
    /// </summary>
    private IEnumerator ReloadAvatarIcon(SearchData sData) {
        LiveThumbTexture.Instance.CreateForFriendList(sData.PlayerID.ToString(),
            sData.friendProfile.Appearance,
            true);
        bool end = false;
        if (LiveThumbTexture.Instance.IsRunning()) {
            // The callback clears QueueFinish itself, so it fires only for this wait.
            LiveThumbTexture.Instance.QueueFinish = () => {
                end = true;
                LiveThumbTexture.Instance.QueueFinish = null;
            };
        } else {
            end = true;
        }
        while (!end) {
            // Yielding 0 re-checks the flag once per frame.
            yield return 0;
        }
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        _tableView.ReloadData();
    }

    public void SetIsVisible(bool isVisible) {
        gameObject.SetActive(isVisible);
    }
}
