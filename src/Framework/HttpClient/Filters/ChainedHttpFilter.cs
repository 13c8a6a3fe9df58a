/*
 * Base for filters that wrap another filter, forwarding timeout, disposal and sending to it unless
 * a subclass overrides them.
 */
using System;


namespace Beltelio.Net.Http.Filters
{
	public abstract class ChainedHttpFilter : IHttpFilter
	{
		protected ChainedHttpFilter(IHttpFilter innerFilter)
		{
			if (innerFilter == null)
				throw new ArgumentNullException("innerFilter");

			InnerFilter = innerFilter;
			// Goes through the virtual setter, so this sets the inner filter's timeout.
			Timeout = TimeSpan.FromSeconds(100);
		}

		protected IHttpFilter InnerFilter { get; private set; }

		public virtual TimeSpan Timeout
		{
			get { return InnerFilter.Timeout; }
			set { InnerFilter.Timeout = value; }
		}

		public virtual void Dispose()
		{
			// Disposing this filter disposes the wrapped filter too.
			InnerFilter.Dispose();
		}

		public virtual Operation<HttpResponseMessage> SendRequestAsync(HttpRequestMessage request)
		{
			return InnerFilter.SendRequestAsync(request);
		}
	}
}
