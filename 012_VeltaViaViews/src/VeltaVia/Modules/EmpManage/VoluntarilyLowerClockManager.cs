/*
 * Runs a 5-second timer that moves employees whose service time has run out back to the waiting
 * state. Only the terminal whose MAC address matches a configured device setting does this work.
 * For an overdue employee with a bill item, it prints a notice, writes a system log, records the
 * service, applies specified-clock handling and refreshes the room screen. Without a bill item, it
 * removes the pending item entry. Each overdue employee is then reset, logged, queued for sync and
 * re-sequenced, and the screen is refreshed for any item the employee still holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using ElmeVia.Modules.BellDeviceMsgManager;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.SchedulingManager;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.Common;
using VeltaVia.Modules.ClockRowRulesManager;
using VeltaVia.Modules.LogManager;

namespace VeltaVia.Modules.EmpManage
{
    /// <summary>
    /// 自动降钟
    /// </summary>
    public class VoluntarilyLowerClockManager
    {
        /// <summary>
        /// The singleton is created eagerly when the type initializes.
        /// </summary>
        private static VoluntarilyLowerClockManager _instance = new VoluntarilyLowerClockManager();
        public static VoluntarilyLowerClockManager Instance
        {
            get { return _instance; }
        }

        private DispatcherTimer _lowerClockTimer = null;

        /// <summary>
        /// 技师到钟自动降钟
        /// </summary>
        public void EmpArrivalLowerClockTimer()
        {
            // The timer is created once, so repeated calls restart it without attaching the Tick
            // handler a second time.
            if (_lowerClockTimer == null)
            {
                _lowerClockTimer = new DispatcherTimer();
                _lowerClockTimer.Interval = TimeSpan.FromMilliseconds(5000); //5秒执行一次
                _lowerClockTimer.Tick += Timer_ArrivalLowerClock;
            }

            _lowerClockTimer.Start();
        }


        private void Timer_ArrivalLowerClock(object sender, EventArgs e)
        {
            //至检测当前服务台
            string v_mac = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_arrival_time_lower_clock);
            string mac = QuaviNex.Common.GetSystemInfo.GetMacAddress();
            // Other terminals return here, so only the configured machine changes employee states.
            if (v_mac != mac)
            {
                return;
            }

            int i_serve_state = 0;
            List<emp_staff_info> currentEmp = EmployeeManager.Instance.GetEmployeeInfoModelsList();
            // Each tick returns immediately when there is no employee list or the list is empty.
            if (currentEmp == null || currentEmp.Count() == 0)
            {
                return;
            }

            #region 服务中技师到钟逻辑
            foreach (var staff in currentEmp)
            {
                // Employees without a start time or a service length are skipped.
                if (staff.t_alone_time == null)
                {
                    continue;
                }

                i_serve_state = 0;

                DateTime arrivalTime = staff.t_alone_time.Value;
                //读取服务时间
                if (staff.i_service_time == null)
                {
                    continue;
                }

                // The due time is start plus service minutes. For example, a start of 14:00 with
                // 60 minutes is due at 15:00: a tick at 14:59 skips the employee, and a tick at
                // 15:00:03 processes them.
                arrivalTime = arrivalTime.AddMinutes(staff.i_service_time.Value);
                if (arrivalTime >= DateTime.Now)
                {
                    continue;
                }


                //获取技师在用预存明细
                bill_prestore_item useModel = BillsManager.Instance.GetPrestoreItemModel(staff.v_prestore_item_key);
                // With a bill item, the full lower-clock steps run. Without one, only the
                // employee's pending item entry is removed.
                if (useModel != null)
                {
                    //组织数据
                    i_serve_state = staff.i_serve_state.Value;
                    sys_shop_reg_info shopInfo = SoftShopManagement.Instance.GetShopInfoModel();

                    #region 打印叫钟条
                    // The printer receives these four entries serialized together as one JSON
                    // string.
                    Dictionary<string, object> diPrint = new Dictionary<string, object>();
                    diPrint.Add("prestoreItem", useModel);
                    diPrint.Add("empStaffInfo", staff);
                    diPrint.Add("shopInfo", shopInfo);
                    diPrint.Add("clockType", staff.i_serve_state.Value);

                    //构建打印任务
                    PrintManager.NextBellPrint(QuaviNex.Common.JsonHelper.ToJson(diPrint));
                    #endregion

                    #region 自动下钟后写系统日志

                    string logger = $"技师[{staff.v_no}-{staff.v_name}]到钟[{useModel.v_item_name}]自动降钟,房号[{useModel.v_room_no}-{useModel.v_room_name}]账单号[{useModel.v_bills_no}]由服务中变成待钟。操作IP[{QuaviNex.Common.GetSystemInfo.GetIPAddress()}";
                    SystemLogger.InsertLoggerToSystem(SystemLogger.EmpOperate, logger);
                    #endregion


                    #region 更新技师服务表
                    EmpMcbManager.AddEmpServeItem(staff, useModel, 2);
                    #endregion

                    #region 当前为服务中并且点钟为优先，需处理点钟的状态
                    // Only serve state 2 triggers OverSpecifyClock, which receives the item key
                    // and the employee key.
                    if (i_serve_state == 2)
                    {
                        ClockRowRulesManagment.OverSpecifyClock(useModel.i_item_pk.Value, staff.pk);

                    }
                    #endregion

                    #region 增加钟数操作
                    string v_add_clock_amount_no_accumulate = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_add_Clock_Amount_no_accumulate);

                    // This is true when the setting is anything other than "0", or when the item's
                    // add-clock flag is not 1.
                    if (v_add_clock_amount_no_accumulate != "0" || (useModel.i_add_clock_flag != 1))//如果不能累计上钟 
                    {
                        if (staff.t_alone_time == null)
                        {
                            staff.t_alone_time = DateTime.Now;
                            SchedulingWorkManager.EditWorkInfo(staff, StaffClockType.plsDownClock);
                        }
                    }

                    #endregion

                    #region 大屏刷新
                    // The room screen is refreshed only if the bill's room number resolves to a
                    // room record.
                    base_room_Info room_info = RoomInfoManager.Instance.getCzzlLbModelByNo(useModel.v_room_no);
                    if (room_info != null)
                    {
                        BellMessageManager.Instance.SendMainScreenInfo(room_info.pk);
                    }
                    #endregion
                }
                else
                {
                    //没有消费单据,技师空闲状态也是待钟,需要删除技师临钟预点的信息
                    EmpMcbManager.xiaClockEmpServeItem(staff.v_prestore_item_key, staff.pk);
                }


                #region 更新技师状态为待钟
                // From here on, the steps run for every overdue employee, whether or not a bill
                // item was found.
                SchedulingWorkManager.EditWorkInfo(staff, StaffClockType.None, true);

                // resetEmpInfo takes a ref and may replace the object, so the steps that follow
                // use newStaff rather than staff.
                emp_staff_info newStaff = staff;
                EmpMcbManager.resetEmpInfo(ref newStaff);

                #endregion


                #region 记录日志
                EmpMcbManager.EmpSystemLoggerMessage(newStaff, null, "【系统自动】：降钟");
                EmpMcbManager.AddEmpTask(newStaff.v_no, RCSynEmpTask.ResetEmployee, null);

                #endregion

                #region 叫钟服务顺序表改变
                DispatchSequenceManager.upDataEmpInfo(newStaff);
                #endregion

                #region 大屏刷新
                // The employee is read again after the reset to see whether an item key is still
                // attached.
                emp_staff_info newUseModel = EmployeeManager.Instance.GetEmployeeInfoModel(newStaff.pk);

                // With no employee record or no item key, the tick ends here.
                if (newUseModel == null || string.IsNullOrEmpty(newUseModel.v_prestore_item_key))
                {
                    return;
                }

                bill_prestore_item prestore_model = BillsManager.Instance.GetPrestoreItemModel(newUseModel.v_prestore_item_key);
                // With no item or no room number, the tick ends here.
                if (prestore_model == null || string.IsNullOrEmpty(prestore_model.v_room_no))
                {
                    return;
                }
                base_room_Info room_czzl_lb = RoomInfoManager.Instance.getCzzlLbModelByNo(prestore_model.v_room_no);
                if (room_czzl_lb == null)
                {
                    // With no room record matching the number, the tick ends here.
                    return;
                }
                BellMessageManager.Instance.SendMainScreenInfo(room_czzl_lb.pk);
                #endregion

            }
 
            #endregion
        }


     

    }

}
