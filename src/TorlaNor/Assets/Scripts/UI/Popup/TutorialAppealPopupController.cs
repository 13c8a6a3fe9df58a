/*
 * Shows a tutorial appeal popup whose background is a texture supplied by the caller. OnDestroy
 * clears the texture reference before the base cleanup.
 */
using UnityEngine;
using ZendeTra;
using Beltelio;
using Beltelio.Data;

/// <summary>
/// Popup
/// </summary>
public class TutorialAppealPopupController : NewCommonPopupController
{
    /// <summary>
    /// 背景
    /// </summary>
    [SerializeField]
    private UITexture m_BG;
    /// <summary>
    /// メッセージ
    /// </summary>
    [SerializeField]
    private UILabel m_Text;


    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="data"></param>
    public override void OnSet(object data)
    {
        m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
        GlobalUIController.Instance.EnableBackKey = false;

        // "Callback" and "Texture" must both be present in the dictionary.
        var hDic = data as System.Collections.Generic.Dictionary<string, object>;
        var hCallback = hDic["Callback"] as System.Action<int>;
        var hTexture = hDic["Texture"] as Texture2D;

        m_BG.mainTexture = hTexture;
        OnFinished = hCallback;
        m_Index = -1;
    }

    void OnDestroy()
    {
        // Releases the widget's hold on the caller's texture before the base cleanup.
        m_BG.mainTexture = null;
        base.OnDestroy();
    }
}
