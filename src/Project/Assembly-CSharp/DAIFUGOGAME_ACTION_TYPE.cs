/// <summary>
/// Steps in a daifugo game turn, from CardMake through to GameOver.
/// </summary>
public enum DAIFUGOGAME_ACTION_TYPE
{
	CardMake,
	ShowTurn,
	ShowChoose,
	Attack,
	UseSkill,
	GameOver
}
