/*
 * Shows the help groups from AppModel as a list of titles and, when a group is tapped, opens the
 * group's help items in a new navigation item. Start loads the groups and binds the table, and
 * each time the screen appears it sets the menu title to the "txt_help" key. The row callbacks
 * read the same group list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ZendeTra;
using Solnelix.Models;

/// <summary>
/// Help menu table view controller.
/// </summary>
public class HelpMenuTableViewController : BaseMenuTableViewController
{
    [ SerializeField ]
    private GameObject _prefabFAQWebViewNavItem;

    [SerializeField]
    private GameObject _prefabHelpTitleCell;

    List< HelpGroupData > _helpGroupDataList;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        // The `as` cast gives null unless GetHelpGroups returns an actual List<HelpGroupData>.
        _helpGroupDataList = AppModel.Instance.GetHelpGroups() as List< HelpGroupData >;
        _tableView.DataSource = this;
        _tableView.DelegateTarget = this;
        _tableView.ReloadData();
    }

    protected override void NavigationItemWillAppearControl()
    {
        base.NavigationItemWillAppearControl();

        // The title is set on every appearance, not only at Start, so returning to this screen
        // restores it.
        GlobalUIController.Instance.SetMenuTitle("txt_help");
    }
    
    protected override UITableViewCell CellForRowAtIndexInTableViewControl( UITableView tableView , int rowIndex ) {
        UITableViewCell cell = tableView.DequeueReusableCellWithIndentifier( "HelpMenuCellIndentifier" );
        if ( cell == null )
        {
            cell = tableView.AttachCellWithReuseIndentifier( _prefabHelpTitleCell, "HelpMenuCellIndentifier" );
        }
        
        HelpGroupData item = _helpGroupDataList [ rowIndex ];
        cell.GetComponent< HelpCellController >().UpdateCellData( item.Title );
        return cell;
    }
    
    protected override float HeightForRowInTableViewControl( UITableView tableView, int rowIndex )
    {
        // Group rows are 130 high, while the value below returns 50 for the first row.
        return 130f;
    }

    protected override float FirstRowHeightInTableViewControl()
    {
        return 50f;
    }
    /// <summary>
    /// Empty override, so removing a cell has no effect.
    /// </summary>
    protected override void CellForRowWillBeKilledControl ( UITableView tableView, int rowIndex ) {}

    protected override int NumberOfRowsInTableViewControl( UITableView tableView )
    {
        return _helpGroupDataList.Count;
    }

    protected override void DidSelectedRowAtIndexInTableViewControl( UITableView tableView , int rowIndex ) {
        SoundManager.Instance.PlaySE( "Sound/SE/se_select" );

        HelpGroupData item = _helpGroupDataList [ rowIndex ];

        // ToList turns the group's items into a List, which is the type passed as data to the
        // pushed FAQNavItem.
        List< HelpItemData > dataList = item.GetHelpItems().ToList();
        MenuPage.Instance.MainNavigation.PushNavigationItem< FAQNavItem >(_prefabFAQWebViewNavItem, dataList, "txt_help");
    }
}
