// Stand-in for the Java class of Yahoo! JAPAN's YConnect Android SDK for Unity (jp.co.yahoo.yconnect.extension.unity.
// YConnectGameController), reached through AndroidJavaClass: no Yahoo! JAPAN ID is signed in on this device, so each
// sign-in or refresh answers "signed out" to the game's object with the SDK's callback.
using com.unity3d.player;

namespace jp.co.yahoo.yconnect.extension.unity
{
	public class YConnectGameController
	{
		const string SignedOut = "{\"resultString\":\"false\",\"tokenExp\":\"0\"}";
		static YConnectGameController instance;
		string callbackObject;

		public static YConnectGameController getInstance() { return instance ?? (instance = new YConnectGameController()); }

		public void initialize(string appId, string redirectUri, string gameObjectName) { callbackObject = gameObjectName; }

		public void yconnectForUnity() { UnityPlayer.UnitySendMessage(callbackObject, "OnAuthorizationCallback", SignedOut); }

		public void refreshYConnect(string refreshToken) { UnityPlayer.UnitySendMessage(callbackObject, "OnRefreshCallback", SignedOut); }
	}
}
