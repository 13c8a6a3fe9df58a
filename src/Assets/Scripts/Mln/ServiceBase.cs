/*
 * Base for services that call a remote interface and wait for a typed response. Send<TResponse>
 * queues a request in the service's MessagePipe, sends it and returns an operation that completes
 * with the matching response. Receive takes incoming responses, attaches each one to the oldest
 * pending request and queues it for the waiting reader. The generic subclass resolves MlnClient
 * before every send and stores the interface returned by Use in BaseService, which the send action
 * then calls.
 */
using System;
using System.Collections.Generic;
using Beltelio.Diagnostics;
using Solnelix.Net.Utilities;
using Solnelix.Net.Services;
using Beltelio;
using Beltelio.Practices.ServiceLocation;
using UnityEngine;

namespace Solnelix.Net.Mln
{
	#region MlnServiceBase

	/// <summary>
	/// サーバ接続サービスの基底クラス
	/// </summary>
	internal abstract class MlnServiceBase : Solnelix.Net.Services.ServiceBase
	{
		private MessagePipe _messagePipe;

		protected MlnServiceBase()
		{
			_messagePipe = new MessagePipe();
		}

		protected virtual void Send(Action sendAction)
		{
			sendAction();
		}

		protected virtual Beltelio.Operation<TResponse> Send<TResponse>(Action sendAction)
			where TResponse : NetworkResponse
		{
			// The request is queued before sending, so the pipe already holds it when Receive
			// pairs the next response with the oldest request.
			var request = NetworkRequest.CreateInternal(sendAction);
			_messagePipe.WriteRequest(request);

			request.Send();
			return _messagePipe.ReadResponse<TResponse>();
		}

		protected void LogMethod(params object[] args)
		{
			LogHelper.LogMethod2(args);
		}

#pragma warning disable 0067
		protected void AddEventHandler<TEventArgs>(ref EventHandler<TEventArgs> @event, EventHandler<TEventArgs> handler)
		where TEventArgs : EventArgs
		{
			// Delegate.Combine and Delegate.Remove return new delegates, so the field is replaced
			// through ref; removing the only handler leaves null.
			@event = (EventHandler<TEventArgs>)Delegate.Combine(@event, handler);
		}

		protected void RemoveEventHandler<TEventArgs>(ref EventHandler<TEventArgs> @event, EventHandler<TEventArgs> handler)
			where TEventArgs : EventArgs
		{
			@event = (EventHandler<TEventArgs>)Delegate.Remove(@event, handler);
		}
#pragma warning restore 0067

		internal void Receive<TResponse>(TResponse response)
			where TResponse : NetworkResponse
		{
			// Responses are matched by order: each one is attached to the oldest request still
			// queued.
			var request = _messagePipe.ReadRequest();
			response.SetRequest(request);

			_messagePipe.WriteResponse(response);
		}
	}

	/// <summary>
	/// サーバ接続サービスの基底クラス
	/// </summary>
	internal abstract class MlnServiceBase<TMlnInterface> : MlnServiceBase
		where TMlnInterface : class
	{
		protected MlnServiceBase()
		{
		}

		protected TMlnInterface BaseService
		{
			get;
			private set;
		}

		protected Beltelio.Operation<TResponse> Send<TResponse>(Action<TMlnInterface> sendAction)
			where TResponse : NetworkResponse
		{
			// The lambda reads BaseService only when it is invoked, which is after the override
			// below has run PrepareSend and refreshed the value.
			return Send<TResponse>(() => sendAction(this.BaseService));
		}

		protected override Beltelio.Operation<TResponse> Send<TResponse>(Action sendAction)
		{
			PrepareSend();

			return base.Send<TResponse>(sendAction);
		}

		protected void Send(Action<TMlnInterface> sendAction)
		{
			Send(() => sendAction(this.BaseService));
		}

		protected override void Send(Action sendAction)
		{
			PrepareSend();

			base.Send(sendAction);
		}

		private void PrepareSend()
		{
			var mlnClient = ServiceLocator.Current.GetInstance<MlnClient>();
			// Without a located client, BaseService keeps its previous value; Use throws
			// ArgumentException if the interface has no connected endpoint.
			if (mlnClient != null)
			{
				this.BaseService = mlnClient.Use<TMlnInterface>();
			}
		}
	}

	#endregion
}
