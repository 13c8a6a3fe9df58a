/*
 * Drives one popup button. SetTitle writes the label text. SetBG switches three things together
 * according to a BGType: the sprite, the UIButton's normal sprite and the label colour. Both
 * methods skip, without error, whichever of the label or sprite is not assigned.
 */
using UnityEngine;

public class NewCommonPopupButton : MonoBehaviour
{
    /// <summary>
    /// Holds the title and background style for one button; the parameterless form gives an empty
    /// title with the Normal style.
    /// </summary>
    public class ButtonInfo
    {
        public string Title;
        public BGType BG;

        public ButtonInfo()
        {
            Title = string.Empty;
            BG = BGType.Normal;
        }

        public ButtonInfo(string title, BGType bg)
        {
            Title = title;
            BG = bg;
        }
    };

    /// <summary>
    /// The order of members matters: SetBG casts the value to int to index its colour and sprite
    /// tables, so each table needs one entry per member in this order.
    /// </summary>
    public enum BGType
    {
        Normal,
        Attention,
        Decide,
        Money,
    }

    [SerializeField] private UISprite m_Sprite;
    [SerializeField] private UILabel m_Label;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void SetTitle(string title)
    {
        if (m_Label == null)
        {
            return;
        }

        m_Label.text = title;
        return;
    }

    public void SetBG(BGType type)
    {
        // テキストの色はNGUIのものと同じにしています
        if (m_Label != null)
        {
            Color[] col =
            {
                new Color32(0x44, 0x33, 0x22, 0xff),    // Normal
                new Color32(0xff, 0xff, 0xdd, 0xff),    // Attention
                new Color32(0x44, 0x33, 0x22, 0xff),    // Decide
                new Color32(0xff, 0xff, 0xdd, 0xff),    // Money
            };

            m_Label.color = col[(int)type];
        }

        if (m_Sprite != null)
        {
            string[] spr =
            {
                "btn_nomal",        // Normal
                "btn_attention",    // Attention
                "btn_yellow",       // Decide
                "btn_money",        // Money
            };

            m_Sprite.spriteName = spr[(int)type];
            UIButton button = this.GetComponent<UIButton>();
            if (button != null)
            {
                button.normalSprite = spr[(int)type];
            }
        }
        return;
    }
}
