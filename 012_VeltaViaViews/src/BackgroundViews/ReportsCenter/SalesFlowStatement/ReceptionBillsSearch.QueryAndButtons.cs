/*
 * Handles the query, export, print and edit actions of the reception bills search window. A query
 * first copies the filter controls into _receptionSearch on the UI thread. QueryBills then loads
 * the orders for the date range on a worker thread and narrows them by remark, hand number and
 * payment choice. It fetches items, commission records, checkout info and payments for all
 * remaining bills in one batch each, then passes each bill to noCheckOut or checkOut according to
 * its status. Export and print choose the grid from the selected tab, and editing a bill reruns
 * the query to refresh the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using GarviTro.BLL.SystemManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.CommissionStatisticsForms;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement
{
    /// <summary>
    /// ReceptionBillsSearch.xaml 的交互逻辑
    /// </summary>
    public partial class ReceptionBillsSearch : WindowBase
    {
        /// <summary>
        /// Returns true when any of the six employee-number fields of the prestore item equals
        /// employeeNo, either as given or with the suffix from fLIYIYyCOPf(15294) appended. For
        /// example, "E01" matches a field holding "E01" or "E01" plus that suffix. A null or empty
        /// employeeNo returns false, and null fields are skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsEmployeeInPrestoreItem(bill_prestore_item prestoreItem, string employeeNo)
        {
            bool isMatch = false;
            if (!string.IsNullOrEmpty(employeeNo))
            {
                // Keeps the unsuffixed number so both forms can be compared below.
                string plainNo = employeeNo;
                employeeNo += rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(15294);
                if (prestoreItem.v_no_specify_guest_no != null && (prestoreItem.v_no_specify_guest_no == employeeNo || prestoreItem.v_no_specify_guest_no == plainNo))
                {
                    isMatch = true;
                }
                if (prestoreItem.v_specify_guest_no != null && (prestoreItem.v_specify_guest_no == employeeNo || prestoreItem.v_specify_guest_no == plainNo))
                {
                    isMatch = true;
                }
                if (prestoreItem.v_overtime_no != null && (prestoreItem.v_overtime_no == employeeNo || prestoreItem.v_overtime_no == plainNo))
                {
                    isMatch = true;
                }
                if (prestoreItem.v_call_clock_no != null && (prestoreItem.v_call_clock_no == employeeNo || prestoreItem.v_call_clock_no == plainNo))
                {
                    isMatch = true;
                }
                if (prestoreItem.v_select_clock_no != null && (prestoreItem.v_select_clock_no == employeeNo || prestoreItem.v_select_clock_no == plainNo))
                {
                    isMatch = true;
                }
                if (prestoreItem.v_addbell_clock_no != null && (prestoreItem.v_addbell_clock_no == employeeNo || prestoreItem.v_addbell_clock_no == plainNo))
                {
                    isMatch = true;
                }
            }
            return isMatch;
        }

        /// <summary>
        /// Shows the busy indicator before the query starts, because the work finishes on another
        /// thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnQuery_Click(object sender, RoutedEventArgs e)
        {
            IsBusyVisibility = Visibility.Visible;
            GetReceptionModel();
            // The query runs on a worker thread; _receptionSearch is filled from the controls first
            // because the worker cannot read WPF controls directly.
            Task.Factory.StartNew(QueryBills);
        }

        /// <summary>
        /// Exports the grid of the visible tab: tab 0 is TzxDataGrid and any other tab is
        /// TzxDataItemSales. Both branches write the same system log message naming the current
        /// user.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnExport_Click(object sender, RoutedEventArgs e)
        {
            if (tabControl.SelectedIndex == 0)
            {
                ExportDataHelper.ExportDataGridSaveAs(true, TzxDataGrid, LoadingMask);

                string logMessage = $"用户:{PublicVariables.CurrentUser.v_name}（店长、收银）{PublicVariables.CurrentUser.v_no}导出销售明细表";
                SystemLogger.InsertLoggerToSystem("导出销售明细表", logMessage, 0);
            }
            else
            {
                ExportDataHelper.ExportDataGridSaveAs(true, TzxDataItemSales, LoadingMask);

                string logMessage = $"用户:{PublicVariables.CurrentUser.v_name}（店长、收银）{PublicVariables.CurrentUser.v_no}导出销售明细表";
                SystemLogger.InsertLoggerToSystem("导出销售明细表", logMessage, 0);
            }
        }

        /// <summary>
        /// Builds a condition line from the start and end dates, then prints the grid of the
        /// selected tab on A4. If that tab's backing list is null or empty, it shows a message
        /// instead of printing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = base.Title;
            string strWhereDesc = "";
            strWhereDesc = strWhereDesc + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(230326) + dtpStartDate.SelectedDateTime.ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2554));
            strWhereDesc = strWhereDesc + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(230340) + dtpEndDate.SelectedDateTime.ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2554));
            if (tabControl.SelectedIndex == 0)
            {
                title = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(232666);
                // The check uses CategoryDataLists, the collection that QueryBills binds to
                // TzxDataGrid.
                if (CategoryDataLists == null || CategoryDataLists.Count == 0)
                {
                    MessageBoxHelper.Show(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(230302), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
                    return;
                }

                PrintReportManager.PrintDataTableForA4(TzxDataGrid, title, strWhereDesc, "", false, true);
            }
            else
            {
                title = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(232680);
                if (ItemSalesList == null || ItemSalesList.Count == 0)
                {
                    MessageBoxHelper.Show(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(230302), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
                    return;
                }

                PrintReportManager.PrintDataTableForA4(TzxDataItemSales, title, strWhereDesc, "", false, true);
            }
        }

        /// <summary>
        /// Pressing Enter in an input runs the same query as the button. Passing null arguments
        /// works because BtnQuery_Click does not read them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Input_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                BtnQuery_Click(null, null);
            }
        }

        /// <summary>
        /// Requires a selected row, and refuses rows whose v_dd_status equals fLIYIYyCOPf(232390);
        /// the message says unsettled bills cannot be edited.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedCategoryData == null)
            {
                MessageBoxHelper.Show("请选择需要编辑的销售记录！", rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
                return;
            }
            if (SelectedCategoryData.v_dd_status == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(232390))
            {
                MessageBoxHelper.Show("未结账账单无法编辑！", rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
                return;
            }

            // The dialog receives the row's BillItem and is modal, so the query on the next line
            // runs only after it closes and reloads any changes.
            OrderEmpComEditView orderEmpComEditView = new OrderEmpComEditView(SelectedCategoryData.BillItem);
            orderEmpComEditView.Owner = this;
            orderEmpComEditView.ShowDialog();
            BtnQuery_Click(null, null);
        }


        /// <summary>
        /// Switches the start-date label text between two strings depending on whether the first
        /// search type is selected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TzxComboBoxType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ZenrarenComboBoxType.SelectedIndex == 0)
            {
                labelStartDate.Content = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(232786);
            }
            else
            {
                labelStartDate.Content = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(42962);
            }
        }

        /// <summary>
        /// Runs on a worker thread and reads only _receptionSearch, never the controls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void QueryBills()
        {
            allDataGridItemWater.Clear();
            ItemSalesTable.Clear();
            // The grid reset is queued at Background priority. The final ItemsSource assignment is
            // queued at the same priority later, so it runs after this reset.
            base.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate
            {
                TzxDataGrid.ItemsSource = null;
                TzxDataGrid.Items.Clear();
                TzxDataItemSales.ItemsSource = null;
                TzxDataItemSales.Items.Clear();
            });
            DateTime StartTime = _receptionSearch.StartTime;
            DateTime EndTime = _receptionSearch.EndTime;
            string v_no = _receptionSearch.OrderNo;
            string remark = _receptionSearch.Remark;
            string handNo = _receptionSearch.handNo;
            // An inverted date range ends the query with the grids already cleared.
            if (StartTime > EndTime)
            {
                return;
            }

            List<bill_order_data> list = BillsManager.Instance.GetXDTimeOrderDataModelList(StartTime, EndTime);

            if (list == null || list.Count == 0)
            {
                return;
            }

            // Remark matching is exact: a bill is kept if its own v_mark equals the remark or if
            // its payment record's v_remark does.
            if (!string.IsNullOrEmpty(remark))
            {
                list = (from row in list
                        where row.v_mark == remark || (row.bi_pay != null && row.bi_pay.v_remark == remark)
                        select row).ToList();
            }

            if (!string.IsNullOrEmpty(handNo))
            {
                list = (from row in list
                        where row.v_operateno == handNo
                        select row).ToList();
            }

            // A payment choice whose pk is -2 keeps only bills with i_status 3. Any other choice
            // applies no payment filter here.
            base_cashier_way payMent = _receptionSearch.PayMent;
            if (payMent.pk == -2)
            {
                list = (from row in list
                        where row.i_status == 3
                        select row).ToList();
                if (list == null || list.Count == 0)
                {
                    return;
                }
            }

            // Bill numbers are gathered once so that the four lookups below each run a single
            // batch query rather than one query per bill.
            List<string> billNos = new List<string>();
            foreach (bill_order_data theMainData in list)
            {
                billNos.Add(theMainData.v_no);
            }

            List<bill_order_item> modellist = BillsManager.Instance.GetModelByDDSList(billNos);
            List<emp_commission_record> withDDSList = EmployeeManager.Instance.GetEommissionRecordByDDS(billNos);
            List<bill_checkout_info> theCheckOut = BillsManager.Instance.GetBillCheckoutDDS(billNos);
            List<bill_payment> modelList = BillsManager.Instance.GetBillPaymentModelList(billNos);
            decimal num = default(decimal);
            foreach (bill_order_data item in list)
            {
                try
                {
                    // The order-number filter is applied inside the loop, after the batch loads,
                    // so it does not reduce what those queries fetch.
                    if (!string.IsNullOrEmpty(v_no) && item.v_no != v_no)
                    {
                        continue;
                    }
                    // Status 0 or 1 goes to noCheckOut; status 2 or 3 goes to checkOut with this
                    // bill's slice of the batch data. Any other status is passed to neither.
                    if (item.i_status == 1 || item.i_status == 0)
                    {
                        noCheckOut(item, false);
                        continue;
                    }

                    if (item.i_status == 2 || item.i_status == 3)
                    {
                        #region 已结账
                        List<bill_order_item> theOrderItem = modellist.Where((bill_order_item p) => p.v_bill_no == item.v_no).ToList();
                        var count = _receptionSearch.OperateUser;
                        // When an operator with pk above 0 is chosen, only order items whose
                        // i_consumer_code equals that operator's v_no are kept. checkOut is still
                        // called even if this leaves no items.
                        if (count != null && count.pk > 0)
                        {
                            theOrderItem = theOrderItem.Where(row => row.i_consumer_code == count.v_no).ToList();
                        }

                        List<emp_commission_record> commissionRecords = withDDSList.Where((emp_commission_record p) => p.v_dd_no == item.v_no).ToList();
                        // At most one checkout record is expected per bill; FirstOrDefault yields
                        // null when the bill has none.
                        bill_checkout_info theCheckoutInfo = theCheckOut.FirstOrDefault((bill_checkout_info p) => p.v_bills_no == item.v_no);
                        List<bill_payment> thePaymentslist = modelList.Where(p => p.v_bill_no == item.v_no).ToList();
                        checkOut(item, theOrderItem, commissionRecords, theCheckoutInfo, thePaymentslist, false);
                        #endregion
                    }
                }
                catch (Exception)
                {
                    continue;
                }
                num += 1m;
                base.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate
                {
                });
            }

            // Binding happens once, after every bill has been processed.
            base.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate
           {
               TzxDataGrid.ItemsSource = CategoryDataLists;
           });
        }

        /// <summary>
        /// Must run on the UI thread before QueryBills starts, because it reads the controls into
        /// the shared _receptionSearch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetReceptionModel()
        {
            _receptionSearch.SearchType = ZenrarenComboBoxType.SelectedIndex;
            _receptionSearch.StartTime = dtpStartDate.SelectedDateTime;
            _receptionSearch.EndTime = dtpEndDate.SelectedDateTime;
            _receptionSearch.OrderNo = ZenrarenTextBoxExBillNo.InputValue.ToString();
            _receptionSearch.Remark = TzxTextBoxExRemark.InputValue.ToString();
            _receptionSearch.ItemType = SelectItemTypeData;
            _receptionSearch.SellType = ZenrarenComboBoxSellWay.SelectedIndex;
            _receptionSearch.SellTypeText = ZenrarenComboBoxSellWay.Text;
            _receptionSearch.PayMent = SelectCashierWayData;
            _receptionSearch.OperateUser = SelectUserData;
            _receptionSearch.HandOrderNo = TzxTextBoxExHandNo.InputValue;
            _receptionSearch.PlaceOrderNo = TzxTextBoxExOrderNo.InputValue;
            _receptionSearch.ItemName = TzxTextBoxExGoodsName.InputValue;
            _receptionSearch.ItemBarcode = TzxTextBoxExBarCode.InputValue;
            // When no business type is selected, fLIYIYyCOPf(32072) is stored instead of a
            // selected item's text.
            string itemStyle = (ZenrarenComboBoxBusinessType.SelectedItem == null) ? rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(32072) : ZenrarenComboBoxBusinessType.SelectedItem.ToString();
            _receptionSearch.ItemStyle = itemStyle;
            _receptionSearch.EmpleeData = SelectStaffData;
            // handNo comes from TzxTextBoxExHand and is what QueryBills filters on; HandOrderNo
            // comes from a different text box.
            _receptionSearch.handNo = TzxTextBoxExHand.Text;
        }

        /// <summary>
        /// Prints only if the settings window sets isFlag. The printer name and print type come
        /// from that window, and the report receives a new list holding ItemSalesList's current
        /// items, so later changes to ItemSalesList do not alter it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnPrintItemSales_Click(object sender, RoutedEventArgs e)
        {
            ReceptionBillsPrintSettingWindow win = new ReceptionBillsPrintSettingWindow();
            win.Owner = this;
            win.ShowDialog();
            if (win.isFlag)
            {
                PrintSaleReport(dtpStartDate.SelectedDateTime, dtpEndDate.SelectedDateTime, PublicVariables.CurrentUser.v_name, win.printName, win.printType, new List<ItemSalesModel>(ItemSalesList));
            }
        }
    }
}
