/*
 * Handles the button clicks of a front-desk bath hall window and routes each one, by the button's
 * Name, to a handler for the selected consumption item or the current customer. The handlers work
 * on shared window state: PrestoreItemSelect (the selected bill item row), PrestoreItemList,
 * _roomInfo, _handInfo and _staffInfo. Most handlers first require a selected item and show a
 * prompt when there is none. After a dialog succeeds, they save the change through the business
 * managers and then refresh the bill totals or the item list. The longest path finishes an
 * employee's clock: it checks that the employee and the item still match, may ask for a supervisor
 * authorization, prints a notice, updates the scheduling and dispatch state and refreshes the main
 * screens.
 */
using System;
using VeltaVia.Modules.ClockRowRulesManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.OperateShow;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using VeltaVia.Views.FrontDeskViews.EmployeeWindow;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Controls.Buttons;
using FenteTia.Template;
using QuaviNex.Common;
using ElmeVia.Models.Model;
using ElmeVia.Modules.BellDeviceMsgManager;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ItemsManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.SchedulingManager;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.VersionManager;

namespace VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation
{
    /// <summary>
    /// BathHallAloneWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BathHallAloneWindow : WindowBase
    {
        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTag_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Several buttons share this handler. A sender that is not an ImageButton is ignored,
            // because the button's Name is the only dispatch key.
            ImageButton imageButton = sender as ImageButton;
            if (imageButton == null)
            {
                return;
            }
            // Every action in this handler is blocked when the checkout manager reports that
            // consumption cannot continue for the current room, hand card and pattern type. No
            // message is shown here when that happens.
            if (!Modules.CheckoutManager.CheckoutManager.judgeConsumptionContinue(_roomInfo, _handInfo, _patternType))
            {
                return;
            }
            // The switch keys on the control's Name, so renaming a button in the XAML makes it
            // fall into default and do nothing.
            string strTag = imageButton.Name;
            switch (strTag)
            {
                case "btnNext":
                    btnNextMethod();
                    break;
                case "btnNextBell":
                    AddNextBellPeopple(true);
                    break;
                // btnNextBell picks the staff who will serve next, while btnReplace rearranges the
                // staff of the selected item. Both go through AddNextBellPeopple.
                case "btnReplace":
                    AddNextBellPeopple(false);
                    break;
                case "btnChanggeServer":
                    btnChanggeServerMethod();
                    break;
                case "btnTransferItem":
                    btnTransferItemMethod();
                    break;
                case "btnRemark":
                    btnRemarkMethod();
                    break;
                case "btnShopPrint":
                    btnShopPrintMethod();
                    break;
                // btnItemOther opens the same item editor as btnUpdate in OperationButton_Click.
                case "btnItemOther":
                    EditItem();
                    break;
                case "btnFinishClock":
                    btnFinishClockMethod();
                    break;
                default:
                    break;
            }
        }

     

        /// <summary>
        /// 底部操作按钮点击事件（增菜、减菜、删菜、修改、赠送、退菜、换台、调换、上钟），与快捷键执行同一操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OperationButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ImageButton imageButton = sender as ImageButton;
            if (imageButton == null)
            {
                return;
            }
            // Unlike btnTag_Click, this handler runs without the judgeConsumptionContinue gate.
            // btnChangeRoom reuses the item transfer handler, and btnReplace duplicates the case
            // in btnTag_Click.
            switch (imageButton.Name)
            {
                case "btnAdd":
                    AddOrReduceItemAmount(true);
                    break;
                case "btnDec":
                    AddOrReduceItemAmount(false);
                    break;
                case "btnDel":
                    RemovePackage();
                    break;
                case "btnUpdate":
                    EditItem();
                    break;
                case "btnGive":
                    GideItem_MouseDoubleClick();
                    break;
                case "btnReturn":
                    GideItem_MouseDoubleClickL();
                    break;
                case "btnChangeRoom":
                    btnTransferItemMethod();
                    break;
                case "btnReplace":
                    AddNextBellPeopple(false);
                    break;
                case "btnUpClick":
                    // The clock-up handler is invoked directly with a null sender and null event
                    // args rather than through a routed event.
                    _GideOrder_Click(null, null);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 安排人员
        /// </summary>
        private void btnChanggeServerMethod()
        {
            // Both the row wrapper and its BillPrestoreItem must exist. The same guard is repeated
            // in the transfer, finish-clock and remark handlers.
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                MessageBoxHelper.ShowLoseMsg("请选择修改信息项目", "温馨提示");
                return;
            }
            string strPrompt = "";
            // IsReplaceServer decides whether the item's staff may be replaced. When it refuses,
            // it fills strPrompt with the reason, and that reason is shown to the user.
            if (!ItemsComManager.IsReplaceServer(PrestoreItemSelect.BillPrestoreItem, out strPrompt))
            {
                MessageBoxHelper.ShowLoseMsg(strPrompt, "温馨提示");
                return;
            }
            // The dialog receives the selected bill item itself. Only when its flag is set are the
            // bill totals recalculated and the item list reloaded.
            StaffSelectItemsWindow staffSelectItemsWindow = new StaffSelectItemsWindow();
            staffSelectItemsWindow.m_prestoreItem = PrestoreItemSelect.BillPrestoreItem;
            staffSelectItemsWindow.ShowDialog();
            if (staffSelectItemsWindow.flag)
            {
                RefreshBillMoney();
                GetPrestoreItemList();
            }
        }

        /// <summary>
        /// 调房或调项操作
        /// </summary>
        private void btnTransferItemMethod()
        {
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                MessageBoxHelper.ShowLoseMsg("请选择修改信息项目", "温馨提示");
                return;
            }
            string strPrompt = "";
            // IsChangeRoomItem plays the same gatekeeper role for moving an item, and it returns
            // its refusal reason through strPrompt.
            if (!ItemsComManager.IsChangeRoomItem(PrestoreItemSelect.BillPrestoreItem, out strPrompt))
            {
                MessageBoxHelper.ShowLoseMsg(strPrompt, "温馨提示");
                return;
            }
            var operationWindow = new Views.FrontDeskViews.RoomTableOperation.TableOperation.TransferItemOperationWindow();
            operationWindow.Owner = PublicVariables.CurrentWindow;
            operationWindow.m_roomTableModel = this._roomInfo;
            operationWindow.m_PrestoreItem = this.PrestoreItemSelect.BillPrestoreItem;
            operationWindow.ShowDialog();
            // m_IsTransferItem reports that the item was moved elsewhere, so the item has to be
            // taken off this bill and out of this room's totals.
            if (operationWindow.m_IsTransferItem)
            {
                // Only items with i_op_status 1 are subtracted from the room's money before the
                // room is saved. For example, with f_sp_money 300, f_dd_money 200 and an item
                // total of 120, the room ends with 180 and 80.
                if (PrestoreItemSelect.BillPrestoreItem.i_op_status == 1)
                {
                    // f_dd_money is nullable, and subtracting from null would leave it null. It is
                    // therefore set to 0 first, so the item total is actually deducted.
                    if (_roomInfo.f_dd_money == null)
                    {
                        _roomInfo.f_dd_money = 0;

                    }
                    _roomInfo.f_sp_money = _roomInfo.f_sp_money - PrestoreItemSelect.BillPrestoreItem.f_total_money;
                    _roomInfo.f_dd_money = _roomInfo.f_dd_money - PrestoreItemSelect.BillPrestoreItem.f_total_money;
                    RoomInfoManager.Instance.UpdateRoomInfo(_roomInfo);
                }
                // The item row is deleted by pk. Only when the delete succeeds is the main screen
                // notified (for any status other than 0) and the row removed from the bound list.
                bool result = BillsManager.Instance.DeletePrestoreItem(PrestoreItemSelect.BillPrestoreItem.pk);
                if (result)
                {
                    if (PrestoreItemSelect.BillPrestoreItem.i_op_status != 0)
                    {
                        SendMainScreenMessage();
                    }

                    PrestoreItemList.Remove(PrestoreItemSelect);
                }
            }
            // Runs whether or not the transfer happened, so the totals are also recalculated after
            // a cancelled dialog.
            RefreshBillMoney();
        }

        /// <summary>
        /// 安钟（完成项目并划钟）
        /// </summary>
        private void btnFinishClockMethod()
        {
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                MessageBoxHelper.ShowLoseMsg("请选择修改信息项目", "温馨提示");
                return;
            }
            // With no current staff, the user picks one in next-bell mode. Only a DialogResult of
            // false aborts.
            if (_staffInfo == null)
            {
                EmployeeStatusUpdateWindow employeeStatusUpdateWindow = new EmployeeStatusUpdateWindow();
                employeeStatusUpdateWindow.staffInfoModel = null;
                employeeStatusUpdateWindow.isNextbell = true;
                employeeStatusUpdateWindow.ShowDialog();
                if (employeeStatusUpdateWindow.DialogResult == false)
                {
                    return;
                }
                _staffInfo = employeeStatusUpdateWindow.staffInfoModel;

            }
            int oldState = 0;
            emp_staff_info emp_ = null;
            // The employee is reloaded by pk so that the checks below use the stored record rather
            // than the cached object.
            _staffInfo = EmployeeManager.Instance.GetEmployeeInfoModel(_staffInfo.pk);

            if (string.IsNullOrEmpty(_staffInfo.v_prestore_item_key))
            {
                MessageBoxHelper.ShowWarningMsg("当前员工，信息项不存在！", "温馨提示");
                return;
            }
            // The selected item's v_dishes_key must equal the employee's v_prestore_item_key. A
            // mismatch means the displayed list and the employee record are out of step, so
            // nothing is changed.
            if (PrestoreItemSelect.BillPrestoreItem.v_dishes_key != _staffInfo.v_prestore_item_key)
            {
                MessageBoxHelper.ShowLoseMsg("界面刷新错误，该员工下信息项不存在！", "温馨提示");
                return;
            }
            else
            {
                // The finish-clock flow runs only when i_type is 1. Any other type returns here
                // without a message.
                if (_staffInfo.i_type == 1)
                {
                    emp_ = EmployeeManager.Instance.GetEmployeeInfoModel(_staffInfo.pk);
                    if (emp_ == null)
                    {
                        return;
                    }
                    // A null t_alone_time on the reloaded employee is treated as already clocked
                    // down.
                    if (emp_.t_alone_time == null)
                    {
                        MessageBoxHelper.ShowWarningMsg("员工已经是下钟状态，请不要重复操作！", "温馨提示");
                        return;
                    }
                    string ttt = "该操作会完成该项目并划钟，确认是否安钟";
                    // The test software version shows a longer confirmation that asks the user to
                    // check the item duration first.
                    if (SoftVersionType.APP_SOFT_TYPE_TEST == PublicVariables.CurrentVersion.CurrentSoftVersion)
                    {
                        ttt = "该操作会完成该项目并划钟，确认是否安钟(功能提示:请先确实该项目时长正确再点击安钟，以免产生顺序或提成错误！)";
                    }
                    if (MessageBoxHelper.ShowQuestionMsg(ttt, "温馨提示"))
                    {
                        string strPrompt = "";
                        // When JudgeEmpWhetherTheClock refuses, the device setting
                        // i_clock_down_authorization decides the next step. If it is on, the
                        // refusal can be overridden by authorization; if it is off, the reason in
                        // strPrompt is shown and the flow stops.
                        if (!ItemsComManager.JudgeEmpWhetherTheClock(emp_, ref strPrompt, false))
                        {
                            string strClockDownAuthorization = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_clock_down_authorization);
                            if (strClockDownAuthorization == FrontOfficeParameterSetting.DEVICE_IS)
                            {
                                if (MessageBoxHelper.ShowConfirmMsg("员工被授权下钟，是否继续下钟操作？", "温馨提示"))
                                {
                                    // The authorization dialog must set IsFlag for the flow to
                                    // continue. When an authorization object comes back, the
                                    // recorder's number and name and the employee's name are
                                    // written to the system log.
                                    LockHandWindow lockHand = new LockHandWindow(LockHandWindow.HandType.ClockDownAuthorization);
                                    lockHand.Owner = PublicVariables.CurrentWindow;
                                    lockHand.ShowDialog();
                                    if (!lockHand.IsFlag)
                                    {
                                        MessageBoxHelper.ShowWarningMsg(strPrompt, "温馨提示");
                                        return;
                                    }
                                    if (lockHand.authorization != null)
                                    {
                                        string sql = string.Format("下钟项目授权记录，记录人:【{0}】，授权人【{1}】，备注:[{2}]账户已欠款！", lockHand.authorization.v_no, lockHand.authorization.v_name, emp_.v_name);
                                        SystemLogger.InsertLoggerToSystem(Constants.FrontReception, sql, 0);
                                    }
                                }
                                else
                                {
                                    return;
                                }

                            }
                            else
                            {
                                MessageBoxHelper.ShowWarningMsg(strPrompt, "温馨提示");
                                return;
                            }
                        }

                        // The item currently bound to the employee selects the path. If the item
                        // is found, the full completion runs; if not, only the employee's serve
                        // item is cleared through xiaClockEmpServeItem.
                        bill_prestore_item temp = BillsManager.Instance.GetPrestoreItemModel(emp_.v_prestore_item_key);
                        if (temp != null)
                        {
                            // The serve state is read before AddEmpServeItem runs, so the later
                            // oldState == 2 check sees the state the employee had when the clock
                            // was finished.
                            oldState = emp_.i_serve_state.Value;
                            //根据项目打印修改通知
                            sys_shop_reg_info soft = SoftShopManagement.Instance.GetShopInfoModel();
                            // The print payload is JSON with the keys temp, emp, shopInfo and
                            // i_serve_state, and it is passed to NextBellPrint.
                            Dictionary<string, object> dicOrderSettlement = new Dictionary<string, object>();
                            dicOrderSettlement.Add("temp", temp);
                            dicOrderSettlement.Add("emp", emp_);
                            dicOrderSettlement.Add("shopInfo", soft);
                            dicOrderSettlement.Add("i_serve_state", emp_.i_serve_state.Value);
                            PrintManager.NextBellPrint(dicOrderSettlement.ToJson());
                            string strLog = $"员工{PublicVariables.CurrentUser.v_name} 安排 {emp_.v_name} 号钟，完成项目{temp.v_item_name} 房间/手牌 {temp.v_room_no} 单号{temp.v_bills_no}";
                            SystemLogger.InsertLoggerToSystem(Constants.FrontReception, strLog, 0);

                            EmpMcbManager.AddEmpServeItem(emp_, temp, 2);
                            // For an employee whose serve state was 2, the specified clock is
                            // closed for this item's pk and the employee's pk through the clock
                            // row rules.
                            if (oldState == 2)
                            {
                                ClockRowRulesManagment.OverSpecifyClock(temp.i_item_pk.Value, emp_.pk);
                            }
                            string i_add_Clock_Amount_no_accumulate = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_add_Clock_Amount_no_accumulate);
                            // This block is skipped only when the system parameter
                            // i_add_Clock_Amount_no_accumulate is on and the item has
                            // i_add_clock_flag 1. For example, with the setting on and a flag of
                            // 0, the block still runs.
                            if (!(i_add_Clock_Amount_no_accumulate == WorkParamenterSetting.DEVICE_IS && temp.i_add_clock_flag == 1))
                            {
                                if (emp_.t_alone_time == null)
                                {
                                    emp_.t_alone_time = DateTime.Now;
                                    SchedulingWorkManager.EditWorkInfo(emp_, StaffClockType.uClocking, false, true, false); //判断员工下钟
                                }
                            }

                            // The room is looked up by the item's v_room_no, and its main screen
                            // info is refreshed when that room exists.
                            base_room_Info temp_Room = RoomInfoManager.Instance.getCzzlLbModelByNo(temp.v_room_no);
                            if (temp_Room != null)
                            {
                                BellMessageManager.Instance.SendMainScreenInfo(temp_Room.pk);
                            }
                        }
                        else
                        {

                            EmpMcbManager.xiaClockEmpServeItem(emp_.v_prestore_item_key, emp_.pk);
                        }
                        // Both branches reach this point. Work info is edited with uClocking, the
                        // employee model is reset, a log entry is written and the dispatch
                        // sequence is updated, in that order.
                        SchedulingWorkManager.EditWorkInfo(emp_, StaffClockType.uClocking, true, true, false);
                        EmpMcbManager.resetEmpInfo(ref emp_);
                        EmpMcbManager.EmpSystemLoggerMessage(emp_, null, "员工信息项下钟");
                        DispatchSequenceManager.upDataEmpInfo(emp_);
                        // The employee is read again after the reset. If it is still bound to an
                        // item that has a room number, that room's main screen is refreshed as
                        // well.
                        emp_staff_info updateModel = EmployeeManager.Instance.GetEmployeeInfoModel(emp_.pk);
                        if (updateModel != null && !String.IsNullOrEmpty(updateModel.v_prestore_item_key))
                        {
                            bill_prestore_item updateItem = BillsManager.Instance.GetPrestoreItemModel(updateModel.v_prestore_item_key);
                            if (updateItem != null && !String.IsNullOrEmpty(updateItem.v_room_no))
                            {
                                base_room_Info temp_Room = RoomInfoManager.Instance.getCzzlLbModelByNo(updateItem.v_room_no);
                                if (temp_Room != null)
                                {
                                    BellMessageManager.Instance.SendMainScreenInfo(temp_Room.pk);
                                }
                            }
                        }
                        // When the device setting i_lower_bell_lock_screen is on, a lock screen is
                        // shown modally after clocking down.
                        string IsNowClock = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_lower_bell_lock_screen);
                        if (IsNowClock == FrontOfficeParameterSetting.DEVICE_IS)
                        {
                            LockScreenWindow lockSing = new LockScreenWindow();
                            lockSing.Owner = PublicVariables.CurrentWindow;
                            lockSing.ShowDialog();
                            string isAutoEmp= FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_uclock_order);
                            // After the lock screen, the follow-up view can open. This happens
                            // only for a logged-in employee who is not a minister, who is bound to
                            // an item and has t_alone_time set, and only when i_uclock_order is
                            // on. The view opens for the item's hand card (v_sp_no) if it has one,
                            // otherwise for its room.
                            if (!PublicVariables.CurrentLoginMinister && PublicVariables.CurrentLoginEmp != null && !String.IsNullOrEmpty(PublicVariables.CurrentLoginEmp.v_prestore_item_key) && PublicVariables.CurrentLoginEmp.t_alone_time!=null&&isAutoEmp==FrontOfficeParameterSetting.DEVICE_IS)
                            {
                                bill_prestore_item currentItem = BillsManager.Instance.GetPrestoreItemModel(PublicVariables.CurrentLoginEmp.v_prestore_item_key);
                                if (currentItem != null)
                                {
                                    if (!String.IsNullOrEmpty(currentItem.v_sp_no))
                                    {
                                        base_hand_info updateHand = HandManager.Instance.GetHandInfoModelToNo(currentItem.v_sp_no);
                                        if (updateHand != null)
                                        {
                                            OperateShowManager.HandConsumptionBooked(updateHand);
                                        }
                                    }
                                    else
                                    {
                                        if (!String.IsNullOrEmpty(currentItem.v_room_no))
                                        {
                                            base_room_Info updateRoom = RoomInfoManager.Instance.getCzzlLbModelByNo(currentItem.v_room_no);
                                            if (updateRoom != null)
                                            {
                                                OperateShowManager.HandConsumptionBooked(null, updateRoom);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// 下一位（true）：选择接着服务的员工，作为本界面的当前员工；调换（false）：重新安排选中项目的人员
        /// </summary>
        /// <param name="isNextBell"></param>
        private void AddNextBellPeopple(bool isNextBell)
        {
            // The false case does not choose a next staff. It delegates to btnChanggeServerMethod
            // to rearrange the selected item.
            if (!isNextBell)
            {
                btnChanggeServerMethod();
                return;
            }
            EmployeeStatusUpdateWindow employeeStatusUpdateWindow = new EmployeeStatusUpdateWindow();
            employeeStatusUpdateWindow.staffInfoModel = null;
            employeeStatusUpdateWindow.isNextbell = true;
            employeeStatusUpdateWindow.ShowDialog();
            // A cancelled dialog or an empty selection leaves the existing _staffInfo unchanged.
            if (employeeStatusUpdateWindow.DialogResult != true || employeeStatusUpdateWindow.staffInfoModel == null)
            {
                return;
            }
            // This _staffInfo is the employee that btnFinishClockMethod later uses without asking
            // again. The popup shows the employee's number and name.
            _staffInfo = employeeStatusUpdateWindow.staffInfoModel;
            empInfoPop.IsOpen = true;
            txtEmpInfo.Text = "营业员：" + _staffInfo.v_no + "-" + _staffInfo.v_name + "  ";
        }

        /// <summary>
        /// 下一位客人：清空当前手牌、会员与消费列表，回到手牌输入
        /// </summary>
        private void btnNextMethod()
        {
            // The hand search is reset first, then the member data and bill are cleared, and focus
            // returns to the hand card box for the next customer.
            BeforeHandSearch();
            _memData = null;
            ClearBillInfo();
            TextBoxHandNo.GetFocus();
        }

        /// <summary>
        /// 项目备注：修改选中项目的备注（v_mark）并保存
        /// </summary>
        private void btnRemarkMethod()
        {
            if (PrestoreItemSelect == null || PrestoreItemSelect.BillPrestoreItem == null)
            {
                MessageBoxHelper.ShowLoseMsg("请选择修改信息项目", "温馨提示");
                return;
            }
            // The remark dialog opens in TimeRemake mode and is prefilled with the item's current
            // v_mark.
            var remarkWindow = new VeltaVia.Views.FrontDeskViews.Checkout.UnionPay.OrederRemarkWindow();
            remarkWindow.Owner = PublicVariables.CurrentWindow;
            remarkWindow.RemarkType = VeltaVia.Views.FrontDeskViews.Checkout.UnionPay.OrederRemarkWindow.OrderRemarkType.TimeRemake;
            remarkWindow.Remark = PrestoreItemSelect.BillPrestoreItem.v_mark;
            remarkWindow.ShowDialog();
            if (!remarkWindow.IsSaveRemake)
            {
                return;
            }
            // v_mark is set on the model before saving. The displayed ItemRemark changes only when
            // UpdatePrestoreItem reports success.
            PrestoreItemSelect.BillPrestoreItem.v_mark = remarkWindow.Remark;
            if (BillsManager.Instance.UpdatePrestoreItem(PrestoreItemSelect.BillPrestoreItem))
            {
                PrestoreItemSelect.ItemRemark = remarkWindow.Remark;
            }
        }

        /// <summary>
        /// 打印当前单据的消费项目（出品单）
        /// </summary>
        private void btnShopPrintMethod()
        {
            // GetPrestoreItemData(0, false) supplies the items to print. A null or empty list ends
            // with a message and prints nothing.
            List<bill_prestore_item> bill_List = GetPrestoreItemData(0, false);
            if (bill_List == null || bill_List.Count == 0)
            {
                MessageBoxHelper.ShowMessageOK("没有找到需要打印的商品", "提示");
                return;
            }
            Dictionary<string, object> printInfo = new Dictionary<string, object>();
            // The print payload holds the bill number from GetDDPK() and the item list under the
            // PubPrintKey keys, and it is serialized to JSON for BeAlonePrint.
            printInfo.Add(PubPrintKey.BillsNo, GetDDPK());
            printInfo.Add(PubPrintKey.ItemsList, bill_List);
            PrintManager.BeAlonePrint(QuaviNex.Common.JsonHelper.ToJson(printInfo));
        }
    }
}
