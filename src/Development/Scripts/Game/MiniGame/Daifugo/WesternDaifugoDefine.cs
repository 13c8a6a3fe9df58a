/*
 * Scene-specific UI layer for the card mini game. Init builds four player status panels and parks
 * them off-screen at y -1000. The scene controller then drives them through this class for icons,
 * HP, skill icons, round score, coins and the starter and round cut-ins. Passive skill types get
 * their icons when players are shown, while used skills pop in theirs through SkillCutInShow.
 * ActiveSkillWhenSelectQuestion decides which of the two HUD skill slots can be pressed, based on
 * HP, whose turn it is and the cards on the desk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MinigameCommon;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Solnelix;
using Solnelix.MiniGames;
using Solnelix.Models;
using Deifugo;
using Beltelio.Data;

public class WesternDaifugoDefine : MiniGameMultiDefine
{
    [SerializeField]
    private WesternDaifugoMenuStatus m_MenuStatus;

    [SerializeField]
    protected StarterAnim m_StarterAnim;

    [SerializeField]
    private RoundCutinAnimController m_RoundAnim;

    [SerializeField]
    private GameObject m_PlayerStatusPrefab;

    [HideInInspector]
    public WesternDaifugoPlayerState[] m_PlayerStatus;

    public override void Init(MiniGameType a_MiniGameType, System.Action OnRetireTap, System.Action<bool> a_GameButtonSet)
    {
        // Created before base.Init runs. ActiveSkillWhenSelectQuestion writes into it on each
        // turn.
        m_LastActiveAction = new MiniGameDefineBase.LastActiveSkillAction();

        base.Init(a_MiniGameType, OnRetireTap, a_GameButtonSet);

        m_MenuStatus.InitScore();

        m_PlayerStatus = new WesternDaifugoPlayerState[4];
        for (int i = 0; i < 4; ++i)
        {
            // Panels are indexed by global player id. Each stays off-screen at y -1000 until
            // PlayerStatusPos moves it through Reset.
            GameObject l_Panel = NGUITools.AddChild(m_UIPanel.gameObject, m_PlayerStatusPrefab);
            m_PlayerStatus[i] = l_Panel.GetComponent<WesternDaifugoPlayerState>();
            m_PlayerStatus[i].transform.localPosition = new Vector3(0f, -1000f, 0f);
            m_PlayerStatus[i].Init(false, this);
        }
    }

    protected override void Set_LoadedIcon()
    {
        base.Set_LoadedIcon();

        for (int i = 0; i < 4; ++i)
        {
            // Runs after the base class has loaded the icons. Panel i gets the icon of player i.
            m_PlayerStatus[i].SetAvaterIcon(i);
        }
    }

    public IEnumerator StarterPlayerAnim(IList<GamePlayer> a_Players, int a_StarterPlayer)
    {
        m_StarterAnim.PlayAnim(this, a_Players, a_StarterPlayer);
        // The wait is a fixed three seconds and does not track the animation itself.
        yield return new WaitForSeconds(3.0f);
    }

    public void RoundAnim(int a_Round)
    {
        m_RoundAnim.StartAnim(a_Round);
    }

    /// <summary>
    /// a_MyGlobalID becomes MyGlobalId, which the scene controller reads right after this call for
    /// the board and X-ray setup.
    /// </summary>
    public void ShowPlayers(int a_MyGlobalID, DaifugoData data, DaifugoGame a_Minigame)
    {
        SetupMyGlobalId(a_MyGlobalID);


        // The round display starts at 1 out of MAX_ROUND.
        m_MenuStatus.SetScore(1);
        m_MenuStatus.SetScoreMax(data.MAX_ROUND);

        m_GuideController.InitIntroAnim(MissionPopupAtlas, "mgm_title_daifugo", "img_teacer_04", "正々堂々\n勝負だ！", "１位を目指せ！");
        m_GuideController.InitStartAnim();

        // Skill buttons call SendUseSkill on the scene controller. RecoverSkill from the game
        // object is passed as the second callback.
        m_MinigameHUD.SetSkillData(m_MiniGameType, Get_SkillDatas(data.CurrentPlayer.Avatar.Skills), ZendeTra.DaifugoSceneController.Instance.SendUseSkill, a_Minigame.RecoverSkill);

        //アイテムのアクティブしてもいい？
        UpdateSkillCount(data.CurrentPlayer.State.SkillCounts);

        // HP is set to a placeholder of 1 in this loop. RecvShowPlayersAnim later sets each real
        // value.
        for (int i = 0; i < 4; ++i)
        {
            //キャラのスキルを渡す
            m_PlayerStatus[i].SetPlayerData(data.Players[i]);
            for (int k = 0; k < data.Players[i].Avatar.Skills.Length; ++k)
            {
                // Only these effect types get an icon from the start. Other skills show theirs
                // when used, through SkillCutInShow.
                if (data.Players[i].Avatar.Skills[k].EffectType == SkillEffectType.DAIFUGO_COIN_UP ||
                    data.Players[i].Avatar.Skills[k].EffectType == SkillEffectType.DAIFUGO_ATTACK_UP ||
                    data.Players[i].Avatar.Skills[k].EffectType == SkillEffectType.DAIFUGO_ANTI_XRAY ||
                    data.Players[i].Avatar.Skills[k].EffectType == SkillEffectType.DAIFUGO_COMBO_UP ||
                    data.Players[i].Avatar.Skills[k].EffectType == SkillEffectType.DAIFUGO_WILDCARD_PLUS)
                {
                    m_PlayerStatus[i].PopIn_SkillIcon(k);
                }
            }

            //初期HP
            Set_PlayerHp(i, 1);
        }


    }

    public void UpdateGameState(DaifugoData data)
    {
        base.UpdateGameState(data);
    }

    public void PlayerDisconnect(DaifugoData data, int a_GlobalId)
    {
        // Shows a message only when OutRoom returns true. The text depends on whether the leaving
        // player still has HP above zero.
        if (OutRoom(a_GlobalId))
        {
            if (data.Players[a_GlobalId].State.CurrentHP > 0)
            {
                m_MinigameHUD.ShowDisconnectMessage("代わりにCPUが相手だ。", a_GlobalId, data.Players[a_GlobalId].Avatar);
            }
            else
            {
                m_MinigameHUD.ShowDisconnectMessage("敗者が退場したぞ。", a_GlobalId, data.Players[a_GlobalId].Avatar);
            }
        }
    }

    protected override void OutRoomDraw(int a_GlobalId)
    {
        m_PlayerStatus[a_GlobalId].OutRoom();
    }

    /// <summary>
    /// Returns true when the panel's gauge shows 0 HP or less.
    /// </summary>
    protected override bool IsHP(int a_GlobalId)
    {
        if (m_PlayerStatus[a_GlobalId].m_HPGauge.GetHp() <= 0)
        {
            return true;
        }
        return false;
    }

    public void ShowCard(DaifugoData data)
    {
        m_MenuStatus.SetScore(data.Round);

        //カードコインとミニゲーム宝箱
        m_MinigameHUD.SetData(data.Coin, data.TreasureBox);
    }

    public void RefreshCoinAndBox()
    {
        m_MinigameHUD.RefreshCoinAndBox();
    }

    public void Update_PlayerHp(int a_GlobalId, int a_HP, bool a_isRecoveryEffect = false)
    {
        m_PlayerStatus[a_GlobalId].m_HPGauge.UpdateHp(a_HP, a_isRecoveryEffect);
    }

    public void Set_PlayerHp(int a_GlobalId, int a_HP)
    {
        m_PlayerStatus[a_GlobalId].m_HPGauge.SetHp(a_HP);
    }

    public override void SkillCutInShow(int a_GlobalId, string a_PlayerName, SkillData a_SkillData, TweenDelegate.TweenCallback a_Hide = null, int skillIndex = 0, int a_Num = 0)
    {
        base.SkillCutInShow(a_GlobalId, a_PlayerName, a_SkillData, a_Hide, skillIndex, a_Num);

        m_PlayerStatus[a_GlobalId].PopIn_SkillIcon(skillIndex);
        // The count appears on the icon only when a_Num is above zero, as in the X-ray case of
        // RecvUseSkill.
        if (a_Num > 0)
        {
            m_PlayerStatus[a_GlobalId].UpdateNum_SkillIcon(skillIndex, a_Num);
        }
    }

    /// <summary>
    /// Enables each of the two HUD skill slots by its effect type. Empty slots and types not listed
    /// stay disabled.
    /// </summary>
    public override void ActiveSkillWhenSelectQuestion(bool isMyTurn)
    {
        m_LastActiveAction.IsWhenSelecQuestion = 1;
        m_LastActiveAction.IsMyTurn = isMyTurn;
        m_LastActiveAction.QuizGenreId = 0;

        bool[] l_IsAciveSkil = new bool[2];

        for (int i = 0; i < 2; ++i)
        {
            l_IsAciveSkil[i] = false;

            //取得できていないスキルは処理しない
            if (m_MinigameHUD.Get_Skill(i) == null)
            {
                continue;
            }

            switch (m_MinigameHUD.Get_Skill(i).EffectType)
            {
                case SkillEffectType.DAIFUGO_RECOVERY:
                    // Recovery is usable only below max HP, on any turn.
                    l_IsAciveSkil[i] = m_PlayerStatus[MyGlobalId].m_HPGauge.GetHp() < m_PlayerStatus[MyGlobalId].m_HPGauge.m_MaxHp ? true : false;
                    break;
                case SkillEffectType.DAIFUGO_11BACK:
                    // 11-back needs the local player's turn and cards on the desk (Pair not 0).
                    // Tied below needs only cards on the desk.
                    l_IsAciveSkil[i] = isMyTurn && ZendeTra.DaifugoSceneController.Instance.m_Desk.OnDeskCards.Pair != 0 ? true : false;
                    break;
                case SkillEffectType.DAIFUGO_REVOLUTION:
                    l_IsAciveSkil[i] = isMyTurn ? true : false;
                    break;
                case SkillEffectType.DAIFUGO_MAEK_TIED:
                    l_IsAciveSkil[i] = ZendeTra.DaifugoSceneController.Instance.m_Desk.OnDeskCards.Pair != 0 ? true : false;
                    break;
                case SkillEffectType.DAIFUGO_XRAY:
                    l_IsAciveSkil[i] = true;
                    break;
                default:
                    l_IsAciveSkil[i] = false;
                    break;

            }
        }

        m_MinigameHUD.ActiveSkill(l_IsAciveSkil);
    }

    /// <summary>
    /// Checks the gauges in order, polling each every 0.1 seconds until it finishes drawing, then
    /// adds one more second. A gauge that never finishes keeps the caller waiting.
    /// </summary>
    public IEnumerator WaitHPDrawEnd()
    {
        for (int i = 0; i < 4; ++i)
        {
            while (!m_PlayerStatus[i].m_HPGauge.EndDraw())
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        yield return new WaitForSeconds(1.0f);
    }

    public void PlayerStatusPos(PLAYERSTATUS_TYPE a_type, int a_GlobalId, GameObject a_parent)
    {
        m_PlayerStatus[a_GlobalId].Reset(a_type, a_parent);
    }

}
