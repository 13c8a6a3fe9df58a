using Solnelix.Models;

/// <summary>
/// ギフトボックス・報酬一覧の1件
/// </summary>
public class GiftBoxData
{
    public string ItemName { get; set; }
    public int ItemId { get; private set; }
    public int ItemNumber { get; private set; }
    public string Date { get; private set; }
    public Gift gift;

    public GiftBoxData(string itemName, int itemId, int itemNumber, string date)
    {
        ItemName = itemName;
        ItemId = itemId;
        ItemNumber = itemNumber;
        Date = date;
    }
}
