using Newtonsoft.Json;

namespace Solnelix.Models
{
	/// <summary>
	/// The options of a player's room (who may visit it).
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class MyRoomData
	{
		public MyRoomData()
		{
		}

		[JsonProperty("user_id")]
		public int User_Id { get; set; }

		[JsonProperty("security")]
		public int Security { get; set; }
	}
}
