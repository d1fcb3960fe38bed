/*
 * Plain data holders with no behavior of their own. The shift summary gathers a user, a start and
 * end time, order figures, several decimal money totals and an emp_shift reference. The other
 * classes carry per-item-type totals with a percentage, and pair a list of member entries with a
 * list of ShiftItemModel entries. Nothing here computes or checks values; the code that fills them
 * sets them.
 */
using System;
using System.Collections.Generic;

namespace GarviTro.BLL.EmployeeManagement
{
    public class ShiftSummaryModel
    {
        public String ShiftUser { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public decimal OrderCount { get; set; }

        public decimal OrderAveragePrice { get; set; }

        public decimal YSMoney { get; set; }

        public decimal YHMoney { get; set; }

        public decimal ZKMoney { get; set; }

        public decimal MLMoney { get; set; }

        public decimal JmFjMoney { get; set; }

        public decimal FKMoney{ get; set; }

        public decimal MemCZMoney { get; set; }

        public decimal MemZSMoney { get; set; }

        public decimal MemSCMoney { get; set; }

        public emp_shift ShiftModel { get; set; }
    }


    public class ItemTypeModel
    {
        public int itemTypePk { get; set; }
        public String itemTypeName { get; set; }
        public decimal xfMoney { get; set; }
        public decimal ssMoney { get; set; }
        /// <summary>
        /// percentage is a double while the money fields are decimal, so any arithmetic mixing them
        /// needs an explicit cast in C#.
        /// </summary>
        public double percentage { get; set; }

    }
    public class ShiftMemTimeInfoModel
    {
        /// <summary>
        /// The two lists are set independently, with nothing tying their lengths or order together,
        /// and each stays null until assigned.
        /// </summary>
        public List<MemTimeShiftModel> memTimeShiftList { get; set; }

        public List<ShiftItemModel> memTimeWayShiftList { get; set; }
    }
    public class MemTimeShiftModel
    {
        public String memName { get; set; }

        public decimal amount { get; set; }

        public decimal money { get; set; }

        public String wayName { get; set; }

    }
}
