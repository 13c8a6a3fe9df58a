/*
 * Header collection for content that exposes Content-Type as a parsed media type.
 */
namespace Beltelio.Net.Http.Headers
{
	public sealed class HttpContentHeaderCollection : HttpHeaderCollectionBase
	{
		const string ContentTypeKey = "Content-Type";

		public HttpContentHeaderCollection()
		{
		}

		public HttpMediaTypeHeaderValue ContentType
		{
			get
			{
				HttpMediaTypeHeaderValue value;
				// Parsed once and cached by the base class; yields null when the header is absent.
				TryGetValue(ContentTypeKey, out value, HttpMediaTypeHeaderValue.Parse);
				return value;
			}

			set
			{
				AddOrRemove(ContentTypeKey, value);
			}
		}
	}
}
