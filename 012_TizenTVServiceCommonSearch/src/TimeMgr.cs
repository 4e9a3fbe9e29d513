using System;
using System.Globalization;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>Times of the search: the launch time and the current time as text or UTC seconds.</summary>
    internal static class TimeMgr
    {
        private static long launchedTime = GetCurUtcTimestamp();

        public static void UpdateLaunchTime()
        {
            launchedTime = GetCurUtcTimestamp();
        }

        /// <summary>UTC seconds of the last launch.</summary>
        public static long GetLaunchedTime() => launchedTime;

        /// <summary>UTC milliseconds now.</summary>
        public static long GetCurUtcTimestamp() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        public static string GetCurUtcTimeStr(string format) => Format(DateTime.UtcNow, format);

        public static string GetCurLocalTimeStr(string format) => Format(DateTime.Now, format);

        /// <summary>UTC milliseconds of a "yyyy-MM-ddTHH:mm:ssZ" time; 0 when it does not parse.</summary>
        public static long ConvertStringToUTCTime(string time)
        {
            if (DateTimeOffset.TryParse(time, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out DateTimeOffset t))
            {
                return t.ToUnixTimeMilliseconds();
            }
            return 0;
        }

        // strftime-style format ("%Y-%m-%dT%H:%M:%SZ") to text
        private static string Format(DateTime time, string format)
        {
            string net = format.Replace("%Y", "yyyy").Replace("%m", "MM").Replace("%d", "dd").Replace("%H", "HH").Replace("%M", "mm").Replace("%S", "ss");
            return time.ToString(net.Replace("T", "'T'").Replace("Z", "'Z'"), CultureInfo.InvariantCulture);
        }
    }
}
