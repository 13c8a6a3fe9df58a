/*
 * Toggles the unread-news mark on each top-scene badge update, and opens the notification page on
 * click unless a popup is open.
 */
using UnityEngine;

public class NotificationBar : MonoBehaviour
{
	[SerializeField] private Transform _noticeMark;

	private void Start()
	{
		// Without the top scene controller no handler is attached, so the mark keeps its initial
		// state.
		if (ZendeTra.TopSceneController.Instance == null)
		{
			Debug.LogWarning("TopSceneController.Instance = null.");
			return;
		}
		ZendeTra.TopSceneController.Instance.OnBadgeUpdateEvent += () =>
		{
			this._noticeMark.gameObject.SetActive(Solnelix.Models.MyPageModel.Instance.HasUnreadNews);
		};
	}

	public void OnClick()
	{
		if (PopUp.IsAnyPopup())
		{
			Debug.Log("Popup alive...");
		}
		else
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1f, false);
			NavigationHelper.Instance.Navigate(typeof(ZendeTra.NotificationPage), null, false);
		}
	}
}
