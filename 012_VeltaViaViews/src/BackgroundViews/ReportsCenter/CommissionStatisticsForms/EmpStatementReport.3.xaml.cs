/*
 * Builds the per-staff commission statement for the staff commission grid from the loaded
 * commission records, and does so only on the first call, while isStatementLoaded is false. The
 * records are narrowed by FilterStaffRecords and by charge group, then grouped per staff member by
 * item (type, code and name). Each item yields a main row for its first charge way with a positive
 * count, followed by rows for the later ways that also have counts. A "合计" subtotal row closes
 * each staff member's block, and one grand-total row ends the list. Catalog retail prices from
 * GoodsManagement give the original money, and every row goes into DataGridEmpAttendanceList,
 * which is then bound as the grid's ItemsSource.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using Window = FenteTia.Template.WindowBase;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// EmpStatementReport.xaml 的交互逻辑
    /// </summary>
    public partial class EmpStatementReport : Window
    {
        /// <summary>
        /// NoInlining keeps the JIT from inlining this method into its callers, so it shows up as
        /// its own frame in stack traces.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadStatementReport()
        {
            // The empty branch makes every call after the first do nothing, so the grid keeps
            // whatever the first call built.
            if (isStatementLoaded)
            {
            }
            else
            {
                // The flag is set before any data is read, so it stays set even when the method
                // returns early because there are no staff.
                isStatementLoaded = true;
                // ToList builds a new list, so whatever FilterStaffRecords does to it through the
                // ref affects this local list and not CommissionRecordDataLists. The record
                // objects themselves are still shared.
                List<emp_commission_record> commissionRecords = CommissionRecordDataLists.ToList();
                List<emp_staff_info> staffList = null;
                // staffList goes in as null and only becomes usable if FilterStaffRecords assigns
                // it through the ref. commissionRecords may also come back as a different list,
                // and everything below reads that returned list.
                FilterStaffRecords(ref staffList, ref commissionRecords);
                // Returning here leaves the grid exactly as it was, and because the flag is
                // already set, a later call will not retry.
                if (staffList == null
                    || staffList.Count == 0)
                {
                    return;
                }

                DataGridEmpAttendance row = null;
                List<emp_commission_record> staffRecords = null;
                // Clearing removes rows from any earlier fill, and rebinding points the grid at
                // the now-empty list before rows are added.
                if (DataGridEmpAttendanceList != null)
                {
                    DataGridEmpAttendanceList.Clear();
                    dataGridStaffCommissionInfoList.ItemsSource =
                        DataGridEmpAttendanceList;
                }

                // Both catalogs are fetched once, before the staff loop, and every price lookup
                // below reuses them.
                List<base_server_item_info> serviceItems =
                    GoodsManagement.Instance.GetServiceItemModelList();
                List<base_goods_info> goodsList =
                    GoodsManagement.Instance.GetGoodsModelList();
                // Rows are appended staff by staff, so each block of item rows is directly
                // followed by that staff member's subtotal.
                foreach (emp_staff_info staff in staffList)
                {
                    // A record is kept for this staff member when its charge group is 0–4 and its
                    // attend group type is null, or its charge group is 1–4 and its attend group
                    // type is 0. For example, group 2 with type 0 is kept, group 0 with type 0 is
                    // dropped, and any other group or type is dropped.
                    staffRecords = commissionRecords.Where(r =>
                        r.i_staff_pk == staff.pk &&
                        (
                            r.v_charge_group == 0 && r.i_attend_group_type == null
                            ||
                            r.v_charge_group == 1 && r.i_attend_group_type == null
                            ||
                            r.v_charge_group == 2 && r.i_attend_group_type == null
                            ||
                            r.v_charge_group == 3 && r.i_attend_group_type == null
                            ||
                            r.v_charge_group == 4 && r.i_attend_group_type == null
                            ||
                            r.v_charge_group == 1 && r.i_attend_group_type == 0
                            ||
                            r.v_charge_group == 2 && r.i_attend_group_type == 0
                            ||
                            r.v_charge_group == 3 && r.i_attend_group_type == 0
                            ||
                            r.v_charge_group == 4 && r.i_attend_group_type == 0
                        )).ToList();
                    // Where followed by ToList returns an empty list, not null, so it is the count
                    // check that skips staff with no matching records. Such staff get neither item
                    // rows nor a subtotal.
                    if (staffRecords == null
                        || staffRecords.Count == 0)
                    {
                        continue;
                    }

                    // GroupBy returns keys in the order each one first appears in staffRecords, so
                    // item rows follow record order. The anonymous key compares all three fields
                    // by value, so the same code under two different names gives two separate
                    // rows.
                    var itemKeys = staffRecords
                        .GroupBy(r => new { r.i_good_type, r.i_xm_type, r.v_goods_name })
                        .Select(g => g.Key).ToList();
                    // The total restarts for each staff member and only picks up items that found
                    // a match in the service or goods catalog.
                    decimal originalMoneyTotal = default(decimal);
                    foreach (var itemKey in itemKeys)
                    {
                        // Item rows are drawn from the filtered staffRecords list and matched on
                        // staff and item key. The charge-group filter above therefore applies to
                        // the quantities and money summed here as well.
                        List<emp_commission_record> itemRecords = staffRecords.Where(r =>
                            r.i_staff_pk == staff.pk &&
                            r.i_good_type == itemKey.i_good_type &&
                            r.i_xm_type == itemKey.i_xm_type &&
                            r.v_goods_name == itemKey.v_goods_name).ToList();
                        // primaryWay is the position, in the fixed order 现钟, 计时, 计次, 快速充值, 预约课程充值,
                        // 趣味竞赛 (charge ways 5, 1, 2, 3, 4, 8), of the way shown on the main row.
                        // It stays 0 when no way has a positive count.
                        int primaryWay = 0;
                        row = new DataGridEmpAttendance();
                        // == on anonymous types compares references, and itemKey is the list
                        // element itself, so this is true only for the first key. Only the first
                        // item row in each staff block carries the staff number, name and duty.
                        if (itemKey == itemKeys[0])
                        {
                            row.V_no = staff.v_no;
                            row.V_name = staff.v_name;
                            row.empTypeName = staff.v_duty_name;
                        }

                        // Type 0 is a service, 1 a goods item and 2 a clock type; any other value
                        // leaves itemTypeName unset. The catalog lookups match the catalog's
                        // i_code against the record's i_xm_type.
                        if (itemKey.i_good_type == 0)
                        {
                            row.itemTypeName = "服务";
                            base_server_item_info serviceItem =
                                serviceItems.FirstOrDefault(s => s.i_code == itemKey.i_xm_type);
                            if (serviceItem != null)
                            {
                                //服务无单位，实际服务的数量
                                decimal serviceQuantity = itemRecords.Sum(r => r.f_number);
                                // The quantity is multiplied by the catalog retail price and
                                // rounded to two decimals. For example, a price of 68.5 and a
                                // quantity of 3 give 205.50. With no catalog match,
                                // itemOriginalMoney keeps its default and the staff total does not
                                // change.
                                row.itemOriginalMoney =
                                    decimal.Round((decimal) (serviceItem.f_retail_price * serviceQuantity), 2);
                                originalMoneyTotal += row.itemOriginalMoney;
                            }
                        }
                        else if (itemKey.i_good_type == 1)
                        {
                            row.itemTypeName = "商品";
                            // This is the same lookup and calculation as for services, but against
                            // the goods catalog.
                            base_goods_info goods =
                                goodsList.FirstOrDefault(g => g.i_code == itemKey.i_xm_type);
                            if (goods != null)
                            {
                                decimal goodsQuantity = itemRecords.Sum(r => r.f_number);
                                row.itemOriginalMoney =
                                    decimal.Round((decimal) (goods.f_retail_price * goodsQuantity), 2);
                                originalMoneyTotal += row.itemOriginalMoney;
                            }
                        }
                        else if (itemKey.i_good_type == 2)
                        {
                            // Clock-type items have no catalog price, so their rows get no
                            // original money and add nothing to originalMoneyTotal.
                            row.itemTypeName = "钟类型";
                        }

                        // empPK is set only here, on the main item row. The follow-up rows built
                        // in the switch below leave it at its default, and the grand total uses
                        // that difference to tell the two kinds of row apart.
                        row.empPK = staff.pk;
                        // These three values cover the case where no charge way has a positive
                        // count. Each branch of the chain below overwrites them.
                        row.salesmanNumber =
                            itemRecords.Where(r => r.i_type == 1).Sum(r => r.f_number);
                        row.itemTotalMoney =
                            itemRecords.Where(r => r.f_money > 0).Sum(r => r.f_money);
                        row.itemComTotalMoney =
                            itemRecords.Where(r => r.f_money < 0).Sum(r => r.f_money);
                        row.ItemName = itemKey.v_goods_name;

                        // Each count adds up f_number for one value of i_goods_charge_way. Records
                        // with any other charge way add to none of the six counts.
                        decimal presentClockNum =
                            itemRecords.Where(r => r.i_goods_charge_way == 5).Sum(r => r.f_number);
                        decimal timedNum =
                            itemRecords.Where(r => r.i_goods_charge_way == 1).Sum(r => r.f_number);
                        decimal countedNum =
                            itemRecords.Where(r => r.i_goods_charge_way == 2).Sum(r => r.f_number);
                        decimal quickRechargeNum =
                            itemRecords.Where(r => r.i_goods_charge_way == 3).Sum(r => r.f_number);
                        decimal reservationNum =
                            itemRecords.Where(r => r.i_goods_charge_way == 4).Sum(r => r.f_number);
                        decimal contestNum =
                            itemRecords.Where(r => r.i_goods_charge_way == 8).Sum(r => r.f_number);

                        // The chain picks the first way with a positive count. For example, with
                        // 现钟 0, 计时 0, 计次 2 and 趣味竞赛 1, the main row shows 计次 with a count of 2,
                        // primaryWay becomes 2, and the switch then adds a 趣味竞赛 row with a count
                        // of 1.
                        if (presentClockNum > 0)
                        {
                            //现钟
                            row.clockName = "现钟";
                            row.clockNum = presentClockNum;
                            // For 现钟 and 计时 the sold count is limited to that charge way. The
                            // later branches, and all follow-up rows, count every i_type 1 record
                            // of the item.
                            row.salesmanNumber =
                                itemRecords.Where(r => r.i_type == 1 && r.i_goods_charge_way == 5)
                                    .Sum(r => r.f_number);

                            //------金额
                            row.itemTotalMoney =
                                itemRecords.Where(r => r.f_money > 0).Sum(r => r.f_money);
                            // The money is recalculated over the whole item, whichever charge way
                            // was chosen, so it matches the values assigned before the chain.
                            row.itemComTotalMoney =
                                itemRecords.Where(r => r.f_money < 0).Sum(r => r.f_money);
                            primaryWay = 0;
                        }
                        else if (timedNum > 0)
                        {
                            //计时
                            row.clockName = "计时";
                            row.clockNum = timedNum;
                            row.salesmanNumber =
                                itemRecords.Where(r => r.i_type == 1 && r.i_goods_charge_way == 1)
                                    .Sum(r => r.f_number);

                            //------金额
                            row.itemTotalMoney =
                                itemRecords.Where(r => r.f_money > 0).Sum(r => r.f_money);
                            row.itemComTotalMoney =
                                itemRecords.Where(r => r.f_money < 0).Sum(r => r.f_money);
                            primaryWay = 1;
                        }
                        else if (countedNum > 0)
                        {
                            //计次
                            row.clockName = "计次";
                            row.clockNum = countedNum;
                            row.salesmanNumber =
                                itemRecords.Where(r => r.i_type == 1).Sum(r => r.f_number);
                            row.itemTotalMoney =
                                itemRecords.Where(r => r.f_money > 0).Sum(r => r.f_money);
                            row.itemComTotalMoney =
                                itemRecords.Where(r => r.f_money < 0).Sum(r => r.f_money);
                            primaryWay = 2;
                        }
                        else if (quickRechargeNum > 0)
                        {
                            //快速充值
                            row.clockName = "快速充值";
                            row.clockNum = quickRechargeNum;
                            row.salesmanNumber =
                                itemRecords.Where(r => r.i_type == 1).Sum(r => r.f_number);
                            row.itemTotalMoney =
                                itemRecords.Where(r => r.f_money > 0).Sum(r => r.f_money);
                            row.itemComTotalMoney =
                                itemRecords.Where(r => r.f_money < 0).Sum(r => r.f_money);
                            primaryWay = 3;
                        }
                        else if (reservationNum > 0)
                        {
                            //预约课程充值
                            row.clockName = "预约课程充值";
                            row.clockNum = reservationNum;
                            row.salesmanNumber =
                                itemRecords.Where(r => r.i_type == 1).Sum(r => r.f_number);
                            row.itemTotalMoney =
                                itemRecords.Where(r => r.f_money > 0).Sum(r => r.f_money);
                            row.itemComTotalMoney =
                                itemRecords.Where(r => r.f_money < 0).Sum(r => r.f_money);
                            primaryWay = 4;
                        }
                        else if (contestNum > 0)
                        {
                            //趣味竞赛
                            row.clockName = "趣味竞赛";
                            row.clockNum = contestNum;
                            row.salesmanNumber =
                                itemRecords.Where(r => r.i_type == 1).Sum(r => r.f_number);
                            row.itemTotalMoney =
                                itemRecords.Where(r => r.f_money > 0).Sum(r => r.f_money);
                            row.itemComTotalMoney =
                                itemRecords.Where(r => r.f_money < 0).Sum(r => r.f_money);
                            primaryWay = 5;
                        }

                        // The main row is always added, even when no way had a positive count; in
                        // that case its clockName stays unset.
                        DataGridEmpAttendanceList.Add(row);
                        // Each case adds rows for the ways that come after the primary way in the
                        // fixed order, and only for ways whose count is positive. There is no case
                        // for 5 because 趣味竞赛 is last. When primaryWay stays 0 because nothing was
                        // positive, every count is zero and case 0 adds nothing.
                        switch (primaryWay)
                        {
                            case 0:
                                // Follow-up rows carry no staff fields, item name or type name,
                                // only the way name, its count and the item-wide sold count and
                                // money.
                                row = new DataGridEmpAttendance();
                                row.clockName = "计时";
                                row.clockNum = timedNum;
                                row.salesmanNumber =
                                    itemRecords.Where(r => r.i_type == 1).Sum(r => r.f_number);
                                row.itemTotalMoney =
                                    itemRecords.Where(r => r.f_money > 0).Sum(r => r.f_money);
                                row.itemComTotalMoney =
                                    itemRecords.Where(r => r.f_money < 0).Sum(r => r.f_money);
                                // The row is built even when its count is zero, but only positive
                                // counts reach the list.
                                if (timedNum > 0)
                                {
                                    DataGridEmpAttendanceList.Add(row);
                                }

                                //计次
                                row = new DataGridEmpAttendance();
                                row.clockName = "计次";
                                row.clockNum = countedNum;
                                row.salesmanNumber =
                                    itemRecords.Where(r => r.i_type == 1).Sum(r => r.f_number);
                                row.itemTotalMoney =
                                    itemRecords.Where(r => r.f_money > 0).Sum(r => r.f_money);
                                row.itemComTotalMoney =
                                    itemRecords.Where(r => r.f_money < 0).Sum(r => r.f_money);
                                if (countedNum > 0)
                                {
                                    DataGridEmpAttendanceList.Add(row);
                                }

                                //快速充值
                                row = new DataGridEmpAttendance();
                                row.clockName = "快速充值";
                                row.clockNum = quickRechargeNum;
                                row.salesmanNumber =
                                    itemRecords.Where(r => r.i_type == 1).Sum(r => r.f_number);
                                row.itemTotalMoney =
                                    itemRecords.Where(r => r.f_money > 0).Sum(r => r.f_money);
                                row.itemComTotalMoney =
                                    itemRecords.Where(r => r.f_money < 0).Sum(r => r.f_money);
                                if (quickRechargeNum > 0)
                                {
                                    DataGridEmpAttendanceList.Add(row);
                                }

                                //预约课程充值
                                row = new DataGridEmpAttendance();
                                row.clockName = "预约课程充值";
                                row.clockNum = reservationNum;
                                row.salesmanNumber =
                                    itemRecords.Where(r => r.i_type == 1).Sum(r => r.f_number);
                                row.itemTotalMoney =
                                    itemRecords.Where(r => r.f_money > 0).Sum(r => r.f_money);
                                row.itemComTotalMoney =
                                    itemRecords.Where(r => r.f_money < 0).Sum(r => r.f_money);
                                if (reservationNum > 0)
                                {
                                    DataGridEmpAttendanceList.Add(row);
                                }

                                //趣味竞赛
                                row = new DataGridEmpAttendance();
                                row.clockName = "趣味竞赛";
                                row.clockNum = contestNum;
                                row.salesmanNumber =
                                    itemRecords.Where(r => r.i_type == 1).Sum(r => r.f_number);
                                row.itemTotalMoney =
                                    itemRecords.Where(r => r.f_money > 0).Sum(r => r.f_money);
                                row.itemComTotalMoney =
                                    itemRecords.Where(r => r.f_money < 0).Sum(r => r.f_money);
                                if (contestNum > 0)
                                {
                                    DataGridEmpAttendanceList.Add(row);
                                }

                                break;
                            // With 计时 as the main row, the follow-ups start at 计次.
                            case 1:
                                row = new DataGridEmpAttendance();
                                row.clockName = "计次";
                                row.clockNum = countedNum;
                                row.salesmanNumber =
                                    itemRecords.Where(r => r.i_type == 1).Sum(r => r.f_number);
                                row.itemTotalMoney =
                                    itemRecords.Where(r => r.f_money > 0).Sum(r => r.f_money);
                                row.itemComTotalMoney =
                                    itemRecords.Where(r => r.f_money < 0).Sum(r => r.f_money);
                                if (countedNum > 0)
                                {
                                    DataGridEmpAttendanceList.Add(row);
                                }

                                row = new DataGridEmpAttendance();
                                row.clockName = "快速充值";
                                row.clockNum = quickRechargeNum;
                                row.salesmanNumber =
                                    itemRecords.Where(r => r.i_type == 1).Sum(r => r.f_number);
                                row.itemTotalMoney =
                                    itemRecords.Where(r => r.f_money > 0).Sum(r => r.f_money);
                                row.itemComTotalMoney =
                                    itemRecords.Where(r => r.f_money < 0).Sum(r => r.f_money);
                                if (quickRechargeNum > 0)
                                {
                                    DataGridEmpAttendanceList.Add(row);
                                }

                                row = new DataGridEmpAttendance();
                                row.clockName = "预约课程充值";
                                row.clockNum = reservationNum;
                                row.salesmanNumber =
                                    itemRecords.Where(r => r.i_type == 1).Sum(r => r.f_number);
                                row.itemTotalMoney =
                                    itemRecords.Where(r => r.f_money > 0).Sum(r => r.f_money);
                                row.itemComTotalMoney =
                                    itemRecords.Where(r => r.f_money < 0).Sum(r => r.f_money);
                                if (reservationNum > 0)
                                {
                                    DataGridEmpAttendanceList.Add(row);
                                }

                                row = new DataGridEmpAttendance();
                                row.clockName = "趣味竞赛";
                                row.clockNum = contestNum;
                                row.salesmanNumber =
                                    itemRecords.Where(r => r.i_type == 1).Sum(r => r.f_number);
                                row.itemTotalMoney =
                                    itemRecords.Where(r => r.f_money > 0).Sum(r => r.f_money);
                                row.itemComTotalMoney =
                                    itemRecords.Where(r => r.f_money < 0).Sum(r => r.f_money);
                                if (contestNum > 0)
                                {
                                    DataGridEmpAttendanceList.Add(row);
                                }

                                break;
                            // With 计次 as the main row, the follow-ups start at 快速充值.
                            case 2:
                                row = new DataGridEmpAttendance();
                                row.clockName = "快速充值";
                                row.clockNum = quickRechargeNum;
                                row.salesmanNumber =
                                    itemRecords.Where(r => r.i_type == 1).Sum(r => r.f_number);
                                row.itemTotalMoney =
                                    itemRecords.Where(r => r.f_money > 0).Sum(r => r.f_money);
                                row.itemComTotalMoney =
                                    itemRecords.Where(r => r.f_money < 0).Sum(r => r.f_money);
                                if (quickRechargeNum > 0)
                                {
                                    DataGridEmpAttendanceList.Add(row);
                                }

                                row = new DataGridEmpAttendance();
                                row.clockName = "预约课程充值";
                                row.clockNum = reservationNum;
                                row.salesmanNumber =
                                    itemRecords.Where(r => r.i_type == 1).Sum(r => r.f_number);
                                row.itemTotalMoney =
                                    itemRecords.Where(r => r.f_money > 0).Sum(r => r.f_money);
                                row.itemComTotalMoney =
                                    itemRecords.Where(r => r.f_money < 0).Sum(r => r.f_money);
                                if (reservationNum > 0)
                                {
                                    DataGridEmpAttendanceList.Add(row);
                                }

                                row = new DataGridEmpAttendance();
                                row.clockName = "趣味竞赛";
                                row.clockNum = contestNum;
                                row.salesmanNumber =
                                    itemRecords.Where(r => r.i_type == 1).Sum(r => r.f_number);
                                row.itemTotalMoney =
                                    itemRecords.Where(r => r.f_money > 0).Sum(r => r.f_money);
                                row.itemComTotalMoney =
                                    itemRecords.Where(r => r.f_money < 0).Sum(r => r.f_money);
                                if (contestNum > 0)
                                {
                                    DataGridEmpAttendanceList.Add(row);
                                }

                                break;
                            // With 快速充值 as the main row, only 预约课程充值 and 趣味竞赛 can follow.
                            case 3:
                                row = new DataGridEmpAttendance();
                                row.clockName = "预约课程充值";
                                row.clockNum = reservationNum;
                                row.salesmanNumber =
                                    itemRecords.Where(r => r.i_type == 1).Sum(r => r.f_number);
                                row.itemTotalMoney =
                                    itemRecords.Where(r => r.f_money > 0).Sum(r => r.f_money);
                                row.itemComTotalMoney =
                                    itemRecords.Where(r => r.f_money < 0).Sum(r => r.f_money);
                                if (reservationNum > 0)
                                {
                                    DataGridEmpAttendanceList.Add(row);
                                }

                                row = new DataGridEmpAttendance();
                                row.clockName = "趣味竞赛";
                                row.clockNum = contestNum;
                                row.salesmanNumber =
                                    itemRecords.Where(r => r.i_type == 1).Sum(r => r.f_number);
                                row.itemTotalMoney =
                                    itemRecords.Where(r => r.f_money > 0).Sum(r => r.f_money);
                                row.itemComTotalMoney =
                                    itemRecords.Where(r => r.f_money < 0).Sum(r => r.f_money);
                                if (contestNum > 0)
                                {
                                    DataGridEmpAttendanceList.Add(row);
                                }

                                break;
                            // With 预约课程充值 as the main row, 趣味竞赛 is the only possible follow-up.
                            case 4:
                                row = new DataGridEmpAttendance();
                                row.clockName = "趣味竞赛";
                                row.clockNum = contestNum;
                                row.salesmanNumber =
                                    itemRecords.Where(r => r.i_type == 1).Sum(r => r.f_number);
                                row.itemTotalMoney =
                                    itemRecords.Where(r => r.f_money > 0).Sum(r => r.f_money);
                                row.itemComTotalMoney =
                                    itemRecords.Where(r => r.f_money < 0).Sum(r => r.f_money);
                                if (contestNum > 0)
                                {
                                    DataGridEmpAttendanceList.Add(row);
                                }

                                break;
                        }
                    }

                    row = new DataGridEmpAttendance();
                    // "合计" marks the subtotal row. The grand total finds the subtotals by this
                    // exact string, so changing the label here means changing the filters as well.
                    row.V_no = "合计";
                    // The subtotal's clock count filters on i_charge_att_way, a different field
                    // from the i_goods_charge_way used for the item rows, so it is worked out
                    // independently of the counts shown above it.
                    row.clockNum =
                        staffRecords.Where(r => r.i_charge_att_way == 2).Sum(r => r.f_number);
                    row.salesmanNumber =
                        staffRecords.Where(r => r.i_type == 1).Sum(r => r.f_number);
                    // This is the net sum of all the staff member's records, positive and negative
                    // together. For example, +150, +50 and −30 give 170.
                    row.itemTotalMoney =
                        staffRecords.Sum(r => r.f_money);
                    row.itemOriginalMoney =
                        originalMoneyTotal;
                    // The same net sum goes into both money columns, whereas the item rows keep
                    // positive and negative amounts in separate columns.
                    row.itemComTotalMoney =
                        staffRecords.Sum(r => r.f_money);

                    // The subtotal row is added even if every item row lacked a catalog match; its
                    // original money is then zero.
                    DataGridEmpAttendanceList.Add(row);
                }

                // The grand total is added only when at least one row exists. Since the early
                // return skips staff-less data, the count is zero only when every staff member was
                // skipped.
                if (DataGridEmpAttendanceList.Count > 0)
                {
                    DataGridEmpAttendance grandTotal = new DataGridEmpAttendance();
                    // The grand total has no empPK and its label is not "合计", so a later pass
                    // using the same filters would count it as a follow-up detail row.
                    grandTotal.V_no = "总合计：不包含寄卖金额，项目有多种计算方式";
                    // Each amount counts once. The clock count adds every detail row, as each
                    // holds one charge way. Follow-up rows (no empPK) repeat their item's money
                    // and sold count, so the money adds the item rows only and the sold count
                    // adds the subtotals. Rows without a value, such as itemOriginalMoney where
                    // no catalog match was found, add their default of zero.
                    List<DataGridEmpAttendance> detailRows = DataGridEmpAttendanceList.Where(d =>
                        d.V_no != "合计").ToList();
                    // Main item rows are recognised by a non-zero empPK, so this split depends on
                    // staff.pk being non-zero.
                    List<DataGridEmpAttendance> itemRows = detailRows.Where(d =>
                        d.empPK != 0).ToList();
                    grandTotal.clockNum =
                        detailRows.Sum(d => d.clockNum);
                    // The sold count is taken from the subtotals, which add up every i_type 1
                    // record for each staff member exactly once.
                    grandTotal.salesmanNumber =
                        DataGridEmpAttendanceList.Where(d => d.V_no == "合计").Sum(d => d.salesmanNumber);
                    // Because the money is summed over item rows, the grand total keeps positive
                    // and negative amounts apart. For example, one item row with 150 and −30 gives
                    // a grand itemTotalMoney of 150 and an itemComTotalMoney of −30, while that
                    // staff member's subtotal shows 120 in both columns.
                    grandTotal.itemTotalMoney =
                        itemRows.Sum(d => d.itemTotalMoney);
                    // This equals the sum of the staff totals, because each catalog-matched item
                    // row added its itemOriginalMoney to originalMoneyTotal exactly once.
                    grandTotal.itemOriginalMoney =
                        itemRows.Sum(d => d.itemOriginalMoney);
                    grandTotal.itemComTotalMoney =
                        itemRows.Sum(d => d.itemComTotalMoney);
                    DataGridEmpAttendanceList.Add(grandTotal);
                }

                // Binding again after all rows are added makes the grid show the finished list.
                // This line is not reached when the method returns early for lack of staff.
                dataGridStaffCommissionInfoList.ItemsSource =
                    DataGridEmpAttendanceList;
            }
        }
    }
}
