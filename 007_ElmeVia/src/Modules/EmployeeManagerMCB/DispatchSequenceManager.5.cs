/*
 * Builds the pre-dispatch clock list for employees on a background thread, and gives each employee
 * the room of a waiting project they may take. LoadYPStaff starts the load once, through an
 * asynchronous delegate call that awaits a Task.Run of LoadStaffSequence when not in design mode.
 * LoadStaffSequence copies WaitForClockProjectList into the shared preDispatchProjectList and
 * builds one model for each employee who has a prestore item and an order. It sorts these models
 * by ClockItemOrder into AllClockDataLists, then calls GetEmpWaitClockRoom for each one.
 * GetEmpWaitClockRoom picks a matching project and removes it from preDispatchProjectList, so the
 * matches depend on the order of the calls.
 */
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
        /// 加载员工
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadYPStaff()
        {
         
            // The flag is never reset in this file, so every call after the first one to start the
            // load does nothing.
            if (!isPreDispatchLoadStarted) {
                MethodInvoker method = new MethodInvoker(StartLoadStaff);
                // The IAsyncResult is not used, so LoadYPStaff returns without waiting for the
                // staff list to load.
                IAsyncResult result = method.BeginInvoke(null, null);
                isPreDispatchLoadStarted = true;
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
            // In a designer host the load is skipped, and AllClockDataLists and
            // preDispatchProjectList keep their current contents.
            if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                await Task.Run(() => LoadStaffSequence());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LoadStaffSequence()
        {
             List<emp_staff_info> m_staffInfoList = EmployeeManager.Instance.GetEmployeeInfoModelsList();
             // With no employees the list is cleared and the method returns early, so
             // preDispatchProjectList keeps its previous contents.
             if (m_staffInfoList == null || m_staffInfoList.Count == 0)
             {
                 AllClockDataLists.Clear();
                 return;
             }
             // When the parameter is 1, projects with the highest itemClockCount are offered
             // first. Any other value keeps the order of WaitForClockProjectList.
             int firstWaitClock = Convert.ToInt32(WorkParamenterSetting.i_first_wait_clock.ToString());
             // The copy lets GetEmpWaitClockRoom remove entries without shrinking
             // WaitForClockProjectList itself.
             preDispatchProjectList = new List<WaitForClockProject>(WaitForClockProjectList);
             if (preDispatchProjectList != null && firstWaitClock == 1)
             {
                 preDispatchProjectList = preDispatchProjectList.OrderByDescending(n => n.itemClockCount).ToList();
             }
             List<PreDispatchListBoxsModel> tempList = new List<PreDispatchListBoxsModel>();
                foreach (emp_staff_info cSEmployee in m_staffInfoList)
                {
                    PreDispatchListBoxsModel curMode;
                    curMode = new PreDispatchListBoxsModel();
                    curMode.EmpStaffModel = cSEmployee;
                    bill_prestore_item prestore = BillOrderItemManager.Instance.GetModel(cSEmployee.pk);
                    // An employee with no prestore item, or whose prestore order is not found, is
                    // skipped and never appears in AllClockDataLists.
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
                        // Remaining minutes are the start time plus the service minutes, minus
                        // now. For example, a 10:00 start with 45 minutes at 10:30 gives 15; at
                        // 11:00 it gives -15.
                        TimeSpan ts = attenDateTime.AddMinutes((double) cSEmployee.i_service_time) - DateTime.Now;
                        // The "0" format rounds to the nearest whole minute before conversion, so
                        // 14.6 minutes becomes 15.
                        curMode.WaitForClockTime = Convert.ToInt32(ts.TotalMinutes.ToString("0"));
                        curMode.EmpCurNameAndState = cSEmployee.s_name + "(" + EmployeeManager.Instance.GetEmpServeStateName((int)cSEmployee.i_serve_state) + "_" + curMode.WaitForClockTime + ")";
                    }
                    else
                    {
                        // With no start time, the full service time is shown, and the name carries
                        // no minute suffix.
                        curMode.WaitForClockTime = (int)cSEmployee.i_service_time;
                        curMode.EmpCurNameAndState = cSEmployee.s_name + "(" + EmployeeManager.Instance.GetEmpServeStateName((int)cSEmployee.i_serve_state) + ")";
                    }
                    curMode.ClockState = 0;

                    tempList.Add(curMode);
                }
                // A new sorted list replaces AllClockDataLists rather than filling it in place.
                AllClockDataLists = tempList.OrderBy(n => n.ClockItemOrder).ToList();//对点钟信息加以排序
                foreach (var employee in AllClockDataLists)
                {
                    if (preDispatchProjectList == null)
                    {
                        continue;
                    }
                    base_room_Info room;
                    room = GetEmpWaitClockRoom(preDispatchProjectList, employee.EmpStaffModel);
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
            // The cast throws if o is not an emp_staff_info; the caller passes EmpStaffModel.
            emp_staff_info empData = (emp_staff_info) o;
            // The local copy lets the recursion drop rejected projects without touching the
            // caller's list.
            List<WaitForClockProject> tempList = new List<WaitForClockProject>(projectList);
            base_room_Info room = null;
            WaitForClockProject clockProject = null;
            // A project is eligible when it has no assigned employee or is assigned to this one.
            // Gender 0 accepts items whose serve gender is 0, 3 or null; any other gender needs an
            // exact match.
            if (empData.i_gender == 0)
            {
                clockProject = tempList.FirstOrDefault(m => (m.EmpStaffModels == null || m.EmpStaffModels.pk == empData.pk) && (m.ItemModel.i_item_emp_serve_gender == 0 || m.ItemModel.i_item_emp_serve_gender == null || m.ItemModel.i_item_emp_serve_gender == 3));
            }
            else
            {
                clockProject = tempList.FirstOrDefault(m => (m.EmpStaffModels == null || m.EmpStaffModels.pk == empData.pk) && m.ItemModel.i_item_emp_serve_gender == (int)empData.i_gender);
            }
            if (clockProject == null)
            {
                return room;
            }
            // For an unassigned project, the employee must have an attendance server entry for the
            // item. Otherwise the project is dropped and the search repeats on the shorter copy,
            // which ends once no eligible project is left.
            if (clockProject.EmpStaffModels == null)
            {
                //验证是否是目标项目
                base_attendance_staff_server mServe = AttendanceShiftManager.Instance.GetStaffServerList(empData.pk, (int)clockProject.ItemModel.i_item_pk);
                if (mServe == null)
                {
                    tempList.Remove(clockProject);
                    room = GetEmpWaitClockRoom(tempList, empData);
                    return room;
                }
            }
            // The room comes from the project found in the copy, before the lookup by item pk
            // below.
            room = clockProject.RoomModel;
            // Looks the item up again in preDispatchProjectList by i_item_pk because clockProject may come
            // from a copied list; only the first entry with that item pk is removed.
            clockProject = preDispatchProjectList.FirstOrDefault(m => m.ItemModel.i_item_pk == clockProject.ItemModel.i_item_pk);
            // Removes the matched item from the shared preDispatchProjectList list, so an employee processed
            // later in the loop never gets the same waiting item; this makes the result depend on
            // the ClockItemOrder sort above.
            preDispatchProjectList.Remove(clockProject);
            return room;
        }
    }
}
