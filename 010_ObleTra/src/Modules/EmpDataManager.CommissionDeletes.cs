using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;
using QuaviNex.Common;

namespace ObleTra.Modules
{
    public partial class EmpDataManager
    {
        #region 删除成就提成
        /// <summary>
        /// Deletes the performance commission rules whose cloud id matches a webId in the JSON list,
        /// logging each successful removal.
        /// </summary>
        public static void deleteEmpAchievementCommission(string dataString)
        { 
            List<VersionParam> msgLists = null;
            List<emp_performance_commission> lists = new List<emp_performance_commission>();
            emp_performance_commission model = null;

            msgLists = JsonHelper.FromJson<List<VersionParam>>(dataString);

            // A null or empty parse result ends the call before any commission rules are loaded or
            // deleted.
            if ((msgLists == null) || (msgLists.Count == 0))
            {
                return;
            }

            // All rules are loaded once and searched in memory for each requested id; a null
            // result becomes an empty list, so every lookup finds nothing instead of failing.
            lists = EmployeeManager.Instance.GetPerformanceCommissionModelList();
            if (lists == null)
            {
                lists = new List<emp_performance_commission>();
            }
           
            foreach (var m in msgLists)
            {
                // Only the first rule whose i_web_id equals the converted webId is taken, and an
                // unmatched webId is skipped. The in-memory list is not updated after a delete, so
                // a webId listed twice finds the same rule again and a second delete is attempted.
                model = lists.FirstOrDefault(s => s.i_web_id == m.webId.ToInt(0));
                if (model != null)
                {
                    // The log entry is written only when the delete reports success; i_type or
                    // i_tc_type equal to 0 selects the fixed-amount label, and any other value
                    // selects the alternative label.
                    if (EmployeeManager.Instance.DeletePerformanceCommission(model.pk))
                    {
                        string detailedRecords = string.Format("收入：{0} 提成类型：{1} 最低提成金额：{2} 最高提成金额：{3} 提成金额：{4} 提成比例：{5}", model.v_staff_name, model.i_type == 0 ? "固定提成金额" : "上不封顶提成比例", model.f_start_money, model.f_end_money, model.i_tc_type == 0 ? "固定提成金额" : "固定提成比例", model.f_tc_money, model.f_tc_rate);
                        SystemLogger.InsertLoggerToSystem("成就提成删除信息", detailedRecords, 0);
                    }
                }
            }
        }
        #endregion

        #region 删除会员卡充值提成
        /// <summary>
        /// Follows the same flow as the performance commission delete, for member card recharge
        /// commission rules: parse the webIds, load the rules once, delete each match by pk and log
        /// each successful delete.
        /// </summary>
        public static void deleteEmpCardRechargeCommission(string dataString)
        {
            List<VersionParam> msgLists = null;
            List<emp_member_commission> lists = new List<emp_member_commission>();
            emp_member_commission model = null;

            msgLists = JsonHelper.FromJson<List<VersionParam>>(dataString);

            if ((msgLists == null) || (msgLists.Count == 0))
            {
                return;
            }

            lists = EmployeeManager.Instance.GetEmpMemberModelList();
            if (lists == null)
            {
                lists = new List<emp_member_commission>();
            }
           
            foreach (var m in msgLists)
            {
                // Matching works as in the performance commission delete: the first rule with an
                // equal i_web_id, no match skipped.
                model = lists.FirstOrDefault(s => s.i_web_id == m.webId.ToInt(0));
                if (model != null)
                {
                    // Logging happens only after a successful delete, so failed deletes leave no
                    // log entry.
                    if (EmployeeManager.Instance.DeleteEmpMember(model.pk))
                    {
                        string detailedRecords = string.Format("收入：{0} 提成类型：{1} 金额：{2}~{3} 办卡比例：{4}  办卡金额：{5}部门比例：{6} 部门金额：{7}در", model.v_staff_name, model.i_type == 0 ? "固定提成金额" : "上不封顶提成比例", model.f_start_money, model.f_end_money, model.f_bktc_money, model.f_bktc_rate, model.f_cztc_money, model.f_cztc_rate);
                        SystemLogger.InsertLoggerToSystem("会员卡充值提成删除信息", detailedRecords, 0);
                    }
                }
            }
        }
        #endregion
    }
}
