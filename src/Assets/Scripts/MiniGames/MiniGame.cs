/*
 * Provides the base for network minigames, with at most one instance registered in a static slot
 * at a time. StartNew creates and registers a game. ConnectToServer chains the host connection, a
 * cached room-info fetch and the game endpoint connection, and then calls OnConnected. RaiseEvent
 * fills a reused parameter buffer, defaults first and caller values after, before handing it to
 * MiniGameBinder. Dispose clears the static slot, disposes the client and calls OnDisconnected, so
 * that a new game can start.
 */
using System;
using Beltelio;
using Beltelio.Diagnostics;
using Beltelio.Practices.ServiceLocation;
using Beltelio.Util;
using UnityEngine;
using Solnelix.Models;
using Solnelix.Net;
using Solnelix.Net.Mln;
using Solnelix.Net.Services;

namespace Solnelix.MiniGames
{
    /// <summary>
    /// 専用データ型<see cref="TData"/>を使用するミニゲームを表します。
    /// </summary>
    public abstract class MiniGame<TData> : MiniGame where TData : GameData, new() {
        //fields
        private TData _data;

        //ctor/dtors
        /// <summary>
        /// このクラスのインスタンスを初期化します。
        /// </summary>
        protected MiniGame() { }

        //properties
        public TData DataContext
        {
            get
            {
                // The data object is created on first access and the same instance is returned
                // from then on.
                if (_data == null) { _data = new TData(); }
                return _data;
            }
        }
    }
    /// <summary>
    /// ミニゲームを表します。
    /// </summary>
    public abstract class MiniGame : InjectableObject, IDisposable
    {
        [Inject]
        IHandshakeService _service;
        [Inject]
        MlnClient _client;

        //static fields
        static MiniGame _sCurrent;

        //abstracts
        /// <summary>
        /// このゲームに割り当てられたエンドポイントの生成側を作成します。
        /// </summary>
        /// <returns>生成したエンドポイントを返します。</returns>
        protected abstract MlnEndpoint CreateEndpoint();

        //inner class
        private enum Flags
        {
            /// <summary>
            /// ルーム情報をサーバーから取得済みかどうかを表すビットです。
            /// </summary>
            GotRoomInfo,

            /// <summary>
            /// このインスタンスが終了済みかどうかを表すビットです。
            /// </summary>
            Disposed,
        }

        //fields
        readonly BitFlags32 _flags = new BitFlags32();
        /// <summary>
        /// This buffer of 255 slots is reused by every RaiseEvent call. Defaults plus caller
        /// parameters must fit in it, or Array.Copy throws.
        /// </summary>
        readonly object[] _eventParameters = new object[byte.MaxValue];

        //ctor/dtors
        /// <summary>
        /// このクラスのインスタンスを初期化します。
        /// </summary>
        protected MiniGame()
        {
            // The injected fields are checked here only with warnings; a missing client makes
            // IsConnected and IsOnline return false, but connecting or disposing still
            // dereferences it.
            if (_service == null)
            {
                Debug.LogWarning("Handshake service not injected properly.");
            }
            if (_client == null)
            {
                Debug.LogWarning("Client not injected properly.");
            }
        }

        //statics
        /// <summary>
        /// 現在作成中のゲームオブジェクトを取得します。
        /// </summary>
        public static MiniGame Current
        {
            get { return _sCurrent; }
        }

        public static TGame StartNew<TGame>() where TGame : MiniGame, new()
        {
            // A second game cannot start until the current one is disposed, because Dispose is
            // what clears this slot.
            if (_sCurrent != null)
            {
                throw new InvalidOperationException("A mini game is already running.");
            }

            // The slot is assigned only after the constructor returns, so Current does not yet
            // return this instance inside the constructor.
            _sCurrent = new TGame();
            return (TGame)_sCurrent;
        }

        public static TGame CurrentAs<TGame>() where TGame : MiniGame
        {
            // Returns null when no game is running or when the running game is not a TGame.
            return _sCurrent as TGame;
        }

        //properties

        /// <summary>
        /// このミニゲームの接続先であるルーム情報を取得します。
        /// </summary>
        public RoomInfo Room { get; private set; }

        /// <summary>
        /// 現在ミニゲームのクライアントがサーバーに接続しているかどうかを表す値を取得します。
        /// </summary>
        public bool IsConnected
        {
            get { return _client != null && _client.IsConnected; }
        }

        /// <summary>
        /// 現在ミニゲームのクライアントがサーバーにオンラインで接続しているかどうかを表す値を取得します。
        /// </summary>
        public bool IsOnline
        {
            get { return _client != null && _client.IsOnline(); }
        }

        //Methods
        public Operation ConnectToServer(int type = 0)
        {
            // The type argument picks one entry of HostData._currentHost, which supplies the host,
            // port and endpoint id together. Each step ignores the operation passed to it.
            Func<Operation, Operation> connectHost =
                _ => _client.Connect(
                    HostData._currentHost[type].host,
                    HostData._currentHost[type].port,
                    NetworkSettings.CreateEndPoint(HostData._currentHost[type].puid)
                );
            Func<Operation, Operation> fetchRoomInfo =
                _ => GetRoomInfoAsync();

            //begin connecting, then fetch room info,
            return OperationSequence.Run(
                connectHost,
                fetchRoomInfo,
                //then connect to game server
                _ =>
                    _client.ConnectEndpoint(CreateEndpoint())
                        .ContinueWith(
                            connect => OnConnected()
                        )
            );
        }

        /// <summary>
        /// サーバー接続処理が完了した直後に呼び出されるイベントハンドラです。
        /// </summary>
        protected virtual void OnConnected()
        {

        }

        /// <summary>
        /// サーバー接続が切断された後に呼び出されるイベントハンドラです。
        /// </summary>
        protected virtual void OnDisconnected()
        {

        }

        private Operation GetRoomInfoAsync()
        {
            // Room info is fetched at most once per instance, since the flag is never cleared
            // here; later connects reuse the same Room.
            if (_flags.Check(Flags.GotRoomInfo))
            {
                return Operation.Completed;
            }

            var sessionContext = SessionContext.Current as SolnelixSessionContext;
            // The next line dereferences sessionContext, so a session of another type would throw
            // there.
            Dbg.Assert(sessionContext != null, "Session should exists.");
            // Setting the token writes into the shared session context, so later fetches also see
            // the lobby token.
            if (sessionContext.MissionToken == null)
            {
                //ミッショントークンが未指定の場合はロビー
                sessionContext.MissionToken = "lobby:" + NetworkSettings.LobbyRoomNumber;
            }

            // The version is packed as Major*1000+Minor, e.g. 2.15 becomes 2015; this stays
            // distinct only while Minor is below 1000.
            var clientVersion = VersionContext.Current.ClientVersion;
            return _service
                .FetchRoomInfo(
                    clientVersion.Major * 1000 + clientVersion.Minor,
                    sessionContext.MissionToken)
                .ContinueWith(
                    op =>
                    {
                        // Room and the flag are set only in the continuation, once the fetch has
                        // produced its result.
                        Room = op.Result.RoomInfo;
                        _flags.Set(Flags.GotRoomInfo, true);
                    });
        }

        /// <summary>
        /// 自分で作ったゲームオブジェクト限定のモーションをサーバーに送信します。<br/>
        /// <b>これを実行する前にデフォルトパラメーターが設定されているので、振る舞いに注意
        /// して下さい。</b>
        /// </summary>
        /// <param name="eventName">通知するイベント名。</param>
        /// <param name="parameters">送信するパラメータ値。</param>
        protected void RaiseEvent(string eventName, params object[] parameters)
        {
            int nextParameterIndex = 0;

            //Set default parameters first.
            PrepareDefaultParameters(_eventParameters, ref nextParameterIndex);

            //Followed by user supplied parameters.
            Array.Copy(parameters, 0, _eventParameters, nextParameterIndex, parameters.Length);
            // The binder receives the whole 255-slot array, and slots past the last parameter are
            // null.
            MiniGameBinder.RaiseEvent(this, eventName, _eventParameters);
            // The array is wiped after each call so that arguments from one event never appear in
            // the next; a binder that keeps this array would find it cleared.
            Array.Clear(_eventParameters, 0, _eventParameters.Length);
        }

        /// <summary>
        /// パブリッシュ時に添付するデフォルトの引数を設定します。
        /// </summary>
        /// <param name="buffer">設定する引数の配列。</param>
        /// <param name="nextIndex">次に設定する引数の開始位置を表すインデックス番号。</param>
        /// <remarks>このメソッドで設定する<paramref name="nextIndex"/>は、引数で受け取った<paramref name="buffer"/>の中で、
        ///          後続の引数を放り込むに相応しい位置を表すインデックス番号です。</remarks>
        protected virtual void PrepareDefaultParameters(object[] buffer, ref int nextIndex)
        {
            /*
             * WARNING: This method is called by RaiseEvent before the user supplied parameters are copied.
             * Override with caution.
             */
        }

        public virtual void Dispose()
        {
            // Repeated calls return here, so the client is disposed and OnDisconnected runs only
            // once.
            if (_flags.Check(Flags.Disposed))
            {
                return;
            }

            // Destroy cached singleton instance.
            if (_sCurrent == this)
            {
                _sCurrent = null;
            }

            _client.Dispose();

            // OnDisconnected runs after the client has been disposed, so overrides cannot use the
            // connection.
            OnDisconnected();

            // The flag is set last, so if an earlier step throws, Dispose can run again.
            _flags.Set(Flags.Disposed, true);
        }
    }
}
