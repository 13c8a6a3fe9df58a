using System.Collections.Generic;
using System.Linq;
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class RatingData : IUnique<int>
	{
		public RatingData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("min_score")]
		public int MinScore { get; private set; }

		[JsonProperty("icon")]
		public string icon { get; private set; }

		public static RatingData GetRatingData(int score)
		{
			return GameDb.From<RatingData>().Where(r => r.MinScore <= score).OrderByDescending(r => r.MinScore).FirstOrDefault();
		}
	}
}
