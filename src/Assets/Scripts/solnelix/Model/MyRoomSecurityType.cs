namespace Solnelix.Models
{
	public enum MyRoomSecurityType
	{
		Public = 0,
		FriendOnly = 1,
		Private = 2,
	}
}
