/*
 * Keeps the in-memory work list m_trueWorkList and the base_new_server_work rows in step when a
 * staff member's place in the clock queue changes. EditWorkInfo works out a new queue number for
 * one staff member from how many eligible entries sit ahead of them, may apply ClockRulesReturn,
 * shifts the per-type order numbers of the other entries, saves, and then calls UpTrueWorkList.
 * UpTrueWorkList re-sorts the whole list under the parameter settings, renumbers i_now_number from
 * 1 and stores the numbers that changed. AddEmpNoBillNo, DelEmpNoBillNo and getEmpNoBillNo keep
 * and query a comma-terminated list of bill numbers held in an employee's v_no_dd_no.
 */
using System;
using System.Collections.Generic;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using ElmeVia.Modules.LogManager;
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
            // The LINQ lambdas below capture this local copy; the parameter object itself is not
            // changed in this method.
            var localStaffInfo = staffInfo;
            // Any exception, such as a null workItem when luoflag finds no row or a null
            // m_trueWorkList, lands in the empty catch. Nothing is then saved and UpTrueWorkList
            // is not reached, but in-memory edits made before the throw stay.
            try
            {
                using (var myEntities = new zenraren_vip_proEntitiesConn())
                {
                    base_new_server_work workItem;
                    // With luoflag the row is read from the database through myEntities. Otherwise
                    // the ItemData of the matching list entry is used, and an employee who is not
                    // in the list ends the method with nothing changed.
                    if (luoflag)
                        workItem =myEntities.base_new_server_work.FirstOrDefault(e => e.i_emp_pk == localStaffInfo.pk);
                    else
                    {
                        var resultItem= m_trueWorkList.FirstOrDefault(e => e.ItemData.i_emp_pk == localStaffInfo.pk);
                        if(resultItem==null)
                            return;
                        workItem = resultItem.ItemData;
                    }
                    // Baseline count of entries in state 0 that are class_flag 1, or class_flag 4
                    // while the edited item is not in state 0. It is int? because of the ?.
                    // operator and is null when the list is null. The value is kept only when
                    // i_now_number is null.
                    var count = m_trueWorkList?.Count(e => (e.ItemData.i_state) == 0 && (e.ItemData.i_class_flag == 1
                       || (e.ItemData.i_class_flag == 4 && workItem.i_state != 0)));//排除下钟的
                    if (workItem.i_now_number != null)
                    {
                        #region 点钟服务并且该服务是点钟类型的离职的处理
                        // A queue number of 0 resets the count to 0, so the item is numbered 1
                        // further down.
                        if ((int)(workItem.i_now_number) == 0)
                        {
                            count = 0;
                        }
                        else if (ddszFlag)
                        {
                            // Counts the entries numbered lower than this one that are in state 0
                            // or 1. Under ddszFlag a class_flag 4 entry counts only when its
                            // i_call_flag is 1. Example: i_now_number 5 with two such entries
                            // ahead gives 5 - 2 - 1 = 2.
                            count = workItem.i_now_number - m_trueWorkList?.Count(e => (int)(e.ItemData.i_now_number) < (workItem.i_now_number) && ((e.ItemData.i_state) == 0 || (e.ItemData.i_state) == 1) && ((e.ItemData.i_class_flag == 1 || (e.ItemData.i_class_flag == 4 && e.ItemData.i_call_flag == 1)))) - 1;
                        }
                        else
                        {
                            // Same count, but a class_flag 4 entry counts when its own i_state is
                            // not 0. Within this filter that means state 1 only.
                            count = workItem.i_now_number - m_trueWorkList?.Count(e => (int)(e.ItemData.i_now_number) < (workItem.i_now_number) && ((e.ItemData.i_state) == 0 || (e.ItemData.i_state) == 1) && ((e.ItemData.i_class_flag == 1 || (e.ItemData.i_class_flag == 4 && e.ItemData.i_state != 0)))) - 1;
                        }
                        #endregion
                    }
                    string sqlMessage = "";
                    // In the non-luoflag path this is the same entry found above. With luoflag it
                    // links the database row to its list entry, and it may be null.
                    var tempWorkItem = m_trueWorkList.FirstOrDefault(e => e.ItemData.i_emp_pk == workItem.i_emp_pk);//在工作列表中找到这个员工
                    if (tempWorkItem != null)
                    {
                        // The staff row is read fresh from the database. A serve state of 2 stamps
                        // the list entry's t_pz_clock_time with the current time.
                        var oldStaffInfo = myEntities.emp_staff_info.FirstOrDefault(e => e.pk == tempWorkItem.ItemData.i_emp_pk);
                        if (oldStaffInfo != null && oldStaffInfo.i_serve_state == 2)
                        {
                            tempWorkItem.ItemData.t_pz_clock_time = DateTime.Now;
                        }
                    }

                    // The first branch steps one below count and applies only to state 0 or 1, a
                    // type other than modify, and class_flag other than 4. Otherwise the number is
                    // count + 1. Continuing the example, count 2 is not greater than 5, so
                    // i_now_number becomes 3. A null count makes the comparison false and the
                    // result null.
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
                        // Appends to sqlMessage the order field that matches the entry's
                        // i_real_clock_type (see ClockType). Any other value reports
                        // i_overtime_number. sqlMessage is only built up as text here and passed
                        // on to ClockRulesReturn by reference.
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


                    // Only for aboutStaffClockType does the serve-state return rule run. It may
                    // overwrite the i_now_number or i_turn_number values set above.
                    if ((int)clockType == (int)StaffClockType.aboutStaffClockType)//工作中跳钟，则跳钟未跳钟取消W
                    {
                        ClockRulesReturn(workItem, (int)localStaffInfo.i_serve_state, clockType, ref sqlMessage);
                    }
                    // Under ddszFlag no other entry's order numbers move. The only effect is a
                    // note, added when clockType is positive and the arrange-time setting is 6 or
                    // 1.
                    if (ddszFlag)
                    {
                        if ((int)clockType > 0)
                        {
                            var tuiType = Convert.ToInt32(WorkParamenterSetting.i_arrange_time_clock_no_sort);
                            if (tuiType == 6 || tuiType == 1)
                            {
                                sqlMessage += "--在钟最末尾：" + workItem.i_now_number;
                            }
                        }
                    }
                    else
                    {
                        // This branch runs only when ddszFlag is false, so every ternary below
                        // yields +1 here and -1 in the negative branch. Each of the six order
                        // fields is checked on its own, and null fields are skipped. Example: with
                        // count 3, an i_clock_number of 3 becomes 4 and 2 stays 2.
                        if ((int)clockType > 0)//向下移动点钟的时间
                        {
                            if (m_trueWorkList != null)
                            {
                                foreach (var tempItem in m_trueWorkList)
                                {
                                    if (tempItem.ItemData.i_clock_number.HasValue && tempItem.ItemData.i_clock_number >= count)
                                    {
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
                            // A negative clockType moves order numbers strictly above count one
                            // place forward. Example: with count 3, 4 becomes 3 and 3 stays, which
                            // mirrors the >= test of the positive branch.
                            if (m_trueWorkList != null)
                            {
                                foreach (var tempItem in m_trueWorkList)
                                {
                                    if (tempItem.ItemData.i_clock_number.HasValue && tempItem.ItemData.i_clock_number > count)
                                    {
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

                    // Stamping the edited item after all the shifts gives it the newest
                    // t_pz_clock_time. That field is the primary key of the default ordering in
                    // UpTrueWorkList.
                    workItem.t_pz_clock_time = DateTime.Now;
                    // The changes are saved through the context opened above.
                    myEntities.SaveChanges();
                    // Re-sorts the list and renumbers every entry from 1. The false argument
                    // leaves saving to the work-row check inside UpTrueWorkList.
                    UpTrueWorkList(false);
                }
            }
            catch(Exception)
            {
               
            }
        }

        #region 格式化全部技师数据进技师列表producticalWork
        /// <summary>
        /// 将技师集合按参数设置中的规则进行排序，并按排序结果重新编排技师钟号，
        /// 钟号有变化的技师保存到排钟表中
        /// </summary>
        /// <param name="flag"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpTrueWorkList(bool flag = false)
        {
            // An exception stops the renumbering silently. Entries handled before it keep their
            // new numbers in memory, and any already written by UpdateNowNumber stay written.
            try
            {
                // Running 1-based position given to each entry in the sorted order.
                int newNumber = 0;

                // Three sort modes are chosen here. The first applies when the take-turns setting
                // equals the text of resource 9648.
                string accordTake = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_accordance_take_turns_clock_number_sort);
                if (accordTake == McbResources.GetString(9648))
                {
                    // In this mode only i_send_colck_number decides the order.
                    m_trueWorkList = m_trueWorkList.OrderBy(m => m.ItemData.i_send_colck_number).ToList();
                }
                else if (m_i_clock_identical_sort_mode == 1)
                {
                    // When m_i_shif_overlap is 2, shift start time becomes the primary key (see
                    // SortTrueWorkListByShift).
                    if (m_i_shif_overlap == 2)
                    {
                        SortTrueWorkListByShift();
                    }
                    else
                    {
                        // LINQ OrderBy is stable and each call re-sorts the whole sequence, so the
                        // last key, i_last_clock_number, is primary. t_last_clock_time breaks its
                        // ties and i_send_colck_number breaks the rest.
                        m_trueWorkList = m_trueWorkList.OrderBy(m => m.ItemData.i_send_colck_number).OrderBy(m => m.ItemData.t_last_clock_time).OrderBy(m => m.ItemData.i_last_clock_number).ToList();
                    }
                }
                else
                {
                    // The last OrderBy wins, so t_pz_clock_time is the primary key and
                    // i_send_colck_number only orders staff with equal clock times.
                    m_trueWorkList = m_trueWorkList.OrderBy(m => m.ItemData.i_send_colck_number).OrderBy(m => m.ItemData.t_pz_clock_time).ToList();
                }

                base_new_server_work work = null;
                // Status is refreshed for every entry before the skip check, so entries whose
                // number does not change still get the current status.
                foreach (WordStaffInfo tt in m_trueWorkList)
                {
                    newNumber++;

                    if (m_emp_status_dic.ContainsKey(tt.empData.pk))
                    {
                        tt.Status = (int)m_emp_status_dic[tt.empData.pk];
                    }
                    else
                    {
                        // 如果员工状态集合中该技师状态不存在
                        tt.Status = (int)EmpStatus.EmpKongXian;
                    }

                    // Entries already at their position are neither changed nor saved. Example:
                    // stored numbers 1, 5, 3 in sorted order leave the first and third alone, and
                    // the second becomes 2.
                    if (tt.ItemData.i_now_number == newNumber)
                    {
                        continue;
                    }

                    // 设置技师的编号为当前排序序号
                    tt.ItemData.i_now_number = newNumber;
                    // The new number is stored when no work row is found or the stored row's
                    // i_now_number is not 0. A stored 0 is left alone unless flag forces the save.
                    // When both conditions hold, UpdateNowNumber runs twice for the same entry.
                    work = AttendanceShiftManager.Instance.GetServerWorkModel(tt.ItemData.pk);
                    if (work == null || work.i_now_number != 0)
                    {
                        AttendanceShiftManager.Instance.UpdateNowNumber(tt.ItemData);
                    }

                    if (flag)
                    {
                        AttendanceShiftManager.Instance.UpdateNowNumber(tt.ItemData);
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// 上/下钟得至排钟
        /// </summary>
        /// <param name="model">钟模型</param>
        /// <param name="i_serve_state">0 为暂无人上还服务，1 服务开始，2 服务结束</param>
        /// <param name="clockType">1 上钟 2 退钟 3 改钟</param>
        /// <param name="messagePosition"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClockRulesReturn(base_new_server_work model, int i_serve_state, StaffClockType clockType, ref string messagePosition)
        {
            // i_serve_state picks which return-rule setting applies. That setting's value (0, 1 or
            // 2) then picks the action taken on the model.
            int serveState = getSequenceStaffWorkState(i_serve_state);

            switch (clockType)
            {
                case StaffClockType.addStaffClockType:

                    switch (serveState)
                    {
                        // Rule 0 leaves the model unchanged and only adds a message.
                        case 0:
                            messagePosition += McbResources.GetString(11240);
                            break;
                        case 1:
                            // Rule 1 sets the queue number to -1 and leaves i_turn_number as it
                            // is.
                            model.i_now_number = -1;
                            messagePosition += McbResources.GetString(11254);
                            break;
                        case 2:
                            // Rule 2 places the model after the whole list and adds one to its
                            // turn count. With 8 entries, for example, the number becomes 9. A
                            // null list only adds a message.
                            if (SchedulingWorkManager.m_trueWorkList == null)
                            {
                                messagePosition += McbResources.GetString(11282);
                                break;
                            }
                            model.i_now_number = SchedulingWorkManager.m_trueWorkList.Count() + 1;
                            messagePosition += McbResources.GetString(11268);
                            model.i_turn_number = model.i_turn_number + 1;
                            break;
                        default:
                            break;
                    }
                    break;
                case StaffClockType.tuiStaffClockType:

                    // Under rule 2 a returned clock takes one off i_turn_number, the opposite of
                    // the add case. The message is added whatever the rule.
                    if (serveState == 2)
                    {
                        model.i_turn_number = model.i_turn_number - 1;
                    }
                    messagePosition += McbResources.GetString(11322);
                    break;
                case StaffClockType.modifyStaffClockType:

                    // Modify takes one off the turn count the same way. The message text depends
                    // on whether m_i_clock_way is 1.
                    if (serveState == 2)
                    {
                        model.i_turn_number = model.i_turn_number - 1;
                    }

                    if (m_i_clock_way == 1)
                        messagePosition += McbResources.GetString(11336);
                    else
                        messagePosition += McbResources.GetString(11322);

                    break;
                default:
                    break;
            }
        }

        //排钟功能开启状态
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int getSequenceStaffWorkState(int i_code)
        {
            // Codes 1 to 6 each map to one return-rule field. Any other code, including 0, gives
            // 0, which in the add case only adds a message.
            switch (i_code)
            {
                case 1: { return m_i_wheel_clock_return_rules; }
                case 2: { return m_i_clock_rules_return_technician; }
                case 3: { return m_i_jia_clock_return_rules; }
                case 4: { return m_i_call_return_rules; }
                case 5: { return m_i_overtime_return_rules; }
                case 6: { return m_i_oclock_return_rules; }
                default: { return 0; }
            }
        }
        /// <summary>
        /// 添加员工账单信息
        /// </summary>
        /// <param name="staffInfo"></param>
        /// <param name="ddno"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddEmpNoBillNo(emp_staff_info staffInfo, string ddno)
        {
            // Log text built from resource 11410 with the staff key, name and bill number. It is
            // logged even when the number was already present.
            string info = string.Format(McbResources.GetString(11410), staffInfo.pk, staffInfo.v_name, ddno);
            #region 保存至数据库

            // The employee is read fresh from storage rather than trusting the list in staffInfo.
            // An unknown employee ends the method without saving or logging.
            var empInfo = (emp_staff_info)new EmployeeManager().GetEmployeeInfoModel(staffInfo.pk);

            if (empInfo == null)
                return;

            // Every stored number is followed by a comma, so an empty list plus "A" becomes "A,".
            if (string.IsNullOrEmpty(empInfo.v_no_dd_no))
            {
                empInfo.v_no_dd_no = ddno + ",";
                new EmployeeManager().UpdateEmployeeNODdNO(empInfo.pk, empInfo.v_no_dd_no);
            }
            else
            {
                // Splitting "A,B," gives A, B and an empty item. A number already in the list is
                // not added again, so duplicates are never stored by this method.
                var nolist = empInfo.v_no_dd_no.Split(',');

                if (!nolist.Contains(ddno))
                {
                    empInfo.v_no_dd_no = empInfo.v_no_dd_no + ddno + ",";
                    new EmployeeManager().UpdateEmployeeNODdNO(empInfo.pk, empInfo.v_no_dd_no);
                }
            }

            // The caller's object gets the stored value, whether or not it changed.
            staffInfo.v_no_dd_no = empInfo.v_no_dd_no;

            #endregion
            SystemLogger.InsertLoggerToSystem("添加员工账单信息", info, 0);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DelEmpNoBillNo(string ddno)
        {
            // A null or empty bill number does nothing.
            if (string.IsNullOrEmpty(ddno))
            {
                return;
            }

            // The comma is appended so that lookup and removal use the stored "number," form.
            // Example: removing B from "A,B," leaves "A,".
            ddno = ddno + ",";
            // Each employee returned has the text removed and is saved with a separate update
            // call.
            List<emp_staff_info> empinfoList = new EmployeeManager().GetBillNoEmployeeInfoModelList(ddno);

            if (empinfoList == null || empinfoList.Count == 0)
                return;

            foreach (emp_staff_info item in empinfoList)
            {
                item.v_no_dd_no = item.v_no_dd_no.Replace(ddno, "");
                new EmployeeManager().UpdateEmployeeNODdNO(item.pk, item.v_no_dd_no);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool getEmpNoBillNo(emp_staff_info staffInfo, string ddno)
        {
            // Returns false only when the employee's stored list holds ddno as a whole item. An
            // empty ddno, an unknown employee or an empty list all give true.
            bool success = true;

            if (string.IsNullOrEmpty(ddno))
                return success;

            var employee = (emp_staff_info)new EmployeeManager().GetEmployeeInfoModel(staffInfo.pk);

            if (employee == null)
                return success;

            if (string.IsNullOrEmpty(employee.v_no_dd_no))
                return success;

            // Comparing split items rather than substrings means "A" is not found in "AB,".
            var nolist = employee.v_no_dd_no.Split(',');

            if (nolist.Contains(ddno))
            {
                success = false;
            }

            return success;
        }
        /// <summary>
        /// 钟班重叠时按班次排序：先上班的班次在前，同班次按上次上钟的钟号、时间
        /// </summary>
        private static void SortTrueWorkListByShift()
        {
            // Earliest startTime comes first. Ties are broken by i_last_clock_number, then
            // t_last_clock_time, the same keys as the non-overlap mode but with shift start placed
            // ahead of them.
            m_trueWorkList = m_trueWorkList.OrderBy(m => m.startTime).ThenBy(m => m.ItemData.i_last_clock_number).ThenBy(m => m.ItemData.t_last_clock_time).ToList();
        }
    }

    /// <summary>
    /// 技师实际上钟的钟类型（base_new_server_work.i_real_clock_type）
    /// </summary>
    public enum ClockType
    {
        /// <summary>假钟</summary>
        jia = 1,
        /// <summary>老钟</summary>
        lao = 2,
        /// <summary>员工钟</summary>
        yuan = 3,
        /// <summary>分配钟</summary>
        fenpei = 4,
        /// <summary>团队钟</summary>
        jiakong = 5
    }
}
