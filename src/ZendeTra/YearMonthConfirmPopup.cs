/*
 * Asks the user to confirm the year and month they entered. The "Year" and "Month" values arrive
 * as strings and are parsed to integers for the localized message, and the yes and no callbacks
 * are taken from the same dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using Solnelix.Models;
using Solnelix;

namespace ZendeTra
{
  public class YearMonthConfirmPopup : CommonPopupController
  {
    public override void OnSet(object data)
    {
      Init();
      var args = data as Dictionary<string, object>;
      string year = args["Year"] as string;
      string month = args["Month"] as string;
      int yearNumber;
      // A null or non-numeric string parses to 0, so the message then shows 0 rather than failing.
      int.TryParse(year, out yearNumber);
      int monthNumber;
      int.TryParse(month, out monthNumber);

      m_Title.text = SR.ShopPopupAgeInputConfirmTitle;
      m_Content.text = SR.ShopPopupAgeInputConfirmMsg(yearNumber, monthNumber);

      if (args["OnYesTap"] != null)
      {
        m_YesCallback = args["OnYesTap"] as System.Action;
      }
      if (args["OnNoTap"] != null)
      {
        m_NoCallback = args["OnNoTap"] as System.Action;
      }
    }
  }
}
