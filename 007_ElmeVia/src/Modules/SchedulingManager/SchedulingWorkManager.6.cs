/*
 * Converts pending attendance work entries dated today or later into stored records and tells the
 * operator about each change. WorkSkipTip walks the shared m_newServerWork list in i_bc_pk order
 * and matches each entry to an employee in m_empModelList. Entries with a zero current count are
 * only dropped from the in-memory m_trueWorkList and m_workList. Otherwise, when IsWorkChanged
 * reports a change, the entry is snapshotted into a record, its counters are reset and it is
 * saved. It is then removed from both in-memory lists, announced in a prompt and pushed to the
 * device, and a summary prompt follows the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;

namespace ElmeVia.Modules.SchedulingManager
{
    public partial class SchedulingWorkManager
    {
        #region 考勤方法定义

        /// <summary>
        /// 考勤规则转换提示
        /// </summary>
        /// <returns></returns>
        private static void WorkSkipTip()
        {
            // A null or empty list returns before anything is shown or saved. The sort that
            // follows reassigns the shared field, so later readers also see the i_bc_pk order.
            if (m_newServerWork == null || m_newServerWork.Count == 0)
            {
                return;
            }
            // itemTip is rebuilt for each entry, while tip accumulates across the whole loop for
            // the closing summary.
            string itemTip = string.Empty;
            string tip = string.Empty;
            base_new_server_work_record baseNewServerRecord = null;

            //是否排序下
            m_newServerWork = m_newServerWork.OrderBy(p => p.i_bc_pk).ToList();

            foreach (var item in m_newServerWork)
            {
                // Only entries created today or later are handled. For example, an entry created
                // yesterday at 23:00 falls below today's midnight and is skipped.
                if (item.t_create_time.Value.Date < DateTime.Now.Date)
                {
                    continue;
                }

                emp_staff_info empInfo = m_empModelList.FirstOrDefault(p => p.emp_pk == item.i_emp_pk);
                if (empInfo == null)
                {
                    continue;
                }

                // A zero current count leaves nothing to archive, so the entry is only dropped
                // from the in-memory lists. The work-list entry is removed only when a matching
                // true-work entry was found first.
                if (item.i_now_number == 0)
                {
                    if (m_trueWorkList == null || m_trueWorkList.Count <= 0)
                    {
                        continue;
                    }
                    // Entries match on employee key plus the exact creation timestamp, not just
                    // the date.
                    var existTrueModel = m_trueWorkList.FirstOrDefault(p => p.i_emp_pk == item.i_emp_pk && p.t_create_time == item.t_create_time);
                    if (existTrueModel == null)
                    {
                        continue;
                    }
                    m_trueWorkList.Remove(existTrueModel);

                    var existWordModel = m_workList.FirstOrDefault(p => p.i_emp_pk == item.i_emp_pk && p.t_create_time == item.t_create_time);
                    if (existWordModel == null)
                    {
                        continue;
                    }
                    m_workList.Remove(existWordModel);
                    continue;
                }

                item.i_swipe_record_mode = empInfo.i_swipe_record_mode;
                itemTip = string.Format("员工:{0}-{3},时间段:{1}-{2}", item.s_emp_code, item.t_create_time.Value, DateTime.Now, empInfo.emp_name);
                // IsWorkChanged decides whether this entry needs conversion and may extend itemTip
                // through the ref parameter. Unchanged entries are left as they are.
                if (!IsWorkChanged(item, ref itemTip))
                {
                    continue;
                }

                //取pk值生成record
                baseNewServerRecord = (base_new_server_work_record)CommonFunctionManager.GetDbFunction().FindNewServerWorkRecord(item.i_emp_pk.Value, item.t_create_time.Value);
                // An existing stored record for the same employee and time is reused without
                // changes. Only a missing one is filled from the entry and inserted, and this
                // happens before the reset below, so it still copies the pre-reset counts.
                bool isNewRecord = baseNewServerRecord == null;
                if (isNewRecord)
                {
                    baseNewServerRecord = new base_new_server_work_record();
                    baseNewServerRecord.i_bc_pk = item.i_bc_pk;
                    baseNewServerRecord.i_bye_clock_number = item.i_bye_clock_number;
                    baseNewServerRecord.i_clock_number = item.i_clock_number;
                    baseNewServerRecord.i_emp_pk = item.i_emp_pk;
                    baseNewServerRecord.i_gender = item.i_gender;
                    baseNewServerRecord.i_now_number = item.i_now_number;
                    baseNewServerRecord.i_oclock_number = item.i_oclock_number;
                    baseNewServerRecord.i_select_clock_number = item.i_select_clock_number;
                    baseNewServerRecord.i_turn_number = item.i_turn_number;
                    baseNewServerRecord.i_send_colck_number = item.i_send_colck_number;
                    baseNewServerRecord.i_jia_clock_number = item.i_jia_clock_number;
                    baseNewServerRecord.i_overtime_number = item.i_overtime_number;
                    baseNewServerRecord.i_original_number = item.i_original_number;
                    baseNewServerRecord.i_operater_pk = item.i_operater_pk;
                    //获取出勤数
                    baseNewServerRecord.i_clock_on_number = item.GetRealAttendanceTime();
                    baseNewServerRecord.s_emp_code = item.s_emp_code;
                    baseNewServerRecord.i_emp_type = item.i_emp_type;
                    baseNewServerRecord.t_create_time = item.t_create_time;

                    //不存在
                    CommonFunctionManager.GetDbFunction().AddNewServerWorkRecord(baseNewServerRecord);
                }

                #region 数据预处理

                //数据规范
                item.i_overtime_number = 0;
                item.i_jia_clock_number = 0;
                item.i_oclock_number = 0;
                item.i_select_clock_number = 0;
                item.i_clock_number = 0;
                item.i_bye_clock_number = 0;
                item.i_send_colck_number = 0;
                item.i_turn_number = 0;
                // From this point item.t_create_time holds the current time, so the original one is
                // kept for the list lookups further down.
                var originalCreateTime = item.t_create_time;
                item.t_create_time = DateTime.Now;
                // For example, an entry with i_now_number 3 leaves this block with
                // i_original_number 3, i_now_number 0 and every clock counter at 0.
                item.i_original_number = item.i_now_number;
                item.i_now_number = 0;

                #endregion

                // The reset entry is written back, so the stored work row no longer carries the
                // counts now held by the record.
                CommonFunctionManager.GetDbFunction().UpdateNewServerWork(item);

                // The suffix reports whether the record was inserted or an earlier one was found.
                itemTip += isNewRecord ? ",已新增" : ",已更新";
                tip += string.Format("员工:{0}-{1},班次为：{2}", item.s_emp_code, empInfo.emp_name, item.i_original_number);
                Console.WriteLine(empInfo.emp_name);

                if (m_workList != null && m_workList.Count > 0)
                {
                    // Here the order is the reverse of the zero-count branch: the true-work entry
                    // is removed only when a work-list entry matched first.
                    var existWordModel = m_workList.FirstOrDefault(p => p.i_emp_pk == item.i_emp_pk && p.t_create_time == originalCreateTime);
                    if (existWordModel != null)
                    {
                        m_workList.Remove(existWordModel);

                        var existTrueModel = m_trueWorkList.FirstOrDefault(p => p.i_emp_pk == item.i_emp_pk && p.t_create_time == originalCreateTime);
                        if (existTrueModel != null)
                        {
                            m_trueWorkList.Remove(existTrueModel);
                        }
                    }
                }

                //提示
                Common.Dialog.MessageBoxZENRAREN.Show(Common.VariablesDefine.Tip, itemTip, 0);
                // Each archived entry is pushed to the device after its prompt is shown, one call
                // per entry.
                SyncWorkToDevice(item);
            }

            // The summary appears only when at least one entry was archived during the loop.
            if (tip != string.Empty)
            {
                Common.Dialog.MessageBoxZENRAREN.Show(Common.VariablesDefine.Tip, tip, 0);
            }
        }

        #endregion
    }
}
