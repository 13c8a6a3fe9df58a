/*
 * Connects the MLN RPC layer to the game's network services for two interfaces, a handshake and a
 * turn-based quiz. Incoming packets arrive through RPC_RecvBase, which picks a decoder by
 * interface ID. The decoder reads the payload fields in wire order and calls the matching Recv_
 * handler. That handler either only logs, replies at once, or passes the data to the
 * HandshakeService or TurnBasedQuizService found through GameServices, and often sends an
 * acknowledgement with the service's result. Outgoing traffic goes through Send_ methods: each
 * writes a little-endian packet to the connection last selected with ResolveSendID (through
 * GetInterface_ or PrepareSending), then calls ClearSendID. Connections are opened by a coroutine
 * that polls the base class until the RPC link is confirmed or the TCP timeout passes.
 */
namespace BrimeRo {
    
    //M2S_handshake
    //M2S_turn_based_quiz
    
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Net;
    using Beltelio;
    using Beltelio.Practices.ServiceLocation;
    using Solnelix.Net;
    using Solnelix.Net.Mln;
    using Solnelix.Net.Services;
    using Solnelix.Net.Utilities;
    using Debug = UnityEngine.Debug;
    
    /// <summary>
    /// Implements both client interfaces on itself, so GetInterface_Handshake and
    /// GetInterface_TurnBasedQuiz return this same object once a destination is chosen. As
    /// IEndpointConnector it also opens connections and selects the send target for other code.
    /// Sending state (the selected destination) lives in the RPCBasePU base and is shared by every
    /// Send_ method, so a selection made for one connection applies to the next send of either
    /// interface.
    /// </summary>
    internal sealed class MasterUnit : mln.RPCBasePU, IHandshakeClient, ITurnBasedQuizClient, IEndpointConnector
    {
        #region ============204e8338-8e0e-4a69-a925-6f2bc7b33d66============
        /// <summary>
        /// MlnClient cached by GetClient on first use; null until the first turn-based quiz health
        /// check asks for it, then reused for later checks.
        /// </summary>
        private MlnClient _client;
        
        /// <summary>
        /// Registers this instance in the current ServiceLocator as both IHandshakeClient and
        /// ITurnBasedQuizClient. RegisterMlnInterfaces first removes any existing registration of
        /// the same type, so creating a second MasterUnit makes the newer one the instance returned
        /// for both lookups from then on.
        /// </summary>
        public MasterUnit()
        {
            ServiceLocator services = ServiceLocator.Current;
            this.RegisterMlnInterfaces<IHandshakeClient>(this);
            this.RegisterMlnInterfaces<ITurnBasedQuizClient>(this);
        }

        /// <summary>
        /// Hands the ConnectImpl coroutine to ScriptRunner.Run and returns the resulting Operation.
        /// On success the coroutine's last yielded value is the EndpointConnection. On timeout the
        /// coroutine throws a WebException instead of yielding one.
        /// </summary>
        Operation<EndpointConnection> IEndpointConnector.Connect(int interfaceId, ulong remotePuid, ulong sendPuuid, ulong clientId)
        {
            return ScriptRunner.Run<EndpointConnection>(this.ConnectImpl(interfaceId, remotePuid, sendPuuid, clientId));
        }

        /// <summary>
        /// Lets code outside this class pick the connection that the next Send_ call targets,
        /// without going through GetInterface_.
        /// </summary>
        void IEndpointConnector.PrepareSending(ulong connectionId)
        {
            // Every Send_ method calls ClearSendID after sending, so this selection serves one
            // packet; call PrepareSending again before the next send to the same connection.
            this.ResolveSendID(connectionId);
            Debug.Log(string.Format("[MLN:b]Set Connection Destination to: {0:x}", connectionId));
        }
        #endregion
        
        #region ============7bffd321-122c-4b97-b839-3ad65c2e74d5============
        /// <summary>
        /// Decodes one handshake-interface payload and returns how many payload bytes it consumed.
        /// QueryConnect consumes 8 bytes and QueryConnectResult consumes 1. The two health checks
        /// consume 0. FetchRoomInfoResult consumes 16 plus what the string reader reports. A type
        /// with no case here reads nothing and returns 0; FetchRoomInfo is one such type, because
        /// this side only sends it. The totalSize argument is not read; field sizes come from the
        /// types alone.
        /// </summary>
        public uint Receive_Handshake(ulong conid, uint type, ushort totalSize, mln.EndianStream rStream)
        {
            uint iRet = 0;
            // The raw header type is cast to the handshake enum; a value matching no case skips
            // the switch, so the stream is left untouched.
            switch ((Handshake2MasterType)type) {
            case Handshake2MasterType.QueryConnect:
                {
                    ulong any_key;
                    // Reads the 8-byte key that Send_QueryConnectHandshake writes as its entire
                    // payload; the read order must mirror the write order on the other side.
                    rStream.get(out any_key);
                    iRet += 8;
            
                    this.Recv_QueryConnectHandshake(conid, any_key);
                }
                break;
            case Handshake2MasterType.QueryConnectResult:
                {
                    byte num;
                    rStream.get(out num);
                    // One byte for the status that Send_QueryConnectHandshakeResult writes;
                    // RPC_ConnectRequestBase always sends 0 here from this side.
                    iRet ++;
            
                    this.Recv_QueryConnectHandshakeResult(conid, num);
                }
                break;
            case Handshake2MasterType.QueryHealthCheck:
                {
            
                    // Health checks carry no payload, so nothing is read and iRet stays 0; the
                    // handler replies to the same connection.
                    this.Recv_QueryHealthCheckHandshake(conid);
                }
                break;
            case Handshake2MasterType.QueryHealthCheckResult:
                {
            
                    this.Recv_QueryHealthCheckHandshakeResult(conid);
                }
                break;
            case Handshake2MasterType.FetchRoomInfoResult:
                {
                    // FetchRoomInfoResult layout: int result (4), ulong PUID (8), int roomId (4),
                    // then a length-prefixed string, read in exactly that order.
                    int result;
                    rStream.get(out result);
                    iRet += 4;
                    ulong puid;
                    rStream.get(out puid);
                    iRet += 8;
                    int roomId;
                    rStream.get(out roomId);
                    iRet += 4;
                    string ticket;
                    uint stringReadSize = 0;
                    // GetStringFromStream reports its own consumed byte count, which is added as
                    // returned. If it counts the 4-byte prefix that the send side reserves, a
                    // 10-byte ticket gives 16 + 14 = 30 bytes for this message. stringReadSize is
                    // filled by the reader but not used here.
                    uint stringReadRet = mln.cRPC_ID.GetStringFromStream(out ticket, rStream, out stringReadSize);
                    iRet += stringReadRet;
            
                    // The ulong read as puid is passed on as the gamePUID argument of
                    // Recv_FetchRoomInfoResult.
                    this.Recv_FetchRoomInfoResult(conid, result, puid, roomId, ticket);
                }
                break;
            }
            return iRet;
        }

        /// <summary>
        /// Sends an 8-byte payload holding any_key as a QueryConnect request on the handshake
        /// interface. RPC_ConnectRequestBase calls it when opening a connection rather than
        /// answering one. It returns 8 once sent, or 0 if no destination was selected.
        /// </summary>
        public uint Send_QueryConnectHandshake(
                    ulong any_key)
        {
            this.LogMethod(any_key);
            // Both IDs start as INVALID_PUUID so that, if GetSendID leaves them unchanged, the
            // check below can detect that no destination is selected.
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            // localAdder starts at 0 and is filled by GetSendID; it becomes the header's source
            // address.
            ulong localAdder = 0;
            
            // Reads the sender, destination and local address that the last ResolveSendID
            // selected; in this class that call happens in GetInterface_ or PrepareSending.
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            // Only the sender ID is checked. When it is invalid the method logs, writes and sends
            // nothing, and skips ClearSendID. The returned 0 is also the success value of
            // header-only sends such as health checks, so those callers cannot tell the two
            // outcomes apart from the return alone.
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            // totalSize counts payload bytes only and does not include the header. The same number
            // goes into header.size and is the return value.
            uint totalSize = 0;
            totalSize += 8;
            // Little-endian must match the byte order the receiving side decodes with; the
            // Receive_ methods here read with the stream they are handed.
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)Handshake2MasterType.QueryConnect;
            // dadr carries the S2M interface ID, the counterpart of the M2S ID this unit handles
            // on receive, and routes the packet to that interface on the peer.
            header.dadr = (ulong)INTFID.S2M_handshake;
            header.sadr = localAdder;
            // header.size is a 16-bit field, so the uint payload length is narrowed to ushort
            // here.
            header.size = (ushort)totalSize;
            // The header goes into the stream first and the payload follows, so header.put must
            // run before any field is written.
            header.put(wStream);
            wStream.put(any_key);
            
            
            // Sends the finished stream from senderPuuid to destinationPuuid; ClearSendID then
            // drops the selection so the next send chooses its own target.
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Sends the 1-byte QueryConnect answer on the handshake interface; RPC_ConnectRequestBase
        /// uses it with num 0 when bReturn is set. Returns 1 when sent, 0 if no destination was
        /// selected.
        /// </summary>
        public uint Send_QueryConnectHandshakeResult(
                    byte num)
        {
            this.LogMethod(num);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            // The payload is the single byte num, written right after the header.
            totalSize += 1;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)Handshake2MasterType.QueryConnectResult;
            header.dadr = (ulong)INTFID.S2M_handshake;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(num);
            
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Sends a header-only QueryHealthCheck on the handshake interface. totalSize stays 0, so
        /// header.size is 0 and the method returns 0 whether or not anything was sent.
        /// </summary>
        public uint Send_QueryHealthCheckHandshake(
        )
        {
            this.LogMethod();
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            // No payload field is written after the header; the peer's decoder reads nothing for
            // this type.
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)Handshake2MasterType.QueryHealthCheck;
            header.dadr = (ulong)INTFID.S2M_handshake;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Header-only answer to a handshake health check. Recv_QueryHealthCheckHandshake calls it
        /// after GetInterface_Handshake has selected the querying connection. It returns 0 in every
        /// case.
        /// </summary>
        public uint Send_QueryHealthCheckHandshakeResult(
        )
        {
            this.LogMethod();
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)Handshake2MasterType.QueryHealthCheckResult;
            header.dadr = (ulong)INTFID.S2M_handshake;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Requests room info on the handshake interface. The payload is an int version followed by
        /// token as a length-prefixed UTF-8 string. For token "room", the size is 4 + 4 + 4 = 12.
        /// The reply comes back as FetchRoomInfoResult and is delivered through
        /// Recv_FetchRoomInfoResult.
        /// </summary>
        public uint Send_FetchRoomInfo(
                    int version,
                    string token)
        {
            this.LogMethod(version, token);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 4;
            // The size is the UTF-8 byte count, not the character count: "é" adds 2 bytes, not 1.
            // Encoding.GetBytes throws ArgumentNullException for a null token, before any header
            // is written or sent.
            uint stringSize1 = (uint)System.Text.Encoding.UTF8.GetBytes(token).Length;
            // These 4 bytes are the length prefix that precedes the string's bytes.
            totalSize += 4;
            totalSize += stringSize1;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)Handshake2MasterType.FetchRoomInfo;
            header.dadr = (ulong)INTFID.S2M_handshake;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(version);
            // The byte count computed above is passed in, so the size in the header and the bytes
            // written for the string come from the same measurement.
            mln.cRPC_ID.SetStringToStream(token, wStream, stringSize1);
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Selects conid as the send target and returns this object, so a call such as
        /// GetInterface_Handshake(addr).Send_X() sends X to that connection. Because each Send_
        /// clears the selection, the call must be repeated for every send.
        /// </summary>
        public IHandshakeClient GetInterface_Handshake(ulong conid)
        {
            this.ResolveSendID(conid);
            return this;
        }
        #endregion
        
        #region ============2f6f68fc-ff6c-4a8b-8ce4-3f456a04c51e============
        /// <summary>
        /// Same as GetInterface_Handshake, but typed for the quiz interface. The target chosen here
        /// is consumed by the next Send_ of either interface, since both share the base class's
        /// selection.
        /// </summary>
        public ITurnBasedQuizClient GetInterface_TurnBasedQuiz(ulong conid)
        {
            this.ResolveSendID(conid);
            return this;
        }
        
        /// <summary>
        /// Called by the RPC base during connection setup. For a known interface it selects rpcid
        /// as the target and sends either the initiating QueryConnect with any_key (bReturn false)
        /// or the acknowledging result with status 0 (bReturn true). It returns the payload size
        /// sent: 8 for a query, 1 for a result, or 0 on failure. An unknown intf_id only logs and
        /// returns 0.
        /// </summary>
        public override uint RPC_ConnectRequestBase(ulong rpcid, uint intf_id, ulong any_key,bool bReturn)
        {
            uint iRet = 0;
            switch(intf_id)
            {
            case (uint)INTFID.M2S_handshake:
                if (bReturn) {
                    iRet = this.GetInterface_Handshake(rpcid).Send_QueryConnectHandshakeResult(0);
                } else {
                    iRet = this.GetInterface_Handshake(rpcid).Send_QueryConnectHandshake(any_key);
                }
            break;
            case (uint)INTFID.M2S_turn_based_quiz:
                if (bReturn) {
                    iRet = this.GetInterface_TurnBasedQuiz(rpcid).Send_QueryConnectTurnBasedQuizResult(0);
                } else {
                    iRet = this.GetInterface_TurnBasedQuiz(rpcid).Send_QueryConnectTurnBasedQuiz(any_key);
                }
            break;
            default:
                mln.Utility.MLN_TRACE_LOG("Error:");
            break;
            }
            return iRet;
        }
        
        /// <summary>
        /// Entry point for every decoded packet. It logs connection, interface, type and size, then
        /// passes the stream to the decoder for the interface. It returns that decoder's consumed
        /// byte count, or 0 for an interface this unit does not serve. The cases use the M2S IDs,
        /// while outgoing headers carry the S2M IDs.
        /// </summary>
        public override uint RPC_RecvBase(mln.EndianStream es,uint type,uint intf,ushort sz,ulong conid)
        {
            Debug.Log("MLN: RPC_RecvBase conid=0x" + conid.ToString("x")  + " intf=" + intf + " type=" + type + " sz=" + sz);
            uint iRet = 0;
            // intf is cast to INTFID; any value other than the two M2S interfaces falls to the
            // default and leaves the stream unread.
            switch((INTFID)intf)
            {
            case INTFID.M2S_handshake:
                iRet = this.Receive_Handshake( conid, type, sz, es);
            break;
            case INTFID.M2S_turn_based_quiz:
                iRet = this.Receive_TurnBasedQuiz( conid, type, sz, es);
            break;
            default:
                mln.Utility.MLN_TRACE_LOG("Error:");
            break;
            }
            return iRet;
        }

        /// <summary>
        /// Decodes one quiz-interface payload from the stream and returns the payload bytes
        /// consumed. Fixed fields count 4 per int, 8 per ulong and 1 per byte; a string counts
        /// whatever GetStringFromStream reports. Types this side only sends, such as JoinRoom or
        /// ChooseCard, have no case, read nothing and return 0.
        /// </summary>
        public uint Receive_TurnBasedQuiz(ulong conid, uint type, ushort totalSize, mln.EndianStream rStream)
        {
            uint iRet = 0;
            switch ((TurnBasedQuiz2MasterType)type) {
            case TurnBasedQuiz2MasterType.QueryConnect:
                {
                    ulong any_key;
                    rStream.get(out any_key);
                    // Reads the 8-byte connect key, the counterpart of
                    // Send_QueryConnectTurnBasedQuiz's payload.
                    iRet += 8;
            
                    this.Recv_QueryConnectTurnBasedQuiz(conid, any_key);
                }
                break;
            case TurnBasedQuiz2MasterType.QueryConnectResult:
                {
                    byte num;
                    rStream.get(out num);
                    iRet ++;
            
                    this.Recv_QueryConnectTurnBasedQuizResult(conid, num);
                }
                break;
            case TurnBasedQuiz2MasterType.QueryHealthCheck:
                {
            
                    // No payload; the handler reports the check to MlnClient and answers on the
                    // same connection.
                    this.Recv_QueryHealthCheckTurnBasedQuiz(conid);
                }
                break;
            case TurnBasedQuiz2MasterType.QueryHealthCheckResult:
                {
            
                    this.Recv_QueryHealthCheckTurnBasedQuizResult(conid);
                }
                break;
            case TurnBasedQuiz2MasterType.JoinRoomResult:
                {
                    // A single int status makes up the whole payload; the same 4-byte shape is
                    // shared by every *Result case below that reads only result.
                    int result;
                    rStream.get(out result);
                    iRet += 4;
            
                    this.Recv_JoinRoomResult(conid, result);
                }
                break;
            case TurnBasedQuiz2MasterType.GameStart:
                {
                    // The GameStart payload is a single string, passed on unparsed to the handler,
                    // which wraps it in GameStartedEventArgs.
                    string json;
                    uint stringReadSize = 0;
                    uint stringReadRet = mln.cRPC_ID.GetStringFromStream(out json, rStream, out stringReadSize);
                    iRet += stringReadRet;
            
                    this.Recv_GameStart(conid, json);
                }
                break;
            case TurnBasedQuiz2MasterType.ShowQuizType:
                {
                    string json;
                    uint stringReadSize = 0;
                    uint stringReadRet = mln.cRPC_ID.GetStringFromStream(out json, rStream, out stringReadSize);
                    iRet += stringReadRet;
            
                    this.Recv_ShowQuizType(conid, json);
                }
                break;
            case TurnBasedQuiz2MasterType.ChoseQuizTypeResult:
                {
                    int result;
                    rStream.get(out result);
                    iRet += 4;
            
                    this.Recv_ChoseQuizTypeResult(conid, result);
                }
                break;
            case TurnBasedQuiz2MasterType.ShowQuiz:
                {
                    string json;
                    uint stringReadSize = 0;
                    uint stringReadRet = mln.cRPC_ID.GetStringFromStream(out json, rStream, out stringReadSize);
                    iRet += stringReadRet;
            
                    this.Recv_ShowQuiz(conid, json);
                }
                break;
            case TurnBasedQuiz2MasterType.ChoseAnswerResult:
                {
                    int result;
                    rStream.get(out result);
                    iRet += 4;
            
                    this.Recv_ChoseAnswerResult(conid, result);
                }
                break;
            case TurnBasedQuiz2MasterType.AnswerChosen:
                {
                    // AnswerChosen layout is three ints in fixed order: index, userIndex, correct,
                    // for 12 bytes in total.
                    int index;
                    rStream.get(out index);
                    iRet += 4;
                    int userIndex;
                    rStream.get(out userIndex);
                    iRet += 4;
                    int correct;
                    rStream.get(out correct);
                    iRet += 4;
            
                    this.Recv_AnswerChosen(conid, index, userIndex, correct);
                }
                break;
            case TurnBasedQuiz2MasterType.QuizResult:
                {
                    // QuizResult reads the int correct before the string, so the sender must write
                    // them in that order; with a string reported as n bytes the total is 4 + n.
                    int correct;
                    rStream.get(out correct);
                    iRet += 4;
                    string json;
                    uint stringReadSize = 0;
                    uint stringReadRet = mln.cRPC_ID.GetStringFromStream(out json, rStream, out stringReadSize);
                    iRet += stringReadRet;
            
                    this.Recv_QuizResult(conid, correct, json);
                }
                break;
            case TurnBasedQuiz2MasterType.Timeup:
                {
                    string json;
                    uint stringReadSize = 0;
                    uint stringReadRet = mln.cRPC_ID.GetStringFromStream(out json, rStream, out stringReadSize);
                    iRet += stringReadRet;
            
                    this.Recv_Timeup(conid, json);
                }
                break;
            case TurnBasedQuiz2MasterType.Disconnect:
                {
            
                    // Disconnect carries no payload and gets no reply from this side; the handler
                    // only logs.
                    this.Recv_Disconnect(conid);
                }
                break;
            case TurnBasedQuiz2MasterType.SendChatResult:
                {
                    int result;
                    rStream.get(out result);
                    iRet += 4;
            
                    this.Recv_SendChatResult(conid, result);
                }
                break;
            case TurnBasedQuiz2MasterType.BroadcastChat:
                {
                    // BroadcastChat reads the user index first and then the message string.
                    int userIndex;
                    rStream.get(out userIndex);
                    iRet += 4;
                    string message;
                    uint stringReadSize = 0;
                    uint stringReadRet = mln.cRPC_ID.GetStringFromStream(out message, rStream, out stringReadSize);
                    iRet += stringReadRet;
            
                    this.Recv_BroadcastChat(conid, userIndex, message);
                }
                break;
            case TurnBasedQuiz2MasterType.UseSkillResult:
                {
                    // UseSkillResult carries two ints, result and then restCount, 8 bytes, which
                    // become a SkillInfoResponse rather than a plain result.
                    int result;
                    rStream.get(out result);
                    iRet += 4;
                    int restCount;
                    rStream.get(out restCount);
                    iRet += 4;
            
                    this.Recv_UseSkillResult(conid, result, restCount);
                }
                break;
            case TurnBasedQuiz2MasterType.BroadcastSkill:
                {
                    // BroadcastSkill is skillId, userIndex and then a string: 8 bytes plus the
                    // string's reported size.
                    int skillId;
                    rStream.get(out skillId);
                    iRet += 4;
                    int userIndex;
                    rStream.get(out userIndex);
                    iRet += 4;
                    string json;
                    uint stringReadSize = 0;
                    uint stringReadRet = mln.cRPC_ID.GetStringFromStream(out json, rStream, out stringReadSize);
                    iRet += stringReadRet;
            
                    this.Recv_BroadcastSkill(conid, skillId, userIndex, json);
                }
                break;
            case TurnBasedQuiz2MasterType.UpdateGameState:
                {
                    string json;
                    uint stringReadSize = 0;
                    uint stringReadRet = mln.cRPC_ID.GetStringFromStream(out json, rStream, out stringReadSize);
                    iRet += stringReadRet;
            
                    this.Recv_UpdateGameState(conid, json);
                }
                break;
            case TurnBasedQuiz2MasterType.PhaseTimeup:
                {
            
                    // PhaseTimeup has no payload, yet it still gets a PhaseTimeupResult reply
                    // carrying the service's outcome.
                    this.Recv_PhaseTimeup(conid);
                }
                break;
            case TurnBasedQuiz2MasterType.UserDisconnected:
                {
                    int userIndex;
                    rStream.get(out userIndex);
                    iRet += 4;
                    string json;
                    uint stringReadSize = 0;
                    uint stringReadRet = mln.cRPC_ID.GetStringFromStream(out json, rStream, out stringReadSize);
                    iRet += stringReadRet;
            
                    this.Recv_UserDisconnected(conid, userIndex, json);
                }
                break;
            case TurnBasedQuiz2MasterType.FinalQuiz:
                {
            
                    // FinalQuiz has no payload; the handler calls OnFinalQuizCame and replies with
                    // FinalQuizResult.
                    this.Recv_FinalQuiz(conid);
                }
                break;
            case TurnBasedQuiz2MasterType.ClientReadyResult:
                {
                    int result;
                    rStream.get(out result);
                    iRet += 4;
            
                    this.Recv_ClientReadyResult(conid, result);
                }
                break;
            case TurnBasedQuiz2MasterType.AppearLobyResult:
                {
                    int result;
                    rStream.get(out result);
                    iRet += 4;
            
                    this.Recv_AppearLobyResult(conid, result);
                }
                break;
            case TurnBasedQuiz2MasterType.BroadcastAppearLoby:
                {
                    // The lobby broadcasts share one layout, an int userIndex followed by a JSON
                    // string, just as UserDisconnected above does.
                    int userIndex;
                    rStream.get(out userIndex);
                    iRet += 4;
                    string json;
                    uint stringReadSize = 0;
                    uint stringReadRet = mln.cRPC_ID.GetStringFromStream(out json, rStream, out stringReadSize);
                    iRet += stringReadRet;
            
                    this.Recv_BroadcastAppearLoby(conid, userIndex, json);
                }
                break;
            case TurnBasedQuiz2MasterType.MoveLobyResult:
                {
                    int result;
                    rStream.get(out result);
                    iRet += 4;
            
                    this.Recv_MoveLobyResult(conid, result);
                }
                break;
            case TurnBasedQuiz2MasterType.BroadcastMoveLoby:
                {
                    int userIndex;
                    rStream.get(out userIndex);
                    iRet += 4;
                    string json;
                    uint stringReadSize = 0;
                    uint stringReadRet = mln.cRPC_ID.GetStringFromStream(out json, rStream, out stringReadSize);
                    iRet += stringReadRet;
            
                    this.Recv_BroadcastMoveLoby(conid, userIndex, json);
                }
                break;
            case TurnBasedQuiz2MasterType.ChooseCardResult:
                {
                    int result;
                    rStream.get(out result);
                    iRet += 4;
            
                    this.Recv_ChooseCardResult(conid, result);
                }
                break;
            case TurnBasedQuiz2MasterType.BroadcastChooseCard:
                {
                    // BroadcastChooseCard is the largest fixed part: six ints (userIndex, work1 to
                    // work4, flg) for 24 bytes, then a string. With a string reported as 20 bytes
                    // the method returns 44. The four work values echo the four ints that
                    // Send_ChooseCard writes.
                    int userIndex;
                    rStream.get(out userIndex);
                    iRet += 4;
                    int work1;
                    rStream.get(out work1);
                    iRet += 4;
                    int work2;
                    rStream.get(out work2);
                    iRet += 4;
                    int work3;
                    rStream.get(out work3);
                    iRet += 4;
                    int work4;
                    rStream.get(out work4);
                    iRet += 4;
                    int flg;
                    rStream.get(out flg);
                    iRet += 4;
                    string json;
                    uint stringReadSize = 0;
                    uint stringReadRet = mln.cRPC_ID.GetStringFromStream(out json, rStream, out stringReadSize);
                    iRet += stringReadRet;
            
                    this.Recv_BroadcastChooseCard(conid, userIndex, work1, work2, work3, work4, flg, json);
                }
                break;
            case TurnBasedQuiz2MasterType.BroadcastTurnUser:
                {
                    // BroadcastTurnUser has the same userIndex-plus-string shape as the lobby
                    // broadcasts.
                    int userIndex;
                    rStream.get(out userIndex);
                    iRet += 4;
                    string json;
                    uint stringReadSize = 0;
                    uint stringReadRet = mln.cRPC_ID.GetStringFromStream(out json, rStream, out stringReadSize);
                    iRet += stringReadRet;
            
                    this.Recv_BroadcastTurnUser(conid, userIndex, json);
                }
                break;
            case TurnBasedQuiz2MasterType.SendStateReadyResult:
                {
                    int result;
                    rStream.get(out result);
                    iRet += 4;
            
                    this.Recv_SendStateReadyResult(conid, result);
                }
                break;
            case TurnBasedQuiz2MasterType.SendDebugCommandResult:
                {
                    // The debug command result is a single int, forwarded like other plain
                    // results.
                    int result;
                    rStream.get(out result);
                    iRet += 4;
            
                    this.Recv_SendDebugCommandResult(conid, result);
                }
                break;
            }
            return iRet;
        }

        /// <summary>
        /// Sends the 8-byte QueryConnect for the quiz interface. RPC_ConnectRequestBase calls it
        /// for M2S_turn_based_quiz when bReturn is false. Returns 8 when sent, 0 if no destination
        /// was selected.
        /// </summary>
        public uint Send_QueryConnectTurnBasedQuiz(
                    ulong any_key)
        {
            this.LogMethod(any_key);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 8;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.QueryConnect;
            // Routed to the S2M quiz interface; the type values come from
            // TurnBasedQuiz2MasterType, not the handshake enum, even where the names match.
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(any_key);
            
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// One-byte answer to a quiz QueryConnect; RPC_ConnectRequestBase passes 0.
        /// </summary>
        public uint Send_QueryConnectTurnBasedQuizResult(
                    byte num)
        {
            this.LogMethod(num);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 1;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.QueryConnectResult;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(num);
            
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Header-only quiz health check; returns 0 both when sent and when no destination was
        /// selected.
        /// </summary>
        public uint Send_QueryHealthCheckTurnBasedQuiz(
        )
        {
            this.LogMethod();
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.QueryHealthCheck;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Header-only answer that Recv_QueryHealthCheckTurnBasedQuiz sends after reporting the
        /// check to MlnClient; always returns 0.
        /// </summary>
        public uint Send_QueryHealthCheckTurnBasedQuizResult(
        )
        {
            this.LogMethod();
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.QueryHealthCheckResult;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Asks to join a room. The payload is version, roomId, then ticket as a length-prefixed
        /// UTF-8 string. For a 6-byte ticket the size is 4 + 4 + 4 + 6 = 18. The outcome arrives as
        /// JoinRoomResult and goes to the quiz service through ReceiveResult.
        /// </summary>
        public uint Send_JoinRoom(
                    int version,
                    int roomId,
                    string ticket)
        {
            this.LogMethod(version, roomId, ticket);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 4;
            totalSize += 4;
            // UTF-8 byte count of the ticket; a null ticket throws here before anything is sent.
            uint stringSize3 = (uint)System.Text.Encoding.UTF8.GetBytes(ticket).Length;
            totalSize += 4;
            totalSize += stringSize3;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.JoinRoom;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(version);
            wStream.put(roomId);
            // The ints are written before the string, in the same order as they are counted above.
            mln.cRPC_ID.SetStringToStream(ticket, wStream, stringSize3);
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Acknowledges GameStart with a 4-byte result. Recv_GameStart calls it through
        /// SafeReceive's send-back, after selecting the connection the GameStart came from.
        /// </summary>
        public uint Send_GameStartResult(
                    int result)
        {
            this.LogMethod(result);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 4;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.GameStartResult;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(result);
            
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Acknowledges ShowQuizType with the NetworkResult value returned by the service's
        /// OnTurnStarted, or FatalError if that step failed.
        /// </summary>
        public uint Send_ShowQuizTypeResult(
                    int result)
        {
            this.LogMethod(result);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 4;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.ShowQuizTypeResult;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(result);
            
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Sends the chosen quiz-type index as a single 4-byte int; the outcome returns as
        /// ChoseQuizTypeResult.
        /// </summary>
        public uint Send_ChoseQuizType(
                    int index)
        {
            this.LogMethod(index);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 4;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.ChoseQuizType;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(index);
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Acknowledges ShowQuiz with the result of OnBeginAnswering; the payload is that result as
        /// 4 bytes.
        /// </summary>
        public uint Send_ShowQuizResult(
                    int result)
        {
            this.LogMethod(result);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 4;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.ShowQuizResult;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(result);
            
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Sends the chosen answer index as 4 bytes; the outcome returns as ChoseAnswerResult and
        /// is forwarded by ReceiveResult.
        /// </summary>
        public uint Send_ChoseAnswer(
                    int index)
        {
            this.LogMethod(index);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 4;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.ChoseAnswer;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(index);
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Acknowledges AnswerChosen with the service's result, 4 bytes.
        /// </summary>
        public uint Send_AnswerChosenResult(
                    int result)
        {
            this.LogMethod(result);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 4;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.AnswerChosenResult;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(result);
            
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Acknowledges QuizResult with the result of OnTurnEnded, 4 bytes.
        /// </summary>
        public uint Send_QuizResultResult(
                    int result)
        {
            this.LogMethod(result);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 4;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.QuizResultResult;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(result);
            
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Acknowledges Timeup with the result of OnTimeup, 4 bytes.
        /// </summary>
        public uint Send_TimeupResult(
                    int result)
        {
            this.LogMethod(result);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 4;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.TimeupResult;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(result);
            
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Sends a chat message as the only payload field. For "hi" the size is 4 + 2 = 6; an empty
        /// string gives 4, the prefix alone. The outcome returns as SendChatResult, and the text
        /// reaches players through BroadcastChat.
        /// </summary>
        public uint Send_SendChat(
                    string message)
        {
            this.LogMethod(message);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            // UTF-8 byte count; multi-byte characters make this larger than message.Length, and a
            // null message throws before sending.
            uint stringSize1 = (uint)System.Text.Encoding.UTF8.GetBytes(message).Length;
            totalSize += 4;
            totalSize += stringSize1;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.SendChat;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            mln.cRPC_ID.SetStringToStream(message, wStream, stringSize1);
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Acknowledges BroadcastChat with the result of OnBroadcastChat, 4 bytes.
        /// </summary>
        public uint Send_BroadcastChatResult(
                    int result)
        {
            this.LogMethod(result);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 4;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.BroadcastChatResult;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(result);
            
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Sends the skill index as 4 bytes; the reply UseSkillResult carries both a result and a
        /// remaining count.
        /// </summary>
        public uint Send_UseSkill(
                    int skillIndex)
        {
            this.LogMethod(skillIndex);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 4;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.UseSkill;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(skillIndex);
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Acknowledges BroadcastSkill with the result of OnBroadcastSkill, 4 bytes.
        /// </summary>
        public uint Send_BroadcastSkillResult(
                    int result)
        {
            this.LogMethod(result);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 4;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.BroadcastSkillResult;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(result);
            
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Acknowledges UpdateGameState with the result of OnUpdatedGameState, 4 bytes.
        /// </summary>
        public uint Send_UpdateGameStateResult(
                    int result)
        {
            this.LogMethod(result);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 4;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.UpdateGameStateResult;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(result);
            
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Acknowledges PhaseTimeup with the result of OnPhaseTimeup, 4 bytes.
        /// </summary>
        public uint Send_PhaseTimeupResult(
                    int result)
        {
            this.LogMethod(result);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 4;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.PhaseTimeupResult;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(result);
            
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Acknowledges UserDisconnected with the result of OnUserDisconnected, 4 bytes.
        /// </summary>
        public uint Send_UserDisconnectedResult(
                    int result)
        {
            this.LogMethod(result);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 4;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.UserDisconnectedResult;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(result);
            
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Acknowledges FinalQuiz with the result of OnFinalQuizCame, 4 bytes.
        /// </summary>
        public uint Send_FinalQuizResult(
                    int result)
        {
            this.LogMethod(result);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 4;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.FinalQuizResult;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(result);
            
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Header-only ClientReady; the outcome returns as ClientReadyResult. Returns 0 whether or
        /// not it was sent.
        /// </summary>
        public uint Send_ClientReady(
        )
        {
            this.LogMethod();
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.ClientReady;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Header-only ClientDisconnect. No matching result case exists in Receive_TurnBasedQuiz,
        /// so any reply of another type is not decoded here. Returns 0 in every case.
        /// </summary>
        public uint Send_ClientDisconnect(
        )
        {
            this.LogMethod();
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.ClientDisconnect;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Sends a JSON string as the whole payload, prefixed by its 4-byte length; the outcome
        /// returns as AppearLobyResult.
        /// </summary>
        public uint Send_AppearLoby(
                    string json)
        {
            this.LogMethod(json);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            // The size is taken from the UTF-8 bytes of json, so the header matches what
            // SetStringToStream writes.
            uint stringSize1 = (uint)System.Text.Encoding.UTF8.GetBytes(json).Length;
            totalSize += 4;
            totalSize += stringSize1;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.AppearLoby;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            mln.cRPC_ID.SetStringToStream(json, wStream, stringSize1);
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Acknowledges BroadcastAppearLoby with the result of OnBroadcastAppearLoby, 4 bytes.
        /// </summary>
        public uint Send_BroadcastAppearLobyResult(
                    int result)
        {
            this.LogMethod(result);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 4;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.BroadcastAppearLobyResult;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(result);
            
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Same layout as Send_AppearLoby, with its own MoveLoby type; the outcome returns as
        /// MoveLobyResult.
        /// </summary>
        public uint Send_MoveLoby(
                    string json)
        {
            this.LogMethod(json);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            uint stringSize1 = (uint)System.Text.Encoding.UTF8.GetBytes(json).Length;
            totalSize += 4;
            totalSize += stringSize1;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.MoveLoby;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            mln.cRPC_ID.SetStringToStream(json, wStream, stringSize1);
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Acknowledges BroadcastMoveLoby with the result of OnBroadcastMoveLoby, 4 bytes.
        /// </summary>
        public uint Send_BroadcastMoveLobyResult(
                    int result)
        {
            this.LogMethod(result);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 4;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.BroadcastMoveLobyResult;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(result);
            
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Sends four ints in order work1 to work4, 16 bytes in total. Other players then receive
        /// them in BroadcastChooseCard, between userIndex and flg.
        /// </summary>
        public uint Send_ChooseCard(
                    int work1,
                    int work2,
                    int work3,
                    int work4)
        {
            this.LogMethod(work1, work2, work3, work4);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 4;
            totalSize += 4;
            totalSize += 4;
            totalSize += 4;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.ChooseCard;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            // Write order fixes the wire order; swapping these lines changes which value the peer
            // reads as work1.
            wStream.put(work1);
            wStream.put(work2);
            wStream.put(work3);
            wStream.put(work4);
            
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Acknowledges BroadcastChooseCard with the result of OnBroadcastChooseCard, 4 bytes.
        /// </summary>
        public uint Send_BroadcastChooseCardResult(
                    int result)
        {
            this.LogMethod(result);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 4;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.BroadcastChooseCardResult;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(result);
            
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Acknowledges BroadcastTurnUser with the result of OnBroadcastTurnUser, 4 bytes.
        /// </summary>
        public uint Send_BroadcastTurnUserResult(
                    int result)
        {
            this.LogMethod(result);
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            totalSize += 4;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.BroadcastTurnUserResult;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            wStream.put(result);
            
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Header-only SendStateReady; the outcome returns as SendStateReadyResult. Returns 0 in
        /// every case.
        /// </summary>
        public uint Send_SendStateReady(
        )
        {
            this.LogMethod();
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.SendStateReady;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        
        /// <summary>
        /// Header-only SendDebugCommand with no arguments on the wire; the outcome returns as
        /// SendDebugCommandResult. Returns 0 in every case.
        /// </summary>
        public uint Send_SendDebugCommand(
        )
        {
            this.LogMethod();
            ulong senderPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong destinationPuuid = mln.ProcessUnitManager.INVALID_PUUID;
            ulong localAdder = 0;
            
            this.GetSendID(ref senderPuuid,
            ref destinationPuuid, ref localAdder);
            
            if (senderPuuid == mln.ProcessUnitManager.INVALID_PUUID) {
                mln.Utility.MLN_TRACE_LOG("Fail : GetSendID");
                return 0;
            }
            
            uint totalSize = 0;
            mln.EndianStream wStream = new mln.EndianStream((mln.EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN));
            mln.PACKET_HEADER header;
            header.type = (uint)TurnBasedQuiz2MasterType.SendDebugCommand;
            header.dadr = (ulong)INTFID.S2M_turn_based_quiz;
            header.sadr = localAdder;
            header.size = (ushort)totalSize;
            header.put(wStream);
            
            base.RPCSendPUBase(wStream, senderPuuid, destinationPuuid);
            base.ClearSendID();
            
            return totalSize;
        }
        #endregion
        
        #region ============SendFunction============
        /// <summary>
        /// Register as ServiceLocator function
        /// </summary>
        /// <param name="instance"></param>
        private void RegisterMlnInterfaces<T>(T instance) where T : class
        {
            // Works on ServiceLocator.Current, the same locator the constructor reads, so
            // registrations made here are visible to anything resolving T from it.
            ServiceLocator locator = ServiceLocator.Current;
            // Checking first and unregistering means a repeated call replaces the old entry
            // instead of registering T twice.
            if (locator.IsRegistered<T>())
            {
                // Remove other instance if registered
                locator.Unregister<T>();
            }
            // The factory closes over instance, so every resolution of T returns this same object.
            locator.Register<T>(() => instance, true);
        }

        /// <summary>
        /// Helper to get specified instance as service of type <see cref="TService"/>
        /// </summary>
        /// <typeparam name="TService">Service type</typeparam>
        /// <typeparam name="TImpl">MLN service implementation type</typeparam>
        /// <param name="service">Retrieved service</param>
        /// <returns>True iff service cast is success</returns>
        private static bool TryGetServiceAs<TService, TImpl>(out TImpl service) where TService : class where TImpl : class, TService
        {
            // Looks the service up through GameServices, not ServiceLocator. The as-cast yields
            // null when nothing is registered or the registered object is another implementation,
            // and the method then returns false with service set to null.
            TService endpoint = GameServices.Get<TService>();
            service = endpoint as TImpl;
            return service != null;
        }
        #endregion
        
        /// <summary>
        /// Wraps a raw int status in a NetworkResponse via FromResult and passes it to
        /// ReceiveResponse. Used by every quiz *Result handler that carries only a status.
        /// </summary>
        private static void ReceiveResult<TService, TImpl>(int result)
            where TService : class
            where TImpl : MlnServiceBase, TService
        {
            ReceiveResponse<TService, TImpl, NetworkResponse>(NetworkResponse.FromResult(result));
        }
        
        /// <summary>
        /// Passes the response to the implementation's Receive when TryGetServiceAs finds it. If
        /// the service is missing or of another type, the response is dropped without a log and
        /// without a reply.
        /// </summary>
        private static void ReceiveResponse<TService, TImpl, TResponse>(TResponse response)
            where TService : class
            where TImpl : MlnServiceBase, TService
            where TResponse : NetworkResponse
        {
            TImpl service;
            if (TryGetServiceAs<TService, TImpl>(out service))
            {
                service.Receive(response);
            }
        }
        
        /// <summary>
        /// Variant with no reply: passes null as the send-back, so only the service call runs.
        /// </summary>
        private void SafeReceive<TService, TImpl>(Func<TImpl, NetworkResult> onReceive)
            where TService : class
            where TImpl : class, TService
        {
            this.SafeReceive<TService, TImpl>(onReceive, null);
        }

        /// <summary>
        /// Runs onReceive against the service, then sends its outcome back through onSendBack.
        /// result starts as FatalError, so the reply carries FatalError when the service is not
        /// found or onReceive throws. For example, a handler returning a normal NetworkResult sends
        /// that value as an int, while a thrown exception is logged and FatalError is sent instead.
        /// Exceptions from the reply are caught and logged separately, so neither step can
        /// propagate to the RPC dispatch.
        /// </summary>
        private void SafeReceive<TService, TImpl>(Func<TImpl, NetworkResult> onReceive, Action<int> onSendBack)
            where TService : class
            where TImpl : class, TService
        {
            NetworkResult result = NetworkResult.FatalError;
            try
            {
                TImpl service;
                if (MasterUnit.TryGetServiceAs<TService, TImpl>(out service))
                {
                    result = onReceive(service);
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

            // The reply runs even when the service was missing, so the peer still gets an answer.
            if (onSendBack != null)
            {
                try
                {
                    onSendBack((int)result);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Forwards the arguments to LogHelper.LogMethod2; each Send_ and Recv_ method starts by
        /// calling it with its own parameters.
        /// </summary>
        private void LogMethod(params object[] args)
        {
            LogHelper.LogMethod2(args);
        }

        #region MLN Client Endpoint Overrides

        /// <summary>
        /// Get list of service and implementation type needed for communication with MLN
        /// </summary>
        /// <returns>List of service mappings</returns>
        internal static List<ServiceMapping> GetServiceList()
        {
            // Pairs each service interface with the implementation whose Receive and On... methods
            // the Recv_ handlers call. TryGetServiceAs only succeeds when GameServices returns
            // these implementation types.
            return new List<ServiceMapping>
            {
                new ServiceMapping(typeof(IHandshakeService), typeof(HandshakeService)),
                new ServiceMapping(typeof(ITurnBasedQuizService), typeof(TurnBasedQuizService)),
            };
        }
        #endregion

        /// <summary>
        /// Starts an RPC connection through the base class, then checks once per frame whether it
        /// is confirmed. It yields null while waiting, throws WebException once
        /// NetworkSettings.TcpTimeout has elapsed, and on confirmation yields an EndpointConnection
        /// wrapping the connection ID as its final value.
        /// </summary>
        private IEnumerator ConnectImpl(int interfaceId, ulong remotePuid, ulong sendPuuid, ulong clientId)
        {
            Debug.Log(string.Format("[MLN:c]Connect to interface {0} on PU {1:x}", (INTFID)interfaceId, remotePuid));
            // base.Connect returns the connection ID at once; confirmation is only known later
            // through IsConfirmedRPC, hence the loop.
            ulong connection = base.Connect((uint)interfaceId, remotePuid, sendPuuid, clientId);
            // The timeout window starts after Connect returns, so the time spent inside Connect
            // does not count against it.
            Timeout timeout = Timeout.Set(Solnelix.Net.NetworkSettings.TcpTimeout);

            while (!timeout.IsTimeout)
            {
                // Checked before yielding, so a link already confirmed on the first pass finishes
                // without waiting a frame.
                if (base.IsConfirmedRPC(connection))
                {
                    break;
                }

                // Yielding null hands control back for a frame; without it the loop would spin and
                // block the thread until the timeout.
                yield return null;
            }

            // After the loop, a set timeout flag means the loop ended without a confirmed link, so
            // the coroutine fails with WebException naming the interface and connection ID.
            if (timeout.IsTimeout)
            {
                throw new WebException(string.Format("Connection to interface {0} timeout. Connection id: {1}", (INTFID)interfaceId, connection));
            }

            // The last yielded value is the result; callers receive the raw connection ID inside
            // EndpointConnection.
            yield return new EndpointConnection(connection);
        }
        #region ============4fe94404-d46f-46c6-bd95-3482b2830caf============
        /// <summary>
        /// Incoming handshake QueryConnect; only logged, with no reply from this method.
        /// </summary>
        public void Recv_QueryConnectHandshake(ulong addr,
                    ulong any_key) 
        {
            this.LogMethod(addr,any_key);
        } 
        #endregion
        
        #region ============cd946fd2-a45f-4a9f-a5e3-29978277ea68============
        /// <summary>
        /// Answer to this side's handshake QueryConnect; only logged.
        /// </summary>
        public void Recv_QueryConnectHandshakeResult(ulong addr,
                    byte num) 
        {
            this.LogMethod(addr,num);
        } 
        #endregion
        
        #region ============f1fce7cb-4d72-416a-8694-2f4be7538b22============
        /// <summary>
        /// Answers a handshake health check: it selects addr as the target through
        /// GetInterface_Handshake, then sends the header-only result on the same connection.
        /// </summary>
        public void Recv_QueryHealthCheckHandshake(ulong addr) 
        {
            this.LogMethod(addr);
            // Send back result
            this.GetInterface_Handshake(addr).Send_QueryHealthCheckHandshakeResult();
        } 
        #endregion
        
        #region ============bb0b3fe8-6ddd-45bb-9db7-f5287fd3b3dd============
        /// <summary>
        /// Answer to this side's handshake health check; only logged, with no state updated.
        /// </summary>
        public void Recv_QueryHealthCheckHandshakeResult(ulong addr) 
        {
            this.LogMethod(addr);
        } 
        #endregion
        
        #region ============f1f556d1-3fed-4c64-9bce-ec302ac683b0============
        /// <summary>
        /// Builds a RoomInfoResponse from the decoded result, PUID, room ID and ticket, and
        /// delivers it to HandshakeService. No reply is sent, and nothing happens if that service
        /// is not registered.
        /// </summary>
        public void Recv_FetchRoomInfoResult(ulong addr,
                    int result,
                    ulong gamePUID,
                    int roomId,
                    string ticket) 
        {
            this.LogMethod(addr,result,gamePUID,roomId,ticket);
            ReceiveResponse<IHandshakeService, HandshakeService, RoomInfoResponse>(new RoomInfoResponse(result, gamePUID, roomId, ticket));
        } 
        #endregion
        
        #region ============e21128d3-8a56-4357-be95-125039fad099============
        /// <summary>
        /// Incoming quiz QueryConnect; only logged.
        /// </summary>
        public void Recv_QueryConnectTurnBasedQuiz(ulong addr,
                    ulong any_key) 
        {
            this.LogMethod(addr,any_key);
        } 
        #endregion
        
        #region ============544a9be2-ee9c-40b9-9eb2-a082acac2c68============
        /// <summary>
        /// Answer to this side's quiz QueryConnect; only logged.
        /// </summary>
        public void Recv_QueryConnectTurnBasedQuizResult(ulong addr,
                    byte num) 
        {
            this.LogMethod(addr,num);
        } 
        #endregion
        
        #region ============27ea963b-3bc2-4895-91af-e24487a39e47============
        /// <summary>
        /// Quiz health check: it logs, reports the check to the lazily fetched MlnClient, then
        /// replies on the same connection. The report comes first, so a failure in GetClient or the
        /// report stops the reply from being sent.
        /// </summary>
        public void Recv_QueryHealthCheckTurnBasedQuiz(ulong addr) 
        {
            Debug.Log("MLN: Recv_QueryHealthCheckTurnBasedQuiz addr=0x" + addr.ToString("x") );
            this.LogMethod(addr);
            // GetClient resolves MlnClient from ServiceLocator on the first call and reuses the
            // cached instance after that.
            GetClient().ReportHeathCheck();
            // Send back result
            GetInterface_TurnBasedQuiz(addr).Send_QueryHealthCheckTurnBasedQuizResult();    
        } 
        #endregion
        
        #region ============fe77dc98-d24a-4e4e-9007-331cfe311aaa============
        /// <summary>
        /// Answer to this side's quiz health check; only logged.
        /// </summary>
        public void Recv_QueryHealthCheckTurnBasedQuizResult(ulong addr) 
        {
            Debug.Log("MLN: Recv_QueryHealthCheckTurnBasedQuizResult addr=0x" + addr.ToString("x") );
            this.LogMethod(addr);
        } 
        #endregion
        
        #region ============71ce5b99-d295-4414-82de-ec34fb47cfbf============
        /// <summary>
        /// Forwards the join status to TurnBasedQuizService as a NetworkResponse; no reply.
        /// </summary>
        public void Recv_JoinRoomResult(ulong addr,
                    int result) 
        {
            this.LogMethod(addr,result);
            ReceiveResult<ITurnBasedQuizService, TurnBasedQuizService>(result);
        } 
        #endregion
        
        #region ============356fa2b2-395f-4dd1-b9ae-6fa3e1167a9f============
        /// <summary>
        /// Passes the JSON to OnGameStarted and replies with Send_GameStartResult. The reply lambda
        /// calls GetInterface_TurnBasedQuiz only after the handler returns, so sends made inside
        /// the handler cannot leave the reply pointed at the wrong connection.
        /// </summary>
        public void Recv_GameStart(ulong addr,
                    string json) 
        {
            this.LogMethod(addr,json);
            SafeReceive<ITurnBasedQuizService, TurnBasedQuizService>(
                turnBasedQuiz => turnBasedQuiz.OnGameStarted(new GameStartedEventArgs(json)),
                result => GetInterface_TurnBasedQuiz(addr).Send_GameStartResult(result)
            );
        } 
        #endregion
        
        #region ============45caf980-7723-4db0-a3b9-235637d2e493============
        /// <summary>
        /// Passes the JSON to OnTurnStarted and answers with ShowQuizTypeResult on the same
        /// connection.
        /// </summary>
        public void Recv_ShowQuizType(ulong addr,
                    string json) 
        {
            this.LogMethod(addr,json);
            SafeReceive<ITurnBasedQuizService, TurnBasedQuizService>(
                turnBasedQuiz => turnBasedQuiz.OnTurnStarted(new TurnStartedEventArgs(json)),
                result => GetInterface_TurnBasedQuiz(addr).Send_ShowQuizTypeResult((int)result)
            );
        } 
        #endregion
        
        #region ============d181005a-fb90-42ae-b280-5999592d0231============
        /// <summary>
        /// Forwards the quiz-type choice status to the service; no reply.
        /// </summary>
        public void Recv_ChoseQuizTypeResult(ulong addr,
                    int result) 
        {
            this.LogMethod(addr,result);
            ReceiveResult<ITurnBasedQuizService, TurnBasedQuizService>(result);
        } 
        #endregion
        
        #region ============a3254c50-29e6-4e50-a1d8-c5b0678870b4============
        /// <summary>
        /// Starts the answering phase via OnBeginAnswering and answers with ShowQuizResult.
        /// </summary>
        public void Recv_ShowQuiz(ulong addr,
                    string json) 
        {
            this.LogMethod(addr,json);
            SafeReceive<ITurnBasedQuizService, TurnBasedQuizService>(
                turnBasedQuiz => turnBasedQuiz.OnBeginAnswering(new BeginAnsweringEventArgs(json)),
                result => GetInterface_TurnBasedQuiz(addr).Send_ShowQuizResult((int)result)
            );
        } 
        #endregion
        
        #region ============4fa400b7-5ae8-4769-8179-e89ac537d2e8============
        /// <summary>
        /// Forwards the answer status to the service; no reply.
        /// </summary>
        public void Recv_ChoseAnswerResult(ulong addr,
                    int result) 
        {
            this.LogMethod(addr,result);
            ReceiveResult<ITurnBasedQuizService, TurnBasedQuizService>(result);
        } 
        #endregion
        
        #region ============372fe5da-549c-4729-8226-1611a7442106============
        /// <summary>
        /// Passes the chosen index, user index and correct flag to OnAnswerChosen, then sends
        /// AnswerChosenResult back.
        /// </summary>
        public void Recv_AnswerChosen(ulong addr,
                    int index,
                    int userIndex,
                    int correct) 
        {
            this.LogMethod(addr,index,userIndex,correct);
            SafeReceive<ITurnBasedQuizService, TurnBasedQuizService>(
                turnBasedQuiz => turnBasedQuiz.OnAnswerChosen(new AnswerChosenEventArgs(index, userIndex, correct)),
                result => GetInterface_TurnBasedQuiz(addr).Send_AnswerChosenResult((int)result)
            );
        } 
        #endregion
        
        #region ============beaf2957-4922-4c83-8c8b-f13756a9e0b9============
        /// <summary>
        /// Passes correct and the JSON to OnTurnEnded and answers with QuizResultResult.
        /// </summary>
        public void Recv_QuizResult(ulong addr,
                    int correct,
                    string json) 
        {
            this.LogMethod(addr,correct,json);
            SafeReceive<ITurnBasedQuizService, TurnBasedQuizService>(
                turnBaseQuiz => turnBaseQuiz.OnTurnEnded(new TurnEndedEventArgs(correct, json)),
                result => GetInterface_TurnBasedQuiz(addr).Send_QuizResultResult((int)result)
            );
        } 
        #endregion
        
        #region ============558c4f40-e1d3-4587-ba4d-3e3d6674eb3f============
        /// <summary>
        /// Passes the JSON to OnTimeup and answers with TimeupResult.
        /// </summary>
        public void Recv_Timeup(ulong addr,
                    string json) 
        {
            this.LogMethod(addr,json);
            SafeReceive<ITurnBasedQuizService, TurnBasedQuizService>(
                turnBasedQuiz => turnBasedQuiz.OnTimeup(new TimeupEventArgs(json)),
                result => GetInterface_TurnBasedQuiz(addr).Send_TimeupResult((int)result)
            );
        } 
        #endregion
        
        #region ============7e45e7c8-b2bb-436c-95b7-c3caf4c79a28============
        /// <summary>
        /// A server Disconnect is only logged here; the service is not told and no reply is sent.
        /// </summary>
        public void Recv_Disconnect(ulong addr) 
        {
            this.LogMethod(addr);
        } 
        #endregion
        
        #region ============a5fee180-fef6-445b-8329-2a2a6204aa25============
        /// <summary>
        /// Forwards the chat status to the service; no reply.
        /// </summary>
        public void Recv_SendChatResult(ulong addr,
                    int result) 
        {
            this.LogMethod(addr,result);
            ReceiveResult<ITurnBasedQuizService, TurnBasedQuizService>(result);
        } 
        #endregion
        
        #region ============14cbb2bb-4c24-4e1b-bab6-b594d6e1e890============
        /// <summary>
        /// Hands the user index and message to OnBroadcastChat, then replies with
        /// BroadcastChatResult.
        /// </summary>
        public void Recv_BroadcastChat(ulong addr,
                    int userIndex,
                    string message) 
        {
            this.LogMethod(addr,userIndex,message);
            SafeReceive<ITurnBasedQuizService, TurnBasedQuizService>(
                turnBasedQuiz => turnBasedQuiz.OnBroadcastChat(new BroadcastChatEventArgs(userIndex, message)),
                result => GetInterface_TurnBasedQuiz(addr).Send_BroadcastChatResult((int)result)
            );
        } 
        #endregion
        
        #region ============501fcf84-3df4-4168-a10a-b21ab041016a============
        /// <summary>
        /// Builds a SkillInfoResponse from the status and remaining count, instead of using the
        /// plain-result path, and delivers it to the quiz service.
        /// </summary>
        public void Recv_UseSkillResult(ulong addr,
                    int result,
                    int restCount) 
        {
            this.LogMethod(addr,result,restCount);
            ReceiveResponse<ITurnBasedQuizService, TurnBasedQuizService, SkillInfoResponse>(new SkillInfoResponse(result, restCount));
        } 
        #endregion
        
        #region ============006687b5-9b73-415a-9327-4eadd4ecb6c9============
        /// <summary>
        /// Passes skill ID, user index and JSON to OnBroadcastSkill, then replies with
        /// BroadcastSkillResult.
        /// </summary>
        public void Recv_BroadcastSkill(ulong addr,
                    int skillId,
                    int userIndex,
                    string json) 
        {
            this.LogMethod(addr,skillId,userIndex,json);
            SafeReceive<ITurnBasedQuizService, TurnBasedQuizService>(
                turnBasedQuiz => turnBasedQuiz.OnBroadcastSkill(new BroadcastSkillEventArgs(skillId, userIndex, json)),
                result => GetInterface_TurnBasedQuiz(addr).Send_BroadcastSkillResult((int)result)
            );
        } 
        #endregion
        
        #region ============d9b828e4-ccfc-42e5-abb6-0faf25d7dd32============
        /// <summary>
        /// Passes the JSON to OnUpdatedGameState and answers with UpdateGameStateResult.
        /// </summary>
        public void Recv_UpdateGameState(ulong addr,
                    string json) 
        {
            this.LogMethod(addr,json);
            SafeReceive<ITurnBasedQuizService, TurnBasedQuizService>(
                turnBasedQuiz => turnBasedQuiz.OnUpdatedGameState(new UpdatedGameStateEventArgs(json)),
                result => GetInterface_TurnBasedQuiz(addr).Send_UpdateGameStateResult((int)result)
            );
        } 
        #endregion
        
        #region ============c7d448a0-b263-451e-a52a-bc73cb17a1a6============
        /// <summary>
        /// Calls OnPhaseTimeup with no arguments and answers with PhaseTimeupResult.
        /// </summary>
        public void Recv_PhaseTimeup(ulong addr) 
        {
            this.LogMethod(addr);
            SafeReceive<ITurnBasedQuizService, TurnBasedQuizService>(
                turnBasedQuiz => turnBasedQuiz.OnPhaseTimeup(),
                result => GetInterface_TurnBasedQuiz(addr).Send_PhaseTimeupResult((int)result)
            );
        } 
        #endregion
        
        #region ============4e6b0527-c541-4117-9a62-118fc423b258============
        /// <summary>
        /// Passes the user index and JSON to OnUserDisconnected and answers with
        /// UserDisconnectedResult.
        /// </summary>
        public void Recv_UserDisconnected(ulong addr,
                    int userIndex,
                    string json) 
        {
            this.LogMethod(addr,userIndex,json);
            SafeReceive<ITurnBasedQuizService, TurnBasedQuizService>(
                turnBasedQuiz => turnBasedQuiz.OnUserDisconnected(new UserDisconnectedEventArgs(userIndex, json)),
                result => GetInterface_TurnBasedQuiz(addr).Send_UserDisconnectedResult((int)result)
            );
        } 
        #endregion
        
        #region ============bb1a855b-3a63-4b09-9cee-dbd49bc1ba41============
        /// <summary>
        /// Calls OnFinalQuizCame and answers with FinalQuizResult.
        /// </summary>
        public void Recv_FinalQuiz(ulong addr) 
        {
            this.LogMethod(addr);
            SafeReceive<ITurnBasedQuizService, TurnBasedQuizService>(
                turnBasedQuiz => turnBasedQuiz.OnFinalQuizCame(),
                result => GetInterface_TurnBasedQuiz(addr).Send_FinalQuizResult((int)result)
            );    
        } 
        #endregion
        
        #region ============3e3d3083-48d9-4319-b0c0-42bbcb55a729============
        /// <summary>
        /// Forwards the ClientReady status to the service; no reply.
        /// </summary>
        public void Recv_ClientReadyResult(ulong addr,
                    int result) 
        {
            this.LogMethod(addr,result);
            ReceiveResult<ITurnBasedQuizService, TurnBasedQuizService>(result);
        } 
        #endregion
        
        #region ============eb64a3c3-c6af-4764-ad51-2f40099f52dd============
        /// <summary>
        /// Forwards the AppearLoby status to the service; no reply.
        /// </summary>
        public void Recv_AppearLobyResult(ulong addr,
                    int result) 
        {
            this.LogMethod(addr,result);
            ReceiveResult<ITurnBasedQuizService, TurnBasedQuizService>(result);
        } 
        #endregion
        
        #region ============058b3644-8715-41ad-95a2-db2c6bfdd16f============
        /// <summary>
        /// Passes the user index and JSON to OnBroadcastAppearLoby and answers with
        /// BroadcastAppearLobyResult.
        /// </summary>
        public void Recv_BroadcastAppearLoby(ulong addr,
                    int userIndex,
                    string json) 
        {
            this.LogMethod(addr,userIndex,json);
            SafeReceive<ITurnBasedQuizService, TurnBasedQuizService>(
                turnBasedQuiz => turnBasedQuiz.OnBroadcastAppearLoby(new BroadcastAppearLobyEventArgs(userIndex, json)),
                result => GetInterface_TurnBasedQuiz(addr).Send_BroadcastAppearLobyResult((int)result)
            );    
        } 
        #endregion
        
        #region ============62ad3f98-3fde-4958-982d-147b14d0a33a============
        /// <summary>
        /// Forwards the MoveLoby status to the service; no reply.
        /// </summary>
        public void Recv_MoveLobyResult(ulong addr,
                    int result) 
        {
            this.LogMethod(addr,result);
            ReceiveResult<ITurnBasedQuizService, TurnBasedQuizService>(result);
        } 
        #endregion
        
        #region ============d4fc4148-3396-49d9-9dbd-88794571140e============
        /// <summary>
        /// Passes the user index and JSON to OnBroadcastMoveLoby and answers with
        /// BroadcastMoveLobyResult.
        /// </summary>
        public void Recv_BroadcastMoveLoby(ulong addr,
                    int userIndex,
                    string json) 
        {
            this.LogMethod(addr,userIndex,json);
            SafeReceive<ITurnBasedQuizService, TurnBasedQuizService>(
                turnBasedQuiz => turnBasedQuiz.OnBroadcastMoveLoby(new BroadcastMoveLobyEventArgs(userIndex, json)),
                result => GetInterface_TurnBasedQuiz(addr).Send_BroadcastMoveLobyResult((int)result)
            );    
        } 
        #endregion
        
        #region ============982f24a7-a0b5-4d7e-aa92-980dd8e3db03============
        /// <summary>
        /// Forwards the ChooseCard status to the service; no reply.
        /// </summary>
        public void Recv_ChooseCardResult(ulong addr,
                    int result) 
        {
            this.LogMethod(addr,result);
            ReceiveResult<ITurnBasedQuizService, TurnBasedQuizService>(result);
        } 
        #endregion
        
        #region ============c056c29e-e0a6-4731-99fc-9bbf1c5d51ac============
        /// <summary>
        /// Passes all six ints and the JSON to OnBroadcastChooseCard, in the order they were
        /// decoded, then answers with BroadcastChooseCardResult.
        /// </summary>
        public void Recv_BroadcastChooseCard(ulong addr,
                    int userIndex,
                    int work1,
                    int work2,
                    int work3,
                    int work4,
                    int flg,
                    string json) 
        {
            this.LogMethod(addr,userIndex,work1,work2,work3,work4,flg,json);
            SafeReceive<ITurnBasedQuizService, TurnBasedQuizService>(
                turnBasedQuiz => turnBasedQuiz.OnBroadcastChooseCard(new BroadcastChooseCardEventArgs(userIndex, work1, work2, work3, work4, flg, json)),
                result => GetInterface_TurnBasedQuiz(addr).Send_BroadcastChooseCardResult((int)result)
            );
        } 
        #endregion
        
        #region ============15077840-91aa-44c5-8506-e76c14f75ea6============
        /// <summary>
        /// Passes the user index and JSON to OnBroadcastTurnUser and answers with
        /// BroadcastTurnUserResult.
        /// </summary>
        public void Recv_BroadcastTurnUser(ulong addr,
                    int userIndex,
                    string json) 
        {
            this.LogMethod(addr,userIndex,json);
            SafeReceive<ITurnBasedQuizService, TurnBasedQuizService>(
                turnBasedQuiz => turnBasedQuiz.OnBroadcastTurnUser(new BroadcastTurnUserEventArgs(userIndex, json)),
                result => GetInterface_TurnBasedQuiz(addr).Send_BroadcastTurnUserResult((int)result)
            );
        } 
        #endregion
        
        #region ============ce1f7808-3545-4748-87af-9cefdd569cce============
        /// <summary>
        /// Forwards the SendStateReady status to the service; no reply.
        /// </summary>
        public void Recv_SendStateReadyResult(ulong addr,
                    int result) 
        {
            this.LogMethod(addr,result);
            ReceiveResult<ITurnBasedQuizService, TurnBasedQuizService>(result);
        } 
        #endregion
        
        #region ============e8c920a4-0e64-4aa2-99ab-b865148e6302============
        /// <summary>
        /// Forwards the debug command status to the service; no reply.
        /// </summary>
        public void Recv_SendDebugCommandResult(ulong addr,
                    int result) 
        {
            this.LogMethod(addr,result);
            ReceiveResult<ITurnBasedQuizService, TurnBasedQuizService>(result);
        } 
        #endregion
        
        #region ============c9bcbefc-e81c-4995-bfdf-69285bbd4147============
        #region MyRegion
        /// <summary>
        /// Resolves MlnClient from ServiceLocator once and caches it in _client. Later calls return
        /// the cached object even if a different MlnClient is registered afterwards.
        /// </summary>
        private MlnClient GetClient()
        {
            if (this._client == null)
            {
                this._client = ServiceLocator.Current.GetInstance<MlnClient>();
            }

            return this._client;
        }
        #endregion
        #endregion
    }
}
