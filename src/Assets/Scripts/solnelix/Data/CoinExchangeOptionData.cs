/*
 * Maps a coin purchase option priced in diamonds. TotalCoin adds the bonus to the base amount, so
 * 100 coins with a 20 bonus gives 120.
 */
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class CoinExchangeOptionData : IUnique<int>
	{
		public CoinExchangeOptionData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("coin")]
		public int BaseCoin { get; private set; }

		[JsonProperty("bonus_coin")]
		public int BonusCoin { get; private set; }

		public int TotalCoin
		{
			get { return BaseCoin + BonusCoin; }
		}
		
		[JsonProperty("diamond")]
		public int RequiredDiamond { get; private set; }
	}
}
