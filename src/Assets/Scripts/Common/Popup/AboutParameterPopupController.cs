/*
 * Shows a fixed-text popup that explains four parameters. OnSet stores an optional Action passed
 * as data and fills the four labels. Start plays the open sound, grows the panel from 0.2 scale
 * with an overshoot tween and sets the title. OnCloseTap shrinks the panel to zero, closes the
 * popup only after that tween ends, and then runs the stored Action.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using Beltelio.UI;
using Solnelix.Models;
using Solnelix;

public class AboutParameterPopupController : PopupBase 
{
    [SerializeField]
    private GameObject m_Base;

	[SerializeField]
	private Camera m_Camera;

	[SerializeField] UILabel m_Title;
	[SerializeField] UILabel m_HPLabel;			//体力についてのラベル
	[SerializeField] UILabel m_LuckLabel;		//運についてのラベル
	[SerializeField] UILabel m_PowerLabel;		//パワーについてのラベル
	[SerializeField] UILabel m_TechnicLabel;	//テクニックについてのラベル

	private Action onFinish;

	public override void Config (int baseCameraDepth, Vector3 position)
	{
		// Adds the caller's base depth to the prefab's own camera depth rather than replacing it.
		m_Camera.depth += baseCameraDepth;
		transform.localPosition = position;
	}
	public override void OnSet (object data)
	{
		// Data that is not an Action leaves onFinish null, and closing then runs no callback.
		onFinish = data as Action;
		m_HPLabel.text = SR.AboutParamHP;
		m_LuckLabel.text = SR.AboutParamLuck;
		m_PowerLabel.text = SR.AboutParamPower;
		m_TechnicLabel.text = SR.AboutParamTech;
	}
	
	protected virtual void Start()
	{
        SoundManager.Instance.PlaySE("Sound/SE/se_window_pop",1);
        m_Base.transform.localScale = new Vector3(0.2f, 0.2f, 1.0f);
		HOTween.To(m_Base.transform, 0.3f, new TweenParms()
			.Prop("localScale", Vector3.one)
			.Ease(EaseType.EaseOutBack));
        m_Title.text = SR.AboutParamTitle;
	}

    public void OnCloseTap()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel",1);
        HOTween.To(m_Base.transform, 0.3f, new TweenParms()
            .Prop("localScale", Vector3.zero)
            .Ease(EaseType.EaseInBack)
            .OnComplete(() => 
            { 
                Close(CloseType.Ok);
                if (onFinish != null) onFinish();        
            }));
    }
}
