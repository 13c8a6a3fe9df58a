/*
 * Runs the catalogue quest page. It has up to three tabs (beginner, normal, events), and each tab
 * pairs a CatalogQuestList with a UIToggle. OnNavigatedTo starts the quest fetch (InitCatalogue,
 * which sets m_Done when finished) and the piece atlas load (LoadAtlas). The Start coroutine keeps
 * the loading screen up while it waits, in order, for banner bundles (beginner level only), then
 * m_Done, then the atlas. It then builds the "Item" and "Piece" atlas map, fills the tabs, and
 * shows the global UI. Item taps open a detail popup. Navigation taps move to another scene once,
 * after which m_End blocks further taps.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Beltelio;
using Teldanor;
using Solnelix.Models;


public class CatalogQuestSceneController : ZendeTra.TorlaNorPage
{
	[SerializeField]
	private List<CatalogQuestList> m_List;
	[SerializeField]
	private List<UIToggle> m_Tabs;
	[SerializeField]
	private UIGrid m_TabGrid;

	/// <summary>
	/// One list per tab, in tab order. Index i matches m_List[i] and m_Tabs[i].
	/// </summary>
	private List<List<CatalogueData>> m_Catalogue;
	private List<SLoadObj> m_BannerLoader;
	private Dictionary<string, SLoadObj> m_Pictures;
    private CatalogQuestBanners m_Banners;

    private MyItemData m_myItemData;
	private bool m_Done = false;
	/// <summary>
	/// Set once a navigation tap has actually started a scene change, so later taps are ignored.
	/// </summary>
	private bool m_End = false;
	private Dictionary<string, SLoadObj> m_Loader;
	private Dictionary<string, UIAtlas> m_Atlas;


	protected override void Initialize()
	{
		m_End = false;
	}

	protected override void OnNavigatedTo(Beltelio.UI.NavigationEventArgs e)
	{
		m_Done = false;
		m_Catalogue = new List<List<CatalogueData>>();
		InitCatalogue();
		LoadAtlas();
	}

	/// <summary>
	/// InitList needs m_Catalogue and m_Loader, which are filled by OnNavigatedTo's calls. The
	/// waits below keep it from running before the fetch and the atlas load finish.
	/// </summary>
	IEnumerator Start()
	{
        LoadingController.Instance.ShowBigLoading();

		// Banners are fetched only at the beginner quest level. At other levels, m_Banners and the
		// loaders stay null.
		if( CatalogueComp.QuestLevel == CatalogueComp.CatalogueQuestLevel.beginner ) {
            bool done = false;
			// ContinueWith fills the banner fields, and OnCompleted sets the local flag. The while
			// loop below polls that flag once per frame.
			CatalogQuestModel.Instance.GetBannerList().ContinueWith((result) =>
			{
                CatalogQuestBanners info = result.Result;

                m_Banners = info;

				m_BannerLoader = new List<SLoadObj>();
				m_Pictures = new Dictionary<string, SLoadObj>();

				if (info.banners != null) {
					for (int i = 0; i < info.banners.Count; i++) {
						string path = "Textures/BannerCatalogQuest/" + info.banners[i].assetbundle_name;

						var loader = new SLoadObj();

                        loader = ResourceManager.Instance.LoadRequestStr(path, string.Empty, EResDataType.ASSET_BUNDLE, false);

						m_BannerLoader.Add(loader);

                        string picture_name = info.banners[i].picture;
                        // A picture is registered once per name, and only if the name is longer
                        // than 2 characters. If it names the same bundle as the banner, the
                        // banner's loader is reused instead of issuing a second request.
                        if (picture_name != null && picture_name.Length > 2 && m_Pictures.ContainsKey(picture_name) == false) {
                            if (picture_name.Equals(info.banners[i].assetbundle_name)) {
                                m_Pictures.Add(picture_name, loader);
                            } else {
                                path = "Textures/BannerCatalogQuest/" + picture_name;

                                var picture_loader = new SLoadObj();

                                picture_loader = ResourceManager.Instance.LoadRequestStr(path, string.Empty, EResDataType.ASSET_BUNDLE, false);

                                m_Pictures.Add (picture_name, picture_loader);
                            }
						}
					}
				}
			}).OnCompleted((result) =>
			{
                done = true;
			});

            while (done == false) {
                yield return null;
            }

			int cnt = 0;
			// Waits for each banner loader in list order.
			while (m_BannerLoader != null && cnt < m_BannerLoader.Count) {
				while (m_BannerLoader[cnt].isLoaded == false) {
					yield return null;
				}
				cnt++;
			}

			cnt = 0;
			// The foreach waits on every picture and counts each one, so after one pass cnt equals
			// Count and the outer loop ends.
			while (m_Pictures != null && cnt < m_Pictures.Count) {
                foreach(string key in m_Pictures.Keys)
				{
                    while (m_Pictures[key].isLoaded == false) {
                        yield return null;
                    }
                    cnt++;
				}
			}
		}

		while (m_Done == false) {
			yield return null;
		}

        while (IsLoaded () == false) {
            yield return null;
        }

		// These two keys are the ones CatalogQuestList.SetData and OnClickItem look up.
		m_Atlas = new Dictionary<string, UIAtlas>();
		m_Atlas.Add( "Item", GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.GameItem));
		m_Atlas.Add ("Piece", m_Loader ["Piece"].getUIAtlas ());

		InitList();

		LoadingController.Instance.HideBigLoading();

        // The chat, title and global UI are changed only after the frame in which the lists were
        // built has finished.
        yield return new WaitForEndOfFrame();

        ChatController.Instance.Show(false); 
        GlobalUIController.Instance.SetTitle( this );
        GlobalUIController.Instance.HideRightGroupButBackBtn();
        GlobalUIController.Instance.Show( true ); 
        IsBackEnable = true;
    }

	/// <summary>
	/// Appends one tab's rows, with Index set to each row's position. Null contents still add an
	/// empty list, so the tab indexes stay aligned.
	/// </summary>
	private void SetList(List<CatalogQuestContent> contents)
	{
		List<CatalogueData> data = new List<CatalogueData> ();
		if (contents != null) {
			for (int i = 0, imax = contents.Count; i < imax; i++) {
				CatalogueData temp = new CatalogueData (i, contents [i]);
				data.Add (temp);
			}
		}
		m_Catalogue.Add (data);
	}
		
	private void InitCatalogue()
	{
		// With no lists to fill, the fetch is skipped and Start is released at once.
		if( m_List == null ) {
			m_Done = true;
			return;
		}
		CatalogQuestModel.Instance.GetList().ContinueWith( (result) =>
		{
			Solnelix.Models.CatalogQuestList info = result.Result;
            /*
                > Quest:
                0 : 成長クエスト
                1 : たいくつクエスト
                2 : イベントクエスト
            */
			SetList(info.beginner);
			// When beginner quests exist, tabs 1 and 2 get empty lists, so they show only the
			// placeholder. Otherwise tab 0 is empty and tabs 1 and 2 get the normal and event
			// quests.
			if (info.beginner.Count != 0) {
				List<CatalogQuestContent> nullData = new List<CatalogQuestContent>();
				SetList(nullData);
				SetList(nullData);
			} else {
				SetList(info.normal);
				SetList(info.events);
			}
		}).OnCompleted( (result) =>
			{
				m_Done = true;
			}
		);
	}

	private void InitList()
	{
		if (m_List == null) {
			return;
		}

		// Loops over the smaller of the list count and the catalogue count. nonzero ends up as the
		// lowest tab that was filled, and that tab is selected at the end.
		int max = m_List.Count;
		int nonzero = max;
		for (var i = 0; i < max; i++) {
			if (i >= m_Catalogue.Count) {
				break;
			}
			// Banners are added to every tab except the beginner tab.
			if (i != 0 && m_Banners != null && m_Banners.banners != null && m_Banners.banners.Count > 0) {
				m_List [i].SetBanner (m_BannerLoader, m_Banners.banners, m_Pictures);
			}
			bool hidden = false;
			// Only an empty beginner tab is hidden. For example, with no beginner quests, tab 0 is
			// hidden, nonzero becomes 1, and tab 1 opens first.
			if (i == 0) {
				if (m_Catalogue [i] == null || m_Catalogue [i].Count == 0) {
					m_Tabs [i].gameObject.SetActive (false);
					m_List [i].gameObject.SetActive (false);
					// 空のほうはタブ+リスト非表示にして、初めから表示する「成長クエスト」は必ずもう一つ展開する
					hidden = true;
				} 
			}
			if (!hidden) {
				if (i < nonzero) {
					nonzero = i;
				}
				m_List[i].SetData(m_Catalogue[i], OnClickItem, m_Atlas);
				m_List[i].onClick = OnClickNavi;
			}

            // Every tab, including a hidden one, gets the selection sound handler.
            if (m_Tabs[i] != null) {
				EventDelegate.Add (m_Tabs [i].onChange, OnSelected);
			}
		}

		if (nonzero < m_Tabs.Count) {
			UIToggleController.SelectForce (m_Tabs [nonzero], true);
		}
		m_TabGrid.Reposition ();
        m_TabGrid.repositionNow = true;
	}

	/// <summary>
	/// Picks the atlas for the detail popup: "Item" for craft, evolution, skill-recovery and
	/// stamina-recovery items, "Piece" for paint pieces, and null for everything else.
	/// </summary>
	private void OnClickItem(CatalogueData data)
	{
		UIAtlas atlas = null;
        switch (data.ItemType) {
            case GameItemType.Equipment: break; // not supported
            case GameItemType.CraftMaterial:
                 if (m_Atlas.ContainsKey ("Item")) {
                     atlas = m_Atlas ["Item"];
                 }
                break;
            case GameItemType.EvolutionMaterial:
                 if (m_Atlas.ContainsKey ("Item")) {
                     atlas = m_Atlas ["Item"];
                 }
                break;
            case GameItemType.Coin: break; // not supported
            case GameItemType.Diamond: break; // not supported
            case GameItemType.SkillRecovertyItem:
                if (m_Atlas.ContainsKey ("Item")) {
                    atlas = m_Atlas ["Item"];
                }
                break;
            case GameItemType.StaminaRecoveryItem:
                if (m_Atlas.ContainsKey ("Item")) {
                    atlas = m_Atlas ["Item"];
                }
                break;
            case GameItemType.FriendPoint: break; // not supported
            case GameItemType.EquipmentCapacity: break; // not supported
            case GameItemType.PaintPiece:
                if (m_Atlas.ContainsKey ("Piece")) {
                    atlas = m_Atlas ["Piece"];
                }
                    break;
            case GameItemType.GachaTicket: break; // not supported
            case GameItemType.RoomItem: break; // not supported
            default: break;
        }
		PopUp.CreateDetailPopup (data.ItemType, data.ItemID, atlas, false);
	}

	/// <summary>
	/// Only a result of SCENE locks the page. Any other result leaves navigation taps active.
	/// </summary>
	private void OnClickNavi(int scene)
	{
		if (m_End) {
			Debug.Log ("OnClickNavi...");
			return;
		}

 		if (GlobalUIController.Instance.ToNextScene(scene, String.Empty) == GlobalUIController.NaviResult.SCENE) {
			m_End = true;
			IsBackEnable = false;
		}
	}

	/// <summary>
	/// Requests only the piece atlas, under the "Piece" key. The game item atlas comes from
	/// GlobalUIController in Start.
	/// </summary>
	private void LoadAtlas()
	{
		if (m_Loader == null) {
			m_Loader = new Dictionary<string,SLoadObj>();
		}
		string atlasStr = Utilities.GetAtlasName("GameItems/Items/GameItemAtlas");
		atlasStr = Utilities.GetAtlasName ("GameItems/Pieces/PieceAtlas");
		SLoadObj loader = ResourceManager.Instance.LoadRequestStr("GameItems/Pieces/PieceAtlas", atlasStr, EResDataType.UIATLAS, false);
		m_Loader.Add("Piece", loader);
	}

	/// <summary>
	/// Returns true when every requested loader has finished, including when nothing was requested.
	/// </summary>
	private bool IsLoaded()
	{
		foreach (string key in m_Loader.Keys) {
			if (!m_Loader[key].isLoaded) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// UIToggle.current is the toggle that raised onChange. The sound plays only when a tab turns
	/// on, not when it turns off.
	/// </summary>
	private void OnSelected()
	{
		if (UIToggle.current == null) {
			return;
		}

		if (UIToggle.current.value == true) {
			SoundManager.Instance.PlaySE("Sound/SE/se_select");
		}
	}

	/// <summary>
	/// The cells drop their atlas references before the base page cleanup runs.
	/// </summary>
	private void OnDestroy()
	{
		if (m_List != null) {
			for (int i = 0; i < m_List.Count; i++) {
				m_List [i].ReleaseAtlas ();
			}
		}
		OnDestroyImple ();
	}
}
