/*
 * Maps a JSON record that pairs an integer Id with a string value. Only these two marked members
 * are serialized.
 */
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class CircleHistoryData : IUnique<int>
	{
		public CircleHistoryData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }
		
		[JsonProperty("value")]
		public string value { get; private set; }

	}
}
