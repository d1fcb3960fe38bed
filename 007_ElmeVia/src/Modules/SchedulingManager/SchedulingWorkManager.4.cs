/*
 * Builds the list of service staff who are on duty now. SetForEmployee walks the shared m_workList
 * and looks up each entry's employee record, server-work item and attendance shift in the class's
 * cached lists. Where the employee's attendance assignment points to another shift, it rewrites
 * and saves the item's shift key. It then sets each entry's status, and sets an on-duty flag from
 * the shift times and the overtime and advance settings. Only flagged entries are passed to
 * UpdateWorkList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.BLL.EmployeeManagement;
using GarviTro;
using System.Windows;
using QuaviNex.Log;
namespace ElmeVia.Modules.SchedulingManager
{
    /// <summary>
    /// 调度管理类
    /// </summary>
    public partial class SchedulingWorkManager
    {
        /// <summary>
        /// 获取工种服务人员
        /// </summary>
        private static void SetForEmployee()
        {
            base_new_server_work itemData = null;//班次
            base_attendance_shift_user attendanceStaff = null;
            base_attendance_shift workTime = null;
            // Holds only the entries judged on duty in this pass.
            List<WordStaffInfo> tmp_workList = new List<WordStaffInfo>();
            emp_staff_info workEmp = null;//单个服务的员工信息
            foreach (var item in m_workList)
            {
                WordStaffInfo tmp_emp = item;
                // Entries already flagged on duty are skipped, so they are not collected again
                // here.
                if (tmp_emp.WorkFlag == 1)
                {
                    continue;
                }
                workEmp = m_empModelList.FirstOrDefault(n => n.m_staff_pk == item.v_ms_id);//根据手牌ID得到手牌对应的员工信息
                if (workEmp == null)
                {
                    continue;
                }
                tmp_emp.empData = workEmp;
                itemData = m_newServerWork.FirstOrDefault(n => n.i_bc_pk == item.empData.v_division);
                if (itemData == null)
                {
                    continue;
                }
                attendanceStaff = m_attendanceStaffList.FirstOrDefault(m => m.i_staff_pk == workEmp.i_staff_pk);//获得区域班次
                // The item's shift key is changed and saved only when an assignment exists and
                // differs.
                if (attendanceStaff != null && itemData.i_bc_pk != attendanceStaff.i_attendance_pk)
                {
                    itemData.i_bc_pk = attendanceStaff.i_attendance_pk;
                    itemData.v_attendance_name = attendanceStaff.v_attendance_name;
                    ServerWorkBLL.Instance.Update(itemData);
                }
                // The shift is looked up by the employee's division value, not by the key that may
                // have just been written above.
                workTime = m_attendanceShiftList.FirstOrDefault(m => m.i_attendance_pk == item.empData.v_division);//获取班次
                if (workTime == null)
                {
                    continue;
                }
                // Requires t_start_work_time to hold a value.
                tmp_emp.startTime = workTime.t_start_work_time.Value.TimeOfDay;
                tmp_emp.ItemData = itemData;
                if (m_emp_status_dic.ContainsKey(tmp_emp.empData.i_staff_pk))
                {
                    tmp_emp.Status = (int)m_emp_status_dic[tmp_emp.empData.i_staff_pk];
                }
                else
                {
                    tmp_emp.Status = (int)EmpStatus.空闲;//手牌唯一标识表
                }
                // For a cross-day shift, an entry is on duty after the start time or before the
                // end time. With a 22:00 to 06:00 shift, it is flagged at 23:00 or 05:00 but not
                // at 12:00.
                if (Convert.ToInt32(workTime.i_cross_day) == 1 && (workTime.t_start_work_time.Value.TimeOfDay <= DateTime.Now.TimeOfDay || workTime.t_after_work_time.Value.TimeOfDay >= DateTime.Now.TimeOfDay))
                {
                    tmp_emp.WorkFlag = 1;//在职
                }
                if (workTime.t_start_work_time.Value.TimeOfDay <= DateTime.Now.TimeOfDay && workTime.t_after_work_time.Value.TimeOfDay >= DateTime.Now.TimeOfDay && tmp_emp.WorkFlag == 0)
                {
                    tmp_emp.WorkFlag = 1;//在职
                }
                // An employee who is still off duty on a shift with i_attendance_acreditcard set
                // to 1 gets the overtime flag, which is saved and queued for mobile sync. The next
                // check then turns that flag into on duty.
                if (tmp_emp.WorkFlag == 0 && Convert.ToInt32(workTime.i_attendance_acreditcard) == 1)
                {
                    workEmp.i_overtime_flag = 1;
                    EmployeeBLL.Instance.Update(workEmp);
                    MobileDataSyncManager.AddSyncData(workEmp, null, "UNREADABLE");
                }
                if (Convert.ToInt32(workEmp.i_overtime_flag) == 1)
                {
                    tmp_emp.WorkFlag = 1;
                }
                // A shift with i_attendance_advance of 0 forces the entry on duty at any time of
                // day.
                if (workTime.i_attendance_advance == 0)
                {
                    tmp_emp.WorkFlag = 1;//在职
                }
                if (tmp_emp.WorkFlag == 1)
                {
                    tmp_workList.Add(tmp_emp);
                }
            }
            // If no entry qualifies, an empty list is passed.
            UpdateWorkList(tmp_workList);
        }
    }
}
