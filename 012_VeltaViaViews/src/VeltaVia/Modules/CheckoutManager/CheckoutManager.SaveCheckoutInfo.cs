/*
 * Builds the checkout record (bill_checkout_info) for an order at payment time, together with a
 * fresh per-payment record (bill_order_data_jfzd), and stamps the order itself with cashier, shift
 * and settlement amounts. It reuses an existing checkout record found by the order number, or
 * starts a new one. The per-payment record takes its discount, change and income figures from the
 * class's amount fields and the payment list, and those figures are then copied into the checkout
 * record. The checkoutType field decides whether they are added onto earlier totals (NowPayment,
 * ClearTable) or replace them (Normal). The caller gets the checkout record back and receives the
 * new per-payment record through the ref parameter jfzdModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.Common;
using VeltaVia.Modules.CheckoutManager;
using VeltaVia.Modules.MemberManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.CheckoutManager;

namespace VeltaVia.Modules.CheckoutManager
{
    public partial class CheckoutManager
    {
        /// <summary>
        /// 生成收银单据
        /// </summary>
        /// <param name="billPayment">支付方式</param>
        /// <returns></returns>
        private bill_checkout_info saveCheckoutInfo(List<bill_payment> billPayment, ref bill_order_data bill_Order_Data, decimal zhaolingMoney, SpecialPayment spPayment, ref GarviTro.bill_order_data_jfzd jfzdModel, int batch)
        {
            #region 收银单
            //定义收银单对象
            bill_checkout_info billCheckoutInfo = BillsManager.Instance.GetBillCheckoutInfoModel(bill_Order_Data.v_no);
            // A null result means no checkout record exists yet for this order number, so a new
            // one is created; otherwise later steps update and accumulate into the fetched record.
            if (billCheckoutInfo == null)
            {
                
                // The timestamps set here are set again unconditionally a few lines below, so both
                // new and reused records end up with the current time.
                billCheckoutInfo = new bill_checkout_info();
                billCheckoutInfo.t_create_time = DateTime.Now;
                billCheckoutInfo.t_tuidan_time = DateTime.Now;
            }
            //收银单据编号
            billCheckoutInfo.v_bills_no = OrderBillManager.CurrentBillsNo;
            //操作员姓名
            billCheckoutInfo.v_operator_name = PublicVariables.CurrentUser.v_name;
            //操作员编号
            billCheckoutInfo.i_operator_pk = PublicVariables.CurrentUser.pk;
            //创建时间
            billCheckoutInfo.t_create_time = DateTime.Now;
            // Refreshing both times means a reused record takes the time of the latest payment,
            // not the first.
            billCheckoutInfo.t_tuidan_time = DateTime.Now;
            //据信息记录状态
            billCheckoutInfo.i_status = 0;


            //收银员编号
            bill_Order_Data.i_checkout_pk = PublicVariables.CurrentUser.pk;
            //收银员姓名
            bill_Order_Data.v_checkout_name = PublicVariables.CurrentUser.v_name;
            //收银班次编号
            bill_Order_Data.i_shift_pk = PublicVariables.CurrentShiftModel.pk;
            //收款班次名称
            bill_Order_Data.v_shift_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;


            // The leave-order flag starts at 0 for every checkout type; only the NowPayment branch
            // later raises it to 1.
            bill_Order_Data.t_pay_time = DateTime.Now;
            bill_Order_Data.i_leave_order = 0;
            // Appending with += keeps any concession text already on a reused record and adds this
            // payment's voucher text after it.
            billCheckoutInfo.v_concessions_info += djqYHInfo;

            //账单类型，0：收银的账单、1：赊单收款的账单、2：视为赊单添加至会员账单中
            billCheckoutInfo.i_checkout_type = 1;

            // Member number and mobile are copied only when a member is loaded; otherwise whatever
            // the record already holds is left alone.
            if (MemberManager.MemberManager.MemberData != null)
            {
                billCheckoutInfo.v_member_no = MemberManager.MemberManager.MemberData.v_no;
                billCheckoutInfo.v_member_mobile = MemberManager.MemberManager.MemberData.v_mobile;
            }

            //定义针单对象
            jfzdModel = new GarviTro.bill_order_data_jfzd();
            // For free-bill payment, the per-payment record gets status 2 here, and the later
            // status-0 line skips it so that value survives.
            if (spPayment == SpecialPayment.SpecialPaymentFreeBills)
            {
                jfzdModel.i_status = 2;
                //如果是混合支付，需要去sheDanPayment的payMoney
                if (billPayment != null && billPayment.Count > 0)
                {
                    // For a mixed payment, only the OnCredit and QianDan entries count as the
                    // free-bill amount. For example, cash 100 and on-credit 60 give 60.
                    jfzdModel.f_free_bill_money = billPayment.Where(e => e.i_type == (int)ElmeVia.Modules.EnumDefinition.PaymentWay.PaymentType.PaymentType_OnCredit || e.i_type == (int)ElmeVia.Modules.EnumDefinition.PaymentWay.PaymentType.PaymentType_QianDan).Sum(e => e.f_should_income_money);
                    // The same sum is added, not assigned, to the checkout record, so free-bill
                    // amounts from earlier payments on a reused record are kept.
                    billCheckoutInfo.f_free_bill_money += billPayment.Where(e => e.i_type == (int)ElmeVia.Modules.EnumDefinition.PaymentWay.PaymentType.PaymentType_OnCredit || e.i_type == (int)ElmeVia.Modules.EnumDefinition.PaymentWay.PaymentType.PaymentType_QianDan).Sum(e => e.f_should_income_money);
                }
                else//使用赊单支付
                {
                    // With no payment list, the whole consumption amount xiaoFeiMoney is taken as
                    // the free-bill amount.
                    jfzdModel.f_free_bill_money = xiaoFeiMoney;
                    billCheckoutInfo.f_free_bill_money += xiaoFeiMoney;
                }
                //收银单信息变为赊单
                billCheckoutInfo.i_status = 2;
            }

            jfzdModel.v_bills_no = OrderBillManager.CurrentBillsNo;
            //操作员姓名
            jfzdModel.v_operator_name = PublicVariables.CurrentUser.v_name;
            //操作员编号
            jfzdModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            //创建时间
            jfzdModel.t_create_time = DateTime.Now;
            jfzdModel.t_tuidan_time = DateTime.Now;
            //据信息记录状态
            if (spPayment != SpecialPayment.SpecialPaymentFreeBills)
                jfzdModel.i_status = 0;
            jfzdModel.f_room_yh_money = f_room_zhekou_money;//包房打折金额
            jfzdModel.v_bills_no = billCheckoutInfo.v_bills_no;
            // batch is stored as the payment batch number, which tells apart several per-payment
            // records of the same bill.
            jfzdModel.i_fkpc = batch;
            jfzdModel.f_moling_money = molingMoney;
            jfzdModel.f_discount_money = zhekouMoney;
            jfzdModel.f_give_money = zengsongMoney;
            jfzdModel.f_change_money = zhaolingMoney;
            jfzdModel.f_fixed_discount = youhuiMoney;
            jfzdModel.f_yhq_discount_money = djqYHMoney;
            // Total concessions are the sum of seven amounts. For example, fixed 10 + discount 20
            // + gift 0 + rounding 0.5 + reduced opening-room 0 + voucher 5 + guest room 0 = 35.5.
            jfzdModel.f_concessions_money = youhuiMoney + zhekouMoney + zengsongMoney + molingMoney + roomJmKtMoney + djqYHMoney + m_guestRoomYouHuiMoney;

            if (billPayment != null && billPayment.Count > 0)
            {
                // Actual income counts every payment entry except QianDan, so on-credit entries
                // are still counted here while QianDan entries are left out.
                jfzdModel.f_actual_income_money = billPayment.Where(e => e.i_type != (int)ElmeVia.Modules.EnumDefinition.PaymentWay.PaymentType.PaymentType_QianDan).Sum(e => e.f_should_income_money);
            }
            else
            {
                // With no payment list, income is derived from needPay. For example, needPay 300
                // minus concessions 35.5 gives 264.5.
                jfzdModel.f_actual_income_money = needPay - jfzdModel.f_concessions_money;
            }
            jfzdModel.f_receivable_money = xiaoFeiMoney;
            // The per-payment service amount is filled from zhekouMoney, whereas each branch below
            // sets the checkout record's service amount to 0.
            jfzdModel.f_service_money = zhekouMoney;
            jfzdModel.v_concessions_info = djqYHInfo;
            jfzdModel.f_guest_room_yh_money = m_guestRoomYouHuiMoney;
            jfzdModel.f_dxc_money = dxcMoney;
            if (MemberManager.MemberManager.MemberData != null)
            {
                jfzdModel.v_member_no = MemberManager.MemberManager.MemberData.v_no;
                jfzdModel.v_member_mobile = MemberManager.MemberManager.MemberData.v_mobile;
            }

            //账单状态、0：暂结账单 1：支付未结账 2：完成结账、3：撤销
            bill_Order_Data.i_status = 2;
            //根据结账类型来做信息抉择
            switch (checkoutType)
            {
                // The quick-pay branch adds this payment's figures onto the checkout record's
                // running totals, so repeated payments on one order build up.
                case CheckoutType.CheckoutTypeNowPayment://简洁按钮
                    billCheckoutInfo.f_room_yh_money += jfzdModel.f_room_yh_money;//包房打折总金额
                    billCheckoutInfo.f_moling_money += jfzdModel.f_moling_money;
                    billCheckoutInfo.f_discount_money += jfzdModel.f_discount_money;
                    billCheckoutInfo.f_give_money += jfzdModel.f_give_money;
                    billCheckoutInfo.f_change_money += jfzdModel.f_change_money;
                    billCheckoutInfo.f_fixed_discount += jfzdModel.f_fixed_discount;
                    billCheckoutInfo.f_yhq_discount_money += jfzdModel.f_yhq_discount_money;
                    billCheckoutInfo.f_concessions_money += jfzdModel.f_concessions_money;
                    billCheckoutInfo.f_actual_income_money += jfzdModel.f_actual_income_money;
                    billCheckoutInfo.f_receivable_money += jfzdModel.f_receivable_money;
                    billCheckoutInfo.f_guest_room_yh_money += jfzdModel.f_guest_room_yh_money;
               
                    //简洁情况下业务员提成费为0
                    billCheckoutInfo.f_service_money = 0;
                    // Paid money is set to the accumulated receivable total, which includes
                    // earlier payments on a reused record.
                    bill_Order_Data.f_payed_money = billCheckoutInfo.f_receivable_money;
                    //开台金额
                    billCheckoutInfo.f_checkout_room_money = checkoutRoomMoney;
                    billCheckoutInfo.f_checkout_fwf_money = checkoutFwfMoney;

                    // Only this branch sets the leave-order flag to 1.
                    bill_Order_Data.i_leave_order = 1;
                    billCheckoutInfo.f_dxc_money = jfzdModel.f_dxc_money;
                    break;

                // Clear-table also accumulates, but, unlike quick pay, it writes accompaniment
                // amounts and rebuilds the order's money breakdown.
                case CheckoutType.CheckoutTypeClearTable:
                    billCheckoutInfo.f_room_yh_money += jfzdModel.f_room_yh_money;//包房打折总金额
                    billCheckoutInfo.f_moling_money += jfzdModel.f_moling_money;
                    billCheckoutInfo.f_discount_money += jfzdModel.f_discount_money;
                    billCheckoutInfo.f_give_money += jfzdModel.f_give_money;
                    billCheckoutInfo.f_change_money += jfzdModel.f_change_money;
                    billCheckoutInfo.f_fixed_discount += jfzdModel.f_fixed_discount;
                    billCheckoutInfo.f_yhq_discount_money += jfzdModel.f_yhq_discount_money;
                    billCheckoutInfo.f_concessions_money += jfzdModel.f_concessions_money;
                    billCheckoutInfo.f_actual_income_money += jfzdModel.f_actual_income_money;
                    billCheckoutInfo.f_receivable_money += jfzdModel.f_receivable_money;
                    billCheckoutInfo.f_guest_room_yh_money += jfzdModel.f_guest_room_yh_money;
                    
                    //简洁情况下业务员提成费为0
                    billCheckoutInfo.f_service_money = 0;
                    //陪练金额
                    billCheckoutInfo.f_sprring_money = m_peiLianMoney;
                    billCheckoutInfo.f_sprring_yh_money = m_peiLianYouHuiMoney;
                   

                    //开台金额
                    billCheckoutInfo.f_checkout_room_money = checkoutRoomMoney;
                    billCheckoutInfo.f_checkout_fwf_money = checkoutFwfMoney;
                    bill_Order_Data.i_status = 2;
                    // The order total follows the checkout record's accumulated actual income, and
                    // paid money is reset to 0.
                    bill_Order_Data.f_money = billCheckoutInfo.f_actual_income_money;
                    bill_Order_Data.f_payed_money = 0;
                    bill_Order_Data.f_fwf_money = fwfMoney;
                    // Room money includes handMoney on top of roomMoney.
                    bill_Order_Data.f_room_money = roomMoney + handMoney;
                    bill_Order_Data.f_items_money = xiaoFeiMoney;
                    billCheckoutInfo.f_dxc_money = jfzdModel.f_dxc_money;


                    bill_Order_Data.f_kt_room_money = roomKtMoney;
                    bill_Order_Data.f_jm_kt_room_money = roomJmKtMoney;
                    bill_Order_Data.f_guest_room_money = m_guestRoomMoney;
                       
                    // The items amount is what remains of actual income after room-type charges
                    // and the service fee, with the room discount added back. For example, 500 −
                    // 50 guest room − 100 opening room − 80 room − 20 fee + 30 room discount =
                    // 280. This replaces the xiaoFeiMoney value set a few lines earlier.
                    bill_Order_Data.f_items_money = billCheckoutInfo.f_actual_income_money - bill_Order_Data.f_guest_room_money - bill_Order_Data.f_kt_room_money
                        - bill_Order_Data.f_room_money - bill_Order_Data.f_fwf_money + billCheckoutInfo.f_room_yh_money;
                    break;
                case CheckoutType.CheckoutTypeNormal://单餐收银按钮
                    // The single-meal branch assigns rather than adds, so totals on a reused
                    // checkout record are replaced by this payment's figures alone.
                    billCheckoutInfo.f_room_yh_money = jfzdModel.f_room_yh_money;
                    billCheckoutInfo.f_moling_money = jfzdModel.f_moling_money;
                    billCheckoutInfo.f_discount_money = jfzdModel.f_discount_money;
                    billCheckoutInfo.f_give_money = jfzdModel.f_give_money;
                    billCheckoutInfo.f_change_money = jfzdModel.f_change_money;
                    billCheckoutInfo.f_fixed_discount = jfzdModel.f_fixed_discount;
                    billCheckoutInfo.f_yhq_discount_money = jfzdModel.f_yhq_discount_money;
                    billCheckoutInfo.f_concessions_money = jfzdModel.f_concessions_money;
                    billCheckoutInfo.f_actual_income_money = jfzdModel.f_actual_income_money;
                    billCheckoutInfo.f_receivable_money = jfzdModel.f_receivable_money;
                    billCheckoutInfo.f_guest_room_yh_money = jfzdModel.f_guest_room_yh_money;
                 
                    //简洁情况下业务员提成费为0
                    billCheckoutInfo.f_service_money = 0;
                    //陪练金额
                    billCheckoutInfo.f_sprring_money = m_peiLianMoney;
                    billCheckoutInfo.f_sprring_yh_money = m_peiLianYouHuiMoney;
                  

                    //开台金额
                    billCheckoutInfo.f_checkout_room_money = checkoutRoomMoney;
                    billCheckoutInfo.f_checkout_fwf_money = checkoutFwfMoney;
                    bill_Order_Data.i_status = 2;
                    bill_Order_Data.f_money = billCheckoutInfo.f_actual_income_money;
                    bill_Order_Data.f_payed_money = 0;
                    bill_Order_Data.f_fwf_money = fwfMoney;
                    bill_Order_Data.f_room_money = roomMoney + handMoney;
                    billCheckoutInfo.f_dxc_money = jfzdModel.f_dxc_money;


                    bill_Order_Data.f_kt_room_money = roomKtMoney;
                    bill_Order_Data.f_jm_kt_room_money = roomJmKtMoney;
                    bill_Order_Data.f_guest_room_money = m_guestRoomMoney;

                    // The items amount uses the same formula as the clear-table branch, but here
                    // it is based on this payment's income only.
                    bill_Order_Data.f_items_money = billCheckoutInfo.f_actual_income_money - bill_Order_Data.f_guest_room_money - bill_Order_Data.f_kt_room_money
                        - bill_Order_Data.f_room_money - bill_Order_Data.f_fwf_money + billCheckoutInfo.f_room_yh_money;
                    break;
            }
          

            // The order and the new per-payment record reach the caller through the ref
            // parameters, alongside the returned checkout record.
            return billCheckoutInfo;
            #endregion
        }
    }
}
