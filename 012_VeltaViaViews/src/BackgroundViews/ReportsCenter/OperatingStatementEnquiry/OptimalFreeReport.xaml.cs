/*
 * Builds a tabbed WPF report window from the bill order items of orders with status 2 or 3 in a
 * date range. One grid has a row per goods item and the other a row per goods type; each list is
 * followed by fixed summary rows and a "合计" row. The Loaded handler and the query button both call
 * two loader methods. Each loader starts a pool-thread task that reloads the items through
 * GetBillOrderItems, aggregates them, appends the fixed rows through AddOptimalFreeReportModels
 * and hands the list back to the UI thread through the dispatcher. The date fields and
 * miandanMoney are shared state read on those pool threads, and IsBusyVisibility drives the
 * loading mask while a task runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using QuaviNex.Log;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.DataGrids;
using FenteTia.Controls.Loadings;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.GoodsManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Models.Model;


namespace VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry
{
    /// <summary>
    /// OptimalFreeReport.xaml 的交互逻辑
    /// </summary>
    public partial class OptimalFreeReport : WindowBase
    {

        #region 字段与属性

        /// <summary>
        /// Backing field for IsBusyVisibility; change it only through the property so the bound
        /// mask receives the change notice.
        /// </summary>
        private Visibility isBusyVisibility;

        /// <summary>
        /// Start of the query range, a plain public field with no change notification. It is read
        /// on pool threads by GetBillOrderItems and AddOptimalFreeReportModels, so it must be set
        /// before a load starts.
        /// </summary>
        public DateTime dtpStartDateTime;

        /// <summary>
        /// End of the query range, passed with the start to GetTimeBillOrderDataModelList by both
        /// query methods.
        /// </summary>
        public DateTime dtpEndDateTime;

        /// <summary>
        /// Extra amount added into the "五、赠送" row, negated in Totalmoney and positive in
        /// GrossProfitMargin; it starts at 0 and nothing in this file changes it.
        /// </summary>
        public decimal miandanMoney;

        /// <summary>
        /// 加载遮罩是否可见
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return isBusyVisibility; }
            set
            {
                isBusyVisibility = value;
                // Raising the notification lets the bound loading mask show or hide; the setter
                // runs on the UI thread, either directly or through the dispatcher from the tasks.
                OnPropertyChanged(nameof(IsBusyVisibility));
            }
        }

        #endregion



        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public OptimalFreeReport()
        {
            // Both bounds default to today, so the automatic load triggered from Loaded covers
            // today only.
            dtpStartDateTime = DateTime.Today;
            dtpEndDateTime = DateTime.Today;
            miandanMoney = 0.0M;
            InitializeComponent();
            // The window is its own DataContext so XAML bindings resolve against IsBusyVisibility;
            // this follows InitializeComponent so the named elements already exist.
            DataContext = this;
        }



        #endregion



        #region 事件处理函数

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs the same query as the button as soon as the window loads; ButtonEx_Click
            // ignores its arguments, so null is passed for both.
            ButtonEx_Click(null, null);
        }


       

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Index 0 is the per-item grid, and any other tab exports the per-type grid. Both
            // calls pass LoadingMask to the export helper, and an operation log entry naming the
            // current user follows each export.
            if (TabControl.SelectedIndex == 0)
            {
                ExportDataHelper.ExportDataGridSaveAs(true, TzxDataGrid, LoadingMask);
                string logDesc = string.Format("经理[{0}][{1}]导出最优收益明细报表", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                SystemLogger.InsertLoggerToSystem("经营报表统计", logDesc, 0);
            }
            else
            {
                ExportDataHelper.ExportDataGridSaveAs(true, TzxDataItemTypeGrid, LoadingMask);
                string logDesc = string.Format("经理[{0}][{1}]导出最优收益明细分类报表", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                SystemLogger.InsertLoggerToSystem("经营报表统计", logDesc, 0);
            }
        }


        private void ButtonEx_Click(object sender, RoutedEventArgs e)
        {
            // The two loaders run independently and in parallel, and each queries the bills on its
            // own. Each one hides the shared mask when it finishes, so the mask can disappear
            // while the other grid is still loading.
            getOptimalFreeReports();
            getOptimalFreeReportList();
        }


        #endregion



        #region 异步方法，获取各个属性值

        /// <summary>
        /// 获取经营明细报表
        /// </summary>
        private void getOptimalFreeReports()
        {
            // Builds the per-item tab: it groups the lines by goods and type, sums quantities and
            // money per group, appends the fixed rows and then fills TzxDataGrid and the four
            // summary labels.
            try
            {
                // Shown on the calling UI thread before the task starts, so the mask is visible
                // for the whole query.
                IsBusyVisibility = Visibility.Visible;
                // The work runs on a pool thread. Exceptions thrown inside the task are not caught
                // by the surrounding try; a continuation logs them and hides the loading mask.
                Task.Factory.StartNew(delegate
                {
                    List<OptimalFreeReportModel> optimalFreeReportModels = new List<OptimalFreeReportModel>();
                    List<bill_order_item> billOrderItems = GetBillOrderItems();
                    // Even with no items the fixed rows are still appended, because
                    // AddOptimalFreeReportModels queries the orders itself; if it finds none
                    // either, the grid gets an empty list. This branch leaves the four summary
                    // labels with their previous text.
                    if (billOrderItems == null || billOrderItems.Count == 0)
                    {
                        //如果为空，则说明信息为空
                        AddOptimalFreeReportModels(optimalFreeReportModels);
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
                        {
                            TzxDataGrid.ItemsSource = optimalFreeReportModels;
                            IsBusyVisibility = Visibility.Collapsed;

                        }));

                        return;
                    }

                    // One group per distinct pair of goods pk and type pk, in the order each pair
                    // first appears; only the keys are kept, and the matching lines are reselected
                    // from the full list inside the loop.
                    var groups = billOrderItems.GroupBy(a =>
                                new
                                {
                                    type_pk = a.i_goods_pk,
                                    item_type_type_id = a.i_type_pk
                                })
                        .Select(a => new
                        {
                            type_pk = a.Key.type_pk,
                            item_type_type_id = a.Key.item_type_type_id
                        })
                        .ToList();

                    OptimalFreeReportModel optimalFreeReport = null;
                    List<bill_order_item> bill_order_Items_Permanent = new List<bill_order_item>();
                    List<bill_order_item> bill_order_Items_kt = new List<bill_order_item>();
                    foreach (var item in groups)
                    {
                        optimalFreeReport = new OptimalFreeReportModel();

                        // Counted lines are every line whose status is not 1, plus status-1 lines
                        // whose mark is exactly "【赠送】"; all other status-1 lines are left out of
                        // every sum below.
                        optimalFreeReport.BillOrderItemList = billOrderItems
                            .Where(a => a.i_goods_pk == item.type_pk
                                        && (a.i_status != 1 || a.i_status == 1 && a.v_mark == "【赠送】")
                                        && a.i_type_pk == item.item_type_type_id)
                            .ToList();

                        // The representative line for names and catalogue price is taken without
                        // the status filter, so it can be a line the sums exclude. It is never
                        // null because the group key came from this same list.
                        optimalFreeReport.BillOrderItem = billOrderItems
                            .Where(a => a.i_goods_pk == item.type_pk
                                     && a.i_type_pk == item.item_type_type_id)
                            .FirstOrDefault();

                        optimalFreeReport.StrNo = optimalFreeReport.BillOrderItem.v_goods_no;
                        optimalFreeReport.StrName = optimalFreeReport.BillOrderItem.v_goods_name;
                        optimalFreeReport.Assistantcode = optimalFreeReport.BillOrderItem.v_assistant_code;
                        optimalFreeReport.Specs = optimalFreeReport.BillOrderItem.v_specs;
                        optimalFreeReport.UnitName = optimalFreeReport.BillOrderItem.v_unit_name;
                        optimalFreeReport.TypeName = optimalFreeReport.BillOrderItem.v_type_name;

                        // Splits the counted lines: status 0 with a negative amount goes to the
                        // Permanent list, and a positive amount or any non-zero status goes to the
                        // kt list. A status-0 line with a zero or null amount is in neither list.
                        // Example: status-0 lines of 3 and -1 give Amount 3, JMAmount 1 (sign
                        // flipped below) and SXAmount 2.
                        bill_order_Items_Permanent = optimalFreeReport.BillOrderItemList.Where(a => a.i_status == 0 && a.f_amount < 0).ToList();
                        bill_order_Items_kt = optimalFreeReport.BillOrderItemList.Where(a => a.f_amount > 0 || a.i_status != 0).ToList();
                        // Uses the catalogue retail price when the catalogue record still matches
                        // the bill's goods number, and otherwise the price on the bill line; see
                        // getItemPrice.
                        optimalFreeReport.PurchasePrice = getItemPrice(optimalFreeReport.BillOrderItem);
                        // These sums call .Value on the nullable amount, price and total fields,
                        // so a null on any counted line throws. The task then fails and is only
                        // logged by the continuation.
                        optimalFreeReport.YingShouMoney = optimalFreeReport.BillOrderItemList.Sum(a => a.f_amount.Value * a.f_price.Value);
                        optimalFreeReport.Totalmoney = optimalFreeReport.BillOrderItemList.Sum(a => a.f_total_money.Value);
                        optimalFreeReport.Amount = bill_order_Items_kt.Sum(a => a.f_amount.Value);
                        optimalFreeReport.JMAmount = -bill_order_Items_Permanent.Sum(a => a.f_amount.Value);
                        optimalFreeReport.SXAmount = optimalFreeReport.Amount - optimalFreeReport.JMAmount;

                        // Average money per unit, guarded against division by zero: a Totalmoney
                        // of 90 over an Amount of 3 gives 30, and an Amount of 0 gives 0.
                        if (optimalFreeReport.Amount != 0.0M)
                        {
                            optimalFreeReport.GrossMargin = optimalFreeReport.Totalmoney / optimalFreeReport.Amount;
                        }
                        else
                        {
                            optimalFreeReport.GrossMargin = 0.0M;
                        }
                        // For each line, amount × price minus f_total_money is added to the
                        // model's starting value, over both sets; e.g. 2 × 50 with a total of 80
                        // adds 20.
                        optimalFreeReport.GrossProfitMargin += bill_order_Items_kt.Sum(a => a.f_amount.Value * a.f_price.Value - a.f_total_money.Value);
                        optimalFreeReport.GrossProfitMargin += bill_order_Items_Permanent.Sum(a => a.f_amount.Value * a.f_price.Value - a.f_total_money.Value);
                        // Display strings use two decimals here, so 3 becomes "3.00".
                        optimalFreeReport.strAmount = optimalFreeReport.Amount.ToString("#0.00");
                        optimalFreeReport.strJMAmount = optimalFreeReport.JMAmount.ToString("#0.00");
                        optimalFreeReport.strSxAmount = optimalFreeReport.SXAmount.ToString("#0.00");
                        optimalFreeReport.strPurchasePrice = optimalFreeReport.PurchasePrice.ToString("#0.00");
                        optimalFreeReport.strGrossMargin = optimalFreeReport.GrossMargin.ToString("#0.00");
                        optimalFreeReportModels.Add(optimalFreeReport);
                    }


                    // Appends the fixed category rows and the "合计" row after the item rows; the
                    // "合计" row sums every row already in the list, item rows included.
                    AddOptimalFreeReportModels(optimalFreeReportModels);


                    // The grid and labels belong to the UI thread, so results are handed over
                    // through the dispatcher instead of being set from the pool thread.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
                    {

                        TzxDataGrid.ItemsSource = optimalFreeReportModels;
                        if (optimalFreeReportModels != null && optimalFreeReportModels.Count > 0)
                        {
                            // The quantity labels sum every row, while the two money labels skip
                            // the "合计" row. That row already holds the sum of the rows above it
                            // and would double the figure.
                            labelsTotalAmount.Content = optimalFreeReportModels.Sum(a => a.Amount).ToString("#0.00");
                            labelsJmAmount.Content = optimalFreeReportModels.Sum(a => a.JMAmount).ToString("#0.00");
                            labelsYouMianMoney.Content = optimalFreeReportModels.Where(a => a.StrName != "合计").Sum(a => a.GrossProfitMargin).ToString("#0.00");
                            labelsXiaoShouMoney.Content = optimalFreeReportModels.Where(a => a.StrName != "合计").Sum(a => a.Totalmoney).ToString("#0.00");
                        }
                        else
                        {
                            labelsTotalAmount.Content = "0.0";
                            labelsJmAmount.Content = "0.0";
                            labelsYouMianMoney.Content = "0.0";
                            labelsXiaoShouMoney.Content = "0.0";
                        }
                        IsBusyVisibility = Visibility.Collapsed;

                    }));

                }).ContinueWith(t =>
                {
                    // t.Exception is an AggregateException wrapping what the task threw; its first
                    // inner exception gives the more useful message for the log.
                    Exception ex = t.Exception.InnerException ?? t.Exception;
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
                    {
                        // Only the mask is reset; the grid keeps whatever it showed before.
                        IsBusyVisibility = Visibility.Collapsed;
                    }));
                    LogHelper.WriteErrorLog(this.GetType(), "获取最优收益明细报表" + ex.Message, ex);
                }, TaskContinuationOptions.OnlyOnFaulted);

            }
            catch (Exception exc)
            {
                // This catch only sees failures raised on the calling thread while the task is
                // being started; failures inside the task go to the continuation above.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(
                    delegate
                    {
                       
                        IsBusyVisibility = Visibility.Collapsed;

                    }));

                // Logs the inner exception's message when there is one, and otherwise the
                // exception's own message.
                string errInfo = exc.InnerException == null ? exc.Message : exc.InnerException.Message;

                LogHelper.WriteErrorLog(this.GetType(), "获取最优收益明细报表" + errInfo, exc);
            }
        }

        /// <summary>
        /// 获取经营明细报表分类报表
        /// </summary>
        private void getOptimalFreeReportList()
        {
            // Builds the per-type tab the same way as getOptimalFreeReports, grouping by
            // i_goods_type and type name instead of by item. It computes no PurchasePrice or
            // GrossMargin and updates no summary labels.
            try
            {
                IsBusyVisibility = Visibility.Visible;
                Task.Factory.StartNew(delegate
                {
                    List<OptimalFreeReportModel> optimalFreeReportModels = new List<OptimalFreeReportModel>();
                    List<bill_order_item> billOrderItems = GetBillOrderItems();
                    // Empty input is handled as on the item tab: the fixed rows are still appended
                    // and the grid gets the list.
                    if (billOrderItems == null || billOrderItems.Count == 0)
                    {
                        //如果为空，则说明信息为空
                        AddOptimalFreeReportModels(optimalFreeReportModels);
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
                        {
                            TzxDataItemTypeGrid.ItemsSource = optimalFreeReportModels;
                            IsBusyVisibility = Visibility.Collapsed;

                        }));

                        return;
                    }

                    // Lines with a null type name form their own group, and the == comparison in
                    // the filter below also matches null to null, so those lines are still found.
                    var groups = billOrderItems.GroupBy(a => new { type_pk = a.i_goods_type, v_type_name = a.v_type_name })
                    .Select(a => new { type_pk = a.Key.type_pk, v_type_name = a.Key.v_type_name })
                    .ToList();

                    OptimalFreeReportModel optimalFreeReport = null;

                    List<bill_order_item> bill_order_Items_Permanent = new List<bill_order_item>();
                    List<bill_order_item> bill_order_Items_kt = new List<bill_order_item>();

                    foreach (var item in groups)
                    {
                        optimalFreeReport = new OptimalFreeReportModel();

                        // Uses the same counting filter as the item tab: lines whose status is not
                        // 1, plus status-1 lines marked "【赠送】".
                        optimalFreeReport.BillOrderItemList = billOrderItems
                            .Where(a => a.i_goods_type == item.type_pk
                                        && (a.i_status != 1 || a.i_status == 1 && a.v_mark == "【赠送】")
                                        && a.v_type_name == item.v_type_name)
                                        .ToList();

                        optimalFreeReport.BillOrderItem = billOrderItems
                            .Where(a => a.i_goods_type == item.type_pk
                                        && a.v_type_name == item.v_type_name)
                            .FirstOrDefault();

                        // A group whose type name is empty or null is labelled with the goods name
                        // of its first line instead.
                        if (!string.IsNullOrEmpty(optimalFreeReport.BillOrderItem.v_type_name))
                        {
                            optimalFreeReport.StrName = optimalFreeReport.BillOrderItem.v_type_name;
                        }
                        else
                        {
                            optimalFreeReport.StrName = optimalFreeReport.BillOrderItem.v_goods_name;
                        }
                        // Uses the same split and sums as the item tab; see the worked example
                        // there.
                        bill_order_Items_Permanent = optimalFreeReport.BillOrderItemList.Where(a => a.i_status == 0 && a.f_amount < 0).ToList();
                        bill_order_Items_kt = optimalFreeReport.BillOrderItemList.Where(a => a.f_amount > 0 || a.i_status != 0).ToList();

                        optimalFreeReport.YingShouMoney = optimalFreeReport.BillOrderItemList.Sum(a => a.f_amount.Value * a.f_price.Value);
                        optimalFreeReport.Totalmoney = optimalFreeReport.BillOrderItemList.Sum(a => a.f_total_money.Value);
                        optimalFreeReport.Amount = bill_order_Items_kt.Sum(a => a.f_amount.Value);
                        optimalFreeReport.JMAmount = -bill_order_Items_Permanent.Sum(a => a.f_amount.Value);
                        optimalFreeReport.SXAmount = optimalFreeReport.Amount - optimalFreeReport.JMAmount;
                        optimalFreeReport.GrossProfitMargin += bill_order_Items_kt.Sum(a => a.f_amount.Value * a.f_price.Value - a.f_total_money.Value);
                        optimalFreeReport.GrossProfitMargin += bill_order_Items_Permanent.Sum(a => a.f_amount.Value * a.f_price.Value - a.f_total_money.Value);

                        optimalFreeReport.strAmount = optimalFreeReport.Amount.ToString("#0.00");
                        optimalFreeReport.strJMAmount = optimalFreeReport.JMAmount.ToString("#0.00");
                        optimalFreeReport.strSxAmount = optimalFreeReport.SXAmount.ToString("#0.00");
                        // PurchasePrice and GrossMargin are never assigned in this method, so
                        // these strings show the model's default values.
                        optimalFreeReport.strPurchasePrice = optimalFreeReport.PurchasePrice.ToString("#0.00");
                        optimalFreeReport.strGrossMargin = optimalFreeReport.GrossMargin.ToString("#0.00");
                        optimalFreeReportModels.Add(optimalFreeReport);
                    }


                    // The fixed rows and the "合计" row follow the type rows, as on the item tab.
                    AddOptimalFreeReportModels(optimalFreeReportModels);


                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
                    {

                        // Only the grid and the mask change here; the summary labels are set by
                        // the item-tab loader alone.
                        TzxDataItemTypeGrid.ItemsSource = optimalFreeReportModels;
                        IsBusyVisibility = Visibility.Collapsed;

                    }));

                }).ContinueWith(t =>
                {
                    Exception ex = t.Exception.InnerException ?? t.Exception;
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
                    {
                        IsBusyVisibility = Visibility.Collapsed;
                    }));
                    LogHelper.WriteErrorLog(this.GetType(), "获取最优收益明细报表" + ex.Message, ex);
                }, TaskContinuationOptions.OnlyOnFaulted);

            }
            catch (Exception exc)
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(
                    delegate
                    {
                        IsBusyVisibility = Visibility.Collapsed;

                    }));

                string errInfo = exc.InnerException == null ? exc.Message : exc.InnerException.Message;

                LogHelper.WriteErrorLog(this.GetType(), "获取最优收益明细报表" + errInfo, exc);
            }
        }


        /// <summary>
        /// 获取商品商品/项目价格
        /// </summary>
        public decimal getItemPrice(bill_order_item item)
        {
            // A null line yields 0 without any catalogue lookup.
            if (item == null) return 0.0M;
            // The bill line's own price is the fallback; .Value throws if it is null.
            decimal price = item.f_price.Value;
            // Type 0 looks up a service item and type 1 a goods record; any other type keeps the
            // bill price.
            switch (item.i_goods_type)
            {
                case 0:
                    var goodsItem = GoodsManagement.Instance.GetServiceItemModel(item.i_goods_pk.Value);
                    // The catalogue price is used only if the record exists and its v_no equals
                    // the line's goods number. For example, a bill price of 30 with a matching
                    // retail price of 35 returns 35, while a mismatched number keeps 30.
                    if (goodsItem != null && goodsItem.v_no == item.v_goods_no)
                    {
                        price = goodsItem.f_retail_price.Value;
                    }
                    break;
                case 1:
                    var goods = GoodsManagement.Instance.GetGoodsModel(item.i_goods_pk.Value);
                    if (goods != null && goods.v_no == item.v_goods_no)
                    {
                        price = goods.f_retail_price.Value;
                    }
                    break;
            }
            return price;
        }

        /// <summary>
        /// 获取商品/项目列表
        /// </summary>
        private List<bill_order_item> GetBillOrderItems()
        {
            DateTime startTime = dtpStartDateTime;
            DateTime endTime = dtpEndDateTime;
            // Keeps only orders in the date range with status 2 or 3; the bounds go straight to
            // the manager, which decides whether they are inclusive.
            var bill_order_data = BillsManager.Instance.GetTimeBillOrderDataModelList(dtpStartDateTime, dtpEndDateTime).Where(e => e.i_status == 2 || e.i_status == 3).ToList();
            if (bill_order_data == null || bill_order_data.Count == 0)
            {
                // Returns null rather than an empty list when no order qualifies; both loaders
                // test for null as well as for empty.
                return null;
            }

            // Only orders that have checkout records contribute lines, because items are fetched
            // per checkout record rather than per order.
            var bill_checkout_infos = BillsManager.Instance.GetBillCheckoutInfoListByBillsList(bill_order_data.Select(e => e.v_no).ToList());

            var list = new List<bill_order_item>();
            List<bill_order_item> bill_order_items = new List<bill_order_item>();
            foreach (var item in bill_checkout_infos)
            {
                // Makes one query per checkout record, and null or empty results are skipped.
                bill_order_items = BillsManager.Instance.GetBillOrderItemModelList(item.v_bills_no);
                if (bill_order_items != null && bill_order_items.Count > 0)
                {
                    list.AddRange(bill_order_items);
                }

            }
            // Drops lines whose i_item_list_type is 2 (null counts as 0 and is kept) and lines
            // with no purchase price.
            list = list.Where(e => (e.i_item_list_type ?? 0) != 2 && e.f_purchase_price != null).ToList();

            return list;
        }

        private void AddOptimalFreeReportModels(List<OptimalFreeReportModel> optimalFreeReportModels)
        {
            // Rereads the same orders as GetBillOrderItems and appends fixed category rows, each
            // with YingShouMoney, Totalmoney and GrossProfitMargin, followed by a "合计" row.
            var bill_order_data = BillsManager.Instance.GetTimeBillOrderDataModelList(dtpStartDateTime, dtpEndDateTime).Where(e => e.i_status == 2 || e.i_status == 3).ToList();

            // With no qualifying orders nothing is added, so an empty list stays empty and gets no
            // "合计" row.
            if (bill_order_data == null || bill_order_data.Count == 0) return;

            List<string> vbillsNoList = bill_order_data.Select(e => e.v_no).ToList();

            // Checkout records for all qualifying orders are fetched in one call and matched to
            // each order by v_bills_no in the loop.
            var bill_checkout_infos = BillsManager.Instance.GetBillCheckoutDDS(vbillsNoList);

            bill_checkout_info bill_checkout_info = null;

            // Equipment records for the same bill numbers are matched to orders by v_dd_no inside
            // the loop.
            var base_equipment_records = EquipmentRentoutManager.Instance.GetEquipmentRecordModelList(vbillsNoList);

            // Running totals across all orders; each pair below feeds the YingShouMoney and
            // Totalmoney of one fixed row.
            Decimal FoodMoney = 0;
            Decimal BeverageMoney = 0;
            Decimal Totalmoney1 = 0;
            Decimal Amountype = 0;
            Decimal GrossProfitMargintype = 0;
            Decimal FoodMoneytype = 0;
            Decimal BeverageMoneytype = 0;
            decimal Totalmoney1EC = 0;
            decimal Amounttype1ED = 0;
            decimal GrossProfitMargintype2 = 0;
            decimal GrossProfitMargin9type = 0;
            Decimal yHMoney = 0;

            foreach (var item in bill_order_data)
            {
                // Orders without a checkout record are skipped entirely, including their equipment
                // records. The checkout fields are read with .Value, so a null throws and the
                // calling task fails.
                bill_checkout_info = bill_checkout_infos.FirstOrDefault(e => e.v_bills_no == item.v_no);
                if (bill_checkout_info == null) continue;
                yHMoney += bill_checkout_info.f_yhq_discount_money.Value;
                FoodMoney += item.f_room_money.Value;
                BeverageMoney += bill_checkout_info.f_checkout_room_money.Value;
                Totalmoney1 += item.f_fwf_money.Value;
                Amountype += bill_checkout_info.f_checkout_fwf_money.Value;

                // Example: f_kt_room_money 100, f_guest_room_money 50, f_guest_room_yh_money 10
                // and f_jm_kt_room_money 5 add 165 here and 150 to Amounttype1ED, a difference of
                // 15 in the "三、酒水" row.
                Totalmoney1EC += item.f_kt_room_money.Value + item.f_guest_room_money.Value + bill_checkout_info.f_guest_room_yh_money.Value + item.f_jm_kt_room_money.Value;

                Amounttype1ED += item.f_kt_room_money.Value + item.f_guest_room_money.Value;

                GrossProfitMargintype2 += bill_checkout_info.f_sprring_money.Value + bill_checkout_info.f_sprring_yh_money.Value;
                GrossProfitMargin9type += bill_checkout_info.f_sprring_money.Value;
                // f_original_price is read with .Value and throws on null, while f_price uses
                // GetValueOrDefault, so a null there counts as 0.
                FoodMoneytype += base_equipment_records.Where(e => e.v_dd_no == item.v_no).Sum(e => e.f_original_price.Value);
                BeverageMoneytype += base_equipment_records.Where(e => e.v_dd_no == item.v_no).Sum(e => e.f_price.GetValueOrDefault());
                // The sum of f_moling_money and f_fixed_discount is later added to miandanMoney
                // for the "五、赠送" row.
                GrossProfitMargintype += bill_checkout_info.f_moling_money.Value + bill_checkout_info.f_fixed_discount.Value;
            }


            OptimalFreeReportModel optimalFreeReport = new OptimalFreeReportModel();

            // Fixed rows carry "0" in every quantity and price string; only the three money
            // columns hold values.
            optimalFreeReport.strAmount = "0";
            optimalFreeReport.strJMAmount = "0";
            optimalFreeReport.strSxAmount = "0";
            optimalFreeReport.strPurchasePrice = "0";
            optimalFreeReport.strGrossMargin = "0";

            optimalFreeReport.StrName = "一、客房";
            optimalFreeReport.YingShouMoney = FoodMoney;
            optimalFreeReport.Totalmoney = BeverageMoney;
            // The difference is f_room_money minus f_checkout_room_money, summed over the matched
            // orders.
            optimalFreeReport.GrossProfitMargin = FoodMoney - BeverageMoney;

            optimalFreeReportModels.Add(optimalFreeReport);


            optimalFreeReport = new OptimalFreeReportModel();

            optimalFreeReport.strAmount = "0";
            optimalFreeReport.strJMAmount = "0";
            optimalFreeReport.strSxAmount = "0";
            optimalFreeReport.strPurchasePrice = "0";
            optimalFreeReport.strGrossMargin = "0";

            optimalFreeReport.StrName = "二、加微服务";
            optimalFreeReport.YingShouMoney = Totalmoney1;
            optimalFreeReport.Totalmoney = Amountype;
            optimalFreeReport.GrossProfitMargin = Totalmoney1 - Amountype;

            optimalFreeReportModels.Add(optimalFreeReport);


            optimalFreeReport = new OptimalFreeReportModel();

            optimalFreeReport.strAmount = "0";
            optimalFreeReport.strJMAmount = "0";
            optimalFreeReport.strSxAmount = "0";
            optimalFreeReport.strPurchasePrice = "0";
            optimalFreeReport.strGrossMargin = "0";
            optimalFreeReport.StrName = "三、酒水";
            optimalFreeReport.YingShouMoney = Totalmoney1EC;
            optimalFreeReport.Totalmoney = Amounttype1ED;
            optimalFreeReport.GrossProfitMargin = Totalmoney1EC - Amounttype1ED;
            optimalFreeReportModels.Add(optimalFreeReport);

            // Two extra rows are added only for that software version, between "三、酒水" and
            // "四、优惠折扣"; with that version, two rows have labels beginning "四、".
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.厨娘物语)
            {
                optimalFreeReport = new OptimalFreeReportModel();

                optimalFreeReport.strAmount = "0";
                optimalFreeReport.strJMAmount = "0";
                optimalFreeReport.strSxAmount = "0";
                optimalFreeReport.strPurchasePrice = "0";
                optimalFreeReport.strGrossMargin = "0";

                optimalFreeReport.StrName = "四、食材";
                optimalFreeReport.YingShouMoney = GrossProfitMargintype2;
                optimalFreeReport.Totalmoney = GrossProfitMargin9type;
                optimalFreeReport.GrossProfitMargin = GrossProfitMargintype2 - GrossProfitMargin9type;
                optimalFreeReportModels.Add(optimalFreeReport);

                optimalFreeReport = new OptimalFreeReportModel();

                optimalFreeReport.strAmount = "0";
                optimalFreeReport.strJMAmount = "0";
                optimalFreeReport.strSxAmount = "0";
                optimalFreeReport.strPurchasePrice = "0";
                optimalFreeReport.strGrossMargin = "0";

                optimalFreeReport.StrName = "设备租赁";
                optimalFreeReport.YingShouMoney = FoodMoneytype;
                optimalFreeReport.Totalmoney = BeverageMoneytype;
                optimalFreeReport.GrossProfitMargin = FoodMoneytype - BeverageMoneytype;
                optimalFreeReportModels.Add(optimalFreeReport);
            }

            optimalFreeReport = new OptimalFreeReportModel();

            optimalFreeReport.strAmount = "0";
            optimalFreeReport.strJMAmount = "0";
            optimalFreeReport.strSxAmount = "0";
            optimalFreeReport.strPurchasePrice = "0";
            optimalFreeReport.strGrossMargin = "0";
            optimalFreeReport.StrName = "四、优惠折扣";

            // Deductions are stored with Totalmoney negative and GrossProfitMargin positive, so a
            // yHMoney of 20 lowers the "合计" Totalmoney by 20 and raises its GrossProfitMargin by
            // 20.
            optimalFreeReport.Totalmoney = -yHMoney;
            optimalFreeReport.GrossProfitMargin = yHMoney;

            optimalFreeReportModels.Add(optimalFreeReport);


            optimalFreeReport = new OptimalFreeReportModel();

            optimalFreeReport.strAmount = "0";
            optimalFreeReport.strJMAmount = "0";
            optimalFreeReport.strSxAmount = "0";
            optimalFreeReport.strPurchasePrice = "0";
            optimalFreeReport.strGrossMargin = "0";

            optimalFreeReport.StrName = "五、赠送";
            // Follows the same sign convention, applied to f_moling_money plus f_fixed_discount
            // plus miandanMoney.
            optimalFreeReport.Totalmoney = -(GrossProfitMargintype + miandanMoney);
            optimalFreeReport.GrossProfitMargin = GrossProfitMargintype + miandanMoney;

            optimalFreeReportModels.Add(optimalFreeReport);


            optimalFreeReport = new OptimalFreeReportModel();

            optimalFreeReport.StrName = "合计";
            // Sums every row in the list at this point, including the item or type rows the caller
            // added; these strings use the default ToString rather than the two-decimal format.
            optimalFreeReport.strAmount = optimalFreeReportModels.Sum(a => a.Amount).ToString();
            optimalFreeReport.strJMAmount = optimalFreeReportModels.Sum(a => a.JMAmount).ToString();
            optimalFreeReport.strSxAmount = optimalFreeReportModels.Sum(a => a.SXAmount).ToString();
            optimalFreeReport.YingShouMoney = optimalFreeReportModels.Sum(a => a.YingShouMoney);
            optimalFreeReport.Totalmoney = optimalFreeReportModels.Sum(a => a.Totalmoney);
            optimalFreeReport.GrossProfitMargin = optimalFreeReportModels.Sum(a => a.GrossProfitMargin);

            optimalFreeReportModels.Add(optimalFreeReport);

        }

        #endregion

    }
}
