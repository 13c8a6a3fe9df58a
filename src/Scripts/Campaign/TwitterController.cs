using System.Collections.Generic;
using UnityEngine;
using Prime31;

/// <summary>
/// Twitter連携の状態：アカウント名・フォロワー数の保存と、Prime31への問い合わせ中かどうか（時間切れあり）
/// </summary>
public static class TwitterController
{
	private const float TIMEOUT = 10f;
	private const string KEY_ACCOUNT = "TwitterAccount";
	private const string KEY_FOLLOWERS = "TwitterFollowers";

	private enum Access { None, Login, Account, Show }

	private static Access s_Access = Access.None;
	private static float s_StartTime;

	public static string user_account = string.Empty;
	public static int followers = 0;

	/// <summary>
	/// 問い合わせ中か（答えが来るか時間切れで false）
	/// </summary>
	public static bool is_tweet_access
	{
		get
		{
			if (s_Access == Access.None) return false;
			if (Time.realtimeSinceStartup - s_StartTime > TIMEOUT) return false;
			if (s_Access == Access.Login) return !TwitterCombo.isLoggedIn();
			return true;
		}
	}

	public static void Load()
	{
		TwitterManager.requestDidFinishEvent -= OnRequestFinished;
		TwitterManager.requestDidFinishEvent += OnRequestFinished;
		TwitterManager.requestDidFailEvent -= OnRequestFailed;
		TwitterManager.requestDidFailEvent += OnRequestFailed;
		user_account = PlayerPrefs.GetString(KEY_ACCOUNT, string.Empty);
		followers = PlayerPrefs.GetInt(KEY_FOLLOWERS, 0);
	}

	public static void Save()
	{
		PlayerPrefs.SetString(KEY_ACCOUNT, user_account);
		PlayerPrefs.SetInt(KEY_FOLLOWERS, followers);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// アカウント情報を取得済みか
	/// </summary>
	public static bool isLogin()
	{
		return !string.IsNullOrEmpty(user_account);
	}

	public static void SetStartLogin() { Start(Access.Login); }
	public static void SetEndLogin() { s_Access = Access.None; }

	public static void SetStartAccount()
	{
		user_account = string.Empty;
		Start(Access.Account);
	}
	public static void SetEndAccount() { s_Access = Access.None; }

	public static void SetStartShow() { Start(Access.Show); }
	public static void SetEndShow() { s_Access = Access.None; }

	private static void Start(Access a_Access)
	{
		s_Access = a_Access;
		s_StartTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Prime31 の requestDidFinishEvent の結果（account/settings と users/show の JSON）を受け取る
	/// </summary>
	public static void OnRequestFinished(object a_Result)
	{
		Dictionary<string, object> l_Dic = a_Result as Dictionary<string, object>;
		if (l_Dic != null)
		{
			object l_Value;
			if (s_Access == Access.Account && l_Dic.TryGetValue("screen_name", out l_Value) && l_Value != null)
			{
				user_account = l_Value.ToString();
			}
			if (s_Access == Access.Show && l_Dic.TryGetValue("followers_count", out l_Value) && l_Value != null)
			{
				int.TryParse(l_Value.ToString(), out followers);
			}
		}
		s_Access = Access.None;
	}

	/// <summary>
	/// Prime31 の requestDidFailEvent：問い合わせは答えなしで終わる
	/// </summary>
	public static void OnRequestFailed(string a_Error)
	{
		Debug.LogWarning("Twitter request failed: " + a_Error);
		s_Access = Access.None;
	}
}
