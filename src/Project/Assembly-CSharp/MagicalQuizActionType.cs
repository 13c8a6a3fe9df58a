/// <summary>
/// Steps of a quiz round, from SelectType through to GameOver.
/// </summary>
public enum MagicalQuizActionType
{
	SelectType,
	AnswerPhase,
	SelectAnswer,
	ShowResult,
	UseSkill,
	GameOver
}
