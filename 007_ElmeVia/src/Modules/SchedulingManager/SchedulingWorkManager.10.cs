/*
 * Refreshes the in-memory list of on-duty servers. ServeUpShifOverlap runs loadServeWorkData first
 * and then either empties m_workList and m_trueWorkList or runs a fixed sequence: add missing
 * staff, UpTrueWorkList, clock info, reserve info, sort, UpTrueWorkList(true).
 * updateServeShiftInfo turns each base_new_server_work record into a WordStaffInfo entry. The
 * entry's on-clock count is the number of service items the employee clocked inside the current
 * shift window, leaving out items found under the goods types. All state lives in shared static
 * fields, which every step reads and changes in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.BillsManagement;

namespace ElmeVia.Modules.SchedulingManager
{
    public partial class SchedulingWorkManager
    {
        /// <summary>
        /// 更新服务员上牌情况
        /// </summary>
        public static void ServeUpShifOverlap()
        {
            // If any step throws, the exception is discarded and the remaining steps do not run.
            try
            {
                if (!isServeWorkEnabled())
                {
                    return;
                }
                loadServeWorkData();
                if (m_i_staff_autosort_staff_state == 0)
                {
                    // With auto-sort off, both lists are emptied instead of being kept with old
                    // entries.
                    m_workList.Clear();
                    m_trueWorkList.Clear();
                    return;
                }
                ///更新员工上牌状态
                updateServeShiftInfo();
                // UpTrueWorkList runs twice: once on the list just extended, and again with true
                // after clock, reserve and sort updates.
                UpTrueWorkList();
                updateServeClockInfo();
                updateServeReserveInfo();
                sortServeWorkList();
                UpTrueWorkList(true);
            }
            catch { }
        }

        /// <summary>
        /// 更新员工上牌状态
        /// </summary>
        private static void updateServeShiftInfo()
        {
            if (m_i_staff_autosort_staff_state == 0)
            {
                return;
            }
            if (m_i_row_clock_type == 0)
            {
                return;
            }
            if (m_newServerWork == null || m_newServerWork.Count == 0)
            {
                return;
            }
            if (m_workList == null)
            {
                return;
            }
            // Equal counts are taken to mean every record already has an entry, so nothing is
            // rebuilt.
            if (m_workList.Count == m_newServerWork.Count)
            {
                return;
            }

            List<base_server_item_info> serviceItemList = new GoodsManagement().GetServiceItemModelList();
            List<base_server_item_info> liserveInfo = new List<base_server_item_info>();
            List<base_goods_type> bigTypes = new GoodsManagement().GetTypeModelList(0);
            // For each top-level type, items are matched by i_small_type_fk when i_small_items is
            // 1, otherwise by i_big_type_fk; these items are later left out of each clock count.
            if (bigTypes != null && bigTypes.Count > 0 && serviceItemList != null && serviceItemList.Count > 0)
            {
                foreach (base_goods_type type in bigTypes)
                {
                    int? i_small_items = type.i_small_items;
                    if (i_small_items == 1)
                    {
                        liserveInfo.AddRange(serviceItemList.Where(s => s.i_small_type_fk == type.i_goods_type_pk).ToList());
                    }
                    else
                    {
                        liserveInfo.AddRange(serviceItemList.Where(s => s.i_big_type_fk == type.i_goods_type_pk).ToList());
                    }
                }
            }

            // Both window fields start at now, so they keep that value when no record reaches a
            // shift.
            E1IPrJxeUJ = DateTime.Now;
            IpOPC45Ke1 = DateTime.Now;
            List<emp_serve_item> empServeItemList = null;
            emp_staff_info empInfo = null;
            WordStaffInfo staffWorkInfo = null;
            foreach (base_new_server_work serverWork in m_newServerWork)
            {
                // Employees already listed are skipped; only new ones are added and existing
                // entries keep their data.
                if (m_workList.FirstOrDefault(w => w.ItemData.i_emp_pk == serverWork.i_emp_pk) != null)
                {
                    continue;
                }
                empInfo = m_empModelList.FirstOrDefault(e => e.i_emp_pk == serverWork.i_emp_pk);
                if (empInfo == null)
                {
                    // A record whose employee is not in m_empModelList is deleted from storage and
                    // logged. The log holds the employee number and name when the lookup finds the
                    // employee, otherwise the employee key.
                    AttendanceManager.GetInstance().DeleteNewServerWork(serverWork.i_work_pk);
                    emp_staff_info deletedEmp = new EmployeeManager().GetEmpModelById(serverWork.i_emp_pk.Value);
                    string strMsg = "";
                    if (deletedEmp != null)
                    {
                        strMsg = string.Concat(strMsg, deletedEmp.s_emp_no, "", deletedEmp.s_emp_name);
                    }
                    else
                    {
                        strMsg = string.Concat("", serverWork.i_emp_pk, "");
                    }
                    LogManager.WriteLog("", strMsg, 0);
                    continue;
                }

                // A shift key of 0 means no shift, and the record gets no entry.
                if (serverWork.i_bc_pk == 0)
                {
                    continue;
                }
                base_attendance_shift shiftInfo = m_attendanceShiftList.Where(s => s.i_bc_pk == serverWork.i_bc_pk).FirstOrDefault();
                if (shiftInfo == null)
                {
                    // The unknown shift key is cleared and saved, so later passes stop at the 0
                    // check above.
                    serverWork.i_bc_pk = 0;
                    serverWork.s_bc_name = "";
                    AttendanceManager.GetInstance().UpdateNewServerWork(serverWork);
                    continue;
                }

                // Example: a shift from 22:00 to 06:00 with i_cross_day 1, at 03:00, gives
                // yesterday 22:00 to today 06:00. The start is already past, so the window stays
                // as it is.
                IpOPC45Ke1 = DateTime.Now.Date + shiftInfo.t_after_work_time.Value.TimeOfDay;
                E1IPrJxeUJ = DateTime.Now.Date + shiftInfo.t_start_work_time.Value.TimeOfDay;
                if (shiftInfo.i_cross_day == 1)
                {
                    E1IPrJxeUJ = E1IPrJxeUJ.AddDays(-1);
                }
                // If the start time is still to come, the whole window moves back one day, so
                // the counted window is the latest one that has started rather than one still to
                // come. Example: at 08:00 a 09:00 start becomes yesterday's shift.
                if (E1IPrJxeUJ > DateTime.Now)
                {
                    IpOPC45Ke1 = IpOPC45Ke1.AddDays(-1);
                    E1IPrJxeUJ = E1IPrJxeUJ.AddDays(-1);
                }

                empServeItemList = new EmployeeManager().getUpClockEmpServeItemList(empInfo.i_emp_pk.Value, E1IPrJxeUJ, IpOPC45Ke1);
                // When xLhPQlN1ZS is 1, only items that have a start time are counted.
                if (empServeItemList != null && empServeItemList.Count() > 0 && xLhPQlN1ZS == 1)
                {
                    empServeItemList = empServeItemList.Where(e => e.t_start_time != null).ToList();
                }
                staffWorkInfo = new WordStaffInfo();
                staffWorkInfo.ItemData = serverWork;
                staffWorkInfo.empData = empInfo;
                // Employees with no entry in m_emp_status_dic get status 0.
                if (m_emp_status_dic.ContainsKey(empInfo.i_emp_pk.Value))
                {
                    staffWorkInfo.Status = (int)m_emp_status_dic[empInfo.i_emp_pk.Value];
                }
                else
                {
                    staffWorkInfo.Status = 0;
                }
                //获取员工服务项目
                if (empServeItemList != null && empServeItemList.Count() > 0)
                {
                    if (liserveInfo != null && liserveInfo.Count() > 0)
                    {
                        foreach (base_server_item_info sinfo in liserveInfo)
                        {
                            // Each pass removes the items of one excluded service item; for
                            // example, 5 clocked items with 2 excluded leave an OnClockAmount of
                            // 3.
                            empServeItemList = empServeItemList.Where(e => e.i_server_item_fk != sinfo.i_server_item_pk).ToList();
                        }
                    }

                    staffWorkInfo.OnClockAmount = Convert.ToDecimal(empServeItemList.Count());
                }
                else
                {
                    staffWorkInfo.OnClockAmount = 0;
                }
                // Entries are appended unsorted; sortServeWorkList orders them later.
                m_workList.Add(staffWorkInfo);
            }
        }
    }
}
