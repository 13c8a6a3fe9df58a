/*
 * Base for minigame HUDs. It holds top and bottom panels that tween between off-screen (±900) and
 * on-screen (±568) positions. A single input gate covers the retire button, skill recovery and the
 * game's own buttons. The base also wraps an optional SkillUIBase, and every wrapper except
 * ShowSkillEffect quietly does nothing when it is absent. Subclasses pick an Init overload and
 * call Common_Init, which runs TopInit, BottomInit and CenterInit in that order, then parks both
 * panels off-screen so that Show can slide them in.
 */
using UnityEngine;
using Beltelio;
using System;
using Holoville.HOTween;
using Solnelix.Models;
using Solnelix.MiniGames;

public abstract class MinigameHUDBase : MonoBehaviour
{
	public Transform m_Top;
	[SerializeField] protected Transform m_Bottom;
	[SerializeField] protected Collider m_RetireButtonColl;
	/// <summary>
	/// Starts true, so input is allowed until BottonFlg turns it off.
	/// </summary>
	protected bool m_PopupFlg = true;

	private MiniGameDefineBase m_DefineBase;

	protected Action m_OnRetireTap;

	protected Action<bool> m_GameButtonSet;

	[SerializeField] protected GameObject m_LoadCover;

	public virtual void Init( MiniGameMultiDefine a_Define, System.Action a_OnRetireTap, System.Action<bool> a_GameButtonSet ) { }

	public virtual void Init( MiniGameSingleDefine a_Define, System.Action a_OnRetireTap, System.Action<bool> a_GameButtonSet ) { }

	protected void Common_Init( MiniGameDefineBase a_DefineBase, System.Action a_OnRetireTap, System.Action<bool> a_GameButtonSet )
	{
		m_DefineBase = a_DefineBase;

		m_OnRetireTap = a_OnRetireTap;
		m_GameButtonSet = a_GameButtonSet;

		if( m_LoadCover != null )
		{
			m_LoadCover.SetActive( true );
		}
		TopInit();
		BottomInit();
		CenterInit();
		// Panels start off-screen, at the same positions Hide tweens to.
		m_Top.localPosition = new Vector3( 0, 900, 0 );
		m_Bottom.localPosition = new Vector3( 0, -900, 0 );

		// The skill UI gets zero vectors for both its shown and hidden positions.
		InitSkill( Vector3.zero, Vector3.zero );
	}

	protected abstract void TopInit();
	protected abstract void BottomInit();
	protected abstract void CenterInit();
	public abstract void ShowDisconnectMessage( string a_Message, int playerIndex, GamePlayerData a_Avatar );
	public abstract void ShowLostConnectionMessage( System.Action a_EndAction );
	public abstract void SetData( int coin, int box );
	public abstract void RefreshCoinAndBox();
	public abstract void SkillCountDecrease( int a_BottonIndex );
	
	public void End()
	{
		// Passing true for a_IsRetire also disables the retire collider, which locks all input.
		BottonFlg( false, true );
		if( m_Skill != null ){ m_Skill.End(); }
	}
	
	public void OnRetire()
	{
		// Ignored unless the gate is open. Input stays locked while the popup is up, and the
		// popup's second callback reopens it on cancel.
		if( !IsBotton() ){ return; }
		BottonFlg( false, true );

		PopUp.CreateRetirePopup( m_OnRetireTap, () => { BottonFlg( true, true ); } );
	}

	public void OpenLoad()
	{
		if( m_LoadCover == null ){ return; }
		m_LoadCover.GetComponent<Animation>().Play( "MiniGameCoverAnim" );
	}

	public void Show()
	{
		HOTween.To( m_Top, 0.4f, new TweenParms().Prop( "localPosition", new Vector3( 0, 568, 0 ) ).Ease( EaseType.EaseOutSine ) );
		HOTween.To( m_Bottom, 0.4f, new TweenParms().Prop( "localPosition", new Vector3( 0, -568, 0 ) ).Ease( EaseType.EaseOutSine ) );
	}

	public void Hide()
	{
		HOTween.To( m_Top, 0.4f, new TweenParms().Prop( "localPosition", new Vector3( 0, 900, 0 ) ).Ease( EaseType.EaseOutSine ) );
		HOTween.To( m_Bottom, 0.4f, new TweenParms().Prop( "localPosition", new Vector3( 0, -900, 0 ) ).Ease( EaseType.EaseOutSine ) );
	}

	/// <summary>
	/// Sets the popup flag, the skill recover flag and the external game buttons together. The
	/// retire collider is touched only when a_IsRetire is true, so passing false leaves the retire
	/// button as it was.
	/// </summary>
	public void BottonFlg( bool a_flg, bool a_IsRetire )
	{
		m_PopupFlg = a_flg;

		if( m_Skill != null ){ m_Skill.m_RecoverFlg = a_flg; }

		if( a_IsRetire ){ m_RetireButtonColl.enabled = a_flg; }

		if( m_GameButtonSet != null ){ m_GameButtonSet( a_flg ); }
	}

	public bool IsBotton()
	{
		// Input is allowed only when skill recovery is enabled (or there is no skill UI), the
		// retire collider is on, and the popup flag is set.
		if( m_Skill != null && !m_Skill.m_RecoverFlg ) { return false; }
		if( !m_RetireButtonColl.enabled ) { return false; }
		return m_PopupFlg;
	}

	#region スキル周り
	[SerializeField] protected SkillUIBase m_Skill;

	public void InitSkill( Vector3 a_Show, Vector3 a_Hide )
	{
		if( m_Skill == null ){ return; }
		m_Skill.Init( this, m_DefineBase, a_Show, a_Hide );
	}

	public SkillData Get_Skill( int a_BottonIndex )
	{
		if( m_Skill == null ){ return null; }
		return m_Skill.Get_Skill( a_BottonIndex );
	}

	public void SetSkillData( MiniGameType a_GameType, SkillData[] a_SkillData, Action<int> a_UseSkillAction, Action a_RecoverSkillAction )
	{
		if( m_Skill == null ){ return; }
		m_Skill.SetSkillData( a_GameType, a_SkillData, a_UseSkillAction, a_RecoverSkillAction );
	}

	public void SleepAllSkill()
	{
		if( m_Skill == null ){ return; }
		m_Skill.SleepAllSkill();
	}

	public bool IsUpdateSkillCount( int[] count )
	{
		if( m_Skill == null ){ return false; }
		return m_Skill.IsUpdateSkillCount( count );
	}

	public void ActiveSkill( bool[] isActive )
	{
		if( m_Skill == null ){ return; }
		m_Skill.ActiveSkill( isActive );
	}
	/// <summary>
	/// スキル使用演出。HOTweenのコールバックが引数だからこの書き方
	/// </summary>
	public void ShowSkillEffect( int teamIndex, string a_PlayerName, SkillData a_SkillData, Holoville.HOTween.Core.TweenDelegate.TweenCallback a_Hide = null )
	{
		m_Skill.ShowSkillEffect( teamIndex, a_PlayerName, a_SkillData, a_Hide );
	}
	#endregion
}
