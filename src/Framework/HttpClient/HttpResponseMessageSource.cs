namespace Beltelio.Net.Http
{
	public enum HttpResponseMessageSource
	{
		None,
		Network,
	}
}
