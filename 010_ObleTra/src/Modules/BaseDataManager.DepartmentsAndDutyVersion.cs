/*
 * Keeps local department and duty records in line with JSON lists received from upstream, matching
 * rows on their number field (v_no against no). Department payloads are applied directly: each
 * entry is updated in place or added, and a separate list of numbers drives deletions. Duty
 * payloads carry only numbers and versions. They are compared with the local web-version duty
 * list, local duties no longer listed are deleted, and the numbers whose details must still be
 * fetched are returned. Every write goes through the DepartmentManager or DutyManager singleton
 * and is paired with a SystemLogger entry.
 */
using System;
using System.Collections.Generic;
using ObleTra.Common;
using ObleTra.ParamManager;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.BaseDataManagement;
using QuaviNex.Common;
using Newtonsoft.Json;
using ObleTra.ParamManager.ResultParam;
using System.Linq;

namespace ObleTra.Modules
{
    /// <summary>
    /// 通过Rabbit消息来源更新/受理数据字典
    /// </summary>
    public partial class BaseDataManager
    {
        /// <summary>
        /// 删除已经更新过的部门信息
        /// </summary>
        /// <param name="o">The object to process.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]private static void DeleteDepartmentByVersion(List<GarviTro.base_department_info> o)
        {
            if (o == null || o.Count == 0)
            {
                return;
            }

            foreach (var department in o)
            {
                // Only rows with a positive i_version are deleted; rows at version zero or below
                // stay in place.
                if (department.i_version > 0)
                {
                    GarviTro.BLL.BaseDataManagement.DepartmentManager.Instance.DeleteDepartment(department.pk);
                    var logStr = string.Format("【{0}】【{1}】{2} {3}", "部门信息", "删除部门信息", department.v_name, department.v_no);
                    SystemLogger.InsertLoggerToSystem("系统管理", logStr);
                }
            }

        }
        /// <summary>
        /// 解析部门信息同步的内容
        /// </summary>
        /// <param name="dataString">数据内容</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public static void parseUpdateDataResultDepartment(string dataString)
        {
            if (!string.IsNullOrEmpty(dataString))
            {
                var depparam = dataString.FromJson<List<ObleTra.API.DataManager.Param.DepartmentParam>>();

                // A null or empty string, or a payload that parses to null or to an empty list,
                // returns without touching stored rows.
                if (depparam == null || depparam.Count == 0)
                {
                    return;
                }

                // The full local list is loaded once and searched in memory for each entry; a null
                // result becomes an empty list, so every entry is then inserted.
                var departmentList = DepartmentManager.Instance.GetAllDepartmentModelList();
                if (departmentList == null)
                {
                    departmentList = new List<base_department_info>();
                }

                foreach (var department in depparam)
                {
                    // The lookup matches the local department number against the upstream one.
                    var existItem = departmentList.FirstOrDefault(m => m.v_no == department.no);

                    // A new row is not appended to departmentList, so two payload entries with the
                    // same number each reach AddDepartment.
                    if (existItem == null)
                    {
                        //新建
                        existItem = new base_department_info();
                        existItem.t_create_time = DateTime.Now;
                    }

                    existItem.v_name = department.name;
                    existItem.v_no = department.no;
                    // int.Parse throws on a missing or non-numeric sortNum or version, which ends
                    // the loop with earlier entries already written.
                    existItem.i_sort_num = int.Parse(department.sortNum);
                    existItem.v_parent_no = department.parentNo;
                    existItem.i_version = int.Parse(department.version);
                    existItem.i_czy_flag = 0;

                    // A pk above zero marks a row loaded from storage; a freshly created row keeps
                    // its default pk and is added instead.
                    if (existItem.pk > 0)
                    {
                        var logStr = string.Format("【{0}】【{1}】{2} {3}", "部门信息", "更新部门信息", existItem.v_name, existItem.v_no);
                        SystemLogger.InsertLoggerToSystem("系统管理", logStr);
                        DepartmentManager.Instance.UpdateDepartment(existItem);
                    }
                    else
                    {
                        var logStr2 = string.Format("【{0}】【{1}】{2} {3}", "部门信息", "新增部门信息", existItem.v_name, existItem.v_no);
                        SystemLogger.InsertLoggerToSystem("系统管理", logStr2);
                        DepartmentManager.Instance.AddDepartment(existItem);
                    }
                }
            }
        }

        /// <summary>
        /// 删除部门信息
        /// </summary>
        /// <param name="dataString">The data string.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public static void deleteDepartment(string dataString)
        {
            // Only the no of each entry is used below; its version is not read.
            var o = dataString.FromJson<List<VersionParam>>();
            if (o == null || o.Count == 0)
            {
                return;
            }

            var departmentList = DepartmentManager.Instance.GetAllDepartmentModelList();
            if (departmentList == null)
            {
                departmentList = new List<base_department_info>();
            }

            foreach (var d in o)
            {
                // The match is on the department number; each matched department is logged
                // before it is deleted.
                var existItem = departmentList.FirstOrDefault(m => m.v_no == d.no);
                // Numbers with no local match are skipped without logging.
                if (existItem != null)
                {
                    var logStr = string.Format("【{0}】【{1}】{2} {3}", "部门信息", "删除部门信息", existItem.v_name, existItem.v_no);
                    SystemLogger.InsertLoggerToSystem("系统管理", logStr);
                    DepartmentManager.Instance.DeleteDepartment(existItem.pk);
                }
            }
        }

        /// <summary>
        /// 解析执法信息同步的内容
        /// </summary>
        /// <param name="dataString">数据内容</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public static List<string> parseUpdateDataVersionDutyResult(string dataString)
        {
            var ret = new List<string>();
            // The local list is read before the payload is checked because a null string or empty
            // list means nothing is listed upstream, so every versioned local duty is deleted.
            var oldDutyList = DutyManager.Instance.GetDutyInfoListWebVersion();

            if (dataString == null)
            {
                DeleteDutyByVersion(oldDutyList);
                return ret;
            }

            var jsonObj = dataString.FromJson<List<VersionParam>>();
            if (jsonObj == null || jsonObj.Count == 0)
            {
                DeleteDutyByVersion(oldDutyList);
                return ret;
            }

            if (oldDutyList == null)
            {
                oldDutyList = new List<GarviTro.base_duty_info>();
            }

            // Numbers on both sides whose versions differ as text, with the local int converted to
            // a string first; upstream A v2, B v1, C v1 against local A v1, B v1, D v3 yields A.
            var oldIdList = (from n in jsonObj
                             join v in oldDutyList on n.no equals v.v_no
                             where n.version != v.i_version.ConvertTo<string>(string.Empty)
                             select n.no).ToList();

            // Upstream numbers with no local row; in the same example this yields C.
            var newIdList = (from n in jsonObj select n.no).Except(from v in oldDutyList select v.v_no).ToList();

            var deleteDepart = from n in jsonObj
                               select n.no;

            // Local rows whose number is absent from the upstream list were dropped upstream and
            // are the delete candidates.
            var deleteList = (from deleteold in oldDutyList select deleteold.v_no).Except(deleteDepart).ToList();

            // oldDutyList is narrowed to the rows to delete, so in the example only D remains, and
            // the returned list is A then C.
            oldDutyList = oldDutyList.Where(p => deleteList.Contains(p.v_no)).ToList();
            ret.AddRange(oldIdList);
            ret.AddRange(newIdList);

            DeleteDutyByVersion(oldDutyList);

            return ret;
        }

        /// <summary>
        /// 根据版本信息，判断是否更新，如果没有更新，则进行数据删除
        /// </summary>
        /// <param name="o">The object to process.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]private static void DeleteDutyByVersion(List<base_duty_info> o)
        {
            if (o == null || o.Count == 0)
            {
                return;
            }

            foreach (var duty in o)
            {
                // Duties at version zero or below are kept even when missing upstream.
                if (duty.i_version > 0)
                {
                    DutyManager.Instance.DeleteDutyInfo(duty.pk);
                    var logStr = string.Format("【{0}】【{1}】{2} {3}", "部门信息", "删除部门信息", duty.v_name, duty.v_no);
                    SystemLogger.InsertLoggerToSystem("执法记录管理", logStr);
                }
            }
        }
    }
}
