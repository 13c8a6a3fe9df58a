namespace Solnelix.Models
{
	public enum FooterMessagePage
	{
		MyChara,
		Profile,
		Closet,
		Inventory,
		PowerUp,
		Evolution,
		Mission,
		GameLevel,
		Friend,
		Gift,
		Menu,
		DataMig,
		Coupon,
		Campaign,
		Catalogue,
		MyRoom,
		RoomSelect,
		OthersRoom,
	}
}
