using UnityEngine;

public class NotiGameItemCellController : MonoBehaviour
{
    [SerializeField]
    private GameItemIconController _itemIcon = null;

    public void UpdateCellData(NotiGameItemData gData)
    {
        _itemIcon.SetData(gData.ItemType, gData.ItemId, -1);
        UIWidget widget = _itemIcon.GetComponent<UIWidget>();
        gData.Height = (widget != null ? widget.height : 100) + 20;
    }
}
