using System;
using Holoville.HOTween.Core;
using Solnelix.Models;
using UnityEngine;

/// <summary>
/// マルチ・シングルのミニゲーム定義（HUD・スキル・通信中表示・プレイヤーアイコン）の共通部分
/// </summary>
public abstract class MiniGameDefineBase : MonoBehaviour
{
	[SerializeField] protected MinigameHUDBase m_MinigameHUD;
	[SerializeField] protected UIPanel m_UIPanel;

	public UIAtlas SkillIconAtlas;

	protected MiniGameType m_MiniGameType;

	/// <summary>
	/// プレイヤーアイコン（ローカルID順ではなくサーバーのプレイヤー順）
	/// </summary>
	protected Texture[] m_PlayerIcon;

	private bool m_NowCommunication;

	public bool Get_PlayerIconLoadEnd { get; private set; }

	public virtual void Init( MiniGameType a_MiniGameType, Action a_OnRetireTap, Action<bool> a_GameButtonSet = null )
	{
		m_MiniGameType = a_MiniGameType;
		Get_PlayerIconLoadEnd = false;
		m_NowCommunication = true;
	}

	protected virtual void SkillInit()
	{
		m_MinigameHUD.InitSkill( new Vector3( -130f, -10f, 0f ), new Vector3( 412f, -10f, 0f ) );
	}

	public virtual void End()
	{
		m_MinigameHUD.End();
		NowCommunicationShow( false );
	}

	public virtual void OpenLoad()
	{
		m_MinigameHUD.OpenLoad();
	}

	public void MinigameHUD_Show()
	{
		m_MinigameHUD.Show();
	}

	#region 通信中
	public virtual void NowCommunicationShow( bool a_flg )
	{
		m_NowCommunication = a_flg;
	}

	public bool Get_NowCommunication()
	{
		return m_NowCommunication;
	}
	#endregion

	#region プレイヤーアイコン
	protected virtual void Set_LoadedIcon()
	{
		Get_PlayerIconLoadEnd = true;
	}

	public void Set_PlayerIcon( UITexture a_Texture, int a_Index )
	{
		if( a_Texture == null || m_PlayerIcon == null || a_Index < 0 || a_Index >= m_PlayerIcon.Length ){ return; }
		a_Texture.mainTexture = m_PlayerIcon[a_Index];
	}
	#endregion

	#region スキル
	public static bool Is_CanUseSkill( MiniGameType a_MiniGameType, SkillEffectType a_EffectType )
	{
		// スキル効果の百の位がミニゲームの種別
		return (int)a_EffectType / 100 == (int)a_MiniGameType;
	}

	public void SleepAllSkill()
	{
		m_MinigameHUD.SleepAllSkill();
	}

	public virtual void SkillCutInShow( int a_GlobalId, string a_PlayerName, SkillData a_SkillData, TweenDelegate.TweenCallback a_Hide = null, int skillIndex = 0, int a_Num = 0 )
	{
		m_MinigameHUD.ShowSkillEffect( a_GlobalId, a_PlayerName, a_SkillData, a_Hide );
	}

	public void ReCheckSkill()
	{
		if( m_LastActiveAction == null ){ return; }
		switch( m_LastActiveAction.IsWhenSelecQuestion )
		{
		case 1:
			ActiveSkillWhenSelectQuestion( m_LastActiveAction.IsMyTurn );
			break;
		case 2:
			ActiveSkillWhenAnswerQuestion( m_LastActiveAction.IsMyTurn, m_LastActiveAction.QuizGenreId );
			break;
		}
	}

	public virtual void ActiveSkillWhenSelectQuestion( bool isMyTurn )
	{
		SetLastActiveAction( 1, isMyTurn, 0 );
		m_MinigameHUD.ActiveSkill( new bool[2] );
	}

	public virtual void ActiveSkillWhenAnswerQuestion( bool isMyTurn, int genreID )
	{
		SetLastActiveAction( 2, isMyTurn, genreID );
		m_MinigameHUD.ActiveSkill( new bool[2] );
	}

	private void SetLastActiveAction( int a_When, bool a_IsMyTurn, int a_GenreId )
	{
		if( m_LastActiveAction == null ){ m_LastActiveAction = new LastActiveSkillAction(); }
		m_LastActiveAction.IsWhenSelecQuestion = a_When;
		m_LastActiveAction.IsMyTurn = a_IsMyTurn;
		m_LastActiveAction.QuizGenreId = a_GenreId;
	}

	/// <summary>
	/// 直前にスキルをアクティブにしたときの状況（スキル回数の更新後に同じ判定をやり直すため）
	/// </summary>
	protected LastActiveSkillAction m_LastActiveAction;

	protected class LastActiveSkillAction
	{
		public int IsWhenSelecQuestion;
		public bool IsMyTurn;
		public int QuizGenreId;
	}
	#endregion
}
