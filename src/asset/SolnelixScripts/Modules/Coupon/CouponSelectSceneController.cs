/*
 * Checks sign-up before the coupon page opens. If CheckSignUp returns 0, it goes straight to
 * CouponSceneController. Otherwise it hides chat, the global UI and the loading screen, then asks
 * the user to register. Choosing option 0 starts sign-in and sets m_Phase to 1. Update then polls
 * WaitSignIn each frame until it returns true, checks sign-up again, and either continues or goes
 * back one page.
 */
using UnityEngine;
using System.Collections;
using Solnelix.Models;

/// <summary>
/// クーポン画面遷移時に表示するポップアップの表示と、Yahoo!認証/SolnelixID登録を行うクラスです.
/// </summary>
public class CouponSelectSceneController : ZendeTra.TorlaNorPage
{
	/// <summary>
	/// 0 = idle, 1 = waiting for sign-in, 2 = done. Update acts only in phase 1.
	/// </summary>
	private int m_Phase;

	#region TorlaNorPage OverrideMethod

	protected override void Initialize()
	{
	}

	protected override void OnNavigatedTo(Beltelio.UI.NavigationEventArgs e)
	{
        LoadingController.Instance.ShowBigLoading();
	}

	#endregion

	private void Start()
	{
		if( YConnectController.Instance.CheckSignUp() == 0 ) {
			Next();
		} else {
			ChatController.Instance.Show(false); 
            GlobalUIController.Instance.Show( false );
			CreateSignUpPopup();
		}
	}

	protected override void Update()
	{
		base.Update();
		switch( m_Phase ) {
		case 0: break;
		case 1:		// 認証待ち.
			if( YConnectController.Instance.WaitSignIn() == false ) break;
			if( YConnectController.Instance.CheckSignUp() == 0 ) {
				Debug.Log("SignIn OK.");
				Next();
			} else {
				Debug.Log("SignIn Cancel.");
				Back();
			}
			// Moving to phase 2 makes the result handling run once.
			++m_Phase;
			break;
		case 2: break;
		}
	}

	private void Next()
	{
		NavigationHelper.Instance.Cancel();
		NavigationHelper.Instance.Navigate(typeof(CouponSceneController), null, true);
	}

	private void Back()
	{
		NavigationHelper.Instance.GoBack(1);
	}

	/// <summary>
	/// Coroutine form of the phase 1 polling in Update, with the same outcome.
	/// </summary>
	private IEnumerator Wait()
	{
		while( YConnectController.Instance.WaitSignIn() == false ) yield return null;
		if( YConnectController.Instance.CheckSignUp() == 0 ) {
			Debug.Log("SignIn OK.");
			Next();
		} else {
			Debug.Log("SignIn Cancel.");
			Back();
		}
	}

	/// <summary>
	/// Option 0 starts sign-in, and any other choice goes back one page.
	/// </summary>
	private void OnFinish(int select)
	{
		if( select == 0 ) {
			YConnectController.Instance.SignIn();
			m_Phase = 1;
		} else {
			Back();
		}
	}

	private void CreateSignUpPopup()
	{
        // 認証前にローディング非表示
        LoadingController.Instance.HideBigLoading();
		PopUp.CreateNewCommonPopup(Solnelix.SR.YIDRegistTitle, Solnelix.SR.YIDRegistMsg, OnFinish);
	}
}
