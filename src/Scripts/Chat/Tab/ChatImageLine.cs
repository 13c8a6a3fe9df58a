using UnityEngine;

public class ChatImageLine : ChatBaseLine
{
    [SerializeField]
    private UISprite m_Image;

    public override void SetContent(string s)
    {
        if (GlobalUIController.Instance != null)
        {
            m_Image.atlas = GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.ChatImage);
        }
        m_Image.spriteName = s;
        m_Image.MakePixelPerfect();
    }

    protected override void UpdateAlpha()
    {
        base.UpdateAlpha();
        m_Image.alpha = Alpha;
    }
}
