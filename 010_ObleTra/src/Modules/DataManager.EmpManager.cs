/*
 * Applies commission tiers and employee deletions, received as JSON lists, to the local employee
 * data. parseUpdateDataResultCardRechargeCommission resolves each incoming tier to a local duty or
 * employee by number and deletes that owner's stored tiers of the same type whose money range
 * overlaps the new one. It then updates or inserts the incoming tier. deleteEmpInfo removes
 * employees matched by number along with their commission rows. Each change is written out through
 * DeleteSqlData as a formatted message, and both methods do nothing when deserialization yields
 * null or an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using ObleTra.ParamManager.ResultParam;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro;
using QuaviNex.Common;
using GarviTro.Common;

namespace ObleTra.Modules
{
    public partial class EmpDataManager
    {
        /// <summary>
        /// Upserts card-recharge commission tiers. The stored tiers, employees and duties are
        /// loaded once before the loop, so lookups for every incoming item run against those
        /// snapshots rather than re-querying per item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResultCardRechargeCommission(string dataString)
        {
            if (string.IsNullOrEmpty(dataString))
            {
                return;
            }

            // Declared outside the loop, but each iteration assigns it before the query below
            // reads it, or skips the item with continue.
            int staffPk = 0;
            var optionResultParam =
                JsonHelper.FromJson<List<EmpCardRechargeCommissionParam>>(dataString);
            if (optionResultParam == null || optionResultParam.Count <= 0)
            {
                return;
            }

            // Shared working list of stored tiers; the Remove call during deletion keeps it from
            // matching rows already deleted earlier in the loop.
            List<emp_member_commission> empMemberCommissioAdd =
                new EmployeeManager().GetEmpMemberModelList();
            List<emp_staff_info> empStaffInfos = new EmployeeManager().GetAllEmployeeInfoModelLists(0);
            if (empStaffInfos == null)
            {
                empStaffInfos = new List<emp_staff_info>();
            }
            
            List<base_duty_info> dutyInfos = new DutyManager().GetDutyInfoModelList();
            if (dutyInfos == null)
            {
                dutyInfos = new List<base_duty_info>();
            }
            
            
            if (empMemberCommissioAdd == null)
            {
                empMemberCommissioAdd = new List<emp_member_commission>();
            }
            foreach (var it in optionResultParam)
            {
                string emp_modelNo;
                emp_staff_info one_emp = null;
                base_duty_info one_duty = null;
                // The incoming id is matched against duty numbers for this type and against
                // employee numbers for any other type. In both cases the owner's pk becomes
                // staffPk, and an unknown number is logged as a warning and skipped.
                if (it.type == CARD_RECHARGE_COMMISSION_TYPE)
                {
                    one_duty = dutyInfos.FirstOrDefault((t) =>
                        t.v_no == it.id);
                    if (one_duty == null)
                    {
                        AddErrorTime(LOG_CODE_WARNING, I18N_EMPCOMMI_WARN_UPDATE_EMPCOMM_CCRC_IS_DELETE, it.id);
                        continue;
                    }

                    staffPk = one_duty.pk;
                    emp_modelNo = one_duty.v_no;

                }
                else{
                    one_emp = empStaffInfos.FirstOrDefault((t) =>
                        t.v_no == it.id);

                    if (one_emp == null)
                    {
                        AddErrorTime(LOG_CODE_WARNING, I18N_EMPCOMMI_WARN_UPDATE_EMPCOMM_CCRC_IS_DELETE, it.id);
                        continue;
                    
                    }

                    staffPk = one_emp.pk;
                    emp_modelNo = one_emp.v_no;
                }

                //查询出单个
                List<emp_member_commission> empMemberCommissions = empMemberCommissioAdd
                    .Where(t =>
                        t.i_staff_pk == staffPk && t.i_type == it.type.ConvertStringToInt()).ToList();
                // Reuses the stored row whose staff number equals the incoming id. Otherwise a new
                // row is built, leaving pk at its default so it takes the insert branch below.
                emp_member_commission
                    empMemberCommission = empMemberCommissions.FirstOrDefault(t =>
                        t.v_staff_no == it.id);
                if (empMemberCommission == null)
                {
                    empMemberCommission = new emp_member_commission()
                    {
                        t_create_time = DateTime.Now
                    };
                }

                //删除多余的
                List<emp_member_commission> lsEmpMemberCommission = new List<emp_member_commission>();
                // Collects this owner's other tiers whose range overlaps the incoming one, with
                // inclusive bounds. Rows with the same web id are the tier being updated and are
                // skipped. Example: stored 100–500 against incoming 300–800 overlaps because 300
                // lies in [100,500], and incoming 500–800 overlaps by touching 500. Incoming
                // 50–1000 covers it by the third check, while incoming 600–800 leaves it in place.
                foreach (var item in empMemberCommissions)
                {
                    if (item.i_web_id == it.id.ConvertStringToInt())
                    {
                        continue;
                    }

                    if (it.startMoney.ConvertStringToDecimal() >= item.f_start_money && it.startMoney.ConvertStringToDecimal() <= item.f_end_money)
                    {
                        lsEmpMemberCommission.Add(item);
                        continue;
                    }

                    if (it.endMoney.ConvertStringToDecimal() >= item.f_start_money && it.endMoney.ConvertStringToDecimal() <= item.f_end_money)
                    {
                        lsEmpMemberCommission.Add(item);
                        continue;
                    }

                    if (it.startMoney.ConvertStringToDecimal() <= item.f_start_money && it.endMoney.ConvertStringToDecimal() >= item.f_end_money)
                    {
                        lsEmpMemberCommission.Add(item);
                        continue;
                    }
                }

                // The list is never null here, so this only tests whether any overlapping tier was
                // found.
                if (lsEmpMemberCommission?.Count > 0)
                {
                    foreach (var item in lsEmpMemberCommission)
                    {
                        empMemberCommissioAdd.Remove(item);
                        // Row details are formatted and logged before the row is deleted by pk.
                        // i_type 0 is labelled EMPLOYEE and any other value DUTY_ID.
                        string sql = string.Format(I18N_EMPCOMMI_MSG_DELETE_OTHER_GRADE_FORMAT, item.ToJson(), item.i_type == 0 ? EMPLOYEE: DUTY_ID, item.f_start_money,item.f_end_money,
                            item.f_bktc_money,
                            item.f_bktc_rate,item.f_cztc_money,item.f_cztc_rate);
                        DeleteSqlData( sql);
                        new EmployeeManager().DeleteEmpMember(item.pk);
                    }
                }

                // Every field is overwritten from the incoming item, so a reused row ends up
                // holding only the new values. Strings are converted by the ConvertString helpers.
                empMemberCommission.i_staff_pk = staffPk;
                empMemberCommission.v_staff_no = emp_modelNo;
                empMemberCommission.i_version = it.version.ConvertStringToInt();
                empMemberCommission.f_bktc_money = it.bktcMoney.ConvertStringToDecimal();
                empMemberCommission.f_bktc_rate = it.bktcRate.ConvertStringToDecimal();
                empMemberCommission.f_cztc_money = it.cztcMoney.ConvertStringToDecimal();
                empMemberCommission.f_cztc_rate = it.cztcRate.ConvertStringToDecimal();
                empMemberCommission.f_end_money = it.endMoney.ConvertStringToDecimal();
                empMemberCommission.f_start_money = it.startMoney.ConvertStringToDecimal();
                empMemberCommission.i_web_id = it.id.ConvertStringToInt();
                empMemberCommission.i_type = it.type.ConvertStringToInt();

                // A positive pk marks a row that already exists in storage, which is updated.
                // Otherwise the row is added. Both branches log the row through DeleteSqlData
                // first.
                if (empMemberCommission.pk > 0)
                {
                    string sql = string.Format(I18N_EMPCOMMI_MSG_INSERT_NEW_FORMAT, empMemberCommission.ToJson(), empMemberCommission.i_type == 0 ? EMPLOYEE: DUTY_ID,empMemberCommission.f_start_money,empMemberCommission.f_end_money,
                        empMemberCommission.f_bktc_money,
                        empMemberCommission.f_bktc_rate,empMemberCommission.f_cztc_money,empMemberCommission.f_cztc_rate);
                    DeleteSqlData(sql);
                    new EmployeeManager().UpdateEmpMember(empMemberCommission);
                }
                else
                {
                    string sql = string.Format(I18N_EMPCOMMI_MSG_DELETE_OTHER_GRADE_FORMAT, empMemberCommission.ToJson(), empMemberCommission.i_type == 0 ? EMPLOYEE: DUTY_ID,empMemberCommission.f_start_money,empMemberCommission.f_end_money,
                        empMemberCommission.f_bktc_money,
                        empMemberCommission.f_bktc_rate,empMemberCommission.f_cztc_money,empMemberCommission.f_cztc_rate);
                    DeleteSqlData(sql);
                    new EmployeeManager().AddEmpMember(empMemberCommission);
                }
            }
        }
        
        /// <summary>
        /// Deletes employees listed by number in a JSON list of VersionParam, together with their
        /// commission rows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void deleteEmpInfo(string dataString)
        {
            var optionResultParam = JsonHelper.FromJson<List<VersionParam>>(dataString);
            if (optionResultParam == null || optionResultParam.Count <= 0)
            {
                return;
            }
            // Employees are loaded once. A null result becomes an empty list, so every number is
            // then skipped.
            List<emp_staff_info> empStaffInfos = new EmployeeManager().GetAllEmployeeInfoModelLists(0);
            if (empStaffInfos == null)
            {
                empStaffInfos = new List<emp_staff_info>();
            }           
            
            foreach (var it in optionResultParam)
            {
                // Numbers with no local employee are skipped silently.
                emp_staff_info one = empStaffInfos.FirstOrDefault(t => t.v_no == it.no);
                if (one == null) continue;
                // Commission rows are removed and the deletion logged only when the employee
                // delete reports success, so a failed delete leaves that employee's commissions in
                // place.
                if (new EmployeeManager().DeleteEmployeeInfo(one.pk))
                {
                    new EmployeeManager().DeleteEmpMemberModelLists(one.pk);
                    string sql = string.Format(I18N_EMPLOYEE_MSG_DELETE_FORMAT, one.v_no, one.v_name);
                    DeleteSqlData(sql);
                }
            }
        }
    }
}
