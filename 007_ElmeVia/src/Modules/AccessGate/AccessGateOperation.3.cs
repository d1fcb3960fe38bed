/*
 * Builds the unsaved records for a gate consumption charge: one order line priced at a given
 * amount, an order header stamped with the current operator and shift, and a checkout record
 * paired with a payment summary. GetConsumerOrderModel fills the shared
 * PublicVariables.CurrentShiftModel cache when it is empty. GetOrder_Jfzd reads that cache, so
 * calling the header builder first gives the order its shift. GetOrder_Jfzd works through ref
 * parameters: it replaces jfzd, updates the passed order and returns the checkout record.
 */
using System;
using System.Linq;
using GarviTro;
using ElmeVia.Modules.StaticVariables;

namespace ElmeVia.Modules.AccessGate
{
    public partial class AccessGateOperation
    {
        #region 构造消费实体
        /// <summary>
        /// 构造消费实体
        /// </summary>
        /// <returns></returns>
        private static bill_order_item GetConsumerOrder(decimal price)
        {
            // Builds a line with no goods reference (goods pk 0, type -1) and quantity 1 at
            // discount 100. Price, modified price, total and gross profit all equal price, so a
            // price of 25 gives a total of 25 and a gross profit of 25 with zero purchase cost.
            // CurrentUser must be set, or reading i_id throws a NullReferenceException.
            bill_order_item consumeritem = new bill_order_item
            {
                i_goods_pk = 0,
                i_goods_type = -1,
                i_type_pk = 0,
                f_price = price,
                f_member_price = 0,
                i_order_item_type = 0,
                f_purchase_price = 0,
                f_gross_profit = price,
                f_modify_price = price,
                i_ydc = 0,
                i_discount = 100,
                f_amount = 1,
                f_total_money = price,
                f_dc_amount = 0,
                f_zs_amount = 0,
                f_tc_amount = 0,
                f_integral = 0,
                i_ldpc = 0,
                i_operator_pk = PublicVariables.CurrentUser.i_id,
                t_create_time = DateTime.Now,
                i_return_status = 0,
                i_status = 0,
                t_return_operator_time = null,
                i_order_operator_pk = PublicVariables.CurrentUser.i_id,
                f_order_operator_money = 0,
                t_order_operator_time = DateTime.Now,
                i_shift_pk = "",
                i_add_clock_flag = 0,
                chg_rm_no = "",
                s_set_meal_id = "",
                s_bccode = "",
                s_set_meal_name = "",
                i_fkpc = 0,
                i_item_list_type = 0 ,
                s_scxh="",
                s_add_clock_rm="",
                s_confirm = ""




            };
            return consumeritem;
        }
        #endregion










        #region 构造账单实体
        /// <summary>
        /// 构造账单实体
        /// </summary>
        /// <returns></returns>
        private static bill_order_data GetConsumerOrderModel()
        {
            // Only an empty cache triggers the database query. The result is written back to the
            // cache, so later calls and GetOrder_Jfzd reuse it. When the operator has no shift,
            // null is stored and the query runs again on the next call.
            var s = PublicVariables.CurrentShiftModel;
            if (PublicVariables.CurrentShiftModel == null)
            {
                EmpShiftContext shiftCon = new EmpShiftContext();

                // Picks the operator's most recent clock-in as the current shift; with no shift
                // rows the result is null and the bill is created without a shift.
                s = shiftCon.emp_shift.Where(t => t.i_employee_pk == PublicVariables.CurrentUser.i_id).OrderByDescending(t => t.t_clockin_datetime).FirstOrDefault();

                PublicVariables.CurrentShiftModel = s;
            }

            // Creates the header with status 1 and every money field at 0. Its shift id is read
            // back from the cache just filled, so it is null when no shift row exists.
            bill_order_data consumerorder = new bill_order_data
            { 
                i_kt_type = 0,
                t_expect_back_time = DateTime.Now,
                t_return_back_time = DateTime.Now,
                f_money = 0,
                f_payed_money = 0,
                f_fwf_money = 0,
                f_room_money = 0,
                f_guest_room_money = 0,
                i_operator_pk = ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.i_id,
                t_create_time = DateTime.Now,
                i_status = 1,
                s_receipt_no = "",
                s_plan_no = "",
                s_confirm = "",
                i_shift_pk = ElmeVia.Modules.StaticVariables.PublicVariables.CurrentShiftModel?.i_id,
                i_leave_order = 0,
                f_kt_room_money = 0,
                f_jm_kt_room_money = 0

            };
            return consumerorder;
        }
        #endregion




        #region 构造收款实体
        /// <summary>
        /// 构造收款实体
        /// </summary>
        /// <param name="totalmoney"></param>
        /// <param name="item"></param>
        /// <returns></returns> 
        private static bill_checkout_info GetOrder_Jfzd(ref bill_order_data order, decimal totalmoney, Object item, ref bill_order_data_jfzd jfzd,int fcpk)
        {
            bill_checkout_info model = new bill_checkout_info();
           
            model.i_status = 0;
            model.i_operator_pk = ElmeVia.Modules.StaticVariables.PublicVariables.CurrentUser.i_id;
            model.t_create_time = DateTime.Now;
            model.t_tuidan_time = DateTime.Now;
            // The checkout pk is the current user's id, the same value used as the operator.
            order.i_checkout_pk = PublicVariables.CurrentUser.i_id;
            // The shift id is read from CurrentShiftModel (GetConsumerOrderModel caches it); with
            // no shift the order keeps none.
            order.i_shift_pk = PublicVariables.CurrentShiftModel?.i_id;
            order.i_leave_order = 0;
            // With a null item, the checkout id and name keep their default values.
            if (item != null)
            {
                model.i_checkout_id = GetCheckoutId(item);
                model.s_checkout_name = GetCheckoutName(item);
            }

            // The caller's jfzd variable is replaced with a new object rather than updated, and
            // its fkpc comes from fcpk.
            jfzd = new bill_order_data_jfzd();
            jfzd.i_fkpc =fcpk;
            jfzd.t_create_time = DateTime.Now;
            jfzd.t_tuidan_time = DateTime.Now;

            // Receivable and actual income both equal totalmoney while every reduction is 0. For
            // example, totalmoney 40 gives receivable 40, actual income 40 and change 0.
            jfzd.f_receivable_money = totalmoney;

            jfzd.f_concessions_money = 0;
            jfzd.f_change_money = 0;
            jfzd.f_discount_money = 0;
            jfzd.f_fixed_discount = 0;

            jfzd.f_guest_room_yh_money = 0;
            jfzd.f_moling_money = 0;
            jfzd.f_room_yh_money = 0;
            jfzd.i_operator_pk = PublicVariables.CurrentUser.i_id;

            jfzd.f_give_money = 0;
            jfzd.i_status = 0;
            jfzd.f_actual_income_money = totalmoney;
            jfzd.f_service_money = 0;
            jfzd.f_yhq_discount_money = 0;
            jfzd.f_moling_money = 0;
            jfzd.f_room_yh_money = 0;
            model.i_status = 0;
            jfzd.i_checkout_pk = PublicVariables.CurrentUser.i_id;

            // Each amount on the checkout record is copied from the payment summary, so the two
            // records carry identical figures.
            model.f_actual_income_money = jfzd.f_actual_income_money;
            model.f_concessions_money = jfzd.f_concessions_money;
            model.f_fixed_discount = jfzd.f_fixed_discount;
            model.f_change_money =jfzd.f_change_money;
            model.f_service_money = jfzd.f_service_money;
            model.f_discount_money = jfzd.f_discount_money;
            model.f_yhq_discount_money = jfzd.f_yhq_discount_money;
            model.f_receivable_money = jfzd.f_receivable_money;
            model.f_guest_room_yh_money = jfzd.f_guest_room_yh_money;
            model.f_moling_money = jfzd.f_moling_money;
            model.f_give_money = jfzd.f_give_money;
            model.f_room_yh_money = jfzd.f_room_yh_money;

            // Sets the order to status 2 with f_money equal to the amount collected. Room, service
            // and paid money fields are set to 0, and the people count is set to 0.
            order.i_status = 2;
            order.f_money = model.f_actual_income_money;
            order.i_people = 0;

            order.f_room_money =0;
            order.f_guest_room_money = 0;
            order.f_fwf_money = 0;
            order.f_jm_kt_room_money = 0;
            order.f_kt_room_money = 0;
            order.f_payed_money = 0;
      

            return model;
        }
        #endregion

    }
}
