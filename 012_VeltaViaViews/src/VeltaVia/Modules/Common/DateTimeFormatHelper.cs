using System.Globalization;

namespace VeltaVia.Modules.Common
{
    /// <summary>
    /// 系统日期时间格式：程序按 yyyy-MM-dd 和 HH:mm:ss 读写日期时间
    /// </summary>
    public class DateTimeFormatHelper
    {
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";
        public const string DateFormat2 = "yyyy-MM-dd";
        /// <summary>接在 DateFormat2 的日期后，表示当天最后一秒</summary>
        public const string DateMaxTime = " 23:59:59";
        /// <summary>日期当天最后一秒的格式</summary>
        public const string MaxDateTime = "yyyy-MM-dd 23:59:59";

        /// <summary>
        /// 系统的短日期或时间格式不是程序所用的格式时，把系统格式设为默认格式
        /// </summary>
        public static void CheckDateTimeFormatAndSetDefaut()
        {
            DateTimeFormatInfo format = CultureInfo.CurrentCulture.DateTimeFormat;
            if (format.ShortDatePattern != "yyyy-MM-dd" || format.LongTimePattern != "HH:mm:ss")
            {
                Win32API.SetDateTimeFormat();
            }
        }
    }
}
