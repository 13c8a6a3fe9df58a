/*
 * Drives a banner carousel of coupons. SetLoader hands in the loaders, the coupon list and the
 * pictures by name, and Update keeps calling SetTexture until it has built one banner and one page
 * marker per loader. A tap on the centered banner either opens a popup or moves to another scene.
 * m_stop and m_IsPopup block further taps while either action is underway.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Solnelix.Models;
using Solnelix.Net;

/// <summary>
/// バナーコントローラー
/// </summary>
public class CouponBannerController : BannerController 
{
	/// <summary>
	/// プレミアバナーならtrue
	/// </summary>
	[SerializeField]
	private bool m_Premium;

	private List<BannerCoupon> m_Coupon;
	private Dictionary<string, SLoadObj> m_Pictures;

	// Use this for initialization
	void Start () 
	{
		base.Start();
	}

	protected override void Update()
	{
		if (!m_Loaded)
		{
			SetTexture(); //テクスチャのセット
		}
		base.Update();
	}

	public override void OnBanner()
	{
		if (m_IsPopup)
		{
			return;
		}

		if (m_stop)
		{
			return;
		}

		//クーポンが無い場合は未実装で反応なし
		if (m_Coupon == null)
		{
			return;
		}

		if (m_now >= m_Coupon.Count) 
		{
			return;
		}

		// Set before acting so that repeated taps are ignored; the popup's callback clears it, and
		// after a scene move it is cleared only when ToNextScene returned the default result.
		m_stop = true;

		var coupon = m_Coupon[m_now];
	
		// 移動先が-1の場合はポップアップを表示する
		if (coupon.transfer == -1)
		{
			m_IsPopup = true;
			// The coupon's picture key must be present in m_Pictures, or the dictionary lookup
			// throws.
			PopUp.CreateBannerPopup(coupon.title, coupon.caption, m_Pictures[coupon.picture].getTexture2D(),
				(int res) =>
				{
					m_stop = false;
					m_IsPopup = false;
				});
		}
		else
		{
			m_Navi = GlobalUIController.Instance.ToNextScene(coupon.transfer, coupon.banner_url);
			if (m_Navi == default(GlobalUIController.NaviResult))
			{
				m_stop = false;
			}
		}
	}

	public void SetLoader(List<SLoadObj> loader, List<BannerCoupon> coupon, Dictionary<string, SLoadObj> pictures)
	{
		m_Loader = loader;
		m_Coupon = coupon;
		m_Pictures = pictures;
	}

	public void SetTexture()
	{
		if (m_Loader == null)
		{
			return;
		}
		if (m_Loaded)
		{
			return;
		}

		base.SetTexture();

		for (int i = 0; i < m_Loader.Count; i++)
		{
			GameObject banner = NGUITools.AddChild(m_BannerBase, m_BannerPrefab);
			banner.name = BannerBase + i.ToString("0000");
			var texture = banner.GetComponent<UITexture>();
			// Textures are reused in turn when there are fewer textures than banners: with 5
			// loaders and 3 textures, banners 3 and 4 get textures 0 and 1.
			texture.mainTexture = m_texture[i % m_texture.Count];

			var tou = banner.GetComponent<CouponBanner>();
			if (tou != null)
			{
				tou.OnBanner = OnBanner;
			}
			m_banner.Add(banner);

			GameObject page = NGUITools.AddChild(m_Page, m_PagePrefab);
			UISprite sprite = page.GetComponent<UISprite>();
			m_light.Add(sprite);
		}

		UIGrid grid = m_BannerBase.GetComponent<UIGrid>();
		grid.Reposition();

		grid = m_Page.GetComponent<UIGrid>();
		grid.Reposition();

		m_center = m_BannerBase.GetComponent<UICenterOnChild>();
		m_center.onCenter = DragBanner;

		m_max = m_banner.Count;
		//最初の一回。画像が間に合っていない場合はTextureReceiveしたときにやり直す
		SetPage(m_now);

		m_Loaded = true;
	}
}
