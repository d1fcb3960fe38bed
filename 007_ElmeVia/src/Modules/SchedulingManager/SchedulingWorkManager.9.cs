using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ElmeVia.Modules.EmployeeManagerMCB;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;

namespace ElmeVia.Modules.SchedulingManager
{
    /// <summary>
    /// 员工出钟上钟管理
    /// </summary>
    public partial class SchedulingWorkManager
    {
        #region 员工轮钟轮休功能

        /// <summary>
        /// 改变上下钟排序状态
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpTrueWorkModel()
        {
                // Both caches are reloaded before the empty-list check, so they are refreshed even
                // when no rotation entries exist.
                m_newServerWork = new AttendanceShiftManager().GetServerWorkModelList();
                m_empModelList = new EmployeeManager().GetEmployeeInfoModelList();

                if (SchedulingWorkManager.m_trueWorkList == null || SchedulingWorkManager.m_trueWorkList.Count == 0)
                    return;

                base_new_server_work model = null;
                emp_staff_info itemInfo = null;

                foreach (WordStaffInfo item in m_trueWorkList)
                {
                    // Entries are matched by pk, and an entry with no fresh record keeps its old
                    // ItemData.
                    model = m_newServerWork.FirstOrDefault(x => x.pk == item.ItemData.pk);

                    if (model != null)
                        item.ItemData = model;

                    // The employee is looked up by the refreshed record's i_emp_pk, and when none
                    // is found the previous empData stays in place.
                    itemInfo = m_empModelList.FirstOrDefault(x => x.pk == item.ItemData.i_emp_pk);

                    if (itemInfo == null)
                        continue;

                    item.empData = itemInfo;
                }
        }

        /// <summary>
        /// 判断是否是服务商品
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool is_serviceitem(object obj)
        {
            if (obj == null)
                return false;
            // The value is read as a prestore item key, and the chain goes prestore item, service
            // item, goods type, with any missing link giving false.
            bill_prestore_item prestore = (bill_prestore_item)McbDataAccess.GetEntityModel(typeof(bill_prestore_item), Convert.ToInt32(obj));
            if (prestore == null)
                return false;
            base_server_item_info itemInfo = (base_server_item_info)McbDataAccess.GetEntityModel(typeof(base_server_item_info), (int)prestore.i_item_pk);
            if (itemInfo == null)
                return false;
            base_goods_type goodsType = (base_goods_type)McbDataAccess.GetEntityModel(typeof(base_goods_type), (int)itemInfo.i_type_pk);
            if (goodsType == null)
                return false;
            // Only i_small_items equal to 1 counts as a service item.
            if (goodsType.i_small_items == 1) return true;
            return false;
        }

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
            // The incoming state code is mapped to a rotation setting value, so the cases below
            // switch on that setting (0, 1 or 2) and not on i_serve_state itself.
            int serveState = getSequenceStaffWorkState(i_serve_state);

            switch (clockType)
            {
                case StaffClockType.addStaffClockType:

                    switch (serveState)
                    {
                        case 0:
                            messagePosition += GetString(11240);
                            break;
                        case 1:
                            // Setting 1 takes the staff member out of the numbered order by
                            // marking the position as -1.
                            model.i_now_number = -1;
                            messagePosition += GetString(11254);
                            break;
                        case 2:
                            // With no rotation list loaded, only the message is added and the
                            // model's numbers stay unchanged.
                            if (SchedulingWorkManager.m_trueWorkList == null)
                            {
                                messagePosition += GetString(11282);
                                break;
                            }
                            // Setting 2 moves the staff member to the end of the rotation, e.g. 5
                            // entries in the list gives position 6.
                            model.i_now_number = SchedulingWorkManager.m_trueWorkList.Count() + 1;
                            messagePosition += GetString(11268);
                            // The turn count rises only under setting 2, and the return and change
                            // cases below lower it under the same setting.
                            model.i_turn_number = model.i_turn_number + 1;
                            break;
                        default:
                            break;
                    }
                    break;
                case StaffClockType.tuiStaffClockType:

                    if (serveState == 2)
                    {
                        // This undoes the turn counted when the service was started under setting
                        // 2.
                        model.i_turn_number = model.i_turn_number - 1;
                    }
                    messagePosition += GetString(11322);
                    break;
                case StaffClockType.modifyStaffClockType:

                    if (serveState == 2)
                    {
                        model.i_turn_number = model.i_turn_number - 1;
                    }

                    if (h0VPBYonlS == 1)
                        messagePosition += GetString(11336);
                    else
                        messagePosition += GetString(11322);

                    break;
                default:
                    break;
            }
        }

        //排钟功能开启状态
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int getSequenceStaffWorkState(int i_code)
        {
            switch (i_code)
            {
                // Codes 1 to 6 each select their own rotation setting, and any other code gives 0,
                // which adds only a message when a service starts.
                case 1: { return sYHPRXZNPU; }
                case 2: { return BA4PtMyBkS; }
                case 3: { return S7FP3lZVlJ; }
                case 4: { return GGXPvrNZiZ; }
                case 5: { return TgfPmRc10W; }
                case 6: { return JxGPk7yO6a; }
                default: { return 0; }
            }
        }
        #endregion

        #region 外部接口

        /// <summary>
        /// 叫钟设置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ResetWordUserBell(int empPk, int index)
        {
            bool success = false;
            try
            {
                #region 重置上钟时间

                emp_staff_info emp_model = (emp_staff_info)new EmployeeManager().GetEmployeeInfoModel(empPk);

                // A missing employee is skipped without failing, so the method still returns true;
                // it returns false only when an exception is thrown.
                if (emp_model != null && !string.IsNullOrEmpty(Convert.ToString(emp_model)))
                {
                    ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.resetEmpInfo(ref emp_model, RCSynEmpTask.UpdateFormData);
                    McbDataAccess.ModifyEntityModel(emp_model, null, GetString(11352));
                }
                success = true;
                #endregion
            }
            catch
            {

            }
            return success;
        }
        /// <summary>
        /// 获取当前门店已上钟员工数量
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int getEmpLoadedCount(int i_server_pk, int type = 2)
        {
            int empCount = 0;
            try
            {
                // Rotation and staff data are refreshed before counting, so each call reads the
                // database again.
                UpTrueWorkModel();

                // When this setting is 0 the count is always 0.
                if (m_i_staff_autosort_staff_state == 0)
                    return 0;
                base_attendance_staff_server staffWork = null;

                foreach (WordStaffInfo model in m_trueWorkList)
                {
                    if (model.WorkFlag == 0)
                        continue;

                    // Passing type 2 disables the gender filter, and any other value must equal
                    // i_gender.
                    if (type != 2)
                    {
                        if (model.empData.i_gender != type)
                            continue;
                    }

                    // Passing -1 skips the service check, while passing 0 skips every entry after
                    // the lookup, so the count for 0 is always 0.
                    if (i_server_pk != -1)
                    {
                        staffWork = (base_attendance_staff_server)new AttendanceShiftManager().GetAttendanceServerWorkModel((int)model.ItemData.i_emp_pk, i_server_pk);

                        if (staffWork == null)
                            continue;

                        if (i_server_pk == 0)
                            continue;
                    }

                    // The work state is read fresh for each employee and also stored on the
                    // rotation entry.
                    model.Status = new EmployeeManager().GetEmployeeWorkType((int)model.ItemData.i_emp_pk);

                    if (model.Status != (int)WorkState.WokerOccuState)
                        continue;

                    empCount++;
                }
            }
            catch { }

            // Any exception is swallowed, so the count reached so far is returned.
            return empCount;
        }
        /// <summary>
        /// 添加员工账单信息
        /// </summary>
        /// <param name="staffInfo"></param>
        /// <param name="ddno"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddEmpNoBillNo(emp_staff_info staffInfo, string ddno)
        {
            string info = string.Format(GetString(11410), staffInfo.pk, staffInfo.c_name, ddno);
            #region 保存至数据库

            var empInfo = (emp_staff_info)new EmployeeManager().GetEmployeeInfoModel(staffInfo.pk);

            // When the employee is not found the method returns before the log is written.
            if (empInfo == null)
                return;

            // Order numbers are kept as one string with a comma after each entry, e.g. "A1,B2,".
            if (string.IsNullOrEmpty(empInfo.c_sell_order))
            {
                empInfo.c_sell_order = ddno + ",";
                // The order list is written through both the employee manager and the entity
                // store, so the two stay in step.
                new EmployeeManager().ModifyEmployeeSellOrder(empInfo.pk, empInfo.c_sell_order);
                McbDataAccess.ModifyEntityModel(empInfo, null, GetString(11382));
            }
            else
            {
                var nolist = empInfo.c_sell_order.Split(',');

                // A number already held is not appended again, so adding the same order twice
                // makes no change.
                if (!nolist.Contains(ddno))
                {
                    empInfo.c_sell_order = empInfo.c_sell_order + ddno + ",";
                    new EmployeeManager().ModifyEmployeeSellOrder(empInfo.pk, empInfo.c_sell_order);
                    McbDataAccess.ModifyEntityModel(empInfo, null, GetString(11382));
                }
            }

            // The caller's object gets the stored list even when nothing was appended.
            staffInfo.c_sell_order = empInfo.c_sell_order;

            #endregion
            WriteLog.Write_Log("添加员工账单信息", info, 0);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DelEmpNoBillNo(string ddno)
        {
            if (string.IsNullOrEmpty(ddno))
            {
                return;
            }

            // Adding the trailing comma makes the search and the removal match an entry together
            // with its separator.
            ddno = ddno + ",";
            List<emp_staff_info> empinfoList = new EmployeeManager().GetBillNoEmployeeInfoModelList(ddno);

            if (empinfoList == null || empinfoList.Count == 0)
                return;

            foreach (emp_staff_info item in empinfoList)
            {
                item.c_sell_order = item.c_sell_order.Replace(ddno, "");
                new EmployeeManager().ModifyEmployeeSellOrder(item.pk, item.c_sell_order);
                McbDataAccess.ModifyEntityModel(item, null, GetString(11496));
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool getEmpNoBillNo(emp_staff_info staffInfo, string ddno)
        {
            // The result is true when the employee does not yet hold this order number, and false
            // only when the stored list already contains it.
            bool success = true;

            // An empty number, a missing employee or an empty list all count as not held.
            if (string.IsNullOrEmpty(ddno))
                return success;

            var employee = (emp_staff_info)new EmployeeManager().GetEmployeeInfoModel(staffInfo.pk);

            if (employee == null)
                return success;

            if (string.IsNullOrEmpty(employee.c_sell_order))
                return success;

            var nolist = employee.c_sell_order.Split(',');

            if (nolist.Contains(ddno))
            {
                success = false;
            }

            return success;
        }
        #endregion
    }
}
