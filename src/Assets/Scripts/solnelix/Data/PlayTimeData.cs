using System.Collections.Generic;
using System.Linq;
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class PlayTimeData : IUnique<int>
	{
		public PlayTimeData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("icon")]
		public string icon { get; private set; }

		[JsonProperty("name")]
		public string name { get; private set; }

		public static List<PlayTimeData> GetAvailableMarks()
		{
			return GameDb.From<PlayTimeData>().OrderBy(p => p.Id).ToList();
		}
	}
}
