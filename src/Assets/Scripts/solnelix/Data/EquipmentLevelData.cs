/*
 * Holds one row of the equipment experience table, keyed by level. The explicit IUnique<int>.Id
 * returns Level, so a lookup by id is a lookup by level number. Each of the three curve types has
 * a per-level requirement and a cumulative total.
 */
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class EquipmentLevelData : IUnique<int>
	{
		public EquipmentLevelData()
		{
		}

		int IUnique<int>.Id => Level;

		[JsonProperty("lv")]
		public int Level { get; private set; }

		[JsonProperty("need_exp_01")]
		public int Type1UpdateExperience { get; private set; }

		[JsonProperty("total_exp_01")]
		public int Type1TotalExperience { get; private set; }

		[JsonProperty("need_exp_02")]
		public int Type2UpdateExperience { get; private set; }

		[JsonProperty("total_exp_02")]
		public int Type2TotalExperience { get; private set; }

		[JsonProperty("need_exp_03")]
		public int Type3UpdateExperience { get; private set; }

		[JsonProperty("total_exp_03")]
		public int Type3TotalExperience { get; private set; }
	}
}
