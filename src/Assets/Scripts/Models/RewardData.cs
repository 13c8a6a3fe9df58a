using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class RewardData
	{
		public RewardData()
		{
		}

		[JsonProperty("item_type")]
		public GameItemType ItemType { get; set; }

		[JsonProperty("item_id")]
		public int ItemId { get; set; }

		[JsonProperty("amount")]
		public int Amount { get; set; }

		public TItemData GetItemData<TItemData>() where TItemData : class, IUnique<int>
		{
			if (!GameDb.TableExists<TItemData>())
			{
				return null;
			}

			return GameDb.From<TItemData>().Get(ItemId);
		}
	}
}
