namespace Solnelix.Net
{
	public enum NetworkResult
	{
		Ok = 0,
		FatalError = 1,
	}
}
