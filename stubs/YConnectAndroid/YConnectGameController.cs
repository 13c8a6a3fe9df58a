// Stand-in for the Java class of Yahoo! JAPAN's YConnect Android SDK for Unity (jp.co.yahoo.yconnect.extension.unity.
// YConnectGameController), reached through AndroidJavaClass: no Yahoo! JAPAN ID is signed in on this device, so each
// sign-in or refresh answers "signed out" to the game's object with the SDK's callback, unless a test's own call names a
// signed-in user (SignedInForTest).
using com.unity3d.player;

namespace jp.co.yahoo.yconnect.extension.unity
{
	public class YConnectGameController
	{
		const string SignedOut = "{\"resultString\":\"false\",\"tokenExp\":\"0\"}";
		public static string SignedInForTest;	// a Yahoo! JAPAN user id a test signs in, or null
		static YConnectGameController instance;
		string callbackObject;

		public static YConnectGameController getInstance() { return instance ?? (instance = new YConnectGameController()); }

		public void initialize(string appId, string redirectUri, string gameObjectName) { callbackObject = gameObjectName; }

		public void yconnectForUnity() { UnityPlayer.UnitySendMessage(callbackObject, "OnAuthorizationCallback", Answer()); }

		public void refreshYConnect(string refreshToken) { UnityPlayer.UnitySendMessage(callbackObject, "OnRefreshCallback", Answer()); }

		// the SDK's answer: the user's tokens for an hour from now, or signed out
		static string Answer()
		{
			if (SignedInForTest == null) return SignedOut;
			var exp = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600;
			return "{\"resultString\":\"true\",\"tokenExp\":\"" + exp + "\",\"userId\":\"" + SignedInForTest + "\",\"accessToken\":\"access-" + SignedInForTest + "\",\"refreshToken\":\"refresh-" + SignedInForTest + "\"}";
		}
	}
}
