using Newtonsoft.Json;

namespace Solnelix.Models
{
	/// <summary>
	/// The rewards of one draw of a gacha (a set draw gives several).
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class SetReward
	{
		public SetReward()
		{
		}

		[JsonProperty("rewards")]
		public Reward[] Rewards { get; private set; }
	}
}
