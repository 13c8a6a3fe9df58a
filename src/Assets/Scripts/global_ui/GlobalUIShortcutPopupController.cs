/*
 * Shortcut popup whose buttons lead to other scenes. Most tap handlers go through OnTap, which
 * ignores the tap while another popup is open; otherwise it plays the tap sound and passes the
 * target scene type and parameter on to Hide. The My Room and GB buttons skip OnTap and act
 * directly. ShowAnim and HideAnim drive the fade and scale with HOTween over AnimTime.
 */
using ZendeTra;

using System;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Solnelix.Models;

public class GlobalUIShortcutPopupController : GlobalUIPopupBaseController
{
	public GlobalUIShortcutPopupController(){}

	/// <summary>
	/// When any popup is already open, this returns without playing a sound or hiding.
	/// </summary>
	private void OnTap (bool immediate = false, Type nextScene = null, object param = null)
	{
		//クリックしたときに掲示物が見えるので破棄
		if(PopUp.IsAnyPopup()){
			Debug.LogWarning("Popup alive...");
			return;
		}

		SoundManager.Instance.PlaySE ("Sound/SE/se_btn_tap2");
		Hide (immediate, nextScene, param);
	}

	public void OnMissionTap()
	{
		OnTap (false, typeof(MissionSceneController));
	}

	public void OnTeamTap()
	{
		// Passes no scene type, so Hide receives a null nextScene.
		OnTap ();
	}

	public void OnGachaTap()
	{
		OnTap(false, typeof(GachaSceneController));
	}

	public void OnShopTap()
	{
		OnTap (false, typeof(ShopPage));
	}

	public void OnMuseumTap()
	{
		OnTap(false, typeof(MuseumSceneController));
	}

	public void OnCouponTap()
	{
		OnTap (false, typeof(CouponSceneController));
	}

	/// <summary>
	/// If the current scene is already My Room, it is refreshed with the current profile's basic
	/// info instead of being navigated to again. This path neither checks for other popups nor
	/// hides this one.
	/// </summary>
	public void OnMyRoomTap()
	{
		SoundManager.Instance.PlaySE ("Sound/SE/se_btn_tap2");

		if (NavigationHelper.Instance.isCurrentType (typeof(MyRoomSceneController))) {
			NavigationHelper.Instance.Refresh(new MyRoomSceneMoveData(SystemManager.Instance.CurrentProfile.BasicInfo));

		}
		else{
			NavigationHelper.Instance.Navigate (typeof(MyRoomSceneController), new MyRoomSceneMoveData(SystemManager.Instance.CurrentProfile.BasicInfo));

		}
	}

	public void OnCircleTap()
	{
		OnTap (false, typeof(CircleSceneController));
	}

	public void OnFriendTap()
	{
		OnTap(false, typeof(ZendeTra.FriendListPage));
	}

	public void OnCatalogueTap()
	{
		OnTap(false, typeof(CatalogQuestSceneController));
	}

	public void OnMenuButtonTap()
	{
		OnTap (false, typeof(MenuPage));
	}

	public void OnGBTap()
	{
		// Hands a fixed scene id and address to ToNextScene, then hides without the popup check.
		GlobalUIController.Instance.ToNextScene (1000, "https://bbs.forum.example/index.php");
		Hide ();
	}

	protected override void ShowAnim()
	{
		// The popup starts transparent at 0.8 scale and then grows back to full scale with an
		// overshooting ease while fading in. Only the alpha tween carries the completion callback.
		SetAllButton( true ) ;

		m_AlphaWidget.alpha = 0f;
		var t = transform;
		t.localScale = Vector3.one * 0.8f;
		gameObject.SetActive (true);

		HOTween.To (m_AlphaWidget, AnimTime, new TweenParms ().Prop ("alpha", 1).OnComplete (OnShowAnimCompleted));
		HOTween.To (t, AnimTime, new TweenParms ().Prop ("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
	}

	protected override void HideAnim()
	{
		// Hiding only fades alpha; the scale is left as it is.
		HOTween.To (m_AlphaWidget, AnimTime, new TweenParms ().Prop ("alpha", 0).OnComplete (OnHideAnimCompleted));
	}
}
