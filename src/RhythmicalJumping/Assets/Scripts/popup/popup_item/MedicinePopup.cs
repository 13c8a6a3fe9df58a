/*
 * Base popup for using or buying a recovery medicine. A subclass must set m_FormatMessage and
 * m_ItemType before OnSet runs. OnSet then picks one of three layouts: pay one medicine if the
 * player holds any, pay five diamonds if they hold any, or send them to the shop. Config saves the
 * global back-key state and disables it, and each close path restores it once the shrink tween
 * ends.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class MedicinePopup : PopupBase
{
	#region SERIALIZE_FIELDS
	[SerializeField]
	private Camera m_Camera;

	[SerializeField]
	protected GameObject m_Base;

	[SerializeField]
	private UILabel m_MedicineCountLabel;

	[SerializeField]
	private UILabel m_DiamondCountLabel;

	[SerializeField]
	private UILabel m_MessageLabel;

	[SerializeField]
	private GameObject m_NoticeLabel;

	[SerializeField]
	private UISprite m_Frame;

	[SerializeField]
	private UISprite m_PriceIcon;

	[SerializeField]
	private UILabel m_PriceLabel;

	[SerializeField]
	private UISprite m_MedicineIcon;

	[SerializeField]
	private GameObject m_BuyButton;

	[SerializeField]
	private GameObject m_ShopButton;
	#endregion

	#region VARS
	protected string m_FormatMessage;
	protected string m_ItemType;
	/// <summary>
	/// Optional action taken from the "callback" key and run after OnCloseTap finishes closing.
	/// </summary>
	protected System.Action callback;
	#endregion

	#region UNITY_CALLBACK
	private void Start ()
	{
		m_Base.transform.localScale = new Vector3 (0.2f, 0.2f, 1f);
		HOTween.To (m_Base.transform, 0.3f, new TweenParms ().Prop ("localScale", Vector3.one).Ease (EaseType.EaseOutBack));
	}
	#endregion

	#region OVERRIDE
	public override void Config (int baseCameraDepth, Vector3 position)
	{
		// The previous back-key state is saved so the close handlers can put it back.
		m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
		GlobalUIController.Instance.EnableBackKey = false;
		// The camera depth is fixed at 103, whatever baseCameraDepth is passed.
		m_Camera.depth = 103f;
		this.transform.localPosition = position;
	}

	public override void OnSet (object data)
	{
		if (data != null) {
			var o = data as Dictionary<string, object>;
			// Non-null data must be a dictionary containing "callback". Indexing throws if the key
			// is missing.
			callback = o ["callback"] as System.Action;
		}

		int diamondCount = Solnelix.Models.ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond;
		int medicineCount = Solnelix.Models.ProfileModel.Instance.CurrentPlayer.BasicInfo.SkillPotionCount;
		// m_ItemType must already be set. For stamina the medicine count is forced to 0, so a
		// stamina popup only ever shows the diamond or shop layout.
		if (m_ItemType.Equals (Solnelix.SR.StaminaMedicine)) {
			medicineCount = 0;
		}

		m_MedicineCountLabel.text = medicineCount.ToString ();
		m_DiamondCountLabel.text = diamondCount.ToString ();

		// For example, 2 potions give the medicine icon with price "1". 0 potions and 10 diamonds
		// give the diamond icon with price "5". Having neither shows the shop button, a 59-high
		// frame and no notice.
		if (medicineCount != 0) {
			m_PriceIcon.spriteName = m_MedicineIcon.spriteName;
			m_PriceIcon.MakePixelPerfect ();
			if (m_PriceLabel != null) {
				m_PriceLabel.text = "1";
			}
			m_BuyButton.SetActive (true);
			m_ShopButton.SetActive (false);
			// m_FormatMessage receives the currency name and the price as its two format
			// arguments.
			m_MessageLabel.text = string.Format (m_FormatMessage, m_ItemType, 1);
			m_Frame.height = 86;
			m_NoticeLabel.SetActive (true);
		} else if (diamondCount != 0) {
			m_PriceIcon.spriteName = "diamond";
			m_PriceIcon.MakePixelPerfect ();
			if (m_PriceLabel != null) {
				m_PriceLabel.text = "5";
			}
			m_BuyButton.SetActive (true);
			m_ShopButton.SetActive (false);
			m_MessageLabel.text = string.Format (m_FormatMessage, Solnelix.SR.ShopDiamond, 5);
			m_Frame.height = 86;
			m_NoticeLabel.SetActive (true);
		} else {
			m_BuyButton.SetActive (false);
			m_ShopButton.SetActive (true);
			m_MessageLabel.text = Solnelix.SR.GotoShop;
			m_Frame.height = 59;
			m_NoticeLabel.SetActive (false);
		}
	}
	#endregion

	#region ON_EVENT_UI
	public void OnCloseTap ()
	{
		// The buttons are disabled first so taps during the 0.3 s shrink cannot start a second
		// action.
		Disabled ();
		SoundManager.Instance.PlaySE ("Sound/SE/se_btn_cancel", 1f, false);
		HOTween.To (m_Base.transform, 0.3f, new TweenParms ().Prop ("localScale", Vector3.zero).Ease (EaseType.EaseInBack).OnComplete (() =>
		{
			// Closing happens only after the tween finishes. The back key is restored and the
			// callback invoked after that.
			this.Close (Beltelio.UI.CloseType.Cancel);
			GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
			if (callback != null) {
				callback ();
			}
		}));
	}

	public void OnShopTap ()
	{
		Disabled ();
		SoundManager.Instance.PlaySE ("Sound/SE/se_btn_tap", 1f, false);
		HOTween.To (m_Base.transform, 0.3f, new TweenParms ().Prop ("localScale", Vector3.zero).Ease (EaseType.EaseInBack).OnComplete (() =>
		{
			this.Close (Beltelio.UI.CloseType.Cancel);
			GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
			// The shop path opens ShopPage and does not run the stored callback.
			NavigationHelper.Instance.Navigate (typeof(ZendeTra.ShopPage), null, false);
		}));
	}
	#endregion

	/// <summary>
	/// Only the UIButton components on the buy and shop objects are turned off, and an object
	/// without one is skipped.
	/// </summary>
	protected void Disabled ()
	{
		Debug.Log ("Tap!!");
		var button = m_BuyButton.GetComponent<UIButton> ();
		if (button != null) {
			button.enabled = false;
		}
		button = m_ShopButton.GetComponent<UIButton> ();
		if (button != null) {
			button.enabled = false;
		}
	}
}
