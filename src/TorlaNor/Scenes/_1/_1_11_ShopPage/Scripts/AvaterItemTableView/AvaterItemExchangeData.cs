/*
 * Pairs a shop exchange entry, with its price and currency, with an equipment's data.
 */
using Solnelix.Models;

namespace TorlaNor.Scenes._1._1_11_ShopPage.Scripts.AvaterItemTableView
{
    public class AvaterItemExchangeData
    {
        public AvaterItemExchange ExchangeData;
        public EquipmentData      ItemEquipmentData;
    }
}
