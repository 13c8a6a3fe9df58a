/*
 * Reads truck speed and distance from a state message and copies them onto LobbyRunnerData after
 * the common state is applied; a missing key copies 0.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Solnelix.MiniGames
{
	[JsonObject(MemberSerialization.OptIn)]
	public class LobbyRunnerStateData
		: CommonStateData<LobbyRunnerData>
	{
		// truck---------------
		[JsonProperty("truck_speed")]
		public float Speed { get; private set; }	// 速度

		[JsonProperty("truck_distance")]
		public float Distance { get; private set; }	// 距離

		public override void ApplyToDataContext(LobbyRunnerData data)
		{
			base.ApplyToDataContext(data);

			data.Speed = this.Speed;
			data.Distance = this.Distance;
		}
	}
}
