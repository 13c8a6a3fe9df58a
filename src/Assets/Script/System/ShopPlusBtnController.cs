/*
 * Button handlers that play a select sound and navigate to the shop page, passing the diamond or
 * coin shop type name as the page parameter.
 */
using UnityEngine;

public class ShopPlusBtnController : MonoBehaviour
{
	public void OnGoToShopDiamondPage()
	{
		SoundManager.Instance.PlaySE("Sound/SE/se_select", 1f, false);
        NavigationHelper.Instance.Navigate(typeof(ZendeTra.ShopPage), ZendeTra.ShopPage.ShopType.ShopDiamond.ToString(), true);
	}

	public void OnGoToShopCoinPage()
	{
		SoundManager.Instance.PlaySE("Sound/SE/se_select", 1f, false);
        NavigationHelper.Instance.Navigate(typeof(ZendeTra.ShopPage), ZendeTra.ShopPage.ShopType.ShopCoin.ToString(), true);
	}
}
