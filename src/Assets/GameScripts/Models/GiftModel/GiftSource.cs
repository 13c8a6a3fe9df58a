namespace Solnelix.Models
{
	public enum GiftSource
	{
		None = 0,
		School = 1,
	}
}
