/*
 * Fills a sell confirmation popup for one equipment item owned by the current player. OnSet reads
 * "equipmentID", "callback" and "cancelcallback" from a dictionary, then finds the equipment by
 * Id. It shows the item's price, medal value, icon and a message with its name and level, and
 * stores the two actions for the yes and no buttons.
 */
using UnityEngine;
using Solnelix;
using Solnelix.Models;
using System.Linq;
using System.Collections.Generic;

namespace ZendeTra
{
public class ClosetSellSinglePopup : CommonPopupController {

	[SerializeField]
	private EquipmentIconController m_EquipmentIconController;
	[SerializeField]
	private UILabel m_PriceLabel;
	[SerializeField]
	private UILabel m_CoinLabel;

	public override void OnSet(object data)
	{
		Init ();
		var args = data as Dictionary<string, object>;
		int equipmentID = System.Convert.ToInt32 (args ["equipmentID"]);
		var equipment = ProfileModel.Instance.CurrentPlayer.Equipments.FirstOrDefault (e => e.Id == equipmentID);
		m_PriceLabel.text = equipment.Data.Price.ToString ();
		m_CoinLabel.text = equipment.Data.Medal.ToString ();
		m_EquipmentIconController.Set (equipment.Data);
		// Turns literal backslash-n sequences in the localized text into real line breaks.
		m_Content.text = SR.ClosetSellSingleMsg (equipment.Data.Name, equipment.Level).Replace (@"\n", "\n");
		if (null != args ["callback"])
		{
			m_YesCallback = args ["callback"] as System.Action;
		}

		if (null != args ["cancelcallback"])
		{
			m_NoCallback = args ["cancelcallback"] as System.Action;
		}
	}
}
}
