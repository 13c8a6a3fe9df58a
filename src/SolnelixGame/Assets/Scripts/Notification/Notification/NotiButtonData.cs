using UnityEngine;

/// <summary>
/// Link button row of a notification detail.
/// </summary>
public class NotiButtonData : FAQLinkData
{
    public NotiButtonData(FAQElementType type, string txt, string url) : base(type, txt, url)
    {
    }
}
