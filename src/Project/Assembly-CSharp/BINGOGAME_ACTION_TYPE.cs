/// <summary>
/// Steps of a bingo game round, from CardMake through to GameOver.
/// </summary>
public enum BINGOGAME_ACTION_TYPE
{
	CardMake,
	ShowItem,
	UseSkill,
	SelectMark,
	ShowResult,
	GameOver
}
