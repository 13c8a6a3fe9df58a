/*
 * Request header collection adding a Host property stored as a plain string.
 */
namespace Beltelio.Net.Http.Headers
{
	public sealed class HttpRequestHeaderCollection : HttpHeaderCollectionBase
	{
		public HttpRequestHeaderCollection()
		{
		}

		public string Host
		{
			get { return this["Host"]; }
			set { this["Host"] = value; }
		}
	}
}
