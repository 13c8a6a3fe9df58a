/*
 * Display-only coupon list built on CouponList, with a title search that fills a separate list and
 * a normal banner fed through CouponBannerController. The public SetBanner stores the loader,
 * banner and picture data, and each OnEnable sends them again and loads the textures.
 */
using UnityEngine;
using Solnelix.Models;

/// <summary>
/// 景品一覧モーダル
/// 表示用
/// </summary>
public class CouponDisplayList : CouponList
{
    [SerializeField]
    BannerController m_NormalBanner;
    [SerializeField]
    BannerController m_PremiumBanner;

    [SerializeField]
    CouponList m_SearchList;

    /// <summary>バナー</summary>
    System.Collections.Generic.List<SLoadObj> m_Loader;
    System.Collections.Generic.Dictionary<string, SLoadObj> m_Pictures;
    System.Collections.Generic.List<BannerCoupon> m_Banner;

	void Start ()
    {
        LineMax = 0;    //誤魔化してクリックできなくする
    }

    void Update()
    {

    }

    public void OnSearchList(string word, bool isSearch)
    {
        Debug.Log("Searching.....");

        if (isSearch)
        {
            // string.Contains is an ordinal, case-sensitive match; when nothing matches, the
            // search list keeps its previous contents, and with isSearch false nothing happens.
            var result = m_Coupon.FindAll(data => data.Title.Contains(word));
            if (result.Count != 0)
            {
                m_SearchList.InitList(result, m_CouponAtlas, m_IsApply);
                m_SearchList.ChangePage(0);
            }
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // An enable that comes before the public SetBanner sends the fields as they are, which may
        // still be null.
        SetBanner();
    }

    public void SetBanner(System.Collections.Generic.List<SLoadObj> loader, System.Collections.Generic.List<BannerCoupon> coupon, System.Collections.Generic.Dictionary<string, SLoadObj> pictures)
    {
        m_Loader = loader;
        m_Banner = coupon;
        m_Pictures = pictures;
        // Banners that are not a CouponBannerController are left alone; the premium banner is
        // never fed.
        var bnr = m_NormalBanner as CouponBannerController;
        if (bnr != null)
        {
            bnr.SetLoader(m_Loader, m_Banner, m_Pictures);
        }
    }

    void SetBanner()
    {
        var bnr = m_NormalBanner as CouponBannerController;
        if (bnr != null)
        {
            bnr.SetLoader(m_Loader, m_Banner, m_Pictures);
            bnr.SetTexture();
        }
    }
}
