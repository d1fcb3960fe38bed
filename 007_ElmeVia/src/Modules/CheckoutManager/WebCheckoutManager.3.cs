/*
 * Turns a web checkout request into the stored checkout record for an order, and fills the order
 * and a fresh settlement record along the way. BuildCheckoutInfo loads the order's existing
 * checkout record by order number, or creates one. It copies the operator, shift, time and room
 * amounts from the request onto the record and the order, then works out discount and income
 * totals on the settlement. Those totals are copied back onto the checkout record and the order so
 * that all three agree. The caller gets the checkout record as the return value, and the changed
 * order and new settlement through the ref parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.Common;

namespace ElmeVia.Modules.CheckoutManager
{
    public partial class WebCheckoutManager
    {
        /// <summary>
        /// The param object must be a WebChectoutInfoParam, because every read casts it directly
        /// and any other type throws InvalidCastException. When not null, account, shift and member
        /// must likewise be base_user_account, emp_shift and mem_data. Payments may be null or
        /// empty; then actual income is taken from the request instead.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static GarviTro.bill_checkout_info BuildCheckoutInfo(List<GarviTro.bill_payment> payments, ref GarviTro.bill_order_data order, ref GarviTro.bill_order_data_jfzd settlement, int paymentBatch, object account, object shift, object param, object member)
        {
            // An existing checkout record for the order number is reused, so a repeated checkout
            // updates that record rather than adding a new one.
            GarviTro.bill_checkout_info model = GarviTro.BLL.BillsManagement.BillsManager.Instance.GetBillCheckoutInfoModel(order.v_no);
            if (model == null)
            {
                model = new GarviTro.bill_checkout_info();
                model.t_create_time = new System.DateTime?(ConvertPayTime(((WebChectoutInfoParam)param).payTime));
                model.t_tuidan_time = new System.DateTime?(System.DateTime.Now);
            }
            // From here on the same fields are written whether the record was loaded or created,
            // so a reused record has its times, status and amounts replaced.
            model.v_bills_no = order.v_no;
            model.t_create_time = new System.DateTime?(ConvertPayTime(((WebChectoutInfoParam)param).payTime));
            model.t_tuidan_time = new System.DateTime?(System.DateTime.Now);
            model.i_status = new int?(0);
            if (account != null)
            {
                model.v_operator_name = ((GarviTro.base_user_account)account).v_name;
                model.i_operator_pk = new int?(((GarviTro.base_user_account)account).pk);
                // The cashier is written onto both the checkout record and the order. The
                // settlement later copies its operator from the order, so this step must run
                // first.
                order.i_checkout_pk = new int?(((GarviTro.base_user_account)account).pk);
                order.v_checkout_name = ((GarviTro.base_user_account)account).v_name;
            }
            if (shift != null)
            {
                order.i_shift_pk = new int?(((GarviTro.emp_shift)shift).pk);
                order.v_shift_name = ((GarviTro.emp_shift)shift).v_jiaoban_name;
            }
            order.t_pay_time = ConvertPayTime(((WebChectoutInfoParam)param).payTime);
            order.i_leave_order = new int?(0);
            model.v_concessions_info = ((WebChectoutInfoParam)param).orderBillDetail.youhuiInfo;
            order.f_fwf_money = new decimal?(((WebChectoutInfoParam)param).orderBillDetail.fwfMoney.ConvertStringToDecimal());
            order.f_room_money = new decimal?(((WebChectoutInfoParam)param).orderBillDetail.roomMoney.ConvertStringToDecimal());
            model.f_checkout_room_money = new decimal?(((WebChectoutInfoParam)param).orderBillDetail.roomMoneyDiscount.ConvertStringToDecimal());
            model.f_checkout_fwf_money = new decimal?(((WebChectoutInfoParam)param).orderBillDetail.fwfMoneyDiscount.ConvertStringToDecimal());
            order.f_kt_room_money = new decimal?(((WebChectoutInfoParam)param).orderBillDetail.ktRoomMoneyDiscount.ConvertStringToDecimal());
            // The reduction on the other room charge is the list amount minus the discounted
            // amount, e.g. 100 and 80 give 20. It later feeds the concession total.
            order.f_jm_kt_room_money = new decimal?(((WebChectoutInfoParam)param).orderBillDetail.ktRoomMoney.ConvertStringToDecimal() - ((WebChectoutInfoParam)param).orderBillDetail.ktRoomMoneyDiscount.ConvertStringToDecimal());
            model.v_member_no = order.v_member_no;
            model.i_checkout_type = new int?(1);
            if (member != null)
            {
                model.v_member_mobile = ((GarviTro.mem_data)member).v_mobile;
            }
            // The caller's settlement is always replaced by a new object and is never updated in
            // place.
            settlement = new GarviTro.bill_order_data_jfzd();
            settlement.v_bills_no = order.v_no;
            // Without an account, these keep whatever checkout name and key the order already
            // held.
            settlement.v_operator_name = order.v_checkout_name;
            settlement.i_operator_pk = order.i_checkout_pk;
            settlement.t_create_time = new System.DateTime?(ConvertPayTime(((WebChectoutInfoParam)param).payTime));
            settlement.t_tuidan_time = new System.DateTime?(System.DateTime.Now);
            settlement.i_status = new int?(0);
            // Room discount is the service fee plus the room charge, minus their discounted
            // amounts, e.g. 10 + 100 - 90 - 8 = 12.
            settlement.f_room_yh_money = order.f_fwf_money + order.f_room_money - model.f_checkout_room_money - model.f_checkout_fwf_money;
            settlement.v_bills_no = model.v_bills_no;
            settlement.i_fkpc = new int?(paymentBatch);
            settlement.f_moling_money = new decimal?(((WebChectoutInfoParam)param).orderBillDetail.molingMoney.ConvertStringToDecimal());
            settlement.f_discount_money = new decimal?(((WebChectoutInfoParam)param).orderBillDetail.zhekouMoney.ConvertStringToDecimal());
            settlement.f_give_money = new decimal?(((WebChectoutInfoParam)param).orderBillDetail.zengsongMoney.ConvertStringToDecimal());
            settlement.f_change_money = new decimal?(((WebChectoutInfoParam)param).orderBillDetail.zhaolingMoney.ConvertStringToDecimal());
            settlement.f_fixed_discount = new decimal?(0m);
            settlement.f_yhq_discount_money = new decimal?(0m);
            settlement.f_guest_room_yh_money = new decimal?(0m);
            // The total concession adds the discount, gift and rounding amounts and the
            // room-charge reduction from above. The fixed, coupon and guest-room terms are zero
            // here, so e.g. 20 + 0 + 5 + 20 = 45.
            settlement.f_concessions_money = settlement.f_fixed_discount + settlement.f_discount_money + settlement.f_give_money + settlement.f_moling_money + order.f_jm_kt_room_money + settlement.f_yhq_discount_money + settlement.f_guest_room_yh_money;
            if (payments != null && payments.Count > 0)
            {
                // Only payments whose number contains no "Z" count as income, and the sum is 0
                // when every payment is filtered out.
                settlement.f_actual_income_money = payments.Where(p => !p.v_no.Contains("Z")).Sum(p => p.f_payment);
            }
            else
            {
                settlement.f_actual_income_money = new decimal?(((WebChectoutInfoParam)param).orderBillDetail.shishouMoney.ConvertStringToDecimal());
            }
            settlement.f_receivable_money = new decimal?(((WebChectoutInfoParam)param).orderBillDetail.yingshouMoney.ConvertStringToDecimal());
            settlement.f_service_money = 0m;
            settlement.v_concessions_info = model.v_concessions_info;
            settlement.f_guest_room_yh_money = 0m;
            settlement.f_dxc_money = new decimal?(((WebChectoutInfoParam)param).orderBillDetail.dxcMoney.ConvertStringToDecimal());
            settlement.v_member_no = model.v_member_no;
            settlement.v_member_mobile = model.v_member_mobile;
            // Copying the settlement totals back keeps the checkout record's figures identical to
            // the settlement's.
            model.f_room_yh_money = settlement.f_room_yh_money;
            model.f_moling_money = settlement.f_moling_money;
            model.f_discount_money = settlement.f_discount_money;
            model.f_give_money = settlement.f_give_money;
            model.f_change_money = settlement.f_change_money;
            model.f_fixed_discount = settlement.f_fixed_discount;
            model.f_yhq_discount_money = settlement.f_yhq_discount_money;
            model.f_concessions_money = settlement.f_concessions_money;
            model.f_actual_income_money = settlement.f_actual_income_money;
            model.f_receivable_money = settlement.f_receivable_money;
            model.f_guest_room_yh_money = settlement.f_guest_room_yh_money;
            model.f_service_money = 0m;
            model.f_sprring_money = new decimal?(((WebChectoutInfoParam)param).plMoney.ConvertStringToDecimal());
            // The order's money is the actual income just computed, while its paid amount is set
            // to zero.
            order.i_status = 2;
            order.f_money = model.f_actual_income_money;
            order.f_payed_money = 0m;
            model.f_dxc_money = settlement.f_dxc_money;
            // The staff member is looked up by the request's jzNo. If none matches, the record's
            // staff fields are left as they were.
            GarviTro.emp_staff_info staff = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.GetEmployeeInfoVNoModel(((WebChectoutInfoParam)param).jzNo);
            if (staff != null)
            {
                model.i_operator_staff_pk = new int?(staff.pk);
                model.v_operator_staff_name = staff.v_name;
            }
            order.f_guest_room_money = 0m;
            order.f_items_money = new decimal?(((WebChectoutInfoParam)param).spMoney.ConvertStringToDecimal());
            return model;
        }
    }
}
