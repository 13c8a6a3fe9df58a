using Newtonsoft.Json;

namespace Solnelix.MiniGames
{
	/// <summary>
	/// ゲーム開始時のビンゴのマスタデータ
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class BingoGameInfoData : CommonGameInfoData<BingoData>
	{
		[JsonProperty("bingo_master")]
		public BingoMasterData MasterData { get; private set; }

		public override void ApplyToDataContext(BingoData data)
		{
			if (MasterData != null)
			{
				data.STARTER_USER = MasterData.STARTER_USER;
				data.MAX_ROUND = MasterData.MAX_ROUND;
				if (MasterData.BINGO_COLUM > 0)
				{
					data.BINGO_COLUM = MasterData.BINGO_COLUM;
				}
			}
			base.ApplyToDataContext(data);
		}
	}
}
