/*
 * Shows the NG user list from NGListModel in a UITableView and lets the player lift an NG entry.
 * Start fetches the list, queues thumbnail creation for users without a loaded texture, and
 * registers every user with ChatController. It binds itself as data source only after the
 * thumbnail queue has drained. The data-source callbacks read the shared _cellList and switch to
 * placeholder rows when it is empty, and unlocking runs through a confirmation popup,
 * NGListModel.Remove and CreateNGListPopup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Beltelio;
using Solnelix.Models;


public class NGListTableViewController : FriendTableViewBasicController
{
	private List<NGListData> _cellList;

	#region MonoObject method
	private IEnumerator Start()
	{
		_cellList = new List<NGListData>();

		// Set by the completion handler, either at once or from LiveThumbTexture's QueueFinish
		// when thumbnail generation is still running; the loop below polls it once per frame.
		bool end = false;

		NGListModel.Instance.GetNGUserList().ContinueWith(
			items => {
			NGUserList lists = items.Result;
				foreach (NGUser obj in lists.NgUsers) {
					var newCell = new NGListData(obj, "1 day ago");
					_cellList.Add(newCell);
					newCell.ThumbName = newCell.PlayerID.ToString();

					// Only users with no loaded thumbnail get one created, and their names are
					// collected in the inherited m_ThumbName list, which is created on first use.
					if (LiveThumbTexture.Instance.Load(newCell.ThumbName) == null) {
						LiveThumbTexture.Instance.CreateForFriendList(newCell.PlayerID.ToString(), newCell.friendProfile.Appearance, true);
						if(m_ThumbName == null){
							m_ThumbName = new List<string> ();
						}
						m_ThumbName.Add(newCell.ThumbName);
					}
				//受け取ったユーザーを全員エントリーしておく
				ChatController.Instance.AddNGList(newCell.PlayerID);
			}
			}).OnCompleted(
			result => {
				if (!result.Success) {
				}
			
				if (LiveThumbTexture.Instance.IsRunning()) {
					LiveThumbTexture.Instance.QueueFinish = () => {
						end = true;
						LiveThumbTexture.Instance.QueueFinish = null;
					};
				} else {
					end = true;
				}
			});
		
		while (!end) {
			yield return 0;
		}

		// Binding happens after the wait, so the table is first filled once thumbnails are ready;
		// ReloadData treats a null DataSource as this point not yet reached.
		_tableView.DataSource = this;
		_tableView.DelegateTarget = this;
		_tableView.ReloadData();
	}
#endregion
	
	public void ReloadData()
	{
		// Inactive objects skip the reload. If Start has not bound the data source yet, binding
		// here also generates avatar photos for every cell before the table reloads.
		if (this.gameObject.activeSelf)
        {
            if (_tableView.DataSource == null)
            {
                _tableView.DataSource = this;
                this.AsyncGenerateAvatarPhotos<NGListCellController, NGListData>(_cellList.Count, _cellList.Count, _cellList, () => {
                    _tableView.ReloadData();
                });
            } 
            else 
            {
                _tableView.ReloadData();
            }
		}
	}

	private void AfterAnimate()
	{
	}

	/// <summary>
	/// Refetches and rebuilds _cellList without creating thumbnails or touching ChatController; the
	/// table reloads in OnCompleted.
	/// </summary>
	public void ResetList()
	{
		NGListModel.Instance.GetNGUserList().ContinueWith(
			items => {
				_cellList.Clear();
				NGUserList lists = items.Result;
				foreach (NGUser obj in lists.NgUsers) {
					var newCell = new NGListData(obj, "1 day ago");
					_cellList.Add(newCell);
					newCell.ThumbName = newCell.PlayerID.ToString();
				}
			}).OnCompleted(
				result => {
					if (!result.Success) {
					}
						_tableView.ReloadData();
				});
	}
	#region IUITableViewDataSource  - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
	protected override UITableViewCell CellForRowAtIndexInTableViewControl(UITableView tableView, int rowIndex)
	{
		UITableViewCell reuseCell;

		// With no users the table has one row (see NumberOfRowsInTableViewControl): row 0 uses the
		// plain empty prefab, and any other row uses the image empty cell set to NoFriend.
		if (_cellList.Count == 0) {
			if(rowIndex == 0){
				reuseCell = tableView.AttachCellWithReuseIndentifier (_prefabEmptyTableViewCell, null);
			}else{
				reuseCell = tableView.AttachCellWithReuseIndentifier (_prefabEmptyImgTableViewCell, null);
				var newEmptyCell = reuseCell.GetComponent<FriendEmptyCellController> ();
				newEmptyCell.UpdateCell (FriendEmptyCellController.EmptyType.NoFriend);
			}
		} else if (rowIndex >= _cellList.Count) {
			reuseCell = tableView.AttachCellWithReuseIndentifier (_prefabEmptyTableViewCell, null);
		} else {
			reuseCell = tableView.DequeueReusableCellWithIndentifier ("NGListCellIndentifier");
			if (reuseCell == null) {
				reuseCell = tableView.AttachCellWithReuseIndentifier (_prefabTableViewCell, "NGListCellIndentifier");
			}

			var item = _cellList [rowIndex];
			var cell = reuseCell.GetComponent<NGListCellController> ();
			cell.UpdateCellData (item);	
			cell.unLock = OnUnLock;
		}

		return reuseCell;
	}

	protected override int NumberOfRowsInTableViewControl(UITableView tableView)
	{
		if (_cellList.Count == 0) {
			return 1;
		} else {
			return _cellList.Count;
		}
	}
  
	/// <summary>
	/// Heights follow the same cases as the cells: 160 for empty row 0, 220 for other empty-state
	/// rows, 130 for user rows.
	/// </summary>
	protected override float HeightForRowInTableViewControl(UITableView tableView, int rowIndex)
	{
		if (_cellList.Count == 0) {
			if(rowIndex == 0){
				return 160;
			}else{
				return 220;
			}
		} else {
			return 130;
		}
	}

	protected override void CellForRowWillBeKilledControl(UITableView tableView, int rowIndex)
	{
		if (_cellList.Count == 0) {
		
		} else {
			UITableViewCell processCell = tableView.CellForRow(rowIndex + 1);
			if (processCell != null && processCell.GetComponent<NGListCellController> () != null) {
			}
		}
	} 

	#endregion

	#region UITableViewDelegate

	protected override void DidSelectedRowAtIndexInTableViewControl(UITableView tableView, int rowIndex)
	{
		Debug.Log("Get cell "+rowIndex+" touched event!");
	}

	/// <summary>
	/// Only a successful Remove shows the status popup, and its callback refetches the list and
	/// drops the player from ChatController's NG list.
	/// </summary>
	void OnUnLock(FriendDataBasic basic){
		string title = "NG解除確認";
		string msg = string.Format("{0}を\nNG解除しますか？", basic.UserName);
		string done = "NG解除しました。";
		PopUp.CreateCommonPopup (title, msg, 
			() => {
				NGListModel.Instance.Remove(basic.PlayerID).OnCompleted(
					result => {
						if (!result.Success) {
							return;
						}
						var model = result.Result;
						CreateNGListPopup(title,done,(NG_STATUS)model.status, () =>{
							ResetList();
							ChatController.Instance.SubNGList(basic.PlayerID);
						});
					});
			}, null);
	}

	/// <summary>
	/// Maps the server status to a prompt. Every listed status except NO_TARGET_ID passes the
	/// callback to the prompt, NO_TARGET_ID shows a prompt without it, and an unlisted status shows
	/// nothing.
	/// </summary>
	public static void CreateNGListPopup(string title, string done, NG_STATUS status, Action callback){
		switch (status) {
		case NG_STATUS.NO_ERROR:
			PopUp.CreateCommonPrompt (title, done, ()=>{if(callback!=null)callback();});
			break;
		case NG_STATUS.I_AM_NG_USER:
		case NG_STATUS.ALREADY_REGISTERED:
			PopUp.CreateCommonPrompt (title, "NG登録済み", ()=>{if(callback!=null)callback();});
			break;
		case NG_STATUS.I_AM_NOT_NG_USER:
		case NG_STATUS.NOT_REGISTERED:
			PopUp.CreateCommonPrompt (title, "NG登録されてなかった", ()=>{if(callback!=null)callback();});
			break;
		case NG_STATUS.NO_TARGET_ID:
			PopUp.CreateCommonPrompt (title, "そんな人はいない");
			break;
		}
	}
	#endregion
}
