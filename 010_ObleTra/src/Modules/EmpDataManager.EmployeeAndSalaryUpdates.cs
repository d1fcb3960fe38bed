/*
 * Merges three kinds of synced data, each given as a JSON array string, into local records:
 * employee basic parameters, staff details, and other salary amounts. Each handler deserializes
 * its input and loads the whole current local list once, using an empty list if the load returns
 * null. It then matches each incoming entry in memory by key and writes it through
 * EmployeeManager. Entries whose key, department, duty or employee cannot be matched are skipped
 * without a log. Salary entries are matched to staff by employee number, so a salary for an
 * employee not yet stored locally is dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObleTra.ParamManager.ResultParam;
using ObleTra.EvsaNo;
using QuaviNex.Common;
using GarviTro;
using GarviTro.Common;

namespace ObleTra.Modules
{
    public partial class EmpDataManager
    {
        /// <summary>
        /// 同步员工参数结果
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResultEmpParams(string dataString)
        {
            // Null or empty input returns at once, with no database access and no completion log.
            if (string.IsNullOrEmpty(dataString))
            {
                return;
            }
            List<SettingParam> list = JsonHelper.FromJson<List<SettingParam>>(dataString); //人员参数数据
            if (list == null || list.Count == 0)
            {
                return;
            }
            // All parameters are loaded before the loop, so each incoming key is matched against
            // this list rather than queried one at a time.
            List<emp_basic_parameter> listEmpParam = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetjccsModelList("");//员工基础参数
            if (listEmpParam == null)
            {
                listEmpParam = new List<emp_basic_parameter>();
            }
            emp_basic_parameter empParam = null;
            foreach (SettingParam param in list)
            {
                if (string.IsNullOrEmpty(param.paramKey))
                {
                    continue;
                }
                // Only parameters that already exist locally are updated; an unknown key is
                // skipped and never inserted. If the local list holds the same key twice, only the
                // first match is written.
                empParam = listEmpParam.FirstOrDefault(m => m.v_key == param.paramKey);
                if (empParam == null)
                {
                    continue;
                }
                // The key is already equal here because the match was made on it, so only the
                // value and version really change.
                empParam.v_key = param.paramKey;
                empParam.v_value = param.paramValue;
                // The version string is converted with ToInt, passing 0 as the fallback argument.
                empParam.i_version = param.version.ToInt(0);
                GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.Updatejccs(empParam);
            }

            // This line is written whenever the list was non-empty, even if no key matched and
            // nothing was updated.
            LogManager.WriteLog(LogFile.GotScsynInfo, "[GotScsyn]: 同步状态【完成员工参数同步】");

        }


        /// <summary>
        /// 同步人员基本资料
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResultEmpInfo(string dataString)
        {
            if (string.IsNullOrEmpty(dataString))
            {
                return;
            }

            List<EmpInfoParam> empList = JsonHelper.FromJson<List<EmpInfoParam>>(dataString); //人员基本资料
            if (empList == null || empList.Count == 0)
            {
                return;
            }

            // The staff, department and duty lists are each loaded once, and every incoming entry
            // is resolved against these copies.
            List<emp_staff_info> empInfoList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetAllEmployeeInfoModelLists(0);//员工列表
            if (empInfoList == null)
            {
                empInfoList = new List<emp_staff_info>();
            }
            List<base_department_info> listDept = GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.GetAllDepartmentModelList();//部门列表
            if (listDept == null)
            {
                listDept = new List<base_department_info>();
            }
            List<base_duty_info> listDuty =GarviTro.BLL.BaseDataManagement.DutyManager.Instance.GetDutyInfoModelList();
            if (listDuty == null)
            {
                listDuty = new List<base_duty_info>();
            }

            foreach (EmpInfoParam empInParam in empList)
            {
                // The department and the duty must both resolve by number. Otherwise the whole
                // entry is skipped, so a staff record is never written with an unresolved
                // department or duty.
                base_department_info deptInfo = listDept.FirstOrDefault(m => m.v_no == empInParam.departmentNo);
                if(deptInfo == null)
                {
                    continue;
                }

                base_duty_info dutyInfo = listDuty.FirstOrDefault(m => m.v_no == empInParam.dutyNo);
                if (dutyInfo == null)
                {
                    continue;
                }

                // An entry whose employee number is not found gets a fresh record. The null time
                // fields and i_status 1 are set only here, so existing records keep their own
                // values for these fields.
                emp_staff_info empInfo = empInfoList.FirstOrDefault(m => m.v_no == empInParam.no);
                if (empInfo == null)
                {
                    empInfo = new emp_staff_info();
                    // New records are not added to empInfoList, so two entries with the same
                    // number in one batch both take the insert path.
                    empInfo.t_qj_js_time = MakeDateTimeNull();
                    empInfo.t_qj_ks_time = MakeDateTimeNull();
                    empInfo.t_sb_time = MakeDateTimeNull();
                    empInfo.t_xb_time = MakeDateTimeNull();
                    empInfo.t_xx_time = MakeDateTimeNull();
                    empInfo.i_status = 1;
                }

                // Every synced field overwrites the local value, including empty strings sent by
                // the source.
                empInfo.v_no = empInParam.no;
                empInfo.v_name = empInParam.name;
                empInfo.i_gender = empInParam.sex.ToInt(0);
                empInfo.i_state_type = empInParam.stateType.ToInt(0);
                // Birth and entry dates pass through MakeDateTimeNullForDB before they are stored.
                empInfo.t_datetime_birth = MakeDateTimeNullForDB(empInParam.datetimeBirth);
                empInfo.v_mobile_telephone = empInParam.mobileTelephone;
                empInfo.v_id_number = empInParam.idNumber;
                empInfo.v_job_card = empInParam.jobCard;
                empInfo.v_dwell_address = empInParam.dwellAddress;
                empInfo.t_datetime_entry = MakeDateTimeNullForDB(empInParam.datetimeEntry);
                
                //部门
                empInfo.i_department_pk = deptInfo.pk;
                empInfo.v_department_name = deptInfo.v_name;

                //职务
                empInfo.i_duty_pk = dutyInfo.pk;
                empInfo.v_duty_name = dutyInfo.v_name;

                // Base pay comes as a string and is converted with ConvertStringToDecimal.
                empInfo.f_base_pay = empInParam.basePay.ConvertStringToDecimal();
                empInfo.i_version = empInParam.version.ToInt(0);

                empInfo.i_bz_flag = empInParam.bzFlag.ToInt(0);
                empInfo.i_js_flag = empInParam.jsFlag.ToInt(0);
                empInfo.i_txy_flag = empInParam.txyFlag.ToInt(0);
                empInfo.i_sort_number = empInParam.sortNumber.ToInt(0);

                empInfo.i_app_enable = empInParam.appEnable.ToInt(0);

                //有缓存先干掉
                try
                {
                    // The try/catch swallows any exception from the cache removal, so a cache
                    // problem never stops the record from being written.
                    if (WebSystemStaffAppManager.m_empInfoDic.ContainsKey(empInParam.no))
                    {
                        WebSystemStaffAppManager.m_empInfoDic.Remove(empInParam.no);
                    }
                }
                catch
                {

                }


                // A pk above 0 means the record came from the local list, so it is updated. A
                // record created above takes the insert branch instead.
                if (empInfo.pk > 0)
                        {
                            string strLog = string.Format("[GotScsynInfo]: 修改员工【工号{0}，姓名：{1}】信息同步到本地", empInfo.pk, empInfo.v_name);
                            LogManager.WriteLog(LogFile.System, strLog);

                            GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.UpdateEmployeeInfo(empInfo);
                        }
                        else
                        {
                            string strLog = string.Format("[GotScsynInfo]: 新员工【工号{0}，姓名：{1}】信息同步到本地", empInfo.pk, empInfo.v_name);
                            LogManager.WriteLog(LogFile.System, strLog);

                            GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.AddEmployeeInfo(empInfo);
                        }
            }
        }

        /// <summary>
        /// 同步人员其它薪资
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void parseUpdateDataResultOtherSalary(string dataString)
        {
            // Null or empty input returns without touching the database.
            if (string.IsNullOrEmpty(dataString))
            {
                return;
            }

            List<EmpOtherSalary> otherSalaries = JsonHelper.FromJson<List<EmpOtherSalary>>(dataString); //人员其它薪资
            if (otherSalaries == null || otherSalaries.Count == 0)
            {
                return;
            }

            emp_staff_info info = null;
            List<emp_staff_info> empInfoList = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetAllEmployeeInfoModelLists(0);//员工列表
            if (empInfoList == null)
            {
                empInfoList = new List<emp_staff_info>();
            }
            List<emp_salary_money> listSalaryMoney = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetSalaryMoneyModelList();//其它收益列表
            if (listSalaryMoney == null)
            {
                listSalaryMoney = new List<emp_salary_money>();
            }

            DateTime? currTime = MakeDateTimeNull();

            emp_salary_money info2 = null;
            foreach (EmpOtherSalary parseInfo in otherSalaries)
            {
                // An employee number with no local staff record causes the salary entry to be
                // dropped, so staff data must already be synced for its salaries to be kept.
                info = empInfoList.FirstOrDefault(m => m.v_no == parseInfo.empNo);
                if (info == null)
                {
                    continue;
                }

                // The year string is turned into a date, and that date plus the staff pk together
                // identify one salary row.
                currTime = MakeDateTimeNullForDB(parseInfo.year);
                // The lifted == on DateTime? matches only identical values, with two nulls
                // counting as equal. Inserted rows are not appended to listSalaryMoney, so
                // repeated staff/date pairs in one batch each insert a new row.
                info2 = listSalaryMoney.FirstOrDefault(m => m.i_staff_pk == info.pk && m.t_create_time == currTime);
                if (info2 == null)
                {
                    info2 = new emp_salary_money();
                }
                info2.i_staff_pk = info.pk;
                info2.i_staff_pk = info.pk;
                info2.t_create_time = currTime;
                info2.i_version = parseInfo.version.ToInt(0);
                info2.f_else_money = parseInfo.money.ConvertStringToDecimal();
                info2.i_web_id = parseInfo.webId.ToInt(0);
                // The update branch logs after the write. The insert branch logs before the write,
                // so its log line appears even if AddSalaryMoney then fails.
                if (info2.pk > 0)
                {
                    GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.UpdateSalaryMoney(info2);
                    string strLog = string.Format("[GotScsynInfo]: 同步员工【ID：{0},姓名：{1},收益:{2},{3}】", info.pk, info.v_name, info2.t_create_time, info2.f_else_money);
                    LogManager.WriteLog(LogFile.GotScsynInfo, strLog);
                }
                else
                {
                    string strLog = string.Format("[GotScsynInfo]: 同步员工【ID：{0},姓名：{1},收益:{2},{3}】", info.pk, info.v_name, info2.t_create_time, info2.f_else_money);
                    LogManager.WriteLog(LogFile.GotScsynInfo, strLog);
                    GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.AddSalaryMoney(info2);
                }
            }
        }
    }
}
