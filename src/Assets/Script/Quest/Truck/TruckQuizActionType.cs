/// <summary>
/// トラックランナーの受信アクションの種類
/// </summary>
public enum TruckQuizActionType
{
	SelectType,
	AnswerPhase,
	SelectAnswer,
	ShowResult,
	UseSkill,
	GameOver,
}
