using System;
using System.Collections.Generic;

namespace wh.Utility
{
    /// <summary>
    /// Times as milliseconds or seconds since 1970-01-01 UTC (the form the game stores and the
    /// server sends), and countdown text.
    /// </summary>
    public static class TimeUtility
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The local time that is ms milliseconds after the epoch.
        /// </summary>
        public static DateTime MSToDateTime(this double ms)
        {
            return Epoch.AddMilliseconds(ms).ToLocalTime();
        }

        public static double DateTimeToMS(DateTime time)
        {
            return (time.ToUniversalTime() - Epoch).TotalMilliseconds;
        }

        public static double DateTimeToSeconds(DateTime time)
        {
            return (time.ToUniversalTime() - Epoch).TotalSeconds;
        }

        /// <summary>
        /// Seconds as two-digit parts joined by separator, e.g. 3725 gives "01:02:05". A part left
        /// out adds its time to the next smaller shown part.
        /// </summary>
        public static string TimeToString(this int seconds, bool showHour, bool showMinute, bool showSecond, char separator)
        {
            List<string> parts = new List<string>();
            int rest = seconds;
            if (showHour)
            {
                parts.Add((rest / 3600).ToString("00"));
                rest %= 3600;
            }
            if (showMinute)
            {
                parts.Add((rest / 60).ToString("00"));
                rest %= 60;
            }
            if (showSecond)
            {
                parts.Add(rest.ToString("00"));
            }
            return string.Join(separator.ToString(), parts);
        }
    }
}
