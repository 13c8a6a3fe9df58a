/*
 * Models gacha machines (chassis), the groups they belong to and the draw options offered on them,
 * all read from JSON with opt-in serialization. Options and banners are loaded separately and then
 * call UpdateGroup, which finds the matching chassis in GameDb and stores them in SortedLists
 * keyed by Id, so chassis records must already be in GameDb at that point. Reads go through the
 * chassis, which re-filters its stored items by time window and Chassis_Id on every access.
 * Options decide whether a draw is affordable by comparing their cost with balances on the current
 * player's profile.
 */
using Beltelio;
using Beltelio.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

using System.Linq;
using UnityEngine;

namespace Solnelix.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class GachaChassisData : IRequireAssetBundle
    {
        [JsonProperty("id")] public int id { get; private set; }
        /// <summary>
        /// gacha_group_id links a chassis to a GachaGroupData Id, which GachaGroupData.Chassis
        /// compares against.
        /// </summary>
        [JsonProperty("gacha_group_id")] public int ChassisType_Id { get; private set; }
        [JsonProperty("gacha_id")] public int Chassis_Id;

        [JsonProperty("start_at")] private long _startAt;
        [JsonProperty("end_at")] private long _endAt;
        /// <summary>
        /// GetItemType has no JsonProperty, so with opt-in serialization it is never filled from
        /// data and stays 0 unless set in code.
        /// </summary>
        public int GetItemType;

        // 背景ファイル名
        public string AssetName {
            // Prefers the image of the first active banner, which is the one with the lowest
            // banner Id because the SortedList orders by key; with no banners, or none active, it
            // falls back to AssetBundleName.
            get {
                if (this.Banners == null) return this.AssetBundleName;
                if (this.Banners.Count <= 0) return this.AssetBundleName;
                return this.Banners[0].Image_Code;
            }
        }

        // 背景ファイル名
        [JsonProperty("image_code")] public string AssetBundleName { get; private set; }
        // タイトル
        [JsonProperty("image_title")] public string AssetTitleName { get; private set; }
        // プレートマテリアル
        [JsonProperty("image_material")] public string AssetMaterialName { get; private set; }
        // 背景ファイル名
        [JsonProperty("image_bg")] public string AssetBgName { get; private set; }
        // 筐体ファイル名
        [JsonProperty("cabinet")] public string AssetPrefabName { get; private set; }
        [JsonProperty("caption")] public string Caption { get; private set; }
        [JsonProperty("picture")] public string AssetPictureName { get; private set; }

        /// <summary>
        /// Exposes the stored start value unchanged, in whatever unit the data uses.
        /// </summary>
        public long Timestamp
        {
            get
            {
                return _startAt;
            }
        }

        public bool WithinTimeWindow
        {
            get
            {
                // Unlike banners and options, a chassis window uses only start and end, with no
                // day-of-week rule.
                return TimeWindowValidator.WithinTimeWindow(_startAt, _endAt);
            }
        }

        #region Chassis
        /// <summary>
        /// Filled only through AddOption; stays null until the first option arrives, and the
        /// Options getter then reports null rather than an empty list.
        /// </summary>
        private SortedList<int, GachaOptionData> _options;
        internal void AddOption(GachaOptionData option)
        {
            Debug.Log(this.Chassis_Id + "ガチャ読み込み" + option.Chassis_Id + "筐体 タイプ" + option.ChassisType_Id.ToString());
            if (_options == null) { _options = new SortedList<int, GachaOptionData>(); }
            // Indexer assignment replaces an entry with the same Id instead of throwing as Add
            // would, so registering the same option again keeps a single entry.
            _options[option.Id] = option;
        }
        public IList<GachaOptionData> Options
        {
            get
            {
                if (_options == null) return null;

                // Filters on every read, so an option that leaves its window disappears without
                // being removed. The result is read-only and ordered by option Id.
                return _options.Select(p => p.Value).Where(b => b.WithinTimeWindow 
                && b.Chassis_Id == this.Chassis_Id)
                    .ToList().AsReadOnly();
            }
        }

        #endregion
        #region Banner

        private SortedList<int, GachaBannerData> _banners;
        internal void AddBanner(GachaBannerData a_banner)
        {
            Debug.Log(this.Chassis_Id + "期間限定バナー読み込み" + a_banner.Chassis_Id + "筐体 " + a_banner.Name + " : " + a_banner.Image_Code);
            if (_banners == null) { _banners = new SortedList<int, GachaBannerData>(); }
            _banners[a_banner.Id] = a_banner;
        }
        public IList<GachaBannerData> Banners
        {
            get
            {
                // Unlike Options, an empty store also yields null, so callers such as AssetName
                // must check for null; a non-empty store whose banners are all out of window
                // returns an empty list instead.
                if (_banners == null) return null;
                if (_banners.Count <= 0) return null;
                
                return _banners.Select(p => p.Value).Where(b => b.WithinTimeWindow 
                && b.Chassis_Id == this.Chassis_Id)
                                    .ToList().AsReadOnly();
            }
        }

        #endregion
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class GachaGroupData : IUnique<int>
    {
        [JsonProperty("id")] public int Id { get; private set; }
        /// <summary>
        /// Groups are keyed by their own Id, so ChassisType_Id is an alias used when matching
        /// chassis.
        /// </summary>
        public int ChassisType_Id { get { return this.Id; } }
        [JsonProperty("name")] public string Name { get; private set; }
        [JsonProperty("get_item_type")] public int GetItemType { get; private set; }
        [JsonProperty("caption")] public string Description { get; private set; }
        [JsonProperty("sort_num")] public int SortNum { get; private set; }

        [JsonProperty("start_at")] private long _startAt;
        [JsonProperty("end_at")] private long _endAt;

        public bool WithinTimeWindow
        {
            get
            {
                return TimeWindowValidator.WithinTimeWindow(_startAt, _endAt);
            }
        }

        public GachaChassisData Chassis
        {
            get   
            {
                // Queries GameDb on every access and returns the first active chassis whose
                // gacha_group_id equals this group's Id, or null if none is active.
                var groups = GameDb.From<GachaChassisData>().Where((b) =>
                {
                    return b.WithinTimeWindow && b.ChassisType_Id == this.ChassisType_Id;
                }).ToList().AsReadOnly();
                return groups.FirstOrDefault();
            }
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class GachaOptionData : IUnique<int>
    {
        [JsonProperty("id")] public int Id { get; private set; }
        [JsonProperty("name")] public string Name { get; private set; }
        [JsonProperty("type")] public GachaType Type { get; private set; }
        [JsonProperty("gacha_group_id")] public int ChassisType_Id;
        [JsonProperty("gacha_id")] public int Chassis_Id;

        [JsonProperty("override_gacha_id")] private int _overrideGachaId;
        [JsonProperty("is_enable")] private int _is_enable;
        [JsonProperty("view_date")] private int _view_date;
        [JsonProperty("start_date")] public long _startDate;
        /// <summary>
        /// start_time is read as a TimeSpan and passed, with duration and open_dow, to the window
        /// validator together with the start and end dates.
        /// </summary>
        [JsonProperty("start_time")] private TimeSpan _startTimeOffset;
        [JsonProperty("end_date")] public long _endDate;
        [JsonProperty("draw_num")] public int RewardCountPerDraw { get; private set; }
        [JsonProperty("open_dow")] private int _dayOfWeek;
        [JsonProperty("draw_limit")] public int MaxDrawCountPerRound { get; private set; }
        [JsonProperty("cost_item_type")] public GameItemType CostType { get; private set; }
        [JsonProperty("cost_item_id")] public int CostItemId { get; private set; }
        [JsonProperty("cost_amount")] public int CostAmount { get; private set; }
        [JsonProperty("duration")] private int _duration;
        [JsonProperty("count_oneday")] public int CountOneday { get; private set; }
        [JsonProperty("cost_oneday")] private int CostOneday { get; set; }
        /// <summary>
        /// Any positive flag selects the one-day price from cost_oneday; zero or negative selects
        /// cost_amount. With cost_amount 300 and cost_oneday 100, Cost(1) is 100 and Cost(0) is
        /// 300.
        /// </summary>
        public int Cost(int a_IsDiscount) {
            if (a_IsDiscount > 0) return this.CostOneday;
            return this.CostAmount;
        }
        public int IsDiscount { get; set; }
        [JsonProperty("explanation")] public string PopupText { get; private set; }

        /// <summary>
        /// Set by UpdateGroup to the first chassis with the same Chassis_Id; stays null if none was
        /// found.
        /// </summary>
        public GachaChassisData m_Master = null;
       

        /// <summary>
        /// Returns false outside the time window. For diamond costs, a flag of exactly 1 checks
        /// only paid diamonds and any other flag checks total diamonds; friend point costs check
        /// friend points; every other cost type returns false.
        /// </summary>
        public bool CanGacha(int a_IsDiscount)
        {

            if (!WithinTimeWindow)
                return false;

            switch (CostType)
            {
                case GameItemType.Diamond:
                    if (a_IsDiscount == 1)
                        return ProfileModel.Instance.CurrentPlayer.BasicInfo.PaidDiamond >=  this.Cost(a_IsDiscount);
                    return ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond >=  this.Cost(a_IsDiscount);
                    case GameItemType.FriendPoint:
                        return ProfileModel.Instance.CurrentPlayer.BasicInfo.FriendPoint >=  this.Cost(a_IsDiscount);
                default:
                    return false;
            }
        }

        public int CurrentPossibleDrawCount(int a_IsDiscount)
        {
            // Returns 0 whenever CanGacha fails, so only diamond and friend point costs get past
            // this line.
            if (!CanGacha(a_IsDiscount)) return 0;

            var possessingQuantity = 0;

            switch (CostType)
            {
                case GameItemType.Coin:
                    possessingQuantity = ProfileModel.Instance.CurrentPlayer.BasicInfo.Coin;
                    break;
                case GameItemType.FriendPoint:
                    possessingQuantity = ProfileModel.Instance.CurrentPlayer.BasicInfo.FriendPoint;
                    break;
                case GameItemType.SkillRecovertyItem:
                    possessingQuantity = 0;
                    break;
                case GameItemType.GachaTicket:
                    possessingQuantity = 0;
                    break;
                case GameItemType.Medal:
                    possessingQuantity = 0;
                    break;
                case GameItemType.Diamond:
                    possessingQuantity = ProfileModel.Instance.CurrentPlayer.BasicInfo.TotalDiamond;
                    break;
                default:
                    break;
            }

            // A free option, with cost zero or below, allows the full per-round limit and avoids
            // dividing by zero.
            if (this.Cost(a_IsDiscount) <= 0) return this.MaxDrawCountPerRound;

            // Integer division rounds down and the result is capped by draw_limit: 250 diamonds at
            // cost 100 gives 2 draws with a limit of 10, while 1000 diamonds gives 10.
            return Math.Min(possessingQuantity / this.Cost(a_IsDiscount), this.MaxDrawCountPerRound);
        }

        /// <summary>
        /// Only the value 1 counts as enabled or viewable; any other number counts as off.
        /// </summary>
        public bool IsActive() { return _is_enable == 1; }
        public bool IsViewDate() { return _view_date == 1; }

        public bool WithinTimeWindow
        {
            get
            {
                if (!IsActive()) { return false; } // ガチャ有効でない
                return TimeWindowValidator.WithinTimeWindow(_startDate, _endDate, _startTimeOffset, _duration, _dayOfWeek);
            }
        }

        internal void UpdateGroup()
        {
            Debug.Log("ガチャ読み込み" + this.Chassis_Id + "筐体 タイプ" + this.ChassisType_Id.ToString());
            // Matches on Chassis_Id alone, without the chassis time-window check the banner lookup
            // uses, and takes the first match.
            this.m_Master = GameDb.From<GachaChassisData>().FirstOrDefault((b) => {
                return b.Chassis_Id == this.Chassis_Id;
            });
            if (m_Master != null) m_Master.AddOption(this);
        }


        // 有料、無料でガチャを行うのか
        public static bool IsPay(GameItemType a_Cost , int a_IsDiscount)
        {
            // True only for a diamond cost with the flag exactly 1, the same case in which
            // CanGacha checks the paid diamond balance.
            return a_Cost == GameItemType.Diamond && a_IsDiscount == 1;
        }
    }
}
