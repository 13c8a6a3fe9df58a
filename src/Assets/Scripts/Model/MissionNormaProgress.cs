using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class MissionNormaProgress : IUnique<long>, IReplaceable<MissionNormaProgress>
	{
		[JsonProperty("mission_quota_id")]
		private int _normaId;

		public MissionNormaProgress()
		{
		}

		[JsonProperty("id")]
		public long Id { get; private set; }

		[JsonProperty("value")]
		public int CurrentValue { get; private set; }

		[JsonProperty("is_cleared")]
		private int _isCleared;

		public bool IsCleared
		{
			get { return _isCleared != 0; }
		}

		public NormaData Norma
		{
			get { return GameDb.From<NormaData>().Get(_normaId); }
		}

		public void Replace(MissionNormaProgress replacement)
		{
			_normaId = replacement._normaId;
			CurrentValue = replacement.CurrentValue;
			_isCleared = replacement._isCleared;
		}
	}
}
