/*
 * Builds a stock report that lists, for each inventory-managed product matching the search text
 * and type filter, its movement counts, stock figures and money values for one chosen warehouse or
 * for all warehouses. Window_Loaded fills the pickers and cached lists through initData. A
 * background task then loads a per-product subtraction dictionary and queues refreshGoodsNumber on
 * the UI dispatcher, and the search box and search button queue the same refresh.
 * refreshGoodsNumber rebuilds ReportsDatas from the cached record and product lists, uses
 * GetRecordsNumber for per-type movement sums, and ends with ComputeTotal. Export, print and close
 * act on the grid bound to ReportsDatas.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using GarviTro;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.InventoryManagement;
using VeltaVia.Modules.StaticVariables;
using System.Collections.ObjectModel;
using FenteTia.Controls.DataGrids;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.InventoryOperation;
using FenteTia.Controls.TextBoxs;
using FenteTia.Controls.Buttons;
using FenteTia.Template;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using FenteTia.Controls;
using ElmeVia.Models.Model;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using QuaviNex.Log;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement.InventoryReports
{
    /// <summary>
    /// GoodsInventoryReport.xaml 的交互逻辑
    /// </summary>
    public partial class GoodsInventoryReport : WindowBase
    {
        #region 属性和字段

        /// <summary>
        /// Backing field for the busy indicator. Callers set it Visible before queuing a refresh,
        /// and refreshGoodsNumber sets it Collapsed on every exit path, including after a logged
        /// exception.
        /// </summary>
        private Visibility _isBusyVisibility;

        /// <summary>
        /// 加载进度条显示
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return this._isBusyVisibility; }

            set
            {
                this._isBusyVisibility = value;
                // The event name must match the property name exactly or bound controls will not
                // update; the same holds for every setter below.
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// Filled by initData. refreshGoodsNumber returns an empty report when this is null or
        /// empty, and in all-warehouse mode walks every entry to sum stock per warehouse.
        /// </summary>
        private ObservableCollection<inv_warehouse_info> _warehouseDatas;
        /// <summary>
        /// 仓库数据集合
        /// </summary>
        public ObservableCollection<inv_warehouse_info> WarehouseDatas
        {
            get { return _warehouseDatas; }
            set
            {
                _warehouseDatas = value;
                OnPropertyChanged("WarehouseDatas");
            }
        }

        /// <summary>
        /// The selected warehouse sets the report scope. An item whose v_parent_no is "NA" means
        /// all warehouses (id 0), and any other item limits records to its pk. An i_default of 1
        /// turns on sales figures and the dictionary subtraction.
        /// </summary>
        private inv_warehouse_info _selectWarehouseItem;

        public inv_warehouse_info SelectWarehouseItem
        {
            get { return _selectWarehouseItem; }
            set
            {
                _selectWarehouseItem = value;
                OnPropertyChanged("SelectWarehouseItem");
            }
        }

        /// <summary>
        /// Replaced with a fresh collection at the start of each refresh, so the grid is rebound
        /// through the setter; rows are then appended one at a time.
        /// </summary>
        private ObservableCollection<InventoryReportModel> _reportsDatas = new ObservableCollection<InventoryReportModel>();

        /// <summary>
        /// 出入库记录数据
        /// </summary>
        public ObservableCollection<InventoryReportModel> ReportsDatas
        {
            get { return _reportsDatas; }
            set
            {
                _reportsDatas = value;
                OnPropertyChanged("ReportsDatas");
            }
        }


        /// <summary>
        /// Sum of SysNumber over all rows, written by ComputeTotal after a successful refresh.
        /// </summary>
        private decimal _totalnumber;

        public decimal TotalNumber
        {
            get { return _totalnumber; }
            set
            {
                _totalnumber = value;
                OnPropertyChanged("TotalNumber");
            }
        }
        /// <summary>
        /// 商品类型
        /// </summary>
        private List<base_goods_type> _goodTypeList = new List<base_goods_type>();
        /// <summary>
        /// Loaded by initData, which also makes the first entry the default selection.
        /// </summary>
        public List<base_goods_type> GoodTypeList
        {
            get
            {
                return this._goodTypeList;
            }

            set
            {
                this._goodTypeList = value;
                this.OnPropertyChanged("GoodTypeList");
            }
        }

        /// <summary>
        /// 选择的商品类型
        /// </summary>
        private base_goods_type _goodTypeModel;
        /// <summary>
        /// An entry whose v_no is "NA" leaves products unfiltered by type. Any other entry keeps
        /// only products whose i_type_pk equals its pk.
        /// </summary>
        public base_goods_type GoodTypeModel
        {
            get
            {
                return this._goodTypeModel;
            }

            set
            {
                this._goodTypeModel = value;
                this.OnPropertyChanged("GoodTypeModel");
            }
        }


        #endregion
        #region 私有变量



        /// <summary>
        /// Products whose i_manage_inv is 1, cached by initData. Each refresh searches this list
        /// instead of querying again.
        /// </summary>
        private List<base_goods_info> _benGoodsInfoList = new List<base_goods_info>();

        /// <summary>
        /// Maps a product pk to an amount subtracted from SysNumber when reporting all warehouses
        /// or a default warehouse. It is filled once in Window_Loaded for the range ending on the
        /// end date picked at load time, so later searches with another end date reuse those
        /// values. A product with no key subtracts nothing.
        /// </summary>
        private Dictionary<int, decimal> _benAmountOutRecords = new Dictionary<int, decimal>();

        /// <summary>
        /// 出入库记录
        /// </summary>
        private List<inv_warehouse_num_records> _benInvRecordsList = new List<inv_warehouse_num_records>();
        /// <summary>
        /// Second copy of the record list, loaded by the same call. refreshGoodsNumber filters it
        /// by date for movement sums and reads the newest record per warehouse from it for stock
        /// levels; the first list only decides whether a product has records and sets the start
        /// picker.
        /// </summary>
        private List<inv_warehouse_num_records> _benAllGoodsInvRecordsList = new List<inv_warehouse_num_records>();

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public GoodsInventoryReport()
        {
            InitializeComponent();
        }

        #endregion

        #region 初始化数据

        /// <summary>
        /// 初始化信息
        /// </summary>
        private void initData()
        {
            // Any failure stops loading at that step and is only logged; lists not yet loaded keep
            // their initial values.
            try
            {
                var lst =
                    InventoryManager.Instance.GetWarehouseModelList();

                WarehouseDatas = new ObservableCollection<inv_warehouse_info>(lst);
                if (WarehouseDatas != null && WarehouseDatas.Count > 0)
                {
                    SelectWarehouseItem = WarehouseDatas.FirstOrDefault();
                }
                //初始化商品类型
                GoodTypeList = GoodsManagement.Instance.GetTypeModelList(1);
                if (GoodTypeList != null && GoodTypeList.Count > 0)
                {
                    GoodTypeModel = GoodTypeList.FirstOrDefault();
                }

                _benInvRecordsList = InventoryManager.Instance.GetInvRecordsModelList();
                _benAllGoodsInvRecordsList = InventoryManager.Instance.GetInvRecordsModelList();

                //商品
                _benGoodsInfoList = GoodsManagement.Instance.GetGoodsModelList();
                if (_benGoodsInfoList != null && _benGoodsInfoList.Count > 0)
                {
                    // GetValueOrDefault turns a null flag into 0, so products without the flag are
                    // dropped along with those holding any value other than 1.
                    _benGoodsInfoList = _benGoodsInfoList.Where(e => e.i_manage_inv.GetValueOrDefault() == 1).ToList();
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one, otherwise the outer
                // message; the full exception is passed along as well.
                var str = ex.InnerException == null ? ex.Message : ex.InnerException.Message;

                LogHelper.WriteErrorLog(this.GetType(), "刷新基本信息出现异常:" + str, ex);
            }
        }

        /// <summary>
        /// 刷新所有商品库存
        /// </summary>
        private void refreshGoodsNumberAsync()
        {
            // Posts refreshGoodsNumber to the UI dispatcher at Background priority. Callers start
            // this from a thread-pool task, but the report is still built on the UI thread, where
            // bound properties and the collection may be changed, after pending input and
            // rendering work.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                new Action(refreshGoodsNumber));
        }
        #endregion

        #region 获取记录数
        /// <summary>
        /// 获取出入库记录数
        /// </summary>
        /// <param name="records"></param>
        /// <param name="wareHouseId"></param>
        /// <param name="type"></param>
        /// <param name="goodsId"></param>
        /// <returns></returns>
        private decimal GetRecordsNumber(List<inv_warehouse_num_records> records, int wareHouseId, EInvRecordsType type, int goodsId)
        {
            // Anonymous objects are immutable, so each matching record replaces this one with a
            // copy whose num has grown. type and goods are carried along unchanged for the filter.
            var sum = new
            {
                type = (int)type,
                goods = goodsId,
                num = 0.00m
            };

            // Matching runs over the records argument, which the caller limits to the end date.
            List<inv_warehouse_num_records> temp = new List<inv_warehouse_num_records>();
            // Warehouse id 0 matches every warehouse, so only type and product are compared. In
            // all-warehouse mode refreshGoodsNumber still calls this once per warehouse with real
            // pks.
            if (wareHouseId == 0)
            {
                temp = records.Where(s => s.i_type == sum.type && s.i_goods == sum.goods).ToList();
            }
            else
            {
                temp = records.Where(s => s.i_warehouse == wareHouseId && s.i_type == sum.type && s.i_goods == sum.goods).ToList();
            }

            if (temp == null)
            {
                return 0;
            }
            // Example: three matching records with f_change_num 5, 3 and -2 give 0 + 5 + 3 - 2 =
            // 6; no matches give 0.
            temp.ForEach(s => { sum = new { type = sum.type, goods = sum.goods, num = sum.num + s.f_change_num.Value }; });
            return sum.num;
        }
        #endregion

        #region 查询

        private void btnSearch_OnSearch(object sender, SearchEventArgs e)
        {
            // Shows the busy indicator before queuing; the refresh hides it when done.
            IsBusyVisibility = Visibility.Visible;
            // StartNew only moves to a pool thread to call BeginInvoke, so this handler returns at
            // once and the real work runs later on the UI thread.
            Task.Factory.StartNew(refreshGoodsNumberAsync); //开启任务，开始加载页面的数据   
        }

        /// <summary>
        /// 查询按钮点击时执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExSearch_Click(object sender, RoutedEventArgs e)
        {
            // Same sequence as the search-box handler; both routes share one refresh and one busy
            // indicator.
            IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(refreshGoodsNumberAsync);
        }

        /// <summary>
        /// 刷新所有商品库存
        /// </summary>
        private void refreshGoodsNumber()
        {
            try
            {
                DateTime startTime;
                DateTime endTime;

                // The collection is replaced first, so an early return below leaves an empty grid
                // rather than the previous rows.
                ReportsDatas = new ObservableCollection<InventoryReportModel>(); //清空数据

                if (WarehouseDatas == null || WarehouseDatas.Count == 0)
                {
                    IsBusyVisibility = Visibility.Collapsed;
                    return;
                }

                // Requires some warehouse with i_default equal to 1; without one the report stays
                // empty.
                var lstAccountGoods = WarehouseDatas.FirstOrDefault(s => s.i_default == 1);
                if (lstAccountGoods == null)
                {
                    IsBusyVisibility = Visibility.Collapsed;
                    return;
                }

                // The start is fixed, so every record up to the end of the chosen day counts, and
                // the start picker only feeds the print header. A picked day at midnight becomes
                // 23:59:59 of that day through AddDays(1).AddSeconds(-1), which keeps the whole
                // day's records.
                startTime = Convert.ToDateTime("1979-1-1");
                endTime = dateEnd.SelectedDate.Value.AddDays(1).AddSeconds(-1);

                //出入库记录
                var invRecords = _benInvRecordsList.Where(s => s.t_mark >= startTime && s.t_mark <= endTime)
                    .ToList();
                //所有商品
                invRecords =
                    _benAllGoodsInvRecordsList.Where(s => s.t_mark >= startTime && s.t_mark <= endTime).ToList();

                // Called with the same range before any row is built and before GetGoodsSaleItem
                // is read inside the loop.
                InventoryHelper.SetGoodsDicData(startTime, endTime);

                // Matching is an ordinal, case-sensitive substring test against the name, barcode
                // or short code.
                string strGoodsSearch = btnSearch.Text;

                // Contains throws on a null name, so one such product aborts the whole refresh
                // through the catch.
                var goodsList =
                    _benGoodsInfoList.Where(
                        s =>
                            s.v_name.Contains(strGoodsSearch) || (s.v_barcode != null && s.v_barcode.Contains(strGoodsSearch))
                            || (s.v_short_code != null && s.v_short_code.Contains(strGoodsSearch)));

                // goodsList stays a deferred query unless the type filter turns it into a list.
                // Without a type filter, the search predicates run again each time it is
                // enumerated below.
                if (GoodTypeModel != null)
                {
                    if (GoodTypeModel.v_no != "NA")
                    {
                        goodsList =
                            goodsList.Where(e => e.i_type_pk == GoodTypeModel.pk).ToList();
                    }
                }
                //仓库
                int iWareHouseId = 0;
                int iDefaultWarehouse = 0;
                // A v_parent_no of "NA" marks the all-warehouses choice and keeps iWareHouseId at
                // 0; a null i_default leaves iDefaultWarehouse at 0.
                if (SelectWarehouseItem.v_parent_no != "NA")
                {
                    iWareHouseId = SelectWarehouseItem.pk;
                }
                if (SelectWarehouseItem.i_default != null)
                {
                    iDefaultWarehouse = SelectWarehouseItem.i_default.Value;
                }

                // Collects the matching pks so the BillsManager lookup runs once for the whole
                // list. Its result is a dictionary keyed by product pk.
                List<int> goodsIds = new List<int>();
                foreach (var goodinfo in goodsList)
                {
                    goodsIds.Add(goodinfo.pk);
                }
                //常规商品在库数量 
                var toRecive = BillsManager.Instance.GetNoCheckoutPrestoreItemList(goodsIds);

                //加载数据
                foreach (var g in goodsList)
                {
                    var reportModel = new InventoryReportModel();

                    reportModel.Barcode = g.v_barcode;
                    reportModel.Name = g.v_name;
                    reportModel.TypeName = g.v_type_name;
                    reportModel.UnitName = g.v_unit_name;

                    //当默认订货仓库不为空，库存不等于全部时没有销售单，为调拨等其他单据
                    if (iWareHouseId == 0 || iDefaultWarehouse == 1)
                    {
                        var saleItem = InventoryHelper.GetGoodsSaleItem(g.pk);
                        if (saleItem != null)
                        {
                            reportModel.SaleNumber = saleItem.f_amount.Value;
                            reportModel.SalePrice = saleItem.f_price.Value;
                            reportModel.SaleMoney = saleItem.f_total_money.Value;
                        }
                    }

                    List<inv_warehouse_num_records> objWarehouseRecords;
                    List<inv_warehouse_num_records> temp = null;
                    int pkGoodsInfo = 0;
                    pkGoodsInfo = g.pk;
                    // Both lists are sorted by pk descending, so the first record found per
                    // warehouse is the one with the highest pk. objWarehouseRecords only decides
                    // whether the product has any records in scope.
                    if (iWareHouseId != 0)
                    {
                        //选择的仓库不是全部，则存在调拨单
                        objWarehouseRecords = _benInvRecordsList.OrderByDescending(e => e.pk).Where(e => e.i_goods == g.pk && e.i_warehouse == iWareHouseId).ToList();
                        temp = _benAllGoodsInvRecordsList.OrderByDescending(e => e.pk).Where(s => s.i_goods == g.pk && s.i_warehouse == iWareHouseId).ToList();
                    }
                    else
                    {
                        objWarehouseRecords = _benInvRecordsList.OrderByDescending(e => e.pk).Where(e => e.i_goods == g.pk).ToList();
                        temp = _benAllGoodsInvRecordsList.OrderByDescending(e => e.pk).Where(s => s.i_goods == g.pk).ToList();
                    }

                    // A product with no records in scope skips this block, so its stock and
                    // movement counts keep the model's initial values and only the subtraction
                    // below can change SysNumber.
                    if (objWarehouseRecords != null && objWarehouseRecords.Count > 0)
                    {
                        if (iWareHouseId == 0)
                        {
                            if (temp == null)
                            {
                                temp = new List<inv_warehouse_num_records>();
                            }
                            // Each warehouse adds its newest record's f_cost_num to SysNumber plus
                            // its own movement sums; warehouses with no record for this product
                            // add nothing. Example: newest records of 40 and 60 in two warehouses
                            // give SysNumber 100 before the subtraction.
                            foreach (var objWarehouse in WarehouseDatas)
                            {
                                // temp is not limited by date, so stock comes from the newest
                                // record overall, while the movement sums stop at the end date.
                                var objWareTemp = temp.Where(e => e.i_warehouse == objWarehouse.pk).FirstOrDefault();
                                if (objWareTemp == null)
                                {
                                    continue;
                                }
                                if (objWareTemp.f_cost_num != null)
                                {
                                    reportModel.SysNumber += objWareTemp.f_cost_num.Value;
                                }

                                reportModel.InputNumber += GetRecordsNumber(invRecords, objWarehouse.pk, EInvRecordsType.InputType, pkGoodsInfo);
                                reportModel.ReturnNumber += GetRecordsNumber(invRecords, objWarehouse.pk, EInvRecordsType.ReturnType, pkGoodsInfo);
                                reportModel.UserNumber += GetRecordsNumber(invRecords, objWarehouse.pk, EInvRecordsType.UseType, pkGoodsInfo);
                                reportModel.GiveNumber += GetRecordsNumber(invRecords, objWarehouse.pk, EInvRecordsType.GiveType, pkGoodsInfo);
                                reportModel.DamagedNumber += GetRecordsNumber(invRecords, objWarehouse.pk, EInvRecordsType.DamagedType, pkGoodsInfo);
                            }
                        }
                        else
                        {
                            //因为同一仓库的库存信息是唯一的
                            var objWareTemp = (from t in temp
                                               where t.i_warehouse == iWareHouseId && t.i_goods == pkGoodsInfo
                                               orderby t.pk descending
                                               select t).FirstOrDefault();
                            // temp is already limited to this warehouse and product and ordered
                            // newest first, so the query takes its first entry.
                            if (objWareTemp != null)
                            {
                                if (objWareTemp.f_cost_num != null)
                                {
                                    reportModel.SysNumber += objWareTemp.f_cost_num.Value;
                                }

                                reportModel.InputNumber += GetRecordsNumber(invRecords, iWareHouseId, EInvRecordsType.InputType, pkGoodsInfo);
                                reportModel.ReturnNumber += GetRecordsNumber(invRecords, iWareHouseId, EInvRecordsType.ReturnType, pkGoodsInfo);
                                reportModel.UserNumber += GetRecordsNumber(invRecords, iWareHouseId, EInvRecordsType.UseType, pkGoodsInfo);
                                reportModel.GiveNumber += GetRecordsNumber(invRecords, iWareHouseId, EInvRecordsType.GiveType, pkGoodsInfo);
                                reportModel.DamagedNumber += GetRecordsNumber(invRecords, iWareHouseId, EInvRecordsType.DamagedType, pkGoodsInfo);
                            }
                        }
                    }

                    //库存均价
                    decimal cost = 0;
                    // Example: a newest stock figure of 100 and a dictionary value of 12 give
                    // SysNumber 88, and at a purchase price of 5, SysMoney 440.
                    if (iDefaultWarehouse == 1 || iWareHouseId == 0)
                    {
                        if (_benAmountOutRecords.ContainsKey(g.pk))
                        {
                            cost = _benAmountOutRecords[g.pk];
                        }
                    }
                    // The input, stock, return, use and damaged prices all take the product's
                    // purchase price, with null treated as 0, so each of those money columns is
                    // its count times that price.
                    reportModel.InputPrice = g.f_purchase_price != null ? g.f_purchase_price.Value : 0;
                    reportModel.InputMoney = reportModel.InputNumber * reportModel.InputPrice;

                    reportModel.SysPrice = g.f_purchase_price != null ? g.f_purchase_price.Value : 0;
                    reportModel.SysNumber = reportModel.SysNumber - cost;
                    // SysMoney is computed after the subtraction, so it prices the shown stock.
                    reportModel.SysMoney = reportModel.SysNumber * reportModel.SysPrice;

                    reportModel.ReturnPrice = g.f_purchase_price != null ? g.f_purchase_price.Value : 0;
                    reportModel.ReturnMoney = reportModel.ReturnNumber * reportModel.ReturnPrice;

                    reportModel.UserPrice = g.f_purchase_price != null ? g.f_purchase_price.Value : 0;
                    reportModel.UserMoney = reportModel.UserNumber * reportModel.UserPrice;

                    if (reportModel.GiveNumber == 0)
                    {
                        reportModel.GivePrice = 0;
                        reportModel.GiveMoney = 0;
                    }

                    reportModel.DamagedPrice = g.f_purchase_price != null ? g.f_purchase_price.Value : 0;
                    reportModel.DamagedMoney = reportModel.DamagedNumber * reportModel.DamagedPrice;

                    //在库数量
                    if (toRecive.ContainsKey(g.pk))
                    {
                        reportModel.PlaceAccount = toRecive[g.pk];
                    }

                    reportModel.RealTimeAccount = reportModel.SysNumber - reportModel.PlaceAccount;
                    // Rows go into the collection the grid is already bound to. This runs on the
                    // UI thread through the dispatcher, so each Add reaches the grid.
                    ReportsDatas.Add(reportModel);
                }

                // Runs only after every row is added. An exception skips it and leaves TotalNumber
                // from the previous refresh.
                ComputeTotal();
            }
            catch (Exception ex)
            {
                var str = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "刷新进销存报表出现异常:" + str, ex);
            }
            // Reached both after success and after a logged exception.
            IsBusyVisibility = Visibility.Collapsed;
        }

        #endregion

        #region 导出

        /// <summary>
        /// 导出点击时执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid's rows, then writes a system log entry that includes the current
            // user's name.
            ExportDataHelper.ExportDataGridSaveAs(true, zenrarenDataGrid, null);
            SystemLogger.InsertLoggerToSystem("商品进销存报表导出", PublicVariables.CurrentUser.v_name + "导出商品进销存报表", 0);
        }

        #endregion

        #region 取消

        /// <summary>
        /// 取消点击时执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        #region 窗体加载
        /// <summary>
        /// 窗体加载时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Set before initData and before endTime is captured, because both the dictionary load
            // and every refresh read this picker.
            dateEnd.SelectedDate = DateTime.Now;
            initData();
            // With no records the start picker shows seven days back; otherwise it shows the
            // earliest record's t_mark. This changes only the print header text.
            if (_benInvRecordsList == null || _benInvRecordsList.Count == 0)
            {
                dateStart.SelectedDate = DateTime.Now.AddDays(-7);
            }
            else
            {
                var itemMin = _benInvRecordsList.OrderBy(s => s.t_mark).FirstOrDefault();
                dateStart.SelectedDate = itemMin.t_mark;
            }

            // Same range rule as refreshGoodsNumber: a fixed start and an end at the last second
            // of the picked day.
            var beginTime = Convert.ToDateTime("1979-1-1");
            var endTime = dateEnd.SelectedDate.Value.AddDays(1).AddSeconds(-1);

            IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(() =>
            {
                // Loaded on a pool thread before the refresh is queued, so the first report
                // already uses the subtraction values. A search queued before this finishes reads
                // the empty initial dictionary.
                _benAmountOutRecords = InventoryHelper.GetTotalGoodsDicData(beginTime, endTime);

                refreshGoodsNumberAsync();
            });
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string strTitle = this.Title;
            // Printing is refused with a message when the report has no rows.
            if (ReportsDatas == null || ReportsDatas.Count == 0)
            {
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("打印数据为空");
                return;
            }
            else
            {
                string strSpace = "";
                // The subtitle shows both picked dates only when both pickers have a value;
                // otherwise it stays blank.
                if (dateStart.SelectedDate != null && dateEnd.SelectedDate != null)
                {
                    strSpace = "从" + dateStart.SelectedDate.Value.ToString("yyyy-MM-dd");
                    strSpace = strSpace + "到" + dateEnd.SelectedDate.Value.ToString("yyyy-MM-dd");
                }
                PrintReportManager.PrintDataTableForA4(this.zenrarenDataGrid, strTitle, strSpace, "", false, true);
            }
        }
        #endregion

        #region 计算汇总显示
        /// <summary>
        /// 汇总
        /// </summary>
        private void ComputeTotal()
        {
            // Resets the total, then adds each row's SysNumber. Those values already include the
            // dictionary subtraction, so the total matches the stock column on screen.
            TotalNumber = 0;
            foreach (var model in ReportsDatas)
            {
                TotalNumber = TotalNumber + model.SysNumber;
            }
        }
        #endregion
    }
}
