// Stand-in for the realtime (MLN) relay and game server of the multiplayer mini-games: a TCP listener on 127.0.0.1 (a
// free port) speaking the mln stand-in's framing (stubs/mln/SocketManager.cs): [int32 length][byte kind][body],
// little-endian; the client sends REGIST (1), DATA (3: ulong src, ulong dst, RPC packet) or POLL (4) and gets one BATCH
// (5) back for each, holding REGIST_OK (2: ulong sendPuuid, ulong clientId) and DATA frames. It confirms each RPC
// connection (QueryConnect -> QueryConnectResult), answers FetchRoomInfo with the game PU, room and ticket, answers
// each client call with its Result, sends a QueryHealthCheck every 30 client frames on the game connection (the client
// drops after 15 s without one), and plays the room's MatchScript. It logs the calls the client makes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer.Realtime
{
	public sealed class RealtimeServer : IDisposable
	{
		const byte REGIST = 1, REGIST_OK = 2, DATA = 3, BATCH = 5;
		const int HealthCheckFrames = 30;
		const ulong GamePuid = (16385UL << 32) | 1;

		readonly List<TcpClient> clients = new List<TcpClient>();
		TcpListener listener;
		string dataDir;
		int sessions;

		public int Port { get; private set; }

		public void Start(string dataDir)
		{
			this.dataDir = dataDir;
			listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			new Thread(Accept) { IsBackground = true, Name = "GameServer.Realtime" }.Start();
		}

		void Accept()
		{
			while (true)
			{
				TcpClient client;
				try { client = listener.AcceptTcpClient(); }
				catch (Exception) { return; }
				client.NoDelay = true;
				lock (clients) clients.Add(client);
				int id = Interlocked.Increment(ref sessions);
				new Thread(() => Serve(client, id)) { IsBackground = true, Name = "GameServer.Realtime#" + id }.Start();
			}
		}

		static void Log(int id, string text)
		{
			Console.WriteLine("[realtime] #" + id + " " + (text.Length > 300 ? text.Substring(0, 300) + "..." : text));
		}

		void Serve(TcpClient client, int id)
		{
			var stream = client.GetStream();
			ulong sendPuuid = 0x10000UL + (ulong)id, quizConnection = 0, quizRemote = 0;
			var script = MatchScript.For(dataDir, null);
			var pending = new List<MatchScript.Message>();
			int frames = 0, lastHealthCheck = 0;
			try
			{
				while (true)
				{
					byte kind;
					byte[] body;
					if (!ReadFrame(stream, out kind, out body)) break;
					frames++;
					var batch = new MemoryStream();
					Action<bool, ulong, ulong, string, Func<string, object>> send = (quiz, conid, remote, name, arg) =>
					{
						var packet = RpcCodec.Encode(quiz, name, conid, arg);
						var data = new byte[16 + packet.Length];
						BitConverter.GetBytes(remote).CopyTo(data, 0);
						BitConverter.GetBytes(sendPuuid).CopyTo(data, 8);
						packet.CopyTo(data, 16);
						WriteFrame(batch, DATA, data);
					};

					if (kind == REGIST)
					{
						var ok = new byte[16];
						BitConverter.GetBytes(sendPuuid).CopyTo(ok, 0);
						BitConverter.GetBytes((ulong)id).CopyTo(ok, 8);
						WriteFrame(batch, REGIST_OK, ok);
						Log(id, "<- REGIST pu " + BitConverter.ToUInt64(body, 0));
					}
					else if (kind == DATA)
					{
						ulong remote = BitConverter.ToUInt64(body, 8);
						var packet = new byte[body.Length - 16];
						Array.Copy(body, 16, packet, 0, packet.Length);
						var call = RpcCodec.Decode(packet);
						if (call == null) Log(id, "<- unknown packet of " + packet.Length + " bytes");
						else
						{
							if (call.Name != "QueryHealthCheckResult") Log(id, "<- " + (call.Quiz ? "" : "handshake.") + call);
							if (call.Quiz && call.Name == "QueryConnect")
							{
								quizConnection = call.Connection;
								quizRemote = remote;
							}
							if (call.Name == "FetchRoomInfo")
							{
								script = MatchScript.For(dataDir, (string)call.Args["token"]);
								pending.Clear();
								Log(id, "room " + id + ", match data " + (script.File ?? "(none)"));
								send(false, call.Connection, remote, "FetchRoomInfoResult", a =>
									a == "puid" ? GamePuid : a == "roomId" ? id : a == "ticket" ? (object)("ticket-" + id) : null);
							}
							else if (HasResult(call))
							{
								send(call.Quiz, call.Connection, remote, call.Name + "Result", a => null);
							}
							if (call.Quiz) pending.AddRange(script.After(call, frames));
						}
					}

					foreach (var m in pending.ToArray())
					{
						if (m.Due > frames || quizConnection == 0) continue;
						pending.Remove(m);
						Log(id, "-> " + m.Type + Describe(m));
						send(true, quizConnection, quizRemote, m.Type, m.Arg);
					}
					if (quizConnection != 0 && frames - lastHealthCheck >= HealthCheckFrames)
					{
						lastHealthCheck = frames;
						send(true, quizConnection, quizRemote, "QueryHealthCheck", a => null);
					}
					WriteFrame(stream, BATCH, batch.ToArray());
				}
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
			catch (Exception e) { Log(id, "error: " + e); }
			Log(id, "closed");
			lock (clients) clients.Remove(client);
			client.Close();
		}

		static bool HasResult(RpcCall call)
		{
			if (call.Name.EndsWith("Result")) return false;
			try { RpcCodec.TypeOf(call.Quiz, call.Name + "Result"); return true; }
			catch (ArgumentException) { return false; }
		}

		static string Describe(MatchScript.Message m)
		{
			var text = "";
			foreach (var name in new[] { "index", "userIndex", "correct", "skillId", "work1", "flg", "message", "json" })
			{
				var v = m.Arg(name);
				if (v != null) text += " " + name + "=" + v;
			}
			return text;
		}

		static bool ReadFrame(Stream stream, out byte kind, out byte[] body)
		{
			kind = 0;
			body = null;
			var head = ReadExactly(stream, 5);
			if (head == null) return false;
			kind = head[4];
			body = ReadExactly(stream, BitConverter.ToInt32(head, 0) - 1);
			return body != null;
		}

		static byte[] ReadExactly(Stream stream, int count)
		{
			var buffer = new byte[count];
			for (int read = 0; read < count;)
			{
				int n = stream.Read(buffer, read, count - read);
				if (n <= 0) return null;
				read += n;
			}
			return buffer;
		}

		static void WriteFrame(Stream stream, byte kind, byte[] body)
		{
			var frame = new byte[5 + body.Length];
			BitConverter.GetBytes(1 + body.Length).CopyTo(frame, 0);
			frame[4] = kind;
			body.CopyTo(frame, 5);
			stream.Write(frame, 0, frame.Length);
		}

		public void Stop()
		{
			if (listener == null) return;
			listener.Stop();
			listener = null;
			lock (clients) foreach (var c in clients.ToArray()) c.Close();
		}

		public void Dispose()
		{
			Stop();
		}
	}
}
