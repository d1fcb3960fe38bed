/*
 * Routes the guest room window's toolbar buttons and context-menu keys to front-desk room
 * operations, such as check-in, reservation, renewal, room change, deposits, receipts, bills,
 * checkout, SMS and switching to hand management. Toolbar clicks are turned into menu keys, so
 * both entry points run the same dispatcher and the same checks. The dispatcher reads the shared
 * SelectRoomInfo selection and, where an operation needs an occupied room, checks its status
 * before it opens a modal dialog. Most cases then write an operation log through SystemLogger, and
 * the dispatcher finishes by reloading data with GetClassificationData. A helper builds the SMS
 * recipient list from the check-in records of the chosen rooms.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using QuaviNex.Common;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.BLL.SystemManagement;
using GarviTro.Common;
using GarviTro.Enums;
using VeltaVia.Modules.Enums;
using System.Collections.ObjectModel;
using FenteTia.Template;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Models.Model;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.MemberManager;
using VeltaVia.Modules.MemberManager;
using ElmeVia.Modules.PrintManagerHelper;
using ElmeVia.Modules.CheckoutManager;
using VeltaVia.Modules.LogManager;
using System.Windows.Controls.Primitives;
using VeltaVia.Views.FrontDeskViews.FrontDeskViews;
namespace VeltaVia.Views.FrontDeskViews
{
    /// <summary>
    /// 客房主界面
    /// </summary>
    public partial class GuestRoomManagerWinodw : WindowBase
    {
        #region 工具栏按钮
        /// <summary>
        /// 客房工具栏按钮：转到与之对应的客房右键功能
        /// </summary>
        /// <param name="toolBtnName">工具栏按钮名</param>
        private void _ButtonSearchClick(string toolBtnName)
        {
            // Each toolbar button name maps to exactly one dispatcher key, and a name with no case
            // does nothing at all, not even the final data reload. A new button therefore needs a
            // key that RightClick_Checked handles. btnPrintBill goes to the re-sign bill flow
            // "guestroom_Repalycheck", not to the deposit receipt flow "guestroom_PrintTicket".
            switch (toolBtnName)
            {
                case "btnGuestCheckIn": RightClick_Checked("guestroom_CheckIn"); break;
                case "btnReservation": RightClick_Checked("guestroom_Reserve"); break;
                case "btnRoomRenewal": RightClick_Checked("guestroom_NewRenewal"); break;
                case "btnUnitedRoom": RightClick_Checked("guestroom_UniteRoom"); break;
                case "btnTransferRoom": RightClick_Checked("guestroom_ExchangeHouses"); break;
                case "btnAddGuester": RightClick_Checked("guestroom_LiveTogether"); break;
                case "btnSendHand": RightClick_Checked("guestroom_SendOutHand"); break;
                case "btnAssociatedHand": RightClick_Checked("guestroom_AssistantHand"); break;
                case "btnMembershipCard": RightClick_Checked("guestroom_MemberRegister"); break;
                case "btnMemberRecharge": RightClick_Checked("guestroom_MemberRecharge"); break;
                case "btnDeposit": RightClick_Checked("guestroom_Deposit"); break;
                case "btnPrintBill": RightClick_Checked("guestroom_Repalycheck"); break;
                case "btnCheckOut": RightClick_Checked("guestroom_GuestCheckOut"); break;
                case "btnRefresh": RightClick_Checked("guestroom_Refresh"); break;
                case "btnShiftHandover": RightClick_Checked("guestroom_HandOverWork"); break;
                default: break;
            }
        }
        #endregion

        #region 右键点击某项
        /// <summary>
        /// 桌况右键各项选择类型
        /// </summary>
        /// <param name="item"></param>
        private void RightClick_Checked(string item)
        {
            // Holds the log text each case builds before it calls SystemLogger. Cases that write
            // no log leave it null.
            string tempChangeData = null;
            switch (item)
            {
                // Check-in never refuses to open. If the selected room is idle
                // (TableStateKongXian) or reserved (TableStateYuDing), the dialog gets the
                // selection and the log records the room number. Any other case, such as no
                // selection, a missing room model or an occupied room, opens an empty check-in
                // dialog and logs without a room number.
                case "guestroom_CheckIn":
                    //客房入住 (客房右键)
                    if (SelectRoomInfo != null && SelectRoomInfo.RoomInfoModel != null && (SelectRoomInfo.RoomInfoModel.i_status == (int)RoomTableState.TableStateKongXian || SelectRoomInfo.RoomInfoModel.i_status == (int)RoomTableState.TableStateYuDing))
                    {
                        GuestRoomWindow.GuestCheckInWindow windrent = new GuestRoomWindow.GuestCheckInWindow();
                        windrent.Owner = PublicVariables.CurrentWindow;
                        windrent.SelectRoomInfo = SelectRoomInfo;
                        // ShowDialog blocks until the dialog closes, so the log entry below is
                        // written afterwards whether or not a check-in was actually saved.
                        windrent.ShowDialog();
                        // Relies on PublicVariables.CurrentUser being set, as does every log line
                        // in this method.
                        tempChangeData = string.Format("客房入住界面，操作员:{0}，操作员工号：{1}，操作房间：{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectRoomInfo.RoomInfoModel.v_no);
                        SystemLogger.InsertLoggerToSystem("客房管理", tempChangeData, 0);
                    }
                    else
                    {
                        GuestRoomWindow.GuestCheckInWindow windrent = new GuestRoomWindow.GuestCheckInWindow();
                        windrent.Owner = PublicVariables.CurrentWindow;
                        windrent.ShowDialog();
                        tempChangeData = string.Format("客房入住界面，操作员:{0}，操作员工号：{1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("客房管理", tempChangeData, 0);
                    }
                    break;
                // Reservation needs no selection and makes no state checks. The dialog opens
                // without any room passed in.
                case "guestroom_Reserve":
                    //客房预订（客房右键）
                    GuestRoomWindow.GuestRoomReserveWindow BookingRoomWindow = new GuestRoomWindow.GuestRoomReserveWindow();
                    BookingRoomWindow.Owner = PublicVariables.CurrentWindow;
                    BookingRoomWindow.ShowDialog();
                    tempChangeData = string.Format("客房预订界面，操作员:{0}，操作员工号：{1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem("客房预订", tempChangeData, 0);
                    break;
                // Renewal needs a selected room model, an occupied status (TableStateZaiZhu) and a
                // check-in record. The null check comes first because the status check reads
                // i_status from the model.
                case "guestroom_NewRenewal":
                    //客房续租（客房右键）
                    if (SelectRoomInfo == null || SelectRoomInfo.RoomInfoModel == null)
                    {
                        MessageBoxHelper.ShowError("无客房信息，请刷新页面或重新选择一个客房");
                        // An early return also skips the GetClassificationData call at the end of the
                        // method. The same applies to every validation return below.
                        return;
                    }
                    if (SelectRoomInfo.RoomInfoModel.i_status != (int)RoomTableState.TableStateZaiZhu)
                    {
                        MessageBoxHelper.ShowError("当前客房不在状态，无法使用该业务");
                        return;
                    }
                    if (SelectRoomInfo.RoomCheckInfo == null)
                    {
                        MessageBoxHelper.ShowError("当前客房无消费记录，不须新开和续租");
                        return;
                    }
                    GuestRoomWindow.RoomRenewalWindow RoomRenewalWindow = new GuestRoomWindow.RoomRenewalWindow();
                    RoomRenewalWindow.Owner = PublicVariables.CurrentWindow;
                    // The renewal dialog receives the whole RoomInforClass, including its check-in
                    // record, not just the room model.
                    RoomRenewalWindow.roomInfo = SelectRoomInfo;
                    RoomRenewalWindow.ShowDialog();
                    tempChangeData = string.Format("客房续租界面，操作员:{0}，操作员工号：{1}，操作房间：{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectRoomInfo.RoomInfoModel.v_no);
                    SystemLogger.InsertLoggerToSystem("客房续租", tempChangeData, 0);
                    break;
                // Adding a co-resident uses the same three checks as renewal: a selection, an
                // occupied status and an existing check-in record.
                case "guestroom_LiveTogether":
                    //客房同住（客房右键）
                    if (SelectRoomInfo == null || SelectRoomInfo.RoomInfoModel == null)
                    {
                        MessageBoxHelper.ShowError("无客房信息，请刷新页面或重新选择一个客房");
                        return;
                    }
                    if (SelectRoomInfo.RoomInfoModel.i_status != (int)RoomTableState.TableStateZaiZhu)
                    {
                        MessageBoxHelper.ShowError("当前客房无消费记录，无法进行入住操作");
                        return;
                    }
                    if (SelectRoomInfo.RoomCheckInfo == null)
                    {
                        MessageBoxHelper.ShowError("当前客房无消费记录，无法进行入住操作");
                        return;
                    }
                    GuestRoomWindow.LiveTogetherWindow liveTogetherWindow = new GuestRoomWindow.LiveTogetherWindow(SelectRoomInfo.RoomInfoModel);
                    // Unlike most dialogs here, this one is owned by this window rather than
                    // PublicVariables.CurrentWindow.
                    liveTogetherWindow.Owner = this;
                    liveTogetherWindow.ShowDialog();
                    // Logs only when the dialog reports success. The log reads roomCheck.v_name
                    // from the dialog, so that field must be filled whenever dialogResult is true.
                    // The room is logged by its name (v_name), not its number.
                    if (liveTogetherWindow.dialogResult)
                    {
                        tempChangeData = string.Format("客房同住界面，操作员:{0}，操作房间：{1}：客人姓名：{2}", PublicVariables.CurrentUser.v_name, SelectRoomInfo.RoomInfoModel.v_name, liveTogetherWindow.roomCheck.v_name);
                        SystemLogger.InsertLoggerToSystem("客房同住", tempChangeData, 0);
                    }
                    break;
                // Sending a hand tag needs a selected room but does not check its status. The
                // dialog gets only the isGuestRoomSendHand flag, not the room, so the room number
                // appears only in the log.
                case "guestroom_SendOutHand":
                    //客房送手牌（客房右键）
                    if (SelectRoomInfo == null || SelectRoomInfo.RoomInfoModel == null)
                    {
                        MessageBoxHelper.ShowError("无客房信息，请刷新页面或重新选择一个客房");
                        return;
                    }
                    HandOperation.SendOutHandWindow sendOutHandWindow = new HandOperation.SendOutHandWindow();
                    sendOutHandWindow.Owner = PublicVariables.CurrentWindow;
                    sendOutHandWindow.isGuestRoomSendHand = true;
                    sendOutHandWindow.ShowDialog();
                    tempChangeData = string.Format("送手牌界面，操作员:{0}，操作员工号：{1}，操作房间：{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectRoomInfo.RoomInfoModel.v_no);
                    SystemLogger.InsertLoggerToSystem("送手牌", tempChangeData, 0);
                    break;
                // Works with or without a selection. The room model is handed over only when
                // present, and this case writes no log entry.
                case "guestroom_AssistantHand":
                    //客房关联手牌（客房右键）
                    GuestRoomWindow.AssociatedHandWindow associatedHandWindow = new GuestRoomWindow.AssociatedHandWindow();
                    associatedHandWindow.Owner = PublicVariables.CurrentWindow;
                    if (SelectRoomInfo != null && SelectRoomInfo.RoomInfoModel != null)
                    {
                        associatedHandWindow.RoomInfoModel = SelectRoomInfo.RoomInfoModel;
                    }
                    associatedHandWindow.ShowDialog();
                    break;
                // No toolbar button in _ButtonSearchClick maps to this key. It needs a selected
                // room that is occupied.
                case "guestroom_Arrears":
                    //客房欠手牌转账（客房右键）
                    if (SelectRoomInfo == null || SelectRoomInfo.RoomInfoModel == null)
                    {
                        MessageBoxHelper.ShowError("无客房信息，请刷新页面或重新选择一个客房");
                        return;
                    }
                    if (SelectRoomInfo.RoomInfoModel.i_status != (int)RoomTableState.TableStateZaiZhu)
                    {
                        MessageBoxHelper.ShowError("当前客房不在状态，无法使用该业务");
                        return;
                    }
                    HandOperation.HandTransferAccountsWindow transferToHandWindow = new HandOperation.HandTransferAccountsWindow();
                    transferToHandWindow.Owner = PublicVariables.CurrentWindow;
                    transferToHandWindow.RoomInfoModel = SelectRoomInfo.RoomInfoModel;
                    // Sets the transfer direction flag on the dialog together with the room it
                    // should use.
                    transferToHandWindow.isHandToGuestRoom = true;
                    transferToHandWindow.ShowDialog();
                    tempChangeData = string.Format("客房欠手牌转帐界面，操作员:{0}，操作员工号：{1}，操作房间：{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectRoomInfo.RoomInfoModel.v_no);
                    SystemLogger.InsertLoggerToSystem("客房欠手牌转账", tempChangeData, 0);
                    break;
                // Stops only when the door-lock setting converts to exactly 0. Any other converted
                // value lets card making proceed.
                case "guestroom_PrintKeyBox":
                    //生成房卡（客房右键）
                    int isOpenMaking = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_door_lock));
                    if (isOpenMaking == 0)
                    {
                        MessageBoxHelper.ShowError("请先确认门锁是否开启");
                        return;
                    }
                    // Builds a list of at most one entry for the selected room. With no selection
                    // it stays empty and the card dialog still opens.
                    ObservableCollection<GuestTreeViewModel> m_roomInfoTreeLists = new ObservableCollection<GuestTreeViewModel>();
                    if (SelectRoomInfo != null && SelectRoomInfo.RoomInfoModel != null)
                    {
                        GuestTreeViewModel guestTreeModel = new GuestTreeViewModel();
                        guestTreeModel.Name = SelectRoomInfo.RoomInfoModel.v_name;
                        guestTreeModel.Pk = SelectRoomInfo.RoomInfoModel.pk;
                        guestTreeModel.No = SelectRoomInfo.RoomInfoModel.v_no;
                        // Occupancy and leave times are attached only when a check-in record with
                        // a positive pk exists. Otherwise the tree entry has no
                        // GuestRoomInfoClassModel.
                        if (SelectRoomInfo.RoomCheckInfo != null && SelectRoomInfo.RoomCheckInfo.pk > 0)
                        {
                            GuestRoomInfoClass RoomInfoClassModel = new GuestRoomInfoClass();
                            RoomInfoClassModel.LeaveTime = SelectRoomInfo.RoomCheckInfo.t_end_time.Value;
                            RoomInfoClassModel.OccupancyTime = SelectRoomInfo.RoomCheckInfo.t_start_time.Value;
                            guestTreeModel.GuestRoomInfoClassModel = RoomInfoClassModel;
                        }
                        m_roomInfoTreeLists.Add(guestTreeModel);
                    }
                    GuestRoomWindow.DoorCardMaking doorCardMaking = new GuestRoomWindow.DoorCardMaking();
                    doorCardMaking.Owner = PublicVariables.CurrentWindow;
                    // The ObservableCollection constructor copies the entries into a new
                    // collection, so the dialog holds its own list instance.
                    doorCardMaking.m_roomInfoTreeLists = new ObservableCollection<GuestTreeViewModel>(m_roomInfoTreeLists);
                    doorCardMaking.ShowDialog();
                    tempChangeData = string.Format("生成房卡界面，操作员:{0}，操作员工号：{1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem("生成房卡", tempChangeData, 0);
                    break;
                // Joining rooms needs a selected room that is occupied. The dialog receives the
                // whole selection.
                case "guestroom_UniteRoom":
                    //客房联房（客房右键）
                    if (SelectRoomInfo == null || SelectRoomInfo.RoomInfoModel == null)
                    {
                        MessageBoxHelper.ShowError("无客房信息，请刷新页面或重新选择一个客房");
                        return;
                    }
                    if (SelectRoomInfo.RoomInfoModel.i_status != (int)RoomTableState.TableStateZaiZhu)
                    {
                        MessageBoxHelper.ShowError("当前客房不在状态，无法使用该业务");
                        return;
                    }
                    GuestRoomWindow.UnitedRoomWindow uniteRoomWindow = new GuestRoomWindow.UnitedRoomWindow();
                    uniteRoomWindow.SelectRoomInfo = SelectRoomInfo;
                    uniteRoomWindow.Owner = PublicVariables.CurrentWindow;
                    uniteRoomWindow.ShowDialog();
                    tempChangeData = string.Format("客房联房界面，操作员:{0}，操作员工号：{1}，操作房间：{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectRoomInfo.RoomInfoModel.v_no);
                    SystemLogger.InsertLoggerToSystem("客房联房", tempChangeData, 0);
                    break;
                // A room change has the same preconditions as joining rooms. The selection is
                // passed through the SelectRoomInfoModel property.
                case "guestroom_ExchangeHouses":
                    //客房换房（客房右键）
                    if (SelectRoomInfo == null || SelectRoomInfo.RoomInfoModel == null)
                    {
                        MessageBoxHelper.ShowError("无客房信息，请刷新页面或重新选择一个客房");
                        return;
                    }
                    if (SelectRoomInfo.RoomInfoModel.i_status != (int)RoomTableState.TableStateZaiZhu)
                    {
                        MessageBoxHelper.ShowError("当前客房不在状态，无法使用该业务");
                        return;
                    }
                    GuestRoomWindow.ExchangeHousesWindow exchangeHousesWindow = new GuestRoomWindow.ExchangeHousesWindow();
                    exchangeHousesWindow.SelectRoomInfoModel = SelectRoomInfo;
                    exchangeHousesWindow.Owner = PublicVariables.CurrentWindow;
                    exchangeHousesWindow.ShowDialog();
                    tempChangeData = string.Format("客房换房界面，操作员:{0}，操作员工号：{1}，操作房间：{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectRoomInfo.RoomInfoModel.v_no);
                    SystemLogger.InsertLoggerToSystem("客房换房", tempChangeData, 0);
                    break;
                // Member registration does not depend on the selected room and is opened with an
                // empty string argument.
                case "guestroom_MemberRegister":
                    //会员注册 (客房右键)
                    BackgroundViews.MemberManagement.DataMaintainance.MemberAddWindow memberAddWindow = new BackgroundViews.MemberManagement.DataMaintainance.MemberAddWindow(string.Empty);
                    memberAddWindow.Owner = PublicVariables.CurrentWindow;
                    memberAddWindow.ShowDialog();
                    tempChangeData = string.Format("会员注册界面，操作员:{0}，操作员工号：{1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem("会员注册", tempChangeData, 0);
                    break;
                case "guestroom_MemberRecharge":
                    //会员充值 (客房右键)
                    string enableChargeGive = MemberManagerParameterSetting.GetMemberManagerSettingForKey(MemberManagerParameterSetting.i_enable_chong_zhi_zeng_song);
                    // Only the exact string "1" for the i_enable_chong_zhi_zeng_song setting opens
                    // MemberChargeNewWindow. Any other value, including null, opens
                    // MemberChargeWindow. Both paths write the same log entry.
                    if (enableChargeGive == "1")
                    {
                        BackgroundViews.MemberManagement.MemberCharge.MemberChargeNewWindow memberChargeWindow = new BackgroundViews.MemberManagement.MemberCharge.MemberChargeNewWindow();
                        memberChargeWindow.Owner = PublicVariables.CurrentWindow;
                        memberChargeWindow.ShowDialog();
                    }
                    else
                    {
                        BackgroundViews.MemberManagement.MemberCharge.MemberChargeWindow memberChargeWindow = new BackgroundViews.MemberManagement.MemberCharge.MemberChargeWindow();
                        memberChargeWindow.Owner = PublicVariables.CurrentWindow;
                        memberChargeWindow.ShowDialog();
                    }
                    tempChangeData = string.Format("会员充值界面，操作员:{0}，操作员工号：{1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem("会员充值", tempChangeData, 0);
                    break;
                // Taking a deposit needs a selected, occupied room. The check-in record is looked
                // up by the room's order number v_dd_no.
                case "guestroom_Deposit":
                    //收押金 (客房右键)
                    if (SelectRoomInfo == null || SelectRoomInfo.RoomInfoModel == null)
                    {
                        MessageBoxHelper.ShowError("无客房信息，请刷新页面或重新选择一个客房");
                        return;
                    }
                    if (SelectRoomInfo.RoomInfoModel.i_status != (int)RoomTableState.TableStateZaiZhu)
                    {
                        MessageBoxHelper.ShowError("当前客房不在状态，无法使用该业务");
                        return;
                    }
                    guest_room_checking_in_info roomCheckingInfo = null;
                    roomCheckingInfo = GuestRoomManager.Instance.GetDdNoGuestRoomInfoModel(SelectRoomInfo.RoomInfoModel.v_dd_no);
                    // If no check-in record matches the order number, nothing happens: no error,
                    // no dialog and no log.
                    if (roomCheckingInfo != null)
                    {
                        GuestRoomWindow.DepositWindow depositWindow = new GuestRoomWindow.DepositWindow();
                        depositWindow.Owner = this;
                        depositWindow.roomCheckingInfo = roomCheckingInfo;
                        depositWindow.ShowDialog();
                    }
                    break;
                // Printing a deposit receipt needs a selected, occupied room and at least one
                // deposit flow row from the room's order or its linked hand tags.
                case "guestroom_PrintTicket":
                    //打印收据(客房右键)
                    if (SelectRoomInfo == null || SelectRoomInfo.RoomInfoModel == null)
                    {
                        MessageBoxHelper.ShowError("无客房信息，请刷新页面或重新选择一个客房");
                        return;
                    }
                    if (SelectRoomInfo.RoomInfoModel.i_status != (int)RoomTableState.TableStateZaiZhu)
                    {
                        MessageBoxHelper.ShowError("当前客房不在状态，无法使用该业务");
                        return;
                    }
                    List<bill_deposit_data> lists = new List<bill_deposit_data>();
                    // The empty list made on the line above is replaced by the result of this
                    // call.
                    lists = BillsManager.Instance.GetBillDepositModelLists(SelectRoomInfo.RoomInfoModel.v_dd_no);

                    // Adds the deposit rows from the order of each hand tag linked to the room by
                    // its pk. For example, 2 rows on the room's order and linked hands with 1 and
                    // 0 rows give 3 rows in total.
                    List<base_hand_info> guestHandInfos = HandManager.Instance.GetGuestRoomPkHandInfoModelList(SelectRoomInfo.RoomInfoModel.pk);
                    if (guestHandInfos != null && guestHandInfos.Count > 0)
                    {
                        foreach (base_hand_info handModel in guestHandInfos)
                        {
                            List<bill_deposit_data> tempList = BillsManager.Instance.GetBillDepositModelLists(handModel.v_dd_no);
                            if (tempList.Count > 0 && tempList != null)
                            {
                                lists.AddRange(tempList);
                            }
                        }
                    }
                    // Reached with 0 rows when neither the room order nor any linked hand order
                    // has deposit rows. The user sees an error and no log is written.
                    if (lists.Count == 0)
                    {
                        MessageBoxHelper.ShowError("当前客房无订单押金流水记录，无法使用该业务");
                        return;
                    }
                    // Shop info is loaded before the confirmation prompt, so it is read even when
                    // the user declines.
                    sys_shop_reg_info shopInfoModel = SoftShopManagement.Instance.GetShopInfoModel();
                    if (MessageBoxHelper.ShowQuestion("确定要打印押金收据吗？"))
                    {
                        // The anonymous object's property names become the JSON keys that
                        // MakeUpForPrint receives, so renaming one changes the printed payload.
                        PrintManager.MakeUpForPrint(JsonHelper.ToJson(new { roomInfo = SelectRoomInfo.RoomInfoModel, type = 1,
                            shopSet = shopInfoModel, zPMOrderInfo = SelectRoomInfo.OrderData,zPMBillsFlowInfo=lists }));
                    }
                    //收据（客房右键）
                    tempChangeData = string.Format("打印押金收据，操作员:{0}，操作员工号：{1}，操作房间：{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectRoomInfo.RoomInfoModel.v_no);
                    // Runs whether or not the user confirmed printing.
                    SystemLogger.InsertLoggerToSystem("客房打印押金收据", tempChangeData, 0);
                    break;
                // Re-signing a bill needs a selected, occupied room. It builds a string-keyed
                // payload that PrintManager.PrintBillAdvance receives as JSON.
                case "guestroom_Repalycheck":
                    //重新挂账(客房右键)
                    if (SelectRoomInfo == null || SelectRoomInfo.RoomInfoModel == null)
                    {
                        MessageBoxHelper.ShowError("无客房信息，请刷新页面或重新选择一个客房");
                        return;
                    }
                    if (SelectRoomInfo.RoomInfoModel.i_status != (int)RoomTableState.TableStateZaiZhu)
                    {
                        MessageBoxHelper.ShowError("当前客房不在状态，无法使用该业务");
                        return;
                    }
                    // Both lists are passed empty. The payload carries no hand numbers and no
                    // commodity numbers.
                    List<string> OrderHandNo = new List<string>();//挂账的手牌号
                    List<string> CommotityNo = new List<string>();//要挂账的商品
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    dict.Add("orderNo", SelectRoomInfo.RoomInfoModel.v_dd_no);
                    dict.Add("t_bill", false);
                    dict.Add("needReloadData", CommotityNo);
                    dict.Add("hasMemberData", MemberManager.MemberData);
                    dict.Add("OrderHandNo", OrderHandNo);
                    dict.Add("IsLoadGuestRoomCommodityData", true);
                    dict.Add("SelectCommodityList", CommodityManger.CurrentCommodityList);
                    // The dictionary keys are the JSON keys the bill side reads, and renaming one
                    // changes the payload. Besides the order number, the payload carries the
                    // current member data and the current commodity list.
                    PrintManager.PrintBillAdvance(JsonHelper.ToJson(dict));
                    tempChangeData = string.Format("重签账单界面，操作员:{0}，操作员工号：{1}，操作房间：{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectRoomInfo.RoomInfoModel.v_no);
                    SystemLogger.InsertLoggerToSystem("重签账单", tempChangeData, 0);
                    break;
                // Checkout makes no checks here. SelectRoomInfo is passed as it is and may be
                // null.
                case "guestroom_GuestCheckOut":
                    //结算
                    ToCheckOut(SelectRoomInfo);
                    break;
                case "guestroom_SendSMS"://发送短信
                    // false means only the selected room is used. The SMS window opens even with
                    // no selection, but the log is written only when a room model is selected.
                    SendSmsForRoomGuestInfo(SelectRoomInfo, false);
                    if (SelectRoomInfo != null && SelectRoomInfo.RoomInfoModel != null)
                    {
                        tempChangeData = string.Format("客房发送短信,操作员:{0}，操作员工号：{1}，操作房间：{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectRoomInfo.RoomInfoModel.v_no);
                        SystemLogger.InsertLoggerToSystem("客房发送短信", tempChangeData, 0);
                    }
                    break;
                // Opening a new room needs no selection or checks here.
                case "guestroom_Add":
                    //客房新开（客房右键）
                    AddGuestRoom();
                    break;
                case "guestroom_Refresh":
                    //刷新（空白处右键，通过判断按钮的tag获取）
                    roomAllList = RoomInfoManager.Instance.GetRoomInfoModelList(0, null, 0);//传0返回所有的客房记录
                    // The order matters: filters and type or area lists are built from the new
                    // roomAllList before the popup and combo reset.
                    RefreshRoomStateData();
                    // Builds the room type list and then the room area list.
                    GetAllRoomTypeList();
                    GetAllRoomAreaList();
                    AddPopup();
                    // Both filter combos go back to their first item after the popup is rebuilt.
                    cmbTouristSource.SelectedIndex = 0;
                    cmbOccupancyType.SelectedIndex = 0;
                    // On refresh GetClassificationData runs twice: here and again after the
                    // switch.
                    GetClassificationData();
                    tempChangeData = string.Format("客房界面刷新成功，操作员:{0}，操作员工号：{1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem("客房界面刷新成功", tempChangeData, 0);
                    break;
                // This case has no action, but GetClassificationData still runs after the switch.
                case "guestroom_HandReward":
                    break;
                // Opens CommodityExpendWindow and logs under the "会员充值" category. Here the log is
                // written before the dialog opens.
                case "guestroom_MemberCheckOut":// 会员查询
                    CommodityExpend.CommodityExpendWindow commodityExpend = new CommodityExpend.CommodityExpendWindow();
                    commodityExpend.Owner = PublicVariables.CurrentWindow;
                    string tempData = string.Format("会员查询界面，操作员:{0}，操作员工号：{1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem("会员充值", tempData, 0);
                    commodityExpend.ShowDialog();
                    break;
                // Writes two log entries with the same text under "盘点抹零", one before the dialog
                // opens and one after it closes.
                case "guestroom_HandOverWork":
                    HandOverWork.HandOverWorkWindow handOverWorkWindow = new HandOverWork.HandOverWorkWindow();
                    handOverWorkWindow.Owner = PublicVariables.CurrentWindow;
                    string changeHandOverWork = string.Format("交接班界面，操作员:{0}，操作员工号：{1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem("盘点抹零", changeHandOverWork, 0);
                    handOverWorkWindow.ShowDialog();
                    tempChangeData = string.Format("交接班界面，操作员:{0}，操作员工号：{1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem("盘点抹零", tempChangeData, 0);
                    break;
                // Hides the guest room window held in App.m_GuestRoomManagerWinodw and moves to
                // the hand management window. An existing window has its hand list refreshed and
                // is brought to the front. Otherwise a new one is created, registered as
                // CurrentWindow and in App, and marked as opened from guest room mode. The data
                // reload after the switch still runs.
                case "allHand":
                    //切换手牌按钮处理
                    if (App.m_GuestRoomManagerWinodw != null)
                    {
                        App.m_GuestRoomManagerWinodw.Hide();
                    }
                    if (App.m_HandManagementFrontMainWindow != null)
                    {
                        App.m_HandManagementFrontMainWindow.handListUserControl.UpDataHandListInfo(true);
                        App.m_HandManagementFrontMainWindow.Show();
                        App.m_HandManagementFrontMainWindow.Activate();
                    }
                    else
                    {
                        // PublicVariables.CurrentWindow is updated only on this creation path.
                        // Reusing the existing window leaves it unchanged.
                        HandManagementFrontMainWindow handManagementFrontWindow = new HandManagementFrontMainWindow();
                        PublicVariables.CurrentWindow = handManagementFrontWindow;
                        App.m_HandManagementFrontMainWindow = handManagementFrontWindow;
                        string changeHandManger = string.Format("切换手牌管理前厅操作界面，操作员:{0}，操作员工号：{1}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("客房管理", changeHandManger, 0);
                        handManagementFrontWindow.EHandManagerFrom = EnumsHelper.HandManagerFrom.FromGuestRoomMode;
                        handManagementFrontWindow.Show();
                    }
                    // Starts the static timers of the hand management window and stops the
                    // room-table timer. Each timer is touched only if it is not null.
                    if (HandManagementFrontMainWindow.timerHandDeposit != null)
                    {
                        HandManagementFrontMainWindow.timerHandDeposit.Start();
                    }
                    if (HandManagementFrontMainWindow.timerDispatcher != null)
                    {
                        HandManagementFrontMainWindow.timerDispatcher.Start();
                    }
                    if (RoomTableModelFrontMainWindow.timer != null)
                    {
                        RoomTableModelFrontMainWindow.timer.Stop();
                    }
                    break;
                // Unknown keys do nothing here, but unlike unknown toolbar names they still
                // trigger the GetClassificationData reload after the switch.
                default:
                    break;
            }
            //获取数据
            GetClassificationData();
        }
        #endregion

        /// <summary>
        /// 客房发送短信：打开短信发送窗口，收信人为所选客房的入住客人（allRooms 为 true 时取所有有入住信息的客房）；没有手机号的客人不列入
        /// </summary>
        private void SendSmsForRoomGuestInfo(RoomInforClass roomInfo, bool allRooms)
        {
            // With allRooms true and a non-null RoomInforClassList, every room in that list is
            // added. If the list is null, the code falls through to the single-room branch, so a
            // non-null roomInfo is still used.
            List<RoomInforClass> rooms = new List<RoomInforClass>();
            if (allRooms && RoomInforClassList != null)
            {
                rooms.AddRange(RoomInforClassList);
            }
            else if (roomInfo != null)
            {
                rooms.Add(roomInfo);
            }
            // The window is created before recipients are filtered, so it still opens when no room
            // has a phone number.
            var smsWindow = new VeltaVia.Views.BackgroundViews.MemberManagement.SmsReminder.SmsGroupSendsWindow();
            foreach (RoomInforClass room in rooms)
            {
                // Skips rooms with no check-in record or an empty phone number. Duplicates are not
                // removed, so two rooms sharing one phone number add two contacts.
                if (room.RoomCheckInfo != null && !string.IsNullOrEmpty(room.RoomCheckInfo.v_mobile_phone))
                {
                    // Each contact carries only the guest's name and mobile number. No other
                    // member fields are set.
                    smsWindow.m_allGroupSendMemberContacts.Add(new mem_data { v_name = room.RoomCheckInfo.v_name, v_mobile = room.RoomCheckInfo.v_mobile_phone });
                }
            }
            // The SMS window is owned by PublicVariables.CurrentWindow and blocks until it is
            // closed.
            smsWindow.Owner = PublicVariables.CurrentWindow;
            smsWindow.ShowDialog();
        }
    }
}
