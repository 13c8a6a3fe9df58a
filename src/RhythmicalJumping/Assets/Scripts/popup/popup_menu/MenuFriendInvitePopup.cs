using UnityEngine;
using System;
using Beltelio;
using Solnelix.Models;

namespace ZendeTra
{
	/// <summary>
	/// 17-4_FriendInvite: 招待してくれた友だちのコードを入力する
	/// </summary>
	public class MenuFriendInvitePopup : CommonPopupController
	{
		[SerializeField]
		private UIInput _codeInput;

		private bool _isSending;

		#region OVERRIDE
		public override void OnSet (object data)
		{
			this.Init ();

			m_Title.text = global::Solnelix.SR.SceneMenuFriendInvite;
		}
		#endregion

		public void OnSendClick ()
		{
			if (_isSending)
			{
				return;
			}
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");

			int code;
			if (!int.TryParse(_codeInput.value, out code))
			{
				PopUp.CreateCommonPrompt(global::Solnelix.SR.MenuDataTransferInputErrorTitle, global::Solnelix.SR.MenuDataTransferInputErrorMsg);
				return;
			}

			_isSending = true;
			AppModel.Instance.ApplyInvitation(code).ContinueWith(result =>
			{
				m_YesCallback = PopUp.CreateMenuFriendInviteSuccessPopup;
				this.OnYesTap();
			}).OnCompleted(result =>
			{
				_isSending = false;
			});
		}
	}
}
