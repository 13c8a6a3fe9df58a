using Newtonsoft.Json;

namespace Solnelix.MiniGames
{
	/// <summary>
	/// ロビーで送受信する位置（JSON）
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class Vec3Mini
	{
		[JsonProperty("x")]
		public float x;

		[JsonProperty("y")]
		public float y;

		[JsonProperty("z")]
		public float z;

		public Vec3Mini()
		{
		}

		public Vec3Mini(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}
}
