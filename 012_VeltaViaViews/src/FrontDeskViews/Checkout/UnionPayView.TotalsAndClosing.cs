/*
 * Recalculates the checkout's payment lines and totals after the product list changes, and tidies
 * up when the checkout window closes. Payment lines live in two places: the view's
 * CheckOutPaymentWayModelDataSource and the static CheckoutManager.checkOutPaymentWayList. Several
 * methods rebuild the static list as a copy of the view's collection, and every amount taken off a
 * line is also subtracted from AmountReceivedMoney. delegateMoreHandCalTotal drives the refresh.
 * It drops deposit and type-1 coupon lines, then runs LimitUnionPayCouponMoney, YdtoHY and
 * UpdateMemberCouponPayment, checks the member balance and ends in ResetAmountReceivedControl.
 * Closing may cancel the bill and restore verified third-party coupons, and Closed resets shared
 * static state.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using QuaviNex.Log;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.DiscountManager;
using ElmeVia.Modules.WebManager;
using FenteTia.Template;
using CalneZa.UI;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.Login;
using GarviTro.BLL.MemberManagement;
using VeltaVia.Common;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.DeviceInterface;
using VeltaVia.Modules.DoubleScreenView;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.ServiceManager;
using VeltaVia.Modules.StaticVariables;
using CheckOutPaymentWayModel = VeltaVia.Modules.CheckoutManager.CheckoutManager.CheckOutPaymentWayModel;
using SellProductInfoModel = VallaNia.Models.Model.SellProductInfoModel;
using VeltaVia.Views.BackgroundViews.MainView;

#endregion

namespace VeltaVia.Views.FrontDeskViews.Checkout
{
    /// <summary>
    ///     UnionPayView.xaml 的交互逻辑
    /// </summary>
    public partial class UnionPayView : WindowBase
    {

        #region 删除商品刷新界面

        /// <summary>
        /// 第二次刷新
        /// </summary>
        /// <param name="strName"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void delegateMoreHandCalTotal(string strName)
        {


            // Lines to drop are gathered here and removed after the loop, because removing from an
            // ObservableCollection while enumerating it throws.
            ObservableCollection<CheckOutPaymentWayModel> needRemoveList = new ObservableCollection<CheckOutPaymentWayModel>();
            foreach (CheckOutPaymentWayModel info in CheckOutPaymentWayModelDataSource)
            {

                // For each deposit line, its Money is taken off the received amount and the totals
                // are recalculated before the line is queued for removal.
                if (info.IsCashPledge)
                {
                    decimal sum = info.Money;
                    this.AmountReceivedMoney -= sum;
                    this.CalculateTotal();
                    needRemoveList.Add(info);
                }

                // Coupon lines whose coupon type is 1 get the same treatment as deposit lines:
                // their Money leaves the received amount and the line is queued.
                if (info.CouponData != null && info.CouponData.i_coupon_type == 1)
                {
                    decimal sum = info.Money;
                    this.AmountReceivedMoney -= sum;
                    this.CalculateTotal();
                    needRemoveList.Add(info);

                }
            }

            // Each queued line is removed from both the view's collection and the static list, so
            // the two stay in step.
            foreach (CheckOutPaymentWayModel info in needRemoveList)
            {
                this.CheckOutPaymentWayModelDataSource.Remove(info);
                Modules.CheckoutManager.CheckoutManager.checkOutPaymentWayList.Remove(info);
            }

            // The bill's deposit lines are added again only when the refresh comes from loading
            // member data.
            if (MemberManager.MemberData != null && strName == "initMemberData")
            {
                mem_type lx = MemberProfileManager.Instance.getLxModel(MemberManager.MemberData.v_hy_lx_no);
                this.ydZhanghu();//增加会员押金
            }

            // The order matters. Card coupons are capped first, then the bill's coupon lines are
            // added again and member coupon lines capped before the member payment is worked out.
            LimitUnionPayCouponMoney();

            YdtoHY();

            UpdateMemberCouponPayment();

            // These three values are filled by _CalMemberBalance; only hysum is read below, where
            // it is compared with the member's f_total_money.
            decimal cashzjsum = 0;
            decimal cardzjsum = 0;
            decimal hysum = 0;
            if (MemData != null)
            {
                _CalMemberBalance(MemData, out cashzjsum, out cardzjsum, out hysum);

                mem_type lxtype = MemberProfileManager.Instance.getLxModel(this.MemData.v_hy_lx_no);

                // This applies only when the member type has i_balance_no_discount set to 1 and
                // hysum is above f_total_money. The operator then chooses between settling at the
                // original price and keeping the member.
                if (lxtype != null && lxtype.i_balance_no_discount == 1 && hysum > MemData.f_total_money)
                {
                    bool result = MessageBoxHelper.Show("会员余额小于不打折余额,确认按原价结算?", MessageBoxHelper.MsgType.Warn);
                    if (result)
                    {
                        // Confirming clears both the view's member and the shared MemberData, so
                        // later steps see no member. The reset then runs at discount 100 (no
                        // discount) and the method returns before the final reset.
                        MemData = null;
                        MemberManager.MemberData = null;
                        this.CheckCsBtnConfig();
                        ResetAmountReceivedControl(100);
                        return;
                    }

                    // Declining keeps the member but still resets at discount 100, and execution
                    // then falls through to the plain reset below. Totals and payment info are
                    // therefore recalculated twice on this path.
                    ResetAmountReceivedControl(100);
                }
            }

            ResetAmountReceivedControl();
        }
        #endregion

        #region 其他方法

        /// <summary> 
        /// 计算金额
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CalculateTotal(bool isRefresh = true)
        {
            // The flag is passed through unchanged. ResetAmountReceivedControl passes false, while
            // the calls in delegateMoreHandCalTotal use the default true.
            CalTotalData(isRefresh);
        }

        /// <summary>
        /// 重置已收金额：给出折扣率时按该折扣重算计时费用并撤掉会员卡支付（已收金额同时扣回），再重算合计与结余
        /// </summary>
        /// <param name="discount">折扣率，100 为不打折</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetAmountReceivedControl(decimal? discount = null)
        {
            // Without a discount, only totals and payment info are refreshed. With one,
            // SetProductDiscount runs first, and then every line whose cashier way has
            // i_payment_type 1 is removed and its Money subtracted. For example, two such lines of
            // 30 and 20 lower AmountReceivedMoney by 50.
            if (discount.HasValue)
            {
                SetProductDiscount(discount.Value);
                // ToList takes a snapshot, so lines can be removed from the collection inside the
                // loop. Lines with no baseCashierWay never match.
                List<CheckOutPaymentWayModel> memberPayments = CheckOutPaymentWayModelDataSource.Where(p => p.baseCashierWay != null && p.baseCashierWay.i_payment_type == 1).ToList();
                foreach (CheckOutPaymentWayModel info in memberPayments)
                {
                    this.AmountReceivedMoney -= info.Money;
                    this.CheckOutPaymentWayModelDataSource.Remove(info);
                    Modules.CheckoutManager.CheckoutManager.checkOutPaymentWayList.Remove(info);
                }
            }
            // Totals are recalculated only after the removals, so they reflect the payment lines
            // that remain.
            CalculateTotal(false);
            RefreshPaymentInfo();
        }

        /// <summary> 
        /// 按支付方式汇总金额,超出可抵扣金额的部分从支付方式中扣除
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LimitUnionPayCouponMoney()
        {
            // tmpM is reused: first as the running sum while grouping, then as the allowed amount,
            // and finally as the excess to remove.
            decimal tmpM = 0m;
            base_cashier_way cashierWay;
            // The key is the cashier way pk and the value is the summed Money of its type-6 lines.
            // For example, two lines on pk 7 with 40 and 25 give 7 -> 65. The lines are read from
            // the static list, not from the view's collection.
            Dictionary<int, decimal> paymentUnionPayDic = new Dictionary<int, decimal>();
            foreach (CheckOutPaymentWayModel info in Modules.CheckoutManager.CheckoutManager.checkOutPaymentWayList)
            {
                if (info.baseCashierWay.i_payment_type == 6)
                {
                    if (paymentUnionPayDic.ContainsKey(info.baseCashierWay.pk))
                    {
                        tmpM = paymentUnionPayDic[info.baseCashierWay.pk];
                        paymentUnionPayDic[info.baseCashierWay.pk] = tmpM + info.Money;
                    }
                    else
                    {
                        paymentUnionPayDic.Add(info.baseCashierWay.pk, info.Money);
                    }
                }
            }
            cashierWay = null;
            foreach (KeyValuePair<int, decimal> kv in paymentUnionPayDic)
            {
                cashierWay = CashierWayManager.Instance.GetCashierWayModel(kv.Key);
                if (cashierWay != null)
                {
                    // The allowed amount is getDJQMoney for this cashier way plus
                    // m_yhjYouHuiTimeMoney and roomKtMoney. In mode 3, getDJQMoney is computed
                    // over the hand product list.
                    if (this.m_UnionPayMode == 3)
                    {//手持
                        tmpM = DiscountManager.Instance.getDJQMoney(cashierWay, new ObservableCollection<SellProductInfoModel>(Checkout_HandProductListUCtrl.m_SellProductInfoModelList)) + Modules.CheckoutManager.CheckoutManager.m_yhjYouHuiTimeMoney
                             + Modules.CheckoutManager.CheckoutManager.roomKtMoney;
                        // Only an excess is taken off, never added. For example, if 50 is allowed
                        // and the lines sum to 65, the difference of 15 goes to
                        // ClearCashierWayMoney.
                        if (tmpM < kv.Value)
                        {
                            tmpM = kv.Value - tmpM;
                            ClearCashierWayMoney(cashierWay, tmpM);
                        }
                    }
                    else
                    {
                        // Outside mode 3, the main product list is used, but only items with
                        // i_discard equal to 0 count toward the allowed amount.
                        tmpM = DiscountManager.Instance.getDJQMoney(cashierWay, new ObservableCollection<SellProductInfoModel>(this.Checkout_ProductListUCtrl.SellProductInfoList.Where(x => x.i_discard == 0).ToList())) + Modules.CheckoutManager.CheckoutManager.m_yhjYouHuiTimeMoney + Modules.CheckoutManager.CheckoutManager.roomKtMoney;
                        if (tmpM < kv.Value)
                        {
                            tmpM = kv.Value - tmpM;
                            ClearCashierWayMoney(cashierWay, tmpM);
                        }
                    }
                }
            }
        }

        /// <summary>
        ///  清除当前支付方式金额
        /// </summary>
        /// <param name="cashierWay"></param>
        /// <param name="ShiYongJinEr"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearCashierWayMoney(base_cashier_way cashierWay, decimal ShiYongJinEr)
        {
            // The excess is taken from the type-6 lines of this cashier way in collection order
            // until it is used up.
            ObservableCollection<CheckOutPaymentWayModel> needRemoveList = new ObservableCollection<CheckOutPaymentWayModel>();
            foreach (CheckOutPaymentWayModel info in CheckOutPaymentWayModelDataSource)
            {
                if (info.baseCashierWay.i_payment_type == 6 && info.baseCashierWay.pk == cashierWay.pk)
                {
                    // A line worth more than the remaining excess is simply reduced and the loop
                    // stops. Otherwise the line's Money comes off the excess and the line is
                    // queued. For example, an excess of 15 over lines of 10 and 40 queues the
                    // first line, then cuts the second to 35.
                    if (info.Money > ShiYongJinEr)
                    {
                        info.Money = info.Money - ShiYongJinEr;
                        this.AmountReceivedMoney -= ShiYongJinEr;

                        break;
                    }
                    else
                    {
                        // A line whose Money exactly equals the remaining excess is queued and
                        // leaves the excess at 0, so the next matching line is reduced by 0 and
                        // the loop stops.
                        ShiYongJinEr -= info.Money;
                        needRemoveList.Add(info);
                    }
                }
            }

            foreach (CheckOutPaymentWayModel info in needRemoveList)
            {
                // Every queued line lowers the received amount by its Money. Lines that carry
                // CouponData stay in both lists with their Money unchanged.
                this.AmountReceivedMoney -= info.Money;
                if (info.CouponData == null)
                {
                    this.CheckOutPaymentWayModelDataSource.Remove(info);
                    Modules.CheckoutManager.CheckoutManager.checkOutPaymentWayList.Remove(info);
                }
            }

            // The static list is replaced with a fresh copy of the view's collection, and the grid
            // is refreshed so the changed Money values show.
            Modules.CheckoutManager.CheckoutManager.checkOutPaymentWayList = this.CheckOutPaymentWayModelDataSource.ToList();
            DataGrid.Items.Refresh();
        }

        /// <summary>
        /// 按会员优惠券余量调整支付方式金额
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateMemberCouponPayment()
        {
            // Nothing changes when there is no member, or when the static payment list is null or
            // empty.
            if (!(MemberManager.MemberData != null && Modules.CheckoutManager.CheckoutManager.checkOutPaymentWayList != null &&
                Modules.CheckoutManager.CheckoutManager.checkOutPaymentWayList.Count != 0)) return;

            List<mem_discount_coupon> memDiscountCouponList = MemberProfileManager.Instance.GetMemDiscountCouponListByMemCardNo(MemberManager.MemberData.v_card_no);
            if (memDiscountCouponList == null)
            {
                return;
            }


            ObservableCollection<CheckOutPaymentWayModel> needRemoveList = new ObservableCollection<CheckOutPaymentWayModel>();
            foreach (CheckOutPaymentWayModel info in this.CheckOutPaymentWayModelDataSource)
            {
                if (info.baseCashierWay.i_payment_type != 6)
                {
                    continue;
                }

                // Matches the member's coupon whose coupon type is this line's cashier way. With no
                // match the entry is marked non-member and left as it is.
                mem_discount_coupon tempMemDiscountCoupon = memDiscountCouponList.FirstOrDefault(s => s.i_discount_coupon_pk == info.baseCashierWay.pk);
                if (tempMemDiscountCoupon == null)
                {
                    info.IsMember = false;
                    continue;
                }
                else
                {
                    info.IsMember = true;
                    // An f_amount of 0 means the member has none of this coupon left, so the line
                    // is queued for removal.
                    if (tempMemDiscountCoupon.f_amount == 0)
                    {
                        needRemoveList.Add(info);
                        continue;
                    }
                    else if (tempMemDiscountCoupon.f_amount < info.Amount)
                    {
                        info.Amount = (decimal)tempMemDiscountCoupon.f_amount;
                        decimal f_djq_money = (decimal)info.baseCashierWay.f_djq_money;
                        if (info.baseCashierWay.i_qydjq_dk == 1)
                        {
                            f_djq_money = (decimal)info.baseCashierWay.f_shishou_momey;
                        }
                        f_djq_money = (decimal)tempMemDiscountCoupon.f_amount * f_djq_money;

                        // Money is only ever lowered here, never raised to the computed cap.
                        if (f_djq_money < info.Money)
                        {
                            this.AmountReceivedMoney -= (info.Money - f_djq_money);
                            info.Money = f_djq_money;
                        }
                    }
                }
            }


            // Queued lines lower the received amount, but only lines without CouponData are
            // removed. The static list is then rebuilt from the collection rather than edited line
            // by line.
            foreach (CheckOutPaymentWayModel info in needRemoveList)
            {
                this.AmountReceivedMoney -= info.Money;
                if (info.CouponData == null)
                {
                    this.CheckOutPaymentWayModelDataSource.Remove(info);
                }
            }

            Modules.CheckoutManager.CheckoutManager.checkOutPaymentWayList = this.CheckOutPaymentWayModelDataSource.ToList();
            DataGrid.Items.Refresh();
        }

        /// <summary>
        /// 移除会员优惠券已用完的支付方式
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveEmptyMemberCouponPayment()
        {
            // This does the same matching as UpdateMemberCouponPayment, but it only drops lines
            // whose member coupon count is 0. It leaves IsMember, Amount and Money unchanged.
            if (!(MemberManager.MemberData != null && Modules.CheckoutManager.CheckoutManager.checkOutPaymentWayList != null && Modules.CheckoutManager.CheckoutManager.checkOutPaymentWayList.Count != 0))
            {
                return;
            }

            List<mem_discount_coupon> memDiscountCouponList = MemberProfileManager.Instance.GetMemDiscountCouponListByMemCardNo(MemberManager.MemberData.v_card_no);
            if (memDiscountCouponList == null)
            {
                return;
            }

            ObservableCollection<CheckOutPaymentWayModel> needRemoveList = new ObservableCollection<CheckOutPaymentWayModel>();
            foreach (CheckOutPaymentWayModel info in this.CheckOutPaymentWayModelDataSource)
            {
                if (info.baseCashierWay.i_payment_type != 6)
                {
                    continue;
                }

                mem_discount_coupon tempMemDiscountCoupon = memDiscountCouponList.FirstOrDefault(s => s.i_discount_coupon_pk == info.baseCashierWay.pk);
                if (tempMemDiscountCoupon == null)
                {
                    continue;
                }

                if (tempMemDiscountCoupon.f_amount == 0)
                {
                    needRemoveList.Add(info);
                    continue;
                }
            }


            foreach (CheckOutPaymentWayModel info in needRemoveList)
            {
                this.AmountReceivedMoney -= info.Money;
                if (info.CouponData == null)
                {
                    this.CheckOutPaymentWayModelDataSource.Remove(info);
                }
            }

            Modules.CheckoutManager.CheckoutManager.checkOutPaymentWayList = this.CheckOutPaymentWayModelDataSource.ToList();
            DataGrid.Items.Refresh();
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnionPayView_Closing(object sender, CancelEventArgs e)
        {
            // The member is unlocked before any check, so this also happens when the close is
            // cancelled further down.
            MemberLockManager.Instance.UnLockMemeber();

            // When _stateFlagB is set, the server bill is deleted with no prompt and nothing else
            // is cleared here.
            if(!_stateFlagB)
            {
                bool deleteResult = true;
                // While either product list is placing an order, the bill is cleared without
                // asking. The bill number comes from the main list if it has one, otherwise from
                // the hand list.
                if (Checkout_ProductListUCtrl.PlaceOrderIng || Checkout_HandProductListUCtrl.PlaceOrderIng)
                {
                    _pendingState = null;
                    Modules.CheckoutManager.CheckoutManager.Instance().clearBillsInfo();
                    if (!string.IsNullOrEmpty(Checkout_ProductListUCtrl.BillNo))
                    {
                        OrderBillManager.CurrentBillsNo = Checkout_ProductListUCtrl.BillNo;
                    }
                    else
                    {
                        OrderBillManager.CurrentBillsNo = Checkout_HandProductListUCtrl.BillNo;
                    }
                    SiteBillManager.DeleteServerBill();
                }
                else
                {
                    // Otherwise the operator must confirm the cancellation. Refusing sets
                    // e.Cancel, so the window stays open.
                    deleteResult = MessageBoxHelper.Show("确认要撤销当前订单么?", MessageBoxHelper.MsgType.Warn);
                    if (!deleteResult)
                    {
                        e.Cancel = true;
                        return;
                    }
                    else
                    { 
                        // The log entry records the operator's name and number and the main list's
                        // bill number.
                        string cxMsg = string.Format("操作员:{0}[{1}]撤销挂搭[{2}]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no,
                        this.Checkout_ProductListUCtrl.BillNo);
                        SystemLogger.InsertLoggerToSystem("撤销挂搭", cxMsg, 0);

                        // Only when there is no m_OrderDataModel are coupon-backed lines checked.
                        // If any exist, a second confirmation is asked, and refusing it also keeps
                        // the window open.
                        if (Modules.CheckoutManager.CheckoutManager.m_OrderDataModel == null)
                        {
                            // Where followed by ToList always returns a list, so in practice the
                            // count decides whether the prompt appears.
                            var verifyCouponList = CheckOutPaymentWayModelDataSource.Where(b => b.CouponData != null).ToList();
                            if (verifyCouponList != null && verifyCouponList.Count > 0)
                            {
                                var cancelConfirmation = MessageBoxHelper.Show("当前账单存在已经核销完成的优惠券，继续撤销挂搭，是否将优惠券恢复至未核销状态？", MessageBoxHelper.MsgType.Warn);
                                if (!cancelConfirmation)
                                {
                                    e.Cancel = true;
                                    return;
                                }
                                ReturnCheckoutFormDeleteVerifyCoupon(verifyCouponList);
                            }
                        }
                        _pendingState = null;
                        Modules.CheckoutManager.CheckoutManager.Instance().clearBillsInfo();
                        // Unlike the order-in-progress branch, this branch always takes the bill
                        // number from the main list.
                        OrderBillManager.CurrentBillsNo = Checkout_ProductListUCtrl.BillNo;
                        SiteBillManager.DeleteServerBill();
                    }
                }             

            }
            else
            {
                SiteBillManager.DeleteServerBill();
            }
        }

        /// <summary>
        /// 当账单撤销时[核销]优惠卷的方法
        /// </summary>
        /// <param name="yqjlList">支付记录</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReturnCheckoutFormDeleteVerifyCoupon(List<CheckOutPaymentWayModel> yqjlList)
        {
            // Null or empty input does nothing. Lines without CouponData, or without a trade
            // number, are skipped.
            if (yqjlList == null || yqjlList.Count == 0)
            {
                return;
            }

            bill_coupon_verification_record b = null;
            foreach (CheckOutPaymentWayModel item in yqjlList)
            {
                if (item.CouponData == null)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(item.CouponData.v_trade_no))
                {
                    continue;
                }

                // The verification record is found by trade number. It is skipped when missing or
                // when i_status is already 1, so repeated calls do not undo it twice.
                b = BillsManager.Instance.GetCouponVerificationModel(item.CouponData.v_trade_no);
                if (b == null || b.i_status == 1)
                {
                    continue;
                }

                // Status 1 marks the verification as undone. The remark combines the current time,
                // the operator's name and number, and the record's bill number.
                b.i_status = 1;
                b.v_remark = string.Format("[{0}]取消结账，撤销[{3}]账单,操作员:[{1}][{2}]撤销优惠券核销操作", DateTime.Now, LoginManager.Instance.getLoginerUserName(),
                    LoginManager.Instance.getLoginerUserNo(), b.v_no);
                b.t_order_time = DateTime.Now;
                string msg = "";
                // A failed third-party callback is only logged with the returned message. The
                // local record is still updated and the system log still written.
                bool temp = WebServiceManager.Instance.UpdateThirdPartyCouponRecord(b.v_trade_no, b.v_no, b.v_remark, ref msg);
                if (!temp)
                {
                    LogHelper.WriteInfoLog(typeof(UnionPayView), b.v_remark + ";第三方平台流水号:" + b.v_trade_no + "，单号=" + b.v_no + "撤销核销回调失败：" + msg);
                }

                BillsManager.Instance.UpdateCouponVerification(b);
                
                // Platform types 1 and 2 get their own labels, and any other value keeps the
                // default label in the log text.
                string coponType = "未知券";
                switch (b.i_platform_type)
                {
                    case 1:
                        coponType = "严选券";
                        break;
                    case 2:
                        coponType = "抖音券";
                        break;
                    default:
                        break;
                }

                string msgx = string.Format("核销撤销:系统单号[{0}],类型[{1}],券名称[{2}],实收[{3}],抵扣[{4}],实际抵扣[{5}],对应第三方平台流水号[{6}]",
                    b.v_no, coponType, b.v_way_name, b.f_ss_money, b.f_dk_money, b.f_sjdk_money, b.v_trade_no);
                SystemLogger.InsertLoggerToSystem("核销撤销", msgx, 0);
            }
        }


        /// <summary>
        /// 窗口关闭时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnionPayView_Closed(object sender, EventArgs e)
        {
            // When _stateFlagC is false, the static payment list and youhuiMoney are reset.
            // MemberData is cleared only in modes 3 and 1, or in mode 0 when _stateFlagD is set.
            // When _stateFlagC is true, MemberData is always cleared and the payment list is left
            // alone.
            if(!_stateFlagC)
            {
                Modules.CheckoutManager.CheckoutManager.checkOutPaymentWayList.Clear();
                Modules.CheckoutManager.CheckoutManager.Instance().youhuiMoney = 0;

                if (!(this.m_UnionPayMode != 3 && this.m_UnionPayMode != 1)
                    || (this.m_UnionPayMode == 0 && this._stateFlagD))
                {
                    MemberManager.MemberData = null;
                }
            }
            else
            {
                MemberManager.MemberData = null;
            }
            
            PublicVariables.FingerprintDeviceFromView = "";
            this.MemData = null;
            this.CheckCsBtnConfig();

            // The smart lock callback is kept only when checkout is over and IsSmartCleringLock is
            // true, and cleared in every other case.
            if (!UnionPayView.IsCheckoutOver || !PublicVariables.IsSmartCleringLock)
            {
                PublicDelegate.ReadSmartLockCompletedEvent = null;
            }

            // The second screen gets CheckoutStartTime after a finished checkout and
            // ShowDoubleScreenView otherwise.
            if (UnionPayView.IsCheckoutOver)
            {
                DoubleScreenManager.CheckoutStartTime();
            }
            else
            {
                DoubleScreenManager.ShowDoubleScreenView();
            }

            FingerReaderManager.FreeFingerprintDelegate();

            // Delegates are cleared before each product list reference is dropped. Any exception
            // is swallowed so the remaining steps still run.
            try
            {
                if (this.Checkout_ProductListUCtrl != null)
                {
                    this.Checkout_ProductListUCtrl.ClearDelegate();
                    this.Checkout_ProductListUCtrl = null;
                }

                if (this.Checkout_HandProductListUCtrl != null)
                {
                    this.Checkout_HandProductListUCtrl.ClearDelegate();
                    this.Checkout_HandProductListUCtrl = null;
                }

            }
            catch
            {
            }

            try
            {
                // Focus is handed back to the owner window only when one is set.
                if (this.Owner != null)
                {
                    PublicVariables.CurrentWindow = this.Owner;
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// 选择支付方式事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CashierWayButton_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's Tag holds the cashier way number. The handler returns silently
            // when the sender is not a Button or when no cashier way matches that number.
            Button button = sender as Button;
            if (button == null)
            {
                return;
            }

            base_cashier_way cashierWay = CashierWayManager.Instance.GetCashierWayModelByNo(button.Tag.ToString());
            if (cashierWay == null)
            {
                return;
            }

            UnionPayCashierWayShow(cashierWay);
        }

    }
}
