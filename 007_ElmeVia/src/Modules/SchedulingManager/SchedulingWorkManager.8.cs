using System;
using System.Linq;
using GarviTro;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Common;
using System.Windows;
using ElmeVia.Modules.MemberManager;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace ElmeVia.Modules.SchedulingManager
{
    public partial class SchedulingWorkManager
    {

        /// <summary>
        /// 点钟会服务
        /// </summary>
        /// <param name="clockType">点钟类型</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void EditWorkInfo(emp_staff_info staffInfo, StaffClockType clockType, bool luoflag = false, bool currentWorkFlag = true, bool ddszFlag = false)
        {
            var localStaffInfo = staffInfo;
            try
            {
                using (var myEntities = DbFactory.GetNewDbContext())
                {
                    base_new_server_work workItem;
                    // With luoflag set, the item is read from the database context instead of the
                    // in-memory work list. This lets a staff member who is not in the list still
                    // be handled.
                    if (luoflag)
                        workItem =myEntities.base_new_server_work.FirstOrDefault(e => e.i_staff_id == localStaffInfo.i_id);
                    else
                    {
                        var resultItem= m_trueWorkList.FirstOrDefault(e => e.ItemData.i_staff_id == localStaffInfo.i_id);
                        // Without luoflag, a staff member who is absent from the work list makes
                        // the method return before anything is changed or saved.
                        if(resultItem==null)
                            return;
                        workItem = resultItem.ItemData;
                    }
                    // Counts waiting entries (state 0) with class flag 1. Flag 4 entries are added
                    // only when the edited item's own state is not 0. If the work list is null,
                    // count stays null.
                    var count = m_trueWorkList?.Count(e => (e.ItemData.i_state) == 0 && (e.ItemData.i_class_flag == 1
                       || (e.ItemData.i_class_flag == 4 && workItem.i_state != 0)));//排除下钟的
                    if (workItem.i_now_number != null)
                    {
                        #region 点钟服务并且该服务是点钟类型的离职的处理
                        // A current number of 0 resets the count, so the entry is later placed at
                        // number 1.
                        if ((int)(workItem.i_now_number) == 0)
                        {
                            count = 0;
                        }
                        else if (ddszFlag)
                        {
                            // The count of entries ahead of this one is taken from its current
                            // number; for example, number 5 with two qualifying entries ahead
                            // gives 5 - 2 - 1 = 2. Here a class flag 4 entry counts only when its
                            // call flag is 1.
                            count = workItem.i_now_number - m_trueWorkList?.Count(e => (int)(e.ItemData.i_now_number) < (workItem.i_now_number) && ((e.ItemData.i_state) == 0 || (e.ItemData.i_state) == 1) && ((e.ItemData.i_class_flag == 1 || (e.ItemData.i_class_flag == 4 && e.ItemData.i_call_flag == 1)))) - 1;
                        }
                        else
                        {
                            // Same formula as the branch above, except a class flag 4 entry counts
                            // only when its state is not 0. Entries numbered the same as or above
                            // this one are never counted.
                            count = workItem.i_now_number - m_trueWorkList?.Count(e => (int)(e.ItemData.i_now_number) < (workItem.i_now_number) && ((e.ItemData.i_state) == 0 || (e.ItemData.i_state) == 1) && ((e.ItemData.i_class_flag == 1 || (e.ItemData.i_class_flag == 4 && e.ItemData.i_state != 0)))) - 1;
                        }
                        #endregion
                    }
                    string sqlMessage = "";
                    // Looked up again by the work item's staff id, because with luoflag the item
                    // may not be in the list.
                    var tempWorkItem = m_trueWorkList.FirstOrDefault(e => e.ItemData.i_staff_id == workItem.i_staff_id);//在工作列表中找到这个员工
                    if (tempWorkItem != null)
                    {
                        var oldStaffInfo = Db.emp_staff_info.FirstOrDefault(e => e.i_id == tempWorkItem.ItemData.i_staff_id);
                        // Only a staff member whose serve state is 2 gets the clock time stamped
                        // here. Other states leave it unchanged.
                        if (oldStaffInfo != null && oldStaffInfo.i_serve_state == 2)
                        {
                            oldStaffInfo.t_pz_clock_time = DateTime.Now;
                        }
                    }

                    // The entry goes to count - 1 only when every one of these holds: count is
                    // past its current number, its state is 0 or 1, the type is not a modify, and
                    // its class flag is not 4. Otherwise it takes count + 1. A null count or
                    // number makes the comparison false, so the else branch runs.
                    if (count > workItem.i_now_number && (workItem.i_state == 0 || workItem.i_state == 1) && clockType != StaffClockType.modifyStaffClockType && (workItem.i_class_flag != 4))
                    {
                        workItem.i_now_number = count - 1;
                        sqlMessage += "排钟数量 = " + workItem.i_now_number;
                    }
                    else
                    {
                        workItem.i_now_number = count + 1;
                        sqlMessage += "排钟数量 = " + workItem.i_now_number;
                    }
                    if (tempWorkItem != null)
                    {
                        // The log adds only the sequence number that matches the entry's real
                        // clock type. Unknown types fall through to the overtime number.
                        switch (tempWorkItem.ItemData.i_real_clock_type)
                        {
                            case (int)ClockType.jia:
                                sqlMessage += "--假钟顺序：" + workItem.i_jia_clock_number;
                                break;
                            case (int)ClockType.lao:
                                sqlMessage += "--老钟顺序:" + workItem.i_clock_number;
                                break;
                            case (int)ClockType.yuan:
                                sqlMessage += "--员工钟顺序:" + workItem.i_oclock_number;
                                break;
                            case (int)ClockType.fenpei:
                                sqlMessage += "--分配钟顺序:" + workItem.i_select_clock_number;
                                break;
                            case (int)ClockType.jiakong:
                                sqlMessage += "团队钟顺序: " + workItem.i_call_clock_number;
                                break;
                            default:
                                sqlMessage += "--员工钟顺序:" + workItem.i_overtime_number;
                                break;
                        }
                    }


                    // Clock rules are applied before the queue shifting below, so they see the
                    // number just assigned. Any text they add is appended to the same log.
                    if ((int)clockType == (int)StaffClockType.aboutStaffClockType)//工作中跳钟，则跳钟未跳钟取消W
                    {
                        ClockRulesReturn(workItem, (int)localStaffInfo.i_serve_state, clockType, ref sqlMessage);
                    }
                    if (ddszFlag)
                    {
                        if ((int)clockType > 0)
                        {
                            // Only sort settings 6 and 1 add the end-of-queue note. In this branch
                            // nothing else is moved.
                            var tuiType = Convert.ToInt32(WorkParamenterSetting.i_arrange_time_clock_no_sort);
                            if (tuiType == 6 || tuiType == 1)
                            {
                                sqlMessage += "--在钟最末尾：" + workItem.i_now_number;
                            }
                        }
                    }
                    else
                    {
                        // A positive clock type moves the other entries down. A negative one, in
                        // the branch further on, moves them up, and zero leaves them where they
                        // are.
                        if ((int)clockType > 0)//向下移动点钟的时间
                        {
                            // The numbers are changed on the shared work list items themselves, so
                            // the refresh at the end shows them.
                            if (m_trueWorkList != null)
                            {
                                foreach (var tempItem in m_trueWorkList)
                                {
                                    if (tempItem.ItemData.i_clock_number.HasValue && tempItem.ItemData.i_clock_number >= count)
                                    {
                                        // This branch runs only when ddszFlag is false, so the
                                        // ternary always adds 1. Every order number at or above
                                        // count moves down one place to make room.
                                        tempItem.ItemData.i_clock_number += ddszFlag != true ? 1 : -1;
                                        sqlMessage += "--老钟顺序：" + tempItem.ItemData.i_clock_number;
                                    }
                                    if (tempItem.ItemData.i_jia_clock_number.HasValue && tempItem.ItemData.i_jia_clock_number >= count)
                                    {
                                        tempItem.ItemData.i_jia_clock_number += ddszFlag != true ? 1 : -1;
                                        sqlMessage += "--假钟顺序：" + tempItem.ItemData.i_jia_clock_number;
                                    }
                                    if (tempItem.ItemData.i_overtime_number.HasValue && tempItem.ItemData.i_overtime_number >= count)
                                    {
                                        tempItem.ItemData.i_overtime_number += ddszFlag != true ? 1 : -1;
                                        sqlMessage += "--员工钟顺序:" + tempItem.ItemData.i_overtime_number;
                                    }
                                    if (tempItem.ItemData.i_oclock_number.HasValue && tempItem.ItemData.i_oclock_number >= count)
                                    {
                                        tempItem.ItemData.i_oclock_number += ddszFlag != true ? 1 : -1;
                                        sqlMessage += "--员工钟顺序:" + tempItem.ItemData.i_oclock_number;
                                    }
                                    if (tempItem.ItemData.i_select_clock_number.HasValue && tempItem.ItemData.i_select_clock_number >= count)
                                    {
                                        tempItem.ItemData.i_select_clock_number += ddszFlag != true ? 1 : -1;
                                        sqlMessage += "--分配钟顺序:" + tempItem.ItemData.i_select_clock_number;
                                    }
                                    if (tempItem.ItemData.i_call_clock_number.HasValue && tempItem.ItemData.i_call_clock_number >= count)
                                    {
                                        tempItem.ItemData.i_call_clock_number += ddszFlag != true ? 1 : -1;
                                        sqlMessage += "--携工钟顺序:" + tempItem.ItemData.i_call_clock_number;
                                    }

                                }
                            }
                        }
                        else if ((int)clockType < 0)//向上移动点钟的时间
                        {
                            if (m_trueWorkList != null)
                            {
                                foreach (var tempItem in m_trueWorkList)
                                {
                                    if (tempItem.ItemData.i_clock_number.HasValue && tempItem.ItemData.i_clock_number > count)
                                    {
                                        // This branch runs only when ddszFlag is false, so the
                                        // ternary always adds -1. The test is strictly greater
                                        // than count, so the entry at count itself keeps its place
                                        // while later ones close the gap.
                                        tempItem.ItemData.i_clock_number = (ddszFlag == true ? 1 : -1) + tempItem.ItemData.i_clock_number.Value;
                                        sqlMessage += "--老钟顺序：" + tempItem.ItemData.i_clock_number;
                                    }
                                    if (tempItem.ItemData.i_jia_clock_number.HasValue && tempItem.ItemData.i_jia_clock_number > count)
                                    {
                                        tempItem.ItemData.i_jia_clock_number = (ddszFlag == true ? 1 : -1) + tempItem.ItemData.i_jia_clock_number.Value;
                                        sqlMessage += "--假钟顺序：" + tempItem.ItemData.i_jia_clock_number;
                                    }
                                    if (tempItem.ItemData.i_overtime_number.HasValue && tempItem.ItemData.i_overtime_number > count)
                                    {
                                        tempItem.ItemData.i_overtime_number = (ddszFlag == true ? 1 : -1) + tempItem.ItemData.i_overtime_number.Value;
                                        sqlMessage += "--员工钟顺序:" + tempItem.ItemData.i_overtime_number;
                                    }
                                    if (tempItem.ItemData.i_oclock_number.HasValue && tempItem.ItemData.i_oclock_number > count)
                                    {
                                        tempItem.ItemData.i_oclock_number = (ddszFlag == true ? 1 : -1) + tempItem.ItemData.i_oclock_number.Value;
                                        sqlMessage += "--员工钟顺序:" + tempItem.ItemData.i_oclock_number;
                                    }
                                    if (tempItem.ItemData.i_select_clock_number.HasValue && tempItem.ItemData.i_select_clock_number > count)
                                    {
                                        tempItem.ItemData.i_select_clock_number = (ddszFlag == true ? 1 : -1) + tempItem.ItemData.i_select_clock_number.Value;
                                        sqlMessage += "--分配钟顺序:" + tempItem.ItemData.i_select_clock_number;
                                    }
                                    if (tempItem.ItemData.i_call_clock_number.HasValue && tempItem.ItemData.i_call_clock_number > count)
                                    {
                                        tempItem.ItemData.i_call_clock_number = (ddszFlag == true ? 1 : -1) + tempItem.ItemData.i_call_clock_number.Value;
                                        sqlMessage += "--携工钟顺序:" + tempItem.ItemData.i_call_clock_number;
                                    }
                                }
                            }
                        }
                    }

                    // The time is stamped on every path that reaches here, before saving, so it is
                    // written in the same save.
                    workItem.t_pz_clock_time = DateTime.Now;
                    // The changes are saved through the shared Db context, not the local one
                    // opened above.
                    Db.SaveChanges();
                    // The list is rebuilt only after the save, so the board shows the stored
                    // order.
                    UpTrueWorkList(false);
                }
            }
            catch(Exception)
            {
               
            }
        }
    }
}
