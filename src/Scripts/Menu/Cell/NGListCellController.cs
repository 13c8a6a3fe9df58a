/*
 * Defines the row data and the cell for an NG user list. NGListData builds a friend-style entry
 * from an NG user, wrapping the user's basic info and avatar into a summary profile. The cell
 * displays the entry through the friend cell base and, when unlocked, passes the row's data to the
 * unLock callback if one is set.
 */
using UnityEngine;
using Solnelix.Models;
using System;
using Solnelix;

public class NGListData : FriendData
{
    public string ThumbName { get; set; }
   

    public NGListData(NGUser user, string lastLoginDate):
        base (user.BasicInfo.Id,user.BasicInfo.Name,lastLoginDate,user.BasicInfo.StatusMessage)
    {
        AvatarAppearance avatar = user.Avatar;

        BasicProfile bProfile = new BasicProfile();
        bProfile.SetBasicProfile(user.BasicInfo, avatar);

        this.friendProfile = new OthersSummaryProfile(bProfile);
    }
}

public class NGListCellController : FriendCellBaseController {

    public Action<FriendDataBasic> unLock;

	// Use this for initialization
	protected override void Start () {
        base.Start();
	}

     public void UpdateCellData(FriendData friendData)
     {
         base.UpdateCellData(friendData);
     }

     public void OnUnlock()
     {
         if (unLock != null)
         {
             unLock(_friendDataBasic);
         }
     }

    public virtual void OnAvatarIconClick() {
        
    }
}
