/*
 * Keeps the shared worker list m_trueWorkList in step with freshly loaded shift and employee
 * records, and counts the workers on duty that pass gender, service and status filters.
 * getEmpLoadedCount calls UpTrueWorkModel first, so every WordStaffInfo carries current ItemData
 * and empData before it is filtered. ResetWordUserBell reloads one employee, resets it through
 * EmpMcbManager with ResetEmployee and saves it. is_serviceitem follows a prestore item to its
 * service item and then its goods type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ElmeVia.Modules.EmployeeManagerMCB;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.GoodsManagement;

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
                // Both lists are reloaded into shared static fields before the empty check, so
                // they are refreshed even when there is no worker list.
                m_newServerWork = new AttendanceShiftManager().GetServerWorkModelList();
                m_empModelList = new EmployeeManager().GetEmployeeInfoModelList();

                if (SchedulingWorkManager.m_trueWorkList == null || SchedulingWorkManager.m_trueWorkList.Count == 0)
                    return;

                base_new_server_work model = null;
                emp_staff_info itemInfo = null;

                foreach (WordStaffInfo item in m_trueWorkList)
                {
                    // Records are matched by pk; when no fresh record matches, the old ItemData is
                    // kept.
                    model = m_newServerWork.FirstOrDefault(x => x.pk == item.ItemData.pk);

                    if (model != null)
                        item.ItemData = model;

                    // The lookup uses the ItemData just replaced; if no employee matches, the
                    // previous empData stays.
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
            // Each missing record along the chain returns false; a non-null obj that cannot
            // convert to Int32 makes Convert throw, and nothing here catches it.
            if (obj == null)
                return false;
            bill_prestore_item prestore = BillsManager.Instance.GetPrestoreItemModel(Convert.ToInt32(obj));
            if (prestore == null)
                return false;
            base_server_item_info itemInfo = new GoodsManagement().GetServiceItemModel((int)prestore.i_item_pk);
            if (itemInfo == null)
                return false;
            base_goods_type goodsType = new GoodsManagement().GetGoodsTypeModel((int)itemInfo.i_type_pk);
            if (goodsType == null)
                return false;
            // Only a flag of exactly 1 counts as a service item.
            if (goodsType.i_small_items == 1) return true;
            return false;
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

                if (emp_model != null && !string.IsNullOrEmpty(Convert.ToString(emp_model)))
                {
                    ElmeVia.Modules.EmployeeManagerMCB.EmpMcbManager.resetEmpInfo(ref emp_model, RCSynEmpTask.ResetEmployee);
                    new EmployeeManager().UpdateEmployeeInfo(emp_model);
                }
                // Success is set even when the employee is not found, so only an exception yields
                // false.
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
                UpTrueWorkModel();

                // With auto-sorting off, the method returns 0 without counting anyone.
                if (m_i_staff_autosort_staff_state == 0)
                    return 0;
                base_attendance_staff_server staffWork = null;

                foreach (WordStaffInfo model in m_trueWorkList)
                {
                    if (model.WorkFlag == 0)
                        continue;

                    // A type of 2 disables the gender filter; any other value must equal i_gender
                    // exactly.
                    if (type != 2)
                    {
                        if (model.empData.i_gender != type)
                            continue;
                    }

                    // Passing -1 skips the service filter.
                    if (i_server_pk != -1)
                    {
                        staffWork = AttendanceShiftManager.Instance.GetStaffServerList((int)model.ItemData.i_emp_pk, i_server_pk);

                        if (staffWork == null)
                            continue;

                        // With i_server_pk of 0, every remaining worker is skipped here, so the
                        // count stays 0.
                        if (i_server_pk == 0)
                            continue;
                    }

                    // The status is written back onto the shared list entry as a side effect.
                    model.Status = getEmpinfoStatus(EmployeeManager.Instance, (int)model.ItemData.i_emp_pk);

                    if (model.Status != (int)EmpStatus.EmpShiYong)
                        continue;

                    empCount++;
                }
            }
            catch { }

            // After an exception, the count reached so far is returned.
            return empCount;
        }
        #endregion
    }
}
