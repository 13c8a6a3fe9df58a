using UnityEngine;
using Solnelix;

public class GameLevelCellController : FriendCellController {

	[SerializeField]
	private GameObject _friend;

	protected override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Updates the cell data.
	/// </summary>
	/// <param name="friendData">Friend data.</param>
	/// 
	public void UpdateCellData(FriendData friendData)
	{
		// The base update runs first, then the friend marker follows the profile's IsFriend flag.
		UpdateCellData(friendData, false, true);
		_friend.SetActive(friendData.friendProfile.IsFriend);
	}


}
