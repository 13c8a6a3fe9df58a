using UnityEngine;
using Solnelix;

namespace ZendeTra
{
	/// <summary>
	/// 03-9-2_強制アップデート画面: ストアへ誘導し、閉じない
	/// </summary>
	public class ForceUpdatePopup : CommonPopupController
	{
		public const string AppStoreURL = "https://store.partyapp.example/ios";
		public const string GooglePlayURL = "https://store.partyapp.example/android";

#if UNITY_IPHONE
		public const string StoreName = "App Store";
		public static string GetShopURL() { return AppStoreURL; }
#else
		public const string StoreName = "Google Play";
		public static string GetShopURL() { return GooglePlayURL; }
#endif

		#region OVERRIDE
		public override void OnSet(object data)
		{
			var setting = new CommonPopupSetting(true, SR.UpdatePopupTitle, SR.ForceUpdateMsg(StoreName));
			setting.YesButtonTitle = SR.ForceUpdateButton(StoreName);
			base.OnSet(setting);
		}

		protected override void OnBackButtonPressed()
		{
		}
		#endregion

		/// ストアを開く（ポップアップは残す）
		public void OnUpdateTap()
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1.0f, false);
			Application.OpenURL(GetShopURL());
		}
	}
}
