using Newtonsoft.Json;

namespace Solnelix.MiniGames
{
	[JsonObject(MemberSerialization.OptIn)]
	public class TruckRunnerStateData
		: CommonStateData<TruckRunnerData>
	{
		[JsonProperty("truck_speed")]
		public float Speed { get; private set; }	// 速度

		[JsonProperty("truck_distance")]
		public float Distance { get; private set; }	// 距離

		public override void ApplyToDataContext(TruckRunnerData data)
		{
			base.ApplyToDataContext(data);

			data.Speed = Speed;
			data.Distance = Distance;
		}
	}
}
