using System.Collections.Generic;
using System.Linq;
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class StoryFlagData : IUnique<int>
	{
		public StoryFlagData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("story_id")]
		public int story_id { get; private set; }

		[JsonProperty("page")]
		public int page { get; private set; }

		[JsonProperty("npc_id")]
		public int npc_id { get; private set; }

		[JsonProperty("picture")]
		public string picture { get; private set; }

		[JsonProperty("caption")]
		public string caption { get; private set; }

		[JsonProperty("transfer")]
		public int transfer { get; private set; }

		public static List<StoryFlagData> GetStoryData(int storyId)
		{
			return GameDb.From<StoryFlagData>().Where(s => s.story_id == storyId).OrderBy(s => s.page).ToList();
		}
	}
}
