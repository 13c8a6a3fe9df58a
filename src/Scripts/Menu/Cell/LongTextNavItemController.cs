using UnityEngine;

public class LongTextNavItemController : LongTextNaviItemBase
{
    [SerializeField]
    private LongTextCellController _longTextCell = null;

    public override void SetText(string title, string text)
    {
        _longTextCell.UpdateCellData(title, text);
    }
}
