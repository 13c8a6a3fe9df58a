// Stand-in for mln.SocketManager (mln realtime library): owns the relay TCP sockets and pumps them once a frame.
// Wire format (shared with the game-server stand-in, stubs/GameServer/Realtime): frames of [int32 length][byte kind][body],
// little-endian. Client to server: 1 REGIST (ulong puid), 3 DATA (ulong src, ulong dst, RPC packet), 4 POLL. The server
// answers every client frame with one 5 BATCH, whose body is a run of frames: 2 REGIST_OK (ulong sendPuuid, ulong clientId)
// or 3 DATA. A frame's pump reads the answers to what was sent before it (sending a POLL when nothing was), so the
// server's messages arrive on frame boundaries, in order, whatever the speed of the game clock.
using System.Collections.Generic;

namespace mln
{
	public class SocketManager
	{
		readonly List<TcpSocket> m_Sockets = new List<TcpSocket>();

		public LibMln.ServiceResult Initialize()
		{
			return LibMln.ServiceResult.SUCCESS;
		}

		internal void Add(TcpSocket socket)
		{
			m_Sockets.Add(socket);
		}

		public void Update()
		{
			foreach (var socket in m_Sockets.ToArray()) socket.Pump();
		}

		public void DestroySocket(TcpSocket socket)
		{
			if (socket == null) return;
			socket.Close();
			m_Sockets.Remove(socket);
		}
	}
}
