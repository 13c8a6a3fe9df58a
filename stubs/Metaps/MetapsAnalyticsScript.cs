// Stand-in for MetapsAnalyticsScript (Metaps analytics and offerwall SDK): tracking sends nothing; the offerwall is never ready.
public class MetapsAnalyticsScript
{
	public static void SetLogEnabled(bool enabled)
	{
	}

	public static void TrackEvent(string category, string name, int value)
	{
	}

	public static void TrackSpend(string category, string name, int value)
	{
	}

	public static void TrackPurchase(string productId, double price, string currency)
	{
	}

	public class Offerwall
	{
		public Offerwall(string appId)
		{
		}

		public void Initialize()
		{
		}

		public static void ConfirmRewards()
		{
		}

		public static bool IsInitialized()
		{
			return false;
		}

		public static void Launch(string userId, string scenario)
		{
		}
	}
}
