/*
 * A popup showing the chat tab in text-stamp mode. Start is a coroutine: if the first tab has no
 * click callback yet, it waits one frame. It then hides the pager, sends the tab's onClickButton
 * to OnBackTap, loads the text contents from ChatController and scales in. Closing shrinks the
 * popup and switches the chat controller off before Close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Beltelio.UI;
using Solnelix;
using Solnelix.Models;
using LitJson;

public class TextStampPopupController : PopupBase 
{
	#region Members

	[SerializeField]
	protected GameObject m_Base;

	[SerializeField]
	protected Camera m_Camera;

	[SerializeField]
	protected ChatTabController m_ChatTab;

	#endregion

	#region Methods/
	
	/// <summary>
	/// Configure the specified baseCameraDepth and position.
	/// </summary>
	/// <param name="baseCameraDepth">Base camera depth.</param>
	/// <param name="position">Position.</param>
	public override void Config( int baseCameraDepth, Vector3 position )
	{
		m_Camera.depth += baseCameraDepth;
		this.gameObject.transform.localPosition = position;
	}
	
	/// <summary>
	/// Raises the set event.
	/// </summary>
	/// <param name="data">Data.</param>
	public override void OnSet( object data )
	{
	}
	
	/// <summary>
	/// Initialize
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize ();
	}
	
	/// <summary>
	/// Start callback
	/// </summary>
	IEnumerator Start()
	{
		if (m_ChatTab.Tabs [0].OnClickCallBack == null) {
			// Waits a single frame and does not check the callback again.
			yield return 0;
		}

		SoundManager.Instance.PlaySE( "Sound/SE/se_window_pop" );
		m_Base.transform.localScale = new Vector3( 0.2f, 0.2f, 1f );

		m_ChatTab.ShowPager (false);

		// A click on the chat tab's button closes this popup.
		m_ChatTab.onClickButton = OnBackTap;
		m_ChatTab.SetTextStampForTabs(ChatController.Instance.textContents);
		m_ChatTab.SwitchToTextMode ();
		
		HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop ("localScale", Vector3.one).Ease (EaseType.EaseOutBack));
		yield break;
	}
	
	/// <summary>
	/// Raises the back tap event.
	/// </summary>
	public void OnBackTap()
	{
		SoundManager.Instance.PlaySE( "Sound/SE/se_btn_cancel" );

		HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop ("localScale", Vector3.zero).Ease (EaseType.EaseInBack).OnComplete(()=>{
			// The chat controller is switched off only after the shrink finishes.
			ChatController.Instance.SwitchOff();
			Close( CloseType.Ok );
		} ) );
	}
	#endregion
}
