namespace Bingo
{
	/// <summary>
	/// ビンゴのプレイヤーステータス表示の置き場所
	/// </summary>
	public enum PLAYERSTATUS_TYPE
	{
		BINGO_PLAYER,
		BINGO_OPPONENT,
		BINGO_BATTLE,
	}
}
