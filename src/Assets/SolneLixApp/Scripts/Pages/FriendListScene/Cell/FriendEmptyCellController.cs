/*
 * Cell shown for an empty list. UpdateCell picks the icon sprite and message text for the
 * no-friends or no-requests case, then resizes the icon to its sprite.
 */
using UnityEngine;

public class FriendEmptyCellController : MonoBehaviour 
{
	public enum EmptyType 
	{
		NoFriend,
		NoReqeust,

	};

	[SerializeField]
	private UISprite _icon;

	[SerializeField]
	private UILabel _msg;

	public void UpdateCell(FriendEmptyCellController.EmptyType emptyType)
	{
		switch(emptyType)
		{
		case FriendEmptyCellController.EmptyType.NoFriend:
			_icon.spriteName = "icon_nofriend";
			_msg.text="まだフレンドがいません";
			break;
		case FriendEmptyCellController.EmptyType.NoReqeust:
			_icon.spriteName = "icon_norequest";
			_msg.text="フレンド申請が来ていません";
			break;
		}

		_icon.MakePixelPerfect();
	}
}
