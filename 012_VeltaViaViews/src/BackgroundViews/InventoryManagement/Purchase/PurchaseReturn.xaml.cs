/*
 * Runs a WPF window for purchase stock documents of one EPurchaseType. It has an editing tab for a
 * single document and a list tab for searching saved documents and acting on them. Grid rows live
 * in InputGoodsDataSurces as PurchaseInputModel objects, usually ending in an empty entry row
 * whose goods pk is 0, which the save, approve and validation paths drop before working.
 * _modifyPurchaseStorModel links the two tabs: null means a new unsaved document, otherwise its
 * i_state (0 unapproved, 1 approved, 2 void) decides read-only mode. UpdateModifyOrderState
 * changes state and posts stock, and loadDataPreview rebuilds the list on the UI dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using QuaviNex.Log;
using ElmeVia.Models.Model;
using GarviTro;
using GarviTro.BLL.InventoryManagement;
using GarviTro.BLL.Login;
using GarviTro.BLL.ParamsSettingManagment;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.BaseInfo.CommodityProjectInfo;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement.Purchase
{
    /// <summary>
    /// PurchaseReturn.xaml 的交互逻辑
    /// </summary>
    public partial class PurchaseReturn : WindowBase
    {
        private ObservableCollection<PurchaseInputModel> _inputGoodsDataSurces;
        /// <summary>
        /// Bound to the entry grid dataGridInput; each element is one goods row, and the last one
        /// is normally the empty entry row appended by AddEstimesData.
        /// </summary>
        public ObservableCollection<PurchaseInputModel> InputGoodsDataSurces { get { return _inputGoodsDataSurces; } set { _inputGoodsDataSurces = value; OnPropertyChanged("InputGoodsDataSurces"); } }
        //定义选中条目
        private PurchaseInputModel _selectInputModel;
        /// <summary>
        /// Row under edit; most grid handlers act on it and return early when it is null, and the
        /// SearchString setter refilters only this row's drop-down.
        /// </summary>
        public PurchaseInputModel SelectInputModel { get { return _selectInputModel; } set { _selectInputModel = value; OnPropertyChanged("SelectInputModel"); } }
        //定义全部商品资料数据集合
        private ObservableCollection<base_goods_info> _goodsInfoLists;
        /// <summary>
        /// Master goods list loaded by LoadData, already limited to goods with i_manage_inv equal
        /// to 1; every row's drop-down is filled from its own copy of this list.
        /// </summary>
        public ObservableCollection<base_goods_info> GoodsInfoLists { get { return _goodsInfoLists; } set { _goodsInfoLists = value; OnPropertyChanged("GoodsInfoLists"); } }
        //商品模糊语句
        private string _serachPlaceHoderStr;
        public string SerachPlaceHoderStr { get { return _serachPlaceHoderStr; } set { _serachPlaceHoderStr = value; OnPropertyChanged("SerachPlaceHoderStr"); } }
        //搜索文本
        private string _searchString;
        /// <summary>
        /// Filters the current row's goods drop-down on every assignment. When the text equals
        /// SerachPlaceHoderStr the search string stays empty, and because Contains with an empty
        /// string matches everything, the row gets the whole GoodsInfoLists back. Example: typing
        /// 12 keeps goods whose name, barcode, short code or number contain 12.
        /// </summary>
        public string SearchString
        {
            get { return _searchString; }
            set
            {
                _searchString = value;
                var searchStr = "";
                if (SearchString != SerachPlaceHoderStr)
                {
                    searchStr = _searchString;
                }
                // Name and number must be non-null; a missing barcode or short code simply does not match.
                var searchDaTalist = GoodsInfoLists.Where(e => e.v_name.Contains(searchStr) || (e.v_barcode != null && e.v_barcode.Contains(searchStr)) || (e.v_short_code != null && e.v_short_code.Contains(searchStr)) || e.v_no.Contains(searchStr)).ToList();
                // The filtered list is applied only to the selected row, so with no row selected
                // the search changes nothing visible, though the change notification is still
                // raised.
                if (SelectInputModel != null)
                {
                    SelectInputModel.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(searchDaTalist);
                }
                OnPropertyChanged("SearchString");
            }
        }
        //定义供应商列表
        private ObservableCollection<inv_supplier_info> _supplierDatas;
        public ObservableCollection<inv_supplier_info> SupplierDatas { get { return _supplierDatas; } set { _supplierDatas = value; OnPropertyChanged("SupplierDatas"); } }
        //定义选中供应商
        private inv_supplier_info _selectSupplierItem;
        /// <summary>
        /// Supplier for the document being edited; AddAndEditGetPurchaseStorOrder copies its pk and
        /// name into the document, and LoadData picks the first supplier for a new document.
        /// </summary>
        public inv_supplier_info SelectSupplierItem { get { return _selectSupplierItem; } set { _selectSupplierItem = value; OnPropertyChanged("SelectSupplierItem"); } }
        //定义仓库列表
        private ObservableCollection<inv_warehouse_info> _warehouseDatas;
        public ObservableCollection<inv_warehouse_info> WarehouseDatas { get { return _warehouseDatas; } set { _warehouseDatas = value; OnPropertyChanged("WarehouseDatas"); } }
        //定义选中仓库
        private inv_warehouse_info _selectWarehouseItem;
        /// <summary>
        /// Target warehouse; btnSave_Click refuses to save while it is null, and LoadData offers
        /// only warehouses whose v_parent_no is not 0.
        /// </summary>
        public inv_warehouse_info SelectWarehouseItem { get { return _selectWarehouseItem; } set { _selectWarehouseItem = value; OnPropertyChanged("SelectWarehouseItem"); } }
        //总入库数量
        private decimal _totalInputNum;
        /// <summary>
        /// These totals are recomputed from every row by CalculateTotalData rather than kept in
        /// step on each edit, so they change only after that method runs.
        /// </summary>
        public decimal TotalInputNum
        {
            get { return _totalInputNum; }
            set
            {
                _totalInputNum = value;
                OnPropertyChanged("TotalInputNum");
            }
        }
        //总入库金额
        private decimal _totalInputMoney;
        public decimal TotalInputMoney { get { return _totalInputMoney; } set { _totalInputMoney = value; OnPropertyChanged("TotalInputMoney"); } }

        //总赠送数量
        private decimal _totalGiveCount;
        public decimal TotalGiveCount { get { return _totalGiveCount; } set { _totalGiveCount = value; OnPropertyChanged("TotalGiveCount"); } }
        //控制窗体编辑控件
        private bool _isEditMode;
        /// <summary>
        /// Bound to the editing controls; set false once the loaded or saved document is approved
        /// or void, and true for new or unapproved documents.
        /// </summary>
        public bool IsEditMode { get { return _isEditMode; } set { _isEditMode = value; OnPropertyChanged("IsEditMode"); } }
        //定义当前修改的订单        
        private inv_purchase_stor _modifyPurchaseStorModel;
        //定义采购入库类型
        private EPurchaseType _currentInputType;
        //定义选择tab项
        private int _selectTabIndex;

        /// <summary>
        /// Starts as an order-type document with no loaded document, so the window opens in
        /// new-document mode; the bound collections are created before InitializeComponent runs.
        /// </summary>
        public PurchaseReturn()
        {
            this.SerachPlaceHoderStr = "搜索：编号，名称....";
            this.InputGoodsDataSurces = new ObservableCollection<PurchaseInputModel>();
            this.GoodsInfoLists = new ObservableCollection<base_goods_info>();
            this.WarehouseDatas = new ObservableCollection<inv_warehouse_info>();
            this.IsEditMode = true;
            _modifyPurchaseStorModel = null;
            this._currentInputType = EPurchaseType.InputOrderType;
            this._selectTabIndex = 0;
            InitializeComponent();
        }
        /// <summary>
        /// Sets the document type that TransInputTypeDocument maps to an integer; it steers
        /// numbering in GetCurrentLastOrderSerial, the stored i_document_type and which documents
        /// loadDataPreview lists.
        /// </summary>
        public PurchaseReturn(EPurchaseType oType):this()
        {
            this._currentInputType = oType;
        }


        #region 订单入库
        /// <summary>
        /// 打开订单窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>        
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            // Writes the action to the operation log, then switches to the list tab; the tab
            // change itself triggers tabPurchase_SelectionChanged, which loads the list.
            string remark = string.Format("用户：{0}({1})操作采购入库", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("operation_logger", remark);
            this.tabPurchase.SelectedIndex = 1;
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 加载订单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PurchaseReturn_Loaded(object sender, RoutedEventArgs e)
        {
            // LoadData runs first; the seven-day range set afterwards is what loadDataPreview
            // later reads through SelectedDate.Value.
            LoadData();

            this.dateStart.SelectedDate = DateTime.Now.AddDays(-7);
            this.dateEnd.SelectedDate = DateTime.Now;
        }
        private void comboBoxGoodsInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Fills the selected row from the goods picked in the drop-down. An existing barcode
            // is kept, the purchase price falls back to 0 when the goods has none, and a new empty
            // row is appended before the unit lists are built.
            var comboBox = sender as ZenrarenSearchComboBoxEx;
            if (comboBox == null)
                return;
            if (this.SelectInputModel == null)
                return;
            var selectItem = comboBox.SelectedItem as base_goods_info;
            if (selectItem == null)
                return;
            this.SelectInputModel.Name = selectItem.v_name;
            this.SelectInputModel.UnitName = selectItem.v_unit_name;
            if (string.IsNullOrEmpty(this.SelectInputModel.Barcode))
            {
                this.SelectInputModel.Barcode = selectItem.v_barcode;
            }
            this.SelectInputModel.PurchasePirce = selectItem.f_purchase_price.HasValue ? selectItem.f_purchase_price.Value : 0;
            // Picking goods on the last row gives it a Name, so this call adds a fresh empty row
            // below it right away.
            this.AddEstimesData();

            //初始化对象
            var goodsUnitList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsUnitRelationModelList(selectItem.pk);
            // Goods without unit relations get one synthetic unit with the row's unit name, a
            // conversion rate of 1 and the goods' purchase price, so code that later reads
            // RelationObject.f_conversionrate finds a unit.
            if (goodsUnitList == null || goodsUnitList.Count == 0)
            {
                // The lists are created only when missing and otherwise cleared, so a row
                // switching to other goods does not keep units of the previous goods.
                if (this.SelectInputModel.GoodsMultiUnits == null)
                {
                    this.SelectInputModel.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                    this.SelectInputModel.GiveGoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                }
                this.SelectInputModel.GoodsMultiUnits.Clear();
                this.SelectInputModel.GiveGoodsMultiUnits.Clear();
                var goodsRelation = new base_goods_unit_relation();
                goodsRelation.v_unit_name = this.SelectInputModel.UnitName;
                goodsRelation.f_conversionrate = 1;
                goodsRelation.f_purchase_price = selectItem.f_purchase_price.HasValue ? selectItem.f_purchase_price.Value : 0;
                this.SelectInputModel.GoodsMultiUnits.Add(goodsRelation);
                this.SelectInputModel.RelationObject = goodsRelation;

                var giveGoodsRelation = new base_goods_unit_relation();
                giveGoodsRelation.v_unit_name = this.SelectInputModel.UnitName;
                giveGoodsRelation.f_conversionrate = 1;
                giveGoodsRelation.f_purchase_price = selectItem.f_purchase_price.HasValue ? selectItem.f_purchase_price.Value : 0;
                this.SelectInputModel.GiveGoodsMultiUnits.Add(goodsRelation);
                this.SelectInputModel.GiveRelationObject = goodsRelation;

            }
            else
            {
                // With stored unit relations, both the purchase and the give lists are built from
                // the same list and default to its first entry.
                this.SelectInputModel.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(goodsUnitList);
                this.SelectInputModel.RelationObject = this.SelectInputModel.GoodsMultiUnits.FirstOrDefault();
                this.SelectInputModel.GiveGoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(goodsUnitList);
                this.SelectInputModel.GiveRelationObject = this.SelectInputModel.GiveGoodsMultiUnits.FirstOrDefault();
            }
        }
        private void comboBoxGoodsInfo_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on the goods combo box adds a new empty row when the current last row already
            // has a Name.
            if (e.Key == Key.Return)
            {
                this.AddEstimesData();
            }
        }

        /// <summary>
        /// 自动编号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridInput_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row shows 1 as its header.
            e.Row.Header = e.Row.GetIndex() + 1;//行号
        }
        private void comboBoxGoodsUnits_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing the unit resets the row price to that unit's purchase price and recomputes
            // the row total. Example: a unit priced 24 with InputNum 2 gives TotalMoney 48. A unit
            // without a price leaves both values as they were.
            if (this.SelectInputModel != null && this.SelectInputModel.RelationObject != null)
            {
                if (this.SelectInputModel.RelationObject.f_purchase_price.HasValue)
                {
                    this.SelectInputModel.PurchasePirce = this.SelectInputModel.RelationObject.f_purchase_price.Value;
                    this.SelectInputModel.TotalMoney = this.SelectInputModel.RelationObject.f_purchase_price.Value * this.SelectInputModel.InputNum;
                }
            }
        }

        /// <summary>
        /// 响应回车切换焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridInput_KeyDown(object sender, KeyEventArgs e)
        {
            // Turns Enter and Tab into a fixed path through the grid: barcode, then goods name,
            // then the numeric boxes, and from the total money box on to the next row's goods
            // combo box. belofocusIndex holds the row index from before any focus move, so the
            // helper lookups target the row the key was pressed in.
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                var belofocusIndex = this.dataGridInput.SelectedIndex;//焦点
                var currentFocus = Keyboard.FocusedElement as UIElement;
                int columnIndex = 0;
                if (currentFocus == null)
                {
                    return;
                }
                // Marking the key handled stops the grid's own Enter or Tab processing, so only
                // the moves made below take place.
                e.Handled = true;
                currentFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                columnIndex = this.dataGridInput.Columns.IndexOf(this.dataGridInput.CurrentColumn);
                var focusTextBox = currentFocus as ZenrarenTextBoxEx;
                if (focusTextBox != null)
                {
                    // Leaving the barcode cell forces column index 2 as the current column. With
                    // an empty barcode, focus goes back when the row has no goods name yet, or
                    // forward when it has one, and handling ends there.
                    if (focusTextBox != null && focusTextBox.Name == "textBoxBarcode")
                    {
                        //专门处理切换下一个单元格，导致的输入条码，焦点定位到下一个单元格导致的问题
                        var nameCell = this.dataGridInput.SelectedCells[2];
                        columnIndex =2;
                        this.dataGridInput.CurrentColumn = nameCell.Column;
                        if (string.IsNullOrEmpty(focusTextBox.InputValue))
                        {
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
                if (this.dataGridInput.CurrentCell.Column == null)
                    return;
                // On the name column the first item of the drop-down is accepted and focus goes
                // straight to the quantity box in column 5; with no items in the drop-down nothing
                // else happens.
                if (this.dataGridInput.CurrentCell.Column.DisplayIndex == 2)
                {
                    //切换到聚焦名称
                    var childElement = DataGridHelper.FindElementName(this.dataGridInput, columnIndex, belofocusIndex, "comboBoxGoodsInfo");
                    if (childElement != null)
                    {
                        var comboBox = childElement as ZenrarenSearchComboBoxEx;
                        if (comboBox != null)
                        {
                            if (comboBox.Items.Count > 0)
                            {
                                comboBox.SelectedIndex = 0;
                                comboBox.IsDropDownOpen = false;
                            }
                            else
                                return;
                            currentFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                            //聚焦数量
                            var inputNumChildElement = DataGridHelper.FindElementName(this.dataGridInput, 5, belofocusIndex, "textBoxInputNum");
                            if (inputNumChildElement != null)
                            {
                                var inputTxb = inputNumChildElement as ZenrarenDecmalTextBoxEx;
                                if (inputTxb != null)
                                {
                                    inputTxb.Focus();
                                    inputTxb.SelectAll();
                                }
                            }
                        }
                    }
                }
                else if (this.dataGridInput.CurrentCell.Column.DisplayIndex == this.dataGridInput.Columns.Count - 1)
                {
                    //最后一列
                    if (belofocusIndex == this.dataGridInput.SelectedIndex)
                    {
                        // On the last column focus moves to the last element only when the earlier
                        // focus move did not change the selected row.
                        currentFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Last));
                    }
                }
                else
                {
                    // Other columns: focus moves one more step, then the numeric box in the now
                    // current column is looked up.
                    if (currentFocus != null)
                    {
                        currentFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                    columnIndex = this.dataGridInput.Columns.IndexOf(this.dataGridInput.CurrentColumn);
                    var childElement = DataGridHelper.FindElementName(this.dataGridInput, columnIndex, belofocusIndex, "textBoxInputNum");
                    if (childElement != null)
                    {
                        var txb = childElement as ZenrarenDecmalTextBoxEx;
                        if (txb == null)
                            return;
                        // A box whose Tag contains TotalMoney ends the row: the next row becomes
                        // SelectInputModel and its goods combo box opens with focus.
                        // InputGoodsDataSurces must hold an element at the incremented index,
                        // which the empty entry row appended by AddEstimesData normally supplies.
                        if (txb.Tag != null && txb.Tag.ToString().Contains("TotalMoney"))
                        {
                            belofocusIndex++;
                            //切换到聚焦名称
                            var childComoboxElement = DataGridHelper.FindElementName(this.dataGridInput, 2, belofocusIndex, "comboBoxGoodsInfo");
                            if (childComoboxElement != null)
                            {
                                var comboBox = childComoboxElement as ZenrarenSearchComboBoxEx;
                                if (comboBox != null)
                                {
                                    SelectInputModel = this.InputGoodsDataSurces[belofocusIndex];
                                    comboBox.IsDropDownOpen = true;
                                    comboBox.Focus();
                                }
                            }
                        }
                        else
                        {
                            // Any other numeric box gets focus with its text selected, so typing
                            // replaces the value.
                            txb.Focus();
                            txb.SelectAll();
                        }

                    }
                }

            }

        }
        /// <summary>
        /// 添加商品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGoodsSelect_Click(object sender, RoutedEventArgs e)
        {
            // Opens CommoditySelectWindow with the pks already on the grid, then builds one row
            // per returned goods. InputMultiple is the conversion rate given to the synthetic unit
            // of goods that have no unit relations.
            const int InputMultiple = 1;
            if (this.IsInputOrderReadOnly())
            {
                MessageBoxHelper.Instance.ShowMessage("当前订单已审核,您无法修改入库商品", "系统提示");
                return;
            }
            #region 商品多选框
            List<int> _existsGoodsId = new List<int>();
            // Only rows with a CurrentObject are passed as already chosen; the empty entry row
            // contributes nothing.
            foreach (var item in InputGoodsDataSurces)
            {
                if (item.CurrentObject != null)
                {
                    _existsGoodsId.Add(item.CurrentObject.pk);
                }
            }
            CommoditySelectWindow commForm = new CommoditySelectWindow(_existsGoodsId);
            commForm.ShowDialog();
            #endregion
            //遍历商品
            if (commForm.GoodsDic != null && commForm.GoodsDic.Count > 0)
            {
                // The empty entry row is removed only when something was chosen, so new rows
                // follow the existing goods and AddEstimesData can append a fresh empty row at the
                // end.
                var currentItem = InputGoodsDataSurces.Where(m => m.CurrentObject.pk == 0).FirstOrDefault();
                if (currentItem != null)
                {
                    InputGoodsDataSurces.Remove(currentItem);
                }
            }
            //设置商品计量单位
            foreach (var item in commForm.GoodsDic)
            {
                // Entries whose value is null are skipped and produce no row.
                if (item.Value == null)
                    continue;
                var inputModel = new PurchaseInputModel();
                inputModel.Guid = Guid.NewGuid().ToString();
                inputModel.Name = item.Value.v_name;
                inputModel.Barcode = item.Value.v_barcode;
                inputModel.UnitName = item.Value.v_unit_name;
                var goodsInfo = this.GoodsInfoLists.ToList();
                // Each row gets its own copy of the master list, so filtering one row's drop-down
                // through SearchString leaves the other rows unchanged.
                inputModel.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(goodsInfo);
                var currentInfoitem = inputModel.GoodsInfoDataSource.Where(m => m.pk == item.Key).FirstOrDefault();
                if (currentInfoitem != null)
                {
                    inputModel.CurrentObject = currentInfoitem;
                    inputModel.PurchasePirce = currentInfoitem.f_purchase_price.HasValue ? item.Value.f_purchase_price.Value : 0;
                }
                
                //初始化对象
                var goodsUnitList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsUnitRelationModelList(item.Key);
                if (goodsUnitList == null || goodsUnitList.Count == 0)
                {
                    inputModel.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                    inputModel.GoodsMultiUnits.Clear();
                    var goodsRelation = new base_goods_unit_relation();
                    goodsRelation.v_unit_name = item.Value.v_unit_name;
                    goodsRelation.f_conversionrate = InputMultiple;
                    goodsRelation.f_purchase_price = item.Value.f_purchase_price.HasValue ? item.Value.f_purchase_price.Value : 0;
                    inputModel.GoodsMultiUnits.Add(goodsRelation);
                    inputModel.RelationObject = goodsRelation;

                    var giveGoodsRelation = new base_goods_unit_relation();
                    giveGoodsRelation.v_unit_name = item.Value.v_unit_name;
                    giveGoodsRelation.f_conversionrate = InputMultiple;
                    giveGoodsRelation.f_purchase_price = item.Value.f_purchase_price.HasValue ? item.Value.f_purchase_price.Value : 0;
                    inputModel.GiveGoodsMultiUnits.Add(giveGoodsRelation);
                    inputModel.GiveRelationObject = giveGoodsRelation;

                }
                else
                {
                    inputModel.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(goodsUnitList);
                    inputModel.RelationObject = inputModel.GoodsMultiUnits.FirstOrDefault();
                    inputModel.GiveGoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(goodsUnitList);
                    inputModel.GiveRelationObject = inputModel.GiveGoodsMultiUnits.FirstOrDefault();
                }
                InputGoodsDataSurces.Add(inputModel);
            }
            // Ends with a new empty row below the added goods, provided the last row now has a
            // Name.
            this.AddEstimesData();

        }
        /// <summary>
        /// 订单入库 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in a fixed order: warehouse, then read-only state, then non-empty rows;
            // only when all pass does SaveAddOrUpdateData run, and it makes its own check for zero
            // quantities.
            if (this.SelectWarehouseItem == null)
            {
                MessageBoxHelper.Instance.ShowMessage("请选择一个入库仓库", "系统提示");
                return;
            }
            if (this.IsInputOrderReadOnly())
            {
                MessageBoxHelper.Instance.ShowMessage("当前订单已审核,您无法修改入仓采购信息", "系统提示");
                return;
            }
            if (IsInputDataEmpty())
            {
                MessageBoxHelper.Instance.ShowMessage("当前入库订单商品数据为空", "系统提示");
                return;
            }
            this.SaveAddOrUpdateData(false);
            // The log entry is written only when a document exists after the save, whether it was
            // just created or was already loaded.
            if (this._modifyPurchaseStorModel != null)
            {
                string operateRemark = string.Format("用户：{0}({1})保存入库订单，订单号{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this._modifyPurchaseStorModel.v_no);
                SystemLogger.InsertLoggerToSystem("operation_logger", operateRemark);
            }
        }
        /// <summary>
        /// 保存并审核
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReAudit_Click(object sender, RoutedEventArgs e)
        {
            // Save-and-approve. A new document is confirmed, validated and saved with isContinue
            // true, which approves it without the second question. A stored document is approved
            // as stored through UpdateModifyOrderState, without saving the grid first, and then
            // the empty row is dropped because the document is now read-only.
            if (this.IsInputOrderReadOnly())
            {
                MessageBoxHelper.Instance.ShowMessage("当前订单已审核,您无法修改入仓采购信息", "系统提示");
                return;
            }
            if (IsInputDataEmpty())
            {
                MessageBoxHelper.Instance.ShowMessage("当前入库订单商品数据为空", "系统提示");
                return;
            }
            if (_modifyPurchaseStorModel == null)
            {
                var isAdd = MessageBoxHelper.Instance.ShowConfirm("保存当前入库订单,并且直接审核订单,审核后订单库存增加,是否确认保存？", "系统提示");
                if (!isAdd)
                    return;
                // CheckInputDataValid runs the zero-quantity check before anything is stored, so a
                // bad row stops the save with its line number.
                if (!CheckInputDataValid())
                    return;
                this.SaveAddOrUpdateData(true);
            }
            else
            {
                this.UpdateModifyOrderState(_modifyPurchaseStorModel, 1);
                var lastItem = this.InputGoodsDataSurces.Where(m => m.CurrentObject.pk == 0).FirstOrDefault();
                if (lastItem != null)
                {
                    this.InputGoodsDataSurces.Remove(lastItem);
                }
                string operateRemark = string.Format("用户：{0}({1})操作操作订单审核，订单号{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this._modifyPurchaseStorModel.v_no);
                SystemLogger.InsertLoggerToSystem("operation_logger", operateRemark);
            }
        }
        /// <summary>
        /// 删除选中商品行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsInputOrderReadOnly())
            {
                MessageBoxHelper.Instance.ShowMessage("当前订单已审核,您无法修改入库商品", "系统提示");
                return;
            }
            if (this.SelectInputModel == null)
            {
                MessageBoxHelper.Instance.ShowMessage("请选择一行入库商品", "系统提示");
                return;
            }
            // The empty entry row has goods pk 0 and cannot be deleted, which keeps one row free
            // for typing.
            if (this.SelectInputModel.CurrentObject == null || this.SelectInputModel.CurrentObject.pk == 0)
            {
                MessageBoxHelper.Instance.ShowMessage("当前选中行商品为空", "系统提示");
                return;
            }
            var isDelete = MessageBoxHelper.Instance.ShowConfirm("是否确认删除当前选中的入库商品", "系统提示");
            if (!isDelete)
                return;
            // The row Guid is the stored item's v_no (AddAndEditGetPurchaseItemOrders writes it,
            // LoadOrderItems reads it back), so saved rows are found and deleted in the database;
            // unsaved rows have no match and are only removed from the grid.
            var storItem = InventoryManager.Instance.GetPurchaseStorItemModel(this.SelectInputModel.Guid);
            if (storItem != null)
            {
                InventoryManager.Instance.DeletePurchaseStorItem(storItem.pk);
                string operateRemark = string.Format("用户：{0}({1})删除入库商品{2}({3})，订单号{4}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, storItem.v_no, storItem.v_goods_info, storItem.v_stor_no);
                SystemLogger.InsertLoggerToSystem("operation_logger", operateRemark);
            }
            this.InputGoodsDataSurces.Remove(this.SelectInputModel);
            // Refreshing regenerates the rows, so dataGridInput_LoadingRow renumbers the row
            // headers after the removal.
            this.dataGridInput.Items.Refresh();
        }
        /// <summary>
        /// 刷新入库商品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.dataGridInput.Items.Refresh();
        }
        /// <summary>
        /// 导出入库商品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEaport_Click(object sender, RoutedEventArgs e)
        {
            // Shows a message when no goods rows remain; the check ignores empty entry rows.
            if (IsInputDataEmpty())
            {
                MessageBoxHelper.Instance.ShowMessage("当前入库订单商品数据为空", "系统提示");
            }
        }
        /// <summary>
        /// 数量、进价、金额输入完成后重新计算
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxInput_LostFocus(object sender, RoutedEventArgs e)
        {
            // Keeps quantity, price and total consistent when a numeric box loses focus, using its
            // Tag to know which field was edited. Example: quantity 3 with price 2.5 gives total
            // 7.5; a total of 10 with quantity 4 gives price 2.5, and with quantity 0 the price is
            // left alone.
            if (this.SelectInputModel == null)
                return;
            var textBox = sender as ZenrarenDecmalTextBoxEx;
            if (textBox != null && textBox.Tag != null)
            {
                switch (textBox.Tag.ToString())
                {
                    case "InputNum":
                        this.SelectInputModel.TotalMoney = textBox.InputValue * this.SelectInputModel.PurchasePirce;
                        break;
                    case "PurchasePirce":
                        this.SelectInputModel.TotalMoney = textBox.InputValue * this.SelectInputModel.InputNum;
                        break;
                    case "TotalMoney":
                        if (this.SelectInputModel.InputNum != 0)
                        {
                            this.SelectInputModel.PurchasePirce = this.SelectInputModel.TotalMoney / this.SelectInputModel.InputNum;
                        }
                        break;
                }
                // When the total is still zero after the switch, it is recomputed as the edited
                // box's value times the row price.
                if (this.SelectInputModel.TotalMoney == 0)
                {
                    this.SelectInputModel.TotalMoney = textBox.InputValue * this.SelectInputModel.PurchasePirce;
                }
            }
            // Totals are refreshed even when the sender is not a tagged numeric box.
            this.CalculateTotalData();
        }
        /// <summary>
        /// 新增入库单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Starts a new document. Pending work is offered first: an unsaved grid can be saved,
            // and an unapproved stored document can be approved; approved or void documents are
            // left as they are.
            var inputItems = this.InputGoodsDataSurces.ToList();
            var lastItem = inputItems.Where(m => m.CurrentObject.pk == 0).FirstOrDefault();
            if (lastItem != null)
            {
                inputItems.Remove(lastItem);
            }
            if (inputItems != null && inputItems.Count > 0)
            {
                if (_modifyPurchaseStorModel == null)
                {
                    var isSave = MessageBoxHelper.Instance.ShowConfirm("当前订单未保存,是否保存当前订单数据", "系统提示");
                    if (isSave)
                    {
                        this.SaveAddOrUpdateData(false);
                        if (_modifyPurchaseStorModel != null)
                        {
                            SystemLogger.InsertLoggerToSystem("operation_logger", PublicVariables.CurrentUser.v_name + "保存入库订单,订单号" + _modifyPurchaseStorModel.v_no);
                        }
                    }
                }
                else if (_modifyPurchaseStorModel.i_state == 0)
                {
                    var isAudit = MessageBoxHelper.Instance.ShowConfirm("当前订单未审核,是否确认审核当前订单", "系统提示");
                    if (isAudit)
                    {
                        this.UpdateModifyOrderState(_modifyPurchaseStorModel, 1);
                        SystemLogger.InsertLoggerToSystem("operation_logger", PublicVariables.CurrentUser.v_name + "审核入库订单,订单号" + _modifyPurchaseStorModel.v_no);
                    }
                }
            }
            // Assigning the backing field skips the SelectInputModel change notification.
            this.IsEditMode = true;
            this._selectInputModel = null;
            this.InputGoodsDataSurces.Clear();
            // Two AddEstimesData calls cover both cases: while a read-only document is still
            // referenced this first call returns without adding, and the second, after the
            // reference is cleared, adds the row; when this call already added an empty row, the
            // second sees a last row without a Name and adds nothing.
            this.AddEstimesData();
            this.TotalGiveCount = 0;
            this.TotalInputMoney = 0;
            this.TotalInputNum = 0;
            this.lbOrderStatus.Content = "入库单状态:新增";
            this.lbOrderStatus.Foreground = Brushes.Black;
            this.txbPurNo.Text = "";
            this.txbAuditName.Text = "";
            this.dateAudit.SelectedDate = null;
            _modifyPurchaseStorModel = null;
            this.AddEstimesData();
        }

        #region 提取

        /// <summary>
        /// 验证当前数据是否有效
        /// </summary>
        /// <returns>True:验证有效 False:无效</returns>
        private bool CheckInputDataValid()
        {
            var datalist = this.InputGoodsDataSurces.ToList();
            var lastItem = datalist.Where(e => e.CurrentObject.pk == 0).FirstOrDefault();
            // List.Remove with null returns false and leaves the list unchanged, so a grid without
            // an empty row is handled.
            datalist.Remove(lastItem);
            if (datalist.Count == 0)
            {
                MessageBoxHelper.Instance.ShowMessage("当前入库订单商品数据为空", "系统提示");
                return false;
            }
            else
            {
                var lineCount = 0;
                var isError = false;
                foreach (var item in datalist)
                {
                    lineCount++;
                    if (item.InputNum == 0)
                    {
                        isError = true;
                        break;
                    }
                }
                if (isError)
                {
                    MessageBoxHelper.Instance.ShowMessage("保存失败,第" + lineCount.ToString() + "行商品入库数量不能为空", "系统提示");
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 加载入库单编辑数据
        /// </summary>
        private void LoadData()
        {
            // Loads the lookup lists, then fills the header either for a new document or from
            // _modifyPurchaseStorModel. All header and row loading sits inside the supplier check,
            // so with no suppliers neither is loaded.
            this.IsEditMode = true;
            this.dateOrder.SelectedDate = DateTime.Now;
            this.txbOperater.Text = PublicVariables.CurrentUser.v_name;
            var goodsList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsModelList();
            if (goodsList != null && goodsList.Count > 0)
            {
                // GetValueOrDefault treats a missing i_manage_inv as 0, so such goods are excluded
                // along with every value other than 1.
                goodsList = goodsList.Where(e => e.i_manage_inv.GetValueOrDefault() == 1).ToList();
            }
            this.GoodsInfoLists = new ObservableCollection<base_goods_info>(goodsList);
            var supplierList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetSupplierInfoList();
            this.SupplierDatas = new ObservableCollection<inv_supplier_info>(supplierList);
            // Warehouses whose v_parent_no equals 0 are left out of the selection list.
            var warehouseList = InventoryManager.Instance.GetWarehouseModelList().Where(e => e.v_parent_no != "0");
            this.WarehouseDatas = new ObservableCollection<inv_warehouse_info>(warehouseList);
            if (SupplierDatas != null && SupplierDatas.Count > 0)
            {
                if (_modifyPurchaseStorModel == null)
                {
                    SelectSupplierItem = SupplierDatas.FirstOrDefault();
                    SelectWarehouseItem = WarehouseDatas.FirstOrDefault();
                    this.AddEstimesData();
                    this.lbOrderStatus.Content = "入库单状态:新增";
                }
                else
                {
                    SelectSupplierItem = SupplierDatas.Where(e => e.pk == _modifyPurchaseStorModel.i_supplier_pk).FirstOrDefault();
                    SelectWarehouseItem = WarehouseDatas.Where(e => e.pk == _modifyPurchaseStorModel.i_warehouse_pk).FirstOrDefault();
                    this.txbPurNo.Text = _modifyPurchaseStorModel.v_no;
                    this.dateOrder.SelectedDate = _modifyPurchaseStorModel.t_make;
                    this.txbRemark.Text = _modifyPurchaseStorModel.v_remark;
                    // Approved or void documents load their rows without a new empty row;
                    // unapproved ones also get an empty row for further entry.
                    if (_modifyPurchaseStorModel.i_state > 0)
                    {
                        this.txbAuditName.Text = _modifyPurchaseStorModel.v_auditor;
                        this.dateAudit.SelectedDate = _modifyPurchaseStorModel.t_audit;
                        this.LoadOrderItems();
                    }
                    else
                    {
                        this.LoadOrderItems();
                        this.AddEstimesData();
                    }
                    if (_modifyPurchaseStorModel.i_state == 0)
                    {
                        this.lbOrderStatus.Content = "入库单状态:未审核";
                        this.lbOrderStatus.Foreground = Brushes.Red;
                    }
                    else if (_modifyPurchaseStorModel.i_state == 1)
                    {
                        this.lbOrderStatus.Content = "入库单状态:已审核";
                        // For states 1 and 2 the auditor box and audit date are set to the current
                        // user and time, replacing the stored values assigned above.
                        this.txbAuditName.Text = PublicVariables.CurrentUser.v_name;
                        this.dateAudit.SelectedDate = DateTime.Now;
                        this.lbOrderStatus.Foreground = Brushes.Green;
                        this.IsEditMode = false;
                    }
                    else if (_modifyPurchaseStorModel.i_state == 2)
                    {
                        this.lbOrderStatus.Content = "入库单状态:已作废";
                        this.txbAuditName.Text = PublicVariables.CurrentUser.v_name;
                        this.dateAudit.SelectedDate = DateTime.Now;
                        this.lbOrderStatus.Foreground = Brushes.Red;
                        this.IsEditMode = false;
                    }
                }
            }
            // Totals are computed last, after all rows are present.
            this.CalculateTotalData();
        }
        /// <summary>
        /// 加载当前订单的入库商品
        /// </summary>
        private void LoadOrderItems()
        {
            // Turns each stored item of the current document into a grid row. Stored quantities,
            // prices and money are copied, unit lists are rebuilt from the goods' relations, and
            // the stored conversion rate and stock figure are then written onto the chosen unit
            // and goods. An exception is logged and ends the loop, keeping the rows added so far.
            const int InputMultiple = 1;
            LogHelper.WriteInfoLog(typeof(PurchaseReturn), "开始加载入库订单商品");
            try
            {
                if (_modifyPurchaseStorModel == null)
                    return;
                var itemList = InventoryManager.Instance.GetPurchaseStorItemModelList(_modifyPurchaseStorModel.pk);
                foreach (var storItem in itemList)
                {
                    var inputModel = new PurchaseInputModel();
                    // The item v_no becomes the row Guid; AddAndEditGetPurchaseItemOrders writes
                    // it back, which ties the row to the same stored item across saves and lets
                    // btnDelete_Click find it.
                    inputModel.Guid = storItem.v_no;
                    inputModel.GiveMoney = storItem.f_give_money.Value;
                    inputModel.GiveNum = storItem.f_give_num.Value;
                    inputModel.InputNum = storItem.f_purchas_num.Value;
                    inputModel.PurchasePirce = storItem.f_purchas_price.Value;
                    inputModel.TotalMoney = storItem.f_storage_money.Value;
                    inputModel.Name = storItem.v_goods_info;
                    var goodsInfo = this.GoodsInfoLists.ToList();
                    inputModel.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(goodsInfo);
                    var currentInfoitem = inputModel.GoodsInfoDataSource.Where(e => e.pk == storItem.i_goods_pk).FirstOrDefault();
                    if (currentInfoitem != null)
                    {
                        inputModel.UnitName = currentInfoitem.v_unit_name;
                        inputModel.Barcode = currentInfoitem.v_barcode;
                        inputModel.Pk = storItem.pk;
                        inputModel.RetailPrice = currentInfoitem.f_retail_price.Value;
                        inputModel.CurrentObject = currentInfoitem;
                    }
                    var goodsUnitList = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetGoodsUnitRelationModelList(storItem.i_goods_pk.Value);
                    if (goodsUnitList == null || goodsUnitList.Count == 0)
                    {
                        inputModel.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                        inputModel.GoodsMultiUnits.Clear();
                        inputModel.GiveGoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                        inputModel.GiveGoodsMultiUnits.Clear();
                        var goodsRelation = new base_goods_unit_relation();
                        // Without unit relations the synthetic unit takes the stored input unit
                        // name rather than the goods' current unit name.
                        goodsRelation.v_unit_name = storItem.v_input_unit;
                        goodsRelation.f_conversionrate = InputMultiple;
                        goodsRelation.f_purchase_price = currentInfoitem.f_purchase_price.HasValue ? currentInfoitem.f_purchase_price.Value : 0;
                        inputModel.GoodsMultiUnits.Add(goodsRelation);
                        inputModel.RelationObject = goodsRelation;
                        var giveGoodsRelation = new base_goods_unit_relation();
                        giveGoodsRelation.v_unit_name = storItem.v_input_unit;
                        giveGoodsRelation.f_conversionrate = InputMultiple;
                        giveGoodsRelation.f_purchase_price = currentInfoitem.f_purchase_price.HasValue ? currentInfoitem.f_purchase_price.Value : 0;
                        inputModel.GiveGoodsMultiUnits.Add(giveGoodsRelation);
                        inputModel.GiveRelationObject = giveGoodsRelation;
                    }
                    else
                    {
                        inputModel.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(goodsUnitList);
                        inputModel.RelationObject = inputModel.GoodsMultiUnits.FirstOrDefault();
                        inputModel.GiveGoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(goodsUnitList);
                        inputModel.GiveRelationObject = inputModel.GiveGoodsMultiUnits.FirstOrDefault();
                    }
                    // The stored conversion rate replaces the default unit's rate, so later
                    // conversions use the rate saved with the document.
                    inputModel.RelationObject.f_conversionrate = storItem.f_base_onversion;
                    inputModel.CurrentObject.f_inventory_num = storItem.f_storage_over;
                    this.InputGoodsDataSurces.Add(inputModel);
                }
            }
            catch (Exception ex)
            {
                var message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(PurchaseReturn), "加载入库订单商品失败:" + message, ex);
            }
            LogHelper.WriteInfoLog(typeof(PurchaseReturn), "加载入库订单商品结束");
        }
        /// <summary>
        /// 添加页面数据最新
        /// </summary>
        private void AddEstimesData()
        {
            // Appends an empty entry row when the grid is empty or its last row has a Name, and
            // returns at once on a read-only document; otherwise the grid is scrolled to the last
            // row.
            if (this.IsInputOrderReadOnly())
                return;
            var currentItem = this.InputGoodsDataSurces.LastOrDefault();
            if (currentItem == null)
            {
                var addtionItem = new PurchaseInputModel();
                addtionItem.Guid = Guid.NewGuid().ToString();
                var goodsInfoList = this.GoodsInfoLists.ToList();
                addtionItem.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(goodsInfoList);
                this.InputGoodsDataSurces.Add(addtionItem);
            }
            else
            {
                //判断最后 商品是否选择了东西
                if (currentItem != null && !string.IsNullOrEmpty(currentItem.Name))
                {
                    var addtionItem = new PurchaseInputModel();
                    addtionItem.Guid = Guid.NewGuid().ToString();
                    var goodsInfoList = this.GoodsInfoLists.ToList();
                    addtionItem.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(goodsInfoList);
                    this.InputGoodsDataSurces.Add(addtionItem);
                }
            }
            this.dataGridInput.ScrollIntoView(this.InputGoodsDataSurces.LastOrDefault());
        }
        /// <summary>
        /// add 和 edit 更新订单
        /// </summary>
        /// <param name="isContinue"></param>
        private void SaveAddOrUpdateData(bool isContinue = false)
        {
            // Saves the grid as a new document or updates the loaded one. Order: read-only check,
            // drop the first empty row, reject an empty list, reject the first row with InputNum
            // 0, build the document and items, store them, then approve either directly
            // (isContinue true) or after a yes to the confirmation.
            if (this.IsInputOrderReadOnly())
            {
                MessageBoxHelper.Instance.ShowMessage("当前订单已审核,您无法进一步修改数据", "系统提示");
                return;
            }
            var list = this.InputGoodsDataSurces.ToList(); var lastItem = list.Where(e => e.CurrentObject.pk == 0).FirstOrDefault();
            list.Remove(lastItem);
            if (list.Count == 0)
            {
                MessageBoxHelper.Instance.ShowMessage("当前入库订单商品数据为空", "系统提示");
                return;
            }
            var lineCount = 0;
            var isError = false;
            foreach (var item in list)
            {
                lineCount++;
                if (item.InputNum == 0)
                {
                    isError = true;
                    break;
                }
            }
            if (isError)
            {
                //新增过程中 如果入库 商品为空行
                MessageBoxHelper.Instance.ShowMessage("保存失败,第" + lineCount.ToString() + "行商品入库数量不能为空", "系统提示");
                return;
            }

            #region 核心数据转转换

            // For a stored document AddAndEditGetPurchaseStorOrder returns the same object as
            // _modifyPurchaseStorModel with its fields overwritten, so the assignment after a
            // successful update keeps the same reference.
            var storOrder = this.AddAndEditGetPurchaseStorOrder();
            var storItems = this.AddAndEditGetPurchaseItemOrders(list);
            #endregion

            var isSuccess = false;
            var isAudit = false;
            #region 核心逻辑
            if (_modifyPurchaseStorModel == null)
            {
                // A non-null return counts as success and becomes the loaded document, so later
                // saves take the update branch.
                _modifyPurchaseStorModel = InventoryManager.Instance.AddPurchaseStor(storOrder, storItems);
                if (_modifyPurchaseStorModel != null)
                {
                    IsEditMode = true;
                    this.txbPurNo.Text = this._modifyPurchaseStorModel.v_no;
                    isSuccess = true;
                    this.lbOrderStatus.Content = "入库单状态:未审核";
                    this.lbOrderStatus.Foreground = Brushes.Red;
                }
            }
            else
            {
                isSuccess = InventoryManager.Instance.UpdataPurchaseStor(storOrder, storItems);
                if (isSuccess)
                {
                    _modifyPurchaseStorModel = storOrder;
                }
            }
            #endregion
            if (isSuccess)
            {
                if (!isContinue)
                {
                    // A yes answer approves the document through UpdateModifyOrderState; a no
                    // leaves it unapproved. isContinue true skips the question and approves.
                    isAudit = MessageBoxHelper.Instance.ShowConfirm("保存入库订单成功,是否确认打印入库单", "系统提示");
                    string operateRemark = string.Format("用户：{0}({1})操作采购入库，订单号{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this._modifyPurchaseStorModel.v_no);
                    SystemLogger.InsertLoggerToSystem("operation_logger", operateRemark);
                }
                else
                {
                    isAudit = true;
                }
                if (isAudit)
                {
                    this.UpdateModifyOrderState(this._modifyPurchaseStorModel, 1);
                    // After approval the document is read-only, so the empty entry row is removed.
                    var emptyItem = this.InputGoodsDataSurces.Where(e => e.CurrentObject.pk == 0).FirstOrDefault();
                    if (emptyItem != null)
                    {
                        this.InputGoodsDataSurces.Remove(emptyItem);
                    }
                }
            }

        }
        /// <summary>
        /// 判断当前入库商品是否为空
        /// </summary>
        /// <returns>True:为空</returns>
        private bool IsInputDataEmpty()
        {
            // All rows with goods pk 0 are removed here, not only the first, before testing for an
            // empty list.
            bool isEmpty = false;
            var list = this.InputGoodsDataSurces.ToList();
            var emptyItems = list.Where(e => e.CurrentObject.pk == 0).ToList();
            foreach (var item in emptyItems)
            {
                list.Remove(item);
            }
            if (list.Count == 0)
            {
                isEmpty = true;
            }
            return isEmpty;
        }
        /// <summary>
        /// 统计入库数量和金额
        /// </summary>
        private void CalculateTotalData()
        {
            // Resets the totals and re-sums GiveNum, TotalMoney and InputNum over every row, the
            // empty entry row included. Example: rows with InputNum 2 and 3 give TotalInputNum 5.
            this.TotalGiveCount = 0;
            this.TotalInputMoney = 0;
            this.TotalInputNum = 0;
            foreach (var item in this.InputGoodsDataSurces)
            {
                this.TotalGiveCount += item.GiveNum;
                this.TotalInputMoney += item.TotalMoney;
                this.TotalInputNum += item.InputNum;
            }
        }
        /// <summary>
        /// 当前订单是否已审核或已作废
        /// </summary>
        /// <returns></returns>
        private bool IsInputOrderReadOnly()
        {
            // A stored state above 0 (approved 1 or void 2) locks editing; a new document (null)
            // stays editable.
            return this._modifyPurchaseStorModel != null && this._modifyPurchaseStorModel.i_state > 0;
        }
        /// <summary>
        /// 生成单条订单编号
        /// </summary>
        /// <returns></returns>
        private string GetCurrentLastOrderSerial()
        {
            // Builds the next document number for the current type. With no document yet it is NO,
            // the date as yyMMdd, then 0001. Otherwise the digits after NO in the highest number
            // are parsed and incremented, e.g. NO1234560009 becomes NO1234560010; if parsing fails
            // noDec stays 0 and the result is NO1.
            string purextNo = "";
            var max = InventoryManager.Instance.GetPurchaseStorMaxModel(_currentInputType);
            if (max == null)
            {
                purextNo = "NO" + DateTime.Now.ToString("yyMMdd") + "0001";
            }
            else
            {
                var strNo = max.v_no.Replace("NO", "");
                decimal noDec = 0;
                decimal.TryParse(strNo, out noDec);
                noDec += 1M;
                purextNo = "NO" + noDec.ToString();
            }
            return purextNo;
        }
        /// <summary>
        ///  创建订单商品详情
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<inv_purchase_stor_item> AddAndEditGetPurchaseItemOrders(List<PurchaseInputModel> list)
        {
            // Maps rows to stored items. Converted counts are quantity times the unit's conversion
            // rate, e.g. InputNum 3 at a rate of 6 gives f_input_conv_num 18, and gift counts use
            // the give unit's rate the same way. Goods data comes from CurrentObject, so every
            // passed row needs goods selected.
            var resultOrderList = new List<inv_purchase_stor_item>();
            foreach (var item in list)
            {
                inv_purchase_stor_item storItemOrder = new inv_purchase_stor_item();
                // Pk is the stored item pk for rows from LoadOrderItems; Guid goes into v_no so
                // the row keeps its link to the item.
                storItemOrder.pk = item.Pk;
                storItemOrder.v_no = item.Guid;
                storItemOrder.f_base_onversion = item.RelationObject.f_conversionrate;
                storItemOrder.f_give_money = item.GiveMoney;
                storItemOrder.f_give_num = item.GiveNum;
                storItemOrder.f_give_onversion = item.GiveRelationObject.f_conversionrate;
                storItemOrder.f_give_conv_num = item.GiveNum * item.GiveRelationObject.f_conversionrate;
                storItemOrder.f_purchas_num = item.InputNum;
                storItemOrder.f_input_conv_num = item.InputNum * storItemOrder.f_base_onversion;
                storItemOrder.f_purchas_price = item.PurchasePirce;
                storItemOrder.f_storage_money = item.TotalMoney;
                storItemOrder.f_storage_over = item.CurrentObject.f_inventory_num;
                storItemOrder.i_input_unit = item.RelationObject.pk;
                storItemOrder.v_input_unit = item.RelationObject.v_unit_name;
                storItemOrder.i_operator_pk = PublicVariables.CurrentUser.pk;
                storItemOrder.t_create_time = DateTime.Now;
                storItemOrder.v_goods_info = item.Name;
                storItemOrder.v_goods_no = item.CurrentObject.v_no;
                storItemOrder.v_operator = PublicVariables.CurrentUser.v_name;
                storItemOrder.i_goods_pk = item.CurrentObject.pk;
                storItemOrder.v_remark = "";
                storItemOrder.i_give_unit = item.GiveRelationObject.pk;
                storItemOrder.v_give_unit = item.GiveRelationObject.v_unit_name;
                storItemOrder.i_document_type = TransInputTypeDocument();
                resultOrderList.Add(storItemOrder);
            }
            return resultOrderList;
        }
        /// <summary>
        /// 添加采购订单入库对象
        /// </summary>
        /// <returns></returns>
        private inv_purchase_stor AddAndEditGetPurchaseStorOrder()
        {
            // A new document gets a fresh number and make date; a stored one is the same object as
            // _modifyPurchaseStorModel, so the assignments below change it directly.
            inv_purchase_stor addPlanOrder = null;
            if (_modifyPurchaseStorModel == null)
            {
                addPlanOrder = new inv_purchase_stor();
                addPlanOrder.v_no = GetCurrentLastOrderSerial();
                addPlanOrder.i_settleaccounts = 0;
                addPlanOrder.t_make = dateOrder.SelectedDate == null ? DateTime.Now : dateOrder.SelectedDate.Value;

            }
            else
            {
                addPlanOrder = _modifyPurchaseStorModel;
                addPlanOrder.t_make = dateOrder.SelectedDate == null ? DateTime.Now : dateOrder.SelectedDate.Value;
            }
            // Every save sets i_settleaccounts and i_state to 0, so an update stores the document
            // as unapproved; approval is a separate state change.
            addPlanOrder.i_operator_pk = PublicVariables.CurrentUser.pk;
            addPlanOrder.i_settleaccounts = 0;
            //默认不结算
            addPlanOrder.i_state = 0;
            //默认状态为未审核            
            addPlanOrder.i_supplier_pk = this.SelectSupplierItem.pk;
            addPlanOrder.v_operator = PublicVariables.CurrentUser.v_name;
            addPlanOrder.v_supplier = this.SelectSupplierItem.v_name;
            addPlanOrder.i_warehouse_pk = this.SelectWarehouseItem.pk;
            addPlanOrder.v_warehouse = this.SelectWarehouseItem.v_name;
            addPlanOrder.v_remark = this.txbRemark.InputValue;
            addPlanOrder.i_document_type = TransInputTypeDocument();
            return addPlanOrder;
        }

        /// <summary>
        /// 修改订单状态
        /// </summary>
        /// <param name="storModel"></param>
        /// <param name="currentState"></param>
        private bool UpdateModifyOrderState(inv_purchase_stor storModel, int currentState = 1)
        {
            // Sets state and auditor fields on storModel, stores it, and on success refreshes the
            // editing header (tab 0) or the list grid, then posts stock changes. The model is
            // changed in memory before the update call, so the new state stays on the object
            // whatever the result.
            if (storModel == null)
                return false;
            bool result = false;
            //订单状态 1审核 0未审核 2作废
            var previousState = storModel.i_state;
            storModel.i_state = currentState;
            storModel.i_auditor = PublicVariables.CurrentUser.pk;
            storModel.v_auditor = PublicVariables.CurrentUser.v_name;
            storModel.t_audit = DateTime.Now;
            result = InventoryManager.Instance.UpdataPurchaseStor(storModel);
            if (result)
            {
                this.txbAuditName.Text = PublicVariables.CurrentUser.v_name;
                this.dateAudit.SelectedDate = DateTime.Now;
                // Status text, messages and IsEditMode change only while the editing tab is
                // showing; from the list tab only the list grid is refreshed.
                if (tabPurchase.SelectedIndex == 0)
                {
                    switch (currentState)
                    {
                        case 1:
                            this.lbOrderStatus.Content = "入库单状态:已审核";
                            this.lbOrderStatus.Foreground = Brushes.Green;
                            MessageBoxHelper.Instance.ShowMessage("审核入库单成功", "系统提示");
                            this.IsEditMode = false;
                            break;
                        case 2:
                            this.lbOrderStatus.Content = "入库单状态:已作废";
                            this.lbOrderStatus.Foreground = Brushes.Red;
                            MessageBoxHelper.Instance.ShowMessage("作废入库单成功", "系统提示");
                            this.IsEditMode = false;
                            break;
                        case 0:
                            this.lbOrderStatus.Content = "入库单状态:未审核";
                            this.lbOrderStatus.Foreground = Brushes.Red;
                            MessageBoxHelper.Instance.ShowMessage("恢复入库单成功", "系统提示");
                            break;
                    }
                }
                else
                {
                    this.zenrarenDataGrid.Items.Refresh();
                }
                // Stock moves only after the state update succeeded; state 1 adds stock and state
                // 0 takes it back out when the document was approved, while state 2 (void) posts no stock change.
                if (currentState == 1)
                {
                    //记录库存 订单类型：订单进货
                    this.RecordInventoryByStorNum(storModel);
                }
                else if (currentState == 0 && previousState == 1)
                {
                    //原来为1的订单 需要进行扣减
                    this.RecordInventoryByStorNum(storModel, true);
                }
            }
            return result;
        }
        /// <summary>
        /// 更新入库订单
        /// </summary>
        private void RecordInventoryByStorNum(inv_purchase_stor storModel, bool isMinus = false)
        {
            // Reads the stored items again rather than the grid, so stock follows what was saved.
            // Each item moves its gift plus purchase converted counts, e.g. f_input_conv_num 24
            // and f_give_conv_num 12 move 36 units; the amount is f_purchas_price times that
            // count, and the minus branch negates the quantity but passes the same positive
            // amount. Records use EInvRecordsType.ReturnType and the item's input unit.
            var list = InventoryManager.Instance.GetPurchaseStorItemModelList(storModel.pk);
            foreach (var item in list)
            {
                var currentMix = item.f_give_conv_num.Value + item.f_input_conv_num.Value;
                if (!isMinus)
                {
                    InventoryRecordHelper.ChangeInvertoryRecord(
                        item.v_stor_no,
                        storModel.i_warehouse_pk.Value,
                        item.i_goods_pk.Value,
                        item.i_input_unit.Value,
                        currentMix,
                        EInvRecordsType.ReturnType,
                        item.pk,
                        item.f_purchas_price.Value,
                        (item.f_purchas_price.Value) * (currentMix),
                        "",
                        item.v_goods_info,
                        "",
                        ""
                        );
                }
                else
                {
                    InventoryRecordHelper.ChangeInvertoryRecord(
                        item.v_stor_no,
                        storModel.i_warehouse_pk.Value,
                        item.i_goods_pk.Value,
                        item.i_input_unit.Value,
                        -currentMix,
                        EInvRecordsType.ReturnType,
                        item.pk,
                        item.f_purchas_price.Value,
                        (item.f_purchas_price.Value) * (currentMix),
                        "",
                        item.v_goods_info,
                        "",
                        ""
                        );
                }
            }


        }

        #endregion
        #endregion

        #region 订单管理
        /// <summary>
        /// 查询当前采购订单数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // loadDataPreview only queues work on the UI dispatcher, so the task ends at once and
            // the search runs later on the UI thread.
            Task.Factory.StartNew(new Action(loadDataPreview));
        }
        /// <summary>
        /// 切换明细 和表头
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }
        private void tabPurchase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // _selectTabIndex holds the previous tab so work runs only on a real switch: to tab 1
            // the list is reloaded, back to tab 0 the document named in txbPurNo is read again.
            var selectIndex = this.tabPurchase.SelectedIndex;
            if (selectIndex == 1 && this._selectTabIndex == 0)
            {
                this.loadDataPreview();
            }
            else if (selectIndex == 0 && this._selectTabIndex == 1)
            {
                var result = this.txbPurNo.Text.Trim();
                if (!string.IsNullOrEmpty(result))
                {
                    OrderToEditShow(result);
                }
            }
            this._selectTabIndex = selectIndex;
        }
        /// <summary>
        /// 编辑解除只读
        /// </summary>
        /// <param name="result"></param>
        private void OrderToEditShow(string result)
        {
            // Looks the document up by number and makes it current; an unknown number changes
            // nothing. It updates state, editing mode and the empty row but leaves the grid rows
            // as they are.
            var tmpModifyPurchaseStorModel = InventoryManager.Instance.GetPurchaseStorModel(result);
            if (tmpModifyPurchaseStorModel == null)
                return;

            _modifyPurchaseStorModel = tmpModifyPurchaseStorModel;

            if (tmpModifyPurchaseStorModel.i_state == 0)
            {
                AddEstimesData();
                this.IsEditMode = true;
            }
            else
            {
                if (tmpModifyPurchaseStorModel.i_state == 1)
                {
                    this.lbOrderStatus.Content = "入库单状态:已审核";
                    this.lbOrderStatus.Foreground = Brushes.Green;
                }
                else if (tmpModifyPurchaseStorModel.i_state == 2)
                {
                    this.lbOrderStatus.Content = "入库单状态:已作废";
                    this.lbOrderStatus.Foreground = Brushes.Red;
                }
                this.IsEditMode = false;
                // Read-only documents take no more input, so the empty row is dropped.
                this.RemoveEmptyInputItem();
            }

        }
        /// <summary>
        /// 移除空白商品行
        /// </summary>
        private void RemoveEmptyInputItem()
        {
            // Only the first row with goods pk 0 is removed.
            var lastItem = this.InputGoodsDataSurces.Where(e => e.CurrentObject.pk == 0).FirstOrDefault();
            if (lastItem != null)
            {
                this.InputGoodsDataSurces.Remove(lastItem);
            }
        }

        #region 预览订单(控制编辑)

        //预览订单
        private void btnShow_Click(object sender, RoutedEventArgs e)
        {
            #region 订单预览
            // Opens the selected list document in the editing tab. A warehouse must be selected
            // and must not be the entry named 全部; an unsaved grid can be saved first, then the
            // selected document replaces _modifyPurchaseStorModel.
            if (this.SelectWarehouseItem == null || this.SelectWarehouseItem.v_name == "全部")
            {
                MessageBoxHelper.Instance.ShowMessage("请选择一个入库仓库", "系统提示");
                return;
            }
            if (this.SelectPurchaseStorModel == null)
            {
                MessageBoxHelper.Instance.ShowMessage("请选择一个入库单据", "系统提示");
                return;

            }
            var inputItems = this.InputGoodsDataSurces.ToList();
            var lastItem = inputItems.Where(m => m.CurrentObject.pk == 0).FirstOrDefault();
            if (lastItem != null)
            {
                inputItems.Remove(lastItem);
            }
            if (inputItems != null && inputItems.Count > 0)
            {
                if (_modifyPurchaseStorModel == null)
                {
                    var isSave = MessageBoxHelper.Instance.ShowConfirm("当前订单未保存,是否保存当前订单数据", "系统提示");
                    if (isSave)
                    {
                        this.SaveAddOrUpdateData(false);
                    }
                }

            }
            _modifyPurchaseStorModel = null;
            _modifyPurchaseStorModel = SelectPurchaseStorModel;
            // Rows are cleared first because LoadOrderItems, called from LoadData, appends to the
            // existing collection.
            this.InputGoodsDataSurces.Clear();
            this.LoadData();
            // Selecting tab 0 from tab 1 also runs tabPurchase_SelectionChanged, which reads the
            // document again by the number LoadData put into txbPurNo.
            this.tabPurchase.SelectedIndex = 0;
            #endregion
        }
        #endregion

        /// <summary>
        /// 审核订单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPreviewAudit_Click(object sender, RoutedEventArgs e)
        {
            #region 预览订单 审核订单
            if (this.SelectPurchaseStorModel == null)
            {
                MessageBoxHelper.Instance.ShowMessage("请选择一个入库单据", "系统提示");
                return;
            }
            // Only unapproved documents (state 0) can be approved from the list;
            // UpdateModifyOrderState then posts their stock.
            if (SelectPurchaseStorModel.i_state > 0)
            {
                MessageBoxHelper.Instance.ShowMessage("当前订单已审核 或已作废", "系统提示");
                return;
            }
            var isSureAudit = MessageBoxHelper.Instance.ShowConfirm("是否确认审核当前订单,审核后订单,订单变为已审核状态", "系统提示");
            if (isSureAudit)
            {
                UpdateModifyOrderState(SelectPurchaseStorModel, 1);
                string operateRemark = string.Format("用户：{0}({1})操作操作订单审核，订单号{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this.SelectPurchaseStorModel.v_no);
                SystemLogger.InsertLoggerToSystem("operation_logger", operateRemark);
            }
            #endregion
        }
        /// <summary>
        /// 撤销当前订单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRepeal_Click(object sender, RoutedEventArgs e)
        {
            #region 预览订单 作废订单
            if (this.SelectPurchaseStorModel == null)
            {
                MessageBoxHelper.Instance.ShowMessage("请选择一个入库单据", "系统提示");
                return;
            }
            // Voiding is limited to state 0 as well; state 2 posts no stock, and a document never
            // approved has no stock to reverse.
            if (this.SelectPurchaseStorModel.i_state > 0)
            {
                MessageBoxHelper.Instance.ShowMessage("当前订单已审核 或已作废", "系统提示");
                return;
            }
            var isSureAudit = MessageBoxHelper.Instance.ShowConfirm("是否确认撤销当前订单,撤销后订单状态变为红冲作废", "系统提示");
            if (isSureAudit)
            {
                UpdateModifyOrderState(SelectPurchaseStorModel, 2);
                string operateRemark = string.Format("用户：{0}({1})操作操作订单审核，订单号{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this.SelectPurchaseStorModel.v_no);
                SystemLogger.InsertLoggerToSystem("operation_logger", operateRemark);
            }
            #endregion
        }
        /// <summary>
        /// 将已审核或已作废的订单恢复为未审核
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReAuditOrder_Click(object sender, RoutedEventArgs e)
        {
            #region 预览订单 重新审核
            if (this.SelectPurchaseStorModel == null)
            {
                MessageBoxHelper.Instance.ShowMessage("请选择一个入库单据", "系统提示");
                return;
            }
            // Reopening applies only to approved or void documents.
            if (this.SelectPurchaseStorModel.i_state == 0)
            {
                MessageBoxHelper.Instance.ShowMessage("当前订单已审核", "系统提示");
                return;
            }
            // The button is only visible when the audit_edit_authority parameter equals 1, as set
            // in loadDataPreview.
            var isSureAudit = MessageBoxHelper.Instance.ShowConfirm("是否需要重新审核已作废的订单", "系统提示");
            if (isSureAudit)
            {
                // Reopening sets state 0; for a document that was approved UpdateModifyOrderState
                // reverses its stock, while a void document just returns to unapproved.
                UpdateModifyOrderState(SelectPurchaseStorModel, 0);
                string operateRemark = string.Format("用户：{0}({1})操作操作订单审核，订单号{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this.SelectPurchaseStorModel.v_no);
                SystemLogger.InsertLoggerToSystem("operation_logger", operateRemark);
            }
            #endregion
        }

        /// <summary>
        /// 删除当前行订单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeleteOrder_Click(object sender, RoutedEventArgs e)
        {
            #region 删除订单
            if (this.SelectPurchaseStorModel == null)
            {
                MessageBoxHelper.Instance.ShowMessage("请选择一个入库单据", "系统提示");
                return;
            }
            if (this.SelectPurchaseStorModel.i_state > 0)
            {
                MessageBoxHelper.Instance.ShowMessage("当前订单已审核 或已作废", "系统提示");
                return;
            }
            var isSureAudit = MessageBoxHelper.Instance.ShowConfirm("是否确认删除订单,删除后订单将无法恢复，是否确认？", "系统提示");
            if (isSureAudit)
            {
                // Number and pk are captured before deletion so the log entry and the editing-tab
                // check can still use them.
                var currentNo = this.SelectPurchaseStorModel.v_no;
                var currentPk = this.SelectPurchaseStorModel.pk;
                var result = InventoryManager.Instance.DeletePurchaseStor(this.SelectPurchaseStorModel.pk);
                if (result)
                {
                    // If the deleted document is the one open in the editing tab, that tab falls
                    // back to new-document mode for later saves.
                    if (_modifyPurchaseStorModel != null && _modifyPurchaseStorModel.pk == currentPk)
                    {
                        _modifyPurchaseStorModel = null;
                    }
                    MessageBoxHelper.Instance.ShowMessage("删除订单成功", "系统提示");
                    string operateRemark = string.Format("用户：{0}({1})操作操作订单审核，订单号{2}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, currentNo);
                    SystemLogger.InsertLoggerToSystem("operation_logger", operateRemark);
                    this.dateStart.SelectedDate = DateTime.Now.AddDays(-7);
                    this.dateEnd.SelectedDate = DateTime.Now;
                    // The date range is reset to the last seven days before the list reloads.
                    Task.Factory.StartNew(new Action(loadDataPreview));
                }
            }

            #endregion

        }
        /// <summary>
        /// Maps the window's EPurchaseType to the integer stored as i_document_type and used to
        /// filter the list: order 0, return 1, use 2, damaged 3; any other value gives 0.
        /// </summary>
        private int TransInputTypeDocument()
        {
            int inputType = 0;
            switch (this._currentInputType)
            {
                case EPurchaseType.InputOrderType:
                    inputType = 0;
                    break;
                case EPurchaseType.ReturnOrderType:
                    inputType = 1;
                    break;
                case EPurchaseType.UseOrderType:
                    inputType = 2;
                    break;
                case EPurchaseType.DamagedOrderType:
                    inputType = 3;
                    break;
            }
            return inputType;
        }
        /// <summary>
        /// 导出入库订单数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports what zenrarenDataGrid shows, so filters applied in loadDataPreview also
            // limit the export.
            if (PurchaseStorDatas == null || PurchaseStorDatas.Count == 0)
            {
                MessageBoxHelper.Instance.ShowMessage("当前数据为空", "系统提示");
                return;
            }
            ExportDataHelper.ExportDataGridSaveAs(true, zenrarenDataGrid);
            SystemLogger.InsertLoggerToSystem("operation_logger", PublicVariables.CurrentUser.v_name + "导出入库订单数据");
        }

        #endregion

        #region 订单预览数据

        /// <summary>
        /// 供应商预览列表
        /// </summary>
        private ObservableCollection<inv_supplier_info> _supplierDatasPreview;
        /// <summary>
        /// List-tab supplier filter; loadDataPreview fills it only while no filter supplier is
        /// selected and puts a pk 0 entry first, which means no supplier filter.
        /// </summary>
        public ObservableCollection<inv_supplier_info> SupplierDatasPreview { get { return _supplierDatasPreview; } set { _supplierDatasPreview = value; OnPropertyChanged("SupplierDatasPreview"); } }
        //定义供选供应商
        private inv_supplier_info _selectSupplierItemPreview;
        public inv_supplier_info SelectSupplierItemPreview { get { return _selectSupplierItemPreview; } set { _selectSupplierItemPreview = value; OnPropertyChanged("SelectSupplierItemPreview"); } }


        /// <summary>
        /// 入库订单数据
        /// </summary>
        private ObservableCollection<inv_purchase_stor> _purchaseStorDatas;
        /// <summary>
        /// Result of the last list search, rebuilt by loadDataPreview.
        /// </summary>
        public ObservableCollection<inv_purchase_stor> PurchaseStorDatas { get { return _purchaseStorDatas; } set { _purchaseStorDatas = value; OnPropertyChanged("PurchaseStorDatas"); } }
        /// <summary>
        /// 入库订单详情数据
        /// </summary>
        private ObservableCollection<inv_purchase_stor_item> _purchaseStorItmesDatas;
        public ObservableCollection<inv_purchase_stor_item> PurchaseStorItmesDatas { get { return _purchaseStorItmesDatas; } set { _purchaseStorItmesDatas = value; OnPropertyChanged("PurchaseStorItmesDatas"); } }
        //选择入库订单预览
        private inv_purchase_stor _selectPurchaseStorModel;
        /// <summary>
        /// Selecting a document loads its items at Background priority on the dispatcher and
        /// replaces item names with current goods names matched by goods number; items without a
        /// match keep their stored name. Errors in that step are swallowed, leaving the item list
        /// as it was.
        /// </summary>
        public inv_purchase_stor SelectPurchaseStorModel
        {
            get { return _selectPurchaseStorModel; }
            set
            {
                _selectPurchaseStorModel = value;
                if (_selectPurchaseStorModel != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                        new Action(() =>
                        {
                            // The field is read again when the queued work runs, so the latest
                            // selection decides which items load.
                            if (_selectPurchaseStorModel != null)
                            {
                                try
                                {
                                    var itmeLists = InventoryManager.Instance.GetPurchaseStorItemModelList(_selectPurchaseStorModel.pk);
                                    if (itmeLists != null && GoodsInfoLists != null)
                                    {
                                        foreach (var item in itmeLists)
                                        {
                                            var currentItem = GoodsInfoLists.FirstOrDefault(e => e.v_no == item.v_goods_no);
                                            if (currentItem != null)
                                                item.v_goods_info = currentItem.v_name;
                                        }
                                    }
                                    this.PurchaseStorItmesDatas = new ObservableCollection<inv_purchase_stor_item>(itmeLists);
                                }
                                catch { }
                            }
                            else
                            {
                                if (this.PurchaseStorItmesDatas != null)
                                {
                                    this.PurchaseStorItmesDatas.Clear();
                                }
                            }
                        }));
                }
                OnPropertyChanged("SelectPurchaseStorModel");
            }
        }
        /// <summary>
        /// 选择明细
        /// </summary>
        public inv_purchase_stor_item SelectPurchaseStorItemModel { get { return _selectPurchaseStorItemModel; } set { _selectPurchaseStorItemModel = value; OnPropertyChanged("SelectPurchaseStorItemModel"); } }
        //选择入库详情item
        private inv_purchase_stor_item _selectPurchaseStorItemModel;
        //定义操作员列表
        private ObservableCollection<base_user_account> _accountUsers;
        /// <summary>
        /// Operator filter list; loadDataPreview inserts a pk 0 entry first, which means no
        /// operator filter.
        /// </summary>
        public ObservableCollection<base_user_account> AccountUsers { get { return _accountUsers; } set { _accountUsers = value; OnPropertyChanged("AccountUsers"); } }
        public base_user_account SelectAccount { get; set; }
        #endregion
        #region 订单预览逻辑
        /// <summary>
        /// 加载订单数据
        /// </summary>
        public void loadDataPreview()
        {
            // Rebuilds the list tab on the UI thread at Background priority. Supplier and operator
            // lists are built only while nothing is selected in them. Documents of the current
            // type are then filtered by date range, number text, supplier, operator and state.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                        new Action(() =>
                        {
                            var paramName = "audit_edit_authority";
                            var paramModel = BaseParamManager.Instance.GetBaseParameterModel(paramName);
                            // The reopen button shows only when the stored parameter value is
                            // exactly 1.
                            if (paramModel != null && paramModel.v_value == "1")
                            {
                                this.btnReAuditOrder.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                this.btnReAuditOrder.Visibility = Visibility.Collapsed;
                            }
                            if (SelectSupplierItemPreview == null)
                            {
                                //供应商列表
                                var supplierlist = GarviTro.BLL.GoodsManagement.GoodsManagement.Instance.GetSupplierInfoList();
                                this.SupplierDatasPreview = new ObservableCollection<inv_supplier_info>(supplierlist);
                                //添加选项
                                var allitem = new inv_supplier_info { pk = 0, v_name = "全部" };
                                if (SupplierDatasPreview != null && SupplierDatasPreview.Count > 0)
                                {
                                    SelectSupplierItemPreview = SupplierDatasPreview.FirstOrDefault();
                                    SupplierDatasPreview.Insert(0, allitem);
                                }
                                else
                                {
                                    SupplierDatasPreview.Add(allitem);
                                }
                                this.SelectSupplierItemPreview = this.SupplierDatasPreview.FirstOrDefault();
                            }
                            if (this.SelectAccount == null)
                            {
                                var userAccounts = LoginManager.Instance.GetModelList();
                                AccountUsers = new ObservableCollection<base_user_account>(userAccounts);
                                var defaultUser = new base_user_account() { v_name = "全部操作员", pk = 0 };
                                if (AccountUsers != null && AccountUsers.Count > 0)
                                {
                                    AccountUsers.Insert(0, defaultUser);
                                }
                                else
                                {
                                    AccountUsers.Add(defaultUser);
                                }
                                SelectAccount = AccountUsers.FirstOrDefault();
                                // Index 0 in cmboOperate matches the pk 0 entry inserted first.
                                this.cmboOperate.SelectedIndex = 0;
                            }

                            int orderType = this.TransInputTypeDocument();

                            var orderLists = InventoryManager.Instance.GetPurchaseStorModelList(orderType);


                            #region 查询条件
                            if (orderLists != null)
                            {
                                // Whole days: the start date from 00:00:00 through the end date at
                                // 23:59:59; both pickers need a date, which PurchaseReturn_Loaded
                                // and the delete and audit paths set.
                                DateTime dateStartSEARCH = Convert.ToDateTime(dateStart.SelectedDate.Value.ToString("yyyy-MM-dd") + " 00:00:00");
                                DateTime dateEndSEARCH = Convert.ToDateTime(dateEnd.SelectedDate.Value.ToString("yyyy-MM-dd") + " 23:59:59");
                                if (!string.IsNullOrEmpty(this.txbPurchaseNo.Text.Trim()))
                                {
                                    var purchaseNo = this.txbPurchaseNo.Text.Trim();
                                    orderLists = orderLists.Where(e => e.t_make >= dateStartSEARCH && e.t_make <= dateEndSEARCH && e.v_no.Contains(purchaseNo)).ToList();
                                }
                                else
                                    orderLists = orderLists.Where(e => e.t_make >= dateStartSEARCH && e.t_make <= dateEndSEARCH).ToList();
                                // A pk of 0 is the all-suppliers entry and skips this filter; the
                                // operator filter below follows the same rule.
                                if ((this.SelectSupplierItemPreview != null && orderLists != null && orderLists.Count > 0) && this.SelectSupplierItemPreview.pk != 0)
                                {
                                    orderLists = orderLists.Where(e => e.i_supplier_pk == this.SelectSupplierItemPreview.pk).ToList();
                                }
                                if (this.SelectAccount != null && orderLists != null && orderLists.Count > 0 && SelectAccount.pk != 0)
                                {
                                    orderLists = orderLists.Where(e => e.i_operator_pk == this.SelectAccount.pk).ToList();
                                }
                                if (this.cmbxState.SelectedIndex > 0 && orderLists != null && orderLists.Count > 0)
                                {
                                    // State combo index 0 means all states; index n keeps state
                                    // n-1, e.g. index 2 keeps approved documents (state 1).
                                    var stateIndex = this.cmbxState.SelectedIndex - 1;
                                    orderLists = orderLists.Where(e => e.i_state == stateIndex).ToList();
                                }
                            }
                            #endregion
                            // Items are cleared before the new list is bound; the first document
                            // is selected only when none is selected yet.
                            this.PurchaseStorItmesDatas = null;
                            this.PurchaseStorDatas = new ObservableCollection<inv_purchase_stor>(orderLists);
                            if (PurchaseStorDatas != null && PurchaseStorDatas.Count > 0 && SelectPurchaseStorModel == null)
                            {
                                SelectPurchaseStorModel = PurchaseStorDatas.FirstOrDefault();
                            }
                        }));
        }
        #endregion

        #region 实际方法
        /// <summary>
        /// 审核订单
        /// </summary>
        /// <param name="currentState"></param>
        private void TransAuditState(int currentState)
        {
            // Writes a state to the selected list document: a nonzero state stamps the current
            // user and time as auditor, state 0 clears those fields. On success the list reloads
            // for the last seven days. No stock is posted here, unlike UpdateModifyOrderState.
            SelectPurchaseStorModel.i_state = currentState;
            if (currentState != 0)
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
            var result = InventoryManager.Instance.UpdataPurchaseStor(SelectPurchaseStorModel);
            if (result)
            {
                MessageBoxHelper.Instance.ShowMessage("操作成功", "系统提示");
                dateStart.SelectedDate = DateTime.Now.AddDays(-7);
                dateEnd.SelectedDate = DateTime.Now;
                Task.Factory.StartNew(new Action(loadDataPreview));
            }
        }

        #endregion

    }
}
