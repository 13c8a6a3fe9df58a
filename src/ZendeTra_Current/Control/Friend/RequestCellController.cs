/*
 * Drives one row of the friend-request list: it shows the new-request mark, sets the confirm
 * button's label, and reports a confirm tap as the row's table index through ConfirmEvent.
 * RequestTableViewController subscribes to ConfirmEvent when it creates the cell. It calls
 * RegisterEditEvent and RegisterCheckLimitEvent with true each time it fills the row and with
 * false when the row is killed, so the cell follows the table's edit-mode and delete-limit events.
 */
using UnityEngine;

public class RequestCellController : FriendCellBaseController
{
    public delegate void ConfirmHandler(int rowIndex);

    public event ConfirmHandler ConfirmEvent;

    [SerializeField]
    private UIButton _confirmButton;

    [SerializeField]
    private UILabel _confirmButtonLabel;

    [SerializeField]
    private GameObject _newMarkGO;

    protected override void Start()
    {
        base.Start();
        // Assigning to onClick replaces any earlier click handler on the button instead of adding
        // another.
        UIEventListener.Get(_confirmButton.gameObject).onClick = OnConfirmButtonClick;
        _confirmButtonLabel.text = Solnelix.SR.FriendRequestConfirm;
    }

    public void UpdateCellData(RequestData requestData, bool isEditMode)
    {
        base.UpdateCellData(requestData, isEditMode, false);
        _newMarkGO.SetActive(requestData.friendProfile.IsNew);
    }

    private void OnConfirmButtonClick(GameObject go)
    {
        if (ConfirmEvent != null)
        {
            // The index is read at click time rather than stored, because the table controller
            // reuses cells for different rows.
            int index = base.gameObject.GetComponent<UITableViewCell>().Index;
            ConfirmEvent(index);
        }
    }
    public void RegisterEditEvent(RequestTableViewController requestTableView, bool isRegister)
    {
        if (isRegister)
        {
            // Delegate removal matches by target and method, so the new delegate removes the
            // earlier one. Each true call adds one more subscription and must be balanced by a
            // false call.
            requestTableView.EnterEditModeEvent += new RequestTableViewController.EnterEditModeHandler(this.EnterOrOutEditMode);
        }
        else
        {
            requestTableView.EnterEditModeEvent -= new RequestTableViewController.EnterEditModeHandler(this.EnterOrOutEditMode);
        }
    }
    public void RegisterCheckLimitEvent(RequestTableViewController requestTableView, bool isRegister)
    {
        if (isRegister)
        {
            requestTableView.CheckLimitEvent += new RequestTableViewController.CheckLimitHandler(this.OnCheckReachLimit);
        }
        else
        {
            requestTableView.CheckLimitEvent -= new RequestTableViewController.CheckLimitHandler(this.OnCheckReachLimit);
        }
    }
}
