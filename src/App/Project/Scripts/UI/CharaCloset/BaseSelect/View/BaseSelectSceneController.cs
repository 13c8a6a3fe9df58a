/*
 * Sets up the base-selection screen, where the player picks an equipment set before moving on to
 * the power-up or evolution scene. OnNavigatedTo captures the player's current set, takes an
 * Id-sorted copy of all sets and stores the navigation parameter as the next scene's type. Start
 * then reads that type to choose the title and footer text, and it hands the type to the tab
 * controller.
 */
using Beltelio.UI;
using System;
using System.Linq;
using ZendeTra;
using Solnelix;
using Solnelix.Models;

public class BaseSelectSceneController : CharaClosetSceneController 
{
	private Type m_NextSceneType;

	protected override void Initialize()
	{
		base.Initialize();
	}

	protected override void OnNavigatedTo(NavigationEventArgs e)
	{
		CurrentEquipmentSet = ProfileModel.Instance.CurrentPlayer.Avatar.CurrentEquipmentSet;
		CurrentEquipmentSets = ProfileModel.Instance.CurrentPlayer.EquipmentSets.ToList();
        // ToList makes a new list, so this sort does not reorder the player's collection. Sets
        // with Ids 3, 1, 2 come out as 1, 2, 3.
        CurrentEquipmentSets.Sort((Solnelix.Models.EquipmentSet e1, Solnelix.Models.EquipmentSet e2)=>{
            int result = e1.Id.CompareTo(e2.Id);
            return result;
        });
		m_LastEquipmentSetID = CurrentEquipmentSet.Id;
		m_ClosetTabController.RefreshCurrmentEquipmentSetStatus();

		// The parameter must be a Type or null; any other object makes this cast throw.
		m_NextSceneType = (Type)e.Parameter;
	}

	private void Start()
	{
		ChatController.Instance.Show(false);
		
		GlobalUIController.Instance.SetTitle(this);

		// Only an exact type-name match picks the power-up texts. A null type or any other type
		// falls through to the evolution texts.
		if (m_NextSceneType != null && m_NextSceneType.Name.Equals("PowerUpSceneController")) {
			GlobalUIController.Instance.SetMenuTitle("txt_powerup_select");
			GlobalUIController.Instance.SetMarquee(FooterMessageData.GetMessageForPage(FooterMessagePage.PowerUp));
		} else {
			GlobalUIController.Instance.SetMenuTitle("txt_evolution_select");
			GlobalUIController.Instance.SetMarquee(FooterMessageData.GetMessageForPage(FooterMessagePage.Evolution));
		}

		GlobalUIController.Instance.HideRightGroupButBackBtn();
		GlobalUIController.Instance.Show(true);

		IsBackEnable = true;

		m_ClosetTabController.SetNextScene(m_NextSceneType);
	}

	protected override void OnNavigatingFrom(NavigationCancelEventArgs e)
	{
		base.OnNavigatingFrom(e);
	}

	public void OnSortButtonTap()
	{
		BaseSelectListController baseSelectList = m_ClosetTabController.CurrentList as BaseSelectListController;
		PopUp.CreateAlertSortPopup(baseSelectList.SortResult);
	}
}
