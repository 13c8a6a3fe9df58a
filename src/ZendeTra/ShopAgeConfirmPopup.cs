/*
 * Age-group confirmation popup that grows in over 0.3 seconds and then loads its AgeTableView. The
 * table's rows answer through the static Instance, which is set in OnSet. When the popup is
 * disabled, it runs the yes or no callback according to m_IsYesCallback. OnFinsihClick marks the
 * popup as finished first, so that closing through it skips both callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using Solnelix.Models;
using Solnelix;
using Holoville.HOTween;
using System;

namespace ZendeTra
{
  public class ShopAgeConfirmPopup : CommonPopupController
  {
    private System.Action m_FinishCallBack;
    [SerializeField]
    private AgeTableView _ageTableViewController;
    private bool m_IsFinsihCallback;

    public static ShopAgeConfirmPopup Instance { private set; get;}

    protected override void Start()
    {
      m_Base.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
      HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).OnComplete(()=>{
        // The table reloads only after the opening tween finishes, so AgeGroups is read at that
        // point.
        _ageTableViewController.ReloadData();
      }));
    }

    public override void OnSet(object data)
    {
      Init();
      // AgeTableView's confirm handler reaches this popup through Instance.
      Instance = this;
      var args = data as Dictionary<string, System.Action>;

      m_Title.text = SR.ShopPopupAgeConfirmTitle;

      if (args["OnYesTap"] != null)
      {
        m_YesCallback = args["OnYesTap"];
      }
      if (args["OnNoTap"] != null)
      {
        m_NoCallback = args["OnNoTap"];
      }
    }

    public override void OnDisable()
    {
      // When OnFinsihClick started the close, neither callback runs.
      if (!m_IsFinsihCallback)
      {
        if (m_IsYesCallback)
        {
          if (m_YesCallback != null)
            m_YesCallback();
        }
        else
        {
          if (m_NoCallback != null)
            m_NoCallback();
        }
      }
    }

    public void OnFinsihClick()
    {
      m_IsFinsihCallback = true;

      // The flag is set before the tween, so OnDisable sees it when Close disables the object.
      HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).OnComplete(() =>
      {
        Close(Beltelio.UI.CloseType.Ok);
      }));
    }
  }
}
