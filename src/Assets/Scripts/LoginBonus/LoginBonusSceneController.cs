/*
 * Drives the login-bonus screen as a per-frame state machine in Update keyed on m_Mode, with
 * m_Phase as a sub-step inside some modes. Start optionally runs a premium monthly check, then
 * InitData requests the bonus contents and builds the daily list, the per-group event lists and
 * the unclaimed total rewards, and starts loading their textures. Update waits on the resulting
 * flags and hands each list to LoginBonusTable in turn. OnClickOK is the shared advance step: it
 * ends the table, drops the head of the reward or event-group queue and moves m_Mode on. After the
 * bonuses, modes 10–16 chain campaign popups through callbacks, 20–22 show a premium popup, and
 * 30–41 navigate away; a network error in Start jumps straight to mode 40.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

using Beltelio;
using Beltelio.UI;
using Teldanor;
using Solnelix;
using Solnelix.Models;

using ZendeTra;

public class LoginBonusSceneController : TorlaNorPage
{
	[SerializeField]
	private LoginBonusTable m_Table;

	/// <summary>
	/// Sub-step inside the current mode; OnClickOK resets it to 0 whenever it advances the mode.
	/// </summary>
	private int m_Phase = 0;
	/// <summary>
	/// Main state: 0 daily table, 1 total rewards, 2 event groups, 3 wait for table close, 10–16
	/// campaign, 20–22 premium, 30–31 loading, 40–41 navigation, 100 halted.
	/// </summary>
	private int m_Mode = 0;
	private bool m_IsLoaded = false;
	/// <summary>
	/// Set once by Open when anything is shown. Mode 30 uses it to decide whether to show the
	/// loading screen, and mode 40 uses it to decide whether to cancel navigation.
	/// </summary>
	private bool m_IsOpen = false;

	/// <summary>
	/// Daily cells in server order; their position doubles as the cell index.
	/// </summary>
	private List<LoginBonusCellController.LoginBonusData> m_Items;
	/// <summary>
	/// Event cells grouped by group_id, each list indexed from 0 within its group.
	/// </summary>
	private Dictionary<int, List<LoginBonusCellController.LoginBonusData>> m_Events;
	/// <summary>
	/// Indices into m_Items whose status is the "get now" value; LoginBonusTable keeps this same
	/// list object as its m_Gets.
	/// </summary>
	private List<int> m_ItemGets;
	private Dictionary<int, List<int>> m_EventGets;
	/// <summary>
	/// Queue of event group ids in first-seen order; OnClickOK in mode 2 removes the head, and
	/// UpdateTable shows whichever group is at the head.
	/// </summary>
	private List<int> m_EventGroup;
	/// <summary>
	/// Queue of total rewards with status 0, shown one popup at a time from the head.
	/// </summary>
	private List<LoginBonusCellController.LoginTotalBonusData> m_Reward;

	// テクスチャ
	private SLoadObj m_ItemLoader;
	/// <summary>
	/// One loader per distinct texture number, so groups with the same background share a load.
	/// </summary>
	private Dictionary<int, SLoadObj> m_EventLoader;

	private Texture m_ItemTex = null;
	private Dictionary<int, Texture> m_EventTex;

	/// <summary>
	/// Maps group id to texture number, taken from the first item seen in that group.
	/// </summary>
	private Dictionary<int, int> m_EventTexGroup;

	// サーバーエラー
	private bool m_NetworkError = false;

	// キャンペーン
	private bool m_IsReadyCampaign = false;

	/// <summary>
	/// Cleared by CheckCampaignResultChance and read by CampaignResultChanceFinish.
	/// </summary>
	private bool m_CampaignRegist = false;
	private bool m_CampaignAlert = false;
	/// <summary>
	/// True while the campaign site is open outside the app; mode 15 waits until
	/// OnApplicationPause(false) clears it.
	/// </summary>
	private bool m_CampaignSite = false;

	private List<AnnounceData> m_CampaignSuccess;
	private List<AnnounceData> m_CampaignFailed;
	private List<AnnounceData> m_CampaignDone;

	private Dictionary<string, SLoadObj> m_CampaignLoader;

	// プレミアム
	private bool m_IsReadyPremium = false;
	/// <summary>
	/// Premium state code: 4 skips premium handling, 1 leads to the login popup, 3 to the privilege
	/// popup, and any other value shows nothing.
	/// </summary>
	private int m_PremiumCheck = 0;
	private PremiumPrivilegePopupTable.PrivilegeInfo m_PremiumInfo;

	/// <summary>
	/// Set when any bonus content was loaded; mode 40 then goes to the notification page, provided
	/// the tutorial has succeeded.
	/// </summary>
	private bool GoNotificationPage = false;

	/// <summary>
	/// Four-digit zero padding, so texture number 7 gives "Textures/LoginBonus/loginbonus_0007".
	/// </summary>
	private string TexturePath = "Textures/LoginBonus/loginbonus_{0:D4}";
	private string TextureName = "loginbonus_{0:D4}";

	protected override void Initialize()
	{
	}

	protected override void OnNavigatedTo(NavigationEventArgs e)
	{
	}

	protected override void OnNavigatingFrom(NavigationCancelEventArgs e)
	{
		// Detaches the texture from the shared atlas material before the loaders that produced it
		// are released.
		m_Table.ReleaseAtlas();

		if (m_ItemLoader != null)
		{
			ResourceManager.Instance.Release(m_ItemLoader.resourceId);
		}

		if (m_EventLoader != null)
		{
			foreach (int key in m_EventLoader.Keys)
			{
				ResourceManager.Instance.Release(m_EventLoader[key].resourceId);
			}
		}
	}

	/// <summary>
	/// Gates Update until Start has finished its asynchronous setup.
	/// </summary>
	private bool isInit = false;

	IEnumerator Start()
	{
		GlobalUIController.Instance.HideAll(true);

		// The premium monthly check runs only when the premium flag is non-zero and the tutorial
		// is not running; otherwise m_PremiumCheck becomes 4.
		bool check = true;
		// プレミアム登録をしている場合
		if (SessionContext.Current.is_enable_premium_member == 0)
		{
			check = false;
		}
		// チュートリアル中は行わない
		if (CatalogueComp.QuestLevel == CatalogueComp.Level.TUTORIAL_RUNNING)
		{
			check = false;
		}

		if (check)
		{
			bool isRefreshing = true;
			// Each asynchronous call flips a local flag in its completion callback, and the
			// coroutine polls that flag once per frame.
			MyPageModel.Instance.RefreshAsync().OnCompleted(_ =>
			{
				isRefreshing = false;
			});

			while (isRefreshing)
			{
				yield return 0;
			}

			bool done = false;
			PremiumModel.Instance.GetPremiumGetMonthlyCheck().ContinueWith(result =>
			{
				/*
				 * status
				 * 0: 未受取
				 * 1: 受取済
				 */
				PremiumMonthlyCheck newData = result.Result;

				m_PremiumCheck = newData.status;
				// Status 0 (not yet received) triggers an update and keeps 0. Any other status
				// sets 4, so CheckPremiumMonthly later skips premium handling.
				if (newData.status == 0)
				{
					PremiumModel.Instance.UpdatePremiumMonthlyCheck();
				}
				else
				{
					// 受け取り済みの以外はチェック終了
					m_PremiumCheck = 4;
				}
			})
				.OnCompleted(result =>
					{
						// On failure, marks a network error and disables premium handling; `done`
						// is set either way, so the coroutine never stalls here.
						if (!result.Success)
						{
							m_NetworkError = true;
							m_PremiumCheck = 4;
						}

						done = true;
					});

			while (!done)
			{
				yield return 0;
			}
		}
		else
		{
			m_PremiumCheck = 4;
		}

		if (m_NetworkError)
		{
			// Skips InitData entirely. Mode 40 navigates at once, and because m_IsOpen is still
			// false it also cancels navigation first.
			m_Phase = 100;
			m_Mode = 40;
			isInit = true;
		}
		else
		{
			// InitData returns before the server replies; Update mode 0 waits for m_IsLoaded.
			InitData();

			// End acts only while the table's button is enabled; an idle table stays at phase 0,
			// which IsEnd already treats as ended.
			m_Table.End();

			m_Phase = 0;

			// 共通UIシェア
			if (ShareTexture.Instance.Atlas == null || ShareTexture.Instance.IsInit == false)
			{
				ShareTexture.Instance.Init();
				while (ShareTexture.Instance.IsInit == false)
				{
					yield return null;
				}
			}

			// Initialize　が間に合わない場合があるので、回避
			isInit = true;
		}
	}

	protected override void Update()
	{
		// Initialize　が間に合わない場合があるので、回避
		if(isInit == false)
		{
			return;
		}

		switch (m_Mode)
		{
			// Waits for the data, an idle table and the daily texture. With daily items it shows
			// them and stays here until OK; with none, OnClickOK moves on to mode 1.
			case 0:
				if (m_IsLoaded == false) break;
				if (m_Table.IsEnd() == false) break;
				if (m_ItemLoader != null && m_ItemLoader.isLoaded == false) break;

				if (m_Items != null && m_Items.Count > 0)
				{
					m_ItemTex = m_ItemLoader.getTexture2D();

					m_Table.SetData(m_Items, m_ItemGets, m_ItemTex);
					Open();
					m_Phase = 1;
				}
				else
				{
					OnClickOK();
				}
				break;
			// Total rewards are handled inside UpdateTotal's phases.
			case 1:
				UpdateTotal();
				break;
			case 2:
				UpdateTable();
				break;
			// Waits for the table's out animation after the last event group, then jumps to the
			// campaign modes.
			case 3:
				if (m_Table.IsEnd() == false) break;

				m_Mode = 10;
				break;
			case 10:
				// キャンペーン結果へ
				m_Mode += 1;
				CheckCampaign();
				break;
			// Waits for the campaign request and every atlas loader it started; with none started,
			// the foreach passes at once.
			case 11:
				if (m_IsReadyCampaign)
				{
					foreach (string skey in m_CampaignLoader.Keys)
					{
						if (m_CampaignLoader[skey].isLoaded == false) return;
					}

					m_Mode += 1;
					CheckCampaignResultSuccess();
				}
				break;
			// Idle while the popup chain runs; its callbacks later set m_Mode to 15 or 20.
			case 12:
				// 当選結果
				break;
			// Resumes the chain only after the app returns from the external site.
			case 15:
				if (m_CampaignSite == false)
				{
					CheckCampaignResultDone();
					m_Mode += 1;
				}
				break;
			case 16:
				// 終了通知を見る
				break;
			case 20:
				// プレミアムへ
				m_Mode += 1;
				CheckPremiumMonthly();
				break;
			case 21:
				if (m_IsReadyPremium)
				{
					m_Mode += 1;
					CreatePremium();
				}
				break;
			case 22:
				// プレミアム処理中
				break;
			// If the screen was shown, the big loading screen appears and mode 31 climbs through
			// the default branch, one per frame, to 40.
			case 30:
				if (m_IsOpen)
				{
					if (LoadingController.Instance != null)
					{
						LoadingController.Instance.ShowBigLoading();
					}
					m_Mode += 1;
				}
				else
				{
					m_Mode = 40;
				}
				break;
			case 40:
				if (m_IsOpen == false)
				{
					NavigationHelper.Instance.Cancel();
				}

				// Goes to the notification page when bonuses were shown or news is unread, but
				// only once the tutorial has succeeded; otherwise it goes to the top scene.
				if ((GoNotificationPage == true || MyPageModel.Instance.HasUnreadNews == true)
					&& CatalogueComp.QuestLevel == CatalogueComp.Level.SUCCEEDED)
				{
					NavigationHelper.Instance.Navigate(typeof(ZendeTra.NotificationPage), null, false);
				}
				else
				{
					NavigationHelper.Instance.Navigate(typeof(ZendeTra.TopSceneController), "Login", null, 0.5f, true);
				}

				m_Mode += 1;
				break;
			case 41:
				break;
			case 100:
				break;
			// Unlisted modes such as 13–14, 23–29 and 31–39 step up by one each frame until they
			// reach a handled mode.
			default:
				m_Mode += 1;
				break;
		}
	}

	/// <summary>
	/// Phase 0 waits for the table to close, then either advances via OnClickOK when no rewards
	/// remain or shows the head reward. The popup callback sets phase 10, which calls OnClickOK.
	/// For example, with two rewards: popup A, then OnClickOK leaves one and mode −1+1 keeps mode 1
	/// with phase 0, so popup B shows; the next OnClickOK empties the list and moves to mode 2.
	/// </summary>
	private void UpdateTotal()
	{
		switch (m_Phase)
		{
			case 0:
				if (m_Table.IsEnd() == false) break;

				if (m_Reward.Count == 0)
				{
					OnClickOK();
				}
				else
				{
					Open();
					PopUp.CreateLoginBonusCompletePopup(
						GetItemPopupType.LoginTotalBonus,
						m_Reward[0],
						new Action(() =>
						{
							m_Phase = 10;
						}));
					m_Phase++;

				}
				break;
			case 1:
				break;
			case 10:
				OnClickOK();
				break;
		}
	}

	/// <summary>
	/// Phase 0 waits for every event texture and an idle table. Phase 1 shows the head group, or
	/// advances when there are no groups. Phase 2 waits for OnClickOK, which closes the table and
	/// returns here at phase 0 for the next group.
	/// </summary>
	private void UpdateTable()
	{
		switch (m_Phase)
		{
			case 0:
				foreach (int key in m_EventLoader.Keys)
				{
					if (m_EventLoader[key].isLoaded == false) return;
				}

				if (m_Table.IsEnd())
				{
					m_Phase += 1;
				}
				break;
			case 1:
				if (m_Events.Count == 0)
				{
					OnClickOK();
				}
				else
				{
					Open();

					// The texture is found through the group's texture number, since the loaders
					// are keyed by texture and not by group.
					int group = m_EventGroup[0];
					int tex = m_EventTexGroup[group];
					m_EventTex[tex] = m_EventLoader[tex].getTexture2D();
					m_Table.SetData(m_Events[group], m_EventGets[group], m_EventTex[tex]);
					m_Phase += 1;
				}
				break;
			case 2:
				break;
		}
	}

	/// <summary>
	/// Every case except 40 falls through to increment m_Mode and reset m_Phase. Mode 40 returns
	/// unchanged, so a late tap cannot disturb navigation.
	/// </summary>
	public void OnClickOK()
	{
		switch (m_Mode)
		{
			case 0:
				m_Table.End();
				break;
			case 1:
				if (m_Reward.Count > 0)
				{
					m_Reward.RemoveAt(0);
				}

				if (m_Reward.Count > 0)
				{
					// Cancels the increment below, keeping mode 1 so the next reward is shown.
					m_Mode -= 1;
				}
				break;
			case 2:
				// The out animation starts here; UpdateTable phase 0 waits for it before loading
				// the next group.
				m_Table.End();

				if (m_EventGroup.Count > 0)
				{
					m_EventGroup.RemoveAt(0);
				}

				if (m_EventGroup.Count > 0)
				{
					m_Mode -= 1;
				}
				break;
			case 40:
				return;
		}

		m_Mode += 1;
		m_Phase = 0;
	}

	/// <summary>
	/// Only the first call hides the loading indicators; later calls do nothing.
	/// </summary>
	private void Open()
	{
		if (m_IsOpen == false)
		{
			if (LoadingController.Instance != null)
			{
				LoadingController.Instance.HideBigLoading();
			}
			LoadingLite.Hide();

			m_IsOpen = true;
		}
	}

	/// <summary>
	/// Recreates every list, then fills them when the server reply arrives. m_IsLoaded is set in
	/// the completion callback, so Update mode 0 never reads half-built lists.
	/// </summary>
	private void InitData()
	{
		m_Items = new List<LoginBonusCellController.LoginBonusData>();
		m_Events = new Dictionary<int, List<LoginBonusCellController.LoginBonusData>>();
		m_ItemGets = new List<int>();
		m_EventGets = new Dictionary<int, List<int>>();
		m_EventGroup = new List<int>();
		m_Reward = new List<LoginBonusCellController.LoginTotalBonusData>();

		m_EventLoader = new Dictionary<int, SLoadObj>();
		m_EventTex = new Dictionary<int, Texture>();

		m_EventTexGroup = new Dictionary<int, int>();

		LoginBonusModel.Instance.GetLoginBonusContents().ContinueWith(op =>
			{
				var loginBonus = op.Result;
				{
					{
						int index = 0;
						int textureNo = 0;
						if (loginBonus.data.daily_list != null)
						{
							foreach (LoginBonusContent item in loginBonus.data.daily_list)
							{
								// Only the first daily item's background_id picks the texture for
								// the whole daily table; negative ids fall back to 0.
								if (index == 0)
								{
									if (item.background_id < 0)
									{
										textureNo = 0;
									}
									else
									{
										textureNo = item.background_id;
									}
									string path = string.Format(TexturePath, textureNo);
									{
										m_ItemLoader = new SLoadObj();
										m_ItemLoader = ResourceManager.Instance.LoadRequestStr(path, "", EResDataType.ASSET_BUNDLE, false);
									}
								}
								LoginBonusCellController.LoginBonusData data = new LoginBonusCellController.LoginBonusData(index, item);
								m_Items.Add(data);
								if (data.Status == LOGIN_BONUS_STATUS.SOLNELIX_LOGIN_BONUS_GET_STATUS_NOW)
								{
									m_ItemGets.Add(index);
								}
								++index;
							}
						}

						if (loginBonus.data.event_list != null)
						{
							foreach (LoginBonusContent item in loginBonus.data.event_list)
							{
								if (item.background_id < 0)
								{
									textureNo = 0;
								}
								else
								{
									textureNo = item.background_id;
								}

								if (m_Events.ContainsKey(item.group_id) == false)
								{
									List<LoginBonusCellController.LoginBonusData> events = new List<LoginBonusCellController.LoginBonusData>();
									m_Events.Add(item.group_id, events);
									List<int> eventGets = new List<int>();
									m_EventGets.Add(item.group_id, eventGets);
									m_EventGroup.Add(item.group_id);

									// A group's texture comes from its first item; later items in
									// the same group only decide whether another loader is needed.
									m_EventTexGroup.Add(item.group_id, textureNo);

								}

								if (m_EventLoader.ContainsKey(textureNo) == false)
								{
									string path = string.Format(TexturePath, textureNo);
									
									SLoadObj load = new SLoadObj();
									load = ResourceManager.Instance.LoadRequestStr(path, "", EResDataType.ASSET_BUNDLE, false);
									m_EventLoader.Add(textureNo, load);
								}

								// Position within its own group, so each group's cells are
								// numbered 0, 1, 2 independently.
								index = m_Events[item.group_id].Count;
								LoginBonusCellController.LoginBonusData data = new LoginBonusCellController.LoginBonusData(index, item);
								m_Events[item.group_id].Add(data);
								if (data.Status == LOGIN_BONUS_STATUS.SOLNELIX_LOGIN_BONUS_GET_STATUS_NOW)
								{
									m_EventGets[item.group_id].Add(index);
								}
							}
						}
					}

					{
						if (loginBonus.data.total_list != null)
						{
							foreach (LoginBonusContent item in loginBonus.data.total_list)
							{
								// Only status 0 totals are queued as rewards to announce.
								if (item.status == 0)
								{
									LoginBonusCellController.LoginTotalBonusData data = new LoginBonusCellController.LoginTotalBonusData(0, item);
									m_Reward.Add(data);
								}
							}
						}
					}
				}
			})
			.OnCompleted(result =>
				{
					// When all three lists are empty, the bonus modes are skipped and Update goes
					// straight to the campaign step at mode 10.
					if (m_Items.Count == 0 && m_Events.Count == 0 && m_Reward.Count == 0)
					{
						m_Mode = 10;
					}
					else
					{
						GoNotificationPage = true;
					}
					m_IsLoaded = true;
				});
	}

	/// <summary>
	/// Campaign data is fetched only after the tutorial has succeeded; otherwise the lists stay
	/// empty and the chain ends up at mode 20 without popups. m_IsReadyCampaign is set in
	/// OnCompleted whether or not the request succeeded.
	/// </summary>
	void CheckCampaign()
	{
		/*
		 * キャンペーン結果確認開始
		 */

		m_IsReadyCampaign = false;

		m_CampaignSuccess = new List<AnnounceData>();
		m_CampaignFailed = new List<AnnounceData>();
		m_CampaignDone = new List<AnnounceData>();

		m_CampaignLoader = new Dictionary<string, SLoadObj>();

		if (CatalogueComp.QuestLevel == CatalogueComp.Level.SUCCEEDED)
		{
			CampaignModel.Instance.GetCampaignNotice().ContinueWith(result =>
			{
				/*
				 * win には、応募中。「応募状況」
				 * lose には、受付終了（落選）。「落選のお知らせ」
				 * notShowFinish には受付終了（当選）。「あたりのおしらせ」
				 * 
				 * end で結果表示処理を行うので、毎回別のポップアップを表示する
				 */
				List<CamaignResultContents> win = result.Result.win;
				bool bCoupon = false;
				for (int i = 0; i < win.Count; ++i)
				{
					AnnounceData data = new AnnounceData(CouponData.CouponType.Display, i, win[i].detail);
					m_CampaignSuccess.Add(data);

					// A coupon item anywhere in the three lists makes the same atlas load a second
					// time under the "Coupon" key.
					if (data.ItemType == GameItemType.YCoupon)
					{
						bCoupon = true;
					}
				}

				List<CampaignLineupContent> lose = result.Result.lose;
				for (int i = 0; i < lose.Count; ++i)
				{
					AnnounceData data = new AnnounceData(CouponData.CouponType.Display, i, lose[i]);
					m_CampaignFailed.Add(data);
					if (data.ItemType == GameItemType.YCoupon)
					{
						bCoupon = true;
					}
				}

				List<CampaignLineupContent> notShowFinish = result.Result.notShowFinish;
				for (int i = 0; i < notShowFinish.Count; ++i)
				{
					AnnounceData data = new AnnounceData(CouponData.CouponType.Display, i, notShowFinish[i]);
					m_CampaignDone.Add(data);
					if (data.ItemType == GameItemType.YCoupon)
					{
						bCoupon = true;
					}
				}

				{
					//キャンペーンアイコンテクスチャの読み込み
					string path = "Coupon/CouponIconAtlas";
					string key = Utilities.GetAtlasName(path);

					SLoadObj load = ResourceManager.Instance.LoadRequestStr(path, key, EResDataType.UIATLAS, false);

					m_CampaignLoader.Add("Campaign", load);

					if (bCoupon)
					{
						SLoadObj load2 = ResourceManager.Instance.LoadRequestStr(path, key, EResDataType.UIATLAS, false);
						m_CampaignLoader.Add("Coupon", load2);
					}
				}

				// The alert popup at the end of the chain appears only when there are win entries.
				if (m_CampaignSuccess.Count > 0)
				{
					m_CampaignAlert = true;
				}
				else
				{
					m_CampaignAlert = false;
				}
			})
				.OnCompleted(result =>
				{
					if (!result.Success) { }

					Debug.Log("GetCampaignResult done.");
					m_IsReadyCampaign = true;
				});
		}
		else
		{
			m_CampaignAlert = false;
			m_IsReadyCampaign = true;
		}
	}

	/// <summary>
	/// The chain runs success, then failed, then chance, then done, then alert; each step either
	/// shows a popup whose callback calls the next step, or calls it directly when its list is
	/// empty.
	/// </summary>
	private void CampaignResultSuccessFinish(int select)
	{
		if (select == 0)
		{
		}
		CheckCampaignResultFailed();
	}

	void CheckCampaignResultSuccess()
	{
		/*
		 * 当選結果表示
		 */

		if (m_CampaignSuccess.Count > 0)
		{
			CreateCampaignResult(CampaignResult.Success, CampaignResultSuccessFinish);
		}
		else
		{
			CheckCampaignResultFailed();
		}
	}

	private void CampaignResultFailedFinish(int select)
	{
		if (select == 0)
		{
		}
		CheckCampaignResultChance();
	}

	void CheckCampaignResultFailed()
	{
		/*
		 * 落選結果表示
		 */
		if (m_CampaignFailed.Count > 0)
		{
			CreateCampaignResult(CampaignResult.Failed, CampaignResultFailedFinish);
		}
		else
		{
			CheckCampaignResultChance();
		}
	}

	/// <summary>
	/// Stores the current local time under "CampaignAlertDate". A 0 selection while registered
	/// opens the site and parks Update in mode 15; any other outcome continues to the done step.
	/// </summary>
	private void CampaignResultChanceFinish(int select)
	{
		string s = System.DateTime.Now.ToString();
		PlayerPrefs.SetString("CampaignAlertDate", s);

		if (m_CampaignRegist)
		{
			if (select == 0)
			{
				m_Mode = 15;
				m_CampaignSite = true;

				//キャンペーンのリンクへ移動
				string path = CampaignPopups.GetCampaignSite();
				Application.OpenURL(path);
			}
			else
			{
				CheckCampaignResultDone();
			}
		}
		else
		{
			CheckCampaignResultDone();
		}
	}

	/// <summary>
	/// Clears the registration flag and goes straight to the done step without a popup.
	/// </summary>
	void CheckCampaignResultChance()
	{
		/* 
		 * 
		 * チャレンジ表示
		 * 
		 */
		m_CampaignRegist = false;

		CheckCampaignResultDone();
	}

	private void CampaignResultDoneFinish(int select)
	{
		if (select == 0)
		{
		}
		CheckCampaignAlert();
	}

	void CheckCampaignResultDone()
	{
		/* 
		 * 終了結果
		 *
		 */
		if (m_CampaignDone.Count > 0)
		{
			CreateCampaignResult(CampaignResult.Done, CampaignResultDoneFinish);
		}
		else
		{
			CheckCampaignAlert();
		}
	}

	/// <summary>
	/// Passes every loaded atlas, keyed as in m_CampaignLoader, along with the list that matches
	/// the result kind; the callback continues the chain.
	/// </summary>
	private void CreateCampaignResult(CampaignResult result, Action<int> callback)
	{
		Dictionary<string, UIAtlas> atlases = new Dictionary<string, UIAtlas>();
		foreach (string key in m_CampaignLoader.Keys)
		{
			atlases.Add(key, this.m_CampaignLoader[key].getUIAtlas());
		}

		List<AnnounceData> announceData = null;
		switch (result)
		{
			case CampaignResult.Done:
				{
					announceData = m_CampaignDone;
				}
				break;
			case CampaignResult.Success:
				{
					announceData = m_CampaignSuccess;
				}
				break;
			case CampaignResult.Failed:
				{
					announceData = m_CampaignFailed;
				}
				break;
		}

		Open();

		CampaignPopups.CreateResult(result, announceData, atlases, callback);
	}

	/// <summary>
	/// Any selection ends the campaign step and moves Update to the premium step.
	/// </summary>
	void CampaignAlertFinish(int select)
	{
		m_Mode = 20;
	}

	void CheckCampaignAlert()
	{
		if (m_CampaignAlert)
		{
			Open();
			PopUp.CreateCampaignAlertPopup(CampaignAlertFinish);
		}
		else
		{
			m_Mode = 20;
		}
	}

	/// <summary>
	/// Code 4 turns into 2 (no popup). When CheckSignUp returns 0 or 2, the code becomes 1 (login
	/// popup) without a request. Otherwise the server status is stored as the code, with 4 on
	/// failure, and m_IsReadyPremium releases Update mode 21 in every path.
	/// </summary>
	private void CheckPremiumMonthly()
	{
		bool check = true;
		// プレミアム登録をしていない場合
		if (m_PremiumCheck == 4)
		{
			check = false;
		}

		if (check == false)
		{
			Debug.LogWarning("No Check Premium [" + m_PremiumCheck + "]");
			m_IsReadyPremium = true;

			//Yリンク未ログインMケテの後にプレミアムの場合
			m_PremiumCheck = 2;
		}
		else
		{

			if (YConnectController.Instance.CheckSignUp() == 0 || YConnectController.Instance.CheckSignUp() == 2)
			{
				m_IsReadyPremium = true;

				//Yリンクログイン状態の場合
				m_PremiumCheck = 1;
				return;
			}

			m_IsReadyPremium = false;
			PremiumModel.Instance.GetPremiumIsReceived().ContinueWith(result =>
			{
				PremiumIsReceived data = result.Result;

				m_PremiumCheck = data.status;

				//プレミアム状態

				/* status
				 * 0:プレミアム会員より後にYIDを取得したときは表示
				 * 1:プレミアム会員以前にYIDを紐付けしているユーザーが同条件で受け取りしているときは受取済
				 * 2:受け取り不可（プレミアム会員ではない時も受け取り不可）
				   3:プレミアム会員であれば表示*/

				/* m_PremiumCheck
				 * 0: この分岐に来ていないはず
				 * 1:プレミアム会員以前YIDの受け取りをするので、Yリンクログインポップアップ
				 * 2:表示必要なし
				 * 3:プレミアム会員ので、特権ポップアップ
				 * */
			})
				.OnCompleted(result =>
				{
					if (!result.Success)
					{
						//エラーになった時は表示しない
						m_PremiumCheck = 4;
					}
					m_IsReadyPremium = true;
				});
		}
	}

	private void OnFinishYLogin(int select)
	{
		m_Mode = 30;
	}

	private void OnFinishPrivilege(int select)
	{
		m_Mode = 30;
	}

	/// <summary>
	/// Codes 1 and 3 show a popup whose callback sets mode 30; every other code moves to mode 30 at
	/// once.
	/// </summary>
	private void CreatePremium()
	{
		switch (m_PremiumCheck)
		{
			case 1:
				// Yログイン
				Open();
				PopUp.CreatePremiumLoginPopup(OnFinishYLogin);
				break;

			case 3:
				// プレミアム権限
				Open();
				PopUp.CreatePremiumPrivilegePopup(m_PremiumInfo, OnFinishPrivilege);
				break;

			case 4:
			default:
				// チェックしない
				m_Mode = 30;
				break;
		}
	}

	/// <summary>
	/// Unity calls this with false when the app resumes, which releases mode 15 after the campaign
	/// site was opened.
	/// </summary>
	public void OnApplicationPause(bool b)
	{
		Debug.Log("CampaignSite OnApplicationPause");
		if (!b)
		{
			m_CampaignSite = false;
		}
	}

	public void OnApplicationFocus(bool b)
	{

	}
}
