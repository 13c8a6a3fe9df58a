/*
 * Drives one row in a list of circle join requests and reuses the friend cell base to show the
 * applicant. Init turns the request profile into a FriendData with a basic profile so the base
 * class can draw it. The confirm button raises ConfirmEvent with the request id kept on Profile.
 * The Register methods subscribe the cell to the list controller's edit-mode and limit-check
 * events, or unsubscribe it, so each call with true needs a matching call with false before the
 * cell is dropped.
 */
using UnityEngine;
using Solnelix.Models;

public class CircleRequestCellController : FriendCellBaseController
{
    public delegate void ConfirmHandler(int request_id);
    public event ConfirmHandler ConfirmEvent;
    public CircleModel.CircleRequestMemberProfile Profile { get; private set; }

    [SerializeField]
    private UIButton _confirmButton;
    [SerializeField]
    private UILabel _confirmButtonLabel;

    [SerializeField]
    private GameObject _newMarkGO;

    [SerializeField]
    private GameObject DammyCharacter;
    
    protected override void Start()
    {
        base.Start();
        
        UIEventListener.Get(_confirmButton.gameObject).onClick = OnConfirmButtonClick;
        _confirmButtonLabel.text = Solnelix.SR.FriendRequestConfirm;
    }


    public void Init(CircleModel.CircleRequestMemberProfile profile)
    {
        this.Profile = profile;
        var friend = new FriendData(profile.Member.PlayerInfo.Id, profile.Member.PlayerInfo.Name, string.Empty, string.Empty);
        friend.friendProfile = new Solnelix.Models.OthersSummaryProfile();
        friend.friendProfile.SetBasicProfile(profile.Member.PlayerInfo, profile.Member.Appearance);

        // The second argument is the edit-mode flag, as in UpdateCellData below, so a cell built
        // by Init starts outside edit mode.
        base.UpdateCellData(friend, false, false);
    }

    public void UpdateCellData(RequestData requestData, bool isEditMode)
    {
        base.UpdateCellData(requestData, isEditMode, false);
        _newMarkGO.SetActive(requestData.friendProfile.IsNew);
    }


    public override void UpdateAvtarIcon(FriendDataBasic friendData)
    {
        // Ignores the data passed in and always shows the DammyCharacter object in place of an
        // avatar.
        DammyCharacter.SetActive(true);
    }


    private void OnConfirmButtonClick(GameObject go)
    {
        // Both checks matter: if nothing is subscribed, or Init has not yet set Profile, a click
        // does nothing.
        if (ConfirmEvent != null && Profile != null)
        {
            ConfirmEvent(Profile.RequestId);
        }
    }
    
    public void RegisterEditEvent(CircleMemberController friendTableView, bool isRegister)
    {
        if (isRegister)
        {
            friendTableView.EnterEditModeEvent += new CircleMemberController.EnterEditModeHandler(this.EnterOrOutEditMode);
        }
        else
        {
            friendTableView.EnterEditModeEvent -= new CircleMemberController.EnterEditModeHandler(this.EnterOrOutEditMode);
        }
    }

    public void RegisterCheckLimitEvent(CircleMemberController friendTableView, bool isRegister)
    {
        if (isRegister)
        {
            friendTableView.CheckLimitEvent += new CircleMemberController.CheckLimitHandler(this.OnCheckReachLimit);
        }
        else
        {
            friendTableView.CheckLimitEvent -= new CircleMemberController.CheckLimitHandler(this.OnCheckReachLimit);
        }
    }

    public bool IsDeleteCheck { get { return _checkBoxToggle.value; } }
}
