/*
 * Edits and audits stock documents of the kind set by m_OperType, which defaults to the damaged
 * type with document code 3, in a WPF window with an entry tab and a preview tab. On the entry
 * tab, goods rows live in InputGoodsDataSurces as PurchaseInputModel objects, and
 * AddPageInputItems keeps a blank row at the end, found by its goods pk of 0, which is dropped
 * before validation and saving. PackageOrderModel and Packageitem_purchase_data turn the page into
 * an inv_purchase_stor header and its items, which InventoryManager adds or updates.
 * Stock_into_system then sets the audit state and, through InventoryInfoUpdate, posts or reverses
 * stock records. CurrentSelectOrder is shared by both tabs: null means the document has not been
 * saved yet, and its i_state is 0 for unaudited, 1 for audited and 2 for revoked. The preview tab
 * filters stored documents through initPageData, which runs on the UI dispatcher.
 */
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using QuaviNex.Log;
using ElmeVia.Models.Model;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.InventoryManagement;
using GarviTro.BLL.Login;
using GarviTro.BLL.ParamsSettingManagment;
using VeltaVia.Models;
using VeltaVia.Modules;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.BaseInfo.CommodityProjectInfo;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement.Purchase
{
    /// <summary>
    /// PurchaseDamagedOut.xaml 的交互逻辑
    /// 损溢单
    /// </summary>
    public partial class PurchaseDamagedOut : WindowBase
    {
        #region 属性

        /// <summary>
        /// Placeholder text for the goods search box. The SearchString setter compares input
        /// against it, so showing the placeholder counts as an empty search.
        /// </summary>
        private string _serachPlaceHoderStr;
        /// <summary>
        /// 搜索框显示文本
        /// </summary>
        public string SerachPlaceHoderStr
        {
            get
            {
                return _serachPlaceHoderStr;
            }
            set { _serachPlaceHoderStr = value; OnPropertyChanged("SerachPlaceHoderStr"); }
        }

        /// <summary>
        /// 采购商品列表数据
        /// </summary>
        private ObservableCollection<PurchaseInputModel> _inputGoodsDataSurces = new ObservableCollection<PurchaseInputModel>();
        /// <summary>
        /// 采购商品列表数据
        /// </summary>
        public ObservableCollection<PurchaseInputModel> InputGoodsDataSurces
        {
            get { return _inputGoodsDataSurces; }
            set
            {
                // Replacing the whole collection raises a change notice so the grid rebinds. Most
                // of the code instead edits the existing instance with Add, Remove and Clear.
                _inputGoodsDataSurces = value;
                OnPropertyChanged("InputGoodsDataSurces");
            }
        }
        /// <summary>
        /// 当前选中的入库研发对象
        /// </summary>
        private PurchaseInputModel _selectInputModel;
        /// <summary>
        /// 当前选中的入库研发对象
        /// </summary>
        public PurchaseInputModel SelectInputModel
        {
            get
            {
                return _selectInputModel;
            }
            set
            {
                // The grid row being edited. Goods selection, unit changes, search filtering and
                // the lost-focus price arithmetic all write into this object, and most of those
                // handlers return early when it is null.
                _selectInputModel = value;
                OnPropertyChanged("SelectInputModel");
            }
        }
        /// <summary>
        /// 商品列表资料
        /// </summary>
        private ObservableCollection<base_goods_info> _goodsInfoLists = new ObservableCollection<base_goods_info>();
        /// <summary>
        /// 商品列表资料
        /// </summary>
        public ObservableCollection<base_goods_info> GoodsInfoLists
        {
            // Filled in PageInitial_Add_Status with stock-managed goods only (i_manage_inv == 1).
            // Each grid row gets its own collection over these same objects, so filtering one
            // row's drop-down leaves the others alone.
            get { return _goodsInfoLists; }
            set { _goodsInfoLists = value; OnPropertyChanged("GoodsInfoLists"); }
        }

        /// <summary>
        /// Setting this filters the goods drop-down of the selected row only, and replaces that
        /// row's GoodsInfoDataSource with a fresh collection.
        /// </summary>
        private string _searchString;
        /// <summary>
        /// 搜索内容
        /// </summary>
        public string SearchString
        {
            get { return _searchString; }
            set
            {
                _searchString = value;
                // Starts as an empty pattern. string.Contains("") is true for every string, so
                // while the box shows the placeholder the filter keeps every goods entry.
                string searchContent = "";
                if (SearchString != SerachPlaceHoderStr)
                {
                    searchContent = _searchString;
                }
                // A goods entry matches when the text appears in its name or number, or in its
                // barcode or short code when those are not null. For example, typing 12 keeps
                // goods whose number, name, barcode or short code contains 12.
                var searchResultDatas = GoodsInfoLists.Where(e => e.v_name.Contains(searchContent) || (e.v_barcode != null && e.v_barcode.Contains(searchContent)) || (e.v_short_code != null && e.v_short_code.Contains(searchContent)) || e.v_no.Contains(searchContent)).ToList();
                // When no row is selected, the filter result is thrown away and only the change
                // notice is raised.
                if (SelectInputModel != null)
                {
                    SelectInputModel.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(searchResultDatas);
                }
                OnPropertyChanged("SearchString");
            }
        }

        /// <summary>
        /// Suppliers for the entry tab. The header takes its supplier id and name from
        /// SelectSupplierItem when the document is packaged.
        /// </summary>
        private ObservableCollection<inv_supplier_info> _supplierDatas;
        /// <summary>
        /// 供应商数据
        /// </summary>
        public ObservableCollection<inv_supplier_info> SupplierDatas
        {
            get { return _supplierDatas; }
            set { _supplierDatas = value; OnPropertyChanged("SupplierDatas"); }
        }

        /// <summary>
        /// Defaults to the first supplier for a new document. For a loaded document it is matched
        /// by i_supplier_pk. PackageOrderModel reads its pk and name without a null check.
        /// </summary>
        inv_supplier_info _selectSupplierItem;
        /// <summary>
        /// 选中的供应商
        /// </summary>
        public inv_supplier_info SelectSupplierItem
        {
            get
            {
                return _selectSupplierItem;
            }

            set { _selectSupplierItem = value; OnPropertyChanged("SelectSupplierItem"); }
        }

        /// <summary>
        /// Warehouses, loaded without those whose v_parent_no is 99. Posted stock records use the
        /// header's warehouse pk.
        /// </summary>
        private ObservableCollection<inv_warehouse_info> _warehouseDatas = new ObservableCollection<inv_warehouse_info>();
        /// <summary>
        /// 仓库数据
        /// </summary>
        public ObservableCollection<inv_warehouse_info> WarehouseDatas
        {
            get { return _warehouseDatas; }
            set { _warehouseDatas = value; OnPropertyChanged("WarehouseDatas"); }
        }
        /// <summary>
        /// The target warehouse. btnSave_Click refuses to save while it is null, and
        /// PackageOrderModel copies its pk and name onto the header.
        /// </summary>
        inv_warehouse_info _selectWarehouseItem = null;
        /// <summary>
        /// 选中的仓库
        /// </summary>
        public inv_warehouse_info SelectWarehouseItem
        {
            get
            {
                return _selectWarehouseItem;
            }

            set { _selectWarehouseItem = value; OnPropertyChanged("SelectWarehouseItem"); }
        }

        /// <summary>
        /// TotalInputNum, TotalInputMoney and TotalGiveCount are recomputed as sums over every row
        /// by OnPageTatolDataChanged; nothing else updates them, apart from btnAdd_Click resetting
        /// them to zero.
        /// </summary>
        decimal _totalInputNum;
        /// <summary>
        /// 当前进货总数量
        /// </summary>
        public decimal TotalInputNum
        {
            get { return _totalInputNum; }
            set { _totalInputNum = value; OnPropertyChanged("TotalInputNum"); }
        }

        decimal _totalInputMoney;
        /// <summary>
        /// 当前进货总金额
        /// </summary>
        public decimal TotalInputMoney
        {
            get { return _totalInputMoney; }
            set { _totalInputMoney = value; OnPropertyChanged("TotalInputMoney"); }
        }

        decimal _totalGiveCount;
        /// <summary>
        /// 赠送总数量
        /// </summary>
        public decimal TotalGiveCount
        {
            get { return _totalGiveCount; }
            set { _totalGiveCount = value; OnPropertyChanged("TotalGiveCount"); }
        }

        /// <summary>
        /// 是否可以编辑
        /// </summary>
        bool _isEditMode = true;
        /// <summary>
        /// 是否可以编辑
        /// </summary>
        public bool IsEditMode
        {
            get { return _isEditMode; }
            set
            {
                // Turned off once a document is audited or revoked and turned back on for a new or
                // unaudited one. The edit handlers also check CurrentSelectOrder.i_state
                // themselves, so writes stay blocked even if a bound control stays enabled.
                _isEditMode = value; OnPropertyChanged("IsEditMode");
            }
        }
        /// <summary>
        /// 进货入库单缓存
        /// </summary>
        inv_purchase_stor CurrentSelectOrder = null;
        /// <summary>
        /// 当前操作类型
        /// </summary> 
        EPurchaseType m_OperType = EPurchaseType.DamagedOrderType;

        /// <summary>
        /// tab切换索引
        /// </summary>
        int TabSelectedIndex = 0;
        #endregion

        #region 构造
        /// <summary>
        /// 报损单
        /// </summary>
        public PurchaseDamagedOut()
        {

            // The placeholder is assigned before InitializeComponent builds the XAML tree, so the
            // text is already in place when the controls are created.
            this.SerachPlaceHoderStr = "输入关键字快速搜索（多条码值按回车键确认）：商品名称、项目简写、条码、编号";
            InitializeComponent();
        }
        #endregion

        #region  页面加载

        public PurchaseDamagedOut(EPurchaseType oType) : this()
        {
            // The document type chosen here drives numbering (GetPurchaseStorMaxModel), the
            // i_document_type stored on header and items, and which documents the preview tab
            // lists.
            m_OperType = oType;

        }

        /// <summary>
        /// 单据预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            // Logs the current user's name and number, then switches to the preview tab. The tab's
            // SelectionChanged handler then loads the preview list.
            string nRecord = string.Format("{0} {1} 进入菜单[采购入库-报损入库]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("操作日志", nRecord, 0);
            tabPurchase.SelectedIndex = 1;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //初始化新增
            PageInitial_Add_Status();

            //设置日期
            dateStart.SelectedDate = DateTime.Now.AddDays(-7);
            // The preview query reads dateStart and dateEnd through .Value, so both must be set
            // here before the preview tab is first shown. The default range is the last seven days
            // up to now.
            dateEnd.SelectedDate = DateTime.Now;
        }


        /// <summary>
        /// 商品选择更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Conversion rate for the fallback unit built below when the goods have no unit
            // relations. A rate of 1 means one entered unit equals one base unit.
            int number = 1;
            var item = sender as ZenrarenSearchComboBoxEx;
            if (item == null) return;
            if (SelectInputModel == null) return;
            // The combo's selected item is expected to be a base_goods_info, and anything else is
            // ignored.
            base_goods_info binObject = item.SelectedItem as base_goods_info;

            #region 补充进货单一些数据
            if (binObject == null) return;
            // Name is filled before AddPageInputItems runs below, because that method appends a
            // blank row only when the last row already has a name.
            SelectInputModel.Name = binObject.v_name;
            SelectInputModel.UnitName = binObject.v_unit_name;
            // A barcode already typed into the row is kept, and the goods barcode only fills an
            // empty field.
            if (string.IsNullOrEmpty(SelectInputModel.Barcode))
            {
                SelectInputModel.Barcode = binObject.v_barcode;
            }
            // A null purchase price on the goods becomes 0.
            SelectInputModel.PurchasePirce = binObject.f_purchase_price.HasValue ? binObject.f_purchase_price.Value : 0;
            #endregion

            //添加一行
            AddPageInputItems();
            //查找商品对象
            List<base_goods_unit_relation> data = GoodsManagement.Instance.GetGoodsUnitRelationModelList(binObject.pk);
            // With no unit relations stored, the row gets one unit entry in the goods' own unit,
            // rate 1 and the goods' purchase price. This keeps RelationObject and
            // GiveRelationObject non-null, which Packageitem_purchase_data needs when it reads
            // their conversion rates.
            if (data == null || data.Count == 0)
            {
                if (SelectInputModel.GoodsMultiUnits == null)
                {
                    SelectInputModel.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                    SelectInputModel.GiveGoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                }
                SelectInputModel.GoodsMultiUnits.Clear();
                SelectInputModel.GiveGoodsMultiUnits.Clear();

                base_goods_unit_relation gui = new base_goods_unit_relation();
                gui.v_unit_name = SelectInputModel.UnitName;
                gui.f_conversionrate = number;
                gui.f_purchase_price = binObject.f_purchase_price.HasValue ? binObject.f_purchase_price.Value : 0;
                SelectInputModel.GoodsMultiUnits.Add(gui);
                SelectInputModel.RelationObject = gui;

                base_goods_unit_relation gd = new base_goods_unit_relation();
                gd.v_unit_name = SelectInputModel.UnitName;
                gd.f_conversionrate = number;
                gd.f_purchase_price = binObject.f_purchase_price.HasValue ? binObject.f_purchase_price.Value : 0;
                SelectInputModel.GiveGoodsMultiUnits.Add(gui);
                SelectInputModel.GiveRelationObject = gui;

            }
            else
            {
                // With stored relations, the first relation becomes the default unit for both the
                // counted quantity and the gift quantity. Each side gets its own collection over
                // the same relation objects.
                SelectInputModel.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(data);
                SelectInputModel.RelationObject = SelectInputModel.GoodsMultiUnits.FirstOrDefault();

                SelectInputModel.GiveGoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(data);
                SelectInputModel.GiveRelationObject = SelectInputModel.GiveGoodsMultiUnits.FirstOrDefault();
            }
        }


        /// <summary>
        /// 商品敲回车键确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxInput_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the goods combo only adds a blank row when the last row already
            // holds goods. Pressing it again on a blank last row adds nothing.
            if (e.Key == Key.Return)
            {
                AddPageInputItems();
            }
        }

        /// <summary>
        /// 商品单位切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbxBaseUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs after the unit combo changes RelationObject. If the chosen unit has no purchase
            // price, the row's price and amount are left as they were.
            if (SelectInputModel == null || SelectInputModel.RelationObject == null || !SelectInputModel.RelationObject.f_purchase_price.HasValue) return;
            SelectInputModel.PurchasePirce = SelectInputModel.RelationObject.f_purchase_price.Value;
            // Price and amount are taken from the unit's own purchase price. For example, a unit
            // price of 24 with InputNum 3 gives TotalMoney 72.
            SelectInputModel.TotalMoney = SelectInputModel.RelationObject.f_purchase_price.Value * SelectInputModel.InputNum;
        }

        /// <summary>
        /// 列表行加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridInputOrigin_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show 1-based numbers, so the first row reads 1. This matches the row
            // numbers in the zero-quantity messages of KeepDocument_Pay.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// 商品列表按下回车键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridInputOrigin_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter and Tab both move through the row's editable cells in a fixed route: barcode,
            // then the goods combo, then the quantity box, then the next row's goods combo.
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {

                int selectIndex = dataGridInput.SelectedIndex;
                #region 序号焦点至条码列
                var currentFocus = Keyboard.FocusedElement as UIElement;
                int currentFocusIndex = 0;
                if (currentFocus == null)
                {
                    return;
                }
                // Marking the key handled stops the DataGrid's own Enter/Tab handling, so only the
                // focus moves made here take effect.
                e.Handled = true;
                currentFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                // The column index is read after the first focus move, so it describes the cell
                // focus has just moved into.
                currentFocusIndex = dataGridInput.Columns.IndexOf(dataGridInput.CurrentColumn);
                var txb = currentFocus as ZenrarenTextBoxEx;

                #region 条码
                if (txb != null)
                {
                    // The barcode editor is found by its element name. Leaving it sets the grid's
                    // current column to the third selected cell's column, which needs at least
                    // three selected cells in the row, or SelectedCells throws.
                    if (txb != null && txb.Name == "txbBarcode")
                    {
                        var celllInfo = dataGridInput.SelectedCells[2];
                        currentFocusIndex = 2;
                        dataGridInput.CurrentColumn = celllInfo.Column;
                        // With an empty barcode, focus goes back when the row has no goods yet and
                        // forward when it does, so an empty barcode never skips goods selection.
                        if (string.IsNullOrEmpty(txb.InputValue))
                        {
                            // Reading CurrentObject here needs a selected row, because
                            // SelectInputModel is dereferenced without a null check.
                            if (SelectInputModel.CurrentObject == null || string.IsNullOrEmpty(SelectInputModel.Name))
                            {
                                currentFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                                return;
                            }
                            currentFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                            return;
                        }
                    }
                }
                #endregion

                // Display index 2 is the goods column. Its combo is located through DataGridHelper
                // by column and row index.
                if (dataGridInput.CurrentCell.Column == null) return;
                if (dataGridInput.CurrentCell.Column.DisplayIndex == 2)
                {
                    #region 商品
                    var cbx = DataGridHelper.FindElementName(dataGridInput, currentFocusIndex, selectIndex, "comboBoxInput");

                    if (cbx != null)
                    {
                        var item = cbx as ZenrarenSearchComboBoxEx;
                        if (item != null)
                        {
                            // Enter in the goods combo takes the first filtered entry. That raises
                            // comboBoxInput_SelectionChanged, which fills the row. With no
                            // entries, focus stays where it is.
                            if (item.Items.Count > 0)
                            {
                                item.SelectedIndex = 0;
                                item.IsDropDownOpen = false;
                            }
                            else
                            {
                                return;
                            }
                            currentFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                            // After a goods pick, focus jumps to the decimal box named
                            // txtbCountCall in column 5 and selects its text, so a quantity can be
                            // typed over it at once.
                            var objCallDesc = DataGridHelper.FindElementName(dataGridInput, 5, selectIndex, "txtbCountCall");
                            if (objCallDesc != null)
                            {
                                var txbCallDesc = objCallDesc as ZenrarenDecmalTextBoxEx;
                                if (txbCallDesc != null)
                                {
                                    txbCallDesc.Focus();
                                    txbCallDesc.SelectAll();
                                }
                            }
                        }
                    }
                    #endregion
                }
                else if (dataGridInput.CurrentCell.Column.DisplayIndex == dataGridInput.Columns.Count - 1)
                {
                    // On the last column, focus leaves the grid only if the selected row has not
                    // changed during the first focus move.
                    if (selectIndex == dataGridInput.SelectedIndex)
                    {
                        currentFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Last));
                    }
                }
                else
                {
                    #region 自动焦点
                    if (currentFocus != null)
                    {
                        currentFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                    // In other columns, focus moves on once more and then looks for a
                    // txtbCountCall box in the new column.
                    currentFocusIndex = dataGridInput.Columns.IndexOf(dataGridInput.CurrentColumn);
                    var varElement = DataGridHelper.FindElementName(dataGridInput, currentFocusIndex, selectIndex, "txtbCountCall");
                    if (varElement != null)
                    {
                        var tx = varElement as ZenrarenDecmalTextBoxEx;
                        if (tx == null) return;
                        // A box whose Tag contains GoodCode is the last numeric cell of the row,
                        // so Enter there moves on to the next row's goods combo instead of
                        // focusing the box.
                        if (tx.Tag != null && tx.Tag.ToString().Contains("GoodCode"))
                        {
                            // The next row's index is used both to find its combo and to index
                            // InputGoodsDataSurces, so a row must exist below the current one. The
                            // blank row kept by AddPageInputItems is what the route expects to
                            // find.
                            selectIndex += 1;
                            var ve = DataGridHelper.FindElementName(dataGridInput, 2, selectIndex, "comboBoxInput");
                            if (ve != null)
                            {
                                var item = ve as ZenrarenSearchComboBoxEx;
                                if (item != null)
                                {
                                    // The next row is made the selected model before its drop-down
                                    // opens, so the goods chosen there go into that row and not
                                    // the one just left.
                                    SelectInputModel = InputGoodsDataSurces[selectIndex];
                                    item.IsDropDownOpen = true;
                                    item.Focus();
                                }
                            }
                        }
                        else
                        {
                            // Any other numeric box gets focus with its text selected.
                            tx.Focus();
                            tx.SelectAll();
                        }
                    }
                    #endregion
                }
                #endregion
            }
        }

        /// <summary>
        /// 查询商品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGoodsSelect_Click(object sender, RoutedEventArgs e)
        {
            int number = 1;
            // Same rate-1 fallback unit as in comboBoxInput_SelectionChanged, used for picked
            // goods that have no unit relations.
            if (CurrentSelectOrder != null && CurrentSelectOrder.i_state > 0)
            {
                MessageBoxHelper.TzxMessage("保单单据已经审核，不允许修改编辑", "提示");
                return;
            }
            #region 追加商品
            // Goods pks already on the page are passed to the picker, which can use them to avoid
            // offering duplicates.
            List<int> ids = new List<int>();
            foreach (var item in InputGoodsDataSurces)
            {
                if (item.CurrentObject != null)
                {
                    ids.Add(item.CurrentObject.pk);
                }
            }
            // ShowDialog blocks until the picker closes, so GoodsDic is complete when it is read
            // below.
            CommoditySelectWindow commoditySelect = new CommoditySelectWindow(ids);
            commoditySelect.ShowDialog();

            // The blank row is removed only when something was picked. New rows are then added
            // after the real rows, and AddPageInputItems puts a new blank row back at the end.
            if (commoditySelect.GoodsDic != null && commoditySelect.GoodsDic.Count > 0)
            {
                //去除空白行
                PurchaseInputModel emptyModel = InputGoodsDataSurces.Where(m => m.CurrentObject.pk == 0).FirstOrDefault();
                if (emptyModel != null)
                {
                    InputGoodsDataSurces.Remove(emptyModel);
                }
            }

            // GoodsDic maps a goods pk to its goods info. Entries with a null value are skipped.
            foreach (KeyValuePair<int, base_goods_info> goods in commoditySelect.GoodsDic)
            {
                if (goods.Value == null)
                {
                    continue;
                }
                PurchaseInputModel inputModel = new PurchaseInputModel();
                inputModel.Guid = Guid.NewGuid().ToString();
                inputModel.Name = goods.Value.v_name;
                inputModel.Barcode = goods.Value.v_barcode;
                inputModel.UnitName = goods.Value.v_unit_name;
                // Each new row gets its own goods collection, as AddPageInputItems does, so its
                // search filter is independent of the other rows.
                List<base_goods_info> datas = GoodsInfoLists.ToList();
                inputModel.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(datas);

                // CurrentObject is taken from the page's stock-managed goods list by pk. Goods
                // missing from that list leave CurrentObject and the purchase price unset on the
                // row.
                base_goods_info goodsInfo = inputModel.GoodsInfoDataSource.Where(m => m.pk == goods.Key).FirstOrDefault();
                if (goodsInfo != null)
                {
                    inputModel.CurrentObject = goodsInfo;
                    inputModel.PurchasePirce = goodsInfo.f_purchase_price.HasValue ? goods.Value.f_purchase_price.Value : 0;
                }

                // Unit relations are read per picked goods, with the same fallback and
                // first-relation defaults as a single combo selection.
                List<base_goods_unit_relation> data = GoodsManagement.Instance.GetGoodsUnitRelationModelList(goods.Key);
                if (data == null || data.Count == 0)
                {
                    inputModel.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                    inputModel.GoodsMultiUnits.Clear();
                    base_goods_unit_relation gui = new base_goods_unit_relation();
                    gui.v_unit_name = goods.Value.v_unit_name;
                    gui.f_conversionrate = number;
                    gui.f_purchase_price = goods.Value.f_purchase_price.HasValue ? goods.Value.f_purchase_price.Value : 0;
                    inputModel.GoodsMultiUnits.Add(gui);
                    inputModel.RelationObject = gui;

                    base_goods_unit_relation gg = new base_goods_unit_relation();
                    gg.v_unit_name = goods.Value.v_unit_name;
                    gg.f_conversionrate = number;
                    gg.f_purchase_price = goods.Value.f_purchase_price.HasValue ? goods.Value.f_purchase_price.Value : 0;
                    inputModel.GiveGoodsMultiUnits.Add(gg);
                    inputModel.GiveRelationObject = gg;
                }
                else
                {
                    inputModel.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(data);
                    inputModel.RelationObject = inputModel.GoodsMultiUnits.FirstOrDefault();
                    inputModel.GiveGoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(data);
                    inputModel.GiveRelationObject = inputModel.GiveGoodsMultiUnits.FirstOrDefault();
                }
                // Rows are appended in dictionary enumeration order.
                InputGoodsDataSurces.Add(inputModel);
            }
            // Restores the trailing blank row, because the last row now has a name.
            AddPageInputItems();
            #endregion

        }

        /// <summary>
        /// 新增单据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Works on a copy, so dropping the blank row for the check leaves the grid untouched.
            List<PurchaseInputModel> newOriginInPutModel = InputGoodsDataSurces.ToList();
            // Rows whose goods pk is 0 are treated as the blank entry row, here and throughout the
            // save and validation code.
            PurchaseInputModel lastModel = newOriginInPutModel.Where(m => m.CurrentObject.pk == 0).FirstOrDefault();
            if (lastModel != null)
            {
                newOriginInPutModel.Remove(lastModel);
            }
            // Before starting a new document, real rows are offered for saving when the document
            // is unsaved, or for auditing when it is saved but unaudited. Audited or revoked
            // documents get no prompt.
            if (newOriginInPutModel != null && newOriginInPutModel.Count > 0)
            {
                if (CurrentSelectOrder == null)
                {
                    if (MessageBoxHelper.TzxConfirm("正在保存单据？", "提示"))
                    {
                        KeepDocument_Pay(false);
                    }
                }
                else if (CurrentSelectOrder.i_state == 0)
                {
                    // Auditing here goes through Stock_into_system with state 1, which also posts
                    // the stock records.
                    if (MessageBoxHelper.TzxConfirm("当前单据还未审核，是否现在审核？", "提示"))
                    {
                        Stock_into_system(CurrentSelectOrder, 1);
                        SystemLogger.InsertLoggerToSystem("操作日志", PublicVariables.CurrentUser.v_name + "新增前审核损溢单" + CurrentSelectOrder.v_no, 0);
                    }
                }
            }
            // The page is reset whether or not the user accepted the prompts above, so declining
            // discards unsaved rows.
            IsEditMode = true;
            // The backing field is cleared directly, so no change notice goes out for
            // SelectInputModel.
            _selectInputModel = null;
            InputGoodsDataSurces.Clear();
            // If CurrentSelectOrder is still an audited document, this call returns without adding
            // a row. The second call below, made after CurrentSelectOrder is cleared, then adds
            // it. When the first call did add a row, the second sees a blank last row and adds
            // nothing.
            AddPageInputItems();
            TotalGiveCount = 0;
            TotalInputMoney = 0;
            TotalInputNum = 0;
            lbOrderStatus.Content = "未审核";
            lbOrderStatus.Foreground = Brushes.Black;

            //清空编号
            txbPurNo.Text = "";
            //清空审核人
            txbAuditName.Text = "";
            //清空审核时间
            dateAudit.SelectedDate = null;
            CurrentSelectOrder = null;
            AddPageInputItems();
        }

        /// <summary>
        /// 保存单据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The warehouse is checked first, because PackageOrderModel reads its pk and name
            // without a null check.
            if (SelectWarehouseItem == null)
            {
                MessageBoxHelper.TzxMessage("仓库不能为空", "提示");
                return;
            }
            //单据已经审核，不允许保存
            if (CurrentSelectOrder != null && CurrentSelectOrder.i_state > 0)
            {
                // Audited (1) and revoked (2) documents both have i_state above 0 and cannot be
                // saved.
                MessageBoxHelper.TzxMessage("保单单据已经审核，不允许修改编辑", "提示");
                return;
            }
            bool isRepeal;
            // IsContentChange returns true when no row has a goods pk other than 0, that is, when
            // only blank rows are present.
            isRepeal = IsContentChange();
            if (isRepeal)
            {
                MessageBoxHelper.TzxMessage("至少添加一项商品", "提示");
            }
            else
            {
                //保存主表
                KeepDocument_Pay(false);
                //打印日志
                if (CurrentSelectOrder != null)
                {
                    // Logs only when a document exists after the save attempt. That includes an
                    // existing document whose update failed, because CurrentSelectOrder is still
                    // set.
                    SystemLogger.InsertLoggerToSystem("操作日志", PublicVariables.CurrentUser.v_name + "保存损溢单，单号" + CurrentSelectOrder.v_no, 0);
                }
            }
        }

        /// <summary>
        /// 重新审核
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReAudit_Click(object sender, RoutedEventArgs e)
        {
            // Despite the handler's name, on this tab it audits unaudited documents only.
            // Documents already audited or revoked stop here.
            if (CurrentSelectOrder != null && CurrentSelectOrder.i_state > 0)
            {
                MessageBoxHelper.TzxMessage("保单单据已经审核，不允许修改编辑", "提示");
                return;
            }

            bool isRepeal;
            // An empty page is rejected before any prompt is shown.
            isRepeal = IsContentChange();
            if (isRepeal)
            {
                MessageBoxHelper.TzxMessage("至少添加一项商品", "提示");
                return;
            }
            else if (CurrentSelectOrder == null)
            {
                // An unsaved document needs confirmation first, then ValidateOrderItems runs the
                // same checks KeepDocument_Pay would, so a failed check is reported before
                // anything is written.
                bool isReAudit = MessageBoxHelper.TzxConfirm("单据还没保存，是否进行保存在审批？", "提示");
                if (isReAudit == false)
                {
                    return;
                }
                isReAudit = ValidateOrderItems();
                if (isReAudit == false)
                {
                    return;
                }
                // Passing true saves and audits without asking a second time.
                KeepDocument_Pay(true);
            }
            else
            {
                // A saved, unaudited document is audited directly with its stored items. Rows
                // edited since the last save are not written first, and the blank row is then
                // removed because audited documents show none.
                Stock_into_system(CurrentSelectOrder, 1);
                RemoveEmptyOrderItems();
                SystemLogger.InsertLoggerToSystem("操作日志", PublicVariables.CurrentUser.v_name + "重新审核损溢单" + CurrentSelectOrder.v_no, 0);
            }
        }

        /// <summary>
        /// 数量、单价、金额输入后重新计算
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ttxbBarcode_LostFocus(object sender, RoutedEventArgs e)
        {
            // Shared LostFocus handler for the row's numeric boxes. The Tag picks which value to
            // derive, and the box's InputValue is used directly instead of the bound property.
            if (SelectInputModel == null) return;
            var textBox = sender as ZenrarenDecmalTextBoxEx;
            if (textBox != null && textBox.Tag != null)
            {
                // tag101 is the quantity box, tag102 the price box, and GoodCode the amount box.
                // The cases below are told apart by which value they multiply or divide.
                var tag = textBox.Tag.ToString();
                switch (tag)
                {
                    case "tag101":
                        // Amount = typed quantity × current price. For example, 4 at 2.5 gives 10.
                        SelectInputModel.TotalMoney = textBox.InputValue * SelectInputModel.PurchasePirce;
                        break;
                    case "tag102":
                        // Amount = typed price × current quantity. For example, 2.5 with a
                        // quantity of 4 gives 10.
                        SelectInputModel.TotalMoney = textBox.InputValue * SelectInputModel.InputNum;
                        break;
                    case "GoodCode":
                        if (SelectInputModel.InputNum != 0)
                        {
                            // Price is derived from the amount. For example, an amount of 50 with
                            // a quantity of 4 gives 12.5. A zero quantity leaves the price
                            // unchanged to avoid division by zero.
                            SelectInputModel.PurchasePirce = SelectInputModel.TotalMoney / SelectInputModel.InputNum;
                        }
                        break;
                    default:
                        break;
                }
                //如果总价还是为零，则自动推断总价
                if (SelectInputModel.TotalMoney == 0)
                {
                    // The fallback treats the box's value as a quantity, whichever box lost focus.
                    SelectInputModel.TotalMoney = textBox.InputValue * SelectInputModel.PurchasePirce;
                }
            }
            // Totals are recomputed over all rows after every numeric edit, including when no row
            // matched a tag.
            OnPageTatolDataChanged();
        }


        #endregion

        #region  商品核心业务逻辑

        /// <summary>
        /// 末行已选商品时追加一行空白明细
        /// </summary>
        private void AddPageInputItems()
        {
            // Audited or revoked documents get no blank row, which keeps their row list read-only
            // in content.
            if (CurrentSelectOrder != null && CurrentSelectOrder.i_state > 0)
            {
                return;
            }
            // A new blank row is appended only when the grid is empty or its last row has a name.
            // Repeated calls therefore never stack blank rows.
            PurchaseInputModel lastModel = InputGoodsDataSurces.LastOrDefault();
            if (lastModel == null)
            {
                PurchaseInputModel inputModel = new PurchaseInputModel();

                // A fresh GUID becomes the item's v_no when saved. btnDelete_Click later uses it
                // to find the stored item.
                inputModel.Guid = Guid.NewGuid().ToString();
                List<base_goods_info> newGoods = GoodsInfoLists.ToList();
                // Each blank row gets its own copy of the goods list, so the search filter can
                // replace one row's source without touching the others.
                inputModel.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(newGoods);
                InputGoodsDataSurces.Add(inputModel);
            }
            else if (!string.IsNullOrEmpty(lastModel.Name))
            {
                PurchaseInputModel inputModel = new PurchaseInputModel();

                inputModel.Guid = Guid.NewGuid().ToString();
                List<base_goods_info> newGoods = GoodsInfoLists.ToList();
                inputModel.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(newGoods);
                InputGoodsDataSurces.Add(inputModel);
            }
            // Scrolls to the last row whether or not one was added, keeping the entry row in view.
            dataGridInput.ScrollIntoView(InputGoodsDataSurces.LastOrDefault());
        }
        /// <summary>
        /// 新增时候初始化相关数据
        /// </summary>
        private void PageInitial_Add_Status()
        {
            // Reloads all lookup lists and then sets up the page from CurrentSelectOrder: a fresh
            // entry page when it is null, or the stored header and items when it is set.
            // btnShow_Click calls it after setting CurrentSelectOrder to open a stored document.
            IsEditMode = true;

            //时间
            dateOrder.SelectedDate = DateTime.Now;
            //制单人
            txbOperater.Text = PublicVariables.CurrentUser.v_name;

            // 商品数据
            List<base_goods_info> goodsInfoLists = GoodsManagement.Instance.GetGoodsModelList();

            // Only goods with i_manage_inv == 1 are offered. A null list from the service is
            // passed on unfiltered to the collection constructor.
            if (goodsInfoLists != null && goodsInfoLists.Count > 0)
                goodsInfoLists = goodsInfoLists.Where(e => e.i_manage_inv == 1).ToList();
            GoodsInfoLists = new ObservableCollection<base_goods_info>(goodsInfoLists);

            //供应商数据
            List<inv_supplier_info> sData = GoodsManagement.Instance.GetSupplierInfoList();
            // The supplier list is reloaded every time, and the selection is reset below.
            SupplierDatas = new ObservableCollection<inv_supplier_info>(sData);

            //仓库人数据
            IEnumerable<inv_warehouse_info> wData = InventoryManager.Instance.GetWarehouseModelList().Where(e => e.v_parent_no != "99");
            // Warehouses whose v_parent_no is 99 are left out of the choice.
            WarehouseDatas = new ObservableCollection<inv_warehouse_info>(wData);

            // Header and rows are set up only when at least one supplier exists. With none, the
            // page keeps just the lookup lists and the totals.
            if (SupplierDatas != null && SupplierDatas.Count > 0)
            {
                //单据不存在
                if (CurrentSelectOrder == null)
                {
                    //默认选中第一个供应商
                    SelectSupplierItem = SupplierDatas.FirstOrDefault();
                    //仓库默认
                    SelectWarehouseItem = WarehouseDatas.FirstOrDefault();
                    //初始化商品
                    AddPageInputItems();
                    lbOrderStatus.Content = "未审核";
                }
                else
                {
                    // A stored document's supplier and warehouse are matched by pk. If no match
                    // exists, the selection becomes null and saving would then fail in
                    // PackageOrderModel.
                    SelectSupplierItem = SupplierDatas.Where(e => e.pk == CurrentSelectOrder.i_supplier_pk).FirstOrDefault();
                    SelectWarehouseItem = WarehouseDatas.Where(e => e.pk == CurrentSelectOrder.i_warehouse_pk).FirstOrDefault();
                    txbPurNo.Text = CurrentSelectOrder.v_no;
                    dateOrder.SelectedDate = CurrentSelectOrder.t_make;
                    txbRemark.Text = CurrentSelectOrder.v_remark;
                    // Both branches load the stored items. Only an unaudited document also gets a
                    // blank row for further entry.
                    if (CurrentSelectOrder.i_state > 0)
                    {
                        txbAuditName.Text = CurrentSelectOrder.v_auditor;
                        dateAudit.SelectedDate = CurrentSelectOrder.t_audit;
                        InitSelectOrder();
                    }
                    else
                    {
                        InitSelectOrder();
                        AddPageInputItems();
                    }
                    // Status label: 0 shows unaudited in red, 1 audited in green, 2 revoked in
                    // red. States 1 and 2 also lock editing.
                    if (CurrentSelectOrder.i_state == 0)
                    {
                        lbOrderStatus.Content = "未审核";
                        lbOrderStatus.Foreground = Brushes.Red;
                    }

                    else if (CurrentSelectOrder.i_state == 1)
                    {
                        lbOrderStatus.Content = "已审核";
                        txbAuditName.Text = PublicVariables.CurrentUser.v_name;
                        dateAudit.SelectedDate = DateTime.Now;
                        lbOrderStatus.Foreground = Brushes.Green;
                        IsEditMode = false;
                    }
                    else if (CurrentSelectOrder.i_state == 2)
                    {
                        lbOrderStatus.Content = "已撤销";
                        txbAuditName.Text = PublicVariables.CurrentUser.v_name;
                        dateAudit.SelectedDate = DateTime.Now;
                        lbOrderStatus.Foreground = Brushes.Red;
                        IsEditMode = false;
                    }
                }
            }

            // Totals are recomputed after rows are loaded, so a reopened document shows its stored
            // sums.
            OnPageTatolDataChanged();
        }

        /// <summary>
        /// 初始化当前正在编辑的进货单子
        /// </summary>
        private void InitSelectOrder()
        {
            // Rate used for the fallback unit when the goods have no unit relations, the same rule
            // as for a new selection.
            int number = 1;
            LogHelper.WriteInfoLog(typeof(PurchaseDamagedOut), "开始初始化当前正在编辑的进货订单 InitSelectOrder");
            if (CurrentSelectOrder == null)
                return;
            try
            {
                // Rebuilds one grid row per stored item of CurrentSelectOrder. The try block means
                // the first exception logs an error and stops loading, so any items after it are
                // left off the page.
                List<inv_purchase_stor_item> inv_purchaseitems = InventoryManager.Instance.GetPurchaseStorItemModelList(CurrentSelectOrder.pk);
                foreach (var item in inv_purchaseitems)
                {
                    PurchaseInputModel inputModel = new PurchaseInputModel();
                    // The row's Guid is the stored item's v_no. This is the key btnDelete_Click
                    // uses to find and delete the persisted item.
                    inputModel.Guid = item.v_no;
                    // These nullable fields are read with .Value, so an item with any of them null
                    // throws and stops the loop through the catch below.
                    inputModel.GiveMoney = item.f_give_money.Value;
                    inputModel.GiveNum = item.f_give_num.Value;
                    inputModel.InputNum = item.f_purchas_num.Value;
                    inputModel.PurchasePirce = item.f_purchas_price.Value;
                    inputModel.TotalMoney = item.f_storage_money.Value;
                    inputModel.Name = item.v_goods_info;
                    // The row's goods drop-down gets its own copy of the page's goods list, as new
                    // rows do.
                    List<base_goods_info> datas = GoodsInfoLists.ToList();
                    inputModel.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(datas);

                    // Goods are matched by i_goods_pk among the stock-managed goods. Without a
                    // match, unit name, barcode, Pk and CurrentObject stay unset.
                    base_goods_info goodsInfo = inputModel.GoodsInfoDataSource.Where(e => e.pk == item.i_goods_pk).FirstOrDefault();
                    if (goodsInfo != null)
                    {
                        inputModel.UnitName = goodsInfo.v_unit_name;
                        inputModel.Barcode = goodsInfo.v_barcode;
                        inputModel.Pk = item.pk;
                        inputModel.RetailPrice = goodsInfo.f_retail_price.Value;
                        inputModel.CurrentObject = goodsInfo;
                    }

                    // Units come from the current goods configuration. The stored conversion rate
                    // is written over the default unit's rate below.
                    List<base_goods_unit_relation> data = GoodsManagement.Instance.GetGoodsUnitRelationModelList(item.i_goods_pk.Value);

                    // Without configured relations, the fallback unit uses the unit name stored on
                    // the item, not the goods' current unit name.
                    if (data == null || data.Count == 0)
                    {
                        inputModel.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                        inputModel.GoodsMultiUnits.Clear();
                        inputModel.GiveGoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                        inputModel.GiveGoodsMultiUnits.Clear();
                        base_goods_unit_relation gui = new base_goods_unit_relation();
                        gui.v_unit_name = item.v_input_unit;
                        gui.f_conversionrate = number;
                        gui.f_purchase_price = goodsInfo.f_purchase_price.HasValue ? goodsInfo.f_purchase_price.Value : 0;
                        inputModel.GoodsMultiUnits.Add(gui);
                        inputModel.RelationObject = gui;

                        base_goods_unit_relation gg = new base_goods_unit_relation();
                        gg.v_unit_name = item.v_input_unit;
                        gg.f_conversionrate = number;
                        gg.f_purchase_price = goodsInfo.f_purchase_price.HasValue ? goodsInfo.f_purchase_price.Value : 0;
                        inputModel.GiveGoodsMultiUnits.Add(gg);
                        inputModel.GiveRelationObject = gg;
                    }
                    else
                    {
                        inputModel.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(data);
                        inputModel.RelationObject = inputModel.GoodsMultiUnits.FirstOrDefault();
                        inputModel.GiveGoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(data);
                        inputModel.GiveRelationObject = inputModel.GiveGoodsMultiUnits.FirstOrDefault();
                    }
                    // Writes the stored rate into the chosen relation object, so a unit whose
                    // configured rate changed since the save still uses the saved rate.
                    inputModel.RelationObject.f_conversionrate = item.f_base_onversion;
                    // Shows the stock figure stored with the item. The goods object is the same
                    // instance held in GoodsInfoLists, so the figure also shows wherever that
                    // instance is displayed.
                    inputModel.CurrentObject.f_inventory_num = item.f_storage_over;
                    InputGoodsDataSurces.Add(inputModel);
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when present, usually the more specific
                // cause.
                string errorMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(PurchaseDamagedOut), "初始化当前正编辑的进货时发生异常-->" + errorMessage, ex);
            }

            LogHelper.WriteInfoLog(typeof(PurchaseDamagedOut), "初始化当前正在编辑的进货订单成功 InitSelectOrder");
        }

        /// <summary>
        /// 移出空白行
        /// </summary>
        private void RemoveEmptyOrderItems()
        {
            // Removes only the first row whose goods pk is 0, which is the single trailing blank
            // row that AddPageInputItems keeps.
            PurchaseInputModel emptyModel = InputGoodsDataSurces.Where(e => e.CurrentObject.pk == 0).FirstOrDefault();
            if (emptyModel != null)
            {
                InputGoodsDataSurces.Remove(emptyModel);
            }
        }

        /// <summary>
        /// 保存单据
        /// </summary>
        /// <param name="reload">true:保存后直接审核</param>
        private void KeepDocument_Pay(bool reload = false)
        {
            // Saves the page as a new or updated document and then audits it, either after a
            // confirmation or, when reload is true, without asking. Audited and revoked documents
            // are refused.
            if (CurrentSelectOrder != null && CurrentSelectOrder.i_state > 0)
            {
                MessageBoxHelper.TzxMessage("单据已经审核，不允许保存", "提示");
                return;
            }
            if (InputGoodsDataSurces == null && InputGoodsDataSurces.Count == 0)
            {
                MessageBoxHelper.TzxMessage("至少添加一项商品", "提示");
                return;
            }
            #region 保存数据前的一些正确性验证

            // Validation works on a copy, so the blank row is dropped for saving without leaving
            // the grid.
            List<PurchaseInputModel> newPageOriginInputData = InputGoodsDataSurces.ToList();

            //去除最后商品对象为空的一行
            PurchaseInputModel lastModel = newPageOriginInputData.Where(e => e.CurrentObject.pk == 0).FirstOrDefault();
            // List.Remove with null finds no match and returns false, so a copy without a blank
            // row passes through unchanged.
            newPageOriginInputData.Remove(lastModel);

            // An empty copy means the page holds only the blank row.
            if (newPageOriginInputData.Count == 0)
            {
                MessageBoxHelper.TzxMessage("至少添加一项商品", "提示");
                return;
            }
            // Counts rows up to the first zero quantity, so the message names the row. For
            // example, quantities 5, 0, 3 give the message for row 2. Rows after that are not
            // checked.
            int number = 0;
            bool hadZeroInputNum = false;
            foreach (var item in newPageOriginInputData)
            {
                number++;
                if (item.InputNum == 0)
                {
                    hadZeroInputNum = true;
                    break;
                }
            }
            if (hadZeroInputNum)
            {
                // The blank row sits last, so numbers in the copy match the grid's 1-based row
                // headers for the real rows.
                MessageBoxHelper.TzxMessage("第" + number.ToString() + "行输入的数量为0,请输入其他非零值", "提示");
                return;
            }

            #endregion

            // For an existing document, PackageOrderModel edits CurrentSelectOrder in place and
            // resets its state to 0 before the update call.
            inv_purchase_stor orderModel = PackageOrderModel();
            // Items are built only from the copy, so the blank row is never sent to storage.
            List<inv_purchase_stor_item> itemModels = Packageitem_purchase_data(newPageOriginInputData);
            bool iSuccess = false;
            bool isRepeal = false;

            // A null CurrentSelectOrder means insert. AddPurchaseStor returns the stored header,
            // which becomes the current document. A null return leaves it null and the save counts
            // as failed.
            if (CurrentSelectOrder == null)
            {
                // The stored header's v_no is shown in txbPurNo. tabPurchase_SelectionChanged
                // later uses that field to reload the document.
                CurrentSelectOrder = InventoryManager.Instance.AddPurchaseStor(orderModel, itemModels);
                if (CurrentSelectOrder != null)
                {
                    IsEditMode = true;

                    txbPurNo.Text = CurrentSelectOrder.v_no;
                    iSuccess = true;

                    lbOrderStatus.Content = "未审核";
                    lbOrderStatus.Foreground = Brushes.Red;
                }
            }
            else
            {
                //更新
                iSuccess = InventoryManager.Instance.UpdataPurchaseStor(orderModel, itemModels);
                if (iSuccess)
                {
                    // orderModel is the same object as CurrentSelectOrder for an existing document
                    // (see PackageOrderModel), so this assignment keeps the reference unchanged.
                    CurrentSelectOrder = orderModel;
                }
            }

            if (iSuccess)
            {
                // reload true skips the question. btnReAudit_Click uses this after its own
                // confirmation.
                if (!reload)
                {
                    isRepeal = MessageBoxHelper.TzxConfirm("单据保存成功，是否审核？", "提示");
                    // This log entry is written whether or not the user chooses to audit.
                    SystemLogger.InsertLoggerToSystem("操作日志", PublicVariables.CurrentUser.v_name + "保存并考核单据" + CurrentSelectOrder.v_no, 0);
                }
                else
                {
                    isRepeal = true;
                }
                if (isRepeal)
                {
                    // Auditing sets state 1, posts stock from the stored items and locks editing.
                    // The blank row is removed because audited documents show none.
                    Stock_into_system(CurrentSelectOrder, 1);
                    PurchaseInputModel repealModel = InputGoodsDataSurces.Where(e => e.CurrentObject.pk == 0).FirstOrDefault();
                    if (repealModel != null) InputGoodsDataSurces.Remove(repealModel);
                }
            }
        }

        /// <summary>
        /// 校验单据明细是否可以保存
        /// </summary>
        /// <returns></returns>
        private bool ValidateOrderItems()
        {
            // Runs the same checks as KeepDocument_Pay without saving: at least one row besides
            // the blank one, and no row with a zero quantity. Each failure shows its message and
            // returns false.
            List<PurchaseInputModel> newPageOriginInputData = InputGoodsDataSurces.ToList();
            PurchaseInputModel lastModel = newPageOriginInputData.Where(e => e.CurrentObject.pk == 0).FirstOrDefault();
            newPageOriginInputData.Remove(lastModel);

            if (newPageOriginInputData.Count == 0)
            {
                MessageBoxHelper.TzxMessage("至少添加一项商品", "提示");
                return false;
            }
            // Same numbering as in KeepDocument_Pay: the count stops at the first zero-quantity
            // row, and that number appears in the message.
            int number = 0;
            bool hadZeroInputNum = false;
            foreach (var item in newPageOriginInputData)
            {
                number++;
                if (item.InputNum == 0)
                {
                    hadZeroInputNum = true;
                    break;
                }
            }
            if (hadZeroInputNum)
            {
                MessageBoxHelper.TzxMessage("第" + number.ToString() + "行输入的数量为0,请输入其他非零值", "提示");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 包装订单数据
        /// </summary>
        /// <returns></returns>
        private inv_purchase_stor PackageOrderModel()
        {
            // Builds the header from the page. A new document gets a fresh number and date. An
            // existing one is edited in place.
            inv_purchase_stor inv_purchase_storModel = null;

            if (CurrentSelectOrder == null)
            {
                // i_settleaccounts is set to 0 here and again below for both paths.
                inv_purchase_storModel = new inv_purchase_stor();
                //单号
                inv_purchase_storModel.v_no = AccordOrderNumberBuilderCode();
                inv_purchase_storModel.i_settleaccounts = 0;
                inv_purchase_storModel.t_make = dateOrder.SelectedDate == null ? DateTime.Now : dateOrder.SelectedDate.Value;
            }
            else
            {
                // CurrentSelectOrder itself is modified, so the in-memory document shows these
                // values even if the following update fails.
                inv_purchase_storModel = CurrentSelectOrder;
                inv_purchase_storModel.t_make = dateOrder.SelectedDate == null ? DateTime.Now : dateOrder.SelectedDate.Value;
            }

            // The current user is recorded as operator on every save, replacing whoever made the
            // document.
            inv_purchase_storModel.i_operator_pk = PublicVariables.CurrentUser.pk;
            inv_purchase_storModel.i_settleaccounts = 0;
            // Saving always returns the header to state 0 (unaudited). Auditing is a separate step
            // through Stock_into_system.
            inv_purchase_storModel.i_state = 0;
            // Needs a selected supplier and warehouse; either one null throws here.
            inv_purchase_storModel.i_supplier_pk = SelectSupplierItem.pk;
            inv_purchase_storModel.v_operator = PublicVariables.CurrentUser.v_name;
            inv_purchase_storModel.v_supplier = SelectSupplierItem.v_name;
            //执行仓库
            inv_purchase_storModel.i_warehouse_pk = SelectWarehouseItem.pk;
            inv_purchase_storModel.v_warehouse = SelectWarehouseItem.v_name;
            inv_purchase_storModel.v_remark = txbRemark.InputValue;

            // The header and each item get the same document code from m_OperType, for example 3
            // for a damage document.
            inv_purchase_storModel.i_document_type = GetDocumentType();

            return inv_purchase_storModel;
        }
        /// <summary>
        /// 生成编码
        /// </summary>
        /// <returns></returns>
        private string AccordOrderNumberBuilderCode()
        {
            // Builds the next number from the highest stored one of this document type. Without
            // any, it is JH plus today's yyyyMMdd plus 001.
            string no = "";
            // The highest stored document is looked up for m_OperType only, so each document type
            // has its own sequence.
            inv_purchase_stor maxData = InventoryManager.Instance.GetPurchaseStorMaxModel(m_OperType);
            if (maxData == null)
            {
                no = "JH" + DateTime.Now.ToString("yyyyMMdd") + "001";
            }
            else
            {
                // Removes every JH in the number and reads the rest as one decimal.
                string exNumber = maxData.v_no.Replace("JH", "");
                decimal number = 0;
                // If parsing fails, number stays 0 and the new number becomes JH1.
                decimal.TryParse(exNumber, out number);
                number = number + 1;
                // The number grows by 1 as a whole. For example, digits ending in 009 become
                // digits ending in 010. The date part is not refreshed, so a sequence started on
                // an earlier day keeps that day's digits.
                no = "JH" + number.ToString();
            }
            return no;
        }

        /// <summary>
        /// 包装订单详细
        /// </summary>
        /// <returns></returns>
        private List<GarviTro.inv_purchase_stor_item> Packageitem_purchase_data(List<PurchaseInputModel> newModelList)
        {
            // Turns each page row into a stored item. The caller has already removed the blank
            // row.
            List<inv_purchase_stor_item> list = new List<inv_purchase_stor_item>();

            foreach (PurchaseInputModel item in newModelList)
            {
                // Rows loaded from storage carry their item pk. New rows have the model's default
                // Pk.
                inv_purchase_stor_item purchases = new inv_purchase_stor_item();
                purchases.pk = item.Pk;
                // The row's Guid is stored as the item's v_no. btnDelete_Click and InitSelectOrder
                // rely on this link.
                purchases.v_no = item.Guid;

                // RelationObject and GiveRelationObject must be set on every row. The selection
                // and load paths set them to the first relation or the fallback unit.
                purchases.f_base_onversion = item.RelationObject.f_conversionrate;
                purchases.f_give_money = item.GiveMoney;
                purchases.f_give_num = item.GiveNum;
                purchases.f_give_onversion = item.GiveRelationObject.f_conversionrate;
                // Quantities are also stored in base units. For example, a gift of 2 in a unit
                // with rate 6 is stored as 12.
                purchases.f_give_conv_num = item.GiveNum * item.GiveRelationObject.f_conversionrate;
                purchases.f_purchas_num = item.InputNum;
                // For example, an InputNum of 3 in a unit with rate 12 stores f_input_conv_num 36.
                // InventoryInfoUpdate adds this to the gift base quantity to get the stock change.
                purchases.f_input_conv_num = item.InputNum * purchases.f_base_onversion;
                purchases.f_purchas_price = item.PurchasePirce;
                purchases.f_storage_money = item.TotalMoney;
                // Stores the goods' stock figure as it stood at save time. InitSelectOrder puts it
                // back onto the goods object.
                purchases.f_storage_over = item.CurrentObject.f_inventory_num;
                purchases.i_input_unit = item.RelationObject.pk;
                purchases.v_input_unit = item.RelationObject.v_unit_name;
                purchases.i_operator_pk = PublicVariables.CurrentUser.pk;
                purchases.t_create_time = DateTime.Now;
                purchases.v_goods_info = item.Name;
                purchases.v_goods_no = item.CurrentObject.v_no;
                purchases.v_operator = PublicVariables.CurrentUser.v_name;
                purchases.i_goods_pk = item.CurrentObject.pk;
                purchases.v_remark = "";
                purchases.i_give_unit = item.GiveRelationObject.pk;
                purchases.v_give_unit = item.GiveRelationObject.v_unit_name;
                // The same code as the header's i_document_type.
                purchases.i_document_type = GetDocumentType();

                list.Add(purchases);
            }
            return list;
        }
        /// <summary>
        /// 判断当前单据是否没有有效的商品明细
        /// </summary>
        /// <returns></returns>
        private bool IsContentChange()
        {
            // Returns true when no row has a goods pk other than 0, meaning the page holds nothing
            // that could be saved or exported.
            bool b = false;

            if (InputGoodsDataSurces == null && InputGoodsDataSurces.Count == 1)
            {
                if (InputGoodsDataSurces.FirstOrDefault().CurrentObject.pk == 0)
                {
                    b = true;
                    return b;
                }
            }

            // Every pk-0 row is removed, not only the first, before counting.
            List<PurchaseInputModel> newModelList = InputGoodsDataSurces.ToList();
            List<PurchaseInputModel> defaultModelList = newModelList.Where(e => e.CurrentObject.pk == 0).ToList();
            foreach (PurchaseInputModel item in defaultModelList)
            {
                newModelList.Remove(item);
            }
            // For example, a page with one blank row returns true, while a page with one real row
            // and one blank row returns false.
            if (newModelList.Count == 0)
            {
                b = true;
                return b;
            }
            return b;
        }
        /// <summary>
        /// 总数量和总金额
        /// </summary>
        private void OnPageTatolDataChanged()
        {
            // Totals start from zero and add up every row, the blank row included.
            TotalGiveCount = 0;
            TotalInputMoney = 0;
            TotalInputNum = 0;
            foreach (PurchaseInputModel item in InputGoodsDataSurces)
            {
                TotalGiveCount += item.GiveNum;
                TotalInputMoney += item.TotalMoney;
                TotalInputNum += item.InputNum;
            }
        }

        /// <summary>
        /// 更新单据审核状态并更新库存
        /// </summary>
        /// <param name="m_Select_Order">订单对象</param>
        /// <param name="stateCode">审核状态code</param>
        private bool Stock_into_system(inv_purchase_stor m_Select_Order, int stateCode = 1)
        {
            // Sets the audit state on the given header, saves it and, when the save succeeds,
            // updates the labels and the stock records. The return value reports whether the
            // header update succeeded.
            if (m_Select_Order == null) return false;

            bool iSuccessfull = false;
            // The old state is captured before it is overwritten, because reversing stock depends
            // on whether the document was audited (1) before going back to 0.
            var previousState = m_Select_Order.i_state;
            // Auditor and audit time are stamped for every state passed in, including 0 and 2.
            m_Select_Order.i_state = stateCode;
            m_Select_Order.i_auditor = PublicVariables.CurrentUser.pk;
            m_Select_Order.v_auditor = PublicVariables.CurrentUser.v_name;
            m_Select_Order.t_audit = DateTime.Now;

            // When this update fails, nothing else happens and false is returned, but the fields
            // set above stay changed on the object.
            iSuccessfull = InventoryManager.Instance.UpdataPurchaseStor(m_Select_Order);
            if (iSuccessfull)
            {

                // The audit name and date fields on the entry tab are filled even when the change
                // came from the preview tab.
                txbAuditName.Text = PublicVariables.CurrentUser.v_name;
                dateAudit.SelectedDate = DateTime.Now;

                // On the entry tab the status label changes and a message is shown. On the preview
                // tab the document list is refreshed instead, so the changed state shows in its
                // rows.
                if (tabPurchase.SelectedIndex == 0)
                {
                    switch (stateCode)
                    {
                        case 1:
                            lbOrderStatus.Content = "已审核";
                            lbOrderStatus.Foreground = Brushes.Green;
                            MessageBoxHelper.TzxMessage("保存成功！", "提示");
                            IsEditMode = false;
                            break;
                        case 2:
                            lbOrderStatus.Content = "已撤销";
                            lbOrderStatus.Foreground = Brushes.Red;
                            MessageBoxHelper.TzxMessage("撤销成功！", "提示");
                            IsEditMode = false;
                            break;
                        case 0:
                            lbOrderStatus.Content = "未审核";
                            lbOrderStatus.Foreground = Brushes.Red;
                            MessageBoxHelper.TzxMessage("保存成功！", "提示");
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    //刷新订单列表
                    tzxDataGrid.Items.Refresh();
                }
                // State 1 posts stock in. State 0 after a re-audit reverses it when the document
                // was audited. State 2 (revoke) changes no stock.
                if (stateCode == 1)
                {
                    InventoryInfoUpdate(m_Select_Order, false); //库存更新
                }
                else if (stateCode == 0 && previousState == 1)
                {
                    InventoryInfoUpdate(m_Select_Order, true); //反审核-进库跟出库刚好相反
                }
            }
            return iSuccessfull;
        }

        /// <summary>
        /// 库存更新
        /// </summary>
        /// <param name="m_SelectOrder"></param>
        /// <param name="isCancel">true:反审核 false:审核</param>
        private void InventoryInfoUpdate(inv_purchase_stor m_SelectOrder, bool isCancel = false)
        {
            // Posts one stock record per stored item of the document, using its warehouse, goods,
            // unit and purchase price. The items are re-read from storage, so unsaved page edits
            // have no effect.
            List<inv_purchase_stor_item> xpsi = InventoryManager.Instance.GetPurchaseStorItemModelList(m_SelectOrder.pk);
            foreach (inv_purchase_stor_item item in xpsi)
            {
                if (isCancel == false)
                {
                    // 1-审核 传入正数
                    decimal conversion_num = item.f_give_conv_num.Value + item.f_input_conv_num.Value;
                    // Stock change in base units = gift base quantity + counted base quantity. For
                    // example, 12 + 36 posts 48. The cost amount is price × 48.
                    VeltaVia.Modules.Common.InventoryRecordHelper.ChangeInvertoryRecord(item.v_stor_no,
                                                                                            m_SelectOrder.i_warehouse_pk.Value,
                                                                                            item.i_goods_pk.Value,
                                                                                            item.i_input_unit.Value,
                                                                                            conversion_num,//商品数量
                                                                                            EInvRecordsType.DamagedType,
                                                                                            item.pk,//审核完单据id
                                                                                            item.f_purchas_price.Value,//商品成本价
                                                                                            item.f_purchas_price.Value * conversion_num,
                                                                                            "",
                                                                                            item.v_goods_info,
                                                                                            "",
                                                                                            "");
                }
                else
                {
                    //0 - 反审核 传入负数
                    decimal conversion_num = item.f_give_conv_num.Value + item.f_input_conv_num.Value;
                    // Reversal posts the negated quantity, for example -48, with the same unit
                    // price. The amount argument stays positive, because it is again price × the
                    // positive quantity.
                    VeltaVia.Modules.Common.InventoryRecordHelper.ChangeInvertoryRecord(item.v_stor_no,
    m_SelectOrder.i_warehouse_pk.Value,
    item.i_goods_pk.Value,
    item.i_input_unit.Value,
    -conversion_num,
    EInvRecordsType.DamagedType,
    item.pk,
    item.f_purchas_price.Value,
    item.f_purchas_price.Value * conversion_num,
      "",
      item.v_goods_info,
      "",
      "");
                }
            }
        }


        #endregion

        /// <summary>
        /// 单据明细删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Deletes the selected row. A row that was saved before is also deleted from storage
            // and logged. Audited or revoked documents are refused.
            if (CurrentSelectOrder != null && CurrentSelectOrder.i_state > 0)
            {
                MessageBoxHelper.TzxMessage("保单单据已经审核，不允许修改编辑", "提示");
                return;
            }
            if (SelectInputModel == null)
            {
                MessageBoxHelper.TzxMessage("请先选中明细项再执行该操作", "提示");
                return;
            }
            // Blank rows, with no goods or goods pk 0, cannot be deleted. A message is shown and
            // the row stays.
            if (SelectInputModel.CurrentObject == null || SelectInputModel.CurrentObject.pk == 0)
            {
                MessageBoxHelper.TzxMessage("选中项未设置商品对象，为空白行", "提示");
            }
            else
            {
                // Only rows with goods are deleted, and only after the user confirms.
                bool isSure = MessageBoxHelper.TzxConfirm("当前项不是空白项，你确定要执行删除选中项的操作？", "提示");
                if (isSure == false)
                {
                    return;
                }
                // The row's Guid is matched against stored items by v_no. Rows never saved have no
                // match and are only removed from the grid.
                inv_purchase_stor_item inv_PurchaseItem = InventoryManager.Instance.GetPurchaseStorItemModel(SelectInputModel.Guid);
                if (inv_PurchaseItem != null)
                {
                    // The log message uses the item's fields read before deletion, whether or not
                    // the delete succeeded.
                    bool iSuccessfull = InventoryManager.Instance.DeletePurchaseStorItem(inv_PurchaseItem.pk);
                    string nRecord = string.Format("{0} {1} 删除当前选中的订单明细条目，所属订单 {2} 明细名称：{3} 明细单号：{4}",
                        PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, inv_PurchaseItem.v_no, inv_PurchaseItem.v_goods_info, inv_PurchaseItem.v_stor_no);
                    SystemLogger.InsertLoggerToSystem("操作日志", nRecord, 0);
                }
                // The row is removed from the page whatever the storage result. Totals are not
                // recomputed here.
                InputGoodsDataSurces.Remove(SelectInputModel);
                dataGridInput.Items.Refresh();
            }
        }

        /// <summary>
        /// 刷新单据明细
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Re-reads the cells from the bound rows without changing the collection.
            dataGridInput.Items.Refresh();
        }

        /// <summary>
        /// 导出单据明细
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEaport_Click(object sender, RoutedEventArgs e)
        {
            bool isRepeal;
            isRepeal = IsContentChange();
            if (isRepeal)
            {
                MessageBoxHelper.TzxMessage("当前订单不存在可以导出的内容", "提示");
            }
        }

        /// <summary>
        /// 选择TAB页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabPurchase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event, so changes in combos or grids inside the tabs
            // also arrive here. Comparing against the last tab index means only a real tab change
            // does anything.
            int currentIndex = tabPurchase.SelectedIndex;
            // Moving to the preview tab loads the list. Moving back reloads the document whose
            // number is in txbPurNo, if there is one.
            if (currentIndex == 1 && TabSelectedIndex == 0)
            {
                loadDataPreview();
            }
            else if (currentIndex == 0 && TabSelectedIndex == 1)
            {
                // A document saved or opened earlier leaves its number in txbPurNo. A new unsaved
                // document leaves it empty, so nothing is reloaded.
                string no = txbPurNo.Text.Trim();
                if (!string.IsNullOrEmpty(no))
                {
                    LoadOrder(no);
                }
            }
            // Stores the index for the next comparison.
            TabSelectedIndex = currentIndex;
        }

        /// <summary>
        /// 根据编码自动载入
        /// </summary>
        /// <param name="no"></param>
        private void LoadOrder(string no)
        {
            // Reloads only the header by number and uses it as CurrentSelectOrder. The rows on the
            // page stay as they are.
            inv_purchase_stor orderModel = InventoryManager.Instance.GetPurchaseStorModel(no);
            if (orderModel != null)
            {
                //加载数据
                CurrentSelectOrder = orderModel;
                // An unaudited document is editable again and keeps a blank row. AddPageInputItems
                // adds nothing if the last row is already blank.
                if (orderModel.i_state == 0)
                {
                    AddPageInputItems();
                    IsEditMode = true;
                }
                else
                {
                    // Audited documents get a green label and revoked ones a red label. Both lose
                    // editing and the blank row.
                    if (orderModel.i_state == 1)
                    {
                        lbOrderStatus.Content = "已审核";
                        lbOrderStatus.Foreground = Brushes.Green;
                    }
                    else if (orderModel.i_state == 2)
                    {
                        lbOrderStatus.Content = "已撤销";
                        lbOrderStatus.Foreground = Brushes.Red;
                    }
                    IsEditMode = false;
                    RemoveEmptyOrderItems();
                }
            }
        }
        /// <summary>
        /// 列表双击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void DataGridRow_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        #region 预览

        /// <summary>
        /// Supplier filter for the preview list. initPageData puts a pk 0 entry named 全部 first, and
        /// pk 0 means no supplier filter.
        /// </summary>
        private ObservableCollection<inv_supplier_info> _supplierDatasPreview;
        /// <summary>
        /// 供应商预览数据
        /// </summary>
        public ObservableCollection<inv_supplier_info> SupplierDatasPreview
        {
            get { return _supplierDatasPreview; }
            set { _supplierDatasPreview = value; OnPropertyChanged("SupplierDatasPreview"); }
        }

        /// <summary>
        /// A null value makes initPageData rebuild the supplier filter list. Once set, the list is
        /// kept across refreshes.
        /// </summary>
        inv_supplier_info _selectSupplierItemPreview;
        /// <summary>
        /// 选中的供应商
        /// </summary>
        public inv_supplier_info SelectSupplierItemPreview
        {
            get
            {
                return _selectSupplierItemPreview;
            }

            set { _selectSupplierItemPreview = value; OnPropertyChanged("SelectSupplierItemPreview"); }
        }

        /// <summary>
        /// The filtered documents shown in the preview grid tzxDataGrid, rebuilt on every
        /// initPageData run.
        /// </summary>
        private ObservableCollection<inv_purchase_stor> _purchaseStorDatas;
        /// <summary>
        /// 进货入库预览单据数据
        /// </summary>
        public ObservableCollection<inv_purchase_stor> PurchaseStorDatas
        {
            get { return _purchaseStorDatas; }
            set { _purchaseStorDatas = value; OnPropertyChanged("PurchaseStorDatas"); }
        }

        /// <summary>
        /// Items of the selected preview document, loaded by rebindPurchaseStorDetials.
        /// initPageData sets it to null before each list refresh.
        /// </summary>
        private ObservableCollection<inv_purchase_stor_item> _purchaseStorItmesDatas;
        /// <summary>
        /// 进货入库预览单据明细数据
        /// </summary>
        public ObservableCollection<inv_purchase_stor_item> PurchaseStorItmesDatas
        {
            get { return _purchaseStorItmesDatas; }
            set { _purchaseStorItmesDatas = value; OnPropertyChanged("PurchaseStorItmesDatas"); }
        }


        /// <summary>
        /// 选中的入库单据
        /// </summary>
        private inv_purchase_stor _selectPurchaseStorModel;
        /// <summary>
        /// 选中的入库单据
        /// </summary>
        public inv_purchase_stor SelectPurchaseStorModel
        {
            get
            {
                return _selectPurchaseStorModel;
            }

            set
            {
                // A non-null selection queues rebindPurchaseStorDetials at Background priority, so
                // the items load after the current UI work finishes. Clearing the selection does
                // not clear the items list.
                _selectPurchaseStorModel = value;

                if (_selectPurchaseStorModel != null)
                {
                    // Application.Current's dispatcher is the UI thread's dispatcher, so the item
                    // load runs on the UI thread whichever thread sets this property.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(rebindPurchaseStorDetials));
                }

                // The change notice goes out before the queued item load runs.
                OnPropertyChanged("SelectPurchaseStorModel");
            }
        }

        private inv_purchase_stor_item _selectPurchaseStorItemModel;
        /// <summary>
        /// 选中的入库商品
        /// </summary>
        public inv_purchase_stor_item SelectPurchaseStorItemModel
        {
            get
            {
                return _selectPurchaseStorItemModel;
            }

            set
            {
                _selectPurchaseStorItemModel = value; OnPropertyChanged("SelectPurchaseStorItemModel");
            }
        }

        /// <summary>
        /// Operator filter for the preview list. A pk 0 entry named 全部 is put first and means no
        /// operator filter.
        /// </summary>
        private ObservableCollection<base_user_account> _accountUsers;
        /// <summary>
        /// 账户下拉框数据
        /// </summary>
        public ObservableCollection<base_user_account> AccountUsers
        {
            get { return _accountUsers; }
            set { _accountUsers = value; OnPropertyChanged("AccountUsers"); }
        }
        base_user_account _selectAccount;
        /// <summary>
        /// 选中的账户
        /// </summary>
        public base_user_account SelectAccount
        {
            get
            {
                return _selectAccount;
            }

            // No change notice is raised, and initPageData also sets the combo's SelectedIndex to
            // 0 to keep the view in step.
            set { _selectAccount = value; }
        }

        /// <summary>
        /// 加载预览数据
        /// </summary>
        public void loadDataPreview()
        {
            // Posts initPageData to the UI dispatcher at Background priority. Callers on a
            // Task.Factory.StartNew worker therefore still touch the controls only on the UI
            // thread.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(initPageData));
        }

        /// <summary>
        /// 设置预览中选中单据的状态
        /// </summary>
        /// <param name="state"></param>
        private void SetOrderStateAndNotify(int state)
        {
            // Changes the selected preview document's state and stores it. Unlike
            // Stock_into_system, it posts no stock records.
            SelectPurchaseStorModel.i_state = state;
            // Any non-zero state stamps the current user and time as auditor. State 0 clears all
            // three audit fields.
            if (state != 0)
            {
                SelectPurchaseStorModel.i_auditor = PublicVariables.CurrentUser.pk;
                SelectPurchaseStorModel.v_auditor = PublicVariables.CurrentUser.v_name;
                SelectPurchaseStorModel.t_audit = DateTime.Now;
            }
            else
            {
                SelectPurchaseStorModel.i_auditor = null;
                SelectPurchaseStorModel.v_auditor = null;
                SelectPurchaseStorModel.t_audit = null;
            }

            // A failed update shows no message, and the object keeps the new state in memory.
            bool iSuccess = InventoryManager.Instance.UpdataPurchaseStor(SelectPurchaseStorModel);
            if (iSuccess)
            {
                MessageBoxHelper.TzxMessage("操作成功！", "提示");
                dateStart.SelectedDate = DateTime.Now.AddDays(-7);
                dateEnd.SelectedDate = DateTime.Now;

                // The reload is started from a worker task, but loadDataPreview posts the work
                // back to the UI dispatcher. The date range is reset to the last seven days first.
                Task.Factory.StartNew(() =>
                {
                    loadDataPreview();
                });
            }
        }

        /// <summary>
        /// 预览界面-打开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnShow_Click(object sender, RoutedEventArgs e)
        {
            // Opens the selected preview document on the entry tab. The text compared here is the
            // warehouse list's placeholder entry and counts as no warehouse.
            if (SelectWarehouseItem == null || SelectWarehouseItem.v_name == "--请选择仓库--")
            {
                MessageBoxHelper.TzxMessage("仓库不能为空", "提示");
                return;
            }
            if (SelectPurchaseStorModel == null)
            {
                MessageBoxHelper.TzxMessage("请先选择订单", "提示");
                return;
            }

            // Real rows of an unsaved document can be saved first, after confirmation. Declining
            // discards them, because the rows are cleared below.
            List<PurchaseInputModel> newPageOriginInputData = InputGoodsDataSurces.ToList();

            //去除最后商品对象为空的一行
            PurchaseInputModel lastModel = newPageOriginInputData.Where(m => m.CurrentObject.pk == 0).FirstOrDefault();
            if (lastModel != null)
            {
                newPageOriginInputData.Remove(lastModel);
            }

            if (newPageOriginInputData != null && newPageOriginInputData.Count > 0)
            {
                if (CurrentSelectOrder == null)
                {
                    if (MessageBoxHelper.TzxConfirm("是否保存单据", "提示"))
                    {
                        KeepDocument_Pay(false);
                    }
                }
            }
            //可以打开了
            CurrentSelectOrder = null;
            // The preview object itself becomes the current document, so later edits on the entry
            // tab change the object shown in the preview list.
            CurrentSelectOrder = SelectPurchaseStorModel;
            //清空现有的商品详细
            InputGoodsDataSurces.Clear();
            // Rebuilds the entry tab for the opened document. This includes its stored rows, its
            // status and, when unaudited, a blank row.
            PageInitial_Add_Status();
            // Switching back raises tabPurchase_SelectionChanged with the last index 1.
            // PageInitial_Add_Status has just put the document number in txbPurNo, so LoadOrder
            // runs for the same document.
            tabPurchase.SelectedIndex = 0;
        }

        /// <summary>
        /// 预览界面-审核
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPreviewAudit_Click(object sender, RoutedEventArgs e)
        {
            // Audits the selected preview document and posts its stock. Only unaudited documents
            // (state 0) are accepted.
            if (SelectPurchaseStorModel == null)
            {
                MessageBoxHelper.TzxMessage("请先选择订单", "提示");
                return;
            }

            if (SelectPurchaseStorModel.i_state > 0)
            {
                MessageBoxHelper.TzxMessage("当前选中订单不可以审核调拨操作", "提示");
                return;
            }
            bool b = false;
            b = MessageBoxHelper.TzxConfirm("确定要审核当前订单吗？", "提示");
            if (b)
            {
                // Called while the preview tab is showing, so Stock_into_system refreshes the
                // preview grid instead of the entry tab's status label.
                Stock_into_system(SelectPurchaseStorModel, 1);
                SystemLogger.InsertLoggerToSystem("操作日志", PublicVariables.CurrentUser.v_name + "在预览界面审核-", 0);
            }
        }

        /// <summary>
        /// 预览界面-撤销
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRepeal_Click(object sender, RoutedEventArgs e)
        {

            // Revokes the selected preview document. Like auditing, it only accepts state 0.
            if (SelectPurchaseStorModel == null)
            {
                MessageBoxHelper.TzxMessage("请先选择订单", "提示");
                return;
            }
            if (SelectPurchaseStorModel.i_state > 0)
            {
                MessageBoxHelper.TzxMessage("当前选中订单不可以审核调拨操作", "提示");
                return;
            }
            bool b = false;
            b = MessageBoxHelper.TzxConfirm("确定要撤消当前订单吗？", "提示");
            if (b)
            {
                // State 2 records the auditor and time but changes no stock, because
                // Stock_into_system only posts stock for state 1 and reversals from 1 to 0.
                Stock_into_system(SelectPurchaseStorModel, 2);
                SystemLogger.InsertLoggerToSystem("操作日志", PublicVariables.CurrentUser.v_name + "在预览界面撤销-" + SelectPurchaseStorModel.v_no, 0);
            }
        }

        /// <summary>
        /// 预览界面-重审
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReAuditOrder_Click(object sender, RoutedEventArgs e)
        {
            if (SelectPurchaseStorModel == null)
            {
                MessageBoxHelper.TzxMessage("请先选择订单", "提示");
                return;
            }

            // Re-audit applies to audited or revoked documents. It returns them to state 0, and
            // for an audited one the posted quantities are reversed.
            if (SelectPurchaseStorModel.i_state == 0)
            {
                MessageBoxHelper.TzxMessage("当前选中订单不可以撤消操作", "提示");
                return;
            }
            bool b = false;
            b = MessageBoxHelper.TzxConfirm("重新审核当前订单吗？", "提示");
            if (b)
            {
                // Going back to 0 from 1 makes Stock_into_system post negated stock. Going back
                // from 2 posts nothing.
                Stock_into_system(SelectPurchaseStorModel, 0);
                SystemLogger.InsertLoggerToSystem("操作日志", PublicVariables.CurrentUser.v_name + "在预览界面重审-", 0);
            }
        }

        /// <summary>
        /// 预览界面-删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeleteOrder_Click(object sender, RoutedEventArgs e)
        {
            // Deletes the selected preview document from storage. Only unaudited documents (state
            // 0) can be deleted.
            if (SelectPurchaseStorModel == null)
            {
                MessageBoxHelper.TzxMessage("请先选择订单", "提示");
                return;
            }
            if (SelectPurchaseStorModel.i_state > 0)
            {
                MessageBoxHelper.TzxMessage("已审核的订单不允许删除", "提示");
                return;
            }
            bool b = false;
            b = MessageBoxHelper.TzxConfirm("确定要删除当前订单吗？", "提示");
            if (b)
            {
                // Number and pk are kept before deletion for the log entry and for the comparison
                // with the open document.
                string orderNo = SelectPurchaseStorModel.v_no;
                int orderPk = SelectPurchaseStorModel.pk;

                b = InventoryManager.Instance.DeletePurchaseStor(SelectPurchaseStorModel.pk);
                if (b)
                {
                    //订单明细全部删除
                    if (CurrentSelectOrder != null)
                    {
                        // If the entry tab holds the deleted document, it is forgotten, so the
                        // next save on that tab inserts a new document instead of updating the
                        // deleted one.
                        if (CurrentSelectOrder.pk == orderPk)
                        {
                            CurrentSelectOrder = null;
                        }
                    }
                    MessageBoxHelper.TzxMessage("删除成功！", "提示");
                    SystemLogger.InsertLoggerToSystem("操作日志", PublicVariables.CurrentUser.v_name + "在预览界面执行删除订单操作，订单号:" + orderNo, 0);
                    dateStart.SelectedDate = DateTime.Now.AddDays(-7);
                    dateEnd.SelectedDate = DateTime.Now;

                    // The list is reloaded through a worker task after the date range is reset, as
                    // in SetOrderStateAndNotify.
                    Task.Factory.StartNew(() =>
                    {
                        loadDataPreview();
                    });
                }
            }
        }

        /// <summary>
        /// 获取对应类型的编码
        /// </summary>
        /// <returns></returns>
        private int GetDocumentType()
        {
            // Maps the operation type to the stored document code: input 0, return 1, use 2,
            // damaged 3.
            int type = 0;
            switch (m_OperType)
            {
                case EPurchaseType.InputOrderType:
                    type = 0;
                    break;
                case EPurchaseType.ReturnOrderType:
                    type = 1;
                    break;
                case EPurchaseType.UseOrderType:
                    type = 2;
                    break;
                case EPurchaseType.DamagedOrderType:
                    type = 3;
                    break;
                // Any other operation type falls back to 0, the code of an input document.
                default:
                    break;
            }
            return type;
        }

        /// <summary>
        /// 预览界面-导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports the preview grid's rows. An empty or unloaded list shows a message instead.
            if (PurchaseStorDatas == null || PurchaseStorDatas.Count == 0)
            {
                MessageBoxHelper.TzxMessage("没有可导出内容", "提示");
                return;
            }
            ExportDataHelper.ExportDataGridSaveAs(true, tzxDataGrid, null);
            SystemLogger.InsertLoggerToSystem("操作日志", PublicVariables.CurrentUser.v_name + "在预览界面执行了导出操作", 0);
        }

        /// <summary>
        /// 预览界面-查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // The worker task only posts initPageData to the UI dispatcher. The query then runs
            // with the filter values as they are when it executes.
            Task.Factory.StartNew(() =>
            {
                loadDataPreview();
            });
        }

        /// <summary>
        /// 加载选中单据的明细
        /// </summary>
        private void rebindPurchaseStorDetials()
        {
            // Loads the selected preview document's items for the lower grid. With no selection,
            // the existing items are cleared.
            if (SelectPurchaseStorModel != null)
            {
                try
                {
                    // Item names are replaced with the current goods name where the goods number
                    // matches a stock-managed goods. Other items keep the name stored at save
                    // time.
                    List<inv_purchase_stor_item> items = InventoryManager.Instance.GetPurchaseStorItemModelList(SelectPurchaseStorModel.pk);
                    if (items != null && GoodsInfoLists != null)
                    {
                        foreach (inv_purchase_stor_item item in items)
                        {
                            base_goods_info goodsInfo = GoodsInfoLists.FirstOrDefault(e => e.v_no == item.v_goods_no);
                            if (goodsInfo != null)
                            {
                                item.v_goods_info = goodsInfo.v_name;
                            }
                        }
                    }
                    // A new collection replaces the old one, so the bound grid refreshes through
                    // the change notice.
                    PurchaseStorItmesDatas = new ObservableCollection<inv_purchase_stor_item>(items);
                }
                catch
                {
                }
            }
            else
            {
                // Exceptions in the try block are swallowed, so a failed load leaves the previous
                // items on screen.
                if (PurchaseStorItmesDatas != null)
                {
                    PurchaseStorItmesDatas.Clear();
                }
            }
        }

        /// <summary>
        /// 初始化预览页面数据
        /// </summary>
        private void initPageData()
        {
            // Refreshes the preview tab's filter lists and its document list. The re-audit button
            // is shown only when the basic parameter AllowReAuditOrder has the value 1; a missing
            // parameter hides it.
            string paramKey = "AllowReAuditOrder";
            mem_basic_parameter reAuditParam = BaseParamManager.Instance.GetBaseParameterModel(paramKey);
            if (reAuditParam != null && reAuditParam.v_value == "1")
            {
                btnReAuditOrder.Visibility = Visibility.Visible;
            }
            else
            {
                btnReAuditOrder.Visibility = Visibility.Collapsed;
            }

            // Supplier and account filter lists are built only on the first run, while nothing is
            // selected. Later refreshes keep the user's filter choices.
            if (SelectSupplierItemPreview == null)
            {
                List<inv_supplier_info> sData = GoodsManagement.Instance.GetSupplierInfoList();
                SupplierDatasPreview = new ObservableCollection<inv_supplier_info>(sData);
                // The pk 0 entry is inserted first when other entries exist and added alone
                // otherwise. In both cases it becomes the default selection, meaning all
                // suppliers.
                inv_supplier_info allSupplier = new inv_supplier_info();
                allSupplier.pk = 0;
                allSupplier.v_name = "全部";
                if (SupplierDatasPreview != null && SupplierDatasPreview.Count > 0)
                {
                    SupplierDatasPreview.Insert(0, allSupplier);
                }
                else
                {
                    SupplierDatasPreview.Add(allSupplier);
                }
                SelectSupplierItemPreview = SupplierDatasPreview.FirstOrDefault();
            }

            // The account filter follows the same first-run rule and the same pk 0 entry meaning
            // all operators.
            if (SelectAccount == null)
            {
                List<base_user_account> accounts = LoginManager.Instance.GetModelList();
                AccountUsers = new ObservableCollection<base_user_account>(accounts);
                base_user_account allAccount = new base_user_account();
                allAccount.v_name = "全部";
                allAccount.pk = 0;
                if (AccountUsers != null && AccountUsers.Count > 0)
                {
                    AccountUsers.Insert(0, allAccount);
                }
                else
                {
                    AccountUsers.Add(allAccount);
                }
                SelectAccount = AccountUsers.FirstOrDefault();
                // Resets the operator combo to the first entry so it matches SelectAccount, which
                // raises no change notice.
                cmboOperate.SelectedIndex = 0;
            }

            // Only documents of this window's type are listed. All of them are fetched and then
            // filtered in memory.
            int documentType = GetDocumentType();
            List<inv_purchase_stor> orders = InventoryManager.Instance.GetPurchaseStorModelList(documentType);
            if (orders != null)
            {
                // The date range is widened to whole days: from 00:00:00 on the start day to
                // 23:59:59 on the end day, both ends included.
                DateTime startTime = Convert.ToDateTime(dateStart.SelectedDate.Value.ToString("yyyy-MM-dd").ToString() + " 00:00:00");
                // Needs both date pickers set. Window_Loaded and the reload callers set them
                // before the list is queried.
                DateTime endTime = Convert.ToDateTime(dateEnd.SelectedDate.Value.ToString("yyyy-MM-dd").ToString() + " 23:59:59");
                // A trimmed number text filters by substring within the date range. Without it,
                // only the date range applies.
                if (!string.IsNullOrEmpty(txbPurchaseNo.Text.Trim()))
                {
                    string purchaseNo = txbPurchaseNo.Text.Trim();
                    orders = orders.Where(e => e.t_make >= startTime && e.t_make <= endTime && e.v_no.Contains(purchaseNo)).ToList();
                }
                else
                {
                    orders = orders.Where(e => e.t_make >= startTime && e.t_make <= endTime).ToList();
                }
                // Supplier and operator filters apply only for a real selection, not the pk 0
                // entry meaning all.
                if (SelectSupplierItemPreview != null && orders != null && orders.Count > 0 && SelectSupplierItemPreview.pk != 0)
                {
                    orders = orders.Where(e => e.i_supplier_pk == SelectSupplierItemPreview.pk).ToList();
                }
                if (SelectAccount != null && orders != null && orders.Count > 0 && SelectAccount.pk != 0)
                {
                    orders = orders.Where(e => e.i_operator_pk == SelectAccount.pk).ToList();
                }
                if (cmbxState.SelectedIndex > 0 && orders != null && orders.Count > 0)
                {
                    // State combo index 0 means all. Index n keeps documents with state n − 1, so
                    // index 2 keeps state 1 (audited).
                    int state = cmbxState.SelectedIndex - 1;
                    orders = orders.Where(e => e.i_state == state).ToList();
                }
            }
            // The items grid is cleared before the list is replaced, so no items from an earlier
            // selection stay on screen.
            PurchaseStorItmesDatas = null;
            PurchaseStorDatas = new ObservableCollection<inv_purchase_stor>(orders);
            // The first document is selected only when none was selected before, and that
            // selection queues its item load. A kept earlier selection is not reselected, so its
            // items stay empty until the user picks a document.
            if (PurchaseStorDatas != null && PurchaseStorDatas.Count > 0 && SelectPurchaseStorModel == null)
            {
                SelectPurchaseStorModel = PurchaseStorDatas.FirstOrDefault();
            }
        }

        #endregion

    }
}
