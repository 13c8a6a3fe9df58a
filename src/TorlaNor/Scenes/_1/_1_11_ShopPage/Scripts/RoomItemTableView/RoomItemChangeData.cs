/*
 * Row data for an exchangeable furniture item. The furniture's name and description fill the two
 * message slots, and the exchange data and owned count are kept for the detail view.
 */
namespace TorlaNor.Scenes._1._1_11_ShopPage.Scripts.RoomItemTableView
{
    public class RoomItemChangeData : GoodData
    {
        /// <summary>
        /// buttonTitle is passed straight to the GoodData constructor.
        /// </summary>
        public RoomItemChangeData(RoomItemExchangeData furnitureData, int haveCount, string buttonTitle) : base(buttonTitle)
        {
            Msg_1 = furnitureData.ItemFurnitureData.Name;
            Msg_2 = furnitureData.ItemFurnitureData.Description;
            FurnitureData = furnitureData;
            HaveCount = haveCount;
        }

        public RoomItemExchangeData FurnitureData {
            get; private set;
        }

        public int HaveCount {
            get; private set;
        }
    }
}
