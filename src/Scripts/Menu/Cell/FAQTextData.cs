using UnityEngine;

public class FAQTextData : FAQWebViewData
{
    public string Text{ get; private set; }

    public FAQTextData(FAQElementType type, string text) : base(type)
    {
        Text = text;
    }
}
