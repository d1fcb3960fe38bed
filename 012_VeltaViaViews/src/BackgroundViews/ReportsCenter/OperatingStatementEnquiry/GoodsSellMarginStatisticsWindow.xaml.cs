/*
 * Builds a gross-margin report of sold items over a chosen time range, one row per goods, with
 * totals. On load the window fills the item-type and goods-type drop-downs, sets the date range
 * and runs a search. A search clears the grid, shows the busy indicator and queues QueryData on
 * the UI dispatcher. QueryData takes order-item rows from GetShowDatas, which filters them by item
 * mode, goods type and name, then groups and sums them per goods. DataShow writes column totals
 * into the footer labels. Double-clicking a row opens its items in a detail window, while export
 * and print use whatever grid the last search produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GarviTro;
using System.Threading.Tasks;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.BillsManagement;
using QuaviNex.Log;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.Common;
using FenteTia.Controls.ComboBoxs;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry
{
    public partial class GoodsSellMarginStatisticsWindow
    {
        private Visibility _isBusyVisibility;
        private base_goods_type _selectGoodsTypeData;
        private DataGridGoodsSellMargin _selectSellMarginData;

        /// <summary>
        /// Shown while a search is queued and running, and collapsed again after QueryData returns,
        /// including when QueryData logs an exception.
        /// </summary>
        public Visibility IsBusyVisibility { get => _isBusyVisibility; set { _isBusyVisibility = value; OnPropertyChanged(nameof(IsBusyVisibility)); } }
        public base_goods_type SelectGoodsTypeData { get => _selectGoodsTypeData; set { _selectGoodsTypeData = value; OnPropertyChanged(nameof(SelectGoodsTypeData)); } }
        /// <summary>
        /// Row currently selected in the grid; the double-click handler reads it to open the detail
        /// window, and does nothing while it is null.
        /// </summary>
        public DataGridGoodsSellMargin SelectSellMarginData { get => _selectSellMarginData; set { _selectSellMarginData = value; OnPropertyChanged(nameof(SelectSellMarginData)); } }

        /// <summary>
        /// 毛利率统计(时段柜组统计)
        /// </summary>
        public GoodsSellMarginStatisticsWindow()
        {
            // Created before InitializeComponent so the null check in BtnSearch_Click passes even
            // before any goods type has been picked.
            _selectGoodsTypeData = new base_goods_type();
            InitializeComponent();
            // The window is its own binding source, so the busy and selection properties raise
            // change notification for the view.
            this.DataContext = this;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Dates are set before InitControlData and then replaced by GetMarketingTime, which
            // receives the start with true and the end with false.
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;
            InitControlData();
            dtpStartDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            dtpEndDate.SelectedDateTime = ElmeVia.Modules.MarketingTimeHelper.MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            // Runs the first search straight away; the handler never reads its sender or event
            // arguments, so passing null is harmless.
            BtnSearch_Click(null, null);
        }

        /// <summary>
        /// 初始化控件下拉框值
        /// </summary>
        private void InitControlData()
        {
            try
            {
                // The selection logic matches these exact captions as strings, so renaming one
                // here also means changing the switch cases in GetShowDatas and the
                // SelectionChanged handler.
                this.TzxComboBoxItemType.Items.Add("全部");
                this.TzxComboBoxItemType.Items.Add("酒水");
                this.TzxComboBoxItemType.Items.Add("菜品");
                this.TzxComboBoxItemType.Items.Add("其他");
                this.TzxComboBoxItemType.SelectedIndex = 0;

                // Filled with the same list the 酒水 branch of the SelectionChanged handler loads,
                // so the goods-type box starts on its first entry.
                List<base_goods_type> list = GoodsManagement.Instance.GetTypeModelList(0);
                this.TzxComboBoxGoodsType.ItemsSource = list;
                this.TzxComboBoxGoodsType.SelectedIndex = 0;
            }
            catch (Exception exception) { string message = exception.InnerException == null ? exception.Message : exception.InnerException.Message; LogHelper.WriteErrorLog(this.GetType(), "初始化控件下拉框值发生异常：" + message, exception); }
        }

        /// <summary>
        /// 导出
        /// </summary>
        private void BtnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports whatever TzxDataGrid currently shows, so it reflects the last completed
            // search and not the current filter settings.
            ExportDataHelper.ExportDataGridSaveAs(true, TzxDataGrid, LoadingMask);
            //保存到日志
            string desc = string.Format("操作员：{0}，工号：{1}；进行了报表导出操作", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            // Every export attempt is written to the system log with the operator's name and
            // number.
            SystemLogger.InsertLoggerToSystem("[毛利率统计(时段柜组统计)]-导出", desc, 0);
        }

        /// <summary>
        /// 查询
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Clearing first means print and export see no data until the new query finishes.
            this.TzxDataGrid.ItemsSource = null;
            if (this.SelectGoodsTypeData == null) return;
            IsBusyVisibility = Visibility.Visible;
            // The task only posts QueryData back to the UI dispatcher at Background priority, so
            // the query itself runs on the UI thread and may touch controls directly; the busy
            // indicator can render first because of the lower priority.
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    this.QueryData();
                    IsBusyVisibility = Visibility.Collapsed;
                }));
            });//无返回值任务
        }

        /// <summary>
        /// 查询数据
        /// </summary>
        private void QueryData()
        {
            try
            {
                List<bill_order_item> orderItemList = GetShowDatas();
                // An empty result resets the footer labels through DataShow; the grid stays
                // cleared from BtnSearch_Click.
                if (orderItemList == null || orderItemList.Count == 0)
                {
                    DataShow(null);
                    return;
                }

                // Goods master list, used only to look up f_gross_profit for Plat-mode rows.
                List<base_goods_info> list = GoodsManagement.Instance.GetGoodsModelList();
                base_goods_info modelGoodsInfo = null;

                // The key is goods pk together with goods mode, so the same pk under two modes
                // gives two report rows.
                var grouplist = orderItemList.GroupBy(e => new { e.i_goods_pk, e.i_goods_type }).Select(e => new { e.Key.i_goods_pk, e.Key.i_goods_type }).ToList();
                decimal purchasePriceTotal = 0;
                decimal totalMoneyTotal = 0;
                decimal amountTotal = 0;
                decimal grossMarginTotal = 0;
                List<bill_order_item> orderItemLists = null;
                List<DataGridGoodsSellMargin> showDataModelList = new List<DataGridGoodsSellMargin>();
                DataGridGoodsSellMargin show = null;
                decimal dicReult = 0;
                foreach (var item in grouplist)
                {
                    // The accumulators live outside the loop and must be reset here, or each row
                    // would carry the previous goods' sums.
                    amountTotal = 0;
                    totalMoneyTotal = 0;
                    purchasePriceTotal = 0;
                    grossMarginTotal = 0;
                    dicReult = 0;

                    show = new DataGridGoodsSellMargin();
                    // The first row of the group supplies the descriptive columns, and it may be a
                    // returned row because no status filter is applied here.
                    show.BillOrderItem = orderItemList.Where(e => e.i_goods_pk == item.i_goods_pk && e.i_goods_type == item.i_goods_type).FirstOrDefault();
                    show.StrNo = show.BillOrderItem.v_goods_no;
                    show.StrName = show.BillOrderItem.v_goods_name;
                    show.Assistantcode = show.BillOrderItem.v_assistant_code;
                    show.Specs = show.BillOrderItem.v_specs;
                    show.UnitName = show.BillOrderItem.v_unit_name;
                    show.TypeName = show.BillOrderItem.v_type_name;
                    // Returned items are left out of every sum, so volume, cost, revenue and
                    // margin count only kept sales.
                    // i_status 1 marks a returned bill_order_item row (已退货).
                    orderItemLists = orderItemList.Where(e => e.i_goods_pk == item.i_goods_pk && e.i_goods_type == item.i_goods_type && e.i_status != 1).ToList();
                    foreach (var model in orderItemLists)
                    {
                        // A null f_amount or f_total_money makes .Value throw; the catch below
                        // logs it and leaves the grid cleared and the footer labels unchanged.
                        purchasePriceTotal = purchasePriceTotal + model.f_purchase_price.Value * model.f_amount.Value;//总进价
                        dicReult = model.f_total_money.Value - (model.f_purchase_price.Value * model.f_amount.Value);
                        // Only Plat rows with a matching goods record get the scaled margin; other
                        // rows, or Plat rows with no match, keep the plain revenue minus cost.
                        // Example: revenue 100, price 20, amount 3 gives 40, and with
                        // f_gross_profit 0.5 this becomes 20.
                        if (model.i_goods_type == (int)BillItemMode.Plat)
                        {
                            modelGoodsInfo = list.FirstOrDefault(e => e.pk == model.i_goods_pk);
                            if (modelGoodsInfo != null)
                            {
                                dicReult = (model.f_total_money.Value - (model.f_purchase_price.Value * model.f_amount.Value)) * modelGoodsInfo.f_gross_profit.Value;//毛利=（营业额-成本）*毛利百分比
                            }
                        }
                        grossMarginTotal = grossMarginTotal + dicReult;
                        totalMoneyTotal = totalMoneyTotal + model.f_total_money.Value;//总营业额
                        amountTotal = amountTotal + model.f_amount.Value;//总销量
                    }
                    show.BillOrderItemList = orderItemLists;
                    show.PurchasePrice = purchasePriceTotal;
                    show.Amount = amountTotal;
                    show.Totalmoney = totalMoneyTotal;
                    show.GrossMargin = grossMarginTotal;
                    // Guards the division when every row in the group was returned or sold for
                    // zero; otherwise margin 40 on revenue 100 gives 40.
                    if (totalMoneyTotal == 0)
                        show.GrossProfitMargin = 0;
                    else
                        show.GrossProfitMargin = (show.GrossMargin / totalMoneyTotal) * 100;
                    showDataModelList.Add(show);
                }

                // The grid holds the same List instance that BtnPrint_Click casts back, so it must
                // stay a List<DataGridGoodsSellMargin>.
                this.TzxDataGrid.ItemsSource = showDataModelList;
                DataShow(showDataModelList);
            }
            catch (Exception exception) { string message = exception.InnerException == null ? exception.Message : exception.InnerException.Message; LogHelper.WriteErrorLog(this.GetType(), "毛利率统计(时段柜组统计)-查询数据发生异常：" + message, exception); }
        }

        /// <summary>
        /// 获取显示数据
        /// </summary>
        /// <returns></returns>
        private List<bill_order_item> GetShowDatas()
        {
            DateTime startTime = this.dtpStartDate.SelectedDateTime;
            DateTime endTime = this.dtpEndDate.SelectedDateTime;

            string goodsName = this.TzxTextBoxExName.Text.Trim();
            string itemType = this.TzxComboBoxItemType.SelectedItem == null ? "" : this.TzxComboBoxItemType.SelectedItem.ToString();

            // Base-mode rows and rows with no purchase price are dropped before any other filter,
            // so they never reach the report.
            List<bill_order_item> orderItemList = BillsManager.Instance.GetTimeBillOrderItemModelList(startTime, endTime, 0).Where(e => e.i_goods_type != (int)BillItemMode.Base && e.f_purchase_price != null).ToList();
            switch (itemType)
            {
                case "全部":
                    break;
                case "酒水":
                    // When the selected type's v_parent_no is anything but "0", rows must also
                    // match that type's pk; otherwise every row of the mode is kept.
                    if (SelectGoodsTypeData.v_parent_no != "0")
                        orderItemList = orderItemList.Where(e => e.i_goods_type == (int)BillItemMode.Goods && e.i_type_pk == this.SelectGoodsTypeData.pk).ToList();
                    else
                        orderItemList = orderItemList.Where(e => e.i_goods_type == (int)BillItemMode.Goods).ToList();

                    break;
                case "菜品":
                    if (SelectGoodsTypeData.v_parent_no != "0")
                        orderItemList = orderItemList.Where(e => e.i_goods_type == (int)BillItemMode.Plat && e.i_type_pk == this.SelectGoodsTypeData.pk).ToList();
                    else
                        orderItemList = orderItemList.Where(e => e.i_goods_type == (int)BillItemMode.Plat).ToList();

                    break;
                case "其他":
                    // 其他 ignores the goods-type selection and keeps only Temporary rows.
                    orderItemList = orderItemList.Where(e => e.i_goods_type == (int)BillItemMode.Temporary).ToList();
                    break;
                default: break;
            }
            // The name filter is applied after the mode filter, uses the trimmed text and is
            // case-sensitive.
            orderItemList = orderItemList.Where(e => e.v_goods_name.Contains(goodsName)).ToList();

            return orderItemList;
        }

        /// <summary>
        /// 项目类型改变
        /// </summary>
        private void TzxComboBoxItemType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The goods-type label and box are hidden for every choice and shown again only for 酒水
            // and 菜品, which reload the list with argument 0 or 1 and select its first entry.
            if (this.TzxComboBoxItemType.SelectedItem == null) return;
            this.labelGoodsType.Visibility = System.Windows.Visibility.Hidden;
            this.TzxComboBoxGoodsType.Visibility = System.Windows.Visibility.Hidden;
            string itemType = this.TzxComboBoxItemType.SelectedItem == null ? "" : this.TzxComboBoxItemType.SelectedItem.ToString();
            switch (itemType)
            {
                case "酒水":
                    this.labelGoodsType.Visibility = System.Windows.Visibility.Visible;
                    this.TzxComboBoxGoodsType.Visibility = System.Windows.Visibility.Visible;
                    List<base_goods_type> Goodslist = GoodsManagement.Instance.GetTypeModelList(0);
                    this.TzxComboBoxGoodsType.ItemsSource = Goodslist;
                    this.TzxComboBoxGoodsType.SelectedIndex = 0;
                    break;
                case "菜品":
                    this.labelGoodsType.Visibility = System.Windows.Visibility.Visible;
                    this.TzxComboBoxGoodsType.Visibility = System.Windows.Visibility.Visible;
                    List<base_goods_type> Plattypelist = GoodsManagement.Instance.GetTypeModelList(1);
                    this.TzxComboBoxGoodsType.ItemsSource = Plattypelist;
                    this.TzxComboBoxGoodsType.SelectedIndex = 0;
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 详情
        /// </summary>
        private void TzxDataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.SelectSellMarginData == null) return;
            GoodsSellMarginWindow orderFoodAndWineDetails = new GoodsSellMarginWindow();
            // The detail window gets the group's non-returned rows, the same rows that were summed
            // for this grid row.
            orderFoodAndWineDetails.m_billItemLists = this.SelectSellMarginData.BillOrderItemList;
            orderFoodAndWineDetails.Owner = PublicVariables.CurrentWindow;
            // Modal, owned by the application's current window, so the report waits until the
            // detail window closes.
            orderFoodAndWineDetails.ShowDialog();
        }

        /// <summary>
        /// 数据展示
        /// </summary>
        private void DataShow(List<DataGridGoodsSellMargin> showDataModelList)
        {
            // With no data the volume label shows "0" while the money labels are blanked.
            if (showDataModelList == null || showDataModelList.Count == 0)
            {
                this.LabelDotAmount.Content = "0";
                this.LabelDotPurchasePrice.Content = string.Empty;
                this.LabelDotTotalmoney.Content = string.Empty;
                this.LabelDotGrossProfitMargin.Content = string.Empty;
                return;
            }
            // Footer totals add the already-summed rows, so returned items stay excluded here too.
            this.LabelDotAmount.Content = showDataModelList.Sum(e => e.Amount);
            this.LabelDotPurchasePrice.Content = showDataModelList.Sum(e => e.PurchasePrice).ToString(string.Empty);
            this.LabelDotTotalmoney.Content = showDataModelList.Sum(e => e.Totalmoney).ToString(string.Empty);
            this.LabelDotGrossProfitMargin.Content = showDataModelList.Sum(e => e.GrossMargin).ToString(string.Empty);
        }

        /// <summary>
        /// 打印
        /// </summary>
        private void BtnPrint_Click(object sender, RoutedEventArgs e)
        {
            string title = this.Title;
            //数据集合
            List<DataGridGoodsSellMargin> list = this.TzxDataGrid.ItemsSource as List<DataGridGoodsSellMargin>;
            // Also hit while a search is still queued, because BtnSearch_Click clears ItemsSource
            // first.
            if (list == null || list.Count == 0)
            {
                MessageBoxHelper.ShowInformation("请先进行查询之后再进行打印！", "提示");
                return;
            }
            //获取值
            string description = "";
            DateTime starttime = this.dtpStartDate.SelectedDateTime;
            DateTime endtime = this.dtpEndDate.SelectedDateTime;

            // Only the dates go into the header, so a range that starts and ends within a single
            // day prints the same date twice.
            string startDate = "起止时间：" + this.dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd");
            description += startDate;

            string endDate = "至" + this.dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd");
            description += endDate;

            PrintReportManager.PrintDataTableForA4(TzxDataGrid, title, description, "", false, true);
        }
    }

    /// <summary>
    /// 消费明细的项目类别（bill_order_item.i_goods_type）：0 服务项目、1 商品（见 CheckoutManager）；
    /// 菜品与临时项目本版本不写入，取值在已用编号之外
    /// </summary>
    public enum BillItemMode
    {
        /// <summary>
        /// Rows in this mode are removed by GetShowDatas before filtering and never appear in the
        /// report.
        /// </summary>
        Base = 0,
        Goods = 1,
        /// <summary>
        /// The only mode whose margin is scaled by the goods record's f_gross_profit, and the 菜品
        /// choice selects it.
        /// </summary>
        Plat = 100,
        /// <summary>
        /// Selected by the 其他 choice, which applies no goods-type filter.
        /// </summary>
        Temporary = 101,
    }
}
