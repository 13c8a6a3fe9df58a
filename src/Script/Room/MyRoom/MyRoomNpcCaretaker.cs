using System;
using Fw.Systems.Util;
using UnityEngine;
using Solnelix.Models;

/// <summary>
/// 部屋の係り：他の人の部屋では部屋の主が遊びに来たキャラについて回り、一緒にアクションする
/// </summary>
public class MyRoomNpcCaretaker : MyRoomNpcAllBase
{
    private const float TRACKING_SPEED = 6f;
    private const float TRACKING_RANGE = 160f;

    private static readonly string[] RANDOM_ANIME = { "HappyAnime", "HelloAnime", "WaiwaiAnime", "BothHandSwingAnime" };

    [SerializeField]
    private CharacterAnimeController m_Anime = null;
    [SerializeField]
    private AvatarController m_AvatarCtrl = null;
    [SerializeField]
    private CharaInfo m_Info = null;

    private bool m_IsShow = false;      //部屋の主が自分以外の時だけ出る

    public override void Init(MyRoomSceneController a_Scene, MyRoomCharaController a_Chara)
    {
        base.Init(a_Scene, a_Chara);
        m_IsShow = false;
        m_AIMode = MYROOM_NPC_AI.CUSTOMER_TRACKING;
        m_Anime.PlayImmediate("StandAnime");
    }

    /// <summary>
    /// 部屋の主のアバターを設定
    /// </summary>
    public void SetAvatar(PlayerInfoSlim a_Master, AvatarAppearance a_Appearance)
    {
        m_IsShow = !m_Scene.m_IsMyRoom && a_Master != null && a_Appearance != null;
        if (!m_IsShow)
        {
            gameObject.SetActive(false);
            return;
        }

        m_Info.SetName(a_Master.Name, CharaInfo.AvatarType.PC);
        if (GlobalUIController.Instance != null)
        {
            m_Info.SetMark(GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.AppealMark_L), a_Master.AppeaMarkID);
        }
        m_AvatarCtrl.LoadAvatar(a_Appearance);
    }

    public bool IsLoadEnd()
    {
        return !m_IsShow || m_AvatarCtrl.IsLoadEnd();
    }

    public override void ActiveSet(bool a_flg)
    {
        base.ActiveSet(a_flg && m_IsShow);
    }

    public override void Wait()
    {
        base.Wait();
        m_Anime.PlayImmediate("StandAnime");
    }

    /// <summary>
    /// キャラに合わせてアクション
    /// </summary>
    public void AnimSet(string a_Anim, Action a_Action)
    {
        if (!m_IsShow || !gameObject.activeInHierarchy) return;
        if (m_Mode == MYROOM_ACTION.IMPORTANT_ACTION) return;

        StopWalk();
        m_Mode = MYROOM_ACTION.ACTION;
        CharaDirection();
        m_Anime.StopAnime();
        m_Anime.PlayAnime("ResetAnime", 0f, () => m_Anime.PlayAnime(a_Anim, 0f, a_Action));
    }

    /// <summary>
    /// いいね！をもらった時
    /// </summary>
    public void AnimSet_NiceGet()
    {
        if (!m_IsShow || !gameObject.activeInHierarchy) return;

        StopWalk();
        m_Mode = MYROOM_ACTION.IMPORTANT_ACTION;
        CharaDirection();
        m_Anime.StopAnime();
        m_Anime.PlayAnime("ResetAnime", 0f, () => m_Anime.PlayAnime("PresentAnime", 0f, Wait));
    }

    protected override void AI()
    {
        switch (m_Mode)
        {
            case MYROOM_ACTION.WAIT:
                if (m_Count % 120 != 0) break;
                //離れたら遊びに来たキャラについていく
                if (m_AIMode == MYROOM_NPC_AI.CUSTOMER_TRACKING && m_Chara.m_Mode == MYROOM_ACTION.WAIT &&
                    MathFunction.Difference_2(transform.localPosition, m_Chara.transform.localPosition) > TRACKING_RANGE * 2f)
                {
                    float l_Side = m_Chara.transform.localPosition.x > transform.localPosition.x ? -TRACKING_RANGE : TRACKING_RANGE;
                    float l_Half = gameObject.GetComponent<UIWidget>().height * 0.5f;
                    SetMoveTargetPos(m_Chara.transform.localPosition + new Vector3(l_Side, -l_Half, 0f), TRACKING_SPEED, TRACKING_SPEED);
                }
                else if (m_Count % 600 == 0)
                {
                    RandomAnimSet();
                }
                break;
            case MYROOM_ACTION.MOVE:
                MoveForTargetPos();
                break;
            default:
                break;
        }
    }

    protected override void RandomAnimSet()
    {
        AnimSet(RANDOM_ANIME[MathFunction.Random(RANDOM_ANIME.Length)], Wait);
    }

    protected override void PlayWalk()
    {
        m_Mode = MYROOM_ACTION.MOVE;
        m_Anime.PlayImmediate("WalkAnime");
    }

    protected override void StopWalk()
    {
        if (m_Mode != MYROOM_ACTION.MOVE) return;
        m_Mode = MYROOM_ACTION.WAIT;
        m_Count = 0;
        m_Anime.PlayImmediate("StandAnime");
    }
}
