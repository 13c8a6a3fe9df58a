// Stand-in for Prime31.TwitterCombo (Prime31 Twitter plug-in): signed out unless a test sets LoggedIn; the login dialog never signs in.
namespace Prime31
{
	public static class TwitterCombo
	{
		public static bool LoggedIn { get; set; }

		public static void init(string consumerKey, string consumerSecret)
		{
		}

		public static bool isLoggedIn()
		{
			return LoggedIn;
		}

		public static void showLoginDialog()
		{
		}

		public static void logout()
		{
			LoggedIn = false;
		}

		public static void postStatusUpdate(string status)
		{
		}
	}
}
