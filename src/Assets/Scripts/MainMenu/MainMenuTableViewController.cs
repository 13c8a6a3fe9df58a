using UnityEngine;
using System;
using System.Collections.Generic;
using Solnelix.Models;


public class MainMenuTableViewController : BaseMenuTableViewController
{
	#region MonoBehaviour methods
	protected override void Start()
	{
		base.Start();

        _menuItemList = new List<MenuListItemData>();
        ReadMenuListItemData("MenuItemData/MainMenuItems");

        bool enableKey;
        string[] deleteIDs = new string[] { "icon_id" };
        enableKey = false;
#if !UNITASK_STAGING
        if (Solnelix.SessionContext.Current.is_enable_premium_member == 0)
        {
            enableKey = true;
        }
#endif
        if (CatalogueComp.QuestLevel == CatalogueComp.Level.TUTORIAL_RUNNING)
        {
            enableKey = true;
        }
        if (enableKey)
        {
            foreach (var item in deleteIDs)
            {
                string findStr = item; //関数内関数から呼び出されるので、束縛されているローカル変数はローカル変数を閉じ込んだ変数に置き換える。
                int index = _menuItemList.FindIndex(obj => obj.IconName.Equals(findStr));
                if (index >= 0)
                {
                    _menuItemList.RemoveAt(index);
                }
            }
        }

        _tableView.DataSource = this;
		_tableView.DelegateTarget = this;
		_tableView.ReloadData();
	}
	#endregion

	#region static methods
	public static void WebHelp()
	{
        string helpURL = "https://help.partyapp.example/faq/";
        SetURL(helpURL);
	}

	public static void JumpToWeb()
	{
		string url = Solnelix.SR.WebSite;
		Application.OpenURL( url );
	}

	public static void ContactUs()
	{
        string contactURL = "https://help.partyapp.example/faq/contact-term/";
        SetURL(contactURL);
	}

    public static void SetURL(string url)
    {
        string user_id = "0";
        if (SystemManager.Instance.Model.IsSignedIn)
        {
            var yps = Solnelix.SessionContext.Current as SolnelixSessionContext;
            user_id = yps.CurrentPlayer.BasicInfo.UserCode.ToString();
        }
        Debug.Log("user_id " + user_id);
        int operator_type = 0;
        string model = string.Empty;
#if UNITY_EDITOR
        operator_type = 0;
        model = "UnityEditorMac";
#elif UNITY_IPHONE
        operator_type = 2;
        model = UnityEngine.SystemInfo.deviceModel;
#else
        operator_type = 2;
        model = "unknown";
#endif
        string queryString = string.Format("{0}?gi={1}&ot={2}&mn={3}&vp={4}", url, user_id, operator_type.ToString(), model, "0");
        Application.OpenURL(queryString);
        GlobalUIController.Instance.EnableBackKey = true;
    }

	public static void SendEmail()
	{
		string address = "support@partyapp.example";
		string subject = "ワイパお問い合わせ";
		string body = string.Empty;

		Utilities.CreateMail(address, subject, body);
	}
	#endregion

	#region  IUITableViewDataSource  - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
	protected override UITableViewCell CellForRowAtIndexInTableViewControl(UITableView tableView, int rowIndex)
	{
        var reuseCell = tableView.DequeueReusableCellWithIndentifier("MainMenuCellIndentifier");
        if (reuseCell == null)
        {
            reuseCell = tableView.AttachCellWithReuseIndentifier(_prefabTableViewCell, "MainMenuCellIndentifier");
        }

        var item = _menuItemList[rowIndex];
        reuseCell.GetComponent<MainMenuCellController>().UpdateCellData(item);

        return reuseCell;
	}

	protected override void CellForRowWillBeKilledControl(UITableView tableView, int rowIndex)
	{

	}
	#endregion

	#region IUITableViewDelegate - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
	protected override void DidSelectedRowAtIndexInTableViewControl(UITableView tableView, int rowIndex)
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_select");
        var item = _menuItemList[rowIndex];

        if (item.IconName == "icon_help")
        {
            GlobalUIController.Instance.EnableBackKey = false;
            PopUp.CreateCommonPopup(
                Solnelix.SR.HelpPopupTitle, 
                Solnelix.SR.HelpPopupMsg, 
                WebHelp, 
                () =>
            {
                GlobalUIController.Instance.EnableBackKey = true;
            });
        }
        else if (item.IconName == "icon_contact")
        {
            GlobalUIController.Instance.EnableBackKey = false;
            PopUp.CreateCommonPopup(
                Solnelix.SR.ContactTitle, 
                Solnelix.SR.ContactMsg, 
                ContactUs,
                () =>
            {
                GlobalUIController.Instance.EnableBackKey = true;
            });
        }
        else if (item.IconName == "icon_website")
        {
            JumpToWeb();
        }
        else if (item.IconName == "icon_appli")
        {
            if (MetapsAnalyticsScript.Offerwall.IsInitialized())
            {
                var yps = Solnelix.SessionContext.Current as SolnelixSessionContext;
                string playerId = yps.CurrentPlayer.BasicInfo.Id.ToString();
                MetapsAnalyticsScript.Offerwall.Launch(playerId, null);
            }
        }
        else if (item.IconName == "icon_title")
        {
            GlobalUIController.Instance.EnableBackKey = false;
            PopUp.CreateCommonPopup(
                Solnelix.SR.ReturnTitleTitle, Solnelix.SR.ReturnTitleMsg, 
                () =>
                {
                    GlobalUIController.Instance.ToTitle(false);
                    GlobalUIController.Instance.EnableBackKey = true;
                }, 
                () =>
                {
                    GlobalUIController.Instance.EnableBackKey = true;
                });
        }
        else if (item.NavItemPrefab != null)
        {
            GlobalUIController.Instance.EnableBackKey = false;
            
            ZendeTra.MenuPage.Instance.MainNavigation.PushNavigationItem(item.NavItemPrefab);
        }
	}

	#endregion
}
