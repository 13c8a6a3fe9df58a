/*
 * Result code of a network call, together with the pooled request that produced it. SetRequest
 * attaches the request. Dispose frees it once and clears the field, so a second Dispose does
 * nothing.
 */
using System;
using System.Net.Sockets;
using BrimeRo;

namespace Solnelix.Net
{
	class NetworkResponse : IDisposable
	{
		private NetworkRequest _originalRequest;

		protected NetworkResponse(NetworkResult result)
		{
			Result = result;
		}

		public NetworkResult Result { get; private set; }

		internal static NetworkResponse FromResult(int result)
		{
			return new NetworkResponse((NetworkResult)result);
		}

		public void Dispose()
		{
			if (_originalRequest != null)
			{
				_originalRequest.Free();
				_originalRequest = null;
			}
		}

		protected void ThrowIfDisposed()
		{
			// Also throws for a response that never received a request, such as one built by
			// FromResult.
			if (_originalRequest == null)
				throw new ObjectDisposedException(typeof(NetworkResponse).Name);
		}

		internal void SetRequest(NetworkRequest request)
		{
			_originalRequest = request;
		}
	}
}
