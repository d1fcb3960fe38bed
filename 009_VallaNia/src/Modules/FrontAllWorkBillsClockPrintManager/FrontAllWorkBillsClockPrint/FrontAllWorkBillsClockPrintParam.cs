/*
 * Bundles a start and end time with a staff record and a member record for passing as one object.
 */
using System;
using GarviTro;

namespace VallaNia.Modules.FrontAllWorkBillsClockPrintManager.FrontAllWorkBillsClockPrint
{
    public class FrontAllWorkBillsClockPrintParam
    {

        public DateTime startTime { get; set; }
        public DateTime endTime { get; set; }
        public emp_staff_info staffInfo { get; set; }
        public mem_data memData { get; set; }

        /// <summary>
        /// Sets nothing, so both times stay DateTime.MinValue and both records stay null until
        /// assigned.
        /// </summary>
        public FrontAllWorkBillsClockPrintParam()
        {

        }

    }
}
