/// <summary>
/// パクパクの定義（HUD、スコア表示、プレイヤーの能力値）
/// </summary>
public class PacmanDefine : MiniGameSingleDefine
{
	public PacmanMenuStatus m_MenuStatus;

	/// <summary>プレイ中：持っているスキルを使えるようにする</summary>
	public override void ActiveSkillWhenAnswerQuestion(bool isMyTurn, int genreID)
	{
		base.ActiveSkillWhenAnswerQuestion(isMyTurn, genreID);
		m_MinigameHUD.ActiveSkill(new bool[] { isMyTurn && m_MinigameHUD.Get_Skill(0) != null, isMyTurn && m_MinigameHUD.Get_Skill(1) != null });
	}
}
