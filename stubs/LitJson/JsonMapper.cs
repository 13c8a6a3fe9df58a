// Stand-in for LitJson.JsonMapper (LitJson library): maps JSON text to and from public fields and properties, via Newtonsoft.Json.
using Newtonsoft.Json;

namespace LitJson
{
	public class JsonMapper
	{
		public static T ToObject<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json);
		}

		public static string ToJson(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}
	}
}
