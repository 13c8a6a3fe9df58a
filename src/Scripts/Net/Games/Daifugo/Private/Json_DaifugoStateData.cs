using UnityEngine;
using System;
using Newtonsoft.Json;

namespace Solnelix.MiniGames
{
	/// <summary>
	/// JSON解析用の補助クラス
	/// </summary>

	// ゲームスタート時に送られてくるjsonにセットされているObjectの構造
	// => jsonはオブジェクトの中に色々な情報がはいっている。
	// このJsonObject（相手のJson変数とは対応していない。JsonObjectの固有アトリビュート）は
	// Newtonsoft.Json で JSONを使用しやすくするためのもの
	// オブジェクトにより、PropertyNameをjsonの変数として対応づけ、
	// これでdeserializetObjectという命令でC#の変数と型として使用できるようにする。

	[JsonObject(MemberSerialization.OptIn)]
	public class CardSheaf_Json 
	{
		/// <summary>
		/// Only members with JsonProperty are read (OptIn). A missing key leaves 0, or null for
		/// cards.
		/// </summary>
		[JsonProperty("player")]
		public int Player;	// プレイヤーのID 0~
		[JsonProperty("type")]
		public int Type;	// モード一バラバラorストレート
		[JsonProperty("number")]
		public int Number;	// 値 3~17
		/// <summary>
		/// This key is capitalized, unlike the other keys of this object.
		/// </summary>
		[JsonProperty("Pair")]
		public int Pair;	// 1(シングル)~4(カード)
		[JsonProperty("cards")]
		public int[]  CardID;
	}


}
