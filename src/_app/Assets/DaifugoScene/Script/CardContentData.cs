/// <summary>
/// カード1枚の情報（CardContents_Josn を復元したもの）
/// </summary>
public class CardContentData
{
	public int Player = -1;						// 持ち主のプレイヤーID 0~（-1:なし）
	public CardType Type = CardType.NotUse;		// マーク
	public CardNumber Number = CardNumber.NotUse;	// 数字
	public int Code;							// CardBase.GetCode の値
	public bool IsUse;							// 出せるかどうか
	public int Index;							// 手札の中の位置
}
