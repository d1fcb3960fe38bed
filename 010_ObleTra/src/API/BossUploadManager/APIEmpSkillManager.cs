/*
 * Tracks, per employee, an MD5 fingerprint of the JSON list of service ids assigned to them, and
 * adds an upload record of type 168 when that fingerprint differs from the stored one.
 * InitLastStaffSkillList fills the shared static empList from the saved JSON file, or builds it
 * from current assignments when the file text is empty. UpdateEmpSkill then compares current
 * assignments against empList: it adds new employees, refreshes changed fingerprints and drops
 * employees no longer listed. It then writes empList back through SaveSkillListToFile. The file
 * carries fingerprints across restarts, and empList is state shared and mutated by both public
 * methods.
 */
using System;
using System.Data;
using System.Text;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;
using QuaviNex.Log;
using QuaviNex.Common;
using ObleTra.Common;
using GarviTro;
using GarviTro.BLL.WebUploadRecordManagement;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.BaseDataManagement;

namespace ObleTra.API.BossUploadManager
{
    public class APIEmpSkillManager
    {

        /// <summary>
        /// Stored fingerprints keyed by empNo; filled by InitLastStaffSkillList, updated and pruned
        /// by UpdateEmpSkill, and serialized whole to SkillTest.json.
        /// </summary>
        public static List<EmpSkillResultParam> empList = new List<EmpSkillResultParam>();
        /// <summary>
        /// Snapshot of employees taken at the start of each UpdateEmpSkill call; the pruning pass
        /// uses it to find empList entries with no matching employee.
        /// </summary>
        public static List<emp_staff_info> CurrenetEmpList = new List<emp_staff_info>();

        /// <summary>
        /// Being async void, callers cannot await it or observe its exceptions. If empList was not
        /// seeded by InitLastStaffSkillList first, every employee takes the new-employee branch
        /// below.
        /// </summary>
        public static async void UpdateEmpSkill()
        {
            CurrenetEmpList = EmployeeManager.Instance.GetEmployeeInfoModelList();
            if (CurrenetEmpList != null && CurrenetEmpList.Count != 0)
            {
                List<base_attendance_staff_server> allServerList = AttendanceShiftManager.Instance.GetServerItems();
                foreach (var emp in CurrenetEmpList)
                {
                    try
                    {
                        EmpSkillResultParam empSkillResult = null;
                        if (empList != null && empList.Count > 0)
                        {
                            // Matches on employee number only; the first entry with that empNo is
                            // used.
                            empSkillResult = empList.FirstOrDefault(o => o.empNo == emp.v_no);
                        }
                        web_sjscjl webSjscjl = null;
                        // An employee with no stored fingerprint gets a record and a fresh
                        // fingerprint. The continue inside the try also skips the Task.Delay
                        // below.
                        if (empSkillResult == null)
                        {
                            webSjscjl = new web_sjscjl();
                            webSjscjl.i_status = 0;
                            webSjscjl.v_info = emp.v_no;
                            webSjscjl.i_type = 168;
                            webSjscjl.t_create_time = DateTime.Now;
                            WebUploadRecordManager.Instance.AddWebSjscjl(webSjscjl);

                            EmpSkillResultParam newSkillResult = new EmpSkillResultParam();
                            newSkillResult.empNo = emp.v_no;
                            List<base_attendance_staff_server> newServerList = allServerList.Where(o => o.i_staff_pk == emp.pk).ToList();
                            if (newServerList == null)
                            {
                                newServerList = new List<base_attendance_staff_server>();
                            }
                            // Fingerprint input example: server pks 3 and 7 become ["3","7"],
                            // which is serialized to JSON and hashed. Ids keep the order of
                            // allServerList, so the same set returned in another order hashes
                            // differently.
                            var newServerIds = newServerList.Select(o => o.i_server_pk.ToString()).ToList();
                            newSkillResult.projectList = ParamsSignUtil.MD5ToString(JsonHelper.ToJson(newServerIds));
                            empList.Add(newSkillResult);
                            continue;
                        }

                        List<base_attendance_staff_server> empServerList = null;
                        empServerList = allServerList.Where(o => o.i_staff_pk == emp.pk).ToList();
                        if (empServerList == null)
                        {
                            empServerList = new List<base_attendance_staff_server>();
                        }
                        var serverIds = empServerList.Select(o => o.i_server_pk.ToString()).ToList();

                        string serverIdsStr = JsonHelper.ToJson(serverIds);
                        string md5Value = ParamsSignUtil.MD5ToString(serverIdsStr);
                        // An unchanged fingerprint means no record. As with the branch above,
                        // continue skips the delay, so the delay only follows changed or failed
                        // employees.
                        if (md5Value == empSkillResult.projectList)
                        {
                            continue;
                        }

                        webSjscjl = new web_sjscjl();
                        webSjscjl.i_status = 0;
                        webSjscjl.v_info = emp.v_no;
                        webSjscjl.i_type = 168;
                        webSjscjl.t_create_time = DateTime.Now;
                        // Existing type-168 records for this employee number are removed before
                        // the new one is added. The new-employee branch above adds without
                        // removing.
                        WebUploadRecordManager.Instance.DeleteWebSjscjlByType(168, webSjscjl.v_info);
                        WebUploadRecordManager.Instance.AddWebSjscjl(webSjscjl);
                        // Storing the new fingerprint keeps the next call from queuing the same
                        // change again.
                        empSkillResult.projectList = md5Value;
                    }
                    catch
                    {
                        // A failure leaves this employee's stored fingerprint untouched, so the
                        // change is detected again on the next call.
                        continue;
                    }
                    await Task.Delay(10);
                }

                // Stale entries are collected first and removed in a second loop, because removing
                // from empList while enumerating it would throw.
                List<EmpSkillResultParam> empSkillList = new List<EmpSkillResultParam>();

                foreach (var item in empList)
                {
                    try
                    {
                        var empInfo = CurrenetEmpList.FirstOrDefault(o => o.v_no == item.empNo);
                        if (empInfo == null)
                        {
                            empSkillList.Add(item);
                        }
                    }
                    catch
                    {

                    }

                }
                foreach (var item in empSkillList)
                {
                    try
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        var inempInfo = empList.FirstOrDefault(o => o.empNo == item.empNo);
                        if (inempInfo != null)
                        {
                            // item came from empList itself, so Remove finds and removes that same
                            // entry.
                            empList.Remove(item);
                        }
                    }
                    catch
                    {

                    }

                }

                Thread.Sleep(1000);
                // Saved only after pruning, so the file holds just employees from the current
                // snapshot.
                SaveSkillListToFile();
            }
        }

        private static void SaveSkillListToFile()
        {
            try
            {
                // Same directory and file name that InitLastStaffSkillList reads, so the saved
                // list becomes the next start's baseline.
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SkillTest");

                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                path = Path.Combine(path, "SkillTest.json");

                string json = JsonHelper.ToJson(empList);

                // Overwrites the whole file each time. A write failure is only logged, and empList
                // in memory stays as it is.
                System.IO.File.WriteAllText(path, json, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebugLog(typeof(APIEmpSkillManager), "本地写入文件异常:" + ex.Message);
            }

        }



        /// <summary>
        /// Seeds empList and queues records for employees whose assignments changed since the file
        /// was written. Nothing is loaded when there are no current employees.
        /// </summary>
        public static void InitLastStaffSkillList()
        {

            List<emp_staff_info> currenetEmpList = EmployeeManager.Instance.GetEmployeeInfoModelList();

            if (currenetEmpList == null || currenetEmpList.Count == 0)
            {
                return;
            }

            string txt = "";
            string dirPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SkillTest");
            if (!Directory.Exists(dirPath))
                Directory.CreateDirectory(dirPath);
            string path = Path.Combine(dirPath, "SkillTest.json");

            string fileTxt = "";
            try
            {
                // A missing or unreadable file leaves fileTxt empty, which triggers the rebuild
                // from current data below.
                fileTxt = System.IO.File.ReadAllText(path);
            }
            catch
            {
            }

            List<base_attendance_staff_server> allServerList = AttendanceShiftManager.Instance.GetServerItems();
            if (allServerList == null)
            {
                allServerList = new List<base_attendance_staff_server>();
            }

            // With no saved text, the baseline is built from current assignments. Employees with
            // assignments therefore compare equal in the loop below and get no record on this run.
            if (string.IsNullOrEmpty(fileTxt))
            {
                List<Dictionary<string, object>> skillList = new List<Dictionary<string, object>>();
                foreach (var emp in currenetEmpList)
                {
                    Dictionary<string, object> skill = new Dictionary<string, object>();
                    // nameof keys match EmpSkillResultParam's property names, so this dictionary
                    // list deserializes into that type further down.
                    skill.Add(nameof(EmpSkillResultParam.empNo), emp.v_no);
                    List<base_attendance_staff_server> empServerList = allServerList.Where(o => o.i_staff_pk == emp.pk).ToList();
                    if (empServerList == null)
                    {
                        empServerList = new List<base_attendance_staff_server>();
                    }
                    var serverIds = empServerList.Select(o => o.i_server_pk.ToString()).ToList();
                    skill.Add(nameof(EmpSkillResultParam.projectList), ParamsSignUtil.MD5ToString(JsonHelper.ToJson(serverIds)));
                    skillList.Add(skill);
                }
                txt = JsonHelper.ToJson(skillList);
            }
            else
            {
                txt = fileTxt;
            }

            if (string.IsNullOrEmpty(txt))
            {
                return;
            }

            List<EmpSkillResultParam> lastSkillList = null;
            try
            {
                // Unparsable text leaves lastSkillList null, and the method returns without
                // loading anything.
                lastSkillList = JsonHelper.FromJson<List<EmpSkillResultParam>>(txt);
            }
            catch
            {
            }
            if (lastSkillList == null || lastSkillList.Count == 0)
            {
                return;
            }

            foreach (var empSkillResult in lastSkillList)
            {
                // Stored entries for employees who no longer exist are neither loaded into empList
                // nor given a record.
                var emp = currenetEmpList.FirstOrDefault(o => o.v_no == empSkillResult.empNo);
                if (emp == null)
                {
                    continue;
                }

                string md5Value = "";
                List<base_attendance_staff_server> empServerList = null;
                empServerList = allServerList.Where(o => o.i_staff_pk == emp.pk).ToList();
                if (empServerList == null)
                {
                    empServerList = new List<base_attendance_staff_server>();
                }
                var serverIds = empServerList.Select(o => o.i_server_pk.ToString()).ToList();
                // With no assigned ids, md5Value stays empty rather than being hashed.
                if (serverIds != null && serverIds.Count > 0)
                {
                    md5Value = ParamsSignUtil.MD5ToString(JsonHelper.ToJson(serverIds));
                }
                // Every entry is loaded into empList; only those whose fingerprint differs from the
                // stored one get an upload record.
                empList.Add(empSkillResult);
                if (md5Value == empSkillResult.projectList)
                {
                    continue;
                }

                web_sjscjl webSjscjl = new web_sjscjl();
                webSjscjl.i_status = 0;
                webSjscjl.v_info = emp.v_no;
                webSjscjl.i_type = 168;
                webSjscjl.t_create_time = DateTime.Now;
                // Unlike UpdateEmpSkill's changed-employee path, earlier type-168 records for this
                // employee are not removed first.
                WebUploadRecordManager.Instance.AddWebSjscjl(webSjscjl);
            }
        }
    }
}
