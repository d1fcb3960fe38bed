/*
 * Matches workers to waiting clock orders for DispatchSequenceManager. getMinOrderBillEmpInfo
 * scans SchedulingWorkManager.m_trueWorkList and returns the eligible worker with the smallest
 * minute load for a room type. loadEmpList builds m_empWorkList from the list that
 * GetKongXianModelList returns, orders it by sort, and then starts a dispatch pass. upDataEmpInfo
 * either passes the worker key to DataServerHelper.IServer or calls arrangeEmpInfoServiceItem.
 * That method holds dispatchLock while setEmpWorkListValue walks m_empWorkList and hands each
 * worker with status 5 to AssignWaitingClockOrder and AssignAutoClockOrder, using the static lists
 * these calls share.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using QuaviNex.Core;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;
using ElmeVia.Common;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.SchedulingManager;
using ElmeVia.Models.Model;


namespace ElmeVia.Modules.EmployeeManagerMCB
{
    public partial class DispatchSequenceManager
    {
        /// <summary>
        /// 获取闲钟中最有资格替代指定员工的员工
        /// </summary>
        private static emp_staff_info getMinOrderBillEmpInfo(int roomtype,object o, List<bill_prestore_item> s,int x=0)
        {
            // A missing work list or a room type of 0 returns null at once; null is also returned
            // when no worker passes every filter below.
            if (SchedulingWorkManager.m_trueWorkList == null || roomtype==0)
            {
                return null;
            }
            emp_staff_info m_minEmp = null;
            int m_minCount = 0;
            // orderType is fixed at 1 here, so the minute-based branches below are the ones taken.
            int orderType = 1;
            base_attendance_staff_server m_staff = null;
            foreach (WordStaffInfo item in ElmeVia.Modules.SchedulingManager.SchedulingWorkManager.m_trueWorkList)
            {
                // Only workers with Status 5, 6 or 7 and a non-zero WorkFlag are candidates.
                if (item.Status == 5 || item.Status == 6 || item.Status == 7)
                {
                    if (item.WorkFlag != 0)
                    {
                        // An x of 0 applies no gender filter; otherwise x must equal i_gender + 1,
                        // so x = 1 keeps i_gender 0 and x = 2 keeps i_gender 1.
                        if (x != 0 && x != (item.empData.i_gender + 1)) continue;
                        // The worker stays a candidate only when getEmpNoBillNo returns true for
                        // its data and o, which is cast to string here.
                        if (SchedulingWorkManager.getEmpNoBillNo(item.empData, (string)o))
                        {
                           
                            // A worker for whom GetStaffServerList returns no record for this room
                            // type is skipped.
                            m_staff = AttendanceShiftManager.Instance.GetStaffServerList(item.ItemData.i_emp_pk.Value, roomtype);
                            if (m_staff != null && roomtype !=0)
                            {
                                // GroupbyEmpCompany holds the entries of s that
                                // getBillPrestoreItemContainEmp links to this worker; their
                                // durations form the queued part of the load.
                                List<bill_prestore_item> GroupbyEmpCompany = SchedulingWorkManager.getBillPrestoreItemContainEmp(s, item.empData);
                                int m_roomtypeCount = 0;
                                if (GroupbyEmpCompany == null || GroupbyEmpCompany.Count == 0)
                                {
                                    if (orderType == 1) //分钟类排钟
                                    {
                                        m_roomtypeCount = 0;
                                        // With no t_alone_time the full i_service_time counts;
                                        // otherwise only the minutes still left of it count.
                                        if (item.empData.t_alone_time == null)
                                        {
                                            m_roomtypeCount = m_roomtypeCount + item.empData.i_service_time.Value;
                                        }
                                        else
                                        {
                                            int surplusTime = 0;
                                            // Remaining minutes = t_alone_time + i_service_time −
                                            // now, truncated to int; for example, a start at 10:00
                                            // with 60 minutes, checked at 10:45, gives 15. A
                                            // result of zero or less adds nothing.
                                            surplusTime = (int)(((DateTime)item.empData.t_alone_time).AddMinutes(item.empData.i_service_time.Value) - DateTime.Now).TotalMinutes;
                                            if (surplusTime > 0)
                                            {
                                                m_roomtypeCount = m_roomtypeCount + surplusTime;
                                            }
                                        }
                                    }
                                    else //位数类排钟
                                    {
                                        m_roomtypeCount = 0;
                                    }
                                }
                                else
                                {
                                    if (orderType == 1) //分钟类排钟
                                    {
                                        // Load = the sum of i_service_duration over the linked
                                        // items (null counts as 0) plus the worker's remaining
                                        // service time; for example, items of 30 and 20 with 15
                                        // minutes left give 65.
                                        m_roomtypeCount = GroupbyEmpCompany.Sum(o2 => o2.i_service_duration ?? 0);
                                        if (item.empData.t_alone_time == null)
                                        {
                                            m_roomtypeCount = m_roomtypeCount + item.empData.i_service_time.Value;
                                        }
                                        else
                                        {
                                            int surplusTime = 0;
                                            surplusTime = (int)(((DateTime)item.empData.t_alone_time).AddMinutes(item.empData.i_service_time.Value) - DateTime.Now).TotalMinutes;
                                            if (surplusTime > 0)
                                            {
                                                m_roomtypeCount = m_roomtypeCount + surplusTime;
                                            }
                                        }
                                    }
                                    else if (orderType == 2) //位数类排钟
                                    {
                                        m_roomtypeCount = GroupbyEmpCompany.Count();
                                    }
                                }
                              
                                // The strict > keeps the earlier worker on a tie, so the order of
                                // m_trueWorkList breaks ties.
                                if (m_minEmp == null || m_minCount > m_roomtypeCount)
                                {
                                    m_minEmp = item.empData;
                                    m_minCount = m_roomtypeCount;
                                }
                            }
                        }
                    }
                }
            }
            return m_minEmp;
        }
        /// <summary>
        /// 加载当前员工等待排钟队列数据（根据当前公司等待排钟队列查询的员工队列要在当前公司闲钟员工队列）
        /// </summary>
        public static void loadEmpList()
        {
            try
            {
                // When either list is empty, m_empWorkList is left as it was and no dispatch pass
                // runs.
                List<emp_staff_info> empList = EmployeeManager.Instance.GetKongXianModelList();
                if (empList == null || empList.Count == 0 || m_waitForClockProjectList == null || m_waitForClockProjectList.Count == 0)
                {
                    return;
                }
                m_empWorkList.Clear();
                WordStaffInfo m_item = null;
                foreach (var item in empList)
                {
                    // A worker already in m_trueWorkList reuses that entry and takes its sort from
                    // ItemData.i_now_number. A null i_now_number throws on .Value, and the empty
                    // catch then leaves m_empWorkList partly built.
                    m_item = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(o => o.empData == item);
                    if (m_item != null)
                    {
                        m_item.sort = m_item.ItemData.i_now_number.Value;
                    }
                    else
                    {
                        m_item = new WordStaffInfo();
                        m_item.empData = item;
                        // A worker not yet in the work list gets the current max sort from
                        // m_workList. This places it at or after existing workers, and its
                        // WorkFlag 0 routes it through AssignWaitingClockOrder.
                        m_item.sort = SchedulingWorkManager.getEmpWorkListMaxSort(SchedulingWorkManager.m_workList);
                        m_item.WorkFlag = 0;
                    }
                    m_empWorkList.Add(m_item);
                }
                // OrderBy is stable, so entries with equal sort values keep the order returned by
                // GetKongXianModelList.
                m_empWorkList = m_empWorkList.OrderBy(o => o.sort).ToList();
                // A full pass follows the rebuild at once; null means the pass is not limited to
                // one worker.
                arrangeEmpInfoServiceItem(null);
            }
            catch
            {
            }
        }
       /// <summary>
       /// 更新员工信息
       /// </summary>
       /// <param name="empinfo">发钟时ID</param>
        public static void upDataEmpInfo(emp_staff_info empinfo=null)
        {
            // When DataServerHelper.IServer is set, no local dispatch happens. The worker pk is
            // passed to it, and a null empinfo does nothing.
            if (DataServerHelper.IServer != null)
            {
                if (empinfo != null)
                {
                    DataServerHelper.IServer.upDataEmpInfo(empinfo.pk);
                }
                return;
            }
            // Locally, null runs a pass over every worker, while a given worker limits the pass to
            // that worker.
            arrangeEmpInfoServiceItem(empinfo);
        }
        /// <summary>
        /// dispatchLock makes passes run one at a time. C# lock is reentrant on the same thread, so
        /// the nested call made from loadEmpList does not block.
        /// </summary>
        public static void arrangeEmpInfoServiceItem(emp_staff_info empinfo)
        {
            lock (dispatchLock)
            {
                setEmpWorkListValue(empinfo);
            }
        }
        private static void setEmpWorkListValue(object storeItem)
        {
            // The cast runs before the try, so an argument that is not an emp_staff_info throws to
            // the caller instead of being swallowed; null stays null and means all workers.
            emp_staff_info m_storeItem = new emp_staff_info();
            m_storeItem = (emp_staff_info)storeItem;
            try
            {
                if (!isEmpWorkListBuilt)
                {
                    // The flag is set before loadEmpList runs, so the nested
                    // arrangeEmpInfoServiceItem call inside loadEmpList skips this rebuild instead
                    // of recursing.
                    isEmpWorkListBuilt = true;
                    loadEmpList();
                    // If the rebuild left the list empty, the flag goes back to false and the next
                    // call tries again.
                    isEmpWorkListBuilt = m_empWorkList != null && m_empWorkList.Count > 0;
                }
                // Pending orders are reloaded on every call, while m_empWorkList is rebuilt only
                // through the flag above.
                loeadWaitForClockProject();
                if (m_empWorkList == null || m_waitForClockProjectList.Count == 0)
                { 
                    return;
                }
                int firstWaitClock = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_first_wait_clock).ConvertStringToInt();
                i_place_an_order_no_upper_bell = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_place_an_order_no_upper_bell);//甩牌是否上钟
                List<WaitForClockProject> lockWaitForClockProjectList = null;
                // A given worker missing from m_empWorkList is added from m_trueWorkList with sort
                // i_now_number, or as a new entry with the max sort and WorkFlag 0. Inserting at
                // index 0 and then sorting stably puts it ahead of others that share its sort
                // value.
                if (m_storeItem != null)
                {
                    WordStaffInfo m_orderInfo = m_empWorkList.FirstOrDefault(o => o.empData == m_storeItem);
                    if (m_orderInfo == null)
                    {
                        WordStaffInfo model = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(o => o.empData == m_storeItem);
                        if (model == null)
                        {
                            model = new WordStaffInfo();
                            model.empData = m_storeItem;
                            model.sort = SchedulingManager.SchedulingWorkManager.getEmpWorkListMaxSort(SchedulingManager.SchedulingWorkManager.m_workList);
                            model.WorkFlag = 0;
                        }
                        else
                        {
                            model.sort = (int)model.ItemData.i_now_number;//按钟钟表次序插入
                        }
                        m_empWorkList.Insert(0, model);//插入原先数据
                        m_empWorkList = m_empWorkList.OrderBy(o => o.sort).ToList(); //重新排序
                    }
                }
                DispatchSequenceManager.isPZFlag = true;
                foreach (var item in m_empWorkList)
                {
                    // Workers with i_error_state 1 are skipped; when a worker is given, all other
                    // workers are skipped as well.
                    if (item.empData.i_error_state == 1) continue;
                    if (m_storeItem != null && item.empData.pk != m_storeItem.pk)
                    {
                        continue;
                    }
                    // A fresh snapshot is taken per worker, so AssignAutoClockOrder sees the orders as they
                    // stand before this worker's turn.
                    lockWaitForClockProjectList = System.Linq.Enumerable.ToList(m_waitForClockProjectList);
                    // Status is read fresh from EmployeeManager rather than from the cached entry,
                    // and only status 5 goes on to assignment.
                    int status = SchedulingWorkManager.getEmpinfoStatus(EmployeeManager.Instance, item.empData.pk);
                    if (status != 5) continue;
                    // Flagged workers go straight to order assignment unless parameter
                    // i_first_wait_clock is 1. Otherwise AssignWaitingClockOrder runs first, and assignment
                    // follows only if it left a bill number and WorkFlag 1.
                    if (item.WorkFlag != 0 && firstWaitClock != 1)
                    {
                        AssignAutoClockOrder(item, lockWaitForClockProjectList, m_storeItem);
                    }
                    else
                    {
                        AssignWaitingClockOrder(item);
                        if (!string.IsNullOrEmpty(item.empData.v_prestore_item_key) && item.WorkFlag == 1)
                        {
                            AssignAutoClockOrder(item, lockWaitForClockProjectList, m_storeItem);
                        }
                    }
                    // Once the given worker holds a bill key, the key is copied onto the caller's
                    // object and the loop stops. In a full pass the loop visits every worker.
                    if (string.IsNullOrEmpty(item.empData.v_prestore_item_key) || m_storeItem == null) continue;
                    if (item.empData.pk != m_storeItem.pk) continue;
                    m_storeItem.v_prestore_item_key = item.empData.v_prestore_item_key;
                    break;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 记录指定接钟位置
        /// </summary>
        private static void setEmpWorkListValue_old(object storeItem)
        {
            emp_staff_info m_storeItem = new emp_staff_info();
            m_storeItem = storeItem == null ? null : (emp_staff_info)storeItem;
            try
            {
                // Unlike setEmpWorkListValue, this rebuilds m_empWorkList and the pending orders
                // on every call and handles only the given worker.
                loadEmpList();
                loeadWaitForClockProject();
                if (m_empWorkList == null || m_waitForClockProjectList.Count == 0)
                {
                    return;
                }
                int firstWaitClock = ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.WorkParamenterSetting.i_first_wait_clock).ConvertStringToInt();
                i_place_an_order_no_upper_bell = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_place_an_order_no_upper_bell);//甩牌是否上钟
                List<WaitForClockProject> lockWaitForClockProjectList = null;
                // The worker is found or built the same way as in setEmpWorkListValue, but the
                // entry is used only here and is not added to m_empWorkList.
                WordStaffInfo m_item = m_empWorkList.FirstOrDefault(o => o.empData == m_storeItem);
                if (m_item == null)
                {
                    WordStaffInfo model = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(o => o.empData == m_storeItem);
                    if (model == null)
                    {
                        model = new WordStaffInfo();
                        model.empData = m_storeItem;
                        model.sort = SchedulingManager.SchedulingWorkManager.getEmpWorkListMaxSort(SchedulingManager.SchedulingWorkManager.m_workList);
                        model.WorkFlag = 0;
                    }
                    else
                    {
                        model.sort = (int)model.ItemData.i_now_number;//按钟钟表次序插入
                    }
                    m_item = model;
                }
                DispatchSequenceManager.isPZFlag = true;
                lockWaitForClockProjectList = System.Linq.Enumerable.ToList(m_waitForClockProjectList);
                // m_storeItem must be non-null here; a null fails on .pk, and the empty catch
                // swallows the exception.
                int status = SchedulingWorkManager.getEmpinfoStatus(EmployeeManager.Instance, m_storeItem.pk);
                // A status other than 5 does not stop assignment. Status 7 copies any existing
                // bill key back to the caller, then the thread sleeps 2 seconds, and assignment
                // still runs.
                if (status != 5)
                {
                    if (status == 7 && !string.IsNullOrEmpty(m_item.empData.v_prestore_item_key) && m_item.empData.pk == m_storeItem.pk)
                    {
                        m_storeItem.v_prestore_item_key = m_item.empData.v_prestore_item_key;
                    }
                    Thread.Sleep(2000);
                }
                // The order matches setEmpWorkListValue: AssignWaitingClockOrder runs first unless
                // the worker is flagged and i_first_wait_clock is not 1.
                if (m_item.WorkFlag != 0 && firstWaitClock != 1)
                {
                    AssignAutoClockOrder(m_item, lockWaitForClockProjectList, m_storeItem);
                }
                else
                {
                    AssignWaitingClockOrder(m_item);
                    if (!string.IsNullOrEmpty(m_item.empData.v_prestore_item_key) && m_item.WorkFlag == 1)
                    {
                        AssignAutoClockOrder(m_item, lockWaitForClockProjectList, m_storeItem);
                    }
                }
            }
            catch
            {
            }
        }
    }
}
