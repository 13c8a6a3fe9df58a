/*
 * Shows the change-device menu, whose items are read from the "MenuItemData/ChangeDeviceMenuItems"
 * resource, and handles taps on them. Row 0 always opens a long help text loaded from resources.
 * Other rows either push their navigation prefab or, when they have none, start a sign-in prompt.
 */
using UnityEngine;
using System.Collections.Generic;
using Solnelix;
using ZendeTra;

/// <summary>
/// Change device table view controller.
/// </summary>
public class ChangeDeviceTableViewController : BaseMenuTableViewController
{
	// Use this for initialization
	protected override void Start ()
    {
		base.Start ();

        // The item list is reset to empty before the resource data is read, so each Start begins
        // from a fresh list.
        _menuItemList = new List< MenuListItemData >();

        ReadMenuListItemData("MenuItemData/ChangeDeviceMenuItems");

        _tableView.DataSource = this;
        _tableView.DelegateTarget = this;
        // The table is reloaded only after the data source and delegate are set, so the first load
        // already calls back into this controller.
        _tableView.ReloadData();
	}

    protected override UITableViewCell CellForRowAtIndexInTableViewControl( UITableView tableView , int rowIndex ) {
        UITableViewCell cell = tableView.DequeueReusableCellWithIndentifier( "ChangeDeviceMenuCellIndentifier" );
        if ( cell == null )
        {
            cell = tableView.AttachCellWithReuseIndentifier( _prefabTableViewCell , "ChangeDeviceMenuCellIndentifier" );
        }
        MenuListItemData item = _menuItemList [ rowIndex ];
        cell.GetComponent< BaseMenuCellController >().UpdateCellData( item );
        return cell;
    }

    protected override void DidSelectedRowAtIndexInTableViewControl( UITableView tableView , int rowIndex ) {
        // The select sound plays for every tap, before the row decides what to do.
        SoundManager.Instance.PlaySE( "Sound/SE/se_select" );

        MenuListItemData item = _menuItemList[rowIndex];

        // Row 0 is kept for the help text, so its prefab is pushed together with the loaded text
        // instead of on its own.
        if( rowIndex != 0 )
        {

            if( item.NavItemPrefab == null )
            {
                // While the sign-up state is still Checking, the tap is ignored, so no popup
                // appears during the check.
                if( YConnectController.Instance.CheckSignUp() == YConnectController.SigninState.Checking ){
                }
                else{
                    // Confirming this popup calls SignIn on the YConnect controller.
                    PopUp.CreateCommonPopup( 
                        SR.YIDRegistTitle , SR.YIDRegistMsg , ()=>YConnectController.Instance.SignIn() );
                }

            }
            else
            {
                MenuPage.Instance.MainNavigation.PushNavigationItem(item.NavItemPrefab);
            }
        }
        else
        {
            string text = Resources.Load<TextAsset>( "strings/LargeText/menu_help_change_device" ).text;
            MenuPage.Instance.MainNavigation.PushNavigationItemWithText<LongTextNavItemController>(item.NavItemPrefab, item.Title, text, "txt_about");
        }

    }
}
