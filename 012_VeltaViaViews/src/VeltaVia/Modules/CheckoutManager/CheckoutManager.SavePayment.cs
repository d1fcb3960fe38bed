/*
 * Turns each entry of the checkout's payment-way list into a bill_payment row for the current
 * bill, and returns the rows in list order. The caller's ref arguments are filled along the way:
 * change money, member-card amounts, voucher use records, member coupon updates and coupon
 * verification records. Voucher discount totals are accumulated into the class fields djqYHMoney
 * and djqYHInfo. The method reads shared static state (OrderBillManager.CurrentBillsNo,
 * PublicVariables.CurrentUser, MemberManager.MemberData) and may replace MemberData. That state
 * must be set before the call.
 */
using System;
using System.Runtime.CompilerServices;
using GarviTro;
using VeltaVia.Modules.StaticVariables;
using QuaviNex;
using System.Windows;
using VeltaVia.Modules.MemberManager;
using ElmeVia.Modules;
using ElmeVia.Modules.CheckoutManager;
using ElmeVia.Modules.WebManager;
using System.Collections.Generic;
using ElmeVia.Modules.EnumDefinition;
using GarviTro.BLL.BusinessManager;
using VeltaVia.Modules.LogManager;
using GarviTro.BLL.MemberManagement;

namespace VeltaVia.Modules.CheckoutManager
{
    public partial class CheckoutManager
    {
        #region 保存付款方式
        /// <summary>
        /// 保存付款方式
        /// </summary>
        /// <param name="ddno">订单主键</param>
        /// <param name="zhaolingMoney">找零</param>
        /// <param name="memDiscountCouponList">打折券列表</param>
        /// <param name="webDiscountCouponList">web打折券列表</param>
        /// <param name="couponVerificationRecordList">代金券记录列表</param>
        /// <returns>付款列表</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<bill_payment> savePayment(bill_order_data ddno, ref decimal zhaolingMoney, ref CheckoutMemberParam checkoutMemberModel,
            ref List<sale_coupons_use_record> couponsRecordModelList, int batch, ref List<mem_discount_coupon> memDiscountCouponList,
            ref List<mem_discount_coupon> webDiscountCouponList,
            ref List<bill_coupon_verification_record> couponVerificationRecordList)
        {
            // An empty or missing list gives null, not an empty list, and the ref arguments are
            // left untouched, so callers must check for null.
            if (checkOutPaymentWayList == null || checkOutPaymentWayList.Count == 0)
                return null;
            List<bill_payment> paymentList = new List<bill_payment>();
            // Declared outside the loop and rebuilt for each voucher item; every built record is
            // added to couponsRecordModelList, so none is overwritten.
            sale_coupons_use_record couponRecordModel = null;
            foreach (CheckOutPaymentWayModel item in checkOutPaymentWayList)
            {
                // Adds to whatever value the caller passed in; it is never reset here. With two
                // items giving 20 and 5 change, a starting 0 ends at 25.
                zhaolingMoney = zhaolingMoney + item.ChangeMoney;//找零
                bill_payment paymentModel = new bill_payment();
                paymentModel.f_realized_income_money = item.Money;//实际收入金额
                paymentModel.f_amount = item.Amount;//数量
                paymentModel.f_change_money = item.ChangeMoney;//找零金额
                // Net income after change, for example Money 100 and ChangeMoney 20 give 80. The
                // voucher branch may overwrite this later.
                paymentModel.f_should_income_money = paymentModel.f_realized_income_money - paymentModel.f_change_money;//应收金额
                paymentModel.v_bill_no = OrderBillManager.CurrentBillsNo;//账单流水号
                paymentModel.v_cashierway_name = item.PaymentWayName;//付款方式名称
                paymentModel.i_deposit_type = item.IsCashPledge ? 1 : 0; //是否押金
                paymentModel.i_fkpc = batch;//付款批次
                paymentModel.i_operator_pk = PublicVariables.CurrentUser.pk;//经办人
                paymentModel.v_operator_name = PublicVariables.CurrentUser.v_name;//经办人姓名
                // Stamped per item, so rows in one call can differ slightly in time; the coupon
                // verification record below reuses this same value.
                paymentModel.t_time = DateTime.Now;//时间

                //优惠券实收金额等同于实际付款金额
                if (item.CouponData != null)
                {
                    // Set before the voucher branch can lower f_realized_income_money, so the
                    // coupon keeps the unadjusted item.Money.
                    item.CouponData.f_sjdk_money = paymentModel.f_realized_income_money;
                }

                //基础收款方式与财务账户分开，考虑到一些优惠券没有绑定财务账户
                #region 基础收款方式
                if (item.baseCashierWay != null)
                {
                    // The type text is looked up by the same integer that is stored in i_type, so
                    // the two fields always agree.
                    paymentModel.v_zhifu_type = PaymentWay.m_strPaymentType[(int)item.baseCashierWay.i_payment_type];//选中付款方式类型：现金，银行卡，会员卡，优惠券
                    paymentModel.i_type = (int)item.baseCashierWay.i_payment_type;//付款方式
                    paymentModel.i_cashierway_pk = item.baseCashierWay.pk;//收款方式主键

                    switch (item.baseCashierWay.i_payment_type)
                    {
                        // checkoutMemberModel is overwritten for each membership-card item, so if
                        // several appear the last one's amounts remain.
                        case (int)PaymentWay.PaymentType.PaymentType_MembershipCard: //会员付款
                            paymentModel.v_member_card_no = MemberManager.MemberManager.MemberData.v_card_no;//卡号
                            paymentModel.v_member_name = MemberManager.MemberManager.MemberData.v_name;//姓名
                            paymentModel.v_member_no = MemberManager.MemberManager.MemberData.v_no;

                            checkoutMemberModel.memPayMoney = item.Money;//会员卡扣款金额
                            checkoutMemberModel.memZSMoney = item.ZsMoney;//赠送金额
                            checkoutMemberModel.memSCMoney = item.ScMoney;//上次金额
                            checkoutMemberModel.memKyZSMoney = item.MemZsMoney;//会员卡可用赠送金额         
                            // Flags on the shared MemberManager instance, read by later checkout
                            // steps to treat this as a member consumption.
                            MemberManager.MemberManager.Instance.onlyMemberIntegral = false;//没有消费
                            MemberManager.MemberManager.Instance.IsMemberCheckout = true;//是会员操作
                            break;
                        case (int)PaymentWay.PaymentType.PaymentType_Vouchers:
                            //优惠券
                            #region 优惠券付款方式
                            paymentModel.f_djq_dikou_money = item.Money;
                            // Starts equal to the deducted amount; the face-value rule below can
                            // lower it.
                            paymentModel.f_djq_ss_money = item.Money;
                            paymentModel.v_ticket_no = item.baseCashierWay.v_no;//代金券编号
                            paymentModel.v_ticket_name = item.baseCashierWay.v_payment_way;//代金券名称


                            //如果不是金额代金券，实收默认为面值
                            //代金券消费金额算法，代金券面值*数量.消费后反算出消费金额
                            if (item.baseCashierWay.i_qydjq_dk == 1)
                            {
                                // Only when more was entered than one voucher's face value is the
                                // actual amount recomputed as count times face. For example, face
                                // 50, count 2 and Money 120 give 100; Money 40 stays 40.
                                if (paymentModel.f_realized_income_money > item.baseCashierWay.f_djq_money)
                                {
                                    paymentModel.f_djq_ss_money = paymentModel.f_amount * item.baseCashierWay.f_djq_money;//实收金额
                                }
                            }

                            // When both flags hold, the payment is booked at the recomputed amount
                            // instead of what was entered.
                            if (item.baseCashierWay.i_qydjq_dk == 1 && item.baseCashierWay.i_djq_use_ss_money == 0)
                            {
                                paymentModel.f_realized_income_money = paymentModel.f_djq_ss_money;//设置实收金额为抵扣后金额
                                paymentModel.f_should_income_money = paymentModel.f_djq_ss_money;//设置应收金额为抵扣后金额

                                // The excess over the recomputed amount counts as voucher
                                // discount. In the example above, 120 - 100 = 20 is added to
                                // djqYHMoney, and "name:X2,20元; " is appended to djqYHInfo. The
                                // "0.##" format drops trailing zeros.
                                decimal s = paymentModel.f_djq_dikou_money.Value - paymentModel.f_djq_ss_money.Value;//判断代金劵
                                if (s > 0)
                                {
                                    djqYHMoney += s;
                                    djqYHInfo += $"{paymentModel.v_cashierway_name}:X{paymentModel.f_amount},{s.ToString("0.##")}元; ";
                                }
                            }



                            #region 记录代金劵信息和是否会员处理
                            // One use record per voucher payment row, whether or not a member is
                            // involved.
                            couponRecordModel = new sale_coupons_use_record();
                            couponRecordModel.f_amount = paymentModel.f_amount;//使用数量
                            couponRecordModel.f_coupon_price = item.baseCashierWay.f_shishou_momey;//代金券抵扣价格
                            // Uses f_shishou_momey, not the face value f_djq_money, so this total
                            // can differ from f_djq_ss_money.
                            couponRecordModel.f_coupon_total = couponRecordModel.f_amount * couponRecordModel.f_coupon_price;//代金券抵扣总价格
                            couponRecordModel.f_coupon_actual = paymentModel.f_djq_ss_money;//实际税后价格
                            couponRecordModel.t_time = DateTime.Now;//时间
                            couponRecordModel.i_cashierway_pk = item.baseCashierWay.pk;//收款方式主键
                            couponRecordModel.v_cashierway_name = item.baseCashierWay.v_payment_way;//收款方式
                            couponRecordModel.v_bill_no = paymentModel.v_bill_no;//账单号
                            couponRecordModel.v_coupon_name = item.baseCashierWay.v_payment_way;//代金券名称
                            couponRecordModel.v_coupon_no = item.baseCashierWay.v_no;//代金券编号
                            couponRecordModel.i_operator_pk = PublicVariables.CurrentUser.pk;//经办人
                            couponRecordModel.v_operator_name = PublicVariables.CurrentUser.v_name;//经办人姓名
                            couponsRecordModelList.Add(couponRecordModel);


                            // Member-held coupons are only touched when the item is flagged as a
                            // member item and a member is loaded.
                            if (item.IsMember && MemberManager.MemberManager.MemberData != null)
                            {
                                mem_discount_coupon memDiscountCouponModel = MemberProfileManager.Instance.GetMemDiscountCouponModel(item.baseCashierWay.pk,
                                    MemberManager.MemberManager.MemberData.v_card_no);

                                if (memDiscountCouponModel != null)
                                {
                                    // A fresh record that carries only the quantity used, for the
                                    // web side. The existing holding goes separately to
                                    // memDiscountCouponList.
                                    mem_discount_coupon discountCouponModel = new mem_discount_coupon();
                                    discountCouponModel.f_amount = paymentModel.f_amount;//打折券数量
                                    discountCouponModel.i_discount_coupon_pk = memDiscountCouponModel.i_discount_coupon_pk;//打折卡类型主键
                                    discountCouponModel.v_mem_card_no = memDiscountCouponModel.v_mem_card_no;//会员卡号
                                    discountCouponModel.t_create_time = DateTime.Now;//创建时间
                                    discountCouponModel.i_operater_pk = PublicVariables.CurrentUser.pk;//经办人
                                    discountCouponModel.v_operater = PublicVariables.CurrentUser.v_name;//经办人姓名

                                    webDiscountCouponList.Add(discountCouponModel);

                                    //操作记录
                                    string yhqlog = $"操作人:{PublicVariables.CurrentUser.v_name},操作人编码:{PublicVariables.CurrentUser.v_no},操作:手工使用,代金券:{item.baseCashierWay.v_payment_way}({item.baseCashierWay.v_no}),";
                                    // The log is built before the subtraction below, so it shows
                                    // the original count. For example, holding 5 and using 2 logs
                                    // 5 and 3.
                                    yhqlog += $"应用会员:{MemberManager.MemberManager.MemberData.v_card_no}({MemberManager.MemberManager.MemberData.v_name}),消耗：{paymentModel.f_amount}张，原{memDiscountCouponModel.f_amount}张，减去后剩余{memDiscountCouponModel.f_amount - paymentModel.f_amount}张";
                                    SystemLogger.InsertLoggerToSystem("代金券使用操作说明", yhqlog, 0);

                                    // Decrements the model returned by GetMemDiscountCouponModel
                                    // in memory. The stored count is only changed by whoever
                                    // consumes memDiscountCouponList.
                                    memDiscountCouponModel.f_amount = memDiscountCouponModel.f_amount - paymentModel.f_amount;//打折券数量
                                    memDiscountCouponList.Add(memDiscountCouponModel);
                                    paymentModel.v_member_card_no = MemberManager.MemberManager.MemberData.v_card_no;//要执行修改代金券过期时间等操作
                                }
                            }
                            #endregion

                            #endregion
                            break;
                        default:
                            // Every other payment type gets only the base fields above. Extra work
                            // happens only for i_gzlx values 1 and 2; other positive values do
                            // nothing more.
                            if (item.baseCashierWay.i_gzlx > 0) //挂账
                            {
                                if (item.baseCashierWay.i_gzlx == 2)//挂账到个人
                                {
                                    // Personal charging dereferences i_gs_pk.Value, so a charge way
                                    // without a member key throws here. The same holds for the
                                    // company branch below.
                                    ProtocolAccountManager.Instance.AddXYDD(ddno.v_no, item.baseCashierWay.i_gs_pk.Value,
                                        SettleEnum.MemberSettle, item.Money, item.baseCashierWay.v_gs_lxr, item.baseCashierWay.v_gz_mark);
                                    // Looks up the member by the same key used for the charge. If
                                    // the lookup finds nothing, the charge is still recorded but
                                    // the payment row gets no member fields.
                                    var zlModel = MemberProfileManager.Instance.getZLModel(item.baseCashierWay.i_gs_pk.Value);
                                    if (zlModel != null)
                                    {
                                        paymentModel.v_member_card_no = zlModel.v_card_no;
                                        paymentModel.v_member_name = zlModel.v_name;
                                        paymentModel.v_member_no = zlModel.v_no;

                                        // A failed refresh from the web interface is only logged;
                                        // checkout continues with the local model.
                                        if (MemberManager.MemberManager.IsUpdateWebMemberInfo(zlModel, false) == false)
                                        {
                                            // 从WEB接口获取数据失败
                                            SystemLogger.InsertLoggerToSystem("获取数据失败", "会员：" + zlModel.v_name + "卡号：" + zlModel.v_card_no + "账单号：" + OrderBillManager.CurrentBillsNo, 0);
                                        }

                                        // Called even when the refresh above failed.
                                        WebServiceManager.Instance.UpdateBossWebMemberInfo(zlModel.v_card_no);//更新网络余额

                                        // 合单支付
                                        if (MemberManager.MemberManager.MemberData != null &&
                                            MemberManager.MemberManager.MemberData.v_card_no == zlModel.v_card_no)
                                        {
                                            // Replaces the shared current member with the
                                            // refreshed model when it is the same card, so later
                                            // checkout steps see the updated balances.
                                            MemberManager.MemberManager.MemberData = zlModel;
                                        }
                                    }
                                }
                                else if (item.baseCashierWay.i_gzlx == 1)
                                {
                                    // The company branch records the charge but sets no member
                                    // fields on the payment row.
                                    ProtocolAccountManager.Instance.AddXYDD(ddno.v_no, item.baseCashierWay.i_gs_pk.Value,
                                        SettleEnum.UnitSettle, item.Money, item.baseCashierWay.v_gs_lxr, item.baseCashierWay.v_gz_mark);
                                }
                            }
                            break;
                    }
                }
                else
                {
                    //财务账户
                    paymentModel.v_zhifu_type = "财务账户";
                    // Rows with no base cashier way are marked with type 4 and cashier-way key -1.
                    paymentModel.i_type = 4;
                    paymentModel.i_cashierway_pk = -1;
                }
                #endregion


                //代金劵核销记录
                #region 代金券规则奖励和代金券过期时间处理
                if (item.CouponData != null)
                {
                    // Links the payment to the coupon's trade number. The coupon then gets this
                    // bill's number and the payment's own timestamp before it is queued for
                    // verification.
                    paymentModel.v_trade_no = item.CouponData.v_trade_no;
                    item.CouponData.v_no = paymentModel.v_bill_no; //单据号
                    item.CouponData.t_order_time = paymentModel.t_time; //下单时间
                    couponVerificationRecordList.Add(item.CouponData);
                }
                #endregion

                // Each list item yields exactly one payment row, whichever branch it took.
                paymentList.Add(paymentModel);
            }
            return paymentList;
        }

        #endregion

    }
}
