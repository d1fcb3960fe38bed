/*
 * Runs the checkout of a room or table and handles the main window's closing, key, stylus and
 * side-panel events. CheckoutRoom checks the chosen room, may ask whether linked tables are
 * checked out together, and collects each room's order. It stops on any blocking condition: a
 * leave order among several rooms, open equipment, a third-party coupon result, or a bill another
 * station is editing or checking out. Otherwise it writes the checkout context into static
 * CheckoutManager fields and opens UnionPayView modally, handing it clearBillsUIInfo to reset this
 * window's checkout fields afterwards.
 */
#pragma warning disable 1591

namespace VeltaVia.Views.FrontDeskViews.FrontDeskViews {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    
    /// <summary>
    /// RoomTableModelFrontMainWindow
    /// </summary>
    public partial class RoomTableModelFrontMainWindow : global::FenteTia.Template.WindowBase, global::System.Windows.Markup.IComponentConnector {

        
        #pragma warning disable 169, 649, 1591
        // The room and the linked rooms of the checkout in progress; clearBillsUIInfo resets both.
        private GarviTro.base_room_Info m_checkoutRoom;
        /// <summary>
        /// Stays null unless the multiple-table dialog chose multiple mode; then it holds a copy of
        /// the linked rooms list, separate from the list handed to CheckoutManager.
        /// </summary>
        private List<GarviTro.base_room_Info> m_checkoutLinkedRooms;

        #pragma warning restore 169, 649, 1591

        /// <summary>
        /// Passing singleTable or nowPayment skips the multiple-table prompt and bills only the
        /// given room; nowPayment also selects the now-payment checkout type.
        /// </summary>
        private void CheckoutRoom(GarviTro.base_room_Info room, bool singleTable = false, bool nowPayment = false) {
            if (room == null) {
                return;
            }
            // The pre-billing check runs before anything is stored, so a refusal leaves this
            // window's checkout fields unchanged.
            if (!VeltaVia.Modules.CheckoutManager.CheckoutManager.CheckOutAndPreBillingTips(room)) {
                return;
            }
            m_checkoutRoom = room;
            GarviTro.base_room_Info currentRoom = room;
            // A room with no order number has nothing to bill, so the method ends quietly with no
            // message.
            if (currentRoom.v_dd_no == null) {
                return;
            }

            bool multipleSelected = false;
            if (!singleTable && !nowPayment) {
                // A room counts as a joined table only when its op status is nonzero and its op
                // type is 3 or 4; any other room goes straight to single-room checkout.
                bool isMultipleTable = currentRoom.i_op_status != 0
                    && (currentRoom.i_op_type == 3 || currentRoom.i_op_type == 4);
                if (isMultipleTable) {
                    var selectWindow = new VeltaVia.Views.FrontDeskViews.RoomTableOperation.MultipleTableModeSelectWindow();
                    selectWindow.m_eMultipleTableMode = VeltaVia.Views.FrontDeskViews.RoomTableOperation.MultipleTableModeSelectWindow.MultipleTableMode.MultipleTableMode_CheckOut;
                    selectWindow.m_modeCurrentUseRoom = currentRoom;
                    selectWindow.ShowDialog();
                    // Cancelling the mode dialog abandons the whole checkout; closing it without
                    // choosing multiple mode falls through to single-room checkout.
                    if (selectWindow.m_CancelTable) {
                        return;
                    }
                    multipleSelected = selectWindow.m_bMultipleSelected;
                }
            }

            // Reset on every call so a single-room checkout never keeps the linked list from an
            // earlier multiple checkout.
            m_checkoutLinkedRooms = null;
            var rooms = new List<GarviTro.base_room_Info>();
            if (multipleSelected) {
                // With a group number, the group is loaded by it and the first member whose op
                // status is 1 becomes currentRoom, whose order then serves as the main order; for
                // example members A (status 2) and B (status 1) make B current. If no member has
                // status 1, currentRoom stays the chosen room. Without a group number the room's
                // own v_no is used as the group key.
                if (!string.IsNullOrEmpty(currentRoom.v_gl_no)) {
                    rooms = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.getCzzlLBListByGLNo(currentRoom.v_gl_no);
                    foreach (var linkedRoom in rooms) {
                        if (linkedRoom.i_op_status == 1) {
                            currentRoom = linkedRoom;
                            break;
                        }
                    }
                } else {
                    rooms = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.getCzzlLBListByGLNo(currentRoom.v_no);
                }
                m_checkoutLinkedRooms = new List<GarviTro.base_room_Info>(rooms);
            } else {
                rooms.Add(currentRoom);
            }

            // Rooms whose order lookup returns null add nothing to orders but are still checked
            // for open equipment below.
            var orders = new List<GarviTro.bill_order_data>();
            foreach (var linkedRoom in rooms) {
                var order = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(linkedRoom.v_dd_no);
                if (order != null) {
                    // A leave order blocks checkout only when more than one room is billed; a
                    // single room with a leave order goes on and later selects the clear-table
                    // checkout type.
                    if (rooms.Count > 1 && order.i_leave_order == 1) {
                        string message = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(123832), linkedRoom.v_name);
                        MessageBoxHelper.ShowError(message, rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
                        return;
                    }
                    orders.Add(order);
                }
                var records = GarviTro.BLL.BaseDataManagement.EquipmentRentoutManager.Instance.GetEquipmentRecordModelList(linkedRoom.v_dd_no);
                if (records != null && records.Count > 0) {
                    // Any equipment record in state 1 for a room blocks the checkout, and the
                    // error names that room.
                    var openRecord = records.FirstOrDefault(r => r.i_state == 1);
                    if (openRecord != null) {
                        string message = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(123880), linkedRoom.v_name);
                        MessageBoxHelper.ShowError(message, rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
                        return;
                    }
                }
            }

            // The third-party check covers all rooms at once; a true result shows an error and
            // stops before any server notification.
            if (ElmeVia.Modules.ThirdParty.ThirdPartyCouponVerification.czzlIsDishesYqjlList(null, rooms)) {
                MessageBoxHelper.ShowError(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(123926), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
                return;
            }

            // The main order is read again for currentRoom, which may now be a linked room picked
            // above; if it is missing the method returns without a message.
            var orderData = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillOrderDataModel(currentRoom.v_dd_no);
            if (orderData == null) {
                return;
            }
            // Member data is cleared first so a member from a previous checkout never carries
            // over; it is loaded only when the order has a member key greater than 0.
            VeltaVia.Modules.MemberManager.MemberManager.MemberData = null;
            if (orderData.i_member_pk.HasValue && orderData.i_member_pk > 0) {
                VeltaVia.Modules.MemberManager.MemberManager.MemberData = GarviTro.BLL.MemberManagement.MemberProfileManager.Instance.getZLModel(orderData.i_member_pk.Value);
            }

            // The staff list is rebuilt with a placeholder entry at index 0, ahead of the
            // employees returned for argument 0.
            m_StaffModelLists.Clear();
            var emptyStaff = new GarviTro.emp_staff_info();
            emptyStaff.v_no = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(42512);
            m_StaffModelLists.Add(emptyStaff);
            m_StaffModelLists.AddRange(GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0));

            // Products are gathered for every billed room, so a multiple checkout shows one
            // combined product list.
            var products = VeltaVia.Modules.CheckoutManager.CheckoutManager.CheckOutItem(rooms);

            // Each order is reported to the server as entering checkout. The first order whose
            // returned status is Editing or CheckoutBill marks the bill as in use and ends the
            // loop, so orders after it are not reported. An error is shown only when a monitor
            // model is found for that order.
            bool billInUse = false;
            foreach (var order in orders) {
                var status = VeltaVia.Modules.ServiceManager.SiteBillManager.NoticeServerBillStatus(order.v_no, QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.CheckoutBill);
                if (status == QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.Editing) {
                    billInUse = true;
                    var stateModel = VeltaVia.Modules.ServiceManager.SiteBillManager.GetOrderMonitorModel(order.v_no, QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.Editing);
                    if (stateModel != null) {
                        string message = "";
                        // The message names the other client site by name and number when it can
                        // be found, otherwise the IP from the monitor model; any exception during
                        // the lookup switches to a fixed message.
                        try {
                            var site = VeltaVia.Modules.ServiceManager.SiteBillManager.GetClientSite(order.v_no, QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.Editing);
                            if (site != null) {
                                message = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(123986) + site.v_name + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(21366) + site.v_no + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(124008);
                            } else {
                                message = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(124078) + stateModel.SiteBillIP + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(124104);
                            }
                        } catch {
                            message = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(124178);
                        }
                        MessageBoxHelper.ShowError(message, rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
                    }
                    break;
                }
                // The same handling applies when another station already has the bill in checkout,
                // except the exception fallback message includes the order number.
                if (status == QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.CheckoutBill) {
                    var stateModel = VeltaVia.Modules.ServiceManager.SiteBillManager.GetOrderMonitorModel(order.v_no, QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.CheckoutBill);
                    billInUse = true;
                    string message = "";
                    if (stateModel != null) {
                        try {
                            var site = VeltaVia.Modules.ServiceManager.SiteBillManager.GetClientSite(order.v_no, QuaviNex.ZenrarenMemLocalServiceProxy.EBillStatus.Editing);
                            if (site != null) {
                                message = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(123986) + site.v_name + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(21366) + site.v_no + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(124242);
                            } else {
                                message = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(124308) + stateModel.SiteBillIP + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(124332);
                            }
                        } catch {
                            message = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(124406) + order.v_no + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(124418);
                        }
                        MessageBoxHelper.ShowError(message, rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
                    }
                    break;
                }
            }
            // A bill held elsewhere ends the method here, before any static checkout state is
            // written or the pay view opens.
            if (billInUse) {
                return;
            }

            // Priority order: now-payment first, then a leave order on the main order (clear
            // table), otherwise normal.
            if (nowPayment) {
                VeltaVia.Modules.CheckoutManager.CheckoutManager.checkoutType = VeltaVia.Modules.CheckoutManager.CheckoutType.CheckoutTypeNowPayment;
            } else if (orderData.i_leave_order == 1) {
                VeltaVia.Modules.CheckoutManager.CheckoutManager.checkoutType = VeltaVia.Modules.CheckoutManager.CheckoutType.CheckoutTypeClearTable;
            } else {
                VeltaVia.Modules.CheckoutManager.CheckoutManager.checkoutType = VeltaVia.Modules.CheckoutManager.CheckoutType.CheckoutTypeNormal;
            }

            // Rooms with no value are skipped rather than counted as zero; for example room money
            // of 120, none and 80 sums to 200.
            decimal roomMoney = rooms
                .Where(r => r.f_room_money.HasValue)
                .Sum(r => r.f_room_money.Value);
            decimal serviceMoney = rooms
                .Where(r => r.f_fwf_money.HasValue)
                .Sum(r => r.f_fwf_money.Value);

            // The checkout context is written to static fields before the pay view is created, and
            // it stays there after this method returns.
            VeltaVia.Modules.CheckoutManager.CheckoutManager.roomMoney = roomMoney;
            VeltaVia.Modules.CheckoutManager.CheckoutManager.fwfMoney = serviceMoney;
            ElmeVia.Modules.CheckoutManager.OrderBillManager.CurrentBillsNo = currentRoom.v_dd_no;
            VeltaVia.Modules.CheckoutManager.CheckoutManager.m_billOrderDataList = orders;
            VeltaVia.Modules.CheckoutManager.CheckoutManager.m_OrderDataModel = orderData;
            VeltaVia.Modules.CheckoutManager.CheckoutManager.m_DataRoomTable = currentRoom;
            VeltaVia.Modules.CheckoutManager.CheckoutManager.m_roomInfoList = rooms;
            VeltaVia.Modules.CheckoutManager.CheckoutManager.orderRemark = orderData.v_mark;
            ElmeVia.Modules.CheckoutManager.CommodityManger.CurrentCommodityList = products;

            // The log entry records the current user's name and number together with the main
            // order number.
            string logText = string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(58466),
                VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name,
                VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no,
                currentRoom.v_dd_no);
            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(49236), logText, 0);

            var payView = new VeltaVia.Views.FrontDeskViews.Checkout.UnionPayView();
            payView.Owner = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentWindow;
            payView.Checkout_ProductListUCtrl.SellProductInfoList = new System.Collections.ObjectModel.ObservableCollection<VallaNia.Models.Model.SellProductInfoModel>(products);
            payView.Checkout_ProductListUCtrl.BillNo = currentRoom.v_dd_no;
            payView.m_UnionPayMode = 1;
            // The pay view gets clearBillsUIInfo so it can reset this window's checkout fields and
            // refresh the table list.
            payView.clearMethod = clearBillsUIInfo;
            payView.ShowDialog();
            // ShowDialog blocks until the pay view closes; Activate then brings focus back to this
            // window.
            Activate();
        }

        /// <summary>
        /// Public because it is passed to the pay view as its clear callback; it also clears both
        /// checkout fields and redraws the table list.
        /// </summary>
        public void clearBillsUIInfo() {
            VeltaVia.Modules.DoubleScreenView.DoubleScreenManager.CheckoutStartTime();
            m_checkoutRoom = null;
            m_checkoutLinkedRooms = null;
            UpdateTableInfoListUIControl();
        }

        /// <summary>
        /// Declining the confirmation cancels the close and keeps the window open. Accepting starts
        /// an asynchronous logout with no callback, ignores any exception from it, and ends the
        /// process with exit code 0 without waiting for the logout to finish.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            string question = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(28218), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(31646));
            if (!MessageBoxHelper.ShowConfirm(question, rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122))) {
                e.Cancel = true;
                return;
            }
            try {
                QuaviNex.Core.DataServerHelper.IServer.BeginLogoutServer(VeltaVia.Modules.StaticVariables.PublicVariables.CurrentClientStation, null, null);
            } catch {
            }
            Environment.Exit(0);
        }

        /// <summary>
        /// Shortcut keys are ignored entirely in the foot-tech help pattern.
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentReceptionPattern == VeltaVia.Modules.StaticVariables.PublicVariables.RoomHandPattern.FootTechHelpPattern) {
                return;
            }
            // The key event becomes a shortcut string; an empty result means the key is not a
            // shortcut. The same string is then used for the authority check.
            string shortcut = VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.responseShortcutKey(VeltaVia.Modules.ForegroundManager.ShortCutKeysToolStripManager.DealAllToolStripButtonKeysEvent(e), 0);
            if (string.IsNullOrEmpty(shortcut)) {
                return;
            }
            if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(shortcut)) {
                return;
            }
            // The authorised shortcut goes to the hand-pattern or normal room-status search,
            // depending on the application-wide mode flag.
            if (App.m_isHandPattern) {
                SearchHandRoomStatus(shortcut);
            } else {
                SearchRoomStatus(shortcut);
            }
        }

        /// <summary>
        /// Plain mouse input, with no stylus device, always passes through unchanged.
        /// </summary>
        private void Window_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            if (e.StylusDevice == null) {
                return;
            }
            System.Windows.Point stylusPosition = e.StylusDevice.GetPosition(this);
            System.Windows.Point mousePosition = e.GetPosition(this);
            // For stylus input, a mouse-down whose mouse position differs from the stylus position
            // is marked handled, so only events whose two positions match reach the window's
            // controls.
            if (stylusPosition.X != mousePosition.X || stylusPosition.Y != mousePosition.Y) {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Runs the same logout and exit as Window_Closing but with no confirmation, so a close
        /// that bypasses the closing prompt still logs out.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e) {
            try {
                QuaviNex.Core.DataServerHelper.IServer.BeginLogoutServer(VeltaVia.Modules.StaticVariables.PublicVariables.CurrentClientStation, null, null);
            } catch {
            }
            Environment.Exit(0);
        }

        /// <summary>
        /// Only the Return key counts, and only after the authority check passes; it then runs the
        /// staff-number button handler with null sender and arguments.
        /// </summary>
        private void InputBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if (e.Key != System.Windows.Input.Key.Return) {
                return;
            }
            if (!VeltaVia.Modules.Authority.AuthorityChecker.CheckAuthority(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(21260))) {
                return;
            }
            TzxButtonExStaffNo_Click(null, null);
        }

        /// <summary>
        /// The flag flips on each click. Collapsing hides the bill list, disables the splitter,
        /// sets the column to 0 pixels and saves the hidden state to the device settings.
        /// </summary>
        private void btnToggleNav_Click(object sender, System.Windows.RoutedEventArgs e) {
            if (_isVisibleNav) {
                _isVisibleNav = false;
                SplitterLeftRight.IsEnabled = false;
                gridBillList.Visibility = System.Windows.Visibility.Collapsed;
                btnCollapseNav.Visibility = System.Windows.Visibility.Visible;
                btnVisibleNav.Visibility = System.Windows.Visibility.Collapsed;
                ColumnWidth.Width = new System.Windows.GridLength(0d, System.Windows.GridUnitType.Pixel);
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_room_view_nav_hide, rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3684));
                return;
            }

            _isVisibleNav = true;
            SplitterLeftRight.IsEnabled = true;
            gridBillList.Visibility = System.Windows.Visibility.Visible;
            btnCollapseNav.Visibility = System.Windows.Visibility.Collapsed;
            btnVisibleNav.Visibility = System.Windows.Visibility.Visible;
            // Expanding restores the saved width when it is positive and otherwise falls back to
            // 420 pixels; for example a saved width of 0 gives 420.
            if (WindowBJTWidth > 0) {
                ColumnWidth.Width = new System.Windows.GridLength(WindowBJTWidth, System.Windows.GridUnitType.Pixel);
            } else {
                ColumnWidth.Width = new System.Windows.GridLength(420d, System.Windows.GridUnitType.Pixel);
            }
            ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_room_view_nav_hide, rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3482));
            // While collapsed the bill panels may be out of date, so both are reloaded for the
            // selected room, but only when the list control, its data model and its room are all
            // non-null.
            if (RoomTableListUCtrls != null && RoomTableListUCtrls.RoomDataModel != null && RoomTableListUCtrls.RoomDataModel.Data != null) {
                GarviTro.base_room_Info selectedRoom = RoomTableListUCtrls.RoomDataModel.Data;
                RoomBillsInfoUControls.LoadRoomTabelOrderData(selectedRoom);
                RoomBillListUCtrls.LoadRoomTabelOrderData(selectedRoom);
            }
        }
    }
}

#pragma warning restore 1591
