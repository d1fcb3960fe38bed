/*
 * Builds negated counterparts of order lines. copyPreOrderItem clones a bill_prestore_item field
 * by field. The two merge methods use that clone to insert a line after each qualifying line whose
 * i_status is 1, with f_amount and f_total_money negated and pk set to 0. mergeAddTuiDishes takes
 * the qualifying lines from the list it edits, while mergeSellAddDishes takes them from a second
 * list and inserts into the first. Both change the passed list in place and return that same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElmeVia.Modules.ItemsManager
{
    /// <summary>
    /// 已下单商品通用管理类
    /// </summary>
    public partial class ItemsComManager
    {
        /// <summary>
        /// 复制预下单商品
        /// </summary>
        public static GarviTro.bill_prestore_item copyPreOrderItem(GarviTro.bill_prestore_item item)
        {
            // Copies every listed field except pk, so the copy has no key of its own. A null item
            // throws on the first read.
            GarviTro.bill_prestore_item _ddspItem = null;
            _ddspItem = new GarviTro.bill_prestore_item();
            _ddspItem.f_amount = item.f_amount;
            _ddspItem.i_ldpc = item.i_ldpc;
            _ddspItem.i_item_emp_serve = item.i_item_emp_serve;
            _ddspItem.i_item_emp_serve_gender = item.i_item_emp_serve_gender;
            _ddspItem.i_jfjz = item.i_jfjz;
            _ddspItem.v_bills_no = item.v_bills_no;
            _ddspItem.v_sp_name = item.v_sp_name;
            _ddspItem.v_sp_no = item.v_sp_no;
            _ddspItem.v_room_name = item.v_room_name;
            _ddspItem.v_room_no = item.v_room_no;
            _ddspItem.v_hand_no = item.v_hand_no;
            _ddspItem.i_salesman_pk = item.i_salesman_pk;
            _ddspItem.f_salesman_money = item.f_salesman_money;
            _ddspItem.t_tc_time = item.t_tc_time;
            _ddspItem.t_dc_time = item.t_dc_time;
            _ddspItem.i_dstx_time = item.i_dstx_time;
            _ddspItem.i_kq_dstx = item.i_kq_dstx;
            _ddspItem.i_cpzs_type = item.i_cpzs_type;
            _ddspItem.i_chuda_type = item.i_chuda_type;
            _ddspItem.i_chuda = item.i_chuda;
            _ddspItem.i_cuicai = item.i_cuicai;
            _ddspItem.f_item_integral = item.f_item_integral;

            _ddspItem.i_kq_yybb = item.i_kq_yybb;
            _ddspItem.f_return_amount = item.f_return_amount;
            _ddspItem.f_member_price = item.f_member_price;
            _ddspItem.i_add_clock_flag = item.i_add_clock_flag;
            _ddspItem.f_modify_price = item.f_modify_price;
            _ddspItem.i_fkpc = item.i_fkpc;
            _ddspItem.i_tcry_pk = item.i_tcry_pk;
            _ddspItem.t_place_order_time = item.t_place_order_time;
            _ddspItem.t_create_time = item.t_create_time;
            _ddspItem.i_delete = item.i_delete;

            _ddspItem.i_status = item.i_status;
            _ddspItem.i_op_status = item.i_op_status;
            _ddspItem.i_pay_status = item.i_pay_status;
            _ddspItem.i_item_pk = item.i_item_pk;
            _ddspItem.i_item_classify = item.i_item_classify;
            _ddspItem.i_service_duration = item.i_service_duration;
            _ddspItem.f_price = item.f_price;
            _ddspItem.f_total_money = item.f_total_money;
            _ddspItem.i_discount = item.i_discount;
            _ddspItem.i_sort_num = item.i_sort_num;
            _ddspItem.i_ydc = item.i_ydc;
            _ddspItem.i_operator_pk = item.i_operator_pk;
            // The result is a separate object, so callers can change its amounts and pk without
            // touching the source line.
            return _ddspItem;
        }

        /// <summary>
        /// 合并会员端退货菜
        /// </summary>
        public static List<GarviTro.bill_prestore_item> mergeAddTuiDishes(List<GarviTro.bill_prestore_item>  ddspList)
        {
            // A null or empty list is returned as it is, so a null input gives null back.
            if (ddspList == null || ddspList.Count == 0)
                return ddspList;
            // Filtering into a separate list first means the loop does not walk ddspList while
            // Insert grows it; enumerating a List<T> while it changes would throw
            // InvalidOperationException.
            var allLists = new List<GarviTro.bill_prestore_item>(ddspList.Where(t => t.i_status == 1).ToList());
            GarviTro.bill_prestore_item _ddspItem = null;
            foreach (var ddspItem in allLists)
            {
                // Only lines with a room name, room number, item name or hand number get a negated
                // copy. Other returned lines (i_status 1) are left alone.
                if (!string.IsNullOrEmpty(ddspItem.v_room_name)
                    || !string.IsNullOrEmpty(ddspItem.v_room_no)
                    || !string.IsNullOrEmpty(ddspItem.v_sp_name)
                    || !string.IsNullOrEmpty(ddspItem.v_hand_no))
                {
                    // IndexOf is run again for each line because earlier inserts shift positions.
                    // Example: in [A, B, C] with A and C qualifying, A's copy goes to index 1,
                    // giving [A, A', B, C]; then C is found at 3 and its copy lands at 4.
                    var idx = ddspList.IndexOf(ddspItem);
                    _ddspItem = copyPreOrderItem(ddspItem);
                    // Example: amount 2 and total 30 become -2 and -30, while the other fields,
                    // prices included, keep their sign.
                    _ddspItem.f_amount = -ddspItem.f_amount;
                    _ddspItem.f_total_money = -ddspItem.f_total_money;
                    // pk is set to 0 here, whatever value the constructor left in it.
                    _ddspItem.pk = 0;
                    // The pre-increment places the copy directly after its source line.
                    ddspList.Insert(++idx, _ddspItem);
                }
            }
            return ddspList;
        }

        /// <summary>
        /// 合并卖服务下单自动加
        /// </summary>
        public static List<GarviTro.bill_prestore_item> mergeSellAddDishes(List<GarviTro.bill_prestore_item> ddspList, List<GarviTro.bill_prestore_item> allLists)
        {
            // Only ddspList is checked here; a null allLists makes the Where call throw
            // ArgumentNullException.
            if (ddspList == null || ddspList.Count == 0)
                return ddspList;
            // Qualifying lines come from allLists, but inserts go into ddspList, and the two may
            // be different lists.
            var lstLists = allLists.Where(t => t.i_status == 1).ToList();
            GarviTro.bill_prestore_item _ddspItem = null;
            foreach (var ddspItem in lstLists)
            {
                if (!string.IsNullOrEmpty(ddspItem.v_room_name)
                    || !string.IsNullOrEmpty(ddspItem.v_room_no)
                    || !string.IsNullOrEmpty(ddspItem.v_sp_name)
                    || !string.IsNullOrEmpty(ddspItem.v_hand_no))
                {
                    // If the line is not in ddspList, IndexOf gives -1, the increment makes it 0,
                    // and the negated copy is inserted at the front of ddspList.
                    var idx = ddspList.IndexOf(ddspItem);
                    _ddspItem = copyPreOrderItem(ddspItem);
                    _ddspItem.f_amount = -ddspItem.f_amount;
                    _ddspItem.f_total_money = -ddspItem.f_total_money;
                    _ddspItem.pk = 0;
                    ddspList.Insert(++idx, _ddspItem);
                }
            }
            // Returns the same ddspList instance, now holding the added copies.
            return ddspList;
        }
    }
}
