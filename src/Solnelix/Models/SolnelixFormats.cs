/*
 * Holds the player profile and shop models that Newtonsoft.Json fills from server JSON, along with
 * helpers that copy them, change them locally and check them against the server clock. Under
 * opt-in serialization only members marked JsonProperty are read or written. Private setters let
 * the serializer fill values, while other code changes them only through the internal Change,
 * Consume and Update methods. MyPageProfile is built by copying each part of a PlayerProfile into
 * new objects. ShopItem, PlayerInfoSlim and TimeWindowValidator turn unix timestamps into DateTime
 * through ServerTime and compare them with SessionContext.Current.ServerTime.Now.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beltelio.Api;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class MyPageProfile : BasicProfile
	{
        /// <summary>
        /// Leaves every serialized member at its default so the JSON deserializer or
        /// PlayerInfo2MyPageProfile can fill it.
        /// </summary>
        public MyPageProfile():base()
        {
        }
		[JsonProperty("user_avatar_equipment_set")]
		public InlinedEquipmentSet EquipmentSet { get; private set; }
		[JsonProperty("user_playtime")]
		public PlayTime PlayTime{ get; private set; }
        [JsonProperty("user_wishlist")]
        public PlayerWishList PlayerWish { get; private set; }
        [JsonProperty("user_mastery")]
        public List<MyPageProfileGameLevel> MyPageProfileGameLevel { get; private set; }

        /// <summary>
        /// 現状Impact処理から呼んでるだけのメソッド
        /// </summary>
        public static MyPageProfile PlayerInfo2MyPageProfile(PlayerProfile user_prof)
        {
            // Builds new PlayerInfoSlim, PlayTime, PlayerWishList and InlinedEquipmentSet objects
            // and copies values into them, so later Change calls on the source profile's play
            // time, wish list or name do not reach this copy.
            var mpp = new MyPageProfile();
            mpp.PlayerInfo = new PlayerInfoSlim();
            mpp.Appearance = new AvatarAppearance();
            // CpyProfile copies only the slim fields, so diamonds, stamina and the other
            // PlayerInfo values of the source are not carried over. A null BasicInfo throws here.
            mpp.PlayerInfo.CpyProfile(user_prof.BasicInfo);
            mpp.Appearance = new AvatarAppearance(user_prof.Avatar);

            mpp.EquipmentSet = new InlinedEquipmentSet();
            mpp.EquipmentSet.CopyFromAvator(user_prof.Avatar);
            mpp.PlayTime = new PlayTime();
            mpp.PlayTime.Copy(user_prof.PlayTime);
            mpp.PlayerWish = new PlayerWishList();
            mpp.PlayerWish.Copy(user_prof.PlayerWishList);
            mpp.MyPageProfileGameLevel = new List<MyPageProfileGameLevel>();
            // Mastery entries come from the classes that MissionModel currently reports as
            // available. Each class's MiniGameType is the key into the MiniGameMastery table, and
            // a class with no record there is skipped. Two classes that share a mini-game type add
            // two entries.
            var ava = MissionModel.Instance.GetAvailableClasses();
            List<ClassData> av = new List<ClassData>(ava);
            for (int i = 0; i < av.Count; i++)
            {
                var mge = Beltelio.Data.GameDb.From<MiniGameMastery>().Get((int)av[i].MiniGameType);
                if (mge != null)
                    mpp.MyPageProfileGameLevel.Add(new MyPageProfileGameLevel((int)mge.MiniGameType, mge.MasteryLevel));
            }
            return mpp;
        }
    }

	[JsonObject(MemberSerialization.OptIn)]
	public class MyPageProfileGameLevel
	{
		/// <summary>
		/// The int is cast straight to the enum without a range check, so an id with no named
		/// member is kept as a bare numeric value.
		/// </summary>
		public MyPageProfileGameLevel(int mgid, int lv)
		{
			MiniGameType = (MiniGameType)mgid;
			MasteryLevel = lv;
		}
		[JsonProperty("mini_game_id")]
		public MiniGameType MiniGameType{ get; private set; }
		[JsonProperty("lv")]
		public int MasteryLevel{ get; private set; }

	}

	[JsonObject(MemberSerialization.OptIn)]
	public class OthersSummaryProfile : BasicProfile
	{
        public OthersSummaryProfile() : base()
        {
        }

        /// <summary>
        /// Copies the references rather than cloning them, so this summary and basic share the same
        /// PlayerInfo and Appearance objects. A null basic leaves both as the base constructor set
        /// them. IsFriend, IsNew and CanSendFriendRequest stay false unless deserialization sets
        /// them.
        /// </summary>
        public OthersSummaryProfile(BasicProfile basic):base()
        {
            if (basic != null)
            {
                PlayerInfo = basic.PlayerInfo;
                Appearance = basic.Appearance;
            }
        }

		[JsonProperty("is_friend")]
		public bool IsFriend{ get; protected set; }
		[JsonProperty("is_new")]
		public bool IsNew{ get; protected set; }
		[JsonProperty("can_friend_request")]
		public bool CanSendFriendRequest{ get; private set; }
	}

    [JsonObject(MemberSerialization.OptIn)]
    public class OthersSummaryProfileForChat : OthersSummaryProfile
    {
        /// <summary>
        /// Chains to the parameterless base constructor, so it repeats the same null-checked
        /// reference copy itself. IsReaded is set only from JSON.
        /// </summary>
        public OthersSummaryProfileForChat(BasicProfile basic) :base()
        {
            if (basic != null)
            {
                PlayerInfo = basic.PlayerInfo;
                Appearance = basic.Appearance;
            }
        }

        [JsonProperty("is_readed")]
        public bool IsReaded { get; private set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class PlayTime
    {
        public PlayTime() { }
        [JsonProperty("id")]
        public int id { get; private set; }
        [JsonProperty("play_time1")]
        public int play_time1 { get; private set; }
        [JsonProperty("play_time2")]
        public int play_time2 { get; private set; }
        [JsonProperty("play_time3")]
        public int play_time3 { get; private set; }
        /// <summary>
        /// Changes only the three times. id keeps its value.
        /// </summary>
        internal void ChangePlayTimeData(int p1, int p2, int p3)
        {
            play_time1 = p1;
            play_time2 = p2;
            play_time3 = p3;
        }
        /// <summary>
        /// Overwrites all four fields from pt, and a null pt throws.
        /// </summary>
        public void Copy(PlayTime pt)
        {
            id = pt.id;
            play_time1 = pt.play_time1;
            play_time2 = pt.play_time2;
            play_time3 = pt.play_time3;
        }

    }

    /// <summary>
    /// プレイヤーの基本情報
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
	public class PlayerInfo : PlayerInfoSlim
	{
		public PlayerInfo() { }
		public const int RECOVER_TIME = 180;
		[JsonProperty("hp")]
		public int MaxHitPoint{ get; private set; }
		[JsonProperty("free_diamond")]
		public int FreeDiamond{ get; private set; }
		[JsonProperty("paid_diamond")]
		public int PaidDiamond{ get; private set; }
		/// <summary>
		/// Computed on each read and has no JsonProperty, so it is never serialized.
		/// </summary>
		public int TotalDiamond
		{ get { return FreeDiamond + PaidDiamond; } }
		[JsonProperty("coin")]
		public int Coin{ get; private set; }
		[JsonProperty("avatar_equipment_capacity")]
		public int EquipmentCapacity{ get; private set; }
		public int EquipmentCapacity_old { get; set; }
		[JsonProperty("room_item_capacity")]
		public int FurnitureCapacity{ get; private set; }
		public int FurnitureCapacity_old { get; set; }
		[JsonProperty("friend_point")]
		public int FriendPoint{ get; private set; }

		[JsonProperty("skill_recovery")]
		public int SkillPotionCount { get; private set; }
		/// <summary>
		/// 現在の気力ポイント
		/// </summary>
		[JsonProperty("stamina")]
		public int CurrentStamina { get; set; }

		/// <summary>
		/// 最大の気力ポイント
		/// </summary>
		[JsonProperty("max_stamina")]
		public int MaxStamina { get; set; }
		[JsonProperty("total_complete_mission_quota")]
        internal int ClearedNormaCount { get; private set; }

		[JsonProperty("circle_id")]
		public int CircleId{ get; private set; }

		[JsonProperty("circle_name")]
		public string CircleName{ get; private set; }

		/// <summary>
		/// 次回回復時間(HelloAPIでの取得時使用)
		/// </summary>
		public int NextRecoveyTime { get; set; }

		/// <summary>
		/// Counts as full when the two counts are equal, or when NextRecoveyTime is -1 whatever the
		/// counts are. For example, stamina 12 of 10 with a recovery time of 30 returns false.
		/// </summary>
		public bool IsStaminaMax()
		{
			if (MaxStamina == CurrentStamina) return true;
			if (NextRecoveyTime == -1) return true;
			return false;
		}

		/// <summary>
		/// Type 0 sets an absolute value, type 1 treats value as a percentage of MaxStamina, and
		/// type 2 fills to the maximum. Any other type leaves stamina unchanged and still returns
		/// it. Nothing clamps the result, so a percentage over 100 goes above the maximum.
		/// </summary>
		internal int ChangeStamina(int type, int value)
		{
			switch (type)
			{
				//就だけの処理、実際の値はLifeCareTaskから受け取ったものを直接設定する
				case 0:
					CurrentStamina = value;
					break;
				//％指定で回復の場合
				case 1:
					// The percentage is truncated toward zero. For example, value 33 with
					// MaxStamina 10 gives 0.33 × 10 = 3.3, which becomes 3.
					var dt = (float)value;
					dt /= 100f;
					CurrentStamina = (int)(MaxStamina * dt);
					break;
				//最大まで回復の場合
				case 2:
					CurrentStamina = MaxStamina;
					break;
			}
			return CurrentStamina;
		}

		/// <summary>
		/// Only local counters change here. A potion is used first. Otherwise 5 diamonds are taken,
		/// free ones before paid ones.
		/// </summary>
		internal void ConsumeSkillRecoveryItem()
		{
			if (SkillPotionCount > 0)
			{
				//持っていればアイテムを消費、それ以外はダイヤを消費
				SkillPotionCount--;
			}
			else
			{
				//5つダイヤを消費
				int consume = 5;
				if (FreeDiamond >= consume)
					FreeDiamond -= consume;
				else
				{
					// Example: with 3 free and 10 paid, consume becomes 2, free becomes 0 and paid
					// becomes 8. If both together are under 5, both end at 0 and the rest of the
					// cost is dropped.
					consume -= FreeDiamond;
					FreeDiamond = 0;
					if (PaidDiamond >= consume)
						PaidDiamond -= consume;
					else
					{
						consume -= PaidDiamond;
						PaidDiamond = 0;
					}
				}
			}
		}
	}

	[JsonObject(MemberSerialization.OptIn)]
	public class PlayerInfoSlim
	{
		[JsonProperty("id")]
		public int Id{ get; private set; }

		[JsonProperty("nickname")]
		public string Name{ get; private set; }

		[JsonProperty("mood_message")]
		public string StatusMessage{ get; private set; }

		[JsonProperty("user_code")]
		public int UserCode{ get; private set; }

		[JsonProperty("appeal_mark_id")]
		public int AppeaMarkID{ get; private set; }

		/// <summary>
		/// サーバ時間での最終ログイン時刻
		/// </summary>
		[JsonProperty("updated_at")]
		public long _lastLoginTime;
		public DateTime ServerTimeLastLogin
		{
			get
			{
				return ServerTime.FromUnixTime(_lastLoginTime);
			}
		}

		/// <summary>
		/// ローカル時間での最終ログイン時刻（時刻のずれを加味してサーバ時刻を変換）
		/// </summary>
		public DateTime LocalTimeLastLogin
		{
			get
			{
				// Takes the time since the last login as measured on the server clock and
				// subtracts it from the device clock, so a device clock that differs from the
				// server does not shift the result. Example: server now 12:00, last login 11:30,
				// device now 21:00 gives 20:30.
				return DateTime.Now - (SessionContext.Current.ServerTime.Now - ServerTimeLastLogin);
			}
		}

		internal void ChangeName(string name)
		{
			Name = name;
		}
		internal void ChangeAppealMark(int appeal_mark_id)
		{
			AppeaMarkID = appeal_mark_id;
		}
		internal void ChangeStatusMessage(string message)
		{
			StatusMessage = message;
		}

		/// <summary>
		/// Copies every serialized field of PlayerInfoSlim from prof, including the raw login
		/// timestamp. A null prof throws.
		/// </summary>
		public void CpyProfile(PlayerInfoSlim prof)
		{
			Id = prof.Id;
			Name = prof.Name;
			StatusMessage = prof.StatusMessage;
			UserCode = prof.UserCode;
			AppeaMarkID = prof.AppeaMarkID;
			_lastLoginTime = prof._lastLoginTime;
		}
	}

	public class PlayerProfile : PlayerProfileBase
    {
        /// <summary>
        /// HelloResopnce内のUserのオブジェクト化されたバージョン
        /// </summary>

        internal PlayerProfile(PlayerInfo basicInfo, Avatar playerAvatar,
            PlayTime playtime, PlayerWishList wishlist, int isReviewd)
            :base(basicInfo, playerAvatar, playtime, wishlist, isReviewd)
		{
		}

        /// <summary>
        /// Hides the base property with a PlayerInfo-typed view. The cast holds because the
        /// constructor and UpdatePlayerInfo store only PlayerInfo, and a null value casts to null.
        /// </summary>
        public new PlayerInfo BasicInfo
        {
            get { return (PlayerInfo)base.BasicInfo; }
        }

        /// <summary>
        /// This and the following collections query the shared game database on every read and
        /// depend on nothing in this instance. OrderBy is deferred, so each enumeration sorts
        /// again.
        /// </summary>
        public IEnumerable<CraftMaterial> CraftMaterials
        {
            get { return Beltelio.Data.GameDb.From<CraftMaterial>().OrderBy(m => m.Data.SortOrder); }
        }

        public IEnumerable<EvolutionMaterial> EvolutionMaterials
        {
            get { return Beltelio.Data.GameDb.From<EvolutionMaterial>().OrderBy(m => m.Data.SortOrder); }
        }

        public IEnumerable<EquipmentSet> EquipmentSets
        {
            get { return Beltelio.Data.GameDb.From<EquipmentSet>(); }
        }

        public IEnumerable<EquipmentSetNoSkill> EquipmentSetsNoSkill
        {
            get { return Beltelio.Data.GameDb.From<EquipmentSetNoSkill>(); }
        }

        public IEnumerable<Equipment> Equipments
        {
            get { return Beltelio.Data.GameDb.From<Equipment>(); }
        }

		public IEnumerable<PaintPieceCollectionInfo> PaintPieces
		{
			get { return Beltelio.Data.GameDb.From<PaintPieceCollectionInfo>(); }

		}

		/// <summary>
		/// A null argument is ignored, so the previous info is kept.
		/// </summary>
		internal void UpdatePlayerInfo(PlayerInfo playerInfo)
		{
			if (playerInfo == null)
				return;

			base.BasicInfo = playerInfo;
		}
	}

    public class PlayerProfileBase
    {
        /// <summary>
        /// HelloResopnce内のUserのオブジェクト化されたバージョン
        /// </summary>

        public PlayerProfileBase(PlayerInfoSlim playerInfo, Avatar avatar,
            PlayTime playtime, PlayerWishList wishlist, int isReviewd)
        {
            this.BasicInfo = playerInfo;
            this.Avatar = avatar;
            this.PlayTime = playtime;
            this.PlayerWishList = wishlist;
            this.IsReviewed = isReviewd;
            // Whenever a profile is built with IsReviewed equal to 0, the PlayerPrefs key is set
            // to 1 and written to disk at once. Any other value leaves the key as it was.
            if (IsReviewed == 0)
            {
                PlayerPrefs.SetInt("PlayerProfileIsReviwed", 1);
                PlayerPrefs.Save();
            }
        }

        public PlayerInfoSlim BasicInfo { get; protected set; }
        public Avatar Avatar { get; private set; }
        public PlayTime PlayTime{ get; protected set; }
        public PlayerWishList PlayerWishList { get; protected set; }
        public int IsReviewed { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
	/// <summary>
	/// 最近お気に入りのアイテム種別（最近使ったアバターパーツ情報）
	/// </summary>
	public class PlayerWishList
	{
		public PlayerWishList()
		{
			// item_id starts at -1 rather than 0, while id and type start at 0.
			id = 0; type = 0; item_id = -1;
		}
		[JsonProperty("id")]
		public int id { get; private set; }
		[JsonProperty("type")]
		public int type { get; private set; }
		[JsonProperty("item_id")]
		public int item_id { get; private set; }
		/// <summary>
		/// Changes only item_id. id and type keep their values.
		/// </summary>
		internal void ChangePlayerWishList(int item)
		{
			item_id = item;
		}
		public void Copy(PlayerWishList pw)
		{
			id = pw.id;
			type = pw.type;
			item_id = pw.item_id;
		}
	}

    /// <summary>
    /// ショップリソース
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ShopItem : Beltelio.Data.IUnique<int>
    {
        [JsonProperty("id")]
        public int Id { get; private set; }

        /// <summary>
        /// Opt-in serialization still fills this private field because it carries JsonProperty, and
        /// StartAt converts it on each read.
        /// </summary>
        [JsonProperty("start_at")]
        private long _startAt;
        public DateTime StartAt
        {
            get { return ServerTime.FromUnixTime(_startAt); }
        }

        [JsonProperty("end_at")]
        private long _endAt;
        public DateTime EndAt {
            get { return ServerTime.FromUnixTime(_endAt); }
        }

        [JsonProperty("platform")]
        private string _platform;

        [JsonProperty("product_id")]
        public string ProductId { get; private set; }

        [JsonProperty("name")]
        public string Name { get; private set; }

        [JsonProperty("amount")]
        public int Amount { get; private set; }

        [JsonProperty("paid_amount")]
        public int PaidAmount { get; private set; }

        [JsonProperty("caption")]
        public string Description { get; private set; }

        [JsonProperty("is_once")]
        private int _isOnce;
        //買えるのが一つしかない場合
        public bool IsNonConsumable
        {
            // Any nonzero is_once marks the item as one that can be bought only once.
            get { return (_isOnce != 0); }
        }

        [JsonProperty("tier")]
        public int Tier { get; private set; }
        [JsonProperty("overwrite")]
        private int _overwrite;
        //少なくとも一回は購入済みだった場合、同じパック販売を何度も購入できるようにしている
        [JsonProperty("price")]
        public int Price { get; private set; }

        public bool WithinTimeWindow
        {
            get
            {
                var now = SessionContext.Current.ServerTime.Now;
                // The window is half-open. A time equal to StartAt is inside, and a time equal to
                // EndAt is outside.
                return now >= StartAt && now < EndAt;
            }
        }

        [JsonProperty("label")]
        //ラベル
        public string Label { get; private set; }
    }

    /// <summary>
    /// Datatableの拡張（Profileに関係するもの）
    /// </summary>
    public static class DataTableExtensions
	{
		/// <summary>
		/// Filters the whole table and returns a new list, which is empty when no default parts of
		/// that type exist.
		/// </summary>
		public static IList<AvatarPartsData> GetDefaults(this Beltelio.Data.DataTable<AvatarPartsData> table, AvatarPartsType type)
		{
			return table.Where(parts => parts.IsDefault && parts.Type == type).ToList();
		}
		public static IList<EquipmentData> GetDefaults(this Beltelio.Data.DataTable<EquipmentData> table, EquipmentType type)
		{
			return table.Where(e => e.IsDefault && e.Type == type).ToList();
		}
	}

    /// <summary>
    /// 期間限定のショップチェック
    /// </summary>
    static class TimeWindowValidator
    {
        /// <summary>
        /// 通常の期間、デイリーでの期間どちらも入れられるようにしている
        /// </summary>
        public static bool WithinTimeWindow(long unixStartDate, long unixEndDate, TimeSpan startTimeOffset, int duration, int dayOfWeek)
        {
            // 曜日チェック
            var now = SessionContext.Current.ServerTime.Now;
            // dayOfWeek is a bit mask with bit 0 for Monday through bit 6 for Sunday, and 0 or
            // below skips the check. DayOfWeek numbers Sunday as 0, which is moved to 6. Example:
            // Saturday (6) becomes 5, so it needs the bit with value 32, and a mask of 96 allows
            // Saturday and Sunday.
            if (dayOfWeek > 0)
            {
                int weekday = (int)now.DayOfWeek - 1;
                if (weekday < 0) weekday = 6;
                if ((dayOfWeek & (1 << weekday)) == 0) return false;
            }

            // 日付別
            DateTime dt_start = ServerTime.FromUnixTime(unixStartDate);
            DateTime dt_end = ServerTime.FromUnixTime(unixEndDate);
            // Both bounds are cut back to midnight, then moved by the daily offset. With an offset
            // of 10 hours and a duration of 120 minutes, the range runs from 10:00 on the start
            // day to 12:00 on the end day, whatever times of day the timestamps held.
            var startDate = (dt_start - dt_start.TimeOfDay) + startTimeOffset;
            var endDate = (dt_end - dt_end.TimeOfDay) + startTimeOffset + TimeSpan.FromMinutes(duration);
            if (now < startDate || now >= endDate) return false;

            // 時間枠
            if (now.TimeOfDay <= startTimeOffset && now.TimeOfDay >= (startTimeOffset + TimeSpan.FromMinutes(duration)) - TimeSpan.FromDays(1))
                return false;
            return true;
        }

        /// <summary>
        /// 通常の開始日と終了日
        /// </summary>
        public static bool WithinTimeWindow(long unixStartDateTime, long unixEndDateTime)
        {

            // Plain half-open range with the start included and the end excluded, with no weekday
            // or daily-time check.
            DateTime now = SessionContext.Current.ServerTime.Now;
            var start = ServerTime.FromUnixTime(unixStartDateTime);
            var end = ServerTime.FromUnixTime(unixEndDateTime);
            if (now < start || now >= end) return false;

            return true;
        }

        /// <summary>
        /// 指定日の開始日、終了日指定
        /// </summary>
        public static bool WithinTimeWindow(long unixStartDateTime, long unixEndDateTime, int dayOfWeek)
        {
            // Applies the same Monday-first weekday mask as the first overload, then the plain
            // half-open date range.
            DateTime now = SessionContext.Current.ServerTime.Now;

            //指定曜日じゃない場合は使用できない
            if (dayOfWeek > 0)
            {
                int weekday = (int)now.DayOfWeek - 1;
                if (weekday < 0) weekday = 6;
                if ((dayOfWeek & (1 << weekday)) == 0) return false;
            }

            var start = ServerTime.FromUnixTime(unixStartDateTime);
            var end = ServerTime.FromUnixTime(unixEndDateTime);
            if (now < start || now >= end) return false;

            return true;
        }
    }
}
