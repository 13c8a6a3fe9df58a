namespace Solnelix.Models
{
	public enum PlayerNewsType
	{
		Friend = 1,
		Gift = 2,
		Yell = 3,
		CircleInvitation = 4,
		CircleRequest = 5,
	}
}
