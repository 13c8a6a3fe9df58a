/*
 * Tracks which of up to four team members are still connected. InitTeam marks one slot per current
 * team member as active, and disconnects clear slots.
 */
using UnityEngine;
using Solnelix.Models;

public abstract class MinigameTeamBaseController : MonoBehaviour
{
	public abstract void Init();

	protected bool[] m_ActiveMembers;
	
	public virtual void InitTeam()
	{
		Team team = MissionModel.Instance.CurrentTeam;
		
		m_ActiveMembers = new bool[ 4 ];
		// For a three-member team, slots 0 to 2 are true and slot 3 stays false.
		for( int i = 0; i < team.Members.Count; i++ )
		{
			m_ActiveMembers[ i ] = true;
		}
	}

	public virtual void SetMemberDisconnected( int playerIndex )
	{
		m_ActiveMembers[playerIndex] = false;
	}

	public virtual bool IsMemberActive( int playerIndex )
	{
		return m_ActiveMembers[playerIndex];
	}

}
