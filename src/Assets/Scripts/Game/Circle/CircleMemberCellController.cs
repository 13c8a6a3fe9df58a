/*
 * A member row in the circle member list, built on FriendCellBaseController. Init converts a
 * CircleMemberProfile into FriendData so the base class can render it, and shows the leader mark
 * for the host. The message label and new mark are filled afterwards. Edit-mode and limit events
 * come from CircleMemberController through the two Register methods.
 */
using UnityEngine;
using Solnelix.Models;


public class CircleMemberCellController : FriendCellBaseController
{
		[SerializeField]
		protected UILabel _message;
		[SerializeField]
		private GameObject _newMarkGO;
		[SerializeField]
		protected UISprite _leader;
		[SerializeField]
		private GameObject DammyCharacter;

        /// <summary>
        /// Set by Init; OnAvatarIconClick reads it, so Init must run before the row can be clicked.
        /// </summary>
        public Solnelix.Models.CircleModel.CircleMemberProfile Profile { get; private set; }

        protected override void Start()
		{
				base.Start();
		}

		public void Init(Solnelix.Models.CircleModel.CircleMemberProfile profile)
		{
            Profile = profile;
            if (profile.Grade == eMemberType.Host)
			{
					_leader.gameObject.SetActive(true);
			}
			else
			{
					_leader.gameObject.SetActive(false);
			}

            // The FriendData gets the member's id and name plus two empty strings. Its profile is
            // filled from the member's basic info and appearance.
            FriendData data = new FriendData(profile.Member.PlayerInfo.Id, profile.Member.PlayerInfo.Name, string.Empty, string.Empty);
            data.friendProfile = new Solnelix.Models.OthersSummaryProfile();
			data.friendProfile.SetBasicProfile(profile.Member.PlayerInfo, profile.Member.Appearance);

			UpdateCellData(data, false, false);
		}
		
		/// <summary>
		/// Runs the base update first, then sets the message and new mark only when those objects
		/// are assigned.
		/// </summary>
		public void UpdateCellData(FriendData friendData, bool isEditMode, bool force) {
			base.UpdateCellData(friendData, isEditMode, force);
            if(_message != null) {
                _message.text = friendData.friendProfile.PlayerInfo.StatusMessage;
            }
            if(_newMarkGO != null) {
                _newMarkGO.SetActive(friendData.friendProfile.IsNew);
            }
		}
		
		/// <summary>
		/// This override only activates the DammyCharacter object.
		/// </summary>
		public override void UpdateAvtarIcon(FriendDataBasic friendData)
		{
		    DammyCharacter.SetActive(true);
		}
		
		/// <summary>
		/// Pass true to subscribe and false to unsubscribe. Calls need to be paired so the handler
		/// is neither attached twice nor left attached to the controller.
		/// </summary>
		public void RegisterEditEvent(CircleMemberController friendTableView, bool isRegister) {
			if (isRegister) {
				friendTableView.EnterEditModeEvent += EnterOrOutEditMode;
			} else {
				friendTableView.EnterEditModeEvent -= EnterOrOutEditMode;
			}
		}
		
		public void RegisterCheckLimitEvent(CircleMemberController friendTableView, bool isRegister) {
			if (isRegister) {
				friendTableView.CheckLimitEvent += OnCheckReachLimit;
			} else {
				friendTableView.CheckLimitEvent -= OnCheckReachLimit;
			}
		}
		
		/// <summary>
		/// True while the inherited check box toggle is on.
		/// </summary>
		public bool IsDeleteCheck
		{
				get
				{
						return _checkBoxToggle.value;
				}
		}
    /// <summary>
    /// A click on the local player's own row does nothing: no sound and no base handling.
    /// </summary>
    public override void OnAvatarIconClick()
    {
        if(Profile.Member.PlayerInfo.Id == Solnelix.Models.ProfileModel.Instance.CurrentPlayer.BasicInfo.Id) {
            return;
        }
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap2");
        base.OnAvatarIconClick();
    }

}
