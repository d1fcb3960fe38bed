using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using QuaviNex.Log;

namespace QuaviNex.Common
{
    /// <summary>
    /// These calls change machine-wide settings through kernel32, not just this process.
    /// </summary>
    public class SystemTimeHelper
    {
        #region 数据格式相关

        /// <summary>
        /// 修改系统时间格式依赖的Windows API函数需要的常量。
        /// </summary>
        public const int LOCALE_SLONGDATE = 0x0020; // long date format string, eg "dddd, MMMM dd, yyyy"
        public const int LOCALE_SSHORTDATE = 0x001F; // short date format string, eg "MM/dd/yyyy"
        public const int LOCALE_STIME = 0x1003; // time format string, eg "HH:mm:ss"

        /// <summary>
        /// 引入外部DLL中GetSystemDefaultLCID()函数
        /// </summary>
        /// <returns></returns>
        [DllImport("kernel32.dll")]
        public static extern int GetSystemDefaultLCID();

        /// <summary>
        /// 引入外部DLL中SetLocaleInfo()函数，用于设置时间格式
        /// </summary>
        /// <param name="Locale"></param>
        /// <param name="LCType"></param>
        /// <param name="lpLCData"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll", EntryPoint = "SetLocaleInfoA")]
        public static extern int SetLocaleInfo(int Locale, int LCType, string lpLCData);
        /// <summary>
        /// 修改系统日期时间格式
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetDateTimeFormat()
        {
            try
            {
                // The return values of SetLocaleInfo are ignored, so a rejected format goes
                // unnoticed. Both the long and short date formats become yyyy-MM-dd.
                int i = GetSystemDefaultLCID();
                SetLocaleInfo(i, LOCALE_STIME, "HH:mm:ss");
                SetLocaleInfo(i, LOCALE_SSHORTDATE, "yyyy-MM-dd");
                SetLocaleInfo(i, LOCALE_SLONGDATE, "yyyy-MM-dd");
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
        #endregion

        /*
		 * 修改系统日期时间
		 */
		[DllImport("kernel32.dll")]
        public static extern bool SetLocalTime(ref SystemTime sysTime);

        /// <summary>
        /// The field order and the 16-bit sizes must match the Win32 SYSTEMTIME layout, because the
        /// struct is passed by reference to SetLocalTime.
        /// </summary>
        public struct SystemTime
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMiliseconds;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SetLocalTimeByStr(string timestr)
        {
            bool res = false;
            // wDayOfWeek and the milliseconds stay zero. Text is parsed with the current culture,
            // and unparseable text throws before the try.
            SystemTime sysTime = new SystemTime();

            DateTime realTime = Convert.ToDateTime(timestr);
            sysTime.wYear = Convert.ToUInt16(realTime.Year);
            sysTime.wMonth = Convert.ToUInt16(realTime.Month);
            sysTime.wDay = Convert.ToUInt16(realTime.Day);
            sysTime.wHour = Convert.ToUInt16(realTime.Hour);
            sysTime.wMinute = Convert.ToUInt16(realTime.Minute);
            sysTime.wSecond = Convert.ToUInt16(realTime.Second);

            try
            {
                // A false result means the API refused the change, for example because the process
                // lacks the privilege to set the clock.
                res = SetLocalTime(ref sysTime);
            }
            catch (Exception e)
            {
                LogHelper.WriteInfoLog(MethodBase.GetCurrentMethod().DeclaringType, "SetSystemDateTime函数执行异常" + e.Message);
            }
            return res;
        }
    }
}
