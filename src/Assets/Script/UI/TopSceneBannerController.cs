/*
 * Fetches the top banner list once the tutorial is fully cleared, loads each banner's asset
 * bundle, then builds one banner and one page marker per entry. Start runs once, guarded by
 * m_IsStart, and waits first for the fetch and then for every loader. The object is hidden when
 * the tutorial is not cleared, the fetch fails or no banners come back. Clicking a banner hands
 * its transfer and URL to the global UI controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Solnelix.Models;

public class TopSceneBannerController : BannerController
{
	private BannerTopContents	m_bannerDataList;

	IEnumerator Start ()
	{
		if (m_IsStart)
		{
			Debug.Log("TopSceneBannerController started.");
			yield break;
		}

		m_IsStart = true;
		base.Start();

		m_bannerDataList = new BannerTopContents();
		bool done = false;
		if (CatalogueComp.QuestLevel == Define.QUEST_LEVEL_TUTORIAL_ALL_CLEAR)
		{
			BannerTopModel.Instance.GetBannerTopContents().ContinueWith(item =>
			{
				m_bannerDataList = item.Result;
			}).OnCompleted((result) =>
			{
				if (result.Success)
				{
					// A successful response without a banners array counts as zero banners.
					if (m_bannerDataList.banners == null)
					{
						m_max = 0;
					}
					else
					{
						m_max = m_bannerDataList.banners.Length;
					}

					if (m_max == 0)
					{
						Debug.Log("no Banner");
						this.gameObject.SetActive(false);
					}
					else
					{
						this.gameObject.SetActive(true);
						m_Loader = new List<SLoadObj>();

						for (int i = 0; i < m_max; ++i)
						{
							var bd = m_bannerDataList.banners[i];
							var pass = "Textures/BannerTop/" + bd.assetbundle_name;
							var loader = new SLoadObj();
							// Each path is the banner folder plus the entry's assetbundle_name;
							// loader index i matches banner index i, which SetTexture relies on.
							loader = ResourceManager.Instance.LoadRequestStr(pass, string.Empty, EResDataType.ASSET_BUNDLE, false);
							m_Loader.Add(loader);
						}
					}
				}
				else
				{
					Debug.Log("load Banner failed.");
					this.gameObject.SetActive(false);
				}
				done = true;
			});
		}
		else
		{
			this.gameObject.SetActive(false);
			m_max = 0;
			done = true;
		}

		while (!done)
		{
			yield return null;
		}

		if (m_Loader != null)
		{
			for (int i = 0; i < m_Loader.Count; ++i)
			{
				while (!m_Loader[i].isLoaded)
				{
					yield return null;
				}
			}
		}

		// SetTexture still runs with zero banners, doing only the base setup, grid repositioning
		// and SetPage.
		if (m_max > 0)
		{
			Show(true);
		}
		SetTexture();
		m_Loaded = true;
	}

	protected override void SetTexture()
	{
		base.SetTexture();

		for (int i = 0; i < m_max; ++i)
		{
			// バナー生成
			var banner = NGUITools.AddChild(m_BannerBase, m_BannerPrefab);
			banner.name = this.BannerBase + i.ToString("000");
			UITexture tex = banner.GetComponent<UITexture>();
			tex.mainTexture = m_Loader[i].getTexture2D();

			TopBanner evt = banner.GetComponent<TopBanner>();
			if (evt != null)
			{
				evt.OnBanner = this.OnBanner;
			}
			m_banner.Add(banner);

			// ページ生成
			var page = NGUITools.AddChild(m_Page, m_PagePrefab);
			UISprite light = page.GetComponent<UISprite>();
			m_light.Add(light);			
		}

		// リポジション
		UIGrid grid = m_BannerBase.GetComponent<UIGrid>();
		grid.Reposition();
		grid = m_Page.GetComponent<UIGrid>();
		grid.Reposition();

		// ドラッグ時のスクロール箇所を決めるコンポーネント登録
		m_center = m_BannerBase.GetComponent<UICenterOnChild>();
		m_center.onCenter = DragBanner;

		//　ページの位置合わせ
		SetPage(m_now);
	}

	// バナーをクリックしたら、リンクに飛ぶ
	public override void OnBanner()
	{
		// m_stop blocks further clicks once a banner has been followed.
		if (m_stop)
		{
			return;
		}
		m_stop = true;
		var bd = m_bannerDataList.banners[m_now];
		m_Navi = GlobalUIController.Instance.ToNextScene(bd.transfer, bd.banner_url);

		//　バナーは遷移しないページがあるので遷移しない時はタッチフラグを戻す
		if (m_Navi == GlobalUIController.NaviResult.NONE)
		{
			m_stop = false;
		}
	}
}
