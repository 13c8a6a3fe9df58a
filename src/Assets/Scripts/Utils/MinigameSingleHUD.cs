/*
 * Single-player HUD that stores its define and passes it to Common_Init. The only behaviour it
 * adds is forwarding skill count decreases to m_Skill; the multiplayer hooks and the section init
 * steps are left empty.
 */
using System;
using UnityEngine;
using Solnelix.MiniGames;
using Solnelix.Models;

public class MinigameSingleHUD : MinigameHUDBase
{
	private MiniGameSingleDefine m_Define;
	public override void Init(MiniGameSingleDefine a_Define, System.Action a_OnRetireTap, System.Action<bool> a_GameButtonSet)
	{
		this.m_Define = a_Define;
		base.Common_Init(this.m_Define, a_OnRetireTap, a_GameButtonSet);
	}
	protected override void TopInit()
	{
	}
	protected override void BottomInit()
	{
	}
	protected override void CenterInit()
	{
	}
	public override void SkillCountDecrease(int a_BottonIndex)
	{
		this.m_Skill.SkillCountDecrease(a_BottonIndex);
	}
	public override void ShowDisconnectMessage(string a_Message, int playerIndex, GamePlayerData a_Avatar)
	{
	}
	public override void ShowLostConnectionMessage(System.Action a_EndAction)
	{
	}
	public override void SetData(int coin, int box)
	{
	}
	public override void RefreshCoinAndBox()
	{
	}
}
