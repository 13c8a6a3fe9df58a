/*
 * Base for single-player minigames, built around one player's status data and two skill buttons.
 * It loads the lone player icon, hands both button skills to the HUD, and resets skill use counts
 * to each skill's per-game maximum. That reset happens at setup and after a successful recovery. A
 * recovery spends a skill potion if the player has any, otherwise diamonds when at least 5 are
 * held.
 */
using System;
using System.Collections;
using Solnelix.Models;
using UnityEngine;

public abstract class MiniGameSingleDefine : MiniGameDefineBase
{
	public MiniGameSinglePlayerStatusData m_PlayerStatusData;

	public override void Init( MiniGameType a_MiniGameType, Action a_OnRetireTap, Action<bool> a_GameButtonSet )
	{
		// The status data is initialised before base.Init and the HUD, so both see prepared player
		// data.
		m_PlayerStatusData.Init();
		base.Init( a_MiniGameType, a_OnRetireTap, a_GameButtonSet );
		m_MinigameHUD.Init( this, a_OnRetireTap, a_GameButtonSet );
		SkillInit();
	}

	public override void OpenLoad()
	{
		m_MinigameHUD.OpenLoad();
		NowCommunicationShow( false );
	}

	public void Load_OnePlayerIcon( Action a_Action )
	{
		if( LiveThumbTexture.Instance == null )
		{
			Set_LoadedIcon();
			return;
		}
		m_PlayerIcon = new Texture[1];

		string name = "Minigeme_1P";
		// A single icon named "Minigeme_1P" is drawn with black as the select colour. The
		// QueueFinish callback clears itself once the texture is stored.
		LiveThumbTexture.Instance.CreateSelectColor( name,  m_PlayerStatusData.Get_Appearance(), Color.black );
		LiveThumbTexture.Instance.QueueFinish = () =>
		{
			m_PlayerIcon[0] = LiveThumbTexture.Instance.Load( "Minigeme_1P" );
			Set_LoadedIcon();
			if( a_Action != null )
			{
				a_Action();
			}
			LiveThumbTexture.Instance.QueueFinish = null;
		};
	}

	public void SkillSet( Action<int> a_UseSkill )
	{
		SkillData[] d_SkillData = new SkillData[2];

		for( int i = 0; i < 2; i++ )
		{
			d_SkillData[i] = m_PlayerStatusData.Get_BottonSetSkillDataBase( i );
		}

		m_MinigameHUD.SetSkillData( m_MiniGameType, d_SkillData, a_UseSkill, SuccessSkillRecovery );
		SkillCountMaxSet();
	}

	public void SkillCountDecrease( int a_Index )
	{
		m_MinigameHUD.SkillCountDecrease( a_Index );
		ReCheckSkill();
	}

	private void SuccessSkillRecovery()
	{
		StartCoroutine(IProcessSkillRecovery());
	}

	private IEnumerator IProcessSkillRecovery()
	{
		// The debug flag refills counts immediately, with no server operation.
		if( m_PlayerStatusData.DebugFlg )
		{
			SkillCountMaxSet();
			ReCheckSkill();
			Debug.Log( "スキル回復" );
			yield break;
		}

		int diamondCount = ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond;
		int medicineCount = ProfileModel.Instance.CurrentPlayer.BasicInfo.SkillPotionCount;
		Beltelio.Operation op = null;
		// Potions take priority over diamonds. With 0 potions and fewer than 5 diamonds no
		// operation starts and nothing is restored.
		if( medicineCount != 0 )
		{
			op = ItemModel.Instance.DecreaseSkillRecover( 1, MissionModel.Instance.CurrentTeam.MissionData.Id );
		} else if( diamondCount >= 5 )
		{
			op = ItemModel.Instance.DecreaseDiamond( -1, MissionModel.Instance.CurrentTeam.MissionData.Id );
		}

		if( op == null ){ yield break; }

		// Yields one frame at a time until the server operation completes. Counts are refilled
		// only on success.
		while( !op.IsCompleted )
		{
			yield return 1;
		}

		if( op.Success )
		{
			SkillCountMaxSet();
			ReCheckSkill();
		}
	}

	/// <summary>
	/// MHUDにスキル表から作ったスキルデータを投げてセットする
	/// </summary>
	private void SkillCountMaxSet()
	{
		int[] count = new int[2];
		for( int i = 0; i < 2; i++ )
		{
			// An empty button slot gets 0 uses. The HUD's changed-or-not result is discarded here,
			// and callers run ReCheckSkill themselves.
			count[i] = 0;
			SkillData skillData;
			skillData = m_PlayerStatusData.Get_BottonSetSkillDataBase( i );
			if( skillData != null )
			{
				count[i] = skillData.MaxUseInAGame;
			}
		}
		m_MinigameHUD.IsUpdateSkillCount( count );
	}
}
