namespace Solnelix.Net
{
	public enum MlnMobileDistType
	{
		Normal = 0,
	}
}
