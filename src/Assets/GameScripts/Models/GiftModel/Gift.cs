using System;
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class Gift
	{
		[JsonProperty("item_id")]
		public int _itemId;

		[JsonProperty("created_at")]
		private long _createdAt;

		public Gift()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("item_type")]
		public GameItemType ItemType { get; set; }

		[JsonProperty("amount")]
		public int Amount { get; private set; }

		[JsonProperty("message")]
		public string Message { get; private set; }

		public GiftSource Source { get; private set; }

		public DateTime ReceivedAt
		{
			get { return ServerTime.FromUnixTime(_createdAt); }
		}

		internal void SetSource(GiftSource source)
		{
			Source = source;
		}

		public TItemData GetItemDataAs<TItemData>() where TItemData : class, IUnique<int>
		{
			if (!GameDb.TableExists<TItemData>())
			{
				return null;
			}

			return GameDb.From<TItemData>().Get(_itemId);
		}
	}
}
