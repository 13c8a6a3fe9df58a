using System.Collections.Generic;
using System.Linq;
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class MissionData : IUnique<int>
	{
		[JsonProperty("mission_group_id")]
		private int _classId;
		[JsonProperty("start_at")]
		private long _startAt;
		[JsonProperty("end_at")]
		private long _endAt;
		[JsonProperty("discount_id")]
		private int _discountId;

		public MissionData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("name")]
		public string Name { get; private set; }

		[JsonProperty("mini_game_id")]
		public MiniGameType MiniGameType { get; private set; }

		[JsonProperty("override_mission_id")]
		public int OverrideMissionId { get; private set; }

		[JsonProperty("asset_bundle")]
		public string AssetBundleName { get; private set; }

		[JsonProperty("stamina")]
		private int _requiredStamina;

		[JsonProperty("max_player")]
		public int MaxPlayer { get; private set; }

		public ClassData Class
		{
			get { return GameDb.From<ClassData>().Get(_classId); }
		}

		public bool WithinTimeWindow
		{
			get { return TimeWindowValidator.WithinTimeWindow(_startAt, _endAt); }
		}

		StaminaDiscountData Discount
		{
			get
			{
				if (_discountId == 0) return null;
				var discount = GameDb.From<StaminaDiscountData>().Get(_discountId);
				return discount != null && discount.WithinTimeWindow ? discount : null;
			}
		}

		public bool HasDiscount
		{
			get { return Discount != null; }
		}

		public int RequiredStamina
		{
			get
			{
				var discount = Discount;
				return discount == null ? _requiredStamina : discount.Apply(_requiredStamina);
			}
		}

		public IList<NormaData> GetNorma()
		{
			return GameDb.From<NormaData>().Where(n => n.GroupId == Id && n.WithinTimeWindow).OrderBy(n => n.Priority).ToList();
		}
	}
}
