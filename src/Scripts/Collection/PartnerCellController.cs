/*
 * A friend-list cell for a PartnerData. It fills the base cell and toggles the friend and new
 * badges. It keeps the data so that OnClick can pass it to OnSelected.
 */
using UnityEngine;
using Solnelix;

public class PartnerCellController : FriendCellController {

	[SerializeField]
	private GameObject _friend;
	[SerializeField]
	private GameObject _notice;
	private PartnerData _data;

	public System.Action<PartnerData> OnSelected;

	protected override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Updates the cell data.
	/// </summary>
	/// <param name="friendData">Friend data.</param>
	/// 
	public void UpdateCellData(PartnerData friendData)
	{
		UpdateCellData(friendData, false, true);
		_friend.SetActive(friendData.friendProfile.IsFriend);
		_notice.SetActive(friendData.friendProfile.IsNew);
		// This stored data is what OnClick passes to OnSelected.
		_data = friendData;
	}

	public void OnClick()
	{
		Debug.Log ("select Partner : " + _data.friendProfile.PlayerInfo.Name);
		if (OnSelected != null) {
			OnSelected (_data);
		}
	}
}
