using Newtonsoft.Json;

namespace Solnelix.MiniGames
{
	[JsonObject(MemberSerialization.OptIn)]
	public class MagicalFireStateData
		: CommonStateData<MagicalFireData>
	{
		[JsonProperty("score")]
		public int Score { get; private set; }

		public override void ApplyToDataContext(MagicalFireData data)
		{
			base.ApplyToDataContext(data);

			data.Score = Score;
		}
	}
}
