/*
 * Base notification page: Initialize stores the page in the static Instance, Start hides loading
 * and chat and sets up the global UI, and it offers a mask setter and a home action.
 */
using UnityEngine;
using Solnelix;

namespace ZendeTra
{
	/// 通知ページの親
	public class NotificationPage : TorlaNorPage
	{
        /// <summary>
        /// Holds the page that ran Initialize most recently; nothing here resets it.
        /// </summary>
        public static NotificationPage Instance { get; private set; }

		protected override void Initialize ()
		{
			base.Initialize ();
            Instance = this;
		}

		/// <summary>
		/// Write-only: the value switches the global navigation shield.
		/// </summary>
		public bool IsMask {
			set
			{
				GlobalUIController.Instance.EnableNaviShield (value);
			}
		}

        protected void Start()
        {
            LoadingController.Instance.HideBigLoading();
            ChatController.Instance.Show(false);
            GlobalUIController.Instance.Show(true);
            GlobalUIController.Instance.SetTitle(this);
            GlobalUIController.Instance.HideLeftGroup(true);
            GlobalUIController.Instance.HideMarquee();
            GlobalUIController.Instance.HideBottomGroup(true);
        }

		public void BackToHome ()
		{
            GlobalUIController.Instance.OnHomeBtnTap();

            // Cancels thumbnail work after the home button action.
            LiveThumbTexture.Instance.Cancel();
		}
	}
}
