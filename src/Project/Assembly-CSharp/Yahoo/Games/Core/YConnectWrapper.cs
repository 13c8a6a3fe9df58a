using System.Runtime.InteropServices;
using UnityEngine;

namespace Yahoo.Games.Core
{
	public class YConnectWrapper : MonoBehaviour
	{
		public delegate void DoneAuthDelegate(string result);
		public delegate void DoneRefreshDelegate(string result);
		
		private static DoneAuthDelegate mDoneAuth = null;
		private static DoneRefreshDelegate mDoneRefresh;
		public DoneAuthDelegate OnAuthDone {
			set { mDoneAuth = value; }
		}

		public DoneRefreshDelegate OnRefreshDone {
			set { mDoneRefresh = value; }
		}
		
		public void OnAuthorizationCallback(string result) {
			 mDoneAuth(result);
		}
		
		public void OnRefreshCallback(string result) {
			 mDoneRefresh(result);
		}

		#if UNITY_ANDROID
		private static AndroidJavaObject _instance;
	#endif

        [DllImport ("__Internal")]
        private static extern void YConnectUnityLogin_();

        [DllImport ("__Internal")]
        private static extern void YConnectUnityRefresh_(string refreshToken);

		public void YConnect()
		{
			#if UNITY_IPHONE
			YConnectUnityLogin_();
			#elif UNITY_ANDROID
			AndroidJavaObject instance = GetYConnectInstance();
			instance.Call("yconnectForUnity");
			#endif
		}

		public void RefreshToken(string refreshToken)
		{
			Debug.Log("YConnectWrapper.RefreshToken()");
			#if UNITY_IPHONE
			YConnectUnityRefresh_(refreshToken);
			#elif UNITY_ANDROID
			AndroidJavaObject instance = GetYConnectInstance();
			instance.Call("refreshYConnect", refreshToken);
			#endif
		}

	#if UNITY_ANDROID
		private AndroidJavaObject GetYConnectInstance() {
			if (_instance == null) {
				AndroidJavaClass cunit = new AndroidJavaClass("jp.co.yahoo.yconnect.extension.unity.YConnectGameController");
				_instance = cunit.CallStatic<AndroidJavaObject>("getInstance");
				_instance.Call("initialize", YConnectSettings.AndroidAppId, YConnectSettings.AndroidUriScheme + "://cb", "YConnectController");
			}
			return _instance;
		}
	#endif
	}
}
