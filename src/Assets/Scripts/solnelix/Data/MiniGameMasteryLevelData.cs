using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class MiniGameMasteryLevelData : IUnique<int>
	{
		public MiniGameMasteryLevelData()
		{
		}

		int IUnique<int>.Id
		{
			get { return Level; }
		}

		[JsonProperty("lv")]
		public int Level { get; private set; }

		[JsonProperty("total_exp")]
		public int TotalExperience { get; private set; }
	}
}
