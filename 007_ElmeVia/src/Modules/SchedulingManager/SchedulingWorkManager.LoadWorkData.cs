/*
 * Fills the shared static caches with employees, shifts, attendance assignments and server-work
 * records, then aligns each server-work record's shift with its employee's attendance assignment
 * and saves only the records that change. The employee status dictionary loads last. Any exception
 * is swallowed, so caches filled before a failure hold new data while later ones keep their
 * previous values.
 */
using System;
using System.Linq;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using QuaviNex;
using QuaviNex.Log;
using System.Windows;
using System.Windows.Controls;

namespace ElmeVia.Modules.SchedulingManager
{
    /// <summary>
    /// 排班总管理类静态缓存类
    /// </summary>
    public partial class SchedulingWorkManager
    {
        /// <summary>
        /// 加载排班工作所需数据
        /// </summary>
        public static void LoadWorkElseData()
        {
            try
            {
                m_empModelList =  new EmployeeManager().GetEmployeeInfoModelList();
                if (m_empModelList != null)
                {
                    // Employees with status 3 are dropped; a null list stays null.
                    m_empModelList = m_empModelList.Where(t => t.i_status != 3).ToList();
                }
                m_attendanceShiftList = new AttendanceShiftManager().GetAllCouponsModelList();
                m_attendanceStaffList = new AttendanceShiftManager().GetAllAttendanceModelList();
                m_newServerWork = new AttendanceShiftManager().GetServerWorkModelList();
                // Records are aligned only when both lists are non-empty.
                if (m_newServerWork != null && m_newServerWork.Count() > 0 && m_attendanceStaffList != null && m_attendanceStaffList.Count() > 0)
                {
                    base_attendance_shift_user attendanceShifeUserModel = null;
                    int? i_attendancePk = null;
                    foreach (base_new_server_work item in m_newServerWork)
                    {
                        // Only the first assignment for an employee is used if several exist.
                        attendanceShifeUserModel = m_attendanceStaffList.FirstOrDefault(p => p.i_staff_pk == item.i_emp_pk);
                        if (attendanceShifeUserModel != null)
                        {
                            i_attendancePk = attendanceShifeUserModel.i_attendance_pk;
                            // Already matching, so the record is not saved again.
                            if (i_attendancePk == item.i_bc_pk)
                            {
                                continue;
                            }
                            item.i_bc_pk = attendanceShifeUserModel.i_attendance_pk;
                            item.v_bc_name = attendanceShifeUserModel.v_attendance_name;
                        }else
                        {
                            // Without an assignment, the shift is cleared to 0 and the name to
                            // empty, unless it is already 0.
                            if (item.i_bc_pk == 0)
                            {
                                continue;
                            }
                            item.i_bc_pk = 0;
                            item.v_bc_name = "";
                        } 
                        // Reached only for records whose shift changed, saving one record per
                        // call.
                        new AttendanceShiftManager().UpdateBcName(item);
                    }
                }

                m_emp_status_dic = new EmployeeManager().GetEmployeeModelStatus();  
            }
            catch
            {

            }
        }
    }
}
