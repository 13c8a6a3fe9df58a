namespace Deifugo
{
	/// <summary>
	/// 大富豪のプレイヤーステータス表示の置き場所
	/// </summary>
	public enum PLAYERSTATUS_TYPE
	{
		DEIFUGO_PLAYER,
		DEIFUGO_OPPONENT,
		DEIFUGO_BATTLE_WIN,
		DEIFUGO_BATTLE_LOSS,
	}
}
