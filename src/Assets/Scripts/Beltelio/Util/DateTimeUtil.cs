/*
 * Clock helpers that keep an offset between the local clock and a reference time and convert
 * between DateTime and Unix epoch seconds. SetStandardTime stores the difference, and Now adds it
 * to DateTime.Now, so later readings follow the reference.
 */
using System;
using Beltelio.Diagnostics;

namespace Beltelio.Util {
  public static class DateTimeUtil {

    static DateTimeUtil() {
      diffToStatndard = new TimeSpan( 0 );
    }

    public static void SetStandardTime( long epoch ) {
      SetStandardTime( FromEpoch( epoch ) );
    }

    public static void SetStandardTime( DateTime dt ) {
      // For example, a reference of 10:05 set while the local clock reads 10:00 gives an offset of
      // +5 minutes.
      diffToStatndard = dt - DateTime.Now;
    }
    
    public static DateTime Now {
      get { return DateTime.Now + diffToStatndard; }
    }

    /// <summary>
    /// Uses the largest nonzero unit: 1 day 3 hours gives "1日前", 2 hours 10 minutes gives "2時間前",
    /// and under an hour gives minutes. A time in the future gives zero or negative minutes.
    /// </summary>
    public static  string ParseToGapString( DateTime dateTime ){
      string    result;
      TimeSpan  span = Now - dateTime;
      if( span.Days > 0 ){
        result  =  span.Days.ToString() + "日前";
      } else if ( span.Hours > 0 ){
        result  =  span.Hours.ToString() + "時間前";
      } else {
        result  =  span.Minutes.ToString() + "分前";
      }
      return result;
    }

    public static long ToEpoch( DateTime dateTime ) {
      // Converts to UTC first, and the cast drops fractional seconds toward zero.
      return ( long )( dateTime.ToUniversalTime() - epochDateTime ).TotalSeconds;
    }

	public static bool IsNullDate(DateTime test){
		return test.Equals(nullDateTime)?true:false;
	}

	public static DateTime Null{
		get{return nullDateTime;}
	}

    public static DateTime FromEpoch( long epochtime ){
      return epochDateTime.AddSeconds( epochtime ).ToLocalTime();
    }

    public static TimeSpan diffToStatndard {
      get; private set;
    }

    private static DateTime epochDateTime = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );
    /// <summary>
    /// This zero-tick value marks "no date". DateTime.Equals compares ticks only, so Kind does not
    /// affect IsNullDate.
    /// </summary>
    private static DateTime nullDateTime = new DateTime(0, DateTimeKind.Unspecified);
  }
}
