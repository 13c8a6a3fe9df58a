/*
 * Fills one student notification cell from NotiStudentData and handles taps on its avatar and
 * detail areas. UpdateCellData keeps the data, sets the new-mark, the avatar icon and name when
 * player info exists, and the description and relative time. It then replaces the message
 * according to the news type and sets the appeal mark sprite. OnAvtarIconClick and OnDetailClick
 * read the kept data, so UpdateCellData must run before either.
 */
using UnityEngine;
using Solnelix;
using ZendeTra;

/// <summary>
/// Noti student cell controller.
/// </summary>
public class NotiStudentCellController : MonoBehaviour
{
	[SerializeField] private UILabel _usernameLabel;
	[SerializeField] private UILabel _msgLabel;
	[SerializeField] private UILabel _dateLabel;
	[SerializeField] private AvatarIconController _userIcon;
	[SerializeField] private UISprite _giftIcon;
    [SerializeField] private Transform _alertMarkTrans;
    [SerializeField] private UISprite _appealIcon;

	/// <summary>
	/// Kept for the click handlers.
	/// </summary>
	private NotiStudentData _studentData;

	/// <summary>
	/// Uses the cell data.
	/// </summary>
	/// <param name="nsData">Ns data.</param>
	public void UpdateCellData (NotiStudentData nsData)
	{
		_studentData = nsData;
        _alertMarkTrans.gameObject.SetActive(nsData.isNew);
		// Without player info, the icon and name label keep their previous values.
		if (nsData.StudentItem.PlayerBasicInfo != null) {
			if(_userIcon != null)
				_userIcon.SetIcon(nsData.StudentItem.PlayerBasicInfo.Id.ToString());
			_usernameLabel.text = Solnelix.SR.NotificationStudentName (nsData.StudentItem.PlayerBasicInfo.Name);
		}
		// For each news type listed below, this description is replaced; any other type keeps it.
		_msgLabel.text = nsData.StudentItem.Description;
		_dateLabel.text = UserSettings.DateDiff (nsData.StudentItem.LocalTime);

		// Gift turns the gift icon on and the other listed types turn it off; an unlisted type
		// leaves it as it was.
		switch (nsData.StudentItem.Type)
		{
		case Solnelix.Models.PlayerNewsType.Gift:
			_msgLabel.text = Solnelix.SR.NotificationStudentGift;
			_giftIcon.enabled = true;
			break;

		case Solnelix.Models.PlayerNewsType.Friend:
			// Accepted shows the confirmed text and Rejected the refused text; any other status is
			// shown as a pending request.
			if (_studentData.StudentItem.FriendStatus == Solnelix.Models.FriendStatus.Accepted) {
				_msgLabel.text = Solnelix.SR.NotificationStudentConfirmed;
			} else if (_studentData.StudentItem.FriendStatus == Solnelix.Models.FriendStatus.Rejected) {
				_msgLabel.text = Solnelix.SR.NotificationStudentRefused;
			} else {
				_msgLabel.text = Solnelix.SR.NotificationStudentRequest;
			}
			_giftIcon.enabled = false;
			break;

		case Solnelix.Models.PlayerNewsType.Yell:
			_msgLabel.text = Solnelix.SR.NotificationStudentYell;
			_giftIcon.enabled = false;
			break;

		case Solnelix.Models.PlayerNewsType.CircleInvitation:
			_msgLabel.text = Solnelix.SR.NotificationStudentPersuade;
			_giftIcon.enabled = false;
			break;

		case Solnelix.Models.PlayerNewsType.CircleRequest:
			_msgLabel.text = Solnelix.SR.NotificationStudentCircleRequest;
			_giftIcon.enabled = false;
			break;

		}
        // The atlas is set every time, but the sprite only with player info, e.g. AppeaMarkID 3
        // gives "appeal_3".
        _appealIcon.atlas = GlobalUIController.Instance.GetAppealMarkAtlas();
        if (_studentData.StudentItem.PlayerBasicInfo != null) {
            string iconname = "appeal_" + _studentData.StudentItem.PlayerBasicInfo.AppeaMarkID;
            _appealIcon.spriteName = iconname;
        }


	}

	/// <summary>
	/// Raises the avtar icon click event.
	/// </summary>
	public void OnAvtarIconClick ()
	{
		// The popup needs both player info and the avatar; missing either makes the tap do
		// nothing.
		if (_studentData.StudentItem.PlayerBasicInfo == null || _studentData.StudentItem.Avatar == null)
			return;

		PopUp.CreateAvatarInforPopup (
			_studentData.StudentItem.PlayerBasicInfo,
			_studentData.StudentItem.Avatar,
			false
		);
	}

	/// <summary>
	/// Raises the detail click event.
	/// </summary>
	public void OnDetailClick ()
	{
		// Gift opens the gift box with 0. An accepted or rejected friend opens the friend list
		// with null, while a pending request passes 1. Yell opens the avatar popup, and circle
		// invitations and requests open the circle scene in invite or request list mode.
		switch (_studentData.StudentItem.Type)
		{
		case Solnelix.Models.PlayerNewsType.Gift:
            NavigationHelper.Instance.Navigate(typeof(ZendeTra.GiftBoxPage), 0);
			break;

		case Solnelix.Models.PlayerNewsType.Friend:
			if (_studentData.StudentItem.FriendStatus == Solnelix.Models.FriendStatus.Accepted) {
                NavigationHelper.Instance.Navigate(typeof(ZendeTra.FriendListPage), null);
			} else if (_studentData.StudentItem.FriendStatus == Solnelix.Models.FriendStatus.Rejected) {
                NavigationHelper.Instance.Navigate(typeof(ZendeTra.FriendListPage), null);
			} else {
                NavigationHelper.Instance.Navigate(typeof(ZendeTra.FriendListPage), 1);
			}
			break;

		case Solnelix.Models.PlayerNewsType.Yell:
			PopUp.CreateAvatarInforPopup (
				_studentData.StudentItem.PlayerBasicInfo,
				_studentData.StudentItem.Avatar,
				false);
			break;

		case Solnelix.Models.PlayerNewsType.CircleInvitation:
			NavigationHelper.Instance.Navigate (
				typeof(CircleSceneController),
				new CircleSceneController.CircleSceneParam () {
					CirlceMode = eCircleSceneMode.InviteList
				}
			);
			break;
		case Solnelix.Models.PlayerNewsType.CircleRequest:
			NavigationHelper.Instance.Navigate (
				typeof(CircleSceneController),
				new CircleSceneController.CircleSceneParam () {
					CirlceMode = eCircleSceneMode.RequestList
				}
			);
			break;
		}
	}
}
