/*
 * Pooled wrapper around a send callback. CreateInternal takes an instance from ObjectPool and
 * stores the callback, Send invokes it, and Free returns the instance. On return, Cleanup drops
 * the callback and UserData, so a reused instance keeps nothing from its last use.
 */
using System;
using System.Net.Sockets;
using BrimeRo;
using Solnelix.Net.Mln;
using Beltelio.Collections;
using Beltelio.Diagnostics;
using Beltelio.Threading;

namespace Solnelix.Net
{
	class NetworkRequest : IReusable
	{
		private NetworkRequest()
		{ }

		static NetworkRequest()
		{
			// The static constructor registers the factory before the first Obtain can run.
			ObjectPool<NetworkRequest>.Initialize(() => new NetworkRequest(), 8);
		}

		void IReusable.Cleanup()
		{
			_sendAction = null;
			UserData = null;
		}
		void IReusable.Reset()
		{ }

		public object UserData { get; set; }

		private Action _sendAction;

		public static NetworkRequest CreateInternal(Action sendAction)
		{
			if (sendAction == null)
				throw new ArgumentNullException("sendAction");

			var request = ObjectPool<NetworkRequest>.Obtain();
			request._sendAction = sendAction;
			return request;
		}

		internal void Send()
		{
			_sendAction();
		}

		public void Free()
		{
			ObjectPool<NetworkRequest>.Return(this);
		}
	}
}
