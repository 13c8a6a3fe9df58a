/*
 * Friend-invitation cell. It shows the player's own invite code, copies it to the clipboard, opens
 * the invite popup when code entry finishes, and starts sharing through Facebook, Twitter or LINE.
 * Each share button plays a select sound first.
 */
using UnityEngine;
using Solnelix.Models;
using ZendeTra;
using Solnelix;

public class FriendInviteCellController : MonoBehaviour {
    #region Inspector
    [SerializeField]
    private UILabel _selfCodeLabel = null;

    [SerializeField]
    private UIInput _friendCodeInput = null;
    #endregion
   public void UpdateCellData(string selfCode)
   {
       _selfCodeLabel.text=selfCode;
   }

   public void OnInputFinished()
   {
       PopUp.CreateMenuFriendInvitePopup();
   }

   public void OnClickCopy()
   {
       FriendInvitationUtil.SetClipboard(_selfCodeLabel.text);
   }

   public void OnShareToFaceBook()
   {
       SoundManager.Instance.PlaySE("Sound/SE/se_select");
       // This GameObject and a method name are passed so that the result can be delivered by name
       // to OnShareFacebookResult.
       FriendInvitationUtil.InviteByFacebook(gameObject, "OnShareFacebookResult");
   }

   private void OnShareFacebookResult(string resultCode)
   {
       // Only code "-1" produces a prompt, telling the player that no Facebook account is set up
       // on the device; other codes are ignored.
       if (resultCode == "-1")
       {
           string title = "エラー";
           string msg = "Facebookアカウントが設定されていません。\nホーム画面の「設定」>「Facebook」でアカウントを設定してください。";
           PopUp.CreateCommonPrompt(title, msg);
       }
   }

   public void OnShareToTwitter()
   {
       SoundManager.Instance.PlaySE("Sound/SE/se_select");

       FriendInvitationUtil.InviteByTwitter();
   }

   public void OnShareToLine()
   {
       SoundManager.Instance.PlaySE("Sound/SE/se_select");
       FriendInvitationUtil.InviteByLine();
   }

    public void OnShareToLobi()
    {
    }
}
