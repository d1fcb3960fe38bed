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
using ElmeVia.Common;
using ElmeVia.Modules.ParameterSetting;
using BelleRa;
using ObleTra;
using WebSocketSharp;

namespace ElmeVia.Modules.SchedulingManager
{

    public partial class SchedulingWorkManager
    {
        #region 技师排钟相关参数

        public static int m_i_row_clock_type = 0; // 排钟类型 0 :系统默认 1：自定义列

        // 排钟列数设定
        public static int m_i_row_clock_mode = 4;

        /// <summary>
        /// 钟牌数字达到并列情况可否插牌（1-可插牌，0-不可插牌）
        /// </summary>
        private static int m_i_insert_card_allow;
        /// <summary>
        /// 插钟号后，点钟的钟号取这个牌后面未上钟的技师钟号
        /// </summary>
        public static int m_i_staff_autosort_staff_state;
        // 小项为0不能点钟
        private static int m_i_small_items_no_click;
        // 技师回钟规则
        private static int m_i_clock_way;
        // 点钟是否轮转类型
        private static int m_i_select_clock_return_rules;
        // 轮钟回钟类型
        private static int m_i_wheel_clock_return_rules;
        // 加钟回钟类型
        private static int m_i_jia_clock_return_rules;
        // 钟数回钟类型
        private static int m_i_oclock_return_rules;
        // 点钟回钟类型
        private static int m_i_clock_rules_return_technician;
        // 上钟改为何种状态
        private static int m_i_clock_rules_change_technician;
        // 加钟回钟规则
        private static int m_i_overtime_return_rules;
        // 叫钟回钟规则
        private static int m_i_call_return_rules;
        // 叫钟优先选钟回钟规则
        private static int m_i_call_select_clock_add_one_wheel;
        // 排钟插牌机制
        private static int m_i_clock_identical_sort_mode;
        // 点钟几号牌方式
        private static int m_i_click_number_type;
        // 先上钟更改排钟机制
        private static int m_i_pre_sent_emp_setting;
        // 钟班重叠机制
        private static int m_i_shif_overlap;
        #endregion

        /// <summary>
        /// These lists are static and shared by the UI and background threads. m_trueWorkList is
        /// replaced by a new sorted list on each refresh, not sorted in place.
        /// </summary>
        public static List<base_new_server_work> m_newServerWork = new List<base_new_server_work>();
        public static List<emp_staff_info> m_empModelList = new List<emp_staff_info>();
        public static List<base_attendance_shift> m_attendanceShiftList = new List<base_attendance_shift>();
        public static List<base_attendance_shift_user> m_attendanceStaffList = new List<base_attendance_shift_user>();
        public static List<WordStaffInfo> m_workList = new List<WordStaffInfo>();
        // 排除禁钟等状态的技师数据
        // 当前排钟技师组数据
        public static List<WordStaffInfo> m_trueWorkList = new List<WordStaffInfo>();
        // 排除禁钟等状态的技师状态集合
        public static Dictionary<int, EmpStatus> m_emp_status_dic = new Dictionary<int, EmpStatus>();
        /// <summary>
        /// Both timestamps start at the moment the type is first used.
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
            string insertCard = (string)WorkParamenterSetting.v_card_insertion_allowed.GetCacheValue();
            // Every setting follows the same rule: a null, empty or blank value means the default,
            // and anything else must parse as an integer or Convert.ToInt32 throws.
            if (insertCard == null || insertCard.Trim().Equals(string.Empty))
                m_i_insert_card_allow = 0;
            else
                m_i_insert_card_allow = Convert.ToInt32(insertCard);

            string v_shif_overlap = (string)WorkParamenterSetting.v_shif_overlap.GetCacheValue();
            if (v_shif_overlap == null || v_shif_overlap.Trim().Equals(string.Empty))
                m_i_shif_overlap = 0;
            else
                m_i_shif_overlap = Convert.ToInt32(v_shif_overlap);

            // This value is read from the setting store rather than the parameter cache used by
            // the others.
            string autoSortState = (string)ReadSettingValue(GetSettingStore(), GetResourceString(9588), null);
            if (autoSortState == null || autoSortState.Trim().Equals(string.Empty))
                m_i_staff_autosort_staff_state = 0;
            else
                m_i_staff_autosort_staff_state = Convert.ToInt32(autoSortState);

            string smallnoclick = (string)WorkParamenterSetting.i_small_items_no_click.GetCacheValue();
            if (smallnoclick == null || smallnoclick.Trim().Equals(string.Empty))
                m_i_small_items_no_click = 0;
            else
                m_i_small_items_no_click = Convert.ToInt32(smallnoclick);

            string clockWay = (string)WorkParamenterSetting.i_clock_return_way.GetCacheValue();
            if (clockWay == null || clockWay.Trim().Equals(string.Empty))
                m_i_clock_way = 0;
            else
                m_i_clock_way = Convert.ToInt32(clockWay);

            string selectclockreturnrules = (string)WorkParamenterSetting.i_select_clock_return_rules.GetCacheValue();
            if (selectclockreturnrules == null || selectclockreturnrules.Trim().Equals(string.Empty))
                m_i_select_clock_return_rules = 0;
            else
                m_i_select_clock_return_rules = Convert.ToInt32(selectclockreturnrules);

            string wheelclockrules = (string)WorkParamenterSetting.i_wheel_clock_return_rules.GetCacheValue();

            if (wheelclockrules == null || wheelclockrules.Trim().Equals(string.Empty))
                m_i_wheel_clock_return_rules = 0;
            else
                m_i_wheel_clock_return_rules = Convert.ToInt32(wheelclockrules);

            string jiaclockreturnrules = (string)WorkParamenterSetting.i_jia_clock_return_rules.GetCacheValue();
            if (jiaclockreturnrules == null || jiaclockreturnrules.Trim().Equals(string.Empty))
                m_i_jia_clock_return_rules = 0;
            else
                m_i_jia_clock_return_rules = Convert.ToInt32(jiaclockreturnrules);

            string oclockreturnrules = (string)WorkParamenterSetting.i_oclock_return_rules.GetCacheValue();
            if (oclockreturnrules == null || oclockreturnrules.Trim().Equals(string.Empty))
                m_i_oclock_return_rules = 0;
            else
                m_i_oclock_return_rules = Convert.ToInt32(oclockreturnrules);

            string overtime_return_rules = (string)WorkParamenterSetting.i_overtime_return_rules.GetCacheValue();
            if (overtime_return_rules == null || overtime_return_rules.Trim().Equals(string.Empty))
                m_i_overtime_return_rules = 0;
            else
                m_i_overtime_return_rules = Convert.ToInt32(overtime_return_rules);

            string call_return_rules = (string)WorkParamenterSetting.i_call_return_rules.GetCacheValue();
            if (call_return_rules == null || call_return_rules.Trim().Equals(string.Empty))
                m_i_call_return_rules = 0;
            else
                m_i_call_return_rules = Convert.ToInt32(call_return_rules);

            string call_select_clock_add_one_wheel = (string)WorkParamenterSetting.i_call_select_clock_add_one_wheel.GetCacheValue();
            if (call_select_clock_add_one_wheel == null || call_select_clock_add_one_wheel.Trim().Equals(string.Empty))
                m_i_call_select_clock_add_one_wheel = 0;
            else
                m_i_call_select_clock_add_one_wheel = Convert.ToInt32(call_select_clock_add_one_wheel);

            string rulesreturntechnician = (string)WorkParamenterSetting.i_clock_rules_return_technician.GetCacheValue();
            if (rulesreturntechnician == null || rulesreturntechnician.Trim().Equals(string.Empty))
                m_i_clock_rules_return_technician = 0;
            else
                m_i_clock_rules_return_technician = Convert.ToInt32(rulesreturntechnician);

            // The default here is 2, not 0 like the other rules.
            string clock_rules_change_technician = (string)WorkParamenterSetting.i_clock_rules_change_technician.GetCacheValue();
            if (clock_rules_change_technician == null || clock_rules_change_technician.Trim().Equals(string.Empty))
                m_i_clock_rules_change_technician = 2;
            else
                m_i_clock_rules_change_technician = Convert.ToInt32(clock_rules_change_technician);

            // Row clock mode and type keep their field defaults of 4 and 0 when the setting is
            // blank, rather than being reset.
            string row_clock_mode = (string)WorkParamenterSetting.v_row_clock_mode.GetCacheValue();
            if (!(row_clock_mode == null || row_clock_mode.Trim().Equals(string.Empty)))
            {
                m_i_row_clock_mode = Convert.ToInt32(row_clock_mode);
            }

            string row_clock_type = (string)WorkParamenterSetting.v_row_clock_type.GetCacheValue();
            if (!(row_clock_type == null || row_clock_type.Trim().Equals(string.Empty)))
            {
                m_i_row_clock_type = Convert.ToInt32(row_clock_type);
            }


            string i_clock_identical_sort_mode = (string)WorkParamenterSetting.i_clock_identical_sort_mode.GetCacheValue();
            if (i_clock_identical_sort_mode == null || i_clock_identical_sort_mode.Trim().Equals(string.Empty))
                m_i_clock_identical_sort_mode = 0;
            else
                m_i_clock_identical_sort_mode = Convert.ToInt32(i_clock_identical_sort_mode);


            string i_click_number_type = (string)WorkParamenterSetting.i_click_number_type.GetCacheValue();
            if (i_click_number_type == null || i_click_number_type.Trim().Equals(string.Empty))
                m_i_click_number_type = 0;
            else
                m_i_click_number_type = Convert.ToInt32(i_click_number_type);

            string i_pre_sent_emp_setting = (string)WorkParamenterSetting.i_pre_sent_emp_setting.GetCacheValue();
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
            // BeginInvoke runs LoadWorkInfo on a thread-pool thread, so the caller, which may be
            // the UI thread, is not held up by the delay or the status update.
            MethodInvoker task = new MethodInvoker(LoadWorkInfo);
            task.BeginInvoke(null, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
    public static async void LoadWorkInfo()
    {
        // The delay postpones the refresh by about 1.5 seconds after it is requested.
        await Task.Delay(1480);
        try
        {
            using (System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource())
            {
                using (SchedulingDataLogicPublicClass upState = new SchedulingDataLogicPublicClass())
                {
                    // The status update and the LED event run on a separate task. WaitAll blocks
                    // until it finishes, so upState is not disposed while still in use.
                    System.Threading.Tasks.Task t1=System.Threading.Tasks.Task.Factory.StartNew(() => {

                        upState.UpEmpStatus(true);

                        // 如果不绑定钟号  则不需要温柱
                        if (ZenrarenSaveLoadXmlFileData.workData.m_i_bind_work_number == 0)
                        {
                            // The handler is checked for null because it is only set when an LED
                            // display is registered.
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
                    // Exceptions thrown inside the task come back here wrapped in an
                    // AggregateException and end up in the log below.
                    System.Threading.Tasks.Task.WaitAll(t1);
                }
            }
        }
        catch (Exception ex)
        {
            ZenrarenWriteLogToFile.WriteGeneralLogToDefault(typeof(SchedulingWorkManager), ex);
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
            QuaviNex.ZenrarenMemLocalServiceProxy.ServerStaffWorkModel empWorkData = null;
            try
            {
                // With loadFlag the queue is re-sorted and renumbered first, and its statuses come
                // from the dictionary as it stands. Without it, only the status dictionary is
                // refreshed and the current order is used.
                if (loadFlag)
                    UpTrueWorkList();
                else
                    m_emp_status_dic = new EmployeeManager().GetEmployeeModelStatus();

                // When auto-sort state is 0, no one is picked. The statuses above are still
                // refreshed.
                if (m_i_staff_autosort_staff_state == 0)
                    return null;

                // 排除筛除安钟中等状态等技师组数据
                base_attendance_staff_server abstractwork = null;

                foreach (WordStaffInfo work in m_trueWorkList)
                {
                    // The first staff member in queue order who passes every filter is chosen, and
                    // the loop stops on the next pass.
                    if (empWorkData != null)
                    {
                        break;
                    }

                    if (m_emp_status_dic != null)
                    {
                        // A fresh status from the dictionary overrides the cached one. Staff
                        // missing from it keep their previous status.
                        if (m_emp_status_dic.ContainsKey(GetEmpPk(work.empData)))
                        {
                            work.Status = (int)m_emp_status_dic[GetEmpPk(work.empData)];
                        }
                    }

                    if (work.Status != (int)EmpStatus.WORK_AVALIABLE)   // 如果员工状态不可用（空闲）则不安排技师任务
                    {
                        continue;
                    }

                    if (work.WorkFlag == 0)
                    {
                        continue;
                    }

                    // strJiShiType 2 accepts either gender. Any other value must equal the staff
                    // member's i_gender.
                    if (strJiShiType != 2 && strJiShiType != work.empData.i_gender)
                    {
                        continue;
                    }

                    // -1 skips the service check. Any other key requires the staff member to have
                    // a matching staff-service record.
                    if (i_server_pk != -1)
                    {
                        abstractwork = (base_attendance_staff_server)GetStaffServer(GetSchedulingDataContext(), work.ItemData.i_emp_pk.Value, i_server_pk);
                        if (abstractwork == null)
                        {
                            continue;
                        }

                        if (i_server_pk == 0)
                        {
                            continue;
                        }
                    }

                    if (!IsEmpMatchOrder(work.empData, ddno))
                    {
                        continue;
                    }

                    empWorkData = new QuaviNex.ZenrarenMemLocalServiceProxy.ServerStaffWorkModel();
                    empWorkData.OnAddEmpWorkInfo(GetEmpPk(work.empData));
                    SetStaffNumber(empWorkData, GetStaffNumber(work.empData));
                    SetStaffName(empWorkData, GetStaffName(work.empData));

                    // Marking the pick bumps the send count and the dispatch time, and both feed
                    // the next sort. Status 6 and i_type 1 are set in memory so a second call
                    // before the next refresh does not pick the same person again.
                    work.ItemData.i_send_colck_number = work.ItemData.i_send_colck_number + 1;
                    work.ItemData.t_pz_clock_time = DateTime.Now;
                    UpdateServerWorkState(GetSchedulingDataContext(), work.ItemData);
                    work.Status = 6;
                    work.empData.i_type = 1;
                }
            }
            catch
            {
            }

            return empWorkData;
        }

        #endregion
        #region 格式化全部技师数据进技师列表producticalWork
        /// <summary>
        /// 将技师集合按参数设置中的规则进行排序，并按排序结果重新编排技师钟号，
        /// 钟号有变化的技师保存到排钟表中
        /// </summary>
        /// <param name="flag"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpTrueWorkList(bool flag = false)
        {
            try
            {
                int newNumber = 0;

                string accordTake = (string)WorkParamenterSetting.i_accordance_take_turns_clock_number_sort.GetCacheValue();
                if (accordTake == GetResourceString(9648))
                {
                    // Rotation by send count only: the staff member with the fewest sends moves to
                    // the front. The stable sort keeps the previous order among equal counts.
                    m_trueWorkList = m_trueWorkList.OrderBy(m => m.ItemData.i_send_colck_number).ToList();
                }
                else if (m_i_clock_identical_sort_mode == 1)
                {
                    if (m_i_shif_overlap == 2)
                    {
                        // Shift overlap mode 2 hands ordering to the shift-aware sort instead of
                        // the clock-number keys.
                        SortTrueWorkListByShift();
                    }
                    else
                    {
                        // Each OrderBy re-sorts the whole list and LINQ's OrderBy is stable, so
                        // i_last_clock_number is the primary key, t_last_clock_time breaks its
                        // ties, and i_send_colck_number breaks the remaining ties. Example: two
                        // staff with last number 3 fall back to the earlier last clock time.
                        m_trueWorkList = m_trueWorkList.OrderBy(m => m.ItemData.i_send_colck_number).OrderBy(m => m.ItemData.t_last_clock_time).OrderBy(m => m.ItemData.i_last_clock_number).ToList();
                    }
                }
                else
                {
                    // The last OrderBy wins, so t_clock_time is the primary key and
                    // i_send_colck_number only orders staff with equal clock times.
                    m_trueWorkList = m_trueWorkList.OrderBy(m => m.ItemData.i_send_colck_number).OrderBy(m => m.ItemData.t_clock_time).ToList();
                }

                base_new_server_work work = null;
                foreach (WordStaffInfo tt in m_trueWorkList)
                {
                    // Numbers start at 1 and follow the new sorted order. Example: with three
                    // staff in the list, they get 1, 2 and 3 whatever numbers they held before.
                    newNumber++;

                    // Statuses come from the dictionary filled by the last status refresh. Staff
                    // missing from it are treated as free, so someone who was never reported is
                    // not hidden from the queue.
                    if (m_emp_status_dic.ContainsKey(GetEmpPk(tt.empData)))
                    {
                        tt.Status = (int)m_emp_status_dic[GetEmpPk(tt.empData)];
                    }
                    else
                    {
                        // 如果员工状态集合中该技师状态不存在
                        tt.Status = (int)EmpStatus.FREE;
                    }

                    // Only staff whose number changed reach the database calls below, which keeps
                    // renumbering cheap when the order is stable.
                    if (tt.ItemData.i_now_number == newNumber)
                    {
                        continue;
                    }

                    // 设置技师的编号为当前排序序号
                    tt.ItemData.i_now_number = newNumber;
                    work = (base_new_server_work)GetServerWork(GetSchedulingDataContext(), GetServerWorkKey(tt.ItemData));
                    // The row is saved when no stored row is found or the stored number is
                    // non-zero. A stored row already at 0 is left alone unless flag forces the
                    // save.
                    if (work == null || work.i_now_number != 0)
                    {
                        SaveServerWork(GetSchedulingDataContext(), tt.ItemData);
                    }

                    // With flag set, every renumbered row is saved, even one skipped by the check
                    // above.
                    if (flag)
                    {
                        SaveServerWork(GetSchedulingDataContext(), tt.ItemData);
                    }
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
