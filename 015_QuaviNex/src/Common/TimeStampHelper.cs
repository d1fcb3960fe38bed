using System;

namespace QuaviNex.Common
{
    /// <summary>
    /// Unix time stamps (from 1970-01-01 00:00:00 UTC) of local times.
    /// </summary>
    public static class TimeStampHelper
    {
        private static readonly DateTime m_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The time stamp of time (now when null), in milliseconds when isMilliseconds is true,
        /// otherwise in seconds.
        /// </summary>
        public static long CurrentTimeStamp(DateTime? time, bool isMilliseconds)
        {
            TimeSpan span = (time ?? DateTime.Now).ToUniversalTime() - m_epoch;
            return isMilliseconds ? (long)span.TotalMilliseconds : (long)span.TotalSeconds;
        }

        /// <summary>
        /// The time stamp as text: 13 digits gives milliseconds, any other length seconds.
        /// </summary>
        public static string GetTimeStamp(DateTime time, int length)
        {
            return CurrentTimeStamp(time, length == 13).ToString();
        }
    }
}
