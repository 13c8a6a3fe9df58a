/*
 * Reads the master data under daifugo_master from the game info JSON, copies its starter and round
 * limit onto DaifugoData, and then applies the common game info.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace Solnelix.MiniGames
{
	/// <summary>
	/// GameInfoData（クイズ情報の更新用データ）を継承したクラスです。
	/// このクラスにゲーム固有のGameInfoが使いたいときに記入していく
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class DaifugoGameInfoData : CommonGameInfoData<DaifugoData>
	{
		public DaifugoGameInfoData()
		{
			// 初期化が必要なものがあればコンストラクタで

		}

		// daifugo master ----------------------
		[JsonProperty("daifugo_master")]
		public DaifugoMasterData MasterData { get; private set; }	// daifugo のマスタデータ

		/// <summary>
		/// MasterData must be present: if the JSON has no daifugo_master it stays null, and these
		/// reads throw NullReferenceException.
		/// </summary>
		public override void ApplyToDataContext(DaifugoData data)
		{
			data.STARTER_USER = MasterData.STARTER_USER;	// スタート
			data.MAX_ROUND    = MasterData.MAX_ROUND;		// エンドラウンド
			base.ApplyToDataContext (data);
		}
	}


	// -------------------- DaifugoGameInfoDataで使うデータ構造 --------------------

	[JsonObject(MemberSerialization.OptIn)]
	public class DaifugoMasterData
	{
		[JsonProperty("starter_user")]
		public int STARTER_USER { get; private set; }

		/// <summary>
		/// The JSON key round_no feeds MAX_ROUND, which is copied to DaifugoData.MAX_ROUND.
		/// </summary>
		[JsonProperty("round_no")]
		public int MAX_ROUND { get; private set; }
	}
}
