namespace Yahoo.Games.Core
{
	/// <summary>
	/// The application's registration with Yahoo! JAPAN YConnect (the Android SDK's app id and callback scheme).
	/// </summary>
	public static class YConnectSettings
	{
		public const string AndroidAppId = "YOUR_YCONNECT_APP_ID";
		public const string AndroidUriScheme = "yj-yourapp";
	}
}
