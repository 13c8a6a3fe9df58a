/*
 * Drives the premium navigation page. Start fires requests for the monthly check, the received
 * status and the caption, and waits until every one has completed. CreateData then fills the icons
 * and caption and queues the image load, which Update applies. The register and login buttons run
 * coroutines guarded by IsBusy. Both coroutines disable the back key and show a navigation shield
 * while the app is away, and their waits end when OnApplicationPause clears m_IsConnect on resume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DeviceNativePlugin;

//=========================================================
public class PremiumNavItem : MonoBehaviour
{
	[SerializeField] private UITable m_Table = null;
	[SerializeField] private UISprite m_Title = null;
	[SerializeField] private UILabel m_Label = null;
	[SerializeField] private UILabel m_Message = null;
	[SerializeField] private NewCommonPopupButton m_RegistButton = null;
	[SerializeField] private NewCommonPopupButton m_LoginButton = null;
	[SerializeField] private PremiumNavItemIcons m_Icons = null;
	
	[SerializeField] private UITexture m_Image = null;

	private Solnelix.Models.PremiumList m_Data = null;
	private PremiumPrivilegePopupTable.PrivilegeInfo m_PremiumInfo = null;

	private string m_Caption;
	private bool m_MonthlyCheck;
	private bool m_Premium;
	private bool m_Received;
	
	private bool m_IsPopup = false;
	private bool m_IsConnect = false;
	private bool m_EnableBackKey = false;

	/// <summary>
	/// IsLoaded becomes true once the page image is applied, or at once when there is no image.
	/// IsBusy is true while a register or login coroutine runs.
	/// </summary>
	public bool IsLoaded = false;
	public bool IsBusy = false;
	public System.Action OnFinish;

	bool m_DebugData = false;

	//-----------------------------------------------------
	IEnumerator Start()
	{
		bool doneM = false;
		bool doneR = false;
		bool doneL = false;
		bool doneC = false;
		Solnelix.Models.PremiumModel.Instance.GetPremiumGetMonthlyCheck()
				.ContinueWith( result => 
		{
			Solnelix.Models.PremiumMonthlyCheck info = result.Result;
			// Status 0 clears m_MonthlyCheck, and any other value sets it.
			switch (info.status)
			{
				case 0:
				{
					m_MonthlyCheck = false;
					break;
				}
				default:
				{
					m_MonthlyCheck = true;
					break;
				}
			}
		})
				.OnCompleted( result => 
		{
			doneM = true;
		});
		m_MonthlyCheck = false;
		
		Solnelix.Models.PremiumModel.Instance.GetPremiumIsReceived()
			.ContinueWith( result => 
		{
			Solnelix.Models.PremiumIsReceived info = result.Result;
			// cannot and noLogin mark the user as not premium and already received. already means
			// premium and received, and can means premium and not yet received. Any other value
			// leaves both flags unchanged.
			switch ((PremiumPrivilegePopupManager.Phase)info.status)
			{
				case PremiumPrivilegePopupManager.Phase.cannot:
				{
					m_Premium = false;
					m_Received = true;
					break;
				}
				case PremiumPrivilegePopupManager.Phase.already:
				{
					m_Premium = true;
					m_Received = true;
					break;
				}
				case PremiumPrivilegePopupManager.Phase.can:
				{
					m_Premium = true;
					m_Received = false;
					break;
				}
				case PremiumPrivilegePopupManager.Phase.noLogin:
				{
					m_Premium = false;
					m_Received = true;
					break;
				}
			}
		})
			.OnCompleted( result => 
		{
			doneR = true;
		});

		m_Data = null;
		// The image step needs no request: the name is set directly and its flag is raised at
		// once.
		m_ImageName = "premium_pic00";
		doneL = true;

		Solnelix.Models.PremiumModel.Instance.GetPremiumGetCapition()
			.ContinueWith( result => 
		{
			Solnelix.Models.PremiumCaption info = result.Result;
			m_Caption = info.caption;
		})
			.OnCompleted( result => 
		{
			doneC = true;
		});
		
		// CreateData runs only after all four flags are set.
		while (!doneR || !doneL || !doneC || !doneM)
		{
			yield return 0;
		}
		CreateData();
	}
	//-----------------------------------------------------
	int m_Phase = 0;
	string m_ImageName = null;
	SLoadObj m_Loader = null;
	void Update()
	{
		// Phase 1 waits each frame for the image loader, applies its texture, marks the page as
		// loaded and returns to the idle phase 0.
		switch(m_Phase)
		{
			case 0:
			{
				break;
			}
			case 1:
			{
				if(m_Loader != null && m_Loader.isLoaded == false) break;

				if(m_Loader != null)
				{
					m_Image.mainTexture = m_Loader.getTexture2D();
				}
				IsLoaded = true;
				m_Phase = 0;
				break;
			}
		}
	}
	//-----------------------------------------------------
	void ClosePopup(int index)
	{
		m_IsPopup = false;
		// Restores the back-key state saved by Regist or Login, then tells the owner that the flow
		// is over.
		GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
		
		if (OnFinish != null)
		{
			OnFinish.Invoke();
		}
	}

	//-----------------------------------------------------
	IEnumerator Regist()
	{
		// Saves the previous back-key state so that ClosePopup and the end of this coroutine can
		// restore it.
		m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
		GlobalUIController.Instance.EnableBackKey = false;
		GlobalUIController.Instance.EnableNaviShield(true);

		string url = Solnelix.SR.WebSite;
		url = "http://premium.example/premnavi/";
		Application.OpenURL(url);

		// OnClickRegist sets m_IsConnect before starting, and it becomes false only when
		// OnApplicationPause reports a resume. This wait therefore lasts until the user returns to
		// the app.
		while (m_IsConnect)
		{
			yield return 0;
		}
		GlobalUIController.Instance.EnableNaviShield(false);
		GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
		IsBusy = false;
	}
	//-----------------------------------------------------
	IEnumerator Login()
	{
		m_IsPopup = true;
		m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
		GlobalUIController.Instance.EnableBackKey = false;
		GlobalUIController.Instance.EnableNaviShield(true);

		bool isSingup = false;

		// A signed-out user is sent to sign in, and a signed-up one gets a token refresh. Both
		// branches mark a connection as pending.
		if (YConnectController.Instance.CheckSignUp() == YConnectController.EStatus.SingOut)
		{
			m_IsConnect = true;
			isSingup = true;
			YConnectController.Instance.SignIn();
		}else
		if (YConnectController.Instance.CheckSignUp() == YConnectController.EStatus.SingUp)
		{
			m_IsConnect = true;
			YConnectController.Instance.RefreshToken();
		}

		// Polls every 0.1 s until sign-in reports done. A resume that clears m_IsConnect ends the
		// wait after one more 0.1 s pause.
		while (!YConnectController.Instance.WaitSignIn())
		{
			yield return new WaitForSeconds(0.1f);
			if (!m_IsConnect)
			{
				yield return new WaitForSeconds(0.1f);
				break;
			}
		}

		// Sign-up success is judged only by the status after waiting. If the user is still signed
		// out, the coroutine calls Clear on the controller.
		if (YConnectController.Instance.CheckSignUp() == YConnectController.EStatus.SingOut)
		{
			Debug.Log("Check SignUp Break");
			YConnectController.Instance.Clear();
			isSingup = false;
		}
		else
		{
			isSingup = true;
		}

		if (isSingup)
		{
			m_Premium = true;
		}

		yield return 0;
		GlobalUIController.Instance.EnableNaviShield(false);

		if (isSingup)
		{
			if (m_Premium)
			{
				PopUp.CreateCommonPrompt(Solnelix.SR.YPremiumLoginTitle, Solnelix.SR.YPremiumLoginSuccess, () =>
				{
					// && binds tighter than ||, so the privilege popup opens when the monthly
					// check is off, when the user is premium and has not received, or in debug
					// mode. Example: check on, premium and not received opens it, and m_Received
					// is then set.
					if (!m_MonthlyCheck || (m_Premium && !m_Received || m_DebugData))
					{
						PopUp.CreatePremiumPrivilegePopup(null, ClosePopup);
						m_Received = true;
					}
					else
					{
		                PopUp.CreateCommonPrompt(string.Empty, "今月は既に特典を受け取っています。", () =>
		                {
		                    ClosePopup(0);
		                }, "OK", false);
					}
				}, "OK", false);
			}
			else
			{
				PopUp.CreateCommonPrompt(Solnelix.SR.YPremiumErrorTitle, Solnelix.SR.YPremiumLoginFailed, () =>
				{
					ClosePopup(0);
				}, "OK", false);
			}
		}
		else
		{
			PopUp.CreateCommonPrompt("エラー", "ログインに失敗しました。", () =>
			{
				ClosePopup(0);
			}, "OK", false);
		}
		// IsBusy is cleared as soon as the prompt is created, before the user dismisses it.
		IsBusy = false;
	}
	//-----------------------------------------------------
	public void OnClickRegist()
	{
		if (IsBusy)
		{
			Debug.LogWarning("Premium busy...");
			return;
		}
		IsBusy = true;
		m_IsConnect = true;
		// The coroutine is started by its name, so renaming Regist or Login breaks these calls
		// without a compile error.
		StartCoroutine("Regist");
	}
	//-----------------------------------------------------
	public void OnClickLogin()
	{
		if (IsBusy)
		{
			Debug.LogWarning("Premium busy...");
			return;
		}
		
		IsBusy = true;
		StartCoroutine("Login");
	}
	//-----------------------------------------------------
	void CreateData()
	{
		List<PopupIconData> iconlist = new List<PopupIconData>();

		// The reward list is a fixed set of five entries and does not depend on any fetched data.
		NewCommonPopupIcons.DataSet[] data = new NewCommonPopupIcons.DataSet[]{
			new NewCommonPopupIcons.DataSet(Solnelix.Models.GameItemType.Diamond, 0, 20),//※ダイヤは固定
			new NewCommonPopupIcons.DataSet(Solnelix.Models.GameItemType.RoomItem, 286, 1),
			new NewCommonPopupIcons.DataSet(Solnelix.Models.GameItemType.Equipment, 210037, 1),
			new NewCommonPopupIcons.DataSet(Solnelix.Models.GameItemType.Equipment, 310037, 1),
			new NewCommonPopupIcons.DataSet(Solnelix.Models.GameItemType.Equipment, 410037, 1),
		};

		m_Icons.SetDetails(data);

		m_Message.text = m_Caption;
		
		// When there is an image name, loading is handed to Update through phase 1, and IsLoaded
		// stays false until the texture is applied.
		if(m_ImageName.Length > 0)
		{
			m_Loader = ResourceManager.Instance.LoadRequestStr("Textures/Premium/" + m_ImageName, string.Empty, EResDataType.ASSET_BUNDLE);
			m_Phase = 1;
			IsLoaded = false;
		}
		else
		{
			IsLoaded = true;
		}

		m_Table.Reposition();
		// repositionNow also asks the table to lay out again on its next update.
		m_Table.repositionNow = true;
	}
	//-----------------------------------------------------
	public void SetData(int count, object data)
	{
		m_Icons.SetData(NewCommonPopupIcons.IconType.Mix, count, data);
	}

	//-----------------------------------------------------
	public void OnApplicationPause(bool b)
	{
		Debug.Log("PremiumNavItem OnApplicationPause");
		// A false value means the app has resumed, and clearing m_IsConnect releases the waits in
		// Regist and Login.
		if (b == false)
		{
			m_IsConnect = false;
		}
	}
	public void OnApplicationFocus(bool b)
	{
	}
}
