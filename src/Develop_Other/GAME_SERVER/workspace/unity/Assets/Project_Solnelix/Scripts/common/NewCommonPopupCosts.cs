/*
 * Shows a cost or reward line: an icon chosen by item kind, a number and an optional caption.
 */
using UnityEngine;
using ZendeTra;
using Solnelix.Models;

public class NewCommonPopupCosts : MonoBehaviour {
    [SerializeField] private UISprite m_Icon;
    [SerializeField] private UILabel m_Title;
    [SerializeField] private UILabel m_Num;

    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// Coin, FriendPoint, Diamond and Medal each have a plain icon and, when add is true, an
    /// increase variant; any other item type leaves the icon sprite as it was.
    /// </summary>
    public void SetData(GameItemType type, int num, string caption, bool add)
    {
        if (type == GameItemType.Coin)
        {
            if (add)
            {
                m_Icon.spriteName = "icon_moneyup";
            }
            else
            {
                m_Icon.spriteName = "icon_coin";
            }
        }
        else if (type == GameItemType.FriendPoint)
        {
            if (add)
            {
                m_Icon.spriteName = "icon_waipointup";
            }
            else
            {
                m_Icon.spriteName = "icon_waipoint_small";
            }
        }
        else if (type == GameItemType.Diamond)
        {
            if (add)
            {
                m_Icon.spriteName = "icon_diaup";
            }
            else
            {
                m_Icon.spriteName = "icon_dia";
            }
        }
        else if (type == GameItemType.Medal)
        {
            if (add)
            {
                m_Icon.spriteName = "icon_medalup";
            }
            else
            {
                m_Icon.spriteName = "icon_medal";
            }
        }

        m_Num.text = num.ToString();

        // A null caption keeps the existing title text, while an empty string clears it.
        if (caption != null)
        {
            m_Title.text = caption;
        }
        return;
    }
}
