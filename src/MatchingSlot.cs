/*
 * Shows one matching slot as waiting, closed or occupied by a player. IsEmpty is read from whether
 * the waiting object is active. SetData fills in the player's avatar, name, level and skill bonus,
 * and Leave puts the slot back to waiting with PlayerId -1. SetReady starts or stops the go
 * balloon animation.
 */
using UnityEngine;
using Solnelix.Models;

public class MatchingSlot : MonoBehaviour
{
	[SerializeField]
	GameObject m_WaitingObj;
	[SerializeField]
	GameObject m_NoEntry;
	[SerializeField]
	GameObject m_Character;
	[SerializeField]
	UITexture m_Avatar;
	[SerializeField]
	UILabel m_PlayerName;
    [SerializeField]
    UILabel m_Level;
	[SerializeField]
	PoundingAnim m_GoBalloon;
    [SerializeField]
    SkillBonusController m_SkillBonusController;

	bool m_Enable;
	
	public int PlayerId { get; private set; }

	public bool IsEmpty
	{
		get
		{
			// A slot closed by Init(false) is not empty, because its waiting object is hidden.
			return m_WaitingObj.activeSelf;
		}
	}

	/// <summary>
	/// Doesn't reset PlayerId; only Leave sets it to -1.
	/// </summary>
	public void Init(bool enable)
	{
		m_WaitingObj.SetActive(enable);
		m_Character.SetActive(false);

		if (m_NoEntry != null)
		{
			m_NoEntry.SetActive(!enable);
		}
	}

	public void SetData(Texture2D avatar, TeamMember playerInfo)
	{
		PlayerId = playerInfo.PlayerInfo.Id;

		m_WaitingObj.SetActive(false);
		m_Character.SetActive(true);

		m_Avatar.mainTexture = avatar;
		m_PlayerName.text = playerInfo.PlayerInfo.Name;

		if (m_Level != null)
		{
            m_Level.text = playerInfo.MasteryLevel.ToString();
		}

		m_SkillBonusController.SetBonusInfo(playerInfo.CurrentSkill);
    }

	public void Leave()
	{
		m_WaitingObj.SetActive(true);
		m_Character.SetActive(false);
		PlayerId = -1;
	}

	public void SetReady(bool ready)
	{
		if (ready == true)
		{
			m_GoBalloon.StartAnim();
		}
		else
		{
			m_GoBalloon.StopAnim();
		}
	}
}
