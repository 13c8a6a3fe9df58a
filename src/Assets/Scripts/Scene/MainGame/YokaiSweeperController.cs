using System.Collections;
using Com.Soft.Samurai.Oosouji;
using Newtonsoft.Json;
using Solnelix.Models;
using ZendeTra;
using UnityEngine;

/// <summary>
/// 妖怪スイーパー（大掃除、ひとり用ミニゲーム）のシーン。
/// 定義とHUDを用意して GameRootController を初期化・開始し、ゲームが終わるとリザルトを送る。
/// </summary>
public class YokaiSweeperController : MiniGameSingleSceneBase
{
    /// <summary>ゲームオーバー・タイムアップの演出を見せる時間</summary>
    private const float RESULT_WAIT = 3f;

    public YokaiSweeperDefine m_Define;

    public YokaiSweeperOutParam yokaiSweeperOutParam;

    [SerializeField]
    private GameRootController m_GameRoot;

    public static YokaiSweeperController Instance
    {
        get { return TorlaNorPage.Instance as YokaiSweeperController; }
    }

    protected override void Initialize()
    {
        base.Initialize();

        m_Define.Init(MiniGameType.YOKAI, Retire, null);
        m_Define.SkillSet(OnUseSkill);
        yokaiSweeperOutParam.Init();
    }

    protected override void OnNavigatedTo(Beltelio.UI.NavigationEventArgs e)
    {
        m_GameRoot.Initialize();
        m_Define.OpenLoad();
        m_GameRoot.Play(new GameRootEventDto());
    }

    void Update()
    {
        ApplicationPauseUpdate(null);
    }

    private void OnUseSkill(int a_SkillBottonIndex)
    {
        m_Define.SkillCountDecrease(a_SkillBottonIndex);
        m_Define.SleepAllSkill();
        PlayerController.Instance.UseActiveSkill(a_SkillBottonIndex);
    }

    /// <summary>レディーの開始時にHUDを出す</summary>
    public void MiniGameHudShow()
    {
        m_Define.MinigameHUD_Show();
        m_Define.ActiveSkillWhenAnswerQuestion(true, 0);
    }

    /// <summary>ゲームオーバー・タイムアップ：演出を待ってリザルトを送る</summary>
    public void OnChangeResult()
    {
        if (m_Gameover)
        {
            return;
        }
        m_Gameover = true;
        m_Define.End();
        StartCoroutine(ISendResult());
    }

    private IEnumerator ISendResult()
    {
        yield return new WaitForSeconds(RESULT_WAIT);
        var main = MainGameController.Instance;
        yokaiSweeperOutParam.SetScore(main.Score);
        var result = yokaiSweeperOutParam.CreateResult(main.TreasureBoxCount, main.MaxCombo);
        Common_SendResult(JsonConvert.SerializeObject(result));
    }
}
