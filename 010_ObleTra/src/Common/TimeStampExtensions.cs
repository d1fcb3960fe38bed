using System;

namespace ObleTra.Common
{
    /// <summary>
    /// The time-stamp, MD5 and exception-text helpers of HttpRequestManager in the call form the
    /// data managers use (value.Method()).
    /// </summary>
    public static class TimeStampExtensions
    {
        public static DateTime LongTimeStampToDateTime(this long timeStamp)
        {
            return HttpRequestManager.LongTimeStampToDateTime(timeStamp);
        }

        public static string DateTimeToLongTimeStamp(this DateTime time)
        {
            return HttpRequestManager.DateTimeToLongTimeStamp(time);
        }

        public static string MD5ToString(this string text)
        {
            return HttpRequestManager.MD5ToString(text);
        }

        public static string ToPrintString(this Exception ex)
        {
            return ex.ToString();
        }
    }
}
