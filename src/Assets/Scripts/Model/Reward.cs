using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	/// <summary>
	/// A reward the player received: the item type, the id of the item (user item or master row) and the amount.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class Reward
	{
		[JsonProperty("item_id")]
		private int _itemId;

		public Reward()
		{
		}

		[JsonProperty("item_type")]
		public GameItemType ItemType { get; private set; }

		[JsonProperty("amount")]
		public int Amount { get; private set; }

		public TItem GetItemAs<TItem>() where TItem : class, IUnique<int>
		{
			if (!GameDb.TableExists<TItem>())
			{
				return null;
			}

			return GameDb.From<TItem>().Get(_itemId);
		}
	}
}
