/*
 * Device-change popup that collects a user ID and a password. Update masks the password every
 * frame and enables the send button only while both fields are non-empty. Sending parses the ID as
 * an integer. A valid ID starts a transfer sign-in, and an invalid one shows an input-error
 * prompt.
 */
using UnityEngine;
using System;
using Beltelio;
using Solnelix.Models;

namespace ZendeTra
{
	public class DataTransferPopup : CommonPopupController
	{
		[SerializeField]
		private UIInput _userIDInput;

		[SerializeField]
		private UIInput _pwdInput;

		[SerializeField]
		private UILabel _hidePwdLabel;

		[SerializeField]
		private UIButton _sendButton;

		#region OVERRIDE
		public override void OnSet (object data)
		{
			m_Title.text = "機種変更";
		}
		#endregion

		#region UNITY_CALLBACK
		private void Update ()
		{
			string value = _pwdInput.value;
			string tempValue = string.Empty;
			// Builds one ● for each typed character, so "abc" becomes "●●●".
			foreach (char c in value)
			{
				tempValue = string.Format("{0}●", tempValue);
			}
			_hidePwdLabel.text = tempValue;
			// The send button turns white when enabled and gray when disabled, giving a visible
			// cue to match its state.
			if (_userIDInput.value != null && _pwdInput.value != null && _userIDInput.value != string.Empty && _pwdInput.value != string.Empty)
			{
				_sendButton.isEnabled = true;
				_sendButton.GetComponent<UISprite>().color = Color.white;
			}
			else
			{
				_sendButton.isEnabled = false;
				_sendButton.GetComponent<UISprite>().color = Color.gray;
			}
		}
		#endregion

		public void OnSendClick ()
		{
			var userID = 0;
			// TryParse rejects non-digits and numbers outside the Int32 range, so both "12ab" and
			// "99999999999" lead to the error prompt.
			var isSuccess = Int32.TryParse(_userIDInput.value, out userID);
			if (isSuccess)
			{
				AuthenticationModel.Instance.TransferSignInAsync(userID, _pwdInput.value).ContinueWith(result =>
				{
					// Marks the avatar atlas for refresh and then shows the success prompt, whose
					// confirm button closes this popup through OnYesTap.
					LiveTexture.Instance.IsNeedUpdateAvatarAtlas = true;

					PopUp.CreateCommonPrompt(global::Solnelix.SR.MenuDataTransferPopupSuccessTitle, global::Solnelix.SR.MenuDataTransferPopupSuccessMsg, () =>
					{
						this.OnYesTap();
					}, null);
				}).OnCompleted(result =>
				{
				});;
			}
			else
			{
				PopUp.CreateCommonPrompt(global::Solnelix.SR.MenuDataTransferInputErrorTitle, global::Solnelix.SR.MenuDataTransferInputErrorMsg, null, null);
			}
		}
	}
}
