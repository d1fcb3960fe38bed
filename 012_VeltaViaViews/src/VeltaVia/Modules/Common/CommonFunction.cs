/*
 * Static helpers shared across the application: time-stamped IDs and bill numbers built from the
 * clock plus a random or caller-supplied suffix, an IPv4 format check, and small logging and
 * message-box wrappers. GetLastHandGroup and PrintMethedRunTimeLog keep state between calls in
 * PublicVariables, and each call updates the stored time that the next call measures against.
 */
using System;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using VeltaVia.Modules.StaticVariables;
using System.Runtime.CompilerServices;

namespace VeltaVia.Modules.Common
{
    public class CommonFunction
    {
        /// <summary>
        /// Shared by NextIdSuffix and also used as its lock object, since Random is not safe for
        /// concurrent use.
        /// </summary>
        private static readonly Random _idRandom = new Random();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getDateRandomString()
        {
            // Date and time to the tenth of a millisecond; a random 1 to 999 is appended with no
            // padding, giving 19 to 21 characters.
            string dateString = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            Random ran = new Random();
            string str=string.Format("{0}{1}", dateString,ran.Next(1,1000));
            return str;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime getDate(DateTime dateTime)
        {
            // Round-trips through a date-only string to drop the time of day: a value at 15:42
            // comes back at midnight of the same day, with Kind Unspecified.
            string dateString = dateTime.ToString("yyyy-MM-dd");
            return DateTime.Parse(dateString);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// 获取当前流水工单号
        /// </summary>
        /// <param name="currentCount"></param>
        /// <returns></returns>
        public static string getCurrentBillsNoString(int currentCount)
        {
            string dateString = DateTime.Now.ToString("yyMMdd");

            // The count is appended unpadded, so the result's length follows the count: 7 gives
            // six date digits plus "7", and 123 gives six plus "123".
            string str = string.Format("{0}{1}", dateString, currentCount);
            return str;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ValidateIPAddress(string ipAddress)
        {
            string pattern = @"^(25[0-5]|2[0-4]\d|[01]?\d?\d)(\.(25[0-5]|2[0-4]\d|[01]?\d?\d)){3}$";
            Regex re = new Regex(pattern);
            return (ipAddress != "") && (re.IsMatch(ipAddress.Trim()));
        }

        /// <summary>
        /// 生成时间戳的方法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String getUniquenessIDString()
        {
            // Date and time to the millisecond: 17 date digits plus 1 to 3 random
            // digits.
            string dateString = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            string str = string.Format("{0}{1}", dateString, NextIdSuffix());
            return str;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String getUniquenessIDTimeString(DateTime dateTime)
        {
            string dateString =dateTime.ToString("yyyyMMddHHmmssfff");
            string str = string.Format("{0}{1}", dateString, NextIdSuffix());
            return str;
        }

        /// <summary>
        /// 1 to 999 from one shared generator, so calls close together are not seeded from the same clock tick.
        /// </summary>
        private static int NextIdSuffix()
        {
            lock (_idRandom)
            {
                return _idRandom.Next(1, 1000);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// 获取最近组手号
        /// </summary>
        /// <returns></returns>
        public static string GetLastHandGroup()
        {
            string _grouphandno = "";
            if (!string.IsNullOrEmpty(PublicVariables.LastGroupHandNo))
            {
                int OffSet = PublicVariables.GroupHandOffset;

                // The stored number is reused only within GroupHandOffset seconds of the previous
                // call: with 30, a 20 s gap returns it and a 40 s gap clears it and returns empty.
                // Math.Abs treats a stored time in the future by distance too.
                double span = Math.Abs((DateTime.Now - PublicVariables.LastAutoLockTime).TotalSeconds);
                if (span <= OffSet)
                {
                    _grouphandno = PublicVariables.LastGroupHandNo;
                }
                else
                {
                    PublicVariables.LastGroupHandNo = "";
                }
            }
            // Set on every call, even when nothing is stored, so each call restarts the window for
            // the next.
            PublicVariables.LastAutoLockTime = DateTime.Now;
            return _grouphandno;
        }

        /// <summary>
        /// 打印方法运行时间
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PrintMethedRunTimeLog(string mothedName)
        {
            if (!PublicVariables.PrintMethedTimeLength)
            {
                return;
            }
            DateTime nowTime = DateTime.Now;
            // Milliseconds since LastOperdateTime; this method moves that mark only while logging
            // is on, so the first figure after a disabled stretch spans it.
            double timeLength = (nowTime - PublicVariables.LastOperdateTime).TotalMilliseconds;

		    QuaviNex.Log.LogHelper.WriteInfoLog(typeof(CommonFunction), "方法名："+ mothedName+",运行时间："+ timeLength);

            PublicVariables.LastOperdateTime = DateTime.Now;
        }

        /// <summary>
        /// 操作结果提示：fail 为错误提示，success 为一般提示
        /// </summary>
        public static void ShowPromptWindow(string message, enumPromptWindowType promptType = enumPromptWindowType.success)
        {
            // Only fail gets the error box; success and any other value fall through to the plain
            // message box.
            if (promptType == enumPromptWindowType.fail)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError(message);
                return;
            }
            FenteTia.MessageBoxs.ZenrarenMessageBox.Show(message);
        }

        /// <summary>错误提示</summary>
        public static void ErrorShowMessageBox(string message)
        {
            FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError(message);
        }

        /// <summary>警告询问，按“是”返回 true</summary>
        public static bool WarningMsgBox(string message)
        {
            return FenteTia.MessageBoxs.ZenrarenMessageBox.ShowQuestion(message);
        }
    }
}

namespace VeltaVia.Modules.Common
{
    /// <summary>操作结果提示的类型</summary>
    public enum enumPromptWindowType
    {
        success,
        fail
    }
}
