/*
 * Code-behind for an employee commission report window with two tabs, each bound to its own grid.
 * Search clears l8LCzCW5fL6 and reloads. CalStaffCommissionRecords expands each bill item into
 * per-employee commission records by passing each comma-separated staff field to
 * ExplainCommissionRecord. QueryAllService loads the staff list and, when no department or
 * employee filter is set, adds entries for staff that appear in the records but not in that list.
 * Export and print act on whichever tab is selected, so their output always matches the grid the
 * user is viewing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.Loadings;
using FenteTia.Template;
using GarviTro.BLL.EmployeeManagement;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.CommissionManger;
using VeltaVia.Modules.PrintHelper;
using GarviTro;
using GarviTro.Common;
using VeltaVia.Modules.Common;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CommissionStatisticsForms
{
    /// <summary>
    /// EmpStatementReport.xaml 的交互逻辑
    /// </summary>
    public partial class EmpStatementReport : WindowBase
    {
        #region 按钮事件

        #region 导出Excel事件

        /// <summary>
        /// 导出Excel事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Tab index 1 shows the per-staff detail grid and any other index shows the summary
            // grid, so the export follows the visible table.
            if (tabEmpType.SelectedIndex == 1)
            {
                ExportDataHelper.ExportDataGridSaveAs(true, dataGridStaffCommissionInfoList, LoadingMask);
            }
            else
            {
                ExportDataHelper.ExportDataGridSaveAs(true, dataGridStaffCommissionList, LoadingMask);
            }
            // The log entry is written after the export call for either tab and records the
            // operator's name and number from the current user.
            string remark = string.Format("操作员【{0}】 [{1}] 员工提成报表导出Excel文件", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            Modules.LogManager.SystemLogger.InsertLoggerToSystem("报表统计", remark, 0);
        }

        #endregion

        #region 打印事件

        /// <summary>
        /// 打印事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = this.Title;
            string time = "";
            string remark = "";
            // Both dates are formatted as yyyy/MM/dd for the print header.
            DateTime dateTimeStart = dtpStartDate.SelectedDateTime;
            DateTime dateTimeEnd = dtpEndDate.SelectedDateTime;
            time = "开始日期：" + dtpStartDate.SelectedDateTime.ToString("yyyy/MM/dd");
            time += "      结束日期：" + dtpEndDate.SelectedDateTime.ToString("yyyy/MM/dd");
            remark += "按部门统计，按提成方案升序";
            // Each tab is checked against its own backing list before printing, so an empty table
            // shows a prompt instead of printing a blank page.
            if (tabEmpType.SelectedIndex == 1)
            {
                title = "员工考勤表（个人汇总）";
                if (DataGridEmpAttendanceList == null || DataGridEmpAttendanceList.Count == 0)
                {
                    MessageBoxHelper.ShowMessageBox("该表格没有数据列表，无需打印操作！", "提示");
                }
                else
                    PrintReportManager.PrintDataTableForA4(dataGridStaffCommissionInfoList, title, time, remark, false, true);
            }
            else
            {
                title = "员工考勤表（个人统计）";
                if (CommissionRecordDataLists == null || CommissionRecordDataLists.Count == 0)
                {
                    MessageBoxHelper.ShowMessageBox("该表格没有数据列表，无需打印操作！", "提示");
                }
                else
                    PrintReportManager.PrintDataTableForA4(dataGridStaffCommissionList, title, time, remark, false, true);
            }
        }

        #endregion

        #region 查询操作

        /// <summary>
        /// 查询操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // l8LCzCW5fL6 is cleared before every reload; the tab handler below also clears it
            // whenever tab 0 is selected.
            l8LCzCW5fL6 = false;
            loadingData();
        }

        #endregion

        #endregion

        #region 加载数据

        /// <summary>
        /// Choosing type index 1 locks the status combo at index 1 and shows lVhCzBSVLXk instead of
        /// oIoCzKEl4MX. Any other type unlocks the status combo but leaves its selected index where
        /// it was.
        /// </summary>
        private void comboBoxChange(object sender, SelectionChangedEventArgs e)
        {
            if (ZenrarenComboBoxType.SelectedIndex == 1)
            {
                ZenrarenComboBoxStatus.SelectedIndex = 1;
                ZenrarenComboBoxStatus.IsEnabled = false;
                lVhCzBSVLXk.Visibility = Visibility.Visible;
                oIoCzKEl4MX.Visibility = Visibility.Collapsed;
            }
            else
            {
                ZenrarenComboBoxStatus.IsEnabled = true;
                lVhCzBSVLXk.Visibility = Visibility.Collapsed;
                oIoCzKEl4MX.Visibility = Visibility.Visible;
            }
        }


        /// <summary>
        /// Each bill item can produce several records, one per employee per role field. For
        /// example, v_specify_guest_pk "3,7" yields two type-1 records when both staff and the
        /// service item are found. The six role fields map to commission types 0 through 5 in
        /// order.
        /// </summary>
        private List<emp_commission_record> CalStaffCommissionRecords(List<bill_prestore_item> dataList, List<emp_staff_info> insList, List<base_server_item_info> serInfoList)
        {
            // 当前数据遍历提出指定相关数据
            List<emp_commission_record> commissionRecordDataList = new List<emp_commission_record>();
            foreach (bill_prestore_item billData in dataList)
            {
                // Each role field is checked and explained on its own, so one bill can add records
                // under several types for the same or different staff.
                if (!string.IsNullOrEmpty(billData.v_no_specify_guest_pk))
                {
                    List<emp_commission_record> recordtemp = ExplainCommissionRecord(billData, billData.v_no_specify_guest_pk, 0, insList, serInfoList);
                    if (recordtemp != null)
                    {
                        commissionRecordDataList.AddRange(recordtemp);
                    }
                }
                if (!string.IsNullOrEmpty(billData.v_specify_guest_pk))
                {
                    List<emp_commission_record> recordtemp = ExplainCommissionRecord(billData, billData.v_specify_guest_pk, 1, insList, serInfoList);
                    if (recordtemp != null)
                    {
                        commissionRecordDataList.AddRange(recordtemp);
                    }
                }
                if (!string.IsNullOrEmpty(billData.v_overtime_pk))
                {
                    List<emp_commission_record> recordtemp = ExplainCommissionRecord(billData, billData.v_overtime_pk, 2, insList, serInfoList);
                    if (recordtemp != null)
                    {
                        commissionRecordDataList.AddRange(recordtemp);
                    }
                }
                if (!string.IsNullOrEmpty(billData.v_call_clock_pk))
                {
                    List<emp_commission_record> recordtemp = ExplainCommissionRecord(billData, billData.v_call_clock_pk, 3, insList, serInfoList);
                    if (recordtemp != null)
                    {
                        commissionRecordDataList.AddRange(recordtemp);
                    }
                }
                if (!string.IsNullOrEmpty(billData.v_select_clock_pk))
                {
                    //解析选钟记录
                    List<emp_commission_record> recordtemp = ExplainCommissionRecord(billData, billData.v_select_clock_pk, 4, insList, serInfoList);
                    if (recordtemp != null)
                    {
                        commissionRecordDataList.AddRange(recordtemp);
                    }
                }
                if (!string.IsNullOrEmpty(billData.v_addbell_clock_pk))
                {
                    //加钟记录
                    List<emp_commission_record> recordtemp = ExplainCommissionRecord(billData, billData.v_addbell_clock_pk, 5, insList, serInfoList);
                    if (recordtemp != null)
                    {
                        commissionRecordDataList.AddRange(recordtemp);
                    }
                }
                // The salesman goes through the same method but with the achievement flag set, so
                // the 5 passed here is overridden with type 10 and the amount comes from
                // f_salesman_money.
                if (billData.i_salesman_pk != null)
                {
                    //售货员提成
                    List<emp_commission_record> recordtemp = ExplainCommissionRecord(billData, billData.i_salesman_pk.Value.ToString(), 5, insList, serInfoList, true);
                    if (recordtemp != null)
                    {
                        commissionRecordDataList.AddRange(recordtemp);
                    }
                }

            }
            // Null results from ExplainCommissionRecord are skipped, so the returned list is never
            // null and is empty when no bill matches.
            return commissionRecordDataList;
        }

        /// <summary>
        /// Builds one record per listed employee pk that exists in insList. Pks not found in
        /// insList are dropped without a message. Returns null when the split gives nothing or when
        /// the bill's service item is missing from serInfoList.
        /// </summary>
        private List<emp_commission_record> ExplainCommissionRecord(bill_prestore_item billData, string empPk, int commissionType, List<emp_staff_info> insList, List<base_server_item_info> serInfoList, bool isAchievement = false)
        {
            //实际折扣金额
            int discount = 100;
            //分割员工主键
            List<emp_commission_record> commissionRecordDataList = new List<emp_commission_record>();
            if (!string.IsNullOrEmpty(empPk))
            {
                // RemoveEmptyEntries makes input such as "3,,7," give only the entries 3 and 7.
                string[] empInfo = empPk.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (empInfo == null || empInfo.Length == 0)
                {
                    return null;
                }
                List<int> listEmpInfo = new List<int>();
                foreach (string str in empInfo)
                {
                    listEmpInfo.Add(str.ConvertObjectToInt());
                }
                if (listEmpInfo == null && listEmpInfo.Count == 0)
                {
                    return null;
                }
                // The bill's i_item_pk must have a value, because .Value is read here. Without a
                // matching service item, no record is made for any employee on this bill.
                base_server_item_info serinfo = serInfoList.FirstOrDefault(x => x.pk == billData.i_item_pk.Value);
                if (serinfo == null)
                {
                    return null;
                }
                foreach (var empNo in listEmpInfo)
                {
                    var empInfoData = insList.FirstOrDefault(x => x.pk == empNo);
                    if (empInfoData != null)
                    {
                        //清理计算，当前订单的某项操作
                        emp_commission_record record = new emp_commission_record();
                        // Operation type 2, correlate type 0 and the "已结账" checkout text are fixed
                        // for every record built here.
                        record.i_operation_type = 2;
                        record.f_goods_total_money = billData.f_total_money;
                        record.i_add_clock_flag = billData.i_add_clock_flag;
                        if (isAchievement)
                        {
                            record.i_commission_type = 10;
                        }
                        else
                            record.i_commission_type = commissionType;
                        record.i_correlate_type = 0;
                        record.i_goods_pk = serinfo.pk;
                        record.t_create_time = billData.t_place_order_time;
                        record.t_checkout = "已结账";
                        record.v_dd_no = billData.v_bills_no;
                        record.v_goods_name = billData.v_item_name;
                        record.v_staff_name = empInfoData.v_name;
                        record.v_staff_no = empInfoData.v_no;
                        record.i_item_type = serinfo.i_type_pk;
                        record.i_staff_pk = empInfoData.pk;
                        int commissionWay = 0;
                        decimal commissionOfMoney = 0;
                        // On the salesman path commissionWay stays 0, so the fixed-amount branch
                        // below is always used for salesman records.
                        if (isAchievement)
                        {
                            // A missing f_salesman_money counts as zero, and this path is
                            // taken for every order that has a salesman pk.
                            commissionOfMoney = billData.f_salesman_money.GetValueOrDefault();
                        }
                        else
                            //积分计算
                            CommissionManger.Instance.calMemberIntegral(empInfoData, serinfo, billData.i_item_classify.Value, commissionType, ref commissionWay, ref commissionOfMoney);
                        record.i_commission_way = commissionWay;
                        record.f_discount_amount = discount;
                        record.f_goods_amount = billData.f_amount;
                        record.f_goods_money = billData.f_total_money;
                        record.v_mem_name = string.Format("散客");
                        record.v_remark = "营业收銀";
                        record.v_order_no = billData.v_order_no;
                        // t_place_order_time must have a value here. It also supplies
                        // t_create_time above.
                        record.t_commission_operate = billData.t_place_order_time.Value;
                        // The stored way code is the reverse of the calculated one. A calculated
                        // way of 0 is a fixed amount per unit and is stored as 1. Any other way is
                        // a percentage and is stored as 0.
                        if (commissionWay == 0)
                        {
                            record.i_commission_way = 1;
                            record.f_commission_money = commissionOfMoney;
                            // Fixed amount times quantity. For example, 5 per unit on an f_amount
                            // of 2 gives an f_money of 10.
                            record.f_money = commissionOfMoney * record.f_goods_amount;
                            record.v_commission = commissionOfMoney.ToString();
                        }
                        else
                        {
                            record.i_commission_way = 0;
                            record.f_commission_rate_money = commissionOfMoney;
                            // Percentage of the item total. For example, a value of 12 on a total
                            // of 250 gives 0.12 × 250 = 30.00, and v_commission becomes "12钟".
                            // f_goods_total_money must have a value.
                            decimal temp = commissionOfMoney / 100;
                            decimal money = temp * record.f_goods_total_money.Value;
                            record.f_money = Math.Round(money, 2);
                            record.v_commission = Math.Round(commissionOfMoney, 0) + "钟";
                        }
                        commissionRecordDataList.Add(record);
                    }
                }
            }
            return commissionRecordDataList;
        }

        #endregion

        /// <summary>
        /// Tab 1 is rebuilt from CommissionRecordDataLists only when records exist, so switching
        /// tabs before a search leaves the detail tab as it was.
        /// </summary>
        private void tabEmpType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (tabEmpType.SelectedIndex == 1 && CommissionRecordDataLists != null && CommissionRecordDataLists.Count > 0)
            {
                UpDataEmpAttendanceList();
            }
            if (tabEmpType.SelectedIndex == 0)
            {
                l8LCzCW5fL6 = false;
            }
        }

        /// <summary>
        /// 服务员列表和售货员列表查讯
        /// </summary>
        /// <param name="insList"></param>
        /// <param name="dataList"></param>
        private void QueryAllService(ref List<GarviTro.emp_staff_info> insList, ref List<GarviTro.emp_commission_record> dataList)
        {
            // insList is replaced through ref on every call and is never left null. dataList is
            // only read.
            insList = EmployeeManager.Instance.GetEmployeeInfoModelList();
            if (insList == null)
            {
                insList = new List<emp_staff_info>();
            }
            // Any department other than index 0, or a selected employee with pk above 0, counts as
            // a filter. With a filter set, the staff list is returned without additions.
            bool _staffCondition = false;
            if (this.ComboBoxDepartment != null)
            {
                if (this.ComboBoxDepartment.SelectedIndex != 0)
                {
                    _staffCondition = true;
                }
            }
            if (this.SelectEmployeeData != null)
            {
                if (this.SelectEmployeeData.pk > 0)
                    _staffCondition = true;
            }
            if (!_staffCondition)
            {
                // Groups the records by i_staff_pk to get each distinct staff pk once.
                var queries = from re in dataList
                              group re by new { i_staff_pk = re.i_staff_pk } into g
                              select new
                              {
                                  i_staff_pk = g.Key.i_staff_pk,
                              };
                emp_staff_info empInfomData = null;
                emp_commission_record record = null;
                foreach (var item in queries.ToList())
                {
                    empInfomData = insList.FirstOrDefault(x => x.pk == item.i_staff_pk);
                    if (empInfomData == null)
                    {
                        // A staff pk missing from insList is filled in from its first record's
                        // number, name and duty name. This keeps every staff member who has
                        // records in the returned list.
                        record = dataList.FirstOrDefault(x => x.i_staff_pk == item.i_staff_pk);
                        if (record != null)
                        {
                            empInfomData = new emp_staff_info();
                            empInfomData.pk = item.i_staff_pk.Value;
                            empInfomData.v_no = record.v_staff_no;
                            empInfomData.v_name = record.v_staff_name;
                            empInfomData.v_duty_name = record.v_duty_name;
                            insList.Add(empInfomData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used as a predicate that matches a staff entry whose pk equals jcdCzeFXPke.
        /// </summary>
        private bool MatchStaffPk(emp_staff_info staff) => staff.pk == jcdCzeFXPke;
    }
}
