/*
 * Manages a sign-in session through a native wrapper and keeps its tokens in PlayerPrefs. SignIn
 * and RefreshToken start asynchronous native calls and clear _isDone; their callbacks fill or
 * update _user_info, save it through SetTokenLocal and set _isDone again, so callers poll
 * WaitSignIn. CheckSignUp reloads saved tokens through GetTokenLocal and judges them against
 * CheckTimeStamp, the second count taken at sign-in. Tokens are RC4-encrypted through NetworkUty,
 * whose key SetRCKey must install before any encrypt or decrypt.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using Beltelio.Util.Specialized;
using Yahoo.Games.Core;

public class YConnectController
{
	// CheckSignUp の戻り値（ログイン処理中は SigninState.Checking）
	public static class EStatus { public const int SingOut = 0, SingUp = 1; }
	/// <summary>
	/// The value 2 lies outside EStatus; CheckSignUp itself returns only 0 or 1.
	/// </summary>
	public static class SigninState { public const int Checking = 2; }

	/// <summary>
	/// Set once _user_info holds tokens, by a successful sign-in or a complete local load;
	/// RefreshToken needs it.
	/// </summary>
	public bool _isInitialize;

	/// <summary>
	/// Starts true, so WaitSignIn reports done before any request; cleared while a native call is
	/// pending.
	/// </summary>
	private bool _isDone = true;

	public YConnectUserInfo _user_info;

	/// <summary>
	/// Whole seconds from DateTime ticks taken at successful sign-in; both expiry checks count from
	/// it, and a refresh does not move it.
	/// </summary>
	private long CheckTimeStamp;

	/// <summary>
	/// Persisted as YRefDone and restored by GetTokenLocal.
	/// </summary>
	private int isRefresh;

	/// <summary>
	/// Looked up from the scene on the first SignIn or RefreshToken.
	/// </summary>
	private YConnectWrapper yconnect;

	/// <summary>
	/// Shared holder that Instance returns.
	/// </summary>
	private static AutoSingleton<YConnectController> _sInstance = new AutoSingleton<YConnectController>();
	public static YConnectController Instance
	{
		get { return _sInstance; }
	}

	public YConnectController()
	{
	}

	/// <summary>
	/// ログイン開始メソッド
	/// </summary>
	public void SignIn()
	{
		// Cleared first so WaitSignIn reports false until the callback runs.
		_isDone = false;
		// The wrapper must sit on a child named YConnectController under the named root object; if
		// either is missing the lookup throws.
		if(yconnect == null) {
			GameObject yObj = GameObject.Find("ZendeTra");
			yconnect = yObj.transform.Find("YConnectController").GetComponent<YConnectWrapper>();
		}
		// Replaces any earlier handler; the wrapper keeps it in a static field, so only the latest
		// SignIn's callback runs.
		yconnect.OnAuthDone = delegate (string jsonResult) {
			_user_info = YConnectUserInfo.initWithJson(jsonResult);
			// On failure _user_info keeps the failed parse and _isInitialize is left as it was.
			if(!_user_info.result) {
				Debug.Log("ERROR");
				_isDone = true;
			}
			else {
				// Stamps sign-in time in whole seconds, e.g. 638,000,000,000,000,000 ticks /
				// 10,000,000 = 63,800,000,000 s, which the expiry checks compare against.
				CheckTimeStamp = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
				// Saved before _isInitialize and _isDone flip, so a poller that sees done finds
				// the tokens already stored.
				SetTokenLocal();
				_isInitialize = true;
				_isDone = true;
			}
		};
		yconnect.YConnect();
	}

	public void RefreshToken()
	{
		Debug.Log("!!!! Refresh Start !!!!");
		// The callback or the not-initialized branch below sets this back to true.
		_isDone = false;
		if(yconnect == null) {
			GameObject yObj = GameObject.Find("ZendeTra");
			yconnect = yObj.transform.Find("YConnectController").GetComponent<YConnectWrapper>();
		}
		yconnect.OnRefreshDone = delegate (string jsonResult) {
			YConnectRefreshInfo refInfo = YConnectRefreshInfo.initWithJson(jsonResult);
			if(!refInfo.result) {
				Debug.Log("ERROR");
			}
			else {
				Debug.Log("!!!! Refresh Success !!!!");
				// Only the access token and its expiry fields change; the refresh token, refresh
				// expiry and CheckTimeStamp keep their sign-in values.
				_user_info.accessToken = refInfo.accessToken;
				_user_info.tokenExp = refInfo.tokenExp;
				_user_info.tokenExpiration = refInfo.tokenExpiration;
				SetTokenLocal();
			}
			// Set whether or not the refresh succeeded, so WaitSignIn ends either way and callers
			// must check the token themselves.
			_isDone = true;
		};

		// Needs a refresh token from sign-in or GetTokenLocal; without one it finishes at once
		// with no native call.
		if(_isInitialize) {
			yconnect.RefreshToken(_user_info.refreshToken);
		}else {
			Debug.Log("ERROR");
			_isDone = true;
		}
	}

	/// <summary>
	/// Encrypts both tokens with RC4 and writes them, the expiries, YRefDone and the timestamp to
	/// PlayerPrefs; SetRCKey runs first so the key exists.
	/// </summary>
	protected void SetTokenLocal()
	{
		SetRCKey();
		string rc_accToken = NetworkUty.EncryptRc4Text(_user_info.accessToken);
		string rc_refToken = NetworkUty.EncryptRc4Text(_user_info.refreshToken);
		
		PlayerPrefs.SetString("YAccToken",rc_accToken);
		// Expiries are written as decimal strings, which GetTokenLocal parses back with
		// Int32.Parse.
		PlayerPrefs.SetString("YAccTokenExp",_user_info.tokenExpiration.ToString());
		PlayerPrefs.SetString("YRefToken",rc_refToken);
		PlayerPrefs.SetString("YRefTokenExp",_user_info.refreshExpiration.ToString());
		PlayerPrefs.SetInt("YRefDone",isRefresh);
		PlayerPrefs.SetString("YTimeStamp",CheckTimeStamp.ToString());
		// Flushes to storage so a later launch can restore the session.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Loads the saved session into a fresh _user_info; returns false, changing no state, if any of
	/// the five strings is empty, as after Clear.
	/// </summary>
	protected bool GetTokenLocal()
	{
		string rc_accToken = PlayerPrefs.GetString("YAccToken",string.Empty);
		string accTokenExp = PlayerPrefs.GetString("YAccTokenExp",string.Empty);
		string rc_refToken = PlayerPrefs.GetString("YRefToken",string.Empty);
		string refTokenExp = PlayerPrefs.GetString("YRefTokenExp",string.Empty);
		string timestamp = PlayerPrefs.GetString("YTimeStamp",string.Empty);
		// PlayerPrefs returns 0 when the key is missing.
		int refDone = PlayerPrefs.GetInt("YRefDone");

		Debug.Log("rc_accToken : " + (rc_accToken.Length > 0 ? "(set)" : "(empty)"));
		Debug.Log("accTokenExp : " + accTokenExp);
		Debug.Log("rc_refToken : " + (rc_refToken.Length > 0 ? "(set)" : "(empty)"));
		Debug.Log("refTokenExp : " + refTokenExp);
		Debug.Log("timestamp : " + timestamp);
		Debug.Log("refDone : " + refDone);

		if(rc_accToken.Length < 1) {
			return false;
		}
		if(accTokenExp.Length < 1) {
			return false;
		}
		if(rc_refToken.Length < 1) {
			return false;
		}
		if(refTokenExp.Length < 1) {
			return false;
		}
		if(timestamp.Length < 1) {
			return false;
		}
		// Decryption needs the RC4 key set, which CheckSignUp does before calling here.
		string accessToken = NetworkUty.DecryptRc4Text(rc_accToken);
		string refreshToken = NetworkUty.DecryptRc4Text(rc_refToken);

		// Only the token, expiry and timestamp fields are filled; profile fields such as userId
		// stay null and result stays false.
		_user_info = new YConnectUserInfo();
		_user_info.accessToken = accessToken;
		// Int32.Parse throws on a non-numeric value, so these strings must be as SetTokenLocal
		// wrote them.
		_user_info.tokenExpiration = Int32.Parse(accTokenExp);
		_user_info.refreshToken = refreshToken;
		_user_info.refreshExpiration= Int32.Parse(refTokenExp);
		CheckTimeStamp = Int64.Parse(timestamp);
		isRefresh = refDone;
		_isInitialize = true;

		return true;
	}

	/// <summary>
	/// Blanks every saved key so the next GetTokenLocal returns false; _user_info and _isInitialize
	/// in memory stay as they are.
	/// </summary>
	public void Clear()
	{
		PlayerPrefs.SetString("YAccToken",string.Empty);
		PlayerPrefs.SetString("YAccTokenExp",string.Empty);
		PlayerPrefs.SetString("YRefToken",string.Empty);
		PlayerPrefs.SetString("YRefTokenExp",string.Empty);
		PlayerPrefs.SetInt("YRefDone",0);
		PlayerPrefs.SetString("YTimeStamp",string.Empty);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Installs the RC4 key on NetworkUty only when none is set, so an existing key is kept.
	/// </summary>
	public void SetRCKey()
	{
		if(NetworkUty.m_rc4Key == null){
			NetworkUty.m_rc4Key = Encoding.UTF8.GetBytes("RC4_KEY_PLACEHOLDER");
		}
	}

	/// <summary>
	/// True while fewer than 3600 seconds have passed since CheckTimeStamp, e.g. stamp 1,000 stays
	/// valid until the clock passes 4,600; tokenExpiration is only logged, but _user_info must be
	/// loaded.
	/// </summary>
	public bool CheckAccTokenExp()
	{
		Debug.Log("CheckTimeStamp" + CheckTimeStamp);
		Debug.Log("_user_info.tokenExpiration" + _user_info.tokenExpiration);
		Int64 tmp = CheckTimeStamp + 3600;
		Debug.Log("tmp" + tmp);
		Debug.Log("DateTime.Now.Ticks" + DateTime.Now.Ticks);
		if(tmp > (DateTime.Now.Ticks / TimeSpan.TicksPerSecond)) {
			Debug.Log("AccOk");
			return true;
		}
		return false;
	}

	public bool CheckRefTokenExp()
	{
		// Same test with a 2415600-second window (671 hours) from the sign-in stamp.
		Int64 tmp = CheckTimeStamp + 2415600;
		if(tmp > (DateTime.Now.Ticks / TimeSpan.TicksPerSecond)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns 1 only when saved tokens load and the access window is still open; otherwise 0,
	/// including when only the refresh window remains.
	/// </summary>
	public int CheckSignUp()
	{
		// The key comes first because GetTokenLocal decrypts.
		SetRCKey();
		if(!GetTokenLocal()){
			return 0;
		}
		if(!CheckAccTokenExp()){
			if(!CheckRefTokenExp()){
				return 0;
			}
			return 0;
		}
		Debug.Log("Not Need Login");
		return 1;
	}

	/// <summary>
	/// Returns the access token re-encrypted with RC4 while either window is open and an empty
	/// string after both close; it starts no refresh.
	/// </summary>
	public string GetToken()
	{
		if(CheckAccTokenExp()){
			return NetworkUty.EncryptRc4Text(_user_info.accessToken);
		}
		else if(CheckRefTokenExp()){
			return NetworkUty.EncryptRc4Text(_user_info.accessToken);
		}else{
			return string.Empty;
		}
	}

	/// <summary>
	/// True when no SignIn or RefreshToken call is pending; callers poll it.
	/// </summary>
	public bool WaitSignIn()
	{
		return _isDone;
	}
}
