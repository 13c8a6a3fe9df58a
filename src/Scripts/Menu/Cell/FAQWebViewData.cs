using UnityEngine;

/// <summary>
/// One element (row) of a rich text page: text, image, button (link) or game item.
/// </summary>
public class FAQWebViewData
{
    public enum FAQElementType
    {
        Text,
        Image,
        Button,
        GameItem,
    }

    public FAQElementType ElementType { get; private set; }

    // set by the cell once it has laid the row out
    public float Height { get; set; }

    public FAQWebViewData(FAQElementType type)
    {
        ElementType = type;
        Height = 100f;
    }
}
