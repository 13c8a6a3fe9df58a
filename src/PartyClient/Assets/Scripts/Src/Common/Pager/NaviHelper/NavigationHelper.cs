/*
 * Wraps a NavigationWindow's frame behind one global gate, so only one page transition runs at a
 * time. Initialize creates the Instance once. Navigate, Refresh and GoBack each refuse to start
 * while m_OnNavigating is set; otherwise they set it and pass the frame a FadingTransition. That
 * transition's completion callback, TransitionCompleted, clears the flag, lifts the navigation
 * shield, runs any stored callback, optionally clears history and frees memory. Cancel clears the
 * flag and the shield without waiting for a transition.
 */
using System;
using Beltelio;
using Beltelio.UI;
using Solnelix;
using ZendeTra;

public class NavigationHelper
{
	/// <summary>
	/// Stays null until Initialize runs.
	/// </summary>
	public static NavigationHelper Instance { get; private set; }

	public bool IsNavigating
	{
		get
		{
			return m_OnNavigating;
		}
	}

	private NavigationWindow m_Window;

	/// <summary>
	/// Set by Navigate and consumed once by TransitionCompleted. Refresh and GoBack do not set it.
	/// </summary>
	private Action m_Callback;
	/// <summary>
	/// TransitionCompleted also reads this after Refresh and GoBack, which keep whatever the last
	/// Navigate call stored.
	/// </summary>
	private bool m_ClearHistory;

	private bool m_OnNavigating;

	/************************************************************/
	/********************       global      *********************/
	/************************************************************/

	public static void Initialize(NavigationWindow win)
	{
		// A second Initialize call is ignored, so the first window stays bound.
		if (NavigationHelper.Instance == null)
		{
			NavigationHelper.Instance = new NavigationHelper(win);
		}
	}

	public NavigationHelper(NavigationWindow win)
	{
		m_Window = win;
	}

	/// <summary>
	/// ナビゲーションの履歴をクリアする
	/// </summary>
	public void ClearHistory()
	{
		m_Window.Frame.ClearNavigationHistory();
	}

	/// <summary>
	/// ページを画面遷移せずリフレッシュする場合に使用
	/// </summary>
	public void Refresh(object param, float fadingTime = 0.5f)
	{
		if (m_OnNavigating)
		{
			UnityEngine.Debug.Log("[NAVI:g]Cannot navigate - Navigate in progress : Refresh : " + this.m_Window.name);
			return;
		}
		
		// Re-navigates to the current page type with the new param. Unlike Navigate, it does not
		// raise the navigation shield. Its continuation clears history regardless of
		// m_ClearHistory.
		m_OnNavigating = true;
		FadingTransition transition = new FadingTransition(fadingTime);
		transition.OnTransitionCompleted(this.TransitionCompleted);
		transition.OnTransitionStart(this.TransitionStarted);
		m_Window.Frame.Navigate(m_Window.Frame.CurrentPageType, param, transition).ContinueWith(op => {
			this.m_Window.Frame.ClearNavigationHistory();
		});
	}

	public void Navigate(Type type, object param, bool clearHistory)
	{
		// Passes no callback and a one-second fade.
		this.Navigate(type, param, null, 1f, clearHistory);
	}

	/// <summary>
	/// 画面遷移を取りやめる
	/// </summary>
	public void Cancel()
	{
		m_OnNavigating = false;
		GlobalUIController.Instance.EnableNaviShield(false);
	}

	/// <summary>
	/// 別画面へ遷移
	/// </summary>
	public void Navigate(Type type, object param = null, Action callback = null, float fadingTime = 0.5f, bool clearHistory = true)
	{
		// Requests for MissionSceneController are redirected to MissionSceneController2 before the
		// same-page check, so that check compares against the replacement type.
		if (type.Equals(typeof(MissionSceneController)))
		{
			type = typeof(MissionSceneController2);
		}

		if (m_OnNavigating)
		{
			UnityEngine.Debug.Log("[NAVI:g]Cannot navigate - Navigate in progress");
			return;
		}

		// A request for the page already showing is refused, which leaves the callback and history
		// settings untouched.
		if (m_Window.Frame.CurrentPageType != null && m_Window.Frame.CurrentPageType.Equals(type))
		{
			UnityEngine.Debug.Log("[NAVI:g]Cannot navigate - Same destination page");
			return;
		}

		m_Callback = callback;
		m_ClearHistory = clearHistory;

		float duration = fadingTime;
		// While the loading screen is shown, the fade is skipped by using a zero duration.
		if (LoadingController.Instance != null && LoadingController.Instance.IsShow)
		{
			duration = 0f;
		}

		m_OnNavigating = true;
		GlobalUIController.Instance.EnableNaviShield(true);
		FadingTransition transition = new FadingTransition(duration);
		transition.OnTransitionCompleted(this.TransitionCompleted);
		transition.OnTransitionStart(this.TransitionStarted);
		m_Window.Frame.Navigate(type, param, transition);
	}

	public bool isCurrentType(Type type)
	{
		return m_Window.Frame.CurrentPageType.Equals(type);
	}

	/// <summary>
	/// 戻る
	/// </summary>
	public bool GoBack(float fadingTime = 1.0f)
	{
		if (m_OnNavigating)
		{
			UnityEngine.Debug.Log("[NAVI:g]Cannot go back - Navigate in progress");
			return false;
		}

		// Returns true only when history exists. With no history it still starts a transition to
		// TopSceneController, but returns false; OnBackButtonPressed uses that result to decide
		// whether to hide popups.
		if (m_Window.Frame.CanGoBack)
		{
			UnityEngine.Debug.Log("m_Window.Frame.CanGoBack true");
			m_OnNavigating = true;

			FadingTransition transition = new FadingTransition(fadingTime);
			transition.OnTransitionCompleted(this.TransitionCompleted);
			m_Window.Frame.GoBack(transition);
			return true;
		}
		else
		{
			UnityEngine.Debug.Log("m_Window.Frame.CanGoBack false");
			// トップ画面へ遷移
			m_OnNavigating = true;
			FadingTransition transition = new FadingTransition(fadingTime);
			transition.OnTransitionCompleted(this.TransitionCompleted);
			m_Window.Frame.Navigate(typeof(TopSceneController), null, transition);
			return false;
		}
	}

	/// <summary>
	/// ページ遷移開始時のコールバック
	/// </summary>
	private void TransitionStarted()
	{
		ChatController.Instance.IsNotify = true;
	}

	/// <summary>
	/// ページ遷移完了後のコールバック
	/// </summary>
	private void TransitionCompleted()
	{
		// The gate and shield are cleared before the callback runs, so the callback may start
		// another navigation.
		m_OnNavigating = false;
		GlobalUIController.Instance.EnableNaviShield(false);

		// The callback is copied and the field nulled before invoking it, so a callback that calls
		// Navigate can store its own callback without it being wiped.
		Action callback = m_Callback;
		m_Callback = null;

		if (callback != null)
		{
			callback();
		}

		if (m_ClearHistory)
		{
			UnityEngine.Debug.Log("[NAVI:g]Clear navigation history");
			m_Window.Frame.ClearNavigationHistory();
		}

		// Forces a garbage collection and unloads unreferenced assets after every completed
		// transition.
		System.GC.Collect();
		UnityEngine.Resources.UnloadUnusedAssets();
	}

	public Type CurrentSceneType
	{
		get
		{
			return m_Window.Frame.CurrentPageType;
		}
	}
}
