// Stand-in for GooglePlayGames.PlayGamesPlatform (Google Play Games plug-in): the social platform Activate installs; sign-in fails unless a test sets SignInSucceeds; the leaderboard UI never opens.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static bool SignInSucceeds { get; set; }

		static PlayGamesPlatform _instance;
		public static PlayGamesPlatform Instance { get { return _instance ?? (_instance = new PlayGamesPlatform()); } }

		sealed class User : ILocalUser
		{
			public bool signedIn;
			public string userName { get { return ""; } }
			public string id { get { return ""; } }
			public bool authenticated { get { return signedIn; } }
			public void Authenticate(Action<bool> callback)
			{
				signedIn = SignInSucceeds;
				if (callback != null) callback(signedIn);
			}
		}

		readonly User user = new User();
		public ILocalUser localUser { get { return user; } }

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (callback != null) callback(user.signedIn);
		}

		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
		{
			if (callback != null) callback(new IAchievementDescription[0]);
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
		}

		public void SignOut()
		{
			user.signedIn = false;
		}
	}
}
