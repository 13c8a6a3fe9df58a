/*
 * Shows a Twitter login popup with user ID and password inputs. It disables the back key while
 * open and grows in on Start. The login and register buttons both shrink and close the popup, then
 * restore the back key; neither reads the inputs or calls a callback.
 */
using UnityEngine;
using Holoville.HOTween;
using Beltelio.UI;

/// <summary>
/// Twitterログイン
/// </summary>
public class TwitterLoginPopupController : PopupBase
{
    /// <summary>
    /// ベースオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_Base = null;

    /// <summary>
    /// Cameraオブジェクト
    /// </summary>
    [SerializeField]
    private Camera m_Camera = null;

    [SerializeField]
    private UIInput _userIDInput;

    [SerializeField]
    private UIInput _pwdInput;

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
        // Stores the current back-key flag so that the close path can restore it.
        m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;   // バックキー無効にする
        GlobalUIController.Instance.EnableBackKey = false;

        // Passes the data on to the base class after the back key is disabled.
        base.OnSet(data);
    }

    /// <summary>
    /// ポップアップは表示
    /// </summary>
    protected virtual void Start()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_window_pop", 1f, false);

        // Grows the base from 0.2 to full size over 0.3 seconds.
        m_Base.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        HOTween.To(m_Base.transform, 0.3f,
            new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseOutBack));
    }

    /// <summary>
    /// ログインボタン
    /// </summary>
    public virtual void OnLoginTap()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel", 1f, false);

        // Restores the back key only after the shrink completes, so the back key stays disabled
        // during the animation.
        HOTween.To(m_Base.transform, 0.3f, new TweenParms().
        Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).
        OnComplete( () =>
        {
            Close(CloseType.Ok);
            GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
        }));
    }

    /// <summary>
    /// 新規登録ボタン
    /// </summary>
    public void OnRegistTap()
    {
        // Registering takes the same close path as logging in.
        OnLoginTap();
    }
}
