/*
 * Deducts a member-card purchase from a member's stored-value and bonus balances, records how the
 * charge was split, and builds the matching one-row card payment entry for the current bill.
 * SettleMemberAccount chooses the split and treats any shortfall as debt. It saves the updated
 * member first, then passes the split to saveMemberConsumeInfo and the consume amount to the
 * points and operation-record calls. All three methods read shared static state: the current user,
 * system parameters, and the checkout's current bill number or item list. CreateMemberPaymentList
 * works on its own and does not change any balance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using GarviTro;
using GarviTro.BLL.MemberManagement;

namespace ElmeVia.Modules.AccessGate
{
    /// <summary>
    /// 门禁操作
    /// </summary>
    public partial class AccessGateOperation
    {
        /// <summary>
        /// 生成会员卡支付清单
        /// </summary>
        /// <param name="order">订单</param>
        /// <param name="member">会员Model</param>
        /// <param name="money">收费金额</param>
        /// <param name="batchNo">批次</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static List<bill_payment> CreateMemberPaymentList(ref bill_order_data order, object member, ref decimal money, int batchNo)
        {
          
            // Looks up the cashier way for payment type 1; its name and key are copied onto the
            // payment, so a null result throws further down.
            base_cashier_way model = GarviTro.BLL.BaseDataManagement.CashierWayManager.Instance.GetCouponsModelByPaymentType(1);
            List<bill_payment> m = new List<bill_payment>();
            // With zero change, the amount due equals the amount received, so a money value of 50
            // gives a due amount of 50.
            bill_payment p = new bill_payment
            {
                f_realized_income_money = money,
                f_amount = 0,
                f_change_money = 0
            };
            p.f_should_income_money = p.f_realized_income_money - p.f_change_money;

            p.v_bill_no = CheckoutManager.OrderBillManager.CurrentBillsNo;
            p.v_cashierway_name = model.v_payment_way;
            p.i_deposit_type = 0;
            p.i_fkpc = batchNo;//批次号
            p.v_zhifu_type = "支付卡支付";
            p.i_type = 1;
            p.i_cashierway_pk = model.pk;
            // i_type was set to 1 just above, so this branch always runs, and member must be a
            // mem_data or the cast throws.
            if (p.i_type.Value == 1)
            {
                p.v_member_card_no = ((mem_data)member).v_card_no;
                p.v_member_name = ((mem_data)member).v_name;
                p.v_member_no = ((mem_data)member).v_no;
            }
            p.i_operator_pk = StaticVariables.PublicVariables.CurrentUser.pk;
            p.v_operator_name = StaticVariables.PublicVariables.CurrentUser.v_name;
            p.t_time = DateTime.Now;
            m.Add(p);
            return m;
        }
        /// <summary>
        /// 保存会员消费信息
        /// </summary>
        /// <param name="zlModel">会员model</param>
        /// <param name="scMoney">本次扣充值金额</param>
        /// <param name="zsMoney">本次扣赠送金额</param>
        /// <param name="qkMoney">本次欠款金额</param>
        /// <param name="XiaoFei">消费金额</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void saveMemberConsumeInfo(mem_data zlModel, decimal scMoney, decimal zsMoney, decimal qkMoney, decimal XiaoFei)
        {
            // A null member returns without saving anything.
            mem_consumption c = null;
            if (zlModel != null)
            {
                c = new mem_consumption();
                c.f_total_money = XiaoFei;//这次消费的总金额
                c.f_xiaofei_money = XiaoFei;//本次消消费金额
                List<CheckoutManager.SellProductInfoModel> listCom = CheckoutManager.CommodityManger.CurrentCommodityList;
                if (listCom != null)
                {
                    using (var enumer = listCom.GetEnumerator())
                    {
                        // Builds the remark as name, count, optional unit and a semicolon for each
                        // item, in list order. Two items "Tea" 2 "cup" and "Bread" 1 with no unit
                        // give "Tea2cup;Bread1;", because adding to the initial null remark starts
                        // from an empty string.
                        while (enumer.MoveNext())
                        {
                            CheckoutManager.SellProductInfoModel tmpSellModel = enumer.Current;
                            if (tmpSellModel.v_unit == null)
                                c.v_remark = c.v_remark + tmpSellModel.v_name + tmpSellModel.f_count.ToString() + ";";
                            else
                                c.v_remark = c.v_remark + tmpSellModel.v_name + tmpSellModel.f_count.ToString() + tmpSellModel.v_unit + ";";
                        }
                    }
                }
                //消费记录信息
                c.i_member_pk = zlModel.pk;
                c.i_store_pk = StaticVariables.PublicVariables.v_base_location;
                // When called from SettleMemberAccount, the member has already been updated, so
                // these fields hold the balances left after this deduction.
                c.f_last_sc_money = zlModel.f_sc_money;
                c.f_last_zs_money = zlModel.f_zs_money;
                c.i_operator_pk = StaticVariables.PublicVariables.CurrentUser.pk;
                c.v_operator_name = StaticVariables.PublicVariables.CurrentUser.v_name;
                c.t_create_time = DateTime.Now;
                c.v_card_no = zlModel.v_card_no;
                c.i_consume_type = 0;
                c.f_sc_money = scMoney;//本次扣充值金额
                c.f_zs_money = zsMoney;//本次扣赠送金额
                c.f_bc_qk_money = qkMoney;//本次欠款金额
                c.i_hy_cp_pc = zlModel.i_hy_cp_pc;
                c.f_sum_time = zlModel.i_total_time;
                MemberConsumptionManager.Instance.Add(c);
            }
        }
        /// <summary>
        ///会员结账方法，会员资金，积分操作
        /// </summary>
        /// <param name="giftMoney">指定扣除的赠送金额</param>
        /// <param name="cashMoney">指定扣除的充值金额</param>
        /// <param name="consumeMoney">消费金额</param>
        /// <param name="member">会员实体</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void SettleMemberAccount(decimal giftMoney, decimal cashMoney, decimal consumeMoney, object member)
        {
            mem_data x_member_model = null;
            mem_type mt = null;

            decimal cashBalance = 0, cardMoney = 0, giftPaid = 0, cashPaid = 0, debtMoney = 0;
            // If there is no member or no matching member type, the method returns and no balances
            // or records are changed.
            if (member == null)
                return;
            x_member_model = (mem_data)member;
            mt = (mem_type)MemberTypeManager.Instance.GetDataByPK(x_member_model.i_member_type_pk);
            if (mt == null)
                return;

            // Reading .Value throws if the member has no stored balance.
            cashBalance = x_member_model.f_sc_money.Value;
            string cardMoneySetting = StaticVariables.PublicVariables.SystemParameters["CardMoneyMode"];
            //卡押金不参与消费
            if (x_member_model.f_total_money.GetValueOrDefault() != 0 && x_member_model.f_total_money.HasValue && Convert.ToInt32(cardMoneySetting) == 0)
            {
                // When the member's total is nonzero and CardMoneyMode is 0, the type's card
                // deposit is held back, limited to what is available. A deposit of 20 on a balance
                // of 100 leaves 80 to spend, and on a balance of 10 it leaves 0. The held amount
                // is added back at the end.
                cardMoney = Math.Max(0m, Math.Min(mt.f_card_money.Value, cashBalance));
                cashBalance -= cardMoney;
            }

            // Any nonzero explicit amount switches to fixed deductions, and consumeMoney is then
            // not used to decide the split.
            if (cashMoney != 0 || giftMoney != 0)
            {
                //按指定金额扣除，不足部分记为欠款
                cashBalance -= cashMoney;
                x_member_model.f_zs_money -= giftMoney;
                // A shortfall becomes debt. A spendable 80 with a cash amount of 100 gives a debt
                // of 20 and a balance of 0. The paid amounts below are still recorded as the
                // requested values.
                if (cashBalance < 0)
                {
                    debtMoney -= cashBalance;
                    cashBalance = 0;
                }
                if (x_member_model.f_zs_money.GetValueOrDefault() < 0 && x_member_model.f_zs_money.HasValue)
                {
                    debtMoney -= x_member_model.f_zs_money.Value;
                    x_member_model.f_zs_money = 0;
                }
                giftPaid = giftMoney;
                cashPaid = cashMoney;
            }
            else
            {
                string deductOrderSetting = StaticVariables.PublicVariables.SystemParameters["DeductOrderMode"];
                // Any value other than 1 takes stored value first. The value 1 takes the bonus
                // balance first. A non-numeric setting throws.
                if (Convert.ToInt32(deductOrderSetting) != 1)
                {
                    //先扣充值，再扣赠送
                    if (cashBalance >= consumeMoney)
                    {
                        cashPaid = consumeMoney;
                        cashBalance -= consumeMoney;
                    }
                    else
                    {
                        // Stored 30, bonus 50 and a spend of 60 give stored paid 30 and bonus paid
                        // 30, leaving a bonus of 20. With a bonus of only 10, the bonus paid is 10
                        // and the debt is 60 − 30 − 10 = 20.
                        cashPaid = cashBalance;
                        if (x_member_model.f_zs_money.GetValueOrDefault() >= consumeMoney - cashBalance && x_member_model.f_zs_money.HasValue)
                        {
                            giftPaid = consumeMoney - cashBalance;
                            x_member_model.f_zs_money -= giftPaid;
                        }
                        else
                        {
                            giftPaid = x_member_model.f_zs_money.Value;
                            debtMoney = consumeMoney - cashBalance - giftPaid;
                            x_member_model.f_zs_money = 0;
                        }
                        cashBalance = 0;
                    }
                }
                else
                {
                    //先扣赠送，再扣充值
                    if (x_member_model.f_zs_money.GetValueOrDefault() >= consumeMoney && x_member_model.f_zs_money.HasValue)
                    {
                        giftPaid = consumeMoney;
                        x_member_model.f_zs_money -= consumeMoney;
                    }
                    else
                    {
                        giftPaid = x_member_model.f_zs_money.Value;
                        if (cashBalance >= consumeMoney - x_member_model.f_zs_money.Value)
                        {
                            cashPaid = consumeMoney - x_member_model.f_zs_money.Value;
                            cashBalance -= cashPaid;
                        }
                        else
                        {
                            debtMoney = consumeMoney - cashBalance - giftPaid;
                            cashPaid = cashBalance;
                            cashBalance = 0;
                        }
                        // The bonus balance is cleared only after it has been used in the
                        // stored-value calculation above, so this line must stay after that use.
                        x_member_model.f_zs_money = 0;
                    }
                }
            }

            // If the existing debt is null, the nullable sum stays null and the new debt is not
            // kept.
            x_member_model.f_current_qk_money = x_member_model.f_current_qk_money + debtMoney;
            // Adds the held-back card deposit back, so the deposit itself is never spent.
            x_member_model.f_sc_money = cashBalance + cardMoney;
            x_member_model.f_total_money = x_member_model.f_sc_money + x_member_model.f_zs_money;
            // The member is saved before the records are written, so the consumption record
            // captures the balances after the deduction.
            MemberProfileManager.Instance.Update(x_member_model);
            saveMemberConsumeInfo(x_member_model, cashPaid, giftPaid, debtMoney, consumeMoney);
            saveMemberJifenInfo(x_member_model, mt, 0, false, consumeMoney);
            addMemberOperatorRecord(x_member_model, MemberProfileManager.MemberOperationType.充值消费, false, consumeMoney);
        }
    }
}
