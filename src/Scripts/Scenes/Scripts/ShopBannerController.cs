/*
 * Builds a paged banner strip once loaders are supplied, and reacts when a banner is activated by
 * either opening a popup with its title, caption and picture or navigating to another scene.
 * SetLoader must be called first, and Update then retries SetTexture every frame until m_Loaded is
 * set. That flag is set only after the base setup and every banner and page-indicator child are
 * built. The m_stop and m_IsPopup flags block a second activation until the popup closes or
 * navigation reports NONE.
 */
using System.Collections.Generic;
using UnityEngine;
using TorlaNor;
using Solnelix.Models;

public class ShopBannerController : BannerController
{
    [SerializeField]
    private bool _premium;

    /// <summary>
    /// Banner entries indexed by m_now; while this is null, OnBanner does nothing.
    /// </summary>
    private List<ShopBanner> _coupon;

    /// <summary>
    /// Loaded pictures keyed by a banner's Picture value; OnBanner reads the popup image from here.
    /// </summary>
    private Dictionary<string, SLoadObj> _pictures;

    // Use this for initialization
    private void Start ()
    {
        base.Start();
    }

    protected override void Update()
    {
        if (m_Loaded == false)
        {
            SetTexture();
        }
        base.Update();
    }

    /// <summary>
    /// バナーが画面中央に来た時に呼ばれます。
    /// </summary>
    public override void OnBanner()
    {
        if (m_IsPopup == true)
        {
            return;
        }

        if (m_stop == true)
        {
            return;
        }

        if (_coupon == null)
        {
            return;
        }

        // An m_now past the last entry (e.g. 3 with 3 entries) leaves no banner to act on.
        if (m_now >= _coupon.Count)
        {
            return;
        }
        m_stop = true;

        var banner = _coupon[m_now];

        // A Transfer of -1 selects the popup; any other value goes to scene navigation together
        // with the banner's URL.
        if (banner.Transfer == -1)
        {
            m_IsPopup = true;
            PopUp.CreateBannerPopup(banner.Title, banner.Caption, _pictures[banner.Picture].getTexture2D(), res =>
            {
                m_stop = false;
                m_IsPopup = false;
            });
        }
        else
        {
            m_Navi = GlobalUIController.Instance.ToNextScene(banner.Transfer, banner.BannerUrl);
            // NONE means no navigation happened, so the lock is released to allow another tap.
            if (m_Navi == GlobalUIController.NaviResult.NONE)
            {
                m_stop = false;
            }
        }
    }

    public void SetLoader(List<SLoadObj> loader, List<ShopBanner> coupon,Dictionary<string,SLoadObj> pictures)
    {
        m_Loader = loader;
        _coupon = coupon;
        _pictures = pictures;
    }

    protected override void SetTexture()
    {
        if (m_Loader == null)
        {
            return;
        }
        if (m_Loaded == true)
        {
            return;
        }

        base.SetTexture();

        // One banner and one page marker are made per loader; textures cycle by i modulo the
        // texture count, so 5 loaders over 2 textures use 0,1,0,1,0.
        for (var i = 0; i < m_Loader.Count; i++)
        {
            // バナー生成
            var banner = NGUITools.AddChild(m_BannerBase, m_BannerPrefab);
            banner.name = BannerBase + i.ToString("0000");
            var tex = banner.GetComponent<UITexture>();
            tex.mainTexture = m_texture[i % m_texture.Count];

            // CouponBannerスクリプトにコールバックを設定します。
            var cBanner = banner.GetComponent<CouponBanner>();
            if (cBanner != null)
            {
                // Each banner's activation callback routes back to OnBanner.
                cBanner.OnBanner = OnBanner;
            }
            m_banner.Add(banner);

            // ページー追加
            var page = NGUITools.AddChild(m_Page, m_PagePrefab);
            var ui = page.GetComponent<UISprite>();
            m_light.Add(ui);
        }

        // リポジション
        var grid = m_BannerBase.GetComponent<UIGrid>();
        grid.Reposition();
        grid = m_Page.GetComponent<UIGrid>();
        grid.Reposition();

        // UICenterOnChild.onCenterに関数登録
        m_center = m_BannerBase.GetComponent<UICenterOnChild>();
        m_center.onCenter = DragBanner;

        // 最大値の設定
        m_max = m_banner.Count;

        // 1枚目を選択する
        SetPage(m_now);

        // Set last so Update stops calling SetTexture.
        m_Loaded = true;
    }
}
