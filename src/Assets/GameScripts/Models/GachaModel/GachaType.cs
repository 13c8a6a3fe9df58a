namespace Solnelix.Models
{
	public enum GachaType
	{
		Normal = 0,
		Set = 1,
	}
}
