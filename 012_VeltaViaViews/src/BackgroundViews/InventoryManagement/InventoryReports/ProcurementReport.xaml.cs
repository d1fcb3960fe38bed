/*
 * Builds a procurement report with one row per inventory-managed goods item, covering a chosen
 * date range, warehouse and goods type, and allows printing or exporting it to Excel. When the
 * window loads it reads the warehouse list, goods types, all stock-change records and the goods
 * list into memory once. Each search or load then queues showWayRecords on the dispatcher, which
 * filters those cached lists without reading them again. For each goods item it sums the
 * quantities and money of the matching records by record type, then works out prices and totals.
 * paquestWarehouseModelList must run before showWayRecords, because the row build reads the lists
 * that it fills.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.InventoryManagement;
using ElmeVia.Models.Model;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement.InventoryReports
{

    /// <summary>
    /// ProcurementReport.xaml 的交互逻辑
    /// </summary>
    public partial class ProcurementReport : WindowBase
    {
        public ProcurementReport()
        {
            InitializeComponent();
        }

        #region 公共变量

        /// <summary>
        /// 仓库数据源
        /// </summary>
        public ObservableCollection<inv_warehouse_info> WarehouseDatas { get; set; }
        /// <summary>
        /// 仓库选择项
        /// </summary>
        public inv_warehouse_info SelectWarehouseItem { get; set; }
        /// <summary>
        /// 商品分类下拉项集合
        /// </summary>
        public List<base_goods_type> GoodTypeList { get; set; }
        /// <summary>
        /// 商品分类选择项
        /// </summary>
        public base_goods_type GoodTypeModel { get; set; }
        /// <summary>
        /// 报表数据源
        /// </summary>
        public ObservableCollection<InventoryReportModel> ReportsDatas { get; set; }

        /// <summary>
        /// 总数量
        /// </summary>
        public decimal TotalNumber { get; set; }

        /// <summary>
        /// Every stock-change record, loaded once at window load and filtered by date on each
        /// report build.
        /// </summary>
        private List<inv_warehouse_num_records> DBInvRecordsModelList;
        private List<inv_warehouse_num_records> InvRecordsModelList;
        /// <summary>
        /// Goods list, narrowed at load to items whose i_manage_inv is 1, so only those items can
        /// become report rows.
        /// </summary>
        private List<base_goods_info> DBGoodsModelList;
        #endregion

        #region 初始化数据

        /// <summary>
        /// 查询仓库下拉项信息
        /// </summary>
        private void paquestWarehouseModelList()
        {
            try
            {
                // The first warehouse becomes the default selection, and showWayRecords reads its
                // v_parent_no and pk.
                var their = InventoryManager.Instance.GetWarehouseModelList();
                this.WarehouseDatas = new ObservableCollection<inv_warehouse_info>(their);
                SelectWarehouseItem = this.WarehouseDatas.FirstOrDefault();

                GoodTypeList = GoodsManagement.Instance.GetTypeModelList(1);
                // When the type list is null or empty, GoodTypeModel stays null, and
                // showWayRecords then applies no type filter.
                if (GoodTypeList != null && GoodTypeList.Count > 0)
                {
                    GoodTypeModel = GoodTypeList.FirstOrDefault();
                }

                DBInvRecordsModelList = InventoryManager.Instance.GetInvRecordsModelList();

                DBGoodsModelList = GoodsManagement.Instance.GetGoodsModelList();
                // A null or empty goods list is kept as it is; only a non-empty list is filtered.
                if (DBGoodsModelList != null && DBGoodsModelList.Count > 0)
                {
                    DBGoodsModelList = DBGoodsModelList.Where(e => e.i_manage_inv == 1).ToList();
                }
            }
            catch (Exception exception)
            {
                // The inner exception's message is logged when there is one, because it usually
                // carries the underlying cause. The window stays open with whatever lists were
                // filled before the failure.
                var message = exception.InnerException == null ? exception.Message : exception.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), $"paquestWarehouseModelList查询异常"+ message, exception);
            }
        }

        /// <summary>
        /// 加载库存数据信息
        /// </summary>
        private void aquestWayRecordsDatas()
        {
            // The build is queued on the UI dispatcher at Background priority, so it can read the
            // date pickers and the search box directly. It also runs after pending layout and
            // input work, even though the callers start it from a pool thread.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(showWayRecords));
        }
        #endregion

        #region 获取总数信息

        /// <summary>
        /// 获取出库总数量
        /// </summary>
        /// <param name="DbList"></param>
        /// <param name="wareHouseType"></param>
        /// <param name="type"></param>
        /// <param name="goodsType"></param>
        /// <returns></returns>
        private decimal GetInventorySummation(List<inv_warehouse_num_records> DbList , int wareHouseType, EInvRecordsType type,int goodsType)
        {
            // Adds up f_change_num over the records for one goods pk and one record type. A
            // wareHouseType of 0 means every warehouse; any other value restricts the sum to that
            // warehouse pk. For example, input records with changes of 5 and 3 give 8. A record
            // whose f_change_num is null throws here, and showWayRecords catches and logs that
            // exception.
            decimal num = 0;

            List<inv_warehouse_num_records> DbNewRecords = null;
            //所有仓库
            if (wareHouseType == 0)
            {
                DbNewRecords = DbList.Where(e => e.i_type == (int)type && e.i_goods == goodsType).ToList();
            }
            else
            {
                DbNewRecords = DbList.Where(e => e.i_warehouse == wareHouseType && e.i_type == (int)type && e.i_goods == goodsType).ToList();
            }
            if (DbNewRecords == null)
            {
                num = 0;
                return num;
            }

            DbNewRecords.ForEach(e =>
            {
                num += e.f_change_num.Value;
            });

            return num;
        }

        /// <summary>
        /// 获取销售总金额
        /// </summary>
        /// <param name="DbList"></param>
        /// <param name="wareHouseType"></param>
        /// <param name="type"></param>
        /// <param name="goodsType"></param>
        /// <returns></returns>
        private decimal GetInventoryMoney(List<inv_warehouse_num_records> DbList , int wareHouseType, EInvRecordsType type,int goodsType)
        {
            decimal num = 0;
            List<inv_warehouse_num_records> DbNewRecords = null;
            //所有仓库
            if (wareHouseType == 0)
            {
                DbNewRecords = DbList.Where(e => e.i_type == (int)type && e.i_goods == goodsType).ToList();
            }
            else
            {
                DbNewRecords = DbList.Where(e => e.i_warehouse == wareHouseType && e.i_type == (int)type && e.i_goods == goodsType).ToList();
            }
            if (DbNewRecords == null)
            {
                num = 0;
                return num;
            }

            DbNewRecords.ForEach(e =>
            {
                // A null f_stor_item_money is written back as 0 into the cached record itself, so
                // later builds see 0 for it. The method then returns the sum of this money over
                // the matching records.
                e.f_stor_item_money = e.f_stor_item_money ?? 0;
                num += e.f_stor_item_money.Value;
            });

            return num;
        }

        private void GetTotalNumber()
        {
            // Reset before summing, so repeated searches do not accumulate the total from earlier
            // builds.
            TotalNumber = 0;
            foreach (var item in this.ReportsDatas)
            {
                TotalNumber += item.SysNumber;
            }
        }
        #endregion

        #region 界面内置方法
        /// <summary>
        /// 关闭事件
        /// </summary>
        /// <param name="sender">事件对象</param>
        /// <param name="e">路由事件参数</param>
        private void Button_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender">事件对象</param>
        /// <param name="e">路由事件参数</param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The default range covers the last seven days up to today.
            this.dateStart.SelectedDate = DateTime.Now.AddDays(-7);
            this.dateEnd.SelectedDate = DateTime.Now;
            // This runs synchronously, so the cached lists are filled before the queued report
            // build reads them.
            paquestWarehouseModelList();
            Task.Factory.StartNew(aquestWayRecordsDatas);
        }

        private void Btn_Search_Click(object sender, RoutedEventArgs e)
        {
            // Rebuilds the report from the cached lists using the current filters, without
            // reloading the data.
            Task.Factory.StartNew(aquestWayRecordsDatas);
        }

        /// <summary>
        /// 导出Excel表格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Export_Click(object sender, RoutedEventArgs e)
        {
            // After the export call returns, a system log entry records the current user's name.
            ExportDataHelper.ExportDataGridSaveAs(true, tzxDataGridInput);

            //写入日志信息
            SystemLogger.InsertLoggerToSystem("报表导出", PublicVariables.CurrentUser.v_name + "导出库存明细表到Excel", 0);
        }

        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTextSearch_OnSearch(object sender, SearchEventArgs e)
        {
            System.Threading.Tasks.Task.Factory.StartNew(aquestWayRecordsDatas);
        }

        private void Btn_Print_Click(object sender, RoutedEventArgs e)
        {
            //设置打印页眉
            string title = this.Title;
            // Printing stops with a message when no report has been built or the report has no
            // rows.
            if (ReportsDatas == null || this.ReportsDatas.Count == 0)
            {
                MessageBoxHelper.ShowMessage("打印失败", "数据为空，无法打印");
                return;
            }
            // The subtitle stays empty unless both dates are set.
            string Subtitle = "";
            //时间区间
            if (dateStart.SelectedDate.HasValue && dateEnd.SelectedDate.HasValue)
            {
                Subtitle = "起始：" + dateStart.SelectedDate.Value.ToString("yyyy-MM-dd");
                Subtitle += "，截至：" + dateEnd.SelectedDate.Value.ToString("yyyy-MM-dd");
            }
            //调用打印函数
            PrintReportManager.PrintDataTableForA4(tzxDataGridInput, title, Subtitle, "", false, true);
        }
        #endregion

        #region 线程进度条方法
        /// <summary>
        /// 库存明细表
        /// </summary>
        private void showWayRecords()
        {
            try
            {
                //数据重新复制
                this.ReportsDatas = new ObservableCollection<InventoryReportModel>();
                // If either date picker is cleared, reading .Value throws, and the catch below
                // logs the error instead of building rows.
                var startDate = dateStart.SelectedDate.Value;
                var endData = dateEnd.SelectedDate.Value;
                // Moving to the next day and stepping back one second makes the range inclusive up
                // to 23:59:59 of the chosen end day, provided the picker gives a midnight time.
                endData = endData.AddDays(1);
                var lastDate = endData.AddSeconds(-1);
                var recordsTemps = DBInvRecordsModelList.Where(e => e.t_mark >= startDate && e.t_mark <= lastDate).ToList();
                string goodName = this.btnTextSearch.Text;
                //商品信息
                var goodsList = DBGoodsModelList.Where(e => e.v_name.Contains(goodName) || (e.v_barcode != null && e.v_barcode.Contains(goodName)) || (e.v_short_code != null && e.v_short_code.Contains(goodName)));
                //仓库信息
                int warehouse = 0;
                // When the selected warehouse's v_parent_no is "0", warehouse stays 0, and the
                // code below treats 0 as all warehouses.
                if (SelectWarehouseItem.v_parent_no != "0")
                {
                    warehouse = SelectWarehouseItem.pk;
                }
                //商品类型
                if (GoodTypeModel != null && GoodTypeModel.v_no != "0")
                {
                    goodsList = goodsList.Where(e => e.i_type_pk == GoodTypeModel.pk).ToList();
                }

                foreach (var item in goodsList)
                {
                    // Every goods item that passes the filters gets a row, even with no records in
                    // range. Such a row shows zero quantities and the goods' purchase price.
                    InventoryReportModel model = new InventoryReportModel();

                    model.Barcode = item.v_barcode;
                    model.Name = item.v_name;
                    model.UnitName = item.v_unit_name;
                    model.SaleNumber = 0;
                    model.SalePrice = 0;
                    model.SaleMoney = 0;

                    List<inv_warehouse_num_records> DbNewRecords = null;
                    var wayType = item.pk;
                    //所有仓库
                    if (warehouse == 0)
                    {
                        DbNewRecords = recordsTemps.Where(e => e.i_goods == wayType).OrderByDescending(e => e.pk).ToList();
                    }
                    else
                    {
                        DbNewRecords = recordsTemps.Where(e => e.i_goods == wayType && e.i_warehouse == warehouse).OrderByDescending(e => e.pk).ToList();
                    }
                    if (DbNewRecords != null && DbNewRecords.Count > 0)
                    {
                        //判断仓库信息
                        if (warehouse == 0)
                        {
                            // Only warehouses in WarehouseDatas are summed. A warehouse with no
                            // records for this goods item in range is skipped through the
                            // modelTemp check.
                            foreach (var warehouseItem in this.WarehouseDatas)
                            {
                                //获取每一条相关信息
                                var modelTemp = DbNewRecords.Where(e => e.i_warehouse == warehouseItem.pk).OrderByDescending(e => e.pk).FirstOrDefault();
                                if (modelTemp == null)
                                {
                                    continue;
                                }

                                model.InputNumber += GetInventorySummation(DbNewRecords, warehouseItem.pk, EInvRecordsType.InputType, wayType);
                                // SysNumber is set from the running input total on each pass, so
                                // after the loop it equals the input quantity across all
                                // warehouses.
                                model.SysNumber = model.InputNumber;
                                model.ReturnNumber += GetInventorySummation(DbNewRecords, warehouseItem.pk, EInvRecordsType.ReturnType, wayType);
                                model.UserNumber += GetInventorySummation(DbNewRecords, warehouseItem.pk, EInvRecordsType.UseType, wayType);

                                model.OffsetNumber += GetInventorySummation(DbNewRecords, warehouseItem.pk, EInvRecordsType.InventoryType, wayType);

                                model.GiveNumber += GetInventorySummation(DbNewRecords, warehouseItem.pk, EInvRecordsType.GiveType, wayType);
                                model.GiveMoney += GetInventoryMoney(DbNewRecords, warehouseItem.pk, EInvRecordsType.GiveType, wayType);

                                model.SysMoney += GetInventoryMoney(DbNewRecords, warehouseItem.pk, EInvRecordsType.InputType, wayType);

                            }
                        }
                        else
                        {
                            var modelTemp = DbNewRecords.Where(e => e.i_warehouse == warehouse).OrderByDescending(e => e.pk).FirstOrDefault();
                            if (modelTemp != null)
                            {
                                model.InputNumber += GetInventorySummation(DbNewRecords, warehouse, EInvRecordsType.InputType, wayType);
                                // model starts at zero and only this warehouse is summed, so
                                // SysNumber ends up equal to InputNumber, as in the all-warehouses
                                // branch.
                                model.SysNumber += model.InputNumber;
                                model.ReturnNumber += GetInventorySummation(DbNewRecords, warehouse, EInvRecordsType.ReturnType, wayType);
                                model.UserNumber += GetInventorySummation(DbNewRecords, warehouse, EInvRecordsType.UseType, wayType);

                                model.OffsetNumber += GetInventorySummation(DbNewRecords, warehouse, EInvRecordsType.InventoryType, wayType);

                                model.GiveNumber += GetInventorySummation(DbNewRecords, warehouse, EInvRecordsType.GiveType, wayType);
                                model.GiveMoney += GetInventoryMoney(DbNewRecords, warehouse, EInvRecordsType.GiveType, wayType);

                                model.SysMoney += GetInventoryMoney(DbNewRecords, warehouse, EInvRecordsType.InputType, wayType);
                            }
                        }
                    }
                    //设定默认值
                    if (model.InputNumber != 0)
                    {
                        // Average input price is input money divided by input quantity; for
                        // example, 50 over 10 units gives 5.
                        model.InputPrice = model.SysMoney / model.InputNumber;
                    }
                    else
                    {
                        // With no input quantity the price falls back to the goods' purchase
                        // price, or 0 when that is null. This also avoids dividing by zero.
                        model.InputPrice = item.f_purchase_price.HasValue ? item.f_purchase_price.Value : 0;
                    }
                    model.InputMoney = model.InputNumber * model.InputPrice;
                    model.SysPrice = model.InputPrice;
                    // SysMoney is recomputed from quantity times price. It equals the summed input
                    // money except for decimal rounding in the division.
                    model.SysMoney = model.SysNumber * model.SysPrice;
                    // Return and use rows are priced at the goods' purchase price, not at the
                    // averaged input price.
                    model.ReturnPrice = item.f_purchase_price.HasValue ? item.f_purchase_price.Value : 0;
                    model.ReturnMoney = model.ReturnNumber * model.ReturnPrice;
                    model.UserPrice = item.f_purchase_price.HasValue ? item.f_purchase_price.Value : 0;
                    model.UserMoney = model.UserNumber * model.UserPrice;

                    if (model.GiveNumber != 0)
                    {
                        // The give price is rounded to two places; for example, 10 over 3 gives
                        // 3.33.
                        model.GivePrice = Math.Round(model.GiveMoney / model.GiveNumber, 2);
                    }
                    else
                    {
                        model.GivePrice = 0;
                        // Give money is cleared when no give quantity was found, so money without
                        // quantity never shows.
                        model.GiveMoney = 0;
                    }

                    ReportsDatas.Add(model);
                }


                // TotalNumber is the sum of SysNumber over the rows just built.
                GetTotalNumber();
            }
            catch (Exception exception)
            {
                // A failure part way through leaves ReportsDatas holding only the rows added so
                // far.
                var message = exception.InnerException == null ? exception.Message : exception.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), $"showWayRecords 加载数据异常{message}", exception);
            }
        }
        #endregion

    }
}
