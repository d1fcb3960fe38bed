/*
 * Routes front-desk toolbar function codes to dialogs and room actions, and carries out the room
 * actions themselves. btn_click_event checks a named permission for most codes and, for some
 * codes, that a room is selected, then opens a window or calls a helper, and in most branches
 * calls ReFreshTables afterwards. The helpers receive the window's SelectRoomInfo as a
 * RoomInforClass. Each one checks that it is present and that the room is occupied (i_status 1),
 * then updates room, bill and guest records through manager singletons and writes a system log
 * entry. qingtai also releases employees tied to prestored items and can erase the guest's door
 * card.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Automation;
using VeltaVia.Modules.StaticVariables;
using GarviTro;
using GarviTro.Common;
using VeltaVia.Modules.LogManager;
using FenteTia.Template;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;
using VeltaVia.Modules.OperateShow;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.ItemsManager;

using GarviTro.BLL.BillsManagement;

using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BaseDataManagement;





using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.ParameterSetting;
using System.Windows.Media.Animation;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation;
using VeltaVia.Views.FunctionViews;
using VeltaVia.Views.FrontDeskViews.EmployeeWindow;
using VeltaVia.Modules.SmartDoorCardLock;

using VeltaVia.Views.FrontDeskViews.BusinessParameterSetting;
using VeltaVia.Views.FrontDeskViews.GuestRoomWindow;

namespace VeltaVia.Views.FrontDeskViews
{
    /// <summary>
    /// GuestRoomManagerWinodw.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomManagerWinodw : WindowBase
    {
        
        /// <summary>
        /// Codes not listed fall to default and do nothing. A failed permission check or a missing
        /// selection returns from the whole method, so no table refresh happens in those cases.
        /// </summary>
        private void btn_click_event(string functionCode)
        {
            switch (functionCode)
            {
                // The reservation windows for G115 and G116 are modal, so ReFreshTables runs only
                // after the dialog closes.
                case "G115":
                    GuestRoomReserveWindow win115 = new GuestRoomReserveWindow();
                    win115.Owner = PublicVariables.CurrentWindow;
                    win115.ShowDialog();
                    this.ReFreshTables();
                    break;
                case "G116":
                    GoustRoomReserveManagement win116 = new GoustRoomReserveManagement();
                    win116.Owner = PublicVariables.CurrentWindow;
                    win116.ShowDialog();
                    this.ReFreshTables();
                    break;
                case "G117":
                    ParameterSettingWindow win117 = new ParameterSettingWindow();
                    win117.Owner = PublicVariables.CurrentWindow;
                    // m_InterPattern is set to 1 before ShowDialog, and no table refresh follows
                    // this dialog.
                    win117.m_InterPattern = 1;
                    win117.ShowDialog();
                    break;
                case "G120":
                    //员工释放
                     if(false == Modules.Authority.AuthorityChecker.CheckAuthority("员工释放"))
                     {
                         return;
                     }
                    EmpLoyeeStatusDisposeWindow win120 = new EmpLoyeeStatusDisposeWindow();
                    win120.Owner = PublicVariables.CurrentWindow;
                    win120.ShowDialog();
                    break;
                case "G122":
                    //预收
                    if (this.SelectRoomInfo == null)
                    {
                        MessageBoxHelper.showDialog("请选择客房信息", "提示");
                        return;
                    }
                    // The selected room is handed to the window before it is shown. This branch
                    // sets no Owner and does not refresh the tables.
                    ConsumptionDocumentsWindow win122 = new ConsumptionDocumentsWindow();
                    win122.selectRoomInfor = this.SelectRoomInfo;
                    win122.ShowDialog();
                    break;
                case "G124":
                    //预结
                    if (false == Modules.Authority.AuthorityChecker.CheckAuthority("预结"))
                    {
                        return;
                    }
                    if (this.SelectRoomInfo == null)
                    {
                        MessageBoxHelper.showDialog("请选择客房信息", "提示");
                        return;
                    }
                    // Pre-settlement (YJ) and checkout (JZ) both pass the selected room's model to
                    // OperateShowManager, and the tables are refreshed after it returns.
                    OperateShowManager.ShowRoomOperationWindow(this.SelectRoomInfo.RoomInfoModel, null, RoomOperationType.YJ, true);
                    this.ReFreshTables();
                    break;
                case "G125":
                    //结账
                    if (false == Modules.Authority.AuthorityChecker.CheckAuthority("结账"))
                    {
                        return;
                    }
                    if (this.SelectRoomInfo == null)
                    {
                        MessageBoxHelper.showDialog("请选择客房信息", "提示");
                        return;
                    }
                    OperateShowManager.ShowRoomOperationWindow(this.SelectRoomInfo.RoomInfoModel, null, RoomOperationType.JZ, true);
                    this.ReFreshTables();
                    break;
                    case "G126":
                    //清台
                      if (false == Modules.Authority.AuthorityChecker.CheckAuthority("清台"))
                    {
                        return;
                    }
                    // G126 to G128 pass SelectRoomInfo without checking it here, because each
                    // helper shows its own message when it is null. G129 and G140 do not call
                    // ReFreshTables in this method.
                    qingtai(this.SelectRoomInfo);
                    this.ReFreshTables();
                    break;
                case "G127":
                    //锁房
                      if (false == Modules.Authority.AuthorityChecker.CheckAuthority("锁房"))
                    {
                        return;
                    }
                    lockTable(this.SelectRoomInfo);
                    this.ReFreshTables();
                    break;
                    case "G128":
                    //联房
                      if (false == Modules.Authority.AuthorityChecker.CheckAuthority("联房"))
                    {
                        return;
                    }
                    linkTable(this.SelectRoomInfo);
                    this.ReFreshTables();
                    break;
                    case "G129":
                    //换房
                      if (false == Modules.Authority.AuthorityChecker.CheckAuthority("换房"))
                    {
                        return;
                    }
                     changeTable(this.SelectRoomInfo);
                    break;
                case "G140":
                    //退房
                      if (false == Modules.Authority.AuthorityChecker.CheckAuthority("退房"))
                    {
                        return;
                    }
                     ToCheckOut(this.SelectRoomInfo);
                    break;
                default:
                    break;
            }
        }

        //锁房
        private void lockTable(RoomInforClass curren)
        {
            // Both the wrapper and its RoomInfoModel must be present, and a null in either shows a
            // message and stops.
            if(null == curren || null == curren.RoomInfoModel)
            {
                MessageBoxHelper.showDialog("请选择客房数据信息", "提示");
                return;
            }
            // GetValueOrDefault turns an unset status into 0, so only an explicit 1 (occupied)
            // passes.
            if(curren.RoomInfoModel.i_status.GetValueOrDefault() != 1)
            {
                MessageBoxHelper.showDialog("请选择在住客房数据", "提示");
                return;
            }
            // Under lifted comparison a null i_op_status is not equal to 0, so it passes this
            // check and then matches neither case of the switch below.
            if(curren.RoomInfoModel.i_op_status == 0)
            {
                MessageBoxHelper.showDialog("当前客房没有联房信息", "提示");
                return;
            }
            if (false == MessageBoxHelper.showQuestionDialog("是否取消当前客房的联房？", "提示"))
            {
                return;
            }
            // Case 1 unlinks every room in the group, while case 2 detaches only the current room.
            switch (curren.RoomInfoModel.i_op_status.GetValueOrDefault())
            {
                case 1:
                    List<base_room_Info> retRooms = null;
                    // The group key is v_gl_no when it is set, otherwise the room's own v_no. For
                    // example, a room with v_no "801" and no v_gl_no looks up the rooms grouped
                    // under "801".
                    if(!string.IsNullOrEmpty(curren.RoomInfoModel.v_gl_no))
                    {
                        //联房
                           retRooms = RoomInfoManager.Instance.getCzzlLBListByGLNo(curren.RoomInfoModel.v_gl_no);
                    }
                    else
                    {
                           retRooms = RoomInfoManager.Instance.getCzzlLBListByGLNo(curren.RoomInfoModel.v_no);
                    }
                    if(null != retRooms && retRooms.Count >0)
                    {
                        // Each returned room is reset to unlinked (no v_gl_no, i_op_status and
                        // i_op_type both 0) and saved one at a time.
                        foreach(var item in retRooms)
                        {
                            item.v_gl_no = null;
                            item.i_op_status = 0;
                            item.i_op_type = 0;
                            RoomInfoManager.Instance.UpdateRoomInfo(item);
                        }
                    }
                    break;
                case 2:
                    // Only the current room's link fields are cleared, and other rooms sharing its
                    // group number keep theirs.
                    curren.RoomInfoModel.v_gl_no = null;
                    curren.RoomInfoModel.i_op_status = 0;
                    curren.RoomInfoModel.i_op_type = 0;
                    RoomInfoManager.Instance.UpdateRoomInfo(curren.RoomInfoModel);
                    break;
            }
            // The log entry is written after the switch, whichever case ran.
            string LogInfor = string.Format("房间{0}取消联房", curren.RoomInfoModel.v_no);
            SystemLogger.InsertLoggerToSystem("锁房", LogInfor, 0);
        }

        /// <summary>
        /// 打开换房窗口（isDialog 为 true 时模态显示）
        /// </summary>
        private void openChangeRoomWindow(RoomInforClass curren, bool isDialog)
        {
            // The selected room is set on the window before it is shown. The modal path blocks the
            // caller until the window closes.
            var xcp = new ExchangeHousesWindow();
            xcp.SelectRoomInfoModel = curren;
            xcp.Owner = PublicVariables.CurrentWindow;
            if (isDialog)
            {
                xcp.ShowDialog();
            }
            else
            {
                xcp.Show();
            }
        }

         //换房
        private void changeTable(RoomInforClass curren)
        {
            if(null == curren || null == curren.RoomInfoModel)
            {
                MessageBoxHelper.showDialog("请选择客房数据信息", "提示");
                return;
            }
            if(curren.RoomInfoModel.i_status.GetValueOrDefault() != 1)
            {
                MessageBoxHelper.showDialog("请选择在住客房数据", "提示");
                return;
            }
            // Because the window is opened modally, the log entry below is written after it
            // closes, whether or not a room change was made in it.
            openChangeRoomWindow(curren, true);
            string LogInfor = string.Format("换房操作员：{0}[{1}];\n房间号码:{2},订单号：{3}",
                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, curren.RoomInfoModel.v_no, curren.RoomInfoModel.v_dd_no);
            SystemLogger.InsertLoggerToSystem("换房", LogInfor, 0);
        }

         //联房
        private void linkTable(RoomInforClass curren)
        {
            // Only the wrapper is null-checked here, and RoomInfoModel is dereferenced directly in
            // the next check.
            if(null == curren)
            {
                MessageBoxHelper.showDialog("请选择客房信息", "提示");
                return;
            }
            if(curren.RoomInfoModel.i_status.GetValueOrDefault() != 1)
            {
                MessageBoxHelper.showDialog("请选择在住客房进行联房", "提示");
                return;
            }
            // Apart from the occupancy check, this action consists of writing the log entry.
            string LogInfor = string.Format("房间{0}联房操作", curren.RoomInfoModel.v_no);
            SystemLogger.InsertLoggerToSystem("联房", LogInfor, 0);
        }
        //清台
        private void qingtai(RoomInforClass curren)
        {
            if(null == curren)
            {
                MessageBoxHelper.showDialog("请选择客房信息", "提示");
                return;
            }
            if(curren.RoomInfoModel.i_status.GetValueOrDefault() != 1)
            {
                MessageBoxHelper.showDialog("当前客房不是在住状态", "提示");
                return;
            }
            // The order is looked up by the room's order number v_dd_no. If no order is found,
            // both blocking checks below are skipped.
            var orderData = BillsManager.Instance.GetBillOrderDataModel(curren.RoomInfoModel.v_dd_no);
            // Any deposit above zero blocks clearing until it has been refunded.
            if(null != orderData && orderData.f_deposit_money.GetValueOrDefault() > 0)
            {
                MessageBoxHelper.showDialog("客房有存在的押金信息，请先退了押金信息再退客", "提示");
                return;
            }
            // An order with i_leave_order 1 also blocks clearing.
            if(null != orderData && orderData.i_leave_order.GetValueOrDefault() == 1)
            {
                MessageBoxHelper.showDialog("该房间存在挂单信息", "提示");
                return;
            }
            // Users whose v_no is not "admin" must pass the password window opened with function
            // code "清台". If okSave is false after it closes, the action is cancelled.
            if(PublicVariables.CurrentUser.v_no != "admin")
            {
                InputSystemPWDWindow pwdWin = new InputSystemPWDWindow();
                pwdWin.Owner = PublicVariables.CurrentWindow;
                pwdWin.functionCode = "清台";
                pwdWin.ShowDialog();
                if(!pwdWin.okSave)
                {
                    return;
                }
            }
            // No record has been modified before this confirmation. Everything after it changes
            // data.
            if (false == MessageBoxHelper.showQuestionDialog("是否退当前房间？", "提示"))
            {
                return;
            }
            // The log text is built now, before the records it reads from are deleted.
            string LogInfor = string.Format("操作员姓名：{0}[{1}];\n房间号码:{2},订单号：{3}",
                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, curren.RoomInfoModel.v_no, curren.RoomInfoModel.v_dd_no);

            List<emp_staff_info> employees = null;
            // For each prestored item, the employees it ties up are worked out and their state is
            // updated. i_item_emp_serve must have a value, because .Value throws
            // InvalidOperationException when it is null.
            List<bill_prestore_item> prestoreItems = BillsManager.Instance.GetPrestoreItemsDDModel(curren.RoomInfoModel.v_dd_no, false);
            if(null != prestoreItems && prestoreItems.Count > 0)
            {
                foreach(bill_prestore_item item in prestoreItems)
                {
                    employees = ItemsComManager.tuiPrestoreEmployee(item);
                    ItemsComManager.updateStateEmployees(employees, item, null, item.i_item_emp_serve.Value);
                }
            }
            if(null != orderData)
            {
                // The order is kept and marked with status -1 rather than deleted.
                orderData.i_status = -1;
                BillsManager.Instance.UpdateBillOrderData(orderData);
            }
            // The prestore items are deleted only after the loop above has used them to release
            // employees, and then the guest check-in record is removed by its pk.
            BillsManager.Instance.DeletePrestoreItem(curren.RoomInfoModel.v_dd_no);
            GuestRoomManager.Instance.DeleteGuestRoomInfo(curren.RoomCheckInfo.pk);

            // When i_op_status is 1, the rooms grouped under this room's own v_no are unlinked.
            // Unlike lockTable, this path leaves i_op_type as it is.
            if (curren.RoomInfoModel.i_op_status.GetValueOrDefault() == 1)
            {
                //联房
                List<base_room_Info> tables = RoomInfoManager.Instance.getCzzlLBListByGLNo(curren.RoomInfoModel.v_no);
                if (null != tables && tables.Count > 0)
                {
                    foreach (base_room_Info item in tables)
                    {
                        item.i_op_status = 0;
                        item.v_gl_no = null;
                        RoomInfoManager.Instance.UpdateRoomInfo(item);
                    }
                }
            }
            // The room is released through TableInfoManager, regardless of whether it was linked.
            TableInfoManager.CancelUsingSelectTable(curren.RoomInfoModel);

            // The door-card prompt appears only when the door-lock parameter converts to 1.
            int doorLockEnabled = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_door_lock));
            if (doorLockEnabled == 1)
            {
                if (MessageBoxHelper.showQuestionDialog("是否注销客人房卡？", "提示"))
                {
                    try
                    {
                        int lockType = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_door_lock_type));
                        // The configured lock type is cast to DoorCardLockType. Type 1 also opens
                        // the COM port named in the parameters, and the USB port is initialised
                        // for every type.
                        SmartDoorCardLockManagment.CurrentDoorCardLockType = (DoorCardLockType)lockType;
                        if (lockType == 1)
                        {
                            int comPort = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_door_reader_comport));
                            SmartDoorCardLockManagment.InitPort(comPort);
                        }
                        SmartDoorCardLockManagment.InitUSPort();
                        string readMessage = "";
                        // On failure readMessage holds the reason. A null card is logged and the
                        // erase step is skipped.
                        DoorCardContentModel cardModel = SmartDoorCardLockManagment.ReadCard(out readMessage, "");
                        if (null == cardModel)
                        {
                            SystemLogger.InsertLoggerToSystem("门锁", "读卡失败：" + readMessage, 0);
                        }
                        else if (MessageBoxHelper.showQuestionDialog("是否清除房卡信息？", "提示"))
                        {
                            // The card is erased using the HotelNo read from it, and the log
                            // records success or failure.
                            if (SmartDoorCardLockManagment.EraseDoorCardLock(cardModel.HotelNo))
                            {
                                SystemLogger.InsertLoggerToSystem("门锁", "清卡成功", 0);
                            }
                            else
                            {
                                SystemLogger.InsertLoggerToSystem("门锁", "清卡失败", 0);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        SystemLogger.InsertLoggerToSystem("门锁", "清卡异常：" + ex.ToString(), 0);
                        // The error is logged and shown, and the "清台" log entry below is still
                        // written, since the room has already been cleared.
                        MessageBoxHelper.showDialog("清卡异常：" + ex.Message, "提示");
                    }
                }
            }
            // This entry is written last, whether or not the door-card branch ran or raised an
            // exception.
            SystemLogger.InsertLoggerToSystem("清台", LogInfor, 0);
        }
    }
}
