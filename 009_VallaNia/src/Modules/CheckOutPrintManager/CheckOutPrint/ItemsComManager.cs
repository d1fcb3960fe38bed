/*
 * Builds and reshapes bill line data for checkout printing. It mirrors lines whose i_status is 1
 * with negated copies placed right after them, picks out an employee's prestore items by role,
 * maps a prestore item onto a bill order line, and fills a prestore item from a goods record, a
 * service item or a package. The two merge methods depend on their copy helpers and change the
 * list they are given. AddPrestoreItem writes i_item_classify as 0, 1 or 2, and
 * getPrestoreItemTransitionOrderItem later reads that value as i_goods_type to choose which
 * catalog lookup fills the goods number and pinyin code. All methods are static, and the class
 * holds only two constant codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.MarketingProgramManagement;
using GarviTro.Common;


namespace VallaNia.Modules.CheckOutPrintManager.CheckOutPrint
{
    public class ItemsComManager
    {
        /// <summary>
        /// These two values are the only list-type codes this class writes into i_item_list_type,
        /// and they tell single items (1) from packages (2). They are numeric text, so
        /// getPrestoreItemTransitionOrderItem carries them to the bill line as 1 and 2.
        /// </summary>
        private const string ItemListTypeSingle = "1";
        private const string ItemListTypePackage = "2";

        /// <summary>
        /// 合并退菜项目
        /// </summary>
        /// <param name="ddspList"></param>
        public static List<bill_order_item> mergeAddTuiDishes(List<bill_order_item> ddspList)
        {
            // Null or empty input is handed back unchanged, so callers get the same reference back
            // in every case, null included.
            if (ddspList == null || ddspList.Count == 0)
            {
                return ddspList;
            }
            // Takes a snapshot of the lines with i_status 1 before any insert. Enumerating
            // ddspList while inserting into it would throw InvalidOperationException, so the loop
            // walks this separate list and the inserts go into ddspList.
            List<bill_order_item> dsbllists = new List<bill_order_item>(ddspList.Where(o => (o.i_status.GetValueOrDefault() == 1) ? true : false).ToList());

            bill_order_item model_add = null;
            // Example: [A(status 1, amount 2, total 60, room "R1"), B] becomes [A, A'(amount -2,
            // total -60, pk 0), B]. Each mirrored line gets exactly one negated copy, and lines
            // with other statuses are never copied.
            foreach (var item in dsbllists)
            {
                // A status-1 line with no room name, room number, waiter name or waiter number
                // gets no negated copy and stays where it is.
                if (string.IsNullOrEmpty(item.v_room_name) && string.IsNullOrEmpty(item.v_room_no) && string.IsNullOrEmpty(item.v_sp_name) && string.IsNullOrEmpty(item.v_sp_no))
                {

                    continue;

                }
                else
                {
                    // The position is looked up on the live list because earlier inserts shift
                    // later lines down by one. IndexOf returns the first matching entry.
                    int indexMain = ddspList.IndexOf(item);
                    model_add = copyOrderItem(item);
                    // Only the amount and the total are negated. Unit price, modified price and
                    // every other copied field keep the source's values.
                    model_add.f_amount = -item.f_amount;
                    model_add.f_total_money = -item.f_total_money;
                    model_add.pk = 0;
                    // The pre-increment places the copy directly after its source line, so each
                    // original and its negative stay next to each other in print order.
                    ddspList.Insert(++indexMain, model_add);
                }

            }
            // The returned list is the input object itself, now longer by one entry for each
            // mirrored line.
            return ddspList;
        }

        /// <summary>
        /// 副本数据——service_order_item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bill_order_item copyOrderItem(bill_order_item item)
        {
            // Builds a new bill_order_item field by field from item, with pk set to 0. The caller
            // gets a separate object whose fields can be reassigned without touching the source.
            // Fields not assigned here keep whatever a new bill_order_item holds.
            bill_order_item model_zc = new bill_order_item();
            model_zc.pk = 0;
            model_zc.v_bill_no = item.v_bill_no;//账单编号
            model_zc.i_goods_pk = item.i_goods_pk;//商品主键
            model_zc.v_goods_no = item.v_goods_no;//菜品商品编码
            model_zc.v_goods_name = item.v_goods_name;//菜品商品名称
            model_zc.v_type_name = item.v_type_name;//菜品商品类型
            model_zc.v_pinyin_code = item.v_pinyin_code;//拼音码
            model_zc.i_order_item_type = item.i_order_item_type;//类型（菜品=1；做法=2；做法价格=3，赠送做法价格=4，点钟=5，套餐=6，加时=7，加酒水服务=9，续时=11）
            model_zc.v_unit_name = item.v_unit_name;//单位名称
            model_zc.f_member_price = item.f_member_price;//会员价格
            model_zc.v_mark = item.v_mark;//备注
            model_zc.v_room_no = item.v_room_no;//房间编号
            model_zc.v_room_name = item.v_room_name;//房间名称
            model_zc.v_guid = item.v_guid;//唯一标示符（服务器GUID一样，服务器上的账单可以替换、添加、提交）
            model_zc.i_delete = item.i_delete;//删除(1删除=2正常)
            model_zc.i_discount = item.i_discount;//是否打折（0=不打折；1折扣）
            model_zc.v_sp_no = item.v_sp_no;//服务员编号
            model_zc.v_sp_name = item.v_sp_name;//服务员名称
            model_zc.t_create_time = item.t_create_time;//创建时间
            model_zc.i_discount = item.i_discount;//是否打折
            model_zc.i_type_pk = item.i_type_pk;
            model_zc.f_amount = item.f_amount;//数量
            model_zc.v_operator_name = item.v_operator_name;//操作人姓名
            model_zc.t_return_operator_time = item.t_return_operator_time;//操作退菜操作时间
            model_zc.v_return_operator_name = item.v_return_operator_name;//操作退菜人姓名
            model_zc.f_modify_price = item.f_modify_price;//修改价格
            model_zc.i_status = item.i_status;  //状态
            model_zc.i_return_status = item.i_return_status;//退菜状态
            model_zc.v_commission_staff_name = item.v_commission_staff_name;//提成人名称
            model_zc.v_commission_staff_pk = item.v_commission_staff_pk;//提成人KEY
            model_zc.v_specs = item.v_specs;
            model_zc.i_operator_pk = item.i_operator_pk;//点菜人
            model_zc.i_order_operator_pk = item.i_order_operator_pk;//确认人
            model_zc.i_return_operator_pk = item.i_return_operator_pk;//，退菜人
            model_zc.v_assistant_code = item.v_assistant_code;//助手编号
            model_zc.v_relevance_key = item.v_relevance_key;//关联键
            model_zc.f_integral = item.f_integral;//积分
            model_zc.t_order_operator_time = item.t_order_operator_time;//确认时间
            model_zc.f_order_operator_money = item.f_order_operator_money;//确认的提成成本价
            model_zc.f_price = item.f_price;//金额
            model_zc.f_gross_profit = item.f_gross_profit;
            model_zc.i_item_list_type = item.i_item_list_type;
            model_zc.i_add_clock_flag = item.i_add_clock_flag;
            model_zc.f_tc_amount = item.f_tc_amount;
            model_zc.f_dc_amount = item.f_dc_amount;
            model_zc.i_ydc = item.i_ydc;
            model_zc.f_purchase_price = item.f_purchase_price;
            model_zc.i_goods_type = item.i_goods_type;
            model_zc.i_order_operator_name = item.i_order_operator_name;//确认人姓名
            model_zc.i_return_item_status = item.i_return_item_status;
            model_zc.f_total_money = item.f_total_money;
            model_zc.f_zs_amount = item.f_zs_amount;
            return model_zc;
        }
        /// <summary>
        /// 获取预存项目的员工信息（预留）
        /// </summary>
        /// <param name="ddspList"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<bill_prestore_item> getDDEmpServePrestoreItem(string ddNo,emp_staff_info empData,bill_prestore_item prestoreModel=null)
        {
            // The result list is created up front, so callers always get a non-null list, even
            // when nothing matches.
            List<bill_prestore_item> bills = new List<bill_prestore_item>();
            // Loads the prestore items for order number ddNo through BillsManager. A null or empty
            // result skips the loop and leaves bills empty.
            List<bill_prestore_item> ddspList = BillsManager.Instance.GetPrestoreItemsDDModel(ddNo, false);
            if (ddspList != null && ddspList.Count > 0)
            {
              
                // The six role checks below are independent. An employee listed in two roles on
                // one item has that same object added twice, and v_mark ends up as the label of
                // the last matching check in the order written.
                foreach (var item in ddspList)
                {
                    // Leaves out lines with i_status 1, and also the line whose pk equals
                    // prestoreModel's pk when one is given, so a caller can exclude the item it is
                    // working on.
                    if (item.i_status.GetValueOrDefault() == 1||(prestoreModel!=null&&prestoreModel.pk==item.pk))
                    {
                        continue;
                    }
                    //非指定人
                    if (item.v_no_specify_guest_no != null)
                    {
                        // Each role field holds comma-separated employee numbers. Split and
                        // Contains compare whole entries exactly, so "A01,B02" matches "B02", but
                        // "A01, B02" does not, because the space before "B02" is kept.
                        string[] Arrystr = item.v_no_specify_guest_no.Split(',');
                        if (Arrystr.Contains(empData.v_no))
                        {
                            // v_mark is written onto the fetched object itself, not onto a copy.
                            item.v_mark = "非指定人";
                            bills.Add(item);
                        }
                    }
                    //指定人
                    if (item.v_specify_guest_no != null)
                    {
                        string[] Arrystr = item.v_specify_guest_no.Split(',');
                        if (Arrystr.Contains(empData.v_no))
                        {
                            item.v_mark = "指定人";
                            bills.Add(item);
                        }
                    }
                    //加时人
                    if (item.v_overtime_no != null)
                    {
                        string[] Arrystr = item.v_overtime_no.Split(',');
                        if (Arrystr.Contains(empData.v_no))
                        {
                            item.v_mark = "加时人";
                            bills.Add(item);
                        }
                    }
                    //叫钟人
                    if (item.v_call_clock_no != null)
                    {
                        string[] Arrystr = item.v_call_clock_no.Split(',');
                        if (Arrystr.Contains(empData.v_no))
                        {
                            item.v_mark = "叫钟人";
                            bills.Add(item);
                        }
                    }
                    //点钟人
                    if (item.v_select_clock_no != null)
                    {
                        string[] Arrystr = item.v_select_clock_no.Split(',');
                        if (Arrystr.Contains(empData.v_no))
                        {
                            item.v_mark = "点钟人";
                            bills.Add(item);
                        }
                    }
                    //加钟人
                    if (item.v_addbell_clock_no != null)
                    {
                        string[] Arrystr = item.v_addbell_clock_no.Split(',');
                        if (Arrystr.Contains(empData.v_no))
                        {
                            item.v_mark = "加钟人";
                            bills.Add(item);
                        }
                    }

                }
            }
            // The list holds references to the fetched items, in fetch order, with role repeats as
            // described above.
            return bills;
        }
        /// <summary>
        /// 处理预存项目的退项目
        /// </summary>
        /// <param name="dsbllists"></param>
        /// <returns></returns>
        public static List<bill_prestore_item> mergeAdvanceAddTuiDishes(List<bill_prestore_item> ddspList)
        {
            // Null or empty input is returned as is, the same as in mergeAddTuiDishes.
            if (ddspList == null || ddspList.Count == 0)
            {
                return ddspList;
            }
            // Takes the same kind of snapshot as the order-line version, here over prestore items
            // with i_status 1, so inserting into ddspList does not disturb the loop.
            List<bill_prestore_item> dsbllists = new List<bill_prestore_item>(ddspList.Where(o => (o.i_status.GetValueOrDefault() == 1) ? true : false).ToList());

            bill_prestore_item model_add = null;
            foreach (var item in dsbllists)
            {
                // Unlike the order-line version, the fourth field checked is v_hand_no rather than
                // v_sp_no. A line with any of these four fields filled gets a negated copy.
                if (string.IsNullOrEmpty(item.v_room_name) && string.IsNullOrEmpty(item.v_room_no) && string.IsNullOrEmpty(item.v_sp_name) && string.IsNullOrEmpty(item.v_hand_no))
                {

                    continue;

                }
                else
                {
                    // The index is read from the live list because each earlier insert has pushed
                    // later items down by one.
                    int indexMain = ddspList.IndexOf(item);
                    model_add = copyPreOrderItem(item);
                    model_add.f_amount = -item.f_amount;
                    model_add.f_total_money = -item.f_total_money;
                    // copyPreOrderItem does not assign pk, so this explicit 0 is what gives the
                    // negated copy a zero key.
                    model_add.pk = 0;
                    // The negated copy goes directly after its source. Example: amount 3 and total
                    // 90 produce a following line with -3 and -90.
                    ddspList.Insert(++indexMain, model_add);
                }

            }
            // The same list object comes back, grown by one entry per mirrored item.
            return ddspList;
        }

        /// <summary>
        /// 副本数据——service_order_item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bill_prestore_item copyPreOrderItem(bill_prestore_item item)
        {
            // Copies item field by field into a new bill_prestore_item. pk is not assigned here
            // and keeps the new object's default; mergeAdvanceAddTuiDishes sets it to 0 after
            // copying.
            bill_prestore_item model = new bill_prestore_item();
            model.v_salesman_no = item.v_salesman_no;//销售员编号
            model.v_salesman_name = item.v_salesman_name;//销售员名称
            model.t_place_order_time = item.t_place_order_time;//下单时间
            model.v_hand_no = item.v_hand_no;//手牌编号
            model.v_room_no = item.v_room_no;//房间编号
            model.v_room_name = item.v_room_name;//房间名称
            model.v_danwei_name = item.v_danwei_name;//手牌所属单位
            model.i_tcry_pk = item.i_tcry_pk;
            model.v_tcyy = item.v_tcyy;//退菜原因
            model.f_price = item.f_price;//标准下单单价
            model.i_item_emp_serve = item.i_item_emp_serve;//项目是否需要员工服务（1-需要；0-无需）
            model.v_item_no = item.v_item_no;//项目编号
            model.v_item_name = item.v_item_name;//项目名称
            model.v_item_type_name = item.v_item_type_name;//项目类型名称
            model.v_item_type_no = item.v_item_type_no;//项目类型编号
            model.i_cpzs_type = item.i_cpzs_type;//产品赠送
            model.i_jfjz = item.i_jfjz;//积分兼赠
            model.i_item_classify = item.i_item_classify;//项目分类
            model.v_waiter_status = item.v_waiter_status;//开钟服务员状态
            model.i_op_status = item.i_op_status;//项目操作状态
            model.i_status = item.i_status;//状态（2-删除；1-正常；项目退项目后状态为2）
            model.i_item_emp_serve_gender = item.i_item_emp_serve_gender;//服务员性别限制（1-限制男服务员，2-限制女服务员）
            model.v_zz_dd_no = item.v_zz_dd_no;//转账单单号
            model.i_kq_yybb = item.i_kq_yybb;//是否可更改预约编号
            model.i_delete = item.i_delete;//状态(1删除,2正常)
            model.v_sp_no = item.v_sp_no;//服务员编号
            model.v_sp_name = item.v_sp_name;//服务员名称
            model.i_ydc = item.i_ydc;
            model.t_tc_time = item.t_tc_time;//提成时间
            model.i_dstx_time = item.i_dstx_time;//定时提醒的时间
            model.i_kq_dstx = item.i_kq_dstx;
            model.i_service_duration = item.i_service_duration;//服务时长
            model.v_zsyy = item.v_zsyy;//赠送原因
            model.v_call_clock_pk = item.v_call_clock_pk;//叫钟员工KEY
            model.v_call_clock_no = item.v_call_clock_no;//叫钟员工编号
            model.v_call_clock_name = item.v_call_clock_name;//叫钟员工名称
            model.v_select_clock_pk = item.v_select_clock_pk;//点钟人KEY
            model.v_select_clock_no = item.v_select_clock_no;//点钟人编号
            model.v_select_clock_name = item.v_select_clock_name;//点钟人名称
            model.v_addbell_clock_pk = item.v_addbell_clock_pk;//加钟人KEY
            model.v_addbell_clock_no = item.v_addbell_clock_no;//加钟人编号
            model.v_addbell_clock_name = item.v_addbell_clock_name;//加钟人名称
            model.v_relevance_key = item.v_relevance_key;  //关联键
            model.f_salesman_money = item.f_salesman_money;//销售员金额
            model.v_no_specify_guest_pk = item.v_no_specify_guest_pk;//非指定客人K
            model.v_no_specify_guest_no = item.v_no_specify_guest_no;//非指定客人编号
            model.v_no_specify_guest_name = item.v_no_specify_guest_name;//非指定客人名称
            model.v_specify_guest_pk = item.v_specify_guest_pk;//指定客人KEY
            model.v_specify_guest_no = item.v_specify_guest_no;//指定客人编号
            model.v_specify_guest_name = item.v_specify_guest_name;//指定客人名称
            model.v_mark = item.v_mark;                     //备注
            model.i_salesman_pk = item.i_salesman_pk;
            model.v_bills_no = item.v_bills_no;//单据号
            model.v_overtime_pk = item.v_overtime_pk;//加时人KEY
            model.v_overtime_no = item.v_overtime_no;//加时人编号
            model.v_overtime_name = item.v_overtime_name;//加时人名称
            model.f_return_amount = item.f_return_amount;//退项目数量
            model.f_total_money = item.f_total_money;
            model.f_amount = item.f_amount;
            model.i_pay_status = item.i_pay_status;
            model.f_item_integral = item.f_item_integral;
            model.i_discount = item.i_discount;//折扣
            model.i_item_pk = item.i_item_pk;
            model.v_dishes_key = item.v_dishes_key;//菜品关联键（菜品关联键）
            model.f_modify_price = item.f_modify_price;//修改价格
            model.f_member_price = item.f_member_price;//会员价
            model.t_dc_time = item.t_dc_time;
            model.t_create_time = item.t_create_time;//创建时间
            model.i_sort_num = item.i_sort_num;//排序号（服务员端菜品排序使用）
            model.v_assistant_code = item.v_assistant_code;//助手编号
            model.v_operator_name = item.v_operator_name;//操作人姓名
            model.i_fkpc = item.i_fkpc;
            model.v_order_no = item.v_order_no;//销售订单编号
            model.i_item_list_type = item.i_item_list_type;
            model.v_pinyin_code = item.v_pinyin_code;//拼音码
            model.i_czqy_pk = item.i_czqy_pk;//操作区域
            model.v_danwei_name = item.v_danwei_name;//手牌所属单位
            model.i_chuda_type = item.i_chuda_type;
            model.i_operator_pk = item.i_operator_pk;//操作人
            model.v_specs = item.v_specs;//规格
            model.i_chuda = item.i_chuda;//锤打类型（0=不锤打；1-需要锤打）
            model.i_cuicai = item.i_cuicai;//是否催菜（1催菜）
            model.v_sp_name = item.v_sp_name;//服务员名称
            model.v_sp_no = item.v_sp_no;//服务员编号
            model.v_overtime_pk = item.v_overtime_pk;//加时人KEY
            model.v_tcry_name = item.v_tcry_name;//退菜人名称
            model.v_zz_dd_no = item.v_zz_dd_no;//转账单号
            model.f_return_amount = item.f_return_amount;//退项目数量
            model.v_dishes_key = item.v_dishes_key;//菜品关联键（菜品关联键）
            model.i_add_clock_flag = item.i_add_clock_flag;
            model.i_ldpc = item.i_ldpc;
            model.v_zc_info = item.v_zc_info;
            return model;
        }

        /// <summary>
        /// 预存项目转换为账单项目
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bill_order_item getPrestoreItemTransitionOrderItem(bill_prestore_item item)
        {
            // Creates a fresh order line that is filled only from the prestore item and from the
            // catalog lookups below. Nothing is read from an existing bill line.
            bill_order_item model = new bill_order_item();

            // i_delete starts at 0 on every converted line, whatever the source held.
            model.i_delete = 0;
            model.f_amount = item.f_amount;
            model.i_status = item.i_status;
            // .Value throws InvalidOperationException when the prestore item's discount is null.
            // AddPrestoreItem sets it to 100, so items filled there always have one.
            model.i_discount = item.i_discount.Value;
            model.f_total_money = item.f_total_money;
            model.f_modify_price = item.f_modify_price;
            model.f_integral = item.f_item_integral;
            // v_dishes_key, a new GUID string on each AddPrestoreItem call, becomes the line's
            // v_guid.
            model.v_guid = item.v_dishes_key;
            // The return-operator time is the moment of conversion, not a time stored on the
            // prestore item.
            model.t_return_operator_time = DateTime.Now;
            model.v_return_operator_name = item.v_operator_name;
            model.i_return_operator_pk = item.i_operator_pk;
            // Both the waiter number and the waiter name take v_hand_no, the same field that
            // mergeAdvanceAddTuiDishes checks in place of v_sp_no.
            model.v_sp_no = item.v_hand_no;
            model.v_sp_name = item.v_hand_no;
            model.v_room_no = item.v_room_no;
            model.v_room_name = item.v_room_name;
            model.i_order_item_type = 0;
            model.f_order_operator_money = item.f_salesman_money;
            model.i_ydc = item.i_ydc;
            model.t_order_operator_time = item.t_place_order_time;
            // string.Concat treats null arguments as empty text. With non-specified pk "3" and
            // specified pk "7", "3-7-" is appended to the field's current value; with both null,
            // "--" is appended.
            model.v_commission_staff_pk = string.Concat(model.v_commission_staff_pk, item.v_no_specify_guest_pk, "-", item.v_specify_guest_pk, "-");
            model.v_commission_staff_name = string.Concat(model.v_commission_staff_name, item.v_no_specify_guest_name, "-", item.v_specify_guest_name, "-");
            // The list type text written by AddPrestoreItem, "1" or "2", becomes the integer 1 or
            // 2 through ConvertStringToInt.
            model.i_item_list_type = DataExtensions.ConvertStringToInt(item.i_item_list_type);
            model.v_relevance_key = item.v_relevance_key;
            model.f_price = item.f_price;
            model.v_bill_no = item.v_bills_no;
            model.v_goods_name = item.v_item_name;
            // i_item_classify as set by AddPrestoreItem (1 goods, 0 service item, 2 package)
            // decides which catalog lookup below runs.
            model.i_goods_type = item.i_item_classify;
            model.t_create_time = item.t_create_time;
            model.i_operator_pk = item.i_operator_pk;
            model.v_operator_name = item.v_operator_name;
            model.i_order_operator_name = item.v_operator_name;
            model.i_order_operator_pk = item.i_operator_pk;

            // A null i_goods_type matches none of the three branches: null == 0 is false, and its
            // default 0 is neither 1 nor 2. In that case type pk, goods number and pinyin code
            // stay unset.
            if (model.i_goods_type == 0)
            {
                // i_item_pk.Value throws if the item key is null. A lookup that returns null just
                // leaves the three fields unset.
                base_server_item_info serverModel = GoodsManagement.Instance.GetServiceItemModel(item.i_item_pk.Value);
                if (serverModel != null)
                {
                    model.i_type_pk = serverModel.i_type_pk;
                    model.v_goods_no = serverModel.v_no;
                    model.v_pinyin_code = serverModel.v_short_code;
                }
            }
            else if (model.i_goods_type.GetValueOrDefault() == 1)
            {
                base_goods_info goodsModel = GoodsManagement.Instance.GetGoodsModel(item.i_item_pk.Value);
                if (goodsModel != null)
                {
                    model.i_type_pk = goodsModel.i_type_pk;
                    model.v_goods_no = goodsModel.v_no;
                    model.v_pinyin_code = goodsModel.v_short_code;
                }
            }
            else if (model.i_goods_type.GetValueOrDefault() == 2)
            {
                // Packages supply only a number and a short code, so i_type_pk is not filled for
                // them.
                sale_package_data Packagedata = GarviTro.BLL.MarketingProgramManagement.MarketingProgramManager.Instance.GetPackageDataModel(item.i_item_pk.Value);
                if (Packagedata != null)
                {
                    model.v_goods_no = Packagedata.v_no;
                    model.v_pinyin_code = Packagedata.v_shortcodes;
                }
            }

            // These trailing assignments run after the branch for every goods type. The unit name
            // comes from the prestore item's v_danwei_name.
            model.v_specs = item.v_specs;
            model.v_unit_name = item.v_danwei_name;
            model.v_type_name = item.v_item_type_name;
            model.i_goods_pk = item.i_item_pk;
            model.i_operator_pk = item.i_operator_pk;
            model.v_operator_name = item.v_operator_name;

            return model;
        }

        /// <summary>
        /// 根据服务项目、商品或套餐填充预存项目
        /// </summary>
        /// <param name="prestoreItemModel"></param>
        /// <param name="serverModel"></param>
        /// <param name="goodsModel"></param>
        /// <param name="Packagedata"></param>
        /// <param name="amount"></param>
        public static void AddPrestoreItem(bill_prestore_item prestoreItemModel, base_server_item_info serverModel, base_goods_info goodsModel, sale_package_data Packagedata, decimal amount = 1m)
        {
            // Fills prestoreItemModel in place from one source, checked in the order goods,
            // service item, package; if more than one is non-null, only the first is used. If all
            // three are null, only the common fields after the branches are set, and the total is
            // computed from whatever f_price already held.
            if (goodsModel != null)
            {
                // The type name and number come from the goods type record. When that record is
                // not found, the goods' own type name is used and the type number is set to empty
                // text.
                base_goods_type goodsType = GoodsManagement.Instance.GetGoodsTypeModel(goodsModel.i_type_pk);
                if (goodsType != null)
                {
                    prestoreItemModel.v_item_type_name = goodsType.v_name;
                    prestoreItemModel.v_item_type_no = goodsType.v_no;
                }
                else
                {
                    prestoreItemModel.v_item_type_name = goodsModel.v_type_name;
                    prestoreItemModel.v_item_type_no = "";
                }
                prestoreItemModel.i_item_pk = goodsModel.pk;
                prestoreItemModel.v_danwei_name = goodsModel.v_unit_name;
                prestoreItemModel.v_item_no = goodsModel.v_no;
                prestoreItemModel.v_item_name = goodsModel.v_name;
                prestoreItemModel.f_price = goodsModel.f_retail_price;
                // Goods get classify 1, which getPrestoreItemTransitionOrderItem reads as
                // i_goods_type 1 to look up the goods record again by i_item_pk.
                prestoreItemModel.i_item_classify = 1;
                prestoreItemModel.v_assistant_code = goodsModel.v_barcode;
                prestoreItemModel.v_pinyin_code = goodsModel.v_short_code;
                prestoreItemModel.i_item_list_type = ItemListTypeSingle;
            }
            else if (serverModel != null)
            {
                prestoreItemModel.i_item_pk = serverModel.pk;
                // The duration scales with amount and is converted by Convert.ToInt32, which
                // rounds to nearest with ties to even. A per-unit duration of 45 with amount 1.5
                // gives 67.5, stored as 68.
                prestoreItemModel.i_service_duration = Convert.ToInt32(serverModel.i_duration * amount);//服务时长
                prestoreItemModel.v_danwei_name = serverModel.v_unit_name;
                prestoreItemModel.i_kq_dstx = serverModel.i_kq_dstx;
                prestoreItemModel.i_kq_yybb = serverModel.i_kq_yybb;
                prestoreItemModel.i_dstx_time = serverModel.i_dstx_time;//定时提醒的时间
                prestoreItemModel.v_item_no = serverModel.v_no;
                prestoreItemModel.v_item_name = serverModel.v_name;
                prestoreItemModel.v_item_type_no = serverModel.v_type_no;
                prestoreItemModel.v_item_type_name = serverModel.v_type_name;
                prestoreItemModel.f_price = serverModel.f_retail_price;
                // Service items get classify 0, which routes the later conversion to the service
                // item lookup.
                prestoreItemModel.i_item_classify = 0;
                prestoreItemModel.v_assistant_code = serverModel.v_barcode;
                prestoreItemModel.v_pinyin_code = serverModel.v_short_code;
                prestoreItemModel.i_item_list_type = ItemListTypeSingle;
            }
            else if (Packagedata != null)
            {
                prestoreItemModel.i_item_pk = Packagedata.pk;
                prestoreItemModel.v_item_no = Packagedata.v_no;
                prestoreItemModel.v_item_name = Packagedata.v_name;
                prestoreItemModel.f_price = Packagedata.f_price;
                // Classify 2 together with list type "2" marks a package. Packages set no unit
                // name, type fields, barcode or duration here.
                prestoreItemModel.i_item_classify = 2;
                prestoreItemModel.v_pinyin_code = Packagedata.v_shortcodes;
                prestoreItemModel.i_item_list_type = ItemListTypePackage;
            }

            // The modified price starts equal to the list price, and the total is that price times
            // amount: a price of 88 with amount 2 gives 176.
            prestoreItemModel.f_modify_price = prestoreItemModel.f_price;//修改价格
            prestoreItemModel.f_amount = amount;
            prestoreItemModel.f_total_money = prestoreItemModel.f_modify_price * amount;
            prestoreItemModel.i_op_status = 0;
            prestoreItemModel.i_pay_status = 0;
            // Status, operation status and pay status all start at 0. A new item therefore has
            // i_status other than 1, so the merge methods do not mirror it and
            // getDDEmpServePrestoreItem does not skip it.
            prestoreItemModel.i_status = 0;
            prestoreItemModel.t_create_time = DateTime.Now;//创建时间
            prestoreItemModel.t_dc_time = DateTime.Now;
            prestoreItemModel.t_place_order_time = DateTime.Now;//下单时间
            prestoreItemModel.t_tc_time = DateTime.Now;//提成时间
            // Each call generates a new key, so filling the same model twice gives it a different
            // v_dishes_key. That key later becomes the order line's v_guid.
            prestoreItemModel.v_dishes_key = Guid.NewGuid().ToString();//菜品关联键
            // Member price, salesman fields and item integral are reset on every fill, so values
            // left from an earlier use of the model do not carry over.
            prestoreItemModel.f_member_price = 0;//会员价
            prestoreItemModel.i_salesman_pk = 0;
            prestoreItemModel.v_salesman_no = null;//销售员编号
            prestoreItemModel.v_salesman_name = null;//销售员名称
            prestoreItemModel.f_salesman_money = 0;//销售员金额
            prestoreItemModel.f_item_integral = 0;
            // The discount is set to 100 on every fill, which keeps i_discount non-null for the
            // .Value read in getPrestoreItemTransitionOrderItem.
            prestoreItemModel.i_discount = 100;//折扣
        }
    }
}
