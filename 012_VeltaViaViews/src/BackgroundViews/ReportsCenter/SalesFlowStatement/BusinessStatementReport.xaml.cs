/*
 * Builds a WPF report of checked-out bills for a chosen time range, optionally filtered by
 * operator and by cashier, with one row per bill, a totals row and a set of summary labels. On
 * load the window fills both filter lists with an "all" entry, sets the range and calls
 * SearchData, which queues DisplayData and then BindGridTitle on the dispatcher. DisplayData
 * fetches orders, checkouts, payments, hands and rooms and fills the shared DataSource table and
 * HeadersTemplate list. BindGridTitle then builds a fresh DataGridTitleSpan from those two. The
 * preset combo only moves the date pickers, the search button reruns the query, and double-click,
 * export and print all use the grid built last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using FenteTia.Template;
using System.Collections.ObjectModel;
using VeltaVia.Views.BackgroundViews.ReportsCenter.CashierAndShift;
using GarviTro.BLL.Login;
using GarviTro;
using System.Data;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.PrintHelper;
using GarviTro.VersionManager;
using VeltaVia.Models.DataGrids;
using VeltaVia.Models.DataGrids.Themes;
using ElmeVia.Modules.LogManager;
using ElmeVia.Modules.StaticVariables;
using QuaviNex.Log;
using ElmeVia.Modules.MarketingTimeHelper;
using VeltaVia.Common;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement
{
    /// <summary>
    /// BusinessStatementReport.xaml 的交互逻辑
    /// </summary>
    public partial class BusinessStatementReport : WindowBase
    {
        private ObservableCollection<OrderDetialModel> orderlist;
        private ObservableCollection<OrderPayModel> columnss;

        /// <summary>
        /// 营业报表实体集合
        /// </summary>
        public ObservableCollection<OrderDetialModel> OrderDataModelList { get { return orderlist; } set { orderlist = value; this.OnPropertyChanged("OrderDataModelList"); } }

        public ObservableCollection<OrderPayModel> ColumnsItems { get { return columnss; } set { columnss = value; this.OnPropertyChanged("ColumnsItems"); } }

        /// <summary>
        /// 查询条件
        /// </summary>
        #region="查询条件属性"

        /// <summary>
        /// 查询条件 - 用户集合
        /// </summary>
        List<base_user_account> userlist;
        /// <summary>
        /// Operator choices; Loaded puts an entry with pk -1 first, and DisplayData only filters
        /// when the selected pk is above zero, so that entry means no filter.
        /// </summary>
        public List<base_user_account> UserAccountDataLists { get { return userlist; } set { userlist = value; this.OnPropertyChanged("UserAccountDataLists"); } }

        /// <summary>
        /// 查询条件  选中的操作人
        /// </summary>
        base_user_account userdata;
        /// <summary>
        /// DisplayData reads this selection's pk to keep only orders whose i_operator_pk matches.
        /// </summary>
        public base_user_account SelectUserData { get { return userdata; } set { userdata = value; this.OnPropertyChanged("SelectUserData"); } }

        /// <summary>
        /// 查询条件 - 收银员集合
        /// </summary>
        List<base_user_account> cashierlist;
        /// <summary>
        /// Cashier choices, filled in Loaded from the same account list as the operators, behind
        /// their own pk -1 "all" entry.
        /// </summary>
        public List<base_user_account> CashierAccountDataLists { get { return cashierlist; } set { cashierlist = value; this.OnPropertyChanged("CashierAccountDataLists"); } }

        /// <summary>
        /// 查询条件 - 选中的收银员
        /// </summary>
        public base_user_account SelectCashierData { get { return cashierdata; } set { cashierdata = value; this.OnPropertyChanged("SelectCashierData"); } }
        /// <summary>
        /// Backing field for SelectCashierData; DisplayData compares its pk with each order's
        /// i_checkout_pk.
        /// </summary>
        base_user_account cashierdata;
        #endregion="查询条件属性"

        /// <summary>
        /// Placeholder grid until the first BindGridTitle replaces it with the grid actually shown;
        /// export, print and resize act on whatever this holds.
        /// </summary>
        DataGridTitleSpan DataGridTitle = new DataGridTitleSpan();
        /// <summary>
        /// Written by DisplayData and bound by BindGridTitle; its columns are added by name only,
        /// so every cell is stored as a string.
        /// </summary>
        DataTable DataSource = null;
        /// <summary>
        /// Column definitions built alongside DataSource in DisplayData; each PropertyName must
        /// match a DataSource column name for the binding to resolve.
        /// </summary>
        List<HeaderTemplate> HeadersTemplate = null;
        /// <summary>
        /// The collections are created before InitializeComponent so that bindings made during
        /// initialization see non-null lists.
        /// </summary>
        public BusinessStatementReport()
        {
            orderlist = new ObservableCollection<OrderDetialModel>();
            columnss = new ObservableCollection<OrderPayModel>();
            userlist = new List<base_user_account>();
            cashierlist = new List<base_user_account>();
            InitializeComponent();
        }

        /// <summary>
        /// Order matters here: lists and combo defaults first, then the date range, then the first
        /// query, which reads both the filters and the dates.
        /// </summary>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            //绑定操作人
            base_user_account baSelectData = new base_user_account();
            // A pk of -1 is never above zero, so DisplayData treats this entry as "no operator
            // filter".
            baSelectData.pk = -1;
            baSelectData.v_name = "全部";
            UserAccountDataLists.Add(baSelectData);
            var users = LoginManager.Instance.GetAccountModelList();
            UserAccountDataLists.AddRange(users);
            // Selecting index 0 picks the "all" entry added just above.
            TzxComboBoxCashier.SelectedIndex = 0;

            //绑定收银员
            base_user_account caSelectData = new base_user_account();
            caSelectData.pk = -1;
            caSelectData.v_name = "全部";
            CashierAccountDataLists.Add(caSelectData);
            var cashiers = LoginManager.Instance.GetAccountModelList();
            CashierAccountDataLists.AddRange(cashiers);
            TzxComboBoxCashiers.SelectedIndex = 0;

            //下拉数据
            loadedSelectData();
            // Starts at midnight today and ends at the current moment, overriding what the preset
            // combo's default selection may have set.
            dtpStartDate.SelectedDateTime = DateTime.Today;
            dtpEndDate.SelectedDateTime = DateTime.Now;
            //格式化时间 添加营业数据
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            // Both bounds go through MarketingTime before the first search; true marks the start
            // bound and false the end bound.
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
            SearchData();
        }

        #region=="下拉赋值"

        /// <summary>
        /// 下拉赋值
        /// </summary>
        public void loadedSelectData()
        {
            // These seven texts are the exact keys matched by the switch in
            // TzxComboBoxSelectData_SelectionChanged, so renaming one here requires the same
            // change there.
            this.TzxComboBoxSelectData.Items.Add("今天");
            this.TzxComboBoxSelectData.Items.Add("昨天");
            this.TzxComboBoxSelectData.Items.Add("前天");
            this.TzxComboBoxSelectData.Items.Add("本周内");
            this.TzxComboBoxSelectData.Items.Add("上周内");
            this.TzxComboBoxSelectData.Items.Add("本月内");
            this.TzxComboBoxSelectData.Items.Add("上月内");
            this.TzxComboBoxSelectData.SelectedIndex = 0;
        }
        #endregion

        #region==导出报表
        /// <summary>
        /// 导出报表(增加日志)
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid currently held in DataGridTitle, which is the one rebuilt by the
            // latest search.
            ExportDataHelper.ExportDataGridSaveAs(true, DataGridTitle, LoadingMask);

            // The log entry is written after the export call returns, naming the current user's
            // name and number.
            string logdesc = string.Format("操作员:{0} 工号:{1} 营业报表_导出excel报表", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("营业报表-导出报表-按钮事件", logdesc, 0);
        }
        #endregion

        #region==保存设置,并查询报表
        /// <summary>
        /// 保存设置,并查询报表
        /// </summary>
        private void SearchData()
        {
            // The busy overlay is shown first, and because the real work is queued at Background
            // priority, below Render, it can paint before the report is built.
            this.IsNowBusyVisibility = Visibility.Visible;
            this.OrderDataModelList.Clear();

            // The task only posts back to the UI dispatcher, so DisplayData and BindGridTitle
            // still run on the UI thread, in that order, after this method returns.
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    // DisplayData must come first: it creates DataSource and HeadersTemplate,
                    // which BindGridTitle reads.
                    DisplayData();
                    BindGridTitle();
                    this.IsNowBusyVisibility = Visibility.Collapsed;
                }));
            });
        }
        #endregion

        #region=="事件 - 点击行显示明细信息"
        /// <summary>
        /// 双击DataGrid行,弹出订单明细
        /// </summary>
        private void DataGridTitle_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Hit-testing the click point and walking up the visual tree makes only clicks inside
            // a data row open details; clicks on headers or scroll bars find no DataGridRow.
            Point pt = e.GetPosition(DataGridTitle);
            IInputElement rowsObj = DataGridTitle.InputHitTest(pt);
            DependencyObject parent = rowsObj as DependencyObject;
            bool isRows = false;
            while (parent != null)
            {
                if (parent is DataGridRow) { isRows = true; break; }
                parent = VisualTreeHelper.GetParent(parent);
            }
            if (isRows)
            {
                if (DataGridTitle.SelectedItem == null)
                {
                    return;
                }

                DataRowView dr = DataGridTitle.SelectedItem as DataRowView;
                // Index 1 is BillNO because it is the second column DisplayData adds; changing
                // that column order changes which value is read here.
                var BillNo = (string)dr.Row.ItemArray[1];
                bill_order_data orderModel = BillsManager.Instance.GetBillOrderDataModel(BillNo);
                // No dialog opens when no order matches the number read from the row.
                if (orderModel == null)
                {
                    return;
                }
                OrderItemDetailsView orderDetails = new OrderItemDetailsView(orderModel);
                // Setting Owner keeps the modal detail window tied to this report window.
                orderDetails.Owner = this;
                orderDetails.ShowDialog();
            }
        }
        #endregion

        #region==事件 - 切换时间选择
        /// <summary>
        /// 切换时间
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Reruns the full query with whatever dates and filters are now set; changing the
            // preset alone does not search.
            OrderDataModelList.Clear();
            SearchData();
        }
        #endregion

        #region=="事件 - 选择数据"

        /// <summary>
        /// 选择数据
        /// </summary>
        private void TzxComboBoxSelectData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With nothing selected, the handler falls back to the "today" range.
            string selectData = TzxComboBoxSelectData.SelectedItem == null ? "今天" : TzxComboBoxSelectData.SelectedItem.ToString();
            switch (selectData)
            {
                case "今天":
                    this.dtpStartDate.SelectedDateTime = DateTime.Today;
                    // The end of day is built by appending 23:59:59 to the date text and parsing
                    // it back.
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "昨天":
                    // Yesterday runs from its midnight to 23:59:59, both built through date
                    // strings.
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd 23:59:59"));
                    break;
                case "前天":
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd 23:59:59"));
                    break;
                // On Sunday, (0 + 6) % 7 = 6, so the week starts six days back; weeks therefore
                // run Monday to Sunday.
                case "本周内":
                    // DayOfWeek counts from Sunday = 0, so (day + 6) % 7 is the number of days since
                    // Monday. Example: Wednesday (3) gives AddDays(-2), which is Monday.
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays((double)(0 - (Convert.ToInt32(DateTime.Now.DayOfWeek.ToString("d")) + 6) % 7)).ToString("yyyy-MM-dd"));
                    // The current week ends at 23:59:59 today, not at the end of Sunday.
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                // Last week ends on the Sunday before this week's Monday; on a Wednesday the end
                // offset is -2 - 1 = -3 days, at 23:59:59.
                case "上周内":
                    // Last week starts at this week's Monday minus 7. Example: Wednesday (3) gives
                    // -2 - 7 = -9 days.
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(Convert.ToDouble(0 - (Convert.ToInt16(DateTime.Now.DayOfWeek) + 6) % 7 - 7)).ToString("yyyy-MM-dd"));
                    //根据Enum取出的int值默认是从0开始的，所以这个值为本周已经过去的天数
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddDays(Convert.ToDouble(0 - (Convert.ToInt16(DateTime.Now.DayOfWeek) + 6) % 7 - 1)).ToString("yyyy-MM-dd 23:59:59"));
                    break;
                case "本月内":
                    // The "yyyy-MM-01" format pins the start to the first day of the current
                    // month.
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59"); ;
                    break;
                // Last month ends one second before this month's first day, so month lengths need
                // no handling; in March the end is the last day of February at 23:59:59.
                case "上月内":
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse(DateTime.Now.AddMonths(-1).ToString("yyyy-MM-01"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddSeconds(-1);
                    break;
            }
            //格式化时间 添加营业数据
            dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpStartDate.SelectedDateTime, true);
            // Every preset goes through the same MarketingTime conversion after the switch; an
            // unmatched text leaves the old dates in place and still converts them.
            dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(dtpEndDate.SelectedDateTime, false);
        }

        #endregion

        #region==绘制DataGrid

        #region=="重新绘制DataGrid"
        /// <summary>
        /// A new grid is created on every search, since DisplayData cleared spDataGrid's children;
        /// the double-click handler has to be attached to each new instance.
        /// </summary>
        private void BindGridTitle()
        {
            try
            {
                DataGridTitle = new DataGridTitleSpan();
                DataGridTitle.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                DataGridTitle.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                DataGridTitle.IsReadOnly = true;
                DataGridTitle.FontSize = 16;
                // The grid is sized from its host panel, kept 10 units shorter;
                // spDataGrid_SizeChanged repeats this when the panel resizes.
                DataGridTitle.Width = spDataGrid.ActualWidth;
                DataGridTitle.Height = spDataGrid.ActualHeight - 10;
                DataGridTitle.MouseDoubleClick += new MouseButtonEventHandler(DataGridTitle_MouseDoubleClick);
                spDataGrid.Children.Add(DataGridTitle);
                GridTitleBind(DataGridTitle, HeadersTemplate);
                // Binds to the DefaultView of the table DisplayData built, so rows show in
                // insertion order with the totals row last.
                DataGridTitle.ItemsSource = DataSource.DefaultView;
            }
            catch (Exception exception)
            {
                // Only the inner exception's message is logged when one exists, though the full
                // exception is passed along too.
                string exceptionOutInfo = exception.InnerException == null ? exception.Message : exception.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "调用重新绘制DataGrid过程出错:" + exceptionOutInfo, exception);
            }
        }

        #endregion

        #region=="绑定标头-底层代码通过Header.名字进行绑定"
        /// <summary>
        /// 绑定标头-底层代码通过Header.名字进行绑定
        /// </summary>
        private void GridTitleBind(DataGrid gridData, List<HeaderTemplate> Headers)
        {
            // Replaces any existing columns with ones built from the header list, sorted by
            // ColmunIndex.
            gridData.Columns.Clear();
            // Sorting produces a new list, so the caller's HeadersTemplate keeps its own order.
            Headers = Headers.OrderBy(n => n.ColmunIndex).ToList();//对可一级状态列头进行排序
            foreach (HeaderTemplate header in Headers)
            {
                DataGridTextColumn column = new DataGridTextColumn();
                column.Header = header.HeaderName;
                Binding binding = new Binding();
                binding.Path = new PropertyPath(header.PropertyName);
                // A StringFormat is applied only when the header supplies one; the headers in
                // DisplayData supply none.
                if (!string.IsNullOrEmpty(header.PropertyFormat)) { binding.StringFormat = header.PropertyFormat.Trim(); }
                column.Binding = binding;
                DataGridLengthUnitType unitType = DataGridLengthUnitType.Auto;
                double unitValue = 0;
                // Any unit type other than "Pixel" or "Star" becomes Auto with value 0; all
                // headers in DisplayData use Star with width 1, so columns share the width
                // equally.
                if (header.ColmunUnitType == "Pixel") { unitType = DataGridLengthUnitType.Pixel; unitValue = header.ColmunWidth; }
                else if (header.ColmunUnitType == "Star") { unitType = DataGridLengthUnitType.Star; unitValue = header.ColmunWidth; }
                // Negative widths are clamped to 0, and MinWidth still keeps each column at least
                // 50 wide.
                if (unitValue < 0) { unitValue = 0; };
                column.Width = new DataGridLength(unitValue, unitType);
                column.MinWidth = 50;
                gridData.Columns.Add(column);
            }
        }
        #endregion

        #region==显示数据
        /// <summary>
        /// 显示数据
        /// </summary>
        private void DisplayData()
        {
            try
            {
                // Removes the previous grid so that BindGridTitle's new one is the only child.
                spDataGrid.Children.Clear();
                DateTime dt1 = dtpStartDate.SelectedDateTime;
                DateTime dt2 = dtpEndDate.SelectedDateTime;
                List<base_hand_info> hands = HandManager.Instance.GetHandModelList();
                List<base_room_Info> rooms = RoomInfoManager.Instance.GetRoomInfoModelList();
                // Only checked-out orders within the picked range are fetched; a null result is
                // treated as an empty list.
                List<bill_order_data> orders = BillsManager.Instance.GetCheckOutOrderDataModelList(dt1, dt2);
                if (orders == null)
                {
                    orders = new List<bill_order_data>();
                }
                // The filters apply only for a selected pk above zero, so the pk -1 "all" entries
                // leave the list unfiltered.
                if (orders != null && orders.Count > 0 && SelectUserData != null && SelectUserData.pk > 0)
                {
                    orders = orders.Where(e => e.i_operator_pk == SelectUserData.pk).ToList();
                }
                if (orders != null && orders.Count > 0 && SelectCashierData != null && SelectCashierData.pk > 0)
                {
                    orders = orders.Where(e => e.i_checkout_pk == SelectCashierData.pk).ToList();
                }
                // The bill numbers of the filtered orders are used to fetch their checkout and
                // payment records in two batch calls.
                var billNos = orders.Select(e => e.v_no).ToList();
                List<bill_checkout_info> checkouts = BillsManager.Instance.GetBillCheckoutDDS(billNos);
                List<bill_payment> pays = BillsManager.Instance.GetBillPaymentModelList(billNos);
                if (checkouts == null)
                {
                    checkouts = new List<bill_checkout_info>();
                }
                if (pays == null)
                {
                    pays = new List<bill_payment>();
                }
                // Each distinct payment-method name becomes one extra column after the fixed ones,
                // in the order it first appears among the payments.
                var payways = pays.Select(e => e.v_cashierway_name).Distinct().ToList();
                DataSource = new DataTable();
                HeadersTemplate = new List<HeaderTemplate>();
                // index feeds ColmunIndex, so the sort in GridTitleBind keeps columns in the order
                // they are added here.
                int index = 0;
                HeadersTemplate.Clear();
                HeadersTemplate.Add(new HeaderTemplate { ColmunIndex = index, ColmunSpan = 0, PropertyName = "OrderIndex", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "索引" });
                DataSource.Columns.Add("OrderIndex");

                HeadersTemplate.Add(new HeaderTemplate { ColmunIndex = ++index, ColmunSpan = 0, PropertyName = "BillNO", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "账单编号" });
                DataSource.Columns.Add("BillNO");

                HeadersTemplate.Add(new HeaderTemplate { ColmunIndex = ++index, ColmunSpan = 0, PropertyName = "RoomNO", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "房号" });
                DataSource.Columns.Add("RoomNO");

                HeadersTemplate.Add(new HeaderTemplate { ColmunIndex = ++index, ColmunSpan = 0, PropertyName = "HandNO", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "手牌" });
                DataSource.Columns.Add("HandNO");

                HeadersTemplate.Add(new HeaderTemplate { ColmunIndex = ++index, ColmunSpan = 0, PropertyName = "PayableAmount", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "应收金额" });
                DataSource.Columns.Add("PayableAmount");

                HeadersTemplate.Add(new HeaderTemplate { ColmunIndex = ++index, ColmunSpan = 0, PropertyName = "TotalAmountReceived", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "实收金额" });
                DataSource.Columns.Add("TotalAmountReceived");

                HeadersTemplate.Add(new HeaderTemplate { ColmunIndex = ++index, ColmunSpan = 0, PropertyName = "RoomMoney", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "房费" });
                DataSource.Columns.Add("RoomMoney");

                HeadersTemplate.Add(new HeaderTemplate { ColmunIndex = ++index, ColmunSpan = 0, PropertyName = "ItemsMoney", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "商品金额" });
                DataSource.Columns.Add("ItemsMoney");

                HeadersTemplate.Add(new HeaderTemplate { ColmunIndex = ++index, ColmunSpan = 0, PropertyName = "OrderMoney", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "订单金额" });
                DataSource.Columns.Add("OrderMoney");

                HeadersTemplate.Add(new HeaderTemplate { ColmunIndex = ++index, ColmunSpan = 0, PropertyName = "ServiceFee", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "服务费" });
                DataSource.Columns.Add("ServiceFee");

                HeadersTemplate.Add(new HeaderTemplate { ColmunIndex = ++index, ColmunSpan = 0, PropertyName = "DiscountMoney", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "优惠金额" });
                DataSource.Columns.Add("DiscountMoney");

                HeadersTemplate.Add(new HeaderTemplate { ColmunIndex = ++index, ColmunSpan = 0, PropertyName = "MolingAmount", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "抹零金额" });
                DataSource.Columns.Add("MolingAmount");

                HeadersTemplate.Add(new HeaderTemplate { ColmunIndex = ++index, ColmunSpan = 0, PropertyName = "ChangeMoney", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "找零金额" });
                DataSource.Columns.Add("ChangeMoney");

                HeadersTemplate.Add(new HeaderTemplate { ColmunIndex = ++index, ColmunSpan = 0, PropertyName = "DiscountAmount", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "折扣金额" });
                DataSource.Columns.Add("DiscountAmount");

                HeadersTemplate.Add(new HeaderTemplate { ColmunIndex = ++index, ColmunSpan = 0, PropertyName = "FreeAmount", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "免单金额" });
                DataSource.Columns.Add("FreeAmount");

                // The two commission columns exist only for the Patriarch version; the row-filling
                // code checks the same condition, since writing to a missing column would throw.
                if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.Patriarch)
                {
                    HeadersTemplate.Add(new HeaderTemplate { ColmunIndex = ++index, ColmunSpan = 0, PropertyName = "Generalcommission", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "基金抽成" });
                    DataSource.Columns.Add("Generalcommission");

                    HeadersTemplate.Add(new HeaderTemplate { ColmunIndex = ++index, ColmunSpan = 0, PropertyName = "Personalcommission", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "领班抽成" });
                    DataSource.Columns.Add("Personalcommission");
                }
                HeadersTemplate.Add(new HeaderTemplate { ColmunIndex = ++index, ColmunSpan = 0, PropertyName = "PlaceOrdertime", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "下单时间" });
                DataSource.Columns.Add("PlaceOrdertime");

                HeadersTemplate.Add(new HeaderTemplate { ColmunIndex = ++index, ColmunSpan = 0, PropertyName = "Checkout", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "操作员" });
                DataSource.Columns.Add("Checkout");

                HeadersTemplate.Add(new HeaderTemplate { ColmunIndex = ++index, ColmunSpan = 0, PropertyName = "Cashier", ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = "收银员" });
                DataSource.Columns.Add("Cashier");

                foreach (var way in payways)
                {
                    // Parentheses are removed for the column and binding name because WPF property
                    // paths read parentheses as special syntax; the header still shows the
                    // original text.
                    var pname = way.Replace("(", "").Replace(")", "");
                    HeadersTemplate.Add(new HeaderTemplate { ColmunIndex = ++index, ColmunSpan = 0, PropertyName = pname, ColmunUnitType = "Star", ColmunWidth = 1, HeaderName = way });
                    DataSource.Columns.Add(pname);
                }

                DataRow row = null;
                // index is reused as the running row number, starting again from 1.
                index = 0;
                bill_checkout_info checkoutModel = null;
                foreach (var order in orders)
                {
                    checkoutModel = checkouts.FirstOrDefault(e => e.v_bills_no == order.v_no);
                    // Orders without a matching checkout record are skipped and get no row, so row
                    // numbers stay consecutive among the rows shown.
                    if (checkoutModel == null) { continue; }
                    row = DataSource.NewRow();
                    row["OrderIndex"] = ++index;
                    row["BillNO"] = order.v_no;
                    row["RoomNO"] = order.v_room_no;
                    row["HandNO"] = order.v_hand_no;
                    // When the order has no stored hand number, it is looked up from the hand list
                    // by i_hand_pk; the room number at the next check falls back the same way.
                    if (string.IsNullOrEmpty(order.v_hand_no) && order.i_hand_pk != null && order.i_hand_pk > 0)
                    {
                        var hand = hands.FirstOrDefault(e => e.pk == order.i_hand_pk);
                        if (hand != null) { row["HandNO"] = hand.v_no; }
                    }
                    if (string.IsNullOrEmpty(order.v_room_no) && order.i_room_pk != null && order.i_room_pk > 0)
                    {
                        var room = rooms.FirstOrDefault(e => e.pk == order.i_room_pk);
                        if (room != null) { row["RoomNO"] = room.v_no; }
                    }
                    // Receivable, discount, rounding, change and free-bill amounts come from the
                    // checkout record, while the other money columns come from the order.
                    row["PayableAmount"] = checkoutModel.f_receivable_money;
                    row["TotalAmountReceived"] = order.f_money;
                    // Room fee is the sum of the two order room amounts, for example 80 + 20
                    // showing as 100.
                    row["RoomMoney"] = order.f_kt_room_money + order.f_guest_room_money;
                    row["ItemsMoney"] = order.f_items_money;
                    row["OrderMoney"] = order.f_room_money;
                    row["ServiceFee"] = order.f_fwf_money;
                    row["DiscountMoney"] = checkoutModel.f_concessions_money;
                    row["MolingAmount"] = checkoutModel.f_moling_money;
                    row["ChangeMoney"] = checkoutModel.f_change_money;
                    row["DiscountAmount"] = checkoutModel.f_discount_money;
                    row["FreeAmount"] = checkoutModel.f_free_bill_money;
                    if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.Patriarch)
                    {
                        // Both commission values are stored as whole seconds and shown as hours
                        // and minutes through lifttimes.
                        row["Generalcommission"] = lifttimes((int)order.i_jfsc);
                        row["Personalcommission"] = lifttimes((int)order.i_ztjfsc);
                    }
                    row["PlaceOrdertime"] = order.t_pay_time.ToString("yyyy-MM-dd-HH:mm:ss");
                    row["Checkout"] = order.v_operator_name;
                    row["Cashier"] = checkoutModel.v_operator_name;
                    foreach (var way in payways)
                    {
                        var pname = way.Replace("(", "").Replace(")", "");
                        // Adds up this bill's payments for one method; two payments of 30 and 20
                        // give 50, and a method this bill did not use gives 0.
                        row[pname] = pays.Where(e => e.v_bill_no == order.v_no && e.v_cashierway_name == way).Sum(e => e.f_should_income_money);
                    }
                    DataSource.Rows.Add(row);
                }
                // A totals row is added only when there are at least two bill rows; with one row
                // the row itself is the total.
                if (DataSource.Rows.Count > 1)
                {
                    row = DataSource.NewRow();
                    row["BillNO"] = "合  计 :";
                    foreach (var way in payways)
                    {
                        var wayName = way.Replace("(", "").Replace(")", "");
                        double sum = DataSource.AsEnumerable().Select(e => Convert.ToDouble(e.Field<string>(wayName))).Sum();
                        row[wayName] = sum;
                    }
                    DataSource.Rows.Add(row);
                }
                if (orders != null && orders.Count > 0 && DataSource.Rows.Count > 0)
                {
                    // The count shown is the number of filtered orders, including any skipped for
                    // lacking a checkout record.
                    lbOperationCount.Content = orders.Count.ToString();
                    double dcount = DataSource.AsEnumerable().Select(e => Convert.ToDouble(e.Field<string>("PayableAmount"))).Sum();
                    // "#0.00" always shows two decimals and at least one integer digit, so 0.5
                    // shows as "0.50".
                    this.lbYingShouMoney.Content = dcount.ToString("#0.00");
                    dcount = DataSource.AsEnumerable().Select(e => Convert.ToDouble(e.Field<string>("TotalAmountReceived"))).Sum();
                    this.lbOrderMoney.Content = dcount.ToString("#0.00");
                    dcount = DataSource.AsEnumerable().Select(e => Convert.ToDouble(e.Field<string>("DiscountMoney"))).Sum();
                    this.lbYouHuiMoney.Content = dcount.ToString("#0.00");
                    dcount = DataSource.AsEnumerable().Select(e => Convert.ToDouble(e.Field<string>("FreeAmount"))).Sum();
                    this.lbMianDanMoney.Content = dcount.ToString("#0.00");
                    dcount = DataSource.AsEnumerable().Select(e => Convert.ToDouble(e.Field<string>("OrderMoney"))).Sum();
                    this.lbJiShiMoney.Content = dcount.ToString("#0.00");
                    dcount = DataSource.AsEnumerable().Select(e => Convert.ToDouble(e.Field<string>("RoomMoney"))).Sum();
                    this.lbRoomMoney.Content = dcount.ToString("#0.00");
                    dcount = DataSource.AsEnumerable().Select(e => Convert.ToDouble(e.Field<string>("ServiceFee"))).Sum();
                    this.lbFwFMoney.Content = dcount.ToString("#0.00");
                }
                else
                {
                    // With no orders or no rows, every label is reset to zero so that values from
                    // an earlier search do not remain.
                    lbOperationCount.Content = "0";
                    this.lbOrderMoney.Content = "0.00";
                    this.lbYouHuiMoney.Content = "0.00";
                    this.lbYingShouMoney.Content = "0.00";
                    this.lbMianDanMoney.Content = "0.00";
                    this.lbJiShiMoney.Content = "0.00";
                    this.lbRoomMoney.Content = "0.00";
                    this.lbFwFMoney.Content = "0.00";
                }
            }
            catch (Exception exception)
            {
                // Errors are logged, not shown, so a failed query leaves an empty panel and
                // whatever the labels showed before.
                string exceptionOutInfo = exception.InnerException == null ? exception.Message : exception.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "调用显示数据过程出错:" + exceptionOutInfo, exception);
            }
        }
        #endregion
        #region==格式化数据
        /// <summary>
        /// 格式化数据
        /// </summary>
        private string lifttimes(int seconds)
        {
            // Hours come out fractional and are then truncated; for 5400 seconds that is 1.5
            // hours, shown as 1.
            decimal hours = decimal.Parse((seconds * 1.0 / 3600).ToString());
            // Leftover minutes after whole hours; 5400 % 3600 = 1800, / 60 = 30, so the result is
            // "1时30分".
            int minutes = seconds % 3600 / 60;//分钟
            return ((int)hours).ToString() + "时" + minutes.ToString() + "分";

        }

        #endregion

        #region==大小发生改变时重新调整
        private void spDataGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the grid matching the panel, at the same 10 units shorter used when it was
            // built.
            if (DataGridTitle != null)
            {
                DataGridTitle.Width = spDataGrid.ActualWidth;
                DataGridTitle.Height = spDataGrid.ActualHeight - 10;
            }
        }
        #endregion

        #endregion

        #region==打印报表
        /// <summary>
        /// 打印报表
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // The window title becomes the printed report's title.
            String msg = this.Title;
            // ItemsSource stays null until a BindGridTitle call succeeds, so printing before any
            // grid is bound only shows a warning.
            if (this.DataGridTitle.ItemsSource == null)
            {
                MessageBoxHelper.ShowWarning("没有数据，无需打印", "注意");
            }
            else
            {
                String query = "";
                // The printed subtitle lists the start and end times in the same format as the
                // order time column.
                query += "起始时间: " + dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd-HH:mm:ss");
                query += ";结束时间: " + dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd-HH:mm:ss");
                PrintReportManager.PrintDataTableForA4(DataGridTitle, msg, query, "", false, true);
             }
        }
        #endregion
    }

}
