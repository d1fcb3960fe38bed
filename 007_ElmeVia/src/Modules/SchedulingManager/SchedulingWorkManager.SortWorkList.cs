/*
 * Builds a per-employee work list from newly received server work records and reorders it into a
 * queue. GetWorkListData joins each record with its employee, status and shift, replaces that
 * employee's earlier entry in m_workList and copies the non-null entries into m_trueWorkList.
 * SortWordNumberData then rewrites m_trueWorkList in place. Entries without a turn number come
 * first, by shift start time, followed by turn-numbered entries deduplicated by employee and
 * reordered by turn and fixed number. Both methods work on shared static lists, and the sort
 * reorders whatever m_trueWorkList holds when it runs.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using QuaviNex.Log;

namespace ElmeVia.Modules.SchedulingManager
{
    public partial class SchedulingWorkManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SortWordNumberData()
        {
            // Entries without a turn number are ordered by the time of day their shift starts, and
            // they end up ahead of every turn-numbered entry.
            var freeList = m_trueWorkList.Where(c => c.ItemData.i_turn_number == null).OrderBy(c => c.startTime).ToList();
            var turnList = m_trueWorkList.Where(c => c.ItemData.i_turn_number != null).OrderBy(c => c.ItemData.i_turn_number).ToList();
            // With zero or one turn entries, deduplication and reordering are skipped.
            if (turnList.Count > 1)
            {
                //去重复
                var empDic = new Dictionary<int, WordStaffInfo>();
                var distinctList = new List<WordStaffInfo>();
                foreach (var workData in turnList)
                {
                    // Keeps the first entry seen for each employee pk and drops later ones for the
                    // same employee. Entries that share this turn number are pulled in together,
                    // so turn-number order is kept.
                    if (!empDic.ContainsKey(workData.empData.pk))
                    {
                        empDic.Add(workData.empData.pk, workData);
                        distinctList.Add(workData);
                    }
                    var same = turnList.Where(x => x.ItemData.i_turn_number == workData.ItemData.i_turn_number).ToList();
                    if (same != null && same.Count != 0)
                    {
                        foreach (var sameData in same)
                        {
                            if (empDic.ContainsKey(sameData.empData.pk))
                            {
                                continue;
                            }
                            empDic.Add(sameData.empData.pk, sameData);
                            distinctList.Add(sameData);
                        }
                    }
                }
                turnList = distinctList;
                for (var i = 0; i < turnList.Count - 1; i++)
                {
                    for (var j = turnList.Count - 1; j > i; j--)
                    {
                        // Only neighbours whose start times are out of order are swap candidates.
                        // For example, turns 1 and 1 starting at 09:00 then 08:00, with fixed
                        // numbers 2 and 1, are swapped. Equal fixed numbers leave them in place.
                        if (turnList[j - 1].startTime <= turnList[j].startTime)
                        {
                            continue;
                        }
                        var startFloat = turnList[j - 1].ItemData.i_turn_number;
                        var lastFloat = turnList[j].ItemData.i_turn_number;
                        var swap = startFloat > lastFloat;
                        if (!swap && startFloat == lastFloat)
                        {
                            swap = turnList[j - 1].ItemData.i_fixed_number > turnList[j].ItemData.i_fixed_number;
                        }
                        if (swap)
                        {
                            //任务交换
                            var tempData = turnList[j - 1];
                            turnList[j - 1] = turnList[j];
                            turnList[j] = tempData;
                        }
                    }
                }
            }
            m_trueWorkList.Clear();
            m_trueWorkList.AddRange(freeList);
            m_trueWorkList.AddRange(turnList);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void GetWorkListData()
        {
            // Nothing is rebuilt when auto sort or the clock type is off, or when no server work
            // arrived, and m_trueWorkList then keeps its previous contents.
            if (m_i_staff_autosort_staff_state == 0 || m_i_row_clock_type == 0 || m_newServerWork == null || m_newServerWork.Count == 0)
            {
                return;
            }
            emp_staff_info clockInfoData = null;
            base_attendance_shift shiftListinfo = null;
            WordStaffInfo item = null;
            foreach (var workData in m_newServerWork)
            {
                // Records whose employee is not in the loaded model list are logged and skipped.
                // The log includes the number and name when the employee lookup finds them,
                // otherwise the serialized record.
                clockInfoData = m_empModelList.FirstOrDefault(x => x.pk == workData.i_emp_pk);
                if (clockInfoData == null)
                {
                    LogHelper.Instance.WriteDebug(JsonConvert.SerializeObject(workData));
                    var empInfo = EmployeeManager.Instance.GetEmployeeInfoModel(workData.i_emp_pk.Value);
                    string msg = "员工工号：";
                    if (empInfo != null)
                    {
                        msg = msg + empInfo.v_no + " 未找到员工" + empInfo.v_name;
                    }
                    else
                    {
                        msg = "员工工号：" + JsonConvert.SerializeObject(workData) + " 未找到员工";
                    }
                    LogHelper.WriteLog("工牌信息:", msg, 0);
                    continue;
                }
                // A shift pk of 0, or one not found in the attendance shift list, produces no
                // entry.
                if (workData.i_bc_pk == 0)
                {
                    continue;
                }
                item = new WordStaffInfo();
                item.ItemData = workData;
                item.empData = clockInfoData;
                if (m_emp_status_dic.ContainsKey(clockInfoData.pk))
                {
                    // Employees with no recorded status default to 0.
                    item.Status = (int)m_emp_status_dic[clockInfoData.pk];
                }
                else
                {
                    item.Status = 0;
                }
                shiftListinfo = m_attendanceShiftList.FirstOrDefault(v => v.pk == item.ItemData.i_bc_pk);
                if (shiftListinfo == null)
                {
                    continue;
                }
                // Only the time of day of the shift start is kept, which is what the sort
                // compares.
                item.startTime = shiftListinfo.t_start_work_time.Value.TimeOfDay;
                item.OnClockAmount = 0m;
                item.WorkFlag = 1;
                // A newer record supersedes the employee's earlier entry instead of adding a
                // second one.
                var oldItem = m_workList.FirstOrDefault(w => w.ItemData.i_emp_pk == workData.i_emp_pk);
                if (oldItem != null)
                {
                    m_workList.Remove(oldItem);
                }
                m_workList.Add(item);
            }
            m_trueWorkList = m_workList.Where(w => w != null).ToList();
        }
    }
}
