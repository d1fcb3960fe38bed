/*
 * Plain data holder for one staff member's commission summary: identity, decimal totals, a time
 * total kept as text, and the staff record, timed-rule rows and commission rows grouped with it.
 */
using System.Collections.Generic;

using GarviTro;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.LadderPlayerRecord
{
    /// <summary>
    /// 员工提成数据类
    /// </summary>
    public class LadderPlayerCommission
    {

        /// <summary>
        /// These are plain auto-properties with no change notification, so a bound view does not
        /// see later edits.
        /// </summary>
        public int pk { get; set; }

        public string name { get; set; }

        public string totalTime { get; set; }

        public decimal totalMoney { get; set; }

        public decimal totalTcMoney { get; set; }

        public decimal totalCheckMoney { get; set; }

        public string ddno { get; set; }

        /// <summary>
        /// 员工模型
        /// </summary>
        public emp_staff_info empModel { get; set; }
        /// <summary>
        ///  员工计时页面详情
        /// </summary>
        public List<bill_order_emp_time_rules> empTimeRuleList { get; set; }
        /// <summary>
        ///  员工单提成数据
        /// </summary>
        public List<emp_commission_record> commissionList { get; set; }
    }
}
