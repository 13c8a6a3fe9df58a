namespace Solnelix.Models
{
	public enum ShopItemExchangeTypeEnum
	{
		Coin = 1,
		Diamond = 2,
		Medal = 3,
	}
}
