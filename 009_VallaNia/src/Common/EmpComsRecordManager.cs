/*
 * Builds staff commission records for orders placed in a time range by merging records fetched
 * from the employee manager with records computed here from prestored bill items.
 * GetPlaceOrderEmpComsRecord drives the flow. It loads the fetched records and, if prestore items
 * exist, loads the staff and service item lists once and hands them to GetPrestoreEmpComsRecord.
 * That method walks six staff-id fields of each item and calls ItemCommissionSet for each
 * non-empty one, with a distinct type code from 0 to 5. ItemCommissionSet builds one record per
 * matching staff id and sets the amount from the fixed value or percentage that CommissionManger
 * reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.Common;

namespace VallaNia.Common
{
    /// <summary>
    /// Holds only static methods and no fields, so the lists passed down from the entry method are
    /// the only data shared between calls.
    /// </summary>
    public class EmpComsRecordManager
    {
        /// <summary>
        /// 点单员工业绩统计
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="empPk"></param>
        /// <returns></returns>
        public static List<GarviTro.emp_commission_record> GetPlaceOrderEmpComsRecord(DateTime startTime, DateTime endTime, int empPk,GarviTro.mem_data memData)
        {
            //1、在这里获取下单时的员工提成数据

            List<GarviTro.emp_commission_record> emp_commission_records = EmployeeManager.Instance.GetAllOrderTimeEommissionServer(startTime, endTime, empPk).ToList();
            //按需排除了房价
            if (emp_commission_records != null)
            {
                // Only records whose i_good_type is 0 are kept, and ToList builds a new list, so
                // the later AddRange appends to this filtered list.
                emp_commission_records = emp_commission_records.Where(t => t.i_good_type == 0).ToList();
            }


            List<GarviTro.bill_prestore_item> bill_prestore_item_data = BillsManager.Instance.GetXDPrestoreServerItemModelList(startTime, endTime);
            // Staff and service item lists are loaded only when at least one prestore item exists,
            // and each is loaded once for the whole batch rather than once per item.
            if (bill_prestore_item_data != null && bill_prestore_item_data.Count > 0)
            {
                List<GarviTro.emp_staff_info> emp_staff_info_data = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);
                List<GarviTro.base_server_item_info> base_server_item_data = GoodsManagement.Instance.GetServiceItemModelList();
                List<GarviTro.emp_commission_record> prestore_commission_records = GetPrestoreEmpComsRecord(bill_prestore_item_data, emp_staff_info_data, base_server_item_data,memData);
                // An empPk of 0 or less keeps computed records for every staff member, while a
                // positive value keeps only that staff member's records; the same empPk is also
                // passed to the fetch above.
                if (empPk > 0)
                {
                    prestore_commission_records = prestore_commission_records.Where(t => t.i_staff_pk == empPk).ToList();
                }
                // Guards against a null list so the computed records can still be appended.
                if (emp_commission_records == null)
                {
                    emp_commission_records = new List<GarviTro.emp_commission_record>();
                }
                emp_commission_records.AddRange(prestore_commission_records);
            }
            // Fetched records come first, followed by the computed ones in prestore item order.
            return emp_commission_records;
        }
     


        /// <summary>
        /// 获取下单的提成数据
        /// </summary>
        /// <param name="prestore_item_data"></param>
        /// <param name="emp_staff_infos"></param>
        /// <param name="base_server_item_data"></param>
        /// <returns></returns>
        private static List<GarviTro.emp_commission_record> GetPrestoreEmpComsRecord(List<GarviTro.bill_prestore_item> prestore_item_data, List<GarviTro.emp_staff_info> emp_staff_infos, List<GarviTro.base_server_item_info> base_server_item_data,object memDataO)
        {
            // Records are collected in item order and, within one item, in field order: code 0
            // first, then codes 1 to 5.
            List<GarviTro.emp_commission_record> emp_commission_records = new List<GarviTro.emp_commission_record>();
            foreach (GarviTro.bill_prestore_item itemTempItem in prestore_item_data)
            {
                #region 处理科室业绩
                // Each field holds a comma-separated list of staff ids. An empty or null field
                // produces nothing, and a null result from ItemCommissionSet (no ids left after
                // splitting, or an item missing from the catalog) is skipped.
                if (!string.IsNullOrEmpty(itemTempItem.v_no_specify_guest_pk))
                {
                    List<GarviTro.emp_commission_record> empComsOne = ItemCommissionSet(itemTempItem, itemTempItem.v_no_specify_guest_pk, 0, emp_staff_infos, base_server_item_data, memDataO);
                    if (empComsOne != null)
                    {
                        emp_commission_records.AddRange(empComsOne);
                    }
                }
                #endregion

                #region 处理钟
                // Codes 1 to 5 follow in a fixed order for the five clock fields; a staff id that
                // appears in several fields gets one record per field.
                if (!string.IsNullOrEmpty(itemTempItem.v_specify_guest_pk))//点钟
                {
                    List<GarviTro.emp_commission_record> empComsOne = ItemCommissionSet(itemTempItem, itemTempItem.v_specify_guest_pk, 1, emp_staff_infos, base_server_item_data, memDataO);
                    if (empComsOne != null)
                    {
                        emp_commission_records.AddRange(empComsOne);
                    }
                }
                if (!string.IsNullOrEmpty(itemTempItem.v_overtime_pk)) //加钟
                {
                    List<GarviTro.emp_commission_record> empComsOne = ItemCommissionSet(itemTempItem, itemTempItem.v_overtime_pk, 2, emp_staff_infos, base_server_item_data, memDataO);
                    if (empComsOne != null)
                    {
                        emp_commission_records.AddRange(empComsOne);
                    }
                }
                if (!string.IsNullOrEmpty(itemTempItem.v_call_clock_pk))
                {
                    List<GarviTro.emp_commission_record> empComsOne = ItemCommissionSet(itemTempItem, itemTempItem.v_call_clock_pk, 3, emp_staff_infos, base_server_item_data, memDataO);
                    if (empComsOne != null)
                    {
                        emp_commission_records.AddRange(empComsOne);
                    }
                }
                if (!string.IsNullOrEmpty(itemTempItem.v_select_clock_pk))
                {
                    List<GarviTro.emp_commission_record> empComsOne = ItemCommissionSet(itemTempItem, itemTempItem.v_select_clock_pk, 4, emp_staff_infos, base_server_item_data, memDataO);
                    if (empComsOne != null)
                    {
                        emp_commission_records.AddRange(empComsOne);
                    }
                }
                if (!string.IsNullOrEmpty(itemTempItem.v_addbell_clock_pk))
                {
                    List<GarviTro.emp_commission_record> empComsOne = ItemCommissionSet(itemTempItem, itemTempItem.v_addbell_clock_pk, 5, emp_staff_infos, base_server_item_data, memDataO);
                    if (empComsOne != null)
                    {
                        emp_commission_records.AddRange(empComsOne);
                    }
                }
                #endregion
            }

            return emp_commission_records;
        }

        /// <summary>
        /// 设置员工提成记录
        /// </summary>
        /// <param name="itemTempItem"></param>
        /// <param name="v_no_specify_guest_pk"></param>
        /// <param name="ItemComType"></param>
        /// <param name="isCallClock">是否会钟(0:不会钟  1:会钟)</param>
        private static List<GarviTro.emp_commission_record> ItemCommissionSet(object itemTempItemO, object v_no_specify_guest_pk,int ItemComType, List<GarviTro.emp_staff_info> emp_staff_infos, List<GarviTro.base_server_item_info> base_server_item_data,object memDataO, bool isCallClock = false)
        {
            int otherComs = 100;
            // The item and the id string arrive as object and are cast back, so passing any other
            // type throws InvalidCastException.
            GarviTro.bill_prestore_item itemTempItem = (GarviTro.bill_prestore_item)itemTempItemO;
            List<GarviTro.emp_commission_record> emp_commission_records = new List<GarviTro.emp_commission_record>();
            if (!string.IsNullOrEmpty((string)v_no_specify_guest_pk))
            {
                // RemoveEmptyEntries drops blanks, so "3,,7," yields the ids 3 and 7, while a
                // string of only commas gives an empty array and a null return.
                string[] no_speficGuestPKS = ((string)v_no_specify_guest_pk).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (no_speficGuestPKS == null || no_speficGuestPKS.Length == 0)
                {
                    return null;
                }
                List<int> no_speficGuestPK_List = new List<int>();
                foreach (string idString in no_speficGuestPKS)
                {
                    // The list gets one entry per split string, so the count check below passes
                    // whenever the array was non-empty.
                    no_speficGuestPK_List.Add(idString.ConvertObjectToInt());
                }
                if (no_speficGuestPK_List == null || no_speficGuestPK_List.Count == 0)
                {
                    return null;
                }
                // The service item is looked up by the bill item's i_item_pk. If it is not in the
                // catalog, no records are made and null is returned, which callers skip.
                GarviTro.base_server_item_info base_server_item_info = base_server_item_data.FirstOrDefault(t => t.pk == itemTempItem.i_item_pk);
                if (base_server_item_info == null)
                {
                    return null;
                }
                // Ids with no matching staff entry are skipped silently, and a repeated id
                // produces a repeated record.
                foreach (var item in no_speficGuestPK_List)
                {
                    GarviTro.emp_staff_info emp_staff_info = emp_staff_infos.FirstOrDefault(t => t.pk == item);
                    if (emp_staff_info != null)
                    {
                        GarviTro.emp_commission_record emp_commission_record = new GarviTro.emp_commission_record();
                        emp_commission_record.i_operation_type = 2;
                        emp_commission_record.f_goods_total_money = itemTempItem.f_total_money;
                        emp_commission_record.i_add_clock_flag = itemTempItem.i_add_clock_flag;
                        if (isCallClock == true)
                        {
                            emp_commission_record.i_commission_type = 10;//会钟
                        }
                        else
                        {
                            emp_commission_record.i_commission_type = ItemComType;//0科室 ，1点钟
                        }
                        emp_commission_record.i_correlate_type = 0;
                        emp_commission_record.i_goods_pk = base_server_item_info.pk;
                        var orderTime = itemTempItem.t_place_order_time;
                        emp_commission_record.t_create_time = orderTime;
                        emp_commission_record.t_checkout = "20130606010101";
                        emp_commission_record.v_dd_no = itemTempItem.v_bills_no;
                        emp_commission_record.v_goods_name = itemTempItem.v_item_name;
                        emp_commission_record.v_staff_name = emp_staff_info.v_name;
                        emp_commission_record.v_staff_no = emp_staff_info.v_no;
                        emp_commission_record.i_item_type = base_server_item_info.i_type_pk;
                        emp_commission_record.i_staff_pk = emp_staff_info.pk;

                        int i_commission_way = 0;
                        decimal d_value = 0;
                        // calMemberIntegral fills i_commission_way and d_value through ref. Both
                        // start at 0, so if it leaves them unchanged the record becomes a fixed
                        // commission of 0. i_item_classify must have a value here, because reading
                        // Value on an empty nullable throws.
                        CommissionManger.Instance.calMemberIntegral(emp_staff_info, base_server_item_info, itemTempItem.i_item_classify.Value, ItemComType, (GarviTro.mem_data)memDataO, ref i_commission_way, ref d_value);

                        emp_commission_record.i_commission_way = i_commission_way;
                        // Every record gets the same discount amount, taken from otherComs.
                        emp_commission_record.f_discount_amount = otherComs;

                        emp_commission_record.f_goods_amount = itemTempItem.f_amount;
                        emp_commission_record.f_goods_money = itemTempItem.f_total_money;
                        emp_commission_record.v_mem_name = "TemporaryNoBelongToStaff";
                        emp_commission_record.v_remark = "TemporaryData";
                        // Value is read directly, so a bill item without an order time throws
                        // here.
                        emp_commission_record.t_commission_operate = itemTempItem.t_place_order_time.Value;
                      

                        // The calculator reports 0 for a fixed amount, but the record stores 1 for
                        // fixed and 0 for a rate. The code is therefore swapped on write,
                        // overwriting the value assigned above.
                        if (i_commission_way == 0)//固定提成,临时对数据库的数据类型进行处理
                        {
                            emp_commission_record.i_commission_way = 1;
                            emp_commission_record.f_commission_money = d_value;
                            // A fixed commission is paid per unit: d_value 5 with f_goods_amount 3
                            // gives f_money 15.
                            emp_commission_record.f_money = d_value * emp_commission_record.f_goods_amount;
                            emp_commission_record.v_commission = d_value.ToString();
                        }
                        else//比例提成  
                        {
                            emp_commission_record.i_commission_way = 0;
                            emp_commission_record.f_commission_rate_money = d_value;
                            // A rate is a percent of the item's total money: d_value 8 with a
                            // total of 150 gives 0.08 × 150 = 12.00. Unlike the fixed branch, the
                            // quantity is not multiplied in again.
                            decimal ratePV = d_value / 100;
                            decimal ratePayMoney = ratePV * emp_commission_record.f_goods_total_money.Value;

                            decimal originalDecimal = ratePayMoney;
                            // 控制小数位数为2
                            decimal roundedDecimal = Math.Round(originalDecimal, 2);
                            // Math.Round to two places uses banker's rounding by default, so 0.125
                            // becomes 0.12 while 0.135 becomes 0.14.
                            emp_commission_record.f_money = roundedDecimal;

                            // v_commission shows the rate with a percent sign, for example "8%",
                            // while the fixed branch stores the bare number.
                            emp_commission_record.v_commission = d_value.ToString() + "%";
                        }

                        emp_commission_records.Add(emp_commission_record);
                    }
                }
            }
            // An empty list, not null, comes back when ids were parsed but none matched a staff
            // member.
            return emp_commission_records;
        }
    }
}
