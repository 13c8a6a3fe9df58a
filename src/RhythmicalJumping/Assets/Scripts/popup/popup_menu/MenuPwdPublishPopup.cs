using UnityEngine;
using Beltelio;
using Solnelix.Models;

namespace ZendeTra
{
	/// <summary>
	/// 17-9_パスワードによる引き継ぎ: 引き継ぎ用のIDとパスワードを発行して表示する
	/// </summary>
	public class MenuPwdPublishPopup : CommonPopupController
	{
		[SerializeField]
		private UILabel _userIDLabel;

		[SerializeField]
		private UILabel _pwdLabel;

		#region OVERRIDE
		public override void OnSet (object data)
		{
			this.Init ();

			m_Title.text = global::Solnelix.SR.MenuPopupPasswordTitle;
			m_Content.text = global::Solnelix.SR.MenuPopupPasswordMsg;

			AuthenticationModel.Instance.GetTransferPasswordAsync().ContinueWith(result =>
			{
				_userIDLabel.text = result.Result.Item1.ToString();
				_pwdLabel.text = result.Result.Item2;
			});
		}
		#endregion
	}
}
