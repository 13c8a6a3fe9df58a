/*
 * Multiplayer HUD that adds a disconnect notice line and a coin and bag counter to the shared HUD
 * base. Init stores the multiplayer define before calling Common_Init, and CenterInit passes that
 * define to the disconnect line.
 */
using System;
using UnityEngine;

public class MinigameMultiHUD : MinigameHUDBase
{
	private MiniGameMultiDefine m_Define;
	[SerializeField]
	protected DisconnectNotifyLine m_Disconnect;
	[SerializeField]
	protected DropItemUI m_DropItemUI;

	public override void Init(MiniGameMultiDefine a_Define, System.Action a_OnRetireTap, System.Action<bool> a_GameButtonSet)
	{
		this.m_Define = a_Define;
		base.Common_Init(this.m_Define, a_OnRetireTap, a_GameButtonSet);
	}

	protected override void TopInit()
	{
		if (this.m_DropItemUI != null)
		{
			this.m_DropItemUI.Init();
		}
	}

	protected override void BottomInit()
	{
	}

	protected override void CenterInit()
	{
		this.m_Disconnect.Init(this.m_Define);
	}

	public override void ShowDisconnectMessage(string a_Message, int playerIndex, Solnelix.MiniGames.GamePlayerData a_Avatar)
	{
		this.m_Disconnect.ShowLine(a_Message, a_Avatar.Name, playerIndex);
	}

	public override void ShowLostConnectionMessage(System.Action a_EndAction)
	{
		// Disables HUD buttons and closes the top popup before showing the lost-connection popup,
		// then hides the HUD.
		base.BottonFlg(false, true);
		PopUp.CloseTop();
		this.m_Disconnect.ShowPopup(a_EndAction);
		base.Hide();
	}

	/// <summary>
	/// Values are only stored here and are put on screen by RefreshCoinAndBox; both methods skip a
	/// missing DropItemUI.
	/// </summary>
	public override void SetData(int coin, int box)
	{
		if (this.m_DropItemUI == null)
		{
			return;
		}
		this.m_DropItemUI.SetData(coin, box);
	}

	public override void RefreshCoinAndBox()
	{
		if (this.m_DropItemUI == null)
		{
			return;
		}
		this.m_DropItemUI.RefreshCoinAndBox();
	}

	/// <summary>
	/// Skill uses are not counted down in the multiplayer HUD.
	/// </summary>
	public override void SkillCountDecrease(int a_BottonIndex)
	{
	}
}
