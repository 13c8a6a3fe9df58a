/// <summary>
/// 選択中のカードの出し方（CardDesk.SelectStairs の結果）
/// </summary>
public enum SelectState
{
	WHAT,	// 未確定（1枚、またはジョーカーのみ）
	PAIR,	// 同じ数字の組
	STAIRS,	// 同じマークの連番（階段）
}
