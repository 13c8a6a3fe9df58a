namespace Solnelix.Net
{
	public enum MlnAddressType
	{
		Mobile = 1,
	}
}
