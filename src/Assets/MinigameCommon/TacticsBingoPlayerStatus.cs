/*
 * Adds an avatar, a speech balloon and bingo layouts to one player's MiniGamePlayerStatus panel.
 * SetPlayerData clears the balloon state and loads the player's character into the avatar. Reset
 * reparents the panel and places the base class's icon, name label and HP gauge for one of three
 * PLAYERSTATUS_TYPE layouts. SetBallonAnim plays the pop clips only when the state changes, and
 * Loss is a coroutine that plays a defeat sequence on the avatar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Solnelix.Models;
using Solnelix.MiniGames;
using Solnelix;

public class TacticsBingoPlayerStatus : MinigameCommon.MiniGamePlayerStatus
{
    [SerializeField]
    private GameObject m_Ballon;

    private bool m_BallonStatus;

    [SerializeField]
    protected UIPanel m_AvatarPanel;

    [SerializeField]
    protected GameObject m_MinigameAvatar;

    [SerializeField]
    protected AvatarController m_Avatar;
    
    public override void SetPlayerData(GamePlayer a_player)
    {
        // Clearing the flag makes the next SetBallonAnim(true) play PopIn, while
        // SetBallonAnim(false) is ignored until then.
        m_BallonStatus = false;

        base.SetPlayerData(a_player);
        Icon_Init(a_player);
    }

    public bool IsLoadEnd()
    {
        return m_Avatar.IsLoadEnd();
    }

    //バトル時のポジションに移動
    public void Reset(Bingo.PLAYERSTATUS_TYPE a_type, GameObject a_parent)
    {
        //親子関係をリセット
        this.gameObject.transform.parent = a_parent.transform;
        // Scale is reset after reparenting so the panel renders at 1:1 under its new parent.
        this.gameObject.transform.localScale = new Vector3(1,1,1);

        //アバター向け初期化
        m_MinigameAvatar.transform.localPosition = new Vector3(0,0,0);
        // The avatar holder is shrunk to 0.3 while the avatar inside keeps unit scale.
        m_MinigameAvatar.transform.localScale = new Vector3(0.3f, 0.3f, 1);

        m_Avatar.transform.localPosition = new Vector3(0, 0, 0);
        m_Avatar.transform.localScale = new Vector3(1, 1, 1);

        // IconSet runs both before and after the layout, each time restoring the 230x154 avatar
        // clip rect.
        IconSet();

        // 20 stays only if a_type matches none of the cases, since all three set 21.
        int fontsize = 20;
        Debug.Log("設定" + a_type);
        switch (a_type)
        {
            //自分
            case Bingo.PLAYERSTATUS_TYPE.BINGO_PLAYER:
                this.gameObject.transform.localPosition = new Vector3(-190, 215, 0);
                
                m_Icon.gameObject.transform.localPosition = new Vector3(-55.0f, 10.0f, 0);
                m_NameLabel.transform.localPosition = new Vector3(70.0f, -2, 0);
                fontsize = 21;
                m_HPGauge.transform.localPosition=new Vector3(105.0f, -22, 0);

                // The avatar panel gets depth 7 for the local player and 2 for the battle layout;
                // the opponent layout leaves the depth unchanged.
                m_AvatarPanel.depth = 7;
                break;

            //相手の場合
            case Bingo.PLAYERSTATUS_TYPE.BINGO_OPPONENT:
                this.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                
                m_Icon.gameObject.transform.localPosition = new Vector3(-50, 45.0f, 0);
                m_NameLabel.transform.localPosition = new Vector3(0, (-2.0f), 0);
                fontsize = 21;
                m_HPGauge.transform.localPosition=new Vector3(30.0f , - 21.0f, 0);
                break;

            //バトル状況確認用
            case Bingo.PLAYERSTATUS_TYPE.BINGO_BATTLE:
                this.gameObject.transform.localPosition = new Vector3(0, -6, 0);
                
                m_Icon.gameObject.transform.localPosition = new Vector3(-50, 45.0f, 0);
                m_NameLabel.transform.localPosition = new Vector3(0, (-2.0f), 0);
                fontsize = 21;
                m_HPGauge.transform.localPosition=new Vector3(30.0f , - 21.0f, 0);

                m_AvatarPanel.depth = 2;
                break;

        }

        m_NameLabel.fontSize = fontsize;
        m_HPGauge.SetFontSize(fontsize);

        IconSet();
    }

    public void SetBallonAnim(bool a_status)
    {
        bool l_nextflag = true;
        // Repeating the current state does nothing, so each clip plays only on a change.
        if ( m_BallonStatus == a_status ) { return; }
        m_BallonStatus = a_status;
        if ( a_status == false )
        {
            m_Ballon.GetComponent<Animation>().Play("PopOut");
        }
        else if ( a_status == l_nextflag )
        {
            m_Ballon.GetComponent<Animation>().Play("PopIn");
        }
    }

    //しょんぼり
    public IEnumerator Loss()
    {
        // The avatar panel rect is enlarged to 300x800 before the avatar rises and tilts.
        m_AvatarPanel.SetRect(0,-100, 300, 800);
        m_Avatar.GetComponent<Animation>().Play("ConfuseAnime");
        m_MinigameAvatar.transform.localEulerAngles = new Vector3(0, 0, 15.0f);

        // The avatar rises 60 units over 0.5 s while the confuse clip plays; the loop polls it
        // every 0.1 s.
        Vector3 l_pos = m_MinigameAvatar.transform.localPosition + new Vector3(0, 60, 0);


        HOTween.To(m_MinigameAvatar.transform, 0.5f, 
            new TweenParms().Prop("localPosition", l_pos).Ease(EaseType.EaseOutBack)) ;

        while ( m_Avatar.GetComponent<Animation>().IsPlaying("ConfuseAnime") ) { yield return new WaitForSeconds(0.1f);}

        // The rise is killed in case the clip ended before its 0.5 s tween did.
        HOTween.Kill(m_MinigameAvatar.transform);

        // The avatar then drops 250 units and shrinks to zero over 1.5 s. Afterwards the tweens
        // are killed and the scale is forced to zero, so the avatar stays hidden.
        l_pos = m_MinigameAvatar.transform.localPosition + new Vector3(0, -250, 0);

        HOTween.To(m_MinigameAvatar.transform, 1.5f,
                    new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseOutBack));
        HOTween.To(m_MinigameAvatar.transform, 1.5f,
            new TweenParms().Prop("localPosition", l_pos).Ease(EaseType.EaseOutBack));
        yield return new WaitForSeconds(1.5f);
        HOTween.Kill(m_MinigameAvatar.transform);

        m_MinigameAvatar.transform.localScale = Vector3.zero;
    }

    //---------------------------------------------------------------------
    // プレイヤーのデータに応じた見た目に切り替え
    //---------------------------------------------------------------------

    private void Icon_Init(GamePlayer a_player)
    {
        // Panels without an avatar skip character setup.
        if ( m_Avatar == null ) { return; }
        m_Avatar.SetAvater(a_player.Avatar.Character);
    }

    [ContextMenu("IconSet")]
    public void IconSet()
    {
        if ( m_AvatarPanel == null ) { return; }
        // Can also be run from the inspector context menu; AvaterSet below switches to a larger
        // 300x400 rect.
        m_AvatarPanel.SetRect(0, 30, 230, 154);
    }

    [ContextMenu("AvaterSet")]
    public void AvaterSet()
    {
        if ( m_AvatarPanel == null ) { return; }
        m_AvatarPanel.SetRect(0, 0, 300, 400);
    }
}
