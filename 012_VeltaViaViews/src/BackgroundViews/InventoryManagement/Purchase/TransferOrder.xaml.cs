/*
 * Drives a WPF window for editing a stock transfer order between two warehouses. It loads the
 * goods and warehouses, lets the user fill a grid of PurchaseInputModel rows, and saves, audits or
 * reverses the order through InventoryManager. In edit mode the grid keeps a trailing blank row
 * (CurrentObject.pk of 0), which AddNewOrder appends and which the save, check and audit paths
 * drop before use. _selectOrder ties the steps together: null means nothing is stored yet, and its
 * i_state of 0, 1 or 2 sets the status label, IsEditMode and which buttons refuse to act. Saving
 * builds the header with AssignOrderModel and the details with AssignDetailModelList, then may
 * call ConFrimRecord, which marks the order audited and posts paired stock changes to the
 * receiving and sending warehouses. Edits to quantity, price and amount recompute that row's money
 * and the window totals when a box loses focus.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FenteTia;
using FenteTia.Controls;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.TextBoxs;
using FenteTia.Template;
using QuaviNex.Log;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.InventoryManagement;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.BaseInfo.CommodityProjectInfo;
using ElmeVia.Models.Model;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement.Purchase
{
    /// <summary>
    /// TransferOrder.xaml 的交互逻辑
    /// </summary>
    public partial class TransferOrder : WindowBase
    {
        #region Filed
        /// <summary>
        /// Placeholder text for the goods search box; SearchString compares against it so the
        /// placeholder itself never filters the list.
        /// </summary>
        private string _serachPlaceHoderStr = "输入【简码、名称、条码、编码】快速查找商品";
        /// <summary>
        /// Rows of the entry grid. In edit mode the last row is normally a blank one whose
        /// CurrentObject.pk is 0, kept for typing the next goods and dropped from copies before
        /// saving, checking or auditing.
        /// </summary>
        private ObservableCollection<PurchaseInputModel> _inputGoodsDataSurces;
        /// <summary>
        /// Goods that track inventory (i_manage_inv of 1), loaded by InitData; each grid row
        /// receives its own copy as its drop-down source, so filtering one row leaves this master
        /// list unchanged.
        /// </summary>
        private ObservableCollection<base_goods_info> _goodsInfoLists;
        /// <summary>
        /// Row bound as the grid's current item; most handlers act on it and return early when it
        /// is null.
        /// </summary>
        private PurchaseInputModel _selectInputModel;
        private string _searchString;
        private ObservableCollection<inv_warehouse_info> _warehouseDatas;
        private inv_warehouse_info _selectWarehouseItem;
        /// <summary>
        /// Window totals over all rows, rebuilt from zero by InnerSum rather than adjusted per
        /// edit.
        /// </summary>
        private decimal _totalInputNum = 0;
        private decimal _totalInputMoney = 0;
        private decimal _totalGiveCount = 0;
        /// <summary>
        /// Gates AddNewOrder, so no blank row is appended while false; set false once the order is
        /// audited or reversed.
        /// </summary>
        private bool _isEditMode = true;
        /// <summary>
        /// Order being shown, as loaded or as returned by saving; null means nothing is stored yet.
        /// Its i_state (0 draft, 1 audited, 2 reversed, going by the status labels) decides whether
        /// saving, deleting, adding goods, auditing and reversing are allowed.
        /// </summary>
        private inv_transfer _selectOrder = null;
        /// <summary>
        /// Sending warehouse; SelectWarehouseItem is the receiving one, and SaveTransferOrder
        /// rejects the pair when both have the same pk.
        /// </summary>
        private inv_warehouse_info _selectWarehouseItemOut;
        #endregion
        #region Property
        public ObservableCollection<PurchaseInputModel> InputGoodsDataSurces
        {
            get => _inputGoodsDataSurces;
            set
            {
                _inputGoodsDataSurces = value;
                this.OnPropertyChanged(nameof(InputGoodsDataSurces));
            }
        }
        public PurchaseInputModel SelectInputModel
        {
            get => _selectInputModel;
            set
            {
                _selectInputModel = value;
                this.OnPropertyChanged(nameof(SelectInputModel));
            }
        }

        public ObservableCollection<base_goods_info> GoodsInfoLists 
        {
            get => _goodsInfoLists;
            set {
                _goodsInfoLists = value;
                this.OnPropertyChanged(nameof(GoodsInfoLists));
            }
        }
        public string SerachPlaceHoderStr
        {
            get => _serachPlaceHoderStr;
            set
            {
                _serachPlaceHoderStr = value;
                this.OnPropertyChanged(nameof(SerachPlaceHoderStr));
            }
        }
        /// <summary>
        /// Setting the text filters GoodsInfoLists by name, barcode, short code or number
        /// containing it and hands the result to the current row's drop-down; the placeholder
        /// counts as an empty string, which every name contains, so it shows every goods.
        /// </summary>
        public string SearchString
        {
            get
            {
                return _searchString;
            }
            set
            {
                _searchString = value;
                string checkString = "";
                checkString = SearchString;
                if (SearchString == SerachPlaceHoderStr) {
                    checkString = "";
                }
                // Null barcodes and short codes are skipped instead of matched; name and number
                // are searched directly.
                var temlist = GoodsInfoLists.Where(e => e.v_name.Contains(checkString) || (e.v_barcode != null && e.v_barcode.Contains(checkString)) || (e.v_short_code != null && e.v_short_code.Contains(checkString)) || e.v_no.Contains(checkString)).ToList();
                // Only the selected row's list is replaced; with no selected row the filtered list
                // is built and discarded.
                if (SelectInputModel != null)
                {
                    SelectInputModel.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(temlist);
                }
                this.OnPropertyChanged(nameof(SearchString));
            }
        }
        public ObservableCollection<inv_warehouse_info> WarehouseDatas
        {
            get => _warehouseDatas;
            set
            {
                _warehouseDatas = value;
                this.OnPropertyChanged(nameof(WarehouseDatas));
            }
        }

        public inv_warehouse_info SelectWarehouseItem
        {
            get => _selectWarehouseItem;
            set
            {
                _selectWarehouseItem = value;

                this.OnPropertyChanged(nameof(SelectWarehouseItem));
            }
        }
        public decimal TotalInputNum
        {
            get => _totalInputNum;
            set
            {
                _totalInputNum = value;

                this.OnPropertyChanged(nameof(TotalInputNum));
            }
        }
        public decimal TotalInputMoney
        {
            get => _totalInputMoney;
            set
            {
                _totalInputMoney = value;
                this.OnPropertyChanged(nameof(TotalInputMoney));
            }
        }
        public decimal TotalGiveCount
        {
            get => _totalGiveCount;
            set
            {
                _totalGiveCount= value;
                this.OnPropertyChanged(nameof(TotalGiveCount));
            }
        }
        public bool IsEditMode
        {
            get => _isEditMode;
            set
            {
                _isEditMode = value;
                this.OnPropertyChanged(nameof(IsEditMode));
            }
        }

        public inv_warehouse_info SelectWarehouseItemOut
        {
            get => _selectWarehouseItemOut;
            set
            {
                _selectWarehouseItemOut = value;

                this.OnPropertyChanged(nameof(SelectWarehouseItemOut));
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Collections are created before InitializeComponent so bindings set up by the XAML start
        /// from non-null references; _isEditMode is written through the field, so no change
        /// notification is raised.
        /// </summary>
        public TransferOrder()
        {
            InputGoodsDataSurces = new ObservableCollection<PurchaseInputModel>();
            GoodsInfoLists = new ObservableCollection<base_goods_info>();
            WarehouseDatas = new ObservableCollection<inv_warehouse_info>();
            _isEditMode = true;
            _selectOrder = null;
            InitializeComponent();
        }
        /// <summary>
        /// Stores an existing order to show; InitData reads _selectOrder to choose between a fresh
        /// form and loading this order.
        /// </summary>
        public TransferOrder(inv_transfer model):this()
        {
            _selectOrder = model;
        }

        #endregion
        #region Event


        /// <summary>
        /// Fills the form in order: date and current user, the managed goods, the warehouses, then
        /// either a fresh draft or the stored order with its lines and status; btnRefresh_Click
        /// runs it again.
        /// </summary>
        private void InitData()
        {
            this.dateOrder.SelectedDate = DateTime.Now;
            this.txbOperater.Text = PublicVariables.CurrentUser.v_name;
            var goodsList = GoodsManagement.Instance.GetGoodsModelList();
            if (goodsList != null && goodsList.Count > 0)
            {
                // Only goods with i_manage_inv of 1 are offered; the filter is skipped when the
                // list is null or empty.
                goodsList = goodsList.Where(e => e.i_manage_inv == 1).ToList();
            }
            GoodsInfoLists = new ObservableCollection<base_goods_info>(goodsList);
            // Warehouses whose v_parent_no is "0" are left out of both pickers.
            var warehouseDatas = InventoryManager.Instance.GetWarehouseModelList()
               .Where(e =>e.v_parent_no != "0");
            WarehouseDatas = new ObservableCollection<inv_warehouse_info>(warehouseDatas);
            if (_selectOrder == null)
            {
                if (WarehouseDatas != null && WarehouseDatas.Count > 0)
                {
                    // Both pickers start on the same first warehouse; SaveTransferOrder rejects
                    // equal pks, so one has to be changed before saving.
                    SelectWarehouseItem = WarehouseDatas.FirstOrDefault();
                    SelectWarehouseItemOut = WarehouseDatas.FirstOrDefault();
                }
                // The grid is empty here, so AddNewOrder appends the blank entry row.
                AddNewOrder();
                this.lbOrderStatus.Content = $"【待提交】";
            }
            else
            {
                // Warehouses are matched by pk against the filtered list; a warehouse not in that
                // list leaves its picker null, and saving then stops on it.
                SelectWarehouseItem = WarehouseDatas
                    .Where(e => e.pk == _selectOrder.i_input_warehouse)
                    .FirstOrDefault();
                SelectWarehouseItemOut = WarehouseDatas
                    .Where(e => e.pk == _selectOrder.i_output_warehouse)
                    .FirstOrDefault();
                //给输入框赋值

                txbPurNo.Text = _selectOrder.v_no;
                dateOrder.SelectedDate = _selectOrder.t_mark;
                txbRemark.Text = _selectOrder.v_remark;
                // Audited or reversed orders show audit name and date and their stored lines with
                // no blank row; drafts get their lines plus a blank row for further entries.
                if (_selectOrder.i_state >0)
                {
                    txbAuditName.Text = _selectOrder.v_audit;
                    dateAudit.SelectedDate = _selectOrder.t_audit;
                    AddInputDataGridData();
                }
                else
                {
                    AddInputDataGridData();
                    AddNewOrder();
                }
                if (_selectOrder.i_state == 0)
                {
                    this.lbOrderStatus.Content = $"【待提交】";
                    this.lbOrderStatus.Foreground = Brushes.Red;
                }
                else if (_selectOrder.i_state == 1)
                {
                    this.lbOrderStatus.Content = $"【审核完成】";
                    this.lbOrderStatus.Foreground = Brushes.Green;
                }
                else if (_selectOrder.i_state == 2)
                {
                    this.lbOrderStatus.Content = $"【已冲正】";
                    this.lbOrderStatus.Foreground = Brushes.Red;
                }
                // Any state above 0 locks editing for the loaded order.
                if (_selectOrder.i_state > 0)
                {
                    this.IsEditMode = false;
                }
            }
        }
        /// <summary>
        /// 根据订单主表信息给列表赋值
        /// </summary>
        private void AddInputDataGridData()
        {
            // Rate given to the single fallback unit when a goods has no unit relations; the
            // stored conversion rate overwrites it at the end of each pass.
            int unitConvertNum = 1;

            // Any exception, including a nullable field read through .Value with no value, is
            // logged and ends the loop; rows added before it stay in the grid.
            try
            {
                if (_selectOrder == null)
                    return;
                var itemList = InventoryManager.Instance.GetInvTransferItemModelList(_selectOrder.pk);
                foreach (var item in itemList)
                {
                    #region 赋值操作
                    PurchaseInputModel model = new PurchaseInputModel();
                    model.Pk = item.pk;
                    model.Guid = item.v_guid;
                    model.InputNum = item.f_input_number.Value;
                    model.PurchasePirce = item.f_input_price.Value;
                    model.TotalMoney = item.f_input_money.Value;
                    model.Name = item.v_goods;
                    // Each row gets its own copy of the goods list so SearchString can swap one
                    // row's source without touching the others.
                    var tempList = this.GoodsInfoLists.ToList();
                    model.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(tempList);
                    // The goods is matched by pk in the managed-goods list; when it is no longer
                    // there, UnitName and CurrentObject stay unset on the row.
                    var defaultObject = model.GoodsInfoDataSource.Where(e => e.pk == item.i_goods).FirstOrDefault();
                    if (defaultObject != null)
                    {
                        model.UnitName = defaultObject.v_unit_name;//商品单位
                        model.CurrentObject = defaultObject;
                    }
                    //根据商品Pk 查询其所有的当前商品的单位。
                    var list = GoodsManagement.Instance.GetGoodsUnitRelationModelList(item.i_goods.Value);
                    // With no unit relations, a single unit is built from the stored input unit
                    // name, rate 1 and the goods' purchase price.
                    if (list == null || list.Count == 0)
                    {
                        model.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                        model.GoodsMultiUnits.Clear();
                        base_goods_unit_relation firstUnit = new base_goods_unit_relation();
                        firstUnit.v_unit_name = item.v_input_unit;
                        firstUnit.f_conversionrate = unitConvertNum;
                        firstUnit.f_purchase_price = defaultObject?.f_purchase_price;
                        model.GoodsMultiUnits.Add(firstUnit);
                        model.RelationObject = firstUnit;
                    }
                    else
                    {
                        // With unit relations, the first one is selected whichever unit the line
                        // was stored with.
                        model.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(list);
                        model.RelationObject = model.GoodsMultiUnits.FirstOrDefault();
                    }
                    // The stored conversion rate is written onto the selected unit object, e.g. a
                    // line stored with rate 12 makes the row's unit rate 12 even when the fallback
                    // began at 1.
                    model.RelationObject.f_conversionrate = item.f_unit_conversion;
                    #endregion
                    this.InputGoodsDataSurces.Add(model);
                }
            }
            catch (Exception e)
            {
                string msg = e.InnerException == null ? e.Message : e.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), $"转仓调拨单赋值出现错误：" + msg, e);
            }
        }

       


        /// <summary>
        /// 预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Shows the preview modally; after it closes, whatever order number is in txbPurNo is
            // looked up and loaded.
            TransferPreview preview = new TransferPreview();
            preview.Owner = this;
            preview.ShowDialog();
            string purchaseNo = txbPurNo.Text.Trim();
            if (!string.IsNullOrEmpty(purchaseNo))
            {
                GetPurcOrderAndAddToGrid(purchaseNo);
            }

        }
        /// <summary>
        /// 根据单号查询主表及列表数据
        /// </summary>
        /// <param name="orderNo"></param>
        private void GetPurcOrderAndAddToGrid(string orderNo)
        {
            // Loads only the header; the grid rows are not reloaded here, so the rows already
            // shown stay and only _selectOrder, the label and edit mode change.
            var model = InventoryManager.Instance.GetInvTransferModel(orderNo);
            if (model != null)
            {
                _selectOrder = model;
                // AddNewOrder runs before IsEditMode is set to true, so when the form was locked
                // no blank row is added at this point.
                if (model.i_state == 0)
                {
                    //将当前订单列表加入编辑框中
                    AddNewOrder();
                    IsEditMode = true;
                }
                else
                {
                    if (model.i_state == 1)
                    {
                        this.lbOrderStatus.Content = $"【审核完成】";
                        this.lbOrderStatus.Foreground = Brushes.Green;
                    }
                    else if (model.i_state == 2)
                    {
                        this.lbOrderStatus.Content = $"【已冲正】";
                        this.lbOrderStatus.Foreground = Brushes.Red;
                    }
                    IsEditMode = false;
                    // Locked orders lose their blank entry row.
                    RemoveCurrentInputInInputGrid();
                }

            }
        }
        /// <summary>
        /// 移除列表中未选择商品的空白行
        /// </summary>
        private void RemoveCurrentInputInInputGrid()
        {
            // Removes only the first row whose CurrentObject.pk is 0.
            var item = InputGoodsDataSurces.Where(e => e.CurrentObject.pk == 0).FirstOrDefault();
            if (item != null)
            {
                InputGoodsDataSurces.Remove(item);
            }
        }

        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BtnExport_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // InitData does not clear the grid before loading lines into it.
            this.InitData();
        }
        /// <summary>
        /// 在列表末尾追加一个空白输入行
        /// </summary>
        private void AddNewOrder()
        {
            // In read-only mode nothing is appended.
            if (!IsEditMode)
                return;
            // A blank row is appended only when the grid is empty or the last row has a Name, so
            // repeated calls leave at most one trailing blank row: rows [A, B] gain a blank, while
            // [A, blank] stay as they are.
            var item = InputGoodsDataSurces.LastOrDefault();
            if (item == null)
            {
                PurchaseInputModel model = new PurchaseInputModel();
                model.Guid = Guid.NewGuid().ToString();
                var tempList = this.GoodsInfoLists.ToList();
                model.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(tempList);
                InputGoodsDataSurces.Add(model);
            }
            else if (item != null && !string.IsNullOrEmpty(item.Name))
            {
                PurchaseInputModel model = new PurchaseInputModel();
                model.Guid = Guid.NewGuid().ToString();
                var tempList = this.GoodsInfoLists.ToList();
                model.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(tempList);
                InputGoodsDataSurces.Add(model);
            }

        }

        private void TextBoxEx_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Fills the current row from the goods picked in its drop-down, appends a blank row when
        /// this was the last one, and rebuilds the row's unit list.
        /// </summary>
        private void ComboxGoods_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int unitConvertNum = 1;
            ZenrarenSearchComboBoxEx combox = sender as ZenrarenSearchComboBoxEx;
            if (combox == null) return;
            if (SelectInputModel == null) return;
            var currentObject = combox.SelectedItem as base_goods_info;
            if (currentObject == null) return;
            if (SelectInputModel.PurchasePirce == 0)
            {
                SelectInputModel.PurchasePirce = SelectInputModel.CurrentObject.f_purchase_price.Value;
            }
            SelectInputModel.Name = currentObject.v_name;
            SelectInputModel.UnitName = currentObject.v_unit_name;
            // Price becomes the goods' purchase price, or 0 when it has none, replacing any
            // earlier price on the row.
            SelectInputModel.PurchasePirce = currentObject.f_purchase_price.HasValue ? currentObject.f_purchase_price.Value : 0;
            // A barcode already on the row is kept.
            if (string.IsNullOrEmpty(SelectInputModel.Barcode))
            {
                SelectInputModel.Barcode = currentObject.v_barcode;
            }
            // Called after Name is set, so when this row was the trailing blank one a new blank
            // row follows it.
            AddNewOrder();
            var list = GoodsManagement.Instance.GetGoodsUnitRelationModelList(currentObject.pk);
            // With no unit relations, a single unit of rate 1 named after the goods' unit is used;
            // otherwise the relation list from GoodsManagement replaces the row's units and its
            // first entry is selected.
            if (list == null || list.Count == 0)
            {
                if (SelectInputModel.GoodsMultiUnits == null)
                {
                    SelectInputModel.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                }
                // An existing collection is cleared and reused rather than replaced.
                SelectInputModel.GoodsMultiUnits.Clear();
                base_goods_unit_relation firstUnit = new base_goods_unit_relation();
                firstUnit.v_unit_name = SelectInputModel.UnitName;
                firstUnit.f_conversionrate = unitConvertNum;
                firstUnit.f_purchase_price = currentObject.f_purchase_price;
                SelectInputModel.GoodsMultiUnits.Add(firstUnit);
                SelectInputModel.RelationObject = firstUnit;
            }
            else
            {
                SelectInputModel.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(list);
                SelectInputModel.RelationObject = SelectInputModel.GoodsMultiUnits.FirstOrDefault();
            }

        }

        private void dataGridInput_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter appends a blank row only when the last row already has goods.
            if (e.Key == Key.Enter)
            {
                AddNewOrder();
            }
        }

        private void dataGridInput_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // One-based row number in the header; it is set as each row loads, so numbers are
            // recomputed whenever rows are regenerated, as after Items.Refresh.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void UnitChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips when no row or unit is selected or the unit has no purchase price; otherwise
            // the row's price becomes the unit's price and its amount price times quantity, e.g.
            // 2.5 × 4 = 10.
            if (SelectInputModel == null || SelectInputModel.RelationObject == null || !SelectInputModel.RelationObject.f_purchase_price.HasValue) return;
            SelectInputModel.PurchasePirce = SelectInputModel.RelationObject.f_purchase_price.Value;
            SelectInputModel.TotalMoney = SelectInputModel.RelationObject.f_purchase_price.Value * SelectInputModel.InputNum;
        }

        /// <summary>
        /// Enter or Tab moves focus through the row's editors instead of the grid's default
        /// handling, with special jumps for the barcode box, the goods drop-down and the amount
        /// box.
        /// </summary>
        private void MoveRight(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                // Row index is taken before focus moves; the control lookups below use it to stay
                // on this row.
                int currentIndex = this.dataGridInput.SelectedIndex;
                var currentCollum = (Keyboard.FocusedElement as UIElement);
                int nIndxe = 0;
                if (currentCollum == null)
                {
                    return;
                }
                // Marks the key handled so the grid does not also act on Enter or Tab.
                e.Handled = true;
                currentCollum.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                nIndxe = dataGridInput.Columns.IndexOf(dataGridInput.CurrentColumn);
                // A ZenrarenTextBoxEx named txbBarCode sets the current column to that of the
                // third selected cell.
                if (currentCollum is ZenrarenTextBoxEx currentTextBox)
                {
                    if (currentTextBox != null && currentTextBox.Name == "txbBarCode")
                    {
                        var cell = dataGridInput.SelectedCells[2];
                        nIndxe = 2;
                        dataGridInput.CurrentColumn = cell.Column;
                        // With an empty barcode, focus goes back when no goods is chosen yet and
                        // forward again otherwise, and the method ends there.
                        if (string.IsNullOrEmpty(currentTextBox.InputValue)) //当条码为空的时候光标不会进入修改条码的状态
                        {
                            if (SelectInputModel.CurrentObject == null || string.IsNullOrEmpty(SelectInputModel.Name))
                            {
                                currentCollum.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                                return;
                            }
                            else
                            {
                                currentCollum.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                                return;
                            }
                        }
                    }
                }
                if (dataGridInput.CurrentCell.Column == null) return;
                //如果当前元素索引是商品信息选择的时候，直接选中，然后进入下一个元素
                if (dataGridInput.CurrentCell.Column.DisplayIndex == 2)
                {
                    var cbGoodsBox = DataGridHelper.FindElementName(this.dataGridInput, nIndxe, currentIndex, "cobxSelectGoodInfomation");
                    if (cbGoodsBox != null)
                    {
                        var cb = cbGoodsBox as ZenrarenSearchComboBoxEx;
                        if (cb != null)
                        {
                            if (cb.Items.Count > 0)
                            {
                                cb.SelectedIndex = 0;
                                cb.IsDropDownOpen = false;
                            }
                            else
                            {
                                return;
                            }
                            currentCollum.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                            var txbBarCode = DataGridHelper.FindElementName(this.dataGridInput, 5, currentIndex, "txbBarCode");
                            if (txbBarCode != null)
                            {
                                var txb = txbBarCode as ZenrarenDecmalTextBoxEx;
                                if (txb != null)
                                {
                                    txb.Focus();
                                    txb.SelectAll();
                                }
                            }
                        }
                    }
                }
                else if (dataGridInput.CurrentCell.Column.DisplayIndex == dataGridInput.Columns.Count - 1)
                {
                    if (currentIndex == dataGridInput.SelectedIndex)
                    {
                        currentCollum.MoveFocus(new TraversalRequest(FocusNavigationDirection.Last));
                    }
                }
                else
                {
                    // Other columns: focus steps once more, then the element named txbBarCode in
                    // the new current column of this row is looked up.
                    if (currentCollum != null)
                    {
                        currentCollum.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                    nIndxe = dataGridInput.Columns.IndexOf(dataGridInput.CurrentColumn);
                    var contrl = DataGridHelper.FindElementName(this.dataGridInput, nIndxe, currentIndex, "txbBarCode");
                    if (contrl != null)
                    {
                        var txb = contrl as ZenrarenDecmalTextBoxEx;
                        if (txb == null)
                            return;
                        // A box tagged unit_6, the amount box in TextBoxEx_LostFocus, sends the
                        // user to the goods drop-down of the next row, makes that row current and
                        // opens its list.
                        if (txb.Tag != null && txb.Tag.ToString().Contains("unit_6"))
                        {
                            currentIndex = currentIndex + 1;
                            var cb = DataGridHelper.FindElementName(this.dataGridInput, 2, currentIndex, "cobxSelectGoodInfomation");
                            if (cb != null)
                            {
                                var realCB = cb as ZenrarenSearchComboBoxEx;
                                if (realCB != null)
                                {
                                    this.SelectInputModel = this.InputGoodsDataSurces[currentIndex];
                                    realCB.IsDropDownOpen = true;
                                    realCB.Focus();
                                }
                            }
                        }
                        else
                        {
                            // Any other box gets focus with its text selected for overtyping.
                            txb.Focus();
                            txb.SelectAll();
                        }

                    }

                }
            }
        }

        /// <summary>
        /// 选择商品加入列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGoodsSelect_Click(object sender, RoutedEventArgs e)
        {
            // Rate for the single fallback unit of goods without unit relations.
            int unitConvertNum = 1;
            // Adding goods is refused once the order's state is above 0.
            if (_selectOrder != null && _selectOrder.i_state > 0)
            {
                var warnTips = MessageBoxHelper.ShowPromptDialog("采购单已确认，不可进行保存操作！", PromptInfoType.Error);
                return;
            }
            // Pks of goods already in the grid are passed to the selection window.
            List<int> selectedGoodsPks = new List<int>();
            foreach (var item in InputGoodsDataSurces)
            {
                if (item.CurrentObject != null)
                {
                    selectedGoodsPks.Add(item.CurrentObject.pk);
                }
            }
            CommoditySelectWindow selectWindow = new CommoditySelectWindow(selectedGoodsPks);
            selectWindow.ShowDialog();
            // When anything was picked, the blank row is removed first so the new rows come before
            // it; AddNewOrder at the end appends a fresh blank row after them.
            if (selectWindow.GoodsDic != null && selectWindow.GoodsDic.Count > 0)
            {
                var emptyItem = InputGoodsDataSurces.Where(m => m.CurrentObject.pk == 0).FirstOrDefault();
                if (emptyItem != null)
                {
                    InputGoodsDataSurces.Remove(emptyItem);
                }
            }
            foreach (var goods in selectWindow.GoodsDic)
            {
                // Null entries in the result are skipped.
                if (goods.Value == null)
                    continue;
                PurchaseInputModel model = new PurchaseInputModel();
                model.Guid = Guid.NewGuid().ToString();
                model.Name = goods.Value.v_name;
                model.Barcode = goods.Value.v_barcode;
                model.Pk = goods.Value.pk;
                model.UnitName = goods.Value.v_unit_name;
                var tempList = this.GoodsInfoLists.ToList();
                model.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(tempList);
                // CurrentObject is the goods from the managed list with the dictionary key; goods
                // outside that list leave CurrentObject unset.
                var defaultObject = model.GoodsInfoDataSource.Where(m => m.pk == goods.Key).FirstOrDefault();
                if (defaultObject != null)
                {
                    model.CurrentObject = defaultObject;
                }
                // Unit handling matches ComboxGoods_SelectionChanged: a rate-1 unit from the
                // goods' own unit when no relations exist, else the first relation.
                var list = GoodsManagement.Instance.GetGoodsUnitRelationModelList(goods.Key);
                if (list == null || list.Count == 0)
                {
                    model.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                    model.GoodsMultiUnits.Clear();
                    base_goods_unit_relation firstUnit = new base_goods_unit_relation();
                    firstUnit.v_unit_name = goods.Value.v_unit_name;
                    firstUnit.f_conversionrate = unitConvertNum;
                    firstUnit.f_purchase_price = goods.Value.f_purchase_price;
                    model.GoodsMultiUnits.Add(firstUnit);
                    model.RelationObject = firstUnit;
                }
                else
                {
                    model.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(list);
                    model.RelationObject = model.GoodsMultiUnits.FirstOrDefault();
                }
                InputGoodsDataSurces.Add(model);
            }
            // The last row now has a Name, so a blank row is appended.
            AddNewOrder();
        }

        /// <summary>
        /// 子项删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelItem_Click(object sender, RoutedEventArgs e)
        {
            bool result = false;
            // Deleting is refused once the order's state is above 0.
            if (_selectOrder != null && _selectOrder.i_state > 0)
            {
                var warnTips = MessageBoxHelper.ShowPromptDialog("订单已审核过，不可进行冲正操作！", PromptInfoType.Error);
                return;
            }
            if (SelectInputModel == null)
            {
                var warnTips = MessageBoxHelper.ShowPromptDialog("请选择需要删除的商品项", PromptInfoType.Error);
                return;
            }
            // Nothing is removed unless the user confirms.
            result = MessageBoxHelper.ShowPromptDialog("确认删除当前选中的商品订单项吗？", PromptInfoType.Ask);
            if (!result)
                return;
            //1.将指定子项从订单中删除
            var tag = InventoryManager.Instance.GetInvTransferItemModel(this.SelectInputModel.Guid);
            if (tag != null)
            {
                result = InventoryManager.Instance.DeletePurchaseStorItem(tag.pk);
                // The log entry is written after the delete call without checking its result.
                var logInfo = $"用户：{PublicVariables.CurrentUser.v_name}[{PublicVariables.CurrentUser.v_no}]删除了单号为[{this.txbPurNo.Text}]的出库单项商品信息成功！";
                SystemLogger.InsertLoggerToSystem(Constants.FunctionName_BackendMainWindow, logInfo);
            }
            //2.再从列表中移除
            this.InputGoodsDataSurces.Remove(this.SelectInputModel);
            // Rebuilding the rows makes dataGridInput_LoadingRow renumber the headers after the
            // removal.
            this.dataGridInput.Items.Refresh();
        }

        private void btnCheckRefreh_Click(object sender, RoutedEventArgs e)
        {
            // Rebuilds the rows on demand, which also renumbers their headers.
            this.dataGridInput.Items.Refresh();
        }

        private void BtnEport_Click(object sender, RoutedEventArgs e)
        {
            bool result = false;
            // Exports only when GetIsInvalitItem returns false; a true result shows an error
            // instead.
            result = GetIsInvalitItem();
            if (result)
            {
                MessageBoxHelper.ShowPromptDialog("存在非法数据，不可导出格式表格！", PromptInfoType.Error);
            }
            else
            {
                // Hands the grid as shown to ExportDataHelper.
                ExportDataHelper.ExportDataGridSaveAs(true, this.dataGridInput, null);
            }
        }
        /// <summary>
        /// 输入框从新失去焦点并计算总和
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxEx_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.SelectInputModel == null)
                return;
            // The Tag names which field lost focus, and the control's own InputValue is used as
            // that field's value.
            var currenCtl = sender as ZenrarenDecmalTextBoxEx;
            if (currenCtl != null && currenCtl.Tag != null)
            {
                string ctlIndentify = currenCtl.Tag.ToString();
                switch (ctlIndentify)
                {
                    // Quantity box: amount = quantity × price, e.g. 4 × 2.5 = 10.
                    case "unit_3"://采购数量
                        SelectInputModel.TotalMoney = currenCtl.InputValue * SelectInputModel.PurchasePirce;
                        break;
                    // Price box: amount = price × quantity.
                    case "unit_4"://含税单价
                        SelectInputModel.TotalMoney = currenCtl.InputValue * SelectInputModel.InputNum;
                        break;
                    // Amount box: price = amount ÷ quantity, e.g. 12 ÷ 4 = 3; skipped at quantity
                    // 0 so no division by zero occurs.
                    case "unit_6":
                        if (SelectInputModel.InputNum != 0)
                        {
                            SelectInputModel.PurchasePirce = SelectInputModel.TotalMoney / SelectInputModel.InputNum;
                        }
                        break;
                    default:
                        break;
                }
                // A zero amount is then filled from this box's value times the price, whichever
                // field the box is.
                if (SelectInputModel.TotalMoney == 0)
                {
                    SelectInputModel.TotalMoney = currenCtl.InputValue * SelectInputModel.PurchasePirce;
                }
            }
            // Totals are recalculated even when no tag matched.
            InnerSum();
        }

        private void LostFc_LostFocus(object sender, RoutedEventArgs e)
        {
            // Used by fields that only affect the totals.
            InnerSum();
        }
        /// <summary>
        /// 内部计算总和
        /// </summary>
        private void InnerSum()
        {
            // Resets before summing so repeated calls do not accumulate; each += raises a change
            // notification for the bound total.
            this.TotalGiveCount = 0;
            this.TotalInputMoney = 0;
            this.TotalInputNum = 0;
            foreach (var item in InputGoodsDataSurces)
            {
                TotalGiveCount += item.GiveNum;
                TotalInputMoney += item.TotalMoney;
                TotalInputNum += item.InputNum;
            }
        }

        /// <summary>
        /// 保存调拨单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // An empty warehouse name counts as no warehouse.
            if (SelectWarehouseItem == null || SelectWarehouseItem.v_name == "")
            {
                var warnTips = MessageBoxHelper.ShowPromptDialog("转仓调拨单【转入仓库】不可以为空！", PromptInfoType.Error);
                return;
            }
            if (SelectWarehouseItemOut == null || SelectWarehouseItemOut.v_name == "")
            {
                var warnTips = MessageBoxHelper.ShowPromptDialog("调拨单【目标仓库】不可以为空！", PromptInfoType.Error);
                return;
            }
            // Audited or reversed orders cannot be saved again.
            if (_selectOrder != null && _selectOrder.i_state > 0)
            {
                var warnTips = MessageBoxHelper.ShowPromptDialog("订单已审核过，不可进行冲正操作！", PromptInfoType.Error);
                return;
            }
            bool result = false;
            // Saving stops when GetIsInvalitItem returns true, that is when no row has a
            // CurrentObject.pk of 0.
            result = GetIsInvalitItem();
            if (result)
            {
                MessageBoxHelper.ShowPromptDialog("当前单据含有非法数据，不可进行审核操作！", PromptInfoType.Error);
                return;
            }
            // CheckInput shows its own message when it fails.
            result = CheckInput();
            if (!result)
                return;
            // SaveTransferOrder returns nothing, so the log entry below is written whether the
            // save succeeded, failed or stopped at one of its checks.
            SaveTransferOrder(false);
            var logInfo = $"用户：{PublicVariables.CurrentUser.v_name}[{PublicVariables.CurrentUser.v_no}]对单号为：[{this.txbPurNo.Text}]的调拨单进行了保存操作";
            SystemLogger.InsertLoggerToSystem(Constants.FunctionName_BackendMainWindow, logInfo);
        }

        /// <summary>
        /// 判断列表中是否没有空白行（未选择商品的行）
        /// </summary>
        /// <returns></returns>
        private bool GetIsInvalitItem()
        {
            // Returns true only when no row has a CurrentObject.pk of 0; with the usual trailing
            // blank row present it returns false. Example: rows with pks 5, 8, 0 leave one row
            // after removal, giving false; rows 5, 8 leave none, giving true.
            bool result = false;

            var temlist = InputGoodsDataSurces.ToList();
            // Rows with a nonzero goods pk are removed from the copy, leaving only blank rows to
            // count.
            var defaultList = temlist.Where(e => e.CurrentObject.pk != 0).ToList();
            foreach (var item in defaultList)
            {
                temlist.Remove(item);
            }
            if (temlist.Count == 0)
            {
                result = true;
                return result;
            }
            else
                return result;
        }
        /// <summary>
        /// 保存调拨单，保存成功后进行审核
        /// </summary>
        /// <param name="isConfirmed">为true时不再询问，直接审核</param>
        private void SaveTransferOrder(bool isConfirmed = false)
        {
            // Guards are repeated here because btn_ConfrimAudit and AddNewGood call this method
            // without the checks of btnSave_Click.
            if (_selectOrder != null && _selectOrder.i_state > 0)
            {
                var warnTips = MessageBoxHelper.ShowPromptDialog("采购单已确认，不可进行保存操作！", PromptInfoType.Error);
                return;
            }
            if (InputGoodsDataSurces == null || InputGoodsDataSurces.Count == 0)
            {
                var warnTips = MessageBoxHelper.ShowPromptDialog("商品信息为空,不可保存数据", PromptInfoType.Error);
                return;
            }
            if (SelectWarehouseItem == null)
            {
                var warnTips = MessageBoxHelper.ShowPromptDialog("转仓调拨单【转入仓库】不可以为空！", PromptInfoType.Error);
                return;
            }
            if (SelectWarehouseItemOut == null)
            {
                var warnTips = MessageBoxHelper.ShowPromptDialog("转仓调拨单【转出仓库】不可以为空！", PromptInfoType.Error);
                return;
            }
            // Receiving and sending warehouses must differ by pk.
            if (SelectWarehouseItem.pk == SelectWarehouseItemOut.pk)
            {
                var warnTips = MessageBoxHelper.ShowPromptDialog("转仓调拨单出库仓库、入库仓库ID不可以相同！", PromptInfoType.Error);
                return;
            }
            // Works on a copy: the first row with CurrentObject.pk 0 is dropped while the grid
            // keeps it; with no such row, Remove gets null and removes nothing.
            var oorginalOrderList = this.InputGoodsDataSurces.ToList();
            var invalitModel = oorginalOrderList.Where(e => e.CurrentObject.pk == 0).FirstOrDefault();
            oorginalOrderList.Remove(invalitModel);
            if (oorginalOrderList.Count == 0)
            {
                var warnTips = MessageBoxHelper.ShowPromptDialog("商品信息为空,不可保存数据", PromptInfoType.Error);
                return;
            }
            // Header first; for a new order AssignOrderModel also generates the order number.
            var transferOrder = AssignOrderModel();

            // For a new order the details are built while _selectOrder is still null, so their
            // v_transfer_no is empty at this point.
            var itemList = AssignDetailModelList(oorginalOrderList);
            //如果为空，那么加入订单订单，如果不为空，那么直接修改主表
            bool opearteSuccess = false;
            bool needConfirm = false;
            if (_selectOrder == null)
            {
                // A non-null result is the stored order; it becomes _selectOrder and its v_no is
                // shown in txbPurNo.
                _selectOrder = InventoryManager.Instance.AddInvTransfer(transferOrder, itemList);

                if (_selectOrder != null)
                {
                    txbPurNo.Text = _selectOrder.v_no;
                    opearteSuccess = true;
                    this.lbOrderStatus.Content = $"【待提交】";
                    this.lbOrderStatus.Foreground = Brushes.Red;
                }
            }
            else
            {
                // An existing order sends header and details together as an update.
                opearteSuccess = InventoryManager.Instance.UpdataInvTransfer(transferOrder, itemList);
            }
            if (opearteSuccess)
            {
                // With isConfirmed false the user is asked whether to audit now and the save is
                // logged; with true, as from btn_ConfrimAudit, auditing follows without asking.
                if (!isConfirmed)
                {
                    needConfirm = MessageBoxHelper.ShowPromptDialog("保存成功，是否立即审核当前单据？", PromptInfoType.Ask);
                    var logInfo = $"用户：{PublicVariables.CurrentUser.v_name}[{PublicVariables.CurrentUser.v_no}]保存了单号为[{transferOrder.v_no}]的转仓调拨单";
                    SystemLogger.InsertLoggerToSystem(Constants.FunctionName_BackendMainWindow, logInfo);
                }
                else
                {
                    needConfirm = true;
                }
                //保存成功后确认
                if (needConfirm)
                {
                    // Audits the order just added or updated, now held in _selectOrder.
                    ConFrimRecord(this._selectOrder);
                }
            }
        }

        /// <summary>
        /// 组装调拨单
        /// </summary>
        /// <returns></returns>
        private inv_transfer AssignOrderModel()
        {
            //1.先添加或修改主表
            inv_transfer model = new inv_transfer();
            // New order: fresh number and Guid, date from the picker or now when none is picked.
            if (_selectOrder == null)//新单据，主表信息需要通过编辑框赋值
            {
                model = new inv_transfer();
                model.v_no = this.orderNoGenerater(); //订单号：单据类型 + yyyyMMdd + 递增计数
                model.t_mark = DateTime.Now;
                model.v_guid = Guid.NewGuid().ToString();
                model.t_mark = !dateOrder.SelectedDate.HasValue ? DateTime.Now : dateOrder.SelectedDate.Value;
            }
            else
            {
                // Existing order: the _selectOrder object itself is modified and returned, so its
                // fields change before the update call.
                model = this._selectOrder;
                model.t_mark = !dateOrder.SelectedDate.HasValue ? DateTime.Now : dateOrder.SelectedDate.Value;
            }

            model.i_operate = PublicVariables.CurrentUser.pk;
            model.i_input_warehouse = SelectWarehouseItem.pk;
            model.i_output_warehouse = SelectWarehouseItemOut.pk;
            // State is set back to draft on every save; auditing sets it afterwards.
            model.i_state = 0;
            model.v_input_warehouse = this.SelectWarehouseItem.v_name;

            model.v_operate = PublicVariables.CurrentUser.v_name;
            model.v_remark = txbRemark.InputValue;
            model.v_output_warehouse = this.SelectWarehouseItemOut.v_name;
            // v_remark is assigned twice; the value from txbRemark.Text is the one kept.
            model.v_remark = this.txbRemark.Text;
            return model;
        }
        /// <summary>
        /// 生成调拨单号：前缀 + 日期 + 递增序号
        /// </summary>
        /// <returns></returns>
        private string orderNoGenerater()
        {
            string orderNo = string.Empty;
            // Reads the latest transfer order from InventoryManager; with none the number is MT,
            // today's date as yyyyMMdd and 0001.
            var orderNoModel = InventoryManager.Instance.GetInvTransferModel();
            if (orderNoModel == null)
            {
                orderNo = "MT" + $"{DateTime.Now.ToString("yyyyMMdd")}" + "0001";
            }
            else
            {
                // Otherwise MT is stripped, the remaining digits are parsed as a decimal and
                // incremented, e.g. digits 1234 give MT1235; the date is not recomputed. A failed
                // parse leaves temp at 0, giving MT1.
                string no = orderNoModel.v_no.Replace("MT", "");
                decimal temp;
                decimal.TryParse(no, out temp);
                temp = temp + 1;
                orderNo = "MT" + temp.ToString();
            }
            return orderNo;
        }
        /// <summary>
        /// 组装调拨单明细
        /// </summary>
        /// <param name="oorginalOrderList"></param>
        /// <returns></returns>
        private List<inv_transfer_item> AssignDetailModelList(List<PurchaseInputModel> oorginalOrderList)
        {
            // One detail per row; each row needs RelationObject and CurrentObject set, since their
            // members are read directly.
            List<inv_transfer_item> ItemList = new List<inv_transfer_item>();

            foreach (var item in oorginalOrderList)
            {
                inv_transfer_item model = new inv_transfer_item();
                // Pk carries whatever the row was given: the stored line pk for loaded rows, the
                // goods pk for rows from btnGoodsSelect_Click.
                model.pk = item.Pk;
                model.f_input_money = item.TotalMoney;
                model.f_input_number = item.InputNum;
                // Converted quantity = input quantity × unit conversion rate, e.g. 3 × 12 = 36
                // base units; UpdateInvertoryRecord moves stock by this value.
                model.f_input_conv_num = item.InputNum * item.RelationObject.f_conversionrate;
                model.f_input_price = item.PurchasePirce;
                model.f_unit_conversion = item.RelationObject.f_conversionrate;
                model.i_goods = item.CurrentObject.pk;
                model.i_input_unit = item.RelationObject.pk;
                model.t_create = DateTime.Now;
                model.v_goods = item.CurrentObject.v_name;
                model.v_goods_barcode = item.CurrentObject.v_barcode;
                model.v_goods_guid = item.CurrentObject.v_guid;
                // Base unit name from the row, while v_input_unit below is the selected unit.
                model.v_goods_unit = item.UnitName; //基本单位
                model.v_input_unit = item.RelationObject.v_unit_name;
                model.v_operate = PublicVariables.CurrentUser.v_name;
                model.v_remark = this.txbRemark.Text;
                model.v_transfer_no = this._selectOrder == null ? "" : this._selectOrder.v_no;
                ItemList.Add(model);
            }

            return ItemList;
        }
        /// <summary>
        /// 审核单据并变更库存记录
        /// </summary>
        private bool ConFrimRecord(inv_transfer model)
        {
            // Marks the order audited with the current user and time and saves the header; only
            // when that succeeds does it update the screen, post stock changes, lock editing and
            // drop the blank row. The result is returned, though callers here do not read it.
            bool opearteSuccess = false;
            model.i_state = 1;
            model.i_audit = PublicVariables.CurrentUser.pk;
            model.v_audit = PublicVariables.CurrentUser.v_name;
            model.t_audit = DateTime.Now;
            opearteSuccess = InventoryManager.Instance.UpdataInvTransfer(model);
            if (opearteSuccess)
            {
                this.txbAuditName.Text = PublicVariables.CurrentUser.v_name;
                this.dateAudit.SelectedDate = DateTime.Now;
                this.lbOrderStatus.Content = $"【审核完成】";
                this.lbOrderStatus.Foreground = Brushes.Green;
                // Stock changes are posted after the audited header is saved.
                UpdateInvertoryRecord(model);
                this.IsEditMode = false;
                var removeItem = InputGoodsDataSurces.Where(e => e.CurrentObject.pk == 0).FirstOrDefault();
                this.InputGoodsDataSurces.Remove(removeItem);

            }
            return opearteSuccess;
        }
        /// <summary>
        /// 根据调拨明细变更转入、转出仓库的库存
        /// </summary>
        /// <param name="model"></param>
        private void UpdateInvertoryRecord(inv_transfer model)
        {
            // Lines are read back from storage by order pk, so stock moves follow the saved lines,
            // not the grid.
            var itemList = InventoryManager.Instance.GetInvTransferItemModelList(model.pk);
            foreach (var item in itemList)
            {
                //转入仓库增加
                InventoryRecordHelper.ChangeInvertoryRecord(item.v_transfer_no, model.i_input_warehouse.Value, item.i_goods.Value, item.i_input_unit.Value, item.f_input_conv_num.Value,
                EInvRecordsType.TransferType, item.pk, item.f_input_price.Value, item.f_input_price.Value * item.f_input_conv_num.Value, item.v_goods_guid, item.v_goods, "", "");
                //转出仓库扣减
                InventoryRecordHelper.ChangeInvertoryRecord(item.v_transfer_no, model.i_output_warehouse.Value, item.i_goods.Value, item.i_input_unit.Value, -item.f_input_conv_num.Value,
                EInvRecordsType.TransferType, item.pk, item.f_input_price.Value, -item.f_input_price.Value * item.f_input_conv_num.Value, item.v_goods_guid, item.v_goods, "", "");
            }
        }

        /// <summary>
        /// 审核操作，审核之后变化库存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void btn_ConfrimAudit(object sender, RoutedEventArgs e)
        {
            // Only the receiving warehouse is checked here; for a new order SaveTransferOrder
            // checks both before anything is stored.
            if (SelectWarehouseItem == null || SelectWarehouseItem.v_name == "")
            {
                var warnTips = MessageBoxHelper.ShowPromptDialog("转仓调拨单【转入仓库】不可以为空！", PromptInfoType.Error);
                return;
            }
            if (_selectOrder != null && _selectOrder.i_state > 0)
            {
                var warnTips = MessageBoxHelper.ShowPromptDialog("订单已审核过，不可进行冲正操作！", PromptInfoType.Error);
                return;
            }
            bool opation = false;
            opation = GetIsInvalitItem();
            if (opation)
            {
                MessageBoxHelper.ShowPromptDialog("当前单据含有非法数据，不可进行审核操作！", PromptInfoType.Error);
                return;
            }
            // New order: one confirmation, then SaveTransferOrder(true) saves and audits without a
            // second prompt; the log line follows whatever the outcome.
            if (_selectOrder == null)
            {
                opation = MessageBoxHelper.ShowPromptDialog("确认进行审核操作吗？", PromptInfoType.Ask);
                if (!opation) return;
                SaveTransferOrder(true);
                var logInfo = $"用户：{PublicVariables.CurrentUser.v_name}[{PublicVariables.CurrentUser.v_no}]对单号为：[{this.txbPurNo.Text}]的采购单进行了审核操作";
                SystemLogger.InsertLoggerToSystem(Constants.FunctionName_BackendMainWindow, logInfo);
            }
            else
            {
                // Stored draft: audited directly without saving the grid, since ConFrimRecord
                // sends only the header and stock is computed from the stored lines.
                ConFrimRecord(this._selectOrder);
            }
        }

        /// <summary>
        /// 检查输入的数据是否合法，合法返回true。
        /// </summary>
        private bool CheckInput()
        {
            // A copy without the first blank row must contain at least one goods row.
            var checkList = InputGoodsDataSurces.ToList();
            var emptyItem = checkList.Where(e => e.CurrentObject.pk == 0).FirstOrDefault();
            checkList.Remove(emptyItem);
            if (checkList.Count == 0)
            {
                var warnTips = MessageBoxHelper.ShowPromptDialog("请至少选择一个商品进行操作！", PromptInfoType.Error);
                return false;
            }
            int index = 0;
            //对输入的商品数据进行检查操作，如果数据不合法，操作无法进行
            bool checkTage = false;
            // Stops at the first row with quantity 0; index is its one-based position among the
            // checked rows, e.g. quantities 5, 0, 3 report row 2.
            foreach (var item in checkList)
            {
                index++;
                if (item.InputNum == 0)
                {
                    checkTage = true;
                    break;
                }
            }
            if (checkTage)
            {
                var warnTips = MessageBoxHelper.ShowPromptDialog("第【" + index.ToString() + "】行的数据有错误，可能是数据被置为0继续操作可能会造成空白数据", PromptInfoType.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 新建单据：处理当前单据后清空编辑区
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddNewGood(object sender, RoutedEventArgs e)
        {
            // Acts only when at least one row holds goods; otherwise the button does nothing.
            var orginalList = InputGoodsDataSurces.ToList();
            var emptyItem = orginalList.Where(m => m.CurrentObject.pk == 0).FirstOrDefault();
            if (emptyItem != null)
            {
                orginalList.Remove(emptyItem);
            }
            if (orginalList != null && orginalList.Count > 0)
            {
                // Unsaved order: saving is offered and runs only when both warehouses are chosen;
                // otherwise the entries are discarded.
                if (_selectOrder == null)
                {
                    bool result = MessageBoxHelper.ShowPromptDialog("当前单据尚未保存，是否保存？", PromptInfoType.Ask);
                    if (result && SelectWarehouseItem != null && SelectWarehouseItemOut != null)
                    {
                        SaveTransferOrder(false);
                        var logInfo = $"用户：{PublicVariables.CurrentUser.v_name}[{PublicVariables.CurrentUser.v_no}]保存了单号为[{this.txbPurNo.Text}]的转仓调拨单，转入仓库：{SelectWarehouseItem.v_name}，转出仓库：{SelectWarehouseItemOut.v_name}";
                        SystemLogger.InsertLoggerToSystem(Constants.FunctionName_BackendMainWindow, logInfo);
                    }
                }
                else if (_selectOrder.i_state == 0)
                {
                    bool result = MessageBoxHelper.ShowPromptDialog("当前单据尚未审核，是否审核？", PromptInfoType.Ask);
                    if (result)
                    {
                        ConFrimRecord(_selectOrder);
                    }
                }
                // Written through the field, so no change notification is raised.
                _selectInputModel = null;
                InputGoodsDataSurces.Clear();
                // Has no effect while IsEditMode is false; the second call after IsEditMode is set
                // true makes sure the blank row exists, and when the first call already added one,
                // the second adds nothing.
                AddNewOrder();
                TotalGiveCount = 0;
                TotalInputMoney = 0;
                TotalInputNum = 0;
                this.lbOrderStatus.Content = $"【待提交】";
                this.lbOrderStatus.Foreground = Brushes.Black;
                this.txbPurNo.Text = "";
                this.txbAuditName.Text = "";
                this.dateAudit.SelectedDate = null;
                // Cleared only after the save or audit above has used the previous order.
                _selectOrder = null;
                IsEditMode = true;
                AddNewOrder();
            }
        }

        private void btnOrderRepeal_Click(object sender, RoutedEventArgs e)
        {
            // Only a stored draft (state 0) can be reversed; audited or reversed orders are
            // refused.
            if (_selectOrder != null && _selectOrder.i_state > 0)
            {
                var warnTips = MessageBoxHelper.ShowPromptDialog("订单已审核过，不可进行冲正操作！", PromptInfoType.Error);
                return;
            }
            bool result = false;
            if (_selectOrder == null)
            {
                var warnTips = MessageBoxHelper.ShowPromptDialog("请选择单号后再进行操作！", PromptInfoType.Error);
                return;
            }
            // State 2 with the current user as auditor; this path posts no stock changes.
            _selectOrder.i_state = 2;
            _selectOrder.i_audit = PublicVariables.CurrentUser.pk;
            _selectOrder.v_audit = PublicVariables.CurrentUser.v_name;
            _selectOrder.t_audit = DateTime.Now;
            // The screen is updated, editing locked, the action logged and the blank row removed
            // only when the header update succeeds.
            result = InventoryManager.Instance.UpdataInvTransfer(_selectOrder);
            if (result)
            {
                this.txbAuditName.Text = PublicVariables.CurrentUser.v_name;
                this.dateAudit.SelectedDate = DateTime.Now;
                this.lbOrderStatus.Content = $"【已冲正】";
                this.lbOrderStatus.Foreground = Brushes.Red;
                IsEditMode = false;
                var logInfo = $"用户：{PublicVariables.CurrentUser.v_name}[{PublicVariables.CurrentUser.v_no}]对单号为：[{_selectOrder.v_no}]的订单进行了冲正操作";
                SystemLogger.InsertLoggerToSystem(Constants.FunctionName_BackendMainWindow, logInfo);
                var delItem = InputGoodsDataSurces.Where(e => e.CurrentObject.pk == 0).FirstOrDefault();
                InputGoodsDataSurces.Remove(delItem);
            }
        }
        #endregion
    }
}
