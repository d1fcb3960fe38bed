/*
 * Builds the dictionary payloads for batch upload of system parameters, employee records,
 * other-salary entries and employee skills. Every payload is stamped with ccode and scode from
 * WebSystemManager, and with the operator pk and name taken from the record, which is cast to
 * web_sjscjl. The list builders return an empty array when a required input list is null or empty.
 * They skip rows whose lookups fail and hand each remaining row to a per-item method that builds
 * its dictionary. The employee builder also writes back to storage when it finds a repeated mobile
 * number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using GarviTro;

namespace ObleTra.API.BatchUploadManager
{
    public partial class APIBatchUploadData
    {
        //所有系统参数
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, object> GetSystemParameterData(object record)
        {
            Dictionary<string, object> jsonDataDictionary = new Dictionary<string, object>();
            jsonDataDictionary.Add("ccode", ObleTra.EvsaNo.WebSystemManager.Instance.getCcode());
            jsonDataDictionary.Add("scode", ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
            // The cast throws InvalidCastException if record is not a web_sjscjl.
            jsonDataDictionary.Add("operator_pk", ((web_sjscjl)record).i_operator_pk);
            jsonDataDictionary.Add("operator_name", ((web_sjscjl)record).v_operator_name);
            List<emp_basic_parameter> jccsList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetjccsModelList("");
            List<Dictionary<string, string>> jccsParameters = new List<Dictionary<string, string>>();
            Dictionary<string, string> dictionaryJccs = null;
            // Each basic parameter becomes a two-entry dictionary with keys "k" and "v", kept in
            // the order the manager returns them.
            foreach (emp_basic_parameter item in jccsList)
            {
                dictionaryJccs = new Dictionary<string, string>();
                dictionaryJccs.Add("k", item.v_key);
                dictionaryJccs.Add("v", item.v_value);
                jccsParameters.Add(dictionaryJccs);
            }
            jsonDataDictionary.Add("data", jccsParameters);
            return jsonDataDictionary;
        }
        //人员档案变更
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Array GetEmpInfoData(object record, List<emp_staff_info> staffList, List<base_duty_info> dutyList, List<base_department_info> departmentList)
        {
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            // All three lists must have entries, so a missing duty or department list alone yields
            // an empty array even when staff exist.
            if (staffList == null || staffList.Count == 0) { return result.ToArray(); }
            if (dutyList == null || dutyList.Count == 0) { return result.ToArray(); }
            if (departmentList == null || departmentList.Count == 0) { return result.ToArray(); }
            base_department_info departmentModel = null;
            base_duty_info dutyModel = null;
            // Maps each mobile number to the staff number of the first kept employee that used it,
            // so later repeats can be detected.
            Dictionary<string, string> mobileNumbers = new Dictionary<string, string>();
            foreach (emp_staff_info item in staffList)
            {
                // Both lookups are linear searches by pk, so the cost grows with staff count times
                // list size; if several rows share a pk, the first one wins.
                departmentModel = departmentList.FirstOrDefault(a => a.pk == item.i_department_pk);
                dutyModel = dutyList.FirstOrDefault(a => a.pk == item.i_duty_pk);
                // Staff with no matching department or duty are dropped entirely, and their phone
                // is not registered, so it does not count as a duplicate for later staff.
                if (departmentModel == null || dutyModel == null) { continue; }
                if (!string.IsNullOrEmpty(item.v_mobile_telephone))
                {
                    // On a repeat, the later employee's phone is blanked and saved through
                    // UpdateWebEmployeeInfo before the payload is built, so it is sent as an empty
                    // string. For example, if A and then B share a number, A keeps it and B loses
                    // it, both in the store and in the upload. The order of staffList decides who
                    // keeps it.
                    if (mobileNumbers.ContainsKey(item.v_mobile_telephone))
                    {
                        item.v_mobile_telephone = "";
                        GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.UpdateWebEmployeeInfo(item);
                    }
                    else
                    {
                        mobileNumbers.Add(item.v_mobile_telephone, item.v_no);
                    }
                }
                // Results follow the order of staffList, minus the skipped staff.
                result.Add(getDictionaryEmpInfoModel((web_sjscjl)record, item, departmentModel, dutyModel));
            }
            return result.ToArray();
        }
        /// <summary>
        /// 获取人员信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, object> getDictionaryEmpInfoModel(web_sjscjl jlModel, emp_staff_info empInfo, base_department_info departmentModel, base_duty_info dutyModel)
        {
            Dictionary<string, object> jsonDataDictionary = new Dictionary<string, object>();
            jsonDataDictionary.Add("ccode", ObleTra.EvsaNo.WebSystemManager.Instance.getCcode());
            jsonDataDictionary.Add("scode", ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
            jsonDataDictionary.Add("operator_pk", jlModel.i_operator_pk);
            jsonDataDictionary.Add("operator_name", jlModel.v_operator_name);
            jsonDataDictionary.Add("name", empInfo.v_name);
            jsonDataDictionary.Add("no", empInfo.v_no);
            jsonDataDictionary.Add("gender", empInfo.i_gender);
            jsonDataDictionary.Add("state_type", empInfo.i_state_type);
            // A birth or entry date that is not set is sent as null.
            jsonDataDictionary.Add("datetime_birth", empInfo.t_datetime_birth.HasValue ? (object)ObleTra.Common.HttpRequestManager.DateTimeToLongTimeStamp(empInfo.t_datetime_birth.Value) : null);
            jsonDataDictionary.Add("mobile_telephone", empInfo.v_mobile_telephone);
            jsonDataDictionary.Add("job_card", empInfo.v_job_card);
            jsonDataDictionary.Add("dwell_address", empInfo.v_dwell_address);
            jsonDataDictionary.Add("datetime_entry", empInfo.t_datetime_entry.HasValue ? (object)ObleTra.Common.HttpRequestManager.DateTimeToLongTimeStamp(empInfo.t_datetime_entry.Value) : null);
            jsonDataDictionary.Add("id_number", empInfo.v_id_number);
            jsonDataDictionary.Add("department_no", departmentModel.v_no);
            jsonDataDictionary.Add("department_name", departmentModel.v_name);
            jsonDataDictionary.Add("duty_no", dutyModel.v_no);
            jsonDataDictionary.Add("duty_name", dutyModel.v_name);
            // f_base_pay.Value throws InvalidOperationException when the pay is unset. The value
            // is formatted with two decimals, so 1500 becomes "1500.00", using the current
            // culture's decimal separator.
            jsonDataDictionary.Add("base_pay", empInfo.f_base_pay.Value.ToString("0.00"));
            jsonDataDictionary.Add("txy_flag", empInfo.i_txy_flag);
            jsonDataDictionary.Add("js_flag", empInfo.i_js_flag);
            jsonDataDictionary.Add("bz_flag", empInfo.i_bz_flag);
            jsonDataDictionary.Add("sort_number", empInfo.i_sort_number);
            return jsonDataDictionary;
        }
        //其他工资
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Array GetEmpOtherSalaryData(object record, List<emp_salary_money> salaryList, List<emp_staff_info> staffList)
        {
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            if (salaryList == null || salaryList.Count == 0) { return result.ToArray(); }
            if (staffList == null || staffList.Count == 0) { return result.ToArray(); }
            emp_staff_info empInfo = null;
            foreach (emp_salary_money item in salaryList)
            {
                // Salary rows whose i_staff_pk matches no loaded staff are skipped, so the output
                // can be shorter than salaryList.
                empInfo = staffList.FirstOrDefault(a => a.pk == item.i_staff_pk);
                if (empInfo == null) { continue; }
                result.Add(getDictionaryEmpOtherSalaryModel((web_sjscjl)record, empInfo, item));
            }
            return result.ToArray();
        }
        /// <summary>
        /// 获取其他工资信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, object> getDictionaryEmpOtherSalaryModel(web_sjscjl jlModel, emp_staff_info empInfo, emp_salary_money item)
        {
            Dictionary<string, object> jsonDataDictionary = new Dictionary<string, object>();
            jsonDataDictionary.Add("ccode", ObleTra.EvsaNo.WebSystemManager.Instance.getCcode());
            jsonDataDictionary.Add("scode", ObleTra.EvsaNo.WebSystemManager.Instance.getScode());
            jsonDataDictionary.Add("operator_pk", jlModel.i_operator_pk);
            jsonDataDictionary.Add("operator_name", jlModel.v_operator_name);
            jsonDataDictionary.Add("no", empInfo.v_no);
            // Year and month both come from the row's creation time, not from a separate pay
            // period. A row created in July gives month 7. An unset t_create_time throws
            // InvalidOperationException.
            jsonDataDictionary.Add("year", item.t_create_time.Value.Year);
            jsonDataDictionary.Add("month", item.t_create_time.Value.Month);
            // f_else_money must be set. It is sent as a two-decimal string, like base_pay.
            jsonDataDictionary.Add("money_else", item.f_else_money.Value.ToString("0.00"));
            // The salary row's own pk is sent as uuid, which ties the uploaded entry back to its
            // local row.
            jsonDataDictionary.Add("uuid", item.pk);
            return jsonDataDictionary;
        }
        //员工技能
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Array GetEmpServerSkillData(object record, List<emp_staff_info> staffList)
        {
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            if (staffList == null || staffList.Count == 0) { return result.ToArray(); }
            // The service item list is loaded once and shared by every getEmpServerItem call,
            // rather than being fetched per employee.
            List<base_server_item_info> serverItems = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModelList();
            foreach (emp_staff_info item in staffList)
            {
                // There is no skipping here: every staff member yields exactly one entry, in list
                // order.
                result.Add(ObleTra.API.EmpInfoManager.APIEmpServerSkill.APIUpdateEmpServerSkill.getEmpServerItem((web_sjscjl)record, item, serverItems));
            }
            return result.ToArray();
        }
    }
}
