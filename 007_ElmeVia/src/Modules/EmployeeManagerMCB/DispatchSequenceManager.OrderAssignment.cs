/*
 * Matches idle staff to clock orders waiting in the shared m_waitForClockProjectList.
 * GetAllEmpWork builds m_empWorkList, ordered by sort, from the idle-staff list and their schedule
 * entries. AssignAutoClockOrder takes the first auto-clock order whose gender matches the staff
 * member and re-reads it from the bills store to drop stale orders. It then looks up an eligible
 * server, writes the staff and order records, and adds a clock count. When it cannot place an
 * order, it either drops that order from the caller's list and recurses, or falls back to
 * AssignWaitingClockOrder, which gives the first waiting-clock order to the passed staff member.
 * Each assignment removes the order from the shared list and sets i_item_emp_serve to 0, which
 * ends the recursion and keeps an order from being served twice; exceptions are swallowed by empty
 * catch blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviNex.ZenrarenMemLocalServiceProxy;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;
using ElmeVia;
using ElmeVia.Models.Model;
using ElmeVia.Modules.BellDeviceMsgManager;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.SchedulingManager;

namespace ElmeVia.Modules.EmployeeManagerMCB
{
    public partial class DispatchSequenceManager
    {
        /// <summary>
        /// Rebuilds m_empWorkList from the idle-staff list. Staff who already have an entry in
        /// SchedulingWorkManager.m_trueWorkList reuse that object and take its
        /// ItemData.i_now_number as sort. All others get a fresh WordStaffInfo placed after the
        /// highest sort in m_workList.
        /// </summary>
        private static void GetAllEmpWork()
        {
            try
            {
                List<emp_staff_info> empList = EmployeeManager.Instance.GetKongXianModelList();

                // Both early returns happen before the Clear, so m_empWorkList keeps its previous
                // contents when there are no idle staff or no waiting orders.
                if (empList == null || empList.Count == 0)
                {
                    return;
                }

                if (m_waitForClockProjectList == null || m_waitForClockProjectList.Count == 0)
                {
                    return;
                }

                m_empWorkList.Clear();

                try
                {

                    WordStaffInfo wordStaffInfo = null;

                    foreach (var emp in empList)
                    {
                        // Matching is by pk, and the entry found is the object held in
                        // m_trueWorkList, so assigning its sort below changes that entry as well.
                        wordStaffInfo = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(x => x.empData.pk == emp.pk);

                        if (wordStaffInfo == null)
                        {
                            wordStaffInfo = new WordStaffInfo();

                            if (SchedulingWorkManager.m_workList == null || SchedulingWorkManager.m_workList.Count == 0)
                            {
                                // With no schedule entries yet, the first new staff member gets
                                // sort 1.
                                wordStaffInfo.sort = 0 + 1;
                            }
                            else
                            {
                                // m_workList is not changed inside this loop, so every new staff
                                // member gets the same value. With a max sort of 4, each gets 5,
                                // and the stable OrderBy below keeps them in empList order.
                                wordStaffInfo.sort = SchedulingWorkManager.m_workList.Max(x => (int)x.sort) + 1;
                            }

                            wordStaffInfo.empData = emp;
                            wordStaffInfo.WorkFlag = 0;
                        }
                        else
                        {
                            // i_now_number is read with .Value, so a null number throws and the
                            // catch ends the loop with only the staff added so far in
                            // m_empWorkList.
                            wordStaffInfo.sort = wordStaffInfo.ItemData.i_now_number.Value;
                        }


                        m_empWorkList.Add(wordStaffInfo);
                    }

                    // Sorts ascending, so the smallest sort comes first.
                    m_empWorkList = m_empWorkList.OrderBy(x => x.sort).ToList();
                }
                catch
                {

                }



                
            }
            catch
            {

            }
        }

        /// <summary>
        /// 服务员丢入可派钟项目后完成操作
        /// </summary>
        /// <param name="empWorkInfo">为空将查询可派的工作单丢钟</param>
        /// <param name="projectList">可派钟项目</param>
        public static void AssignAutoClockOrder(WordStaffInfo empWorkInfo, List<WaitForClockProject> projectList, emp_staff_info empModelInfo = null)
        {
            try
            {
                // projectList is the candidate list for this call. Removing from it only narrows
                // this staff member's search, while removing from m_waitForClockProjectList drops
                // the order for everyone.
                WaitForClockProject waitForClockProject = null;

                // The order must be auto-clock and have ItemGender 0 when the staff gender is 0;
                // any other gender value matches ItemGender 1.
                if (empWorkInfo.empData.i_gender == 0)
                {
                    waitForClockProject = projectList.FirstOrDefault(x => x.CurrentClockType == DispatchClockType.autoClock && x.ItemGender == 0);
                }
                else
                {
                    waitForClockProject = projectList.FirstOrDefault(x => x.CurrentClockType == DispatchClockType.autoClock && x.ItemGender == 1);
                }

                //单项没有找到可派项目退出
                if (waitForClockProject == null)
                {
                    return;
                }


                #region 除钟
                // An exception inside this check is ignored, and the order is dispatched as if it
                // were still open.
                try
                {
                    // Re-reads the order because the in-memory copy can be stale. An order that no
                    // longer exists, is paid (i_pay_status 1) or already assigned
                    // (i_item_emp_serve 0) leaves both lists, and the search restarts. Each retry
                    // removes one entry, so the recursion ends when projectList runs out.
                    bill_prestore_item model = BillsManager.Instance.GetPrestoreItemModel(waitForClockProject.ItemModel.pk);

                    if (model == null || model.i_pay_status == 1 || model.i_item_emp_serve == 0)
                    {
                        m_waitForClockProjectList.Remove(waitForClockProject);
                        projectList.Remove(waitForClockProject);

                        AssignAutoClockOrder(empWorkInfo, projectList, empModelInfo);

                        return;
                    }
                }
                catch
                {

                }
                
                #endregion



                // Filled only on a successful assignment and written to the system log under "排钟".
                string message = null;


                //有钟呼
                if (waitForClockProject.EmpStaffModels != null 
                    && waitForClockProject.EmpStaffModels.pk > 0)
                {
                    // An order that already carries a called staff member is handed to AssignWaitingClockOrder.
                    // AssignWaitingClockOrder serves the first waiting-clock order, which is not necessarily
                    // this one.
                    AssignWaitingClockOrder(empWorkInfo);
                }
                else
                {
                    /*********************查询是否有指定人员***********************/
                    base_attendance_staff_server base_Attendance = AttendanceShiftManager.Instance.GetStaffServerList(empWorkInfo.empData.pk,
                                waitForClockProject.ItemModel.i_item_pk.Value);

                    // No server record links this staff member to the item. If there is no
                    // waiting-clock order, this order is removed from projectList only, so it
                    // stays in the shared list for other staff, and the next one is tried.
                    // Otherwise the first waiting-clock order goes to this staff member instead.
                    if (base_Attendance == null)
                    {
                        var waitModel = m_waitForClockProjectList.FirstOrDefault(x => x.CurrentClockType == DispatchClockType.waitClock);

                        if (waitModel == null)
                        {
                            projectList.Remove(waitForClockProject);

                            AssignAutoClockOrder(empWorkInfo, projectList, empModelInfo);
                        }
                        else
                        {
                            AssignWaitingClockOrder(empWorkInfo);
                        }


                        return;
                    }
                    /******************************************************************/

                    int serverGender = getItemServeGender(waitForClockProject.ItemModel.i_item_emp_serve_gender.Value);

                    ///加载该可派钟项目的工作人员
                    ServerStaffWorkModel forEmpWorkInfo = SchedulingWorkManager.getEmpLoaded(waitForClockProject.ItemModel.i_item_pk.Value, waitForClockProject.ItemModel.v_bills_no, serverGender, isPZFlag);

                    // isPZFlag applies to one lookup only. Clearing it here makes every later
                    // lookup, including the recursive ones below, pass false.
                    isPZFlag = false;

                    //没有找到该项目可派技师退出
                    if (forEmpWorkInfo == null)
                    {
                        /*跳过该项目继续找*/
                        var waitModel = m_waitForClockProjectList.FirstOrDefault(x => x.CurrentClockType == DispatchClockType.waitClock);

                        // Same fallback as when no server record exists: skip this order for this
                        // staff member, or serve a waiting-clock order.
                        if (waitModel == null)
                        {
                            projectList.Remove(waitForClockProject);

                            AssignAutoClockOrder(empWorkInfo, projectList, empModelInfo);
                        }
                        else
                        {
                            AssignWaitingClockOrder(empWorkInfo);
                        }

                        
                        return;
                    }

                    // isBellItem decides whether the staff record is switched to the serving state and
                    // whether the clock count is added. The order itself is marked assigned either
                    // way.
                    bool isBellItem = ItemsComManager.IsServerModelInBells(waitForClockProject.ItemModel);

                    //人员为钟上人员
                    if (forEmpWorkInfo.staff_pk != empWorkInfo.empData.pk)
                    {
                        // The lookup picked someone other than the calling staff member, so that
                        // person's record is loaded and receives the order.
                        emp_staff_info model = EmployeeManager.Instance.GetEmployeeInfoModel(forEmpWorkInfo.staff_pk);

                        if(isBellItem == false)
                        {

                        }
                        else
                        {
                            // Only bell items put the staff record into the serving state. The
                            // service time is duration times quantity, for example 60 × 2 = 120.
                            model.v_prestore_item_key = waitForClockProject.ItemModel.v_dishes_key;
                            model.i_service_time = Convert.ToInt32(waitForClockProject.ItemModel.i_service_duration * waitForClockProject.ItemModel.f_amount);  //添加项目时长(钟表项目时长乘以数量)

                            model.i_type = 1;
                            model.i_serve_state = 1;//服务状态为上钟状态
                            
                            // When i_place_an_order_no_upper_bell is "1" the assignment time is
                            // stamped on t_alone_time; otherwise that field is cleared.
                            if (DispatchSequenceManager.i_place_an_order_no_upper_bell == "1")//开启下钟排钟时判断
                            {
                                model.t_alone_time = DateTime.Now;
                            }
                            else
                            {
                                model.t_alone_time = null;
                            }


                            // Persists the fields set so far. The i_serve_state values chosen
                            // below are set afterwards, on the in-memory model only, and are what
                            // the logger and AddEmpServeItem receive.
                            EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(model);
                        }
                        


                        // Removing the order from the shared list before the retry at the end
                        // keeps the same order from being picked again.
                        m_waitForClockProjectList.Remove(waitForClockProject);

                        // Overtime staff go into the v_overtime_* fields with status "钟" and serve
                        // state 3. All others go into the v_no_specify_guest_* fields with "钟 Ⅰ"
                        // and serve state 1.
                        if (model.i_overtime_flag == 1)
                        {
                            waitForClockProject.ItemModel.v_overtime_pk = model.pk.ToString();
                            waitForClockProject.ItemModel.v_overtime_no = model.v_no.ToString();
                            waitForClockProject.ItemModel.v_overtime_name = model.v_name.ToString();
                            waitForClockProject.ItemModel.v_waiter_status = "钟";

                            model.i_serve_state = 3;
                        }
                        else
                        {
                                waitForClockProject.ItemModel.v_no_specify_guest_pk = model.pk.ToString();
                                waitForClockProject.ItemModel.v_no_specify_guest_no = model.v_no.ToString();
                                waitForClockProject.ItemModel.v_no_specify_guest_name = model.v_name.ToString();
                                waitForClockProject.ItemModel.v_waiter_status = "钟 Ⅰ";

                                model.i_serve_state = 1;
                        }

                        // The log tag is "id" followed by the called staff pk, or just "id" when
                        // EmpStaffModels is null.
                        EmpMcbManager.EmpSystemLoggerMessage(model, waitForClockProject.ItemModel, "id" + (waitForClockProject.EmpStaffModels != null ? waitForClockProject.EmpStaffModels.pk.ToString() : ""));

                        // The same setting is compared as a string above and converted to int for
                        // this call.
                        EmpMcbManager.AddEmpServeItem(model, waitForClockProject.ItemModel, i_place_an_order_no_upper_bell.ConvertStringToInt());

                        // Setting 0 makes the checks at the top of AssignAutoClockOrder and AssignWaitingClockOrder skip
                        // this order from now on.
                        waitForClockProject.ItemModel.i_item_emp_serve = 0;

                        //更新数据库
                        BillsManager.Instance.UpdatePrestoreItem(waitForClockProject.ItemModel);

                        // Read fresh on each assignment, so a changed setting takes effect on the
                        // next order.
                        var AddClock_Amount_no_accumulate = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_add_Clock_Amount_no_accumulate);

                        if (isBellItem == true)
                        {
                            // The clock count is skipped only when the setting is "1" and the item
                            // has i_add_clock_flag 1. It is added to the calling staff member
                            // empWorkInfo, not to the person picked above.
                            if (AddClock_Amount_no_accumulate != "1" || waitForClockProject.ItemModel.i_add_clock_flag != 1)   //单个服务项目累计钟数
                            {
                                SchedulingWorkManager.EditWorkInfo(empWorkInfo.empData, StaffClockType.addStaffClockType, false, true);
                            }
                        }


                        // When the picked person is the one passed as empModelInfo, that object
                        // gets the item key, the assignment is logged and the room screen is
                        // notified. Otherwise the search continues over the remaining shared
                        // orders without logging this one here.
                        if (empModelInfo != null && empModelInfo.pk == model.pk)
                        {
                            empModelInfo.v_prestore_item_key = model.v_prestore_item_key;

                            /*            *            *          日志记录               *           *             *         */

                            ///钟表员信息
                            message = string.Format("钟表员姓名：{0},钟表员工号：{1},钟表员查钟表房号：{2},排钟表房号：{3},排钟表单号：{4},排钟表项目：{5},排钟表项目编号：{6},排钟表员工姓名：{7},排钟表员工编号：{8}", empWorkInfo.empData.v_name,
                                empWorkInfo.empData.v_no, waitForClockProject.ItemModel.v_room_name, waitForClockProject.ItemModel.v_room_no, waitForClockProject.ItemModel.v_bills_no, waitForClockProject.ItemModel.v_item_name,
                                waitForClockProject.ItemModel.v_item_no, waitForClockProject.ItemModel.v_sp_name, waitForClockProject.ItemModel.v_sp_no);

                            SystemLogger.InsertLoggerToSystem("排钟", message, 0);

        #region   通知房间显示状态
                            BellDeviceMsgManagement.SendMainScreenInfo(waitForClockProject.ItemModel.v_room_no);
        #endregion
                        }
                        else
                        {
                            // The retry passes a copy of m_waitForClockProjectList, so skipped
                            // orders stay in the waiting list.
                            AssignAutoClockOrder(empWorkInfo, m_waitForClockProjectList.ToList(), empModelInfo);
                        }
                    }
                    else
                    {
                        // The calling staff member is the picked server, so their own record is
                        // updated and no retry follows.
                        if(isBellItem == false)
                        {

                        }
                        else
                        {
                            empWorkInfo.empData.v_prestore_item_key = waitForClockProject.ItemModel.v_dishes_key;
                            // Same duration-times-quantity rule as above, written to the caller's
                            // record.
                            empWorkInfo.empData.i_service_time = Convert.ToInt32(waitForClockProject.ItemModel.i_service_duration * waitForClockProject.ItemModel.f_amount);  //添加项目时长(钟表项目时长乘以数量)

                            empWorkInfo.empData.i_type = 1;
                            empWorkInfo.empData.i_serve_state = 1;//服务状态为上钟状态
                            
                            if (DispatchSequenceManager.i_place_an_order_no_upper_bell == "1")//开启下钟排钟时判断
                            {
                                empWorkInfo.empData.t_alone_time = DateTime.Now;
                            }
                            else
                            {
                                empWorkInfo.empData.t_alone_time = null;
                            }


                            // As in the other branch, the i_serve_state set below comes after this
                            // update.
                            EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(empWorkInfo.empData);
                        }
                        


                        // This branch ends the call after one assignment, and empModelInfo is not
                        // touched.
                        m_waitForClockProjectList.Remove(waitForClockProject);


                        // Same overtime split as above, applied to the calling staff member.
                        if (empWorkInfo.empData.i_overtime_flag == 1)
                        {
                            waitForClockProject.ItemModel.v_overtime_pk = empWorkInfo.empData.pk.ToString();
                            waitForClockProject.ItemModel.v_overtime_no = empWorkInfo.empData.v_no.ToString();
                            waitForClockProject.ItemModel.v_overtime_name = empWorkInfo.empData.v_name.ToString();
                            waitForClockProject.ItemModel.v_waiter_status = "钟";

                            empWorkInfo.empData.i_serve_state = 3;
                        }
                        else
                        {
                                waitForClockProject.ItemModel.v_no_specify_guest_pk = empWorkInfo.empData.pk.ToString();
                                waitForClockProject.ItemModel.v_no_specify_guest_no = empWorkInfo.empData.v_no.ToString();
                                waitForClockProject.ItemModel.v_no_specify_guest_name = empWorkInfo.empData.v_name.ToString();
                                waitForClockProject.ItemModel.v_waiter_status = "钟 Ⅰ";

                                empWorkInfo.empData.i_serve_state = 1;
                        }
                            

                        EmpMcbManager.EmpSystemLoggerMessage(empWorkInfo.empData, waitForClockProject.ItemModel, "id" + (waitForClockProject.EmpStaffModels != null ? waitForClockProject.EmpStaffModels.pk.ToString() : ""));

                        EmpMcbManager.AddEmpServeItem(empWorkInfo.empData, waitForClockProject.ItemModel, i_place_an_order_no_upper_bell.ConvertStringToInt());
                        //更新项目
                        waitForClockProject.ItemModel.i_item_emp_serve = 0;
                        //更新数据库
                        BillsManager.Instance.UpdatePrestoreItem(waitForClockProject.ItemModel);


                        var AddClock_Amount_no_accumulate = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_add_Clock_Amount_no_accumulate);
                        if (isBellItem == true)
                        {
                            if (AddClock_Amount_no_accumulate != "1" || waitForClockProject.ItemModel.i_add_clock_flag != 1)   //单个服务项目累计钟数
                            {
                                // Same clock-count rule; here the staff member counted is also the
                                // one who received the order.
                                SchedulingWorkManager.EditWorkInfo(empWorkInfo.empData, StaffClockType.addStaffClockType, false, true);
                            }
                        }


         /*            *            *          日志记录               *           *             *         */

                        ///钟表员信息
                        message = string.Format("钟表员姓名：{0},钟表员工号：{1},钟表员查钟表房号：{2},排钟表房号：{3},排钟表单号：{4},排钟表项目：{5},排钟表项目编号：{6},排钟表员工姓名：{7},排钟表员工编号：{8}", empWorkInfo.empData.v_name,
                            empWorkInfo.empData.v_no, waitForClockProject.ItemModel.v_room_name, waitForClockProject.ItemModel.v_room_no, waitForClockProject.ItemModel.v_bills_no, waitForClockProject.ItemModel.v_item_name,
                            waitForClockProject.ItemModel.v_item_no, waitForClockProject.ItemModel.v_sp_name, waitForClockProject.ItemModel.v_sp_no);


        #region   通知房间显示状态
                        // Here the room screen is notified before the log entry is written.
                        BellDeviceMsgManagement.SendMainScreenInfo(waitForClockProject.ItemModel.v_room_no);
        #endregion

                        SystemLogger.InsertLoggerToSystem("排钟", message, 0);
                    }

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 没有找到可派项目
        /// </summary>
        /// <param name="empWorkInfo"></param>
        public static void AssignWaitingClockOrder(WordStaffInfo empWorkInfo)
        {
            // Gives the first waiting-clock order in the shared list to empWorkInfo. Unlike the
            // auto path, there is no gender, server-record or overtime check, and no waiter status
            // is written.
            try
            {
                // Always takes from m_waitForClockProjectList, not from a caller-supplied list, so
                // calls from AssignAutoClockOrder may serve a different order than the one it was
                // examining.
                WaitForClockProject waitForClockProject = m_waitForClockProjectList.FirstOrDefault(x => x.CurrentClockType == DispatchClockType.waitClock);

                if (waitForClockProject == null)
                {
                    return;
                }

                #region 除钟
                try
                {
                    // Same staleness check as in AssignAutoClockOrder. Stale orders leave the
                    // shared list and the next waiting order is tried, so the recursion ends when
                    // no waiting orders remain.
                    bill_prestore_item model = BillsManager.Instance.GetPrestoreItemModel(waitForClockProject.ItemModel.pk);
                    
                    if (model == null || model.i_pay_status == 1 || model.i_item_emp_serve == 0)
                    {
                        m_waitForClockProjectList.Remove(waitForClockProject);

                        AssignWaitingClockOrder(empWorkInfo);

                        return;
                    }
                }
                catch
                {

                }

                #endregion

                /*          呼叫项目更新人员信息         */
                bool isBellItem = ItemsComManager.IsServerModelInBells(waitForClockProject.ItemModel);

                // Only bell items update the staff record, and the serve state is copied from the
                // called staff model on the order rather than set to a fixed value.
                if (isBellItem == true)
                {
                    // empstaffinfotemp is the same object as empWorkInfo.empData, so these
                    // assignments change the caller's record directly.
                    emp_staff_info empstaffinfotemp = empWorkInfo.empData;

                    empstaffinfotemp.v_prestore_item_key = waitForClockProject.ItemModel.v_dishes_key;
                    // Service time is duration times quantity, for example 45 × 2 = 90.
                    empstaffinfotemp.i_service_time = Convert.ToInt32(waitForClockProject.ItemModel.i_service_duration * waitForClockProject.ItemModel.f_amount);  //添加项目时长(钟表项目时长乘以数量)

                    empstaffinfotemp.i_type = 1;
                    empstaffinfotemp.i_serve_state = waitForClockProject.EmpStaffModels.i_serve_state;

                    // Same t_alone_time rule as the auto path: stamped when the setting is "1",
                    // cleared otherwise.
                    if (DispatchSequenceManager.i_place_an_order_no_upper_bell == "1")//开启下钟排钟时判断
                    {
                        empstaffinfotemp.t_alone_time = DateTime.Now;
                    }
                    else
                    {
                        empstaffinfotemp.t_alone_time = null;
                    }

                    EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(empstaffinfotemp);
                }

                // This expects EmpStaffModels to be set on every waiting order. When it is null,
                // the exception goes to the outer catch before the removal below, so the order
                // stays in the list. The "warn" suffix marks log entries from this path.
                EmpMcbManager.EmpSystemLoggerMessage(empWorkInfo.empData, waitForClockProject.ItemModel, "id" + waitForClockProject.EmpStaffModels.pk + "warn");

                EmpMcbManager.AddEmpServeItem(empWorkInfo.empData, waitForClockProject.ItemModel, i_place_an_order_no_upper_bell.ConvertStringToInt());
                
                /*          呼叫项目更新人员信息         */

                m_waitForClockProjectList.Remove(waitForClockProject);


                // Marks the order served, so any later re-read of it drops it from both dispatch
                // paths.
                waitForClockProject.ItemModel.i_item_emp_serve = 0;


                //更新数据库
                BillsManager.Instance.UpdatePrestoreItem(waitForClockProject.ItemModel);
            

            // Still inside the try, so waitForClockProject and isBellItem remain in scope. The
            // same clock-count rule applies as in the auto path, counted for empWorkInfo.
            var AddClock_Amount_no_accumulate = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_add_Clock_Amount_no_accumulate);

            if (isBellItem == true)
            {
                if (AddClock_Amount_no_accumulate != "1" || waitForClockProject.ItemModel.i_add_clock_flag != 1)   //单个服务项目累计钟数
                {
                    SchedulingWorkManager.EditWorkInfo(empWorkInfo.empData, StaffClockType.addStaffClockType, false, true);
                }
            }


            // Built only after the order has been stored, so a failure in the update skips both
            // the log entry and the room notice.
            string message = string.Format("钟表员姓名：{0},钟表员工号：{1},钟表员查钟表房号：{2},排钟表房号：{3},排钟表单号：{4},排钟表项目：{5},排钟表项目编号：{6},排钟表员工姓名：{7},排钟表员工编号：{8}", empWorkInfo.empData.v_name,
                empWorkInfo.empData.v_no, waitForClockProject.ItemModel.v_room_name, waitForClockProject.ItemModel.v_room_no, waitForClockProject.ItemModel.v_bills_no, waitForClockProject.ItemModel.v_item_name,
                waitForClockProject.ItemModel.v_item_no, waitForClockProject.ItemModel.v_sp_name, waitForClockProject.ItemModel.v_sp_no);

            SystemLogger.InsertLoggerToSystem("排钟", message, 0);

   #region   通知房间显示状态
            // Notifies by the order's room number, after the log entry.
            BellDeviceMsgManagement.SendMainScreenInfo(waitForClockProject.ItemModel.v_room_no);
   #endregion
                
        }
            catch
            {
            }

        }
    }
}
