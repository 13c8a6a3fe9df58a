// Stand-in for mln.RPCBasePU (mln realtime library): a process unit that opens RPC connections to interfaces of remote
// PUs and sends and receives RPC packets on them. A connection is confirmed when the remote answers its QueryConnect
// (function type 0) with QueryConnectResult (type 1); packets carry the connection id as their source address.
using System.Collections.Generic;

namespace mln
{
	public class RPCBasePU : ProcessUnit
	{
		const uint QUERY_CONNECT_RESULT = 1;

		sealed class Connection { public uint Interface; public ulong RemotePuid; }

		readonly Dictionary<ulong, Connection> m_Connections = new Dictionary<ulong, Connection>();
		readonly HashSet<ulong> m_Confirmed = new HashSet<ulong>();
		ulong m_NextConnection = 1;
		ulong m_SendConnection;

		public ulong Connect(uint interfaceId, ulong remotePuid, ulong sendPuuid, ulong clientId)
		{
			ulong id = m_NextConnection++;
			m_Connections.Add(id, new Connection { Interface = interfaceId, RemotePuid = remotePuid });
			RPC_ConnectRequestBase(id, interfaceId, clientId, false);
			return id;
		}

		public bool IsConfirmedRPC(ulong connectionId)
		{
			return m_Confirmed.Contains(connectionId);
		}

		public void ResolveSendID(ulong connectionId)
		{
			m_SendConnection = connectionId;
		}

		public void ClearSendID()
		{
			m_SendConnection = 0;
		}

		public void GetSendID(ref ulong senderPuuid, ref ulong destinationPuuid, ref ulong localAddress)
		{
			Connection connection;
			if (Relay == null || !m_Connections.TryGetValue(m_SendConnection, out connection))
			{
				senderPuuid = ProcessUnitManager.INVALID_PUUID;
				return;
			}
			senderPuuid = Relay.SendPUUID;
			destinationPuuid = connection.RemotePuid;
			localAddress = m_SendConnection;
		}

		public void RPCSendPUBase(EndianStream stream, ulong senderPuuid, ulong destinationPuuid)
		{
			Relay.Send(senderPuuid, destinationPuuid, stream.ToArray());
		}

		public virtual uint RPC_ConnectRequestBase(ulong rpcid, uint intf_id, ulong any_key, bool bReturn)
		{
			return 0;
		}

		public virtual uint RPC_RecvBase(EndianStream es, uint type, uint intf, ushort sz, ulong conid)
		{
			return 0;
		}

		internal override void Receive(ulong sourcePuid, byte[] packet)
		{
			var stream = new EndianStream(packet, EndianStream.STREAM_ENDIAN.LITTLE_ENDIAN);
			var header = new PACKET_HEADER();
			header.get(stream);
			ulong conid = header.sadr;
			if (!m_Connections.ContainsKey(conid))
			{
				Utility.MLN_TRACE_LOG("packet for unknown connection " + conid);
				return;
			}
			if (header.type == QUERY_CONNECT_RESULT) m_Confirmed.Add(conid);
			RPC_RecvBase(stream, header.type, (uint)header.dadr, header.size, conid);
		}
	}
}
