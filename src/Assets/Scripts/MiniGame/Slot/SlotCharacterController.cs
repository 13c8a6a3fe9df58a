/*
 * Loads a team member's avatar by team index and shows an arrow only on the local player's own
 * character.
 */
using UnityEngine;

using Solnelix.Models;

public class SlotCharacterController : MinigameCharacterBaseController
{
    [HideInInspector]
    public int PlayerId;

    public void SetData(int teamIndex , int playerId)
    {
        TeamIndex = teamIndex;
        PlayerId = playerId;

        AvatarAppearance appearance = MissionModel.Instance.CurrentTeam.Members[teamIndex].Appearance;
        m_AvatarCtrl.LoadAvatar(appearance, false);

        if (PlayerId == SystemManager.Instance.CurrentProfile.BasicInfo.Id)
        {
            // Arrow numbers are one-based, so team index 0 shows arrow 1.
            EnableArrow(teamIndex+1);
        }
        else
        {
            DisableArrow();
        }
    }
}
