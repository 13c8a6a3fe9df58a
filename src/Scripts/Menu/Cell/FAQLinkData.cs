/*
 * FAQ element data that holds a link's display text and target URL, both set only at construction.
 */
using UnityEngine;

public class FAQLinkData : FAQWebViewData
{
    public string Text{ get; private set; }
    public string LinkURL{ get; private set; }

    public FAQLinkData(FAQElementType type, string txt, string url) : base(type)
    {
        Text = txt;
        LinkURL = url;
    }
}
