/*
 * Shows the cell's text label only while the table is in edit mode.
 */
using UnityEngine;

public class TextEmptyCellController : MonoBehaviour
{
    [SerializeField]
    private UILabel _txtLabel;

    public void UpdateCellData(bool isEditMode)
    {
        _txtLabel.gameObject.SetActive(isEditMode);
    }
}
