/*
 * Confirms the sale of several pieces of equipment at once. OnSet sums each item's Price and Medal
 * into the two labels, fills in the localized message with the item count, and stores the confirm
 * and cancel callbacks taken from the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using Solnelix.Models;
using Solnelix;
using Beltelio;

namespace ZendeTra
{
  public class ClosetSellMultiPopup : CommonPopupController
  {
    [SerializeField]
    private UILabel m_PriceLabel;
    [SerializeField]
    private UILabel m_CoinLabel;

    public override void OnSet(object data)
    {
      Init();

      var args = data as Dictionary<string, object>;
      var equipments = args["equipments"] as List<Equipment>;

      int price = 0;
      int coin = 0;
      foreach (var equipment in equipments)
      {
        // For example, items priced 100 and 50 with medals 3 and 2 show 150 and 5.
        price += equipment.Data.Price;
        coin += equipment.Data.Medal;
      }

      // Literal backslash-n sequences in the localized text are turned into real line breaks.
      m_Content.text = SR.ClosetSellMultiMsg(equipments.Count).Replace("\\n", "\n");
      m_PriceLabel.text = price.ToString();
      m_CoinLabel.text = coin.ToString();

      if (args["callback"] != null)
      {
        m_YesCallback = args["callback"] as System.Action;
      }
      if (args["cancelcallback"] != null)
      {
        m_NoCallback = args["cancelcallback"] as System.Action;
      }

    }
  }

}
