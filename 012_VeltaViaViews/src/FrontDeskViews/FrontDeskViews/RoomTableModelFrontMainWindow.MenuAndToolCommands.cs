/*
 * Turns menu and toolbar command strings into actions on the front-desk room table. Most actions
 * use the room selected in RoomTableListUCtrls.RoomDataModel. Each command string is compared with
 * values from EncryptedStrings.Get and dispatched to a dialog or room operation. Most room
 * handlers follow one pattern: guard against null input, reload the room record by pk through
 * RoomInfoManager, and branch on i_status (0 is an empty room, 4 goes the reservation way). They
 * then show a modal window and call UpdateTableInfoListUIControl so the list reflects the change.
 * Messages to the user use EncryptedStrings.Get(2122) as their caption.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenteTia.Template;
using QuaviNex.Core;
using ElmeVia.Models.Model;
using ElmeVia.Modules.BellDeviceMsgManager;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.RoomManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.OperateShow;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.AppointmentManage;
using VeltaVia.Views.FrontDeskViews.BusinessParameterSetting;
using VeltaVia.Views.FrontDeskViews.EmployeeWindow;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.ItemOperation;
using VeltaVia.Views.FrontDeskViews.RoomTableOperation.TableOperation;

namespace VeltaVia.Views.FrontDeskViews.FrontDeskViews
{
    /// <summary>
    /// 房态表主界面
    /// </summary>
    public partial class RoomTableModelFrontMainWindow : WindowBase
    {
        #region ...
        /// <summary>
        /// 菜单命令
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnMenuCommand(string e)
        {
            // Branches are exclusive and compared with exact string equality. Several strings can
            // lead to the same action, and a string that matches no branch does nothing.
            if (e == EncryptedStrings.Get(69538) || e == EncryptedStrings.Get(23538))
            {
                // Without a selected room that has Data, the consumption documents window would
                // have nothing to show, so the user gets a message instead. The tool-menu version
                // of this command returns silently.
                if (RoomTableListUCtrls.RoomDataModel == null || RoomTableListUCtrls.RoomDataModel.Data == null)
                {
                    MessageBoxHelper.Show(EncryptedStrings.Get(30912), EncryptedStrings.Get(2122));
                    return;
                }
                ConsumptionDocumentsWindow cdw = new ConsumptionDocumentsWindow();
                cdw.selectModel = RoomTableListUCtrls.RoomDataModel;
                // OnToolCommand opens the same window for the same string without assigning
                // isHand.
                cdw.isHand = false;
                cdw.ShowDialog();
            }
            else if (e == EncryptedStrings.Get(31696) || e == EncryptedStrings.Get(34170))
            {
                // OpenTable also reaches ShowUsingItemsSelectTable, but it passes the reloaded
                // base_room_Info rather than the list model.
                ShowUsingItemsSelectTable(RoomTableListUCtrls.RoomDataModel);
            }
            else if (e == EncryptedStrings.Get(65500))
            {
                // With no selection this command does nothing. OpenTableCheckout repeats the null
                // check and reloads the room before deciding anything.
                if (RoomTableListUCtrls.RoomDataModel != null && RoomTableListUCtrls.RoomDataModel.Data != null)
                {
                    OpenTableCheckout(RoomTableListUCtrls.RoomDataModel);
                }
            }
            else if (e == EncryptedStrings.Get(32826) || e == EncryptedStrings.Get(25328) || e == EncryptedStrings.Get(118392))
            {
                // Three different command strings lead to member payment management.
                MemberPaymentMgt();
            }
            else if (e == EncryptedStrings.Get(30578) || e == EncryptedStrings.Get(30594))
            {
                ParameterSettingWindow parameterSettingWindow = new ParameterSettingWindow();

                // Owning the dialog by PublicVariables.CurrentWindow keeps it modal above the
                // current window.
                parameterSettingWindow.Owner = PublicVariables.CurrentWindow;

                //通过房台界面打开参数设置
                parameterSettingWindow.m_InterPattern = 1;

                parameterSettingWindow.ShowDialog();
            }
            else if (e == EncryptedStrings.Get(30672) || e == EncryptedStrings.Get(30688))
            {
                // The prompt is built from a prefix, the client name and a suffix. Nothing happens
                // unless the user confirms.
                if (MessageBoxHelper.Confirm(EncryptedStrings.Get(31114) + PublicVariables.SoftClientName + EncryptedStrings.Get(31126), EncryptedStrings.Get(2122)))
                {
                    try
                    {
                        // Only the asynchronous logout is started, with no callback or state, so
                        // the result is never awaited. Any exception is swallowed so that an
                        // unreachable server does not block leaving the program.
                        DataServerHelper.IServer.BeginLogoutServer(PublicVariables.CurrentClientStation, null, null);
                    }
                    catch
                    {
                    }
                    // The log line is formatted with the current user's name and number. The same
                    // command string 30672 is used as the log category.
                    string logContent = string.Format(EncryptedStrings.Get(18670), PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    //操作记录
                    SystemLogger.InsertLoggerToSystem(EncryptedStrings.Get(30672), logContent, 0);
                    // Environment.Exit ends the process at once, so the log entry must be written
                    // before this call. No code after it runs.
                    Environment.Exit(0);
                }
            }
        }

        /// <summary>
        /// 包厢手牌结账
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CheckoutRoomHands(ElmeVia.Models.Model.ListBoxsModel e)
        {
            // A room pk of 0 is treated as no real room, and nothing is checked out.
            if (e != null && e.Data != null)
            {
                if (e.Data.pk == 0)
                {
                    return;
                }
                GarviTro.base_room_Info roomInfo = e.Data;
                if (roomInfo == null)
                {
                    return;
                }

                // Loads every hand bound to this room by the room's primary key.
                List<GarviTro.base_hand_info> handInfoList = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetRoomPkHandInfoModelList(roomInfo.pk);
                if (handInfoList != null)
                {
                    // Keeps only hands whose i_ishy is 0 and whose i_zhuanzhang converts to 0. For
                    // example, if three hands are returned and one has i_ishy 1, two remain.
                    handInfoList = handInfoList.Where(item => item.i_ishy == 0 && Convert.ToInt32(item.i_zhuanzhang) == 0).ToList();
                }
                // When no qualifying hands remain, the room is checked out directly, like a room
                // without hands.
                if (handInfoList == null || handInfoList.Count == 0)
                {
                    CheckoutRoom(e.Data, false, false);
                }
                else
                {
                    // The bill transfer route is tried only when the room carries an order number.
                    // Otherwise the flow falls through to hand checkout.
                    if (!string.IsNullOrEmpty(e.Data.v_dd_no))
                    {
                        // Fetches the prestore items recorded against the room's order number.
                        List<GarviTro.bill_prestore_item> preStoreItems = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetPrestoreItemsDDModel(e.Data.v_dd_no, false);
                        if (preStoreItems != null && preStoreItems.Count > 0)
                        {
                            // The user must agree before the hand bills are moved. Cancelling
                            // aborts without any checkout.
                            if (!MessageBoxHelper.Confirm(EncryptedStrings.Get(123050), EncryptedStrings.Get(2122)))
                            {
                                return;
                            }
                            //要先检查条件的问题。
                            foreach (GarviTro.base_hand_info handInfo in handInfoList)
                            {
                                // Every hand is checked before any hand is transferred, so one
                                // failing hand stops the whole operation with nothing moved. The
                                // reason comes back through the ref message and is shown as it is.
                                if (!ElmeVia.Modules.HandManagers.HandInfoManager.IsUseTransferAccountsHand(handInfo, ref message))
                                {
                                    MessageBoxHelper.Show(message, EncryptedStrings.Get(2122));
                                    return;
                                }
                            }
                            //在迁移账单
                            foreach (GarviTro.base_hand_info handInfo in handInfoList)
                            {
                                // Moves each hand's bill onto the room record e.Data.
                                ElmeVia.Modules.HandManagers.HandInfoManager.Instance.guestTransferAccountsHand(handInfo, e.Data, false);
                            }
                            // After all hands are transferred, the room is checked out like a room
                            // without hands. The return skips the hand checkout below.
                            CheckoutRoom(e.Data, false, false);
                            return;
                        }
                    }

                    // Reached when the room has no order number or no prestore items. Checkout
                    // then goes through CheckoutManager with the list model itself.
                    VeltaVia.Modules.CheckoutManager.CheckoutManager.CheckOutHnad(e);
                }
            }
        }

        /// <summary>
        /// 工具菜单命令
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnToolCommand(string e)
        {
            // Each tool command matches exactly one string. String 23538 also appears in
            // OnMenuCommand, where it opens the same documents window.
            if (e == EncryptedStrings.Get(23384))
            {
                ShowAppointmentManageWindow();
            }
            else if (e == EncryptedStrings.Get(23406))
            {
                //预约管理界面
                AppointmentAllWindow appointmentAllWindow = new AppointmentAllWindow();
                appointmentAllWindow.Owner = PublicVariables.CurrentWindow;
                appointmentAllWindow.m_RoomTableAppointment = true;
                appointmentAllWindow.appointmentDalegate = BindAppointmentRoom;
                appointmentAllWindow.ShowDialog();
            }
            else if (e == EncryptedStrings.Get(23440))
            {
                showBusinessParameterSetting();
            }
            else if (e == EncryptedStrings.Get(23496))
            {
                // Without the permission named by key 23832, the command returns with no further
                // action here.
                if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(EncryptedStrings.Get(23832)))
                {
                    return;
                }
                // 打开员工：状态管理界面
                EmpLoyeeStatusDisposeWindow employeeStatusDisposeWindow = new EmpLoyeeStatusDisposeWindow();

                employeeStatusDisposeWindow.Owner = PublicVariables.CurrentWindow;

                employeeStatusDisposeWindow.ShowDialog();
            }
            else if (e == EncryptedStrings.Get(23538))
            {
                // Unlike the menu version, a missing selection ends the command silently.
                if (RoomTableListUCtrls.RoomDataModel == null || RoomTableListUCtrls.RoomDataModel.Data == null)
                {
                    return;
                }
                ConsumptionDocumentsWindow cdw = new ConsumptionDocumentsWindow();
                cdw.selectModel = RoomTableListUCtrls.RoomDataModel;
                // isHand is left at whatever the window's default is.
                cdw.ShowDialog();
            }
            else if (e == EncryptedStrings.Get(123096))
            {
                // The permission key 41712 is also used as the log category for both
                // light-switching branches below.
                if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(EncryptedStrings.Get(41712)))
                {
                    return;
                }
                if (RoomTableListUCtrls.RoomDataModel == null || RoomTableListUCtrls.RoomDataModel.Data == null)
                {
                    return;
                }

                // Rooms with status 1 (the status BindAppointmentRoom assigns after opening) or
                // status 2 switch the light directly. The lamp-duration setting is not consulted.
                if (RoomTableListUCtrls.RoomDataModel.Data.i_status == 1 || RoomTableListUCtrls.RoomDataModel.Data.i_status == 2)
                {
                    //控制包厢平台开关灯
                    TableInfoManager.IsRoomLightControlDevice(RoomTableListUCtrls.RoomDataModel.Data, true, false);
                    //最后的一次控制灯的时间。
                    RoomTableListUCtrls.RoomDataModel.Data.t_bkt_kdtime = DateTime.Now;
                    //不需要将状态设置为占用状态或者空包厢状态。

                    //更新包厢的最后一次开关灯的时间。
                    RoomTableListUCtrls.RoomDataModel.Data.i_bkt_kdlx = 0;
                    // The light control timestamp is set to now and both i_bkt_kdlx and i_bkt_kdsc
                    // are reset to 0. Only then is the record saved, so the stored row matches the
                    // device call.
                    RoomTableListUCtrls.RoomDataModel.Data.i_bkt_kdsc = 0;
                    // Writes the light control fields of the selected room back to storage.
                    GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateCzzlBktKdkz(RoomTableListUCtrls.RoomDataModel.Data);
                    //操作记录
                    SystemLogger.InsertLoggerToSystem(
                        EncryptedStrings.Get(41712),
                        string.Format(
                            EncryptedStrings.Get(119446),
                            RoomTableListUCtrls.RoomDataModel.Data.v_name,
                            RoomTableListUCtrls.RoomDataModel.Data.v_no
                        ),
                        0
                    );
                    // Returning here keeps the lamp-duration setting and the selection dialog from
                    // being reached for statuses 1 and 2.
                    return;
                }


                String lampSetting = null;
                // For every other status, the general setting for lamp duration control decides
                // whether the user picks a mode or the light is simply switched.
                lampSetting = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_lamp_duration_control);
                // If the setting is null or differs from EncryptedStrings.Get(3684), the light is
                // switched directly. OpenTable compares against that same value for its device
                // setting. This branch writes the same fields as above but logs with message
                // 119482 instead of 119446.
                if (lampSetting == null || lampSetting != EncryptedStrings.Get(3684))
                {

                    //控制包厢平台开关灯
                    TableInfoManager.IsRoomLightControlDevice(RoomTableListUCtrls.RoomDataModel.Data, true, false);
                    //最后的一次控制灯的时间。
                    RoomTableListUCtrls.RoomDataModel.Data.t_bkt_kdtime = DateTime.Now;
                    //不需要将状态设置为占用状态或者空包厢状态。

                    //更新包厢的最后一次开关灯的时间。
                    RoomTableListUCtrls.RoomDataModel.Data.i_bkt_kdlx = 0;
                    // Resets the two light control fields in the same way as the status 1 and 2
                    // branch.
                    RoomTableListUCtrls.RoomDataModel.Data.i_bkt_kdsc = 0;
                    // Saves the updated light control fields for the selected room.
                    GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateCzzlBktKdkz(RoomTableListUCtrls.RoomDataModel.Data);
                    //操作记录
                    SystemLogger.InsertLoggerToSystem(
                        EncryptedStrings.Get(41712),
                        string.Format(
                            EncryptedStrings.Get(119482),
                            RoomTableListUCtrls.RoomDataModel.Data.v_name,
                            RoomTableListUCtrls.RoomDataModel.Data.v_no
                        ),
                        0
                    );
                    // Returning keeps the selection dialog from opening when the setting does not
                    // ask for it.
                    return;
                }//选择包厢工作的对话框

                // Reached only when the setting equals that value. The form receives the room
                // record and handles the rest itself. This path sets no Owner, writes no log and
                // saves nothing here.
                TableSelectionKdxzForm tableKdxzForm = new TableSelectionKdxzForm();
                tableKdxzForm.roomModel = RoomTableListUCtrls.RoomDataModel.Data;
                tableKdxzForm.ShowDialog();
            }
            else if (e == EncryptedStrings.Get(123116))
            {
                // This command needs its own permission, 123136, which is separate from the
                // light-on command's 41712.
                if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(EncryptedStrings.Get(123136)))
                {
                    return;
                }

                //扩展功能的通断
                if (RoomTableListUCtrls.RoomDataModel == null || RoomTableListUCtrls.RoomDataModel.Data == null)
                {
                    // A missing selection ends the command silently, after the permission check.
                    return;
                }
                //最后的控制时间
                RoomTableListUCtrls.RoomDataModel.Data.t_bkt_kdtime = DateTime.Now;

                // The order here is the reverse of the light-on branches. The fields are reset and
                // saved first, and then the device is called.
                RoomTableListUCtrls.RoomDataModel.Data.i_bkt_kdlx = 0;
                RoomTableListUCtrls.RoomDataModel.Data.i_bkt_kdsc = 0;
                GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateCzzlBktKdkz(RoomTableListUCtrls.RoomDataModel.Data);
                // The second argument is false here and true in both light-on branches of command
                // 123096.
                TableInfoManager.IsRoomLightControlDevice(RoomTableListUCtrls.RoomDataModel.Data, false, false);
                // Unlike the light-on command, this one writes no log entry.
                return;
            }
        }

        /// <summary>
        /// 绑定预约的房间
        /// </summary>
        /// <param name="e"></param>
        /// <param name="e1"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void BindAppointmentRoom(GarviTro.base_reservation_info e, ObservableCollection<VallaNia.Models.Model.SellProductInfoModel> e1)
        {
            // A null or non-positive i_room_pk means the reservation has no room, and it is
            // ignored without a message. The reservation itself is not null-checked.
            if (e.i_room_pk == null || e.i_room_pk < 1)
            {
                return;
            }

            // The cast is valid because null was rejected above.
            GarviTro.base_room_Info roomInfo = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel((int)e.i_room_pk);

            if (roomInfo == null)
            {
                MessageBoxHelper.Show(
                    EncryptedStrings.Get(123152),
                    EncryptedStrings.Get(2122)
                );
                return;
            }

            // Only status 0 or status 4 rooms can take a reservation. For example, a room in
            // status 1 is refused with a message.
            if (roomInfo.i_status != 0 && roomInfo.i_status != 4)
            {
                MessageBoxHelper.Show(
                    EncryptedStrings.Get(123170),
                    EncryptedStrings.Get(2122)
                );
                return;
            }

            // The reservation is prepared before it is bound. A bind that fails returns before any
            // room or reservation status is written.
            ReservationOpenTableManager.PrepareReservation(e);

            if (!ReservationOpenTableManager.BindReservationToRoom(e, roomInfo))
            {
                return;
            }

            // Marks the room as opened and starts its room charge from the default stored in
            // f_mr_kt_room_money.
            roomInfo.i_status = 1;


            roomInfo.f_kt_room_money = roomInfo.f_mr_kt_room_money;

            // The room is saved before the reservation is updated. The list refresh at the end
            // then picks up both changes.
            GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.UpdateRoomInfo(roomInfo);

            //修改预约状态为入桌
            e.i_yd_order_status = 2;

            // Saves the reservation with order status 2.
            GarviTro.BLL.ReserveManagement.ReserveManager.Instance.UpdateReservationInfo(e);

            //加载房台UI
            UpdateTableInfoListUIControl();

        }

        /// <summary>
        /// 开台
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OpenTable(ElmeVia.Models.Model.ListBoxsModel e)
        {
            // Both the list model and its Data must be present before the room is reloaded.
            if (e == null || e.Data == null)
            {
                return;
            }
            // Reloading by pk makes the status checks below use the stored record rather than a
            // possibly stale list entry.
            GarviTro.base_room_Info room = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel(e.Data.pk);
            // IsStartOpenTable decides whether opening is allowed and returns the reason through
            // message. A refusal shows that reason and stops.
            if (!TableInfoManager.IsStartOpenTable(room, out message))
            {
                MessageBoxHelper.Show(message, EncryptedStrings.Get(2122));
                return;
            }


            // Status 4 asks whether to open the table through its reservation.
            if (room.i_status == 4)
            {
                //走这里是预约开台
                if (MessageBoxHelper.Confirm(EncryptedStrings.Get(123214), EncryptedStrings.Get(2122)))
                {
                    // Reservations are looked up by room number in
                    // ReserveTableManager.s_reservationKeys. A room with no entry shows a message
                    // instead. Neither outcome refreshes the list in this method.
                    if (ReserveTableManager.s_reservationKeys.ContainsKey(room.v_no))
                    {
                        GarviTro.base_reservation_info reservation = ReserveTableManager.s_reservationKeys[room.v_no];
                        //进行开台的操作
                        ReservationOpenTableManager.OpenReservationTable(reservation, true);
                    }
                    else
                    {
                        MessageBoxHelper.Show(
                            EncryptedStrings.Get(123232),
                            EncryptedStrings.Get(2122)
                        );
                    }
                }
                else
                {
                    //通过设备管理设置获取的值
                    String data = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_enable_no_appointment_open_table);


                    // When the user declines, the room opens as a walk-in only if the device
                    // setting equals EncryptedStrings.Get(3684). Otherwise nothing happens.
                    if (data != null && data == EncryptedStrings.Get(3684)) //yes
                    {
                        //选择消费项目
                        TableSelectionWindow createUpdateRoomCustomerInfoForm = new TableSelectionWindow();
                        // This is the same opening dialog that the status 0 branch uses.
                        createUpdateRoomCustomerInfoForm.Owner = PublicVariables.CurrentWindow;
                        //关键的操作用的
                        createUpdateRoomCustomerInfoForm.m_roomModel = room;
                        createUpdateRoomCustomerInfoForm.RoomDataModel = e;
                        createUpdateRoomCustomerInfoForm.delegateRoomTableSelection = OnRoomTableSelected;
                        createUpdateRoomCustomerInfoForm.ShowDialog();
                        /*发送到消费屏信息*/
                        BellMessageManager.Instance.SendMainScreenInfo(room.pk);
                        // The list is refreshed only after the opening dialog closes and the room
                        // information has been sent to the main screen.
                        this.UpdateTableInfoListUIControl();
                    }
                }
            }
            else if (room.i_status == 0)
            {
                //空包厢
                //选择消费项目
                TableSelectionWindow createUpdateRoomCustomerInfoForm = new TableSelectionWindow();
                // Opens the project selection dialog modally over the current window.
                createUpdateRoomCustomerInfoForm.Owner = PublicVariables.CurrentWindow;
                //关键的操作用的
                createUpdateRoomCustomerInfoForm.m_roomModel = room;
                // The dialog receives the reloaded room record and the list model. It reports the
                // opened room through OnRoomTableSelected.
                createUpdateRoomCustomerInfoForm.RoomDataModel = e;
                createUpdateRoomCustomerInfoForm.delegateRoomTableSelection = OnRoomTableSelected;
                // ShowDialog blocks, so the screen message and the refresh below run only after
                // the dialog closes.
                createUpdateRoomCustomerInfoForm.ShowDialog();

                /*发送到消费屏信息*/
                BellMessageManager.Instance.SendMainScreenInfo(room.pk);

                // Refreshes the room list after opening.
                this.UpdateTableInfoListUIControl();
            }
            else
            {
                // Any status other than 0 or 4 goes to the in-use items screen instead of opening
                // the table.
                ShowUsingItemsSelectTable(room);
            }
        }

        /// <summary>
        /// 开台选择完成：加载开台后的房台
        /// </summary>
        private void OnRoomTableSelected(GarviTro.base_room_Info roomModel)
        {
            // A null result from the opening dialog is ignored, so no order data is loaded.
            if (roomModel == null)
            {
                return;
            }
            // Loads the order data for the room that was just opened.
            loadRoomTabelSelectOrderData(roomModel);
        }

        /// <summary>
        /// 打开房台结账操作
        /// </summary>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OpenTableCheckout(ElmeVia.Models.Model.ListBoxsModel e)
        {
            // Both the list model and its Data must be present before the room is reloaded.
            if (e == null || e.Data == null)
            {
                return;
            }
            // Reloads the room by pk so that the status and order number are current.
            GarviTro.base_room_Info roomInfo = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel(e.Data.pk);


            // An empty room (status 0) cannot be checked out. The user gets a tip and nothing else
            // happens.
            if (roomInfo.i_status == 0)
            {
                MessageBoxHelper.ShowTip(
                    EncryptedStrings.Get(123246),
                    EncryptedStrings.Get(2122)
                );
                return;
            }

            // A bill order counts only when the room has a non-empty order number and that number
            // finds a record. For example, a room in status 1 with an empty v_dd_no still gets the
            // tip below.
            bool isHaveBillOrder = false;

            if (!string.IsNullOrEmpty(roomInfo.v_dd_no))
            {
                GarviTro.bill_order_data billOrder = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(roomInfo.v_dd_no);

                if (billOrder != null)
                {
                    isHaveBillOrder = true;
                }
            }

            //进行判断
            if (!isHaveBillOrder)
            {
                // Without a bill order the user gets a tip and no checkout window opens.
                MessageBoxHelper.ShowTip(
                    EncryptedStrings.Get(123282),
                    EncryptedStrings.Get(2122)
                );
                return;
            }

            // Checkout uses the TableSelectionWindow constructor that takes the room. Opening a
            // table instead creates the window without arguments and sets its properties.
            TableSelectionWindow tableSelType = new TableSelectionWindow(roomInfo);
            tableSelType.Owner = PublicVariables.CurrentWindow;
            tableSelType.ShowDialog();

            // Refreshes the room list after the checkout window closes.
            this.UpdateTableInfoListUIControl();

        }


        /// <summary>
        /// 轮班交班
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ShowShiftHandover(ElmeVia.Models.Model.ListBoxsModel e)
        {
            // Both the list model and its Data must be present.
            if (e == null || e.Data == null)
            {
                return;
            }
            // Reloads the room by pk so that the operation window works on the stored record.
            GarviTro.base_room_Info roomInfo = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel(e.Data.pk);

            // Opens the room operation window in the shift-handover mode, with no second argument
            // and false as the last flag.
            OperateShowManager.ShowRoomOperationWindow(roomInfo, null, RoomOperationType.轮班交班, false);

            // Refreshes the list after the operation window closes.
            this.UpdateTableInfoListUIControl();
        }

        /// <summary>
        /// 包厢换台
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChangeTable(ElmeVia.Models.Model.ListBoxsModel e)
        {
            // Both the list model and its Data must be present.
            if (e == null || e.Data == null)
            {
                return;
            }
            string message = null;
            // ChangeRoomManager checks whether this room can change tables and returns the reason
            // through message. A refusal is shown and ends the command.
            if (!ChangeRoomManager.ChangeTableMessage(e.Data, out message))
            {
                MessageBoxHelper.Show(message, EncryptedStrings.Get(2122));
                return;
            }
            ChangeTableWindow changeTableWindow = new ChangeTableWindow();

            changeTableWindow.Owner = PublicVariables.CurrentWindow;

            // Unlike the other handlers, the window gets the list model's own Data rather than a
            // record reloaded by pk.
            changeTableWindow.m_roomTableModel = e.Data;

            changeTableWindow.ShowDialog();
            // Refreshes the room list after the change table window closes.
            this.UpdateTableInfoListUIControl();
        }

    }
    #endregion
}
