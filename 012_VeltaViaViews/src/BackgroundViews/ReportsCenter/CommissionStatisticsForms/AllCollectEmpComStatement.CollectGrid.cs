/*
 * Builds the rows of a per-employee commission statement grid from commission records in the date
 * range picked on screen. The one method loads records not marked deleted, narrows them by the
 * category combo box and the goods-name search box, and then walks the employees from GetEmpList.
 * For each employee it groups their records by item and writes one item row. It then writes one
 * extra row for each later role whose commission sum is positive, and ends the employee's block
 * with a totals row. Rows build up in the shared DataGridEmpAttendanceList field, which is cleared
 * at the start and given to dataGridStaffCommissionInfoList only after every employee is done. Any
 * exception is logged and leaves the grid without a source.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using QuaviNex;
using QuaviNex.Log;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;
using BribeRo;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// AllCollectEmpComStatement.xaml 的交互逻辑
    /// </summary>
    public partial class AllCollectEmpComStatement : WindowBase
    {
        /// <summary>
        /// 获取DataGrid计数列表
        /// </summary>
        public void getDataGridCollectList()
        {
            // All work runs inside one try block, so a failure at any step is logged instead of
            // thrown to the caller. That covers both the data loads and the per-row sums. The grid
            // gets its ItemsSource back only on the last line of the block, so an early return or
            // an exception leaves it showing nothing.
            try
            {
                // The grid is detached before DataGridEmpAttendanceList is cleared and refilled.
                // It is attached again only after the employee loop has finished.
                dataGridStaffCommissionInfoList.ItemsSource = null;
                //清楚旧数据
                DataGridEmpAttendanceList.Clear();
                // Loads the records between the two date pickers' values, with the third argument
                // passed as 0, and keeps only those whose i_service_deleted is 0. Every later
                // filter and sum works on this list.
                List<emp_commission_record> CommissionDataList = EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, 0).Where(x => x.i_service_deleted == 0).ToList();
                //判断数据不为空
                if (CommissionDataList == null || CommissionDataList.Count == 0) return;
                // Service catalogue, used to price item rows whose i_good_type is 0.
                List<base_server_item_info> base_server_items = GoodsManagement.Instance.GetServiceItemModelList();
                // Goods catalogue, used to price item rows whose i_good_type is 1.
                List<base_goods_info> base_goods_item = GoodsManagement.Instance.GetGoodsModelList();
                //获取员工枚举
                List<emp_staff_info> EmpModelList = null;
                // GetEmpList fills EmpModelList. CommissionDataList is also passed by reference,
                // so the call can replace it, and the category and search filters below act on
                // whatever it holds afterwards.
                GetEmpList(ref EmpModelList, ref CommissionDataList);
                //判断员工列表不为空
                if (EmpModelList == null || EmpModelList.Count == 0) return;
                //判断计数方式
                if (ComboBoxItemCategory.SelectedIndex == 1)
                {
                    //服务计数
                    CommissionDataList = CommissionDataList.Where(x => x.service_commission_type == 1).ToList();
                }
                else if (ComboBoxItemCategory.SelectedIndex == 2)
                {
                    //产品计数
                    CommissionDataList = CommissionDataList.Where(x => x.service_commission_type == 2).ToList();
                }
                else if (ComboBoxItemCategory.SelectedIndex == 3)
                {
                    //卡劵计数
                    CommissionDataList = CommissionDataList.Where(x => x.service_commission_type == 3).ToList();
                }
                //获取按商品名称搜索框中的文本
                string ContentText = TzxTextBoxExGoodsName.InputValue.Trim();
                // Category filtering has already run at this point: index 1, 2 or 3 keeps records
                // with service_commission_type 1, 2 or 3, and any other index keeps all records. A
                // box that is empty after Trim skips the search. Otherwise a record is kept only
                // when EmpSearchMethods.GoodsSearchBy accepts it for the mode chosen in
                // ComboBoxItemSearchBy.
                if (!String.IsNullOrEmpty(ContentText))
                {
                    //搜索文本按匹配条件搜索结果
                    CommissionDataList = CommissionDataList.Where(x => EmpSearchMethods.GoodsSearchBy(ComboBoxItemSearchBy.SelectedIndex, x, ContentText)).ToList();
                }

                // One variable is reused for every row built below. Each assignment block starts
                // with a new instance, so rows already added to the list are not changed by later
                // assignments.
                DataGridEmpAttendance DataGridEmpAttendance = null;
                //进行数据表格中的数据计数输出
                foreach (emp_staff_info emp in EmpModelList)
                {
                    // Only the employee's own records are matched, so each record counts under
                    // one employee's block and total row.
                    List<emp_commission_record> CommissionModelList = CommissionDataList.Where(x => x.i_staff_pk == emp.pk).ToList();
                    //判断支付流水列表为空和记录数为0就返回
                    if (CommissionModelList == null || CommissionModelList.Count == 0) continue;
                    //获取当前商品名称列表
                    var finishOutOrderServiceItemCountList = CommissionModelList.GroupBy(p => new { p.i_good_type, p.v_goods_name, p.i_goods_pk }).Select(p => new
                    {
                        ProductId = p.Key.i_goods_pk,
                        i_good_type = p.Key.i_good_type,
                        v_goods_name = p.Key.v_goods_name
                    }).ToList();
                    // Running list-price total for this employee, starting at zero for each
                    // employee and feeding itemOriginalMoney on the totals row. Items with
                    // i_good_type 2, and items not found in their catalogue, add nothing to it.
                    decimal OriginalMoneyAggSum = new decimal();
                    //存储每个员工每个状态消费总额 
                    foreach (var currentOutOrderServiceItemCount in finishOutOrderServiceItemCountList)
                    {
                        // SumList filters this employee's CommissionModelList by item id, so the
                        // list-price value and the per-role figures below cover only the
                        // employee's own records for the item.
                        List<emp_commission_record> SumList = CommissionModelList.Where(x => x.i_goods_pk == currentOutOrderServiceItemCount.ProductId).ToList();

                        // id records which role filled the item row, 0 to 5 for role codes '1' to
                        // '6', and picks the switch case that emits rows for the later roles. It
                        // stays 0 when no role sum is positive.
                        int id = 0;

                        // The item row holds the item name, type label and employee key. It
                        // carries either item-wide figures or the figures of the first role with
                        // positive commission.
                        DataGridEmpAttendance = new DataGridEmpAttendance();
                        // The grouped list holds each distinct (type, name, id) combination once.
                        // Comparing the current entry with its first element by reference marks
                        // the first item row, and only that row carries the employee's number,
                        // name and duty, so each block shows its employee once at the top.
                        if (currentOutOrderServiceItemCount == finishOutOrderServiceItemCountList[0])
                        {
                            DataGridEmpAttendance.V_no = emp.v_no;
                            DataGridEmpAttendance.V_name = emp.v_name;
                            DataGridEmpAttendance.empTypeName = emp.v_duty_name;
                        }

                        // i_good_type picks the type label and the catalogue used for pricing: 0
                        // for services, 1 for goods, and 2 for a label only. Any other value
                        // leaves the type label unset and the row unpriced.
                        if (currentOutOrderServiceItemCount.i_good_type == 0)
                        {
                            DataGridEmpAttendance.itemTypeName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("languageParam78");
                            //消费项目
                            base_server_item_info item = base_server_items.FirstOrDefault(x => x.pk == currentOutOrderServiceItemCount.ProductId);
                            // An item missing from the catalogue gets no itemOriginalMoney and
                            // adds nothing to OriginalMoneyAggSum.
                            if (item != null)
                            {
                                // Total count of the employee's records for this id, across every
                                // role.
                                decimal ProjectConsumptionNumber = SumList.Sum(x => x.count);
                                // List-price value is retail price times total count, rounded to 2
                                // places. For example, a price of 12.50 with counts 2 and 1 gives
                                // 12.50 × 3 = 37.50.
                                DataGridEmpAttendance.itemOriginalMoney = Math.Round(item.f_retail_price.Value * ProjectConsumptionNumber, 2);
                                // The value is added after rounding, so the totals row sums the
                                // rounded item amounts.
                                OriginalMoneyAggSum += DataGridEmpAttendance.itemOriginalMoney;
                            }
                        }
                        else if (currentOutOrderServiceItemCount.i_good_type == 1)
                        {
                            DataGridEmpAttendance.itemTypeName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("languageParam79");
                            //商品项目
                            base_goods_info item = base_goods_item.FirstOrDefault(x => x.pk == currentOutOrderServiceItemCount.ProductId);
                            // Same pricing as the service branch, but the id is looked up in the
                            // goods catalogue.
                            if (item != null)
                            {
                                decimal ProjectConsumptionNumber = SumList.Sum(x => x.count);
                                DataGridEmpAttendance.itemOriginalMoney = Math.Round(item.f_retail_price.Value * ProjectConsumptionNumber, 2);
                                OriginalMoneyAggSum += DataGridEmpAttendance.itemOriginalMoney;
                            }
                        }
                        else if (currentOutOrderServiceItemCount.i_good_type == 2)
                        {
                            // Type 2 items get a label only. Their itemOriginalMoney keeps its
                            // default and they add nothing to the employee's list-price total.
                            DataGridEmpAttendance.itemTypeName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("languageParam80");
                        }
                        // Only the item row sets empPK; the role rows and the totals row built
                        // below leave it unset.
                        DataGridEmpAttendance.empPK = emp.pk;

                        // Item-wide count and amounts over all of the employee's records for this
                        // id. They stay on the row only when no role sum below is positive;
                        // otherwise the chosen role's figures overwrite them.
                        DataGridEmpAttendance.salesmanNumber = CommissionModelList.Where(x => x.i_goods_pk == currentOutOrderServiceItemCount.ProductId).Sum(x => x.count);
                        DataGridEmpAttendance.itemTotalMoney = CommissionModelList.Where(x => x.i_goods_pk == currentOutOrderServiceItemCount.ProductId).Sum(x => x.f_goods_total_money) ?? 0;
                        DataGridEmpAttendance.itemComTotalMoney = CommissionModelList.Where(x => x.i_goods_pk == currentOutOrderServiceItemCount.ProductId).Sum(x => x.f_commission_money) ?? 0;

                        DataGridEmpAttendance.ItemName = currentOutOrderServiceItemCount.v_goods_name;
                        // Commission sums per role code, each taken over SumList:
                        // ServeItemIntimacy for '1', Plu for '2', pkt for '3', Nikel for '4',
                        // Pewter for '5' and Sullenly for '6'. pkt is declared after Nikel but
                        // holds the earlier role.
                        decimal ServeItemIntimacy = 0;
                        decimal Plu = 0;
                        decimal Nikel = 0;
                        decimal pkt = 0;
                        decimal Pewter = 0;
                        decimal Sullenly = 0;

                        // Each sum counts only records whose employee_management_role_type equals
                        // its code. A record with any other code is in none of the six sums and
                        // adds no role row, but it still counts in the employee's totals row.
                        ServeItemIntimacy = SumList.Where(x => x.employee_management_role_type == '1').Sum(x => x.f_commission_money) ?? 0;
                        Plu = SumList.Where(x => x.employee_management_role_type == '2').Sum(x => x.f_commission_money) ?? 0;
                        pkt = SumList.Where(x => x.employee_management_role_type == '3').Sum(x => x.f_commission_money) ?? 0;
                        Nikel = SumList.Where(x => x.employee_management_role_type == '4').Sum(x => x.f_commission_money) ?? 0;
                        Pewter = SumList.Where(x => x.employee_management_role_type == '5').Sum(x => x.f_commission_money) ?? 0;
                        Sullenly = SumList.Where(x => x.employee_management_role_type == '6').Sum(x => x.f_commission_money) ?? 0;
                        // The first role in code order '1' to '6' whose commission sum is above
                        // zero goes on the item row itself, and that role's count and amounts
                        // replace the item-wide ones. Zero or negative sums are passed over. For
                        // example, if role '1' sums to 0 and role '2' to 8, the item row shows
                        // role '2' and id becomes 1.
                        if (ServeItemIntimacy > 0)
                        {
                            // clockName is the localized label of the role and clockNum is that
                            // role's commission sum.
                            DataGridEmpAttendance.clockName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("languageParam113");
                            DataGridEmpAttendance.clockNum = ServeItemIntimacy;

                            //当前的员工项目计数
                            DataGridEmpAttendance.salesmanNumber = SumList.Where(x => x.employee_management_role_type == '1').Sum(x => x.count);
                            // Count and goods total are limited to the same role, so the figures
                            // on a row always match the role named on it.
                            DataGridEmpAttendance.itemTotalMoney = SumList.Where(x => x.employee_management_role_type == '1').Sum(x => x.f_goods_total_money) ?? 0;
                            DataGridEmpAttendance.itemComTotalMoney = SumList.Where(x => x.employee_management_role_type == '1').Sum(x => x.f_commission_money) ?? 0;
                            // id 0 means role '1' took the item row. It is also the value left
                            // when no role is positive, and then every later sum is at most zero,
                            // so case 0 adds no rows.
                            id = 0;
                        }
                        else if (Plu > 0)
                        {
                            DataGridEmpAttendance.clockName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("languageParam119");
                            DataGridEmpAttendance.clockNum = Plu;

                            //当前的员工项目计数
                            DataGridEmpAttendance.salesmanNumber = SumList.Where(x => x.employee_management_role_type == '2').Sum(x => x.count);
                            DataGridEmpAttendance.itemTotalMoney = SumList.Where(x => x.employee_management_role_type == '2').Sum(x => x.f_goods_total_money) ?? 0;
                            DataGridEmpAttendance.itemComTotalMoney = SumList.Where(x => x.employee_management_role_type == '2').Sum(x => x.f_commission_money) ?? 0;
                            // Role '2' took the item row, which means role '1' was not positive,
                            // so only roles '3' to '6' remain for the switch.
                            id = 1;
                        }
                        else if (pkt > 0)
                        {
                            DataGridEmpAttendance.clockName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("languageParam2125");
                            DataGridEmpAttendance.clockNum = pkt;

                            //当前的员工项目计数
                            DataGridEmpAttendance.salesmanNumber = SumList.Where(x => x.employee_management_role_type == '3').Sum(x => x.count);
                            DataGridEmpAttendance.itemTotalMoney = SumList.Where(x => x.employee_management_role_type == '3').Sum(x => x.f_goods_total_money) ?? 0;
                            DataGridEmpAttendance.itemComTotalMoney = SumList.Where(x => x.employee_management_role_type == '3').Sum(x => x.f_commission_money) ?? 0;
                            // Role '3' is on the item row; case 2 covers roles '4' to '6'.
                            id = 2;
                        }
                        else if (Nikel > 0)
                        {
                            DataGridEmpAttendance.clockName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("languageParam126");
                            DataGridEmpAttendance.clockNum = Nikel;

                            //当前的员工项目计数
                            DataGridEmpAttendance.salesmanNumber = SumList.Where(x => x.employee_management_role_type == '4').Sum(x => x.count);
                            DataGridEmpAttendance.itemTotalMoney = SumList.Where(x => x.employee_management_role_type == '4').Sum(x => x.f_goods_total_money) ?? 0;
                            DataGridEmpAttendance.itemComTotalMoney = SumList.Where(x => x.employee_management_role_type == '4').Sum(x => x.f_commission_money) ?? 0;
                            // Role '4' is on the item row; case 3 covers roles '5' and '6'.
                            id = 3;
                        }
                        else if (Pewter > 0)
                        {
                            DataGridEmpAttendance.clockName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("languageParam127");
                            DataGridEmpAttendance.clockNum = Pewter;

                            //当前的员工项目计数
                            DataGridEmpAttendance.salesmanNumber = SumList.Where(x => x.employee_management_role_type == '5').Sum(x => x.count);
                            DataGridEmpAttendance.itemTotalMoney = SumList.Where(x => x.employee_management_role_type == '5').Sum(x => x.f_goods_total_money) ?? 0;
                            DataGridEmpAttendance.itemComTotalMoney = SumList.Where(x => x.employee_management_role_type == '5').Sum(x => x.f_commission_money) ?? 0;
                            // Role '5' is on the item row; case 4 covers role '6'.
                            id = 4;
                        }
                        else if (Sullenly > 0)
                        {
                            DataGridEmpAttendance.clockName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("CapitalAccountCloosemp");
                            DataGridEmpAttendance.clockNum = Sullenly;

                            //当前的员工项目计数
                            DataGridEmpAttendance.salesmanNumber = SumList.Where(x => x.employee_management_role_type == '6').Sum(x => x.count);
                            DataGridEmpAttendance.itemTotalMoney = SumList.Where(x => x.employee_management_role_type == '6').Sum(x => x.f_goods_total_money) ?? 0;
                            DataGridEmpAttendance.itemComTotalMoney = SumList.Where(x => x.employee_management_role_type == '6').Sum(x => x.f_commission_money) ?? 0;
                            // Role '6' is on the item row. No switch case matches 5, so no role
                            // rows follow.
                            id = 5;
                        }

                        // The item row is added before its role rows so that they appear directly
                        // beneath it.
                        DataGridEmpAttendanceList.Add(DataGridEmpAttendance);

                        // Each case builds a row for every role after the one on the item row and
                        // adds it only when that role's sum is positive. All roles before the
                        // chosen one were not positive, so each role with positive commission ends
                        // up on exactly one row for this item. For example, sums 10, 0, 5, 0, 0, 0
                        // for roles '1' to '6' give the item row for role '1' and one extra row
                        // for role '3'.
                        switch (id)
                        {
                            // Covers roles '2' to '6'. Role rows carry only the role label,
                            // commission sum, count and amounts. Item name, type, employee fields
                            // and list-price value stay unset, so these rows read as continuations
                            // of the item row above.
                            case 0:
                                // The row and its sums are built before the positive check, so
                                // rows for non-positive roles are built and then dropped.
                                DataGridEmpAttendance = new DataGridEmpAttendance();
                                DataGridEmpAttendance.clockName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("languageParam119");
                                DataGridEmpAttendance.clockNum = Plu;

                                //当前的员工项目计数
                                DataGridEmpAttendance.salesmanNumber = SumList.Where(x => x.employee_management_role_type == '2').Sum(x => x.count);
                                DataGridEmpAttendance.itemTotalMoney = SumList.Where(x => x.employee_management_role_type == '2').Sum(x => x.f_goods_total_money) ?? 0;
                                DataGridEmpAttendance.itemComTotalMoney = SumList.Where(x => x.employee_management_role_type == '2').Sum(x => x.f_commission_money) ?? 0;
                                // A role whose commission sum is zero or negative gets no row.
                                if (Plu > 0)
                                {
                                    DataGridEmpAttendanceList.Add(DataGridEmpAttendance);
                                }
                                DataGridEmpAttendance = new DataGridEmpAttendance();
                                DataGridEmpAttendance.clockName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("languageParam2125");
                                DataGridEmpAttendance.clockNum = pkt;

                                //当前的员工项目计数
                                DataGridEmpAttendance.salesmanNumber = SumList.Where(x => x.employee_management_role_type == '3').Sum(x => x.count);
                                DataGridEmpAttendance.itemTotalMoney = SumList.Where(x => x.employee_management_role_type == '3').Sum(x => x.f_goods_total_money) ?? 0;
                                DataGridEmpAttendance.itemComTotalMoney = SumList.Where(x => x.employee_management_role_type == '3').Sum(x => x.f_commission_money) ?? 0;
                                if (pkt > 0)
                                {
                                    DataGridEmpAttendanceList.Add(DataGridEmpAttendance);
                                }
                                DataGridEmpAttendance = new DataGridEmpAttendance();
                                DataGridEmpAttendance.clockName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("languageParam126");
                                DataGridEmpAttendance.clockNum = Nikel;

                                //当前的员工项目计数
                                DataGridEmpAttendance.salesmanNumber = SumList.Where(x => x.employee_management_role_type == '4').Sum(x => x.count);
                                DataGridEmpAttendance.itemTotalMoney = SumList.Where(x => x.employee_management_role_type == '4').Sum(x => x.f_goods_total_money) ?? 0;
                                DataGridEmpAttendance.itemComTotalMoney = SumList.Where(x => x.employee_management_role_type == '4').Sum(x => x.f_commission_money) ?? 0;
                                if (Nikel > 0)
                                {
                                    DataGridEmpAttendanceList.Add(DataGridEmpAttendance);
                                }
                                DataGridEmpAttendance = new DataGridEmpAttendance();
                                DataGridEmpAttendance.clockName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("languageParam127");
                                DataGridEmpAttendance.clockNum = Pewter;

                                //当前的员工项目计数
                                DataGridEmpAttendance.salesmanNumber = SumList.Where(x => x.employee_management_role_type == '5').Sum(x => x.count);
                                DataGridEmpAttendance.itemTotalMoney = SumList.Where(x => x.employee_management_role_type == '5').Sum(x => x.f_goods_total_money) ?? 0;
                                DataGridEmpAttendance.itemComTotalMoney = SumList.Where(x => x.employee_management_role_type == '5').Sum(x => x.f_commission_money) ?? 0;
                                if (Pewter > 0)
                                {
                                    DataGridEmpAttendanceList.Add(DataGridEmpAttendance);
                                }
                                DataGridEmpAttendance = new DataGridEmpAttendance();
                                DataGridEmpAttendance.clockName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("CapitalAccountCloosemp");
                                DataGridEmpAttendance.clockNum = Sullenly;

                                //当前的员工项目计数
                                DataGridEmpAttendance.salesmanNumber = SumList.Where(x => x.employee_management_role_type == '6').Sum(x => x.count);
                                DataGridEmpAttendance.itemTotalMoney = SumList.Where(x => x.employee_management_role_type == '6').Sum(x => x.f_goods_total_money) ?? 0;
                                DataGridEmpAttendance.itemComTotalMoney = SumList.Where(x => x.employee_management_role_type == '6').Sum(x => x.f_commission_money) ?? 0;
                                if (Sullenly > 0)
                                {
                                    DataGridEmpAttendanceList.Add(DataGridEmpAttendance);
                                }
                                break;

                            // Covers roles '3' to '6', with the same positive check on each.
                            case 1:
                                DataGridEmpAttendance = new DataGridEmpAttendance();
                                DataGridEmpAttendance.clockName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("languageParam2125");
                                DataGridEmpAttendance.clockNum = pkt;

                                //当前的员工项目计数
                                DataGridEmpAttendance.salesmanNumber = SumList.Where(x => x.employee_management_role_type == '3').Sum(x => x.count);
                                DataGridEmpAttendance.itemTotalMoney = SumList.Where(x => x.employee_management_role_type == '3').Sum(x => x.f_goods_total_money) ?? 0;
                                DataGridEmpAttendance.itemComTotalMoney = SumList.Where(x => x.employee_management_role_type == '3').Sum(x => x.f_commission_money) ?? 0;
                                if (pkt > 0)
                                {
                                    DataGridEmpAttendanceList.Add(DataGridEmpAttendance);
                                }
                                DataGridEmpAttendance = new DataGridEmpAttendance();
                                DataGridEmpAttendance.clockName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("languageParam126");
                                DataGridEmpAttendance.clockNum = Nikel;

                                //当前的员工项目计数
                                DataGridEmpAttendance.salesmanNumber = SumList.Where(x => x.employee_management_role_type == '4').Sum(x => x.count);
                                DataGridEmpAttendance.itemTotalMoney = SumList.Where(x => x.employee_management_role_type == '4').Sum(x => x.f_goods_total_money) ?? 0;
                                DataGridEmpAttendance.itemComTotalMoney = SumList.Where(x => x.employee_management_role_type == '4').Sum(x => x.f_commission_money) ?? 0;
                                if (Nikel > 0)
                                {
                                    DataGridEmpAttendanceList.Add(DataGridEmpAttendance);
                                }
                                DataGridEmpAttendance = new DataGridEmpAttendance();
                                DataGridEmpAttendance.clockName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("languageParam127");
                                DataGridEmpAttendance.clockNum = Pewter;

                                //当前的员工项目计数
                                DataGridEmpAttendance.salesmanNumber = SumList.Where(x => x.employee_management_role_type == '5').Sum(x => x.count);
                                DataGridEmpAttendance.itemTotalMoney = SumList.Where(x => x.employee_management_role_type == '5').Sum(x => x.f_goods_total_money) ?? 0;
                                DataGridEmpAttendance.itemComTotalMoney = SumList.Where(x => x.employee_management_role_type == '5').Sum(x => x.f_commission_money) ?? 0;
                                if (Pewter > 0)
                                {
                                    DataGridEmpAttendanceList.Add(DataGridEmpAttendance);
                                }
                                DataGridEmpAttendance = new DataGridEmpAttendance();
                                DataGridEmpAttendance.clockName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("CapitalAccountCloosemp");
                                DataGridEmpAttendance.clockNum = Sullenly;

                                //当前的员工项目计数
                                DataGridEmpAttendance.salesmanNumber = SumList.Where(x => x.employee_management_role_type == '6').Sum(x => x.count);
                                DataGridEmpAttendance.itemTotalMoney = SumList.Where(x => x.employee_management_role_type == '6').Sum(x => x.f_goods_total_money) ?? 0;
                                DataGridEmpAttendance.itemComTotalMoney = SumList.Where(x => x.employee_management_role_type == '6').Sum(x => x.f_commission_money) ?? 0;
                                if (Sullenly > 0)
                                {
                                    DataGridEmpAttendanceList.Add(DataGridEmpAttendance);
                                }
                                break;

                            // Covers roles '4' to '6'.
                            case 2:
                                DataGridEmpAttendance = new DataGridEmpAttendance();
                                DataGridEmpAttendance.clockName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("languageParam126");
                                DataGridEmpAttendance.clockNum = Nikel;

                                //当前的员工项目计数
                                DataGridEmpAttendance.salesmanNumber = SumList.Where(x => x.employee_management_role_type == '4').Sum(x => x.count);
                                DataGridEmpAttendance.itemTotalMoney = SumList.Where(x => x.employee_management_role_type == '4').Sum(x => x.f_goods_total_money) ?? 0;
                                DataGridEmpAttendance.itemComTotalMoney = SumList.Where(x => x.employee_management_role_type == '4').Sum(x => x.f_commission_money) ?? 0;
                                if (Nikel > 0)
                                {
                                    DataGridEmpAttendanceList.Add(DataGridEmpAttendance);
                                }
                                DataGridEmpAttendance = new DataGridEmpAttendance();
                                DataGridEmpAttendance.clockName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("languageParam127");
                                DataGridEmpAttendance.clockNum = Pewter;

                                //当前的员工项目计数
                                DataGridEmpAttendance.salesmanNumber = SumList.Where(x => x.employee_management_role_type == '5').Sum(x => x.count);
                                DataGridEmpAttendance.itemTotalMoney = SumList.Where(x => x.employee_management_role_type == '5').Sum(x => x.f_goods_total_money) ?? 0;
                                DataGridEmpAttendance.itemComTotalMoney = SumList.Where(x => x.employee_management_role_type == '5').Sum(x => x.f_commission_money) ?? 0;
                                if (Pewter > 0)
                                {
                                    DataGridEmpAttendanceList.Add(DataGridEmpAttendance);
                                }
                                DataGridEmpAttendance = new DataGridEmpAttendance();
                                DataGridEmpAttendance.clockName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("CapitalAccountCloosemp");
                                DataGridEmpAttendance.clockNum = Sullenly;

                                //当前的员工项目计数
                                DataGridEmpAttendance.salesmanNumber = SumList.Where(x => x.employee_management_role_type == '6').Sum(x => x.count);
                                DataGridEmpAttendance.itemTotalMoney = SumList.Where(x => x.employee_management_role_type == '6').Sum(x => x.f_goods_total_money) ?? 0;
                                DataGridEmpAttendance.itemComTotalMoney = SumList.Where(x => x.employee_management_role_type == '6').Sum(x => x.f_commission_money) ?? 0;
                                if (Sullenly > 0)
                                {
                                    DataGridEmpAttendanceList.Add(DataGridEmpAttendance);
                                }
                                break;

                            // Covers roles '5' and '6'.
                            case 3:
                                DataGridEmpAttendance = new DataGridEmpAttendance();
                                DataGridEmpAttendance.clockName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("languageParam127");
                                DataGridEmpAttendance.clockNum = Pewter;

                                //当前的员工项目计数
                                DataGridEmpAttendance.salesmanNumber = SumList.Where(x => x.employee_management_role_type == '5').Sum(x => x.count);
                                DataGridEmpAttendance.itemTotalMoney = SumList.Where(x => x.employee_management_role_type == '5').Sum(x => x.f_goods_total_money) ?? 0;
                                DataGridEmpAttendance.itemComTotalMoney = SumList.Where(x => x.employee_management_role_type == '5').Sum(x => x.f_commission_money) ?? 0;
                                if (Pewter > 0)
                                {
                                    DataGridEmpAttendanceList.Add(DataGridEmpAttendance);
                                }
                                DataGridEmpAttendance = new DataGridEmpAttendance();
                                DataGridEmpAttendance.clockName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("CapitalAccountCloosemp");
                                DataGridEmpAttendance.clockNum = Sullenly;

                                //当前的员工项目计数
                                DataGridEmpAttendance.salesmanNumber = SumList.Where(x => x.employee_management_role_type == '6').Sum(x => x.count);
                                DataGridEmpAttendance.itemTotalMoney = SumList.Where(x => x.employee_management_role_type == '6').Sum(x => x.f_goods_total_money) ?? 0;
                                DataGridEmpAttendance.itemComTotalMoney = SumList.Where(x => x.employee_management_role_type == '6').Sum(x => x.f_commission_money) ?? 0;
                                if (Sullenly > 0)
                                {
                                    DataGridEmpAttendanceList.Add(DataGridEmpAttendance);
                                }
                                break;

                            // Covers role '6' only.
                            case 4:
                                DataGridEmpAttendance = new DataGridEmpAttendance();
                                DataGridEmpAttendance.clockName = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("CapitalAccountCloosemp");
                                DataGridEmpAttendance.clockNum = Sullenly;

                                //当前的员工项目计数
                                DataGridEmpAttendance.salesmanNumber = SumList.Where(x => x.employee_management_role_type == '6').Sum(x => x.count);
                                DataGridEmpAttendance.itemTotalMoney = SumList.Where(x => x.employee_management_role_type == '6').Sum(x => x.f_goods_total_money) ?? 0;
                                DataGridEmpAttendance.itemComTotalMoney = SumList.Where(x => x.employee_management_role_type == '6').Sum(x => x.f_commission_money) ?? 0;
                                if (Sullenly > 0)
                                {
                                    DataGridEmpAttendanceList.Add(DataGridEmpAttendance);
                                }
                                break;
                        }
                    }
                    //存储每个员工的统计数据
                    DataGridEmpAttendance = new DataGridEmpAttendance();
                    // The totals row closes the employee's block. V_no holds a localized label
                    // instead of an employee number, and the name, item and role label fields stay
                    // unset.
                    DataGridEmpAttendance.V_no = VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("languageParam249340");
                    //计算该员工的消费金额数量
                    DataGridEmpAttendance.clockNum = CommissionModelList.Where(x => x.i_good_type == '1').Sum(x => x.count);

                    //当前的员工项目计数
                    DataGridEmpAttendance.salesmanNumber = CommissionModelList.Where(x => x.i_good_type == '1').Sum(x => x.count);
                    // Goods total and commission total cover every record of the employee left
                    // after the filters, whatever its role code. clockNum and salesmanNumber above
                    // both count only records that match i_good_type == '1'.
                    DataGridEmpAttendance.itemTotalMoney = CommissionModelList.Sum(x => x.f_goods_total_money) ?? 0;
                    // The sum of the rounded item list-price values, rounded once more. Items
                    // worth 37.50 and 20.00 give 57.50 on this row.
                    DataGridEmpAttendance.itemOriginalMoney = Math.Round(OriginalMoneyAggSum, 2);
                    DataGridEmpAttendance.itemComTotalMoney = CommissionModelList.Sum(x => x.f_commission_money) ?? 0;

                    // Added after all of the employee's item and role rows, so it always comes
                    // last in the block it totals.
                    DataGridEmpAttendanceList.Add(DataGridEmpAttendance);
                }
                //为数据表格赋值数据
                dataGridStaffCommissionInfoList.ItemsSource = DataGridEmpAttendanceList;
            }
            catch (Exception ex)
            {
                // Uses the inner exception's message when there is one, and the exception's own
                // message otherwise. The log call still receives the full exception object.
                string message = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;

                // The failure is only logged and no message is shown to the user. The grid keeps
                // the null ItemsSource set at the start, while DataGridEmpAttendanceList may hold
                // a partly built set of rows.
                LogHelper.WriteErrorLog(typeof(AllCollectEmpComStatement), VeltaVia.Modules.ResourceManager.LanauageManager.GetStringByKey("languageParam249348") + message, ex);
            }
        }
    }
}
