/// <summary>
/// カードの画像名
/// </summary>
public static class CardProp
{
	// 裏面
	public const string HideSpriteName = "mgm_dfg_card_back";

	/// <summary>
	/// 表面の画像名（例: mgm_dfg_card_spades_3, mgm_dfg_card_hearts_a, mgm_dfg_card_joker）
	/// </summary>
	public static string GetSpriteName(CardType type, CardNumber number)
	{
		if (type == CardType.Joker || number == CardNumber.Joker)
		{
			return "mgm_dfg_card_joker";
		}
		if (type == CardType.NotUse || number == CardNumber.NotUse || number == CardNumber.Pass)
		{
			return HideSpriteName;
		}
		return string.Format("mgm_dfg_card_{0}_{1}", type.ToString().ToLower(), NumberName(number));
	}

	private static string NumberName(CardNumber number)
	{
		switch (number)
		{
			case CardNumber.CJ: return "j";
			case CardNumber.CQ: return "q";
			case CardNumber.CK: return "k";
			case CardNumber.CA: return "a";
			case CardNumber.C2: return "2";
			default: return ((int)number + 3).ToString();
		}
	}
}
