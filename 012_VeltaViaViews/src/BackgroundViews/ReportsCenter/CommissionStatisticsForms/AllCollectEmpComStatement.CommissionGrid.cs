/*
 * Builds the employee commission report grid for the selected date range. It loads the commission
 * records whose b_is_affect is false and passes them, together with an employee list, by reference
 * to GetEmpList. It then narrows the records by the category combo box and by a substring of the
 * goods name. For each employee it adds one row per distinct goods key, type and name, holding
 * quantity sums per j_type and money totals, and then one subtotal row. Failures are logged and
 * not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.GoodsManagement;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    public partial class AllCollectEmpComStatement : WindowBase
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void getDataGridList()
        {
            try
            {
                // The grid is detached before its backing list is cleared, so an early return or a
                // caught exception leaves the grid showing nothing.
                dataGridStaffCommissionList.ItemsSource = null;
                DataGridEmpAttendanceLists.Clear();
                List<emp_commission_record> empCommissionRecordList =
                    EmployeeManager.Instance.GetAllDateTimeEommissionRecordModelList(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, 0).Where(s => s.b_is_affect == false).ToList();

                List<emp_commission_record> list = empCommissionRecordList;

                if (empCommissionRecordList == null || empCommissionRecordList.Count == 0)
                {
                    return;
                }
                List<emp_staff_info> empStaffModelList = null;
                // Both arguments go in by reference and the employee list starts as null, so the
                // method returns at the next check unless GetEmpList supplies employees.
                this.GetEmpList(ref empStaffModelList, ref empCommissionRecordList);
                if (empStaffModelList == null || empStaffModelList.Count == 0)
                {
                    return;
                }
                // Index 0 keeps every record. Indexes 1, 2 and 3 keep i_good_type 0, 1 and 2 in
                // turn. This runs after GetEmpList, so an employee whose records are all filtered
                // out still loops below but gets no rows.
                if (ComboBoxItemCategory.SelectedIndex == 1)
                {
                    //根据项目
                    empCommissionRecordList = empCommissionRecordList.Where(s => s.i_good_type == 0).ToList();
                }
                else if (ComboBoxItemCategory.SelectedIndex == 2)
                {
                    //根据物品
                    empCommissionRecordList = empCommissionRecordList.Where(s => s.i_good_type == 1).ToList();
                }
                else if (ComboBoxItemCategory.SelectedIndex == 3)
                {
                    empCommissionRecordList = empCommissionRecordList.Where(s => s.i_good_type == 2).ToList();
                }

                //根据规格名称 物品/项目名称进行模糊搜索
                string itemName = TzxTextBoxExGoodsName.InputValue.Trim();
                if (!string.IsNullOrEmpty(itemName))
                {
                    // The match is a case-sensitive substring test on the trimmed input, and blank
                    // input applies no name filter.
                    empCommissionRecordList = empCommissionRecordList.Where(s => s.v_goods_name.Contains(itemName)).ToList();
                }

                // Both catalogs are loaded once, before the employee loop, and are used only to
                // look up retail prices for the original-price column.
                List<base_server_item_info> baseServerItemInfoList = GoodsManagement.Instance.GetServiceItemModelList();
                List<base_goods_info> goodsInfoList = GoodsManagement.Instance.GetGoodsModelList();
                DataGridEmpAttendance dataGridEmpAttendance = null;
                foreach (emp_staff_info empStaffModel in empStaffModelList)
                {
                    // An employee with no remaining records falls into the empty branch, so that
                    // employee gets neither item rows nor a subtotal row.
                    list = empCommissionRecordList.Where(s => s.i_staff_pk == empStaffModel.pk).ToList();
                    if (list == null || list.Count == 0)
                    {

                    }
                    else
                    {
                        //根据规格id进行分组
                        var specIdDataGroups = list
                            .GroupBy(s => new { s.i_goods_pk, s.i_good_type, s.v_goods_name }).Select(s => s.Key).ToList();
                        // Declared inside the employee branch, so the original-price subtotal
                        // starts at zero for each employee.
                        decimal itemOriginalMoney = 0;
                        foreach (var specIdGroup in specIdDataGroups)
                        {
                            // Records are matched on spec/service key, good type and name, the
                            // same fields the groups are built from.
                            var specIdCommissionRecords = list.Where(s =>
                                s.i_goods_pk == specIdGroup.i_goods_pk && s.i_good_type == specIdGroup.i_good_type && s.v_goods_name == specIdGroup.v_goods_name).ToList();

                            dataGridEmpAttendance = new DataGridEmpAttendance();
                            // The group keys are anonymous-type instances, so == compares
                            // references. The first element of specIdDataGroups is the same
                            // instance as the first key in this loop, so only an employee's first
                            // row carries the number, name and duty name.
                            if (specIdGroup == specIdDataGroups[0])
                            {
                                dataGridEmpAttendance.V_no = empStaffModel.v_no;
                                dataGridEmpAttendance.V_name = empStaffModel.v_name;
                                dataGridEmpAttendance.empTypeName = empStaffModel.v_duty_name;
                            }
                            dataGridEmpAttendance.ItemName = specIdGroup.v_goods_name;
                            //次数
                            dataGridEmpAttendance.lunNumber = specIdCommissionRecords.Where(s => s.j_type == 0)
                                .Sum(s => s.i_quantity);
                            //点钟次数
                            dataGridEmpAttendance.dianNumber = specIdCommissionRecords.Where(s => s.j_type == 1)
                                .Sum(s => s.i_quantity);
                            //加钟次数
                            dataGridEmpAttendance.jiaNumber = specIdCommissionRecords.Where(s => s.j_type == 2)
                                .Sum(s => s.i_quantity);
                            //coll钟次数
                            dataGridEmpAttendance.callNumber = specIdCommissionRecords.Where(s => s.j_type == 3)
                                .Sum(s => s.i_quantity);
                            //漩涡次数
                            dataGridEmpAttendance.xuanNumber = specIdCommissionRecords.Where(s => s.j_type == 4)
                                .Sum(s => s.i_quantity);
                            //敲钟次数
                            dataGridEmpAttendance.addbellNumber = specIdCommissionRecords.Where(s => s.j_type == 5)
                                .Sum(s => s.i_quantity);
                            //销售员销售次数
                            dataGridEmpAttendance.salesmanNumber = specIdCommissionRecords.Where(s => s.j_type == 6)
                                .Sum(s => s.i_quantity);

                            // Null amounts are skipped by Sum, and the fallback keeps the field at
                            // zero in place of a null.
                            dataGridEmpAttendance.itemTotalMoney = specIdCommissionRecords.Sum(s => s.f_goods_total_money) ?? 0;
                            dataGridEmpAttendance.itemComTotalMoney = specIdCommissionRecords.Sum(s => s.f_commission_money) ?? 0;
                            dataGridEmpAttendance.empPK = empStaffModel.pk;

                            // Only types 0 and 1 get an original price, and only when a catalog
                            // entry has a matching pk. Otherwise the row keeps the default
                            // itemOriginalMoney and adds nothing to the subtotal.
                            if (specIdGroup.i_good_type == 0)
                            {
                                dataGridEmpAttendance.itemTypeName = "项目";
                                //计算原价
                                base_server_item_info baseServerItemInfo = baseServerItemInfoList.FirstOrDefault(s => s.pk == specIdGroup.i_goods_pk);
                                if (baseServerItemInfo != null)
                                {
                                    // The count sums every j_type. For example, quantities 2 and 3
                                    // at a retail price of 58.5 give 5 × 58.5 = 292.50 after
                                    // rounding to two places.
                                    decimal itemCount = specIdCommissionRecords.Sum(s => s.i_quantity);
                                    dataGridEmpAttendance.itemOriginalMoney = Math.Round(
                                        baseServerItemInfo.f_retail_price.Value * itemCount, 2);
                                    // Each priced row adds to the employee subtotal, which is
                                    // written to the summary row after the group loop.
                                    itemOriginalMoney += dataGridEmpAttendance.itemOriginalMoney;
                                }
                            }
                            else if (specIdGroup.i_good_type == 1)
                            {
                                dataGridEmpAttendance.itemTypeName = "物品";

                                base_goods_info baseServerGoodsInfo = goodsInfoList.FirstOrDefault(s =>
                                    s.pk == specIdGroup.i_goods_pk);
                                if (baseServerGoodsInfo != null)
                                {
                                    // Same calculation as for type 0, but the price comes from the
                                    // goods catalog instead of the service item catalog.
                                    decimal itemCount = specIdCommissionRecords.Sum(s => s.i_quantity);
                                    dataGridEmpAttendance.itemOriginalMoney = Math.Round(
                                        baseServerGoodsInfo.f_retail_price.Value * itemCount, 2);
                                    itemOriginalMoney += dataGridEmpAttendance.itemOriginalMoney;
                                }
                            }
                            else if (specIdGroup.i_good_type == 2)
                            {
                                // Type 2 rows get a type label only. Their counts and money still
                                // come from the records, but they have no original price.
                                dataGridEmpAttendance.itemTypeName = "折编";
                            }
                            DataGridEmpAttendanceLists.Add(dataGridEmpAttendance);
                        }

                        // The subtotal row sets V_no to an empty string and no name, so it sits
                        // under the employee's item rows. Its counts and money are summed over the
                        // employee's whole filtered record list, not over the rows above.
                        dataGridEmpAttendance = new DataGridEmpAttendance();
                        dataGridEmpAttendance.V_no = "";
                        dataGridEmpAttendance.lunNumber = list.Where(s => s.j_type == 0).Sum(s => s.i_quantity);
                        dataGridEmpAttendance.dianNumber = list.Where(s => s.j_type == 1).Sum(s => s.i_quantity);
                        dataGridEmpAttendance.jiaNumber = list.Where(s => s.j_type == 2).Sum(s => s.i_quantity);
                        dataGridEmpAttendance.callNumber = list.Where(s => s.j_type == 3).Sum(s => s.i_quantity);
                        dataGridEmpAttendance.xuanNumber = list.Where(s => s.j_type == 4).Sum(s => s.i_quantity);
                        dataGridEmpAttendance.addbellNumber = list.Where(s => s.j_type == 5).Sum(s => s.i_quantity);
                        dataGridEmpAttendance.salesmanNumber = list.Where(s => s.j_type == 6).Sum(s => s.i_quantity);

                        dataGridEmpAttendance.itemTotalMoney = list.Sum(s => s.f_goods_total_money) ?? 0;
                        // This is the total of the priced rows only. For example, groups priced at
                        // 292.50 and 100.00 plus one unpriced type 2 group give 392.50.
                        dataGridEmpAttendance.itemOriginalMoney = itemOriginalMoney;
                        dataGridEmpAttendance.itemComTotalMoney = list.Sum(s => s.f_commission_money) ?? 0;

                        DataGridEmpAttendanceLists.Add(dataGridEmpAttendance);
                    }
                }
                // The grid is bound only after every row has been added, so a failure partway
                // leaves it unbound rather than half filled.
                dataGridStaffCommissionList.ItemsSource = DataGridEmpAttendanceLists;

            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when present, and the full exception
                // is still passed to the log.
                var inner = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "查询提成列表错误：" + inner, ex);
            }

        }
    }
}
