/*
 * Shows a campaign result announcement popup with a title, a result stamp, a message table and up
 * to two choice buttons, and reports which button was used. OnSet reads the caller's dictionary,
 * fills the table and picks the stamp sprite. Start then plays the grow-in animation. Both button
 * handlers record an index and reuse OnBackTap, which shrinks the popup. After that animation it
 * releases the table's atlas, closes the popup, restores the back-key flag and calls the callback
 * with the index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Beltelio.UI;

/// <summary>
/// Popupのコントローラ
/// </summary>
public class CampaignAnnouncePopupController : PopupBase
{
    [SerializeField]
    private GameObject m_Base = null;

    [SerializeField]
    private Camera m_Camera = null;

    /// <summary>
    /// Popupのタイトル
    /// </summary>
    [SerializeField]
    private UILabel m_Title = null;

    /// <summary>
    /// 当選・落選のハンコ
    /// </summary>
    [SerializeField]
    private UISprite m_Result = null;

    /// <summary>
    /// Popupのメッセージ
    /// </summary>
    [SerializeField]
    private CampaignAnnouncePopupTable m_Table = null;

    /// <summary>
    /// Which button was chosen: -1 until a button is pressed, then 0 or 1, which also blocks any
    /// later press.
    /// </summary>
    private int m_Index;
    private Action<int> OnFinished;

    /// <summary>
    /// Popupの表示位置を調整
    /// </summary>
    /// <param name="baseCameraDepth"></param>
    /// <param name="position"></param>
    public override void Config(int baseCameraDepth, Vector3 position)
    {
        // Adds to the camera's own depth rather than replacing it, so the depth set in the prefab
        // keeps its offset above the base depth.
        m_Camera.depth += baseCameraDepth;
        transform.localPosition = position;
    }

    /// <summary>
    /// Popupの基本設定
    /// </summary>
    public override void OnSet(object data)
    {
        // Saves the global back-key flag so that OnBackTap can restore it, then turns it off while
        // the popup is open.
        m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
        GlobalUIController.Instance.EnableBackKey = false;

        // Reads the keys "Settings", "Dic" and "Callback" by indexer, so each one must be present
        // in the dictionary.
        Dictionary<string, object> hDic = data as Dictionary<string, object>;
        CampaignAnnouncePopupSettings hSettings = hDic["Settings"] as CampaignAnnouncePopupSettings;
        object obj = hDic["Dic"];
        Action<int> hCallback = hDic["Callback"] as Action<int>;
        m_Title.text = hSettings.Title;
        
        m_Table.SetData(hSettings, obj);
        // 当選・落選のハンコ
        string[] files = { "announce_finish", "announce_winning", "announce_reject", };
        // The integer value of Result indexes the three names, so a value of 1 selects
        // "announce_winning"; a value outside 0 to 2 throws.
        m_Result.spriteName = files[(int)hSettings.Result];
        OnFinished = hCallback;
        // Starts with no selection, so closing through OnBackTap alone reports -1 to the callback.
        m_Index = -1;
    }

    protected override void Initialize()
    {
        base.Initialize();
    }

    /// <summary>
    /// ポップアップを表示
    /// </summary>
    private void Start()
    {
        UITable table = m_Table.GetComponent< UITable >();
        if ( table != null )
        {
            // Lays out the table before the scale tween starts, so its children are positioned
            // when the popup grows in.
            table.Reposition();
            table.repositionNow = true;
        }

        SoundManager.Instance.PlaySE("Sound/SE/se_window_pop", 1f, false);

        // Grows the base from 0.2 to full size over 0.3 seconds with an overshooting ease.
        m_Base.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        HOTween.To(m_Base.transform, 0.3f,
            new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f)).Ease(EaseType.EaseOutBack));
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public void OnBackTap()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel", 1f, false);

        HOTween.To(m_Base.transform, 0.3f, new TweenParms().
        Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).
        OnComplete( () =>
        {
            // Atlas release and the callback wait until the shrink finishes, so the callback sees
            // the popup already closed and the back key restored.
            m_Table.ReleaseAtlas();
            Close(CloseType.Ok);
            GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;

            if (OnFinished != null)
            {
                OnFinished (m_Index);
            }

            UnityEngine.Debug.Log("Popup OnBackTap Done.");
        }));
    }

    public void OnClickButton1()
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

    public void OnClickButton2()
    {
        // 既に選択している
        if (m_Index >= 0)
        {
            UnityEngine.Debug.Log("Popup Already Done.");
            return ;
        }
        m_Index = 1;
        OnBackTap();
    }
}
