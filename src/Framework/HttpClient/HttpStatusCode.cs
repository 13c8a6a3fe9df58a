namespace Beltelio.Net.Http
{
	public enum HttpStatusCode
	{
		None = 0,
		Ok = 200,
	}
}
