// Stand-in for the realtime (MLN) server's RPC layer: packs and unpacks the packets of the handshake and turn_based_quiz
// interfaces as the client's MasterUnit (src/Assets/BrimeRo) writes and reads them: a little-endian header (uint32 type,
// uint64 destination interface, uint64 source address = connection id, uint16 body size), then the arguments in order:
// int32, uint64, byte, or a string as a uint32 byte count and its UTF-8 bytes. Client -> server on S2M_handshake (3)
// and S2M_turn_based_quiz (4); server -> client on M2S_handshake (1) and M2S_turn_based_quiz (2).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GameServer.Realtime
{
	public sealed class RpcCall
	{
		public bool Quiz;
		public string Name;
		public ulong Connection;
		public readonly Dictionary<string, object> Args = new Dictionary<string, object>();

		public override string ToString()
		{
			var parts = new List<string>();
			foreach (var a in Args) parts.Add(a.Key + "=" + a.Value);
			return Name + "(" + string.Join(", ", parts) + ")";
		}
	}

	public static class RpcCodec
	{
		public const uint M2S_handshake = 1, M2S_turn_based_quiz = 2, S2M_handshake = 3, S2M_turn_based_quiz = 4;

		// Each function: its type number is its index; its arguments as "kind:name" (i int32, l uint64, b byte, s string).
		static readonly string[] Handshake =
		{
			"QueryConnect l:any_key", "QueryConnectResult b:num", "QueryHealthCheck", "QueryHealthCheckResult",
			"FetchRoomInfo i:version s:token", "FetchRoomInfoResult i:result l:puid i:roomId s:ticket",
		};

		static readonly string[] Quiz =
		{
			"QueryConnect l:any_key", "QueryConnectResult b:num", "QueryHealthCheck", "QueryHealthCheckResult",
			"JoinRoom i:version i:roomId s:ticket", "JoinRoomResult i:result",
			"GameStart s:json", "GameStartResult i:result", "ShowQuizType s:json", "ShowQuizTypeResult i:result",
			"ChoseQuizType i:index", "ChoseQuizTypeResult i:result", "ShowQuiz s:json", "ShowQuizResult i:result",
			"ChoseAnswer i:index", "ChoseAnswerResult i:result",
			"AnswerChosen i:index i:userIndex i:correct", "AnswerChosenResult i:result",
			"QuizResult i:correct s:json", "QuizResultResult i:result", "Timeup s:json", "TimeupResult i:result",
			"Disconnect", "SendChat s:message", "SendChatResult i:result",
			"BroadcastChat i:userIndex s:message", "BroadcastChatResult i:result",
			"UseSkill i:skillIndex", "UseSkillResult i:result i:restCount",
			"BroadcastSkill i:skillId i:userIndex s:json", "BroadcastSkillResult i:result",
			"UpdateGameState s:json", "UpdateGameStateResult i:result", "PhaseTimeup", "PhaseTimeupResult i:result",
			"UserDisconnected i:userIndex s:json", "UserDisconnectedResult i:result", "FinalQuiz", "FinalQuizResult i:result",
			"ClientReady", "ClientReadyResult i:result", "ClientDisconnect",
			"AppearLoby s:json", "AppearLobyResult i:result",
			"BroadcastAppearLoby i:userIndex s:json", "BroadcastAppearLobyResult i:result",
			"MoveLoby s:json", "MoveLobyResult i:result",
			"BroadcastMoveLoby i:userIndex s:json", "BroadcastMoveLobyResult i:result",
			"ChooseCard i:work1 i:work2 i:work3 i:work4", "ChooseCardResult i:result",
			"BroadcastChooseCard i:userIndex i:work1 i:work2 i:work3 i:work4 i:flg s:json", "BroadcastChooseCardResult i:result",
			"BroadcastTurnUser i:userIndex s:json", "BroadcastTurnUserResult i:result",
			"SendStateReady", "SendStateReadyResult i:result", "SendDebugCommand", "SendDebugCommandResult i:result",
		};

		static string[] Table(bool quiz) { return quiz ? Quiz : Handshake; }

		static string[] Fields(string entry)
		{
			var parts = entry.Split(' ');
			var fields = new string[parts.Length - 1];
			Array.Copy(parts, 1, fields, 0, fields.Length);
			return fields;
		}

		static string NameOf(string entry) { return entry.Split(' ')[0]; }

		public static int TypeOf(bool quiz, string name)
		{
			var table = Table(quiz);
			for (int i = 0; i < table.Length; i++) if (NameOf(table[i]) == name) return i;
			throw new ArgumentException("realtime: no function " + name + " on the " + (quiz ? "turn_based_quiz" : "handshake") + " interface");
		}

		// Reads one client packet (header and arguments); null when its interface or type is unknown.
		public static RpcCall Decode(byte[] packet)
		{
			var r = new BinaryReader(new MemoryStream(packet));
			uint type = r.ReadUInt32();
			ulong intf = r.ReadUInt64();
			ulong conid = r.ReadUInt64();
			r.ReadUInt16();
			if (intf != S2M_handshake && intf != S2M_turn_based_quiz) return null;
			var call = new RpcCall { Quiz = intf == S2M_turn_based_quiz, Connection = conid };
			var table = Table(call.Quiz);
			if (type >= table.Length) return null;
			call.Name = NameOf(table[type]);
			foreach (var field in Fields(table[type]))
			{
				string name = field.Substring(2);
				switch (field[0])
				{
					case 'i': call.Args[name] = r.ReadInt32(); break;
					case 'l': call.Args[name] = r.ReadUInt64(); break;
					case 'b': call.Args[name] = r.ReadByte(); break;
					default: call.Args[name] = Encoding.UTF8.GetString(r.ReadBytes((int)r.ReadUInt32())); break;
				}
			}
			return call;
		}

		// Packs one server packet for the client's connection; a missing argument is 0 or "".
		public static byte[] Encode(bool quiz, string name, ulong conid, Func<string, object> arg)
		{
			var body = new MemoryStream();
			var w = new BinaryWriter(body);
			foreach (var field in Fields(Table(quiz)[TypeOf(quiz, name)]))
			{
				object v = arg(field.Substring(2));
				switch (field[0])
				{
					case 'i': w.Write(Convert.ToInt32(v ?? 0)); break;
					case 'l': w.Write(Convert.ToUInt64(v ?? 0)); break;
					case 'b': w.Write(Convert.ToByte(v ?? 0)); break;
					default:
						var bytes = Encoding.UTF8.GetBytes(Convert.ToString(v) ?? "");
						w.Write((uint)bytes.Length);
						w.Write(bytes);
						break;
				}
			}
			var packet = new MemoryStream();
			var h = new BinaryWriter(packet);
			h.Write((uint)TypeOf(quiz, name));
			h.Write((ulong)(quiz ? M2S_turn_based_quiz : M2S_handshake));
			h.Write(conid);
			h.Write((ushort)body.Length);
			h.Write(body.ToArray());
			return packet.ToArray();
		}
	}
}
