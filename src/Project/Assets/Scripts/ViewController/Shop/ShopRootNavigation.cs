/*
 * Builds the root shop screen. Start binds each button object to its ShopNo row by Id, gives it
 * the icons valid right now, and disables buttons outside their period. It also makes every grid
 * order buttons by ShopNo.Sort. A coroutine then fetches the exchange banner list and requests a
 * texture for each banner and each distinct picture. It waits for every load, then hands all of
 * them to the banner controller.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Solnelix;
using Solnelix.Models;
using System.Linq;

namespace TorlaNor.Scenes._1._1_11_ShopPage.Scripts
{
    /// <summary>
    /// ショップ・カタログのルート画面
    /// </summary>
    public class ShopRootNavigation : MonoBehaviour
    {
        [SerializeField] private GameObject[] _buttonObjects;
        [SerializeField] private UIGrid[] _buttonGrids;
        [SerializeField] private ShopBannerController _bannerController;
        private readonly List<ShopRootButtonBase> _shopButtons = new List<ShopRootButtonBase>();

        void Start()
        {
            // ショップ・カタログのボタン
            var shops = ShopModel.Instance.ShopNoData.ToList();
            // ボタンのアイコン「セール!」「NEW!」アイコン
            var icons = ShopModel.Instance.ShopIconData.ToList();
            foreach (var buttonObject in _buttonObjects)
            {
                // Each object must carry a ShopRootButtonBase. Find returns null when no row has
                // the button's Id, and HideButtons then disables that button.
                var button = buttonObject.GetComponent<ShopRootButtonBase>();
                var shop = (shops.Find(x => x.Id == button.Id));
                button.Initialize(shop);
                // Icons are filtered by shop and by time window once, at Start; a window that
                // opens later is not picked up until Start runs again.
                button.SetIcon(icons.FindAll(x => x.ShopId == button.Id)
                    .Where(x => TimeWindowValidator.WithinTimeWindow(x.StartAt, x.EndAt)));
                _shopButtons.Add(button);
            }
            HideButtons();

            foreach (var grid in _buttonGrids)
            {
                // The comparer is registered before switching to custom sorting, so Reposition
                // already orders by Sort.
                grid.onCustomSort += Sort;
                grid.sorting = UIGrid.Sorting.Custom;
                grid.Reposition();
            }

            StartCoroutine(BannerLoadEnumerator());
        }

        private System.Collections.IEnumerator BannerLoadEnumerator()
        {
            LoadingLite.Show();

            var bannerList = ShopModel.Instance.GetExchangeBannerList();

            yield return bannerList.AsCoroutine();

            List<SLoadObj> loadObjs = new List<SLoadObj>();
            List<ShopBanner> bannerCoupons = new List<ShopBanner>();
            Dictionary<string, SLoadObj> pictures = new Dictionary<string, SLoadObj>();
            foreach (ShopBanner shopBanner in bannerList.Result)
            {
                string rootPath = "Textures/BannerShop/";
                string path = Path.Combine(rootPath, shopBanner.AssetbundleName);
                SLoadObj loader = ResourceManager.Instance.LoadRequestStr(path, string.Empty);
                loadObjs.Add(loader);

                bannerCoupons.Add(shopBanner);

                string pic = shopBanner.Picture;
                // Pictures that are null or at most two characters get no load, and a repeated
                // picture keeps its first loader. A picture equal to the banner's own bundle name
                // reuses that banner's loader instead of requesting it twice.
                if (pic == null || pic.Length <= 2)
                {
                }
                else if (pictures.ContainsKey(pic))
                {
                }
                else
                {
                    if (pic.Equals(shopBanner.AssetbundleName))
                        pictures.Add(pic, loader);
                    else
                    {
                        path = rootPath + pic;
                        SLoadObj loader2 = ResourceManager.Instance.LoadRequestStr(path, string.Empty);
                        pictures.Add(pic, loader2);
                    }
                }
            }

            int cnt = 0;
            // Waits for the banner loads in list order, polling the current one each frame.
            while (cnt < loadObjs.Count)
            {
                while (!loadObjs[cnt].isLoaded)
                {
                    yield return null;
                }
                cnt++;
            }

            cnt = 0;
            // One pass of the inner loop waits on every picture and counts each one, so cnt
            // reaches pictures.Count and the outer loop ends; an empty dictionary skips it.
            while (cnt < pictures.Count)
            {
                foreach (string key in pictures.Keys)
                {
                    while (!pictures[key].isLoaded)
                    {
                        yield return null;
                    }
                    cnt++;
                }
            }

            // Without a banner controller the loads are left unused, but the loading indicator is
            // still hidden below.
            if (_bannerController != null)
            {
                _bannerController.SetLoader(loadObjs, bannerCoupons, pictures);
            }

            LoadingLite.Hide();
        }

        /// <summary>
        /// Ascending by ShopNo.Sort; for example, sorts 3 and 5 give -2, so x comes first. A
        /// missing component or an unbound button (-1) compares as equal.
        /// </summary>
        private static int Sort(Transform x, Transform y)
        {
            var shopRootButtonX = x.GetComponent<ShopRootButtonBase>();
            var shopRootButtonY = y.GetComponent<ShopRootButtonBase>();

            if (shopRootButtonX == null || shopRootButtonY == null) return 0;
            if (shopRootButtonX.GetSortNo() == -1 || shopRootButtonY.GetSortNo() == -1) return 0;
            return shopRootButtonX.GetSortNo() - shopRootButtonY.GetSortNo();
        }

        /// <summary>
        /// ショップ・カタログのトップ画面のボタンで表示がshopテーブルの個以外の時間でボタンを使用不可にするメソッド
        /// </summary>
        private void HideButtons()
        {
            // Every button whose row is missing or out of its window gets HideObject.
            var shopButtons = _shopButtons.Where(x => !x.IsInEffectivePeriod());
            foreach (var shopButton in shopButtons)
            {
                shopButton.HideObject();
            }
        }
    }
}
