/// <summary>
/// ミニクイズのコインを獲得した際の報酬タイプ
/// </summary>
public enum MiniQuizItemType
{
    /// <summary> 
    /// コイン 
    /// </summary>
	Coin = 0,

    /// <summary>
    /// 宝箱
    /// </summary>
	Box = 1,
	
    /// <summary>
    /// スコアボード
    /// </summary>
	ScoreBoard = 2,

    /// <summary>
    /// 武器アイテム
    /// </summary>
    Weapon = 3,
}
