/*
 * Shows a premium popup whose content comes from a PremiumNavItem. OnSet saves and disables the
 * global back key and stores the caller's Callback. Start waits under a loading indicator until
 * the item reports IsLoaded, then pops the frame in. OnBackTap, which the item also calls when it
 * finishes, shrinks the frame, closes, restores the back key and calls the callback with 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Beltelio.UI;
using Solnelix;
using Solnelix.Models;

public class PremiumLoginPopupController : PopupBase
{
	[SerializeField]
	private GameObject m_Base;
	
	[SerializeField]
	private Camera m_Camera;
	
	[SerializeField]
	private PremiumNavItem m_Premium;

	private Action<int> onFinish;
	
	public override void Config(int baseCameraDepth, Vector3 position){
		m_Camera.depth += baseCameraDepth;
		this.transform.localPosition = position;
	}

	public override void OnSet(object data)
	{
		m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
		GlobalUIController.Instance.EnableBackKey = false;
		
		var d = data as Dictionary<string, object>;
		// A Callback value that is not an Action<int> leaves onFinish null, which OnBackTap
		// tolerates by skipping the call.
		var action = d["Callback"] as Action<int>;
		
		m_Premium.OnFinish = OnBackTap;
		this.onFinish = action;
	}

	protected override void Initialize()
	{	
	}
	
	protected override void OnNavigatedTo(NavigationEventArgs e)
	{
	}
	
	IEnumerator Start()
	{
		LoadingLite.Show();

		// The near-zero scale keeps the frame practically invisible while the item loads; it jumps
		// to 0.2 only after loading ends and then tweens to full size.
		m_Base.transform.localScale = new Vector3(0.005f, 0.005f, 1.0f);

		while(!m_Premium.IsLoaded)
		{
			yield return null;
		}
		yield return new WaitForEndOfFrame();

		SoundManager.Instance.PlaySE("Sound/SE/se_window_pop");
		m_Base.transform.localScale = new Vector3(0.2f, 0.2f, 1.0f);
		Holoville.HOTween.HOTween.To( m_Base.transform, 0.3f, new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one).Ease(Holoville.HOTween.EaseType.EaseOutBack));

		LoadingLite.Hide();
	}
	
	public void OnBackTap()
	{
		if(m_Premium.IsBusy)
		{
			Debug.LogWarning("m_Premium.IsBusy");
			return;
		}
		// IsBusy is set before the 0.3 s tween so repeated taps, or the item's own OnFinish,
		// cannot start a second close.
		m_Premium.IsBusy = true;
		SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
		
		Holoville.HOTween.HOTween.To( m_Base.transform, 0.3f, new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.zero).Ease(Holoville.HOTween.EaseType.EaseInBack).OnComplete(
			delegate()
			{
				Close(CloseType.Ok);
				GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
				
				if(this.onFinish != null)
				{
					this.onFinish(0);
				}
				Debug.Log("Popup OnBackTap Done.");
			}));
	}
}
