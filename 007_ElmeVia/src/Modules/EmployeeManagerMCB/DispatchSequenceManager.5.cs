using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.BillsManagement;
using System.Xml.Serialization;
using QuaviNex.Common;
using System.Windows;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.EmployeeManagerMCB;
using BribeRo;
using ElmeVia.Models.Model;
using ObleTra.Modules;
namespace ElmeVia.Modules.EmployeeManagerMCB
{
    /// <summary>
    /// 预派序列管理类（点钟）
    /// </summary>
    public partial class DispatchSequenceManager
    { 
        /// <summary>
        /// 项目性别助理类型
        /// </summary>
        /// <param name="i_item_emp_serve_gender"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int getItemServeGender(int i_item_emp_serve_gender)
        {
            // Maps an item's serve-gender code to another code: 0 becomes 2, 1 becomes 0, 2
            // becomes 1, and any other value, including 3, becomes 0.
            switch (i_item_emp_serve_gender)
            {
                case 0:
                    return 2;
                case 1:
                    return 0;
                case 2:
                    return 1;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// 员工负责的项目
        /// </summary>
        /// <param name="empData"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool judjeEmpServeClockProject(emp_staff_info empData)
        { 
          base_attendance_staff_server m_serve = null;
          WaitForClockProject tempModel;
          // An employee with i_error_state 1 is never matched to a waiting item.
          if (empData.i_error_state == 1)
          {
              return false;
          }
          // Works on a copy so the removals made while searching never change
          // m_waitForClockProjectList.
          List<WaitForClockProject> WaitForClocklist = new List<WaitForClockProject>(m_waitForClockProjectList);
          tempModel = null;
          if (empData.i_gender == 0)
          {
              // A gender-0 employee matches items whose serve gender is 0, 3 or unset; any other
              // employee matches only items whose serve gender equals i_gender. The first match in
              // list order wins.
              tempModel = WaitForClocklist.FirstOrDefault(m => (m.EmpStaffModels == null || m.EmpStaffModels.Exists(k => k.pk == empData.pk)) && (m.ItemModel.i_item_emp_serve_gender == 0 || m.ItemModel.i_item_emp_serve_gender == null || m.ItemModel.i_item_emp_serve_gender == 3));
          }
          else
          {
              tempModel = WaitForClocklist.FirstOrDefault(m => (m.EmpStaffModels == null || m.EmpStaffModels.Exists(k => k.pk == empData.pk)) && m.ItemModel.i_item_emp_serve_gender == (int)empData.i_gender);
          }
          if (tempModel == null)
          {
              return false;
          }
          // An item with a named staff list has already passed the pk check, so it is accepted
          // without asking for the employee's qualification.
          if (tempModel.EmpStaffModels != null)
          {
              return true;
          }
          //验证是否是目标项目
          m_serve = AttendanceShiftManager.Instance.GetStaffServerList(empData.pk, (int)tempModel.ItemModel.i_item_pk);
          if (m_serve != null)
          {
              return true;
          }
          // The item is dropped only from the local copy, and the search repeats on the remaining
          // items; each call removes one item, so the recursion ends when the list is empty.
          WaitForClocklist.Remove(tempModel);
          return UpdataEmpServeClock(empData, WaitForClocklist);
        }
        /// <summary>
        /// 更新点钟添加新的项目
        /// </summary>
        /// <param name="empData"></param>
        /// <param name="WaitForClocklist"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
      public static bool UpdataEmpServeClock(emp_staff_info empData, List<WaitForClockProject> WaitForClocklist)
      {
          WaitForClockProject tempModel = null;


          if (empData.i_gender == 0)
          {
              tempModel = WaitForClocklist.FirstOrDefault(m => (m.EmpStaffModels == null || m.EmpStaffModels.Exists(k => k.pk == empData.pk)) && (m.ItemModel.i_item_emp_serve_gender == 0 || m.ItemModel.i_item_emp_serve_gender == null || m.ItemModel.i_item_emp_serve_gender == 3));
          }
          else
          {
              tempModel = WaitForClocklist.FirstOrDefault(m => (m.EmpStaffModels == null || m.EmpStaffModels.Exists(k => k.pk == empData.pk)) && m.ItemModel.i_item_emp_serve_gender == (int)empData.i_gender);
          }
          if (tempModel==null)
          {
             return false;
          }
          // An item open to any employee (EmpStaffModels null) is taken only if the employee has a
          // service record for that item; otherwise it is skipped and the rest are searched.
          if (tempModel.EmpStaffModels==null)
          {
              base_attendance_staff_server m_serve = AttendanceShiftManager.Instance.GetStaffServerList(empData.pk, (int)tempModel.ItemModel.i_item_pk);
              if (m_serve == null)
              {
                // Removes the item from the caller's list itself, not from a copy, so the caller
                // sees the list shrink.
                WaitForClocklist.Remove(tempModel);
                return UpdataEmpServeClock(empData, WaitForClocklist);
              }
          }
          return true;
      }
        /// <summary>
        /// 加载员工
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadYPStaff()
        {
         
            // The load is started only once for each value of this flag; the flag is set right
            // after the asynchronous start, before the load finishes.
            if (!cE67IoZejm) {
                MethodInvoker method = new MethodInvoker(StartLoadStaff);
                IAsyncResult result = method.BeginInvoke(null, null);
                cE67IoZejm = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async void StartLoadStaff()
        {
            await LoadStaffAsync();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async Task LoadStaffAsync()
        {
            // Does nothing in the designer, where there is no data to load; otherwise the load
            // runs on a pool thread so the UI is not blocked.
            if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                await Task.Run(() => LoadStaffSequence());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LoadStaffSequence()
        {
             List<emp_staff_info> m_staffInfoList = EmployeeManager.Instance.GetEmployeeInfoModelsList();
             if (m_staffInfoList == null || m_staffInfoList.Count == 0)
             {
                 // An empty staff list clears the queue, so old entries do not stay on screen.
                 AllClockDataLists.Clear();
                 return;
             }
             int firstWaitClock = Convert.ToInt32(WorkParamenterSetting.i_first_wait_clock.ToString());
             wOC7ogRV9O = new List<WaitForClockProject>(WaitForClockProjectList);
             // When i_first_wait_clock is 1, items with the highest itemClockCount are offered
             // first, because matching always takes the first item that fits.
             if (wOC7ogRV9O != null && firstWaitClock == 1)
             {
                 wOC7ogRV9O = wOC7ogRV9O.OrderByDescending(n => n.itemClockCount).ToList();
             }
             List<PreDispatchListBoxsModel> tempList = new List<PreDispatchListBoxsModel>();
                foreach (emp_staff_info cSEmployee in m_staffInfoList)
                {
                    PreDispatchListBoxsModel curMode;
                    curMode = new PreDispatchListBoxsModel();
                    curMode.EmpStaffModel = cSEmployee;
                    // An employee with no prestore item or no order is left out of the queue
                    // entirely.
                    bill_prestore_item prestore = BillOrderItemManager.Instance.GetModel(cSEmployee.pk);
                    if (prestore == null)
                    {
                        continue;
                    }
                    bill_order_data computer = BillOrderItemManager.Instance.GetOrderData(prestore.i_order_pk);
                    if (computer == null)
                    {
                        continue;
                    }
                    curMode.ClockItemRoomNumbet(computer);
                    base_room_Info hasAttendanceRoom = BaseDataManager.Instance.GetRoomInfo((int) computer.i_room_pk);
                    if (hasAttendanceRoom != null)
                    {
                        curMode.SetRoomAttendancedTips(hasAttendanceRoom);
                    }
                    curMode.ClockItemRoomNumbetPrestore(prestore);

                    DateTime? attenTime = cSEmployee.t_alone_time;
                    if (attenTime != null)
                    {
                        DateTime attenDateTime = (DateTime)attenTime;
                        // Remaining minutes equal the start time plus the service time, minus now.
                        // For example, a start at 10:00 with 60 minutes, checked at 10:45, gives
                        // 15; the value is negative after the time runs out and rounds to whole
                        // minutes.
                        TimeSpan ts = attenDateTime.AddMinutes((double) cSEmployee.i_service_time) - DateTime.Now;
                        curMode.WaitForClockTime = Convert.ToInt32(ts.TotalMinutes.ToString("0"));
                        curMode.EmpCurNameAndState = cSEmployee.s_name + "(" + EmployeeManager.Instance.GetEmpServeStateName((int)cSEmployee.i_serve_state) + "_" + curMode.WaitForClockTime + ")";
                    }
                    else
                    {
                        // With no start time, the employee's full service time is shown as the
                        // wait.
                        curMode.WaitForClockTime = (int)cSEmployee.i_service_time;
                        curMode.EmpCurNameAndState = cSEmployee.s_name + "(" + EmployeeManager.Instance.GetEmpServeStateName((int)cSEmployee.i_serve_state) + ")";
                    }
                    curMode.ClockState = 0;

                    tempList.Add(curMode);
                }
                // Employees are put in order before items are handed out, so those earlier in
                // ClockItemOrder get the first pick of waiting items.
                AllClockDataLists = tempList.OrderBy(n => n.ClockItemOrder).ToList();//对点钟信息加以排序
                foreach (var employee in AllClockDataLists)
                {
                    if (wOC7ogRV9O == null)
                    {
                        continue;
                    }
                    base_room_Info room;
                    room = GetEmpWaitClockRoom(wOC7ogRV9O, employee.EmpStaffModel);
                    if (room != null)
                    {
                        employee.SetEmpAttendancedTips(room);
                    }
                }
        }
        /// <summary>
        /// 获取项目排钟时间最长的房间
        /// </summary>
        /// <param name="projectList"></param>
        /// <param name="o"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static base_room_Info GetEmpWaitClockRoom(List<WaitForClockProject> projectList, object o)
        {
            emp_staff_info empData = (emp_staff_info) o;
            List<WaitForClockProject> tempList = new List<WaitForClockProject>(projectList);
            base_room_Info room = null;
            WaitForClockProject clockProject = null;
            // Uses the same gender and staff-list rule as judjeEmpServeClockProject, so an
            // employee is given a room only for an item they can take.
            if (empData.i_gender == 0)
            {
                clockProject = tempList.FirstOrDefault(m => (m.EmpStaffModels == null || m.EmpStaffModels.Exists(k => k.pk == empData.pk)) && (m.ItemModel.i_item_emp_serve_gender == 0 || m.ItemModel.i_item_emp_serve_gender == null || m.ItemModel.i_item_emp_serve_gender == 3));
            }
            else
            {
                clockProject = tempList.FirstOrDefault(m => (m.EmpStaffModels == null || m.EmpStaffModels.Exists(k => k.pk == empData.pk)) && m.ItemModel.i_item_emp_serve_gender == (int)empData.i_gender);
            }
            if (clockProject == null)
            {
                return room;
            }
            if (clockProject.EmpStaffModels == null)
            {
                //验证是否是目标项目
                base_attendance_staff_server mServe = AttendanceShiftManager.Instance.GetStaffServerList(empData.pk, (int)clockProject.ItemModel.i_item_pk);
                if (mServe == null)
                {
                    // Drops the unqualified item from this call's copy and searches the rest; this
                    // returns null once no item is left.
                    tempList.Remove(clockProject);
                    room = GetEmpWaitClockRoom(tempList, empData);
                    return room;
                }
            }
            room = clockProject.RoomModel;
            // Looks the item up again in wOC7ogRV9O by i_item_pk because clockProject may come
            // from a copied list; only the first entry with that item pk is removed.
            clockProject = wOC7ogRV9O.FirstOrDefault(m => m.ItemModel.i_item_pk == clockProject.ItemModel.i_item_pk);
            // Removes the matched item from the shared wOC7ogRV9O list, so an employee processed
            // later in the loop never gets the same waiting item; this makes the result depend on
            // the ClockItemOrder sort above.
            wOC7ogRV9O.Remove(clockProject);
            return room;
        }
    }
}
