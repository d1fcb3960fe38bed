/*
 * Loads scheduling settings into static fields, refreshes work data in the background, and picks
 * the next idle technician for an order. InitParameter turns each stored parameter string into an
 * int field. LoadWorkInfoThread starts LoadWorkInfo without waiting for it; after a delay,
 * LoadWorkInfo rebuilds the work lists and raises the LED event. getEmpLoaded first refreshes the
 * shared m_trueWorkList or m_emp_status_dic, then takes the first technician that passes its
 * filters and records the assignment. It reads m_i_staff_autosort_staff_state, so its result
 * depends on the value set by the last InitParameter call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using QuaviNex;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.BaseDataManagement;
using ElmeVia.Common;
using ElmeVia.Modules.ParameterSetting;
using BelleRa;
using ObleTra;
using WebSocketSharp;

namespace ElmeVia.Modules.SchedulingManager
{

    public partial class SchedulingWorkManager
    {
        /// <summary>
        /// Both timestamps are set to the current time when the class's static fields are first
        /// initialized.
        /// </summary>
        static DateTime mLastUpdateTime = DateTime.Now;
        static DateTime mLastUpdateTimeUpdateWork = DateTime.Now;
        /// <summary>
        /// 初始化参数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitParameter()
        {
            /// 插钟标志：1-可插
            string insertCard = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.v_card_insertion_allowed);
            // Each setting follows the same pattern: a null or blank string gives the field's
            // default, and any other value goes through Convert.ToInt32. A non-numeric value
            // therefore throws and stops the settings that follow from loading.
            if (insertCard == null || insertCard.Trim().Equals(string.Empty))
                m_i_insert_card_allow = 0;
            else
                m_i_insert_card_allow = Convert.ToInt32(insertCard);

            string v_shif_overlap = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.v_shif_overlap);
            if (v_shif_overlap == null || v_shif_overlap.Trim().Equals(string.Empty))
                m_i_shif_overlap = 0;
            else
                m_i_shif_overlap = Convert.ToInt32(v_shif_overlap);

            // This value is read from the device settings rather than the parameter cache used by
            // the others.
            string autoSortState = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_autosort_staff_state);
            if (autoSortState == null || autoSortState.Trim().Equals(string.Empty))
                m_i_staff_autosort_staff_state = 0;
            else
                m_i_staff_autosort_staff_state = Convert.ToInt32(autoSortState);

            // Most defaults in this method are 0, so clearing a setting gives the same result as
            // storing "0".
            string smallnoclick = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_small_items_no_click);
            if (smallnoclick == null || smallnoclick.Trim().Equals(string.Empty))
                m_i_small_items_no_click = 0;
            else
                m_i_small_items_no_click = Convert.ToInt32(smallnoclick);

            string clockWay = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_clock_return_way);
            if (clockWay == null || clockWay.Trim().Equals(string.Empty))
                m_i_clock_way = 0;
            else
                m_i_clock_way = Convert.ToInt32(clockWay);

            string selectclockreturnrules = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_select_clock_return_rules);
            if (selectclockreturnrules == null || selectclockreturnrules.Trim().Equals(string.Empty))
                m_i_select_clock_return_rules = 0;
            else
                m_i_select_clock_return_rules = Convert.ToInt32(selectclockreturnrules);

            string wheelclockrules = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_wheel_clock_return_rules);

            if (wheelclockrules == null || wheelclockrules.Trim().Equals(string.Empty))
                m_i_wheel_clock_return_rules = 0;
            else
                m_i_wheel_clock_return_rules = Convert.ToInt32(wheelclockrules);

            string jiaclockreturnrules = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_jia_clock_return_rules);
            if (jiaclockreturnrules == null || jiaclockreturnrules.Trim().Equals(string.Empty))
                m_i_jia_clock_return_rules = 0;
            else
                m_i_jia_clock_return_rules = Convert.ToInt32(jiaclockreturnrules);

            string oclockreturnrules = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_oclock_return_rules);
            if (oclockreturnrules == null || oclockreturnrules.Trim().Equals(string.Empty))
                m_i_oclock_return_rules = 0;
            else
                m_i_oclock_return_rules = Convert.ToInt32(oclockreturnrules);

            string overtime_return_rules = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_overtime_return_rules);
            if (overtime_return_rules == null || overtime_return_rules.Trim().Equals(string.Empty))
                m_i_overtime_return_rules = 0;
            else
                m_i_overtime_return_rules = Convert.ToInt32(overtime_return_rules);

            string call_return_rules = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_call_return_rules);
            if (call_return_rules == null || call_return_rules.Trim().Equals(string.Empty))
                m_i_call_return_rules = 0;
            else
                m_i_call_return_rules = Convert.ToInt32(call_return_rules);

            string call_select_clock_add_one_wheel = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_call_select_clock_add_one_wheel);
            if (call_select_clock_add_one_wheel == null || call_select_clock_add_one_wheel.Trim().Equals(string.Empty))
                m_i_call_select_clock_add_one_wheel = 0;
            else
                m_i_call_select_clock_add_one_wheel = Convert.ToInt32(call_select_clock_add_one_wheel);

            string rulesreturntechnician = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_clock_rules_return_technician);
            if (rulesreturntechnician == null || rulesreturntechnician.Trim().Equals(string.Empty))
                m_i_clock_rules_return_technician = 0;
            else
                m_i_clock_rules_return_technician = Convert.ToInt32(rulesreturntechnician);

            string clock_rules_change_technician = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_clock_rules_change_technician);
            // This is the only setting whose blank default is 2 rather than 0.
            if (clock_rules_change_technician == null || clock_rules_change_technician.Trim().Equals(string.Empty))
                m_i_clock_rules_change_technician = 2;
            else
                m_i_clock_rules_change_technician = Convert.ToInt32(clock_rules_change_technician);

            string row_clock_mode = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.v_row_clock_mode);
            // A blank value here leaves m_i_row_clock_mode as it was, so the field keeps its
            // earlier or initial value instead of being reset.
            if (!(row_clock_mode == null || row_clock_mode.Trim().Equals(string.Empty)))
            {
                m_i_row_clock_mode = Convert.ToInt32(row_clock_mode);
            }

            string row_clock_type = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.v_row_clock_type);
            // Like the row clock mode, a blank row clock type leaves the current field value
            // unchanged.
            if (!(row_clock_type == null || row_clock_type.Trim().Equals(string.Empty)))
            {
                m_i_row_clock_type = Convert.ToInt32(row_clock_type);
            }


            string i_clock_identical_sort_mode = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_clock_identical_sort_mode);
            if (i_clock_identical_sort_mode == null || i_clock_identical_sort_mode.Trim().Equals(string.Empty))
                m_i_clock_identical_sort_mode = 0;
            else
                m_i_clock_identical_sort_mode = Convert.ToInt32(i_clock_identical_sort_mode);


            string i_click_number_type = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_click_number_type);
            if (i_click_number_type == null || i_click_number_type.Trim().Equals(string.Empty))
                m_i_click_number_type = 0;
            else
                m_i_click_number_type = Convert.ToInt32(i_click_number_type);

            string i_pre_sent_emp_setting = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_pre_sent_emp_setting);
            if (i_pre_sent_emp_setting == null || i_pre_sent_emp_setting.Trim().Equals(string.Empty))
                m_i_pre_sent_emp_setting = 0;
            else
                m_i_pre_sent_emp_setting = Convert.ToInt32(i_pre_sent_emp_setting);
        }


        /// <summary>
        /// 执行任务线程
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadWorkInfoThread()
        {
            // BeginInvoke with no callback and no state queues LoadWorkInfo asynchronously. The
            // caller returns at once, and nothing here waits for the result or ends the call.
            MethodInvoker task = new MethodInvoker(LoadWorkInfo);
            task.BeginInvoke(null, null);
        }

        /// <summary>
        /// Refreshes the scheduling data after a short pause. Because the method is async void,
        /// callers cannot await it, and any error is only logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
    public static async void LoadWorkInfo()
    {
        // The 1480 ms delay runs before the refresh starts, so a call returns to its caller before
        // any data is reloaded.
        await Task.Delay(1480);
        try
        {
            // The token source is disposed when the using block ends, which happens after WaitAll
            // has returned.
            using (System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource())
            {
                {
                    // The status update and the LED event run on a separate task. WaitAll blocks
                    // until it finishes.
                    System.Threading.Tasks.Task t1=System.Threading.Tasks.Task.Factory.StartNew(() => {

                        // Reload the settings, staff, shifts, work rows and statuses and rebuild
                        // the work lists (LoadAutoSortWorkData finishes its work before its only await).
                        LoadAutoSortWorkData();

                        // 如果不绑定钟号  则不需要温柱
                        if (ZenrarenSaveLoadXmlFileData.workData.m_i_bind_work_number == 0)
                        {
                            // In both branches the LED event is raised only when a handler is
                            // attached, so a null delegate is never invoked.
                            if (ZenrarenSaveLoadXmlFileData.m_event_LED != null)
                            {
                                ZenrarenSaveLoadXmlFileData.m_event_LED();
                            }
                        }
                        else
                        {
                            if (ZenrarenSaveLoadXmlFileData.m_event_LED != null)
                            {
                                ZenrarenSaveLoadXmlFileData.m_event_LED();
                            }
                        }
                    }, cts.Token);
                    // WaitAll blocks the thread running this continuation until the refresh and
                    // the LED event finish. An exception in the task reaches the catch below
                    // wrapped in an AggregateException.
                    System.Threading.Tasks.Task.WaitAll(t1);
                }
            }
        }
        catch (Exception ex)
        {
            // Only the message and exception are logged; nothing is rethrown, and the caller is
            // not told.
            QuaviNex.Log.LogHelper.WriteErrorLog(typeof(SchedulingWorkManager), ex.Message, ex);
        }
    }



        #region 获取技师技师员工数据、钟空间数据
        /// <summary>
        /// 根据班次、状态等条件，从获取完成的技师组数据集合（排除禁钟等状态的技师）中过滤出符合条件的技师员工数据
        /// </summary>
        /// <param name="i_server_pk"></param>
        /// <param name="ddno"></param>
        /// <param name="strJiShiType"></param>
        /// <param name="loadFlag"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static QuaviNex.ZenrarenMemLocalServiceProxy.ServerStaffWorkModel getEmpLoaded(int i_server_pk, string ddno, int strJiShiType = 2, bool loadFlag = true)
        {
            // Stays null unless a technician passes every filter, and null is what the method
            // returns in that case.
            QuaviNex.ZenrarenMemLocalServiceProxy.ServerStaffWorkModel empWorkData = null;
            try
            {
                // With loadFlag true the full work list is refreshed. Otherwise only the status
                // dictionary is reloaded, and the existing m_trueWorkList is reused.
                if (loadFlag)
                    UpTrueWorkList();
                else
                    m_emp_status_dic = new EmployeeManager().GetEmployeeModelStatus();

                // When automatic staff sorting is off (0), no technician is chosen, but the
                // refresh above has already run.
                if (m_i_staff_autosort_staff_state == 0)
                    return null;

                // 排除筛除安钟中等状态等技师组数据
                base_attendance_staff_server abstractwork = null;

                foreach (WordStaffInfo work in m_trueWorkList)
                {
                    // Once a technician has been chosen, the loop ends on the next pass, so at
                    // most one staff member is assigned per call.
                    if (empWorkData != null)
                    {
                        break;
                    }

                    if (m_emp_status_dic != null)
                    {
                        // The freshly loaded status overrides the cached status of any staff
                        // member it covers. Staff missing from the dictionary keep their previous
                        // Status.
                        if (m_emp_status_dic.ContainsKey(work.empData.pk))
                        {
                            work.Status = (int)m_emp_status_dic[work.empData.pk];
                        }
                    }

                    if (work.Status != (int)EmpStatus.EmpKongXian)   // 如果员工状态不可用（空闲）则不安排技师任务
                    {
                        continue;
                    }

                    // A WorkFlag of 0 removes the staff member from consideration.
                    if (work.WorkFlag == 0)
                    {
                        continue;
                    }

                    // A type of 2 accepts either gender. Any other value must equal
                    // empData.i_gender; for example, 1 keeps only staff whose i_gender is 1.
                    if (strJiShiType != 2 && strJiShiType != work.empData.i_gender)
                    {
                        continue;
                    }

                    // A server key of -1 turns off the service check. For any other key, the staff
                    // member must have a service entry for that key.
                    if (i_server_pk != -1)
                    {
                        abstractwork = AttendanceShiftManager.Instance.GetStaffServerList(work.ItemData.i_emp_pk.Value, i_server_pk);
                        if (abstractwork == null)
                        {
                            continue;
                        }

                        // This test comes after the lookup, so a server key of 0 rejects every
                        // candidate and the call returns null.
                        if (i_server_pk == 0)
                        {
                            continue;
                        }
                    }

                    // getEmpNoBillNo makes the final decision for this order number. Staff it
                    // rejects are skipped.
                    if (!getEmpNoBillNo(work.empData, ddno))
                    {
                        continue;
                    }

                    // The returned model carries only the staff key, number and name of the chosen
                    // technician.
                    empWorkData = new QuaviNex.ZenrarenMemLocalServiceProxy.ServerStaffWorkModel();
                    empWorkData.staff_pk = work.empData.pk;
                    empWorkData.staff_no = work.empData.v_no;
                    empWorkData.staff_name = work.empData.v_name;

                    // Records the dispatch: the send count goes up by one (for example, 3 becomes
                    // 4), the dispatch time is stamped, and both are written back through
                    // UpdateSendColckNumber.
                    work.ItemData.i_send_colck_number = work.ItemData.i_send_colck_number + 1;
                    work.ItemData.t_pz_clock_time = DateTime.Now;
                    AttendanceShiftManager.Instance.UpdateSendColckNumber(work.ItemData);
                    // Marking the entry as in use and setting i_type to 1 on the cached objects
                    // means later calls that use this same list see the technician as unavailable.
                    work.Status = (int)EmpStatus.EmpShiYong;
                    work.empData.i_type = 1;
                }
            }
            catch
            {
            }

            // Every exception is swallowed. If one occurs after the model was built, for example
            // while persisting the send count, the model is still returned; if it occurs earlier,
            // the result is null.
            return empWorkData;
        }

        #endregion
    }
}
