using System.Collections.Generic;
using System.Linq;
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class TipsData : IUnique<int>
	{
		public TipsData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("title")]
		public string title { get; private set; }

		[JsonProperty("caption")]
		public string caption { get; private set; }

		public static List<TipsData> GetTipsData()
		{
			return GameDb.From<TipsData>().OrderBy(t => t.Id).ToList();
		}
	}
}
