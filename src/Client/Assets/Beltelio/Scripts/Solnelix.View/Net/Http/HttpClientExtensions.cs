/*
 * Adds GET and POST helpers that return the response body deserialized as T instead of the raw
 * response message. Both share ReduceToObject.
 */
using System;
using Beltelio;
using Beltelio.Net.Http;

namespace Solnelix.Net.Http
{
	public static class HttpClientExtensions
	{
		public static Operation<T> GetJsonAsync<T>(this HttpClient client, System.Uri uri)
		{
			return ReduceToObject<T>(client.GetAsync(uri));
		}

		public static Operation<T> PostJsonAsync<T>(this HttpClient client, System.Uri uri, IHttpContent content)
		{
			return ReduceToObject<T>(client.PostAsync(uri, content));
		}

		private static Operation<T> ReduceToObject<T>(this Operation<HttpResponseMessage> response)
		{
			return response.Reduce<Operation<HttpResponseMessage>, T>(op =>
			{
				// A failed request passes its exception through. A successful one yields an object
				// only if its content is HttpJsonContent, as HttpJsonFilter installs; otherwise it
				// faults with InvalidOperationException.
				if (op.Success)
				{
					var content = op.Result.Content;
					if (content is HttpJsonContent)
					{
						return ((HttpJsonContent)content).ReadAsObjectAsync<T>()
							.OnCompleted(read =>
							{
								// Releases the content, and with it the inner content, once the
								// read operation completes.
								content.Dispose();
							});
					}
					return Operation<T>.Fault(new InvalidOperationException("Content is not json data."));
				}
				return Operation<T>.Fault(op.Exception);
			});
		}
	}
}
