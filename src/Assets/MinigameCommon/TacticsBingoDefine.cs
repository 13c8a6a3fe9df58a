/*
 * Adds bingo behaviour to MiniGameMultiDefine: four player status panels, a round counter, and
 * skill HUD rules. Init creates the four panels from a prefab and parks them off screen until
 * PlayerStatusPos reparents them. ShowPlayers fills in round limits, intro text, skills, and each
 * player's data and HP. Later calls update HP, rounds, coins, disconnections and which skills can
 * be used. Methods taking a global id index m_PlayerStatus directly, so ids must be 0 to 3.
 */
using Bingo;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Solnelix.Models;
using MinigameCommon;
using Solnelix.MiniGames;

public class TacticsBingoDefine : MiniGameMultiDefine
{
    [SerializeField]
    private TacticsBingoMenuStatus m_MenuStatus;

    //スタートアニメーション
    [SerializeField]
    protected StarterAnim m_StarterAnim;

    [SerializeField]
    private GameObject m_PlayerStatusPrefab;

    [HideInInspector]
    public TacticsBingoPlayerStatus[] m_PlayerStatus;

    public override void Init(MiniGameType a_MiniGameType, System.Action OnRetireTap, System.Action<bool> a_GameButtonSet)
    {
        m_LastActiveAction = new LastActiveSkillAction();
        base.Init(a_MiniGameType, OnRetireTap, a_GameButtonSet);

        m_MenuStatus.InitScore();

        m_PlayerStatus = new TacticsBingoPlayerStatus[4];

        //プレハブの複製
        for (int i = 0; i < 4; i++)
        {
            GameObject prefab = NGUITools.AddChild(m_UIPanel.gameObject, m_PlayerStatusPrefab);
            m_PlayerStatus[i] = prefab.GetComponent<TacticsBingoPlayerStatus>();
            // y = -1000 keeps each new panel out of view until Reset places it.
            m_PlayerStatus[i].transform.localPosition = new Vector3(0, -1000, 0);
            m_PlayerStatus[i].Init(true, this);
        }
    }

    public IEnumerator StarterPlayerAnim(IList<GamePlayer> a_Players, int a_StarterPlayer)
    {
        m_StarterAnim.PlayAnim(this, a_Players, a_StarterPlayer);
        // The wait is a fixed 3 s, whatever the length of the starter animation.
        yield return new WaitForSeconds(3.0f);
    }


    /// <summary>
    /// True only once every one of the four avatars reports it has loaded; Init must have run
    /// first.
    /// </summary>
    public bool IsLoadEnd()
    {
        for (int i = 0; i < m_PlayerStatus.Length; i++)
        {
            if (m_PlayerStatus[i].IsLoadEnd() == false)
            {
                return false;
            }
        }
        return true;
    }

    public void ShowPlayers(int a_MyGlobalID, BingoData data, BingoGame a_Minigame)
    {
        SetupMyGlobalId(a_MyGlobalID);
        
        // The round display starts at 1 against a maximum of MAX_ROUND.
        m_MenuStatus.SetScore(1);
        m_MenuStatus.SetScoreMax(data.MAX_ROUND);

        m_GuideController.InitIntroAnim(
            MissionPopupAtlas
            , "mgm_title_bingo"
            , "img_teacer_05", "正々堂々\n勝負だ！"
            , "１位を目指せ！");
        m_GuideController.InitStartAnim();

        // The HUD receives callbacks for sending a skill use and for recovering a skill.
        m_MinigameHUD.SetSkillData(m_MiniGameType, Get_SkillDatas(data.CurrentPlayer.Avatar.Skills), Bingo.BingoQuizSceneController.Instance.SendUseSkill, a_Minigame.RecoverSkill);
        UpdateSkillCount(data.CurrentPlayer.State.SkillCounts);

        // Assumes data.Players holds four players.
        for (int i = 0; i < 4; i++)
        {
            m_PlayerStatus[i].SetPlayerData(data.Players[i]);

            for (int l_SkillCount = 0; l_SkillCount < data.Players[i].Avatar.Skills.Length; l_SkillCount++)
            {
                // Only these four effect types get their icons popped in at the start. Icons for
                // other skills appear when SkillCutInShow runs for their index.
                if (data.Players[i].Avatar.Skills[l_SkillCount].EffectType ==SkillEffectType.BINGO_COIN_UP || data.Players[i].Avatar.Skills[l_SkillCount].EffectType == SkillEffectType.BINGO_ATTACK_UP ||
                        data.Players[i].Avatar.Skills[l_SkillCount].EffectType == SkillEffectType.BINGO_START_XRAY || data.Players[i].Avatar.Skills[l_SkillCount].EffectType == SkillEffectType.BINGO_ANTI_XRAY)
                {
                    m_PlayerStatus[i].PopIn_SkillIcon(l_SkillCount);
                }
            }
            // Every gauge starts at HP 1 through SetHp, with no animated update.
            Set_PlayerHp(i, 1);
        }
    }

	public void UpdateGameState(BingoData data)
    {
        base.UpdateGameState(data);
    }

    public void PlayerDisconnect(BingoData data, int a_GlobalId)
    {
        // A message appears only when OutRoom reports true. A player with HP left is replaced by a
        // CPU; otherwise the defeated player is shown as having left.
        if ( OutRoom(a_GlobalId) == true )
        {
            if ( data.Players[a_GlobalId].State.CurrentHP > 0 )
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

    public virtual bool IsGameOver(int a_GlobalId)
    {
        return IsHP(a_GlobalId);
    }

    protected override bool IsHP(int a_GlobalId)
    {
        // A gauge at 0 or below counts as out, which is what IsGameOver reports.
        if ( m_PlayerStatus[a_GlobalId].m_HPGauge.GetHp() <= 0 )
        {
            return true;
        }
        return false;
    }


    public void ShowCard(BingoData data)
    {
        m_MenuStatus.SetScore(data.Round);
        
        m_MinigameHUD.SetData(data.Coin, data.TreasureBox);
    }

    public void Update_PlayerHp(int a_GlobalId, int a_HP, bool a_isRecoveryEffect)
    {
        m_PlayerStatus[a_GlobalId].m_HPGauge.UpdateHp(a_HP, a_isRecoveryEffect);
    }
    public void Set_PlayerHp(int a_GlobalId, int a_HP)
    {
        m_PlayerStatus[a_GlobalId].m_HPGauge.SetHp(a_HP);
    }


    public override void SkillCutInShow(int a_GlobalId, string a_PlayerName, SkillData a_SkillData, Holoville.HOTween.Core.TweenDelegate.TweenCallback a_Hide = null, int skillIndex = 0, int a_Num = 0)
    {
        base.SkillCutInShow(a_GlobalId, a_PlayerName, a_SkillData, a_Hide, skillIndex, a_Num);
        m_PlayerStatus[a_GlobalId].PopIn_SkillIcon(skillIndex);
        // The count badge is updated only for a positive count.
        if ( a_Num > 0 )
        {
            m_PlayerStatus[a_GlobalId].UpdateNum_SkillIcon(skillIndex, a_Num);
        }
    }

    public override void ActiveSkillWhenSelectQuestion(bool isMyTurn)
    {
        m_LastActiveAction.IsWhenSelecQuestion = 1;
        m_LastActiveAction.IsMyTurn = isMyTurn;
        m_LastActiveAction.QuizGenreId = 0;

        // One flag per HUD skill slot; a true flag enables that slot, and empty slots stay false.
        // For example, a recovery skill is enabled only while the local player's HP is below
        // m_MaxHp, and a select-change skill only on the player's own turn.
        bool[] l_zero = new bool[2];
        for ( int i = 0; i < 2; i++ )
        {
            l_zero[i] = false;

            if ( m_MinigameHUD.Get_Skill(i) == null )
            {
                continue;
            }
            if ( m_MinigameHUD.Get_Skill(i).EffectType == Solnelix.Models.SkillEffectType.BINGO_RECOVERY )
            {
                l_zero[i] = m_PlayerStatus[MyGlobalId].m_HPGauge.GetHp() < m_PlayerStatus[MyGlobalId].m_HPGauge.m_MaxHp;
            }
            else if ( m_MinigameHUD.Get_Skill(i).EffectType == Solnelix.Models.SkillEffectType.BINGO_SELECT_CHANGE )
            {
                l_zero[i] = isMyTurn;
            }
            else  if ( m_MinigameHUD.Get_Skill(i).EffectType == Solnelix.Models.SkillEffectType.BINGO_XRAY ) 
            {
                l_zero[i] = true;
            }
            else if ( m_MinigameHUD.Get_Skill(i).EffectType == Solnelix.Models.SkillEffectType.BINGO_DEFENDER ) 
            {
                l_zero[i] = Bingo.BingoQuizSceneController.Instance.Skill_DEFENDER();
            }
            else if ( m_MinigameHUD.Get_Skill(i).EffectType == Solnelix.Models.SkillEffectType.BINGO_CHARGE ) 
            {
                l_zero[i] = Bingo.BingoQuizSceneController.Instance.Skill_CHARGE();
            }
            else
            {
                l_zero[i] = false;
            }
        }

        m_MinigameHUD.ActiveSkill(l_zero);
    }

    /// <summary>
    /// 全プレイヤーのHPゲージが減り終わるまで待つ
    /// </summary>
    public IEnumerator WaitHPDrawEnd()
    {
        // Players are checked in order, polling every 0.1 s, so the wait lasts about as long as
        // the slowest gauge.
        for (int i = 0; i < 4; i++)
        {
            while (!m_PlayerStatus[i].m_HPGauge.EndDraw())
            {
                yield return new WaitForSeconds(0.1f);                
            }
        }
    }

    /// <summary>
    /// プレイヤーステータスの場所を指定
    /// </summary>
    public void PlayerStatusPos(PLAYERSTATUS_TYPE a_type, int a_GlobalId, GameObject a_parent)
    {
        // Reparents and lays out the panel for the given id; see TacticsBingoPlayerStatus.Reset.
        m_PlayerStatus[a_GlobalId].Reset(a_type, a_parent);
    }
}
