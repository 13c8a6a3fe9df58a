using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class MissionResultMemberCollection
	{
		public MissionResultMemberCollection()
		{
		}

		[JsonProperty("self")]
		public MissionResultProfile Self { get; private set; }

		[JsonProperty("others")]
		private MissionResultProfile[] _others;

		public MissionResultProfile[] Others
		{
			get { return _others ?? new MissionResultProfile[0]; }
		}
	}
}
