/*
 * Drives the mission selection page in one of two modes, chosen in OnNavigatedTo. Mission mode
 * shows the class carousel straight away; result mode first shows a result panel for a finished
 * mission and returns to the carousel through ShowMission. The Start coroutine then loads NPC
 * avatars, builds the carousel, waits for ranking order data from RankingModel and for the
 * background loader, and fills the level panel for the initial class index. Carousel callbacks
 * swap per-class backgrounds, teachers and ranking info, and Update steps a phase counter that
 * plays the catalogue completion effect and then re-enables back navigation.
 */
using UnityEngine;
using Beltelio;
using System.Collections;
using Holoville.HOTween;
using System.Collections.Generic;
using Solnelix.Models;
using System;

namespace ZendeTra
{
	public class MissionSceneController : TorlaNorPage 
	{
		[SerializeField] private GameObject m_Root = null;
		[SerializeField] private MissionMatchingController m_MatchingController = null;
		[SerializeField] private MinigameClassController m_ClassController = null;
		[SerializeField] private CircleMissionController m_ListMinigameCtrl = null;
		[SerializeField] private GameObject m_ResultPanelPrefab = null;
		/// <summary>
		/// NPC avatars. Start fills them in order from MyPageModel's other actors and hides any
		/// left over, and the third one is moved per class using m_PlatformPosition.
		/// </summary>
		[SerializeField] private AvatarController[] m_NPCs = null;
		[SerializeField] private GameObject[] m_ClassTeachers = null;
		[SerializeField] private UITexture m_MinigameBG = null;
		[SerializeField] private EMTransition m_BackgroundEffect = null;
		[SerializeField] private GameObject[] m_BackgroundItems = null;
		[SerializeField] private GameObject[] m_HideObjects = null;
		[SerializeField] private Transform m_BackgroundTrans = null;
		[SerializeField] private Camera m_CircleCamera = null;
		[SerializeField] private MissionCharaAvatar m_Charas = null;
		[SerializeField] private StaminaDisplayer m_StaminaObj = null;
		[SerializeField] private MissionLevelController m_MissionLevelController = null;
		/// <summary>
		/// Class list indexed by the values ConvClassIndex returns, so m_BackgroundItems,
		/// m_ClassTeachers and m_PlatformPosition are indexed the same way.
		/// </summary>
		private List<ClassData> m_ListClassData;
		/// <summary>
		/// Ranking state per class index, filled once in Start from the ranking order; only the
		/// first entry seen for an index is kept.
		/// </summary>
		private Dictionary<int, RankingSceneController.RankScene> m_RankingScene;
		/// <summary>
		/// Send time per class index from the same ranking order, passed to the level panel;
		/// indices that are absent fall back to 0.
		/// </summary>
		private Dictionary<int, long> m_RankingDate;
		/// <summary>
		/// Platform position per class index for the third NPC; when set, it needs an entry for
		/// every index the carousel can centre.
		/// </summary>
		[SerializeField] private List<Vector3> m_PlatformPosition = null;

		public static MissionSceneController Instance 
		{
			// Explicit cast of the shared page instance, so it throws InvalidCastException if that
			// instance is another page type.
			get { return (MissionSceneController)TorlaNorPage.Instance; }
		}

		private ClassData m_SelectedClass = null;
		private MissionSceneMode m_Mode = MissionSceneMode.Mission;

		private MissionResultController m_ResultController = null;

		/// <summary>
		/// Class index the carousel starts on; OnNavigatedTo sets it before Start reads it.
		/// </summary>
		private int m_InitClassIndex = 0;
		/// <summary>
		/// Asset bundle request started by LoadBG. Start waits for it before SetBG, and while it is
		/// non-null LoadTexture also loads from asset bundles.
		/// </summary>
		private SLoadObj m_BGLoader;

		private MissionResult m_MissionResult;

		[SerializeField] private CatalogueComp m_Complete = null;
		/// <summary>
		/// Step counter for Update: 1 starts the catalogue effect, 2 waits for it, 10 re-enables
		/// back navigation, and 0 idles.
		/// </summary>
		private int m_Phase = 0;

		[SerializeField] private MatchingCheck m_MatchingCheck = null;
		[SerializeField] private GameObject m_Cursor = null;
		private bool m_IsFake = true;

		public MatchingCheck Matching
		{
			// Each mission list item reads this every frame to show its matching notice.
			get
			{
				return m_MatchingCheck;
			}
		}

		protected override void Initialize()
		{
			// Base initialization runs first, then the three sub-controllers are set up before any
			// navigation handler uses them.
			base.Initialize();

			m_ClassController.Init();
			m_ListMinigameCtrl.Init();
			m_MatchingController.Init();
		}

		protected override void OnNavigatedTo( Beltelio.UI.NavigationEventArgs e )
		{
			SoundManager.Instance.StopBGM();

			// A MissionResult parameter means a played mission has come back; any other parameter
			// leads to mission mode.
			m_MissionResult = e.Parameter as MissionResult;

			// Result mode needs both the result and the mission stored by StartMatching, whose
			// minigame type picks the class to restore.
			if(m_MissionResult != null && SystemManager.Instance.CurrentMission != null)
			{
				m_StaminaObj.gameObject.SetActive(false);

				GameObject obj = NGUITools.AddChild(m_Root, m_ResultPanelPrefab);
				// The result panel is placed 480 units below the root's origin.
				obj.transform.localPosition = new Vector3(0f, -480f);
				m_ResultController = obj.GetComponent<MissionResultController>();

				m_ResultController.Init(m_MissionResult, m_Charas, this, m_IsFake);
				m_ResultController.Show();

				m_ClassController.Disable();
				
				// The background is raised to y=50 while results show; ShowMission tweens it back
				// to 0.
				m_BackgroundTrans.localPosition = new Vector3(m_BackgroundTrans.localPosition.x, 50f, 0f);

				m_CircleCamera.enabled = false;
				m_Mode = MissionSceneMode.Result;

				m_InitClassIndex = ConvClassIndex(SystemManager.Instance.CurrentMission.MiniGameType);

				// Cleared after the index is read, so a later navigation without a new match
				// cannot enter result mode again.
				SystemManager.Instance.CurrentMission = null;

				// History is cleared, so back navigation has no earlier pages to return to.
				NavigationHelper.Instance.ClearHistory();
			}
			else
			{
				MissionLevelData data = e.Parameter as MissionLevelData;

				if (data != null)
				{
					m_InitClassIndex = ConvClassIndex(data.MiniGameID);
				}
				else
				{
					// Without level data the carousel starts on index 1, the same index
					// ConvClassIndex returns by default.
					m_InitClassIndex = 1;
				}
				
				m_BackgroundTrans.localPosition = new Vector3(m_BackgroundTrans.localPosition.x, 0f, 0f);

				m_CircleCamera.enabled = true;

				m_Mode = MissionSceneMode.Mission;

				SoundManager.Instance.PlayBGM("Sound/BGM/bgm_mission");
			}

			// Started in both modes; Start waits for this loader before applying the background.
			LoadBG();

			if (ChatLogController.Instance != null)
			{
				ChatLogController.Instance.SetMissionChat(true);
			}
		}

		protected override void OnNavigatingFrom( Beltelio.UI.NavigationCancelEventArgs e )
		{
			object parm = e.Parameter;

			// A null parameter clears every live thumbnail and shared texture; with a parameter
			// they are kept.
			if (parm == null)
			{
				LiveThumbTexture.Instance.RemoveAll();
				ShareTexture.Instance.Clean();
			}
			
			m_ListMinigameCtrl.Dispose();
			for (int n = 0; n < m_NPCs.Length; n++)
			{
				ShareTexture.Instance.UnregAvatarController(m_NPCs[n]);
				m_MatchingController.Dispose();
			}

			if (ChatController.Instance.IsOpen)
			{
				// Closes the open chat by sending it the same tap the chat button would.
				ChatController.Instance.OnChatTap();
			}
		}

		/// <summary>
		/// Stores the mission as current so OnNavigatedTo can enter result mode when a
		/// MissionResult comes back. The password is passed through as given, null by default.
		/// </summary>
		public void StartMatching(MissionData mission, string password = null)
		{
			m_ClassController.Disable();
			SystemManager.Instance.CurrentMission = mission;
			m_MatchingController.ShowMatching(30, mission, password, m_IsFake);
		}

		/// <summary>
		/// Returns from the result panel to the carousel: tweens the background to y=0 over 0.3 s,
		/// then chains the daily reward popups and sets phase 1. The UI and BGM calls below run at
		/// once, not after the tween. It destroys m_ResultController, so it is only valid after
		/// OnNavigatedTo entered result mode.
		/// </summary>
		public void ShowMission()
		{
			m_StaminaObj.gameObject.SetActive(true);

			Vector3 pos = m_BackgroundTrans.localPosition;
			pos.y = 0f;

			HOTween.To(m_BackgroundTrans, 0.3f,
				new TweenParms()
					.Prop("localPosition", pos)
					.Ease(EaseType.Linear)
					.OnComplete(() =>
					            {
						if(m_MissionResult != null)
						{
							DailyMissionClearReward dailyReward = m_MissionResult.DailyMissionReward;
							if(dailyReward != null)
							{
								// The all-complete popup opens only after the daily popup closes,
								// and the force-update popup only after that one.
								PopUp.CreateDailyTaskCompletedPopup(dailyReward, () => 
								                                    {
									if(dailyReward.CompleteAllReward != null)
									{
										PopUp.CreateAllDailyTaskCompletedPopup(GetItemPopupType.MonthlyQuotaBonus, dailyReward.CompleteAllReward, () => 
										                                       {
											if(AppModel.Instance.NeedUpdate)
											{
												PopUp.CreateForceUpdatePopup();
											}
										});

										MetapsAnalyticsScript.TrackEvent("DailyMission", "Mission1", 1);
									}
								});
							}
							else if(AppModel.Instance.NeedUpdate)
							{
								PopUp.CreateForceUpdatePopup();
							}
						}

						// Set in every case, so Update starts the catalogue effect after the tween
						// even when there is no result.
						m_Phase = 1;

					}));

				GlobalUIController.Instance.HideLeftGroup(true);
				GlobalUIController.Instance.Show(true);

				SoundManager.Instance.PlayBGM("Sound/BGM/bgm_mission");
				
				if(m_Mode == MissionSceneMode.Result)
				{
					// Result mode turned the circle camera off, so it is switched back on here.
					m_CircleCamera.enabled = true;
					ShareTexture.Instance.Clean();
				}

				Destroy(m_ResultController.gameObject);
			}

			/// <summary>
			/// Unity runs this as a coroutine after navigation. ShowGetThanksPopup hides the big
			/// loading overlay in mission mode, and IShowResult hides it in result mode.
			/// </summary>
			private IEnumerator Start()
			{
				LoadingController.Instance.ShowBigLoading();

				if(m_Mode != MissionSceneMode.Result)
				{
					// In result mode shared textures are kept here, and ShowMission cleans them
					// later.
					ShareTexture.Instance.Clean();
					System.GC.Collect();
				}

				m_SelectedClass = null;

				IList<MyPageProfile> others = MyPageModel.Instance.OtherActors;
				int max = m_NPCs.Length;
				max = 0;
				if (others == null)
				{
					max = 0;
				}
				else if (others.Count < max)
				{
					max = others.Count;
				}
				for (int i = 0; i < max; i++)
				{
					MyPageProfile other = others[i];
					AvatarController avatarCtrl = m_NPCs[i];
					avatarCtrl.LoadAvatar(other.Appearance, m_IsFake);

					// Each avatar must finish loading before its textures are shared, so avatars
					// load one after another.
					while(!avatarCtrl.IsLoadEnd())
					{
						yield return null;
					}

					ShareTexture.Instance.Add(other.Appearance, m_IsFake);
					ShareTexture.Instance.RegAvatarController(avatarCtrl);
					// Random.Range(1, 10) returns 1 to 9, so each NPC's idle animation starts at
					// an offset between 0.1 and 0.9 and the NPCs do not move in step.
					avatarCtrl.GetComponent<CharacterAnimeController>().PlayAnime("StandAnime", UnityEngine.Random.Range(1, 10) * 1.0f / 10);

					CharaDepthController.Instance.RegisterChara(avatarCtrl.gameObject);
				}

				// Any NPC without an actor is hidden.
				for (int i = max; i < m_NPCs.Length; i++)
				{
					m_NPCs[i].gameObject.SetActive(false);
				}
				
				ChatController.Instance.Show(false);
				ChatController.Instance.SetChatButtonPosition(new Vector3(0f, 25f, 0f));
				GlobalUIController.Instance.SetTopSceneMode(false);
				GlobalUIController.Instance.SetTitle(this);
				GlobalUIController.Instance.HideLeftGroup(true);
				GlobalUIController.Instance.Show(true);
				GlobalUIController.Instance.SetFooterPosition(new Vector3(0f, 25f, 0f));
				
				// The result animation starts one second later in IShowResult, which also hides
				// the loading overlay.
				if(m_Mode == MissionSceneMode.Result)
				{
					GlobalUIController.Instance.Show(false);
					StartCoroutine(IShowResult());
				}
				
				m_ListClassData = MissionModelHandle.Instance.GetClassData();
				// The carousel calls OnSelectMinigame on a tap and OnMinigameMoveToCenter when a
				// class is centred.
				m_ListMinigameCtrl.InitListMinigame(m_InitClassIndex,
				                                    m_ListClassData,
				                                    OnSelectMinigame,
				                                    OnMinigameMoveToCenter);
				
				m_RankingScene = new Dictionary<int, RankingSceneController.RankScene>();
				m_RankingDate = new Dictionary<int, long>();
				bool done = false;
				int index = 0;
				RankingSceneController.RankScene scene = RankingSceneController.RankScene.None;
				// The ranking order arrives through a task continuation; the done flag lets this
				// coroutine poll each frame until it completes.
				RankingModel.Instance.GetRankingOrder().ContinueWith((result) =>
				                                                       {
					RankingOrderList list = result.Result;
					foreach(RankingOrderContent content in list.list)
					{
						RankingOrderContent.Order ord = (RankingOrderContent.Order)content.order_of;
						switch(ord)
						{
						case RankingOrderContent.Order.NOT:
							scene = RankingSceneController.RankScene.None;
							break;
						case RankingOrderContent.Order.NOW:
							scene = RankingSceneController.RankScene.Normal;
							break;
						case RankingOrderContent.Order.CALC:
							scene = RankingSceneController.RankScene.Compile;
							break;
						case RankingOrderContent.Order.RESULT:
							scene = RankingSceneController.RankScene.Result;
							break;
						}

						// Entries with minigame_id 100 are skipped and get no class index.
						if(content.minigame_id != 100)
						{
							// For example, minigame_id 4001 maps to DAIFUGO and index 3; unknown
							// ids map to index 1.
							index = ConvClassIndex((MiniGameType)content.minigame_id);

							// Only the first entry per index is kept; later duplicates are
							// ignored.
							if(!m_RankingScene.ContainsKey(index))
							{
								m_RankingScene.Add(index, scene);
							}

							if(!m_RankingDate.ContainsKey(index))
							{
								m_RankingDate.Add(index, content.send_at);
							}
						}
					}

				}).OnCompleted((result) =>
				               {
					done = true;
				});

				while(!done)
				{
					yield return null;
				}

				// Requires m_ListClassData to hold an entry at m_InitClassIndex.
				MissionLevelData mdata = new MissionLevelData(m_ListClassData[m_InitClassIndex]);
				if(m_RankingScene.ContainsKey(m_InitClassIndex))
				{
					scene = m_RankingScene[m_InitClassIndex];
				}
				else
				{
					scene = RankingSceneController.RankScene.None;
				}

				long date = 0;
				if(m_RankingDate.ContainsKey(m_InitClassIndex))
				{
					date = m_RankingDate[m_InitClassIndex];
				}

				m_MissionLevelController.SetLevelInfo(mdata, scene, date);
				
				// Waits for the background bundle from LoadBG before SetBG reads it.
				while(m_BGLoader != null && !m_BGLoader.isLoaded)
				{
					yield return null;
				}
				
				SetBG();
				
				// The transition effect shows the same texture as the background.
				m_BackgroundEffect.GetComponent<MeshRenderer>().materials[0].SetTexture("_ImgTex", m_MinigameBG.mainTexture);
				
				if(m_PlatformPosition != null)
				{
					m_NPCs[2].transform.localPosition = m_PlatformPosition[m_InitClassIndex];
				}
				
				for(int i = 0; i < m_BackgroundItems.Length; i++)
					m_BackgroundItems[i].gameObject.SetActive(i == m_InitClassIndex);
				
				ShowExplain(true);

				for(int i = 0; i < m_ClassTeachers.Length; i++)
					m_ClassTeachers[i].gameObject.SetActive(i == m_InitClassIndex);
				
				if(m_Mode == MissionSceneMode.Mission)
				{
					// Only mission mode asks for the thanks popup; in result mode ShowMission
					// moves the phase on instead.
					StartCoroutine(ShowGetThanksPopup());
				}

			if(m_MatchingCheck != null)
			{
				m_MatchingCheck.Begin(true, false, 5f);
			}
		}

		/// <summary>
		/// ShowMission or ShowGetThanksPopup moves the counter to phase 1. Phase 2 holds until the
		/// catalogue effect calls CatalogueFinish, which jumps to 10, and phase 10 re-enables back
		/// and returns to idle.
		/// </summary>
		protected override void Update()
		{
			switch(m_Phase)
			{
				case 0:
					break;

				case 1:
					m_Complete.Begin();
					m_Complete.OnFinish = CatalogueFinish;
					m_Phase ++;
					break;

				case 2:
					break;

				case 10:
					IsBackEnable = true;
					
					m_Phase = 0;
					break;
			}
		}

		private void CatalogueFinish()
		{
			m_Phase = 10;
		}

		private IEnumerator ShowGetThanksPopup()
		{
			yield return new WaitForSeconds(0.5f);
			// The result is a pair of seconds and level, and the popup appears only when both are
			// positive. On completion, loading is hidden and phase 1 starts.
			MissionModel.Instance.GetThanksInfoAsync()
				.ContinueWith((result) => 
				              {
					int diffSeconds = result.Result.Item1;
					int level = result.Result.Item2;

					if(diffSeconds > 0 && level > 0)
					{
						LoadingController.Instance.HideBigLoading();
						PopUp.CreateMissionGetThankPopup(diffSeconds, level);
					}
				}).OnCompleted((result) => 
				               {
					LoadingController.Instance.HideBigLoading();
					m_Phase = 1;
				});
		}
		
		private void HidePopupMatching()
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
		}

		private void ShowClassPopup(ClassData classData, string title)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");

			m_ClassController.ShowClass(classData);
			ShowExplain(false);
		}
		
		#region CircleMission
		private void OnSelectMinigame(int index)
		{
			// Remembers the chosen class and opens its popup, which hides the explain cursor and
			// objects.
			m_SelectedClass = m_ListClassData[index];
			ShowClassPopup(m_SelectedClass, m_SelectedClass.Name);
		}

		/// <summary>
		/// Swaps all per-class visuals for the newly centred class and reloads level info from the
		/// ranking dictionaries, defaulting to RankScene.None and date 0.
		/// </summary>
		private void OnMinigameMoveToCenter(int index)
		{
			for(int i = 0; i < m_BackgroundItems.Length; i++)
				m_BackgroundItems[i].gameObject.SetActive(i == index);
			
			for(int i = 0; i < m_ClassTeachers.Length; i++)
				m_ClassTeachers[i].gameObject.SetActive(i == index);
			
			ClassData data = m_ListClassData[index];
			MissionLevelData mdata = new MissionLevelData(data);
			RankingSceneController.RankScene scene = RankingSceneController.RankScene.None;
			if(m_RankingScene.ContainsKey(index))
			{
				scene = m_RankingScene[index];
			}

			long date = 0;
			if(m_RankingDate.ContainsKey(index))
			{
				date = m_RankingDate[index];
			}

			m_MissionLevelController.SetLevelInfo(mdata, scene, date);

			if(m_PlatformPosition != null)
			{
				m_NPCs[2].transform.localPosition = m_PlatformPosition[index];
			}
			m_BackgroundEffect.Play();

			SoundManager.Instance.PlaySE("Sound/SE/se_select");
			
			// Class index to background file: 0→3, 1→1, 2→2, 3→4, 4→5, 5→6, other indices index+1;
			// for example, index 7 loads bg_classroom_8.
			switch (index)
			{
			case 2:
				StartCoroutine(LoadTexture(m_MinigameBG, "Mission/bg_classroom_2"));
				break;
			case 1:
				StartCoroutine(LoadTexture(m_MinigameBG, "Mission/bg_classroom_1"));
				break;
			case 0:
				StartCoroutine(LoadTexture(m_MinigameBG, "Mission/bg_classroom_3"));
				break;
			case 3:
				StartCoroutine(LoadTexture(m_MinigameBG, "Mission/bg_classroom_4"));
				break;
			case 4:
				StartCoroutine(LoadTexture(m_MinigameBG, "Mission/bg_classroom_5"));
				break;
			case 5:
				StartCoroutine(LoadTexture(m_MinigameBG, "Mission/bg_classroom_6"));
				break;
			default:
				string pathFormat = "Mission/bg_classroom_{0}";
				string path = string.Format(pathFormat, (index + 1));
				StartCoroutine(LoadTexture(m_MinigameBG, path));
				break;
			}
		}
		
		/// <summary>
		/// Copies the current background into the _ImgTex slot of the transition material.
		/// </summary>
		public void OnChangeBackgroundFinish()
		{
			m_BackgroundEffect.GetComponent<MeshRenderer>().materials[0].SetTexture("_ImgTex", m_MinigameBG.mainTexture);
		}
		#endregion

		private IEnumerator IShowResult()
		{
			yield return new WaitForSeconds(1.0f);
			LoadingController.Instance.HideBigLoading();
			m_ResultController.ShowResultAnim();
		}

		/// <summary>
		/// Loads from Resources when no bundle loader exists; otherwise it requests an asset bundle
		/// and polls isLoaded each frame.
		/// </summary>
		private IEnumerator LoadTexture(UITexture t, string path)
		{
			if(m_BGLoader == null)
			{
				ResourceRequest rq = Resources.LoadAsync(path);
				yield return rq;
				
				t.mainTexture = rq.asset as Texture;
			}
			else
			{
				SLoadObj loader = new SLoadObj();
				loader = ResourceManager.Instance.LoadRequestStr(path, "",
				                                              EResDataType.ASSET_BUNDLE, false);
				
				while(!loader.isLoaded)
				{
					yield return null;
				}
				
				t.mainTexture = loader.getTexture2D();
			}
		}

		/// <summary>
		/// Uses the same class-to-file mapping as OnMinigameMoveToCenter, so index 0 loads
		/// bg_classroom_3; the request is stored for Start to wait on.
		/// </summary>
		private void LoadBG()
		{
			string pathFormat = "Mission/bg_classroom_{0}";
			int index = 0;
			switch (m_InitClassIndex)
			{
			case 2:
				index = 2;
				break;
			case 1:
				index = 1;
				break;
			case 0:
				index = 3;
				break;
			case 3:
				index = 4;
				break;
			case 4:
				index = 5;
				break;
			default:
				index = m_InitClassIndex + 1;
				break;
				
			}

			SLoadObj obj = new SLoadObj();
			obj = ResourceManager.Instance.LoadRequestStr(string.Format(pathFormat, index), "", EResDataType.ASSET_BUNDLE, false);
			m_BGLoader = obj;
		}

		/// <summary>
		/// Without a loader, it falls back to a synchronous Resources.Load with the same mapping.
		/// </summary>
		private void SetBG()
		{
			if(m_BGLoader == null)
			{
				switch (m_InitClassIndex)
				{
				case 2:
					m_MinigameBG.mainTexture = Resources.Load<Texture2D>("Mission/bg_classroom_2");
					break;
				case 1:
					m_MinigameBG.mainTexture = Resources.Load<Texture2D>("Mission/bg_classroom_1");
					break;
				case 0:
					m_MinigameBG.mainTexture = Resources.Load<Texture2D>("Mission/bg_classroom_3");
					break;
				case 3:
					m_MinigameBG.mainTexture = Resources.Load<Texture2D>("Mission/bg_classroom_4");
					break;
				case 4:
					m_MinigameBG.mainTexture = Resources.Load<Texture2D>("Mission/bg_classroom_5");
					break;
				default:
					string pathFormat = "Mission/bg_classroom_{0}";
					string path = string.Format(pathFormat, (m_InitClassIndex + 1));
					m_MinigameBG.mainTexture = Resources.Load<Texture2D>(path);
					break;
					
				}
			}
			else
			{
				m_MinigameBG.mainTexture = m_BGLoader.getTexture2D();
			}
		}

		public void RefreshStamina()
		{
			m_StaminaObj.Refresh();
			m_ClassController.DispUpdate();
		}

		/// <summary>
		/// Toggles the cursor and the hide objects together: they are hidden while a class popup is
		/// open and shown again at start.
		/// </summary>
		public void ShowExplain(bool show)
		{
			if (m_Cursor != null)
			{
				m_Cursor.SetActive(show);
			}
			if (m_HideObjects == null) return;
			for (int i = 0; i < m_HideObjects.Length; i++)
			{
				m_HideObjects[i].SetActive(show);
			}
		}

		/// <summary>
		/// Maps a minigame type to its carousel index; types not listed give 1.
		/// </summary>
		public static int ConvClassIndex(MiniGameType type)
		{
			int index = 1;// default is TruckRunner
			switch (type)
			{
				case MiniGameType.ChainSlot:
					index = 2;
					break;

				case MiniGameType.MagicalWord:
					index = 0;
					break;

				case MiniGameType.TruckRunner:
					index = 1;
					break;

				case MiniGameType.DAIFUGO:
					index = 3;
					break;

				case MiniGameType.BINGO:
					index = 4;
					break;

				case MiniGameType.PACMAN:
					index = 5;
					break;
			}
			return index;
		}

		/// <summary>
		/// Maps a numeric minigame ID to a type and then to an index. For example, 6001 → PACMAN →
		/// 5, and any unknown ID gives TruckRunner → 1.
		/// </summary>
		public static int ConvClassIndex(int miniGameID)
		{
			MiniGameType type = MiniGameType.TruckRunner;
			switch(miniGameID)
			{
			case 1001:
				type = MiniGameType.MagicalWord;
				break;
			case 2001:
				type = MiniGameType.TruckRunner;
				break;
			case 3001:
				type = MiniGameType.ChainSlot;
				break;
			case 4001:
				type = MiniGameType.DAIFUGO;
				break;
			case 5001:
				type = MiniGameType.BINGO;
				break;
			case 6001:
				type = MiniGameType.PACMAN;
				break;
			}

			return ConvClassIndex(type);
		}
	}
}
