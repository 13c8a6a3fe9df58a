/*
 * Popup that lists years or months through YearMonthTableView. OnSet reads the interval name and
 * the starting value as strings. Start sets the static Instance, grows the popup and loads the
 * table once the tween ends. A row tap sets SelectedYearOrMonth, whose setter forwards the value
 * to NewShopAgeConfirmPopup.Instance, and then calls OnFinsihClick to shrink and close. OnDisable
 * runs the yes or no callback only when the popup was not closed through OnFinsihClick.
 */
using UnityEngine;
using System.Collections.Generic;
using Solnelix.Models;
using Solnelix;
using Holoville.HOTween;
using System;

namespace ZendeTra
{
  public class YearMonthListPopup : CommonPopupController
  {
    private System.Action m_FinishCallBack;
    [SerializeField]
    private YearMonthTableView _yearMonthViewController;
    private bool m_IsFinsihCallback;
    private int _selectedYearOrMonth;
    private YearMonthTableView.IntervalType _yearOrMonthType;

    public static YearMonthListPopup Instance { private set; get; }
    public int SelectedYearOrMonth
    {
      get { return _selectedYearOrMonth;}
      set
      {
        _selectedYearOrMonth = value;
        // NewShopAgeConfirmPopup.Instance must already be set, because every assignment passes the
        // value straight to it.
        NewShopAgeConfirmPopup.Instance.SetSelectedYearOrMonth(value, _yearOrMonthType);
      }
    }

    protected override void Start()
    {
      SoundManager.Instance.PlaySE("Sound/SE/se_window_pop", 1f, false);
      // Instance is set before the table loads, because every cell reads SelectedYearOrMonth
      // through it for highlighting.
      Instance = this;
      m_Base.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
      HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).OnComplete(()=>{
        // The table reloads only after the 0.3-second opening tween, using the interval and value
        // set in OnSet.
        _yearMonthViewController.ReloadData(_yearOrMonthType, _selectedYearOrMonth);
      }));
    }

    public override void OnSet(object data)
    {
      Init();
      var args = data as Dictionary<string, object>;
      string type = args["YearMonthType"] as string;
      string yearMonth = args["YearMonth"] as string;

      _yearOrMonthType = YearMonthTableView.IntervalType.Month;
      // Only the exact string "Year" selects years; any other value leaves Month.
      if (type.Equals(YearMonthTableView.IntervalType.Year.ToString()))
      {
        _yearOrMonthType = YearMonthTableView.IntervalType.Year;
      }

      int monthYearInput;
      // A value that does not parse becomes 0, which matches no row, so nothing is highlighted.
      int.TryParse(yearMonth, out monthYearInput);
      _selectedYearOrMonth = monthYearInput;

      if (args["OnYesTap"] != null)
      {
        m_YesCallback = args["OnYesTap"] as System.Action;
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
      // The flag is set before the tween, so OnDisable sees it when Close runs.
      m_IsFinsihCallback = true;

      HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).OnComplete(() =>
      {
        Close(Beltelio.UI.CloseType.Ok);
      }));
    }
  }
}
