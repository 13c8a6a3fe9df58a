using UnityEngine;
using System;
using Beltelio;
using Solnelix.Models;

namespace ZendeTra
{
	/// <summary>
	/// 40-1: ニックネーム変更
	/// </summary>
	public class MenuChangeNamePopup : CommonPopupController
	{
		// 全角で９文字以上はだめ (RegistrationScene と同じ)
		private const int NAME_LENGTH_MAX = 9;

		[SerializeField]
		private UIInput _nameInput;

		private bool _isSending;

		#region OVERRIDE
		public override void OnSet (object data)
		{
			this.Init ();

			m_YesCallback = data as Action;
			m_Title.text = global::Solnelix.SR.SceneMenuNickname;
			_nameInput.value = ProfileModel.Instance.CurrentPlayer.BasicInfo.Name;
		}
		#endregion

		public void OnChangeClick ()
		{
			string newName = _nameInput.value == null ? string.Empty : _nameInput.value.Trim();
			if (_isSending || newName.Length == 0)
			{
				return;
			}
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");

			if (newName.Length > NAME_LENGTH_MAX)
			{
				PopUp.CreateCommonPrompt(global::Solnelix.SR.MenuChangeNameBeyondLimitPopupTitle, global::Solnelix.SR.MenuChangeNameBeyondLimitPopupMsg);
				return;
			}

			_isSending = true;
			ProfileModel.Instance.ChangePlayerNameAsync(newName).ContinueWith(result =>
			{
				this.OnYesTap();
			}).OnCompleted(result =>
			{
				_isSending = false;
			});
		}
	}
}
