/*
 * Builds the data that a web checkout saves: the bill record, its payment lines and any coupon-use
 * records. SetBillSaveData either updates the existing bill or makes a new bill linked to it,
 * depending on whether the incoming number differs from the original. ProjomdBillPaymentData then
 * turns each pay detail into a bill_payment, taking the operator from the bill's checkout fields,
 * and adds coupon-use records to a list the caller passes by reference.
 * judgmdEmpShiftDataIfEmpNoShiftPk supplies the shift that SetBillSaveData stamps onto the bill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.MemberManagement;
using GarviTro.Common;
using ElmeVia.Modules.LogManager;

namespace ElmeVia.Modules.CheckoutManager
{
    /// <summary>
    /// WEB退房模块
    /// </summary>
    public partial class WebCheckoutManager
    {
        /// <summary>
        /// 拼接要保存到账单的数据
        /// </summary>
        /// <param name="webChectoutInfoParam"></param>
        /// <param name="billData"></param>
        /// <param name="empShift"></param>
        /// <param name="userData"></param>
        /// <returns></returns>
        private static bill_order_data SetBillSaveData(object webChectoutInfoParam, object billData, object empShift, object userData)
        {
            bill_order_data newBill = new bill_order_data();
            // When the incoming number equals the original number, the existing bill object is
            // changed in place and returned, so the caller gets the same instance back. Otherwise
            // a separate bill is built and the original is left untouched.
            if (((WebChectoutInfoParam)webChectoutInfoParam).no == ((WebChectoutInfoParam)webChectoutInfoParam).originalNo)
            {
                // A null user clears the operator and checkout fields to 0 and an empty name
                // rather than keeping the values the bill already had.
                if (userData != null)
                {
                    ((bill_order_data)billData).i_operator_pk = ((base_user_account)userData).pk;
                    ((bill_order_data)billData).v_operator_name = ((base_user_account)userData).v_name;
                    ((bill_order_data)billData).i_checkout_pk = ((base_user_account)userData).pk;
                    ((bill_order_data)billData).v_checkout_name = ((base_user_account)userData).v_name;
                }
                else
                {
                    ((bill_order_data)billData).i_operator_pk = 0;
                    ((bill_order_data)billData).v_operator_name = "";
                    ((bill_order_data)billData).i_checkout_pk = 0;
                    ((bill_order_data)billData).v_checkout_name = "";
                }
                // With no shift, the bill keeps whatever shift it already carried.
                if (empShift != null)
                {
                    ((bill_order_data)billData).i_shift_pk = ((emp_shift)empShift).pk;
                    ((bill_order_data)billData).v_shift_no = ((emp_shift)empShift).v_no;
                }
                ((bill_order_data)billData).remark = ((WebChectoutInfoParam)webChectoutInfoParam).remark;
                return (bill_order_data)billData;
            }
            string serialno = ((WebChectoutInfoParam)webChectoutInfoParam).no;
            newBill.v_no = serialno;
            // The new bill points back to the source bill through v_original_no, and the source
            // number is also appended to the remark below. For example, remark "late" on source
            // bill B001 becomes "late (B001)".
            newBill.v_original_no = ((bill_order_data)billData).v_no;
            newBill.t_time = DateTime.Now;
            newBill.t_checkin_time = DateTime.Now;
            // The pay time comes from the request string, while the other timestamps are set to
            // the current time.
            newBill.t_pay_time = ((WebChectoutInfoParam)webChectoutInfoParam).payTime.StrTimeToDateTime();
            newBill.t_return_back_time = DateTime.Now;
            // Same operator and checkout rule as the in-place branch: the user's pk and name, or 0
            // and "" when there is no user.
            if (userData != null)
            {
                newBill.i_operator_pk = ((base_user_account)userData).pk;
                newBill.v_operator_name = ((base_user_account)userData).v_name;
                newBill.i_checkout_pk = ((base_user_account)userData).pk;
                newBill.v_checkout_name = ((base_user_account)userData).v_name;
            }
            else
            {
                newBill.i_operator_pk = 0;
                newBill.v_operator_name = "";
                newBill.i_checkout_pk = 0;
                newBill.v_checkout_name = "";
            }
            newBill.i_status = 1;
            newBill.v_room_no = ((bill_order_data)billData).v_room_no;
            newBill.i_room_type_pk = ((bill_order_data)billData).i_room_type_pk;
            if (empShift != null)
            {
                newBill.i_shift_pk = ((emp_shift)empShift).pk;
                newBill.v_shift_no = ((emp_shift)empShift).v_no;
            }
            newBill.i_room_pk = ((bill_order_data)billData).i_room_pk;
            newBill.i_fkpc = ((bill_order_data)billData).i_fkpc;
            newBill.v_room_no = ((bill_order_data)billData).v_room_no;
            // The service, room and total money are zeroed, so the linked bill carries no amounts
            // of its own.
            newBill.f_fwf_money = 0;
            newBill.f_room_money = 0;
            newBill.f_money = 0;
            newBill.remark = ((WebChectoutInfoParam)webChectoutInfoParam).remark + " (" + ((bill_order_data)billData).v_no + ")";
            return newBill;
        }
        /// <summary>
        /// 拼接保存数据
        /// </summary>
        /// <param name="webChectoutInfoParam"></param>
        /// <param name="billData"></param>
        /// <param name="useRecordDatas"></param>
        /// <param name="shopPk"></param>
        /// <param name="userAccount"></param>
        /// <returns></returns>
        private static List<bill_payment> ProjomdBillPaymentData(object webChectoutInfoParam, object billData, ref List<sale_coupons_use_record> useRecordDatas, int shopPk, object userAccount)
        {
            // A null pay-detail list returns null, not an empty list, so callers must check for
            // null before using the result.
            if (((WebChectoutInfoParam)webChectoutInfoParam).orderPayDetail == null)
            {
                return null;
            }
            // The cashier-way list and the employee are loaded once before the loop, and every
            // detail is matched against them.
            List<base_cashier_way> cashierWayData = CashierWayManager.Instance.GetCashierWayModelList();
            base_cashier_way cwItem = null;
            List<bill_payment> payments = new List<bill_payment>();
            sale_coupons_use_record item = null;
            // The employee is looked up by jzNo and may be null. In that case the payments get no
            // operator staff fields.
            emp_staff_info employeeData = EmployeeManager.Instance.GetEmployeeInfoVNoModel(((WebChectoutInfoParam)webChectoutInfoParam).jzNo);

            foreach (WebChectoutInfoParamOrderPayDetail detail in ((WebChectoutInfoParam)webChectoutInfoParam).orderPayDetail)
            {

                // The cashier way is matched on v_no. If nothing matches, the payment is still
                // added, but without a type, a cashier-way pk or a coupon record.
                cwItem = cashierWayData.FirstOrDefault(t => t.v_no == detail.shouyinNo);
                bill_payment tmpPaymentItem = new bill_payment();
                tmpPaymentItem.f_realized_income_money = detail.shishouMoney.ConvertStringToDecimal();
                tmpPaymentItem.f_amount = detail.juanAmount.ConvertStringToDecimal();
                tmpPaymentItem.f_change_money = detail.zhaolingMoney.ConvertStringToDecimal();
                // The amount due is the amount received minus the change. For example, 100
                // received with 20 change gives 80.
                tmpPaymentItem.f_should_income_money = tmpPaymentItem.f_realized_income_money - tmpPaymentItem.f_change_money;
                tmpPaymentItem.v_bill_no = ((bill_order_data)billData).v_no;
                tmpPaymentItem.v_cashierway_name = detail.shouyinName;
                tmpPaymentItem.i_deposit_type = 0;
                tmpPaymentItem.i_fkpc = shopPk;
                tmpPaymentItem.v_member_card_no = detail.memCardNo;
                tmpPaymentItem.v_member_name = detail.memName;
                tmpPaymentItem.v_member_no = detail.memNo;
                tmpPaymentItem.f_djq_ss_money = detail.djqSsMoney.ConvertStringToDecimal();
                tmpPaymentItem.f_djq_dikou_money = detail.djqDikouMoney.ConvertStringToDecimal();
                if (cwItem != null)
                {
                    tmpPaymentItem.v_zhifu_type = detail.payType;
                    // i_payment_type is read with .Value, so a matched cashier way with a null
                    // payment type throws here.
                    tmpPaymentItem.i_type = cwItem.i_payment_type.Value;
                    tmpPaymentItem.i_cashierway_pk = cwItem.pk;
                    if (cwItem.i_payment_type.Value == 6) //如果是优惠券
                    {
                        //记录优惠劵消耗记录
                        tmpPaymentItem.v_ticket_name = cwItem.v_payment_way; //名称复制到消费记录
                        // The coupon log entry is written only when a member card number is
                        // present.
                        if (!string.IsNullOrEmpty(tmpPaymentItem.v_member_card_no))
                        {
                            // Any exception while formatting or writing the log is swallowed, so a
                            // logging failure does not stop the payment list from being built.
                            try
                            {
                                string remark = string.Format("{0} 为会员 {1}[优惠劵:{2},{3}] 抵扣消费:{4}"
                                        , ((base_user_account)userAccount).v_name
                                        , ((base_user_account)userAccount).v_no
                                        , cwItem.v_payment_way
                                        , cwItem.v_no
                                        , tmpPaymentItem.v_member_card_no
                                        , tmpPaymentItem.f_amount);
                                SystemLogger.InsertLoggerToSystem("SYSTEM_LOG_OP_TYPE_COUPON_USED", remark, 0);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        //记录优惠劵使用情况

                        item = new sale_coupons_use_record();
                        item.f_amount = tmpPaymentItem.f_amount;
                        item.f_coupon_price = cwItem.f_shishou_momey;
                        // The coupon total is the quantity times the coupon's unit price from the
                        // cashier way. For example, 3 coupons at 50 gives 150. The actual value is
                        // taken separately from djqSsMoney.
                        item.f_coupon_total = item.f_amount * item.f_coupon_price;
                        item.f_coupon_actual = tmpPaymentItem.f_djq_ss_money;
                        item.t_time = DateTime.Now;
                        item.i_cashierway_pk = cwItem.pk;
                        item.v_cashierway_name = cwItem.v_payment_way;
                        item.v_bill_no = tmpPaymentItem.v_bill_no;
                        item.v_coupon_name = cwItem.v_payment_way;
                        item.v_coupon_no = cwItem.v_no;
                        item.i_operator_pk = ((bill_order_data)billData).i_checkout_pk;
                        item.v_operator_name = ((bill_order_data)billData).v_checkout_name;
                        // The caller's list is created only when the first coupon appears. A
                        // caller that passes null gets a new list back through ref only if there
                        // are coupons.
                        if (useRecordDatas == null)
                        {
                            useRecordDatas = new List<sale_coupons_use_record>();
                        }
                        useRecordDatas.Add(item);
                    }
                }

                // The operator comes from the bill's checkout fields. When the bill is the one
                // SetBillSaveData returned, this is the checkout user set there.
                tmpPaymentItem.i_operator_pk = ((bill_order_data)billData).i_checkout_pk;
                tmpPaymentItem.v_operator_name = ((bill_order_data)billData).v_checkout_name;
                tmpPaymentItem.t_time = DateTime.Now;

                if (employeeData != null)
                {
                    tmpPaymentItem.i_operator_staff_pk = employeeData.pk;
                    tmpPaymentItem.v_operator_staff_name = employeeData.v_name;
                }
                payments.Add(tmpPaymentItem);
            }
            return payments;
        }
        /// <summary>
        /// 查询可用的交班对象
        /// </summary>
        /// <param name="webChectoutInfoParam"></param>
        /// <returns></returns>
        private static emp_shift judgmdEmpShiftDataIfEmpNoShiftPk(object webChectoutInfoParam)
        {
            // The method returns null unless the operator pk is positive and the lookup finds a
            // shift.
            emp_shift empShift = null;
            if (((WebChectoutInfoParam)webChectoutInfoParam).iOperatorPk > 0)
            {
                empShift = ShiftManager.Instance.GetEmployeeShiftInfoModel(((WebChectoutInfoParam)webChectoutInfoParam).iOperatorPk);
                // A negative iShiftPk discards the shift that was just found, so SetBillSaveData
                // then leaves the bill's shift fields unchanged.
                if (((WebChectoutInfoParam)webChectoutInfoParam).iShiftPk < 0)
                {
                    empShift = null;
                }
            }
            return empShift;
        }
    }
}
