/*
 * Works out which employee-related records must be fetched again from the server, by comparing the
 * server's JSON list of keys and versions against local records from EmployeeManager. Each public
 * parser returns two groups of server keys: those whose server version is higher than the local
 * one, then those with no local record at all. The employee parser also finds local staff that the
 * server no longer lists and hands them to DeleteStaffByVersion. That method deletes them, removes
 * their member lists and writes a system log entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using QuaviNex.Common;
using GarviTro.BLL.EmployeeManagement;
using ObleTra.Common;
using ObleTra.ParamManager.ResultParam;

namespace ObleTra.Modules
{
    /// <summary>
    /// 员工数据处理
    /// </summary>
    public partial class EmpDataManager
    {
        /// <summary>
        /// 更新员工属性结果集解析
        /// </summary>
        /// <param name="dataString"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> parseUpdateDataVersionEmpParamsResult(string dataString)
        {
            List<string> r = new List<string>();
            if (dataString == null)
            {
                return r;
            }

            List<VersionParam> serverParams = JsonHelper.FromJson<List<VersionParam>>(dataString);

            // A null or empty parse result returns the empty list before any local data is read.
            if (serverParams == null || serverParams.Count == 0)
            {
                return r;
            }
            // Only local parameters of the commission-level type are compared, so a server key
            // held locally under another parameter type is reported as new.
            var localParams = EmployeeManager.Instance.GetjccsModelList(Define.EMP_TYPE_COMMISSION_LEVEL);
            if (localParams == null)
            {
                localParams = new List<GarviTro.emp_basic_parameter>();
            }

            // Inner join on key, kept only when the server version parsed with ToInt(0) exceeds
            // the local one, with a null local version counted as 0. For example, server "5"
            // against local 3 is kept, and server "3" against local 3 is not. A key duplicated on
            // either side can appear more than once here.
            var outdatedKeys = (from c1 in serverParams
                         join c2 in localParams on c1.paramKey equals c2.v_key
                         where c1.version.ToInt(0) > (c2.i_version ?? 0)
                         select c1.paramKey).ToList();

            // Except returns distinct server keys that have no local match, so this list never
            // shares a key with outdatedKeys.
            var newKeys = (from c3 in serverParams
                         select c3.paramKey).Except(from c4 in localParams select c4.v_key).ToList();


            // Outdated keys come first and new keys after them, in one list.
            r.AddRange(outdatedKeys);
            r.AddRange(newKeys);
            return r;
        }

        /// <summary>
        /// 更新员工结果集解析
        /// </summary>
        /// <param name="dataString"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> parseUpdateDataVersionEmpInfoResult(string dataString)
        {
            // Loaded before the input checks because every exit path, including null or empty
            // server data, passes local records to DeleteStaffByVersion.
            var localStaff = EmployeeManager.Instance.GetEmployeeInfoListWebVersion();
            List<string> r = new List<string>();

            // With no server data, every local record loaded above goes to DeleteStaffByVersion, and all of
            // them except those with version 0 are removed.
            if (dataString == null)
            {
                DeleteStaffByVersion(localStaff);

                return r;
            }

            List<VersionParam> serverStaff = JsonHelper.FromJson<List<VersionParam>>(dataString);

            if (serverStaff == null || serverStaff.Count == 0)
            {
                DeleteStaffByVersion(localStaff);
                return r;
            }

            if (localStaff == null)
            {
                localStaff = new List<GarviTro.emp_staff_info>();
            }

            // Same version rule as the parameter parser, matched on staff number instead of key.
            var outdatedNos = (from c1 in serverStaff
                         join c2 in localStaff on c1.no equals c2.v_no
                         where c1.version.ToInt(0) > (c2.i_version ?? 0)
                         select c1.no).ToList();

            var newNos = (from c3 in serverStaff
                         select c3.no).Except(from c4 in localStaff select c4.v_no).ToList();

            // Local staff numbers absent from the server list; on this path only these records can
            // be deleted.
            var droppedNos = (from c5 in localStaff select c5.v_no).Except(from c6 in serverStaff select c6.no).ToList();
            // localStaff is narrowed only after outdatedNos and newNos are built, since both need the full
            // local list.
            localStaff = localStaff.Where(m => droppedNos.Contains(m.v_no)).ToList();
            r.AddRange(outdatedNos);
            r.AddRange(newNos);

            // Example: local A(v1), B(v0), C(null) against server A "2", D "1" gives outdated [A],
            // new [D] and dropped [B, C]. B is then skipped for version 0, C is deleted, and the
            // method returns [A, D].
            DeleteStaffByVersion(localStaff);
            return r;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DeleteStaffByVersion(List<GarviTro.emp_staff_info> sus)
        {
            // The early paths may pass localStaff as null, and this check covers that.
            if (sus == null || sus.Count == 0)
            {
                return;
            }

            foreach (var emp in sus)
            {
                // Only an exact 0 is kept, so a record with a null version is still deleted.
                if (emp.i_version == 0)
                {
                    continue;
                }
                // Member lists are cleared and the log entry is written only when the employee
                // delete reports success. A failed delete is passed over silently and the loop
                // goes on.
                if (EmployeeManager.Instance.DeleteEmployeeInfo(emp.pk))
                {
                    EmployeeManager.Instance.DeleteEmpMemberModelLists(emp.pk);
                    var strExtend = string.Format(Define.moduleEmployee_result_deleteEmp_strExtend, emp.v_name, emp.v_no);

                    SystemLogger.InsertLoggerToSystem(Define.logMessageHead_employee, strExtend, 0);
                }
            }
        }

        /// <summary>
        /// 更新其他薪酬结果集解析
        /// </summary>
        /// <param name="dataString"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> parseUpdateDataVersionOtherSalaryResult(string dataString)
        {
            List<string> r = new List<string>();
            if (dataString == null)
            {
                return r;
            }

            List<VersionParam> serverSalaries = JsonHelper.FromJson<List<VersionParam>>(dataString);

            if (serverSalaries == null || serverSalaries.Count == 0)
            {
                return r;
            }
            var localSalaries = EmployeeManager.Instance.GetSalaryMoneyModelList();
            if (localSalaries == null)
            {
                localSalaries = new List<GarviTro.emp_salary_money>();
            }

            // Server webId strings are matched against the text form of the local i_web_id, so the
            // two must agree as strings, not as numbers.
            var outdatedIds = (from c1 in serverSalaries
                         join c2 in localSalaries on c1.webId equals Convert.ToString(c2.i_web_id)
                         where c1.version.ToInt(0) > (c2.i_version ?? 0)
                         select c1.webId).ToList();

            var newIds = (from c3 in serverSalaries
                         select c3.webId).Except(from c4 in localSalaries select Convert.ToString(c4.i_web_id)).ToList();


            r.AddRange(outdatedIds);
            r.AddRange(newIds);
            return r;
        }

        /// <summary>
        ///更新服务提成结果集解析
        /// </summary>
        /// <param name="dataString"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> parseUpdateDataVersionServiceCommissionResult(string dataString)
        {
            List<string> r = new List<string>();
            if (dataString == null)
            {
                return r;
            }

            List<VersionParam> serverCommissions = JsonHelper.FromJson<List<VersionParam>>(dataString);

            if (serverCommissions == null || serverCommissions.Count == 0)
            {
                return r;
            }
            // Only push-money records in Item mode are compared.
            var localCommissions = EmployeeManager.Instance.GetItemPushMoneyListWebVersion((int)Define.emp_goods_push_mode.Item);
            if (localCommissions == null || localCommissions.Count == 0)
            {
                localCommissions = new List<GarviTro.emp_goods_push_money>();
            }

            // Same outdated and new rules as the other-salary parser, applied to service
            // commissions.
            var outdatedIds = (from c1 in serverCommissions
                         join c2 in localCommissions on c1.webId equals Convert.ToString(c2.i_web_id)
                         where c1.version.ToInt(0) > (c2.i_version ?? 0)
                         select c1.webId).ToList();

            var newIds = (from c3 in serverCommissions
                         select c3.webId).Except(from c4 in localCommissions select Convert.ToString(c4.i_web_id)).ToList();


            r.AddRange(outdatedIds);
            r.AddRange(newIds);
            return r;
        }
    }
}
