/*
 * Shop list entry for an avatar item: it passes the button title to GoodData, copies the item's
 * name and description into Msg_1 and Msg_2, and keeps the exchange data and the owned count.
 */
using Solnelix.Models;

namespace TorlaNor.Scenes._1._1_11_ShopPage.Scripts.AvaterItemTableView
{
    public class AvaterItemChangeData : GoodData
    {
        public AvaterItemExchangeData avaterItemExchangeData { get; private set; }
        public int HaveCount { get; private set; }
        public AvaterItemChangeData(AvaterItemExchangeData avaterItemExchangeData, int haveCount,  string buttonTitle) : base(buttonTitle)
        {
            Msg_1           = avaterItemExchangeData.ItemEquipmentData.Name;
            Msg_2           = avaterItemExchangeData.ItemEquipmentData.Description;
            this.avaterItemExchangeData    = avaterItemExchangeData;
            HaveCount = haveCount;
        }

    }
}
