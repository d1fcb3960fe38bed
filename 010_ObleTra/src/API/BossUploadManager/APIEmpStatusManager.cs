/*
 * Keeps an in-memory snapshot of each employee's status fields and today's clock counts, and adds
 * an upload record (type 146, status 0, info = employee pk) whenever an employee's snapshot is new
 * or has changed. InitLastStaffList seeds the snapshot from saveFileTemp/Manager.json, or from
 * freshly built data when that file is empty or unreadable, and keeps only employees still
 * returned by EmployeeManager. UpdateEmpStatus then reloads employees, today's serve items, shift
 * assignments and the server work list, compares each employee with the snapshot, and refreshes
 * and saves it. GetEmpBellList builds the eight-key dictionary that both paths store and compare.
 * The shared state is the two static lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using GarviTro;
using ObleTra.API.BossUploadManager.EmpStatusParam;
using ObleTra.Common;
using QuaviNex.Common;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.WebUploadRecordManagement;

namespace ObleTra.API.BossUploadManager
{
    /// <summary>
    /// All members are static, so one snapshot is shared by every caller in the process, and calls
    /// that overlap act on the same lists.
    /// </summary>
    public class APIEmpStatusManager
    {


        /// <summary>
        /// 员工类型 跟新人员员工状态类
        /// </summary>
        public static List<EmpStatusResultParam> empDicList;

        /// <summary>
        /// 最新员工
        /// </summary>
        public static List<emp_staff_info> CurrenetStaffList;


        /// <summary>
        /// Starts both lists empty so InitLastStaffList and UpdateEmpStatus can add to empDicList
        /// without checking for null first.
        /// </summary>
        static APIEmpStatusManager()
        {
            empDicList = new List<EmpStatusResultParam>();
            CurrenetStaffList = new List<emp_staff_info>();
        }



        /// <summary>
        /// Refreshes the snapshot and saves it to Manager.json. An employee with no snapshot entry
        /// gets a new entry and an upload record. An existing entry gets a record and is updated
        /// only when at least one compared field differs. An empty or null employee list returns
        /// before any file write, so the saved file keeps its previous contents.
        /// </summary>
        public static void UpdateEmpStatus()
        {
            // Replaces the shared current-staff list on every call; an early return below still
            // leaves this new value in place.
            CurrenetStaffList = ((EmployeeManager)EmployeeManager.Instance).GetEmployeeInfoModelList();
            if (CurrenetStaffList == null) return;
            if (CurrenetStaffList.Count == 0) return;

            // Builds the range 00:00:00 to 23:59:59 of the current local day, so the clock counts
            // cover only today's serve items.
            var startTime = DateTime.Now;
            startTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, 0, 0, 0);

            var endTime = DateTime.Now;
            endTime = new DateTime(endTime.Year, endTime.Month, endTime.Day, 23, 59, 59);

            // A null result is treated as no serve items, which makes every clock count 0 instead
            // of failing in GetEmpBellList.
            var empServeItemList = ((EmployeeManager)EmployeeManager.Instance).getEmpServeItemList(0, startTime, endTime);
            if (empServeItemList == null) empServeItemList = new List<emp_serve_item>();

            //考勤班组
            var bcList = ((AttendanceShiftManager)AttendanceShiftManager.Instance).GetAllAttendanceModelList();
            if (bcList == null) bcList = new List<base_attendance_shift_user>();

            // Reduces the whole server work list to one MD5 string, so any change to it marks
            // every employee as changed. When the list is null or empty the string stays "", which
            // still compares equal to a stored "".
            var empBellList = "";
            var serverlist = ((AttendanceShiftManager)AttendanceShiftManager.Instance).GetServerWorkModelList();
            if (serverlist != null && serverlist.Count > 0)
            {
                empBellList = ParamsSignUtil.MD5ToString(JsonHelper.ToJson(serverlist));
            }

            // Each employee takes one of two paths: first seen, or compared against the stored
            // entry.
            foreach (var staff in CurrenetStaffList)
            {
                EmpStatusResultParam empDic = null;
                if (empDicList != null && empDicList.Count > 0)
                {
                    // Matches on pk, and FirstOrDefault returns the first entry for that pk if
                    // there is more than one.
                    empDic = empDicList.FirstOrDefault(o => o.pk == staff.pk);
                }

                if (empDic == null)
                {
                    var newEmp = new EmpStatusResultParam();
                    newEmp.pk = staff.pk;
                    newEmp.updateEmpStatus = new empStatus();
                    newEmp.updateEmpStatus.attendanceStatus = staff.i_status.ToString();
                    newEmp.updateEmpStatus.serveState = staff.i_serve_state.ToString();
                    newEmp.updateEmpStatus.status = staff.i_type.ToString();
                    newEmp.updateEmpStatus.prestoreItemKey = staff.v_prestore_item_key;
                    newEmp.updateEmpStatus.aloneTime = staff.t_alone_time.HasValue ? HttpRequestManager.DateTimeToLongTimeStamp(staff.t_alone_time.Value) : "";

                    // An employee with no shift row gets a default row, so GetEmpBellList still
                    // has values for keys "6" and "7".
                    var newAtt = bcList.FirstOrDefault(o => o.i_staff_pk == staff.pk);
                    if (newAtt == null)
                    {
                        newAtt = new base_attendance_shift_user();
                    }
                    var newBellDic = GetEmpBellList(empServeItemList, staff, newAtt);

                    newEmp.schedulingMethodList = new schedulingMethod();
                    // The dictionary holds boxed ints for keys "0" to "5", so an int count of 3
                    // becomes the string "3" here.
                    newEmp.schedulingMethodList.clockNumber = newBellDic["0"].ToString();
                    newEmp.schedulingMethodList.oclockNumber = newBellDic["1"].ToString();
                    newEmp.schedulingMethodList.selectClockNumber = newBellDic["2"].ToString();
                    newEmp.schedulingMethodList.callClockNumber = newBellDic["3"].ToString();
                    newEmp.schedulingMethodList.jiaClockNumber = newBellDic["4"].ToString();
                    newEmp.schedulingMethodList.overtimeNumber = newBellDic["5"].ToString();
                    newEmp.schedulingMethodList.bcNo = newBellDic["6"].ToString();
                    newEmp.schedulingMethodList.bcName = newBellDic["7"].ToString();
                    newEmp.empBellList = empBellList;
                    // A new entry is added and recorded without any comparison, so on the first
                    // run with an empty snapshot every employee produces one upload record.
                    empDicList.Add(newEmp);

                    var newRecord = new web_sjscjl();
                    newRecord.i_status = 0;
                    newRecord.v_info = staff.pk.ToString();
                    newRecord.i_type = 146;
                    newRecord.t_create_time = DateTime.Now;
                    ((WebUploadRecordManager)WebUploadRecordManager.Instance).AddWebSjscjl(newRecord);
                    continue;
                }

                // The changed-entry path uses the same shift lookup and default as the new-entry
                // path, so both store values in one format.
                var att = bcList.FirstOrDefault(o => o.i_staff_pk == staff.pk);
                if (att == null)
                {
                    att = new base_attendance_shift_user();
                }
                var bellDic = GetEmpBellList(empServeItemList, staff, att);

                // Converts an unset alone time to "". Two unset values therefore compare equal,
                // while a value that is set and then cleared counts as a change.
                var aloneTime = staff.t_alone_time.HasValue ? HttpRequestManager.DateTimeToLongTimeStamp(staff.t_alone_time.Value) : "";

                // Compares the stored strings with today's values converted to strings the same
                // way they were stored. Any difference, such as a clock count going from "2" to
                // "3", adds a record and refreshes the entry below.
                bool isSame = empDic.updateEmpStatus.serveState.ToString() == staff.i_serve_state.ToString()
                    && empDic.updateEmpStatus.status.ToString() == staff.i_type.ToString()
                    && empDic.updateEmpStatus.attendanceStatus == staff.i_status.ToString()
                    && empDic.updateEmpStatus.prestoreItemKey == staff.v_prestore_item_key
                    && empDic.schedulingMethodList.clockNumber == bellDic["0"].ToString()
                    && empDic.schedulingMethodList.oclockNumber == bellDic["1"].ToString()
                    && empDic.schedulingMethodList.selectClockNumber == bellDic["2"].ToString()
                    && empDic.schedulingMethodList.callClockNumber == bellDic["3"].ToString()
                    && empDic.schedulingMethodList.jiaClockNumber == bellDic["4"].ToString()
                    && empDic.schedulingMethodList.overtimeNumber == bellDic["5"].ToString()
                    && empDic.schedulingMethodList.bcNo == bellDic["6"].ToString()
                    && empDic.schedulingMethodList.bcName == bellDic["7"].ToString()
                    && empDic.empBellList == empBellList
                    && empDic.updateEmpStatus.aloneTime == aloneTime;
                // When all fields are equal, no record is added and the entry is left unchanged.
                if (isSame) continue;

                var record = new web_sjscjl();
                record.i_status = 0;
                record.v_info = staff.pk.ToString();
                record.i_type = 146;
                record.t_create_time = DateTime.Now;
                ((WebUploadRecordManager)WebUploadRecordManager.Instance).AddWebSjscjl(record);

                // Every compared field is overwritten, so the next call compares against today's
                // values.
                empDic.empBellList = empBellList;
                empDic.updateEmpStatus.serveState = staff.i_serve_state.ToString();
                empDic.updateEmpStatus.status = staff.i_type.ToString();
                empDic.updateEmpStatus.attendanceStatus = staff.i_status.ToString();
                empDic.updateEmpStatus.aloneTime = aloneTime;
                empDic.updateEmpStatus.prestoreItemKey = staff.v_prestore_item_key;
                empDic.schedulingMethodList.clockNumber = bellDic["0"].ToString();
                empDic.schedulingMethodList.oclockNumber = bellDic["1"].ToString();
                empDic.schedulingMethodList.selectClockNumber = bellDic["2"].ToString();
                empDic.schedulingMethodList.callClockNumber = bellDic["3"].ToString();
                empDic.schedulingMethodList.jiaClockNumber = bellDic["4"].ToString();
                empDic.schedulingMethodList.overtimeNumber = bellDic["5"].ToString();
                empDic.schedulingMethodList.bcNo = bellDic["6"].ToString();
                empDic.schedulingMethodList.bcName = bellDic["7"].ToString();
            }

            var removeList = new List<emp_staff_info>();
            foreach (var empDic in empDicList)
            {
                try
                {
                    var staff = CurrenetStaffList.FirstOrDefault(o => o.pk == empDic.pk);
                    if (staff == null)
                    {
                        removeList.Add(staff);
                    }
                }
                catch
                {
                }

            }

            foreach (var staff in removeList)
            {
                try
                {
                    if (staff == null)
                        continue;
                    var empDic = empDicList.FirstOrDefault(o => o.pk == staff.pk);
                    if (empDic != null)
                    {
                        removeList.Remove(staff);
                    }
                }
                catch
                {
                }

            }

            Thread.Sleep(1000);

            // Saves after every call that gets this far, even when no entry changed.
            SaveEmpStatusFile();
        }


        /// <summary>
        /// 保存员工状态数据
        /// </summary>
        static void SaveEmpStatusFile()
        {
            //获取当前程序工作目录 
            var strFilePath = AppDomain.CurrentDomain.BaseDirectory;
            //确定放文件的文件夹路径
            strFilePath = Path.Combine(strFilePath, "saveFileTemp");
            // Creates the saveFileTemp folder under the application base directory on first use so
            // the write below does not fail for a missing directory.
            if (!Directory.Exists(strFilePath))
            {
                Directory.CreateDirectory(strFilePath);
            }
            var fileName = "Manager.json";
            var lastUploadDataFile = Path.Combine(strFilePath, fileName);

            // Serializes the whole snapshot list and replaces the file's previous contents in
            // UTF-8. InitLastStaffList reads the same path back.
            var uploadData = JsonHelper.ToJson(empDicList);
            File.WriteAllText(lastUploadDataFile, uploadData, Encoding.UTF8);
        }



        /// <summary>
        /// 初始化最新数据
        /// </summary>
        public static void InitLastStaffList()
        {
            // Returns without touching the snapshot when there are no employees, so the snapshot
            // stays as the static constructor left it.
            var staffList = ((EmployeeManager)EmployeeManager.Instance).GetEmployeeInfoModelList();
            if (staffList == null) return;
            if (staffList.Count == 0) return;

            var uploadData = "";
            //获取当前程序工作目录 
            var strFilePath = AppDomain.CurrentDomain.BaseDirectory;
            //确定放文件的文件夹路径
            strFilePath = Path.Combine(strFilePath, "saveFileTemp");
            if (!Directory.Exists(strFilePath))
            {
                Directory.CreateDirectory(strFilePath);
            }
            var fileName = "Manager.json";
            var lastUploadDataFile = Path.Combine(strFilePath, fileName);

            //读取上次保存的数据
            var lastUploadData = "";
            // A missing or unreadable file leaves lastUploadData as "", which selects the branch
            // that rebuilds the data from current values.
            try
            {
                lastUploadData = File.ReadAllText(lastUploadDataFile);
            }
            catch { }

            var startTime = DateTime.Now;
            startTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, 0, 0, 0);

            var endTime = DateTime.Now;
            endTime = new DateTime(endTime.Year, endTime.Month, endTime.Day, 23, 59, 59);

            var empServeItemList = ((EmployeeManager)EmployeeManager.Instance).getEmpServeItemList(0, startTime, endTime);
            if (empServeItemList == null) empServeItemList = new List<emp_serve_item>();

            //考勤班组
            var bcList = ((AttendanceShiftManager)AttendanceShiftManager.Instance).GetAllAttendanceModelList();
            if (bcList == null) bcList = new List<base_attendance_shift_user>();

            // Builds a list of dictionaries keyed emp_pk, emp_status, zxsd and gzjzqk from current
            // data. It is turned into JSON and then parsed below as the snapshot type.
            if (string.IsNullOrEmpty(lastUploadData))
            {
                var empPageParamList = new List<Dictionary<string, object>>();
                foreach (var staff in staffList)
                {
                    Dictionary<string, object> empDic = new Dictionary<string, object>();
                    empDic.Add("emp_pk", staff.pk.ToString());

                    Dictionary<string, object> empStatus = new Dictionary<string, object>();
                    empStatus.Add("serve_state", staff.i_serve_state.ToString());
                    empStatus.Add("type", staff.i_type.ToString());
                    empStatus.Add("status", staff.i_status.ToString());
                    empStatus.Add("prestore_item_key", staff.v_prestore_item_key);
                    empStatus.Add("alone_time", staff.t_alone_time.HasValue ? HttpRequestManager.DateTimeToLongTimeStamp(staff.t_alone_time.Value) : "");
                    empDic.Add("emp_status", empStatus);

                    var att = bcList.FirstOrDefault(o => o.i_staff_pk == staff.pk);
                    if (att == null)
                    {
                        att = new base_attendance_shift_user();
                    }
                    empDic.Add("zxsd", GetEmpBellList(empServeItemList, staff, att));
                    empDic.Add("gzjzqk", "");

                    empPageParamList.Add(empDic);
                }

                uploadData = JsonHelper.ToJson(empPageParamList);
            }
            else
            {
                // Otherwise uses the text of the last saved snapshot as it is.
                uploadData = lastUploadData;
            }

            if (string.IsNullOrEmpty(uploadData))
            {
                return;
            }

            List<EmpStatusResultParam> lastList = null;
            try
            {
                // Parse errors are swallowed, and a null or empty result ends the method without
                // seeding the snapshot.
                lastList = JsonHelper.FromJson<List<EmpStatusResultParam>>(uploadData);
            }
            catch { }
            if (lastList == null) return;
            if (lastList.Count == 0) return;

            // Computes the server work list MD5 the same way UpdateEmpStatus does, so an unchanged
            // list compares equal on the next update.
            var empBellList = "";
            var serverlist = ((AttendanceShiftManager)AttendanceShiftManager.Instance).GetServerWorkModelList();
            if (serverlist != null && serverlist.Count > 0)
            {
                empBellList = ParamsSignUtil.MD5ToString(JsonHelper.ToJson(serverlist));
            }

            #region 添加当前人员员工状态
            // Employees in the saved data who are no longer in the current employee list are
            // dropped, and current employees missing from the saved data are not added here.
            // UpdateEmpStatus adds them later.
            foreach (var lastEmp in lastList)
            {
                var staff = staffList.FirstOrDefault(o => o.pk == lastEmp.pk);
                if (staff == null)
                {
                    continue;
                }

                // Status fields come from the current employee record, not the saved one. Only the
                // scheduling counts are carried over.
                var emp = new EmpStatusResultParam();
                emp.pk = staff.pk;
                emp.updateEmpStatus = new empStatus();
                emp.updateEmpStatus.attendanceStatus = staff.i_status.ToString();
                emp.updateEmpStatus.serveState = staff.i_serve_state.ToString();
                emp.updateEmpStatus.status = staff.i_type.ToString();
                emp.updateEmpStatus.prestoreItemKey = staff.v_prestore_item_key;
                emp.updateEmpStatus.aloneTime = staff.t_alone_time.HasValue ? HttpRequestManager.DateTimeToLongTimeStamp(staff.t_alone_time.Value) : "";

                emp.schedulingMethodList = new schedulingMethod();
                // Keeps the saved clock counts so the next UpdateEmpStatus compares today's counts
                // against them. A missing block falls back to "0" counts and empty shift values.
                if (lastEmp.schedulingMethodList != null)
                {
                    emp.schedulingMethodList.clockNumber = lastEmp.schedulingMethodList.clockNumber;
                    emp.schedulingMethodList.oclockNumber = lastEmp.schedulingMethodList.oclockNumber;
                    emp.schedulingMethodList.selectClockNumber = lastEmp.schedulingMethodList.selectClockNumber;
                    emp.schedulingMethodList.callClockNumber = lastEmp.schedulingMethodList.callClockNumber;
                    emp.schedulingMethodList.jiaClockNumber = lastEmp.schedulingMethodList.jiaClockNumber;
                    emp.schedulingMethodList.overtimeNumber = lastEmp.schedulingMethodList.overtimeNumber;
                    emp.schedulingMethodList.bcNo = lastEmp.schedulingMethodList.bcNo;
                    emp.schedulingMethodList.bcName = lastEmp.schedulingMethodList.bcName;
                }
                else
                {
                    emp.schedulingMethodList.clockNumber = "0";
                    emp.schedulingMethodList.oclockNumber = "0";
                    emp.schedulingMethodList.selectClockNumber = "0";
                    emp.schedulingMethodList.callClockNumber = "0";
                    emp.schedulingMethodList.jiaClockNumber = "0";
                    emp.schedulingMethodList.overtimeNumber = "0";
                    emp.schedulingMethodList.bcNo = "";
                    emp.schedulingMethodList.bcName = "";
                }
                emp.empBellList = empBellList;
                // Appends to the existing static list without clearing it first.
                empDicList.Add(emp);

                // Each restored employee also gets an upload record, in the same form
                // UpdateEmpStatus uses.
                var record = new web_sjscjl();
                record.i_status = 0;
                record.v_info = staff.pk.ToString();
                record.i_type = 146;
                record.t_create_time = DateTime.Now;
                ((WebUploadRecordManager)WebUploadRecordManager.Instance).AddWebSjscjl(record);
            }

            #endregion
        }

        /// <summary>
        /// 获取班组铃声列表
        /// </summary>
        /// <param name="state">员工服务记录</param>
        /// <param name="p">员工</param>
        /// <param name="b">班组</param>
        /// <returns></returns>
        static Dictionary<string, object> GetEmpBellList(List<emp_serve_item> state, emp_staff_info p, base_attendance_shift_user b)
        {

            // Counts only the given employee's serve items for each clock way from 0 to 5. Callers
            // pass items already limited to today.
            var count0 = state.Where(o => o.i_emp_pk == p.pk && o.i_clock_way == 0).ToList();

            var count1 = state.Where(o => o.i_emp_pk == p.pk && o.i_clock_way == 1).ToList();

            var count2 = state.Where(o => o.i_emp_pk == p.pk && o.i_clock_way == 2).ToList();

            var count3 = state.Where(o => o.i_emp_pk == p.pk && o.i_clock_way == 3).ToList();

            var count4 = state.Where(o => o.i_emp_pk == p.pk && o.i_clock_way == 4).ToList();

            var count5 = state.Where(o => o.i_emp_pk == p.pk && o.i_clock_way == 5).ToList();


            // Keys "0" to "5" start at 0 so every key exists even when the employee has no items,
            // and callers can index all eight keys without a lookup check.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("0", 0);
            dic.Add("1", 0);
            dic.Add("2", 0);
            dic.Add("3", 0);
            dic.Add("4", 0);
            dic.Add("5", 0);
            // Key "6" holds the shift's attendance pk and key "7" holds its name, with a null name
            // stored as "".
            dic.Add("6", b.i_attendance_pk);
            if (string.IsNullOrEmpty(b.v_attendance_name))
            {
                dic.Add("7", "");
            }
            else
            {
                dic.Add("7", b.v_attendance_name);
            }

            // Keys do not follow clock-way numbers in order. Way 0 goes to "0", way 1 to "1", way
            // 4 to "2", way 3 to "3", way 5 to "4" and way 2 to "5". For example, today's ways [0,
            // 0, 4, 2] give "0"=2, "2"=1, "5"=1 and 0 for the rest.
            if (count0 != null && count0.Count() > 0)
            {
                dic["0"] = count0.Count();
            }
            if (count1 != null && count1.Count() > 0)
            {
                dic["1"] = count1.Count();
            }
            if (count4 != null && count4.Count() > 0)
            {
                dic["2"] = count4.Count();
            }
            if (count3 != null && count3.Count() > 0)
            {
                dic["3"] = count3.Count();
            }
            if (count5 != null && count5.Count() > 0)
            {
                dic["4"] = count5.Count();
            }
            if (count2 != null && count2.Count() > 0)
            {
                dic["5"] = count2.Count();
            }
            // Counts are boxed ints and key "6" keeps the shift pk's own type, so callers convert
            // values with ToString before storing or comparing.
            return dic;
        }
    }
}
