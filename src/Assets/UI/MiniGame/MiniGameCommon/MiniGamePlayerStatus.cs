/*
 * One player's status panel in a multiplayer minigame, showing the name, HP gauge, avatar icon and
 * skill icons. Init must run first, because it stores the define that SetPlayerData and
 * SetAvaterIcon use. SetPlayerData fills in each skill icon from the define's SkillData lookup.
 * OutRoom greys the icon only for a player who still has HP.
 */
using UnityEngine;
using Solnelix.Models;
using Solnelix.MiniGames;

namespace MinigameCommon
{
public abstract class MiniGamePlayerStatus : MonoBehaviour
{
	[SerializeField] protected GameObject m_Icon;
	[SerializeField] protected UITexture m_IconTexture;
	[SerializeField] protected GameObject m_IconMask;
	[SerializeField] protected MissionSkillIcon[] m_SkillIcon;
	[SerializeField] protected UILabel m_NameLabel;
	public MiniGameHPGauge m_HPGauge;
	protected MiniGameMultiDefine m_Define;

	public void Init( bool a_Longitudinal, MiniGameMultiDefine a_Define )
	{
		m_Define = a_Define;
		m_IconMask.SetActive( false );
		// The name label width is reset to 200 on each Init.
		m_NameLabel.width = 200;
		Skill_Init( a_Longitudinal );
	}
	
	public virtual void SetPlayerData( GamePlayer a_player )
	{
		m_NameLabel.text = a_player.Avatar.Name;
		m_HPGauge.Init( a_player.Avatar.HP );
		Skill_Init( a_player );
	}

	public virtual void SetAvaterIcon( int a_GlobalID )
	{
		if( m_IconTexture == null ){ return; }

		m_Define.Set_PlayerIcon( m_IconTexture, a_GlobalID );
	}

	public void OutRoom()
	{
		// A player who leaves with 0 HP keeps an unmasked icon.
		if( m_HPGauge.GetHp() > 0 ){ m_IconMask.SetActive( true ); }
	}

	#region スキル周り
	private void Skill_Init( bool a_Longitudinal )
	{
		for( int i = 0; i < m_SkillIcon.Length; i++ )
		{
			m_SkillIcon[i].Init();
		}
		SkillIconPos( a_Longitudinal );
	}
	protected void SkillIconPos( bool a_Longitudinal )
	{
		// Icon 2 sits at the origin, icon 0 at 38 and icon 1 at 76. Offsets run down the y axis
		// when longitudinal and along the x axis otherwise. At least three icons are needed.
		int offset = 38;

		if( a_Longitudinal )
		{
			m_SkillIcon[2].transform.localPosition = new Vector3( 0, 0, 0 );
			m_SkillIcon[0].transform.localPosition = new Vector3( 0, -offset, 0 );
			m_SkillIcon[1].transform.localPosition = new Vector3( 0, -offset * 2, 0 );
		}
		else
		{
			m_SkillIcon[2].transform.localPosition = new Vector3( 0, 0, 0 );
			m_SkillIcon[0].transform.localPosition = new Vector3( offset, 0, 0 );
			m_SkillIcon[1].transform.localPosition = new Vector3( offset * 2, 0, 0 );
		}
	}
	private void Skill_Init( GamePlayer a_player )
	{
		// Skill i fills icon i, so a player cannot have more skills than there are icons.
		for( int i = 0; i < a_player.Avatar.Skills.Length; i++ )
		{
			m_SkillIcon[i].InitSkill( m_Define.Get_SkillData( a_player.Avatar.Skills[i] ) );
		}
	}

	public void PopIn_SkillIcon( int a_SkillId )
	{
		m_SkillIcon[a_SkillId].PopIn();
	}

	public void UpdateNum_SkillIcon( int a_SkillId, int a_Turn )
	{
		m_SkillIcon[a_SkillId].UpdateNum( a_Turn );
	}

	public bool PopOut_SkillIcon( int a_SkillId )
	{
		return m_SkillIcon[a_SkillId].PopOut();
	}
	#endregion
}
}
