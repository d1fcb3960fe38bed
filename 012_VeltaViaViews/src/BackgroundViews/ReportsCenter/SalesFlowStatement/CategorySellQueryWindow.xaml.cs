/*
 * Builds a per-category sales summary for a chosen time range and shows it in a grid, with totals,
 * export and print. On load, the window fills the item-kind selector, caches the goods types and
 * sets both dates through MarketingTime before running the first query. SearchData fetches order
 * items for the range, optionally narrows types and items by the selector, then on the UI
 * dispatcher builds one row per type and the footer totals. Export and print both work from the
 * grid that CategoryDataLists is bound to.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using FenteTia.Controls.ComboBoxs;
    using FenteTia.Template;
    using CalneZa.UI;
    using GarviTro;
    using GarviTro.BLL.BillsManagement;
    using GarviTro.BLL.GoodsManagement;
    using VeltaVia.Modules.Common;
    using VeltaVia.Modules.LogManager;
    using VeltaVia.Modules.PrintHelper;
    using VeltaVia.Modules.StaticVariables;
    using QuaviNex.Log;
    using FenteTia.Controls.Labels;
    using ElmeVia.Modules.MarketingTimeHelper;

    /// <summary>
    /// 类型统计报表查询
    /// </summary>
    public partial class CategorySellQueryWindow : WindowBase
    {
        /// <summary>
        /// 加载动画
        /// </summary>
        private Visibility isBusyVisibility;

        /// <summary>
        /// 控件是否处于加载状态
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get
            {
                return this.isBusyVisibility;
            }
            set
            {
                // The setter raises change notice on every set, even when the value is unchanged,
                // so the bound loading mask always refreshes.
                this.isBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// Cleared and refilled by each query instead of being replaced, so the grid keeps the same
        /// collection it was bound to.
        /// </summary>
        private ObservableCollection<DataGridCategorySell> dataLists = new ObservableCollection<DataGridCategorySell>();

        /// <summary>
        /// 类型统计报表记录
        /// </summary>
        public ObservableCollection<DataGridCategorySell> CategoryDataLists
        {
            get
            {
                return this.dataLists;
            }
            set
            {
                // Replacing the collection raises the change notice so the grid rebinds to the new
                // instance.
                this.dataLists = value;
                this.OnPropertyChanged("CategoryDataLists");
            }
        }

        /// <summary>
        /// 物品类型列表
        /// </summary>
        private List<base_goods_type> AllGoodTypeList = new List<base_goods_type>();

        /// <summary>
        /// 在范围内的物品交易数据列表
        /// </summary>
        private List<bill_order_item> GoodTransactionOrderList = new List<bill_order_item>();

        /// <summary>
        /// 查询类构造函数
        /// </summary>
        public CategorySellQueryWindow()
        {
            this.InitializeComponent();
            // The window is its own binding source, so the grid and loading mask bind to the
            // public properties here.
            this.DataContext = this;
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="sender">控件</param>
        /// <param name="e">路由</param>
        private void Loader(object sender, RoutedEventArgs e)
        {
            // Formatting now as yyyy-MM-dd and parsing it back drops the time part, leaving today
            // at midnight before MarketingTime adjusts it.
            this.dtpEndDate.SelectedDateTime = Convert.ToDateTime(DateTime.Now.ToString(Convert.ToString("yyyy-MM-dd")));
            // The selector must be filled before SearchData runs, because the query reads its
            // SelectedIndex to choose the filter.
            this.LoadTypeCombobox();
            // Types are fetched once and reused by every later query; those whose v_parent_no is
            // "4" are left out of every report.
            this.AllGoodTypeList = GoodsManagement.Instance.GetGoodsTypeModelList().Where(t => t.v_parent_no != "4").ToList();
            this.dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);
            // Runs the first query straight away with null sender and args, the same path as
            // pressing the search button.
            this.SearchData(null, null);
        }

        /// <summary>
        /// 加载类型下拉框
        /// </summary>
        private void LoadTypeCombobox()
        {
            try
            {
                this.TzxComboBoxItemType.Items.Add("所有");
                this.TzxComboBoxItemType.Items.Add("物品");
                this.TzxComboBoxItemType.Items.Add("服务");
                // Index 0 selects every type; indexes 1 and 2 are mapped to a type value by
                // subtracting one in SearchData.
                this.TzxComboBoxItemType.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                string innerExceptionString = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(CategorySellQueryWindow), "类型统计报表--->【LoadTypeCombobox】" + innerExceptionString, ex);
            }
        }

        /// <summary>
        /// 查询类型统计报表数据
        /// </summary>
        /// <param name="sender">查询按钮</param>
        /// <param name="e">按钮</param>
        private void SearchData(object sender, RoutedEventArgs e)
        {
            try
            {
                DateTime start = this.dtpStartDate.SelectedDateTime;
                DateTime end = this.dtpEndDate.SelectedDateTime;
                // Items whose i_type_pk is null are dropped, since rows are matched to a goods
                // type by that key.
                this.GoodTransactionOrderList = BillsManager.Instance.GetTimeBillOrderItemModelList(start, end, 0).Where(t => t.i_type_pk != null).ToList();
                int index = this.TzxComboBoxItemType.SelectedIndex;
                List<base_goods_type> VipGoodTypeList = null;
                if (index > 0)
                {
                    // The selector index minus one is the type value: index 2 keeps types with
                    // i_type 1 and items with i_goods_type 1.
                    VipGoodTypeList = this.AllGoodTypeList.Where(t => t.i_type == index - 1).ToList();
                    this.GoodTransactionOrderList = this.GoodTransactionOrderList.Where(t => t.i_goods_type == index - 1).ToList();
                }
                else
                {
                    VipGoodTypeList = this.AllGoodTypeList;
                }

                this.CategoryDataLists.Clear();
                DataGridCategorySell dataGridMarkSell = null;
                // The busy mask is shown here and hidden only after the dispatched work below has
                // finished.
                this.IsBusyVisibility = Visibility.Visible;
                Task.Factory.StartNew(() =>
                {
                    // The task hands the work straight back to the UI dispatcher at Background
                    // priority, so rows are built on the UI thread, where the bound collection and
                    // labels can be changed.
                    App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        List<bill_order_item> goodstranselst = new List<bill_order_item>();
                        // One row is added per type even when it has no items, so a type with no
                        // sales still shows up with all-zero figures.
                        foreach (var c in VipGoodTypeList)
                        {
                            goodstranselst = this.GoodTransactionOrderList.Where(t => t.i_type_pk == c.pk).ToList();
                            dataGridMarkSell = new DataGridCategorySell();
                            dataGridMarkSell.GoodsType = c;
                            // Status 1 items are negated unless marked 开单赠送; those marked items
                            // are counted under SXMoney instead.
                            dataGridMarkSell.THCount = -goodstranselst.Where(t => t.i_type_pk == c.pk && t.i_status == 1 && t.v_mark != "开单赠送").Sum(t => t.f_amount.Value);
                            dataGridMarkSell.THMoney = -goodstranselst.Where(t => t.i_type_pk == c.pk && t.i_status == 1 && t.v_mark != "开单赠送").Sum(t => t.f_total_money.Value);
                            dataGridMarkSell.ZSCount = goodstranselst.Where(t => t.i_type_pk == c.pk && t.i_status == 2).Sum(t => t.f_amount.Value);
                            // Example: status 0 amounts 5 and -2 give SXCount 3.
                            dataGridMarkSell.SXCount = goodstranselst.Where(t => t.i_type_pk == c.pk && t.i_status == 0).Sum(t => t.f_amount.Value);
                            dataGridMarkSell.SXMoney = goodstranselst.Where(t => t.i_type_pk == c.pk && (t.i_status == 0 || (t.i_status == 1 && t.v_mark == "开单赠送"))).Sum(t => t.f_total_money.Value);
                            // Continuing that example, only the -2 item is negative, so JMCount is
                            // 2; a non-marked status 1 amount of 4 makes THCount -4.
                            dataGridMarkSell.JMCount = -goodstranselst.Where(t => t.i_type_pk == c.pk && (t.i_status == 0 || (t.i_status == 1 && t.v_mark == "开单赠送")) && t.f_amount < 0).Sum(t => t.f_amount.Value);
                            // With those figures, XSCount is 3 + -4 + 2 = 1; XSMoney adds THMoney
                            // and SXMoney in the same way.
                            dataGridMarkSell.XSCount = dataGridMarkSell.SXCount + dataGridMarkSell.THCount + dataGridMarkSell.JMCount;
                            dataGridMarkSell.XSMoney = dataGridMarkSell.THMoney + dataGridMarkSell.SXMoney;

                            this.CategoryDataLists.Add(dataGridMarkSell);
                        }

                        // When no rows were built, the total labels keep whatever values they last
                        // showed.
                        if (this.CategoryDataLists != null && this.CategoryDataLists.Count > 0)
                        {
                            this.labelsTotalXSCount.Content = this.CategoryDataLists.Sum(t => t.XSCount);
                            this.labelsTotalXSMoney.Content = this.CategoryDataLists.Sum(t => t.XSMoney);
                            this.labelsTotalSales.Content = this.CategoryDataLists.Sum(t => t.SXCount);
                            this.labelsTotalSalesAmount.Content = this.CategoryDataLists.Sum(t => t.SXMoney);
                            this.labelsTotalQuantityReturned.Content = this.CategoryDataLists.Sum(t => t.THCount);
                            this.labelsTotalRreturnAmount.Content = this.CategoryDataLists.Sum(t => t.THMoney);
                            this.labelsTotalQuantityGifts.Content = this.CategoryDataLists.Sum(t => t.ZSCount);
                        }

                        // Hiding the mask inside the dispatched action keeps it up until every row
                        // and total has been written.
                        this.IsBusyVisibility = Visibility.Collapsed;
                    }));
                });
            }
            catch (Exception ex)
            {
                string innerExceptionString = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(CategorySellQueryWindow), "类型统计报表--->【SearchData】" + innerExceptionString, ex);
            }
        }

        /// <summary>
        /// 导出数据
        /// </summary>
        /// <param name="sender">导出按钮</param>
        /// <param name="e">按钮</param>
        private void ExportCSV(object sender, RoutedEventArgs e)
        {
            // Exports the rows shown in the grid, using the loading mask while it works.
            ExportDataHelper.ExportDataGridSaveAs(true, this.TzxDataGrid, this.LoadingMask);

            // Every export is written to the system log with the current user's name and number.
            string str = string.Format("员工{0}【{1}】，导出数据From类型统计报表！", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("类型统计报表", str, 0);
        }

        /// <summary>
        /// 打印数据
        /// </summary>
        /// <param name="sender">打印按钮</param>
        /// <param name="e">按钮</param>
        private void PrintBtn(object sender, RoutedEventArgs e)
        {
            string titleHead = base.Title;
            // With nothing to print, a warning is shown and printing stops.
            if (this.CategoryDataLists == null || this.CategoryDataLists.Count == 0)
            {
                MessageBoxHelper.BigTipWarning(Convert.ToString("报表查询"), string.Format(Convert.ToString("暂无数据")));
                return;
            }

            string footer = Convert.ToString("");
            DateTime start = this.dtpStartDate.SelectedDateTime;
            DateTime end = this.dtpEndDate.SelectedDateTime;
            // The footer gives both range ends as yyyy-MM-dd HH:mm, so the time set by
            // MarketingTime appears on the page.
            footer = Convert.ToString("开始时间：") + this.dtpStartDate.SelectedDateTime.ToString(Convert.ToString("yyyy-MM-dd HH:mm"));
            footer = footer + Convert.ToString("，结束时间：") + this.dtpEndDate.SelectedDateTime.ToString(Convert.ToString("yyyy-MM-dd HH:mm"));
            // Prints the grid on A4 paper, with the window title as the heading and the date range
            // as the footer.
            PrintReportManager.PrintDataTableForA4(this.TzxDataGrid, titleHead, footer, "", false, true);
        }
    }
}
