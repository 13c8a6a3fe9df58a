/*
 * Reuses a chat tab component to show image stamps in a popup. Start may wait one frame, then
 * plays a sound, puts the tab into image mode with the stamps held by ChatController, and grows
 * the base from 0.2 scale. A back tap shrinks the base, switches the chat off and closes with Ok.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Beltelio.UI;
using Solnelix.Models;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ImageStampPopupController : PopupBase
{
	[SerializeField]
	protected GameObject m_Base;
	
	[SerializeField]
	protected Camera m_Camera;

	[SerializeField]
	protected ChatTabController m_ChatTab;
	
	public override void Config (int baseCameraDepth, Vector3 position)
	{
		// Adds the base depth as an offset to the camera's own depth instead of replacing it.
		this.m_Camera.depth += baseCameraDepth;
		this.transform.localPosition = position;
	}
	
	public override void OnSet (object data)
	{
	}

	protected override void Initialize()
	{
		base.Initialize();
	}

	IEnumerator Start()
	{
		// Waits a single frame only and does not check the callback again afterwards.
		if (m_ChatTab.Tabs[0].OnClickCallBack == null)
		{
			yield return 0;
		}
		SoundManager.Instance.PlaySE("Sound/SE/se_window_pop", 1f, false);

		this.m_Base.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
		
		m_ChatTab.ShowPager(false);
		// The tab's button is wired to OnBackTap, so it closes this popup.
		m_ChatTab.onClickButton = OnBackTap;
		m_ChatTab.SetImageStampForTabs(ChatController.Instance.imageContents);
		m_ChatTab.SwitchToImageMode();
		
		HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
		yield break;
	}
		
	public void OnBackTap()
	{
		SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel", 1f, false);
		HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).OnComplete(() =>
		{
			     ChatController.Instance.SwitchOff();
				this.Close(Beltelio.UI.CloseType.Ok);
		}));
	}
}
