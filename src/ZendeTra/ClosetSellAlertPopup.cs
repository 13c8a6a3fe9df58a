/*
 * Shows the equipment about to be sold as icons laid out in a UITable and stores the confirm and
 * cancel callbacks. OnSet expects a dictionary with the keys "equipments", "callback" and
 * "cancelcallback". One icon is added under the grid for each equipment, and the grid is then told
 * to reposition.
 */
using UnityEngine;
using System.Collections.Generic;
using Solnelix.Models;
using Solnelix;

namespace ZendeTra
{
  public class ClosetSellAlertPopup : CommonPopupController
  {
    [SerializeField]
    private UITable m_ItemGrid;
    [SerializeField]
    private GameObject m_RareGameObject;

    public override void OnSet(object data)
    {
      Init();

      var args = data as Dictionary<string, object>;
      var equipments = args["equipments"] as List<Equipment>;

      foreach (var equipment in equipments)
      {
        var rareObject = NGUITools.AddChild(m_ItemGrid.gameObject, m_RareGameObject);
        SetItemWithEquipment(equipment, rareObject);
        // This runs after SetItemWithEquipment, so the count-based scale replaces the fixed 0.61
        // scale set there.
        rareObject.transform.localScale = Utilities.GetNumberDependingScale(equipments.Count);
      }

      // The table lays out its children on its next update, after all icons have been added.
      m_ItemGrid.repositionNow = true;

      // A null callback value leaves the existing callback field unchanged.
      if (args["callback"] != null)
      {
        m_YesCallback = args["callback"] as System.Action;
      }
      if (args["cancelcallback"] != null)
      {
        m_NoCallback = args["cancelcallback"] as System.Action;
      }

    }

    private void SetItemWithEquipment(Equipment equipment, GameObject addedGameObject)
    {
      // Every icon gets this scale first, and OnSet then overwrites it.
      addedGameObject.transform.localScale = new Vector3(0.61f, 0.61f);
      var iconTexture = addedGameObject.GetComponent<EquipmentIconController>();
      iconTexture.Set(equipment.Data);
    }
  }
}
