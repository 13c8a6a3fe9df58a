using UnityEngine;

/// <summary>
/// Image row of a notification detail.
/// </summary>
public class NotiImgData : FAQImageData
{
    public NotiImgData(FAQElementType type, string name) : base(type, name)
    {
    }
}
