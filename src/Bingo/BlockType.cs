namespace Bingo
{
	/// <summary>
	/// ビンゴカードのブロックの見た目（行ごと）
	/// </summary>
	public enum BlockType
	{
		A,
		B,
		C,
		D,
		E,
	}
}
