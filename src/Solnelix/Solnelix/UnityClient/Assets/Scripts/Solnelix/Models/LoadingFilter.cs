/*
 * Shows LoadingLite before forwarding a request to the inner filter and hides it when the returned
 * operation completes; ApiClient places this filter inside the retry filter.
 */
using Beltelio;
using Beltelio.Net.Http;
using Beltelio.Net.Http.Filters;


namespace Solnelix.Models
{
    public sealed class LoadingFilter : ChainedHttpFilter
    {
        public LoadingFilter(IHttpFilter innerFilter) : base(innerFilter)
        {
        }

        public override Operation<HttpResponseMessage> SendRequestAsync(HttpRequestMessage request)
        {
        	LoadingLite.Show();
            return base.SendRequestAsync(request).OnCompleted(_ =>
            {
            	LoadingLite.Hide();
            });
        }
    }
}
