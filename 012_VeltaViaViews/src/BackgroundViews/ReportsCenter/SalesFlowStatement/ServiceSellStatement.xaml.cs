/*
 * Builds a service sales statistics window that queries bill order line items for a date range,
 * filters them, and shows one aggregated row per goods-and-category pair with totals.
 * Window_Loaded fills the filter controls, then starts the first search. BtnSearch_Click and
 * BtnSearch_SingleReport read the current control values on the UI thread. A background task calls
 * GetBillOrderItemModelList, groups and sums the lines, and sends progress, the grid source and
 * the summary labels back through the dispatcher. IsBusyVisibility is shown before each query and
 * collapsed on every exit path of the task.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Printing;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.GoodsManagement;
using VeltaVia.Views.BackgroundViews.ReportsCenter.OperatingStatementEnquiry;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.MarketingTimeHelper;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement
{
    /// <summary>
    /// 服务销售统计
    /// </summary>
    public partial class ServiceSellStatement : WindowBase
    {
        /// <summary>
        /// Backs the loading-mask visibility; it is set from the UI thread before a query and from
        /// dispatched delegates afterwards.
        /// </summary>
        private Visibility isBusyVisibility;
        public Visibility IsBusyVisibility
        {
            get
            {
                return this.isBusyVisibility;
            }
            set
            {

                this.isBusyVisibility = value;
                base.OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>
        /// 服务类别
        /// </summary>
        private base_goods_type selectGoodsTypeData;
        public base_goods_type SelectGoodsTypeData
        {
            get
            {
                return this.selectGoodsTypeData;
            }
            set
            {

                this.selectGoodsTypeData = value;
                base.OnPropertyChanged("SelectGoodsTypeData");
            }
        }

        /// <summary>
        /// Holds the grid row chosen by the user; the double-click handler reads its
        /// BillOrderItemList to open the detail window.
        /// </summary>
        private DataGridGoodsSellMargin selectSellMarginData;
        public DataGridGoodsSellMargin SelectSellMarginData
        {
            get
            {
                return this.selectSellMarginData;
            }
            set
            {

                this.selectSellMarginData = value;
                base.OnPropertyChanged("SelectSellMarginData");
            }
        }

        /// <summary>
        /// Source for the hand-type combo box; Window_Loaded adds a synthetic "全部" entry first and
        /// then the stored types.
        /// </summary>
        private ObservableCollection<base_hand_type> handTypeList;
        public ObservableCollection<base_hand_type> HandTypeList
        {
            get
            {
                return this.handTypeList;
            }
            set
            {

                this.handTypeList = value;
                base.OnPropertyChanged("HandTypeList");
            }
        }

        /// <summary>
        /// The hand type used to filter lines; a pk of zero or less means no hand filter is
        /// applied.
        /// </summary>
        private base_hand_type selectHandType;
        public base_hand_type SelectHandType
        {
            get
            {
                return this.selectHandType;
            }
            set
            {

                this.selectHandType = value;
                base.OnPropertyChanged("SelectHandType");
            }
        }

        public ServiceSellStatement()
        {
            // Starting with a non-null empty category lets BtnSearch_Click pass its null check
            // even before a category is chosen.
            this.selectGoodsTypeData = new base_goods_type();
            this.handTypeList = new ObservableCollection<base_hand_type>();
            this.InitializeComponent();
            base.DataContext = this;
        }

        /// <summary>
        /// The condition reduces to: the current version is Fitness, RestaurantTakeawayKTV or Pets;
        /// only then is the hand-type filter shown.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 版本控制模块
            if (
                !(PublicVariables.CurrentVersion.CurrentSoftVersion !=
                    GarviTro.VersionManager.SoftVersionType.Fitness &&
                PublicVariables.CurrentVersion.CurrentSoftVersion !=
                GarviTro.VersionManager.SoftVersionType.RestaurantTakeawayKTV) ||
                PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.Pets
                )
            {
                this.TzxComboBoxHandType.Visibility = Visibility.Visible;
                this.handTypeLabel.Visibility = Visibility.Visible;
            }
            // Default range is today from midnight up to the current moment; it is adjusted
            // through MarketingTime below.
            this.dtpStartDate.SelectedDateTime = DateTime.Today;
            this.dtpEndDate.SelectedDateTime = DateTime.Now;
            // The item-type index is passed on as typeFlag: 0 all, 1 service items (goods type 0),
            // 2 service goods (goods type 1).
            this.TzxComboBoxItemsType.Items.Add("全部");
            this.TzxComboBoxItemsType.Items.Add("服务项目");
            this.TzxComboBoxItemsType.Items.Add("服务商品");
            this.TzxComboBoxItemsType.SelectedIndex = 0;
            this.loadedSelectData();
            //手牌 
            List<base_hand_type> handTypeList = HandManager.Instance.GetHandTypeModelList();
            // The synthetic "全部" hand type has pk -1, so the pk > 0 check in
            // GetBillOrderItemModelList skips hand filtering while it is selected.
            base_hand_type hand_Type_All = new base_hand_type();
            hand_Type_All.pk = -1;
            hand_Type_All.v_name = "全部";
            HandTypeList.Add(hand_Type_All);
            if (handTypeList != null && handTypeList.Count > 0)
            {
                foreach (base_hand_type item in handTypeList)
                {
                    HandTypeList.Add(item);
                }
            }
            SelectHandType = hand_Type_All;
            // The start date is passed with true and the end date with false; the returned values
            // replace the picker values before the first query.
            this.dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);
            //加载数据
            this.BtnSearch_Click(null, null);
        }
        /// <summary>
        /// 加载日期范围
        /// </summary>
        public void loadedSelectData()
        {
            this.TzxComboBoxSelectData.Items.Add("今天");
            this.TzxComboBoxSelectData.Items.Add("昨天");
            this.TzxComboBoxSelectData.Items.Add("前天");
            this.TzxComboBoxSelectData.Items.Add("本周");
            this.TzxComboBoxSelectData.Items.Add("上周");
            this.TzxComboBoxSelectData.Items.Add("本月");
            this.TzxComboBoxSelectData.Items.Add("上月");
            this.TzxComboBoxSelectData.SelectedIndex = 0;
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports what the grid currently shows, then writes a system log entry naming the
            // current user's name and number.
            ExportDataHelper.ExportDataGridSaveAs(true, this.TzxDataGrid, this.LoadingMask);
            string str = string.Format("员工信息：{0}--{1}，导出服务销售统计报表！", PublicVariables.CurrentUser.v_name,
              PublicVariables.CurrentUser.v_no);
            Modules.LogManager.SystemLogger.InsertLoggerToSystem("服务销售统计导出", str, 0);
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            //验证数据
            if (this.SelectGoodsTypeData == null)
            {
                return;
            }
            this.IsBusyVisibility = Visibility.Visible;
            this.BtnSearch_SingleReport();
        }
        /// <summary>
        /// 搜索
        /// </summary>
        private void BtnSearch_SingleReport()
        {
            // Clearing runs on the UI thread before the task starts, so old rows and totals
            // disappear at once and the mask text resets.
            this.ClearReportData();
            // All control values are read here, on the UI thread, because WPF controls cannot be
            // read from the background task below.
            DateTime startTime = this.dtpStartDate.SelectedDateTime;
            DateTime endTime = this.dtpEndDate.SelectedDateTime;
            string strName = this.TzxTextBoxExName.Text.Trim();//名称过滤
            int typeFlag = this.TzxComboBoxItemsType.SelectedIndex; //类型过滤
            // 0 when the TzxRadioButtonDD radio is checked, which makes the query use
            // GetOrderTimeBillOrderItemModelList; any other state gives 1.
            int saleRefoundFlag = this.TzxRadioButtonDD.IsChecked == true ? 0 : 1;
            base_goods_type shortType = this.SelectGoodsTypeData;
            base_hand_type shortHandType = this.SelectHandType;
            Task.Factory.StartNew(delegate ()
            {
                try
                {
                    //查询指定时间范围内的单据
                    List<bill_order_item> billorderItemList = this.GetBillOrderItemModelList
                    (startTime, endTime, strName, typeFlag, shortType, shortHandType, saleRefoundFlag);
                    // When no lines come back, only the mask is hidden; the grid and labels keep
                    // the zeros set by ClearReportData.
                    if (billorderItemList == null || billorderItemList.Count == 0)
                    {
                        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate ()
                        {
                            this.IsBusyVisibility = Visibility.Collapsed;
                        }));
                        return;
                    }

                    //业绩统计 只取了业绩未作废的明细。 
                    billorderItemList = (from e in billorderItemList
                                         where (e.i_status != 1) || (e.i_status == 1 && e.v_mark == "销售转退")
                                         select e).ToList();
                    // Each distinct pair of goods pk and category pk becomes one report row, so
                    // the same goods under two categories gives two rows.
                    var billGoodsGroupList = billorderItemList.GroupBy(e => new { e.i_goods_pk, e.i_type_pk }).Select(e => new { e.Key.i_goods_pk, e.Key.i_type_pk }).ToList();

                    DataGridGoodsSellMargin datagrid = null;

                    List<DataGridGoodsSellMargin> listmod = new List<DataGridGoodsSellMargin>();

                    List<bill_order_item> listdg_JMBillOrderItemList = new List<bill_order_item>();//记录赠送明细
                    List<bill_order_item> listdg_YxBillOrderItemList = new List<bill_order_item>(); //记录有效的销售数据

                    int j = 0;
                    foreach (var billGoods in billGoodsGroupList)
                    {
                        datagrid = new DataGridGoodsSellMargin();
                        // Collects every kept line for this pair; the detail window opened by
                        // double-click shows exactly this list.
                        datagrid.BillOrderItemList = billorderItemList.Where(e => e.i_goods_pk == billGoods.i_goods_pk &&
                         (e.i_status != 1
                         || (e.i_status == 1 && e.v_mark == "销售转退"))
                         && e.i_type_pk == billGoods.i_type_pk).ToList();
                        // The first matching line supplies the display fields; it cannot be null
                        // because the pair was taken from this same list.
                        datagrid.BillOrderItem = billorderItemList.FirstOrDefault(e => e.i_goods_pk == billGoods.i_goods_pk && e.i_type_pk == billGoods.i_type_pk);
                        datagrid.StrNo = datagrid.BillOrderItem.v_goods_no;
                        datagrid.StrName = datagrid.BillOrderItem.v_goods_name;
                        // Status 2 adds a "【退】" prefix and status 1 adds "【作废】", each only when
                        // the name does not already contain it.
                        if (datagrid.BillOrderItem.i_status == 2 && !datagrid.BillOrderItem.v_goods_name.Contains("【退】"))
                        {
                            datagrid.StrName = "【退】" + datagrid.StrName;
                        }
                        if (datagrid.BillOrderItem.i_status == 1 && !datagrid.BillOrderItem.v_goods_name.Contains("【作废】"))
                        {
                            datagrid.StrName = "【作废】" + datagrid.StrName;
                        }
                        datagrid.Assistantcode = datagrid.BillOrderItem.v_assistant_code;
                        datagrid.Specs = datagrid.BillOrderItem.v_specs;
                        datagrid.UnitName = datagrid.BillOrderItem.v_unit_name;
                        datagrid.TypeName = datagrid.BillOrderItem.v_type_name;
                        // Lines with negative quantity are collected as the gift list and positive
                        // ones as valid sales; zero-quantity lines fall into neither list.
                        listdg_JMBillOrderItemList = datagrid.BillOrderItemList.Where(e => e.f_amount < 0).ToList();
                        listdg_YxBillOrderItemList = datagrid.BillOrderItemList.Where(e => e.f_amount > 0).ToList();
                        // Shows the current retail price from the master record when its number
                        // still matches, otherwise the price on the first line.
                        datagrid.PurchasePrice = getItemPrice(datagrid.BillOrderItem);
                        // The money total includes the negative lines, while Amount below counts
                        // only positive quantities.
                        datagrid.Totalmoney = datagrid.BillOrderItemList.Sum(e => e.f_total_money.Value);
                        datagrid.Amount = listdg_YxBillOrderItemList.Sum(e => e.f_amount.Value);
                        // Negating the sum makes JMAmount positive; for example, sales of 4 and
                        // gifts of -1 give Amount 4, JMAmount 1 and SXAmount 3.
                        datagrid.JMAmount = -listdg_JMBillOrderItemList.Sum(e => e.f_amount.Value);
                        datagrid.SXAmount = datagrid.Amount - datagrid.JMAmount;
                        // The zero check prevents a division by zero; with Totalmoney 90 and
                        // Amount 4 the average is 22.5.
                        if (datagrid.Amount != 0)
                        {
                            datagrid.GrossMargin = datagrid.Totalmoney / datagrid.Amount;
                        }
                        else
                        {
                            datagrid.GrossMargin = 0;
                        }
                        // Each sale adds list value minus charged money; for example, 2 × 50 − 80
                        // adds 20.
                        foreach (var item in listdg_YxBillOrderItemList)
                        {
                            datagrid.GrossProfitMargin += item.f_amount.Value * item.f_price.Value - item.f_total_money.Value;
                        }
                        // Gift lines add back the negated sum of their money, so a gift total of
                        // -10 adds 10; the example row then holds 30.
                        datagrid.GrossProfitMargin += -listdg_JMBillOrderItemList.Sum(e => e.f_total_money.Value);
                        listmod.Add(datagrid);
                        j++;
                        // The delegate reads j when it runs, not when it is queued. With 1 of 8
                        // groups done, 100/8 = 12.5, which Math.Round rounds to even, giving 12%.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
                        {
                            decimal progress = Math.Round(j * 100 / (decimal)(billGoodsGroupList.Count), 0);
                            this.LoadingMask.TextBlockShowText.Text = "数据：" + progress.ToString() + "%";
                        }));
                    }
                    // Queued at the same Background priority after every progress update, so the
                    // final grid and totals are applied after the last percentage.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
                    {
                        this.TzxDataGrid.ItemsSource = listmod;
                        if (listmod != null && listmod.Count > 0)
                        {
                            // Each label sums one column over all rows and is formatted with two
                            // decimals; the else branch covers lines that were all removed by the
                            // status filter.
                            labelsTotalAmount.Content = listmod.Sum(e => e.Amount).ToString("F2");
                            labelsJmAmount.Content = listmod.Sum(e => e.JMAmount).ToString("F2");
                            labelsYouMianMoney.Content = listmod.Sum(e => e.GrossProfitMargin).ToString("F2");
                            labelsXiaoShouMoney.Content = listmod.Sum(e => e.Totalmoney).ToString("F2");
                        }
                        else
                        {
                            this.labelsTotalAmount.Content = "0";
                            this.labelsJmAmount.Content = "0";
                            this.labelsYouMianMoney.Content = "0";
                            this.labelsXiaoShouMoney.Content = "0";
                        }
                        this.IsBusyVisibility = Visibility.Collapsed;
                    }));
                }
                catch (Exception ex)
                {
                    // An exception thrown inside the dispatched delegates runs later on the UI
                    // thread and is not caught here; this path covers the query and the
                    // aggregation.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate ()
                    {
                        this.IsBusyVisibility = Visibility.Collapsed;
                    }));
                    // The inner exception's message is preferred when one exists, since it usually
                    // carries the data-layer cause.
                    string ex2 = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                    QuaviNex.Log.LogHelper.WriteErrorLog(
                        typeof(ServiceSellStatement),
                        "服务销售统计查询异常：" + ex2, ex);
                }
            });
        }

        /// <summary>
        /// 清空报表数据
        /// </summary>
        private void ClearReportData()
        {
            // Resets everything the task later fills in, including the mask text that the progress
            // updates overwrite.
            this.TzxDataGrid.ItemsSource = null;
            this.labelsTotalAmount.Content = "0";
            this.labelsJmAmount.Content = "0";
            this.labelsYouMianMoney.Content = "0";
            this.labelsXiaoShouMoney.Content = "0";
            this.LoadingMask.TextBlockShowText.Text = "数据加载中...";
        }

        /// <summary>
        /// 获取商品原价
        /// </summary>
        public decimal getItemPrice(bill_order_item item)
        {
            // A null line gives a price of 0; otherwise f_price must hold a value, because .Value
            // on an empty nullable throws.
            if (item == null)
            {
                return 0;
            }
            decimal price = item.f_price.Value;
            // Goods type 0 looks up a service item and type 1 a goods record. Any other type keeps
            // the price from the line.
            switch (item.i_goods_type)
            {
                case 0:
                    base_server_item_info serverItemModel = GoodsManagement.Instance.GetServiceItemModel(item.i_goods_pk.Value);
                    // Replacing the price only when the stored number equals the line's number
                    // keeps the line price when the record was removed or reused.
                    if (serverItemModel != null && serverItemModel.v_no == item.v_goods_no)
                    {
                        price = serverItemModel.f_retail_price.Value;
                    }
                    break;
                case 1:
                    base_goods_info goodsModel = GoodsManagement.Instance.GetGoodsModel(item.i_goods_pk.Value);
                    if (goodsModel != null && goodsModel.v_no == item.v_goods_no)
                    {
                        price = goodsModel.f_retail_price.Value;
                    }
                    break;
                default:
                    break;
            }
            return price;
        }

        /// <summary>
        /// 根据时间取得单据明细
        /// </summary>
        private List<bill_order_item> GetBillOrderItemModelList
            (
            DateTime startime, DateTime endtime, string iGoods_pk, int typeFlag, base_goods_type shortType,
            base_hand_type shortHandType,
            int saleflag
            )
        {
            // The base query drops goods type -1 and lines without a purchase price; the
            // order-time query below applies the same filters.
            List<bill_order_item> BillOrderItemList = BillsManager.Instance.GetTimeBillOrderItemModelList
                (startime, endtime, 0).Where(a => a.i_goods_type != -1 && a.f_purchase_price != null).ToList();
            //重新过滤数据
            if (saleflag == 0)
            {
                // When saleflag is 0, this list fully replaces the one fetched above.
                BillOrderItemList = BillsManager.Instance.GetOrderTimeBillOrderItemModelList
                    (startime, endtime, 0).Where(a => a.i_goods_type != -1 && a.f_purchase_price != null).ToList();
            }
            //加载服务内容
            switch (typeFlag)
            {
                case 0: //全部
                        //类别为全部则不处理
                    if (this.SelectGoodsTypeData.pk > 0)
                    {
                        BillOrderItemList = BillOrderItemList.Where(e => e.i_type_pk == shortType.pk).ToList();
                    }
                    break;
                case 1: //服务项目
                    // A category whose parent number is "0" stands for the whole top level, so
                    // only the goods type is filtered; any other category also matches on its pk.
                    if (shortType.v_parent_no != "0")
                    {
                        BillOrderItemList = BillOrderItemList.Where(e => e.i_goods_type == 0
                            && e.i_type_pk == shortType.pk).ToList();
                    }
                    else
                    {
                        BillOrderItemList = BillOrderItemList.Where(a => a.i_goods_type == 0).ToList();
                    }
                    break;
                case 2: //服务商品
                    // This branch reads the window property for the parent test but filters with
                    // the captured shortType, which is the same object when the task starts.
                    if (this.SelectGoodsTypeData.v_parent_no != "0")
                    {
                        BillOrderItemList = BillOrderItemList.Where(e => e.i_goods_type == 1
                            && e.i_type_pk == shortType.pk).ToList();
                    }
                    else
                    {
                        BillOrderItemList = BillOrderItemList.Where(e => e.i_goods_type == 1).ToList();
                    }
                    break;
            }
            //项目类筛选 当前输入非空
            if (!string.IsNullOrEmpty(iGoods_pk))
            {
                // The parameter carries the trimmed name text from the search box, not a key;
                // matching is case-sensitive, and lines with a null name are dropped.
                BillOrderItemList = BillOrderItemList.Where(e => e.v_goods_name != null && e.v_goods_name.Contains(iGoods_pk)).ToList();
            }
            //手牌统计
            if (shortHandType.pk > 0)
            {
                List<bill_order_item> tempBillOrderItemList = new List<bill_order_item>();
                List<base_hand_info> handlist = HandManager.Instance.GetHandInfoModelList(shortHandType.pk);
                if (handlist != null && handlist.Count() > 0)
                {
                    foreach (var detail in BillOrderItemList)
                    {
                        base_hand_info item = handlist.FirstOrDefault(e => e.v_no == detail.v_sp_no);
                        if (item != null)
                        {
                            tempBillOrderItemList.Add(detail);
                        }
                    }
                }
                BillOrderItemList = tempBillOrderItemList;
            }

            return BillOrderItemList;
        }

        private void TzxDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click on an empty area or header leaves no selected row, so nothing opens.
            if (this.SelectSellMarginData == null)
            {
                return;
            }
            //打开详细信息窗体
            GoodsSellMarginWindow goodsSellMarginWindow = new GoodsSellMarginWindow();
            // The detail window receives the same line list that built this row and opens modally,
            // owned by the current window.
            goodsSellMarginWindow.m_billItemLists = this.SelectSellMarginData.BillOrderItemList;
            goodsSellMarginWindow.Owner = PublicVariables.CurrentWindow;
            goodsSellMarginWindow.ShowDialog();
        }

        private void TzxComboBoxItemsType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //根据selection筛选类型
            List<base_goods_type> goods_Types_m = new List<base_goods_type>();
            switch (this.TzxComboBoxItemsType.SelectedIndex)
            {
                // "全部" is built with pk 0 and number "0", followed only by the child categories
                // (parent number not "0") of both goods types.
                case 0: //全部
                    base_goods_type type_ = new base_goods_type();
                    type_.v_name = "全部";
                    type_.v_no = "0";
                    type_.pk = 0;
                    goods_Types_m.Add(type_);
                    goods_Types_m.AddRange
                        (GoodsManagement.Instance.GetTypeModelList(0).Where(t => t.v_parent_no != "0"));
                    goods_Types_m.AddRange
                        (GoodsManagement.Instance.GetTypeModelList(1).Where(t => t.v_parent_no != "0"));
                    break;
                case 1: //服务项目
                    // Cases 1 and 2 load the full category list for one goods type, top-level
                    // entries included, and select the first entry.
                    goods_Types_m = GoodsManagement.Instance.GetTypeModelList(0);
                    break;
                case 2: //服务商品
                    goods_Types_m = GoodsManagement.Instance.GetTypeModelList(1);
                    break;
                // An index of -1 leaves the list empty, so the category box becomes empty.
                default:
                    break;
            }
            this.TzxComboBoxGoodsType.ItemsSource = goods_Types_m;
            this.TzxComboBoxGoodsType.SelectedIndex = 0;
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string reporttitle = base.Title;
            // The cast yields null while a search is still running or after ClearReportData, so
            // printing is refused in those states too.
            List<DataGridGoodsSellMargin> SelectSellMarginDatas = this.TzxDataGrid.ItemsSource as List<DataGridGoodsSellMargin>;
            if (SelectSellMarginDatas == null || SelectSellMarginDatas.Count == 0)
            {
                MessageBoxHelper.Show("报表中没有数据可以打印！", "提示");
                return;
            }

            string reportdate = "";
            // The heading shows only the dates of the range; times are not printed.
            reportdate = "开始日期：" + this.dtpStartDate.SelectedDateTime.ToString("yyyy-MM-dd");
            reportdate += "  结束日期：" + this.dtpEndDate.SelectedDateTime.ToString("yyyy-MM-dd");

            Modules.PrintHelper.PrintReportManager.PrintDataTableForA4(this.TzxDataGrid, reporttitle, reportdate, "", false, true);
        }
        /// <summary>
        /// 快速选择日期
        /// </summary>
        private void TzxComboBoxSelectData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no selection the handler falls back to "今天". The end of each range is built as
            // that day at 23:59:59.
            string message = this.TzxComboBoxSelectData.SelectedItem == null ?
                "今天" :
                this.TzxComboBoxSelectData.SelectedItem.ToString();
            switch (message)
            {
                case "今天":
                    this.dtpStartDate.SelectedDateTime = DateTime.Today;
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse
                        (DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "昨天":
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse
                        (DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse
                        (DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd 23:59:59"));
                    break;
                case "前天":
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse
                        (DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse
                        (DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd 23:59:59"));
                    break;
                case "本周":
                    // (DayOfWeek + 6) % 7 counts days since Monday: Sunday 0 gives 6, Monday 1
                    // gives 0. On a Wednesday it gives 2, so the week starts two days earlier.
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse
                        (DateTime.Now.AddDays(-((Convert.ToInt32(DateTime.Now.DayOfWeek.ToString("d")) + 6) % 7)).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse
                        (DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "上周":
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse
                        (DateTime.Now.AddDays(-(((int)DateTime.Now.DayOfWeek + 6) % 7) - 7).ToString("yyyy-MM-dd"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse
                        (DateTime.Now.AddDays(-(((int)DateTime.Now.DayOfWeek + 6) % 7) - 1).ToString("yyyy-MM-dd 23:59:59"));
                    break;
                case "本月":
                    // "01" is copied literally by the format string, so the date parses as the
                    // first day of the current month.
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse
                        (DateTime.Now.ToString("yyyy-MM-01"));
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse
                        (DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
                case "上月":
                    this.dtpStartDate.SelectedDateTime = DateTime.Parse
                        (DateTime.Now.AddMonths(-1).ToString("yyyy-MM-01"));
                    // Subtracting the day of the month from today lands on the last day of the
                    // previous month; on the 15th, AddDays(-15) gives that day.
                    this.dtpEndDate.SelectedDateTime = DateTime.Parse
                        (DateTime.Today.AddDays(-DateTime.Today.Day).ToString("yyyy-MM-dd") + " 23:59:59");
                    break;
           
                default:
                    break;
            }
            // The same MarketingTime adjustment used in Window_Loaded is applied after every quick
            // pick, start with true and end with false.
            this.dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);

        }
    }
}
