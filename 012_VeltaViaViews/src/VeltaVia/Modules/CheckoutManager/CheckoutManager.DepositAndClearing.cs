/*
 * Finishes a checkout for the current bill set. saveDepositList moves each settled bill's deposits
 * onto the checkout bill and builds matching negative refund rows. clearHandInfo logs the
 * checkout, then frees rooms, hand cards, technician links, queue entries and cabinet locks, and
 * posts UI refreshes to the dispatcher. clearBillsInfo then wipes the manager's shared
 * per-checkout fields. clearHandInfo reads checkoutType, m_handInfoList and m_roomInfoList, so it
 * only has work to do while these still hold the checkout's data, before clearBillsInfo empties
 * them. The three small classes at the end are refresh hooks that raise events; raising one with
 * no subscriber does nothing.
 */
#define TRACE
using System;
using System.Collections.Generic;
using System.Data.Entity.Validation;
using System.Linq;
using System.Text;
using System.Windows.Automation.Provider;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.ShoeCabinetLock;
using VeltaVia.Modules.SmartCabinetLock;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.Checkout.CheckOutUCtrl;
using ElmeVia.Modules.BellDeviceMsgManager;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.EmployeeManagerMCB;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.RoomManager;
using ElmeVia.Modules.SchedulingManager;

namespace VeltaVia.Modules.CheckoutManager
{
    /// <summary>
    /// 房间模块开单和结账相关业务处理
    /// </summary>
    public partial class CheckoutManager
    {
        /// <summary>
        /// 将相关账单的押金转到结账单，并生成押金退还记录
        /// </summary>
        /// <param name="bill_Order_Data"></param>
        /// <returns></returns>
        private List<bill_deposit_data> saveDepositList(ref bill_order_data bill_Order_Data)
        {
            // In pre-settlement mode no deposit is moved and the method returns null, not an empty
            // list, so callers must handle null in that mode.
            if (checkoutType == CheckoutType.CheckoutTypeNowPayment) return null;
            // depositList receives the new refund rows; depositDDList gathers the existing
            // deposits of every bill in m_billOrderDataList.
            List<bill_deposit_data> depositList = new List<bill_deposit_data>();
            List<bill_deposit_data> depositDDList = new List<bill_deposit_data>();
            if (m_billOrderDataList != null && m_billOrderDataList.Count > 0)
            {
                foreach (bill_order_data oneOd in m_billOrderDataList)
                {
                    // Collects the deposits of each bill being settled. For two bills with three
                    // deposits each, depositDDList holds six rows and six refund rows are built.
                    depositDDList.AddRange(BillsManager.Instance.GetBillDepositModelList(oneOd.v_no));
                }
                if (depositDDList != null && depositDDList.Count > 0)
                {
                    bill_deposit_data depositData = null;
                    foreach (var depositModel in depositDDList)
                    {
                        // Each existing deposit is re-pointed at the checkout bill's v_no and
                        // saved before its refund row is built, so the original deposit and its
                        // refund share one bill number.
                        depositModel.v_dd_no = bill_Order_Data.v_no;
                        BillsManager.Instance.UpdateBillDeposit(depositModel);

                        // A fresh record is built per deposit. It copies the deposit's bill number
                        // and cashier way, then stamps it with the current shift and the current
                        // user.
                        depositData = new bill_deposit_data();
                        depositData.v_dd_no = depositModel.v_dd_no;
                        depositData.i_deposit_payment_type = depositModel.i_deposit_payment_type;
                        depositData.v_cashier_way_no = depositModel.v_cashier_way_no;
                        depositData.v_cashier_way_name = depositModel.v_cashier_way_name;
                        depositData.v_shift_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
                        depositData.i_shift_pk = PublicVariables.CurrentShiftModel.pk;
                        depositData.v_operater = PublicVariables.CurrentUser.v_name;
                        depositData.i_operater_pk = PublicVariables.CurrentUser.pk;
                        // Every generated row gets type 1 and the current time.
                        depositData.i_type = 1;
                        depositData.t_create_time = DateTime.Now;

                        // The amount is negated. A deposit of 200 yields a row of -200, so the
                        // deposit and its refund net to zero on the checkout bill.
                        depositData.f_deposit_money = -depositModel.f_deposit_money;
                        // The payment type copied a few lines up is overwritten with 0 on the
                        // refund row, while the cashier way fields keep the original deposit's
                        // values.
                        depositData.i_deposit_payment_type = 0;
                        depositList.Add(depositData);
                    }
                }
            }
            // The refund rows are only built here, not saved. The list is empty when there are no
            // bills or no deposits.
            return depositList;
        }
        /// <summary>
        /// 清除相关对象信息
        /// </summary>
        public void clearBillsInfo()
        {
            // Resets the per-checkout state so the next bill starts clean. The list fields are
            // emptied in place with Clear rather than replaced, so they must already be non-null,
            // and any code holding the same list references sees them emptied.
            orderRemark = "";
            remark = "";
            m_OrderDataModel = null;
            m_DataHandInfo = null;
            m_DataRoomTable = null;
            m_handGroupNO = null;
            // Member checkout data is reset by the MemberManager singleton, not by this class.
            MemberManager.MemberManager.Instance.clearMemberCheckoutInfo();

            // The current bill number and commodity list live in static members of other managers,
            // so clearing them affects every reader of those statics.
            OrderBillManager.CurrentBillsNo = null;

            CommodityManger.CurrentCommodityList = null;
            m_handInfoList.Clear();
            m_billOrderDataList.Clear();
            m_roomInfoList.Clear();
            SiteBillManager.DeleteServerBill();
            checkOutPaymentWayList.Clear();
          
            // All the running money totals (discounts, gifts, rounding, room, service, technician
            // and coupon amounts) are zeroed together. Any total left over here would carry into
            // the next checkout's figures.
            memberConsumeMoney = 0;
            m_strRestaurantNumber = null;
            tableNo = null;
            tableName = null;
            handworkNo = null;
            needPay = 0;
            dishesCount = 0;
            youhuiMoney = 0;
            zhekouMoney = 0;
            zengsongMoney = 0;
            molingMoney = 0;
            xiaoFeiMoney = 0;
            inputMoney = 0;
            lastMoney = 0;
            djqYHMoney = 0;
            djqYHInfo = "";
            cyDxcMoney = 0.0M;
            dxcMoney = 0.0M;
            qcfMoney = 0.0M;
            roomMoney = 0.0M;
            cyJmKtRoomMoney = 0.0M;
            fwfMoney = 0.0M;
            handMoney = 0.0M;
            roomKtMoney = 0.0M;
            roomJmKtMoney = 0.0M;
            f_room_zhekou_money = 0;
            m_guestRoomMoney = 0;
            m_guestRoomYouHuiMoney = 0;
            m_yhjYouHuiTimeMoney = 0;
            // Putting checkoutType back to Normal means the next saveDepositList and clearHandInfo
            // calls take the full checkout path unless the type is set again.
            checkoutType = CheckoutType.CheckoutTypeNormal;
            m_peiLianMoney = 0;
            m_peiLianYouHuiMoney = 0;
            m_peiLianYingShouMoney = 0;
            checkoutRoomMoney = 0;
            checkoutFwfMoney = 0;
            jfgzjrjfMoney = 0;
            jfgzbjrjfMoney = 0;

            timeNotsupportMemZSPayMoney = 0;
            timeNotsupportMemPayMoney = 0;

            // The return-bill flag and the previous bill number are reset, so a following checkout
            // is not treated as a bill return.
            isReturnBills = false;
            returnBeforeBillNo = null;
            remark = null;

            isSend = false;
            m_empTimeRulesInfoList.Clear();
            m_equipmentInfoList.Clear();
            // The customer display is cleared last, after all fields are reset. Any exception from
            // the device is swallowed, so a display failure cannot abort the reset.
            try
            {
                OutsideDevice.CustomerDisplay.SetCustomerDisplay(OutsideDevice.CustomerDispiayType.Clear, "￥0.00");
            }
            catch { }
        }

        /// <summary>
        /// 结账后“是否注销房卡”开关的取值（1 为结账时注销房卡、关灯）
        /// </summary>
        private int m_settleCancelCardEnabled;

        /// <summary>
        /// 写结账的系统日志
        /// </summary>
        private void SendCheckoutSystemLog(string msgContent)
        {
            // All checkout log entries share one category key, EncryptedStrings.Get(33584).
            // clearHandInfo also passes that same key directly when it logs.
            SystemLogger.InsertLoggerToSystem(EncryptedStrings.Get(33584), msgContent);
        }

        /// <summary>
        /// 房台结账 信息处理 或 多台结账信息处理。
        /// 还台操作
        /// </summary>
        /// <param name="billCheckOutInfo"></param>
        private void clearHandInfo(bill_checkout_info billCheckOutInfo)
        {
            ///结账打卡信息
            PublicDelegate.ReadSmartLockCompletedEvent = null;

            List<base_hand_info> handList = m_handInfoList.ToList();
            bill_order_data orderModel = BillsManager.Instance.GetBillOrderDataModel(billCheckOutInfo.v_bills_no);
            string msgContent = "";
            // Builds the opening log text for the checkout type. A type not listed leaves
            // msgContent empty. f_actual_income_money must have a value, and in pre-settlement
            // mode f_receivable_money must as well, because .Value is read.
            switch (checkoutType)
            {
                case CheckoutType.CheckoutTypeNowPayment:
                    msgContent = string.Format(EncryptedStrings.Get(491928), PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no,
                        billCheckOutInfo.f_receivable_money.Value,
                        billCheckOutInfo.f_actual_income_money.Value);
                    break;
                case CheckoutType.CheckoutTypeClearTable:
                    msgContent = string.Format(EncryptedStrings.Get(491998), PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no,
                        billCheckOutInfo.v_bills_no,
                        billCheckOutInfo.f_actual_income_money.Value.ToString(EncryptedStrings.Get(23226)));
                    break;
                case CheckoutType.CheckoutTypeNormal:
                    msgContent = string.Format(EncryptedStrings.Get(492064), PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no,
                        billCheckOutInfo.v_bills_no,
                        billCheckOutInfo.f_actual_income_money.Value.ToString(EncryptedStrings.Get(23226)));
                    break;
            }

            // A pre-settlement only writes its log and returns, so no room, hand card, lock or
            // technician link is released.
            if (checkoutType == CheckoutType.CheckoutTypeNowPayment)
            {
                SendCheckoutSystemLog(msgContent);
                return;//预结直接返回单
            }
            else
            {
                string empNoListMsg = "";

                base_hand_info homewordkerModel = null;
                // The first hand card in the list becomes homewordkerModel. Its number and name go
                // into handMsg, which is added to every hand's log line. With two hands, two lines
                // are appended and both name the first hand. This branch also guarantees
                // homewordkerModel is set before the hand loop below uses it.
                if (m_handInfoList != null && m_handInfoList.Count > 0)
                {
                    homewordkerModel = m_handInfoList.FirstOrDefault();
                    empNoListMsg = homewordkerModel.v_no;
                    string handMsg = EncryptedStrings.Get(492130) + homewordkerModel.v_no + EncryptedStrings.Get(57622) + homewordkerModel.v_name + EncryptedStrings.Get(492150);
                    foreach (base_hand_info empModel in m_handInfoList)
                    {
                        msgContent = msgContent + string.Format(EncryptedStrings.Get(492160), empModel.v_no,
                            empModel.v_name,
                            empModel.v_dd_no,
                            handMsg + EncryptedStrings.Get(492208));
                    }
                }
                // Writes the bill and hand lines to the log, then restarts msgContent with a new
                // header for the room lines that follow.
                SystemLogger.InsertLoggerToSystem(EncryptedStrings.Get(33584), msgContent);
                msgContent = string.Format(EncryptedStrings.Get(492214), PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);

                ////开关是否打开，然后去取当前灯值里面的值
                m_settleCancelCardEnabled = DataExtensions.ConvertStringToInt(GuestRoomParameterSetting.GetSystemParameterSettingForKey(GuestRoomParameterSetting.i_enabled_settle_accounts_cancel_card));
                // With no hand cards this is a room-only checkout. Each room in m_roomInfoList is
                // released and the method returns early, so the hand and cabinet lock logic below
                // never runs.
                if (m_handInfoList == null || m_handInfoList.Count == 0)
                {
                    List<string> ddNos = new List<string>();
                    foreach (var item in m_roomInfoList)
                    {
                        // Each room's bill number is collected for the technician time-rule check
                        // after the loop.
                        ddNos.Add(item.v_dd_no);
                        // When a room has i_op_status 1, the rooms that getCzzlLBListByGLNo
                        // returns for its number get their op type and status reset to 0 and
                        // v_gl_no cleared, which unlinks them. Each one also gets the card/lamp
                        // operation when that is enabled.
                        if (item.i_op_status == 1)
                        {
                            List<base_room_Info> cxList = RoomInfoManager.Instance.getCzzlLBListByGLNo(item.v_no);
                            if (cxList != null && cxList.Count > 0)
                            {
                                foreach (var modelItem in cxList)
                                {
                                    modelItem.i_op_type = 0;
                                    modelItem.i_op_status = 0;
                                    modelItem.v_gl_no = null;
                                    RoomInfoManager.Instance.UpdateRoomInfo(modelItem);

                                    if (m_settleCancelCardEnabled == 1) MyCardLampLockOperation(modelItem);
                                }
                            }
                        }

                        if (m_settleCancelCardEnabled == 1) MyCardLampLockOperation(item);

                        msgContent = msgContent + string.Format(EncryptedStrings.Get(492242), item.v_no,
                            item.v_name,
                            item.v_dd_no);
                        // Per room, removes employee links to the bill, runs
                        // editEmpPrestoreItemsList, re-initialises the table with an empty bill
                        // number and deletes the bill's prestore items.
                        SchedulingWorkManager.DelEmpNoBillNo(item.v_dd_no);
                        editEmpPrestoreItemsList(item.v_dd_no);
                        TableInfoManager.InitTableInfo(item,
                            PublicVariables.CurrentUser,
                            PublicVariables.CurrentShiftModel.pk,
                            "");

                        BillsManager.Instance.DeletePrestoreItem(item.v_dd_no);

                        // Hand cards still pointing at this room through i_guest_room_pk are set
                        // to 0, so they no longer reference a room that has been cleared.
                        List<base_hand_info> cxHandList = HandManager.Instance.GetGuestRoomPkHandInfoModelList(item.pk);
                        if(cxHandList!=null&& cxHandList.Count>0)
                        {
                            foreach (base_hand_info cheHand in cxHandList)
                            {
                                cheHand.i_guest_room_pk = 0;
                                HandManager.Instance.UpdateHand(cheHand);
                            }
                        }

                        // The main screen is told about each released room by its pk.
                        BellMessageManager.Instance.SendMainScreenInfo(item.pk);
                    }
                    SystemLogger.InsertLoggerToSystem(EncryptedStrings.Get(33584), msgContent);
                    // Each time rule on the settled bills is looked up among the rules of bills
                    // still open. A rule matches when it has the same v_time_dot and an
                    // i_time_second no more than 300 away. For a settled rule at 1000, an open
                    // rule at 1250 matches (250) and one at 1400 does not (400).
                    List<bill_order_emp_time_rules> timeRuleList = BillOrderEmpTimeRuleManager.Instance.GetBillOrderEmpTimeRuleList(ddNos);
                    if (timeRuleList != null && timeRuleList.Count > 0)
                    {
                        List<string> billNos = new List<string>();
                        // billNos is filled through the out parameter and used to fetch the time
                        // rules of the still-open bills.
                        List<bill_order_data> orderModelList = BillsManager.Instance.GetBillCurrentDataModelList(out billNos);
                        List<bill_order_emp_time_rules> currTimeRuleList = BillOrderEmpTimeRuleManager.Instance.GetNoCheckBillOrderEmpStopStatusTimeRules(billNos);
                        foreach (bill_order_emp_time_rules ruleOfEmp in timeRuleList)
                        {
                            var matchItem = currTimeRuleList.FirstOrDefault(m => m.v_time_dot == ruleOfEmp.v_time_dot
                                 && (m.i_time_second - ruleOfEmp.i_time_second).Duration() <= 300);
                            // A technician whose rule has no open match is released. The type is
                            // set to 0, the spring bill number is cleared and the change is
                            // logged, but only if the employee exists and has no prestore item
                            // key. i_emp_pk must have a value.
                            if (matchItem == null)
                            {
                                emp_staff_info empInfo = EmployeeManager.Instance.GetEmployeeInfoModel(ruleOfEmp.i_emp_pk.Value);
                                if (empInfo != null && string.IsNullOrEmpty(empInfo.v_prestore_item_key))
                                {
                                    empInfo.i_type = 0;
                                    EmployeeManager.Instance.UpdateEmployeeSprringDdNO(empInfo.pk, "", empInfo.i_type.Value);
                                    EmpMcbManager.EmpSystemLoggerMessage(empInfo, null, EncryptedStrings.Get(492284));
                                }
                            }
                        }
                    }

                    // BeginInvoke queues the refresh on the WPF UI thread and returns at once, so
                    // the refresh runs after this method has returned.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ///修复多台结账的时间点技师坐下刷新不及时的情况
                        GuestRoomViewModel.Instance.RefreshEmpRoomList();
                    }));
                    return;
                }

                base_room_Info roomModel = null;
                StringBuilder empList = new StringBuilder();

                decimal smartLockTime = 0.0M;
                // Reports whether the smart cabinet lock is enabled and gives back its time
                // through smartLockTime.
                bool isSmartCleringLock = SmartCabinetLockManagment.HasEnableSmartLock(out smartLockTime);

                ///智能柜锁与NO锁相同的单
                List<string> noBillNoList = new List<string>();
                // noBillNoList and noBillNoHandInfo collect the hand cards whose cabinet key was
                // not cleared during this checkout.
                List<base_hand_info> noBillNoHandInfo = new List<base_hand_info>();

                // The hand count is taken before the loop. Only a checkout of exactly one hand
                // clears the cabinet code locally below.
                int totolNums = m_handInfoList.Count;
                foreach (base_hand_info model in m_handInfoList)
                {
                    int roomPkValue = 0;
                    // A room is released only when this hand is the only one on it and the room
                    // status is neither 0 nor 4. If two hands share a room, the room stays
                    // occupied until the last one checks out.
                    List<base_hand_info> roomHandInfoList = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetRoomPkHandInfoModelList(model.i_room_pk.Value);
                    if (roomHandInfoList != null && roomHandInfoList.Count == 1)
                    {
                        roomModel = GarviTro.BLL.BaseDataManagement.RoomInfoManager.Instance.GetRoomInfoModel(model.i_room_pk.Value);
                        if (roomModel != null && (roomModel.i_status != 0 && roomModel.i_status != 4))
                        {
                            roomPkValue = roomModel.pk;
                            if (roomModel.i_op_status == 1)
                            {
                                List<base_room_Info> cxList = RoomInfoManager.Instance.getCzzlLBListByGLNo(roomModel.v_no);
                                if (cxList != null && cxList.Count > 0)
                                {
                                    foreach (var modelItem in cxList)
                                    {
                                        modelItem.i_op_status = 0;
                                        modelItem.v_gl_no = null;
                                        RoomInfoManager.Instance.UpdateRoomInfo(modelItem);
                                    }
                                }
                            }

                            SchedulingWorkManager.DelEmpNoBillNo(model.v_dd_no);
                            editEmpPrestoreItemsList(model.v_dd_no);
                            // The table is re-initialised with the bill number for every hand
                            // except the first one's bill.
                            if (homewordkerModel.v_dd_no != model.v_dd_no)
                            {
                                TableInfoManager.InitTableInfo(roomModel,
                                                               PublicVariables.CurrentUser,
                                                               PublicVariables.CurrentShiftModel.pk,
                                                               model.v_dd_no);
                            }
                        }
                    }
                    // These cleanup calls run for every hand, whether or not the room branch above
                    // ran.
                    SchedulingWorkManager.DelEmpNoBillNo(model.v_dd_no);
                    editEmpPrestoreItemsList(model.v_dd_no);

                    ///删除排号
                    List<base_hand_line_up> bathLineHandList = GarviTro.BLL.BathCenterLineUpManagement.BathCenterLineUpManager.Instance.GetBathCenterLineUpList(model.pk);
                    // Every queue entry belonging to this hand card is deleted by its pk.
                    if (bathLineHandList != null && bathLineHandList.Count > 0)
                    {
                        foreach (var oneItem in bathLineHandList)
                        {
                            GarviTro.BLL.BathCenterLineUpManagement.BathCenterLineUpManager.Instance.DeleteBathCenterLineUp(oneItem.pk);
                        }
                    }

                    BillsManager.Instance.DeletePrestoreItem(model.v_dd_no);

                    // Cabinet clearing is attempted only when the smart lock is enabled and the
                    // hand has both a lock number and a lock card number.
                    if (isSmartCleringLock && !string.IsNullOrEmpty(model.v_cabinet_lock_isn) && !string.IsNullOrEmpty(model.v_cabinet_lock_card_isn))
                    {
                        ///智能柜锁清除柜钥匙成功
                        ///智能锁柜清除前面后天购买的技师卡牌后可能需要开启加钟的柜钥匙
                        PublicVariables.IsSmartCleringLock = true;
                        // With exactly one hand in the checkout, the locally held cabinet code
                        // belongs to this hand, so it is cleared and read here.
                        if (totolNums == 1)
                        {
                            ///只有一个单在结账，那么当前本地的唯一码，则是最后结账单的柜钥匙柜码
                            string cabCode = SmartCabinetLockManagment.ClearCabinetLockCode();
                            //当时二代云柜的时候。柜锁的二维码应该跟鞋盒是一样的
                            if (SmartCabinetLockManagment.CurrentCabinetLockType == CabinetLockType.RF009ProLock
                                || SmartCabinetLockManagment.CurrentCabinetLockType == CabinetLockType.RF008QRLock || SmartCabinetLockManagment.CurrentCabinetLockType == CabinetLockType.RF003QRLock)
                            {
                                // For the QR lock types, the take-shoe code is stored under the
                                // hand number, replacing any existing entry. It is stored even
                                // when empty, unlike the other lock types below, which store only
                                // a non-empty code.
                                string handNo = model.v_no;
                                string keyCode = SmartCabinetLockManagment.GetTakeShoeCode(handNo);
                                if (!PublicVariables.DicHandShoeQRcode.ContainsKey(handNo))
                                    PublicVariables.DicHandShoeQRcode.Add(handNo, keyCode);
                                else
                                    PublicVariables.DicHandShoeQRcode[handNo] = keyCode;
                            }
                            else if (SmartCabinetLockManagment.CurrentCabinetLockType == CabinetLockType.RF009Lock
                                     || SmartCabinetLockManagment.CurrentCabinetLockType == CabinetLockType.RF008Lock
                                     || SmartCabinetLockManagment.CurrentCabinetLockType == CabinetLockType.RF008Lock_JY
                                     || SmartCabinetLockManagment.CurrentCabinetLockType == CabinetLockType.RF008Lock_WINER
                                     || SmartCabinetLockManagment.CurrentCabinetLockType == CabinetLockType.RF003Lock || SmartCabinetLockManagment.CurrentCabinetLockType == CabinetLockType.T57YALock)
                            {
                                #region 一代云柜鞋盒二维码结账

                                string handNo = model.v_no;
                                string handCode = SmartCabinetLockManagment.GetTakeShoeCode(handNo);
                                if (!string.IsNullOrEmpty(handCode))
                                {
                                    if (!PublicVariables.DicHandShoeQRcode.ContainsKey(handNo)) PublicVariables.DicHandShoeQRcode.Add(handNo, handCode);
                                    else PublicVariables.DicHandShoeQRcode[handNo] = handCode;
                                }

                                #endregion 一代云柜鞋盒二维码结账
                            }

                            // An empty code, or one equal to the stored sentinel string, counts as
                            // a failed clear. The hand is recorded in the lists and the message
                            // and the failure is logged, while IsSmartCleringLock stays true. On
                            // success the code is kept as LastLockUniqueCode, the hand model's
                            // card number is blanked and the flag goes back to false.
                            if (string.IsNullOrEmpty(cabCode) || cabCode == EncryptedStrings.Get(102404))
                            {
                                noBillNoList.Add(model.v_no);
                                noBillNoHandInfo.Add(model);
                                empList.Append(EncryptedStrings.Get(16204) + model.v_no + EncryptedStrings.Get(95324));
                                SystemLogger.InsertLoggerToSystem(EncryptedStrings.Get(33584), EncryptedStrings.Get(95348) + model.v_no + EncryptedStrings.Get(95360));
                            }
                            else
                            {
                                PublicVariables.LastLockUniqueCode = cabCode;
                                model.v_cabinet_lock_card_isn = "";
                                SystemLogger.InsertLoggerToSystem(EncryptedStrings.Get(33584), EncryptedStrings.Get(16204) +
                                    model.v_no + EncryptedStrings.Get(492312));
                                PublicVariables.IsSmartCleringLock = false;
                            }
                        }
                        else
                        {
                            // With several hands the cabinet is not cleared here. Each such hand
                            // is queued in the lists unless the close-clear-lock-view setting
                            // equals a particular stored value.
                            string closeClearLockViewValue = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_Close_Clear_Lock_View);
                            if (closeClearLockViewValue != EncryptedStrings.Get(3684))
                            {
                                noBillNoList.Add(model.v_no);
                                noBillNoHandInfo.Add(model);
                            }
                        }
                    }

                    ///操作需要用到手牌信息所以放到最后删除
                    HandInfoManager.Instance.emptyHandInfo(model);
                    ///清除云柜的座位分配
                    ShoeCabinetLockManagment.ClearOnlineShoeLock(model.v_no);

                    ///发送清台的信息到大屏幕
                    if (roomPkValue != 0)
                        BellMessageManager.Instance.SendMainScreenInfo(roomPkValue);
                }

                // Two separate dispatcher posts are queued; they run on the UI thread in the order
                // posted, after this method returns.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ///修复多台结账的时间点技师坐下刷新不及时的情况
                    GuestRoomViewModel.Instance.RefreshEmpRoomList();
                }));
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ///刷新对应的桌台信息
                    GuestRoomViewModel.Instance.SearchGuestRoom("");
                    GuestRoomViewModel.Instance.RefreshCurrentDeskStatistics();
                    GuestRoomViewModel.Instance.RefreshFacilities();

                    OutSideDeviceViewModel.RefreshBasicShoeCabinet();
                }));
            }
        }

        /// <summary>
        /// Returns early when the room is null or when both door lock codes are empty, because
        /// &amp;&amp; binds tighter than ||. One non-empty code is enough to continue. The refresh
        /// is then posted to the UI thread.
        /// </summary>
        private void MyCardLampLockOperation(base_room_Info roomModel)
        {
            if (roomModel == null || string.IsNullOrEmpty(roomModel.v_door_lock_floor_code) && string.IsNullOrEmpty(roomModel.v_door_lock_room_no_code)) return;

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                currentLockOperationHandler.Instance.RefreshUIListForClearRoom(roomModel);
            }));
        }
    }

    /// <summary>
    /// 客房主界面的刷新入口：结账清台后 CheckoutManager 在界面线程上调用，打开着的客房界面把各自的刷新挂在对应的事件上
    /// （没有挂接的界面由其定时刷新更新）。
    /// </summary>
    public class GuestRoomViewModel
    {
        /// <summary>
        /// An eagerly created single instance shared by the checkout code and any subscribing
        /// views.
        /// </summary>
        private static readonly GuestRoomViewModel instance = new GuestRoomViewModel();

        public static GuestRoomViewModel Instance
        {
            get { return instance; }
        }

        /// <summary>刷新房间中的员工（技师）列表</summary>
        public event Action EmpRoomListRefresh;
        /// <summary>按关键字重新查询客房列表（空串为全部）</summary>
        public event Action<string> GuestRoomSearch;
        /// <summary>刷新当前房台的状态统计</summary>
        public event Action DeskStatisticsRefresh;
        /// <summary>刷新房间设施</summary>
        public event Action FacilitiesRefresh;

        /// <summary>
        /// ?.Invoke does nothing when nothing is subscribed. Handlers run synchronously on the
        /// calling thread, which is the UI thread when called through the dispatcher posts above.
        /// </summary>
        public void RefreshEmpRoomList()
        {
            EmpRoomListRefresh?.Invoke();
        }

        /// <summary>
        /// An empty keyword is passed through unchanged to the subscribers.
        /// </summary>
        public void SearchGuestRoom(string keyword)
        {
            GuestRoomSearch?.Invoke(keyword);
        }

        public void RefreshCurrentDeskStatistics()
        {
            DeskStatisticsRefresh?.Invoke();
        }

        public void RefreshFacilities()
        {
            FacilitiesRefresh?.Invoke();
        }
    }

    /// <summary>
    /// 外部设备界面的刷新入口：结账释放鞋柜后刷新鞋柜显示（打开着的鞋柜界面挂接）
    /// </summary>
    public static class OutSideDeviceViewModel
    {
        /// <summary>刷新基础鞋柜列表</summary>
        public static event Action BasicShoeCabinetRefresh;

        /// <summary>
        /// Static event, so subscribers stay attached until they unsubscribe. Raising it with none
        /// attached does nothing.
        /// </summary>
        public static void RefreshBasicShoeCabinet()
        {
            BasicShoeCabinetRefresh?.Invoke();
        }
    }

    /// <summary>
    /// 门锁（房卡取电）操作界面的刷新入口：结账注销房卡后，打开着的门锁操作界面把清台的房间从列表中更新
    /// </summary>
    public class currentLockOperationHandler
    {
        /// <summary>
        /// An eagerly created single instance used by MyCardLampLockOperation.
        /// </summary>
        private static readonly currentLockOperationHandler instance = new currentLockOperationHandler();

        public static currentLockOperationHandler Instance
        {
            get { return instance; }
        }

        /// <summary>清台房间的刷新处理</summary>
        public event Action<base_room_Info> ClearRoomRefresh;

        /// <summary>
        /// Passes the released room to each subscriber synchronously on the calling thread.
        /// </summary>
        public void RefreshUIListForClearRoom(base_room_Info roomModel)
        {
            ClearRoomRefresh?.Invoke(roomModel);
        }
    }
}
