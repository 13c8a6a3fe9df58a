/*
 * Runs the lobby room selection page. Initialize asks for room information and, once it arrives,
 * fills the world selector. Start hides chat and the left menu group.
 */
using UnityEngine;
using Beltelio.UI;
using ZendeTra;
using Teldanor;
using Solnelix.Models;
using Solnelix;
using UnityEngine.SocialPlatforms;

public class RoomSelectSceneController : TorlaNorPage {

	[SerializeField] private WorldSelect m_WorldSelect;

	protected override void Initialize()
	{
		LobbyRoomModel.Instance.GetRoomInfo ().OnCompleted(op => {
			LobbyRoomContentsList contents = LobbyRoomModel.Instance._current;
			m_WorldSelect.Init(contents);
			// Selects the first entry (index 0) once the data has arrived.
			m_WorldSelect.SetData (0, true);

		});
	}

	protected override void OnNavigatedTo(NavigationEventArgs e)
	{
	}

	protected override void OnNavigatingFrom(NavigationCancelEventArgs e)
	{
		// Turns the navigation shield off when the player leaves this page.
		GlobalUIController.Instance.EnableNaviShield (false);
	}

	private void Start()
	{
		ChatController.Instance.Show(false); 

		GlobalUIController.Instance.SetTitle(this);
		GlobalUIController.Instance.HideLeftGroup(true);
        GlobalUIController.Instance.Show(true);

	}

	public void OnBackBtnTap()
	{
		GlobalUIController.Instance.OnBackBtnTap();
	}
}
