// Stand-in for the mln library's relay socket: one TCP connection to the relay, framed as SocketManager describes.
using System;
using System.IO;
using System.Net.Sockets;

namespace mln
{
	public class TcpSocket
	{
		public const byte REGIST = 1, REGIST_OK = 2, DATA = 3, POLL = 4, BATCH = 5;
		const int TIMEOUT_MS = 5000;

		readonly TcpClient m_Client;
		readonly NetworkStream m_Stream;
		readonly Action<byte, byte[]> m_OnFrame;
		int m_Outstanding;
		bool m_SentThisFrame;

		public int Id { get; private set; }
		public bool IsOpen { get; private set; }

		internal TcpSocket(int id, string address, int port, Action<byte, byte[]> onFrame)
		{
			Id = id;
			m_OnFrame = onFrame;
			m_Client = new TcpClient { NoDelay = true, ReceiveTimeout = TIMEOUT_MS, SendTimeout = TIMEOUT_MS };
			if (!m_Client.ConnectAsync(address, port).Wait(TIMEOUT_MS)) throw new IOException("mln: connect timeout " + address + ":" + port);
			m_Stream = m_Client.GetStream();
			IsOpen = true;
		}

		internal void Send(byte kind, byte[] body)
		{
			if (!IsOpen) return;
			var frame = new byte[5 + body.Length];
			BitConverter.GetBytes(1 + body.Length).CopyTo(frame, 0);
			frame[4] = kind;
			body.CopyTo(frame, 5);
			try { m_Stream.Write(frame, 0, frame.Length); m_Outstanding++; m_SentThisFrame = true; }
			catch (Exception e) { Fail(e); }
		}

		internal void Pump()
		{
			if (!IsOpen) return;
			if (!m_SentThisFrame && m_Outstanding == 0) Send(POLL, new byte[0]);
			m_SentThisFrame = false;
			int answers = m_Outstanding;
			for (int i = 0; i < answers && IsOpen; i++)
			{
				byte kind;
				byte[] body;
				try { ReadFrame(m_Stream, out kind, out body); }
				catch (Exception e) { Fail(e); return; }
				m_Outstanding--;
				if (kind != BATCH) continue;
				using (var batch = new MemoryStream(body))
				{
					while (batch.Position < batch.Length)
					{
						byte innerKind;
						byte[] inner;
						ReadFrame(batch, out innerKind, out inner);
						m_OnFrame(innerKind, inner);
					}
				}
			}
		}

		static void ReadFrame(Stream stream, out byte kind, out byte[] body)
		{
			var length = BitConverter.ToInt32(ReadExactly(stream, 4), 0);
			var rest = ReadExactly(stream, length);
			kind = rest[0];
			body = new byte[length - 1];
			Array.Copy(rest, 1, body, 0, body.Length);
		}

		static byte[] ReadExactly(Stream stream, int count)
		{
			var buffer = new byte[count];
			int read = 0;
			while (read < count)
			{
				int n = stream.Read(buffer, read, count - read);
				if (n <= 0) throw new IOException("mln: connection closed");
				read += n;
			}
			return buffer;
		}

		void Fail(Exception e)
		{
			Utility.MLN_TRACE_LOG("socket " + Id + " lost: " + e.Message);
			Close();
		}

		internal void Close()
		{
			if (!IsOpen) return;
			IsOpen = false;
			m_Client.Close();
		}
	}
}
