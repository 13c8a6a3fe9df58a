/// <summary>
/// 妖怪スイーパーの定義（HUD、スキル、プレイヤーの能力値）
/// </summary>
public class YokaiSweeperDefine : MiniGameSingleDefine
{
    /// <summary>プレイ中：持っているスキルを使えるようにする</summary>
    public override void ActiveSkillWhenAnswerQuestion(bool isMyTurn, int genreID)
    {
        base.ActiveSkillWhenAnswerQuestion(isMyTurn, genreID);
        m_MinigameHUD.ActiveSkill(new bool[] { isMyTurn && m_MinigameHUD.Get_Skill(0) != null, isMyTurn && m_MinigameHUD.Get_Skill(1) != null });
    }
}
