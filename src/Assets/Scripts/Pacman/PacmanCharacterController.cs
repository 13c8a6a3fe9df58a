/*
 * Loads a team member's avatar for the minigame and shows the marker arrow only on the local
 * player's own character.
 */
using Solnelix.Models;

/// <summary>
/// パックマンキャラ生成.
/// </summary>
public class PacmanCharacterController : MinigameCharacterBaseController
{
    [UnityEngine.HideInInspector]
    public int PlayerId;

    public void SetData(int teamIndex, int playerId)
    {
        TeamIndex = teamIndex;
        PlayerId = playerId;
        // The appearance comes from the current team by teamIndex, and arrow numbering is that
        // index plus one.
        AvatarAppearance app = MissionModel.Instance.CurrentTeam.Members[teamIndex].Appearance;
        m_AvatarCtrl.LoadAvatar(app, false);
        //矢印表示
        if (SystemManager.Instance.CurrentProfile.BasicInfo.Id == playerId)
        {
            //自分自身
            EnableArrow(teamIndex + 1);
        }
        else
        {
            //味方
            DisableArrow();
        }
    }
}
