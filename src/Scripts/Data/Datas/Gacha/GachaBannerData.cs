/*
 * Holds a time-limited banner read from JSON and attaches it to its chassis. Its window check also
 * passes the view_day value, so visibility can depend on the day as well as start and end times.
 */
using Beltelio;
using Beltelio.Data;
using Newtonsoft.Json;
using System.Collections.Generic;

using System.Linq;
using UnityEngine;

namespace Solnelix.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class GachaBannerData : IUnique<int>
    {
        [JsonProperty("id")] public int Id { get; private set; }
        [JsonProperty("gacha_id")] public int Chassis_Id;
        [JsonProperty("title")] public string Name { get; private set; }
        [JsonProperty("image_code")] public string Image_Code { get; private set; }

        [JsonProperty("view_day")] private int _dayOfWeek;
        [JsonProperty("start_at")] private long _startAt;
        [JsonProperty("end_at")] private long _endAt;

        public bool WithinTimeWindow { get { 
            return TimeWindowValidator.WithinTimeWindow(_startAt, _endAt,_dayOfWeek); 
        } }

        /// <summary>
        /// Attaches this banner to the first currently active chassis in GameDb with the same
        /// Chassis_Id; if none matches, the banner is not registered anywhere, so chassis data must
        /// already be loaded.
        /// </summary>
        internal void UpdateGroup()
        {
            Debug.Log("期間限定バナー読み込み" + this.Chassis_Id + "筐体 " + this.Name + " : " + this.Image_Code);
            var groups = GameDb.From<GachaChassisData>().Where((b) =>
            {
                return b.WithinTimeWindow && b.Chassis_Id == this.Chassis_Id;
            }).ToList().AsReadOnly();
            if (groups.Count > 0 && groups[0] != null) groups[0].AddBanner(this);
        }

    }
}
