/*
 * Runs an auto-advancing banner carousel. Awake creates the texture, banner and page-light lists.
 * Start wires the arrow control's previous and next callbacks, hides the m_HideObj objects and
 * requests page 0. Once m_Loaded is true and m_stop is false, Update adds frame time and moves to
 * the next page whenever m_timer passes m_Time. Arrow clicks, DragBanner and the timer all go
 * through SetPage, which wraps the index, centres the banner, swaps the page-light sprites and
 * updates the arrow. ReleaseAtlas, also run from OnDestroy, detaches the textures and releases
 * each loader's resource.
 */
using UnityEngine;
using System.Collections.Generic;

public class BannerController : MonoBehaviour {

	[SerializeField] protected GameObject m_BannerPrefab;
	[SerializeField] protected GameObject m_PagePrefab;

	[SerializeField] protected GameObject m_BannerBase;
	[SerializeField] protected GameObject m_Page;
	/// <summary>
	/// Seconds a page stays before Update advances it. The timer must strictly exceed this value,
	/// and every manual page change resets the timer to 0.
	/// </summary>
	[SerializeField] protected float m_Time = 3.0f;
	[SerializeField] protected ArrowController m_Arrow;
	[SerializeField] protected List<GameObject> m_HideObj;

	protected List<SLoadObj> m_Loader;
	protected List<Texture2D> m_texture;
	protected List<GameObject> m_banner;
	protected List<UISprite> m_light;
	protected UICenterOnChild m_center;

	protected int m_now;
	protected int m_max;
	protected float m_timer;
	protected bool m_stop;
	protected bool m_IsStart;
	protected bool m_IsPopup;
	/// <summary>
	/// Only WEB is acted on here: OnApplicationPause restarts rotation when the game resumes with
	/// this value, then resets it to NONE.
	/// </summary>
	protected GlobalUIController.NaviResult m_Navi = GlobalUIController.NaviResult.NONE;

	protected bool m_Loaded = false;
	public bool IsLoaded{
		get
		{
			return m_Loaded;
		}
	}
	
	/// <summary>
	/// Prefix that DragBanner strips from banner object names; a banner named banner_2 parses to
	/// page 2.
	/// </summary>
	protected string BannerBase = "banner_";

	// Use this for initialization
	void Awake () {
		m_texture = new List<Texture2D>();
		m_banner = new List<GameObject>();
		m_light = new List<UISprite>();
		m_timer = 0;
	}

	protected void Start()
	{
		m_Arrow.onClickPrev = OnClickPrev;
		m_Arrow.onClickNext = OnClickNext;
		
		Show(false);
		SetPage(0);
	}
	
	// Update is called once per frame
	protected virtual void Update () {
		if(!m_Loaded)
		{
			return;
		}

		if(m_stop)
		{
			return;
		}

		m_timer += Time.deltaTime;
		if(m_timer > m_Time)
		{
			m_timer = 0;
			SetPage(m_now + 1);
		}
	}

	protected void Show(bool show)
	{
		if(m_HideObj != null)
		{
			for(int i = 0; i < m_HideObj.Count; i++)
			{
				m_HideObj[i].SetActive(show);
			}
		}
	}

	/// <summary>
	/// Reactivates this object before the null check, so it shows even when there are no loaders.
	/// Each loader's texture is appended in loader order, so texture indices match loader indices.
	/// </summary>
	protected virtual void SetTexture()
	{
		gameObject.SetActive(true);
		if(m_Loader == null)
		{
			return;
		}
		
		for(int i = 0; i < m_Loader.Count; i++)
		{
			Texture2D tex = m_Loader[i].getTexture2D();
			m_texture.Add(tex);
		}
	}

	protected void DragBanner(GameObject obj)
	{
		// int.Parse throws if the name, once the prefix is removed, is not a plain integer.
		int num = int.Parse(obj.name.Replace(BannerBase, ""));
		if(num == m_now)
		{
			return;
		}
		m_timer = 0;
		SetPage(num);
	}

	protected void SetPage(int page)
	{
		int max = m_max;
		// With no pages there is nothing to show, so the call is ignored and m_now keeps its
		// value.
		if(max == 0)
		{
			return;
		}

		int last = max - 1;
		// Wraps in both directions: with m_max 3, page 3 becomes 0 and page -1 becomes 2. Only a
		// single step is wrapped, so page 5 also becomes 0 and page -5 becomes 2.
		if(page >= max)
		{
			m_now = 0;
		}
		else if(page < 0)
		{
			m_now = last;
		}
		else
		{
			m_now = page;
		}

		// Returns before centring when there are fewer banner objects than m_max; m_now has
		// already been updated at this point.
		if(m_now >= m_banner.Count)
		{
			return;
		}

		m_center.CenterOn(m_banner[m_now].transform);

		// Stops at the shorter of m_max and the light list, so pages without a light are skipped.
		for (int i = 0; i < max; i++)
		{
			if(i >= m_light.Count)
			{
				break;
			}
			
			if (i == m_now)
			{
				m_light[i].spriteName = "banner_page2";
			}
			else
			{
				m_light[i].spriteName = "banner_page1";
			}
		}
		
		m_Arrow.SetValue(m_now, max);
	}

	public void OnClickPrev()
	{
		m_timer = 0;
		// m_now is changed first and SetPage then wraps it, so 0 becomes -1 and then the last
		// page.
		m_now--;
		SetPage(m_now);
	}
	
	public void OnClickNext()
	{
		m_timer = 0;
		m_now++;
		SetPage(m_now);
	}

	public virtual void OnBanner()
	{
		// Stops auto-rotation. OnApplicationPause clears m_stop again on resume, but only when
		// m_Navi is WEB.
		m_stop = true;
	}

	/// <summary>
	/// Clears the textures on the UITexture children under m_BannerBase before releasing each
	/// loader's resource through ResourceManager.
	/// </summary>
	public virtual void ReleaseAtlas()
	{
		if(m_BannerBase != null)
		{
			int max = m_BannerBase.transform.childCount;
			for(int i = 0; i < max; i++)
			{
				Transform child = m_BannerBase.transform.GetChild(i);
				UITexture ut = child.GetComponent<UITexture>();
				if(ut != null)
				{
					ut.mainTexture = null;
				}
			}
		}
		if(m_texture != null)
		{
			m_texture.Clear();
		}
		
		if(m_Loader != null)
		{
			for(int i = 0; i < m_Loader.Count; i++)
			{
				ResourceManager.Instance.Release(m_Loader[i].resourceId);
			}
		}
	}
	
	void OnDestroy()
	{
		ReleaseAtlas();
	}
	
	public void OnApplicationPause(bool b)
	{
		Debug.Log("BannerController OnApplicationPause");
		/// ゲーム再開時にバナーの処理を戻す
		if(!b)
		{
			if(m_Navi == GlobalUIController.NaviResult.WEB)
			{
				m_stop = false;
				m_Navi = GlobalUIController.NaviResult.NONE;
			}
		}
	}
	
	public void OnApplicationFocus (bool b) {
		
	}
}
