using UnityEngine;

namespace ZendeTra
{
	/// <summary>
	/// 17-4_FriendInviteSuccess: 招待コード登録の特典受け取り
	/// </summary>
	public class MenuFriendInviteSuccessPopup : CommonPopupController
	{
		#region OVERRIDE
		public override void OnSet (object data)
		{
			base.OnSet(new CommonPopupSetting(true,
				global::Solnelix.SR.MenuFriendInviteReceiveGiftPopupTitle,
				global::Solnelix.SR.MenuFriendInviteReceiveGiftPopupMsg));
		}
		#endregion
	}
}
