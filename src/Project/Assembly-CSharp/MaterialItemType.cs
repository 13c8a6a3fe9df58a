/// <summary>
/// Three material categories: Craft, Evol and Equipment.
/// </summary>
public enum MaterialItemType
{
	Craft,
	Evol,
	Equipment,
}
