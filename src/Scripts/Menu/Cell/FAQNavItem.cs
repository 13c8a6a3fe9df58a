/*
 * Navigation item that reloads its FAQ table with the passed data, cast with as to a list of help
 * items.
 */
using UnityEngine;
using System.Collections.Generic;
using Solnelix.Models;

public class FAQNavItem : NaviItemBase
{
    [SerializeField]
    private FAQMenuTableViewController _tableView = null;

    public override void SetData (object data)
    {
		_tableView.ReloadData(data as List<HelpItemData>);
    }
}
