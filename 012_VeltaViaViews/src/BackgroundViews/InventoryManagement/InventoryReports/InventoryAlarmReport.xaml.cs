/*
 * Builds an inventory warning report in a WPF window. For each inventory-managed goods item that
 * matches the search text and the selected goods type, it works out system stock for the chosen
 * warehouse or for all warehouses and compares it with the item's upper and lower limits. On load,
 * the warehouse, goods type, goods and inventory record lists are fetched once; a background task
 * then fetches a per-goods amount dictionary and queues the report build. Every refresh goes
 * through RefreshReportData, which posts InitializeReportData to the dispatcher so it can read the
 * controls and fill the bound ReportsDatas on the UI thread; CalculateTotalNum then sums stock
 * into TotalNumber.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using FenteTia.Template;
using CalneZa;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.InventoryManagement;
using ElmeVia.Models.Model;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.InventoryOperation;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement.InventoryReports
{
    /// <summary>
    /// 库存预警报表
    /// </summary>
    public partial class InventoryAlarmReport : WindowBase
    {


        /// <summary>
        /// Backing fields for the bound properties below; each setter stores the value and raises
        /// OnPropertyChanged with its property name so the XAML bindings refresh.
        /// </summary>
        private ObservableCollection<inv_warehouse_info> _warehouseDatas;
        private inv_warehouse_info _selectWarehouseItem;
        private List<base_goods_type> _GoodTypeList;
        private base_goods_type _GoodTypeModel;
        /// <summary>
        /// 商品单位数据
        /// </summary>
        public List<base_goods_type> GoodTypeList
        {
            get => _GoodTypeList;
            set { _GoodTypeList = value; OnPropertyChanged("GoodTypeList"); }
        }
        /// <summary>
        /// 选择的商品单位类型
        /// </summary>
        public base_goods_type GoodTypeModel
        {
            get => _GoodTypeModel;
            set
            {
                _GoodTypeModel = value;
                OnPropertyChanged("GoodTypeModel");
            }
        }


        /// <summary>
        /// 仓库列表
        /// </summary>
        public ObservableCollection<inv_warehouse_info> WarehouseDatas
        {
            get => _warehouseDatas;
            set { _warehouseDatas = value; OnPropertyChanged("WarehouseDatas"); }
        }

        /// <summary>
        /// 选择的仓库
        /// </summary>
        public inv_warehouse_info SelectWarehouseItem
        {
            get => _selectWarehouseItem;
            set { _selectWarehouseItem = value; OnPropertyChanged("SelectWarehouseItem"); }
        }

        /// <summary>
        /// Rows shown in the report grid; InitializeReportData replaces this with a new collection
        /// at the start of every build, so bindings see the new reference before rows are added.
        /// </summary>
        private ObservableCollection<InventoryReportModel> _reportsDatas;
        public ObservableCollection<InventoryReportModel> ReportsDatas
        {
            get => _reportsDatas;
            set { _reportsDatas = value; OnPropertyChanged("ReportsDatas"); }
        }

        /// <summary>
        /// Sum of SysNumber over all report rows, kept by CalculateTotalNum after each build.
        /// </summary>
        private decimal _totalNumber;
        public decimal TotalNumber
        {
            get { return _totalNumber; }
            set { _totalNumber = value; OnPropertyChanged("TotalNumber"); }
        }

        /// <summary>
        /// Creates the report collection, goods lists, record list and amount dictionary before
        /// InitializeComponent, so a refresh that runs before or without a successful
        /// GetInitialData finds empty collections rather than null ones.
        /// </summary>
        public InventoryAlarmReport()
        {
            _reportsDatas = new ObservableCollection<InventoryReportModel>();
            _GoodTypeList = new List<base_goods_type>();
            GoodsDatas = new List<base_goods_info>();
            GoodsSaleAmountDicData = new Dictionary<int, decimal>();
            InvRecordsDatas = new List<inv_warehouse_num_records>();
            _exportItems = new List<InventoryReportModel>();
            InitializeComponent();
        }


        /// <summary>
        /// 关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancle_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InventoryAlarmReport_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Defaults the range to the last seven days; these values include the current time of
            // day, not midnight.
            dateStart.SelectedDate = DateTime.Now.AddDays(-7);
            dateEnd.SelectedDate = DateTime.Now;
            GetInitialData();
            // The amount dictionary is fetched from a fixed start up to the end of the selected
            // end date, and only once here; later changes to the date pickers do not refetch it.
            DateTime startTime = Convert.ToDateTime("2000-01-01 00:00:00");
            // Adding one day and subtracting one second makes the range end one second before the
            // next day's start; for a date-only value this is 23:59:59 of that day.
            DateTime endTime = dateEnd.SelectedDate.Value.AddDays(1).AddSeconds(-1);
            // GetTotalGoodsDicData runs off the UI thread, and the report build is only queued
            // after its result is assigned, so the first report already uses the fetched amounts.
            Task.Factory.StartNew(() =>
            {
                GoodsSaleAmountDicData = InventoryHelper.GetTotalGoodsDicData(startTime, endTime);
                RefreshReportData();
            });
        }

        /// <summary>
        /// 查询按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExSearch_OnClick(object sender, RoutedEventArgs e)
        {
            // The task only posts the build back to the dispatcher; a search made before the load
            // task finishes still uses the empty dictionary from the constructor.
            Task.Factory.StartNew(() =>
            {
                RefreshReportData();
            });
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExport_OnClick(object sender, RoutedEventArgs e)
        {
            // Exports the data grid as currently displayed, then writes a system log entry that
            // includes the current user's name.
            ExportDataHelper.ExportDataGridSaveAs(true, zenrarenDataGrid);
            SystemLogger.InsertLoggerToSystem("库存预警报表：导出表格到excel文件",
                PublicVariables.CurrentUser.v_name + "在进行导出Excel文件");
        }

        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnTextSearch_OnOnSearch(object sender, FenteTia.Controls.TextBoxs.SearchEventArgs e)
        {
            Task.Factory.StartNew(() =>
            {
                RefreshReportData();
            });
        }

        /// <summary>
        /// 打印报表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPrint_OnClick(object sender, RoutedEventArgs e)
        {
            string title = this.Title;
            // Printing is refused with a warning when there are no rows.
            if (ReportsDatas == null || ReportsDatas.Count == 0)
            {
                MessageBoxHelper.Warning("暂无报表数据可打印！", "提示");
                return;
            }
            else
            {
                string dateRange = "";
                // The date range caption is printed only when both pickers hold a value; otherwise
                // it stays an empty string.
                if (dateStart.SelectedDate.HasValue && dateEnd.SelectedDate.HasValue)
                {
                    dateRange = "起始时间：" + dateStart.SelectedDate.Value.ToString("yyyy-MM-dd");
                    dateRange = dateRange + " 结束时间：" + dateEnd.SelectedDate.Value.ToString("yyyy-MM-dd");
                }
                PrintReportManager.PrintDataTableForA4(zenrarenDataGrid, title, dateRange, "", false, true);
            }
        }


        /// <summary>
        /// 初始化数据
        /// </summary>
        private void GetInitialData()
        {
            try
            {
                // All reference data is loaded once per window; search and refresh reuse these
                // in-memory lists, so changes made elsewhere show only after the window is
                // reopened.
                List<inv_warehouse_info> warehouseDatas = InventoryManager.Instance.GetWarehouseModelList();
                WarehouseDatas = new ObservableCollection<inv_warehouse_info>(warehouseDatas);
                // Defaults to the first warehouse; with no warehouses this is null, and the report
                // build then fails at the warehouse check, is logged and leaves an empty report.
                SelectWarehouseItem = WarehouseDatas.FirstOrDefault();
                GoodTypeList = GoodsManagement.Instance.GetTypeModelList(1);
                // The first goods type becomes the default filter only when the list has entries;
                // otherwise GoodTypeModel stays null and no type filter applies.
                if (GoodTypeList != null && GoodTypeList.Count > 0)
                {
                    GoodTypeModel = GoodTypeList.FirstOrDefault();
                }
                InvRecordsDatas = InventoryManager.Instance.GetInvRecordsModelList();
                GoodsDatas = GoodsManagement.Instance.GetGoodsModelList();
                if (GoodsDatas != null && GoodsDatas.Count > 0)
                {
                    // Keeps only goods whose i_manage_inv is 1, so the report lists only
                    // inventory-managed items.
                    GoodsDatas = GoodsDatas.Where(w => w.i_manage_inv == 1).ToList();
                }
                
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when present; any failure here is
                // logged and leaves the remaining lists as they were.
                string error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(GetType(), "商品库存：数据初始化异常。原因：" + error, ex);
            }
        }

        /// <summary>
        /// 在界面线程刷新报表数据
        /// </summary>
        private void RefreshReportData()
        {
            // Background priority lets pending UI work run first, and the posted build runs on the
            // UI thread because it reads pickers and the search box and changes bound collections.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(InitializeReportData));
        }

        /// <summary>
        /// 统计商品在仓库中指定类型记录的变动数量
        /// </summary>
        /// <param name="records"></param>
        /// <param name="warehousePk">仓库ID，0表示全部仓库</param>
        /// <param name="recordsType">记录类型</param>
        /// <param name="goodsPk">商品ID</param>
        /// <returns></returns>
        private decimal GetRecordsChangeNumber(List<inv_warehouse_num_records> records, int warehousePk, EInvRecordsType recordsType, int goodsPk)
        {
            decimal num = 0;
            int type = (int)recordsType;
            List<inv_warehouse_num_records> list = new List<inv_warehouse_num_records>();
            // A warehouse key of 0 matches records of every warehouse; any other value restricts
            // the sum to that warehouse, and the filter always runs over InvRecordsDatas.
            if (warehousePk == 0)
            {
                list = InvRecordsDatas.Where(w => w.i_type == type && w.i_goods == goodsPk).ToList();
            }
            else
            {
                list = InvRecordsDatas.Where(w => w.i_warehouse == warehousePk && w.i_type == type && w.i_goods == goodsPk).ToList();
            }
            // Adds up f_change_num of the matched records; for example, changes of 5 and -2 give
            // 3, and no matches give 0.
            list.ForEach(w => num += w.f_change_num.Value);
            return num;
        }




        #region 报表数据

        /// <summary>
        /// 查询商品数据量
        /// </summary>
        private Dictionary<int, decimal> GoodsSaleAmountDicData;

        /// <summary>
        /// 商品数据集合
        /// </summary>
        private List<base_goods_info> GoodsDatas;

        /// <summary>
        /// 仓库库存记录
        /// </summary>
        private List<inv_warehouse_num_records> InvRecordsDatas;

        /// <summary>
        /// 生成导出数据
        /// </summary>
        private List<InventoryReportModel> _exportItems;


        /// <summary>
        /// 报表数据
        /// </summary>
        void InitializeReportData()
        {
            try
            {
                ReportsDatas = new ObservableCollection<InventoryReportModel>(); 
                DateTime startTime = dateStart.SelectedDate.Value;
                // Same end-of-day rule as on load: one day added, then one second removed.
                DateTime endTime = dateEnd.SelectedDate.Value.AddDays(1).AddSeconds(-1);
                List<inv_warehouse_num_records> nDates = InvRecordsDatas.Where(w => w.t_mark >= startTime && w.t_mark <= endTime).ToList();
                // Called before the per-goods GetGoodsSaleItem lookups in the loop, giving
                // InventoryHelper the selected range first.
                InventoryHelper.SetGoodsDicData(startTime, endTime);

                // Matches the search text against the name, and against barcode and short code
                // only when those are not null.
                string filterStr = btnTextSearch.Text;
                IEnumerable<base_goods_info> goodsModels =
                    GoodsDatas.Where(a => a.v_name.Contains(filterStr) || (a.v_barcode != null && a.v_barcode.Contains(filterStr)) || (a.v_short_code != null && a.v_short_code.Contains(filterStr)));
                // A goods type whose v_no is "0" turns type filtering off; any other selected type
                // keeps only goods with that type pk.
                if (GoodTypeModel != null && GoodTypeModel.v_no != "0")
                {
                    goodsModels = goodsModels.Where(goods => goods.i_type_pk == GoodTypeModel.pk).ToList();
                }
                // parentWarehousePk stays 0, meaning all warehouses, when the selected warehouse's
                // v_parent_no is "f0000"; otherwise it holds the selected warehouse pk and every
                // lookup is limited to it.
                int parentWarehousePk = 0;
                int isDefault = 0;
                if (SelectWarehouseItem.v_parent_no != "f0000")
                {
                    parentWarehousePk = SelectWarehouseItem.pk;
                }
                // isDefault is 1 only when i_default has the value 1; a null i_default counts as
                // 0.
                if (SelectWarehouseItem.i_default.HasValue)
                {
                    isDefault = SelectWarehouseItem.i_default.Value;//是否是默认仓库
                }
                foreach (var goodsItem in goodsModels)
                {
                    InventoryReportModel reportItem = new InventoryReportModel();
                    reportItem.Barcode = goodsItem.v_barcode;
                    reportItem.Name = goodsItem.v_name;
                    reportItem.UnitName = goodsItem.v_unit_name;
                    // Sale figures are filled only in the all-warehouses case or for the default
                    // warehouse; other warehouses leave these columns at the model's initial
                    // values.
                    if (parentWarehousePk == 0 || isDefault == 1)
                    {
                        bill_order_item saleItem = InventoryHelper.GetGoodsSaleItem(goodsItem.pk);
                        if (saleItem != null)
                        {
                            reportItem.SaleNumber = saleItem.f_amount.Value;//销售数量
                            reportItem.SalePrice = saleItem.f_price.Value;//销售单价
                            reportItem.SaleMoney = saleItem.f_total_money.Value;//销售金额
                        }
                    }
                    reportItem.GiveNumber = 0;//赠送数量
                    // Missing stock limits count as 0, so an item without limits is judged against
                    // 0 for both bounds.
                    reportItem.DownNumber = !goodsItem.f_inventory_downlimit.HasValue ? 0 : goodsItem.f_inventory_downlimit.Value;//库存下限
                    reportItem.UpNumber = !goodsItem.f_inventory_uplimit.HasValue ? 0 : goodsItem.f_inventory_uplimit.Value;//库存上限
                    List<inv_warehouse_num_records> gmlist = null;//要筛选的记录
                    int goodsId = goodsItem.pk;//商品ID
                    // Records are sorted by descending pk, so the record with the highest pk for a
                    // warehouse is treated as its current stock.
                    if (parentWarehousePk == 0)
                    {
                        gmlist = InvRecordsDatas.OrderByDescending(e => e.pk).Where(e => e.i_goods == goodsId).ToList();
                    }
                    else
                    {
                        gmlist = InvRecordsDatas.OrderByDescending(e => e.pk).Where(e => e.i_goods == goodsId && e.i_warehouse == parentWarehousePk).ToList();
                    }
                    if (gmlist != null && gmlist.Count > 0)
                    {
                        if (parentWarehousePk == 0)
                        {
                            // For all warehouses, the f_cost_num of each listed warehouse's
                            // highest-pk record is added; for example, latest values of 30 and 50
                            // give SysNumber 80.
                            foreach (inv_warehouse_info warehouseInfo in WarehouseDatas)
                            {
                                inv_warehouse_num_records gmModel = gmlist.Where(a => a.i_warehouse == warehouseInfo.pk).OrderByDescending(e => e.pk).FirstOrDefault();
                                if (gmModel == null) continue;
                                else
                                {
                                    if (gmModel.f_cost_num != null)
                                        reportItem.SysNumber = reportItem.SysNumber + gmModel.f_cost_num.Value;
                                }
                            }
                        }
                        else
                        {
                            // Here the records were already limited to parentWarehousePk, which
                            // equals the selected pk, so this takes that warehouse's highest-pk
                            // record.
                            inv_warehouse_num_records gmModel = gmlist.Where(e => e.i_warehouse == SelectWarehouseItem.pk)
                                .OrderByDescending(e => e.pk).FirstOrDefault();
                            if (gmModel != null)
                            {
                                if (gmModel.f_cost_num != null)
                                    reportItem.SysNumber = reportItem.SysNumber + gmModel.f_cost_num.Value;
                            }
                        }
                    }

                    decimal returnSaleNumber = 0;
                    // The dictionary amount is subtracted only for all warehouses or the default
                    // warehouse, and only when the goods pk is a key; otherwise 0 is subtracted.
                    if (isDefault == 1 || parentWarehousePk == 0)
                    {
                        if (GoodsSaleAmountDicData.ContainsKey(goodsItem.pk))
                        {
                            returnSaleNumber = GoodsSaleAmountDicData[goodsItem.pk];
                        }
                    }
                    // Every unit price column takes f_purchase_price, or 0 when it is null, and
                    // each money column is its number column times that price.
                    reportItem.InputPrice = goodsItem.f_purchase_price.HasValue ? goodsItem.f_purchase_price.Value : 0;//进货单价
                    reportItem.InputMoney = reportItem.InputNumber * reportItem.InputPrice;//进货金额
                    reportItem.SysPrice = goodsItem.f_purchase_price.HasValue ? goodsItem.f_purchase_price.Value : 0;//系统单价
                    // Continuing the example, SysNumber 80 with a dictionary amount of 5 becomes
                    // 75.
                    reportItem.SysNumber = reportItem.SysNumber - returnSaleNumber;//系统库存
                    reportItem.SysMoney = reportItem.SysNumber * reportItem.SysPrice;//系统金额
                    reportItem.ReturnPrice = goodsItem.f_purchase_price.HasValue ? goodsItem.f_purchase_price.Value : 0;//退货单价
                    reportItem.ReturnMoney = reportItem.ReturnNumber * reportItem.ReturnPrice;//退货金额
                    reportItem.UserPrice = goodsItem.f_purchase_price.HasValue ? goodsItem.f_purchase_price.Value : 0;//使用单价
                    reportItem.UserMoney = reportItem.UserNumber * reportItem.UserPrice;//使用金额

                    // With UpNumber 100 and DownNumber 10: stock 120 gives OverNumber 20, stock 4
                    // gives -6, and stock between the limits leaves OverNumber unchanged.
                    if (reportItem.SysNumber > reportItem.UpNumber)
                    {
                        reportItem.OverNumber = reportItem.SysNumber - reportItem.UpNumber;
                    }
                    else if (reportItem.SysNumber < reportItem.DownNumber)
                    {
                        reportItem.OverNumber = reportItem.SysNumber - reportItem.DownNumber;
                    }
                    // A negative OverNumber is shown in black; a zero or positive OverNumber is
                    // shown in red.
                    if (reportItem.OverNumber < 0)
                    {
                        Color fontColor1 = Colors.Black;
                        SolidColorBrush solidColorBrush1 = new SolidColorBrush(fontColor1);
                        reportItem.FontColorStr = solidColorBrush1;
                    }
                    else if(reportItem.OverNumber > 0)
                    {
                        Color fontColor = Colors.Red;
                        SolidColorBrush solidColorBrush = new SolidColorBrush(fontColor);
                        reportItem.FontColorStr = solidColorBrush;
                    }
                    else
                    {
                        Color fontColor = Colors.Red;
                        SolidColorBrush solidColorBrush = new SolidColorBrush(fontColor);
                        reportItem.FontColorStr = solidColorBrush;
                    }
                    ReportsDatas.Add(reportItem);
                }
                // The total is computed only after every row has been added; an exception inside
                // the loop skips it and keeps the rows built so far.
                CalculateTotalNum();
            }
            catch (Exception ex)
            {
                // Any failure in the build, including a null warehouse or empty date picker, is
                // logged here and does not reach the dispatcher.
                string error = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(GetType(), "库存预警报表：初始化数据异常，原因：" + error, ex);
            }
        }

        #endregion

        #region 计算金额/每页小计

        /// <summary>
        /// 合计记录数
        /// </summary>
        void CalculateTotalNum()
        {
            // Resetting to 0 first stops totals from accumulating across refreshes; each += goes
            // through the setter and raises a change notification.
            TotalNumber = 0;
            foreach (InventoryReportModel model in ReportsDatas)
            {
                TotalNumber += model.SysNumber;
            }
        }
        #endregion
    }
}
