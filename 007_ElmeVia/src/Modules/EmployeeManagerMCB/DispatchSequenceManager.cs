/*
 * Holds process-wide static state for dispatch sequencing and starts a background waiting loop.
 * AddLoeadTimer launches RunIdleLoop through a delegate and uses the isIdleLoopStarted flag so
 * that later calls do not start another loop. RunIdleLoop and StartWork each repeat short awaited
 * delays forever, with no other steps in their bodies. Every field is static, so all callers share
 * one copy of this state.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using GarviTro;
using ElmeVia.Models.Model;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using ElmeVia.Modules.SchedulingManager;

namespace ElmeVia.Modules.EmployeeManagerMCB
{
    /// <summary>
    /// 出钟序列管理
    /// </summary>
    public partial class DispatchSequenceManager
    {
        /// <summary>
        /// Set to true right after the loop is launched; AddLoeadTimer checks it before launching.
        /// </summary>
        private static bool isIdleLoopStarted = false;//开关
        public static bool i_waitfor_clock = false;//判断是否有开启排钟功能
        public static bool isPZFlag;
        public static string i_place_an_order_no_upper_bell;
        public static List<WaitForClockProject> WaitForClockProjectList = new List<WaitForClockProject>();
        public static List<WaitForClockProject> m_waitForClockProjectList = new List<WaitForClockProject>();
        public static List<WordStaffInfo> m_empWorkList;
        private static readonly object Voices = new object();
        private static bool FastIssue = false;//预派出钟加钟
        public static List<PreDispatchListBoxsModel> AllClockDataLists = new List<PreDispatchListBoxsModel>();//窗体总数据
        private static List<WaitForClockProject> waitingSequence = new List<WaitForClockProject>();
        private static bool isWorkStarted;
        private static bool isSequenceRefreshing;

        /// <summary>
        /// 添加数据表格
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddLoeadTimer()
        {
            MethodInvoker udpmethod = new MethodInvoker(RunIdleLoop);

            // Once the first call has set the flag, later calls skip the launch and return at
            // once.
            if (!isIdleLoopStarted)
            {
                // BeginInvoke runs RunIdleLoop on a thread-pool thread; because RunIdleLoop is async void, the
                // call returns at its first await and later passes continue on pool threads.
                udpmethod.BeginInvoke(null, null);
                isIdleLoopStarted = true;
            }
        }
        /// <summary>
        /// 后台执行
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async void RunIdleLoop()
        {
            // The loop has no exit condition, so once started it wakes every 250 ms for the life
            // of the process.
            while (true)
            {
                // The await frees the thread between passes instead of blocking it.
                await Task.Delay(250);
            }
        }

        /// <summary>
        /// 开始工作
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async static Task StartWork()
        {
            // A 20 ms wait gives about 50 passes a second, and the returned Task never completes,
            // so any caller awaiting it would wait forever.
            while (true)
            {
                await Task.Delay(20);
            }
        }
    }
}
