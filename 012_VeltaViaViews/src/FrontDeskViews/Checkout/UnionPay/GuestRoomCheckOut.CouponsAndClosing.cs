/*
 * Handles the room checkout window's coupon and closing work: it merges checked service items into
 * the product list, moves in-use sub-bills onto their rooms, applies verified coupons against the
 * unpaid balance, revokes a coupon, and switches the window into merged multi-room checkout.
 * m_isMergedRoomCheckout picks the data source. When it is true, the window-wide
 * SellProductInfoList and RoomInfoList are used; when false, the lists come from SelectRoomInfo.
 * The static lists on CheckoutManager and m_CheckoutMoneyInfo are shared by every method here.
 * allCheckboxConfig fills CheckoutManager.m_billOrderDataList, which FmChaoJiQYZ then reads to
 * find coupon records. Each coupon goes through ExecuterSpecialCoupons and AddCouponPaymentWay,
 * after which the balance display is redrawn.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using FenteTia.Controls;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.VersionManager;
using BribeRo;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.DiscountManager;
using ElmeVia.Modules.HandManagers;
using ElmeVia.Modules.MemberManager;
using ElmeVia.Modules.ThirdParty;
using ElmeVia.Modules.WebManager;
using ElmeVia.Models.Model;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;

namespace VeltaVia.Views.FrontDeskViews.Checkout.UnionPay
{
    /// <summary>
    /// 房间结账窗体
    /// </summary>
    public partial class GuestRoomCheckOut
    {
        /// <summary>
        /// 重写Window的关闭，关闭的时候将已付款的数据都清除掉
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The bill data held by CheckoutManager is cleared only when m_parentRefreshesOnClose
            // is false; when it is true, closing the window leaves that data in place.
            if (!m_parentRefreshesOnClose)
            {
                CheckoutManager.Instance().clearBillsInfo();
            }
        }

        private void Window_Color_Close()
        {
        }

        /// <summary>
        /// 查询结果返回
        /// </summary>
        /// <param name="paramList"></param>
        private void findVIPCardInfo(List<ListHandModel> paramList)
        {
            // A null or empty result returns at once and changes no list.
            if (paramList == null || paramList.Count == 0) return;
            bool isService = false;
            #region 将参数转化为bill_prestore_item集合

            // The current items are projected into a new list, so adding or removing here does not
            // touch the collection shown on screen until the lists are rebuilt below.
            List<bill_prestore_item> paramItemList = getCurrentSellProductList().Select(x => x.PrestoreItem).ToList();

            bill_prestore_item bill_Prestore_Item = null;
            foreach (ListHandModel item in paramList)
            {
                foreach (SellProductInfoModel sellInfoModel in item.sellProductInfoModelList)
                {
                    // Only checked items count; isService records that at least one was checked,
                    // and without one nothing below is rebuilt.
                    if (!sellInfoModel.IsChecked)
                        continue;
                    isService = true;

                    paramItemList.Add(sellInfoModel.PrestoreItem);
                    // For each key, the first item whose v_key matches is removed and re-added at
                    // the end, with its type set to itemTypeZTJLChinese, its total set to zero and
                    // its v_relevance_key linked to the checked item's v_dishes_key. For example,
                    // [A, B, C] with a key matching B becomes [A, C, B] with B's total at 0.
                    foreach (string nowkey in sellInfoModel.KeyList)
                    {
                        bill_Prestore_Item = paramItemList.FirstOrDefault(o => o.v_key == nowkey);
                        if (bill_Prestore_Item != null)
                        {
                            paramItemList.Remove(bill_Prestore_Item);
                            bill_Prestore_Item.i_item_list_type = PublicVariables.itemTypeZTJLChinese;
                            bill_Prestore_Item.f_total_money = decimal.Zero;
                            bill_Prestore_Item.v_relevance_key = sellInfoModel.PrestoreItem.v_dishes_key;
                            paramItemList.Add(bill_Prestore_Item);
                        }
                    }


                }

            }

            #endregion

            if (isService)
            {
                // In merged mode each room gets only the loaded items whose v_relevance_key equals
                // that room's order v_no, while the window-wide commodity list holds all of them.
                if (m_isMergedRoomCheckout)
                {
                    CommodityManger.CurrentCommodityList =
                        CheckoutManager.loadCheckOutItem(paramItemList);
                    foreach (RoomInforClass _roomInfo in RoomInfoList)
                    {
                        _roomInfo.SellProductInfoModelList =
                            new ObservableCollection<SellProductInfoModel>(CheckoutManager.loadCheckOutItem(
                                paramItemList.Where(o => o.v_relevance_key == _roomInfo.OrderData.v_no).ToList()));
                    }
                }
                else
                {
                    // In single-room mode the selected room's list becomes a copy of the loaded
                    // commodity list.
                    CommodityManger.CurrentCommodityList =
                        CheckoutManager.loadCheckOutItem(paramItemList);
                    SelectRoomInfo.SellProductInfoModelList =
                        new ObservableCollection<SellProductInfoModel>(CommodityManger.CurrentCommodityList);

                    CheckoutManager.loadCheckOutItem(paramItemList);
                }
                // A null commodity list yields an empty SellProductInfoList rather than null.
                if (CommodityManger.CurrentCommodityList != null)
                {
                    this.SellProductInfoList = new ObservableCollection<SellProductInfoModel>(
                        CommodityManger.CurrentCommodityList);
                }
                else
                {
                    this.SellProductInfoList = new ObservableCollection<SellProductInfoModel>();
                }
            }
        }

        #region 交接

        /// <summary>
        /// 获取当前的商品集合
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<SellProductInfoModel> getCurrentSellProductList()
        {
            ObservableCollection<SellProductInfoModel> sellProductInfoModelList = null;
            // Returns the same collection object, not a copy: the selected room's list in
            // single-room mode, or the window-wide list in merged mode.
            if (m_isMergedRoomCheckout == false)
            {
                sellProductInfoModelList = SelectRoomInfo.SellProductInfoModelList;
            }
            else
            {
                sellProductInfoModelList = SellProductInfoList;
            }
            return sellProductInfoModelList;
        }

        /// <summary>
        /// 获取当前结账的房间的集合
        /// </summary>
        /// <returns></returns>
        private List<base_room_Info> getCurrentBaseRoomInfoModelList()
        {
            List<base_room_Info> baseRoomInfoModelList = new List<base_room_Info>();
            // In single-room mode this also sets CheckoutManager.m_DataRoomTable to the selected
            // room as a side effect; merged mode collects each room's model in RoomInfoList order.
            if (m_isMergedRoomCheckout == false)
            {
                CheckoutManager.m_DataRoomTable = SelectRoomInfo.RoomInfoModel;
                baseRoomInfoModelList.Add(CheckoutManager.m_DataRoomTable);
            }
            else
            {
                foreach (RoomInforClass roomInfoItem in RoomInfoList)
                {
                    baseRoomInfoModelList.Add(roomInfoItem.RoomInfoModel);
                }
            }
            return baseRoomInfoModelList;
        }

        #endregion

        /// <summary>
        /// 查询未签单的单据
        /// </summary>
        private void noopenBillInfo()
        {
            // A zero autoTransferGuestRoom turns the whole transfer off.
            if (autoTransferGuestRoom == 0)
                return;

            List<base_hand_info> handInfoIfGusetRoom = new List<base_hand_info>();
            List<bill_prestore_item> billPrestoreIfList = null;
            foreach (RoomInforClass infoClass in RoomInfoList)
            {
                handInfoIfGusetRoom = HandManager.Instance.GetGuestRoomPkHandInfoModelList(infoClass.RoomInfoModel.pk);
                if (handInfoIfGusetRoom == null || handInfoIfGusetRoom.Count == 0)
                    continue;
                // Only sub-bills in HandStatusShiYong status are considered for transfer.
                handInfoIfGusetRoom =
                    handInfoIfGusetRoom.Where(o =>
                        o.i_status == (int)GarviTro.BLL.BaseDataManagement.HandStatus.HandStatusShiYong).ToList();
                if (handInfoIfGusetRoom == null || handInfoIfGusetRoom.Count == 0)
                    continue;
                foreach (base_hand_info item in handInfoIfGusetRoom)
                {
                    // A sub-bill is skipped if its order is not found, if the order's deposit is
                    // above zero, or if IsDishesYqjlList is true for its order number.
                    bill_order_data tempBill = BillsManager.Instance.GetBillOrderDataModel(item.v_dd_no);
                    if (tempBill == null) continue;
                    if (tempBill.f_deposit_money > 0) continue;
                    if (ThirdPartyCouponVerification.IsDishesYqjlList(item.v_dd_no))
                        continue;
                    StringBuilder strLog = new StringBuilder();
                    strLog.Append("满房，单个房间插入单笔，到固定房间对应的房台上" + Environment.NewLine);
                    strLog.Append("用户：" + PublicVariables.CurrentUser.v_name + "  工号：" +
                                  PublicVariables.CurrentUser.v_no + Environment.NewLine);
                    strLog.Append("单笔单号：" + item.v_no + "  ");
                    // f_dd_money is read with GetValueOrDefault, so a null amount on the sub-bill or
                    // the room is logged as zero.
                    strLog.Append("金额：" + item.f_dd_money.GetValueOrDefault().ToString() + "  单笔订单号：" +
                                  item.v_dd_no + Environment.NewLine);
                    strLog.Append("房台单号：" + infoClass.RoomInfoModel.v_no + "  ");
                    // The logged total is the room amount plus the sub-bill amount; for example
                    // 120 and 30 are logged as 150.
                    strLog.Append("金额：" +
                                  infoClass.RoomInfoModel.f_dd_money.GetValueOrDefault().ToString() + "  房台订单号:" +
                                  infoClass.RoomInfoModel.v_dd_no + "  总单量：" +
                                  (infoClass.RoomInfoModel.f_dd_money.GetValueOrDefault() + item.f_dd_money.GetValueOrDefault()).ToString());
                    billPrestoreIfList =
                        HandInfoManager.Instance.guestTransferAccountsHand(item, infoClass.RoomInfoModel,
                            false);
                    // The log is written after the transfer call whether or not that call returned
                    // items.
                    SystemLogger.InsertLoggerToSystem("团购券座号信息", strLog.ToString(), 0);
                    // Prestore items returned by the transfer are loaded into product models and
                    // appended to that room's list, so they show up under the room.
                    if (billPrestoreIfList != null && billPrestoreIfList.Count() > 0)
                    {
                        List<SellProductInfoModel> sellOrderList =
                            CheckoutManager.loadCheckOutItem(billPrestoreIfList);
                        if (sellOrderList != null && sellOrderList.Count > 0)
                        {
                            foreach (SellProductInfoModel model in sellOrderList)
                            {
                                infoClass.SellProductInfoModelList.Add(model);
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 满房超级券计算前，强制验证超级券
        /// </summary>
        private void FmChaoJiQYZ()
        {
            // Nothing is applied when there are no orders or when the checkout type is
            // CheckoutTypeNowPayment.
            if (CheckoutManager.m_billOrderDataList == null || CheckoutManager.m_billOrderDataList.Count == 0 ||
                CheckoutManager.checkoutType == CheckoutType.CheckoutTypeNowPayment) return;
            // A snapshot of the checked items is the base that getDJQMoney measures the coupon
            // amount against.
            ObservableCollection<SellProductInfoModel> sellProductInfoModelList =
                new ObservableCollection<SellProductInfoModel>(SellProductInfoList.Where(x => x.IsChecked));

            foreach (bill_order_data billOrderData in CheckoutManager.m_billOrderDataList)
            {
                List<bill_coupon_verification_record> couponVerificationRecordList =
                    BillsManager.Instance.GetCouponVerificationByDdNoList(billOrderData.v_no, 0);
                if (couponVerificationRecordList == null || couponVerificationRecordList.Count <= 0) continue;
                foreach (bill_coupon_verification_record couponInfo in couponVerificationRecordList)
                {
                    base_cashier_way cashierItem = CashierWayManager.Instance.GetCashierWayModel(couponInfo.i_way_pk.Value);
                    // Records whose cashier way cannot be found are skipped.
                    if (cashierItem == null) continue;
                    decimal fdDjqMoney = DiscountManager.Instance.getDJQMoney(cashierItem, sellProductInfoModelList);
                    // The amount is the coupon value plus the time discount and roomKtMoney, with
                    // roomMoney added for that software version when the guest room manager window
                    // is open. It is then capped at the record's f_dk_money: for example, 80 + 10
                    // + 0 = 90 capped at 50 gives 50.
                    decimal fdMoney = fdDjqMoney + CheckoutManager.m_yhjYouHuiTimeMoney + CheckoutManager.roomKtMoney;
                    if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.人人乐智能云餐系统
                        && App.m_GuestRoomManagerWinodw != null)
                    {
                        fdMoney += CheckoutManager.roomMoney;
                    }
                    if (fdMoney > couponInfo.f_dk_money)
                    {
                        fdMoney = (decimal)couponInfo.f_dk_money;
                    }
                    // If the balance exceeds the amount, the amount is paid. Otherwise a
                    // non-negative balance is paid in full, so a balance of 30 against 50 pays 30.
                    // A balance of 0 reaches ExecuterSpecialCoupons but is dropped there, and a
                    // negative balance adds nothing.
                    if (m_CheckoutMoneyInfo.BalanceMoney > fdMoney)
                    {
                        ExecuterSpecialCoupons(fdMoney, cashierItem, couponInfo);
                    }
                    else if (m_CheckoutMoneyInfo.BalanceMoney >= 0)
                    {
                        ExecuterSpecialCoupons(m_CheckoutMoneyInfo.BalanceMoney, cashierItem, couponInfo);
                    }
                }
            }
        }

        /// <summary>
        /// 执行特殊券
        /// </summary>
        /// <param name="fdMoney"></param>
        /// <param name="cashierItem"></param>
        /// <param name="couponInfo"></param>
        private void ExecuterSpecialCoupons(decimal fdMoney, base_cashier_way cashierItem
            , bill_coupon_verification_record couponInfo)
        {
            // Zero or negative amounts and null inputs add no payment.
            if (fdMoney <= decimal.Zero || cashierItem == null ||
                couponInfo == null) return;
            // A coupon whose v_no is already in the payment source is not added again, so repeated
            // runs of FmChaoJiQYZ do not count the same coupon twice.
            if (CheckOutPaymentWayModelDataSource != null && CheckOutPaymentWayModelDataSource.Count > 0)
            {
                CheckoutManager.CheckOutPaymentWayModel modelPayWay =
                    CheckOutPaymentWayModelDataSource.FirstOrDefault(
                        o =>
                            o.CouponData != null &&
                            o.CouponData.v_no == couponInfo.v_no);
                if (modelPayWay != null) return;
            }
            AddCouponPaymentWay(fdMoney, cashierItem, couponInfo);
            // Member data is refreshed only for membership-card payment types and only when a
            // member is loaded.
            if (cashierItem.i_payment_type.GetValueOrDefault() ==
                (int)ElmeVia.Modules.EnumDefinition.PaymentWay.PaymentType.PaymentType_MembershipCard &&
                MemberManager.MemberData != null)
            {
                BuildMemberInfo();
            }
            //计算应收
            m_CheckoutMoneyInfo.AmountReceivedMoney = m_CheckoutMoneyInfo.AmountReceivedMoney + fdMoney;
            // Only the text is redrawn here; the balance shown is read from m_CheckoutMoneyInfo
            // after the received amount has grown.
            refreshBalanceMoney();
        }

        /// <summary>
        /// 记一条券支付方式（无找零），同时加入结账列表和界面列表
        /// </summary>
        private void AddCouponPaymentWay(decimal fdMoney, base_cashier_way cashierItem, bill_coupon_verification_record couponInfo)
        {
            //更新使用金额

            cashierItem.i_qydjq_dk = 1;
            // The shared cashier way object is changed in place, so the coupon flag and amounts
            // stay on it for later readers.
            cashierItem.f_djq_money = couponInfo.f_ss_money;
            cashierItem.f_shishou_momey = couponInfo.f_dk_money;

            CheckoutManager.CheckOutPaymentWayModel paymentWayModel = new CheckoutManager.CheckOutPaymentWayModel();
            paymentWayModel.PaymentWayName = cashierItem.v_payment_way;
            // Amount counts one coupon, while Money holds the amount applied, which can be less
            // than the coupon's f_dk_money; no change is given.
            paymentWayModel.Amount = 1;
            paymentWayModel.PaymentWayNo = cashierItem.v_no;
            paymentWayModel.baseCashierWay = cashierItem;
            paymentWayModel.IsCashPledge = false;
            paymentWayModel.IsZdzf = false;
            paymentWayModel.ZsMoney = decimal.Zero;
            paymentWayModel.ScMoney = decimal.Zero;
            paymentWayModel.MemZsMoney = memZsMoney;
            paymentWayModel.CouponData = couponInfo;
            paymentWayModel.Money = fdMoney;
            paymentWayModel.ChangeMoney = decimal.Zero;
            // The payment is added to both the manager list and the on-screen source so the two
            // stay in step; the duplicate check in ExecuterSpecialCoupons reads only the on-screen
            // source.
            CheckoutManager.checkOutPaymentWayList.Add(paymentWayModel);
            CheckOutPaymentWayModelDataSource.Add(paymentWayModel);
        }

        /// <summary>
        /// 删除超级券
        /// </summary>
        /// <param name="couponInfo"></param>
        /// <returns></returns>
        private bool deletSuperCoupons(bill_coupon_verification_record couponInfo)
        {
            // A null coupon returns true without doing anything.
            if (couponInfo != null)
            {
                DJQZXHXDeleteWindow djqQxWin = new DJQZXHXDeleteWindow();
                djqQxWin.Owner = this;
                djqQxWin.ShowDialog();
                // Closing the dialog without saving returns false and leaves the coupon record
                // unchanged.
                if (!djqQxWin.IsSaveFlag)
                {
                    return false;
                }
                couponInfo.v_remark = String.Format("{0} 券：{1} 操作人：{2} 强制撤销核销", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), couponInfo.v_no, PublicVariables.CurrentUser.v_name);
                string msg = "";
                // The remote record is updated first, and on failure the message is shown and the
                // local record is left as it was. Only after success is the local status set to 1,
                // the applied amount zeroed and the record saved.
                if (!WebServiceManager.Instance.UpdateThirdPartyCouponRecord(couponInfo.v_trade_no, couponInfo.v_no, couponInfo.v_remark, ref msg))
                {
                    MessageBoxHelper.Show(msg);
                    return false;
                }
                couponInfo.i_status = 1;
                couponInfo.f_sjdk_money = decimal.Zero;
                BillsManager.Instance.UpdateCouponVerification(couponInfo);
            }
            return true;
        }

        private void allCheckboxConfig()
        {
            // Fewer than two rooms leaves the window in single-room mode.
            if (RoomInfoList == null || RoomInfoList.Count < 2) return;

            // Merged mode hides the category filters and room selector and selects the all-items
            // view.
            m_isMergedRoomCheckout = true;
            ServiceItems.Visibility = Visibility.Hidden;
            CommodityItems.Visibility = Visibility.Hidden;
            PackageItems.Visibility = Visibility.Hidden;
            cmbRoomNo.Visibility = Visibility.Hidden;
            AllItems.IsChecked = true;
            // The manager lists are rebuilt from RoomInfoList in order, and the first room's order
            // becomes the current bill and order model.
            CheckoutManager.m_roomInfoList.Clear();
            CheckoutManager.m_billOrderDataList.Clear();
            List<SellProductInfoModel> _sellInfoModelList = new List<SellProductInfoModel>();
            foreach (RoomInforClass _roomInfo in RoomInfoList)
            {
                // Guest room items are dropped from each room's list before merging. A room with a
                // null list adds no items, but its room and order are still registered.
                if (_roomInfo.SellProductInfoModelList != null && _roomInfo.SellProductInfoModelList.Count > 0)
                {
                    _roomInfo.SellProductInfoModelList =
                        new ObservableCollection<SellProductInfoModel>(
                            _roomInfo.SellProductInfoModelList.Where(o => !o.IsGuestRoom).ToList());
                }
                if (_roomInfo.SellProductInfoModelList != null)
                    _sellInfoModelList.AddRange(
                        new List<SellProductInfoModel>(_roomInfo.SellProductInfoModelList));
                CheckoutManager.m_roomInfoList.Add(_roomInfo.RoomInfoModel);
                CheckoutManager.m_billOrderDataList.Add(_roomInfo.OrderData);
                if (_roomInfo == RoomInfoList[0])
                {
                    OrderBillManager.CurrentBillsNo = _roomInfo.OrderData.v_no;
                    CheckoutManager.m_OrderDataModel = _roomInfo.OrderData;
                }
            }

            SellProductInfoList = new ObservableCollection<SellProductInfoModel>(_sellInfoModelList);
            // After the items are merged, the discount is reset to 100 and the member and its
            // coupons are cleared. Existing payments are deleted and the discount money is zeroed
            // before totals and quick payment are recalculated.
            m_runBuyGiftReduction = true;
            m_runOverTimeReduction = true;
            CommodityManger.CurrentCommodityList =
                SellProductInfoList.Where(o => !o.IsGuestRoom).ToList();
            loadComboBoxDataList();
            setBillDiscount(100m);
            MemData = null;
            MemberManager.MemberData = null;
            RestJMMemberDisCountCoupon();
            deletePayPaymentWayList();
            m_CheckoutMoneyInfo.YouhuiMoney = decimal.Zero;
            m_isGuestRoomMoney = false;
            CalJMTotal();
            SetQuickPayment();
        }

        /// <summary>
        /// 会员卡收款后刷新会员信息和积分
        /// </summary>
        private void BuildMemberInfo()
        {
            // MemData is set before the member item info and points are recalculated.
            MemData = MemberManager.MemberData;
            MemberManager.Instance.memberCheckoutItemInfo();
            CalMemIntegralPoint();
        }

        /// <summary>
        /// 刷新待收金额显示
        /// </summary>
        private void refreshBalanceMoney()
        {
            // The balance is shown with two decimals; for example, 12.5 shows as 12.50.
            txbNeedMoney.Text = m_CheckoutMoneyInfo.BalanceMoney.ToString("0.00");
        }

        /// <summary>
        /// 刷新房间下拉列表
        /// </summary>
        private void loadComboBoxDataList()
        {
            // Items.Refresh makes the combo box re-read its bound items after the room lists
            // change.
            cmbRoomNo.Items.Refresh();
        }
    }
}
