/*
 * Reverses a checkout order's payments under a new reverse bill number, all through the caller's
 * entity context. ReverseBillPayments first undoes member-card consumption for the order as a
 * whole, then walks each stored payment. For each payment it may undo member consumption, rewrite
 * coupon verification remarks, restore a discount coupon balance and call fixedGZData, and it
 * always appends a mirrored payment row. ReverseMemberConsumption updates the remote member record
 * before saving locally, then deletes the order's points rows and writes a negated consumption row
 * and an operator record. Each step calls SaveChanges on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.Login;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.LogManager;
using GarviTro.BLL.MemberManagement;
using System.Windows;
using System.Windows.Threading;
using VeltaVia.Modules.CheckoutManager;
using System.Linq.Expressions;
using System.Data.Entity;
using System.Windows.Controls;
using QuaviNex.Log;

namespace VeltaVia.Modules.CheckoutManager
{
    public partial class CheckoutManager
    {
        /// <summary>
        /// Reverses one order under reverseBillNo. The order-level card reversal runs before
        /// payments are loaded, so it still happens when the order has no payment rows.
        /// </summary>
        private void ReverseBillPayments(bill_order_data order, string reverseBillNo, zenraren_vip_proEntitiesConn conn)
        {
            if (order == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(order.v_member_card))
            {
                // Passing true makes ReverseMemberConsumption look up the consumption with
                // getHyxfModelNoMoney instead of getHyxfModel.
                ReverseMemberConsumption(order.v_no, order.v_member_card, order.v_member_no, reverseBillNo, true, conn);
            }

            List<bill_payment> payments = BillsManager.Instance.GetBillPaymentModelList(order.v_no);
            // With no payments there is nothing to mirror, so no reverse payment rows are written
            // for this order.
            if (payments == null || payments.Count <= 0)
            {
                return;
            }

            foreach (bill_payment payment in payments)
            {
                // Payment-level card consumption is reversed only for payments carrying a member
                // number and the pay type tested here. It uses the payment's own bill and card
                // numbers and false for withoutMoney.
                if (!string.IsNullOrEmpty(payment.v_member_no) && payment.v_zhifu_type == "")
                {
                    ReverseMemberConsumption(payment.v_bill_no, payment.v_member_card_no, payment.v_member_no, reverseBillNo, false, conn);
                }

                if (payment.v_zhifu_type == "" && !string.IsNullOrEmpty(payment.v_trade_no))
                {
                    try
                    {
                        bill_coupon_verification_record record = BillsManager.Instance.GetCouponVerificationModel(payment.v_trade_no);
                        if (record != null)
                        {
                            // The remark is built before the remote call so the same text is sent
                            // to the web service and saved locally.
                            record.v_remark = string.Format("", order.v_no, order.f_money, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, DateTime.Now.ToString(""));
                            string errorMessage = "";
                            bool updated = WebServiceManager.Instance.UpdateThirdPartyCouponRecord(record.v_trade_no, record.v_no, record.v_remark, ref errorMessage);
                            // A failed remote update is only logged, and the local record is still
                            // saved below.
                            if (!updated)
                            {
                                LogHelper.WriteDebugLog(typeof(CheckoutManager), "" + errorMessage);
                            }
                            // The record was loaded outside this context, so it is attached and
                            // marked Modified to make SaveChanges write the whole row.
                            conn.bill_coupon_verification_record.Attach(record);
                            conn.Entry(record).State = EntityState.Modified;
                            conn.SaveChanges();
                            // Detaching lets the later verification block attach a record with the
                            // same key on this context without a tracking conflict.
                            conn.Entry(record).State = EntityState.Detached;
                        }
                    }
                    catch
                    {
                    }
                }

                if (payment.v_zhifu_type == "" && !string.IsNullOrEmpty(payment.v_member_card_no))
                {
                    // The coupon is located by the payment's cashier-way key and card number, so
                    // i_cashierway_pk must hold a value here.
                    mem_discount_coupon coupon = MemberProfileManager.Instance.GetMemDiscountCouponModel(payment.i_cashierway_pk.Value, payment.v_member_card_no);
                    if (coupon != null)
                    {
                        // The log message is built before the balance changes, so it records old
                        // balance, payment amount and new balance. For example, a coupon at 20 and
                        // a payment of 30 log 20, 30 and 50.
                        string message = string.Format("",
                            PublicVariables.CurrentUser.v_name,
                            PublicVariables.CurrentUser.v_no,
                            payment.v_cashierway_name,
                            payment.v_ticket_no,
                            payment.v_member_card_no,
                            payment.f_amount,
                            coupon.f_amount,
                            coupon.f_amount + payment.f_amount);
                        SystemLogger.InsertLoggerToSystem("", message, 0);
                        // Adds the paid amount back onto the coupon, giving the 50 from the
                        // example above.
                        coupon.f_amount = coupon.f_amount + payment.f_amount;
                        conn.mem_discount_coupon.Attach(coupon);
                        conn.Entry(coupon).State = EntityState.Modified;
                        conn.SaveChanges();
                    }
                }

                if (payment.i_type.GetValueOrDefault() == 3)
                {
                    ReCheckoutManager.Instance.fixedGZData(payment);
                }

                // Runs for every payment with a trade number, whatever its pay type. It stamps the
                // verification remark with reverseBillNo and the logged-in user from LoginManager.
                if (!string.IsNullOrEmpty(payment.v_trade_no))
                {
                    bill_coupon_verification_record verification = BillsManager.Instance.GetCouponVerificationModel(payment.v_trade_no);
                    if (verification != null)
                    {
                        verification.v_remark = string.Format("", reverseBillNo, order.f_money, LoginManager.Instance.getLoginerUserName(), LoginManager.Instance.getLoginerUserNo(), DateTime.Now.ToString(""));
                        conn.bill_coupon_verification_record.Attach(verification);
                        conn.Entry(verification).State = EntityState.Modified;
                        conn.SaveChanges();
                        conn.Entry(verification).State = EntityState.Detached;
                    }
                }

                // Runs last for each payment, so the mirrored row is written even when none of the
                // branches above applied.
                AddReversePayment(payment, reverseBillNo, conn);
            }
        }

        /// <summary>
        /// Builds the mirror row for one payment under reverseBillNo. The income fields are
        /// negated, so realized income of 100 becomes -100, while f_amount is copied unchanged.
        /// i_type must have a value because .Value is read.
        /// </summary>
        private void AddReversePayment(bill_payment payment, string reverseBillNo, zenraren_vip_proEntitiesConn conn)
        {
            bill_payment reversePayment = new bill_payment();
            reversePayment.f_amount = payment.f_amount;
            reversePayment.f_realized_income_money = -payment.f_realized_income_money;
            reversePayment.f_should_income_money = -payment.f_should_income_money;
            reversePayment.f_change_money = -payment.f_change_money;
            reversePayment.i_operator_pk = payment.i_operator_pk;
            reversePayment.i_cashierway_pk = payment.i_cashierway_pk;
            reversePayment.t_time = DateTime.Now;
            reversePayment.v_bill_no = reverseBillNo;
            reversePayment.v_member_card_no = payment.v_member_card_no;
            reversePayment.v_member_name = payment.v_member_name;
            reversePayment.v_member_no = payment.v_member_no;
            reversePayment.v_ticket_name = payment.v_ticket_name;
            reversePayment.v_ticket_no = payment.v_ticket_no;
            reversePayment.v_operator_name = payment.v_operator_name;
            reversePayment.v_cashierway_name = payment.v_cashierway_name;
            reversePayment.v_zhifu_type = payment.v_zhifu_type;
            reversePayment.i_type = payment.i_type.Value;
            reversePayment.v_trade_no = payment.v_trade_no;
            conn.bill_payment.Add(reversePayment);
            conn.SaveChanges();
        }

        /// <summary>
        /// Undoes one card consumption for orderNo, keeping the remote member record and the local
        /// one in step.
        /// </summary>
        private void ReverseMemberConsumption(string orderNo, string cardNo, string memberNo, string reverseBillNo, bool withoutMoney, zenraren_vip_proEntitiesConn conn)
        {
            // If the member's web info cannot be loaded, a log entry is written and nothing is
            // reversed.
            if (!MemberManager.MemberManager.SelectWebMemberInfo(cardNo, 1, true))
            {
                SystemLogger.InsertLoggerToSystem("", string.Concat("", orderNo, "", cardNo, ""), 0);
                return;
            }

            mem_data member = MemberProfileManager.Instance.getZLModelByCardNoModel(cardNo);
            if (member == null)
            {
                return;
            }

            // getHyxfModel is always called first, and its result is replaced when withoutMoney is
            // true.
            mem_consumption consumption = MemberProfileManager.Instance.getHyxfModel(orderNo, cardNo);
            if (withoutMoney)
            {
                consumption = MemberProfileManager.Instance.getHyxfModelNoMoney(orderNo, cardNo);
            }
            if (consumption == null)
            {
                return;
            }

            // Removes the consumption's f_bc_qk_money from the member's f_current_qk_money. If
            // that goes below zero, the shortfall is moved into the consumption's f_sc_money and
            // f_current_qk_money is set to 0. For example, 50 minus 80 gives -30, so an f_sc_money
            // of 100 becomes 130.
            member.f_current_qk_money = member.f_current_qk_money - consumption.f_bc_qk_money;
            if (member.f_current_qk_money < 0m)
            {
                // This changes the consumption object itself, so the adjusted f_sc_money also
                // reaches the member balance, the negated reverse row and the operator record
                // below.
                consumption.f_sc_money = consumption.f_sc_money - member.f_current_qk_money;
                member.f_current_qk_money = 0m;
            }
            member.f_sc_money = member.f_sc_money + consumption.f_sc_money;
            member.f_zs_money = member.f_zs_money + consumption.f_zs_money;
            // The total is rebuilt from the two balances rather than adjusted, so it stays equal
            // to f_sc_money plus f_zs_money.
            member.f_total_money = member.f_sc_money + member.f_zs_money;
            member.f_total_jifen = member.f_total_jifen - consumption.f_jifen;

            // The remote update runs before any local save. If it fails, the method logs and
            // returns before the local row, the points rows or any reverse records are touched.
            if (!MemberManager.MemberManager.IsUpdateWebMemberInfo(member, false))
            {
                SystemLogger.InsertLoggerToSystem("", string.Concat("", member.v_name, "", member.v_card_no, "", orderNo), 0);
                return;
            }

            // The local row is loaded through this context, and only the five balance fields are
            // copied and flagged, so SaveChanges updates just those columns.
            mem_data storedMember = conn.mem_data.Find(member.pk);
            if (storedMember != null)
            {
                storedMember.f_total_money = member.f_total_money;
                storedMember.f_sc_money = member.f_sc_money;
                storedMember.f_zs_money = member.f_zs_money;
                storedMember.f_current_qk_money = member.f_current_qk_money;
                storedMember.f_total_jifen = member.f_total_jifen;
                conn.Entry(storedMember).Property(m => m.f_total_money).IsModified = true;
                conn.Entry(storedMember).Property(m => m.f_sc_money).IsModified = true;
                conn.Entry(storedMember).Property(m => m.f_zs_money).IsModified = true;
                conn.Entry(storedMember).Property(m => m.f_current_qk_money).IsModified = true;
                conn.Entry(storedMember).Property(m => m.f_total_jifen).IsModified = true;
                conn.SaveChanges();
            }

            WebServiceManager.Instance.UpdateBossWebMemberInfo(member.v_card_no);

            // Deletes the points rows tied to this member number and the original order number.
            List<mem_integral> integrals = conn.mem_integral.Where(m => m.v_hy_no == memberNo && m.v_dd_no == orderNo).ToList();
            if (integrals != null)
            {
                conn.mem_integral.RemoveRange(integrals);
                conn.SaveChanges();
            }

            // This must follow the balance update, because the reverse row records the member's
            // new f_total_money as its last total.
            AddReverseConsumption(consumption, reverseBillNo, member, conn);

            // The operator record uses the consumption's total, f_sc_money and f_zs_money,
            // including any f_sc_money increase from the adjustment above.
            MemberManager.MemberManager.Instance.addMemberOperatorRecord(
                member,
                MemberProfileManager.MemberOperationType.MemberOperationTypeFJZPayment,
                conn,
                consumption.f_total_money.Value,
                "",
                consumption.f_sc_money.Value,
                consumption.f_zs_money.Value,
                consumption.f_total_money.Value,
                decimal.Zero);
        }

        /// <summary>
        /// Writes a consumption row under reverseBillNo that negates the money and points fields of
        /// the original.
        /// </summary>
        private void AddReverseConsumption(mem_consumption consumption, string reverseBillNo, mem_data member, zenraren_vip_proEntitiesConn conn)
        {
            mem_consumption reverseConsumption = new mem_consumption();
            reverseConsumption.f_total_money = -consumption.f_total_money;
            reverseConsumption.f_bc_qk_money = -consumption.f_bc_qk_money;
            reverseConsumption.f_jifen = -consumption.f_jifen;
            reverseConsumption.f_xiaofei_money = -consumption.f_xiaofei_money;
            reverseConsumption.f_last_total_money = member.f_total_money;
            reverseConsumption.f_zs_money = -consumption.f_zs_money;
            reverseConsumption.f_sc_money = -consumption.f_sc_money;
            // The running points sum drops by this consumption's points, so a sum of 500 with 20
            // points gives 480.
            reverseConsumption.f_sum_jifen = consumption.f_sum_jifen - consumption.f_jifen;
            reverseConsumption.i_operator_pk = consumption.i_operator_pk;
            reverseConsumption.t_create_time = DateTime.Now;
            reverseConsumption.v_card_no = consumption.v_card_no;
            reverseConsumption.v_dd_no = reverseBillNo;
            reverseConsumption.v_hy_lx_name = consumption.v_hy_lx_name;
            reverseConsumption.v_hy_lx_no = consumption.v_hy_lx_no;
            reverseConsumption.v_hy_name = consumption.v_hy_name;
            reverseConsumption.v_hy_no = consumption.v_hy_no;
            reverseConsumption.v_mobile = consumption.v_mobile;
            reverseConsumption.v_operator_name = consumption.v_operator_name;
            reverseConsumption.f_sum_time = consumption.f_sum_time;
            reverseConsumption.i_consume_type = consumption.i_consume_type;
            reverseConsumption.v_consume_content = consumption.v_consume_content;
            conn.mem_consumption.Add(reverseConsumption);
            conn.SaveChanges();
        }
    }
}
