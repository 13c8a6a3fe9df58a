/*
 * Extension methods for operations whose result is a NetworkResponse. Every RetryUntilSuccess
 * overload forwards to the five-argument one, filling missing arguments with -1 or null. That
 * overload continues op, passes its result to onSuccess and disposes the result right afterwards.
 * Cast turns an Operation<NetworkResponse> into one typed with a derived response. It answers at
 * once when op has already finished and goes through a coroutine otherwise.
 */
using System.Net.Sockets;
using System.Collections;
using Beltelio;
using Beltelio.Diagnostics;

namespace Solnelix.Net
{
	static class NetworkOperationExtensions
	{
		public static Operation<TResult> RetryUntilSuccess<TResult>(
			this Operation<TResult> op)
			where TResult : NetworkResponse
		{
			// -1 is what each shorter overload passes as maxRetry when the caller gives none.
			return RetryUntilSuccess(op, null, -1, null, null);
		}

		public static Operation<TResult> RetryUntilSuccess<TResult>(
			this Operation<TResult> op, int maxRetry)
			where TResult : NetworkResponse
		{
			return RetryUntilSuccess(op, null, maxRetry, null, null);
		}

		public static Operation<TResult> RetryUntilSuccess<TResult>(
			this Operation<TResult> op, System.Action<TResult> onSuccess)
			where TResult : NetworkResponse
		{
			return RetryUntilSuccess(op, onSuccess, -1, null, null);
		}
		
		public static Operation<TResult> RetryUntilSuccess<TResult>(
			this Operation<TResult> op, System.Action<TResult> onSuccess, int maxRetry)
			where TResult : NetworkResponse
		{
			return RetryUntilSuccess(op, onSuccess, maxRetry, null, null);
		}
		
		public static Operation<TResult> RetryUntilSuccess<TResult>(
			this Operation<TResult> op,
			System.Action<TResult> onSuccess,
			System.Func<System.Exception, Operation> retry)
			where TResult : NetworkResponse
		{
			return RetryUntilSuccess(op, onSuccess, -1, retry, null);
		}
		
		public static Operation<TResult> RetryUntilSuccess<TResult>(
			this Operation<TResult> op,
			System.Action<TResult> onSuccess,
			System.Func<System.Exception, Operation> retry,
			int maxRetry)
			where TResult : NetworkResponse
		{
			return RetryUntilSuccess(op, onSuccess, maxRetry, retry, null);
		}
		
		public static Operation<TResult> RetryUntilSuccess<TResult>(
			this Operation<TResult> op,
			System.Action<TResult> onSuccess, int maxRetry,
			System.Func<System.Exception, Operation> retry,
			System.Action<TResult> onFailed)
			where TResult : NetworkResponse
		{
			// リトライ機能は削除
			return op.ContinueWith(success =>
			                       {
				// The using block disposes the response as soon as onSuccess returns, which hands
				// its NetworkRequest back to the pool. onSuccess must therefore not keep the
				// response for later use.
				using (TResult result = op.Result)
				{
					if (onSuccess != null)
					{
						onSuccess(result);
					}
				}
			});
		}

		public static Operation<TResult> Cast<TResult>(this Operation<NetworkResponse> op)
			where TResult : NetworkResponse
		{
			// For a finished op the status maps directly. A completed op returns its result cast
			// to TResult, which throws InvalidCastException if the runtime type differs. A
			// canceled op returns Canceled, and a faulted op returns the same exception.
			if (op.IsCompleted)
			{
				switch (op.Status)
				{
				case OperationStatus.RanToCompletion:
					return Operation<TResult>.Complete((TResult)op.Result);
				case OperationStatus.Canceled:
					return Operation<TResult>.Canceled;
				case OperationStatus.Faulted:
					return Operation<TResult>.Fault(op.Exception);
				default:
					Dbg.Assert(false, "Invalid operation status.");
					return null;
				}
			}
			// A still-pending op is wrapped in an iterator that ScriptRunner drives until op
			// finishes.
			return ScriptRunner.Run<TResult>(CastOperation<TResult>(op));
		}

		/// <summary>
		/// First waits for op through AsCoroutine, then yields op.Result as the iterator's last
		/// value.
		/// </summary>
		private static IEnumerator CastOperation<TResult>(Operation<NetworkResponse> op) where TResult : NetworkResponse
		{
			yield return op.AsCoroutine();
			yield return op.Result;
		}
	}
}
