using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class ItemTypeData : IUnique<int>
	{
		public ItemTypeData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("name")]
		public string name { get; private set; }

		[JsonProperty("icon")]
		public string icon { get; private set; }

		public static ItemTypeData GetItemData(int itemType)
		{
			return GameDb.From<ItemTypeData>().Get(itemType);
		}

		public static void SetItemIcon(UISprite sprite, GameItemType itemType)
		{
			var data = GetItemData((int)itemType);
			if (sprite != null && data != null)
			{
				sprite.spriteName = data.icon;
			}
		}

		// The amount of the item the player holds; `paid` counts only paid diamonds.
		public static int GetItemNum(GameItemType itemType, bool paid)
		{
			var info = ProfileModel.Instance.CurrentPlayer.BasicInfo;
			switch (itemType)
			{
				case GameItemType.Coin: return info.Coin;
				case GameItemType.Diamond: return paid ? info.PaidDiamond : info.TotalDiamond;
				case GameItemType.FriendPoint: return info.FriendPoint;
				case GameItemType.SkillRecovertyItem: return info.SkillPotionCount;
				default: return 0;
			}
		}
	}
}
