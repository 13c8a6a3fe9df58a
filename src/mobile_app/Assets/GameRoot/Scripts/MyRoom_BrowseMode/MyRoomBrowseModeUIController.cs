/*
 * Drives the room browse-mode overlay: it fills in the owner's name, icon and total like count,
 * and routes the browse buttons to the scene controller. Init must run first. It picks the
 * own-room or visitor layout from m_Scene.m_IsMyRoom and starts a server request that fills in the
 * like total and the daily send allowance. Most button handlers first check m_Scene.m_BottonFlg, a
 * lock held on the scene and shared with other scripts, and clear it while a request or popup is
 * in progress. The random-room buttons chain three requests in RoomJump before navigating, and
 * NiceGet shows the received-like popups one after another before returning the scene to browse
 * mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Beltelio;
using UnityEngine;
using Solnelix;
using Solnelix.Models;

public class MyRoomBrowseModeUIController : MonoBehaviour {
   /* ParameterSet */
	[SerializeField]
	private UILabel m_RoomMasterNameLabel = null;
	[SerializeField]
	private UIButton m_ProfileButton = null;
	[SerializeField]
	private UITexture m_Icon = null;
    [SerializeField]
    private UILabel m_TotalNiceLabel;
    [SerializeField]
    private MyRoomNicePopup m_NicePopup = null;

	[SerializeField]
	private UIButton m_RandomRoomButton = null;
	[SerializeField]
	private UIButton m_FriendRandomRoomButton = null;
	[SerializeField]
    private UIButton m_CircleRandomRoomButton = null;

	[SerializeField]
	private UIButton m_MakeoverButton = null;

	[SerializeField]
	private GameObject m_MyBrowseUI = null;
	[SerializeField]
	private MyRoomNiceInfoPopup m_NiceInfoButton = null;

	[SerializeField]
	private GameObject m_OthersBrowseUI = null;
	[SerializeField]
	private UIButton m_NiceButton = null;
	[SerializeField]
	private Animation m_NiceButtonAnim;
	
	//Controller
	private MyRoomSceneController	m_Scene = null;

	//Data
	private Solnelix.Models.MyRoomData	m_RoomData = null;
	private string	m_RoomMasterName;
	private int		m_MyID;

	/// <summary>
	/// Set from the visitor lookup when the server Status equals 0. It decides whether the like
	/// button is shown and which marquee text SetUI uses.
	/// </summary>
	private bool	m_IsNice = false;
	/// <summary>
	/// Likes the current player may still send today. For a visitor it is Send_Max minus
	/// Today_Send, for example 10 - 3 = 7, and the send message shows this value minus one.
	/// </summary>
	private int		m_CanSendDayLikeCount;

	void Update()
	{
		// Nothing runs until Init has set m_Scene and the scene has a character.
		if(m_Scene == null)
		{
			return;
		}

		if(m_Scene.m_Chara == null)
		{
			return;
		}

		// Makeover is enabled only while the character is in WAIT or ACTION mode. Checking
		// isEnabled first means the property is written only when that state changes.
		if(m_MakeoverButton.isEnabled)
		{
			if((m_Scene.m_Chara.m_Mode != MYROOM_ACTION.WAIT)&&(m_Scene.m_Chara.m_Mode != MYROOM_ACTION.ACTION))
			{
				m_MakeoverButton.isEnabled = false;
			}
		}
		else
		{
			if((m_Scene.m_Chara.m_Mode == MYROOM_ACTION.WAIT)||(m_Scene.m_Chara.m_Mode == MYROOM_ACTION.ACTION))
			{
				m_MakeoverButton.isEnabled = true;
			}
		}
	}

	/* Setup */
	public void	Init(MyRoomSceneController a_Scene,
					 Solnelix.Models.MyRoomData a_RoomData,
					 Solnelix.Models.AvatarAppearance a_RoomMasterAppearance)
	{ 
		m_Scene = a_Scene;
		m_RoomData = a_RoomData;
		m_RoomMasterName = a_Scene.m_MyRoomSceneData.m_PlayerImfoSlim.Name;
		m_MyID = SystemManager.Instance.CurrentProfile.BasicInfo.Id;
        Debug.Log("アイコン作成ユーザー"+ m_RoomData.User_Id);
        LiveThumbTexture.Instance.CreateForFriendList(m_RoomData.User_Id.ToString(), a_RoomMasterAppearance);
		// The icon is assigned only when the thumbnail queue reports it has finished. Plain
		// assignment replaces any earlier handler, and the handler clears itself so it runs once.
		LiveThumbTexture.Instance.QueueFinish = () => {
            m_Icon.mainTexture = LiveThumbTexture.Instance.Load(m_RoomData.User_Id.ToString());
            LiveThumbTexture.Instance.QueueFinish = null;
        };
        // The like button stays hidden until OtherRoom_Init learns that a like can still be sent.
        m_NiceButton.gameObject.SetActive(false);

        if (m_Scene.m_IsMyRoom)
        {
            MyRoom_Init();
        }
        else
        {
            OtherRoom_Init();
        }
	}

	private void MyRoom_Init()
	{
		m_RoomMasterNameLabel.text = "マイルーム";
		m_MyBrowseUI.SetActive(true);
		m_OthersBrowseUI.SetActive(false);
		m_ProfileButton.enabled = false;

		//合計いいね！数の取得
		Solnelix.Models.FurnitureModel.Instance.Get_NiceList().ContinueWith(api =>
        {
        })
			.OnCompleted(result =>
        {
            // Only the OnCompleted callback handles the result, because the ContinueWith body is
            // empty. A null result shows zero likes and leaves the daily allowance unchanged. The
            // counts arrive as strings and are parsed with int.Parse.
            if (result.Success)
            {
                if (result.Result == null)
                {
                    Set_TotalNice(0);
                }
                else
                {
                    Set_TotalNice(int.Parse(result.Result.RecvTotalLike));
                    m_CanSendDayLikeCount = int.Parse(result.Result.CanSendDayLike);
                    // The like history popup is initialised only when the server returned history
                    // entries.
                    if (result.Result.History != null)
                    {
                        m_NiceInfoButton.Init(m_Scene, result.Result);
                    }
                    else
                    {
                        Debug.Log("履歴がない");
                    }
                }
            }
		});
    }

	private void OtherRoom_Init()
	{
		m_ProfileButton.enabled = true;
		m_RoomMasterNameLabel.text = m_RoomMasterName+ "さんの部屋";
		m_OthersBrowseUI.SetActive(true);
		m_MyBrowseUI.SetActive(false);
        Debug.Log(m_RoomData.User_Id);
        //相手へのいいね！が可能か（いいね！済み？）
        Solnelix.Models.FurnitureModel.Instance.Get_IsSendNice(m_RoomData.User_Id).ContinueWith(api =>
        {
        }).OnCompleted(result =>
        {
            if (result.Success)
            {
                // Status 0 means the visitor can still like this room. The same value drives both
                // the button visibility and the marquee choice in SetUI.
                m_IsNice = (result.Result.Status == 0);
                Set_TotalNice(int.Parse(result.Result.TotalLike));
                m_CanSendDayLikeCount = result.Result.Send_Max - result.Result.Today_Send;
                m_NiceButton.gameObject.SetActive(m_IsNice);
            }

        });
	}
	
	/// <summary>
	/// 画面状態によって可変する部分
	/// </summary>
	public void	SetUI()
	{
		// The marquee depends on whose room this is and on m_IsNice, so the visitor text is only
		// right once the OtherRoom_Init request has finished. Before Init, this method does
		// nothing.
		if(GlobalUIController.Instance == null)
		{return;}

		if(m_Scene == null)
		{return;}

		//マルキー
		if(m_Scene.m_IsMyRoom)
		{
			GlobalUIController.Instance.SetMarquee(FooterMessageData.GetMessageForPage(FooterMessagePage.MyRoom));
		}
		else
		{
			if(!m_IsNice)
            {
                GlobalUIController.Instance.SetMarquee(string.Format("{0}さんの部屋です。",
							                                    m_RoomMasterName));
            }
            else
            {
				GlobalUIController.Instance.SetMarquee(string.Format(FooterMessageData.GetMessageForPage(FooterMessagePage.OthersRoom),
							                                    m_RoomMasterName));
			}
		}
	}

	private void	Set_TotalNice(int a_TotalCount)
	{
        // Totals above eight digits are capped, so 123456789 displays as 99999999. The same capped
        // value goes to the info popup, so the label and the popup agree.
        if (a_TotalCount > 99999999)
        {
            a_TotalCount = 99999999;
        }

		m_TotalNiceLabel.text = a_TotalCount.ToString("0");
		m_NiceInfoButton.Reset_RecvTotalLike(a_TotalCount);
	}


	/* Button */
	public void	OnFriendRandomRoomButton()
	{
		// Accepted only in browse mode while the shared lock is free. The button is disabled and
		// greyed out, and only the lock is released again, by JumpErr.
		if(m_Scene.m_Mode != MyRoomSceneController.MyRoomMode.BROWSE)
		{
		    return;
		}
		
		if (!m_Scene.m_BottonFlg)
		{
			return;
		}
		m_Scene.m_BottonFlg = false;
		m_FriendRandomRoomButton.enabled = false;
		m_FriendRandomRoomButton.defaultColor = new Color(0.5f, 0.5f, 0.5f, 1f);

		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1.0f);
		}

		// The friend button sends target type 1, the circle button sends 2 and the plain random
		// button sends 0.
		RoomJump(	1,
					"おでかけ先がありませんでした",
					"おでかけできるお部屋がありませんでした。\n時間をおいて再度試してください。");
	}

	public void	OnCircleRandomRoomButton()
	{
		if(m_Scene.m_Mode != MyRoomSceneController.MyRoomMode.BROWSE)
		{
			return;
		}

		if (!m_Scene.m_BottonFlg)
		{
			return;
		}
		m_Scene.m_BottonFlg = false;
		m_CircleRandomRoomButton.enabled = false;
		m_CircleRandomRoomButton.defaultColor = new Color(0.5f, 0.5f, 0.5f, 1f);

		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1.0f);
		}

		RoomJump( 	2,
					"おでかけ先がありませんでした",
					"おでかけできるお部屋がありませんでした。\n時間をおいて再度試してください。");
	}

	public void	OnRandomRoomButton()
	{
		if(m_Scene.m_Mode != MyRoomSceneController.MyRoomMode.BROWSE)
		{
		    return;
		}
		
		if (!m_Scene.m_BottonFlg)
		{
			return;
		}
		m_Scene.m_BottonFlg = false;
		m_RandomRoomButton.enabled = false;		
		m_RandomRoomButton.defaultColor = new Color(0.5f, 0.5f, 0.5f, 1f);

		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1.0f);
		}

		RoomJump( 	0,
					"おでかけ先がありませんでした",
					"おでかけできるお部屋がありませんでした。\n時間をおいて再度試してください。");
	}

	private void	RoomJump( int	a_TargetType,
							string	a_ErrTitle,
							string	a_ErrMsg)
	{
		//通信中表示
		if (LoadingController.Instance != null)
		{
			LoadingController.Instance.ShowBigLoading();
		}

		// Stays -1 until the second request returns the chosen user's code.
		int l_RandomUserCord = -1;
		//ユーザーID取得
		FurnitureModel.Instance.Get_RandomRoomUser(a_TargetType).ContinueWith(api =>
        {
        })
			.OnCompleted(result =>
        {
            // Three requests run in sequence: a random user id for the target type, then that
            // user's status to get a user code, then a lookup by code that yields the
            // PlayerInfoSlim to navigate with. A failure at any step, or drawing the player's own
            // id, ends in JumpErr. The success path does not hide the loading overlay or release
            // the lock here.
            if (result.Success)
            {
                int l_RandomUser = result.Result;
                //自分だったらエラー
                if (l_RandomUser != m_MyID)
                {
                    //ユーザーIDからPlayerStatusSlim取得
                    ProfileModel.Instance.GetTargetPlayerStatusAsync(l_RandomUser).ContinueWith(api =>
                    {
                    })
                        .OnCompleted(result2 =>
                    {
                        if (result2.Success)
                        {
                            l_RandomUserCord = result2.Result._userCode;
                            FriendModel.Instance.FindPlayerByCodeAsync(l_RandomUserCord).ContinueWith(api =>
                            {
                            })
                                .OnCompleted(result3 =>
                            {
                                if (result3.Success)
                                {

                                    //プロフィールからPlayerInfoSlim取得
                                    PlayerInfoSlim l_Slim = result3.Result.PlayerInfo;

                                    //MyRoomシーンへ移動する
                                    if (NavigationHelper.Instance.isCurrentType(typeof(MyRoomSceneController)))
                                    {
                                        //現在表示しているのが MyRoomSceneController だったら Refresh する
                                        NavigationHelper.Instance.Refresh(new MyRoomSceneMoveData(l_Slim), 0.5f);
                                    }
                                    else
                                    {
                                        NavigationHelper.Instance.Navigate(typeof(MyRoomSceneController), new MyRoomSceneMoveData(l_Slim));
                                    }
                                }
                                else
                                {
                                    JumpErr(a_ErrTitle, a_ErrMsg);
                                }
                            });
                        }
                        else
                        {
                            JumpErr(a_ErrTitle, a_ErrMsg);
                        }
                    });
                }
                else
                {
                    JumpErr(a_ErrTitle, a_ErrMsg);
                }

            }
            else
            {
                JumpErr(a_ErrTitle, a_ErrMsg);
            }

        });
	}

	/// <summary>
	/// Shared failure exit for RoomJump. It shows the given title and message, hides the loading
	/// overlay and releases the scene lock.
	/// </summary>
	private void	JumpErr(string a_ErrTitle, string a_ErrMsg)
	{
		//ポップアップメッセージ表示

        PopUp.CreateCommonPrompt(
                        a_ErrTitle,
                        a_ErrMsg);
					
		//通信中表示
		if (LoadingController.Instance != null)
        {
            LoadingController.Instance.HideBigLoading();
        }
		m_Scene.m_BottonFlg = true;
	}

	public void OnNiceUserButton()
	{
		// Unlike the other handlers, this one does not check the scene mode and does not take the
		// lock before opening the info popup.
		if (!m_Scene.m_BottonFlg)
		{
			return;
		}

		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1.0f);
		}

		m_NiceInfoButton.Show();
	}

	//渡り廊下的に来るとこ
	public void		NiceGet()
	{
		// Visitors receive nothing here, so only the lock is released. In the own room, the
		// received-like summary is fetched and shown.
		if(!m_Scene.m_IsMyRoom)
		{
			m_Scene.m_BottonFlg = true;
			return;
		}

		Solnelix.Models.FurnitureModel.Instance.Get_RecvNice().ContinueWith(api =>
        {
        })
			.OnCompleted(result =>
        {
            if (result.Success)
            {
                FurnitureModel.RecvNiceResult l_get = result.Result;
                //GUIのポップアップ準備
                Debug.Log("新着いいね！数 " + (l_get != null ? l_get.ReceiveCount : 0));

                List<int[]> l_Arg = new List<int[]>();
                // Entry 0 uses type -1 and holds the new like count. The FriendPoint entry built
                // below counts the rewards of that type and sums their amounts.
                int[] l_Arg0 = new int[] { -1, (l_get != null ? l_get.ReceiveCount : 0), 0 };
                l_Arg.Add(l_Arg0);

                if (l_get != null)
                {
                    if (l_get.ReceiveCount > 0)
                    {
                        l_Arg.Add(NiceGetPopupSet(GameItemType.FriendPoint, l_get.Reward));

                        // This subtraction leaves entry 0 with only the likes that have no
                        // matching reward. With ReceiveCount 5 and three FriendPoint rewards of 10
                        // each, the reward entry is {type, 3, 30} and entry 0 becomes {-1, 2, 0}.
                        l_Arg[0][1] -= l_Arg[1][1];

                        m_Scene.m_BottonFlg = true;
                        // The reward popup comes first and is skipped when its count is 0. Entry 0
                        // goes to NicePopupCall as the next step, which shows the remaining count
                        // or returns to browse mode.
                        NicePopupCallItem(l_Arg[1], NicePopupCall, l_Arg[0]);
                    }
                    else
                    {
                        m_Scene.m_BottonFlg = true;
                        m_Scene.SetupBrowseMode();
                    }
                }
                else
                {
                    m_Scene.m_BottonFlg = true;
                    m_Scene.SetupBrowseMode();
                }
            }
            else
            {
                m_Scene.m_BottonFlg = true;
                m_Scene.SetupBrowseMode();
            }
        });
	}

	/// <summary>
	/// Returns {item type, number of rewards of that type, summed amount}. The count and amount
	/// stay 0 when the array is null or has no matching entry.
	/// </summary>
	private int[]	NiceGetPopupSet(GameItemType	a_Type,
									FurnitureModel.LikeRecvRewardResult[] a_get)
	{
		int[] l_item = new int[3];
		l_item[0] = (int)a_Type; l_item[1] = 0; l_item[2] = 0;
		if(a_get == null)
		{
			return l_item;
		}

		int l_type = 0;
		int l_amount = 0;
		for(int i=0; i<a_get.Length; i++)
		{
			//該当アイテムだったら
			if((int)a_Type == a_get[i].ItemType)
			{
				l_type ++;
				l_amount += a_get[i].Amount;
			}
		}
		Debug.Log(a_Type + "の新着いいね！数 " + l_type + " 受信アイテム数" + a_get.Length);

		if(l_type == 0)
		{
			return l_item;
		}
		
		l_item[1] = l_type;
		l_item[2] = l_amount;
		return l_item;
	}

	//順番呼び出し用呼び出しコールバック処理
	private void NicePopupCallItem(int[] a_data, Action<int[]> a_Action, int[] a_data2)
	{
		//送信数が0以下なら終わる
		if(a_data[1] <= 0)
		{
			// With nothing to show, the continuation runs at once with a_data2. Otherwise the
			// popup receives both the continuation and a_data2.
			a_Action(a_data2);
			return;
		}
		
		m_NicePopup.Show((GameItemType)a_data[0],
						SR.MyRoomLikeReceiveTitle,
						SR.MyRoomLikeReceiveMsg(a_data[1],
												a_data[2],
												a_data[0],
												m_CanSendDayLikeCount),
						a_Action,
						a_data2);
	}

	private void NicePopupCall(int[] a_data)
	{
		//送信数が0以下なら終わる
		if(a_data[1] <= 0)
		{
			// This is the last step of the received-like sequence, so every path through it ends
			// in browse mode.
			m_Scene.SetupBrowseMode();
			return;
		}
		
		m_NicePopup.Show(	(GameItemType)a_data[0],
							SR.MyRoomLikeReceiveTitle,
							SR.MyRoomLikeReceiveMsgButItem(a_data[1]),
							(int[] a) => {m_Scene.SetupBrowseMode();},
							null);
	}

	public void	OnMyRoomButton()
	{
		if(m_Scene.m_Mode != MyRoomSceneController.MyRoomMode.BROWSE)
		{
		    return;
		}
		
		if (!m_Scene.m_BottonFlg)
		{
			return;
		}
		m_Scene.m_BottonFlg = false;

		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1.0f);
		}

		// Reloads the room scene with the player's own profile. The lock is released as soon as
		// the Refresh call returns.
		NavigationHelper.Instance.Refresh(new MyRoomSceneMoveData(SystemManager.Instance.CurrentProfile.BasicInfo), 0.5f);
		m_Scene.m_BottonFlg = true;
	}

	public void	OnProfileButton()
	{
		if(m_Scene.m_Mode != MyRoomSceneController.MyRoomMode.BROWSE)
		{
		    return;
		}
		
		if (!m_Scene.m_BottonFlg)
		{
			return;
		}
		m_Scene.m_BottonFlg = false;

		m_Scene.ProfileButton();
	}

	public void OnNiceButton()
	{
		if(m_Scene.m_Mode != MyRoomSceneController.MyRoomMode.BROWSE)
		{
		    return;
		}

		if (!m_Scene.m_BottonFlg)
		{
			return;
		}
		m_Scene.m_BottonFlg = false;

		// The button is disabled and the scene is put into popup mode before the request is sent,
		// so a second tap cannot send another like.
		m_NiceButton.enabled = false;
		m_Scene.SetupPopupMode();
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap", 1.0f);
		}
		m_NiceButtonAnim.Play("NiceButtonActionAnimation");
		StartCoroutine(NiceButtonAnimWait());

		if (GlobalUIController.Instance != null)
		{
			GlobalUIController.Instance.SetMarquee(string.Format("{0}さんの部屋です。",m_RoomMasterName));
		}

		//いいね！送信
		Solnelix.Models.FurnitureModel.Instance.Get_SendNice(m_RoomData.User_Id).ContinueWith(api =>
        {
            // Here the result is handled in the ContinueWith callback, and OnCompleted is empty.
            // Closing the popup returns to browse mode and plays the like reaction on both
            // characters.
            if (api.Success)
            {
                FurnitureModel.LikeSendRewardResult l_sent = api.Result;
                m_NicePopup.Show(	(GameItemType)l_sent.ItemType,
                                    SR.MyRoomLikeSendTitle,
                                    SR.MyRoomLikeSendMsg(m_RoomMasterName,
                                                l_sent.Amount,
                                                l_sent.ItemType,
                                                m_CanSendDayLikeCount - 1),
                                    (int[] a) => {
                                        m_Scene.SetupBrowseMode();
                                        m_Scene.m_Caretaker.AnimSet_NiceGet();
                                        m_Scene.m_Chara.AnimSet_NiceGet();
                                    },
                                    null);
                // The displayed total is read back from the label and raised by one locally rather
                // than fetched again. It then goes through the same cap.
                Set_TotalNice(int.Parse(m_TotalNiceLabel.text) + 1);
                m_Scene.m_BottonFlg = true;

            }
            else
            {
                PopUp.CreateCommonPrompt("いいね！の送信に失敗しました", "いいね！の送信に失敗してしまいました。\n時間をおいて再度試してください。");
                m_Scene.m_BottonFlg = true;
                m_Scene.SetupBrowseMode();
            }
        })
            .OnCompleted(result =>
            {

            });
	}

	/// <summary>
	/// Plays the confirm sound 0.3 s after the tap. It then polls every 0.1 s until the like
	/// animation stops, and then hides the button.
	/// </summary>
	private IEnumerator NiceButtonAnimWait()
	{
		yield return new WaitForSeconds(0.3f);
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_card_ok", 1.0f);
		}

		while (m_NiceButtonAnim.IsPlaying("NiceButtonActionAnimation"))
		{
			yield return new WaitForSeconds(0.1f);
		}

		m_NiceButton.gameObject.SetActive(false);
	}


}
