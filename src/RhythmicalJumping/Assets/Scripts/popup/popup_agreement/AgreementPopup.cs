/*
 * Shows the terms-of-use confirmation with three actions: read the terms, read the privacy policy,
 * or agree. The _IsSelected flag lets only one action run at a time. The two reading actions open
 * a detail popup and pass ClosePopup as its callback so the flag can be cleared again. Agreeing
 * ends with OnYesTap, which runs the callback stored in OnSet.
 */
using UnityEngine;
using System;
using Beltelio;
using Beltelio.UI;
using System.IO;
using Solnelix.Models;

namespace ZendeTra
{
	public class AgreementPopup : CommonPopupController
	{
		#region SERIALIZE_FIELDS
		[SerializeField]
		private UIButton _agreeButton;

		[SerializeField]
		private UIButton _textButton;

		[SerializeField]
		private UIButton _privacyButton;
		#endregion

		private bool _IsSelected;

		#region UNITY_CALLBACK
		protected override void Start ()
		{
			_IsSelected = false;

			base.Start ();
		}
		#endregion

		#region OVERRIDE
		public override void OnSet (object data)
		{
			this.Init ();

			// Only an Action payload replaces the yes callback. Any other data keeps the callback
			// already set.
			var callback = data as Action;
			if (callback != null) {
				m_YesCallback = callback;
			}

			m_Title.text = "利用規約確認";
		}
		#endregion

		/// <summary>
		/// Given to the detail popups as their callback, so a new choice can be made once they
		/// report back.
		/// </summary>
		void ClosePopup ()
		{
			_IsSelected = false;
		}

		#region ON_EVENT_UI
		public void OnTextClick ()
		{
			if (_IsSelected) {
				Debug.Log ("Select done.");
				return;
			}
			_IsSelected = true;
			_textButton.isEnabled = false;
			// The text button stays disabled until the fetch finishes. The fetched text is saved
			// as AgreementDetail.txt under the persistent data path before it is shown.
			AppModel.Instance.GetLatestAgreementAsync ().ContinueWith ((result) => {
				var message = result.Result;
				var fileName = Application.persistentDataPath + "/AgreementDetail.txt";
				File.WriteAllText (fileName, message);
				PopUp.CreateAgreementDetailPopup (Solnelix.SR.LawAgreementTitle, "\n" + message, ClosePopup);
			}).OnCompleted ((result) => {
				_textButton.isEnabled = true;
			});
		}

		public void OnPrivacyClick ()
		{
			if (_IsSelected) {
				Debug.Log ("Select done.");
				return;
			}
			_IsSelected = true;

			_privacyButton.isEnabled = false;
			PopUp.CreateAgreementDetailPopup ("プライバシーポリシー", "\n" + LegalInformations.PrivacyPolicy, ClosePopup);
			_privacyButton.isEnabled = true;
		}

		public void OnAgreeClick ()
		{
			if (_IsSelected) {
				Debug.Log ("Select done.");
				return;
			}
			_IsSelected = true;

			// For an unregistered player the agreement is only marked as read locally. A
			// registered player's acceptance is sent to the server, and the popup confirms only
			// after that call completes, whatever its result.
			if (!SystemManager.Instance.Model.IsRegistered) {
				AppModel.Instance.MarkAgreementAsRead ();
				this.OnYesTap ();
			} else {
				AppModel.Instance.AcceptAgreementAsync ().ContinueWith ((result) => {
				}).OnCompleted ((result) => {
					this.OnYesTap ();
				});
			}
		}

		#endregion
	}
}
