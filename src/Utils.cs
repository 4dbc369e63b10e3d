/*
 * Static helpers that convert between Unix-epoch seconds and local DateTime, classify the current
 * local time as dark or light, and return a screen scale factor against a 1440x2560 reference.
 */
using System;
using UnityEngine;

public class Utils
{
    /// <summary>
    /// 时间戳转为C#格式时间
    /// </summary>
    public static DateTime ConvertLongToDateTime(long timeStamp)
    {
        DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Appending seven zeros multiplies seconds by ten million to get 100-nanosecond ticks, so
        // 5 becomes 50000000 ticks, which is five seconds.
        long lTime = long.Parse(timeStamp + "0000000");
        TimeSpan toNow = new TimeSpan(lTime);

        return dtStart.Add(toNow);

    }

    public static long ConvertDateTimeToLong(DateTime time)
    {
        DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Casting to long drops fractional seconds.
        long timeStamp =(long)(time - dtStart).TotalSeconds;
        return timeStamp;
    }
    public static bool IsDark()
    {
        TimeSpan start= DateTime.Parse("8:00").TimeOfDay;
        TimeSpan end = DateTime.Parse("18:00").TimeOfDay;
        TimeSpan now= DateTime.Now.TimeOfDay;
        if (now<start)
        {
            return true;
        }
        else if (now>start&&now<end)
        {
            return false;
        }
        else if(now>end)
        {
            return true;
        }
        // Times exactly at 8:00 or 18:00 match no branch and count as dark.
        return true;
    }
    public static float AdjustRatio()
    {
        float x= Screen.width / 1440.0f;

        float y= Screen.height / 2560.0f;

        float result = 1f;


        // Takes the smaller ratio so content fits both dimensions; 1080x2400 gives 0.75 and about
        // 0.94, returning 0.75.
        if (x >y) 
        {
            result = y;
        } 
        else 
        {
            result = x;
        }
        return result;
    }
}
