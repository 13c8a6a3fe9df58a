/*
 * Extends RewardData with an asset-bundle name, a reward for completing the collection and a
 * ticket count.
 */
using Beltelio;
using Beltelio.Data;

namespace Solnelix.Models
{
	public class MonthlyQuestPickUpRewardData : RewardData, IRequireAssetBundle
	{
		/// <summary>
		/// アセットバンドル名（IRequireAssetBundle用）
		/// </summary>
		public string AssetBundleName { get; internal set; }

		/// <summary>
		/// Returns the bundle name, so both IRequireAssetBundle names give the same string.
		/// </summary>
		public string AssetName
		{
			get { return AssetBundleName; }
		}

		/// <summary>
		/// 月間クエスト達成時の報酬
		/// 上限に達しいていない場合はnullになる
		/// </summary>
		public RewardData CollectionCompleteReward { get; set; }

		/// <summary>
		/// チケットの数(エンブレムGETの場合は0になり本来なら使われることが無い項目）
		/// </summary>
		public int RewardCount { get; set; }
	}
}
