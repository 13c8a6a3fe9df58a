/*
 * Shows a list of help items by title and opens one as formatted text when it is tapped. A caller
 * supplies the items through ReloadData, which is also the only place the table is bound to this
 * controller. On selection, the item's content is parsed into rich-text runs and handed to a new
 * navigation item along with its title.
 */
using UnityEngine;
using System.Collections.Generic;
using ZendeTra;
using Solnelix.Models;

/// <summary>
/// FAQ menu table view controller.
/// </summary>
public class FAQMenuTableViewController : BaseMenuTableViewController
{

    [ SerializeField ]
    private GameObject _prefabFAQWebViewNavItem;

    List<HelpItemData> _dataList;

    /// <summary>
    /// Replaces the displayed items with the given list and rebinds the table before reloading it.
    /// </summary>
    public void ReloadData(List<HelpItemData> helpItemData)
    {
        _dataList = helpItemData;

        _tableView.DataSource = this;
        _tableView.DelegateTarget = this;
        _tableView.ReloadData();
    }

    protected override UITableViewCell CellForRowAtIndexInTableViewControl( UITableView tableView , int rowIndex ) {
        UITableViewCell cell = tableView.DequeueReusableCellWithIndentifier( "FAQMenuCellIndentifier" );
        if ( cell == null )
        {
            cell = tableView.AttachCellWithReuseIndentifier( _prefabTableViewCell , "FAQMenuCellIndentifier" );
        }
        HelpItemData item = _dataList [ rowIndex ];
        // A cell shows only the item's title, and the content is used only on selection.
        cell.GetComponent< BaseMenuCellController >().UpdateCellData( item.Title );
        return cell;
    }

    protected override int NumberOfRowsInTableViewControl( UITableView tableView )
    {
        return _dataList.Count;
    }

    /// <summary>
    /// Empty override, so nothing extra happens when a cell is removed.
    /// </summary>
    protected override void CellForRowWillBeKilledControl ( UITableView tableView, int rowIndex ) {}

    protected override void DidSelectedRowAtIndexInTableViewControl( UITableView tableView , int rowIndex ) {
        SoundManager.Instance.PlaySE( "Sound/SE/se_select" );

        HelpItemData item = _dataList [ rowIndex ];
        Run[] runs = RichText.Parse( item.Content );
        // The pushed item receives its data under the keys "Title" and "Runs", and those key names
        // must match what it reads.
        Dictionary< string , object > dictionary = new Dictionary<string, object>();
        dictionary.Add("Title", item.Title);
        dictionary.Add("Runs",runs);
        MenuPage.Instance.MainNavigation.PushNavigationItem< FAQWebViewNavItem >(_prefabFAQWebViewNavItem, dictionary, "txt_help");
    }
}
