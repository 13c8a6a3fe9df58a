/*
 * Shows a popup that lists gift items to be received. OnSet reads "giftItems" and "onYesTap" from
 * a dictionary, sets the title and a message built from the item count, and keeps the action.
 * Start plays a sound and grows the base from 0.2 to full size, and only then hands the stored
 * list to the table view, so OnSet must run before that tween ends. OnNoTap shrinks the base to
 * zero and then closes with Cancel, and the stored action runs whenever the component is disabled.
 */
using UnityEngine;
using Solnelix;
using Holoville.HOTween;
using ZendeTra;
using System.Collections.Generic;

namespace ZendeTra
{
public class MaintenanceReceiveAllPopup : PopupBase
{
    protected const int DEFAULT_CONTENT_HEIGHT = 76;
	
    [SerializeField]
    private GiftItemTableView _giftItemTableViewController;
    private List<GiftBoxData> _giftItemList;
    [SerializeField]
    protected UILabel       m_Title;
    [SerializeField]
    protected UILabel       m_Content;
    [SerializeField]
    protected GameObject    m_Base;
    [SerializeField]
    protected UISprite      m_Background;
    [SerializeField]
    protected Camera        m_Camera;

    /// <summary>
    /// Filled from the "onYesTap" entry in OnSet and invoked from OnDisable.
    /// </summary>
    protected System.Action m_NoCallback;

    private void Start()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_window_pop", 1f, false);
        
        m_Base.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        // The base grows from 0.2 to 1 with an overshooting ease. x and y change, and z stays at
        // 1.
        HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).OnComplete(() =>
                                                                                                                                          {
            // The table is filled only after the open animation has finished, using the list that
            // OnSet stored.
            _giftItemTableViewController.ReloadData(_giftItemList);
        }));
    }

    public void OnDisable()
    {
        if(null != m_NoCallback)
        {
            m_NoCallback();
        }
    }

    public override void Config(int baseCameraDepth, Vector3 position)
    {
        // Adds to the depth already set on the camera, so each call raises it by the given base
        // depth again.
        m_Camera.depth += baseCameraDepth;
        transform.localPosition = position;
    }

    void Test()
    {
        _giftItemList = new List<GiftBoxData>();

        for (int i = 0; i < 30; i++) {

            GiftBoxData giftData = new GiftBoxData(string.Empty, 1, 1, string.Empty);
            _giftItemList.Add(giftData);
        }

        _giftItemTableViewController.ReloadData(_giftItemList);
    }

    public override void OnSet(object data)
    {
        var args = data as Dictionary<string, object>;

        // An "as" cast, so a value that is not a List<GiftBoxData> gives null, and the Count call
        // below then throws.
        _giftItemList       = args["giftItems"] as List<GiftBoxData>;
        m_Title.text        = SR.MaintenancePopupReceiveTitle;

        m_Content.text      = SR.MaintenancePopupReceiveMsg(_giftItemList.Count);

        // The key must be present, because indexing a Dictionary with a missing key throws
        // KeyNotFoundException. A null value leaves any earlier action in place.
        if (null != args ["onYesTap"])
        {
            m_NoCallback = args ["onYesTap"] as System.Action;
        }
    }

    public void OnFinsihClick()
    {
        
    }

    public void OnNoTap()
    {
        // The cancel sound and Close run only after the shrink tween completes, so the popup stays
        // visible while it animates away.
        HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).OnComplete(() =>
                                                                                                                                             {
            SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel", 1f, false);
            Close(Beltelio.UI.CloseType.Cancel);
        }));
    }
}
}
