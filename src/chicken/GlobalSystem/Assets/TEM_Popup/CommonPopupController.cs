/*
 * Shows a yes/no or single-button dialog with a pop-in animation and runs the chosen callback when
 * the dialog is disabled. A caller first uses Config to place the popup and offset its camera,
 * then OnSet with a CommonPopupSetting to fill in text, button styles and callbacks and to size
 * the background. OnYesTap or OnNoTap records the choice, shrinks the dialog and then calls Close.
 * OnDisable later restores the back-key flag that Init saved and invokes the callback matching the
 * recorded choice.
 */
using System;
using Holoville.HOTween;
using Beltelio.UI;
using UnityEngine;

/// <summary>
/// 「画像はめ込み」版共通ダイアログのController系
/// </summary>
public class CommonPopupController : PopupBase
{
	/// <summary>
	/// Fixed amount added to the background height in OnSet, on top of the button-group offset and
	/// the per-mode margin.
	/// </summary>
	protected const int TEXTURE_OFFSET = 46;

    [SerializeField]
    protected UILabel m_Title;

    [SerializeField]
    protected UILabel m_Content;

    [SerializeField]
    protected GameObject m_Base;

    [SerializeField]
    protected GameObject m_ButtonGroup;

    [SerializeField]
    protected GameObject m_YesButton;

    [SerializeField]
    protected UISprite m_YesButtonBackground;

    [SerializeField]
    protected UILabel m_YesButtonTitle;

    [SerializeField]
    protected GameObject m_NoButton;

    [SerializeField]
    protected UISprite m_NoButtonnBackground;

    [SerializeField]
    protected UILabel m_NoButtonTitle;
    
    [SerializeField]
    protected UISprite m_Background;

    [SerializeField]
    protected Camera m_Camera;

    /// <summary>
    /// These are filled from the setting in OnSet and invoked only from OnDisable.
    /// </summary>
    protected Action m_YesCallback = null;
    protected Action m_NoCallback = null;
    /// <summary>
    /// Set by the tap handlers; because it starts false, a popup disabled without any tap runs the
    /// no callback if one was set.
    /// </summary>
    protected bool m_IsYesCallback = false;
    
    /// <summary>
    /// The base starts at 0.2 scale and tweens to full size over 0.3 seconds with an overshooting
    /// ease.
    /// </summary>
    protected virtual void Start()
    {
        //SE再生
        SoundManager.Instance.PlaySE("Sound/SE/se_window_pop", 1.0f, false);

        //デフォルトからアニメーションさせないといけない？
        m_Base.transform.localScale = new Vector3(0.2f, 0.2f, 1f);

        //ポップアップ表示時の動作をアニメーションでいれる
        HOTween.To
        (
            m_Base.transform,
            0.3f,
            new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack)
        );
    }

    /// <summary>
    /// The back key is restored only when OnSet ran Init, since m_EnableBackKey holds the saved
    /// value only after Init.
    /// </summary>
    public virtual void OnDisable()
    {
        if (m_IsSet)
        {
            GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
        }

        if (m_IsYesCallback)
        {
            if (m_YesCallback != null)
            {
                m_YesCallback();
            }
        }
        else
        {
            if (m_NoCallback != null)
            {
                m_NoCallback();
            }
        }
    }

    /// <summary>
    /// Adds to the camera's current depth, so calling this twice offsets it twice.
    /// </summary>
    public override void Config(int baseCameraDepth, Vector3 position)
    {
        m_Camera.depth += baseCameraDepth;
        this.transform.localPosition = position;
    }

    /// <summary>
    /// Init must run first so that the back-key state is saved before the popup disables it.
    /// </summary>
    public override void OnSet(object data)
    {
        Init();

        CommonPopupSetting setting = data as CommonPopupSetting;
        var tempCaption = setting.Title;
        var tempContent = setting.Content;
		m_Title.text = tempCaption;
        m_Title.color = setting.ContentColor;
		m_Content.text = tempContent;
		m_Content.color = setting.ContentColor;
        
        SetButtonColor(m_YesButtonBackground, m_YesButtonTitle, setting.YesButtonType);
        SetButtonColor(m_NoButtonnBackground, m_NoButtonTitle, setting.NoButtonType);

        m_YesButtonBackground.width = setting.ButtonWidth;
        m_NoButtonnBackground.width = setting.ButtonWidth;

        // An empty title keeps whatever text the label already has.
        if (setting.YesButtonTitle != string.Empty)
        {
            m_YesButtonTitle.text = setting.YesButtonTitle;
        }
        if (setting.NoButtonTitle != string.Empty)
        {
            m_NoButtonTitle.text = setting.NoButtonTitle;
        }

        int lineCount = (int)(m_Content.printedSize.y / m_Content.fontSize);

        Transform b_t = m_ButtonGroup.transform;
        // Places the button group 20 units below the content label's top position minus its
        // height, so longer content pushes the buttons down.
        b_t.localPosition = m_Content.transform.localPosition - new Vector3(0, m_Content.height + 20, 0);

        //-------------------------------------------
        // ボタンの配置と背景サイズを変える
        //-------------------------------------------
        //なんかのレスポンスが遅いので、とりあえずポップアップのサイズを、ボタン一つの短いときと長いときで dif を変えてあげる必要がある
        int dif = 0;
        
        // A prompt shows only the yes button and needs less room, so its margin is 80 instead of
        // 180.
        if (setting.IsPrompt == true)
        {
            m_YesButton.SetActive(true);
            m_NoButton.SetActive(false);
            dif = 80;
        }
        else
        {
            m_YesButton.SetActive(true);
            m_NoButton.SetActive(true);
            dif = 180;
        }
        
        
        // For example, a button group at y = -200 in prompt mode gives 200 + 80 + 46 + 30 = 356.
        m_Background.height = (int)(Mathf.Abs(b_t.localPosition.y)) + dif + TEXTURE_OFFSET + 30;
        // With the 356 example, integer division puts the background at y = 178.
        this.m_Background.transform.localPosition = new Vector3(0, m_Background.height/2);

        // A null callback in the setting leaves the stored callback unchanged.
        if (setting.YesCallback != null)
        {
            m_YesCallback = setting.YesCallback;
        }
        if (setting.NoCallback != null)
        {
            m_NoCallback = setting.NoCallback;
        }
    }

    public void OnYesTap()
    {
        // Blocks repeated taps, including on the other button, while the close tween runs.
        if (m_IsDone)
        {
            Debug.Log("Popup Already Done.");
            return;
        }

        m_IsDone = true;
        m_IsYesCallback = true;

        //SE再生
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1.0f, false);

        //ポップアップが消えるときのアニメーション
        HOTween.To
        (
            m_Base.transform,
            0.3f,
            new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack)
            .OnComplete(( ) =>
            {
                // Closing waits until the shrink animation finishes.
                Close(CloseType.Ok);
            })
        );
    }

    public void OnNoTap()
    {
        if (m_IsDone)
        {
            Debug.Log("Popup Already Done.");
            return;
        }

        m_IsDone = true;
        m_IsYesCallback = false;

        //SE再生
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel", 1.0f, false);

        //ポップアップが消えるときのアニメーション
        HOTween.To
        (
            m_Base.transform,
            0.3f,
            new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack)
            .OnComplete(() =>
            {
                Close(CloseType.Cancel);
            })
        );
    }

    /// <summary>
    /// Any button type not listed leaves the sprite and label colour unchanged.
    /// </summary>
    private void SetButtonColor(UISprite sprite, UILabel buttonLabel, CommonPopupButton type)
    {
        switch (type)
        {
            case CommonPopupButton.Yellow:
                sprite.spriteName = "btn_yellow";
                buttonLabel.color = new Color(0.25490196078431373f, 0.18039215686274512f, 0.1411764705882353f);
                break;
            case CommonPopupButton.Normal:
                sprite.spriteName = "btn_nomal";
                buttonLabel.color = new Color(0.25490196078431373f, 0.18039215686274512f, 0.1411764705882353f);
                break;
            case CommonPopupButton.Attention:
                sprite.spriteName = "btn_attention";
                buttonLabel.color = Color.white;
                break;
        }
    }
}
