/*
 * Fills a premium privilege panel with a running-month message, current and next reward icons and
 * a picture, driven by a small phase machine in Update. SetData with info fills it directly;
 * SetData with null sets phase 10, where the next Update requests data from PremiumModel, builds a
 * PrivilegeInfo and calls SetData again. A named picture is loaded from an asset bundle and
 * applied in phase 1. IsReady turns true only when both data and picture are in place.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Beltelio;

public class PremiumPrivilegePopupTable : NewCommonPopupTable
{
	[SerializeField] private UISprite m_NowSprite;
	[SerializeField] private PremiumNavItemIcons m_NowIcons;

	[SerializeField] private UISprite m_NextSprite;
	[SerializeField] private PremiumNavItemIcons m_NextIcons;

	[SerializeField] private UITexture m_Image;
	
	public class PrivilegeInfo
	{
		public int Month;
		public string NowText;
		public string NextText;
		public string ImageName;
		public Texture2D Image;
		public List<PopupIconData> NowData;
		public List<PopupIconData> NextData;
	}

	/// <summary>
	/// 0 is idle, 1 waits on m_Loader for the picture, 10 requests data from the server model.
	/// </summary>
	private int m_Phase = 0;
	private SLoadObj m_Loader;
	private PrivilegeInfo m_PremiumInfo;

	/// <summary>
	/// IsReady needs both flags: m_IsReady is set once SetData has filled labels and icons,
	/// m_IsLoaded once the picture is applied or none is needed.
	/// </summary>
	private bool m_IsLoaded = false;
	private bool m_IsReady = false;

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		switch(m_Phase)
		{
		case 0:
			break;
		case 1:
			// Stays in phase 1, checked every frame, until the loader reports loaded; a null
			// loader finishes at once with no texture.
			if(m_Loader != null && !m_Loader.isLoaded) break;
			if(m_Loader != null) m_Image.mainTexture = m_Loader.getTexture2D();
			m_IsLoaded = true;
			m_Phase = 0;
			break;
		case 10:
			Solnelix.Models.PremiumModel.Instance.GetPremiumGet()
				.ContinueWith(result =>
				{
					Solnelix.Models.PremiumGet resultData = result.Result;
					List<PopupIconData> NowData = new List<PopupIconData>();
					List<PopupIconData> NextData = new List<PopupIconData>();
					// Defaults to 1 when no entry has my_data; otherwise the member_month of the
					// last non-null my_data wins.
					int month = 1;
					int cnt = 0;
					if(resultData.items != null)
					{
						foreach(Solnelix.Models.PremiumGetItems list in resultData.items)
						{
							if(list == default(Solnelix.Models.PremiumGetItems)) continue;
							Solnelix.Models.PremiumMyData myData = list.my_data;
							if(myData != default(Solnelix.Models.PremiumMyData))
							{
								month = myData.member_month;
							}
							
							foreach(Solnelix.Models.PremiumGetContent data in list.items)
							{
								if(data == default(Solnelix.Models.PremiumGetContent)) continue;
								PopupIconData pop = new PopupIconData(
									cnt,
									(Solnelix.Models.GameItemType)data.item_type,
									data.item_id,
									"",
									data.item_amount);
								NowData.Add(pop);
								cnt++;
							}
						}
					}
					if(resultData.next != null)
					{
						cnt = 0;
						foreach(Solnelix.Models.PremiumGetItems list in resultData.next)
						{
							if(list == default(Solnelix.Models.PremiumGetItems)) continue;
							
							foreach(Solnelix.Models.PremiumGetContent data in list.items)
							{
								if(data == default(Solnelix.Models.PremiumGetContent)) continue;
								PopupIconData pop = new PopupIconData(
									cnt,
									(Solnelix.Models.GameItemType)data.item_type,
									data.item_id,
									"",
									data.item_amount);
								NextData.Add(pop);
								cnt++;
							}
						}
					}
					
					if(resultData.status != 0)
					{
						// Random.Range with int bounds excludes the upper one, so num is 1 to 5;
						// each list then gets that many icons built from the index alone, leaving
						// out ones that come out as ShopItem or Medal.
						int num = UnityEngine.Random.Range(0, 5) + 1;
						cnt = 0;
						while(cnt < num)
						{
							PopupIconData data = new PopupIconData(cnt);
							if(data.Icon == NewCommonPopupIcons.IconType.ShopItem || data.ItemType == Solnelix.Models.GameItemType.Medal)
								continue;
							NowData.Add(data);
							cnt++;
						}
						cnt = 0;
						while(cnt < num)
						{
							PopupIconData data = new PopupIconData(cnt);
							if(data.Icon == NewCommonPopupIcons.IconType.ShopItem || data.ItemType == Solnelix.Models.GameItemType.Medal)
								continue;
							NextData.Add(data);
							cnt++;
						}
					}
					m_PremiumInfo = new PrivilegeInfo();
					m_PremiumInfo.Month = month;
					m_PremiumInfo.ImageName = "premium_pic01";
					m_PremiumInfo.Image = null;
					m_PremiumInfo.NowData = NowData;
					m_PremiumInfo.NextData = NextData;
				})
					.OnCompleted(result =>
				{
					if(result.Success == false)
					{
					}

					// If no info was built, m_PremiumInfo is still null and SetData sets phase 10
					// again, so the request repeats on the next frame.
					SetData(m_PremiumInfo);
				});
			// Reset right after issuing the request so Update does not start it again every frame
			// while it is in flight.
			m_Phase = 0;
			break;
		}
	}

	public void SetData(PremiumPrivilegePopupTable.PrivilegeInfo info)
	{
		if(info == null)
		{
			m_Phase = 10;
			return;
		}
		
		m_Message.text = string.Format(Solnelix.SR.YPremiumRunningDays, info.Month);

		m_NowIcons.SetData(NewCommonPopupIcons.IconType.Mix, info.NowData.Count, info.NowData);
		m_NextIcons.SetData(NewCommonPopupIcons.IconType.Mix, info.NextData.Count, info.NextData);
		
		// A supplied texture wins over ImageName; the server path sets Image to null and a fixed
		// name, so it loads from the asset bundle.
		if(info.Image != default(Texture2D))
		{
			m_Image.mainTexture = info.Image;
			m_IsLoaded = true;
		}
		else if(info.ImageName.Length > 0)
		{
			m_Loader = ResourceManager.Instance.LoadRequestStr("Textures/Premium/" + info.ImageName, "", EResDataType.ASSET_BUNDLE, false);
			m_Phase = 1;
			m_IsLoaded = false;
		}
		else
		{
			m_IsLoaded = true;
		}
		
		m_Table.Reposition();
		m_Table.repositionNow = true;
		
		m_IsReady = true;
	}

	/// <summary>
	/// Frees both icon atlases and drops the picture reference; each part is skipped if unassigned.
	/// </summary>
	public void ReleaseAtlas()
	{
		if(m_NowIcons != default(PremiumNavItemIcons))
		{
			m_NowIcons.ReleaseAtlas();
		}
		
		if(m_NextIcons != default(PremiumNavItemIcons))
		{
			m_NextIcons.ReleaseAtlas();
		}

		if(m_Image != default(UITexture))
		{
			this.m_Image.mainTexture = default(Texture);
		}
	}
	
	public bool IsReady()
	{
		if(m_IsLoaded && m_IsReady)
			return true;
		return false;
	}
}
