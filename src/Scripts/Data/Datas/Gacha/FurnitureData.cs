/*
 * Deserializes furniture records from JSON and maps numeric main and sub category codes to
 * Japanese display labels. Only properties marked JsonProperty are read or written, because the
 * class opts in to member serialization. The two static helpers need no instance, so they can
 * label category choices without loading any record. A main code of -1, and a sub code of -1 under
 * a known main code, both map to the label meaning all.
 */
using Beltelio;

using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class FurnitureData : IUnique<int>
    {
        [JsonProperty("id")] public int Id { get; set; }
        [JsonProperty("name")] public string Name { get; set; }
        [JsonProperty("caption")] public string Description { get; set; }
        [JsonProperty("item_type")] public int Type_Main { get; set; }
        [JsonProperty("item_type2")] public int Type_Sub { get; set; }
        [JsonProperty("panel")] public int Panel_Type { get; set; }
        [JsonProperty("rarity")] public int Rarity { get; set; }
        [JsonProperty("coin")] public int Coin { get; set; }
        [JsonProperty("medal")] public int Medal { get; set; }
        [JsonProperty("diamond")] public int Diamond { get; set; }
        [JsonProperty("price")] public int Price { get; set; }

        [JsonProperty("theme_id")] public int Theme_Id { get; set; }
        [JsonProperty("theme_name")] public string Theme_Name { get; set; }
        /// <summary>
        /// The JSON key "action" fills Special_Id; only the string in the attribute has to match
        /// the data, not the property name.
        /// </summary>
        [JsonProperty("action")] public int Special_Id { get; set; }
        [JsonProperty("special_pos_x")] public int Special_Pos_X { get; set; }
        [JsonProperty("special_pos_y")] public int Special_Pos_Y { get; set; }

        /// <summary>
        /// Can_rot is read as an int rather than a bool, so the data supplies a number here.
        /// </summary>
        [JsonProperty("can_rot")] public int Can_rot { get; set; }
        public FurnitureData()
        { }

        /// <summary>
        /// Returns the label for a main category code. Any code outside -1 to 2 yields an empty
        /// string rather than an exception, so callers can test for empty to detect an unknown
        /// code.
        /// </summary>
        public static string MainCategory(int a_MainCategory)
        {
            switch (a_MainCategory)
            {
                case -1:
                    return "全て";
                case 0:
                    return "壁・床・扉・窓";
                case 1:
                    return "壁の家具";
                case 2:
                    return "床の家具";
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Switches on the main code first, because the same sub code means different things under
        /// each main code: sub code 1 gives the floor label under main 0, the clock label under
        /// main 1 and the appliance label under main 2. Main code -1 has no sub labels and, like
        /// any unknown pair, returns an empty string.
        /// </summary>
        public static string SubCategory(int a_MainCategory, int a_SubCategory)
        {
            switch (a_MainCategory)
            {
                case 0:
                    switch (a_SubCategory)
                    {
                        case -1:
                            return "全て";
                        case 0:
                            return "壁";
                        case 1:
                            return "床";
                        case 2:
                            return "扉";
                        case 3:
                            return "窓";
                        default:
                            return string.Empty;
                    }
                case 1:
                    switch (a_SubCategory)
                    {
                        case -1:
                            return "全て";
                        case 0:
                            return "タペストリー";
                        case 1:
                            return "時計";
                        case 2:
                            return "壁掛け照明";
                        case 3:
                            return "その他";
                        default:
                            return string.Empty;
                    }
                case 2:
                    switch (a_SubCategory)
                    {
                        case -1:
                            return "全て";
                        case 0:
                            return "家具";
                        case 1:
                            return "家電";
                        case 2:
                            return "水まわり";
                        case 3:
                            return "置物";
                        case 4:
                            return "観葉植物";
                        case 5:
                            return "小物";
                        case 6:
                            return "敷物";
                        case 7:
                            return "その他";
                        default:
                            return string.Empty;
                    }
                default:
                    return string.Empty;
            }
        }
    }
}
