/*
 * Slides a player banner across the screen and then destroys it. Init is a coroutine and does
 * nothing until it is started. It fills in the name and icon, colours both backgrounds by
 * a_GlobalId, slides in from x 800 to 0 at y 70 over 1 s, holds for 1 s more, slides out to x -800
 * and destroys its own object 1 s later, 3 s in total.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class LossCutin : MonoBehaviour
{
    [SerializeField]
    GameObject m_Icon;
    [SerializeField]
    private UITexture m_Avatar;
    [SerializeField]
    private UISprite  m_LeftBackground;
    [SerializeField]
    private UISprite  m_RightBackground;
    [SerializeField]
    private UILabel m_PlayerName;
    [SerializeField]
    private UILabel m_StaticLabel;

    public IEnumerator Init(MiniGameMultiDefine a_Define, Solnelix.MiniGames.GamePlayer a_Players, int a_GlobalId)
    {
        gameObject.transform.localPosition = new Vector3(800f, 70f, 0f);
        m_PlayerName.text = a_Players.Avatar.Name;
        a_Define.Set_PlayerIcon(m_Avatar, a_GlobalId);

        // Ids 0 to 3 select red, blue, purple and green; any other id keeps the backgrounds'
        // existing sprites.
        switch (a_GlobalId)
        {
            case 0:
                m_LeftBackground.spriteName = "mgm_startplayer_red";
                m_RightBackground.spriteName = "mgm_startplayer_red";
                break;
            case 1:
                m_LeftBackground.spriteName = "mgm_startplayer_blue";
                m_RightBackground.spriteName = "mgm_startplayer_blue";
                break;
            case 2:
                m_LeftBackground.spriteName = "mgm_startplayer_purple";
                m_RightBackground.spriteName = "mgm_startplayer_purple";
                break;
            case 3:
                m_LeftBackground.spriteName = "mgm_startplayer_green";
                m_RightBackground.spriteName = "mgm_startplayer_green";
                break;
        }

        HOTween.To(gameObject.transform, 1f, new TweenParms().Prop("localPosition", new Vector3(0f, 70f, 0f)).Ease(EaseType.EaseOutBack));
        yield return new WaitForSeconds(1f);

        yield return new WaitForSeconds(1f);
        HOTween.To(gameObject.transform, 1f, new TweenParms().Prop("localPosition", new Vector3(-800f, 70f, 0f)).Ease(EaseType.EaseOutBack));

        yield return new WaitForSeconds(1f);
        // Removing the object means each banner instance plays only once.
        Destroy(gameObject);
    }
}
