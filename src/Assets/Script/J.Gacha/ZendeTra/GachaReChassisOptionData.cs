/*
 * A plain holder that pairs a chassis id with its gacha option data and a discount flag.
 */
using Solnelix.Models;

namespace ZendeTra
{
    public class GachaReChassisOptionData
    {
        public int ChassisId;

        public GachaOptionData GachaOptionData;

        /// <summary>
        /// The flag is an int, not a bool, so its values are set by whoever builds the object.
        /// </summary>
        public int IsDiscount;

        public GachaReChassisOptionData(int a_ChassisId, GachaOptionData a_GachaOptionData, int a_IsDiscount)
        {
            ChassisId = a_ChassisId;
            GachaOptionData = a_GachaOptionData;
            IsDiscount = a_IsDiscount;
        }
    }
}
