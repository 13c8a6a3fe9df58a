/*
 * Paint completion and paint-piece ownership records read from server JSON. The Slim base classes
 * carry the record id and the ids of the owning user and of the master paint or piece, and resolve
 * the master data through GameDb on each read. The derived classes add progress fields and
 * implement IReplaceable by copying only those fields from a newer record.
 */
using Newtonsoft.Json;
using System;
using Beltelio.Data;

namespace Solnelix.Models
{
	/// <summary>
	/// プレイヤーの名画相性度
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class PaintCompletionInfo : PaintCompletionInfoSlim, Beltelio.Data.IReplaceable<PaintCompletionInfo>
	{
		[JsonProperty("count")]
		public int NumberOfCompletions { get; private set; }

		[JsonProperty("is_complete")]
		private int _isCompleted;

		/// <summary>
		/// The server sends the flag as an integer; any non-zero value counts as completed.
		/// </summary>
		public bool IsCompleted
		{
			get { return _isCompleted != 0; }
		}

		/// <summary>
		/// Copies only the count and completion flag; Id and the referenced ids stay as they were.
		/// </summary>
		void Beltelio.Data.IReplaceable<PaintCompletionInfo>.Replace(PaintCompletionInfo replacement)
		{
			NumberOfCompletions = replacement.NumberOfCompletions;
			_isCompleted = replacement._isCompleted;
		}

		/// <summary>
		/// このプレイヤーが名画を完成させた時にもらえる報酬。
		/// 完成回数に応じた報酬を返し、回数が報酬の数を超えた時は最後の報酬を返す
		/// </summary>
		/// <value>The next completion reward.</value>
		public PaintCompletionRewardData NextCompletionReward
		{
			get
			{
				var data = Data;
				// Clamps the completion count to the last reward index. With 3 rewards, 0
				// completions pick index 0 and 5 completions pick index 2.
				int index = Math.Min(NumberOfCompletions, data.Rewards.Count - 1);
				return data.Rewards[index];
			}
		}
	}

	[JsonObject(MemberSerialization.OptIn)]
	public class PaintCompletionInfoSlim : Beltelio.Data.IUnique<int>
	{
		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("user_id")]
		private int _userId;
		[JsonProperty("paint_id")]
		private int _dataId;

		public PaintData Data
		{
			get { return GameDb.From<PaintData>().Get(_dataId);	}
		}
	}

	[JsonObject(MemberSerialization.OptIn)]
	public class PaintPieceCollectionInfo : PaintPieceCollectionInfoSlim, Beltelio.Data.IReplaceable<PaintPieceCollectionInfo>
	{
		[JsonProperty("is_set")]
		int _isSet;

		/// <summary>
		/// Any non-zero integer from the server counts as set.
		/// </summary>
		public bool IsSet
		{
			get { return _isSet != 0; }
		}

		[JsonProperty("having_amount")]
		public int Amount { get; private set; }

		/// <summary>
		/// Copies only the set flag and held amount, leaving the ids untouched.
		/// </summary>
		void Beltelio.Data.IReplaceable<PaintPieceCollectionInfo>.Replace(PaintPieceCollectionInfo replacement)
		{
			_isSet = replacement._isSet;
			Amount = replacement.Amount;
		}
	}

	[JsonObject(MemberSerialization.OptIn)]
	public class PaintPieceCollectionInfoSlim : Beltelio.Data.IUnique<int>
	{
		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("user_id")]
		private int _userId;

		[JsonProperty("paint_piece_id")]
		private int _dataId;

		public PaintPieceData Data
		{
			get { return GameDb.From<PaintPieceData>().Get(_dataId);	}
		}
	}
}
