/*
 * Process-wide hook deciding whether a failed request is retried. Current lazily creates a default
 * whose RequestRetry always completes with false. SetCurrentRetryContext installs a subclass, and
 * setting null brings back a fresh default on the next read of Current.
 */
using System.Net.Sockets;
using Beltelio;
using Beltelio.Threading;
using Beltelio.Diagnostics;

namespace Solnelix.Net
{
	public class RetryContext
	{
		private static RetryContext _sCurrent;

		public static RetryContext Current
		{
			get { return _sCurrent ?? (_sCurrent = new RetryContext()); }
		}

		public static void SetCurrentRetryContext(RetryContext context)
		{
			_sCurrent = context;
		}

		public virtual Operation<bool> RequestRetry(object state)
		{
			return Operation<bool>.Complete(false);
		}
	}
}
