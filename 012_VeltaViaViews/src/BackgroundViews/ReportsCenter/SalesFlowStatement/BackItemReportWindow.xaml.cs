/*
 * Lists returned dish items from bills with status 2 in a date range, optionally narrowed to one
 * bill number, and exports the grid to Excel. On load, the start and end pickers are set from
 * today and now through marketing-time rules, and then the query runs. Loading, the query button
 * and Enter in the filter box all go through SelectReportData. That method starts a task which
 * only posts the work back to the UI dispatcher, so the bound OrderItemList is cleared and
 * refilled on the UI thread. Each matching item becomes one BillDataItemModel row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Threading.Tasks;
using VeltaVia.ViewModel;
using QuaviNex.Log;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.MarketingTimeHelper;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using System.Windows.Threading;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement
{
    /// <summary>
    /// BackItemReportWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BackItemReportWindow : WindowBase
    {
        #region 变量
        /// <summary>
        /// 是否忙
        /// </summary>
        private Visibility _isBusyVisibility;

        /// <summary>
        /// 点菜信息
        /// </summary>
        private ObservableCollection<BillDataItemModel> _orderItemList;
        #endregion

        #region 属性
        /// <summary>
        /// 是否忙
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            // After every query this is set to Collapsed, and the change notification lets bound
            // elements react.
            set { _isBusyVisibility = value; OnPropertyChanged("IsBusyVisibility"); }

        }

        public ObservableCollection<BillDataItemModel> OrderItemList
        {
            get { return _orderItemList; }
            set { _orderItemList = value; OnPropertyChanged(); }
        }

        #endregion

        #region 构造函数
        public BackItemReportWindow()
        {
            // The list is created before InitializeComponent, so it already exists when the XAML
            // loads, and the query always clears and adds to this same instance.
            this.OrderItemList = new ObservableCollection<BillDataItemModel>();
            InitializeComponent();
        }
        #endregion

        #region 事件

        /// <summary>
        /// 窗体加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackItemReportWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.dtpStartDate.SelectedDateTime = DateTime.Today;
            this.dtpEndDate.SelectedDateTime = DateTime.Now;
            // Today and Now are assigned first, then each is passed to
            // MarketingTime.GetMarketingTime, with true for the start and false for the end, and
            // the result replaces the picker value.
            this.dtpStartDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpStartDate.SelectedDateTime, true);
            this.dtpEndDate.SelectedDateTime = MarketingTime.GetMarketingTime(this.dtpEndDate.SelectedDateTime, false);
            // The handler ignores its arguments, so null is passed to run the first query at once.
            SelectReportData(null, null);
        }

        //导出excel文件
        void btnExport_Click(object sender, RoutedEventArgs e)
        {
            ExportDataHelper.ExportDataGridSaveAs(true, this.ZenrarenDataGrid, this.LoadingMask); //导出excel文件
            // The log entry is written after the export call returns and carries the current
            // user's name.
            SystemLogger
                .InsertLoggerToSystem("导出退菜报表数据", PublicVariables.CurrentUser.v_name + " 导出退菜报表数据");
        }


        /// <summary>
        /// 按Enter搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TbFilterText_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter starts a query; every other key is ignored.
            if (e.Key == Key.Return)
            {
                this.SelectReportData(null, null);
            }
        }


        /// <summary>
        /// 查询事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectReportData(object sender, RoutedEventArgs e)
        {
            // Returns at once; the task only hands the real work to the dispatcher.
            Task.Factory.StartNew(this.ProcessSelectOrder);
        }
        #endregion

        #region 方法
        private void ProcessSelectOrder()
        {
            // Pickers, the text box and the bound collection are UI objects, so the query body
            // runs on the UI thread at Background priority. IsBusyVisibility is collapsed
            // afterwards even on early return, because exceptions are caught inside.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                this.GetKTBillDetailList();
                IsBusyVisibility = Visibility.Collapsed;
            }));
        }


        /// <summary>
        /// 获取的退的餐
        /// </summary>
        private void GetKTBillDetailList()
        {
            try
            {
                // Clearing first means an invalid range or an empty result shows an empty grid
                // instead of old rows.
                OrderItemList.Clear();
                DateTime createStartDateTime = this.dtpStartDate.SelectedDateTime;
                DateTime createEndDateTime = this.dtpEndDate.SelectedDateTime;
                var billNo = this.ZenrarenTextBoxExBillNo.Text;
                // A start later than the end skips the query entirely.
                if (createStartDateTime > createEndDateTime)
                {
                    return;
                }
                var billItemList = BillsManager.Instance.GetKTTimeBillOrderDataModelList(createStartDateTime, createEndDateTime);
                //已结账的账单
                billItemList = billItemList.Where(e => e.i_status == 2).ToList();
                if (billItemList == null || billItemList.Count == 0)
                {
                    return;
                }
                foreach (var bill in billItemList)
                {
                    try
                    {
                        // An empty bill number keeps every bill; otherwise v_no must match
                        // exactly, so "A001" does not match "A001 ".
                        if (!string.IsNullOrEmpty(billNo) && bill.v_no != billNo) { continue; }
                        this.GetKTBillItemList(bill);
                    }
                    catch (Exception e)
                    {
                        // The inner exception's message is preferred when one exists. Because each
                        // bill has its own try, one failing bill is logged and the rest still
                        // load.
                        string msg = e.InnerException == null ? e.Message : e.InnerException.Message;
                        LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "决算报表-退菜报表错误:" + msg, e);
                    }
                }
            }
            catch (Exception e)
            {
                string msg = e.InnerException == null ? e.Message : e.InnerException.Message;
                LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "决算报表-退菜报表错误:" + msg, e);
            }
        }


        /// <summary>
        /// 获取的退的账单详情
        /// </summary>
        private void GetKTBillItemList(bill_order_data KTbill)
        {
            // Items are fetched per bill by its number, and only those with i_status 1 are kept.
            List<bill_order_item> KTBillItemlist = BillsManager.Instance.GetBillOrderItemModelList(KTbill.v_no);
            KTBillItemlist = KTBillItemlist.Where(e => e.i_status == 1).ToList();
            if (KTBillItemlist == null || KTBillItemlist.Count == 0)
            {
                return;
            }
            foreach (var ktBillItem in KTBillItemlist)
            {
                BillDataItemModel BillitemModel = new BillDataItemModel();
                BillitemModel.ItemModel = ktBillItem;
                // For list type 2, the bill number on the row's item is blanked, so that row shows
                // no bill number.
                if (ktBillItem.i_item_list_type == 2)
                {
                    BillitemModel.ItemModel.v_bill_no = "";
                }
                // The list holds only status 1 items, so every row gets this mark.
                if (ktBillItem.i_status == 1)
                {
                    BillitemModel.Starts = "退";
                }
                this.OrderItemList.Add(BillitemModel);
            }
        }
        #endregion
    }

    /// <summary>
    /// A grid row that pairs one bill item with a text mark, raising change notifications when
    /// either is replaced.
    /// </summary>
    public class BillDataItemModel : ViewModelBase
    {
        #region 变量
        /// <summary>
        /// 账单信息
        /// </summary>
        private bill_order_item _item;
        /// <summary>
        /// 退菜标识
        /// </summary>
        private string _starts;
        #endregion

        #region 属性
        /// <summary>
        /// 账单信息
        /// </summary>
        public bill_order_item ItemModel
        {
            get{ return _item; }
            set { _item = value; OnPropertyChanged("ItemModel"); }
        }
        /// <summary>
        /// 退菜标识
        /// </summary>
        public string Starts
        {
            get { return _starts; }
            set { _starts = value; OnPropertyChanged("Starts"); }
        }
        #endregion
        public BillDataItemModel()
        {
            // A default item keeps ItemModel non-null; rows built by the query replace it.
            this.ItemModel = new bill_order_item();
        }

    }
}
