/*
 * Builds a bar-counter order bill from the checkout manager's current state: bill number,
 * operator, shift, handwritten number, remark and return-bill fields. The record is filled in
 * memory and returned to the caller, not written here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.CheckoutManager;

namespace VeltaVia.Modules.CheckoutManager
{
    public partial class CheckoutManager
    {
        #region 方法

        /// <summary>
        /// 自动保存账单
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bill_order_data saveOrderBills()
        {
            var orderdata = new bill_order_data();

            // An empty current bill number, or one that already has a checkout record, gets a
            // freshly generated number. This keeps a settled number from being reused.
            bill_checkout_info billsCheckoutInfo =
                BillsManager.Instance.GetBillCheckoutInfoModel(OrderBillManager.CurrentBillsNo);
            //判定为退账单的结账,账单号传与原单相同
            if (string.IsNullOrEmpty(OrderBillManager.CurrentBillsNo) ||
                billsCheckoutInfo != null)
            {
                OrderBillManager.CurrentBillsNo = OrderBillManager.createOrderNo();
            }

            orderdata.v_no = OrderBillManager.CurrentBillsNo;
            // The related-bill number points at the bill's own number.
            orderdata.v_relevance_no = orderdata.v_no;
            // Each timestamp takes its own DateTime.Now, so the four values can differ by a few
            // ticks.
            orderdata.t_start_time = DateTime.Now;
            orderdata.t_open_room_time = DateTime.Now;
            orderdata.t_pay_time = DateTime.Now;
            orderdata.t_return_back_time = DateTime.Now;
            // CurrentUser and CurrentShiftModel must be set, or these reads throw a
            // NullReferenceException.
            orderdata.i_operator_pk = PublicVariables.CurrentUser.pk;
            orderdata.v_operator_name = PublicVariables.CurrentUser.v_name;
            // Status starts at 1 and is replaced by 3 for return bills.
            orderdata.i_status = 1;
            orderdata.v_room_name = "吧台";
            orderdata.v_handwork_no = handworkNo;
            orderdata.i_shift_pk = PublicVariables.CurrentShiftModel.pk;
            orderdata.v_shift_name = PublicVariables.CurrentShiftModel.v_jiaoban_name;
            // All three money totals start at zero.
            orderdata.f_fwf_money = 0;
            orderdata.f_room_money = 0;
            orderdata.f_money = 0;
            orderdata.v_mark = remark;

            //会员扣点类型 0现金结账 1会员记账 2会员结账
            orderdata.i_kt_type = 0;
            orderdata.v_kt_no = PublicVariables.CurrentUser.v_no;
            orderdata.v_kt_name = PublicVariables.CurrentUser.v_name;

            // A return bill gets status 3 and the chargeback flag, and links back to the bill it
            // reverses.
            if (isReturnBills)
            {
                orderdata.i_status = 3;
                orderdata.i_chargeback = 1;
                orderdata.v_return_before_no = returnBeforeBillNo;
            }

            return orderdata;
        }

        #endregion 方法
    }
}
