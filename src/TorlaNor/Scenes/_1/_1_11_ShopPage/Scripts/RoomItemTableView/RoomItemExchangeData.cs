/*
 * Pairs an item's exchange terms with its furniture record, for the shop rows and cells.
 */
using Solnelix.Models;

namespace TorlaNor.Scenes._1._1_11_ShopPage.Scripts.RoomItemTableView
{
    public class RoomItemExchangeData
    {
        public RoomItemExchange ExchangeData;
        public FurnitureData ItemFurnitureData;
    }
}
