/*
 * Connects the client to a relay server and to remote interfaces, and pumps the network every
 * frame. Connect chains an optional EstablishConnection step (relay setup, process-unit creation
 * and registration) with one ConnectEndpoint step per new endpoint, and each step records its
 * connection id in _connectedEndpoints. Use looks up the endpoint for an interface type, selects
 * that connection on the client process unit and returns the located service. LateUpdate pumps
 * sockets and process units while _status is not offline; Disconnected clears the state and sets
 * shutdown, so one more pump runs before going offline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Beltelio.Diagnostics;
using Beltelio.Practices.ServiceLocation;
using mln;
using UnityEngine;

namespace Solnelix.Net.Mln
{
	#region MlnClient

	/// <summary>
	/// MLNクライアント
	/// </summary>
	public sealed class MlnClient : MonoBehaviour, IDisposable
	{
		#region Stats

		/// <summary>
		/// オフラインステータス
		/// </summary>
		const int STATUS_OFFLINE = 0;

		/// <summary>
		/// 切断検知ステータス
		/// </summary>
		const int STATUS_SHUTDOWN = 1;

		/// <summary>
		/// オンラインステータス
		/// </summary>
		const int STATUS_ONLINE = 2;

		#endregion

		#region Fields

		/// <summary>
		/// ゲームスレッドアップデート時間。
		/// </summary>
		private ulong m_UpdateTime;

		/// <summary>
		/// Unix epoch; GetMilliSecond counts milliseconds from it.
		/// </summary>
		private readonly DateTime m_BaseTime = new DateTime(1970, 1, 1);

		/// <summary>
		/// Process Unit管理インタフェースです。
		/// </summary>
		private ProcessUnitBank _processUnitBank;

		/// <summary>
		/// ソケット管理インタフェースです。
		/// </summary>
		private SocketManager _sockets;

		/// <summary>
		/// リレーサーバ接続オブジェクトです。
		/// </summary>
		private RelayConnector _relay;

		/// <summary>
		/// クライアントPUIDです。
		/// </summary>
		private ulong _clientPuid = ProcessUnitManager.INVALID_PUUID;

		/// <summary>
		/// 接続済みリモートインタフェースコレクションです。
		/// </summary>
		private Dictionary<MlnEndpoint, ulong> _connectedEndpoints = new Dictionary<MlnEndpoint, ulong>();

		/// <summary>
		/// MLNステータスです。
		/// </summary>
		private int _status = STATUS_OFFLINE;

		/// <summary>
		/// 接続先アドレス
		/// </summary>
		private string _connectedAddress = null;

		/// <summary>
		/// 接続先ポート番号
		/// </summary>
		private int _connectedPort = -1;

		/// <summary>
		/// 最終生存確認
		/// </summary>
		private float _lastHealthCheck = 0.0f;

		#endregion

		#region Public Properties

		/// <summary>
		/// サーバに接続しているか
		/// </summary>
		public bool IsConnected
		{
			get
			{
				// Connected means the last health report is newer than ClientHealthCheckInterval
				// seconds of real time. For example, a last report at 100.0 with an interval of 10
				// gives false from 110.0 on.
				bool isConnected = Time.realtimeSinceStartup - _lastHealthCheck < NetworkSettings.ClientHealthCheckInterval;

				if (!isConnected)
				{
					Debug.Log("MLN: Disconnect" +
							  " Time.realtimeSinceStartup=" + Time.realtimeSinceStartup +
							  " _lastHealthCheck=" + _lastHealthCheck +
							  " diff=" + (Time.realtimeSinceStartup - _lastHealthCheck) +
							  " NetworkSettings.ClientHealthCheckInterval=" + NetworkSettings.ClientHealthCheckInterval);
				}

				return isConnected;
			}
		}

		#endregion

		#region Unity Callbacks

		/// <summary>
		/// Awakeコールバック
		/// </summary>
		void Awake()
		{
			InitializeComponents();
		}

		#endregion

		#region Public Methods


		/// <summary>
		/// メソッドの呼び出し処理オブジェクトを取得します。
		/// AsyncMethodCallRequest or AsyncMethodCallSync を返します。
		/// </summary>
		/// <typeparam name="TInterface">呼び出しインタフェース。</typeparam>
		/// <exception cref="ArgumentException">
		/// 指定したインタフェースの型が見つからなかった場合。
		/// </exception>
		public TInterface Use<TInterface>() where TInterface : class
		{
			Type interfaceType = typeof(TInterface);

			MlnEndpoint? record = null;
			// A linear search over the keys keeps the first endpoint whose InterfaceType matches;
			// if several endpoints share a type, whichever is enumerated first is used.
			foreach (var ep in _connectedEndpoints.Keys)
			{
				if (ep.InterfaceType == interfaceType)
				{
					record = ep;
					break;
				}
			}
			if (record == null)
			{
				throw new ArgumentException(string.Format("Cannot find interface with type '{0}', it may not been connected.", interfaceType.FullName));
			}

			// Selects the stored connection id on the client process unit before the service
			// instance is handed out.
			var pu = (IEndpointConnector)_processUnitBank.GetProcessUnitFromId(_clientPuid);
			pu.PrepareSending(_connectedEndpoints[record.Value]);

			return ServiceLocator.Current.GetInstance<TInterface>();
		}

		/// <summary>
		/// MLNサーバへ接続します。
		/// </summary>
		/// <param name="address">接続先IPアドレス。</param>
		/// <param name="port">接続先ポート番号。</param>
		/// <param name="endpoints">インタフェース・ハッシュ配列。</param>
		/// <returns>接続オペレーション。</returns>
		public Beltelio.Operation Connect(string address, int port, params MlnEndpoint[] endpoints)
		{
			var steps = new List<Func<Beltelio.Operation, Beltelio.Operation>>();
			var connectionQueue = new Queue<MlnEndpoint>();

			// A change of address or port drops all recorded endpoints and schedules a fresh
			// EstablishConnection as the first step; the same server reuses the existing
			// connection.
			if (address != _connectedAddress || port != _connectedPort)
			{
				_connectedEndpoints.Clear();
				steps.Add((op) =>
						  {
							  return Beltelio.ScriptRunner.Run(EstablishConnection(address, port));
						  });
			}

			// Endpoints already connected are skipped when the steps are built; each other
			// endpoint gets one queue entry and one step.
			foreach (var endpoint in endpoints)
			{
				if (_connectedEndpoints.ContainsKey(endpoint))
				{
					continue;
				}

				connectionQueue.Enqueue(endpoint);
				steps.Add((op) =>
						  {
							  // Each step dequeues one endpoint, and steps are added in queue
							  // order, so the nth endpoint step takes the nth endpoint provided
							  // the sequence runs its steps in order.
							  var ep = connectionQueue.Dequeue();
							  Debug.Log(string.Format("[MLN:c]Connect to Endpoint {0} on PU {1:x} / エンドポイント{0}へ接続開始 PUID {1:x}", ep.InterfaceId, ep.RemotePuid));
							  return ConnectEndpoint(ep)
							  .OnCompleted(connect =>
										   {
											   if (connect.Success)
											   {
												   Debug.Log(string.Format("[MLN:g]Connected to Endpoint {0} Successfully / エンドポイント{0}へ接続完了", ep.InterfaceId));
											   }
											   else
											   {
												   Debug.LogError(string.Format("[MLN:r]Failed to Connected to Endpoint {0} / エンドポイント{0}へ接続失敗", ep.InterfaceId));
											   }
										   });
						  });

			}

			// With the same server and every endpoint already connected there is nothing to run,
			// so the result completes immediately.
			if (steps.Count == 0)
			{
				return Beltelio.Operation.Completed;
			}
			else
			{
				return Beltelio.OperationSequence.Run(steps.ToArray());
			}
		}

		IEnumerator EstablishConnection(string address, int port)
		{
			// Setting the status to online and refreshing the health time first makes LateUpdate
			// start pumping sockets and process units, and keeps IsConnected true, while the relay
			// setup below is polled.
			_lastHealthCheck = Time.realtimeSinceStartup;
			_status = STATUS_ONLINE;

			// 準備が出来るまで一度待つ
			yield return null;

			Debug.Log("[MLN:c]Establishing Connection / 接続開始");
			if (!_relay.IsEndSetup())
			{
				Debug.Log(string.Format("[MLN:c]Setup Relay to {0}:{1} / 中継初期化開始：{0}:{1}", address, port));
				_relay.Setup(port, address);
			}

			// Polls once per frame until the relay reports setup done or TcpTimeout expires; on
			// failure the iterator ends with a WebException.
			var timeout = Timeout.Set(NetworkSettings.TcpTimeout);
			while (!timeout.IsTimeout)
			{
				if (_relay.IsEndSetup())
				{
					break;
				}

				yield return null;
			}
			if (timeout.IsTimeout || !_relay.IsEndSetup())
			{
				Debug.LogError(string.Format("[MLN:r]Failed to Connect to Relay {0}:{1} / 中継初期化失敗：{0}:{1}", address, port));
				throw new WebException(string.Format("Failed to Connect to Relay {0}:{1}", address, port));
			}
			Debug.Log("[MLN:g]Setup Relay Successfully / 中継初期化完了");

			// An existing client process-unit id is reused; a new unit is created from the located
			// ProcessUnitFactory only on first connect or after Disconnected reset the id.
			if (_clientPuid == ProcessUnitManager.INVALID_PUUID)
			{
				Debug.Log("[MLN:c]Initializing Process Unit / PU初期化開始");
				var locator = ServiceLocator.Current;
				var factory = locator.GetInstance<ProcessUnitFactory>();
				_clientPuid = _processUnitBank.CreateProcessUnit(factory, false);
			}

			if (_clientPuid == ProcessUnitManager.INVALID_PUUID)
			{
				Debug.LogError("[MLN:r]Failed to Create Process Unit / PU初期化失敗");
				throw new WebException("Failed to Create Process Unit.");
			}

			Debug.Log(string.Format("[MLN:g]Created Process Unit Successfully. PUID={0}  / PU初期化完了 PUID={0}", _clientPuid));

			// Relayの登録
			var pu = _processUnitBank.GetProcessUnitFromId(_clientPuid);
			// Links the process unit and the relay in both directions before registration starts.
			pu.SetRelayConnector(_relay);
			_relay.SetProcessUnit(pu);
			Debug.Log("[MLN:g]Assigned Process Unit to Relay / 中継設置完了");

			Debug.Log("[MLN:c]Register Process Unit / PU登録開始");
			// Registration counts as complete once the relay's SendPUUID is no longer the invalid
			// value; this is polled each frame up to TcpTimeout.
			_relay.RegistRequestProcessUnit();
			timeout = Timeout.Set(NetworkSettings.TcpTimeout);
			while (!timeout.IsTimeout)
			{
				// relayサーバへの登録完了
				if (_relay.SendPUUID != ProcessUnitManager.INVALID_PUUID)
				{
					break;
				}

				yield return null;
			}
			if (_relay.SendPUUID == ProcessUnitManager.INVALID_PUUID)
			{
				Debug.LogError("Failed to Register Process Unit / PU登録失敗");
				throw new WebException("Failed to Register Process Unit.");
			}

			_lastHealthCheck = Time.realtimeSinceStartup;
			Debug.Log("MLN: Set _lastHealthCheck=" + _lastHealthCheck);

			Debug.Log("[MLN:g]Registered Process Unit Successfully / PU登録完了");

			// Address and port are recorded only after every stage succeeded, so a failed attempt
			// leaves them unchanged and the next Connect to the same server runs establishment
			// again.
			_connectedAddress = address;
			_connectedPort = port;

			Debug.Log("[MLN:g]Connected to Server Successfully / 接続完了");
		}

		/// <summary>
		/// 遠隔インタフェースへの接続
		/// </summary>
		/// <param name="endpoint">接続先エンドポイント</param>
		/// <returns></returns>
		public Beltelio.Operation ConnectEndpoint(MlnEndpoint endpoint)
		{
			// Endpoints that are already connected complete at once, without a new connect
			// request.
			if (_connectedEndpoints.ContainsKey(endpoint))
			{
				return Beltelio.Operation.Completed;
			}

			var connector = (IEndpointConnector)_processUnitBank.GetProcessUnitFromId(_clientPuid);
			// Connects through the client process unit, passing the relay's registered
			// process-unit id and client id; the operation's result carries the connection id.
			var phase = connector.Connect(endpoint.InterfaceId, endpoint.RemotePuid, _relay.SendPUUID, _relay.ClientID);

			return phase.ContinueWith(connect =>
									  {
										  var connectionID = connect.Result.Id;

										  // TryGetValue leaves tryGet at 0 for a missing key, so 0
										  // leads to Add, and any other stored id is overwritten
										  // with the new connection id.
										  ulong tryGet;
										  _connectedEndpoints.TryGetValue(endpoint,out tryGet);
										  if (tryGet == 0)
										  {
											  _connectedEndpoints.Add(endpoint, connectionID);
										  }
										  else
										  {
											  _connectedEndpoints[endpoint] = connectionID;
										  }
									  });
		}

		/// <summary>
		/// クライアント生存報告
		/// </summary>
		internal void ReportHeathCheck()
		{
			// Refreshes the time that IsConnected measures against.
			_lastHealthCheck = Time.realtimeSinceStartup;
			Debug.Log("MLN: Set _lastHealthCheck=" + _lastHealthCheck);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// コンポーネントの初期化を行います。
		/// </summary>
		private void InitializeComponents()
		{
			// Each component is created only if it is still unset, so repeated calls keep the
			// existing ones; if the socket manager reports ERROR the method returns before the
			// relay and the process-unit bank are created.
			if (_sockets == null)
			{
				_sockets = new SocketManager();
				if (_sockets.Initialize() == mln.LibMln.ServiceResult.ERROR)
				{
					Debug.LogError("[MLN:r]Initialize socket manager failed.");
					return;
				}
			}

			if (_relay == null)
			{
				// The relay is set to non-direct mode and uses the shared socket manager.
				_relay = new RelayConnector(true);
				_relay.SetDirectMode(false);
				_relay.SetSocketManager(_sockets);
			}

			if (_processUnitBank == null)
			{
				_processUnitBank = new ProcessUnitBank();
			}
		}

		/// <summary>
		/// LateUpdateコールバック
		/// </summary>
		private void LateUpdate()
		{
			var ms = GetMilliSecond();
			// Logs the status at most once per 5000 ms; for example, a log at ms=1000 sets the
			// next one due after 6000.
			if (m_UpdateTime < ms)
			{
				m_UpdateTime = ms + 5000;
				Debug.Log("MLN: LateUpdate _status=" + _status);
			}

			// Sockets and process units are pumped only while online or shutting down; shutdown
			// gets exactly one more pump and then becomes offline.
			if (_status != STATUS_OFFLINE)
			{
				_sockets.Update();
				_processUnitBank.Update();

				if (_status == STATUS_SHUTDOWN)
				{
					_status = STATUS_OFFLINE;
				}
			}
		}

		/// <summary>
		/// ゲームスレッドアップデート時間を取得。
		/// (DateTimeの整数計算)
		/// </summary>
		private ulong GetMilliSecond()
		{
			// Milliseconds since the epoch in UTC, with the fraction truncated by the cast.
			return (ulong)((DateTime.UtcNow - m_BaseTime).TotalSeconds * 1000);
		}

		/// <summary>
		/// 切断されました。
		/// </summary>
		private void Disconnected()
		{
			// Acts only when online, so a repeated call or Dispose after a disconnect does
			// nothing.
			if (_status != STATUS_ONLINE)
			{
				return;
			}

			Debug.Log("MLN: Disconnected socketId=" + _relay.SocketID + " status=" + _status);

			// Destroys the relay's socket and resets address, port, endpoints and the process-unit
			// id, so the next Connect rebuilds everything.
			var socket = _relay.GetSocketFromId(_relay.SocketID);

			_sockets.DestroySocket(socket);

			_connectedAddress = null;
			_connectedPort = -1;
			_connectedEndpoints.Clear();
			_clientPuid = ProcessUnitManager.INVALID_PUUID;

			// 次の更新タイミングで必ず呼ばれるようにシャットダウンフラグを立てる
			_status = STATUS_SHUTDOWN;

			Debug.Log("[MLN:g]Disconnected / 接続切れました");
		}

		#region Implements IDisposable

		/// <summary>
		/// 破棄時処理
		/// </summary>
		public void Dispose()
		{
			Disconnected();
		}

		#endregion

		/// <summary>
		/// The shutdown state counts as not online.
		/// </summary>
		public bool IsOnline()
		{
			return _status == STATUS_ONLINE;
		}

		#endregion
	}

	#endregion
}
