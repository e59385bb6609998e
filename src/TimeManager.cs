using System;
using UnityEngine;

public class TimeManager {

	public static long serverTimeOffset = 0;

	// in seconds
	public static long serverStartupTime;

	public static bool hasServerTime = false;

	public static long CurrentSeconds
	{
		get
		{
			return serverStartupTime + ((long)Time.realtimeSinceStartup);
		}
	}

	public static long WorldExpirySeconds
	{
		get
		{
			return 86400L * ((CurrentSeconds / 86400) + 1L);
		}
	}

	public static DateTime WorldExpiryTime
	{
		get {
			return ToDateTime(WorldExpirySeconds);
		}
	}

	public static DateTime CurrentTime
	{
		get {
			return ToDateTime(CurrentSeconds);
		}
	}

	public static bool IsWorldOld
	{
		get
		{ 
			// The world is the one of the start's day; it is old once that day has ended.
			return CurrentSeconds > 86400L * ((serverStartupTime / 86400) + 1L);
		}
	}

	// NOTE: For this to work, first day of week must be Monday
	public static int CurrentDayNumber
	{
		get
		{ 
			if( CurrentTime.DayOfWeek == DayOfWeek.Sunday){
				return 7;
			}

			return (int) CurrentTime.DayOfWeek;
		}
	}

	private static DateTime ToDateTime(long unixTimeStamp)
	{
		// Unix timestamp is seconds past epoch
		System.DateTime dtDateTime = new DateTime(1970,1,1,0,0,0,0, System.DateTimeKind.Utc);
		dtDateTime = dtDateTime.AddSeconds( unixTimeStamp );
		return dtDateTime;
	}
}
