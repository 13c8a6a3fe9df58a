/*
 * Response header collection with no members beyond the shared base.
 */
namespace Beltelio.Net.Http.Headers
{
	public sealed class HttpResponseHeaderCollection : HttpHeaderCollectionBase
	{
		public HttpResponseHeaderCollection()
		{
		}
	}
}
