/*
 * Pairs outgoing requests with incoming responses through two first-in-first-out lists. A service
 * writes a request before sending it. When a response arrives, ReadRequest pops the oldest request
 * to attach to it, and WriteResponse queues the response. ReadResponse returns a matching response
 * at once if it is already at the head; otherwise it starts a WaitResponse coroutine that searches
 * by exact runtime type, with _lock letting only one waiter search at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Beltelio.Diagnostics;

namespace Solnelix.Net.Mln
{
	/// <summary>
	/// リクエストとレスポンスの受け渡しを行うパイプ
	/// </summary>
	internal class MessagePipe
	{
		/// <summary>
		/// 送信済みリクエスト
		/// </summary>
		private LinkedList<NetworkRequest> _requests;

		/// <summary>
		/// 受信済みレスポンス
		/// </summary>
		private LinkedList<NetworkResponse> _responses;

		/// <summary>
		/// レスポンス待ち中か
		/// </summary>
		private bool _lock;

		internal MessagePipe()
		{
			_requests = new LinkedList<NetworkRequest>();
			_responses = new LinkedList<NetworkResponse>();
		}

		internal void WriteRequest(NetworkRequest request)
		{
			_requests.AddLast(request);
		}

		internal void WriteResponse<TResponse>(TResponse response)
			where TResponse : NetworkResponse
		{
			_responses.AddLast(response);
		}

		internal NetworkRequest ReadRequest()
		{
			Dbg.Assert(_requests.Count != 0, "Request pipe should not be empty. Maybe server send result message directly.");

			var request = _requests.First.Value;
			_requests.RemoveFirst();
			return request;
		}

		internal Beltelio.Operation<TResponse> ReadResponse<TResponse>()
			where TResponse : NetworkResponse
		{
			// The fast path needs no active waiter, a non-empty list, and a head whose exact type
			// equals TResponse; a subclass of TResponse does not match.
			if (!_lock && _responses.Count != 0 && typeof(TResponse) == _responses.First.Value.GetType())
			{
				Dbg.Assert(typeof(TResponse) == _responses.First.Value.GetType(), "Response type should match.");

				var response = _responses.First.Value;
				_responses.RemoveFirst();
				return Beltelio.Operation<TResponse>.Complete((TResponse)response);
			}

			return Beltelio.ScriptRunner.Run<TResponse>(WaitResponse<TResponse>());
		}

		/// <summary>
		/// 指定した型のレスポンスが届くまで待ちます。
		/// </summary>
		private IEnumerator WaitResponse<TResponse>()
			where TResponse : NetworkResponse
		{
			// A second waiter spins here until the first one releases the lock, so waiters search
			// one after another.
			while (_lock)
			{
				yield return null;
			}

			_lock = true;

			NetworkResponse outResponse = null;
			bool found = false;
			int timeOutSecond = 60;
			DateTime startTime = DateTime.Now;

			// Both loops measure against one start time, so the 60-second limit covers the whole
			// search, not each pass.
			while (!found && (DateTime.Now - startTime).TotalSeconds < timeOutSecond)
			{
				while (_responses.Count == 0 && (DateTime.Now - startTime).TotalSeconds < timeOutSecond)
				{
					yield return null;
				}

				// Takes the first response of the exact type anywhere in the list; responses of
				// other types stay queued for other readers.
				foreach (var res in _responses)
				{
					if (typeof(TResponse) == res.GetType())
					{
						Dbg.Assert(typeof(TResponse) == res.GetType(), "返ってきた型が送ったものと一致しません。Response type should match.");
						outResponse = res;
						_responses.Remove(outResponse);
						found = true;
						break;
					}
				}

				// Yields when responses are present but none match, so the next frame rescans
				// them; without it the outer loop would rescan the same list repeatedly within one
				// frame.
				if (!found && _responses.Count > 0)
				{
					yield return null;
				}
			}

			_lock = false;

			// If the time runs out before a match, outResponse stays null and null is yielded as
			// the result.
			yield return outResponse;
		}
	}
}
