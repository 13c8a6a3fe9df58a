using UnityEngine;

/// <summary>
/// プレイヤーのバナー (アバターアイコン・名前・アピールマーク)
/// </summary>
public class PlayerBannerController : MonoBehaviour
{
    [SerializeField]
    private AvatarIconController _userIcon;

    [SerializeField]
    private UILabel _nameLabel;

    [SerializeField]
    private UISprite _appeal;

    public void UpdatePlayerBanner(FriendDataBasic friendData)
    {
        if (_nameLabel != null)
        {
            _nameLabel.text = friendData.UserName;
        }

        if (_userIcon != null)
        {
            _userIcon.SetIcon(friendData.PlayerID.ToString());
        }

        if (_appeal != null && friendData.friendProfile != null)
        {
            _appeal.atlas = GlobalUIController.Instance.GetAppealMarkAtlas();
            _appeal.spriteName = "appeal_" + friendData.friendProfile.PlayerInfo.AppeaMarkID;
        }
    }
}
