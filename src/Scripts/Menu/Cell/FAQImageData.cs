/*
 * FAQ element data that carries the asset name of an image to load.
 */
using UnityEngine;

public class FAQImageData : FAQWebViewData
{
    public string Name{ get; private set; }

    public FAQImageData(FAQElementType type, string name) : base(type)
    {
        Name = name;
    }
}
