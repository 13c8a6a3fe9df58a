namespace Solnelix.Models
{
	public enum AvatarPartsType
	{
		Haircut = 1,
		Face = 2,
	}
}
