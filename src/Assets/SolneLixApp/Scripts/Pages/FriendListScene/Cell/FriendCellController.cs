using UnityEngine;

/// <summary>
/// フレンド一覧のセル
/// </summary>
public class FriendCellController : FriendCellBaseController
{
	protected override void Start()
	{
		base.Start();
	}

	public void UpdateCellData(FriendData friendData, bool isEditMode, bool force)
	{
		base.UpdateCellData(friendData, isEditMode, force);
	}

	public void RegisterEditEvent(FriendTableViewController friendTable, bool isRegister)
	{
		if (isRegister)
		{
			friendTable.EnterEditModeEvent += EnterOrOutEditMode;
			friendTable.CheckLimitEvent += OnCheckReachLimit;
		}
		else
		{
			friendTable.EnterEditModeEvent -= EnterOrOutEditMode;
			friendTable.CheckLimitEvent -= OnCheckReachLimit;
		}
	}
}
