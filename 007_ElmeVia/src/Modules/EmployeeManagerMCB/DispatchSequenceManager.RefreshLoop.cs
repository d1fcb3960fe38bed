/*
 * Reloads the waiting-for-clock project list and then the employee on-clock list every ten
 * seconds, in an endless loop. A static flag makes calls that arrive after the loop has started
 * return at once.
 */
using System;
using System.Threading.Tasks;

namespace ElmeVia.Modules.EmployeeManagerMCB
{
    /// <summary>
    /// 派钟操作列表
    /// </summary>
    public partial class DispatchSequenceManager
    {
        /// <summary>
        /// Set on first entry and never reset, so the loop cannot be restarted.
        /// </summary>
        public static bool isRefreshLoopStarted;

        //异步方法
        public static async void RefreshClockProjectOrderList()
        {
            // Async void: the caller gets no task and never sees the loop end.
            await RunRefreshLoop();
        }

        private static async Task RunRefreshLoop()
        {
            // 如果没有标记过
            if (!isRefreshLoopStarted)
            {
                // 标记初始化
                isRefreshLoopStarted = true;

                // 循环N次，自动库检查
                while (true)
                {
                    // Any exception is swallowed so the loop keeps running; if the project load
                    // throws, that round's employee load is skipped.
                    try
                    {
                        // ***********************************
                        // 1 待钟项目列表
                        loeadWaitForClockProject();

                        // ***********************************
                        // 2.员工上钟列表
                        loadEmpList();
                    }
                    catch (Exception e)
                    {

                    }

                    // ***********************************
                    // 等待间隔时间
                    await Task.Delay(10 * 1000);
                }
            }
        }
    }
}
