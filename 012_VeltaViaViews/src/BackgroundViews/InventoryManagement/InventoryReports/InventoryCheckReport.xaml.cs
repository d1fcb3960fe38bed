/*
 * A stock-check report window. When it opens, it sets a seven-day date range, caches warehouses,
 * goods categories, every stock movement record and the goods that have stock management turned
 * on, then fills the grid with one row per matching goods item. Loading, the query button and the
 * search box all start BindReportData on a task. That method queues its work onto the application
 * dispatcher, so the work that reads controls and fills ReportsDatas runs on the UI thread.
 * BindReportData depends on the lists and selections that InitSearchData sets, so InitSearchData
 * must run first. Export and print read the grid control directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.InventoryManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using FenteTia.Controls.TextBoxs;
using QuaviNex.Log;
using ElmeVia.Models.Model;
using System.Windows.Threading;
using System.Data;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement.InventoryReports
{
    /// <summary>
    /// 库存盘点报表
    /// </summary>
    public partial class InventoryCheckReport
    {
        /// <summary>
        /// Backs the warehouse picker; replaced as a whole by InitSearchData, and the all-warehouse
        /// branch of BindReportData loops over it.
        /// </summary>
        private ObservableCollection<inv_warehouse_info> _warehouseDatas;
        /// <summary>
        /// 仓库列表
        /// </summary>
        public ObservableCollection<inv_warehouse_info> WarehouseDatas
        {
            get { return _warehouseDatas; }
            set { _warehouseDatas = value; OnPropertyChanged("WarehouseDatas"); }
        }
        /// <summary>
        /// The chosen warehouse; BindReportData reads its v_parent_no to decide whether to report
        /// one warehouse or combine them all.
        /// </summary>
        private inv_warehouse_info _selectWarehouseItem;
        /// <summary>
        /// 仓库列表
        /// </summary>
        public inv_warehouse_info SelectWarehouseItem
        {
            get { return _selectWarehouseItem; }
            set { _selectWarehouseItem = value; OnPropertyChanged("SelectWarehouseItem"); }
        }

        private List<base_goods_type> _goodTypeList;
        /// <summary>
        /// 商品类别列表
        /// </summary>
        public List<base_goods_type> GoodTypeList
        {
            get { return _goodTypeList; }
            set { _goodTypeList = value; OnPropertyChanged("GoodTypeList"); }
        }

        /// <summary>
        /// The chosen category; an entry whose v_no is "所有类别" turns off category filtering in
        /// BindReportData.
        /// </summary>
        private base_goods_type _goodTypeModel;
        /// <summary>
        /// 商品类别
        /// </summary>
        public base_goods_type GoodTypeModel
        {
            get { return _goodTypeModel; }
            set { _goodTypeModel = value; OnPropertyChanged("GoodTypeModel"); }
        }

        /// <summary>
        /// Rows shown in the grid; BindReportData replaces the whole collection on each run, and
        /// printing checks whether it has rows.
        /// </summary>
        private ObservableCollection<InventoryReportModel> _reportsDatas;
        /// <summary>
        /// 库存盘点列表
        /// </summary>
        public ObservableCollection<InventoryReportModel> ReportsDatas
        {
            get { return _reportsDatas; }
            set { _reportsDatas = value; OnPropertyChanged("ReportsDatas"); }
        }

        /// <summary>
        /// Sum of SysNumber over all rows, recalculated by GetTotalNum after each load.
        /// </summary>
        private decimal _totalNumber;
        /// <summary>
        /// 总帐面数
        /// </summary>
        public decimal TotalNumber
        {
            get { return _totalNumber; }
            set { _totalNumber = value; OnPropertyChanged("TotalNumber"); }
        }

        private List<base_goods_info> _goodsList;
        private List<inv_warehouse_num_records> _numRecordsList;
        private List<InventoryReportModel> _reportsList;

        /// <summary>
        /// 查询数据
        /// </summary>
        private void InitSearchData()
        {
            try
            {
                // If the warehouse list is empty, SelectWarehouseItem becomes null and the next
                // BindReportData run fails when it reads v_parent_no; that failure is caught and
                // logged.
                var warehouseList = InventoryManager.Instance.GetWarehouseModelList();
                this.WarehouseDatas = new ObservableCollection<inv_warehouse_info>(warehouseList);
                this.SelectWarehouseItem = WarehouseDatas.FirstOrDefault();

                this.GoodTypeList = GoodsManagement.Instance.GetTypeModelList(1);
                if (this.GoodTypeList != null && this.GoodTypeList.Count > 0)
                {
                    this.GoodTypeModel = GoodTypeList.FirstOrDefault();
                }

                //加载库存流水
                _numRecordsList = InventoryManager.Instance.GetInvRecordsModelList();

                //获取启用库存管理数据
                _goodsList = GoodsManagement.Instance.GetGoodsModelList();
                if (_goodsList != null && _goodsList.Count > 0)
                {
                    // Keeps only goods whose i_manage_inv is 1; the report builds rows from this
                    // filtered list alone.
                    _goodsList = _goodsList.Where(e => e.i_manage_inv == 1).ToList();
                }
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, otherwise the outer
                // message, together with the full exception.
                var errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "库存盘点报表初始化查询出错：" + errMsg, ex);
            }
        }

        /// <summary>
        /// 加载库存盘点数据
        /// </summary>
        private void BindReportData()
        {
            // The caller runs this on a pool thread, so the body is queued back to the UI
            // dispatcher at background priority, where it may safely read date pickers and the
            // search box and change bound collections.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                              (new Action(() =>
                              {
                                  try
                                  {
                                      // Replacing the collection first clears the grid, so if a
                                      // later step throws, the view stays empty instead of showing
                                      // old rows.
                                      ReportsDatas = new ObservableCollection<InventoryReportModel>();
                                      // If either date picker is empty, .Value throws; the catch
                                      // below logs it and no rows are added.
                                      DateTime startData = dateStart.SelectedDate.Value;
                                      // Moves the end to the last second of the chosen day: an end
                                      // date at 00:00:00 becomes 23:59:59 of that day.
                                      DateTime endTime = dateEnd.SelectedDate.Value.AddDays(1).AddSeconds(-1);

                                      var numRecordsList = _numRecordsList.Where(e => e.t_mark >= startData && e.t_mark <= endTime).ToList();

                                      var searchText = btnTextSearch.Text;
                                      // A goods item matches if the text appears in its name,
                                      // barcode or short code. An empty search box keeps every
                                      // item, because Contains with an empty string returns true.
                                      var searchiList = _goodsList.Where(e => e.v_name.Contains(searchText) || (e.v_barcode != null && e.v_barcode.Contains(searchText)) || (e.v_short_code != null && e.v_short_code.Contains(searchText)));

                                      if (GoodTypeModel != null && GoodTypeModel.v_no != "所有类别")
                                      {
                                          // Narrows the matches to goods whose i_type_pk equals
                                          // the chosen category's pk.
                                          searchiList = searchiList.Where(e => e.i_type_pk == GoodTypeModel.pk).ToList();
                                      }

                                      int warehousePk = 0;
                                      // A warehouse whose v_parent_no is "0" leaves warehousePk at
                                      // 0, which the loop below treats as "combine every
                                      // warehouse".
                                      if (SelectWarehouseItem.v_parent_no != "0")
                                      {
                                          warehousePk = SelectWarehouseItem.pk;
                                      }

                                      foreach (var item in searchiList)
                                      {
                                          var report = new InventoryReportModel();
                                          report.Barcode = item.v_barcode;
                                          report.Name = item.v_name;
                                          report.UnitName = item.v_unit_name;

                                          // Sale fields are set to zero and are never filled by
                                          // this report.
                                          report.SaleNumber = 0;
                                          report.SalePrice = 0;
                                          report.SaleMoney = 0;

                                          List<inv_warehouse_num_records> goodsNumList = null;

                                          var gPk = item.pk;
                                          // Collects this item's movement records, newest first by
                                          // pk, for the selected warehouse or for all warehouses.
                                          if (warehousePk != 0)
                                          {
                                              goodsNumList = _numRecordsList.OrderByDescending(e => e.pk).Where(e => e.i_warehouse == warehousePk && e.i_goods == gPk).ToList();     
                                          }
                                          else
                                          {
                                              goodsNumList = _numRecordsList.OrderByDescending(e => e.pk).Where(e => e.i_goods == gPk).ToList();
                                          }
                                          // Goods with no movement records keep zero quantities
                                          // but still get a row, priced below.
                                          if (goodsNumList != null && goodsNumList.Count > 0)
                                          {
                                              if (warehousePk == 0)
                                              {
                                                  foreach (var warehouse in WarehouseDatas)
                                                  {
                                                      // For each warehouse, the newest record of this item
                                                      // gives its current book balance; warehouses with no
                                                      // record for the item are skipped.
                                                      var numModel = goodsNumList.OrderByDescending(e => e.pk).FirstOrDefault(e => e.i_warehouse == warehouse.pk);

                                                      if (numModel == null)
                                                      {
                                                          continue;
                                                      }
                                                      if (numModel.f_cost_num != null)
                                                      {
                                                          // Book quantity is the total of the latest balances
                                                          // across warehouses: latest f_cost_num 5 in one
                                                          // warehouse and 3 in another gives SysNumber 8.
                                                          report.SysNumber += numModel.f_cost_num.Value;
                                                      }
                                                      //入库
                                                      report.InputNumber += GetNumType(goodsNumList, warehouse.pk, EInvRecordsType.InputType, gPk);

                                                      //退货
                                                      report.ReturnNumber += GetNumType(goodsNumList, warehouse.pk, EInvRecordsType.ReturnType, gPk);

                                                      //盘点
                                                      report.UserNumber += GetNumType(goodsNumList, warehouse.pk, EInvRecordsType.InventoryType, gPk);

                                                      //调仓
                                                      report.OffsetNumber += GetNumType(goodsNumList, warehouse.pk, EInvRecordsType.TransferType, gPk);

                                                      //赠送
                                                      report.GiveNumber += GetNumType(goodsNumList, warehouse.pk, EInvRecordsType.GiveType, gPk);
                                                  }
                                              }
                                              else
                                              {
                                                  // In single-warehouse mode, the newest record for
                                                  // this item in that warehouse supplies the book
                                                  // balance; with no such record, all quantities stay
                                                  // zero.
                                                  var lastModel = _numRecordsList.OrderByDescending(e => e.pk).FirstOrDefault(e => e.i_warehouse == warehousePk && e.i_goods == gPk);

                                                  if (lastModel != null)
                                                  {
                                                      if (lastModel.f_cost_num != null)
                                                      {
                                                          report.SysNumber += lastModel.f_cost_num.Value;
                                                      }
                                                      //入库
                                                      report.InputNumber += GetNumType(goodsNumList, warehousePk, EInvRecordsType.InputType, gPk);

                                                      //退货
                                                      report.ReturnNumber += GetNumType(goodsNumList, warehousePk, EInvRecordsType.ReturnType, gPk);

                                                      //盘点
                                                      report.UserNumber += GetNumType(goodsNumList, warehousePk, EInvRecordsType.InventoryType, gPk);

                                                      //调仓
                                                      report.OffsetNumber += GetNumType(goodsNumList, warehousePk, EInvRecordsType.TransferType, gPk);

                                                      //赠送
                                                      report.GiveNumber += GetNumType(goodsNumList, warehousePk, EInvRecordsType.GiveType,
                                                          gPk);
                                                  }
                                              }
                                          }

                                          // Every unit price is the item's purchase price, or 0
                                          // when it has none, and each amount is quantity × price.
                                          // For example, SysNumber 8 at price 2.5 gives SysMoney
                                          // 20. Transfer and gift quantities are not priced.
                                          report.InputPrice = item.f_purchase_price != null ? item.f_purchase_price.Value : 0;
                                          report.InputMoney = report.InputNumber * report.InputPrice;

                                          report.SysPrice = item.f_purchase_price != null ? item.f_purchase_price.Value : 0;
                                          report.SysMoney = report.SysNumber * report.SysPrice;

                                          report.ReturnPrice = item.f_purchase_price != null ? item.f_purchase_price.Value : 0;
                                          report.ReturnMoney = report.ReturnNumber * report.ReturnPrice;

                                          report.UserPrice = item.f_purchase_price != null ? item.f_purchase_price.Value : 0;
                                          report.UserMoney = report.UserNumber * report.UserPrice;

                                          ReportsDatas.Add(report);
                                      }
                                      // Runs inside the same dispatcher callback after all rows
                                      // are added, so the total matches the rows shown.
                                      GetTotalNum();
                                  }
                                  catch (Exception ex)
                                  {
                                      var errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                                      LogHelper.WriteErrorLog(this.GetType(), "库存盘点报表数据加载出错：" + errMsg, ex);
                                  }
                              })));
        }

        /// <summary>
        /// Adds up f_change_num over the cached records of one movement type for one goods item. A
        /// warehousePk of 0 counts every warehouse; otherwise only that warehouse counts. Two input
        /// records of 10 and 4 give 14.
        /// </summary>
        private decimal GetNumType(List<inv_warehouse_num_records> numList, int warehousePk, EInvRecordsType recordsType, int goodsPk)
        {
            decimal num = 0;
            // The enum is compared by its integer value, so i_type in the records must hold these
            // same numbers.
            int type = (int)recordsType;
            List<inv_warehouse_num_records> goodsNumList = new List<inv_warehouse_num_records>();
            if (warehousePk == 0)
            {
                // Filters the full cached list, not the numList argument, so the result depends
                // only on warehouse, type and goods.
                goodsNumList = _numRecordsList.Where(e => e.i_type == type && e.i_goods == goodsPk).ToList();
            }
            else
            {
                goodsNumList = _numRecordsList.Where(e => e.i_warehouse == warehousePk && e.i_type == type && e.i_goods == goodsPk).ToList();
            }
            if (goodsNumList == null)
            {
                return 0;
            }
            goodsNumList.ForEach(e =>
            {
                // Each matching record's change quantity is read with .Value, so every record
                // counted here must have f_change_num set.
                num = num + e.f_change_num.Value;
            });
            return num;
        }

        //统计总数
        private void GetTotalNum()
        {
            // Resetting first stops repeated queries from piling onto the previous total; each +=
            // below raises PropertyChanged again.
            TotalNumber = decimal.Zero;

            foreach (var item in ReportsDatas)
            {
                TotalNumber += item.SysNumber;
            }
        }

        /// <summary>
        /// The collections are created before InitializeComponent, so bindings and a query that
        /// runs before InitSearchData find empty lists instead of null.
        /// </summary>
        public InventoryCheckReport()
        {
            ReportsDatas = new ObservableCollection<InventoryReportModel>();
            GoodTypeList = new List<base_goods_type>();
            _goodsList = new List<base_goods_info>();
            _numRecordsList = new List<inv_warehouse_num_records>();
            _reportsList = new List<InventoryReportModel>();
            InitializeComponent();
        }

        #region 事件

        //取消
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        //Loaded
        private void CustomWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The default range runs from seven days ago to now; both pickers hold a value before
            // the first query reads them.
            dateStart.SelectedDate = DateTime.Now.AddDays(-7);
            dateEnd.SelectedDate = DateTime.Now;
            // Runs on the UI thread before the background query starts, so the cached lists and
            // selections are ready when BindReportData runs.
            InitSearchData();
            // The task only queues the dispatcher callback, so the window finishes loading before
            // the report is built.
            Task.Factory.StartNew(() => BindReportData());
        }
        //查询
        private void btnExSearch_Click(object sender, RoutedEventArgs e)
        {
            Task.Factory.StartNew(() => BindReportData());
        }
        //导出
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports whatever the grid currently shows, then writes a system log entry naming the
            // current user.
            ExportDataHelper.ExportDataGridSaveAs(true, tzxDataGrid);
            SystemLogger.InsertLoggerToSystem("库存盘点报表", PublicVariables.CurrentUser.v_name + "导出报表", 0);
        }

        //搜索栏数据变化
        private void btnTextSearch_OnSearch(object sender, SearchEventArgs e)
        {
            Task.Factory.StartNew(() => BindReportData());
        }

        //打印
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            var title = Title;
            // Printing with no rows shows a prompt instead of sending an empty page.
            if (ReportsDatas == null || ReportsDatas.Count == 0)
            {
                MessageBoxHelper.Show("请选择导出的数据!", "提示");
            }
            else
            {
                string timeDesc = "";
                // The date range line is added only when both pickers hold a date; otherwise the
                // printout has no time description.
                if (dateStart.SelectedDate.HasValue && dateEnd.SelectedDate.HasValue)
                {
                    timeDesc = "时间：" + dateStart.SelectedDate.Value.ToString("yyyy-MM-dd");
                    timeDesc += "至" + dateEnd.SelectedDate.Value.ToString("yyyy-MM-dd");
                }
                // Prints the grid on A4 using the window title as the heading and the date range
                // as the subtitle.
                PrintReportManager.PrintDataTableForA4(tzxDataGrid, title, timeDesc, "", false, true);
            }
        }
        #endregion
    }
}
