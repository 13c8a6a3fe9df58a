/*
 * A table cell that shows one MaintenanceData entry and reports a confirm tap to listeners with
 * the cell's row index.
 */
using UnityEngine;

public class MaintenanceCellController : MonoBehaviour
{
    public delegate void ConfirmHandler(int rowIndex);
    public event ConfirmHandler ConfirmEvent;

    [SerializeField]
    UILabel _dateUp;
    [SerializeField]
    UILabel _dateDown;

    [SerializeField]
    UILabel _titleLabel;
    [SerializeField]
    UILabel _contentLabel;

    [SerializeField]
    UIToggle _confirmButton;
    [SerializeField]
    GameObject _offToggleGameObject;

    // Use this for initialization
    void Start()
    {
        // Assigns rather than adds, so this replaces any earlier onClick on the toggle.
        UIEventListener.Get(_confirmButton.gameObject).onClick = OnConfirmClick;
    }

    /// <summary>
    /// With no subscriber the tap changes nothing. Otherwise it reports the UITableViewCell's
    /// Index, then hides the toggle sprite and the off object so the cell looks received at once.
    /// </summary>
    void OnConfirmClick(GameObject go)
    {
        if (ConfirmEvent != null)
        {
            ConfirmEvent(gameObject.GetComponent<UITableViewCell>().Index);
            _confirmButton.gameObject.GetComponent<UISprite>().enabled = false;
            _offToggleGameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A received entry shows the toggle set on but disabled, with its sprite and off object
    /// hidden. An unreceived entry shows the opposite, so reused cells are fully reset.
    /// </summary>
    public void UpdateCellData(MaintenanceData mData)
    {
        _dateUp.text = mData.DateUp;
        _dateDown.text = mData.DateDown;
        _titleLabel.text = mData.Title;
        _contentLabel.text = mData.Message;
        _confirmButton.value = mData.IsReceiveItem;
        _confirmButton.enabled = !mData.IsReceiveItem;
        _confirmButton.gameObject.GetComponent<UISprite>().enabled = !mData.IsReceiveItem;
        _offToggleGameObject.SetActive(!mData.IsReceiveItem);
    }

}
