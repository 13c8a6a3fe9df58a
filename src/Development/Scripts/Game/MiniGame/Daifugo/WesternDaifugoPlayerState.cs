/*
 * Moves a status panel under a new parent at scale 1 and lays it out for one of four roles. The
 * icon, name and gauge offsets and the font size of 21 are the same for every role.
 */
using UnityEngine;
using MinigameCommon;
using Deifugo;

public class WesternDaifugoPlayerState : MiniGamePlayerStatus
{
    public void Reset(PLAYERSTATUS_TYPE a_type, GameObject a_parent)
    {
        gameObject.transform.parent = a_parent.transform;
        gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        m_Icon.transform.localPosition = new Vector3(-75f, 12f, 0f);
        m_NameLabel.transform.localPosition = new Vector3(40f, 15f, 0f);
        m_HPGauge.transform.localPosition = new Vector3(70f, -10f, 0f);

        int l_FontSize = 21;

        // The icon texture is shown only for DEIFUGO_PLAYER. The battle-win layout parks the panel
        // off-screen at y -1000, and an unlisted type keeps the current position.
        switch (a_type)
        {
            case PLAYERSTATUS_TYPE.DEIFUGO_PLAYER:
                gameObject.transform.localPosition = new Vector3(-195f, -155f, 0f);
                m_IconTexture.gameObject.SetActive(true);
                break;

            case PLAYERSTATUS_TYPE.DEIFUGO_OPPONENT:
                gameObject.transform.localPosition = new Vector3(-40f, 55f, 0f);
                m_IconTexture.gameObject.SetActive(false);
                break;
            case PLAYERSTATUS_TYPE.DEIFUGO_BATTLE_WIN:
                gameObject.transform.localPosition = new Vector3(0f, -1000f, 0f);
                m_IconTexture.gameObject.SetActive(false);
                break;

            case PLAYERSTATUS_TYPE.DEIFUGO_BATTLE_LOSS:
                gameObject.transform.localPosition = new Vector3(-40f, -130f, 0f);
                m_IconTexture.gameObject.SetActive(false);
                break;
        }

        m_NameLabel.fontSize = l_FontSize;
        m_HPGauge.SetFontSize(l_FontSize);
    }
}
