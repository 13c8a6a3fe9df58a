/*
 * Holds the data for one chat message: sender identity, avatar and profile, text, timestamps and
 * colours. ChatNotifyController reads it to build a notifier line, and IsText picks a text line or
 * an image line.
 */
using UnityEngine;
using Solnelix.Models;

public class ChatLineData
{
    public int MessageID;
    public int UserID;
    public bool IsPlayer;
    public bool IsText;
    public int Index;
    public int Appeal;
    public string ThumbName;
    public string Name;
    public string Content;
    public string Date;
    public string Time;
    public Color BGColor;
    public AvatarAppearance Appear;
    public MyPageProfile Profile;
    public BasicProfile BasicInfo;
}
