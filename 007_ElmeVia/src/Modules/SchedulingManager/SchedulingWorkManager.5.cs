/*
 * Orders a list of staff entries by the mode in the shared m_i_row_clock_mode, rebuilds the shared
 * m_trueWorkList queue from that order and saves the new numbers through AttendanceShiftManager.
 * SortEmpWorkList sorts first. It then takes the entries with offline work, gives them fixed
 * numbers from 0 and logs them. Last, it appends each entry also found in m_workList to the queue,
 * with an original number one above the queue's current maximum. The static flag mf0PDGPSqg
 * changes which entries get fixed numbers and how queue positions are set. IsOrderedMode sorts
 * mode values into ordered and not ordered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.BLL.BaseDataManagement;

namespace ElmeVia.Modules.SchedulingManager
{
    public partial class SchedulingWorkManager
    {
        #region 【人员上班排序】
        /// <summary>
        /// Reads m_workList and changes the static m_trueWorkList, so both must be set before the
        /// call; entries are matched across lists by empData.i_person, not by reference.
        /// </summary>
        static void SortEmpWorkList(List<WordStaffInfo> m_listEmp)
        {
            if (m_listEmp == null || m_listEmp.Count == 0)
            {
                return;
            }
            string strLog = "";
            // Each case only sets the order and a log label and filters nothing. Reassigning
            // m_listEmp makes it point to a new list, so only mode 0 reorders the caller's list in
            // place.
            switch (m_i_row_clock_mode)
            {
                case 0:
                    strLog += "随机排序 ";
                    #region 【随机排序】
                    Random random = new Random();
                    int x, y;
                    WordStaffInfo temp = null;
                    for (int i = 0; i < m_listEmp.Count; i++)
                    {
                        // Each pass rotates three slots: old [i] goes to x, old [y] to i and old
                        // [x] to y. When x equals y nothing moves, and when i equals x it is a
                        // plain swap of i and y.
                        x = random.Next(0, m_listEmp.Count - 1);
                        y = random.Next(0, m_listEmp.Count - 1);
                        temp = m_listEmp[x];

                        m_listEmp[x] = m_listEmp[i];
                        m_listEmp[i] = m_listEmp[y];
                        m_listEmp[y] = temp;
                    }
                    #endregion
                    break;
                case 1:
                    strLog += "按离线工作量从多到少排序 ";
                    #region 【按离线工作量从多到少排序】
                    // OrderBy is stable, so the second key becomes the main one and the
                    // i_fixed_number order only breaks ties. Amounts 5, 9, 5 with fixed numbers 2,
                    // 1, 1 give (9,1), (5,1), (5,2).
                    m_listEmp = m_listEmp.OrderBy(o => o.empData.i_fixed_number).OrderByDescending(o => o.UnOnClockAmount).ToList();
                    #endregion
                    break;
                case 2:
                    strLog += "按离线工作量从少到多排序 ";
                    #region 【按离线工作量从少到多排序】
                    // Same stable two-step sort, but ascending: least offline work first, with
                    // ties ordered by i_fixed_number.
                    m_listEmp = m_listEmp.OrderBy(o => o.empData.i_fixed_number).OrderBy(o => o.UnOnClockAmount).ToList();
                    #endregion
                    break;
                case 3:
                    strLog += "按工号排序 ";
                    #region 【按工号排序】
                    m_listEmp = m_listEmp.OrderBy(o => o.empData.i_fixed_number).ToList();
                    #endregion
                    break;
                case 4:
                    strLog += "按工资号排序 ";
                    #region 【按工资号排序】
                    // Uses the same key as mode 3, so modes 3 and 4 give the same order.
                    m_listEmp = m_listEmp.OrderBy(o => o.empData.i_fixed_number).ToList();
                    #endregion
                    break;
                case 5:
                    strLog += "按休假工作量排序 ";
                    #region 【休假工作量排序】
                    // AnnualSort ascending, with ties ordered by i_fixed_number.
                    m_listEmp = m_listEmp.OrderBy(o => o.empData.i_fixed_number).OrderBy(o => o.AnnualSort).ToList();
                    #endregion
                    break;
                case 6:
                    strLog += "按上次刷卡时间排序 ";
                    #region 【按上次刷卡时间排序次】
                    foreach (WordStaffInfo tem in m_listEmp)
                    {
                        // Entries with status 0 get a t_sb_time three years ahead, so they sort
                        // after every real earlier time. This writes into the shared empData, so
                        // the changed time stays after the call.
                        if (tem.empData != null && tem.empData.i_status == 0)
                        {
                            tem.empData.t_sb_time =DateTime.Now .AddYears (3);
                        }

                    }
                    m_listEmp = m_listEmp.OrderBy(o => o.empData.t_sb_time).ToList();
                    #endregion
                    break;
            }
            // Sorts by i_fixed_number only when no mode above chose an order, and the loop at
            // the end follows this order.
            if (m_i_row_clock_mode < 0 || m_i_row_clock_mode > 6)
            {
                m_listEmp = m_listEmp.OrderBy(o => o.empData.i_fixed_number).ToList();
            }
            // Keeps the sorted order: the time order in mode 6 and the shuffled order in mode 0.
            List<WordStaffInfo> resultList = m_listEmp.Where(o => o.UnOnClockAmount > 0).ToList();

            if (resultList != null && resultList.Count > 0)
            {
                if (SchedulingWorkManager.m_i_row_clock_mode == 5)
                {
                    #region 【处理休假工作量特殊情况】
                    // Moves the first entry with offline work to the end, so [A,B,C] becomes
                    // [B,C,A]; the same person also moves to the end of m_listEmp.
                    WordStaffInfo morninghot = resultList.FirstOrDefault();
                    resultList.Remove(morninghot);
                    resultList.Add(morninghot);

                    WordStaffInfo morninghot1 = m_listEmp.FirstOrDefault(o => o.empData.i_person == morninghot.empData.i_person);
                    if (morninghot1 != null)
                    {
                        m_listEmp.Remove(morninghot1);
                        m_listEmp.Add(morninghot1);
                    }
                    #endregion
                }
                if (SchedulingWorkManager.m_i_row_clock_mode == 6)
                {
                    #region 【处理刷卡时间特殊情况】
                    // Takes these people out of the queue, then drops status 0 and 3 from
                    // resultList, so those two statuses leave the queue and get no fixed number
                    // here.
                    foreach (WordStaffInfo tem in resultList)
                    {
                        WordStaffInfo temp = m_trueWorkList.FirstOrDefault(o => o.empData.i_person == tem.empData.i_person);
                        if (temp != null)
                        {
                            m_trueWorkList.Remove(temp);
                        }
                    }

                    resultList = resultList.Where(o => o.empData.i_status != 0 && o.empData.i_status != 3).ToList();
                    #endregion
                }

                if (mf0PDGPSqg == 0)
                {
                    // Flag 0 replaces the mode's order with OnClockAmount ascending, and ties keep
                    // the mode's order. resultList is rebuilt from every entry with a non-zero
                    // OnClockAmount, which undoes the filters above.
                    m_listEmp = m_listEmp.OrderBy(o => o.OnClockAmount).ToList();
                    resultList = m_listEmp.Where(o => o.OnClockAmount != TimeSpan.Zero).ToList();
                }
                // Checked again because the mode 6 filter or the flag 0 rebuild can leave the list
                // empty.
                if (resultList != null && resultList.Count > 0)
                {
                    LogManager.SystemLogger.InsertLoggerToSystem("系统信息", strLog, 0);
                    string strEmp = "";
                    
                    if (mf0PDGPSqg == 0)
                    {
                        strEmp = "【预先上班工号列表：" + strEmp;
                    }

                    int fixedNumber = 0;

                    foreach (WordStaffInfo empEmp in resultList)
                    {

                        // Taking the person out of the queue lets the final loop append them at
                        // the back with a new original number, if they are in m_workList.
                        WordStaffInfo item = m_trueWorkList.FirstOrDefault(o => o.empData.i_person == empEmp.empData.i_person);
                        if (item != null)
                        {
                            m_trueWorkList.Remove(item);
                        }

                        if (m_i_row_clock_mode == 1 || m_i_row_clock_mode == 2)
                        {
                            strEmp += string.Format("[{0}·{1}分钟]", empEmp.empData.v_no, empEmp.OnClockAmount);
                        } else {
                            strEmp += string.Format("[{0}]", empEmp.empData.v_no);
                        }

                        // Post-increment, so the first entry gets 0, the next 1, and so on in
                        // resultList order.
                        empEmp.ItemData.i_fixed_number = (fixedNumber++);

                        AttendanceShiftManager.Instance.UpdateFixedNumber(empEmp.ItemData);
                    }


                    // Closes the bracket of the list text and appends the text of the static
                    // values E1IPrJxeUJ and IpOPC45Ke1.
                    strEmp += "】 " + E1IPrJxeUJ.ToString() + " - " + IpOPC45Ke1.ToString();

                    LogManager.SystemLogger.InsertLoggerToSystem("系统信息", strEmp, 0);
                }
            }
            WordStaffInfo temp1 = null;
            int i_original_num = 0;
            // Walks m_listEmp in its final order, so queue order follows the sort. Only people
            // also found in m_workList are touched.
            foreach (WordStaffInfo entity in m_listEmp)
            {
                temp1 = m_workList.FirstOrDefault(o => o.empData.i_person == entity.empData.i_person);
                if (temp1 != null)
                {
                    entity.WorkFlag = 1;
                    if (m_trueWorkList != null && m_trueWorkList.Count > 0)
                    {
                        // The maximum is nullable and null maps to 0; originals 1, 3, 4 give 5
                        // below. If the queue is empty, i_original_num keeps its value from the
                        // previous pass.
                        i_original_num = m_trueWorkList.Max(o => o.ItemData.i_original_number) ?? 0;
                    }
                    // Set even for people already in the queue or skipped below, but saved only in
                    // the branches that call UpdateOriginalNumber.
                    entity.ItemData.i_original_number = (i_original_num + 1);
                    WordStaffInfo temp2 = m_trueWorkList.FirstOrDefault(o => o.empData.i_person == entity.empData.i_person);
                    if (temp2 == null)
                    {
                        if (m_i_row_clock_mode == 6)
                        {
                            #region 【刷卡时间升序，刷过卡的人员也排上去】
                            if (m_i_row_clock_mode == 6)
                            {
                                // Status 0 and 3 people stay out of the queue but keep WorkFlag 1
                                // and the unsaved original number set above.
                                if (entity.empData.i_status == 0 || entity.empData.i_status == 3)
                                {
                                    continue;
                                }
                            }
                            #endregion
                        }

                        switch (mf0PDGPSqg)
                        {
                            case 0:
                            case 2:
                                #region 【末次刷卡按顺序】
                                // Finds the queue entry whose current number equals the highest
                                // original number. If it exists, the new entry copies its
                                // i_now_number, e.g. 4 when the maximum is 4; otherwise it keeps
                                // its own.
                                temp1 = m_trueWorkList.FirstOrDefault(o => o.ItemData.i_now_number == i_original_num);
                                if (temp1 != null)
                                {
                                    entity.ItemData.i_now_number = temp1.ItemData.i_now_number;
                                    AttendanceShiftManager.Instance.UpdateNowNumber(entity.ItemData);
                                }
                                m_trueWorkList.Add(entity);
                                AttendanceShiftManager.Instance.UpdateOriginalNumber(entity.ItemData);
                                #endregion
                                break;
                            case 1:
                                #region 【插队】
                                // Places the entry right after the queue's current length, so 3
                                // entries give number 4. A flag value other than 0, 1 or 2 adds
                                // nothing.
                                entity.ItemData.i_now_number = (m_trueWorkList.Count + 1);
                                m_trueWorkList.Add(entity);
                                AttendanceShiftManager.Instance.UpdateNowNumber(entity.ItemData);
                                AttendanceShiftManager.Instance.UpdateOriginalNumber(entity.ItemData);
                                #endregion
                                break;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Modes 3, 5, 6 and 7 count as ordered, and every other value does not. SortEmpWorkList
        /// has no case for 7, so there it gets the i_fixed_number sort.
        /// </summary>
        static bool IsOrderedMode(int mode)
        {
            switch (mode)
            {
                case 3:
                case 5:
                case 6:
                case 7:
                    return true;
                default:
                    return false;
            }
        }
    }
}
