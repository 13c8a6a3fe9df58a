// Stand-in for the realtime server's game logic: the server's side of one match, read from a data file of messages
// (DATA/realtime/<game>.json, <game> being the room token up to its first ':', e.g. "lobby:1" -> lobby.json):
//   { "playerIndex": 0,
//     "each":  { "SendChat": [ { "type": "BroadcastChat", "userIndex": 0, "message": "${message}" } ] },
//     "steps": [ { "after": "ClientReady", "wait": 0, "send": [ { "type": "GameStart", "json": { ... } } ] }, ... ] }
// A message's "type" names a turn_based_quiz function and its other fields that function's arguments (MasterUnit's
// names); a JSON object or array in a string argument is sent as its JSON text; the string "${arg}" stands for that
// argument of the client call that triggered it, the player's own pick echoed (an int one less the turn count that the
// client adds to its picks, MiniGameMultiDefine.TurnRecvDataSet's ten-thousands). "each" is sent after every such call;
// the steps are played in order, each one after the client call that it names (and then "wait" client frames later);
// a step's other fields are values that call must carry (e.g. "index": -1, a submit), so a turn of picks in any number,
// each echoed by "each", goes on to its end at the pick that ends it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer.Realtime
{
	public sealed class MatchScript
	{
		public sealed class Message
		{
			public string Type;
			public int Due;
			public Func<string, object> Arg;
		}

		readonly JsonElement root;
		int nextStep;

		public string File { get; private set; }
		public int PlayerIndex { get; private set; }

		MatchScript(string file, JsonElement root)
		{
			File = file;
			this.root = root;
			JsonElement index;
			if (root.TryGetProperty("playerIndex", out index)) PlayerIndex = index.GetInt32();
		}

		// The script for a room token, or an empty one (the server then only answers the calls) when there is none.
		public static MatchScript For(string dataDir, string token)
		{
			var game = (token ?? "").Split(':')[0];
			var file = Path.Combine(dataDir, "realtime", game + ".json");
			if (game.Length == 0 || game.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || !System.IO.File.Exists(file))
			{
				return new MatchScript(null, JsonDocument.Parse("{}").RootElement);
			}
			return new MatchScript(file, JsonDocument.Parse(System.IO.File.ReadAllText(file)).RootElement);
		}

		// The messages that follow a client call, due at the given client frame.
		public List<Message> After(RpcCall call, int frame)
		{
			var messages = new List<Message>();
			JsonElement each, list, steps;
			if (root.TryGetProperty("each", out each) && each.TryGetProperty(call.Name, out list)) Add(messages, list, call, frame);
			if (root.TryGetProperty("steps", out steps) && nextStep < steps.GetArrayLength())
			{
				var step = steps[nextStep];
				if (step.GetProperty("after").GetString() == call.Name && Carries(step, call))
				{
					nextStep++;
					JsonElement wait, send;
					int due = frame + (step.TryGetProperty("wait", out wait) ? wait.GetInt32() : 0);
					if (step.TryGetProperty("send", out send)) Add(messages, send, call, due);
				}
			}
			return messages;
		}

		// the values a step names besides its call, wait and messages are all in the call
		static bool Carries(JsonElement step, RpcCall call)
		{
			foreach (var p in step.EnumerateObject())
			{
				object arg;
				if (p.Name == "after" || p.Name == "wait" || p.Name == "send") continue;
				if (!call.Args.TryGetValue(p.Name, out arg) || !Equals(Pick(arg), p.Value.GetInt64())) return false;
			}
			return true;
		}

		// a call's argument as the server passes it on: a pick less the turn count the client adds to it
		static object Pick(object arg)
		{
			return arg is int ? (object)((long)(int)arg % 10000) : arg;
		}

		static void Add(List<Message> messages, JsonElement list, RpcCall call, int due)
		{
			foreach (var m in list.EnumerateArray())
			{
				var message = m;
				messages.Add(new Message
				{
					Type = message.GetProperty("type").GetString(),
					Due = due,
					Arg = name =>
					{
						JsonElement v;
						return message.TryGetProperty(name, out v) ? Value(v, call) : null;
					},
				});
			}
		}

		static object Value(JsonElement v, RpcCall call)
		{
			switch (v.ValueKind)
			{
				case JsonValueKind.Number: return v.GetInt64();
				case JsonValueKind.True: return 1;
				case JsonValueKind.False: return 0;
				case JsonValueKind.String:
					var s = v.GetString();
					object arg;
					if (s.StartsWith("${") && s.EndsWith("}") && call.Args.TryGetValue(s.Substring(2, s.Length - 3), out arg)) return Pick(arg);
					return s;
				case JsonValueKind.Object:
				case JsonValueKind.Array: return JsonSerializer.Serialize(v);
				default: return null;
			}
		}
	}
}
