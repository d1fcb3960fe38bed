/*
 * Builds a per-goods inventory summary for a date range and warehouse, plus a second view of
 * purchase receipts and their line items, in a WPF window whose bound properties raise change
 * notifications. On load, LoadBaseDatas caches the warehouse, goods-type, supplier, goods and
 * stock-record lists. LoadReportData then combines those cached lists with date-ranged purchase,
 * check and transfer items from InventoryManager, producing one InventoryReportModel per goods.
 * The receipt view is filled by loadpurchaseDatas, and selecting a receipt makes the
 * SelectPurchaseStorModel setter load and filter that receipt's items. Search, export and print
 * handlers branch on tabReport.SelectedIndex: index 3 goes to the receipt view and the other
 * indexes go to the summary. Checked receipts can be written with their items to an HSSF workbook,
 * where each receipt's cells are merged down over its item rows.
 */
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using rx3yOOWEHP65iZQubr8;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using QuaviNex.Log;
using ElmeVia.Models.Model;
using GarviTro.BLL.InventoryManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.PrintHelper;
using VeltaVia.Modules.StaticVariables;
using static VeltaVia.Modules.Common.DataGridHelper;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement.InventoryReports
{
    /// <summary>
    /// SummaryRport.xaml 的交互逻辑
    /// </summary>
    public partial class SummaryRport :FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Backing fields for the bound properties below. The rest of the file writes to the
        /// properties rather than to these fields, so each change passes through a setter that
        /// raises a notification.
        /// </summary>
        private ObservableCollection<GarviTro.inv_warehouse_info> _warehouseDatas;
        private GarviTro.inv_warehouse_info _selectWarehouseItem;
        /// <summary>
        /// Starts as an empty collection, so CalcTotalNumber and btnPrint_Click can enumerate it
        /// before the first report load replaces it.
        /// </summary>
        private ObservableCollection<InventoryReportModel> _reportsDatas = new ObservableCollection<InventoryReportModel>();
        private decimal _totalNumber;
        private List<GarviTro.base_goods_type> _goodTypeList = new List<GarviTro.base_goods_type>();
        private GarviTro.base_goods_type _goodTypeModel;
        /// <summary>
        /// Receipt view state: the receipt list, the items of the selected receipt, and the
        /// supplier list with its current choice.
        /// </summary>
        private ObservableCollection<PurchaseStorModelClass> _purchaseStorDatas;
        private ObservableCollection<GarviTro.inv_purchase_stor_item> _purchaseStorItmesDatas;
        private PurchaseStorModelClass _selectPurchaseStorModel;
        private GarviTro.inv_purchase_stor_item _selectPurchaseStorItemModel;
        private ObservableCollection<GarviTro.inv_supplier_info> _supplierDatas;
        private GarviTro.inv_supplier_info _selectSupplierItem;

        /// <summary>
        /// 管理库存的商品
        /// </summary>
        private List<GarviTro.base_goods_info> _goodsList = new List<GarviTro.base_goods_info>();

        /// <summary>
        /// 库存变动记录
        /// </summary>
        private List<GarviTro.inv_warehouse_num_records> _invRecordsList = new List<GarviTro.inv_warehouse_num_records>();

        /// <summary>
        /// Becomes true the first time the receipt tab (index 3) is selected, so switching tabs
        /// loads receipts only once. Later reloads come from the search button or the search box.
        /// </summary>
        private bool IsLoadDatas = false;

        /// <summary>
        /// 仓库数据
        /// </summary>
        public ObservableCollection<GarviTro.inv_warehouse_info> WarehouseDatas
        {
            get { return _warehouseDatas; }
            set
            {
                _warehouseDatas = value;
                // Each setter stores the value and then raises OnPropertyChanged with a name from
                // fLIYIYyCOPf, so bound controls read it again. Replacing a collection notifies
                // through this path; changing a collection's contents relies on
                // ObservableCollection's own events instead.
                base.OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(337086));
            }
        }

        /// <summary>
        /// 选择仓库
        /// </summary>
        public GarviTro.inv_warehouse_info SelectWarehouseItem
        {
            get { return _selectWarehouseItem; }
            set
            {
                _selectWarehouseItem = value;
                // LoadReportData and loadpurchaseDatas read this selection at query time, so
                // changing it has no effect until the next search.
                base.OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(337118));
            }
        }

        /// <summary>
        /// 汇总报表数据
        /// </summary>
        public ObservableCollection<ElmeVia.Models.Model.InventoryReportModel> ReportsDatas
        {
            get { return _reportsDatas; }
            set
            {
                _reportsDatas = value;
                base.OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(345646));
            }
        }

        /// <summary>
        /// 库存总数量
        /// </summary>
        public decimal TotalNumber
        {
            get { return _totalNumber; }
            set
            {
                _totalNumber = value;
                // Every assignment raises a notification, so the running sum in CalcTotalNumber
                // notifies once per row as well as on its reset.
                base.OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(345674));
            }
        }

        /// <summary>
        /// 商品分类列表
        /// </summary>
        public List<GarviTro.base_goods_type> GoodTypeList
        {
            get { return _goodTypeList; }
            set
            {
                _goodTypeList = value;
                base.OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(31872));
            }
        }

        /// <summary>
        /// 商品分类
        /// </summary>
        public GarviTro.base_goods_type GoodTypeModel
        {
            get { return _goodTypeModel; }
            set
            {
                _goodTypeModel = value;
                // The chosen type filters both the summary goods and the items of the selected
                // receipt, unless its v_no equals the fixed string those filters compare against.
                base.OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(345700));
            }
        }

        /// <summary>
        /// 采购入库单数据
        /// </summary>
        public ObservableCollection<PurchaseStorModelClass> PurchaseStorDatas
        {
            get { return _purchaseStorDatas; }
            set
            {
                _purchaseStorDatas = value;
                base.OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(340598));
            }
        }

        /// <summary>
        /// 采购入库明细
        /// </summary>
        public ObservableCollection<GarviTro.inv_purchase_stor_item> PurchaseStorItmesDatas
        {
            get { return _purchaseStorItmesDatas; }
            set
            {
                _purchaseStorItmesDatas = value;
                base.OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(340636));
            }
        }

        /// <summary>
        /// 选择采购入库单
        /// </summary>
        public PurchaseStorModelClass SelectPurchaseStorModel
        {
            get { return _selectPurchaseStorModel; }
            set
            {
                _selectPurchaseStorModel = value;
                // Item loading is queued on the dispatcher at Background priority instead of
                // running inline, so this setter's own notification goes out before the item list
                // changes. The queued action reads SelectPurchaseStorModel when it runs, not the
                // value passed in, so quick successive selections each load whatever is selected
                // at that moment.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                    new Action(delegate ()
                    {
                        if (SelectPurchaseStorModel != null)
                        {
                            // Fetches only the items of the selected receipt, keyed by the pk of
                            // its PurchaseStorModel.
                            List<GarviTro.inv_purchase_stor_item> itemList = GarviTro.BLL.InventoryManagement.InventoryManager.Instance.GetPurchaseStorItemModelList(SelectPurchaseStorModel.PurchaseStorModel.pk);
                            if (itemList != null && itemList.Count > 0)
                            {
                                List<GarviTro.inv_purchase_stor_item> itemNewList = new List<GarviTro.inv_purchase_stor_item>();
                                // The full goods list is fetched again on each selection, so each
                                // item's goods type can be found through i_goods_pk.
                                List<GarviTro.base_goods_info> goodsList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsModelList();
                                if (goodsList != null || goodsList.Count > 0)
                                {
                                    // The type filter is skipped when no type is selected or when
                                    // the type's v_no equals the fixed string from fLIYIYyCOPf.
                                    // Otherwise only items whose goods has i_type_pk equal to the
                                    // selected type's pk are kept, and items whose goods isn't
                                    // found are dropped.
                                    if (GoodTypeModel != null && GoodTypeModel.v_no != rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(182014))
                                    {
                                        foreach (GarviTro.inv_purchase_stor_item item in itemList)
                                        {
                                            var goods = goodsList.FirstOrDefault((GarviTro.base_goods_info t) => t.pk == item.i_goods_pk);
                                            if (goods != null && goods.i_type_pk == GoodTypeModel.pk)
                                            {
                                                itemNewList.Add(item);
                                            }
                                        }
                                        itemList = itemNewList;
                                    }
                                }
                                // The search box is shared with the summary view. A non-empty
                                // trimmed key keeps items whose goods info or goods number
                                // contains it, or whose spec or remark contains it when those are
                                // not null. Contains here is ordinal and case-sensitive.
                                string searchKey = btnTextSearch.Text.Trim();
                                if (!string.IsNullOrEmpty(searchKey))
                                {
                                    itemList = itemList.Where(e =>
                                            e.v_goods_info.Contains(searchKey) || e.v_goods_no.Contains(searchKey) || (e.v_spec != null && e.v_spec.Contains(searchKey)) || (e.v_remark != null && e.v_remark.Contains(searchKey))
                                    ).ToList();
                                }
                                // A new collection is assigned so that the setter notifies the
                                // detail grid.
                                PurchaseStorItmesDatas = new ObservableCollection<GarviTro.inv_purchase_stor_item>(itemList);
                            }
                            else
                            {
                                // When the receipt has no items, or nothing is selected, the
                                // existing collection is cleared in place rather than replaced, so
                                // the detail grid stays bound to the same instance.
                                if (PurchaseStorItmesDatas != null)
                                {
                                    PurchaseStorItmesDatas.Clear();
                                }
                            }
                        }
                        else
                        {
                            if (PurchaseStorItmesDatas != null)
                            {
                                PurchaseStorItmesDatas.Clear();
                            }
                        }

                    }));
                base.OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(340684));
            }
        }

        /// <summary>
        /// 选择采购入库单明细
        /// </summary>
        public GarviTro.inv_purchase_stor_item SelectPurchaseStorItemModel
        {
            get { return _selectPurchaseStorItemModel; }
            set
            {
                _selectPurchaseStorItemModel = value;
                base.OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(340734));
            }
        }

        /// <summary>
        /// 供应商数据
        /// </summary>
        public ObservableCollection<GarviTro.inv_supplier_info> SupplierDatas
        {
            get { return _supplierDatas; }
            set
            {
                _supplierDatas = value;
                base.OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(339756));
            }
        }

        /// <summary>
        /// 供应商
        /// </summary>
        public GarviTro.inv_supplier_info SelectSupplierItem
        {
            get
            {
                return _selectSupplierItem;
            }
            set
            {
                _selectSupplierItem = value;
                base.OnPropertyChanged(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(335714));
            }
        }

        /// <summary>
        /// 加载基础数据
        /// </summary>
        private void LoadBaseDatas()
        {
            try
            {
                // Warehouses are loaded first, because LoadReportData sums stock per warehouse
                // over WarehouseDatas when no single warehouse applies.
                List<GarviTro.inv_warehouse_info> warehouseList = GarviTro.BLL.InventoryManagement.InventoryManager.Instance.GetWarehouseModelList();

                WarehouseDatas = new ObservableCollection<GarviTro.inv_warehouse_info>(warehouseList);

                // The first warehouse becomes the default. With an empty list FirstOrDefault gives
                // null, and the type and supplier defaults below are left unset in the same case.
                SelectWarehouseItem = WarehouseDatas.FirstOrDefault();

                GoodTypeList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetTypeModelList(1);

                if (GoodTypeList != null && GoodTypeList.Count > 0)
                {
                    GoodTypeModel = GoodTypeList.FirstOrDefault();
                }

                List <GarviTro.inv_supplier_info> supplierList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetSupplierInfoList();


                // Because a supplier is preselected whenever any exist, loadpurchaseDatas filters
                // receipts by supplier from the very first load.
                SupplierDatas = new ObservableCollection<GarviTro.inv_supplier_info>(supplierList);
                if (SupplierDatas != null && SupplierDatas.Count > 0)
                {
                    SelectSupplierItem = SupplierDatas.FirstOrDefault();
                }

                // Stock records and goods are cached here and reused by every report load; a new
                // search doesn't fetch them again. Only Window_Loaded calls this method, so
                // records written after the window opened are not counted.
                _invRecordsList = GarviTro.BLL.InventoryManagement.InventoryManager.Instance.GetInvRecordsModelList();

                _goodsList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsModelList();

                if (_goodsList != null && _goodsList.Count > 0)
                {
                    // Only goods whose i_manage_inv equals 1 are reported. GetValueOrDefault turns
                    // a null into 0, so such goods are dropped.
                    _goodsList = _goodsList.Where(e => e.i_manage_inv.GetValueOrDefault() == 1).ToList();
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when there is one. The error is
                // logged and every load after the failing call is skipped, which leaves those
                // fields as they were.
                string str = ((ex.InnerException == null) ? ex.Message : ex.InnerException.Message);
                LogHelper.WriteErrorLog(typeof(SummaryRport), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(346072) + str, ex);
                return;
            }
        }

        /// <summary>
        /// 加载汇总数据
        /// </summary>
        private void LoadReportData()
        {
            // Callers start this method on a Task, but the whole body is marshalled back to the UI
            // dispatcher at Background priority. This is needed because it reads the date pickers
            // and the search box and fills bound collections, so the data calls also run on the UI
            // thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate ()
            {

                try
                {
                    // A fresh collection replaces the old one, so rows from a previous run never
                    // mix with this one.
                    ReportsDatas = new ObservableCollection<InventoryReportModel>();
                    DateTime StartTime = dateStart.SelectedDate.Value;
                    // The end bound moves one day forward and back one second, so a pick at
                    // midnight becomes 23:59:59 of the same day and the whole day is included.
                    // Both pickers need a SelectedDate, or .Value throws and the catch below logs
                    // it.
                    DateTime EndTime = dateEnd.SelectedDate.Value.AddDays(1).AddSeconds(-1);
                    string _searchKey = btnTextSearch.Text;
                    // The key isn't trimmed here. An empty key matches every goods, because
                    // Contains of an empty string is true. Barcode and short code are tested only
                    // when they are not null. The query is lazy until it is enumerated below.
                    var goodsList = _goodsList.Where(e =>
                    e.v_name.Contains(_searchKey) || (e.v_barcode != null && e.v_barcode.Contains(_searchKey)) ||
                    (e.v_short_code != null && e.v_short_code.Contains(_searchKey))
                    );
                    // Uses the same type rule as the receipt item filter: the filter is skipped
                    // when the v_no equals the fixed string.
                    if (GoodTypeModel != null && GoodTypeModel.v_no != rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(182014))
                    {
                        goodsList = goodsList.Where(t => t.i_type_pk == GoodTypeModel.pk).ToList();
                    }
                    // warehouseId stays 0 when the selected warehouse's v_parent_no equals the
                    // fixed string. That 0 is passed to each BLL call below, and it also switches
                    // stock counting to the per-warehouse sum.
                    int warehouseId = 0;
                    if (SelectWarehouseItem.v_parent_no != rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3482))
                    {
                        warehouseId = SelectWarehouseItem.pk;
                    }
                    // The four date-ranged item lists are fetched once per run and then filtered
                    // per goods in memory.
                    List<GarviTro.inv_purchase_stor_item> PurchaseStorItemList =
                    GarviTro.BLL.InventoryManagement.InventoryManager.Instance.GetStorItmeList(StartTime, EndTime, warehouseId);
                    List<GarviTro.inv_inventory_check_item> checkItemList =
                    GarviTro.BLL.InventoryManagement.InventoryManager.Instance.GetCheckItmeList(StartTime, EndTime, warehouseId);
                    List<GarviTro.inv_transfer_item> transItemInputList =
                        GarviTro.BLL.InventoryManagement.InventoryManager.Instance.GetStorTransferListInput(StartTime, EndTime, warehouseId);
                    List<GarviTro.inv_transfer_item> transItemOutList =
                    GarviTro.BLL.InventoryManagement.InventoryManager.Instance.GetStorTransferListOut(StartTime, EndTime, warehouseId);
                    // Each goods that passes the filters produces one report row, even when it has
                    // no movements in the range.
                    foreach (var goods in goodsList)
                    {
                        InventoryReportModel invModel = new InventoryReportModel();

                        invModel.Barcode = goods.v_barcode;
                        invModel.Name = goods.v_name;
                        invModel.UnitName = goods.v_unit_name;
                        // The sale fields are set to zero for every row in this report.
                        invModel.SaleNumber = 0;
                        invModel.SalePrice = 0;
                        invModel.SaleMoney = 0;
                        List<GarviTro.inv_warehouse_num_records> recordList = null;
                        // The same value as goods.pk, passed to the sum helpers as the goods id.
                        int good_id = goods.pk;
                        if (warehouseId != 0)
                        {
                            // Only recordList's emptiness decides whether stock is counted below.
                            // The stock figures themselves are looked up again by warehouse and
                            // pk.
                            recordList = _invRecordsList.OrderByDescending(t => t.pk).Where(
                            e =>
                              e.i_goods == goods.pk &&
                              e.i_warehouse == warehouseId
                           ).ToList();
                        }
                        else
                        {
                            recordList = _invRecordsList.OrderByDescending(t => t.pk).Where(
                            e =>
                              e.i_goods == goods.pk

                           ).ToList();
                        }
                        // The purchase items for this goods. ToList never returns null, so the
                        // sums below always run, and a goods with no items gets zeros.
                        var PurchaseStorItemModelList = PurchaseStorItemList.Where(e => e.i_goods_pk == goods.pk).ToList();
                        if (PurchaseStorItemModelList != null)
                        {
                            // Each quantity and money pair comes from SumPurchaseStorItems with
                            // one document type: quantities sum f_input_conv_num and money sums
                            // f_storage_money. SysMoney holds the summed inbound storage money
                            // only until InputPrice is derived from it; after that it is
                            // overwritten.
                            invModel.InputNumber = this.SumPurchaseStorItems(PurchaseStorItemModelList, EPurchaseType.InputOrderType, good_id);

                            invModel.SysMoney = this.SumPurchaseStorItems(PurchaseStorItemModelList, EPurchaseType.InputOrderType, good_id, false, true);

                            // Return, damage and use figures use the same sums with their own
                            // document types, so one item counts toward only the type it was saved
                            // with.
                            invModel.ReturnNumber = this.SumPurchaseStorItems(PurchaseStorItemModelList, EPurchaseType.ReturnOrderType, good_id);

                            invModel.ReturnMoney = this.SumPurchaseStorItems(PurchaseStorItemModelList, EPurchaseType.ReturnOrderType, good_id, false, true);


                            invModel.DamagedNumber = this.SumPurchaseStorItems(PurchaseStorItemModelList, EPurchaseType.DamagedOrderType, good_id);

                            invModel.DamagedMoney = this.SumPurchaseStorItems(PurchaseStorItemModelList, EPurchaseType.DamagedOrderType, good_id, false, true);


                            invModel.UserNumber = this.SumPurchaseStorItems(PurchaseStorItemModelList, EPurchaseType.UseOrderType, good_id);

                            invModel.UserMoney = this.SumPurchaseStorItems(PurchaseStorItemModelList, EPurchaseType.UseOrderType, good_id, false, true);


                            // Gift figures reuse the inbound document type with isGive set, which
                            // sums f_give_conv_num and f_give_money instead of the input fields.
                            invModel.GiveNumber = this.SumPurchaseStorItems(PurchaseStorItemModelList, EPurchaseType.InputOrderType, good_id, true);

                            invModel.GiveMoney = this.SumPurchaseStorItems(PurchaseStorItemModelList, EPurchaseType.InputOrderType, good_id, true, true);


                            // Check offsets and transfers are matched by goods id only, with no
                            // type filter. Transfer direction comes from which of the two lists is
                            // summed.
                            invModel.OffsetNumber = this.SumCheckItems(checkItemList, good_id);

                            invModel.OffsetMoney = this.SumCheckItems(checkItemList, good_id, true);


                            invModel.TransInAccount =this.SumTransferItems(transItemInputList, good_id);

                            invModel.TransInMoney = this.SumTransferItems(transItemInputList, good_id, true);

                            invModel.TransOutAccount += this.SumTransferItems(transItemOutList, good_id);

                            invModel.TransOutMoney = this.SumTransferItems(transItemOutList, good_id, true);
                        }
                        if (recordList != null && recordList.Count > 0)
                        {
                            // With all warehouses, the latest record (highest pk) for each
                            // warehouse in WarehouseDatas adds its f_cost_num. For example, latest
                            // values of 10 in one warehouse and 5 in another give a SysNumber of
                            // 15. Warehouses with no record, and records whose f_cost_num is null,
                            // add nothing.
                            if (warehouseId == 0)
                            {
                                foreach (GarviTro.inv_warehouse_info warehouse in WarehouseDatas)
                                {
                                    var recordModel = recordList.Where(e => e.i_warehouse == warehouse.pk).OrderByDescending(t => t.pk).FirstOrDefault();
                                    if (recordModel == null)
                                    {
                                        continue;
                                    }
                                    else if (recordModel.f_cost_num != null)
                                    {
                                        invModel.SysNumber += recordModel.f_cost_num.Value;
                                    }
                                }
                            }
                            else
                            {
                                // For a single warehouse, only its latest record counts. It is
                                // looked up in the cached list by warehouse and goods.
                                var recordModel = _invRecordsList.Where(e =>
                                             e.i_warehouse == warehouseId &&
                                             e.i_goods == good_id
                                    ).OrderByDescending(t => t.pk).FirstOrDefault();
                                if (recordModel != null)
                                {
                                    if (recordModel.f_cost_num != null)
                                    {
                                        invModel.SysNumber += recordModel.f_cost_num.Value;
                                    }
                                }
                            }
                        }
                        // The average inbound price is the summed storage money divided by the
                        // inbound quantity, left unrounded; for example, 150 over 30 gives 5. With
                        // no inbound quantity the goods' f_purchase_price is used, or 0 when that
                        // is null.
                        if (invModel.InputNumber != 0)
                        {
                            invModel.InputPrice = invModel.SysMoney / invModel.InputNumber;
                        }
                        else
                        {
                            invModel.InputPrice = goods.f_purchase_price != null ? goods.f_purchase_price.Value : 0;
                        }
                        // InputMoney is the quantity times the derived price, so with a derived
                        // price it equals the storage-money sum again.
                        invModel.InputMoney = invModel.InputNumber * invModel.InputPrice;
                        // Stock is valued at the inbound price: a SysNumber of 12 at a price of 5
                        // gives a SysMoney of 60. This replaces the storage-money sum held until
                        // now.
                        invModel.SysPrice = invModel.InputPrice;
                        invModel.SysMoney = invModel.SysNumber * invModel.SysPrice;
                        // Return, use and gift prices are money divided by quantity, rounded to
                        // two places; for example, 10 over 3 gives 3.33. Math.Round on a decimal
                        // rounds midpoints to even. When the return or use quantity is 0, that
                        // price is not assigned at all.
                        if (invModel.ReturnNumber != 0)
                        {
                            invModel.ReturnPrice = Math.Round(invModel.ReturnMoney / invModel.ReturnNumber, 2);
                        }
                        if (invModel.UserNumber != 0)
                        {
                            invModel.UserPrice = Math.Round(invModel.UserMoney / invModel.UserNumber, 2);
                        }
                        if (invModel.GiveNumber != 0)
                        {
                            invModel.GivePrice = Math.Round(invModel.GiveMoney / invModel.GiveNumber, 2);
                        }
                        else
                        {
                            // With no gift quantity the gift money is zeroed as well, so a gift
                            // money sum never shows without a quantity.
                            invModel.GivePrice = 0;
                            invModel.GiveMoney = 0;
                        }
                        ReportsDatas.Add(invModel);
                    }
                    // The total is recomputed once, after all rows have been added.
                    CalcTotalNumber();
                }
                catch (Exception ex)
                {
                    string str = ((ex.InnerException == null) ? ex.Message : ex.InnerException.Message);
                    // A failure stops the loop, so rows already added stay in ReportsDatas and
                    // TotalNumber is not recomputed.
                    LogHelper.WriteErrorLog(typeof(SummaryRport), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(346042) + str, ex);
                    return;
                }
            }));
        }

        /// <summary>
        /// 采购明细数据
        /// </summary>
        /// <param name="items"></param>
        /// <param name="purchaseType"></param>
        /// <param name="goodsId"></param>
        /// <param name="isGive"></param>
        /// <param name="isMoney"></param>
        /// <returns></returns>
        private decimal SumPurchaseStorItems(List<GarviTro.inv_purchase_stor_item> items, EPurchaseType purchaseType, int goodsId, bool isGive = false, bool isMoney=false)
        {
            decimal total = 0;
            if (items == null) {
                return 0;
            }
            // The enum is compared by its integer value against i_document_type.
            int type = (int)purchaseType;
            List<GarviTro.inv_purchase_stor_item> itemList = new List<GarviTro.inv_purchase_stor_item>();
            // Keeps only items of this document type and this goods id. The caller's list is
            // already filtered by goods, so the goods test only repeats that filter.
            itemList = items.Where(
                      t =>
                      t.i_document_type == type
                      &&
                      t.i_goods_pk == goodsId
                    ).ToList();
            if(itemList == null)
            {
                total = 0;
            }
            else
            {
                // isGive picks the gift fields and isMoney picks money over quantity. The four
                // combinations are: (false, false) f_input_conv_num, (false, true)
                // f_storage_money, (true, false) f_give_conv_num and (true, true) f_give_money.
                // Each matching item must have the chosen field set, because .Value on a null
                // throws InvalidOperationException.
                if (!isGive)
                {
                    if (!isMoney)
                    {
                        itemList.ForEach(t =>
                        {
                            total += t.f_input_conv_num.Value;
                        });
                    }
                    else
                    {
                        itemList.ForEach(t =>
                        {
                            total += t.f_storage_money.Value;
                        });
                    }
                }
                else
                {
                    if (!isMoney)
                    {
                        itemList.ForEach(t =>
                        {
                            total += t.f_give_conv_num.Value;
                        });
                    }
                    else
                    {
                        itemList.ForEach(t =>
                        {
                            total += t.f_give_money.Value;
                        });
                    }
                }
            }
            // Returns 0 when nothing matches, just as it does for a null list.
            return total;
        }

        /// <summary>
        /// Sums f_offset, or f_offset_money when isMoney is set, over the check items of one goods
        /// id. A null list or no match gives 0, and a matching item with a null field throws.
        /// </summary>
        private decimal SumCheckItems(List<GarviTro.inv_inventory_check_item> items,int goodsId,bool isMoney = false)
        {
            decimal total = 0;
            if (items == null)
            {
                return 0;
            }
            List<GarviTro.inv_inventory_check_item> itemList = new List<GarviTro.inv_inventory_check_item>();
            itemList = items.Where(
                      t => t.i_goods == goodsId
                    ).ToList();
            if (itemList == null)
            {
                total = 0;
            }
            else
            {
                if (!isMoney)
                {
                    itemList.ForEach(t =>
                    {
                        total += t.f_offset.Value;
                    });
                }
                else
                {
                    itemList.ForEach(t =>
                    {
                        total += t.f_offset_money.Value;
                    });
                }
            }
            return total;
        }

        /// <summary>
        /// Sums f_input_conv_num, or f_input_money when isMoney is set, over the transfer items of
        /// one goods id. Callers pass the inbound and outbound lists separately, so direction is
        /// decided by the list and not by this method.
        /// </summary>
        private decimal SumTransferItems(List<GarviTro.inv_transfer_item> items, int goodsId, bool isMoney = false)
        {
            decimal total = 0;
            if (items == null)
            {
                return 0;
            }
            List<GarviTro.inv_transfer_item> itemList = new List<GarviTro.inv_transfer_item>();
            itemList = items.Where(
                      t => t.i_goods == goodsId
                    ).ToList();
            if (itemList == null)
            {
                total = 0;
            }
            else
            {
                if (!isMoney)
                {
                    itemList.ForEach(t =>
                    {
                        total += t.f_input_conv_num.Value;
                    });
                }
                else
                {
                    itemList.ForEach(t =>
                    {
                        total += t.f_input_money.Value;
                    });
                }
            }
            return total;
        }


        /// <summary>
        /// Resets the total to 0 and then adds each row's SysNumber. Each assignment notifies, so a
        /// report of n rows raises n + 1 notifications.
        /// </summary>
        private void CalcTotalNumber()
        {
            TotalNumber = 0;
            foreach (InventoryReportModel reportModel in ReportsDatas) 
            {
                TotalNumber += reportModel.SysNumber;
            }

        }




        /// <summary>
        /// Only builds the XAML. Data is loaded when Window_Loaded runs.
        /// </summary>
        public SummaryRport()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes the window without saving anything.
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The default range runs from seven days ago up to now, with the current time of day
            // kept. It is set before any load reads the pickers.
            dateStart.SelectedDate = DateTime.Now.AddDays(-7);
            dateEnd.SelectedDate = DateTime.Now;
            // LoadBaseDatas runs synchronously first, because the report depends on the goods,
            // records and warehouses it caches. The report is then started from a Task, and its
            // body queues itself back onto the dispatcher.
            LoadBaseDatas();
            Task.Factory.StartNew(delegate ()
            {
                LoadReportData();
            });
        }

        /// <summary>
        /// Tab 0 is the only tab that shows wpTongJi. Tab 3 reloads receipts, and any other tab
        /// rebuilds the summary.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            if (tabReport.SelectedIndex == 0)
            {
                wpTongJi.Visibility = Visibility.Visible;
            }
            else
            {
                wpTongJi.Visibility = Visibility.Collapsed;
            }
            if (tabReport.SelectedIndex == 3)
            {
                loadpurchaseDatas();
            }
            else
            {
                Task.Factory.StartNew(delegate ()
                {
                    LoadReportData();
                });
            }
        }


        /// <summary>
        /// Each tab exports its own grid through ExportDataHelper and then writes a system log
        /// entry that names the current user; the log texts come from fLIYIYyCOPf. An index above 3
        /// exports nothing.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            if (tabReport.SelectedIndex == 0)
            {
                ExportDataHelper.ExportDataGridSaveAs(true, zenrarenDataGridInput, null);
                SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(344148), PublicVariables.CurrentUser.v_name + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(347082), 0);
            }
            else if (tabReport.SelectedIndex == 1)
            {
                ExportDataHelper.ExportDataGridSaveAs(true, zenrarenDataGridReturn, null);
                SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(259338), PublicVariables.CurrentUser.v_name + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(347108), 0);
            }
            else if (tabReport.SelectedIndex == 2)
            {
                ExportDataHelper.ExportDataGridSaveAs(true, zenrarenDataGridUser, null);
                SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(342884), PublicVariables.CurrentUser.v_name + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(347134), 0);
            }
            else if (tabReport.SelectedIndex == 3)
            {
                ExportDataHelper.ExportDataGridSaveAs(true, zenrarenDataGrid, null);
                SystemLogger.InsertLoggerToSystem(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(344148), PublicVariables.CurrentUser.v_name + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(347160), 0);
            }
        }

        /// <summary>
        /// Routes the same way as the search button, but leaves wpTongJi's visibility alone.
        /// </summary>
        private void btnTextSearch_OnSearch(object sender, FenteTia.Controls.TextBoxs.SearchEventArgs e)
        {
            if (tabReport.SelectedIndex == 3)
            {
                loadpurchaseDatas();
            }
            else
            {
                Task.Factory.StartNew(delegate () {
                    LoadReportData();
                });
            }
        }

        /// <summary>
        /// Printing requires summary rows even on the receipt tab, where ReportsDatas is not
        /// filled. With no rows a message is shown and nothing prints.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string Title = base.Title;
            if(ReportsDatas == null || ReportsDatas.Count == 0)
            {
                MessageBoxHelper.Show(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(230302), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
                return;
            }
            string DateScope = "";
            // The date-scope text is built only when both pickers have a value; otherwise an empty
            // scope is passed to the printer.
            if (dateStart.SelectedDate.HasValue && dateEnd.SelectedDate.HasValue)
            {
                DateScope = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(230326) + dateStart.SelectedDate.Value.ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2554));
                DateScope = DateScope + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(230340) + dateEnd.SelectedDate.Value.ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2554));
            }
            // Each tab prints its own grid on A4 under a fixed title. The value read from
            // base.Title is replaced in every branch, and it only remains for an index above 3,
            // where nothing prints.
            if (tabReport.SelectedIndex == 0)
            {
                Title = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(347186);
                PrintReportManager.PrintDataTableForA4(zenrarenDataGridInput, Title, DateScope, "", false, true);
            }
            else if (tabReport.SelectedIndex == 1)
            {
                Title = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(347204);
                PrintReportManager.PrintDataTableForA4(zenrarenDataGridReturn, Title, DateScope, "", false, true);
            }
            else if (tabReport.SelectedIndex == 2)
            {
                Title = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(347222);
                PrintReportManager.PrintDataTableForA4(zenrarenDataGridUser, Title, DateScope, "", false, true);
            }
            else if (tabReport.SelectedIndex == 3)
            {
                Title = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(347240);
                PrintReportManager.PrintDataTableForA4(zenrarenDataGrid, Title, DateScope, "", false, true);
            }
        }

        /// <summary>
        /// 采购入库数据
        /// </summary>
        public void loadpurchaseDatas()
        {
            // The list is cleared on the UI thread before the query runs. A query with no results
            // therefore leaves it empty and the selection unchanged.
            if (PurchaseStorDatas == null)
            {
                PurchaseStorDatas = new ObservableCollection<PurchaseStorModelClass>();
            }
            else
            {
                PurchaseStorDatas.Clear();
            }
            // Begin and end are rebuilt as text: the picked day is formatted with one fixed
            // pattern, a fixed suffix is appended, and the result is parsed back with
            // Convert.ToDateTime under the current culture.
            DateTime begendate = Convert.ToDateTime(this.dateStart.SelectedDate.Value.ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(6764)).ToString() + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(205388));
            DateTime endDate = Convert.ToDateTime(this.dateEnd.SelectedDate.Value.ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(6764)).ToString() + rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(91054));
            // All control values are read here, on the UI thread, before the Task starts, because
            // the Task body reads only these captured locals.
            string ProductKw = btnTextSearch.Text.Trim();
            GarviTro.inv_warehouse_info warehouse = SelectWarehouseItem;
            int warehouse_pk = 0;
            // Follows the same warehouse rule as LoadReportData, except that a null selection also
            // gives 0.
            if (warehouse != null && warehouse.v_parent_no != rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3482))
            {
                warehouse_pk = warehouse.pk;
            }
            GarviTro.inv_supplier_info supplier = SelectSupplierItem;
            Task.Factory.StartNew(delegate ()
            {
                List<GarviTro.inv_purchase_stor> purHaseStor = null;
                // A non-empty keyword uses the keyword query. Otherwise all receipts in the range
                // for the warehouse are fetched.
                if (!string.IsNullOrEmpty(ProductKw))
                {
                    purHaseStor = GarviTro.BLL.InventoryManagement.InventoryManager.Instance.GetGetAllPurcharseModelList(begendate, endDate, warehouse_pk, ProductKw);
                }
                else
                {
                    purHaseStor = GarviTro.BLL.InventoryManagement.InventoryManager.Instance.GetPurchaseStorModelList(begendate, endDate, warehouse_pk);
                }
                // The selected supplier is applied in memory on top of either query, keeping only
                // receipts whose i_supplier_pk matches.
                if (supplier != null)
                {
                    purHaseStor = purHaseStor.Where(e =>
                        e.i_supplier_pk == supplier.pk
                        ).ToList();
                }
                if (purHaseStor != null && purHaseStor.Count > 0)
                {
                    List<PurchaseStorModelClass> PurchaseList = new List<PurchaseStorModelClass>();
                    PurchaseStorModelClass purModel = null;
                    // Each receipt starts checked (IsFlag true), so the detail export includes all
                    // of them unless the user unchecks some.
                    foreach (GarviTro.inv_purchase_stor m in purHaseStor)
                    {
                        purModel = new PurchaseStorModelClass();
                        purModel.PurchaseStorModel = m;
                        purModel.IsFlag = true;
                        PurchaseList.Add(purModel);
                    }
                    // The results go back through the dispatcher. Assigning the first receipt to
                    // SelectPurchaseStorModel queues the loading of its items.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate ()
                    {
                        PurchaseStorDatas = new ObservableCollection<PurchaseStorModelClass>(PurchaseList);
                        SelectPurchaseStorModel = PurchaseStorDatas.FirstOrDefault();
                    }));
                }
            });
        }


        /// <summary>
        /// Tab 3 shows the detail export button and the supplier picker, and loads receipts on its
        /// first selection only. Tab 0 is the only tab that shows wpTongJi.
        /// </summary>
        private void tabItemDetial_Selected(object sender, SelectionChangedEventArgs e)
        {
            if (tabReport.SelectedIndex == 3)
            {
                btnExportDeail.Visibility = Visibility.Visible;
                lblSupplier.Visibility = Visibility.Visible;
                comboBoxSupplier.Visibility = Visibility.Visible;
                if (!IsLoadDatas)
                {
                    loadpurchaseDatas();
                    IsLoadDatas = true;
                }
            }
            else
            {
                btnExportDeail.Visibility = Visibility.Collapsed;
                lblSupplier.Visibility = Visibility.Collapsed;
                comboBoxSupplier.Visibility = Visibility.Collapsed;
            }
            if (tabReport.SelectedIndex == 0)
            {
                wpTongJi.Visibility = Visibility.Visible;
            }
            else
            {
                wpTongJi.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkAll_Checked(object sender, RoutedEventArgs e)
        {
            // Marks each listed receipt for the detail export.
            foreach (PurchaseStorModelClass m in PurchaseStorDatas)
            {
                m.IsFlag = true;
            }
        }

        /// <summary>
        /// 全部不选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkAll_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unmarks each listed receipt, so the detail export reports that nothing is selected
            // until one is checked again.
            foreach (PurchaseStorModelClass m in PurchaseStorDatas)
            {
                m.IsFlag = false;
            }
        }

        private void btnExportDeail_Click(object sender, RoutedEventArgs e)
        {
            // Only checked receipts are exported. With none checked, an error message is shown
            // instead.
            List<PurchaseStorModelClass> currentList = PurchaseStorDatas.Where(e1 => e1.IsFlag).ToList();
            if (currentList == null || currentList.Count == 0)
            {
                MessageBoxHelper.ShowError(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(347258), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
            }
            else
            {
                // All purchase items are fetched once and split per receipt by i_stor_pk. Each
                // receipt's items are attached as DeailItemModelList, which the export reads.
                List<GarviTro.inv_purchase_stor_item> itemList = GarviTro.BLL.InventoryManagement.InventoryManager.Instance.GetPurchaseStorItemModelList();
                foreach (PurchaseStorModelClass p in currentList)
                {
                    if (itemList != null || itemList.Count > 0)
                    {
                        List<GarviTro.inv_purchase_stor_item> itemLists = itemList.Where(e1 => e1.i_stor_pk == p.PurchaseStorModel.pk).ToList();
                        p.DeailItemModelList = itemLists;
                    }
                }
                ExporDatasDetails(currentList);
            }
        }

        private void ExporDatasDetails(List<PurchaseStorModelClass> sList)
        {
            // ShowDialog returns a nullable bool, and only an explicit false (cancel) stops the
            // export.
            Microsoft.Win32.SaveFileDialog s = new Microsoft.Win32.SaveFileDialog();
            string file = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(233694);
            s.Filter = file;
            if (s.ShowDialog() == false)
            {
                return;
            }
            HSSFWorkbook book = null;
            // HSSFWorkbook writes the binary .xls format.
            book = new HSSFWorkbook();

            ISheet st = book.CreateSheet(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(205730));
            // Row 0 is the header. Columns 0 to 8 describe the receipt, with two of them left
            // blank, and item headers start at column 9.
            IRow sheetRow = st.CreateRow(0);
            ICell fullCell = null;
            for (int i = 0; i < 9; i++)
            {

                switch (i)
                {
                    case 0:
                        // Column widths are in 1/256 of a character, so 20 * 128 = 2560 is ten
                        // characters. Every column written here uses this width.
                        st.SetColumnWidth(i, 20 * 128);
                        fullCell = sheetRow.CreateCell(i);
                        fullCell.SetCellValue(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(112226));
                        break;
                    case 1:
                        st.SetColumnWidth(i, 20 * 128);
                        fullCell = sheetRow.CreateCell(i);
                        fullCell.SetCellValue(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(347288));
                        break;
                    case 2:
                        st.SetColumnWidth(i, 20 * 128);
                        fullCell = sheetRow.CreateCell(i);
                        fullCell.SetCellValue(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(347300));
                        break;
                    case 3:
                        st.SetColumnWidth(i, 20 * 128);
                        fullCell = sheetRow.CreateCell(i);
                        fullCell.SetCellValue(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(347310));
                        break;
                    case 4:
                        st.SetColumnWidth(i, 20 * 128);
                        fullCell = sheetRow.CreateCell(i);
                        fullCell.SetCellValue(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(347322));
                        break;
                    case 5:
                        st.SetColumnWidth(i, 20 * 128);
                        fullCell = sheetRow.CreateCell(i);
                        fullCell.SetCellValue("");
                        break;
                    case 6:
                        st.SetColumnWidth(i, 20 * 128);
                        fullCell = sheetRow.CreateCell(i);
                        fullCell.SetCellValue("");
                        break;
                    case 7:
                        st.SetColumnWidth(i, 20 * 128);
                        fullCell = sheetRow.CreateCell(i);
                        fullCell.SetCellValue(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(347334));
                        break;
                    case 8:
                        st.SetColumnWidth(i, 20 * 128);
                        fullCell = sheetRow.CreateCell(i);
                        fullCell.SetCellValue(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(233912));
                        break;
                }
            }
            // Item headers come from zenrarenDataGridDetial's columns shifted right by 9. The
            // first one gets a fixed text instead of the grid's header.
            for (int i = 0; i < zenrarenDataGridDetial.Columns.Count; i++)
            {
                if (i == 0)
                {
                    st.SetColumnWidth(i + 9, 20 * 128);
                    fullCell = sheetRow.CreateCell(i + 9);
                    fullCell.SetCellValue(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(347346));
                }
                else
                {
                    st.SetColumnWidth(i + 9, 20 * 128);
                    fullCell = sheetRow.CreateCell(i + 9);
                    fullCell.SetCellValue(zenrarenDataGridDetial.Columns[i].Header.ToString());
                }
            }

            // The receipt cells are read from the receipt grid's data turned into a table, at the
            // row where each receipt of sList sits among the grid's items.
            DataTable parenDt = (DataGridToDataTable(zenrarenDataGrid));
            IList parentItems = zenrarenDataGrid.ItemsSource as IList;
            // One centered style is shared by all receipt cells, so merged cells show their value
            // in the middle of the span.
            ICellStyle cellStyle = book.CreateCellStyle();
            cellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
            cellStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
            // currentRowIndex is the next sheet row to write. RowIndex and preCurrentRowCount
            // track where each receipt's merged block starts and ends.
            int currentRowIndex = 1;
            int RowIndex = 1;
            int preCurrentRowCount = 0;
            for (int i = 0; i < sList.Count; i++)
            {
                sheetRow = st.CreateRow(currentRowIndex);
                // Finds the receipt among the receipt grid's items to pick its row in parenDt. The
                // receipt has to be in the grid, because an index of -1 cannot select a table row.
                int parentGridRow = parentItems.IndexOf(sList[i]);

                // A receipt spans as many rows as it has items, with a minimum of one.
                int parentRowCount = 1;
                if (sList[i].DeailItemModelList != null && sList[i].DeailItemModelList.Count > 1)
                {
                    parentRowCount = sList[i].DeailItemModelList.Count;
                }
                int fromfirstRow = RowIndex;
                // Worked example: a first receipt with 3 items starts with RowIndex 1 and
                // preCurrentRowCount 0, so it takes rows 1 to 3. RowIndex then becomes 4 and
                // preCurrentRowCount 3, so a next receipt with 2 items takes rows 4 to 5.
                int tofirstRow = parentRowCount + preCurrentRowCount;
                for (int p = 0; p < 9; p++)
                {
                    // When the receipt spans more than one row, each of its 9 columns is merged
                    // over the block. The value is written into the block's first row and shown
                    // centred by the shared style.
                    if (parentRowCount > 1)
                    {
                        st.AddMergedRegion(new CellRangeAddress(fromfirstRow, tofirstRow, p, p));
                    }

                    st.SetColumnWidth(p, 20 * 128);
                    fullCell = sheetRow.CreateCell(p);
                    // Reads column p of the receipt's table row, so the receipt grid must yield at
                    // least nine visible columns.
                    fullCell.SetCellValue(parenDt.Rows[parentGridRow][p].ToString());
                    fullCell.CellStyle = cellStyle;
                }
                // The next block starts right after this one, and preCurrentRowCount keeps this
                // block's last row.
                RowIndex = tofirstRow + 1;
                preCurrentRowCount = tofirstRow;
                #region 逐行写入明细
                // The first item shares the receipt's row, and each later item gets a new row
                // created at the end of the previous iteration.
                for (int j = 0; j < sList[i].DeailItemModelList.Count; j++)
                {
                    for (int colId = 0; colId < 10; colId++)
                    {
                        switch (colId)
                        {
                            case 0:
                                st.SetColumnWidth(colId + 9, 20 * 128);
                                fullCell = sheetRow.CreateCell(colId + 9);
                                // Column 9 holds the item's 1-based number within its receipt.
                                fullCell.SetCellValue(j + 1);
                                break;
                            case 1:
                                st.SetColumnWidth(colId + 9, 20 * 128);
                                fullCell = sheetRow.CreateCell(colId + 9);
                                fullCell.SetCellValue(sList[i].DeailItemModelList[j].v_goods_no);
                                break;
                            case 2:
                                st.SetColumnWidth(colId + 9, 20 * 128);
                                fullCell = sheetRow.CreateCell(colId + 9);
                                fullCell.SetCellValue(sList[i].DeailItemModelList[j].v_goods_info);
                                break;
                            case 3:
                                st.SetColumnWidth(colId + 9, 20 * 128);
                                fullCell = sheetRow.CreateCell(colId + 9);
                                fullCell.SetCellValue(sList[i].DeailItemModelList[j].v_input_unit);
                                break;
                            case 4:
                                st.SetColumnWidth(colId + 9, 20 * 128);
                                fullCell = sheetRow.CreateCell(colId + 9);
                                // Numeric fields are written as text formatted with one fixed
                                // pattern, so Excel sees them as strings. Each field must have a
                                // value, because .Value is read.
                                fullCell.SetCellValue(sList[i].DeailItemModelList[j].f_purchas_num.Value.ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(23226)));
                                break;
                            case 5:
                                st.SetColumnWidth(colId + 9, 20 * 128);
                                fullCell = sheetRow.CreateCell(colId + 9);
                                fullCell.SetCellValue(sList[i].DeailItemModelList[j].f_purchas_price.Value.ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(23226)));
                                break;
                            case 6:
                                st.SetColumnWidth(colId + 9, 20 * 128);
                                fullCell = sheetRow.CreateCell(colId + 9);
                                fullCell.SetCellValue(sList[i].DeailItemModelList[j].f_storage_money.Value.ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(23226)));
                                break;
                            case 7:
                                st.SetColumnWidth(colId + 9, 20 * 128);
                                fullCell = sheetRow.CreateCell(colId + 9);
                                fullCell.SetCellValue(sList[i].DeailItemModelList[j].f_give_num.Value.ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(23226)));
                                break;
                            case 8:
                                st.SetColumnWidth(colId + 9, 20 * 128);
                                fullCell = sheetRow.CreateCell(colId + 9);
                                fullCell.SetCellValue(sList[i].DeailItemModelList[j].v_give_unit);
                                break;
                            case 9:
                                st.SetColumnWidth(colId + 9, 20 * 128);
                                fullCell = sheetRow.CreateCell(colId + 9);
                                fullCell.SetCellValue(sList[i].DeailItemModelList[j].f_give_money.Value.ToString(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(23226)));
                                break;
                        }
                    }
                    if (j < sList[i].DeailItemModelList.Count - 1)
                    {
                        currentRowIndex++;
                        sheetRow = st.CreateRow(currentRowIndex);
                    }
                }
                // Moves past the receipt's last item row, so the next receipt starts on a fresh
                // row that matches RowIndex.
                currentRowIndex++;
                #endregion
            }
            try
            {
                // The file is written only after the whole sheet is built. A write failure is
                // logged, preferring the inner exception's message, and no success message is
                // shown.
                FileStream fileSave = File.Create(s.FileName);
                book.Write(fileSave);
                fileSave.Close();
                MessageBoxHelper.ShowError(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(233920), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(2122));
            }
            catch (Exception ex)
            {
                string str = ((ex.InnerException == null) ? ex.Message : ex.InnerException.Message);
                LogHelper.WriteErrorLog(typeof(SummaryRport), rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(343698) + str, ex);
                return;
            }
        }

        /// <summary>
        /// Converts a grid's items into a DataTable of text, with one column per distinct visible
        /// header. Each cell is read from its rendered TextBlock where possible, and otherwise
        /// through its binding path by reflection. Returns null when ItemsSource isn't an IList.
        /// </summary>
        private static DataTable DataGridToDataTable(DataGrid grid)
        {
            DataTable dataTable = new DataTable();
            StringBuilder stringBuilder = new StringBuilder();
            IList iList = grid.ItemsSource as IList;
            if (iList == null)
            {
                return null;
            }
            List<string> headerName = new List<string>();
            List<string> list = new List<string>();
            foreach (DataGridColumn current in grid.Columns)
            {
                string text = current.Header.ToString();
                if (current.Visibility == Visibility.Visible)
                {
                    headerName.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(21336) + text);
                    // A header already seen adds no second column, so visible columns that share a
                    // header also share one table column.
                    if (!dataTable.Columns.Contains(text))
                    {
                        dataTable.Columns.Add(text);
                    }
                }
                // A binding path is collected for text columns and for template columns with one
                // of the known headers; any other column adds an empty path, so the path list
                // lines up with grid.Columns.
                if (current as DataGridTextColumn != null)
                {
                    // A text column contributes the path of its Binding.
                    DataGridTextColumn dataGridTextColumn = current as DataGridTextColumn;
                    Binding binding = dataGridTextColumn.Binding as Binding;
                    list.Add(binding.Path.Path.ToString());
                }
                else if (current as DataGridTemplateColumn != null)
                {
                    // A template column has no binding to read, so its path is chosen from fixed
                    // header-to-path pairs. An unmatched header adds an empty path.
                    if (current.Header.Equals(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(49506)))
                    {
                        list.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234016));
                    }
                    else
                    {
                        if (current.Header.Equals(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234038)))
                        {
                            list.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234050));
                        }
                        else
                        {
                            if (current.Header.Equals(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234068)))
                            {
                                list.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(22612));
                            }
                            else
                            {
                                if (current.Header.Equals(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234076)))
                                {
                                    list.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234090));
                                }
                                else
                                {
                                    if (current.Header.Equals(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234104)))
                                    {
                                        list.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234116));
                                    }
                                    else
                                    {
                                        list.Add("");
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    list.Add("");
                }
            }
            stringBuilder.Append(string.Join(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(15294), headerName.ToArray())).Append(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(3326));
            // rowIndex counts items and supplies the 1-based fallback number for column 0.
            int rowIndex = 0;
            foreach (object item in iList)
            {
                List<string> cellTexts = new List<string>();
                int dataColumnIndex = 0;
                int columnIndex = 0;
                DataRow dataRow = dataTable.NewRow();
                // columnIndex walks grid.Columns in step with the path list, while dataColumnIndex
                // advances only for visible columns. This way invisible columns leave no gap in
                // the table row.
                foreach (string path in list)
                {
                    string text2 = "";
                    try
                    {
                        DataGridColumn dataGridColumn = grid.Columns[columnIndex];
                        if (dataGridColumn.Visibility != Visibility.Visible)
                        {
                            // For an invisible column the continue inside the try skips both
                            // increments at the end of the loop, so only columnIndex moves on
                            // here.
                            columnIndex++;
                            continue;
                        }
                        else
                        {
                            // GetCellContent returns the cell's element only for a realized row. A
                            // missing element, or one that isn't a TextBlock, falls through to the
                            // lookups below.
                            TextBlock textBlock = dataGridColumn.GetCellContent(item) as TextBlock;
                            if (textBlock == null)
                            {
                                DataGridRow row = DataGridHelper.GetRow(grid, item);
                                // Column 0 is read directly from the item by reflection, after two
                                // fixed substrings are stripped from the path when either is
                                // present.
                                if (columnIndex == 0)
                                {
                                    if (path.Contains(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234130)) || path.Contains(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234156)))
                                    {
                                        string text3 = path.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234130), "");
                                        text3 = text3.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234156), "");
                                        object trimmedPathValue = ReflectionUtil.GetProperty(item, text3);
                                        if (trimmedPathValue != null)
                                        {
                                            text2 = trimmedPathValue.ToString();
                                        }
                                        else
                                        {
                                            text2 = "";
                                        }
                                    }
                                    else
                                    {
                                        object pathValue = ReflectionUtil.GetProperty(item, path);
                                        if (pathValue != null)
                                        {
                                            text2 = pathValue.ToString();
                                        }
                                        else
                                        {
                                            text2 = "";
                                        }
                                    }
                                    if (string.IsNullOrEmpty(text2))
                                    {
                                        // If column 0 yields nothing, the row number (rowIndex +
                                        // 1) is used instead, except for one grid name that keeps
                                        // the cell empty.
                                        if (grid.Name == rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234190))
                                        {
                                            text2 = "";
                                        }
                                        else
                                        {
                                            text2 = (rowIndex + 1).ToString();
                                        }
                                    }
                                }
                                else
                                {
                                    TextBlock cellTextBlock = null;
                                    if (row != null)
                                    {
                                        // Other columns search the row's visual tree for the cells
                                        // presenter and the DataGridCell at this index. If either
                                        // hasn't been generated yet, the grid scrolls that row and
                                        // column into view and tries once more.
                                        DataGridCellsPresenter visualChild = GetVisualChild<DataGridCellsPresenter>(row);
                                        if (visualChild == null)
                                        {
                                            grid.ScrollIntoView(row, grid.Columns[columnIndex]);
                                            visualChild = GetVisualChild<DataGridCellsPresenter>(row);
                                        }
                                        if (visualChild != null)
                                        {
                                            DataGridCell dataGridCell = (DataGridCell)visualChild.ItemContainerGenerator.ContainerFromIndex(columnIndex);
                                            if (dataGridCell == null)
                                            {
                                                grid.ScrollIntoView(row, grid.Columns[columnIndex]);
                                                dataGridCell = (DataGridCell)visualChild.ItemContainerGenerator.ContainerFromIndex(columnIndex);
                                            }
                                            if (dataGridCell != null)
                                            {
                                                // A cell whose content isn't a TextBlock leaves
                                                // cellTextBlock null, which sends it to the
                                                // reflection fallback.
                                                cellTextBlock = (dataGridCell.Content as TextBlock);
                                                if (cellTextBlock != null)
                                                {
                                                    text2 = cellTextBlock.Text;
                                                }
                                            }
                                        }
                                    }
                                    // With no TextBlock found, the value comes from reflection on
                                    // the bound path, as for column 0 but without the row-number
                                    // default.
                                    if (cellTextBlock == null)
                                    {
                                        if (path.Contains(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234130)) || path.Contains(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234156)))
                                        {
                                            string text4 = path.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234130), "");
                                            text4 = text4.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234156), "");
                                            object trimmedPathValue = ReflectionUtil.GetProperty(item, text4);
                                            if (trimmedPathValue != null)
                                            {
                                                text2 = trimmedPathValue.ToString();
                                            }
                                            else
                                            {
                                                text2 = "";
                                            }
                                        }
                                        else
                                        {
                                            object pathValue = ReflectionUtil.GetProperty(item, path);
                                            if (pathValue != null)
                                            {
                                                text2 = pathValue.ToString();
                                            }
                                            else
                                            {
                                                text2 = "";
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A realized TextBlock is read as displayed, with its formatting
                                // and converters already applied.
                                text2 = textBlock.Text.ToString();
                            }
                            if (string.IsNullOrEmpty(text2))
                            {
                                string text5 = FormatCellText(text2);
                                long number = 0L;
                                string s = text5.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234248), "");
                                long.TryParse(s, out number);
                                if (number > 2147483647L && s.Length == 13)
                                {
                                    text5 = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234254) + s;
                                }
                                cellTexts.Add(text5);
                            }
                            else
                            {
                                cellTexts.Add(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234264));
                            }
                            // Each stored value gets a fixed prefix from fLIYIYyCOPf before the
                            // cell text.
                            dataRow[dataColumnIndex] = rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(21336) + text2;
                        }
                    }
                    catch
                    {
                        // A failure in one cell leaves that cell empty and moves both indexes on,
                        // so the rest of the row is still read.
                        columnIndex++;
                        dataColumnIndex++;
                        continue;
                    }
                    columnIndex++;
                    dataColumnIndex++;
                }
                // The row is added even when some of its cells failed, so the table keeps one row
                // per item in ItemsSource order.
                dataTable.Rows.Add(dataRow);
                rowIndex++;
            }
            return dataTable;
        }
        private static string FormatCellText(string text)
        {
            // Removes two fixed substrings from the text and places the result into a fixed format
            // string.
            return string.Format(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234270), text.Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234284), "").Replace(rx3yOOWEHP65iZQubr8.QOSgn1Wg85Us8jbLN6h.fLIYIYyCOPf(234290), ""));
        }
        /// <summary>
        /// 查找指定类型的可视子元素
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            T t;
            t = default(T);
            // Searches depth-first: each child is tested, then its subtree, before the next
            // sibling. The first match ends the search, and default(T), which is null, is returned
            // when nothing matches.
            int num = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < num; i++)
            {
                Visual visual = (Visual)VisualTreeHelper.GetChild(parent, i);
                t = (visual as T);
                if (t == null)
                {
                    // Recurses into a child only when the child itself is not a T.
                    t = SummaryRport.GetVisualChild<T>(visual);
                }
                if (t != null)
                {
                    break;
                }
            }
            return t;
        }
    }
}
