using UnityEngine;
using System;
using System.Collections.Generic;
using Beltelio;
using Solnelix.Models;

namespace ZendeTra
{
	/// <summary>
	/// 17-3_Connect: キャンペーンコードを入力して特典を受け取る
	/// </summary>
	public class MenuBeforeLoginPopup : CommonPopupController
	{
		[SerializeField]
		private UIInput _codeInput;

		[SerializeField]
		private UIButton _sendButton;

		private RedeemOption _redeemOption;
		private bool _isSending;

		#region OVERRIDE
		public override void OnSet (object data)
		{
			this.Init ();

			var options = data as Dictionary<string, object>;
			_redeemOption = options["RedeemOption"] as RedeemOption;
			m_YesCallback = options["OnYesTap"] as Action;

			m_Title.text = global::Solnelix.SR.SceneMenuCampaignCode;
		}
		#endregion

		#region UNITY_CALLBACK
		private void Update ()
		{
			_sendButton.isEnabled = !_isSending && !string.IsNullOrEmpty(_codeInput.value);
		}
		#endregion

		public void OnSendClick ()
		{
			if (_isSending || string.IsNullOrEmpty(_codeInput.value))
			{
				return;
			}
			_isSending = true;
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");

			GiftModel.Instance.RedeemItemAsync(_redeemOption, _codeInput.value).ContinueWith(result =>
			{
				PopUp.CreateCommonPrompt(global::Solnelix.SR.MenuCampaginCodeReceiveGiftPopupTitle, global::Solnelix.SR.MenuCampaginCodeReceiveGiftPopupMsg, () =>
				{
					this.OnYesTap();
				}, null);
			}).OnCompleted(result =>
			{
				_isSending = false;
			});
		}
	}
}
