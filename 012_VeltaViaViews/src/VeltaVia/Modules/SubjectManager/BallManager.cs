/*
 * Manages staff clock assignments on bill prestore items, the staff state linked to them, and the
 * comma-separated pk, number and name slots that hold them. A polling loop, started once by
 * StartStaffStatusTimer, reloads staff into the static StaffList and changes records whose time
 * windows have passed. AcceptTask parses six comma-separated staff-number inputs and checks each
 * entry through ValidateClockArrangement and CheckEmployeeTask. It writes the slot strings onto
 * the item only when every entry passes. ConfirmReceiveClock and TransferClock later swap one
 * staff member for another inside those slots. StaffSignReceipt and ConfirmDownClock move a served
 * staff member through signing and finishing, updating stores, logs, the scheduler, printed
 * tickets and the room's main screen; the remaining methods open dialogs, map clock-type codes to
 * labels and export staff to Excel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using GarviTro.BLL.EmployeeManagement;
using GarviTro;
using System.Windows;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using QuaviNex;
using QuaviNex.Common;
using System.Windows.Controls;
using VeltaVia.Views.FrontDeskViews.EmpTechnician;
using VeltaVia.Views.FrontDeskViews.EmployeeWindow.ClockUpControl;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using VeltaVia.Views.FrontDeskViews.ClockRoomManager;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.Common;
using System.Windows.Threading;
using GarviTro.BLL.SystemManagement;
using GarviTro.BLL.GoodsManagement;
using Newtonsoft.Json;
using VeltaVia.Modules.ResourceManager;
using VeltaVia.Modules.DataOperation;
using BribeRo;
using GarviTro.BLL.MemberManagement;
using ElmeVia.Modules.ClockTelegraph;
using VeltaVia.Modules.ClockRowRulesManager;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.BellDeviceMsgManager;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.PrintManagerHelper;
using VeltaVia.Common;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.SchedulingManager;

namespace VeltaVia.Modules.SubjectManager
{
    /// <summary>
    /// 技师钟类型管理
    /// </summary>
    internal class BallManager
    {
        /// <summary>
        /// Filled by CheckStaffStatus on each pass with the employees whose i_status is non-zero.
        /// It is null before the first pass, and it becomes null again whenever the employee
        /// manager returns null. Its records are the same objects the pass changes and writes back,
        /// so readers see the updated type and status values.
        /// </summary>
        public static List<emp_staff_info> StaffList;

        /// <summary>
        /// Set on the first call to StartStaffStatusTimer and never cleared in this class, so this
        /// method starts the polling loop at most once per process.
        /// </summary>
        private static bool isTimerStarted;

        /// <summary>
        /// 启动助教状态定时检查
        /// </summary>
        public static void StartStaffStatusTimer()
        {
            if (!isTimerStarted)
            {
                isTimerStarted = true;
                // MethodInvoker.BeginInvoke runs the loop on a thread-pool thread and returns at
                // once. No callback or EndInvoke is attached, so the caller never hears from the
                // loop again. Because the loop is async void, that thread is released at the first
                // await, and later iterations resume on whatever thread the delays complete on.
                System.Windows.Forms.MethodInvoker invoker = StaffStatusTimerLoop;
                invoker.BeginInvoke(null, null);
            }
        }

        /// <summary>
        /// 定时刷新助教状态
        /// </summary>
        public static async void StaffStatusTimerLoop()
        {
            // The loop never ends. The first check runs 10 seconds after start. Each later check
            // comes after the 60-second wait plus the next 10-second wait, so checks run about 70
            // seconds apart.
            while (true)
            {
                await Task.Delay(10000);
                // CheckStaffStatus is not awaited, but its only await is its last statement. All
                // of its reading and writing therefore finishes inside this call, before the
                // 60-second delay begins.
                CheckStaffStatus();
                await Task.Delay(60000);
            }
        }

        /// <summary>
        /// 定期检查助教请假状态
        /// </summary>
        public static async void CheckStaffStatus()
        {
            // Any exception while loading or updating staff ends the current pass silently.
            // Records already written in this pass stay written, and the rest wait for the next
            // pass about 70 seconds later.
            try
            {
            // The full staff list is reloaded on every pass, so changes made elsewhere since the
            // last pass are picked up before the rules below are applied.
            StaffList = EmployeeManager.Instance.GetEmployeeInfoModelList();
            if (StaffList == null)
            {
                return;
            }
            // Staff with i_status 0 are dropped up front. Of the remaining values, only 1 and 2
            // can lead to a change below; 3 and any other value are left untouched.
            StaffList = StaffList.Where((emp_staff_info e) => e.i_status != 0).ToList();
            foreach (emp_staff_info staff in StaffList)
            {
                string message = null;
                bool changed = false;
                switch (staff.i_status)
                {
                    case 1:
                        // Both comparisons are on nullable DateTime, so a missing start or end
                        // time makes the test false and the record is skipped. Both bounds are
                        // strict, so a start equal to the current instant waits for a later pass.
                        if (staff.t_qj_ks_time < DateTime.Now && DateTime.Now < staff.t_qj_js_time)
                        {
                            message = $"助教请假开始时间{staff.t_qj_ks_time},请假结束时间{staff.t_qj_js_time}";
                            staff.i_type = 2;
                            staff.i_status = 3;
                            changed = true;
                            // Moving the start onto the end closes the window, so this case cannot
                            // fire again for the same period. Example: start 09:00, end 11:00 and
                            // a pass at 10:00 set type 2 and status 3, and the start becomes
                            // 11:00. With status 3, later passes leave the record alone.
                            staff.t_qj_ks_time = staff.t_qj_js_time;
                        }
                        break;
                    case 2:
                        // A null t_xx_time makes the comparison false, so no reset happens. Once
                        // the current time passes it, the record goes back to type 0 and status 1,
                        // and later passes then test it against the leave window under case 1.
                        if (DateTime.Now > staff.t_xx_time)
                        {
                            message = "助理未服务时间超时";
                            staff.i_type = 0;
                            staff.i_status = 1;
                            changed = true;
                        }
                        break;
                    case 3:
                        break;
                }
                // Only records changed in this pass are written back and logged, with the case's
                // message appended after the timer prefix. Unchanged records cause no database
                // write.
                if (changed)
                {
                    EmployeeManager.Instance.UpdateEmployeeInfo(staff);
                    EmpMcbManager.EmpSystemLoggerMessage(staff, null, "定时器刷新--" + message);
                }
            }
            }
            catch
            {
            }
            await Task.Delay(1);
        }

        /// <summary>
        /// 确认受钟
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool ConfirmReceiveClock(bill_prestore_item item)
        {
            // result stays false on every early exit and on each warning branch, so a false return
            // means nothing was handed over.
            bool result = false;
            if (item == null)
            {
                return result;
            }
            emp_staff_info waitEmp = null;
            emp_staff_info orderEmp = null;
            // Candidates come from GetJSEmployeeInfoModelLists(0). They are matched by exact
            // equality between the staff's v_prestore_item_key and the item's v_dishes_key. This
            // is the same link that TransferClock writes onto a receiving staff member and that
            // StaffSignReceipt and ConfirmDownClock follow back to the item.
            List<emp_staff_info> list = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0).Where((emp_staff_info x) => x.v_prestore_item_key == item.v_dishes_key).ToList();
            // Exactly one bound staff member is required. Zero matches and two or more matches
            // each show their own warning and return false without touching any record.
            if (list != null && list.Count() == 1)
            {
                orderEmp = list[0];
                // Only a staff member with i_type 1 who has not signed yet can hand the clock
                // over. Not signed means t_alone_time is empty; StaffSignReceipt and
                // ConfirmDownClock fill it in. Anyone else gets the warning.
                if (orderEmp.i_type != 1 || orderEmp.t_alone_time.HasValue)
                {
                    MessageBoxHelper.ShowInfo("单挂技师不能确认受钟", "警告");
                    return result;
                }
                // i_serve_state 1 is the value AcceptTask gives staff taken from the no-specify
                // input. That case is handed over automatically to the staff member the clock-row
                // rules pick. Every other serve state goes through the dialog below.
                if (orderEmp.i_serve_state == 1)
                {
                    // item.i_item_pk must have a value here, because .Value throws
                    // InvalidOperationException on a null nullable. When the rules return no
                    // staff, waitEmp stays null and TransferClock returns false at its first
                    // check.
                    QuaviNex.ZenrarenMemLocalServiceProxy.ServerStaffWorkModel serverStaffWorkModel = ClockRowRulesManagment.GetClockRowRulesStaff(item.i_item_pk.Value, item.v_bills_no, true);
                    if (serverStaffWorkModel != null)
                    {
                        waitEmp = EmployeeManager.Instance.GetEmployeeInfoModel(serverStaffWorkModel.staff_pk);
                    }
                    // TransferClock takes a list, so the single item is wrapped. The same list is
                    // read afterwards to get the bill number for the scheduler call.
                    List<bill_prestore_item> transferItems = new List<bill_prestore_item>();
                    transferItems.Add(item);
                    result = TransferClock(transferItems, orderEmp, waitEmp);
                    if (result)
                    {
                        // Only after a successful transfer are the handing-over staff member and
                        // the bill number passed to SchedulingWorkManager.AddEmpNoBillNo.
                        SchedulingWorkManager.AddEmpNoBillNo(orderEmp, transferItems[0].v_bills_no);
                    }
                }
                else
                {
                    // The modal dialog makes its own changes. Whatever the user does there, the
                    // dialog's IsFlag value becomes the return value.
                    UpdateUpClockEmpWindow updateUpClockEmpWindow = new UpdateUpClockEmpWindow(UpdateUpClockEmpWindow.EmpStateType.updateSendClock);
                    updateUpClockEmpWindow.Owner = PublicVariables.CurrentWindow;
                    updateUpClockEmpWindow.StaffModel = orderEmp;
                    updateUpClockEmpWindow.prestoreItem = item;
                    updateUpClockEmpWindow.ShowDialog();
                    result = updateUpClockEmpWindow.IsFlag;
                }
            }
            else if (list == null || list.Count() == 0)
            {
                MessageBoxHelper.ShowInfo("商品快捷码关联的助理设置之后才能使用该功能！", "警告");
            }
            else
            {
                MessageBoxHelper.ShowInfo("有多名助教绑定该商品快捷码， 请通知管理员重新设置", "警告");
            }
            return result;
        }

        /// <summary>
        /// 确认受钟-修改容集信息
        /// </summary>
        /// <param name="billPreItems"></param>
        /// <param name="orderEmp"></param>
        /// <param name="watenEmp"></param>
        /// <returns></returns>
        public static bool TransferClock(List<bill_prestore_item> billPreItems, emp_staff_info orderEmp, emp_staff_info watenEmp)
        {
            // Returns false when either staff record is missing or the item list is missing or
            // empty, before any item is read or written.
            bool o = false;
            if (orderEmp == null || watenEmp == null || billPreItems == null || billPreItems.Count == 0)
            {
                return o;
            }
            string[] s = null;
            // Each item carries six slot families: no-specify, specify, overtime, call, select and
            // add-bell. Each family is three parallel comma lists holding pks, staff numbers and
            // names. For every family whose pk list contains the ordering staff's pk, the entry at
            // that index is swapped in all three lists. The receiver then takes serve state 1 to 6
            // in that family order, the same numbering AcceptTask assigns.
            foreach (bill_prestore_item preItem in billPreItems)
            {
                if (preItem.v_no_specify_guest_pk != null)
                {
                    s = preItem.v_no_specify_guest_pk.Split(',');
                    // The pk is matched as an exact string against the split entries, so "12" does
                    // not match "120", and an entry with surrounding spaces does not match either.
                    if (s.Contains(orderEmp.pk.ToString()))
                    {
                        // Only the ordering staff's entry in a matching slot is replaced by the
                        // receiver. Example: "12,15," with orderEmp 12 becomes "20,15,".
                        int idx = Array.IndexOf(s, orderEmp.pk.ToString());
                        preItem.v_no_specify_guest_pk = ClockTelegraphOperation.ReplaceListEntry(preItem.v_no_specify_guest_pk, idx, watenEmp.pk.ToString());
                        preItem.v_no_specify_guest_no = ClockTelegraphOperation.ReplaceListEntry(preItem.v_no_specify_guest_no, idx, watenEmp.v_no);
                        preItem.v_no_specify_guest_name = ClockTelegraphOperation.ReplaceListEntry(preItem.v_no_specify_guest_name, idx, watenEmp.v_name);
                        o = true;
                        // These receiver fields are set only in memory here. They reach the store
                        // through UpdateEmployeeInfoNoStatus further down, and only when at least
                        // one slot matched. When the pk appears in several families or several
                        // items, the last match decides the receiver's serve state, item key and
                        // service time.
                        watenEmp.i_type = 1;
                        watenEmp.v_prestore_item_key = preItem.v_dishes_key;
                        watenEmp.i_service_time = preItem.i_service_duration;
                        watenEmp.i_serve_state = 1;
                    }
                }
                if (preItem.v_specify_guest_pk != null)
                {
                    s = preItem.v_specify_guest_pk.Split(',');
                    if (s.Contains(orderEmp.pk.ToString()))
                    {
                        int idx = Array.IndexOf(s, orderEmp.pk.ToString());
                        preItem.v_specify_guest_pk = ClockTelegraphOperation.ReplaceListEntry(preItem.v_specify_guest_pk, idx, watenEmp.pk.ToString());
                        preItem.v_specify_guest_no = ClockTelegraphOperation.ReplaceListEntry(preItem.v_specify_guest_no, idx, watenEmp.v_no);
                        preItem.v_specify_guest_name = ClockTelegraphOperation.ReplaceListEntry(preItem.v_specify_guest_name, idx, watenEmp.v_name);
                        o = true;
                        watenEmp.i_type = 1;
                        watenEmp.v_prestore_item_key = preItem.v_dishes_key;
                        watenEmp.i_service_time = preItem.i_service_duration;
                        // Serve state 2 marks a receiver from a specify slot. ConfirmDownClock
                        // checks for this value and calls OverSpecifyClock when that receiver
                        // finishes.
                        watenEmp.i_serve_state = 2;
                    }
                }
                // The overtime, call, select and add-bell families follow the same steps as above,
                // with serve states 3, 4, 5 and 6.
                if (preItem.v_overtime_pk != null)
                {
                    s = preItem.v_overtime_pk.Split(',');
                    if (s.Contains(orderEmp.pk.ToString()))
                    {
                        int idx = Array.IndexOf(s, orderEmp.pk.ToString());
                        preItem.v_overtime_pk = ClockTelegraphOperation.ReplaceListEntry(preItem.v_overtime_pk, idx, watenEmp.pk.ToString());
                        preItem.v_overtime_no = ClockTelegraphOperation.ReplaceListEntry(preItem.v_overtime_no, idx, watenEmp.v_no);
                        preItem.v_overtime_name = ClockTelegraphOperation.ReplaceListEntry(preItem.v_overtime_name, idx, watenEmp.v_name);
                        o = true;
                        watenEmp.i_type = 1;
                        watenEmp.v_prestore_item_key = preItem.v_dishes_key;
                        watenEmp.i_service_time = preItem.i_service_duration;
                        watenEmp.i_serve_state = 3;
                    }
                }
                if (preItem.v_call_clock_pk != null)
                {
                    s = preItem.v_call_clock_pk.Split(',');
                    if (s.Contains(orderEmp.pk.ToString()))
                    {
                        int idx = Array.IndexOf(s, orderEmp.pk.ToString());
                        preItem.v_call_clock_pk = ClockTelegraphOperation.ReplaceListEntry(preItem.v_call_clock_pk, idx, watenEmp.pk.ToString());
                        preItem.v_call_clock_no = ClockTelegraphOperation.ReplaceListEntry(preItem.v_call_clock_no, idx, watenEmp.v_no);
                        preItem.v_call_clock_name = ClockTelegraphOperation.ReplaceListEntry(preItem.v_call_clock_name, idx, watenEmp.v_name);
                        o = true;
                        watenEmp.i_type = 1;
                        watenEmp.v_prestore_item_key = preItem.v_dishes_key;
                        watenEmp.i_service_time = preItem.i_service_duration;
                        watenEmp.i_serve_state = 4;
                    }
                }
                if (preItem.v_select_clock_pk != null)
                {
                    s = preItem.v_select_clock_pk.Split(',');
                    if (s.Contains(orderEmp.pk.ToString()))
                    {
                        int idx = Array.IndexOf(s, orderEmp.pk.ToString());
                        preItem.v_select_clock_pk = ClockTelegraphOperation.ReplaceListEntry(preItem.v_select_clock_pk, idx, watenEmp.pk.ToString());
                        preItem.v_select_clock_no = ClockTelegraphOperation.ReplaceListEntry(preItem.v_select_clock_no, idx, watenEmp.v_no);
                        preItem.v_select_clock_name = ClockTelegraphOperation.ReplaceListEntry(preItem.v_select_clock_name, idx, watenEmp.v_name);
                        o = true;
                        watenEmp.i_type = 1;
                        watenEmp.v_prestore_item_key = preItem.v_dishes_key;
                        watenEmp.i_service_time = preItem.i_service_duration;
                        watenEmp.i_serve_state = 5;
                    }
                }
                if (preItem.v_addbell_clock_pk != null)
                {
                    s = preItem.v_addbell_clock_pk.Split(',');
                    if (s.Contains(orderEmp.pk.ToString()))
                    {
                        int idx = Array.IndexOf(s, orderEmp.pk.ToString());
                        preItem.v_addbell_clock_pk = ClockTelegraphOperation.ReplaceListEntry(preItem.v_addbell_clock_pk, idx, watenEmp.pk.ToString());
                        preItem.v_addbell_clock_no = ClockTelegraphOperation.ReplaceListEntry(preItem.v_addbell_clock_no, idx, watenEmp.v_no);
                        preItem.v_addbell_clock_name = ClockTelegraphOperation.ReplaceListEntry(preItem.v_addbell_clock_name, idx, watenEmp.v_name);
                        o = true;
                        watenEmp.i_type = 1;
                        watenEmp.v_prestore_item_key = preItem.v_dishes_key;
                        watenEmp.i_service_time = preItem.i_service_duration;
                        watenEmp.i_serve_state = 6;
                    }
                }
                // For items whose i_op_status is 1, the scheduler moves the ordering staff up and
                // the receiver down. This runs whether or not the ordering staff was found on that
                // item, and before the overall outcome is known.
                if (preItem.i_op_status == 1)
                {
                    //下单方
                    SchedulingWorkManager.EditWorkInfo(orderEmp, StaffClockType.plsUpClock, false, true, false);
                    //接待方  受钟方
                    SchedulingWorkManager.EditWorkInfo(watenEmp, StaffClockType.plsDownClock, false, true, false);
                }

                // Every item in the list is written back, including items on which no slot
                // matched.
                BillsManager.Instance.UpdatePrestoreItem(preItem);
            }
            // The log text uses only the first item's bill number and item name, even when several
            // items were passed.
            string str = string.Format("时间{0} {1}，\r\n 下单技师：{2}({3}) \r\n 受钟技师：{4}({5}) \r\n", billPreItems[0].v_bills_no, billPreItems[0].v_item_name, orderEmp.v_name, orderEmp.v_no, watenEmp.v_name, watenEmp.v_no);
                    if (o)
                    {
                        // On success the ordering staff is reset through a ref call, so orderEmp
                        // may refer to a different object afterwards. The cleanup calls that
                        // follow use the first item's dishes key together with that staff's pk.
                        EmpMcbManager.resetEmpInfo(ref orderEmp);
                        EmpMcbManager.EmpSystemLoggerMessage(orderEmp, null, "确认受钟-退钟");

                        EmpMcbManager.eliminateTuiXiangEmployeeTime(billPreItems[0], orderEmp, billPreItems[0].v_dishes_key);

                        EmpMcbManager.deleteEmpServeItem(billPreItems[0].v_dishes_key, orderEmp.pk);

                        // The receiver's new type, item key, service time and serve state from the
                        // slot loop are saved here. Its serve record is created with flag 1 when
                        // it already has a t_alone_time, and 0 otherwise.
                        EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(watenEmp);
                        EmpMcbManager.EmpSystemLoggerMessage(watenEmp, billPreItems[0], "确认受钟-退钟");

                        int alonetime = watenEmp.t_alone_time != null ? 1 : 0;
                        EmpMcbManager.AddEmpServeItem(watenEmp, billPreItems[0], alonetime);
                        SystemLogger.InsertLoggerToSystem(Constants.Log_UpClock, str + "受钟成功");
                    }
                    else
                            {
                        // When no slot matched, no employee record changes and only the failure is
                        // logged. The items were already written back above.
                        SystemLogger.InsertLoggerToSystem(Constants.Log_UpClock, str + "受钟失败");
                    }

                    return o;
        }

        /// <summary>
        /// 员工签收
        /// </summary>
        /// <param name="emp"></param>
        public static void StaffSignReceipt(emp_staff_info emp)
        {
            // Only type-1 staff can sign. A null record or any other type is ignored without a
            // message.
            if (emp != null && emp.i_type == 1)
            {
                // A filled t_alone_time means the staff member already signed. A repeated sign
                // does nothing, so no second serve record, schedule change or ticket is produced.
                if (emp.t_alone_time != null)
                {
                    return;
                }
                // The sign time is stored and saved before the item is looked up, so the staff
                // member counts as signed even when the item no longer exists.
                emp.t_alone_time = DateTime.Now;
                EmployeeManager.Instance.UpdateEmployeeInfoNoStatus(emp);
                EmpMcbManager.EmpSystemLoggerMessage(emp, null, "点击员工签收单");
                List<bill_prestore_item> list = new List<bill_prestore_item>();
                string text = "时间" + PublicVariables.CurrentUser.v_name + "\r\n 助理" + emp.v_name;
                bill_prestore_item prestoreItemModel = BillsManager.Instance.GetPrestoreItemModel(emp.v_prestore_item_key);
                if (prestoreItemModel != null)
                {
                    text = text + "\r\n下单项目：" + prestoreItemModel.v_item_name;
                    list.Add(prestoreItemModel);
                    // Only an item still at op status 0 moves to 1, gets an order time and has its
                    // bill total recalculated. Signing on an item already at 1 leaves the item and
                    // the bill untouched.
                    if (prestoreItemModel.i_op_status == 0)
                    {
                        prestoreItemModel.i_op_status = 1;
                        prestoreItemModel.t_place_order_time = DateTime.Now;
                        BillsManager.Instance.UpdatePrestoreItem(prestoreItemModel);
                        ItemsComManager.Instance.calculateBillMoeny(prestoreItemModel.v_bills_no);
                    }
                    // The serve record is added with flag 1 here. ConfirmDownClock uses 2, and
                    // CheckEmployeeTask also uses 2 when it closes an earlier item.
                    EmpMcbManager.AddEmpServeItem(emp, prestoreItemModel, 1);
                    string systemParameterSettingForKey = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_add_Clock_Amount_no_accumulate);
                    // The schedule is updated unless the accumulate setting is "1" and the item is
                    // also flagged as an add-clock item. ConfirmDownClock uses the same test.
                    // Example: setting "1" with flag 0 still updates; setting "1" with flag 1
                    // skips.
                    if (systemParameterSettingForKey != "1" || prestoreItemModel.i_add_clock_flag != 1)
                    {
                        SchedulingWorkManager.EditWorkInfo(emp, StaffClockType.plsDownClock, false, true, true);
                    }
                    // The room's main screen is refreshed only when the item has a room number
                    // that resolves to a room record.
                    if (!string.IsNullOrEmpty(prestoreItemModel.v_room_no))
                    {
                        base_room_Info roomInfo = RoomInfoManager.Instance.getCzzlLbModelByNo(prestoreItemModel.v_room_no);
                        if (roomInfo != null)
                        {
                            BellMessageManager.Instance.SendMainScreenInfo(roomInfo.pk);
                        }
                    }
                }
                // The log entry is written even when the item was not found; in that case it holds
                // only the operator and staff names.
                SystemLogger.InsertLoggerToSystem(Constants.Log_ClockManager, text);
                if (list != null && list.Count > 0)
                {
                    // The ticket JSON holds the bill number and a one-item list under Data. Any
                    // serialization or printing failure is swallowed, and the sign, item and
                    // schedule changes already saved stay in place.
                    try
                    {
                        Dictionary<string, object> dictionary = new Dictionary<string, object>();
                        dictionary.Add("v_bills_no", list[0].v_bills_no);
                        dictionary.Add("Data", list);
                        string ticketString = JsonHelper.ToJson(dictionary);
                        PrintManager.FrontUpClockPrint(ticketString);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// 下钟确认任务
        /// </summary>
        /// <param name="emp"></param>
        public static void ConfirmDownClock(emp_staff_info emp)
        {
                    // Holds the record passed to resetEmpInfo by ref, so the rest of the method
                    // works on whatever object the reset leaves in it.
                    emp_staff_info resetEmp = null;
            string desc = "";
            // JudgeEmpWhetherTheClock fills desc with the reason when the staff member may not
            // finish yet. That same text is shown on every refusal below.
            if (!ItemsComManager.JudgeEmpWhetherTheClock(emp, ref desc, false))
            {
                string systemParameterSettingForKey = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_clock_down_authorization);
                // With the authorization setting at "1", a refusal can be overridden through the
                // LockHandWindow prompt. With any other value, the reason is shown and nothing
                // changes.
                if (systemParameterSettingForKey == "1")
                {
                    // Declining the question returns without a message or any change.
                    if (MessageBoxHelper.ShowQuestion("提示", "警告"))
                    {
                        LockHandWindow lockHandWindow = new LockHandWindow(LockHandWindow.HandType.ClockDownAuthorization);
                        lockHandWindow.Owner = PublicVariables.CurrentWindow;
                        lockHandWindow.ShowDialog();
                        if (!lockHandWindow.IsFlag)
                        {
                            MessageBoxHelper.ShowInfo(desc, "警告");
                            return;
                        }
                        // A granted authorization is logged with the authorizer's number and name,
                        // but only when the window supplies an authorization record.
                        if (lockHandWindow.authorization != null)
                        {
                            SystemLogger.InsertLoggerToSystem(Constants.Log_ClockManager, "工号" + lockHandWindow.authorization.v_no + "," + lockHandWindow.authorization.v_name + "被授权下钟--技师" + emp.v_name + "");
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    MessageBoxHelper.ShowInfo(desc, "警告");
                    return;
                }
            }
            bill_prestore_item prestoreItemModel = BillsManager.Instance.GetPrestoreItemModel(emp.v_prestore_item_key);
            if (prestoreItemModel != null)
            {
                // i_serve_state must have a value here. .Value throws InvalidOperationException
                // when it is null, before anything is printed or logged.
                int value = emp.i_serve_state.Value;
                sys_shop_reg_info shopInfoModel = SoftShopManagement.Instance.GetShopInfoModel();
                // The next-bell ticket sends the full item, employee and shop objects plus the
                // serve state. CheckEmployeeTask uses the same keys but sends only the staff
                // number and the shop name.
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                dictionary.Add("Data", prestoreItemModel);
                dictionary.Add("Employee", emp);
                dictionary.Add("ShopInfo", shopInfoModel);
                dictionary.Add("serve_state", emp.i_serve_state.Value);
                string ticketString = JsonHelper.ToJson(dictionary);
                PrintManager.NextBellPrint(ticketString);
                SystemLogger.InsertLoggerToSystem(Constants.Log_ClockManager, "时间" + PublicVariables.CurrentUser.v_name + "\r\n 助理" + emp.v_name + "\r\n 服务项目：" + prestoreItemModel.v_item_name + "\r\n 房号：" + prestoreItemModel.v_room_no + "\r\n 项目号：" + prestoreItemModel.v_bills_no);
                EmpMcbManager.AddEmpServeItem(emp, prestoreItemModel, 2);
                // Serve state 2 is what AcceptTask gives staff from the specify input and what
                // TransferClock gives a receiver in a specify slot. Only those staff also go
                // through OverSpecifyClock when they finish.
                if (value == 2)
                {
                    ClockRowRulesManagment.OverSpecifyClock(prestoreItemModel.i_item_pk.Value, emp.pk);
                }
                string systemParameterSettingForKey2 = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_add_Clock_Amount_no_accumulate);
                if (systemParameterSettingForKey2 != "1" || prestoreItemModel.i_add_clock_flag != 1)
                {
                    // The scheduler call with its first flag false runs only for staff who never
                    // signed. Anyone who went through StaffSignReceipt already has a t_alone_time,
                    // so this block is skipped for them.
                    if (!emp.t_alone_time.HasValue)
                    {
                        emp.t_alone_time = DateTime.Now;
                        SchedulingWorkManager.EditWorkInfo(emp, StaffClockType.plsDownClock, false, true, false);
                    }
                }
                // The main screen is refreshed only when the room lookup for the item's room
                // number returns a record.
                base_room_Info czzlLbModelByNo = RoomInfoManager.Instance.getCzzlLbModelByNo(prestoreItemModel.v_room_no);
                if (czzlLbModelByNo != null)
                {
                    BellMessageManager.Instance.SendMainScreenInfo(czzlLbModelByNo.pk);
                }
            }
            else
            {
                // Without an item record, only the staff member's serve record keyed by the stored
                // item key is closed. Nothing is printed, and no item log is written.
                EmpMcbManager.xiaClockEmpServeItem(emp.v_prestore_item_key, emp.pk);
            }
            // This always runs, with the first flag (luoflag) true, whether or not the item was found.
            SchedulingWorkManager.EditWorkInfo(emp, StaffClockType.plsDownClock, true, true, false);
            resetEmp = emp;
            // After the reset, the method writes a log entry, queues a ResetEmployee task under
            // the staff number, and then refreshes the dispatch sequence, in that order.
            EmpMcbManager.resetEmpInfo(ref resetEmp);
            EmpMcbManager.EmpSystemLoggerMessage(resetEmp, null, "下钟确认任务--重置助教");
            EmpMcbManager.AddEmpTask(resetEmp.v_no, RCSynEmpTask.ResetEmployee, null);
            DispatchSequenceManager.upDataEmpInfo(resetEmp);
            // The staff record is read again from the store after the reset. If it still carries
            // an item key, that item's room screen is refreshed as well; otherwise the method ends
            // here.
            emp_staff_info employeeInfoModel = EmployeeManager.Instance.GetEmployeeInfoModel(resetEmp.pk);
            if (employeeInfoModel == null || string.IsNullOrEmpty(employeeInfoModel.v_prestore_item_key))
            {
                return;
            }
            bill_prestore_item prestoreItemModel2 = BillsManager.Instance.GetPrestoreItemModel(employeeInfoModel.v_prestore_item_key);
            if (prestoreItemModel2 != null && !string.IsNullOrEmpty(prestoreItemModel2.v_room_no))
            {
                base_room_Info czzlLbModelByNo2 = RoomInfoManager.Instance.getCzzlLbModelByNo(prestoreItemModel2.v_room_no);
                if (czzlLbModelByNo2 != null)
                {
                    BellMessageManager.Instance.SendMainScreenInfo(czzlLbModelByNo2.pk);
                }
            }
        }

        /// <summary>
        /// 接受任务
        /// </summary>
        /// <param name="item"></param>
        /// <param name="noSpecifyInput"></param>
        /// <param name="specifyInput"></param>
        /// <param name="overtimeInput"></param>
        /// <param name="callInput"></param>
        /// <param name="selectInput"></param>
        /// <param name="addBellInput"></param>
        /// <param name="employees"></param>
        /// <returns></returns>
        public static bool AcceptTask(bill_prestore_item item, string noSpecifyInput, string specifyInput, string overtimeInput, string callInput, string selectInput, string addBellInput, out List<emp_staff_info> employees)
        {
            // employees always comes back non-null and holds the staff accepted so far, in input
            // order. On a false return it may be partly filled, but the item is unchanged, because
            // its fields are assigned only at the very end.
            bool result = false;
            employees = new List<emp_staff_info>();
            // In each family, the pk and name strings start null and the number string starts
            // empty. A family with no accepted staff therefore leaves pk and name null and number
            // "" on the item. Each accepted staff member appends its value and a comma, so pks 12
            // and 15 give "12,15,".
            string noSpecifyPks = null;
            string noSpecifyNames = null;
            string noSpecifyNos = "";
            // waiterStatus collects one comma-terminated label per accepted staff member across
            // all families, in the order the staff are processed.
            string waiterStatus = null;
            string[] noSpecifyArray = null;
            string specifyPks, specifyNames, specifyNos;
            string[] specifyArray;
            string overtimePks, overtimeNames, overtimeNos;
            string[] overtimeArray;
            string callPks, callNames, callNos;
            string[] callArray;
            string selectPks, selectNames, selectNos;
            string[] selectArray;
            string addBellPks, addBellNames, addBellNos;
            string[] addBellArray;
            if (!string.IsNullOrEmpty(noSpecifyInput))
            {
                noSpecifyArray = noSpecifyInput.Split(',');
                List<string> noSpecifyLeft = noSpecifyArray.ToList();
                // Input is a comma noSpecifyLeft of staff numbers. Blank entries are skipped, but they
                // still use up an index.
                for (int j = 0; j < noSpecifyArray.Length; j++)
                {
                    string staffNo = noSpecifyArray[j].Trim();
                    if (string.IsNullOrEmpty(staffNo))
                    {
                        continue;
                    }
                    // A duplicate is found by removing one copy from the working list and checking
                    // whether another copy remains. Example: for "8,9,8", the first "8" turns
                    // ["8","9","8"] into ["9","8"], which still holds "8", so the call is refused.
                    if (noSpecifyLeft.Contains(noSpecifyArray[j]))
                    {
                        noSpecifyLeft.Remove(noSpecifyArray[j]);
                        if (noSpecifyLeft.Contains(noSpecifyArray[j]))
                        {
                            MessageBoxHelper.ShowWarning(LanauageManager.GetStringByKey("T_C_00038", "技师钟提示") + "：技师钟号码不能重复", "警告");
                            return result;
                        }
                    }
                    // The limit counts positions, not numbers. The fourth position is refused with
                    // a warning and the whole call returns false. Example: "5,6,7,8" fails at "8".
                    if (j >= 3)
                    {
                        MessageBoxHelper.ShowWarning(LanauageManager.GetStringByKey("T_C_00038", "技师钟提示") + "：您最多只能输入3个指定钟号码，多出的钟号码将被忽略", "警告");
                        return result;
                    }
                    // Staff are looked up by the trimmed number. An unknown number stops the call
                    // with a warning that names it.
                    emp_staff_info noEmployeeInfoModel = EmployeeManager.Instance.GetNoEmployeeInfoModel(staffNo);
                    if (noEmployeeInfoModel == null)
                    {
                        string desc = string.Format(LanauageManager.GetStringByKey("T_C_00038", "技师钟提示") + "：该工号【{0}】在系统中不存在", staffNo);
                        MessageBoxHelper.ShowWarning(desc, "警告");
                        return result;
                    }
                    // CheckEmployeeTask receives all six raw inputs, because it counts numbers
                    // across every family when the staff member is already bound to another item.
                    if (!CheckEmployeeTask(noEmployeeInfoModel, item, noSpecifyInput, specifyInput, overtimeInput, callInput, selectInput, addBellInput))
                    {
                        return false;
                    }
                    // The serve state is set only on this in-memory object returned to the caller;
                    // nothing here saves the staff record.
                    noEmployeeInfoModel.i_serve_state = 1;
                    employees.Add(noEmployeeInfoModel);
                    noSpecifyPks = noSpecifyPks + noEmployeeInfoModel.pk + ",";
                    noSpecifyNames = noSpecifyNames + noEmployeeInfoModel.v_name + ",";
                    noSpecifyNos = noSpecifyNos + noEmployeeInfoModel.v_no + ",";
                    waiterStatus = waiterStatus + LanauageManager.GetStringByKey("T_C_00038", "技师钟提示") + ",";
                }
            }
            specifyPks = null;
            specifyNames = null;
            specifyNos = "";
            specifyArray = null;
            if (!string.IsNullOrEmpty(specifyInput))
            {
                specifyArray = specifyInput.Split(',');
                List<string> specifyLeft = specifyArray.ToList();
                for (int j = 0; j < specifyArray.Length; j++)
                {
                    string staffNo = specifyArray[j].Trim();
                    if (string.IsNullOrEmpty(staffNo))
                    {
                        continue;
                    }
                    if (specifyLeft.Contains(specifyArray[j]))
                    {
                        specifyLeft.Remove(specifyArray[j]);
                        if (specifyLeft.Contains(specifyArray[j]))
                        {
                            MessageBoxHelper.ShowWarning(LanauageManager.GetStringByKey("T_C_00034", "助教钟提示") + "：技师钟号码不能重复", "警告");
                            return false;
                        }
                    }
                    // A specify number that also appears among the raw no-specify entries is
                    // refused with a repeat message. When an earlier input was empty, its array is
                    // still null, and ValidateClockArrangement skips it.
                    if (!ValidateClockArrangement(staffNo, TechnicianType.DISP_TYPE_DIAN_ZHONG, noSpecifyArray, noSpecifyArray))
                    {
                        return false;
                    }
                    if (j >= 3)
                    {
                        MessageBoxHelper.ShowWarning(LanauageManager.GetStringByKey("T_C_00034", "助教钟提示") + "：您最多只能输入3个指定钟号码，多出的钟号码将被忽略", "警告");
                        return false;
                    }
                    emp_staff_info noEmployeeInfoModel2 = EmployeeManager.Instance.GetNoEmployeeInfoModel(staffNo);
                    if (noEmployeeInfoModel2 == null)
                    {
                        string desc2 = string.Format(LanauageManager.GetStringByKey("T_C_00034", "助教钟提示") + "：该工号【{0}】在系统中不存在", staffNo);
                        MessageBoxHelper.ShowWarning(desc2, "警告");
                        return result;
                    }
                    if (!CheckEmployeeTask(noEmployeeInfoModel2, item, noSpecifyInput, specifyInput, overtimeInput, callInput, selectInput, addBellInput))
                    {
                        return false;
                    }
                    noEmployeeInfoModel2.i_serve_state = 2;
                    employees.Add(noEmployeeInfoModel2);
                    specifyPks = specifyPks + noEmployeeInfoModel2.pk + ",";
                    specifyNames = specifyNames + noEmployeeInfoModel2.v_name + ",";
                    specifyNos = specifyNos + noEmployeeInfoModel2.v_no + ",";
                    waiterStatus = waiterStatus + LanauageManager.GetStringByKey("T_C_00034", "助教钟提示") + ",";
                }
            }
            overtimePks = null;
            overtimeNames = null;
            overtimeNos = "";
            overtimeArray = null;
            if (!string.IsNullOrEmpty(overtimeInput))
            {
                // The overtime family has no check against other families. Its numbers are checked
                // only for duplicates within the family, the position limit and existence.
                overtimeArray = overtimeInput.Split(',');
                List<string> overtimeLeft = overtimeArray.ToList();
                for (int j = 0; j < overtimeArray.Length; j++)
                {
                    string staffNo = overtimeArray[j].Trim();
                    if (string.IsNullOrEmpty(staffNo))
                    {
                        continue;
                    }
                    if (overtimeLeft.Contains(overtimeArray[j]))
                    {
                        overtimeLeft.Remove(overtimeArray[j]);
                        if (overtimeLeft.Contains(overtimeArray[j]))
                        {
                            MessageBoxHelper.ShowWarning("加班钟提示：加班钟号码不能重复", "警告");
                            return false;
                        }
                    }
                    if (j >= 3)
                    {
                        MessageBoxHelper.ShowWarning("加班钟提示：您最多只能输入3个指定钟号码，多出的钟号码将被忽略", "警告");
                        return false;
                    }
                    emp_staff_info noEmployeeInfoModel3 = EmployeeManager.Instance.GetNoEmployeeInfoModel(staffNo);
                    if (noEmployeeInfoModel3 == null)
                    {
                        string desc3 = string.Format("加班钟提示：该工号【{0}】在系统中不存在", staffNo);
                        MessageBoxHelper.ShowWarning(desc3, "警告");
                        return result;
                    }
                    if (!CheckEmployeeTask(noEmployeeInfoModel3, item, noSpecifyInput, specifyInput, overtimeInput, callInput, selectInput, addBellInput))
                    {
                        return false;
                    }
                    noEmployeeInfoModel3.i_serve_state = 3;
                    employees.Add(noEmployeeInfoModel3);
                    overtimePks = overtimePks + noEmployeeInfoModel3.pk + ",";
                    overtimeNames = overtimeNames + noEmployeeInfoModel3.v_name + ",";
                    overtimeNos = overtimeNos + noEmployeeInfoModel3.v_no + ",";
                    waiterStatus = waiterStatus + "加班钟,";
                }
            }
            callPks = null;
            callNames = null;
            callNos = "";
            callArray = null;
            if (!string.IsNullOrEmpty(callInput))
            {
                callArray = callInput.Split(',');
                List<string> callLeft = callArray.ToList();
                for (int j = 0; j < callArray.Length; j++)
                {
                    string staffNo = callArray[j].Trim();
                    if (string.IsNullOrEmpty(staffNo))
                    {
                        continue;
                    }
                    if (callLeft.Contains(callArray[j]))
                    {
                        callLeft.Remove(callArray[j]);
                        if (callLeft.Contains(callArray[j]))
                        {
                            MessageBoxHelper.ShowWarning("召钟提示：召钟号码不能重复", "警告");
                            return false;
                        }
                    }
                    // Call numbers are checked against the no-specify and specify entries before
                    // the position limit is applied.
                    if (!ValidateClockArrangement(staffNo, TechnicianType.DISP_TYPE_CALL_ZHONG, noSpecifyArray, specifyArray))
                    {
                        return false;
                    }
                    if (j >= 3)
                    {
                        MessageBoxHelper.ShowWarning("召钟提示：您最多只能输入3个指定钟号码，多出的钟号码将被忽略", "警告");
                        return false;
                    }
                    emp_staff_info noEmployeeInfoModel4 = EmployeeManager.Instance.GetNoEmployeeInfoModel(staffNo);
                    if (noEmployeeInfoModel4 == null)
                    {
                        string desc4 = string.Format("召钟提示：该工号【{0}】在系统中不存在", staffNo);
                        MessageBoxHelper.ShowWarning(desc4, "警告");
                        return result;
                    }
                    if (!CheckEmployeeTask(noEmployeeInfoModel4, item, noSpecifyInput, specifyInput, overtimeInput, callInput, selectInput, addBellInput))
                    {
                        return false;
                    }
                    noEmployeeInfoModel4.i_serve_state = 4;
                    employees.Add(noEmployeeInfoModel4);
                    callPks = callPks + noEmployeeInfoModel4.pk + ",";
                    callNames = callNames + noEmployeeInfoModel4.v_name + ",";
                    callNos = callNos + noEmployeeInfoModel4.v_no + ",";
                    waiterStatus = waiterStatus + "召钟,";
                }
            }
            selectPks = null;
            selectNames = null;
            selectNos = "";
            selectArray = null;
            if (!string.IsNullOrEmpty(selectInput))
            {
                selectArray = selectInput.Split(',');
                List<string> selectLeft = selectArray.ToList();
                for (int j = 0; j < selectArray.Length; j++)
                {
                    string staffNo = selectArray[j].Trim();
                    if (string.IsNullOrEmpty(staffNo))
                    {
                        continue;
                    }
                    if (selectLeft.Contains(selectArray[j]))
                    {
                        selectLeft.Remove(selectArray[j]);
                        if (selectLeft.Contains(selectArray[j]))
                        {
                            MessageBoxHelper.ShowWarning("助教提示：助教钟号码不能重复", "警告");
                            return false;
                        }
                    }
                    // Select numbers are checked against the no-specify, specify and call entries.
                    if (!ValidateClockArrangement(staffNo, TechnicianType.DISP_TYPE_XUAN_ZHONG, noSpecifyArray, specifyArray, callArray))
                    {
                        return false;
                    }
                    if (j >= 3)
                    {
                        MessageBoxHelper.ShowWarning("助教提示：您最多只能输入3个指定钟号码，多出的钟号码将被忽略", "警告");
                        return false;
                    }
                    emp_staff_info noEmployeeInfoModel5 = EmployeeManager.Instance.GetNoEmployeeInfoModel(staffNo);
                    if (noEmployeeInfoModel5 == null)
                    {
                        string desc5 = string.Format("助教提示：该工号【{0}】在系统中不存在", staffNo);
                        MessageBoxHelper.ShowWarning(desc5, "警告");
                        return result;
                    }
                    if (!CheckEmployeeTask(noEmployeeInfoModel5, item, noSpecifyInput, specifyInput, overtimeInput, callInput, selectInput, addBellInput))
                    {
                        return false;
                    }
                    noEmployeeInfoModel5.i_serve_state = 5;
                    employees.Add(noEmployeeInfoModel5);
                    selectPks = selectPks + noEmployeeInfoModel5.pk + ",";
                    selectNames = selectNames + noEmployeeInfoModel5.v_name + ",";
                    selectNos = selectNos + noEmployeeInfoModel5.v_no + ",";
                    waiterStatus = waiterStatus + "助教,";
                }
            }
            addBellPks = null;
            addBellNames = null;
            addBellNos = "";
            addBellArray = null;
            if (!string.IsNullOrEmpty(addBellInput))
            {
                addBellArray = addBellInput.Split(',');
                List<string> addBellLeft = addBellArray.ToList();
                for (int j = 0; j < addBellArray.Length; j++)
                {
                    string staffNo = addBellArray[j].Trim();
                    if (string.IsNullOrEmpty(staffNo))
                    {
                        continue;
                    }
                    if (addBellLeft.Contains(addBellArray[j]))
                    {
                        addBellLeft.Remove(addBellArray[j]);
                        if (addBellLeft.Contains(addBellArray[j]))
                        {
                            MessageBoxHelper.ShowWarning("助教提示：助教钟号码不能重复", "警告");
                            return false;
                        }
                    }
                    // Add-bell numbers are checked against the no-specify, specify, call and
                    // select entries. The overtime entries are not part of this check.
                    if (!ValidateClockArrangement(staffNo, TechnicianType.DISP_TYPE_JIA_ZHONG, noSpecifyArray, specifyArray, callArray, selectArray))
                    {
                        return false;
                    }
                    if (j >= 3)
                    {
                        MessageBoxHelper.ShowWarning("助教提示：您最多只能输入3个指定钟号码，多出的钟号码将被忽略", "警告");
                        return false;
                    }
                    emp_staff_info noEmployeeInfoModel6 = EmployeeManager.Instance.GetNoEmployeeInfoModel(staffNo);
                    if (noEmployeeInfoModel6 == null)
                    {
                        string desc6 = string.Format("助教提示：该工号【{0}】在系统中不存在", staffNo);
                        MessageBoxHelper.ShowWarning(desc6, "警告");
                        return result;
                    }
                    if (!CheckEmployeeTask(noEmployeeInfoModel6, item, noSpecifyInput, specifyInput, overtimeInput, callInput, selectInput, addBellInput))
                    {
                        return false;
                    }
                    noEmployeeInfoModel6.i_serve_state = 6;
                    employees.Add(noEmployeeInfoModel6);
                    addBellPks = addBellPks + noEmployeeInfoModel6.pk + ",";
                    addBellNames = addBellNames + noEmployeeInfoModel6.v_name + ",";
                    addBellNos = addBellNos + noEmployeeInfoModel6.v_no + ",";
                    waiterStatus = waiterStatus + "助教,";
                }
            }
            // For items with classify 0, the combined count across all six families may not exceed
            // the service item's i_employee_amount. Example: an amount of 2 with one no-specify
            // number and two call numbers gives 3 and refuses the call. i_item_pk must have a
            // value, and so must i_employee_amount when the service item is found.
            if (employees != null && employees.Count > 0 && item.i_item_classify == 0)
            {
                base_server_item_info serviceItemModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(item.i_item_pk.Value);
                if (serviceItemModel != null && employees.Count > serviceItemModel.i_employee_amount.Value)
                {
                    string desc7 = $"商品设置的技师数量：{serviceItemModel.i_employee_amount.Value}  前台选择的数量：{employees.Count} ";
                    MessageBoxHelper.ShowWarning(desc7, "警告");
                    return false;
                }
            }
            // Every slot is overwritten, including families whose input was empty, so an empty
            // family clears whatever it held before. The item is changed only in memory; this
            // method does not save it.
            item.v_no_specify_guest_name = noSpecifyNames;
            item.v_no_specify_guest_pk = noSpecifyPks;
            item.v_no_specify_guest_no = noSpecifyNos;
            item.v_specify_guest_name = specifyNames;
            item.v_specify_guest_pk = specifyPks;
            item.v_specify_guest_no = specifyNos;
            item.v_overtime_name = overtimeNames;
            item.v_overtime_pk = overtimePks;
            item.v_overtime_no = overtimeNos;
            item.v_call_clock_name = callNames;
            item.v_call_clock_pk = callPks;
            item.v_call_clock_no = callNos;
            item.v_select_clock_name = selectNames;
            item.v_select_clock_pk = selectPks;
            item.v_select_clock_no = selectNos;
            item.v_addbell_clock_name = addBellNames;
            item.v_addbell_clock_pk = addBellPks;
            item.v_addbell_clock_no = addBellNos;
            item.v_waiter_status = waiterStatus;
            return true;
        }

        /// <summary>
        /// 处理任务给技师信息
        /// </summary>
        /// <param name="emp"></param>
        /// <param name="billPreItem"></param>
        /// <returns></returns>
        private static bool CheckEmployeeTask(emp_staff_info emp, bill_prestore_item billPreItem, string noSpecifyInput, string specifyInput, string overtimeInput, string callInput, string selectInput, string addBellInput)
        {
            // The staff number is kept before the reload, so the warning can still name the staff
            // member when the stored record is gone.
            string staffNo = emp.v_no;
            // From here on, emp is the freshly loaded record. The release further down changes
            // this object, not the one AcceptTask adds to its employees list, and this method does
            // not save it.
            emp = EmployeeManager.Instance.GetEmployeeInfoModel(emp.pk);
            if (emp == null)
            {
                string desc = string.Format("技师不存在：工号【'{0}'】", staffNo);
                MessageBoxHelper.ShowWarning(desc, "警告");
                return false;
            }
            // When the service item's i_item_in_bells is 0, every staff check is skipped and the
            // staff member is accepted as is. When the service item is missing, the checks still
            // run. billPreItem.i_item_pk must have a value.
            base_server_item_info serviceItemModel = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModel(billPreItem.i_item_pk.Value);
            if (serviceItemModel != null && serviceItemModel.i_item_in_bells == 0)
            {
                return true;
            }
            // Type 2 is the value the status timer sets when a leave window starts. Such staff are
            // always refused, with the message chosen by i_status.
            if (emp.i_type == 2)
            {
                string desc2 = $"技师工号【{emp.v_no}】已预约";
                if (emp.i_status == 2)
                {
                    // TimeSpan.Minutes is the minutes part of the span, not the total, and values
                    // of zero or less fall back to 1. Example: 1 h 25 min remaining shows 25, and
                    // a time already past shows 1. t_xx_time must have a value here.
                    TimeSpan timeSpan = emp.t_xx_time.Value - DateTime.Now;
                    int num = 1;
                    if (timeSpan.Minutes > 0)
                    {
                        num = timeSpan.Minutes;
                    }
                    desc2 = $"技师工号【{emp.v_no}】已预约，离稍息结束时间{num}分钟";
                }
                else if (emp.i_status == 3)
                {
                    // Hour and minute are formatted without padding, so 09:05 appears as 9:5.
                    // t_qj_js_time must have a value.
                    desc2 = $"技师工号【{emp.v_no}】请假,请假结束时间：{emp.t_qj_js_time.Value.Hour}:{emp.t_qj_js_time.Value.Minute}";
                }
                MessageBoxHelper.ShowWarning(desc2, "警告");
                return false;
            }
            string systemParameterSettingForKey = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_automatic_managementopen_state);
            // The setting is parsed with int.Parse, which throws on a non-numeric value. The busy
            // checks apply only when the setting equals 1 and the staff member is bound to an item
            // other than this one.
            if (systemParameterSettingForKey != null && int.Parse(systemParameterSettingForKey) == 1 && emp.v_prestore_item_key != billPreItem.v_dishes_key)
            {
                if (emp.i_type.HasValue && emp.i_type != 0)
                {
                    string str = $"技师工号【{emp.v_no}】已下单";
                    // All six inputs are split here, so none of them may be null on this path.
                    // AcceptTask passes its raw arguments unchanged.
                    string[] noSpecifyArray = noSpecifyInput.Split(',');
                    string[] specifyArray = specifyInput.Split(',');
                    string[] overtimeArray = overtimeInput.Split(',');
                    string[] callArray = callInput.Split(',');
                    string[] selectArray = selectInput.Split(',');
                    string[] addBellArray = addBellInput.Split(',');
                    // staffNoCount runs across all six families. A busy staff member can be
                    // reassigned only when the whole request holds a single non-blank number.
                    // Example: "5" as the only entry passes, while "5" plus a specify "6" is
                    // refused with the already-ordered warning.
                    int staffNoCount = 0;
                    for (int j = 0; j < noSpecifyArray.Length; j++)
                    {
                        staffNo = noSpecifyArray[j].Trim();
                        if (string.IsNullOrEmpty(staffNo))
                        {
                            continue;
                        }
                        staffNoCount++;
                        if (staffNoCount > 1)
                        {
                            MessageBoxHelper.ShowWarning(str, "警告");
                            return false;
                        }
                    }
                    for (int j = 0; j < specifyArray.Length; j++)
                    {
                        staffNo = specifyArray[j].Trim();
                        if (string.IsNullOrEmpty(staffNo))
                        {
                            continue;
                        }
                        staffNoCount++;
                        if (staffNoCount > 1)
                        {
                            MessageBoxHelper.ShowWarning(str, "警告");
                            return false;
                        }
                    }
                    for (int j = 0; j < overtimeArray.Length; j++)
                    {
                        staffNo = overtimeArray[j].Trim();
                        if (string.IsNullOrEmpty(staffNo))
                        {
                            continue;
                        }
                        staffNoCount++;
                        if (staffNoCount > 1)
                        {
                            MessageBoxHelper.ShowWarning(str, "警告");
                            return false;
                        }
                    }
                    for (int j = 0; j < callArray.Length; j++)
                    {
                        staffNo = callArray[j].Trim();
                        if (string.IsNullOrEmpty(staffNo))
                        {
                            continue;
                        }
                        staffNoCount++;
                        if (staffNoCount > 1)
                        {
                            MessageBoxHelper.ShowWarning(str, "警告");
                            return false;
                        }
                    }
                    for (int j = 0; j < selectArray.Length; j++)
                    {
                        staffNo = selectArray[j].Trim();
                        if (string.IsNullOrEmpty(staffNo))
                        {
                            continue;
                        }
                        staffNoCount++;
                        if (staffNoCount > 1)
                        {
                            MessageBoxHelper.ShowWarning(str, "警告");
                            return false;
                        }
                    }
                    for (int j = 0; j < addBellArray.Length; j++)
                    {
                        staffNo = addBellArray[j].Trim();
                        if (string.IsNullOrEmpty(staffNo))
                        {
                            continue;
                        }
                        staffNoCount++;
                        if (staffNoCount > 1)
                        {
                            MessageBoxHelper.ShowWarning(str, "警告");
                            return false;
                        }
                    }
                    if (staffNoCount > 1)
                    {
                        MessageBoxHelper.ShowWarning(str, "警告");
                        return false;
                    }
                    // With the wait-for-clock flag on, the item is marked with i_item_emp_serve 1
                    // and the staff member is accepted without releasing the earlier item.
                    if (ItemsComManager.getWaitforClockFlag())
                    {
                        billPreItem.i_item_emp_serve = 1;
                        return true;
                    }
                    string desc3 = $"技师【{emp.v_no}】已经被下单，如果继续下单该技师将会执行之前的服务";
                    // Otherwise the operator must confirm. Declining refuses the staff member;
                    // accepting closes out the earlier item first.
                    if (!MessageBoxHelper.ShowQuestion(desc3, "警告"))
                    {
                        return false;
                    }
                    SystemLogger.InsertLoggerToSystem(Constants.Log_ClockManager, "时间" + PublicVariables.CurrentUser.v_name + "\r\n 助理" + emp.v_name);
                    bill_prestore_item prestoreItemModel = BillsManager.Instance.GetPrestoreItemModel(emp.v_prestore_item_key);
                    sys_shop_reg_info shopInfoModel = SoftShopManagement.Instance.GetShopInfoModel();
                    if (prestoreItemModel != null)
                    {
                        // Closing the earlier item adds a serve record with flag 2 and prints a
                        // next-bell ticket. Any failure in this block is swallowed, and the
                        // release below still happens.
                        try
                        {
                            EmpMcbManager.AddEmpServeItem(emp, prestoreItemModel, 2);
                            Dictionary<string, object> dictionary = new Dictionary<string, object>();
                            dictionary.Add("Data", prestoreItemModel);
                            dictionary.Add("Employee", emp.v_no);
                            dictionary.Add("ShopInfo", shopInfoModel.v_shop_name);
                            dictionary.Add("serve_state", emp.i_serve_state.Value);
                            string ticketString = JsonHelper.ToJson(dictionary);
                            PrintManager.NextBellPrint(ticketString);
                        }
                        catch
                        {
                        }
                    }
                    // The release clears the item key, sign time, type, serve state and service
                    // time on the reloaded record.
                    emp.v_prestore_item_key = null;
                    emp.t_alone_time = null;
                    emp.i_type = 0;
                    emp.i_serve_state = 0;
                    emp.i_service_time = 0;
                    // After the release, the main screen of the earlier item's room is refreshed,
                    // provided that item has a room number that resolves to a room.
                    if (prestoreItemModel != null && !string.IsNullOrEmpty(prestoreItemModel.v_room_no))
                    {
                        base_room_Info czzlLbModelByNo = RoomInfoManager.Instance.getCzzlLbModelByNo(prestoreItemModel.v_room_no);
                        if (czzlLbModelByNo != null)
                        {
                            BellMessageManager.Instance.SendMainScreenInfo(czzlLbModelByNo.pk);
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(emp.v_prestore_item_key))
                {
                    MessageBoxHelper.ShowWarning($"技师:{emp.v_no}已被服务，如果继续下单该技师上一笔将会作废", "警告");
                    return false;
                }
            }
            // Reaching this point means no refusal applied, which includes every case where the
            // automatic-management setting is off or the staff member is already bound to this
            // item.
            return true;
        }

        /// <summary>
        /// 验证钟安排正确性
        /// </summary>
        /// <param name="data"></param>
        /// <param name="type"></param>
        /// <param name="guest"></param>
        /// <param name="overtime"></param>
        /// <param name="call"></param>
        /// <param name="select"></param>
        /// <param name="addBell"></param>
        private static bool ValidateClockArrangement(string data, TechnicianType type, string[] guest = null, string[] overtime = null, string[] call = null, string[] select = null, string[] addBell = null)
        {
            // The lists are checked in parameter order, and the first one containing data decides
            // the message. Each parameter position has its own fixed second label for
            // GetRepeatDescription. data is compared by exact string equality against the raw,
            // untrimmed entries, and null or empty lists are skipped. true means no list held the
            // number.
            bool result = false;
            string message = "";
            if (guest != null && guest.Length != 0 && guest.Contains(data))
            {
                message = GetRepeatDescription(type, TechnicianType.DISP_TYPE_PAI_ZHONG);
                MessageBoxHelper.ShowWarning(message, "警告");
                return result;
            }
            if (overtime != null && overtime.Length != 0 && overtime.Contains(data))
            {
                message = GetRepeatDescription(type, TechnicianType.DISP_TYPE_DIAN_ZHONG);
                MessageBoxHelper.ShowWarning(message, "警告");
                return result;
            }
            if (call != null && call.Length != 0 && call.Contains(data))
            {
                message = GetRepeatDescription(type, TechnicianType.DISP_TYPE_CALL_ZHONG);
                MessageBoxHelper.ShowWarning(message, "警告");
                return result;
            }
            if (select != null && select.Length != 0 && select.Contains(data))
            {
                message = GetRepeatDescription(type, TechnicianType.DISP_TYPE_XUAN_ZHONG);
                MessageBoxHelper.ShowWarning(message, "警告");
                return result;
            }
            if (addBell != null && addBell.Length != 0 && addBell.Contains(data))
            {
                message = GetRepeatDescription(type, TechnicianType.DISP_TYPE_JIA_ZHONG);
                MessageBoxHelper.ShowWarning(message, "警告");
                return result;
            }
            return true;
        }

        /// <summary>
        ///-- 根据压入技师类型，替换上一个技师钟类型点钟 描述
        /// </summary>
        /// <param name="lastEmpPrePosis"></param>
        /// <param name="presentOperateTemp"></param>
        /// <returns></returns>
        private static string GetRepeatDescription(TechnicianType lastEmpPrePosis, TechnicianType presentOperateTemp)
        {
            // Builds the message from two labels. The first comes from lastEmpPrePosis followed by
            // 和, except that the JIA_ZHONG label has no 和. The second comes from
            // presentOperateTemp followed by 重复. Example: DIAN_ZHONG then PAI_ZHONG gives the
            // T_C_00034 text, 和, the T_C_00038 text and 重复. An enum value that neither switch
            // matches adds nothing.
            string l = "";
            switch (lastEmpPrePosis)
            {
                case TechnicianType.DISP_TYPE_PAI_ZHONG:
                    l += LanauageManager.GetStringByKey("T_C_00038", "技师钟提示") + "和";
                    break;
                case TechnicianType.DISP_TYPE_DIAN_ZHONG:
                    l += LanauageManager.GetStringByKey("T_C_00034", "助教钟提示") + "和";
                    break;
                case TechnicianType.DISP_TYPE_XUAN_ZHONG:
                    l += "召钟和";
                    break;
                case TechnicianType.DISP_TYPE_CALL_ZHONG:
                    l += "叫钟和";
                    break;
                case TechnicianType.DISP_TYPE_JIA_ZHONG:
                    l += "助教钟";
                    break;
            }
            switch (presentOperateTemp)
            {
                case TechnicianType.DISP_TYPE_PAI_ZHONG:
                    l = l + LanauageManager.GetStringByKey("T_C_00038", "技师钟提示") + "重复";
                    break;
                case TechnicianType.DISP_TYPE_DIAN_ZHONG:
                    l = l + LanauageManager.GetStringByKey("T_C_00034", "助教钟提示") + "重复";
                    break;
                case TechnicianType.DISP_TYPE_XUAN_ZHONG:
                    l += "召钟重复";
                    break;
                case TechnicianType.DISP_TYPE_CALL_ZHONG:
                    l += "叫钟重复";
                    break;
                case TechnicianType.DISP_TYPE_JIA_ZHONG:
                    l += "助教钟重复";
                    break;
            }
            return l;
        }

        /// <summary>
        /// The logged-in employee goes straight to AddTemporaryBoard. Otherwise a LockHandWindow in
        /// AddClockTechnician mode is shown, and its result is not read here.
        /// </summary>
        public static void AddTemporaryBoardForLoginEmp()
        {
            if (PublicVariables.CurrentLoginEmp != null)
            {
                AddTemporaryBoard(PublicVariables.CurrentLoginEmp);
                return;
            }
            LockHandWindow lockHandWindow = new LockHandWindow(LockHandWindow.HandType.AddClockTechnician);
            lockHandWindow.Owner = PublicVariables.CurrentWindow;
            lockHandWindow.ShowDialog();
        }

        /// <summary>
        /// 拥有此技师钟的权限添加临时水牌
        /// </summary>
        /// <param name="emp"></param>
        public static void AddTemporaryBoard(emp_staff_info emp)
        {
            if (emp == null)
            {
                return;
            }
            // The record is reloaded by pk, so the checks and the dialog use stored values rather
            // than the caller's copy.
            emp = EmployeeManager.Instance.GetEmployeeInfoModel(emp.pk);
            if (emp != null && !string.IsNullOrEmpty(emp.v_prestore_item_key) && emp.i_type == 1)
            {
                // The pre-sent setting is read through the FromDB variant. When it is "1" and the
                // dispatch manager reports the staff member as serving a clock project, the board
                // dialog is refused.
                string systemParameterSettingForKeyFromDB = WorkParamenterSetting.GetSystemParameterSettingForKeyFromDB(WorkParamenterSetting.i_pre_sent_emp);
                if (systemParameterSettingForKeyFromDB != null && systemParameterSettingForKeyFromDB == "1" && DispatchSequenceManager.judjeEmpServeClockProject(emp))
                {
                    MessageBoxHelper.ShowWarning("请选择的技师已被服务，暂时无法确认水牌业务", "警告");
                    return;
                }
                // The dialog receives the reloaded record and runs modally; its outcome is not
                // used here.
                EmpBellCanada empBellCanada = new EmpBellCanada();
                empBellCanada.Owner = PublicVariables.CurrentWindow;
                empBellCanada.m_model = emp;
                empBellCanada.ShowDialog();
            }
            else
            {
                // Reached when the reload finds no record, the staff member has no item key, or
                // its type is not 1.
                MessageBoxHelper.ShowWarning("请选择服务中的技师", "警告");
            }
        }

        /// <summary>
        /// 员工请假结束确认
        /// </summary>
        /// <param name="emp"></param>
        public static void ConfirmLeaveEnd(emp_staff_info emp)
        {
            // Status 3 is what the status timer sets once a leave window starts. Any other status,
            // or a null record, is ignored without a message.
            if (emp == null || emp.i_status != 3)
            {
                return;
            }
            if (!MessageBoxHelper.ShowQuestion("确认技师" + emp.v_no + "请假已结束吗", "警告"))
            {
                return;
            }
            // The end of leave is handled by the modal window, which receives the caller's record
            // rather than a reloaded one.
            ReportonLeaveWindow reportonLeaveWindow = new ReportonLeaveWindow();
            reportonLeaveWindow.Owner = PublicVariables.CurrentWindow;
            reportonLeaveWindow.staffInfoModel = emp;
            reportonLeaveWindow.ShowDialog();
        }

        /// <summary>
        /// 钟类型值转换
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ConvertClockType(string value)
        {
            // Three codes are mapped to localized labels. Any other string, and null, is returned
            // unchanged.
            switch (value)
            {
                case "jone1":
                    value = LanauageManager.GetStringByKey("T_C_00038", "技师钟提示");
                    break;
                case "jone2":
                    value = LanauageManager.GetStringByKey("T_C_00034", "助教钟提示");
                    break;
                case "jone0":
                    value = LanauageManager.GetStringByKey("T_C_00050", "jone0");
                    break;
            }
            return value;
        }

        /// <summary>
        /// 导出员工档案到Excel
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="employees"></param>
        /// <returns></returns>
        public static int ExportEmployeeToExcel(string filePath, List<emp_staff_info> employees)
        {
            // Returns 0 without creating a file when the path is missing or the list is missing or
            // empty.
            if (string.IsNullOrEmpty(filePath) || employees == null || employees.Count == 0)
            {
                return 0;
            }
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add("工号", typeof(string));
            dataTable.Columns.Add("卡号", typeof(string));
            dataTable.Columns.Add("姓名", typeof(string));
            dataTable.Columns.Add("性别", typeof(string));
            dataTable.Columns.Add("身份证号", typeof(string));
            dataTable.Columns.Add("联系电话", typeof(string));
            dataTable.Columns.Add("底薪", typeof(string));
            dataTable.Columns.Add("职位", typeof(string));
            dataTable.Columns.Add("部门", typeof(string));
            dataTable.Columns.Add("住址", typeof(string));
            foreach (emp_staff_info item in employees)
            {
                DataRow dataRow = dataTable.NewRow();
                dataRow["工号"] = item.v_no;
                dataRow["卡号"] = item.v_job_card;
                dataRow["姓名"] = item.v_name;
                // Gender 0 is written as 男, and every other value, including none, as 女.
                dataRow["性别"] = item.i_gender == 0 ? "男" : "女";
                dataRow["身份证号"] = item.v_id_number;
                dataRow["联系电话"] = item.v_mobile_telephone;
                dataRow["底薪"] = item.f_base_pay;
                dataRow["职位"] = item.v_duty_name;
                dataRow["部门"] = item.v_department_name;
                dataRow["住址"] = item.v_dwell_address;
                dataTable.Rows.Add(dataRow);
            }
            int result = 0;
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                // Whatever DataTableToExcelEmployee returns becomes the method's result. The
                // helper is disposed after the single write.
                ExcelDataExportHelper excelDataExportHelper = new ExcelDataExportHelper(filePath);
                result = excelDataExportHelper.DataTableToExcelEmployee(dataTable, "[员工档案]", true);
                excelDataExportHelper.Dispose();
                excelDataExportHelper = null;
            }
            return result;
        }
    }
}
