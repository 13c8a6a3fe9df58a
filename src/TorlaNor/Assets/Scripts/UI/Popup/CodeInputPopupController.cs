/*
 * Shows a code-entry popup and passes the entered text to a callback when it closes. Update greys
 * out and disables the OK button every frame while the input is empty. OnClickOK marks the choice
 * with index 0 and closes through OnBackTap. Any other path through OnBackTap first clears the
 * input, so the callback receives an empty string unless OK was pressed.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using Beltelio.UI;

/// <summary>
/// Code入力Popupのコントローラ
/// </summary>
public class CodeInputPopupController : PopupBase
{
    [SerializeField]
    private GameObject m_Base = null;

    [SerializeField]
    private Camera m_Camera = null;

    /// <summary>
    /// コード入力
    /// </summary>
    [SerializeField]
    private UIInput m_CodeInput = null;

    [SerializeField]
    private UIButton m_OKButton = null;

    [SerializeField]
    private UISprite m_OKButtonSprite = null;

    /// <summary>
    /// -1 until OK is pressed, then 0; OnBackTap uses it to decide whether to keep the typed code.
    /// </summary>
    private int m_Index;
    private Action<string> OnFinished;

    /// <summary>
    /// Popupの表示位置を調整
    /// </summary>
    /// <param name="baseCameraDepth"></param>
    /// <param name="position"></param>
    public override void Config(int baseCameraDepth, Vector3 position)
    {
        // Offsets the camera from its prefab depth by the base depth.
        m_Camera.depth += baseCameraDepth;
        transform.localPosition = position;
    }

    /// <summary>
    /// Popupの基本設定
    /// </summary>
    public override void OnSet(object data)
    {
        m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
        GlobalUIController.Instance.EnableBackKey = false;

        // "Callback" must be present; it receives the input text after the close animation.
        var hDic = data as System.Collections.Generic.Dictionary<string, object>;
        var hCallback = hDic["Callback"] as Action<string>;
        OnFinished = hCallback;
        // Starts with no selection, so a plain back tap clears the input.
        m_Index = -1;
    }

    protected override void Initialize()
    {
        base.Initialize();
    }

    /// <summary>
    /// Popup Poppingを初める
    /// </summary>
    void Start()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_window_pop", 1f, false);

        m_Base.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        HOTween.To(m_Base.transform, 0.3f,
				   new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseOutBack));
    }

    /// <summary>
    /// OKボタンが無効状態かチェック
    /// </summary>
    private void Update()
    {
        // 空白かどうかチェック
        if( m_CodeInput.value == null || m_CodeInput.value == string.Empty )
        {
            m_OKButton.isEnabled = false;
            m_OKButtonSprite.color = Color.gray;
        }
        else
        {
            m_OKButton.isEnabled = true;
            m_OKButtonSprite.color = Color.white;
        }
    }

    /// <summary>
    /// 送信を押されたら
    /// </summary>
    public void OnBackTap()
    {
        // クリアする
        if( m_Index != 0 )
        {
            // Clearing happens before the tween starts, so the callback sees an empty string for
            // any close other than OK.
            if( m_CodeInput.value != null )
            {
                m_CodeInput.value = string.Empty;
            }
        }

        SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel", 1f, false);

        HOTween.To(m_Base.transform, 0.3f, new TweenParms().
        Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).
			OnComplete( () =>
			{
				Close(CloseType.Ok);

				GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
				if (OnFinished != null)
				{
					// Reads the input after Close has been called, so the value is whatever the
					// field holds at the end of the animation.
					OnFinished(m_CodeInput.value);
				}

				UnityEngine.Debug.Log("Popup OnBackTap Done.");
        }));
    }

	/// <summary>
    /// OKボタンがクリック
	/// </summary>
    public void OnClickOK()
    {
        // 既に選択している
        if (m_Index >= 0)
        {
            UnityEngine.Debug.Log("Popup Already Done.");
            return ;
        }
        m_Index = 0;
        OnBackTap();
    }
}
