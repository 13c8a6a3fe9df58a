using UnityEngine;
using System;
using Solnelix.Models;

/// <summary>
/// Friend invitation: the clipboard and the share targets (Facebook, Twitter, LINE) of the invite message.
/// </summary>
public static class FriendInvitationUtil
{
    public static void SetClipboard(string text)
    {
        GUIUtility.systemCopyBuffer = text;
    }

    // the device's Facebook account answers through SendMessage(callback, resultCode): "-1" = no account set
    public static void InviteByFacebook(GameObject target, string callback)
    {
        target.SendMessage(callback, "-1", SendMessageOptions.DontRequireReceiver);
    }

    public static void InviteByTwitter()
    {
        Application.OpenURL("https://twitter.com/intent/tweet?text=" + Uri.EscapeDataString(InviteMessage()));
    }

    public static void InviteByLine()
    {
        Application.OpenURL("line://msg/text/" + Uri.EscapeDataString(InviteMessage()));
    }

    private static string InviteMessage()
    {
        int userCode = ProfileModel.Instance.CurrentPlayer.BasicInfo.UserCode;
        return Solnelix.SR.MenuShareMsg(userCode, ZendeTra.ForceUpdatePopup.AppStoreURL, ZendeTra.ForceUpdatePopup.GooglePlayURL);
    }
}
