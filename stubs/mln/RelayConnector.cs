// Stand-in for mln.RelayConnector (mln realtime library): connects to the relay server over TCP, registers the client's
// process unit (the relay gives it the PU id to send as and a client id) and carries RPC packets between PUs.
using System;
using System.IO;

namespace mln
{
	public class RelayConnector
	{
		SocketManager m_Sockets;
		TcpSocket m_Socket;
		ProcessUnit m_Unit;
		static int s_NextSocketId = 1;

		public RelayConnector(bool isClient)
		{
			SendPUUID = ProcessUnitManager.INVALID_PUUID;
		}

		public ulong SendPUUID { get; private set; }
		public ulong ClientID { get; private set; }
		public int SocketID { get { return m_Socket != null ? m_Socket.Id : 0; } }

		public void SetDirectMode(bool direct) { }

		public void SetSocketManager(SocketManager sockets)
		{
			m_Sockets = sockets;
		}

		public void SetProcessUnit(ProcessUnit unit)
		{
			m_Unit = unit;
		}

		public bool IsEndSetup()
		{
			return m_Socket != null && m_Socket.IsOpen;
		}

		public void Setup(int port, string address)
		{
			SendPUUID = ProcessUnitManager.INVALID_PUUID;
			try
			{
				m_Socket = new TcpSocket(s_NextSocketId++, address, port, OnFrame);
				m_Sockets.Add(m_Socket);
			}
			catch (Exception e)
			{
				Utility.MLN_TRACE_LOG("relay setup failed " + address + ":" + port + ": " + e.Message);
				m_Socket = null;
			}
		}

		public void RegistRequestProcessUnit()
		{
			if (m_Unit == null || m_Socket == null) return;
			m_Socket.Send(TcpSocket.REGIST, BitConverter.GetBytes(m_Unit.PUID));
		}

		public TcpSocket GetSocketFromId(int socketId)
		{
			return m_Socket != null && m_Socket.Id == socketId ? m_Socket : null;
		}

		internal void Send(ulong senderPuuid, ulong destinationPuuid, byte[] packet)
		{
			if (m_Socket == null) return;
			var body = new byte[16 + packet.Length];
			BitConverter.GetBytes(senderPuuid).CopyTo(body, 0);
			BitConverter.GetBytes(destinationPuuid).CopyTo(body, 8);
			packet.CopyTo(body, 16);
			m_Socket.Send(TcpSocket.DATA, body);
		}

		void OnFrame(byte kind, byte[] body)
		{
			if (kind == TcpSocket.REGIST_OK)
			{
				SendPUUID = BitConverter.ToUInt64(body, 0);
				ClientID = BitConverter.ToUInt64(body, 8);
			}
			else if (kind == TcpSocket.DATA && m_Unit != null)
			{
				var packet = new byte[body.Length - 16];
				Array.Copy(body, 16, packet, 0, packet.Length);
				m_Unit.Receive(BitConverter.ToUInt64(body, 0), packet);
			}
		}
	}
}
