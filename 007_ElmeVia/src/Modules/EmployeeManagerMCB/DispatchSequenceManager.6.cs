using System.Collections.Generic;
using ElmeVia.Models.Model;
using ElmeVia.Modules.SchedulingManager;

namespace ElmeVia.Modules.EmployeeManagerMCB
{
    public partial class DispatchSequenceManager
    {
        /// <summary>
        /// Runs once before the first use of any static member, so every list, the lock object and
        /// the flags exist before any static method touches them.
        /// </summary>
        static DispatchSequenceManager()
        {
            KfK7sKCtOS = false;
            i_waitfor_clock = true;
            isPZFlag = true;
            i_place_an_order_no_upper_bell = "";
            WaitForClockProjectList = new List<WaitForClockProject>();
            m_waitForClockProjectList = new List<WaitForClockProject>();
            m_empWorkList = new List<WordStaffInfo>();
            // Dedicated lock object; code that shares the waiting and work lists must lock this
            // same instance.
            M1L7WIa2cX = new object();
            ALI77BHOoS = false;
            AllClockDataLists = new List<PreDispatchListBoxsModel>();
            wOC7ogRV9O = null;
            cE67IoZejm = false;
            rK47lgscCF = false;
        }
    }
}
