/*
 * Single-button alert popup. OnSet fills the title, the button label and the callback from
 * optional dictionary keys, and Start grows the background into view. Tapping OK runs the
 * callback, then closes at once with no shrink animation.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Holoville.HOTween;

public class CommonAlertController : PopupBase
{
	[SerializeField]protected UILabel m_Title;
	[SerializeField]protected UILabel m_OkLabel;
	[SerializeField]protected GameObject m_Background;
	[SerializeField]protected Camera m_Camera;

	protected Action m_OkCallback;

	void Start()
	{
		m_Background.transform.localScale = new Vector3(0.2f, 0.2f, 1);
		HOTween.To(m_Background.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
	}

	public override void Config(int baseCameraDepth, Vector3 position)
	{
		m_Camera.depth += baseCameraDepth;
		transform.localPosition = position;
	}

	/// <summary>
	/// Keys that are missing leave the current label text, or a null callback, unchanged.
	/// </summary>
	public override void OnSet(object data)
	{
		Dictionary<string, object> dic = data as Dictionary<string, object>;
		if (dic.ContainsKey("title") ) {
			m_Title.text = dic["title"] as string;
		}
		if (dic.ContainsKey("ok") ) {
			m_OkLabel.text = dic["ok"] as string;
		}
		if (dic.ContainsKey("ok_callback") ) {
			m_OkCallback = dic["ok_callback"] as Action;
		}
	}

	public void OnOkTap()
	{
		if (m_OkCallback != null) {
			m_OkCallback();
		}
		Close(Beltelio.UI.CloseType.Ok);
	}
}
