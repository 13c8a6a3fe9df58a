/*
 * Stores sound and push notification switches in PlayerPrefs as 1 for on and 0 for off, and treats
 * a missing key as on. The BGM and SE setters also pause or resume SoundManager at once, while the
 * push switches are only stored. DateDiff formats how long ago a time was.
 */
using UnityEngine;
using System;

public static class UserSettings
{
	private const string _kIsBGMOn = "IsBGMOn";
	private const string _kIsSEOn = "IsSEOn";
	private const string _kIsPushOn = "IsPushOn";
	private const string _kIsPushCouponAddOn = "IsPushCouponAddOn";
	private const string _kIsPushCouponExpireOn = "IsPushCouponExpireOn";
	private const string _kIsPushCouponLimitOn = "IsPushCouponLimitOn";

	#region Properties
	public static bool IsBGMOn
	{
		get
		{
			//			0	オフ;
			//			1	オン
			//			デフォルトオン
			return PlayerPrefs.GetInt(_kIsBGMOn, 1) == 1 ? true : false;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt(_kIsBGMOn,  1);
				SoundManager.Instance.Resume();
				
			}
			else
			{
				PlayerPrefs.SetInt(_kIsBGMOn, 0);
				SoundManager.Instance.Pause();
			}
		}
	}

	public static bool IsSEOn
	{
		get
		{
			//			0	オフ;
			//			1	オン
			//			デフォルトオン
			return PlayerPrefs.GetInt(_kIsSEOn, 1) == 1 ? true : false;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt(_kIsSEOn, 1);
				SoundManager.Instance.ResumeSE();
				
			}
			else
			{
				PlayerPrefs.SetInt(_kIsSEOn, 0);
				SoundManager.Instance.PauseSE();
			}

		}
	}

    public static bool IsPushOn
	{
		get
		{
			//			0	オフ;
			//			1	オン
			//			デフォルトオン
            return PlayerPrefs.GetInt(_kIsPushOn, 1) == 1 ? true : false;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt(_kIsPushOn, 1);
            }
            else
            {
                PlayerPrefs.SetInt(_kIsPushOn, 0);
            }
		}
	}

	public static bool IsPushCouponAddOn
	{
		get { return PlayerPrefs.GetInt(_kIsPushCouponAddOn, 1) == 1 ? true : false; }
		set { PlayerPrefs.SetInt(_kIsPushCouponAddOn, value ? 1 : 0); }
	}

	public static bool IsPushCouponExpireOn
	{
		get { return PlayerPrefs.GetInt(_kIsPushCouponExpireOn, 1) == 1 ? true : false; }
		set { PlayerPrefs.SetInt(_kIsPushCouponExpireOn, value ? 1 : 0); }
	}

	public static bool IsPushCouponLimitOn
	{
		get { return PlayerPrefs.GetInt(_kIsPushCouponLimitOn, 1) == 1 ? true : false; }
		set { PlayerPrefs.SetInt(_kIsPushCouponLimitOn, value ? 1 : 0); }
	}
	#endregion

    //! 時間簡易表示
    public static string DateDiff(DateTime dateTime)
    {
        // Stays null if anything below throws, since the catch swallows the exception.
        string time = null;
        try
        {
            // DateTime subtraction ignores Kind, so a UTC dateTime compared with local Now is off
            // by the UTC offset.
            TimeSpan timeSpan = System.DateTime.Now - dateTime;

            // Picks the largest unit that is nonzero, using 365-day years and 30-day months,
            // floored: 800 days gives 2 years, exactly 365 days falls to months as 12, and 45 days
            // gives 1 month.
            if (timeSpan.Days > 365)
            {
                time = Solnelix.SR.TimeSpanYear(Mathf.FloorToInt(timeSpan.Days / 365f));
            }
            else if (timeSpan.Days > 30)
            {
                time = Solnelix.SR.TimeSpanMonth(Mathf.FloorToInt(timeSpan.Days / 30f));
            }
            else if (timeSpan.Days > 0)
            {
                time = Solnelix.SR.TimeSpanDay(timeSpan.Days);
            }
            else if (timeSpan.Hours > 0)
            {
                time = Solnelix.SR.TimeSpanHour(timeSpan.Hours);
            }
            else if (timeSpan.Minutes > 0)
            {
                time = Solnelix.SR.TimeSpanMinute(timeSpan.Minutes);
            }
            else
            {
                // Under a minute the seconds part is shown, which can be 0.
                time = Solnelix.SR.TimeSpanSecond(timeSpan.Seconds);
            }
        }
        catch
        {
        }

        return time;
    }
}
