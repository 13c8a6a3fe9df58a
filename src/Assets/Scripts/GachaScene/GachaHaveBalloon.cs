/*
 * Shows the currency a gacha costs: its icon, the amount the player holds and, for diamonds only,
 * a button to the shop. Set stores the cost type, fills the icon and count from the item type data
 * with the pay flag, and toggles the pay marker. OnShopButton plays the select sound and opens the
 * diamond shop for diamonds or the coin shop for any other type.
 */
using UnityEngine;
using ZendeTra;
using Solnelix.Models;

public class GachaHaveBalloon : MonoBehaviour 
{
    //背景のスプライト
    [SerializeField]
    private UISprite m_Background = null;
    //アイテムのスプライド
    [SerializeField]
    private UISprite m_Icon = null;
    //アイテムの名前
    [SerializeField]
    private UILabel m_Title = null;
    //所持しているアイテム数
    [SerializeField]
    private UILabel m_HaveLabel = null;
    //ショップに飛ぶボタンスプライン
    [SerializeField]
    private UISprite m_PayButton = null;

    private GameItemType m_CostType;

    [SerializeField]
    private GameObject m_Pay = null;

    public void Set(GameItemType a_CostType, bool a_Pay)
    {
        m_CostType = a_CostType;
        ItemTypeData.SetItemIcon(m_Icon, a_CostType);
        m_Pay.SetActive(a_Pay);
        // The count is looked up with the same pay flag that toggles the marker.
        SetHaveValue(ItemTypeData.GetItemNum(a_CostType, a_Pay));


        switch (m_CostType)
        {
        case GameItemType.Diamond:
			m_PayButton.gameObject.SetActive(true);
            break;
        default:
			m_PayButton.gameObject.SetActive(false);
            break;

        }
		
		// Applied after the cost-type switch so rookie players never see the shop button, even for
		// diamonds.
		if(GachaSceneController.Instance.m_IsRookie){
			m_PayButton.gameObject.SetActive(false);
		}
        
    }

    /// <summary>
    /// 所持アイテム数を設定する。
    /// </summary>
    /// <param name="value"></param>
    public void SetHaveValue(int value)
    {
        m_HaveLabel.text = value.ToString();
    }

    public void OnShopButton()
    {
        switch (m_CostType)
        {
            case GameItemType.Diamond:
                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.PlaySE("Sound/SE/se_select", 1.0f, false);
                }
                NavigationHelper.Instance.Navigate(typeof(ShopPage), ShopPage.ShopType.ShopDiamond.ToString(), true);
                break;
            default:
                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.PlaySE("Sound/SE/se_select", 1.0f, false);
                }
                NavigationHelper.Instance.Navigate(typeof(ShopPage), ShopPage.ShopType.ShopCoin.ToString(), true);
                break;
        }
    }
}
