/*
 * Lists the campaign redeem options that are inside their time window in a table and opens a popup
 * for an option that still has redeems left. Start binds the table to this controller, asks
 * GiftModel for the options asynchronously, keeps only those whose WithinTimeWindow is true, and
 * reloads the table. Cell, height, row-count and selection callbacks all read the filtered list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Beltelio;
using Solnelix.Models;

/// <summary>
/// Campaign code table view controller.
/// </summary>
public class CampaignCpdeTableViewController : BaseMenuTableViewController
{
    /// <summary>
    /// Filled only when the async request completes, and holds just the options that passed the
    /// time-window filter.
    /// </summary>
    List<RedeemOption> _redeemOptionList;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        _tableView.DataSource = this;
        _tableView.DelegateTarget = this;

        GiftModel.Instance.GetAvailableRedeemOptionsAsync()
            .ContinueWith( item => {
                // Reloading here makes the table ask for rows only after the filtered list exists.
                _redeemOptionList =  item.Result.Where(x => x.WithinTimeWindow) .ToList();
                _tableView.ReloadData();
            })

            .OnCompleted(
            (result) =>
            {
            });
    }

    protected override UITableViewCell CellForRowAtIndexInTableViewControl( UITableView tableView , int rowIndex )
    {

        UITableViewCell cell = tableView.DequeueReusableCellWithIndentifier( "CampaginMenuCellIndentifier" );
        if ( cell == null )
        {
            cell = tableView.AttachCellWithReuseIndentifier( _prefabTableViewCell , "CampaginMenuCellIndentifier" );
        }
        RedeemOption option = _redeemOptionList [ rowIndex ];
        cell.GetComponent< CampaignCodeCellController >().UpdateCellData(option);
        return cell;
    }

    protected override float HeightForRowInTableViewControl( UITableView tableView , int rowIndex )
    {
        // Every row has the same fixed height of 144.
        return 144f;
    }

    protected override int NumberOfRowsInTableViewControl( UITableView tableView )
    {
        return _redeemOptionList.Count;
    }

    protected override void DidSelectedRowAtIndexInTableViewControl( UITableView tableView , int rowIndex )
    {
        RedeemOption option = _redeemOptionList [ rowIndex ];

        // A popup opens only while redeems remain: with a limit of 3, counts 0 to 2 open it and a
        // count of 3 does nothing.
        if (option.CurrentRedeemCount < option.RedeemLimit)
        {
            // The callback reloads the table so the rows show the option's updated state after the
            // popup.
            PopUp.CreateMenuBeforeLoginPopup (option,()=> {
                _tableView.ReloadData ();
            } );
        }
    }
}
