/*
 * Describes the runner game's master data, read from game info JSON under truck_master: a speed
 * table whose entries give a turn-start reduction, a gain for a correct answer and a loss for a
 * wrong one, and a combo table of float values, both keyed by string.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace Solnelix.MiniGames
{
	/// <summary>
	/// GameInfoData（クイズ情報の更新用データ）を継承したクラスです。
	/// このクラスにゲーム固有のGameInfoが使いたいときに記入していく
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class LobbyRunnerGameInfoData : CommonGameInfoData<LobbyRunnerData>
	{
		// truck master ----------------------
		[JsonProperty("truck_master")]
		public LobbyRunnerMasterData MasterData { get; private set; }	// LobbyRunner のマスタデータ
	}


	// -------------------- LobbyRunnerGameInfoDataで使うデータ構造 --------------------
	// TrackMaster
	[JsonObject(MemberSerialization.OptIn)]
	public class LobbyRunnerMasterData
	{
		// スピードテーブルはサーバーから送られてくるので、記憶をしておいて、クイズの回答結果でそこから速度を引いて送っていく（サーバーに時間の権限を任せてない）
		[JsonProperty("speed_table")]
		public Dictionary<string, LobbyRunnerSpeedData> SpeedTable { get; private set; }	// 間違えたとき減る速度は「このサーバー通信している間は」変えないため

		// コンボテーブルもサーバーから送られてくるので、記憶をしておいて、クイズの回答結果でそこから速度を上げて送っていく（サーバーに時間の権限を任せてない）
		[JsonProperty("combo_table")]
		public Dictionary<string, float> ComboTable { get; private set; }

	}

	// speed_table
	[JsonObject(MemberSerialization.OptIn)]
	public class LobbyRunnerSpeedData
	{
		/// <summary>
		/// Each value is a float read as sent; a field missing from an entry reads as 0.
		/// </summary>
		[JsonProperty("def_speed_down")]
		public float DefSpeedDown { get; private set; }	// ターン開始時の速度引く分

		[JsonProperty("speed_up")]
		public float SpeedUp { get; private set; }	// 正解したとき上がる速度

		[JsonProperty("wrong_speed_down")]
		public float WrongSpeedDown { get; private set; }	// 間違えたとき下がる速度
	}
}
