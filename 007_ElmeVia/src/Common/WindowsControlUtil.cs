/*
 * Allows or blocks Windows sleep through QuaviNex.Core.Win32API calls made on the current thread.
 */
using BribeRo;

namespace ElmeVia.Common
{
    /// <summary>
    /// Windows控制工具类
    /// </summary>
    public class WindowsControlUtil
    {
        /// <summary>
        /// 防止Windows休眠
        /// </summary>
        public static void WinSleepCtr(bool canSleep = false)
        {
            // Any exception is swallowed, so a failed call leaves the sleep setting unchanged
            // without notice.
            try
            {
                if (!canSleep)
                {
                    //屏蔽系统年休眠
                    QuaviNex.Core.Win32API.PreventForCurrentThread(true);
                }
                else
                {
                    QuaviNex.Core.Win32API.RestoreForCurrentThread();
                }
            }
            catch
            {

            }
        }

        //测试使用
        public static void WinSleepCtr()
        {
            // A call with no arguments binds to this overload, which has no try/catch.
            QuaviNex.Core.Win32API.PreventForCurrentThread(true);
        }
    }
}
