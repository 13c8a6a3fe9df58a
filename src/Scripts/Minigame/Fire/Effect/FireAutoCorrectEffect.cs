/// <summary>
/// 炎の自動正解スキルの演出。
/// </summary>
public class FireAutoCorrectEffect : BaseAutoCorrectSkill
{

}
