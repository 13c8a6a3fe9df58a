// Stand-in for MiniJSON (Calvin Rien's MiniJSON.Json, carried as source): JSON text to and from
// Dictionary<string, object> / List<object> / string / long / double / bool / null, via Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try {
				using (var r = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
					return ToPlain(JToken.ReadFrom(r));
			}
			catch (JsonException) { return null; }
		}

		public static string Serialize(object obj) { return JsonConvert.SerializeObject(obj); }

		static object ToPlain(JToken t)
		{
			switch (t.Type) {
			case JTokenType.Object: return ((JObject)t).Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
			case JTokenType.Array: return t.Select(ToPlain).ToList();
			case JTokenType.Integer: return t.Value<long>();
			case JTokenType.Float: return t.Value<double>();
			case JTokenType.Boolean: return t.Value<bool>();
			case JTokenType.Null: case JTokenType.Undefined: return null;
			default: return t.ToString();
			}
		}
	}
}
