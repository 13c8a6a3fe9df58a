using Beltelio;
using Beltelio.Data;
using Newtonsoft.Json;
using UnityEngine;

namespace Solnelix.Models {
[JsonObject (MemberSerialization.OptIn)]
public class PaintCompletionRewardData : IUnique<int> {
	[JsonProperty ("paint_id")]
	private int _paintId;

	[JsonProperty ("item_id")]
	private int _itemId;

	[JsonProperty ("id")]
	public int Id { get; private set; }

	public PaintData PaintData { get {
			// Looked up again on each access rather than cached.
			return GameDb.From<PaintData> ().Get (_paintId);
		}
	}

	[JsonProperty ("count")] // how many times the user needs to complete the above Paint at Necoboard to get this reward
	public int RewardRound { get; private set; }

	// the three fields below are the reward itself for completing above mentioned Paint for RewardRound/RewardRound+1/..(repeatable)
	[JsonProperty ("item_type")]
	public GameItemType ItemType { get; private set; }

	[JsonProperty ("item_para")]
	public int ItemParameter { get; private set; }

	[JsonProperty ("amount")]
	public int Amount { get; private set; }

	public TItemData GetItemData<TItemData> ()
		where TItemData : class, IUnique<int> {
		// Gives null instead of throwing when no table is registered for TItemData; the caller
		// picks which table the item id is looked up in.
		return GameDb.TableExists<TItemData> () ? GameDb.From<TItemData> ().Get (_itemId) : null;
	}
}

}
