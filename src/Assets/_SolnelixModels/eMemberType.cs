namespace Solnelix.Models
{
	public enum eMemberType
	{
		Member = 0,
		SubHost = 1,
		Host = 2,
	}
}
