/*
 * Holds the class-wide shared state for dispatching clocks to employees: the employee work queue,
 * the waiting-project lists, the pre-dispatch copy and the lock that guards them, all set once by
 * the static constructor.
 */
using System.Collections.Generic;
using ElmeVia.Models.Model;
using ElmeVia.Modules.SchedulingManager;

namespace ElmeVia.Modules.EmployeeManagerMCB
{
    public partial class DispatchSequenceManager
    {
        // 派钟员工队列是否已建立（首次派钟时建立）
        private static bool isEmpWorkListBuilt;
        // 派钟锁：派钟与队列读写共用
        private static object dispatchLock;
        private static bool ALI77BHOoS;
        // 预派员工使用的待钟项目副本
        private static List<WaitForClockProject> preDispatchProjectList;
        // 预派员工加载是否已启动
        private static bool isPreDispatchLoadStarted;
        private static bool rK47lgscCF;

        /// <summary>
        /// Runs once before the class is first used, so the lock and the lists exist before any
        /// dispatch call.
        /// </summary>
        static DispatchSequenceManager()
        {
            isEmpWorkListBuilt = false;
            i_waitfor_clock = true;
            isPZFlag = true;
            i_place_an_order_no_upper_bell = "";
            WaitForClockProjectList = new List<WaitForClockProject>();
            m_waitForClockProjectList = new List<WaitForClockProject>();
            m_empWorkList = new List<WordStaffInfo>();
            dispatchLock = new object();
            ALI77BHOoS = false;
            AllClockDataLists = new List<PreDispatchListBoxsModel>();
            // Starts as null rather than empty, so readers must check for null until a copy is
            // made.
            preDispatchProjectList = null;
            isPreDispatchLoadStarted = false;
            rK47lgscCF = false;
        }
    }
}
