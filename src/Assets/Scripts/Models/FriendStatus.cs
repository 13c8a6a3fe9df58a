namespace Solnelix.Models
{
	public enum FriendStatus
	{
		Requested = 0,
		Accepted = 1,
		Rejected = 2,
	}
}
