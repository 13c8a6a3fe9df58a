/*
 * Runs a modal popup. OnSet reads a dictionary of title, content, icon list, buttons and
 * callbacks, fills the title and the NewCommonPopupTable, and turns off the global back key. Start
 * repositions the table and plays a pop-in tween. A button press records its index, fires OnSelect
 * at once and then goes through OnBackTap. OnBackTap shrinks the popup and, when the tween
 * completes, releases atlases, closes, restores the back key and reports the index to OnFinished.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Teldanor;
using Beltelio;
using Beltelio.UI;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using Solnelix.Models;
using Beltelio.Data;
using ZendeTra;

public class NewCommonPopupController : PopupBase {

    [SerializeField] protected GameObject m_Base;
    [SerializeField] protected Camera m_Camera;
    [SerializeField] protected UILabel m_Title;
    [SerializeField] protected NewCommonPopupTable m_Table;

    /// <summary>
    /// Index of the pressed button, -1 until one is pressed; it also blocks a second press and is
    /// what OnFinished receives, so a back-tap dismissal reports -1.
    /// </summary>
    protected int m_Index;
    protected Action<int> OnSelect;
    protected Action<int> OnFinished;
    /// <summary>
    /// Set once the closing tween starts, so repeated back taps do not start a second close.
    /// </summary>
    private bool m_Closing;

    public override void Config(int baseCameraDepth, Vector3 position)
    {
        // Adds to the depth set on the prefab's camera, so this popup renders relative to the base
        // depth passed in.
        m_Camera.depth      += baseCameraDepth;

        this.transform.localPosition   = position;

        return;
    }
	
    public override void OnSet(object data)
    {
        // Remembers the current back-key setting so the close callback can restore it.
        m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
        GlobalUIController.Instance.EnableBackKey = false;

        // The data must be a dictionary with at least List, Callback and Settings keys, because a
        // missing key makes the indexer throw; without Settings, the Title, Content, Type and
        // Button keys are read too.
        Dictionary<string, object> Datas = data as Dictionary<string, object>;
        // リスト
        object literal = Datas["List"];

        // コールバック
        List<Action<int>> callBackList = Datas["Callback"] as List<Action<int>>;

        // 別のコンストラクタもあるので、条件分岐
        NewCommonPopupSettings settings = Datas["Settings"] as NewCommonPopupSettings;
        if (settings == null)
        {
            // タイトル
            string title = Datas["Title"] as string;

            // 本文
            string content = Datas["Content"] as string;

            // 種別
            int? type = Datas["Type"] as int?;

            // ボタン
            List<NewCommonPopupButton.ButtonInfo> btns = Datas["Button"] as List<NewCommonPopupButton.ButtonInfo>;

            // Type must hold an int here, since Value throws when it is null.
            settings = new NewCommonPopupSettings((NewCommonPopupIcons.IconType)type.Value);
            settings.Title = title;
            settings.Content = content;
            if (btns == null)
            {
                settings.SetDefaultButtons(callBackList.Count);
            }
            else
            {
                settings.SetButtons(btns);
            }
        }

        // ここで、宣言しないとUnityに怒られます
        m_Title.text = settings.Title;

        if (m_Table != null)
        {
            m_Table.SetData(settings, literal);
        }

        // The first callback becomes OnFinished and the second OnSelect; with an empty list
        // neither is set.
        if (callBackList.Count > 0)
        {
            OnFinished = callBackList[0];
        }

        if (callBackList.Count > 1)
        {
            OnSelect = callBackList[1];
        }

        m_Index = -1;
        m_Closing = false;
    }

    // Use this for initialization
    protected override void Initialize()
    {
        base.Initialize();

        return;
    }

    protected void Start()
    {
        if (m_Table != null)
        {
            UITable table = m_Table.GetComponent<UITable>();
            if (table != null)
            {
                table.Reposition();
                table.repositionNow = true;
            }
        }

        // 開くSE
        SoundManager.Instance.PlaySE("Sound/SE/se_window_pop");
        // Starts at 20% scale and eases back up to full size over 0.3 seconds.
        m_Base.transform.localScale = new Vector3(0.2f, 0.2f, 1.0f);
        HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
    }

    public void OnBackTap()
    {
        if (m_Closing)
        {
            return;
        }
        m_Closing = true;
        // 閉じるSE
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
        // Everything after the shrink, including Close and the OnFinished call, waits for the
        // tween's completion callback.
        HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero)
            .Ease(EaseType.EaseInBack)
            .OnComplete(() =>
        {
            if (m_Table != null)
            {
                m_Table.ReleaseAtlas();
            }

            Close(CloseType.Ok);
            GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;

            if (OnFinished != null)
            {
                OnFinished(m_Index);
            }
            Debug.Log("Popup OnBackTap Done.");
        }));
    }

    public void OnClickButton1()
    {
        if (m_Index >= 0)
        {
            Debug.Log("Popup Already Done.");
            return;
        }
        // OnSelect fires immediately with 0, before the close animation; OnFinished gets the same
        // index only after that animation ends.
        m_Index = 0;
        if (OnSelect != null)
        {
            OnSelect(m_Index);
        }

        OnBackTap();
    }

    public void OnClickButton2()
    {
        if (m_Index >= 0)
        {
            Debug.Log("Popup Already Done.");
            return;
        }
        m_Index = 1;
        if (OnSelect != null)
        {
            OnSelect(m_Index);
        }

        OnBackTap();
    }
}
