/*
 * Builds the employee commission records for orders placed between two times. Stored records come
 * from EmployeeManager and are narrowed to i_good_type 0. Records for prestore bill items in the
 * same range are then computed here and appended. GetPrestoreEmpCommissionRecords checks six
 * staff-key fields on each item, each with its own type code, and hands each non-empty field to
 * CommissionServiceStaff. That method creates one record per listed staff member, using amounts
 * from CommissionManger. The staff and service lists are loaded once per call and shared by every
 * item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.Common;
using VeltaVia.Modules.CommissionManger;

namespace VeltaVia.Modules.EmpManage
{
    public class EmpComsRecordManager
    {
        /// <summary>
        /// 服务下单提成记录
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="empPk"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<emp_commission_record> GetPlaceOrderEmpComsRecord(DateTime startTime,
            DateTime endTime, int empPk)
        {
            // Fetches the stored commission records for the range, filtered by empPk.
            var allCommissionRecords = EmployeeManager.Instance.GetAllOrderTimeEommissionServer(startTime, endTime, empPk).ToList();
            if (allCommissionRecords!= null)
            {
                // Keeps only stored records whose i_good_type is 0, so no other good types are
                // returned.
                allCommissionRecords = allCommissionRecords.Where(e => e.i_good_type == 0).ToList();
            }
            //1.获取记录对象
            List<bill_prestore_item> billitemsPrestoreInfo =
                BillsManager.Instance.GetXDPrestoreServerItemModelList(startTime, endTime);
            // Computed records are only added when the range has prestore items; otherwise the
            // result holds just the stored records.
            if (billitemsPrestoreInfo != null && billitemsPrestoreInfo.Count > 0)
            {
                // Staff (loaded with argument 0) and service items are fetched once here, so
                // per-item lookups do not query again.
                List<emp_staff_info> allStaffInfo = EmployeeManager.Instance.GetJSEmployeeInfoModelLists(0);
                List<base_server_item_info> allServiceInfo =
                    GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetServiceItemModelList();
                var prestoreEmpCommissionRecord = GetPrestoreEmpCommissionRecords(billitemsPrestoreInfo, allStaffInfo, allServiceInfo);
                // An empPk of 0 or less keeps the computed records for every staff member; a
                // positive value keeps only that employee's records.
                if (empPk > 0)
                {
                    prestoreEmpCommissionRecord = prestoreEmpCommissionRecord.Where(e => e.i_staff_pk == empPk).ToList();    
                }
                if (allCommissionRecords == null)
                {
                    allCommissionRecords = new List<emp_commission_record>();
                }
                // Computed prestore records are appended after the stored ones.
                allCommissionRecords.AddRange(prestoreEmpCommissionRecord);
            }
            return allCommissionRecords;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<emp_commission_record> GetPrestoreEmpCommissionRecords(List<bill_prestore_item> billitemsPrestoreInfo, List<emp_staff_info> allStaffInfo, List<base_server_item_info> allServiceInfo)
        {
            List<emp_commission_record> records = new List<emp_commission_record>();
            // Each item's six staff fields are handled in a fixed order with type codes 0 to 5:
            // v_no_specify_guest_pk, v_specify_guest_pk, v_overtime_pk, v_call_clock_pk,
            // v_select_clock_pk, v_addbell_clock_pk. A staff key that appears in several fields
            // gets one record per field.
            foreach (bill_prestore_item prestoreItem in billitemsPrestoreInfo)
            {
                if (!string.IsNullOrEmpty(prestoreItem.v_no_specify_guest_pk))
                {
                    var recordss = CommissionServiceStaff(prestoreItem, prestoreItem.v_no_specify_guest_pk, 0,
                        allStaffInfo, allServiceInfo);
                    if (recordss != null)
                    {
                        records.AddRange(recordss);
                    }
                }

                if (!string.IsNullOrEmpty(prestoreItem.v_specify_guest_pk))
                {
                    var recordss = CommissionServiceStaff(prestoreItem, prestoreItem.v_specify_guest_pk, 1,
                        allStaffInfo, allServiceInfo);
                    if (recordss != null)
                    {
                        records.AddRange(recordss);
                    }
                }

                if (!string.IsNullOrEmpty(prestoreItem.v_overtime_pk))
                {
                    var recordss = CommissionServiceStaff(prestoreItem, prestoreItem.v_overtime_pk, 2,
                        allStaffInfo, allServiceInfo);
                    if (recordss != null)
                    {
                        records.AddRange(recordss);
                    }
                }

                if (!string.IsNullOrEmpty(prestoreItem.v_call_clock_pk))
                {
                    var recordss = CommissionServiceStaff(prestoreItem, prestoreItem.v_call_clock_pk, 3,
                        allStaffInfo, allServiceInfo);
                    if (recordss != null)
                    {
                        records.AddRange(recordss);
                    }
                }

                if (!string.IsNullOrEmpty(prestoreItem.v_select_clock_pk))
                {
                    var recordss = CommissionServiceStaff(prestoreItem, prestoreItem.v_select_clock_pk, 4,
                        allStaffInfo, allServiceInfo);
                    if (recordss != null)
                    {
                        records.AddRange(recordss);
                    }
                }

                if (!string.IsNullOrEmpty(prestoreItem.v_addbell_clock_pk))
                {
                    var recordss = CommissionServiceStaff(prestoreItem, prestoreItem.v_addbell_clock_pk, 5,
                        allStaffInfo, allServiceInfo);
                    if (recordss != null)
                    {
                        records.AddRange(recordss);
                    }
                }
            }

            return records;
        }

        /// <summary>
        /// Splits the comma-separated staff keys and creates one record for each key found in
        /// allStaffInfo. It returns null when no keys remain or the item's service is unknown, and
        /// callers skip null results. Callers in this class never pass isCallNo, so
        /// i_commission_type takes calType.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<emp_commission_record> CommissionServiceStaff(
            bill_prestore_item billitemInfo, string staff, int calType, List<emp_staff_info> allStaffInfo,
            List<base_server_item_info> allServiceInfo, bool isCallNo = false)
        {
            //1.获取项目
            base_server_item_info serviceInfo = allServiceInfo.FirstOrDefault(e => e.pk == billitemInfo.i_item_pk);
            // The discount is fixed at 100 and copied into each record's f_discount_amount.
            int discount = 100;
            //2.计算提成
            List<emp_commission_record> records = new List<emp_commission_record>();
            if (!string.IsNullOrEmpty(staff))
            {
                // Empty entries are dropped, so "3,,7," yields "3" and "7", and a string of only
                // commas yields none.
                var staffPks = staff.Split(new char[]{','},StringSplitOptions.RemoveEmptyEntries);
                if (staffPks == null || staffPks.Length == 0)
                {
                    return null;
                }

                List<int> staffIntPks = new List<int>();
                foreach (string pk in staffPks)
                {
                    staffIntPks.Add(pk.ConvertObjectToInt());
                }
                if (staffIntPks == null || staffIntPks.Count ==0)
                {
                    return null;
                }
                // An item whose i_item_pk matches no service item produces no records for this
                // field.
                if (serviceInfo == null)
                {
                    return null;
                }

                foreach (int staffIntPk in staffIntPks)
                {
                    // Keys with no matching staff member are skipped without creating a record.
                    emp_staff_info staffInfo = allStaffInfo.FirstOrDefault(e => e.pk == staffIntPk);
                    if (staffInfo != null)
                    {
                        emp_commission_record record = new emp_commission_record();
                        record.i_operation_type = 2;
                        record.f_goods_total_money = billitemInfo.f_total_money;
                        record.i_add_clock_flag = billitemInfo.i_add_clock_flag;
                        if (isCallNo)
                        {
                            record.i_commission_type = 10;
                        }
                        else
                        {
                            record.i_commission_type = calType;
                        }

                        record.i_correlate_type = 0;
                        record.i_goods_pk = serviceInfo.pk;
                        // The record's creation time is the item's place-order time rather than
                        // the current time.
                        record.t_create_time = billitemInfo.t_place_order_time;
                        record.t_checkout = "";
                        record.v_dd_no = billitemInfo.v_bills_no;
                        record.v_goods_name = billitemInfo.v_item_name;
                        record.v_staff_name = staffInfo.v_name;
                        record.v_staff_no = staffInfo.v_no;
                        record.i_item_type = serviceInfo.i_type_pk;
                        record.i_staff_pk = staffInfo.pk;
                        //3.获取提成金额和方式
                        int commissionWay = 0;
                        decimal commissionAmount = 0;

                        // Fills commissionWay and commissionAmount by ref from the staff member,
                        // service item, item classify and type code. Reading i_item_classify.Value
                        // requires the item to have a classify value; a null throws
                        // InvalidOperationException.
                        CommissionManger.CommissionManger.Instance.calMemberIntegral(staffInfo, serviceInfo,
                            billitemInfo.i_item_classify.Value, calType, ref commissionWay, ref commissionAmount);
                        record.i_commission_way = commissionWay;
                        record.f_discount_amount = discount;
                        //计金额
                        record.f_goods_amount = billitemInfo.f_amount;
                        record.f_goods_money = billitemInfo.f_total_money;
                        record.v_mem_name = "";
                        record.v_remark = "";
                        //按次数的就是提成金额,按比例就是提成比例

                        record.t_commission_operate = billitemInfo.t_place_order_time.Value;
                        // A way of 0 from the calculator is stored as i_commission_way 1 and means
                        // a fixed amount per unit. For example, an amount of 15 with
                        // f_goods_amount 2 gives f_money 30 and v_commission "15".
                        if (commissionWay == 0)
                        {
                            record.i_commission_way = 1;
                            record.f_commission_money = commissionAmount;
                            record.f_money = commissionAmount * record.f_goods_amount;
                            record.v_commission = commissionAmount.ToString();
                        }
                        else
                        {
                            // Any other way is stored as 0 and means a percentage of the item's
                            // total money. For example, 12 on a total of 250 gives 0.12 × 250 = 30
                            // and v_commission "12%".
                            record.i_commission_way = 0;
                            record.f_commission_rate_money = commissionAmount;
                            decimal commissionPrice = commissionAmount / (decimal)100;
                            record.f_money = commissionPrice * record.f_goods_total_money.Value;
                            // Math.Round uses its default midpoint-to-even rounding to two places.
                            // Only the percentage branch rounds; fixed amounts keep their full
                            // precision.
                            record.f_money = Math.Round(record.f_money.Value, 2);
                            record.v_commission = commissionAmount.ToString() + "%";
                        }

                        records.Add(record);
                    }
                }
            }

            // Returns an empty list when staff is empty, though callers only pass non-empty
            // strings.
            return records;
        }
    }
}
