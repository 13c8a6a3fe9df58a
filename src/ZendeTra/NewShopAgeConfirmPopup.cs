/*
 * Asks for a birth year and month through two buttons, each of which opens a YearMonthListPopup
 * for its interval. The list popup sends the choice back through SetSelectedYearOrMonth, which
 * updates the stored value and its label. OnFinsihClick shows an error prompt for any month later
 * than the current one. Otherwise it shrinks the popup, passes the year and month to the shop's
 * diamond table and closes with Ok. The static Instance lets the list popup reach this object.
 */
using UnityEngine;
using System.Collections.Generic;
using Solnelix.Models;
using Solnelix;
using Holoville.HOTween;

namespace ZendeTra
{
  public class NewShopAgeConfirmPopup : CommonPopupController
  {
    [SerializeField]
    private UIButton _yearBtn;
    [SerializeField]
    private UIButton _monthBtn;
    [SerializeField]
    private UILabel _yearLabel;
    [SerializeField]
    private UILabel _monthLabel;

    /// <summary>
    /// These are the starting values shown in the labels until the user picks something.
    /// </summary>
    private int _year = 1990;
    private int _month = 1;

    public static NewShopAgeConfirmPopup Instance { private set; get;}

    // Use this for initialization
    protected override void Start()
    {
      base.Start();
      // The list popup's SelectedYearOrMonth setter calls through Instance, so Instance must be
      // set before a list popup is opened.
      Instance = this;

      _yearLabel.text = _year.ToString();
      _monthLabel.text = _month.ToString();

      UIEventListener.Get(_yearBtn.gameObject).onClick = delegate(GameObject go)
      {
        // The current value is passed along with the interval, and the completion callback is
        // empty.
        PopUp.CreateYearMonthListPopup(YearMonthTableView.IntervalType.Year, _year, () => {
        });                 
      };

      UIEventListener.Get(_monthBtn.gameObject).onClick = delegate(GameObject go)
      {
        PopUp.CreateYearMonthListPopup(YearMonthTableView.IntervalType.Month, _month, () => {
        });  
      };
    }

    public override void OnSet(object data)
    {
      Init();
      var args = data as Dictionary<string, System.Action>;

      m_Title.text = SR.ShopPopupAgeConfirmTitle;

      // A null entry leaves the existing callback field unchanged.
      if (args["OnYesTap"] != null)
      {
        m_YesCallback = args["OnYesTap"];
      }
      if (args["OnNoTap"] != null)
      {
        m_NoCallback = args["OnNoTap"];
      }
    }

    public void OnFinsihClick()
    {
      bool isError = false;
      var today = System.DateTime.Now;
      // For example, if today is month 5 of year Y, then year Y with month 6 is rejected, while
      // year Y with month 5 and any earlier year pass.
      if (_year > today.Year || (_year == today.Year && _month > today.Month))
      {
        isError = true;
      }

      if (isError)
      {
        PopUp.CreateCommonPrompt(SR.ShopPopupDiamondNotEnoughTitle, SR.ShopPopupNotYet, null, null, false);
      }
      else
      {
        // SetBirthday and Close run only after the 0.3-second shrink tween completes.
        HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).OnComplete(() =>
        {
          ShopPage.Instance.DiamondTableViewController.SetBirthday(_year, _month);
          Close(Beltelio.UI.CloseType.Ok);
        }));
      }

    }

    /// <summary>
    /// The list popup calls this whenever its selection changes, so the label updates before the
    /// list closes.
    /// </summary>
    public void SetSelectedYearOrMonth(int yearOrMonth, YearMonthTableView.IntervalType type)
    {
      if (type == YearMonthTableView.IntervalType.Year)
      {
        _year = yearOrMonth;
        _yearLabel.text = _year.ToString();
      }
      else
      {
        _month = yearOrMonth;
        _monthLabel.text = _month.ToString();
      }
    }
  }
}
