/*
 * News entry models deserialized from server JSON: event banners, notices sent by other players,
 * and notices from the school's NPCs. Times arrive as Unix values and become DateTime through
 * ServerTime.FromUnixTime. Validity is checked by TimeWindowValidator against each item's start
 * and end. The player and school items also convert their timestamp into device-clock time and
 * look up an attached item in GameDb by id.
 */
using System;
using Newtonsoft.Json;
using Beltelio.Data;

namespace Solnelix.Models
{
	#region EventNewsItem.cs
	[JsonObject(MemberSerialization.OptIn)]
	public class EventNewsItem : IRequireAssetBundle
	{
		#region Property
		[JsonProperty("id")]
		public long Id { get; private set; }

		//news_use_flag 見てるの使われてなさそうなので削除

		[JsonProperty("assetbundle_name")]
		public string AssetBundleName { get; private set; }

		/// <summary>
		/// Returns the bundle name, so bundle and asset share one name for IRequireAssetBundle.
		/// </summary>
		public string AssetName
		{
			get { return AssetBundleName; }
		}

		[JsonProperty("link")]
		public string LinkUri { get; private set; }

		[JsonProperty("sort_order")]
		public int SortOrder { get; private set; }

		[JsonProperty("start_at")]
		private long _startAt;

		[JsonProperty("end_at")]
		private long _endAt;

		[JsonProperty("title")]
		public string Title { get; private set; }

		[JsonProperty("explanation")]
		public string Content { get; private set; }

		[JsonProperty("banner_draw_title")]
		public string BannerTitle { get; private set; }

		[JsonProperty("category_name")]
		public string CategoryText { get; private set; }

		[JsonProperty("category_bg_color")]
		public string CategoryColor { get; private set; }

		[JsonProperty("update_date")]
		public long UpdateTime { get; private set; }

		/// <summary>
		/// The later of the update time and the start time. For example, update 1000 and start 1500
		/// give 1500, so an edit made after the start moves the value forward.
		/// </summary>
		public long Timestamp
		{
			get { return Math.Max(UpdateTime, _startAt); }
		}

		public DateTime StartTime
		{
			get
			{
				return ServerTime.FromUnixTime(_startAt);
			}
		}

		[JsonProperty("banner_draw_start_date")]
		private long _eventStartDate;
		[JsonProperty("banner_draw_end_date")]
		private long _eventEndDate;
		/// <summary>
		/// Both banner dates must be positive; a zero or negative value in either makes this false.
		/// </summary>
		public bool ExistsEventHoldDisplay { get { return _eventStartDate > 0 && _eventEndDate > 0; } }
		public DateTime EventStartDate
		{
			get
			{
				return ServerTime.FromUnixTime(_eventStartDate);
			}
		}
		public DateTime EventEndDate
		{
			get
			{
				return ServerTime.FromUnixTime(_eventEndDate);
			}
		}

		/// <summary>
		/// Delegates to TimeWindowValidator with the item's raw start and end values.
		/// </summary>
		public bool WithinTimeWindow
		{
			get
			{
				return TimeWindowValidator.WithinTimeWindow(_startAt, _endAt);
			}
		}
		#endregion Property
	}
	#endregion EventNewsItem.cs

	#region PlayerNewsItem.cs
	[JsonObject(MemberSerialization.OptIn)]
	public class PlayerNewsItem
	{
		#region Property

		//フレンドからのお知らせ:個人宛

		/// <summary>
		/// フレンドからのお知らせのＩＤ
		/// </summary>
		[JsonProperty("id")]
		public int Id { get; private set; }

		/// <summary>
		/// お知らせタイプ
		/// </summary>
		[JsonProperty("type")]
		public PlayerNewsType Type { get; private set; }

		[JsonProperty("item_type")]
		public GameItemType ItemType { get; private set; }

		//クライアントのdbの中のidとして使われてる
		[JsonProperty("item_id")]
		private int _itemId;

		/// <summary>
		/// 関連アイテムのＩＤ
		/// </summary>
		[JsonProperty("item_para")]
		public int ItemParameter { get; private set; }

		/// <summary>
		/// CoinかDiamondの場合はいくつ送られてきてるか。
		/// </summary>
		[JsonProperty("amount")]
		public int Amount { get; private set; }

		/// <summary>
		/// フレンドからのお知らせの内容
		/// </summary>
		[JsonProperty("explanation")]
		public string Description { get; private set; }

		/// <summary>
		/// フレンドの状態（友達・友達申請中・申請されている・非フレンド）
		/// </summary>
		[JsonProperty("state")]
		public FriendStatus FriendStatus { get; private set; }

		/// <summary>
		/// 送り主のプロフィール
		/// </summary>
		[JsonProperty("user")]
		public PlayerInfoSlim PlayerBasicInfo { get; private set; }

		/// <summary>
		/// 送り主の服装とか
		/// </summary>
		[JsonProperty("user_avatar")]
		public AvatarAppearance Avatar { get; private set; }

		/// <summary>
		/// お知らせの作成時刻のUNIX timestamp
		/// </summary>
		[JsonProperty("created_at")]
		public long Timestamp { get; private set; }

		/// <summary>
		/// Measures the item's age against the server clock and subtracts that age from the device
		/// clock, so a skewed device clock still shows the right relative age. For example, server
		/// now 12:00, created 11:50 and device 12:03 give 11:53.
		/// </summary>
		public DateTime LocalTime
		{
			get
			{
				var local = SessionContext.Current.ServerTime.Now - ServerTime.FromUnixTime(Timestamp);
				return DateTime.Now - local;
			}
		}

		/// <summary>
		/// Returns null when GameDb has no table for TItemData; otherwise it looks up _itemId in
		/// that table. The caller chooses TItemData, and ItemType is not consulted here.
		/// </summary>
		public TItemData GetItemData<TItemData>() where TItemData : class, Beltelio.Data.IUnique<int>
		{
			if (!Beltelio.Data.GameDb.TableExists<TItemData>())
			{
				return null;
			}

			return Beltelio.Data.GameDb.From<TItemData>().Get(_itemId);
		}
		#endregion Property
	}
	#endregion PlayerNewsItem.cs

	#region SchoolNewsItem.cs
	[JsonObject(MemberSerialization.OptIn)]
	public class SchoolNewsItem
	{
		/// <summary>
		/// 学校からのお知らせのID
		/// </summary>
		//response には id, admin_notice_id, admin_news_id がある
		[JsonProperty("id")]
		public int Id { get; private set; }

		/// <summary>
		/// 送り主ＮＰＣのＮＰＣＩＤ
		/// </summary>
		[JsonProperty("npc_id")]
		private int _npcId;

		/// <summary>
		/// 送り主ＮＰＣ
		/// </summary>
		public NpcData Npc
		{
			get
			{
				// Looks up the sender NPC by id on every read.
				return GameDb.From<NpcData>().Get(_npcId);
			}
		}

		/// <summary>
		/// お知らせのタイトル
		/// </summary>
		[JsonProperty("title")]
		public string Title { get; private set; }

		[JsonProperty("item_id")]
		private int _itemId;

		/// <summary>
		/// お知らせのＤＢの内容
		/// </summary>
		[JsonProperty("explanation")]
		public string Content { get; private set; }

		/// <summary>
		/// アイテムをいくつ送るか
		/// </summary>
		[JsonProperty("amount")]
		public int Amount { get; private set; }

		/// <summary>
		/// アイテムを送るか
		/// </summary>
		[JsonProperty("item_type")]
		public GameItemType ItemType { get; private set; }

		/// <summary>
		/// アイテムがスキルだった場合はゲーム内での識別IDを入れてる
		/// </summary>
		[JsonProperty("item_para")]
		public int ItemParameter { get; private set; }

		/// <summary>
		/// お知らせの作成時刻
		/// </summary>
		[JsonProperty("start_at")]
		private long _startAt;

		/// <summary>
		/// The notice's start time serves as its timestamp; StartTime, LocalTime and the
		/// time-window check all derive from it.
		/// </summary>
		public long Timestamp
		{
			get
			{
				return _startAt;
			}
		}

		public DateTime StartTime
		{
			get
			{
				return ServerTime.FromUnixTime(Timestamp);
			}
		}

		/// <summary>
		/// サーバーの時刻との誤差を補正したローカル時刻
		/// </summary>
		/// <value>The local time.</value>
		public DateTime LocalTime
		{
			get
			{
				// Same clock-skew correction as PlayerNewsItem.LocalTime, based on the start time.
				var local = SessionContext.Current.ServerTime.Now - ServerTime.FromUnixTime(Timestamp);
				return DateTime.Now - local;
			}
		}

		[JsonProperty("end_at")]
		private long _endAt;

		public bool WithinTimeWindow
		{
			get
			{
				return TimeWindowValidator.WithinTimeWindow(_startAt, _endAt);
			}
		}

		public TItemData GetItemData<TItemData>() where TItemData : class, Beltelio.Data.IUnique<int>
		{
			// Same as PlayerNewsItem.GetItemData: null when the table is absent, otherwise a
			// lookup of this notice's _itemId.
			if (!Beltelio.Data.GameDb.TableExists<TItemData>())
			{
				return null;
			}

			return Beltelio.Data.GameDb.From<TItemData>().Get(_itemId);
		}
	}
	#endregion SchoolNewsItem.cs
}
