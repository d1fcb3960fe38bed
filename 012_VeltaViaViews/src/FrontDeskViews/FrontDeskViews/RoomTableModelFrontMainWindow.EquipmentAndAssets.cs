/*
 * Handles two room actions on the front-desk main window: renting equipment to the selected room,
 * and the pending-bill workflow, which suspends a room's bill, restores a suspended bill onto an
 * empty room, transfers it, or checks it out. Both paths read the selected room from
 * RoomTableListUCtrls.RoomDataModel.Data and check its i_status and i_op_type. They then save
 * through singleton managers, write a system log entry and reload part of PoolRoomEmpUC. Any check
 * that fails returns before data is written, in most cases after showing a growl message.
 */
#pragma warning disable CS8625,CS8629,CS8618,CS8600,CS8602,CS8603,CS8776,CS8774,CS8767,CS8632
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Views.FrontDeskViews.FrontDeskViews;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.LadderPlayer;
using VeltaVia.Views.FrontDeskViews.RoomControls;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace VeltaVia.Views.FrontDeskViews.FrontDeskViews
{
    public partial class RoomTableModelFrontMainWindow : FenteTia.Template.WindowBase
    {

        /// <summary>
        /// Creates one rental record tying the given equipment to the selected room's bill number
        /// (v_dd_no), with the current user as the start operator and the start time set to now.
        /// The room must exist, have i_status 1, and not have i_op_type 1. Otherwise a growl is
        /// shown and nothing is saved.
        /// </summary>
        private void ExecuteRentoutEquipmentCommand(GarviTro.base_equipment_rentout equipmentRentoutInfo)
        {
            if (RoomTableListUCtrls.RoomDataModel == null || RoomTableListUCtrls.RoomDataModel.Data == null)
            {
                MessageBoxHelper.ShowGrowl("info", "请选择房间");
                return;
            }
            if (RoomTableListUCtrls.RoomDataModel.Data.i_status != 1)
            {
                MessageBoxHelper.ShowGrowl("info", "此房间不是包房状态");
                return;
            }
            if (RoomTableListUCtrls.RoomDataModel.Data.i_op_type == 1)
            {
                MessageBoxHelper.ShowGrowl("info", "此房间为散台");
                return;
            }
            base_equipment_record base_Equipment_Record = new base_equipment_record();
            base_Equipment_Record.i_equipment_pk = equipmentRentoutInfo.pk;
            base_Equipment_Record.i_room_pk = RoomTableListUCtrls.RoomDataModel.Data.pk;
            base_Equipment_Record.i_start_operator_pk = PublicVariables.CurrentUser.pk;
            base_Equipment_Record.v_start_operator_name = PublicVariables.CurrentUser.v_name;
            base_Equipment_Record.v_dd_no = RoomTableListUCtrls.RoomDataModel.Data.v_dd_no;
            base_Equipment_Record.t_start_time = System.DateTime.Now;
            base_Equipment_Record.v_room_name = RoomTableListUCtrls.RoomDataModel.Data.v_name;
            base_Equipment_Record.v_room_no = RoomTableListUCtrls.RoomDataModel.Data.v_no;
            base_Equipment_Record.i_state = 1;
            base_Equipment_Record.v_equipment_name = equipmentRentoutInfo.v_equipment_name;
            // A price is copied only for equipment with i_type 1, where f_every_price becomes both
            // the current and the original price. For other types the record is saved without
            // setting either field.
            if (equipmentRentoutInfo.i_type == 1) {
                base_Equipment_Record.f_price = equipmentRentoutInfo.f_every_price;
                base_Equipment_Record.f_original_price = base_Equipment_Record.f_price;
            }
            // If saving fails, the method returns here, so no log entry is written and the
            // equipment panel is not reloaded.
            bool result = EquipmentRentoutManager.Instance.AddEquipmentRecord(base_Equipment_Record);
            if (!result)
            {
                MessageBoxHelper.ShowGrowl("fail", "添加器材租用记录失败");
                return;
            }
            // The format indexes are not in argument order: {2} is the equipment name, {3} the
            // bill number and {4} the room number, so the text reads operator, bill, room, then
            // equipment.
            string msgContent = string.Format("操作员[{0}/{1}]给账单[{3}] 房间[{4}] 租借[{2}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, equipmentRentoutInfo.v_equipment_name, RoomTableListUCtrls.RoomDataModel.Data.v_dd_no, RoomTableListUCtrls.RoomDataModel.Data.v_no);
            SystemLogger.InsertLoggerToSystem("租用器材(单次)", msgContent, 0);
            // Reloads the room's rental list in the panel so the new record shows up.
            PoolRoomEmpUC.loeadEquipmentRentoutInfo(RoomTableListUCtrls.RoomDataModel.Data);
        }
        /// <summary>
        /// Sends the request to one of four branches chosen by pendingOrderType. The
        /// PendingOrderBill branch works on the selected room, and the other three work on
        /// pendingOrderBillInfo. An early return in any branch also skips the panel and room-list
        /// refresh at the end.
        /// </summary>
        private void ExecuteOpenAssetsManagementOperation(PendingOrderBillInfo? pendingOrderBillInfo, PoolRoomEmpUCtrl.PendingOrderType pendingOrderType)
        {
            if (pendingOrderType == PoolRoomEmpUCtrl.PendingOrderType.PendingOrderBill) {
                if (RoomTableListUCtrls.RoomDataModel == null || RoomTableListUCtrls.RoomDataModel.Data == null) {
                    MessageBoxHelper.ShowGrowl("info", "请选择房间");
                    return;
                }
                if (RoomTableListUCtrls.RoomDataModel.Data.i_status != 1) {
                    MessageBoxHelper.ShowGrowl("info", "此房间不是包房状态");
                    return;
                }
                // An i_op_type of 4 means the room already holds a pending bill, so suspending it
                // again is refused.
                if (RoomTableListUCtrls.RoomDataModel.Data.i_op_type == 4) {
                    MessageBoxHelper.ShowGrowl("info", "此房间已经是挂单账单");
                    return;
                }
                if (RoomTableListUCtrls.RoomDataModel.Data.i_op_type == 1) {
                    MessageBoxHelper.ShowGrowl("info", "此房间是散台");
                    return;
                }
                // If the room's bill cannot be loaded, the method returns without showing any
                // message.
                bill_order_data? billOrderData = BillsManager.Instance.GetBillOrderDataModel(RoomTableListUCtrls.RoomDataModel.Data.v_dd_no!);
                if (billOrderData == null) {
                    return;
                }
                PendingOrderRemark pendingOrderRemarkWindow = new PendingOrderRemark();
                pendingOrderRemarkWindow.roomInfo = RoomTableListUCtrls.RoomDataModel.Data;
                pendingOrderRemarkWindow.Owner = this;
                pendingOrderRemarkWindow.ShowDialog();
                // The remark dialog sets flag only when the operator confirms. Cancelling ends the
                // operation before anything is changed.
                if (!pendingOrderRemarkWindow.flag) {
                    return;
                }
                /* 挂账 */
                bool result = PendingOrderManager.Instance.createRoomTableInfo(RoomTableListUCtrls.RoomDataModel.Data, billOrderData);
                // The bill is changed only after createRoomTableInfo succeeds. It then gets the
                // remark, status 4 and a new start time taken at the moment it was suspended.
                if (result) {
                    billOrderData.v_mark = pendingOrderRemarkWindow.ddRemark;
                    billOrderData.i_status = 4;
                    billOrderData.t_start_time = System.DateTime.Now;
                    BillsManager.Instance.UpdateBillOrderData(billOrderData);
                    List<bill_order_emp_time_rules>? billOrderEmpTimeRules = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(RoomTableListUCtrls.RoomDataModel.Data.v_dd_no!);
                    if (billOrderEmpTimeRules != null && billOrderEmpTimeRules.Count > 0) {
                        foreach (var ditem in billOrderEmpTimeRules) {
                            // Time rules that are already paused (i_ztjf 1) are skipped, so their
                            // earlier t_zanting_time is kept. Every other rule is paused now and
                            // saved one at a time.
                            if (ditem.i_ztjf == 1) {
                                continue;
                            }
                            ditem.t_zanting_time = DateTime.Now;
                            ditem.i_ztjf = 1;
                            BillOrderEmpTimeRuleManager.Instance.UpdateBillOrderEmpTimeRule(ditem);
                        }
                    }
                    // Called only after the bill and its time rules are saved, and with the same
                    // room data that was passed to createRoomTableInfo.
                    PendingOrderManager.Instance.InitTableInfo(RoomTableListUCtrls.RoomDataModel.Data);
                    string msgContent = string.Format("操作员[{0}/{1}]挂账账单[{2}] 房间[{3}] 挂账原因[{4}]",
                        PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, billOrderData.v_no, RoomTableListUCtrls.RoomDataModel.Data.v_no, billOrderData.v_mark);
                    SystemLogger.InsertLoggerToSystem("挂账操作", msgContent, 0);
                }
            }
            else if (pendingOrderType == PoolRoomEmpUCtrl.PendingOrderType.RecoverOrderBill) {
                if (pendingOrderBillInfo == null || pendingOrderBillInfo.RoomData == null || pendingOrderBillInfo.OrderData == null) {
                    return;
                }
                // The target room is looked up again by the bill's i_room_pk instead of using
                // RoomData, so the status check below reads the stored state.
                base_room_Info? roomInfo = RoomInfoManager.Instance.GetRoomInfoModel(pendingOrderBillInfo.OrderData.i_room_pk!.Value);
                if (roomInfo == null) {
                    return;
                }
                // The bill can be restored only onto a room with i_status 0. Any other status
                // shows a growl and returns.
                if (roomInfo.i_status != 0) {
                    MessageBoxHelper.ShowGrowl("info", "房间为非空台状态。不能接收挂起的账单");
                    return;
                }
                PendingOrderManager.Instance.updateRoomTableInfo(roomInfo, pendingOrderBillInfo.RoomData);
                // After the room is updated, the bill's status goes from 4 back to 0 and is saved.
                // The result of updateRoomTableInfo is not checked first.
                pendingOrderBillInfo.OrderData.i_status = 0;
                BillsManager.Instance.UpdateBillOrderData(pendingOrderBillInfo.OrderData);
                string msgContent = string.Format("操作员[{0}/{1}]恢复了账单[{2}] 到空台[{3}]",
                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, pendingOrderBillInfo.OrderData.v_no, roomInfo.v_no);
                SystemLogger.InsertLoggerToSystem("恢复挂账操作", msgContent, 0);
            }
            else if (pendingOrderType == PoolRoomEmpUCtrl.PendingOrderType.TransferAccountsBill) {
                if (pendingOrderBillInfo == null || pendingOrderBillInfo.RoomData == null || pendingOrderBillInfo.OrderData == null) {
                    return;
                }
                // The transfer itself is handled by the modal PendingOrderWindow. This method only
                // passes it the bill info and waits until it closes, then refreshes below.
                PendingOrderWindow pendingOrderWindow = new PendingOrderWindow();
                pendingOrderWindow.Owner = this;
                pendingOrderWindow.pendingOrderBillInfo = pendingOrderBillInfo;
                pendingOrderWindow.ShowDialog();
            }
            else if (pendingOrderType == PoolRoomEmpUCtrl.PendingOrderType.PendingOrderCheck) {
                if (pendingOrderBillInfo == null || pendingOrderBillInfo.RoomData == null || pendingOrderBillInfo.OrderData == null) {
                    return;
                }
                // Checks out the suspended bill's own room data with both flags false. The log
                // entry is written next whatever CheckoutRoom did.
                CheckoutRoom(pendingOrderBillInfo.RoomData, false, false);
                string msgContent = string.Format("操作员[{0}/{1}]进行挂帐结账操作 账单[{2}] 房间[{3}]",
                        PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, pendingOrderBillInfo.OrderData.v_no, pendingOrderBillInfo.RoomData.v_no);
                SystemLogger.InsertLoggerToSystem("挂帐结账", msgContent, 0);
            }

            // Runs after every branch, including restore, transfer and checkout, so the
            // pending-order panel and room list always refresh. With no room selected it passes
            // null, which the panel accepts (the "全部" view ignores the room).
            PoolRoomEmpUC.loeadPendingOrderInfo(RoomTableListUCtrls.RoomDataModel == null ? null : RoomTableListUCtrls.RoomDataModel.Data);
            // The room list is rebuilt after the panel reload, so room status changes made by any
            // branch show up.
            UpdateTableInfoListUIControl();
        }
    }
}
