namespace Solnelix.Models
{
	public enum EquipmentType
	{
		Head = 1,
		Body = 2,
		Foot = 3,
	}
}
