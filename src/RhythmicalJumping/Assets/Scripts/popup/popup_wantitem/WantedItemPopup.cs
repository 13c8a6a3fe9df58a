/*
 * Lets the player choose a wanted piece for their wish list. On Initialize it publishes itself as
 * the static Instance. Both choices send the wish-list change, report the piece ID either to the
 * optional "Change" action or straight to the profile edit scene, and then close through OnNoTap.
 * OnNoTap restores the back key and runs the optional "Finish" action.
 */
using UnityEngine;
using System.Collections.Generic;
using Solnelix;
using Solnelix.Models;

namespace ZendeTra
{
	public class WantedItemPopup : SendGiftPage
	{
		#region PROPERTIES
		public static WantedItemPopup Instance
		{
			get;
			private set;
		}
		#endregion

		#region PRIVATE_VARS
		private System.Action<int> onSetPiece;
		private System.Action onFinish;
		#endregion

		#region UNITY_CALLBACK
		protected override void Initialize ()
		{
            base.Initialize();
            // Each initialised popup overwrites Instance, so it always points to the latest one.
            Instance = this;
		}
		#endregion

		#region OVERRIDE

		public override void OnSet (object data)
		{
			m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
			GlobalUIController.Instance.EnableBackKey = false;

			if (data != null) {
				var o = data as Dictionary<string, object>;
				if (o.ContainsKey ("Change")) {
					onSetPiece = o ["Change"] as System.Action<int>;
				}
				if (o.ContainsKey ("Finish")) {
					onFinish = o ["Finish"] as System.Action;
				}
			}
		}

		public void OnNoTap ()
		{
			// The back key is restored before the base close runs.
			GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
			base.OnNoTap ();
			if (onFinish != null) {
				onFinish ();
			}
		}

		#endregion

		public void OnPieceClick (PieceData data)
		{
			// The request is started without waiting for its result, so the UI update below
			// follows immediately.
			Solnelix.Models.ProfileModel.Instance.ChangeWishListAsync (data.PieceInfo.Id);

			if (onSetPiece == null) {
				ProfileEditSceneController.Instance.UpdateWant (data);
			} else {
				onSetPiece (data.PieceInfo.Id);
			}

			this.OnNoTap ();
		}

		public void OnCancelClick ()
		{
			// Id 0 clears the wish, and the profile edit scene receives null instead of a piece.
			var id = 0;
			Solnelix.Models.ProfileModel.Instance.ChangeWishListAsync (id);

			if (onSetPiece == null) {
				ProfileEditSceneController.Instance.UpdateWant (null);
			} else {
				onSetPiece (id);
			}
				
			this.OnNoTap ();
		}
	}
}
