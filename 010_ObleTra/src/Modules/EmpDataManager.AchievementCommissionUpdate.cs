/*
 * Reads a JSON list of commission tiers and syncs each one into the stored performance-commission
 * rows. For each incoming tier, it looks up the owner, a position or an employee, by number in
 * lists loaded beforehand. It then deletes that owner's stored tiers of the same type whose money
 * range overlaps the incoming one. Last, it updates the row with the same web id, or inserts a new
 * row if there is none. The commission, staff and position lists are each loaded once per call,
 * and each database write goes through a new EmployeeManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using QuaviNex.Common;
using ObleTra.ParamManager.ResultParam;
using QuaviNex.Log;

namespace ObleTra.Modules
{
    public partial class EmpDataManager
    {
        /// <summary>
        /// 找到需要更新的数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResultAchievementCommission(string dataString)
        {
            // Null or empty input, or JSON that yields no items, ends the call before any lookup
            // or database work is done.
            if (string.IsNullOrEmpty(dataString))
                return;
            List<EmpAchievementCommissionParam> empWebDataResultLists =
                JsonHelper.FromJson<List<EmpAchievementCommissionParam>>(dataString);
            if (empWebDataResultLists == null || empWebDataResultLists.Count == 0)
                return;
            // Null results from the managers become empty lists, so a lookup below finds nothing
            // instead of failing. With no staff or positions loaded, every item of that kind is
            // logged and skipped.
            List<GarviTro.emp_performance_commission> modelLists =
                new EmployeeManager().GetPerformanceCommissionModelList();
            if (modelLists == null)
                modelLists = new List<GarviTro.emp_performance_commission>();

            List<GarviTro.emp_staff_info> empStaffInfoList =
                new EmployeeManager().GetAllEmployeeInfoModelLists(0);
            if (empStaffInfoList == null)
                empStaffInfoList = new List<GarviTro.emp_staff_info>();

            List<GarviTro.base_duty_info> dutyInfoLists = new DutyManager().GetDutyInfoModelList();
            if (dutyInfoLists == null)
                dutyInfoLists = new List<GarviTro.base_duty_info>();
            // Both values are set by whichever branch matches and are overwritten before each use,
            // because an item with no match skips the rest of the loop body.
            int webBranchId = 0;
            string remark = "";
            foreach (EmpAchievementCommissionParam achievementCommissionParam in empWebDataResultLists)
            {
                // Type "2" is matched against a position's number. Any other type is matched
                // against an employee number.
                if (achievementCommissionParam.type == "2")
                {
                    GarviTro.base_duty_info dutyInfo = dutyInfoLists.FirstOrDefault(item =>
                        item.v_no == achievementCommissionParam.modelNo);
                    if (dutyInfo == null)
                    {
                        // The log reports the item's id, although the lookup above matched on
                        // modelNo.
                        LogHelper.WriteErrorLog(typeof(EmpDataManager).FullName, $"未找到职位ID为{achievementCommissionParam.id}的职位");
                        continue;
                    }
                    webBranchId = dutyInfo.pk;
                    remark = dutyInfo.v_name;
                }
                else
                {
                    GarviTro.emp_staff_info empInfo =
                        empStaffInfoList.FirstOrDefault(item => item.v_no == achievementCommissionParam.modelNo);
                    if (empInfo == null)
                    {
                        LogHelper.WriteErrorLog(typeof(EmpDataManager).FullName, $"未找到ID为{achievementCommissionParam.id}的员工信息");
                        continue;
                    }
                    webBranchId = empInfo.pk;
                    remark = empInfo.v_name;
                }

                // Overlap checks only look at tiers of the same position or employee and the same
                // source type. Tiers of others or of the other type are never deleted here.
                List<GarviTro.emp_performance_commission> commissionList = modelLists.Where(item =>
                    item.i_staff_pk == webBranchId &&
                    item.i_type == Convert.ToInt32(achievementCommissionParam.type)).ToList();
                // The existing row is found by web id only within this owner's tiers of this type.
                // The same web id under another owner or type is not matched, so it produces a new
                // row.
                GarviTro.emp_performance_commission commission =
                    commissionList.FirstOrDefault(item => item.i_web_id == Convert.ToInt32(achievementCommissionParam.id));

                if (commission == null)
                {
                    // A new entity keeps pk at its default of 0, which sends it down the add
                    // branch below.
                    commission = new GarviTro.emp_performance_commission();
                    commission.t_create_time = DateTime.Now;
                }

                decimal startMoney = Convert.ToDecimal(achievementCommissionParam.startMoney);
                decimal endMoney = Convert.ToDecimal(achievementCommissionParam.endMoney);
                List<emp_performance_commission> delList = new List<GarviTro.emp_performance_commission>();
                foreach (emp_performance_commission per_commission in commissionList)
                {
                    // The row that is about to be updated is skipped, so it is never counted as
                    // overlapping itself.
                    if (per_commission.i_web_id == Convert.ToInt32(achievementCommissionParam.id))
                    {
                        continue;
                    }

                    // A stored tier is removed when the incoming start falls in its half-open
                    // range. Example: against a stored 100 to 200, a start of 100 removes it and a
                    // start of 200 does not.
                    if (per_commission.f_start_money <= startMoney &&
                        startMoney < per_commission.f_end_money)
                    {
                        delList.Add(per_commission);
                        continue;
                    }

                    // The end value counts only when it falls past the existing start. Example:
                    // an incoming tier of 50 to 150 removes an existing tier of 100 to 200,
                    // because 100 < 150 < 200. An incoming tier of 50 to 100 only touches it and
                    // leaves it in place.
                    if (per_commission.f_start_money < endMoney &&
                        endMoney < per_commission.f_end_money)
                    {
                        delList.Add(per_commission);
                        continue;
                    }

                    // This test catches an incoming tier that encloses the stored one. Example: 50
                    // to 250 removes a stored 100 to 200. An incoming 100 to 250 was already
                    // caught by the first test, which includes the start.
                    if (startMoney < per_commission.f_start_money &&
                        endMoney >= per_commission.f_end_money)
                    {
                        delList.Add(per_commission);
                    }
                }

                if (delList != null && delList.Count > 0)
                {
                    foreach (var delCommission in delList)
                    {
                        // Removing the row from modelLists stops later items in this batch from
                        // matching or deleting it again. A row that was matched for update stays
                        // in modelLists and carries its new values into later checks. A newly
                        // inserted row is not added to modelLists.
                        modelLists.Remove(delCommission);
                        string msg = $"非重复提成数据【{delCommission.pk}】=>职位来源【{(delCommission.i_type == 0 ? "职位" : "员工")}】=>提成开始金额【{delCommission.f_start_money}】=>提成结束金额【{delCommission.f_end_money}】=>计算方式【{(delCommission.i_tc_type == 0 ? "绝对值" : "相对值")}】=>提成值【{delCommission.f_tc_money}】=>提成比例【{delCommission.f_tc_rate}】";
                        LogHelper.WriteInfoLog("ObleTra.Modules.EmpDataManager", msg, 0);

                        // Each overlapping row is deleted in the database one at a time, and all
                        // of them are deleted before the incoming tier is saved.
                        new EmployeeManager().DeletePerformanceCommission(delCommission.pk);
                    }
                }

                // Every field is overwritten from the incoming item. For a matched row, the owner
                // and type written here equal the values it was found under.
                commission.i_staff_pk = webBranchId;
                commission.v_staff_name = remark;
                commission.f_tc_money = Convert.ToDecimal(achievementCommissionParam.tcMoney);
                commission.f_tc_rate = Convert.ToDecimal(achievementCommissionParam.tcRate);
                commission.f_end_money = endMoney;
                commission.f_start_money = startMoney;
                commission.i_web_id = Convert.ToInt32(achievementCommissionParam.id);
                commission.i_type = Convert.ToInt32(achievementCommissionParam.type);
                commission.i_version = Convert.ToInt32(achievementCommissionParam.version);
                commission.i_tc_type = Convert.ToInt32(achievementCommissionParam.tcType);
                // A positive pk means the row came from the database, so it is updated rather
                // than inserted.
                if (commission.pk > 0)
                {
                    string msg = $"返回更新数据【{commission.pk}】=>职位来源【{(commission.i_type == 0 ? "职位" : "员工")}】=>提成开始金额【{commission.f_start_money}】=>提成结束金额【{commission.f_end_money}】=>计算方式【{(commission.i_tc_type == 0 ? "绝对值" : "相对值")}】=>提成值【{commission.f_tc_money}】=>提成比例【{commission.f_tc_rate}】";
                    LogHelper.WriteInfoLog("ObleTra.Modules.EmpDataManager", msg, 0);
                    new EmployeeManager().UpdatePerformanceCommission(commission);
                }
                else
                {
                    string msg = $"返回新增数据【{commission.pk}】=>职位来源【{(commission.i_type == 0 ? "职位" : "员工")}】=>提成开始金额【{commission.f_start_money}】=>提成结束金额【{commission.f_end_money}】=>计算方式【{(commission.i_tc_type == 0 ? "绝对值" : "相对值")}】=>提成值【{commission.f_tc_money}】=>提成比例【{commission.f_tc_rate}】";
                    LogHelper.WriteInfoLog("ObleTra.Modules.EmpDataManager", msg, 0);
                    new EmployeeManager().AddPerformanceCommission(commission);
                }
            }
        }
    }
}
