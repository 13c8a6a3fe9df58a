/*
 * Builds a popup that shows one grid entry per gift item and a message with the item count. OnSet
 * reads "giftItems" and "onYesTap" from a dictionary. It adds a child made from the item template
 * for each gift and fills it through its GiftItemCellController. It then asks the grid to
 * reposition and sizes the item widget to fit all entries.
 */
using UnityEngine;
using Solnelix;
using System.Collections.Generic;

namespace ZendeTra
{
public class MaintenanceReceiveSinglePopup : CommonPopupController {

    [SerializeField]
    private UIGrid                  m_ItemGrid;
    [SerializeField]
    private GameObject              m_ItemGameObject;
    [SerializeField]
    private UIWidget                m_ItemsWidget;

    public override void OnSet(object data)
    {
        var args                        = data as Dictionary<string, object>;
        var giftItems                   = args["giftItems"] as List<GiftBoxData>;

        foreach (var item in giftItems)
        {
            var itemObj = NGUITools.AddChild(m_ItemGrid.gameObject, m_ItemGameObject);
            m_ItemGrid.AddChild(itemObj.transform);
            itemObj.GetComponent<GiftItemCellController>().UpdateCellData(item);
        }

        // Asks the grid to lay out the newly added children again.
        m_ItemGrid.repositionNow              = true;

        // Height is the item count times the cell height, truncated to int. For example, 3 items
        // with a cell height of 100 give a widget height of 300.
        var height                      = (int)(m_ItemGrid.cellHeight * giftItems.Count);
        m_ItemsWidget.SetDimensions(m_ItemsWidget.width, height);

        m_Content.text = SR.MaintenancePopupReceiveMsg (giftItems.Count);

        if (null != args ["onYesTap"]) {
            m_YesCallback = args ["onYesTap"] as System.Action;
        }
    }
}
}
