/*
 * Drives one search-result row. It enables or greys the request button according to the profile's
 * CanSendFriendRequest and reports a tap as the row's table index through ConfirmEvent, which
 * SearchTableViewController handles.
 */
using UnityEngine;

public class SearchCellController : FriendCellBaseController
{
    public delegate void ConfirmHandler(int rowIndex);

    public event ConfirmHandler ConfirmEvent;
   
    [SerializeField]
    private UIButton _requestButton;

    protected override void Start()
    {
        base.Start();
        UIEventListener.Get(_requestButton.gameObject).onClick = OnConfirmButtonClick;
    }

    public void UpdateCellData(SearchData searchData)
    {
        SetRequestBtnEnabled(searchData.friendProfile.CanSendFriendRequest);
        base.UpdateCellData(searchData);
    }

    private void OnConfirmButtonClick(GameObject go)
    {
        if (ConfirmEvent != null)
        {
            int index = base.gameObject.GetComponent<UITableViewCell>().Index;
            ConfirmEvent(index);
        }
    }
    /// <summary>
    /// SearchTableViewController also calls this after a request is sent, to lock the button
    /// without refilling the row.
    /// </summary>
    public void SetRequestBtnEnabled(bool isEnabled)
    {
        _requestButton.isEnabled = isEnabled;
        _requestButton.GetComponent<UISprite>().color = isEnabled ? Color.white : Color.gray;
    }
}
