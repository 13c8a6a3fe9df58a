/*
 * Shows the other-menu items and opens the chosen legal text in a RichTextNavItem page. The row
 * index is cast straight to MENU, so the order of entries in OtherMenuItems decides which text
 * each row opens.
 */
using UnityEngine;
using System.Collections.Generic;
using Beltelio;

public class OtherMenuTableViewController : BaseMenuTableViewController
{
	#region MonoBehaviour methods
	protected override void Start()
	{
		base.Start();

		_menuItemList = new List<MenuListItemData> () { };
		ReadMenuListItemData("MenuItemData/OtherMenuItems");

		_tableView.DataSource = this;
		_tableView.DelegateTarget = this;
		_tableView.ReloadData();
	}
    #endregion

    #region IUITableViewDataSource  - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
    protected override void CellForRowWillBeKilledControl(UITableView tableView, int rowIndex)
	{

	}
	#endregion

	#region IUITableViewDelegate - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
	protected override void DidSelectedRowAtIndexInTableViewControl(UITableView tableView, int rowIndex)
	{
		SoundManager.Instance.PlaySE("Sound/SE/se_select");
		MenuListItemData mItem = _menuItemList[rowIndex];

		string titleName = null;
		string textText = null;
		
		switch ((MENU)rowIndex)
		{
			case MENU.LEGAL:
				titleName = "txt_tos";
				// The terms text is cached in persistent storage. Without a cache it is fetched,
				// written to the cache and pushed from the async handler, with input masked
				// meanwhile; textText stays null, so the push below is skipped.
				string urlPath = Application.persistentDataPath + "/AgreementDetail.txt";
				bool flag = System.IO.File.Exists(urlPath);
				if(flag){
					textText = System.IO.File.ReadAllText(urlPath);
				}else{
					ZendeTra.MenuPage.Instance.IsMask = true;

					Solnelix.Models.AppModel.Instance.GetLatestAgreementAsync().ContinueWith(
						result => {
							System.IO.File.WriteAllText(urlPath, result.Result);
							var acc = Solnelix.Models.RichText.Parse (result.Result);
							var prms = new Dictionary<string,object>(){
								{"Title", mItem.Title},
								{"Runs", acc},
							};
							
							ZendeTra.MenuPage.Instance.MainNavigation.PushNavigationItem<RichTextNavItem>(mItem.NavItemPrefab, prms, titleName);
						}).OnCompleted(
							result => {
							// The mask is lifted in OnCompleted rather than in the success
							// handler.
							ZendeTra.MenuPage.Instance.IsMask = false;
							});
				}
				break;
			case MENU.PRIVACY:
				titleName = "txt_other";
				textText = Solnelix.Models.LegalInformations.PrivacyPolicy;
				break;
			case MENU.SIGNATURE:
				titleName = "txt_copyright_notation";
				textText = Solnelix.Models.LegalInformations.LisenceText;
				break;
			case MENU.COPYRIGHT:
				titleName = "txt_copyright";
				textText = Solnelix.Models.LegalInformations.Copyright;
				break;
			// Unlisted rows, OTHER included, set only a title; textText stays null, so nothing is
			// pushed.
			default:
			titleName = "txt_other";
				break;
		}
		
		if(textText != null){
			var runs = Solnelix.Models.RichText.Parse (textText);
			var mPrms = new Dictionary<string,object>(){
				{"Title", mItem.Title},
				{"Runs", runs},
			};
			
			ZendeTra.MenuPage.Instance.MainNavigation.PushNavigationItem<RichTextNavItem>(mItem.NavItemPrefab, mPrms, titleName);
		}
	}

	#endregion

	/// <summary>
	/// Values are row indices 0 to 4 of the menu list.
	/// </summary>
	private enum MENU
	{
		LEGAL = 0,
		PRIVACY = 1,
		SIGNATURE = 2,
		COPYRIGHT = 3,
		OTHER = 4,
	}
}
