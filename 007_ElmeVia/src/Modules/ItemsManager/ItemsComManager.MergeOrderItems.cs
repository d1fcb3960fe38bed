/*
 * Expands order-item and prestore-item lists so that flagged rows are each followed by a
 * counterpart row whose amount and total money are negated, so each pair sums to zero. The three
 * merge methods all snapshot the matching rows first, then insert a copy directly after each one
 * in the caller's list. They change that list in place and return the same reference. Order rows
 * are duplicated through copyOrderItem, which resets pk and can add the 【赠送】 prefix to the name.
 */
using System.Collections.Generic;
using System.Linq;
using GarviTro;

namespace ElmeVia.Modules.ItemsManager
{
    public partial class ItemsComManager
    {
        /// <summary>
        /// Works only on status-2 rows that carry a room or sp value. A null or empty list is
        /// returned unchanged.
        /// </summary>
        public static List<bill_order_item> mergeAddTuiDishes(List<bill_order_item> ddspList)
        {
            if (ddspList == null || ddspList.Count == 0)
            {
                return ddspList;
            }

            // The matches are copied into a separate list so that ddspList can grow inside the
            // loop without disturbing the enumeration.
            List<bill_order_item> tuiDishes = ddspList.Where(w => w.i_status == 2).ToList();
            foreach (var item in tuiDishes)
            {
                // A row whose room name, room no, sp name and sp no are all null or empty gets no
                // counterpart row.
                if (!string.IsNullOrEmpty(item.v_room_name) || !string.IsNullOrEmpty(item.v_room_no) || !string.IsNullOrEmpty(item.v_sp_name) || !string.IsNullOrEmpty(item.v_sp_no))
                {
                    // The name is turned into an empty string here so that the later Contains
                    // calls never run on null.
                    if (string.IsNullOrEmpty(item.v_goods_name))
                    {
                        item.v_goods_name = "";
                    }

                    if (item.i_status == 1 && !item.v_goods_name.Contains("【赠送】"))
                    {
                        var originItem = ddspList.FirstOrDefault(w => (w.v_room_name == item.v_room_name || w.v_room_no == item.v_room_no || w.v_sp_name == item.v_sp_name || w.v_sp_no == item.v_sp_no) && w.v_hand_no == item.v_hand_no && w.v_goods_no == item.v_goods_no && w.v_specs == item.v_specs && w.t_create_time < item.t_create_time && w.i_ydc == 0);
                        if (originItem != null)
                        {
                            //此菜是之前点的，修改原记录为赠送菜品
                            if (originItem.i_status == 1 && !originItem.v_goods_name.Contains("【赠送】"))
                            {
                                originItem.v_goods_name = "【赠送】" + item.v_goods_name;
                            }
                        }
                    }

                    //对退菜插入item
                    var itemIndex = ddspList.IndexOf(item);
                    // copyOrderItem always gives the copy a non-null name, so the Replace on the
                    // next line cannot hit null.
                    var itemNew = copyOrderItem(item);
                    // Example: an original row with amount 3 and total 90 gets a counterpart with
                    // amount -3 and total -90, so the pair nets to zero.
                    itemNew.f_amount = -item.f_amount;
                    itemNew.v_goods_name = itemNew.v_goods_name.Replace("【赠送】", ""); //退菜不能统计
                    itemNew.i_status = 1;
                    itemNew.f_total_money = -item.f_total_money;
                    itemNew.pk = 0;   //微软List添加重复数据，解决 
                    // The pre-increment places the new row right after the original. Because
                    // IndexOf is called fresh for each row, rows inserted in earlier passes cannot
                    // misplace later ones.
                    ddspList.Insert(++itemIndex, itemNew);
                }

            }

            return ddspList;
        }

        /// <summary>
        /// Prestore version of the same pattern. The guard checks v_hand_no instead of v_sp_no, and
        /// the copy keeps the name and status it received from copyPreOrderItem; only amount, total
        /// and pk change.
        /// </summary>
        public static List<bill_prestore_item> mergeAdvanceAddTuiDishes(List<bill_prestore_item> ddspList)
        {
            if (ddspList == null || ddspList.Count == 0)
            {
                return ddspList;
            }

            List<bill_prestore_item> tuiDishes = ddspList.Where(w => w.i_status == 2).ToList();
            foreach (var item in tuiDishes)
            {
                if (!string.IsNullOrEmpty(item.v_room_name) || !string.IsNullOrEmpty(item.v_room_no) || !string.IsNullOrEmpty(item.v_sp_name) || !string.IsNullOrEmpty(item.v_hand_no))
                {

                    //对退菜插入item
                    var itemIndex = ddspList.IndexOf(item);
                    var itemNew = VallaNia.Modules.CheckOutPrintManager.CheckOutPrint.ItemsComManager.copyPreOrderItem(item);
                    itemNew.f_amount = -item.f_amount;
                    itemNew.f_total_money = -item.f_total_money;
                    itemNew.pk = 0;   //微软List添加重复数据，解决 
                    ddspList.Insert(++itemIndex, itemNew);
                }

            }

            return ddspList;
        }

        /// <summary>
        /// Takes status-4 rows from allLists and inserts their negated copies, set to status 0,
        /// into ddspList. The early return looks only at ddspList.
        /// </summary>
        public static List<bill_order_item> mergeSellAddDishes(List<bill_order_item> ddspList, List<bill_order_item> allLists)
        {
            if (ddspList == null || ddspList.Count == 0)
            {
                return ddspList;
            }

            List<bill_order_item> tuiDishes = allLists.Where(w => w.i_status == 4).ToList();
            foreach (var item in tuiDishes)
            {
                if (!string.IsNullOrEmpty(item.v_room_name) || !string.IsNullOrEmpty(item.v_room_no) || !string.IsNullOrEmpty(item.v_sp_name) || !string.IsNullOrEmpty(item.v_hand_no))
                {
                    // If the row is not in ddspList, IndexOf returns -1, the increment makes it 0,
                    // and the counterpart goes to the front of the list.
                    var itemIndex = ddspList.IndexOf(item);
                    var itemNew = copyOrderItem(item);
                    itemNew.f_amount = -item.f_amount;
                    itemNew.v_goods_name = itemNew.v_goods_name.Replace("【赠送】", ""); //退菜不能统计
                    // Status 0 marks these counterparts, where mergeAddTuiDishes uses status 1.
                    itemNew.i_status = 0;
                    itemNew.f_total_money = -item.f_total_money;
                    itemNew.pk = 0;   //微软List添加重复数据，解决 
                    ddspList.Insert(++itemIndex, itemNew);

                }

            }

            return ddspList;
        }

        /// <summary>
        /// 复制下单菜品
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bill_order_item copyOrderItem(bill_order_item item)
        {
            // Builds a new instance field by field, so later edits to the copy leave the source
            // row untouched.
            bill_order_item t = new bill_order_item();
            t.pk = 0;
            t.i_operator_pk = item.i_operator_pk;
            t.i_order_operator_pk = item.i_order_operator_pk;
            t.v_goods_no = item.v_goods_no;
		    t.v_specs = item.v_specs;
		    t.v_goods_name = item.v_goods_name;
            // A null source name becomes an empty string, so the copy's name is never null.
            if (string.IsNullOrEmpty(t.v_goods_name))
            {
                t.v_goods_name = "";
            }
            // Only status-1 rows get the prefix, and never twice. For example, a status-1 row
            // named "Tea" becomes "【赠送】Tea", while a status-2 or status-4 row keeps its name as it
            // is.
            if (item.i_status == 1 && !t.v_goods_name.Contains("【赠送】"))
            {
                t.v_goods_name = "【赠送】" + item.v_goods_name;
            }
		    t.f_price =item.f_price;
		    t.f_member_price = item.f_member_price;
		    t.f_modify_price = item.f_modify_price;
		    t.f_amount = item.f_amount;
		    t.f_total_money = item.f_total_money;
		    t.i_discount = item.i_discount;
		    t.t_create_time = item.t_create_time;
		    t.i_delete = item.i_delete;
		    t.i_goods_type = item.i_goods_type;
		    t.v_pinyin_code = item.v_pinyin_code;
		    t.v_assistant_code = item.v_assistant_code;
		    t.i_goods_pk = item.i_goods_pk;
		    t.i_add_clock_flag = item.i_add_clock_flag; 
		    t.v_mark = item.v_mark;
		    t.i_type_pk = item.i_type_pk;
		    t.i_return_operator_pk = item.i_return_operator_pk; 
		    t.t_return_operator_time = item.t_return_operator_time;   
		    t.i_return_status = item.i_return_status;
		    t.i_return_item_status = item.i_return_item_status;
		    t.f_integral = item.f_integral;
		    t.f_order_operator_money = item.f_order_operator_money;
		    t.f_tc_amount = item.f_tc_amount; 
		    t.t_order_operator_time = item.t_order_operator_time;
		    t.f_purchase_price = item.f_purchase_price;
		    t.v_bill_no = item.v_bill_no;
		    t.v_room_name = item.v_room_name;
		    t.v_room_no = item.v_room_no;
		    t.v_sp_name = item.v_sp_name;
		    t.v_sp_no = item.v_sp_no;
		    t.v_hand_no = item.v_hand_no;
		    t.i_status = item.i_status;
		    t.v_unit_name = item.v_unit_name; 
		    t.f_zs_amount = item.f_zs_amount;
		    t.f_dc_amount = item.f_dc_amount;
		    t.i_item_list_type = item.i_item_list_type;
		    t.f_gross_profit   =item.f_gross_profit;
		    t.i_ydc = item.i_ydc;
		    t.i_order_item_type = item.i_order_item_type;
            return t;
        }

    }
}
