/*
 * Lets the player edit the text of a tweet in a memo-edit popup and returns it through a callback.
 * OnSet fills the input with the form text and stores the callback. OnOkTap rejects an edited text
 * longer than the limit with an error prompt. Otherwise it shrinks and closes the popup. OnNoTap
 * empties the text and reuses the OK path, so cancelling sends null.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using Beltelio;
using Beltelio.UI;
using ZendeTra;

/// <summary>
/// ツイート
/// </summary>
public class TweetPopupController : MemoEditPopupController
{
    [SerializeField]
    protected UISprite m_Icon;

    private Action<string> onFinished;

    /// <summary>
    /// ポップアップ開ける時
    /// </summary>
    /// <param name="data"></param>
    public override void OnSet(object data)
    {
        m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;   // バックキー無効にする
        GlobalUIController.Instance.EnableBackKey = false;

        // "Form" is the starting tweet text and "Callback" receives the result.
        var hDic = data as Dictionary<string, object>;
        string hStr = hDic["Form"] as string;
        Action<string> hCallback = hDic["Callback"] as Action<string>;

        m_Input.value = hStr;
        onFinished = hCallback;
    }

    /// <summary>
    /// OKボタン
    /// </summary>
    public override void OnOkTap()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel", 1f, false);
        // The length limit applies only after an edit, so an unedited long starting text passes.
        if ( m_HaveChange && m_MemoLabel.text.Length > m_LimitLength )
        {

            // Shows an error prompt and keeps the popup open so the player can shorten the text.
            string hMessage = string.Format ("ツイートは最大{0}文字です。", m_LimitLength);
            PopUp.CreateCommonPrompt ("エラー", hMessage, null, null, false);
            return;

        }
        HOTween.To(m_Base.transform, 0.3f, new TweenParms().
            Prop("localScale",  Vector3.zero).Ease(EaseType.EaseInBack).
            OnComplete (() =>
        {


            if (onFinished != null)
            {
                // An unchanged, empty text is reported as null rather than an empty string, which
                // is the case OnNoTap sets up.
                if( !m_HaveChange && m_MemoLabel.text.Equals( string.Empty ) )
                {
                    onFinished( null );
                }else{

                    onFinished(m_MemoLabel.text);
                }
            }

            // The callback runs before Close, unlike the other popups here, which close first.
            Close(CloseType.Ok);
            GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
        }));
    }

    public void OnNoTap()
    {
        // Resets both flags so that OnOkTap skips the length check and reports null.
        m_HaveChange = false;
        m_MemoLabel.text = string.Empty;

        OnOkTap();
    }
}
