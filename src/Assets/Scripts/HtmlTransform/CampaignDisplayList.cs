/*
 * A CampaignList that adds banner display and title search. OnSearchList filters the inherited
 * coupon list and shows the matches in m_SearchList, which starts at its first page. Banner data
 * arrives through the public SetBanner and is forwarded to the normal banner whenever it is a
 * CouponBannerController. On each enable the stored data is applied again and its textures are
 * set.
 */
using System.Collections.Generic;
using UnityEngine;
using ZendeTra;
using Beltelio;

/// <summary>
/// 参加可能なキャンペーン一覧
/// </summary>
public class CampaignDisplayList : CampaignList
{
    [SerializeField]
    private BannerController m_NormalBanner;
    [SerializeField]
    private BannerController m_PremiumBanner;
    [SerializeField]
    private CampaignList m_SearchList;

	private List<SLoadObj> m_Loader;
	private Dictionary<string, SLoadObj> m_Pictures;
    private List<Solnelix.Models.BannerCoupon> m_Banner;


    private void Start()
    {
        // 指定はしない
        LineMax = 0;
    }

    private void Update()
    {
    }

    // 検索結果一覧
    public void OnSearchList(string word, bool isSearch)
    {
        Debug.Log("Searching.....");

        if(isSearch)
        {
            // string.Contains is ordinal and case-sensitive, and an empty word matches every
            // title.
            List<CampaignData> list = m_Coupon.FindAll(delegate(CampaignData data) {
                return data.Title.Contains(word);
            });
            // An empty result, or a call with isSearch false, leaves m_SearchList showing whatever
            // it had before.
            if(list.Count != 0)
            {
                m_SearchList.InitList(list, m_CouponAtlas, m_IsApply, m_IsTwitter);
                m_SearchList.ChangePage(0);
            }
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        SetBanner();
    }

    /// <summary>
    /// バナーデータを受け取る
    /// </summary>
    /// <param name="loader">ロードオブジェクト</param>
    /// <param name="coupon">バナーデータ</param>
    /// <param name="pictures">画像</param>
    public void SetBanner(List<SLoadObj> loader, List<Solnelix.Models.BannerCoupon> coupon, Dictionary<string, SLoadObj> pictures)
    {
        m_Loader = loader;
        m_Banner = coupon;
        m_Pictures = pictures;
        // Only stores the data and passes it on; textures are loaded later by the private
        // SetBanner when the list is enabled.
        CouponBannerController controller = m_NormalBanner as CouponBannerController;
        if(controller != null)
        {
            controller.SetLoader(m_Loader, m_Banner, m_Pictures);
        }
    }


    // 画像のセット
    private void SetBanner()
    {
        // Runs from OnEnable, possibly before the public SetBanner was called, in which case the
        // stored fields are still unset.
        CouponBannerController controller = m_NormalBanner as CouponBannerController;
        if(controller != null)
        {
            controller.SetLoader(m_Loader, m_Banner, m_Pictures);
            controller.SetTexture();
        }
    }
}
