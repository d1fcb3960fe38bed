/*
 * Runs a two-tab stock document window whose document type comes from cType (use-out by default).
 * Tab 0 edits one document as PurchaseInputModel rows bound to InputGoodsDataSurces, and
 * EvenMethod keeps one unnamed entry row at the end. Tab 1 lists saved headers, filtered by date
 * range, number, supplier, operator, state and staff. Saving goes through FixedPurchaseStor, which
 * strips the row whose goods pk is 0, checks quantities and staff, builds header and item records,
 * and adds or updates them through InventoryManager. Auditing goes through ExchangeInventoryNum,
 * which changes the header state and, for an audit or for a reversal from state 1, posts per-item
 * stock changes through InventoryRecordHelper. _currentPurchaseModel holds the saved document tab
 * 0 shows, and its i_state (0 draft, 1 audited, 2 returned) decides whether rows may still be
 * edited.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using Microsoft.Win32;
using System.Collections.ObjectModel;

using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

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
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.BaseInfo.CommodityProjectInfo;
using GarviTro.BLL.EmployeeManagement;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement.Purchase
{
    /// <summary>
    /// PurchaseUseOut.xaml 的交互逻辑
    /// </summary>
    public partial class PurchaseUseOut : WindowBase
    {
        /// <summary>
        /// 是否可编辑
        /// </summary>
        bool _isEditMode;

        /// <summary>
        /// 界面绑定数据
        /// </summary>
        private ObservableCollection<PurchaseInputModel> _InputGoodsDataSurces;
        /// <summary>
        /// 界面绑定数据
        /// </summary>
        public ObservableCollection<PurchaseInputModel> InputGoodsDataSurces
        {
            get { return _InputGoodsDataSurces; }
            set
            {
                _InputGoodsDataSurces = value;
                OnPropertyChanged("InputGoodsDataSurces");
            }
        }

        /// <summary>
        /// Default prompt text for the search box. The SearchString setter compares against it, so
        /// text equal to the prompt counts as an empty search rather than as literal search text.
        /// </summary>
        private string _SerachPlaceHoderStr = "输入名称、编码、条码， 按回车搜索，支持模糊匹配……";

        /// <summary>
        /// 搜索提示
        /// </summary>
        public string SerachPlaceHoderStr
        {
            get { return _SerachPlaceHoderStr; }
            set
            {
                _SerachPlaceHoderStr = value;
                this.OnPropertyChanged("SerachPlaceHoderStr");
            }
        }

        /// <summary>
        /// 搜索字符
        /// </summary>
        private string _SearchString;
        /// <summary>
        /// 搜索字符
        /// </summary>
        public string SearchString
        {
            // Typing here filters the goods list offered by the selected row's goods combo box.
            // The full list in GoodsInfoLists stays unchanged, and only the row's own copy is
            // replaced.
            get { return _SearchString; }
            set
            {
                _SearchString = value;
                // The empty string stays the search term when the box shows the prompt.
                // String.Contains("") is true for every string, so every goods item matches and
                // the row's combo gets the full list back.
                string searchInfo = "";
                if (SearchString != SerachPlaceHoderStr)
                {
                    searchInfo = _SearchString;
                }
                // A goods item matches on name or code, which are always tested, or on barcode or
                // short code, which are tested only when not null. Contains is case-sensitive, so
                // "ab" matches code "xab1" but not "XAB1".
                var goodsInfoModels = GoodsInfoLists.Where(
                            e => e.v_name.Contains(searchInfo) ||
                                (e.v_barcode != null && e.v_barcode.Contains(searchInfo)) ||
                                (e.v_short_code != null && e.v_short_code.Contains(searchInfo)) ||
                                e.v_no.Contains(searchInfo)).ToList();

                // Only the selected row receives the filtered list. Other rows keep the source
                // they already had, and with no selected row the search only updates the text.
                if (SelectInputModel != null)
                {
                    SelectInputModel.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(goodsInfoModels);
                }
                this.OnPropertyChanged("SearchString");
            }
        }
        /// <summary>
        /// 当前输入数据
        /// </summary>
        private PurchaseInputModel _selectInputModel;
        /// <summary>
        /// 当前输入数据
        /// </summary>
        public PurchaseInputModel SelectInputModel
        {
            // This is the row the grid's key, unit and goods-combo handlers edit. The handlers go
            // by this property, not by the row that owns the control that raised the event.
            get { return _selectInputModel; }
            set
            {
                _selectInputModel = value;
                OnPropertyChanged("SelectInputModel");
            }
        }

        /// <summary>
        /// 商品列表
        /// </summary>
        private ObservableCollection<base_goods_info> _goodsInfoLists;
        /// <summary>
        /// 商品列表
        /// </summary>
        public ObservableCollection<base_goods_info> GoodsInfoLists
        {
            // Holds the stock-managed goods loaded by InitData. Each row copies it into its own
            // GoodsInfoDataSource, so filtering one row's combo leaves the other rows alone.
            get { return _goodsInfoLists; }
            set
            {
                _goodsInfoLists = value;
                OnPropertyChanged("GoodsInfoLists");
            }
        }

        /// <summary>
        /// 供应商列表
        /// </summary>
        private ObservableCollection<inv_supplier_info> _SupplierDatas;
        /// <summary>
        /// 供应商列表
        /// </summary>
        public ObservableCollection<inv_supplier_info> SupplierDatas
        {
            get { return _SupplierDatas; }
            set
            {
                _SupplierDatas = value;
                OnPropertyChanged("SupplierDatas");
            }
        }

        /// <summary>
        /// 当前供应商对象
        /// </summary>
        private inv_supplier_info _SelectSupplierItem;
        /// <summary>
        /// 当前供应商对象
        /// </summary>
        public inv_supplier_info SelectSupplierItem
        {
            // Supplies the supplier pk and name written into the header by CreatePurchaseStor, so
            // a save needs this to be non-null.
            get { return _SelectSupplierItem; }
            set
            {
                _SelectSupplierItem = value;
                OnPropertyChanged("SelectSupplierItem");
            }
        }


        /// <summary>
        /// 仓库列表
        /// </summary>
        private ObservableCollection<inv_warehouse_info> _WarehouseDatas = new ObservableCollection<inv_warehouse_info>();
        /// <summary>
        /// 仓库列表
        /// </summary>
        public ObservableCollection<inv_warehouse_info> WarehouseDatas
        {
            get { return _WarehouseDatas; }
            set
            {
                _WarehouseDatas = value;
                OnPropertyChanged("WarehouseDatas");
            }
        }

        /// <summary>
        /// 当前仓库对象
        /// </summary>
        private inv_warehouse_info _SelectWarehouseItem;
        /// <summary>
        /// 当前仓库对象
        /// </summary>
        public inv_warehouse_info SelectWarehouseItem
        {
            // Supplies the warehouse pk and name for the header. InventoryRecordsList later reads
            // the warehouse pk from the saved header when it posts stock.
            get { return _SelectWarehouseItem; }
            set
            {
                _SelectWarehouseItem = value;
                OnPropertyChanged("SelectWarehouseItem");
            }
        }

        /// <summary>
        /// 总数量
        /// </summary>
        private decimal _TotalInputNum;
        /// <summary>
        /// 总数量
        /// </summary>
        public decimal TotalInputNum
        {
            // Sum of InputNum over every row in InputGoodsDataSurces. ReckonComBoInputGoods
            // rebuilds it from zero, so a value set directly lasts only until the next
            // recalculation.
            get { return _TotalInputNum; }
            set
            {
                _TotalInputNum = value;
                OnPropertyChanged("TotalInputNum");
            }
        }

        /// <summary>
        /// 总金额
        /// </summary>
        private decimal _TotalInputMoney;
        /// <summary>
        /// 总金额
        /// </summary>
        public decimal TotalInputMoney
        {
            // Sum of every row's TotalMoney, rebuilt by ReckonComBoInputGoods. A row's TotalMoney
            // is kept as quantity times price by the lost-focus and unit-change handlers.
            get { return _TotalInputMoney; }
            set
            {
                _TotalInputMoney = value;
                OnPropertyChanged("TotalInputMoney");
            }
        }

        /// <summary>
        /// 总赠送数量
        /// </summary>
        private decimal _TotalGiveCount;
        /// <summary>
        /// 总赠送数量
        /// </summary>
        public decimal TotalGiveCount
        {
            // Sum of every row's GiveNum, rebuilt by ReckonComBoInputGoods together with the other
            // two totals.
            get { return _TotalGiveCount; }
            set
            {
                _TotalGiveCount = value;
                OnPropertyChanged("TotalGiveCount");
            }
        }

        #region 构造

        /// <summary>
        /// 当前入库单数据
        /// </summary>
        inv_purchase_stor _currentPurchaseModel;

        //当前操作类型
        private EPurchaseType cType;

        /// <summary>
        /// 构造函数
        /// </summary>
        public PurchaseUseOut()
        {
            // InitializeComponent must run first so the named controls exist. Loading data waits
            // until Window_Loaded, because InitData writes into those controls.
            this.InitializeComponent();

            //数据初始化
            _isEditMode = true;

            // Empty collections are created here so that bindings, the SearchString filter and
            // EvenMethod all have sources that are not null before InitData fills them.
            InputGoodsDataSurces = new ObservableCollection<PurchaseInputModel>();
            GoodsInfoLists = new ObservableCollection<base_goods_info>();

            WarehouseDatas = new ObservableCollection<inv_warehouse_info>();

            // Null means tab 0 holds a new, unsaved document. The save, audit and add-row paths
            // all branch on this field.
            _currentPurchaseModel = null;

            // Default type for the parameterless constructor. The overload taking oType overwrites
            // it after this body has run through : this().
            cType = EPurchaseType.UseOrderType;

            // Tab 0 is the starting tab, so the first switch to tab 1 finds mark at 0 and loads
            // the document list.
            mark = 0;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="oType"></param>
        public PurchaseUseOut(EPurchaseType oType)
            : this()
        {
            // cType feeds PurchaseType(). That value is stamped on new headers and items, selects
            // which documents the list tab queries, and picks the latest document that
            // CreatePurchaseStorNo numbers from.
            cType = oType;
        }

        #endregion

        #region 事件
        /// <summary>
        /// 切换到单据列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            // The view is logged before the switch. Setting SelectedIndex to 1 raises
            // tabControl1_SelectionChanged, which loads the list when coming from tab 0.
            string _string = string.Format("{0}/{1}查看了领用出库单列表", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);

            SystemLogger.InsertLoggerToSystem(Constants.Operation.ToString(), _string);

            tabPurchase.SelectedIndex = 1;
        }

        /// <summary>
        /// 取消事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            // Closes at once with no save prompt, so rows not yet saved are dropped.
            base.Close();
        }

        /// <summary>
        /// 加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // InitData runs while _currentPurchaseModel is still null, so it picks the first
            // supplier and warehouse and adds the starting entry row.
            InitData();

            // loadDataPreview reads SelectedDate.Value from both pickers, so they are filled here,
            // before the list tab can be opened. The default range runs from seven days ago to
            // today.
            dateStart.SelectedDate = DateTime.Now.AddDays(-7);
            dateEnd.SelectedDate = DateTime.Now;
        }

        /// <summary>
        /// 商品下拉框改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TableControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //默认成数量
            int conversionRate = 1;

            // Only the row's search combo box drives this handler. Any other sender, a missing
            // selected row or an empty selection leaves the row untouched.
            ZenrarenSearchComboBoxEx _editCombox = sender as ZenrarenSearchComboBoxEx;
            if (_editCombox == null)
                return;

            if (SelectInputModel == null)
                return;

            base_goods_info _ginfo = _editCombox.SelectedItem as base_goods_info;

            if (_ginfo == null)
                return;

            // Copies name and unit from the chosen goods item. The barcode is copied only when the
            // row has none, so a barcode typed or scanned earlier is kept.
            SelectInputModel.Name = _ginfo.v_name;
            SelectInputModel.UnitName = _ginfo.v_unit_name;
            //如果输入商品条码为空
            if (String.IsNullOrEmpty(SelectInputModel.Barcode))
            {
                SelectInputModel.Barcode = _ginfo.v_barcode;
            }
            // A goods item with no purchase price gives the row a price of 0, not null.
            SelectInputModel.PurchasePirce = _ginfo.f_purchase_price.HasValue ? _ginfo.f_purchase_price.Value : 0;

            // The row now has a name, so EvenMethod appends a new entry row. For example, a single
            // empty row that gets goods picked becomes two rows, the second one empty.
            EvenMethod();

            #region 设置单位

            // Goods with no unit relations get one made-up unit with conversion rate 1 and the
            // goods' purchase price, so RelationObject is never left null for
            // CreatePurchasestorItem.
            List<base_goods_unit_relation> _list = GoodsManagement.Instance.GetGoodsUnitRelationModelList(_ginfo.pk);
            if (_list == null || _list.Count == 0)
            {
                // The unit lists are created only when the row has none yet. Otherwise they are
                // cleared and refilled, so the combo boxes bound to them keep the same collection.
                if (SelectInputModel.GoodsMultiUnits == null)
                {
                    SelectInputModel.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                    SelectInputModel.GiveGoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                }

                SelectInputModel.GoodsMultiUnits.Clear();
                SelectInputModel.GiveGoodsMultiUnits.Clear();

                base_goods_unit_relation _unitmodel = new base_goods_unit_relation();
                _unitmodel.v_unit_name = SelectInputModel.UnitName;
                _unitmodel.f_conversionrate = conversionRate;
                _unitmodel.f_purchase_price = _ginfo.f_purchase_price.HasValue ? _ginfo.f_purchase_price.Value : 0;
                SelectInputModel.GoodsMultiUnits.Add(_unitmodel);
                SelectInputModel.RelationObject = _unitmodel;

                base_goods_unit_relation _gunitmodel = new base_goods_unit_relation();
                _gunitmodel.v_unit_name = SelectInputModel.UnitName;
                _gunitmodel.f_conversionrate = conversionRate;
                _gunitmodel.f_purchase_price = _ginfo.f_purchase_price.HasValue ? _ginfo.f_purchase_price.Value : 0;
                SelectInputModel.GiveGoodsMultiUnits.Add(_unitmodel);
                SelectInputModel.GiveRelationObject = _unitmodel;
            }
            else
            {
                // Both unit lists are copies of one relation list. The relation objects themselves
                // are shared, so changing f_conversionrate on the selected unit also changes the
                // matching gift unit.
                SelectInputModel.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(_list);
                SelectInputModel.RelationObject = SelectInputModel.GoodsMultiUnits.FirstOrDefault();
                SelectInputModel.GiveGoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(_list);
                SelectInputModel.GiveRelationObject = SelectInputModel.GiveGoodsMultiUnits.FirstOrDefault();
            }
            #endregion
        }

        /// <summary>
        /// 输入框输入按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void inputTxb_KeyDown(object sender, KeyEventArgs e)
        {
            //当按下回车键时
            if (e.Key == Key.Return)
            {
                // Enter in an input box only asks EvenMethod for a new entry row. One is added
                // only when the last row already has a name.
                EvenMethod();
            }
        }

        /// <summary>
        /// 添加行号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid1_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show 1-based positions, so the row at index 0 shows 1. Items.Refresh
            // elsewhere re-renders the rows, which renumbers them after a row is removed.
            e.Row.Header = (e.Row.GetIndex() + 1);
        }

        /// <summary>
        /// 单位变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectionChangedEvent(object sender, SelectionChangedEventArgs e)
        {
            // Switching units takes that unit's purchase price when it has one and sets the total
            // to price times quantity. For example, price 12.5 with quantity 4 gives TotalMoney
            // 50. A unit without a price leaves price and total as they were.
            if (SelectInputModel != null && SelectInputModel.RelationObject != null)
            {
                if (SelectInputModel.RelationObject.f_purchase_price.HasValue)
                {
                    SelectInputModel.PurchasePirce = SelectInputModel.RelationObject.f_purchase_price.Value;
                    //重新计算总额
                    SelectInputModel.TotalMoney = SelectInputModel.RelationObject.f_purchase_price.Value * SelectInputModel.InputNum;
                }
            }

        }

        /// <summary>
        /// 单元格按键回车移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridInput_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter and Tab share one navigation routine that replaces the grid's own key
            // handling, so both move across cells in the same order.
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                //获取当前行号
                int _rowIndex = dataGridInput.SelectedIndex;

                //获取当前控件
                var focusedElement = Keyboard.FocusedElement as UIElement;

                // Column index used to find named controls in the current row. It is reset below
                // for the goods column and re-read after each focus move.
                int ColumnIndex = 0;

                if (focusedElement == null)
                {
                    return;
                }

                // Marking the key handled stops the grid's default Enter behaviour, moving down a
                // row, from also running after the custom focus moves below.
                e.Handled = true;

                // Focus first moves one element forward. The column read next reflects where focus
                // landed, not where the key was pressed.
                focusedElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                ColumnIndex = dataGridInput.Columns.IndexOf(dataGridInput.CurrentColumn);

                ZenrarenTextBoxEx _txb = focusedElement as ZenrarenTextBoxEx;

                if (_txb != null)
                {
                    // In the account-number box the goods column (index 2) becomes current. This
                    // takes the third selected cell, so the row must expose at least three
                    // selected cells.
                    if (_txb != null && _txb.Name == "txb_AccountNo")
                    {
                        var _cell = dataGridInput.SelectedCells[2];

                        //仅在商品编码处回车限定
                        ColumnIndex = 2;

                        dataGridInput.CurrentColumn = _cell.Column;


                        // An empty account box sends focus back when the row has no goods yet, so
                        // the user stays on an unfilled row. When goods are already set, focus
                        // goes forward. Both paths end the handler here.
                        if (String.IsNullOrEmpty(_txb.InputValue))
                        {
                            if (SelectInputModel.CurrentObject == null || String.IsNullOrEmpty(SelectInputModel.Name))
                            {
                                focusedElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                                return;
                            }
                            else
                            {
                                focusedElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                                return;
                            }
                        }
                    }
                }

                //选中当前单元格
                if (dataGridInput.CurrentCell.Column == null)
                    return;

                // On the goods column, Enter accepts the first entry in the drop-down. Focus then
                // moves on, and the quantity box in column 5 is focused with its text selected so
                // typing replaces it. An empty drop-down stops here with nothing chosen.
                if (dataGridInput.CurrentCell.Column.DisplayIndex == 2)
                {
                    var nameCell = DataGridHelper.FindElementName(dataGridInput, ColumnIndex, _rowIndex, "_searchCombox");

                    if (nameCell != null)
                    {
                        ZenrarenSearchComboBoxEx _editCombox = nameCell as ZenrarenSearchComboBoxEx;

                        if (_editCombox != null)
                        {
                            if (_editCombox.Items.Count > 0)
                            {
                                _editCombox.SelectedIndex = 0;
                                _editCombox.IsDropDownOpen = false;
                            }
                            else
                            {
                                return;
                            }

                            focusedElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                            var quantityCell = DataGridHelper.FindElementName(dataGridInput, 5, _rowIndex, "txb_InventoryNum");

                            //在数量格焦点，加选
                            if (quantityCell != null)
                            {
                                ZenrarenDecmalTextBoxEx _txbin1 = quantityCell as ZenrarenDecmalTextBoxEx;

                                if (_txbin1 != null)
                                {
                                    _txbin1.Focus();

                                    _txbin1.SelectAll();
                                }
                            }
                        }
                    }
                }
                else if (dataGridInput.CurrentCell.Column.DisplayIndex == (dataGridInput.Columns.Count - 1))
                {
                    // On the last column focus only moves when the selected row is still the one
                    // the key was pressed in.
                    if (_rowIndex == dataGridInput.SelectedIndex)
                    {
                        //焦点移动
                        focusedElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Last));
                    }
                }
                else
                {
                    // Any other column: focus moves again, and the control named txb_InventoryNum
                    // in the column that gains focus is looked up to decide the next step.
                    if (focusedElement != null)
                    {
                        focusedElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                    ColumnIndex = dataGridInput.Columns.IndexOf(dataGridInput.CurrentColumn);

                    var currentCellElement = DataGridHelper.FindElementName(dataGridInput, ColumnIndex, _rowIndex, "txb_InventoryNum");

                    //在数量格焦点，加选
                    if (currentCellElement != null)
                    {
                        ZenrarenDecmalTextBoxEx _txbin1 = currentCellElement as ZenrarenDecmalTextBoxEx;

                        if (_txbin1 == null)
                            return;
                        //如果是金额列的控件，光标跳到下一行
                        if (_txbin1.Tag != null && _txbin1.Tag.ToString().Contains("TotalMoney"))
                        {
                            // From the amount box, whose Tag contains TotalMoney, the cursor wraps
                            // to the goods combo of the next row. For example, Enter in the amount
                            // of row index 2 selects row index 3 and opens its drop-down.
                            _rowIndex = _rowIndex + 1;
                            var nextNameCell = DataGridHelper.FindElementName(dataGridInput, 2, _rowIndex, "_searchCombox");
                            if (nextNameCell != null)
                            {
                                ZenrarenSearchComboBoxEx _editCombox4 = nextNameCell as ZenrarenSearchComboBoxEx;
                                if (_editCombox4 != null)
                                {
                                    // This is reached only when the next row's combo box was
                                    // found, so the index refers to a row the grid shows. Making
                                    // that row SelectInputModel points the goods-combo handler at
                                    // it.
                                    SelectInputModel = InputGoodsDataSurces[_rowIndex];
                                    _editCombox4.IsDropDownOpen = true;

                                    _editCombox4.Focus();
                                }
                            }
                        }
                        else
                        {
                            // Other numeric boxes get focus with their text selected, so typed
                            // digits overwrite the old value.
                            _txbin1.Focus();

                            _txbin1.SelectAll();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 删除事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeleteInput_Click(object sender, RoutedEventArgs e)
        {
            // Documents with i_state above 0 are audited or returned and cannot lose rows.
            if (_currentPurchaseModel != null && _currentPurchaseModel.i_state > 0)
            {
                MessageBoxHelper.ShowTipMsg("单据已经通过审核，不能再进行修改！", "提示");
            }
            else
            {
                if (SelectInputModel == null)
                {
                    MessageBoxHelper.ShowTipMsg("请选择要删除的行", "提示");
                    return;
                }

                // A row with no goods, or goods pk 0, counts as the entry row and cannot be
                // deleted, so the trailing entry row stays.
                if (SelectInputModel.CurrentObject == null || SelectInputModel.CurrentObject.pk == 0)
                {
                    MessageBoxHelper.ShowTipMsg("请选择要删除的行", "提示");
                    return;
                }

                if (!MessageBoxHelper.ShowQuestionMsg("确认是否删除？", "提示"))
                    return;

                // Saved items carry the row Guid as their v_no, in both directions, so only rows
                // saved before find a stored item. New rows are just removed from the grid.
                inv_purchase_stor_item _purchase_stor_item = InventoryManager.Instance.GetPurchaseStorItemModel(SelectInputModel.Guid);

                if (_purchase_stor_item != null)
                {
                    // The stored item is deleted from the database at once, before the document is
                    // saved again, and the deletion is logged with the document and goods names.
                    InventoryManager.Instance.DeletePurchaseStorItem(_purchase_stor_item.pk);

                    string _string = string.Format("{0}/{1}删除了{2}中的商品{3}（{4}）", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, _purchase_stor_item.v_no, _purchase_stor_item.v_goods_info, _purchase_stor_item.v_stor_no);

                    SystemLogger.InsertLoggerToSystem(Constants.Operation.ToString(), _string);
                }

                InputGoodsDataSurces.Remove(SelectInputModel);

                // Re-renders the rows so LoadingRow renumbers the row headers after the removal.
                dataGridInput.Items.Refresh();
            }
        }

        /// <summary>
        /// 刷新事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Only re-renders the grid from the data already in memory. Nothing is reloaded from
            // storage.
            dataGridInput.Items.Refresh();
        }

        /// <summary>
        /// 导出事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEaport_Click(object sender, RoutedEventArgs e)
        {
            bool _temp = false;

            _temp = CheckVerificationInputValue();

            if (_temp)
            {
                MessageBoxHelper.ShowTipMsg("商品数据为空，请先添加商品！", "提示");
            }
        }

        /// <summary>
        /// 数量、单价、金额输入框失去焦点时重新计算
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txbInput_LostFocus(object sender, RoutedEventArgs e)
        {
            // Recalculation needs a selected row. The Tag of the box that lost focus tells which
            // of quantity, price or amount was edited.
            if (SelectInputModel == null)
                return;

            ZenrarenDecmalTextBoxEx _txb = sender as ZenrarenDecmalTextBoxEx;

            if (_txb != null && _txb.Tag != null)
            {
                switch (_txb.Tag.ToString())
                {
                    // Quantity edited: total equals the new quantity times the current price, so 3
                    // at 2.50 gives 7.50.
                    case "InputNum":
                        SelectInputModel.TotalMoney = _txb.InputValue * SelectInputModel.PurchasePirce;
                        break;
                    // Price edited: total equals the new price times the current quantity, so 2.50
                    // for 3 gives 7.50.
                    case "PurchasePrice":
                        SelectInputModel.TotalMoney = _txb.InputValue * SelectInputModel.InputNum;
                        break;
                    // Amount edited: price equals total divided by quantity, so 10 over 4 gives
                    // 2.5. A zero quantity is skipped, because decimal division by zero throws.
                    case "TotalMoney":
                        if (SelectInputModel.InputNum != 0)
                        {
                            SelectInputModel.PurchasePirce = SelectInputModel.TotalMoney / SelectInputModel.InputNum;
                        }
                        break;
                }

                // When the total is still 0 after the branch, for example when the quantity is 0
                // or the Tag matched no case, it is rebuilt from this box's value times the
                // current price.
                if (SelectInputModel.TotalMoney == 0)
                {
                    SelectInputModel.TotalMoney = _txb.InputValue * SelectInputModel.PurchasePirce;
                }
            }

            // The footer totals are recomputed on every lost focus, whichever box sent it.
            ReckonComBoInputGoods();
        }

        /// <summary>
        /// 新增单据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // A copy without the first goods-pk-0 row decides whether the current document has
            // real rows worth offering to save or audit.
            var datas = new List<PurchaseInputModel>(InputGoodsDataSurces);

            PurchaseInputModel _emptyModel = datas.Where(m => m.CurrentObject.pk == 0).FirstOrDefault();

            if (_emptyModel != null)
            {
                datas.Remove(_emptyModel);
            }

            bool _temp = false;

            // An empty document can't be replaced by a new one. The tip is shown and nothing is
            // reset.
            _temp = CheckVerificationInputValue();

            if (_temp)
            {
                MessageBoxHelper.ShowTipMsg("商品数据为空，请先添加商品！", "提示");
                return;
            }

            if (datas != null && datas.Count > 0)
            {
                // An unsaved document with rows may be saved first. FixedPurchaseStor(false) then
                // also asks whether to audit it.
                if (_currentPurchaseModel == null)
                {
                    _temp = MessageBoxHelper.ShowQuestionMsg("当前单据尚未保存，是否保存？", "提示");

                    if (_temp)
                    {
                        FixedPurchaseStor(false);

                        SystemLogger.InsertLoggerToSystem(Constants.Operation.ToString(), "新增单据前保存了当前领用出库单");
                    }
                }
                else if (_currentPurchaseModel.i_state == 0)
                {
                    // A saved draft may be audited before it is left. Auditing sets state 1 and
                    // posts its stock changes.
                    _temp = MessageBoxHelper.ShowQuestionMsg("当前单据尚未审核，是否审核？", "提示");

                    if (_temp)
                    {
                        ExchangeInventoryNum(_currentPurchaseModel, 1);

                        SystemLogger.InsertLoggerToSystem(Constants.Operation.ToString(), PublicVariables.CurrentUser.v_name + "审核了领用出库单:" + _currentPurchaseModel.v_no);
                    }
                }
            }

            // From here the window is reset to a new, empty, editable document.
            IsEditMode = true;

            // Sets the backing field directly, so no change notification is raised for the cleared
            // row selection.
            _selectInputModel = null;

            InputGoodsDataSurces.Clear();

            // This call adds nothing when the old document is audited, because EvenMethod refuses
            // rows while _currentPurchaseModel has i_state above 0. The second call, after the
            // field is cleared, makes sure an entry row exists. If this call already added one,
            // the second sees an unnamed last row and adds none.
            EvenMethod();

            TotalGiveCount = 0.00m;
            TotalInputMoney = 0.00m;
            TotalInputNum = 0.00m;

            // Status label shows unaudited in black for the new document.
            lbOrderStatus.Content = "未审核";
            lbOrderStatus.Foreground = Brushes.Black;

            ((TextBox)txbPurNo).Text = "";
            ((TextBox)txbAuditName).Text = "";
            dateAudit.SelectedDate = null;

            _currentPurchaseModel = null;

            EvenMethod();
        }

        /// <summary>
        /// 商品选择下单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGoodsSelect_Click(object sender, RoutedEventArgs e)
        {
            // Rows can't be added to an audited or returned document.
            if (_currentPurchaseModel != null && _currentPurchaseModel.i_state > 0)
            {
                MessageBoxHelper.ShowTipMsg("单据已经通过审核，不能再进行修改！", "提示");
                return;
            }
            //默认成数量
            int conversionRate = 1;

            // The goods pks already in the grid are handed to the picker as the current selection.
            List<int> selectpks = new List<int>();

            foreach (var m in InputGoodsDataSurces)
            {
                if (m.CurrentObject != null)
                {
                    selectpks.Add(m.CurrentObject.pk);
                }
            }


            CommoditySelectWindow _window = new CommoditySelectWindow(selectpks);
            // The picker is modal, so GoodsDic holds the user's choice when ShowDialog returns.
            _window.ShowDialog();

            List<PurchaseInputModel> _tem_InputGoodsModel = new List<PurchaseInputModel>();

            // The entry row is removed only when goods were picked. The later EvenMethod call then
            // puts a fresh one back at the end, after the new rows.
            if (_window.GoodsDic != null && _window.GoodsDic.Count > 0)
            {
                PurchaseInputModel _temp = InputGoodsDataSurces.Where(m => m.CurrentObject.pk == 0).FirstOrDefault();

                //移除插入空数据
                if (_temp != null)
                {
                    InputGoodsDataSurces.Remove(_temp);
                }
            }

            //获取对应的人员数据
            var staffList = EmployeeManager.Instance.GetEmployeeInfoModelList();

            // GoodsDic keys are goods pks and its values are the goods records. A key with a null
            // value is skipped.
            foreach (var kv in _window.GoodsDic)
            {
                if (kv.Value == null)
                {
                    continue;
                }

                PurchaseInputModel _purchaseInput = new PurchaseInputModel();

                // A new Guid becomes the item's v_no when saved, and is the key btnDeleteInput
                // uses to find the stored item later.
                _purchaseInput.Guid = System.Guid.NewGuid().ToString();
                _purchaseInput.Name = kv.Value.v_name;
                _purchaseInput.Barcode = kv.Value.v_barcode;
                _purchaseInput.UnitName = kv.Value.v_unit_name;

                // Each row gets its own copy of the full goods list, so a later search that
                // filters this row's combo doesn't change other rows.
                var goodsInfoModels = new List<base_goods_info>(GoodsInfoLists);

                _purchaseInput.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(goodsInfoModels);

                // Only goods present in GoodsInfoLists, the stock-managed items loaded by
                // InitData, become the row's CurrentObject.
                base_goods_info _binfo = _purchaseInput.GoodsInfoDataSource.Where(e => e.pk == kv.Key).FirstOrDefault();

                if (_binfo != null)
                {
                    _purchaseInput.CurrentObject = _binfo;
                    _purchaseInput.PurchasePirce = _binfo.f_purchase_price.HasValue ? kv.Value.f_purchase_price.Value : 0;
                }

                #region 设置单位

                // Units are set up as in the goods-combo handler. With no relations, one made-up
                // unit at conversion rate 1 is used; otherwise the first relation is preselected
                // for both purchase and gift.
                List<base_goods_unit_relation> _list = GoodsManagement.Instance.GetGoodsUnitRelationModelList(kv.Key);
                if (_list == null || _list.Count == 0)
                {
                    _purchaseInput.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                    _purchaseInput.GoodsMultiUnits.Clear();

                    base_goods_unit_relation _unitmodel = new base_goods_unit_relation();
                    _unitmodel.v_unit_name = kv.Value.v_unit_name;
                    _unitmodel.f_conversionrate = conversionRate;
                    _unitmodel.f_purchase_price = kv.Value.f_purchase_price.HasValue ? kv.Value.f_purchase_price.Value : 0;
                    _purchaseInput.GoodsMultiUnits.Add(_unitmodel);
                    _purchaseInput.RelationObject = _unitmodel;

                    base_goods_unit_relation _gunitmodel = new base_goods_unit_relation();
                    _gunitmodel.v_unit_name = kv.Value.v_unit_name;
                    _gunitmodel.f_conversionrate = conversionRate;
                    _gunitmodel.f_purchase_price = kv.Value.f_purchase_price.HasValue ? kv.Value.f_purchase_price.Value : 0;
                    _purchaseInput.GiveGoodsMultiUnits.Add(_gunitmodel);
                    _purchaseInput.GiveRelationObject = _gunitmodel;
                }
                else
                {
                    _purchaseInput.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(_list);
                    _purchaseInput.RelationObject = _purchaseInput.GoodsMultiUnits.FirstOrDefault();
                    _purchaseInput.GiveGoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(_list);
                    _purchaseInput.GiveRelationObject = _purchaseInput.GiveGoodsMultiUnits.FirstOrDefault();
                }

                #endregion

                #region  设置用料人

                // Every picked row gets its own staff list, so the row's staff combo can be filled
                // before a staff member is chosen.
                _purchaseInput.EmpStaffList = new ObservableCollection<emp_staff_info>(staffList.ToList());

                #endregion

                //添加
                InputGoodsDataSurces.Add(_purchaseInput);
            }

            //添加空白行
            EvenMethod();
        }

        /// <summary>
        /// 保存入库单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            //检查是否选择仓库
            if (SelectWarehouseItem == null)
            {
                // A save needs a warehouse, because CreatePurchaseStor reads the pk and name of
                // SelectWarehouseItem.
                MessageBoxHelper.ShowTipMsg("请先选择仓库！", "提示");
                return;
            }

            //当前选中的是已经审核的单据就不能修改
            if (_currentPurchaseModel != null && _currentPurchaseModel.i_state > 0)
            {
                // Audited or returned documents are read-only here, in line with
                // FixedPurchaseStor's own guard.
                MessageBoxHelper.ShowTipMsg("单据已经通过审核，不能再进行修改！", "提示");
                return;
            }

            string _str = "";

            bool _flag = false;

            // CheckVerificationInputValue returns true when no row with goods is left, which is
            // the case reported as empty.
            _flag = CheckVerificationInputValue();

            if (_flag)
            {
                MessageBoxHelper.ShowTipMsg("商品数据为空，请先添加商品！", "提示");
                return;
            }

            // A plain save: FixedPurchaseStor(false) checks rows, adds or updates the document,
            // then asks whether to audit now.
            FixedPurchaseStor(false);

            // The log entry depends only on a current document existing after the call, not on the
            // result of this particular save.
            if (_currentPurchaseModel != null)
            {
                _str = string.Format("{0}/{1}添加了{2}入库单", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, _currentPurchaseModel.v_no);

                SystemLogger.InsertLoggerToSystem(Constants.Operation.ToString(), _str);
            }
        }


        /// <summary>
        /// 审核入库单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReAudit_Click(object sender, RoutedEventArgs e)
        {
            //当前选中的是已经审核的单据就不能修改
            if (_currentPurchaseModel != null && _currentPurchaseModel.i_state > 0)
            {
                // Only drafts or new documents can be audited from tab 0.
                MessageBoxHelper.ShowTipMsg("单据已经通过审核，不能再进行修改！", "提示");
                return;
            }

            bool _temp = false;

            _temp = CheckVerificationInputValue();

            if (_temp)
            {
                MessageBoxHelper.ShowTipMsg("商品数据为空，请先添加商品！", "提示");
                return;
            }

            _temp = false;

            // A new document is confirmed, checked for quantities, then saved and audited in one
            // step. FixedPurchaseStor(true) audits without asking a second time.
            if (_currentPurchaseModel == null)
            {
                //确认审核
                _temp = MessageBoxHelper.ShowQuestionMsg("确定要审核吗？", "提示");

                if (_temp == false)
                {
                    return;
                }

                // Stops the audit at the first row whose quantity is 0 and reports that row's
                // 1-based position.
                _temp = CheckInputNumValue();

                if (_temp == false)
                {
                    return;
                }

                //保存并审核
                FixedPurchaseStor(true);

                // The audit is logged only if a document now exists, that is, when the add went
                // through.
                if (_currentPurchaseModel != null)
                {
                    string _string = string.Format("{0}/{1}审核了{2}采购入库", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, _currentPurchaseModel.v_no);

                    SystemLogger.InsertLoggerToSystem(Constants.Operation.ToString(), _string);
                }
            }
            else
            {
                //审核入库单
                ExchangeInventoryNum(_currentPurchaseModel, 1);

                // A saved draft is audited as last stored; grid edits not yet saved are not
                // written first. The entry row is then removed, because an audited document takes
                // no new rows.
                PurchaseInputModel _model = InputGoodsDataSurces.Where(m => m.CurrentObject.pk == 0).FirstOrDefault();

                if (_model != null)
                {
                    InputGoodsDataSurces.Remove(_model);
                }
            }
        }

        /// <summary>
        /// 删除单据事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeleteOrder_Click(object sender, RoutedEventArgs e)
        {
            // The tab-1 commands act on SelectPurchaseStorModel, the document picked in the list,
            // not on the document open in tab 0.
            if (SelectPurchaseStorModel == null)
            {
                MessageBoxHelper.ShowTipMsg("单据为空，删除失败！", "提示");
                return;
            }

            // Only drafts (i_state 0) may be deleted.
            if (SelectPurchaseStorModel.i_state > 0)
            {
                MessageBoxHelper.ShowTipMsg("单据已通过审核，不能删除！", "提示");
                return;
            }

            var isAlert = MessageBoxHelper.ShowQuestionMsg("确定要删除吗？", "提示");

            if (!isAlert)
                return;

            // Number and pk are captured before the delete, for the log line and for checking
            // against the open document.
            string _string = SelectPurchaseStorModel.v_no;
            int pk = SelectPurchaseStorModel.pk;

            isAlert = InventoryManager.Instance.DeletePurchaseStor(SelectPurchaseStorModel.pk);
            if (isAlert)
            {
                // If the deleted document is the one open in tab 0, it is forgotten, so the next
                // save creates a new document instead of updating one that no longer exists.
                if (_currentPurchaseModel != null && _currentPurchaseModel.pk == pk)
                {
                    _currentPurchaseModel = null;
                }
                MessageBoxHelper.ShowTipMsg("删除成功！", "提示");

                _string = string.Format("{0}/{1}删除了{2}入库单", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, _string);

                SystemLogger.InsertLoggerToSystem(Constants.Operation.ToString(), _string);

                // The date range is reset to the last seven days and the list is reloaded.
                // loadDataPreview posts its work to the dispatcher, so the Task only schedules it.
                dateStart.SelectedDate = DateTime.Now.AddDays(-7);
                dateEnd.SelectedDate = DateTime.Now;

                Task.Factory.StartNew(loadDataPreview);
            }
        }

        /// <summary>
        /// 导出事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Exports the documents currently listed on tab 1, not the tab-0 rows.
            if (PurchaseStorDatas == null || PurchaseStorDatas.Count == 0)
            {
                MessageBoxHelper.ShowTipMsg("数据为空，导出失败！", "提示");
                return;
            }

            List<PurchasOrderItem> _list = new List<PurchasOrderItem>();

            PurchasOrderItem _model = null;

            // Items are fetched per header, one query for each listed document, and paired with
            // their header for the sheet.
            foreach (inv_purchase_stor _stor in PurchaseStorDatas)
            {
                _model = new PurchasOrderItem();

                _model.PurchaseStorModel = _stor;

                _model.PurchaseStorItemList = InventoryManager.Instance.GetPurchaseStorItemModelList(_stor.pk);

                _list.Add(_model);
            }

            ExportExcle(_list);

            string _temp = string.Format("{0}对采购单导出Excel", PublicVariables.CurrentUser.v_name);

            SystemLogger.InsertLoggerToSystem(Constants.Operation.ToString(), _temp);
        }

        /// <summary>
        /// 导出excel
        /// </summary>
        private void ExportExcle(List<PurchasOrderItem> prizeLists)
        {
            //保存文件
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            // Only .xls is offered, which matches the HSSFWorkbook (Excel 97-2003 format) written
            // below.
            saveFileDialog.Filter = "Excel文件 (*.xls)|*.xls"; // Filter files by extension

            if (saveFileDialog.ShowDialog() == false)
                return;

            string fileExtension = System.IO.Path.GetExtension(saveFileDialog.FileName);
            IWorkbook workbook = new HSSFWorkbook();

            ISheet sheet = workbook.CreateSheet("Sheet1");
            // Sheet row 0 holds the headers. Document data starts at row 1.
            IRow headerRow = sheet.CreateRow(0);

            // The list grid's headers fill columns from 0. SetColumnWidth counts in 1/256 of a
            // character, so 2560 is about 10 characters.
            for (int i = 0; i < zenrarenDataGrid.Columns.Count; i++)
            {
                sheet.SetColumnWidth(i, 2560);
                ICell cell = headerRow.CreateCell(i);
                cell.SetCellValue(zenrarenDataGrid.Columns[i].Header.ToString());
            }

            // Detail headers start at sheet column 9, right after the nine header columns written
            // per document below, so detail column i - 9 lands in sheet column i.
            for (int i = 9; i < zenrarenDataGridDetial.Columns.Count + 9; i++)
            {
                sheet.SetColumnWidth(i, 2560);
                ICell cell = headerRow.CreateCell(i);
                cell.SetCellValue(zenrarenDataGridDetial.Columns[i - 9].Header.ToString());
            }

            //首行数据
            DataTable _tableData = DataGridRowToDataTable(zenrarenDataGrid);

            // _rowIndex is the next sheet row to write and advances through each document's block.
            int _rowIndex = 1;

            // _maxCol holds the first sheet row of the current document's block and maxStar the
            // last row of the previous block. With items 3 then 1: first block rows 1 to 3,
            // merged; next block row 4 with no merge; _maxCol then 5.
            int _maxCol = 1;

            int maxStar = 0;

            //数据
            for (int i = 0; i < prizeLists.Count; i++)
            {
                // Each document starts its block on a new row. Header values go there and its
                // first item shares the row.
                var rowtemp = sheet.CreateRow(_rowIndex);

                #region 首行数据

                int tempRow = 1;
                // A document takes as many rows as it has items, but at least one, so a document
                // with 0 or 1 items uses a single row.
                if (prizeLists[i].PurchaseStorItemList != null && prizeLists[i].PurchaseStorItemList.Count > 1)
                {
                    tempRow = prizeLists[i].PurchaseStorItemList.Count;
                }

                int min = _maxCol;
                int max = tempRow + maxStar;

                // Header cells come from row i of the grid-derived table. prizeLists and the list
                // grid must therefore list documents in the same order.
                for (int j = 0; j < 9; j++)
                {
                    // Header cells are merged vertically across the block only when it spans more
                    // than one row.
                    if (tempRow > 1)
                        sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(min, max, j, j));
                    ICellStyle cellStyle = workbook.CreateCellStyle();
                    //对齐方式（水平居中）
                    cellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                    //定义样式（垂直居中）
                    cellStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;

                    sheet.SetColumnWidth(j, 2560);
                    ICell cell = rowtemp.CreateCell(j);
                    cell.SetCellValue(_tableData.Rows[i][j].ToString());

                    cell.CellStyle = cellStyle;
                }

                _maxCol = max + 1;

                maxStar = max;

                // Items are written into the block's rows, one item per row, in columns 9 to 17.
                for (int tn = 0; tn < prizeLists[i].PurchaseStorItemList.Count; tn++)
                {
                    for (int k = 0; k < 9; k++)
                    {
                        // Columns 9 to 17 hold the 1-based line number, goods code, goods name,
                        // staff name, unit, quantity, price, amount and remark. Numbers are
                        // written as text with two decimals, so 3 becomes "3.00".
                        switch (k)
                        {
                            case 0:
                                sheet.SetColumnWidth(k + 9, 2560);
                                rowtemp.CreateCell(k + 9).SetCellValue(tn + 1);
                                break;
                            case 1:
                                sheet.SetColumnWidth(k + 9, 2560);
                                rowtemp.CreateCell(k + 9).SetCellValue(prizeLists[i].PurchaseStorItemList[tn].v_goods_no);
                                break;
                            case 2:
                                sheet.SetColumnWidth(k + 9, 2560);
                                rowtemp.CreateCell(k + 9).SetCellValue(prizeLists[i].PurchaseStorItemList[tn].v_goods_info);
                                break;
                            case 3:
                                sheet.SetColumnWidth(k + 9, 2560);
                                rowtemp.CreateCell(k + 9).SetCellValue(prizeLists[i].PurchaseStorItemList[tn].v_use_name);
                                break;
                            case 4:
                                sheet.SetColumnWidth(k + 9, 2560);
                                rowtemp.CreateCell(k + 9).SetCellValue(prizeLists[i].PurchaseStorItemList[tn].v_input_unit);
                                break;
                            case 5:
                                sheet.SetColumnWidth(k + 9, 2560);
                                rowtemp.CreateCell(k + 9).SetCellValue(prizeLists[i].PurchaseStorItemList[tn].f_purchas_num.Value.ToString("0.00"));
                                break;
                            case 6:
                                sheet.SetColumnWidth(k + 9, 2560);
                                rowtemp.CreateCell(k + 9).SetCellValue(prizeLists[i].PurchaseStorItemList[tn].f_purchas_price.Value.ToString("0.00"));
                                break;
                            case 7:
                                sheet.SetColumnWidth(k + 9, 2560);
                                rowtemp.CreateCell(k + 9).SetCellValue(prizeLists[i].PurchaseStorItemList[tn].f_storage_money.Value.ToString("0.00"));
                                break;
                            case 8:
                                sheet.SetColumnWidth(k + 9, 2560);
                                rowtemp.CreateCell(k + 9).SetCellValue(prizeLists[i].PurchaseStorItemList[tn].v_remark);
                                break;
                        }
                    }
                    // A new row is created only between items. The last item stays on the current
                    // row, and the outer loop's step moves past the block.
                    if (tn < (prizeLists[i].PurchaseStorItemList.Count - 1))
                    {
                        _rowIndex = _rowIndex + 1;
                        rowtemp = sheet.CreateRow(_rowIndex);
                    }
                }

                #endregion

                // Moves to the row after this document's block, where the next document starts.
                _rowIndex = _rowIndex + 1;
            }

            try
            {
                // The stream is closed only when Write succeeds.
                FileStream fs = File.Create(saveFileDialog.FileName);
                workbook.Write(fs);
                fs.Close();

                MessageBoxHelper.ShowTipMsg("表格导出成功！", "提示");
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when there is one, otherwise the outer
                // message. No tip is shown on failure.
                string _exceptionMessage = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, string.Format("表格导出异常：{0}", _exceptionMessage), ex);
            }
        }

        /// <summary>
        /// 将datagrid的值存到datatable中
        /// </summary>
        /// <param name="datagrid"></param>
        /// <returns></returns>
        private static DataTable DataGridRowToDataTable(System.Windows.Controls.DataGrid datagrid)
        {
            // Builds one DataTable column per visible grid header and one row per bound item. Each
            // cell is read as displayed text where possible and by reflection otherwise.
            DataTable dataTable = new DataTable();
            StringBuilder str = new StringBuilder();
            IList list = datagrid.ItemsSource as IList;
            // Returns null when ItemsSource is not an IList, so there are no rows to read.
            if (list == null) return null;
            List<string> headList = new List<string>();
            List<string> bindingList = new List<string>();

            // bindingList gets one entry for every column, visible or not, so its positions line
            // up with grid column indexes. headList and the table columns cover only visible
            // columns.
            foreach (DataGridColumn item in datagrid.Columns)
            {
                string header = item.Header.ToString();
                if (item.Visibility == Visibility.Visible)
                {
                    headList.Add("\t" + header);
                    // Visible columns with the same header share one DataTable column.
                    if (!dataTable.Columns.Contains(header))
                    {
                        dataTable.Columns.Add(header);
                    }
                }

                if (item is DataGridTextColumn)
                {
                    DataGridTextColumn dt = (item as DataGridTextColumn);

                    // Text columns give the property path of their Binding, used for reflection
                    // when the cell text can't be read.
                    bindingList.Add(((dt.Binding as Binding).Path).Path.ToString());
                }
                else if (item is DataGridTemplateColumn)
                {
                    // Template columns have no binding to read. Known header texts map to item
                    // property names, and other columns get an empty path.
                    if (item.Header.Equals("商品名称"))

                        bindingList.Add("v_goods_info");
                    else if (item.Header.Equals("商品编码"))
                    {
                        bindingList.Add("v_goods_no");
                    }
                    else if (item.Header.Equals("商品条码"))
                    {
                        bindingList.Add("v_barcode");
                    }
                    else if (item.Header.Equals("单位"))
                    {
                        bindingList.Add("v_input_unit");
                    }
                    else if (item.Header.Equals("批次号"))
                    {
                        bindingList.Add("v_stor_no");
                    }
                    else
                    {
                        bindingList.Add("");
                    }
                }
                else
                {
                    bindingList.Add("");
                }
            }

            str.Append(string.Join(",", headList.ToArray())).Append("\n");


            #region 获取gridview表格数据

            // rowIndex counts items and becomes the 1-based fallback number shown in column 0 for
            // grids other than dataGridInput.
            int rowIndex = 0;

            foreach (var m in list)
            {
                List<string> sList = new List<string>();
                // StartColIndex advances only for visible columns (and on errors), so
                // dr[StartColIndex] lines up with the table column added for the same visible
                // column.
                int StartColIndex = 0;
                int tempColIndex = 0;
                DataRow dr = dataTable.NewRow();
                foreach (string binding in bindingList)
                {
                    string curStr = "";
                    try
                    {
                        DataGridColumn dataGridColumn = datagrid.Columns[tempColIndex];
                        if (dataGridColumn.Visibility != Visibility.Visible)
                        {
                            tempColIndex++;
                            continue;
                        }

                        // A realized text cell gives its shown text directly. Template or
                        // unrealized cells take the fallback paths below.
                        var c = dataGridColumn.GetCellContent(m) as TextBlock;

                        if (c == null)
                        {
                            DataGridRow dataGridRow = DataGridHelper.GetRow(datagrid, m);
                            // Column 0 is read by reflection. Tag1 and Tag2 markers are removed
                            // from the path first, so "NameTag1" reads property "Name".
                            if (tempColIndex == 0)
                            {
                                if (binding.Contains("Tag1") || binding.Contains("Tag2"))
                                {
                                    string temp = binding.Replace("Tag1", "");
                                    temp = temp.Replace("Tag2", "");

                                    var propertyValue = ReflectionUtil.GetProperty(m, temp);
                                    if (propertyValue != null)
                                    {
                                        curStr = propertyValue.ToString();
                                    }
                                    else
                                    {
                                        curStr = "";
                                    }
                                }
                                else
                                {
                                    var temp = ReflectionUtil.GetProperty(m, binding);

                                    if (temp != null)
                                    {
                                        curStr = temp.ToString();
                                    }
                                    else
                                    {
                                        curStr = "";
                                    }
                                }

                                // An empty first column is replaced by the 1-based item number in
                                // every grid but dataGridInput.
                                if (String.IsNullOrEmpty(curStr))
                                {
                                    if (datagrid.Name == "dataGridInput")
                                    {
                                        curStr = "";
                                    }
                                    else
                                    {
                                        curStr = (rowIndex + 1).ToString();
                                    }
                                }
                            }
                            else
                            {
                                // Other columns look up the cell container in the row's cells
                                // presenter. When virtualization has not created it yet, the grid
                                // scrolls the cell into view and tries once more.
                                TextBlock _tblock = null;
                                if (dataGridRow != null)
                                {
                                    var temp = GetVisualChild<DataGridCellsPresenter>(dataGridRow);

                                    if (temp == null)
                                    {
                                        datagrid.ScrollIntoView(dataGridRow, datagrid.Columns[tempColIndex]);

                                        temp = GetVisualChild<DataGridCellsPresenter>(dataGridRow);
                                    }

                                    if (temp != null)
                                    {
                                        DataGridCell item = (DataGridCell)temp.ItemContainerGenerator.ContainerFromIndex(tempColIndex);

                                        if (item == null)
                                        {
                                            datagrid.ScrollIntoView(dataGridRow, datagrid.Columns[tempColIndex]);
                                            item = (DataGridCell)temp.ItemContainerGenerator.ContainerFromIndex(tempColIndex);
                                        }

                                        if (item != null)
                                        {
                                            _tblock = item.Content as TextBlock;
                                            if (_tblock != null)
                                            {
                                                curStr = _tblock.Text;
                                            }
                                        }
                                    }
                                }

                                // When no TextBlock was found, the value comes from the item by
                                // reflection on the column's binding path.
                                if (_tblock == null)
                                {
                                    if (binding.Contains("Tag1") || binding.Contains("Tag2"))
                                    {
                                        string temp = binding.Replace("Tag1", "");
                                        temp = temp.Replace("Tag2", "");
                                        var propertyValue = ReflectionUtil.GetProperty(m, temp);
                                        if (propertyValue != null)
                                        {
                                            curStr = propertyValue.ToString();
                                        }
                                        else
                                        {
                                            curStr = "";
                                        }
                                    }
                                    else
                                    {
                                        var tem = ReflectionUtil.GetProperty(m, binding);

                                        if (tem != null)
                                        {
                                            curStr = tem.ToString();
                                        }
                                        else
                                        {
                                            curStr = "";
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            curStr = c.Text.ToString();
                        }

                        if (string.IsNullOrEmpty(curStr))
                        {
                            string dStr = ConvertNumeric(curStr);//数字处理
                            long id = 0;
                            string phone = dStr.Replace("'", "");
                            long.TryParse(phone, out id);
                            if (id > 2147483647 && phone.Length == 13)
                            {
                                dStr = "'" + phone; //过滤保存为数字的串
                            }
                            sList.Add(dStr);

                        }
                        else
                        {
                            sList.Add("''"); //解决空格问题
                        }
                        // Values are stored with a leading tab, so ExportExcle writes that tab
                        // into header cells too.
                        dr[StartColIndex] = "\t" + curStr;
                    }
                    catch
                    {
                        tempColIndex++;
                        StartColIndex++;
                        continue;
                    }

                    tempColIndex++;
                    StartColIndex++;

                }

                // One row is added per item, in ItemsSource order, which ExportExcle relies on.
                dataTable.Rows.Add(dr);

                rowIndex++;
            }

        #endregion

            return dataTable;
        }

        /// <summary>
        /// 数字转化
        /// </summary>
        private static string ConvertNumeric(string item)
        {
            // Removes asterisks and commas and wraps the value as "'value" in quotes, so 1,234*
            // becomes "'1234".
            return string.Format("\"'{0}\"", item.Replace("*", "").Replace(",", ""));
        }

        /// <summary>
        /// 查找DataGrid元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            // Depth-first search that returns the first descendant of type T, checking each
            // child's own subtree before its next sibling. Returns null when no descendant
            // matches.
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }


        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // The Task only schedules loadDataPreview. That method posts its whole body to the UI
            // dispatcher, where the filtering and binding updates run.
            Task.Factory.StartNew(loadDataPreview);
        }

        /// <summary>
        /// 审核入库单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRepealorder_Click(object sender, RoutedEventArgs e)
        {
            // Audits the document selected in the list tab. Only drafts are accepted.
            if (SelectPurchaseStorModel == null)
            {
                MessageBoxHelper.ShowTipMsg("请选择单据后再审核。", "提示");
                return;
            }

            //当前选中的是已经审核的单据就不能修改
            if (SelectPurchaseStorModel.i_state > 0)
            {
                MessageBoxHelper.ShowTipMsg("单据已经通过审核，不能再进行修改！", "提示");
                return;
            }

            var isAlert = MessageBoxHelper.ShowQuestionMsg("确定要审核吗？", "提示");
            if (isAlert)
            {
                // State 1 posts stock for each item. On tab 1, ExchangeInventoryNum refreshes the
                // list grid instead of updating the tab-0 labels.
                ExchangeInventoryNum(SelectPurchaseStorModel, 1);

                string _string = string.Format("{0}/{1}审核了{2}采购入库", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectPurchaseStorModel.v_no);

                SystemLogger.InsertLoggerToSystem(Constants.Operation.ToString(), _string);
            }
        }


        #region Tab2中的数据

        /// <summary>
        /// 打开选中的单据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnShow_Click(object sender, RoutedEventArgs e)
        {
            // Opening a document needs a real warehouse. The entry named "所有仓库" (all warehouses)
            // is refused.
            if (SelectWarehouseItem == null || SelectWarehouseItem.v_name == "所有仓库")
            {
                MessageBoxHelper.ShowTipMsg("请先选择仓库！", "提示");
                return;
            }

            if (SelectPurchaseStorModel == null)
            {
                MessageBoxHelper.ShowTipMsg("请先选择单据！", "提示");
                return;
            }

            // Rows left in tab 0, minus the entry row, may be saved before being replaced.
            var datas = new List<PurchaseInputModel>(InputGoodsDataSurces);

            PurchaseInputModel _emptyModel = datas.Where(m => m.CurrentObject.pk == 0).FirstOrDefault();

            if (_emptyModel != null)
            {
                datas.Remove(_emptyModel);
            }

            if (datas != null && datas.Count > 0)
            {
                if (_currentPurchaseModel == null)
                {
                    bool isSave = MessageBoxHelper.ShowQuestionMsg("当前单据尚未保存，是否保存？", "提示");

                    if (isSave)
                    {
                        FixedPurchaseStor(false);
                    }
                }
            }

            // The list selection becomes the open document. Clearing the rows lets InitData reload
            // them from storage.
            _currentPurchaseModel = SelectPurchaseStorModel;

            InputGoodsDataSurces.Clear();

            InitData();

            // Switching to tab 0 raises tabControl1_SelectionChanged with mark 1. That calls
            // DefaultLoadStorData with the number InitData just wrote, which sets the status and
            // entry row again.
            tabPurchase.SelectedIndex = 0;
        }

        #endregion

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            // Reloads lookups and shows either a new document or _currentPurchaseModel, with its
            // rows, status and edit mode.
            IsEditMode = true;

            dateOrder.SelectedDate = DateTime.Now;

            ((TextBox)txbOperater).Text = PublicVariables.CurrentUser.v_name;

            #region 获取基本信息
            //取得商品列表
            List<base_goods_info> _goodsModelList = GoodsManagement.Instance.GetGoodsModelList();

            if (_goodsModelList != null && _goodsModelList.Count > 0)
            {
                // Only goods with i_manage_inv equal to 1 can be chosen.
                _goodsModelList = _goodsModelList.Where(m => m.i_manage_inv == 1).ToList();
            }
            GoodsInfoLists = new ObservableCollection<base_goods_info>(_goodsModelList);

            List<inv_supplier_info> supplierInfoModels = GoodsManagement.Instance.GetSupplierInfoList();

            SupplierDatas = new ObservableCollection<inv_supplier_info>(supplierInfoModels);

            // Warehouses whose v_parent_no is "-1" are left out of the choice.
            var storeHouseInfo = InventoryManager.Instance.GetWarehouseModelList().Where(e => e.v_parent_no != "-1");

            WarehouseDatas = new ObservableCollection<inv_warehouse_info>(storeHouseInfo);
            #endregion

            // Header selection, rows and status are set only when at least one supplier exists.
            // Otherwise nothing is selected and no entry row is added.
            if (SupplierDatas != null && SupplierDatas.Count > 0)
            {
                if (_currentPurchaseModel == null)
                {
                    // A new document defaults to the first supplier and the first warehouse, and
                    // gets one entry row.
                    SelectSupplierItem = SupplierDatas.FirstOrDefault();

                    SelectWarehouseItem = WarehouseDatas.FirstOrDefault();

                    EvenMethod();//添加一条默认记录到入库单

                    lbOrderStatus.Content = "未审核";
                }
                else
                {
                    // Supplier and warehouse are matched by the pks stored on the document. A pk
                    // no longer listed leaves the selection null, and a later save stops at the
                    // warehouse check.
                    SelectSupplierItem = SupplierDatas.Where(e => e.pk == _currentPurchaseModel.i_supplier_pk).FirstOrDefault();
                    //查找
                    SelectWarehouseItem = WarehouseDatas.Where(e => e.pk == _currentPurchaseModel.i_warehouse_pk).FirstOrDefault();

                    ((TextBox)txbPurNo).Text = _currentPurchaseModel.v_no;

                    dateOrder.SelectedDate = _currentPurchaseModel.t_make;

                    ((TextBox)txbRemark).Text = _currentPurchaseModel.v_remark;

                    // Audited or returned documents load their rows without an entry row. Drafts
                    // get one appended after their rows.
                    if (_currentPurchaseModel.i_state > 0)
                    {
                        ((TextBox)txbAuditName).Text = _currentPurchaseModel.v_auditor;

                        dateAudit.SelectedDate = _currentPurchaseModel.t_audit;

                        //填充数据
                        LoadingGoodsData();
                    }
                    else
                    {
                        LoadingGoodsData();

                        EvenMethod();
                    }

                    if (_currentPurchaseModel.i_state == 0)
                    {
                        lbOrderStatus.Content = "未审核";
                        lbOrderStatus.Foreground = Brushes.Red;
                    }
                    else if (_currentPurchaseModel.i_state == 1)
                    {
                        // For audited and returned documents the auditor box and audit date are
                        // set to the current user and current time, replacing the stored values
                        // written just above.
                        lbOrderStatus.Content = "已审核";
                        ((TextBox)txbAuditName).Text = PublicVariables.CurrentUser.v_name;
                        dateAudit.SelectedDate = DateTime.Now;
                        lbOrderStatus.Foreground = Brushes.Green;
                        IsEditMode = false;
                    }
                    else if (_currentPurchaseModel.i_state == 2)
                    {
                        lbOrderStatus.Content = "已退货";
                        ((TextBox)txbAuditName).Text = PublicVariables.CurrentUser.v_name;
                        dateAudit.SelectedDate = DateTime.Now;
                        lbOrderStatus.Foreground = Brushes.Red;
                        IsEditMode = false;
                    }
                }
            }

            #region 求和器显示
            // Footer totals are rebuilt from the rows just loaded.
            ReckonComBoInputGoods();
            #endregion
        }

        /// <summary>
        /// 加载商品
        /// </summary>
        private void LoadingGoodsData()
        {
            LogHelper.WriteInfoLog(MethodBase.GetCurrentMethod().DeclaringType, "入库单开始加载商品数据");

            try
            {
                // There are no rows to load for a document that was never saved.
                if (_currentPurchaseModel == null)
                {
                    return;
                }

                var resList = InventoryManager.Instance.GetPurchaseStorItemModelList(_currentPurchaseModel.pk);

                foreach (inv_purchase_stor_item item in resList)
                {
                    PurchaseInputModel _purchaseInput = new PurchaseInputModel();

                    // The stored item's v_no becomes the row Guid, so a later delete finds this
                    // item again.
                    _purchaseInput.Guid = item.v_no;
                    // These stored amounts must not be null. Value throws otherwise, the catch
                    // below logs it, and the rows already added stay in the grid.
                    _purchaseInput.GiveMoney = item.f_give_money.Value;
                    _purchaseInput.GiveNum = item.f_give_num.Value;
                    _purchaseInput.InputNum = item.f_purchas_num.Value;
                    _purchaseInput.PurchasePirce = item.f_purchas_price.Value;
                    _purchaseInput.TotalMoney = item.f_storage_money.Value;
                    _purchaseInput.Name = item.v_goods_info;
                    _purchaseInput.Remake = item.v_remark;

                    // Only pk and name of the staff member are copied into a new object, which is
                    // added to the row's staff list and selected as StaffModel.
                    emp_staff_info _staffInfo = EmployeeManager.Instance.GetEmployeeInfoModel(item.i_use_pk.Value);
                    if (_staffInfo != null)
                    {
                        emp_staff_info oEmpStaffInfo = new emp_staff_info();
                        oEmpStaffInfo.pk = _staffInfo.pk;
                        oEmpStaffInfo.v_name = _staffInfo.v_name;
                        _purchaseInput.EmpStaffList.Add(oEmpStaffInfo);
                        _purchaseInput.StaffModel = oEmpStaffInfo;
                    }

                    var goodsInfoModels = new List<base_goods_info>(GoodsInfoLists);

                    _purchaseInput.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(goodsInfoModels);

                    // Goods are matched by the item's goods pk among the stock-managed goods.
                    // Unit, barcode, retail price and CurrentObject come from that match.
                    base_goods_info _binfo = _purchaseInput.GoodsInfoDataSource.Where(e => e.pk == item.i_goods_pk).FirstOrDefault();
                    if (_binfo != null)
                    {
                        _purchaseInput.UnitName = _binfo.v_unit_name;
                        _purchaseInput.Barcode = _binfo.v_barcode;
                        _purchaseInput.Pk = item.pk;
                        _purchaseInput.RetailPrice = _binfo.f_retail_price.Value;
                        _purchaseInput.CurrentObject = _binfo;

                    }

                    #region 设置单位

                    // Units are rebuilt as on entry. A made-up unit keeps the stored unit name,
                    // with conversion rate 1.
                    List<base_goods_unit_relation> _list = GoodsManagement.Instance.GetGoodsUnitRelationModelList(item.i_goods_pk.Value);
                    if (_list == null || _list.Count == 0)
                    {
                        _purchaseInput.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                        _purchaseInput.GoodsMultiUnits.Clear();
                        _purchaseInput.GiveGoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                        _purchaseInput.GiveGoodsMultiUnits.Clear();

                        base_goods_unit_relation _unitmodel = new base_goods_unit_relation();
                        _unitmodel.v_unit_name = item.v_input_unit;
                        _unitmodel.f_conversionrate = decimal.One;
                        _unitmodel.f_purchase_price = _binfo.f_purchase_price.HasValue ? _binfo.f_purchase_price.Value : 0;
                        _purchaseInput.GoodsMultiUnits.Add(_unitmodel);
                        _purchaseInput.RelationObject = _unitmodel;

                        base_goods_unit_relation _gunitmodel = new base_goods_unit_relation();
                        _gunitmodel.v_unit_name = item.v_input_unit;
                        _gunitmodel.f_conversionrate = 1;
                        _gunitmodel.f_purchase_price = _binfo.f_purchase_price.HasValue ? _binfo.f_purchase_price.Value : 0;
                        _purchaseInput.GiveGoodsMultiUnits.Add(_gunitmodel);
                        _purchaseInput.GiveRelationObject = _gunitmodel;
                    }
                    else
                    {
                        _purchaseInput.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(_list);
                        _purchaseInput.RelationObject = _purchaseInput.GoodsMultiUnits.FirstOrDefault();
                        _purchaseInput.GiveGoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(_list);
                        _purchaseInput.GiveRelationObject = _purchaseInput.GiveGoodsMultiUnits.FirstOrDefault();
                    }

                    // The stored conversion rate overrides the selected unit's rate. When both
                    // unit lists come from one relation list, the gift unit sees the same change.
                    _purchaseInput.RelationObject.f_conversionrate = item.f_base_onversion;
                    // The stored f_storage_over is written onto the goods object shared through
                    // GoodsInfoLists, so that object's f_inventory_num changes for every row using
                    // it.
                    _purchaseInput.CurrentObject.f_inventory_num = item.f_storage_over;
                    #endregion

                    InputGoodsDataSurces.Add(_purchaseInput);
                }
            }
            catch (Exception _inner)
            {
                string _exceptionMessage = (_inner.InnerException == null) ? _inner.Message : _inner.InnerException.Message;
                LogHelper.WriteErrorLog(MethodBase.GetCurrentMethod().DeclaringType, "入库单加载数据时出现异常：" + _exceptionMessage, _inner);
            }

            LogHelper.WriteInfoLog(MethodBase.GetCurrentMethod().DeclaringType, "入库单加载商品数据结束");
        }

        /// <summary>
        /// 添加采购行数据
        /// </summary>
        private void EvenMethod()
        {
            //已审核的单据不再添加行
            if (_currentPurchaseModel != null && _currentPurchaseModel.i_state > 0)
            {
                // Audited or returned documents never gain rows.
                return;
            }

            // Only the last row is checked, so there is at most one trailing row without a name.
            PurchaseInputModel _purchaseModel = InputGoodsDataSurces.LastOrDefault();

            // An empty list gets a first row with a new Guid, its own copy of the goods list and
            // the current staff list.
            if (_purchaseModel == null)
            {
                PurchaseInputModel _purchaseInput = new PurchaseInputModel();

                _purchaseInput.Guid = Guid.NewGuid().ToString();

                List<base_goods_info> _goodsModelList = new List<base_goods_info>(GoodsInfoLists);

                _purchaseInput.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(_goodsModelList);

                var staffList = EmployeeManager.Instance.GetEmployeeInfoModelList();

                _purchaseInput.EmpStaffList = new ObservableCollection<emp_staff_info>(staffList);

                InputGoodsDataSurces.Add(_purchaseInput);
            }
            else
            {
                //防止列表出现多个空白行
                if (_purchaseModel != null && !String.IsNullOrEmpty(_purchaseModel.Name))
                {
                    // A new row is added only after a named row. With rows A and an empty one, no
                    // row is added; with A and B, a third, empty row follows.
                    PurchaseInputModel _purchaseInput = new PurchaseInputModel();

                    _purchaseInput.Guid = Guid.NewGuid().ToString();

                    List<base_goods_info> _goodsModelList = new List<base_goods_info>(GoodsInfoLists);

                    _purchaseInput.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(_goodsModelList);

                    var staffList = EmployeeManager.Instance.GetEmployeeInfoModelList();

                    _purchaseInput.EmpStaffList = new ObservableCollection<emp_staff_info>(staffList);

                    InputGoodsDataSurces.Add(_purchaseInput);
                }
            }

            // Scrolls so the last row, normally the entry row, is visible.
            dataGridInput.ScrollIntoView(InputGoodsDataSurces.LastOrDefault());
        }


        #region 保存订单

        /// <summary>
        /// 生成采购单
        /// </summary>
        private void FixedPurchaseStor(bool isAffiliated = false)
        {
            // Audited or returned documents can't be saved again.
            if (_currentPurchaseModel != null && _currentPurchaseModel.i_state > 0)
            {
                MessageBoxHelper.ShowTipMsg("单据已经通过审核，不能再进行修改！", "提示");
                return;
            }

            if (InputGoodsDataSurces == null && InputGoodsDataSurces.Count == 0)
            {
                MessageBoxHelper.ShowTipMsg("数据为空，保存失败！", "提示");
                return;
            }

            // Works on a copy, so removing the entry row for the checks doesn't touch the grid.
            var datas = new List<PurchaseInputModel>(InputGoodsDataSurces);

            // Only the first row with goods pk 0 is treated as the entry row and removed. When
            // there is none, Remove(null) finds nothing and the copy is unchanged.
            PurchaseInputModel _purchaseFirstModel = datas.Where(m => m.CurrentObject.pk == 0).FirstOrDefault();

            //移除空白行
            datas.Remove(_purchaseFirstModel);

            if (datas.Count == 0)
            {
                MessageBoxHelper.ShowTipMsg("数据为空，保存失败！", "提示");
                return;
            }

            // Finds the first row whose quantity is 0 and reports its 1-based position among the
            // remaining rows. With quantities 5, 0, 2 the message names row 2.
            int quantityRow = 0;
            bool hasMissingQuantity = false;
            foreach (PurchaseInputModel _model in datas)
            {
                quantityRow++;

                if (_model.InputNum == 0)
                {
                    hasMissingQuantity = true;
                    break;
                }
            }

            if (hasMissingQuantity)
            {
                MessageBoxHelper.ShowTipMsg("第" + quantityRow.ToString() + "行，数量没有输入，保存失败", "提示");
                return;
            }

            // Every row needs a staff member with a name, and the first row without one is
            // reported the same way.
            int staffRow = 0;
            bool hasMissingStaff = false;
            foreach (PurchaseInputModel _model in datas)
            {
                staffRow++;

                if (string.IsNullOrEmpty(_model.StaffModel.v_name))
                {
                    hasMissingStaff = true;
                    break;
                }
            }

            if (hasMissingStaff)
            {
                MessageBoxHelper.ShowTipMsg("第" + staffRow.ToString() + "行，请选择员工", "提示");
                return;
            }

            //新建inv_purchase_stor 为采购商品主表赋值
            inv_purchase_stor _invpurchasestor_model = CreatePurchaseStor();

            //以datagridview的行数的数量 新建inv_purchase_stor_item 模块，为采购商品子表赋值
            List<inv_purchase_stor_item> _inv_purchase_stor_item_list = CreatePurchasestorItem(datas);

            bool _suc = false;
            bool isAdd = false;

            // A new document is added together with its items, and the returned header becomes the
            // current document and fills the number box. A null return leaves _suc false, so no
            // audit follows.
            if (_currentPurchaseModel == null)
            {
                _currentPurchaseModel = InventoryManager.Instance.AddPurchaseStor(_invpurchasestor_model, _inv_purchase_stor_item_list);

                if (_currentPurchaseModel != null)
                {
                    IsEditMode = true;
                    ((System.Windows.Controls.TextBox)txbPurNo).Text = _currentPurchaseModel.v_no;
                    _suc = true;
                    lbOrderStatus.Content = "未审核";
                    lbOrderStatus.Foreground = Brushes.Red;
                }
            }
            else
            {
                // An existing document is updated with its rebuilt items. CreatePurchaseStor
                // returned the current header itself, so the assignment keeps the same object.
                _suc = InventoryManager.Instance.UpdataPurchaseStor(_invpurchasestor_model, _inv_purchase_stor_item_list);
                _currentPurchaseModel = _invpurchasestor_model;
            }

            //保存成功
            if (_suc)
            {
                // isAffiliated true means the caller has already confirmed the audit, so it
                // happens without a second question and without the save log.
                if (!isAffiliated)
                {
                    isAdd = MessageBoxHelper.ShowQuestionMsg("是否现在审核？", "提示");

                    SystemLogger.InsertLoggerToSystem(Constants.Operation.ToString(), PublicVariables.CurrentUser.v_name + "成功保存采购单:" + _currentPurchaseModel.v_no);
                }
                else
                {
                    isAdd = true;
                }

                if (isAdd)
                {
                    // Audit right after a save: state 1 posts stock, and the entry row is dropped
                    // because the document is now closed to edits.
                    ExchangeInventoryNum(_currentPurchaseModel, 1);

                    PurchaseInputModel _model = InputGoodsDataSurces.Where(m => m.CurrentObject.pk == 0).FirstOrDefault();

                    if (_model != null)
                    {
                        InputGoodsDataSurces.Remove(_model);
                    }
                }
            }
        }

#region 生成采购单的相应数值
        /// <summary>
        /// 把数据传入inv_purchase_stor模块，作为主模块新增采购单。
        /// </summary>
        /// <returns></returns>
        private inv_purchase_stor CreatePurchaseStor()
        {
            // A new document gets a number, unsettled status and order date. An existing one is
            // changed in place and keeps its number and settlement flag.
            inv_purchase_stor _invpurchasestor_model = null;

            if (_currentPurchaseModel == null)
            {
                _invpurchasestor_model = new inv_purchase_stor();
                _invpurchasestor_model.v_no = CreatePurchaseStorNo();
                _invpurchasestor_model.i_settleaccounts = 0;
                _invpurchasestor_model.t_make = dateOrder.SelectedDate == null ? DateTime.Now : dateOrder.SelectedDate.Value;
            }
            else
            {
                _invpurchasestor_model = _currentPurchaseModel;

                // The order date falls back to the current time when the picker is empty.
                _invpurchasestor_model.t_make = dateOrder.SelectedDate == null ? DateTime.Now : dateOrder.SelectedDate.Value;
            }

            _invpurchasestor_model.i_operator_pk = PublicVariables.CurrentUser.pk;
            // Every save leaves the document as a draft. Audits happen only through
            // ExchangeInventoryNum.
            _invpurchasestor_model.i_state = 0;
            _invpurchasestor_model.i_supplier_pk = SelectSupplierItem.pk;
            _invpurchasestor_model.v_operator = PublicVariables.CurrentUser.v_name;
            _invpurchasestor_model.v_supplier = SelectSupplierItem.v_name;

            _invpurchasestor_model.i_warehouse_pk = SelectWarehouseItem.pk;
            _invpurchasestor_model.v_warehouse = SelectWarehouseItem.v_name;

            _invpurchasestor_model.v_remark = txbRemark.InputValue;
            // Header and items get the same document type, which is the value the list tab filters
            // by.
            _invpurchasestor_model.i_document_type = PurchaseType();

            return _invpurchasestor_model;
        }

        /// <summary>
        /// 生成采购单子表的相应数值
        /// </summary>
        /// <returns></returns>
        private List<inv_purchase_stor_item> CreatePurchasestorItem(List<PurchaseInputModel> prizeDate)
        {
            List<inv_purchase_stor_item> new_item_list = new List<inv_purchase_stor_item>();

            foreach (PurchaseInputModel _model in prizeDate)
            {
                inv_purchase_stor_item inv_purchase_stor_item = new inv_purchase_stor_item();
                // Pk is 0 for rows not yet saved and the stored item pk for rows loaded by
                // LoadingGoodsData.
                inv_purchase_stor_item.pk = _model.Pk;
                inv_purchase_stor_item.v_no = _model.Guid;//入库单自动生成Guid

                inv_purchase_stor_item.f_base_onversion = _model.RelationObject.f_conversionrate;//1

                inv_purchase_stor_item.f_give_money = _model.GiveMoney;

                inv_purchase_stor_item.f_give_num = _model.GiveNum;

                inv_purchase_stor_item.f_give_onversion = _model.GiveRelationObject.f_conversionrate;//1

                // Gift quantity in base units is the gift count times the gift unit's conversion
                // rate, so 2 at rate 12 gives 24.
                inv_purchase_stor_item.f_give_conv_num = _model.GiveNum * _model.GiveRelationObject.f_conversionrate;

                inv_purchase_stor_item.f_purchas_num = _model.InputNum;

                // Quantity in base units is the quantity times the purchase unit's rate, so 10 at
                // rate 1 gives 10. InventoryRecordsList posts these base-unit values.
                inv_purchase_stor_item.f_input_conv_num = _model.InputNum * _model.RelationObject.f_conversionrate;//1

                inv_purchase_stor_item.f_purchas_price = _model.PurchasePirce;

                inv_purchase_stor_item.f_storage_money = _model.TotalMoney;

                // Snapshot of the goods object's f_inventory_num at save time.
                inv_purchase_stor_item.f_storage_over = _model.CurrentObject.f_inventory_num;

                inv_purchase_stor_item.i_input_unit = _model.RelationObject.pk;

                inv_purchase_stor_item.v_input_unit = _model.RelationObject.v_unit_name;

                inv_purchase_stor_item.i_operator_pk = PublicVariables.CurrentUser.pk;

                inv_purchase_stor_item.t_create_time = DateTime.Now;

                inv_purchase_stor_item.v_goods_info = _model.Name;

                inv_purchase_stor_item.v_goods_no = _model.CurrentObject.v_no;

                inv_purchase_stor_item.v_operator = PublicVariables.CurrentUser.v_name;

                inv_purchase_stor_item.i_goods_pk = _model.CurrentObject.pk;

                inv_purchase_stor_item.v_remark = _model.Remake;

                inv_purchase_stor_item.i_give_unit = _model.GiveRelationObject.pk;

                inv_purchase_stor_item.v_give_unit = _model.GiveRelationObject.v_unit_name;
                inv_purchase_stor_item.i_document_type = PurchaseType();

                //描述用料人
                inv_purchase_stor_item.i_use_pk = _model.StaffModel.pk;
                inv_purchase_stor_item.v_use_name = _model.StaffModel.v_name;

                new_item_list.Add(inv_purchase_stor_item);
            }
            return new_item_list;
        }
#endregion


        /// <summary>
        /// 统计金和额总数量
        /// </summary>
        private void ReckonComBoInputGoods()
        {
            // The totals are reset and then summed over every row, entry row included, so the
            // result always reflects the rows present now.
            TotalGiveCount = 0.00m;
            TotalInputMoney = 0.00m;
            TotalInputNum = 0.00m;

            foreach (var _m in InputGoodsDataSurces)
            {
                TotalGiveCount += _m.GiveNum;
                TotalInputMoney += _m.TotalMoney;
                TotalInputNum += _m.InputNum;
            }
        }

#endregion


        #region  入库审核
        /// <summary>
        /// 修改入库单状态
        /// </summary>
        /// <param name="model"></param>
        /// <param name="state"></param>
        private bool ExchangeInventoryNum(inv_purchase_stor model, int state = 1)
        {
            // A null document is not audited and returns false.
            if (model == null)
                return false;

            bool _suc = false;

            //新状态
            var previousState = model.i_state;
            // Auditor, name and time are stamped for every target state, including 0.
            model.i_state = state;
            model.i_auditor = PublicVariables.CurrentUser.pk;
            model.v_auditor = PublicVariables.CurrentUser.v_name;
            model.t_audit = DateTime.Now;

            _suc = InventoryManager.Instance.UpdataPurchaseStor(model);

            if (_suc)
            {
                ((System.Windows.Controls.TextBox)txbAuditName).Text = PublicVariables.CurrentUser.v_name;
                dateAudit.SelectedDate = DateTime.Now;

                // The tab-0 label, tip and edit mode change only while tab 0 is shown. On tab 1
                // the list grid is refreshed so the new state shows.
                if (tabPurchase.SelectedIndex == 0)
                {
                    switch (state)
                    {
                        case 1:
                            lbOrderStatus.Content = "已审核";
                            lbOrderStatus.Foreground = Brushes.Green;
                            MessageBoxHelper.ShowTipMsg("库存变化已通过审核！", "提示");
                            IsEditMode = false;
                            break;
                        case 2:
                            lbOrderStatus.Content = "已退货";
                            lbOrderStatus.Foreground = Brushes.Red;
                            MessageBoxHelper.ShowTipMsg("库存变化已销审！", "提示");
                            IsEditMode = false;
                            break;
                        case 0:
                            lbOrderStatus.Content = "未审核";
                            lbOrderStatus.Foreground = Brushes.Red;
                            MessageBoxHelper.ShowTipMsg("库存变化已反审核！", "提示");
                            IsEditMode = true;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    //重新刷新表格数据
                    zenrarenDataGrid.Items.Refresh();
                }

                // Only state 1 (audit) and state 0 (reverse audit of an audited document) touch
                // stock. Audit posts the base quantities as positive and reverse audit posts them
                // negated. State 2 changes the document status but posts no stock movement.
                if (state == 1)
                {
                    //审核成功后修改库存 以及记录库存变化记录

                    InventoryRecordsList(model, false);
                }
                else if (state == 0 && previousState == 1)
                {
                    //反审核后修改库存 以及记录库存变化记录

                    InventoryRecordsList(model, true);
                }
            }

            // True when the header update was stored. Stock is posted only in that case.
            return _suc;
        }

        /// <summary>
        /// 单据明细库存修改
        /// </summary>
        /// <param name="model"></param>
        /// <param name="isMinus"></param>
        private void InventoryRecordsList(inv_purchase_stor model, bool isMinus = false)
        {
            //采购单明细
            List<inv_purchase_stor_item> _itemList = InventoryManager.Instance.GetPurchaseStorItemModelList(model.pk);

            // Items are reloaded from storage, so only saved rows are posted.
            foreach (var item in _itemList)
            {
                // Base quantity posted is gift plus purchase in base units, so 24 + 10 gives 34.
                decimal _conv_num = item.f_give_conv_num.Value + item.f_input_conv_num.Value;

                //修改库存数量
                if (!isMinus)
                {
                    // Audit posts the positive base quantity with the item's price and amount
                    // price times quantity, tagged as a use-type record and linked to the item pk.
                    InventoryRecordHelper.ChangeInvertoryRecord(item.v_stor_no, model.i_warehouse_pk.Value, item.i_goods_pk.Value, item.i_input_unit.Value, _conv_num, EInvRecordsType.UseType, item.pk, item.f_purchas_price.Value, item.f_purchas_price.Value * _conv_num, "", item.v_goods_info, "", "");
                }
                else
                {
                    // Reversal posts the same quantity negated. The amount argument is worked out
                    // as in the audit branch.
                    InventoryRecordHelper.ChangeInvertoryRecord(item.v_stor_no, model.i_warehouse_pk.Value, item.i_goods_pk.Value, item.i_input_unit.Value, -_conv_num, EInvRecordsType.UseType, item.pk, item.f_purchas_price.Value, item.f_purchas_price.Value * _conv_num, "", item.v_goods_info, "", "");
                }
            }
        }

        /// <summary>
        /// 创建入库单编号
        /// </summary>
        /// <returns></returns>
        private string CreatePurchaseStorNo()
        {
            string orderNum = "";

            // The next number comes from the latest document of the current type.
            var pStorModel = InventoryManager.Instance.GetPurchaseStorMaxModel(cType);

            if (pStorModel == null)
            {
                // With no document of this type yet, the number is "RK", today's date as yyyyMMdd,
                // then 0001.
                orderNum = "RK" + DateTime.Now.ToString("yyyyMMdd") + "0001";
            }
            else
            {
                // The digits after "RK" are parsed and increased by 1, so "RK123450001" gives
                // "RK123450002". Text that doesn't parse counts as 0 and gives "RK1".
                string _string = pStorModel.v_no.Replace("RK", "");
                decimal _temp = 0;
                decimal.TryParse(_string, out _temp);
                _temp += 1;
                orderNum = "RK" + _temp.ToString();
            }

            return orderNum;
        }
#endregion


        #region 验证
        /// <summary>
        /// 检查输入商品数量
        /// </summary>
        /// <returns></returns>
        private bool CheckInputNumValue()
        {
            // Same quantity rule as FixedPurchaseStor, used before the combined save-and-audit so
            // failures stop ahead of any save.
            var datas = new List<PurchaseInputModel>(InputGoodsDataSurces);

            PurchaseInputModel _purchaseFirstModel = datas.Where(m => m.CurrentObject.pk == 0).FirstOrDefault();

            //移除空白行
            datas.Remove(_purchaseFirstModel);

            // Only the entry row left means there is nothing to audit.
            if (datas.Count == 0)
            {
                MessageBoxHelper.ShowTipMsg("数据为空，审核失败！", "提示");
                return false;
            }

            int quantityRow = 0;
            bool hasMissingQuantity = false;
            foreach (PurchaseInputModel _model in datas)
            {
                quantityRow++;

                if (_model.InputNum == 0)
                {
                    hasMissingQuantity = true;
                    break;
                }
            }

            if (hasMissingQuantity)
            {
                MessageBoxHelper.ShowTipMsg("第" + quantityRow.ToString() + "行，数量没有输入，保存失败", "提示");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 检查数据是否为空
        /// </summary>
        /// <returns></returns>
        private bool CheckVerificationInputValue()
        {
            // Returns true when nothing but entry rows (goods pk 0) is present. Callers treat true
            // as "empty" and stop.
            bool isEmpty = false;

            //没有任何开单数据
            if (InputGoodsDataSurces == null && InputGoodsDataSurces.Count == 1)
            {
                if (InputGoodsDataSurces.FirstOrDefault().CurrentObject.pk == 0)
                {
                    isEmpty = true;
                    return isEmpty;
                }
            }

            // Removes every goods-pk-0 row from a copy, unlike the save path, which removes only
            // the first.
            var datas = new List<PurchaseInputModel>(InputGoodsDataSurces);

            List<PurchaseInputModel> tPortList = datas.Where(m => m.CurrentObject.pk == 0).ToList();

            foreach (PurchaseInputModel _Model in tPortList)
            {
                datas.Remove(_Model);
            }

            if (datas.Count == 0)
            {
                isEmpty = true;
                return isEmpty;
            }

            return isEmpty;

        }
#endregion

        /// <summary>
        /// 编辑标记
        /// </summary>
        public bool IsEditMode
        {
            // Bound to the editing controls. It is false for audited or returned documents and
            // true for new documents and drafts.
            get { return _isEditMode; }
            set
            {
                _isEditMode = value;
                this.OnPropertyChanged("IsEditMode");
            }
        }


        public void loadDataPreview()
        {
            // The body is posted to the UI dispatcher at Background priority. It can then be
            // started from a Task thread while every control and collection is touched on the UI
            // thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
            {
                // A parameter value of "1" shows the btnReAuditOrder button; any other value or a
                // missing parameter hides it.
                string constType = "purchase_delete_forbidden";

                var m = BaseParamManager.Instance.GetBaseParameterModel(constType);

                if (m != null && m.v_value == "1")
                {
                    this.btnReAuditOrder.Visibility = Visibility.Visible;
                }
                else
                {
                    this.btnReAuditOrder.Visibility = Visibility.Collapsed;
                }

                // The supplier filter list is built once, with a "全部" (all) entry of pk 0 first,
                // which means no supplier filter.
                if (SelectSupplierItemPreview == null)
                {
                    List<inv_supplier_info> _list_info = GoodsManagement.Instance.GetSupplierInfoList();

                    SupplierDatasPreview = new ObservableCollection<inv_supplier_info>(_list_info);

                    inv_supplier_info _model = new inv_supplier_info();

                    _model.pk = 0;
                    _model.v_name = "全部";

                    if (SupplierDatasPreview != null && SupplierDatasPreview.Count > 0)
                    {
                        // The "all" entry goes only into the list tab's own supplier list, so the
                        // entry tab's list and selection are left as they are.
                        SupplierDatasPreview.Insert(0, _model);
                    }
                    else
                    {
                        SupplierDatasPreview.Add(_model);
                    }

                    SelectSupplierItemPreview = SupplierDatasPreview.FirstOrDefault();
                }

                // The operator filter list is built once, with a pk-0 entry first for all
                // operators, and the combo starts on it.
                if (SelectAccount == null)
                {
                    List<base_user_account> _list_user = LoginManager.Instance.GetModelList();

                    AccountUsers = new ObservableCollection<base_user_account>(_list_user);

                    base_user_account _model = new base_user_account();

                    _model.v_name = "所有经手人";
                    _model.pk = 0;

                    if (AccountUsers != null && AccountUsers.Count > 0)
                    {
                        AccountUsers.Insert(0, _model);
                    }
                    else
                    {
                        AccountUsers.Add(_model);
                    }

                    SelectAccount = AccountUsers.FirstOrDefault();

                    cmboOperate.SelectedIndex = 0;
                }

                #region 用料人下拉框
                // The staff filter list is built once, with a pk-0 entry first for all staff, and
                // the combo starts on it.
                if (SelectStaffModel == null)
                {
                    var stafflist = EmployeeManager.Instance.GetEmployeeInfoModelList();

                    StaffList = new ObservableCollection<emp_staff_info>(stafflist);

                    emp_staff_info _model = new emp_staff_info();
                    _model.pk = 0;
                    _model.v_name = "所有用料人";

                    if (StaffList != null && StaffList.Count > 0)
                    {
                        StaffList.Insert(0, _model);
                    }
                    else
                    {
                        StaffList.Add(_model);
                    }

                    SelectStaffModel = StaffList.FirstOrDefault();

                    cmbRecipients.SelectedIndex = 0;
                }
                #endregion



                // Only documents of this window's type are listed.
                int _doctype = PurchaseType();

                List<inv_purchase_stor> _list = InventoryManager.Instance.GetPurchaseStorModelList(_doctype);

                if (_list != null)
                {
                    // Whole days are covered: the start date from 00:00:00 and the end date to
                    // 23:59:59, so a document made at 18:00 on the end date is included.
                    System.DateTime startdate = Convert.ToDateTime(dateStart.SelectedDate.Value.ToString("yyyy-MM-dd").ToString() + " 00:00:00");
                    System.DateTime enddate = Convert.ToDateTime(dateEnd.SelectedDate.Value.ToString("yyyy-MM-dd").ToString() + " 23:59:59");

                    // A typed number narrows the list to documents whose number contains that
                    // text.
                    if (!string.IsNullOrEmpty(txbPurchaseNo.Text.Trim()))
                    {
                        _list = _list.Where(e => e.t_make >= startdate && e.t_make <= enddate && e.v_no.Contains(txbPurchaseNo.Text.Trim())).ToList();
                    }
                    else
                    {
                        _list = _list.Where(e => e.t_make >= startdate && e.t_make <= enddate).ToList();
                    }

                    if (SelectSupplierItemPreview != null && _list != null && _list.Count > 0)
                    {
                        // Supplier pk 0 is the "全部" entry and applies no filter.
                        if (SelectSupplierItemPreview.pk != 0)
                        {
                            _list = _list.Where(e => e.i_supplier_pk == SelectSupplierItemPreview.pk).ToList();
                        }
                    }

                    if (SelectAccount != null && _list != null && _list.Count > 0)
                    {
                        if (SelectAccount.pk != 0)
                        {
                            _list = _list.Where(e => e.i_operator_pk == SelectAccount.pk).ToList();
                        }
                    }

                    if (cmbxState.SelectedIndex > 0 && _list != null && _list.Count > 0)
                    {
                        // Index 0 of the state combo means all states, and index n means state n -
                        // 1, so index 2 lists state 1 (audited).
                        int _state = cmbxState.SelectedIndex - 1;

                        _list = _list.Where(e => e.i_state == _state).ToList();
                    }

                    #region 添加用料人查询
                    // Staff filtering keeps headers that have an item whose i_use_pk is the
                    // selected staff pk, looked up across all stored items.
                    if (cmbRecipients.SelectedIndex > 0 && _list != null && _list.Count > 0)
                    {
                        List<inv_purchase_stor> _list1 = new List<inv_purchase_stor>();

                        List<inv_purchase_stor_item> taskInfo = InventoryManager.Instance.GetPurchaseStorItemModelList();

                        if (taskInfo != null && taskInfo.Count > 0 && SelectStaffModel != null)
                        {
                            var temp_list = taskInfo.Where(e => e.i_use_pk == SelectStaffModel.pk).ToList();

                            foreach (var tone in temp_list)
                            {
                                var temp_list1 = _list.Where(e => e.pk == tone.i_stor_pk).FirstOrDefault();

                                if (temp_list1 != null)
                                {
                                    _list1.Add(temp_list1);
                                }
                            }
                        }

                        _list = _list1;
                    }

                    #endregion
                }



                // Item details are cleared before the new header list is bound.
                PurchaseStorItmesDatas = null;
                PurchaseStorDatas = new System.Collections.ObjectModel.ObservableCollection<inv_purchase_stor>(_list);

                if (PurchaseStorDatas != null && PurchaseStorDatas.Count > 0)
                {
                    // The first document is selected only when nothing was selected before, which
                    // also loads its items through the setter.
                    if (SelectPurchaseStorModel == null)
                    {
                        SelectPurchaseStorModel = PurchaseStorDatas.FirstOrDefault();
                    }
                }
            }));
        }

        /// <summary>
        /// 修改选中单据的状态
        /// </summary>
        /// <param name="state"></param>
        private void ChangePurchaseStorState(int state)
        {
            // Changes the selected document's state and stores it. A non-zero state stamps the
            // current user as auditor, and 0 clears the audit fields. No stock is posted here.
            SelectPurchaseStorModel.i_state = state;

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

            bool _suc = InventoryManager.Instance.UpdataPurchaseStor(SelectPurchaseStorModel);

            if (_suc)
            {
                MessageBoxHelper.ShowTipMsg("操作成功！", "提示");

                dateStart.SelectedDate = DateTime.Now.AddDays(-7);
                dateEnd.SelectedDate = DateTime.Now;

                // After a stored change, the date range is reset and the list reloaded in the same
                // way as after a delete.
                Task.Factory.StartNew(loadDataPreview);
            }
        }

        /// <summary>
        /// 用料人列表
        /// </summary>
        public ObservableCollection<emp_staff_info> StaffList
        {
            get { return this._staffList; }
            set
            {
                this._staffList = value;
                this.OnPropertyChanged("StaffList");
            }
        }


        private ObservableCollection<emp_staff_info> _staffList;

        /// <summary>
        /// 选中用料人
        /// </summary>
        public emp_staff_info SelectStaffModel
        {
            get { return this._selectStaffModel; }
            set
            {
                this._selectStaffModel = value;
                this.OnPropertyChanged("SelectStaffModel");
            }
        }

        private emp_staff_info _selectStaffModel;
        /// <summary>
        /// 供应商列表
        /// </summary>
        public ObservableCollection<inv_supplier_info> SupplierDatasPreview
        {
            get { return _SupplierDatasPreview; }
            set
            {
                _SupplierDatasPreview = value;
                OnPropertyChanged("SupplierDatasPreview");
            }
        }

        /// <summary>
        /// 供应商列表
        /// </summary>
        private ObservableCollection<inv_supplier_info> _SupplierDatasPreview;

        /// <summary>
        /// 当前供应商对象
        /// </summary>
        public inv_supplier_info SelectSupplierItemPreview
        {
            get { return _SelectSupplierItemPreview; }
            set
            {
                _SelectSupplierItemPreview = value;
                OnPropertyChanged("SelectSupplierItemPreview");
            }
        }

        /// <summary>
        /// 当前供应商对象
        /// </summary>
        private inv_supplier_info _SelectSupplierItemPreview;

        /// <summary>
        /// 入库单主表数据
        /// </summary>
        private ObservableCollection<inv_purchase_stor> _PurchaseStorDatas;
        /// <summary>
        /// 入库单主表数据
        /// </summary>
        public ObservableCollection<inv_purchase_stor> PurchaseStorDatas
        {
            get { return _PurchaseStorDatas; }
            set
            {
                _PurchaseStorDatas = value;
                OnPropertyChanged("PurchaseStorDatas");
            }
        }

        /// <summary>
        /// 当前入库商品子表数据
        /// </summary>
        private ObservableCollection<inv_purchase_stor_item> _PurchaseStorItmesDatas;
        /// <summary>
        /// 当前入库商品子表数据
        /// </summary>
        public ObservableCollection<inv_purchase_stor_item> PurchaseStorItmesDatas
        {
            get { return _PurchaseStorItmesDatas; }
            set
            {
                _PurchaseStorItmesDatas = value;
                OnPropertyChanged("PurchaseStorItmesDatas");
            }
        }

        /// <summary>
        /// 当前入库商品主表数据
        /// </summary>
        private inv_purchase_stor _SelectPurchaseStorModel;
        /// <summary>
        /// 当前入库商品主表数据
        /// </summary>
        public inv_purchase_stor SelectPurchaseStorModel
        {
            get { return _SelectPurchaseStorModel; }
            set
            {
                // Items for the new selection load later on the dispatcher. The delegate reads the
                // property when it runs, so after quick changes it loads the latest selection.
                _SelectPurchaseStorModel = value;
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
                {
                    if (SelectPurchaseStorModel != null)
                    {
                        List<inv_purchase_stor_item> _list_info = InventoryManager.Instance.GetPurchaseStorItemModelList(SelectPurchaseStorModel.pk);

                        PurchaseStorItmesDatas = new ObservableCollection<inv_purchase_stor_item>(_list_info);
                    }
                    else
                    {
                        if (PurchaseStorItmesDatas != null)
                        {
                            PurchaseStorItmesDatas.Clear();
                        }
                    }
                }));
                // Selection change notice goes out at once, before the deferred item load
                // finishes.
                OnPropertyChanged("SelectPurchaseStorModel");
            }
        }

        /// <summary>
        /// 当前入库商品子表选中数据
        /// </summary>
        private inv_purchase_stor_item _SelectPurchaseStorItemModel;
        /// <summary>
        /// 当前入库商品子表选中数据
        /// </summary>
        public inv_purchase_stor_item SelectPurchaseStorItemModel
        {
            get { return _SelectPurchaseStorItemModel; }
            set
            {
                _SelectPurchaseStorItemModel = value;
                OnPropertyChanged("SelectPurchaseStorItemModel");
            }
        }

        /// <summary>
        /// 经手人数据
        /// </summary>
        private ObservableCollection<base_user_account> _accountUsers;
        public ObservableCollection<base_user_account> AccountUsers
        {
            get { return _accountUsers; }
            set
            {
                _accountUsers = value;
                OnPropertyChanged("AccountUsers");
            }
        }

        /// <summary>
        /// 选中经手人数据
        /// </summary>
        private base_user_account _selectAccount;
        public base_user_account SelectAccount
        {
            get { return _selectAccount; }
            set
            {
                _selectAccount = value;
            }
        }

        /// <summary>
        /// 选中的tab的索引
        /// </summary>
        private int mark = 0;
        private void tabControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // mark holds the tab shown before this change, so work happens only on a real switch
            // between tab 0 and tab 1.
            int nowTab = tabPurchase.SelectedIndex;
            if (nowTab == 1 && mark == 0)
            {
                // Moving from the entry tab to the list tab reloads the list.
                loadDataPreview();
            }
            else if (nowTab == 0 && mark == 1)
            {
                // Moving back to the entry tab reloads the status of the document whose number is
                // shown. An empty number, meaning a new document, changes nothing.
                string _pNo = ((TextBox)txbPurNo).Text.Trim();

                if (!string.IsNullOrEmpty(_pNo))
                {
                    DefaultLoadStorData(_pNo);
                }
            }
            // Remembers the tab now shown for the next change.
            mark = nowTab;
        }

        /// <summary>
        /// 默认加载采购入库单
        /// </summary>
        /// <param name="_pNo"></param>
        private void DefaultLoadStorData(string _pNo)
        {
            // Looks the document up by number. An unknown number leaves the current state alone.
            var _model = InventoryManager.Instance.GetPurchaseStorModel(_pNo);

            if (_model != null)
            {
                _currentPurchaseModel = _model;
                //未审核
                if (_model.i_state == 0)
                {
                    //添加空白行
                    EvenMethod();

                    IsEditMode = true;
                }
                else
                {
                    if (_model.i_state == 1)
                    {
                        lbOrderStatus.Content = "已审核";
                        lbOrderStatus.Foreground = Brushes.Green;
                    }
                    //退货
                    else if (_model.i_state == 2)
                    {
                        lbOrderStatus.Content = "已退货";
                        lbOrderStatus.Foreground = Brushes.Red;
                    }

                    // Audited or returned documents are locked and lose their entry row.
                    IsEditMode = false;

                    //删除空白行
                    DeleteGoodsTableInput();
                }
            }
        }

        /// <summary>
        /// 删除InputGoodsDataSurces中的数据，未保存的数据
        /// </summary>
        private void DeleteGoodsTableInput()
        {
            // Only the first goods-pk-0 row is removed.
            PurchaseInputModel _model = InputGoodsDataSurces.Where(m => m.CurrentObject.pk == 0).FirstOrDefault();

            if (_model != null)
            {
                InputGoodsDataSurces.Remove(_model);
            }
        }

        /// <summary>
        /// 表格双击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenDataGridInput_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 反审核单据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnrepeal_Click(object sender, RoutedEventArgs e)
        {
            // Reverse audit acts on the document selected in the list tab.
            if (SelectPurchaseStorModel == null)
            {
                MessageBoxHelper.ShowTipMsg("请先选择订单后再进行操作", "提示");
                return;
            }

            // Drafts have no audit to reverse.
            if (SelectPurchaseStorModel.i_state == 0)
            {
                MessageBoxHelper.ShowTipMsg("单据未审核，不能反审核！", "提示");
                return;
            }

            bool isAlert = MessageBoxHelper.ShowQuestionMsg("确定要标记为草稿吗？", "提示");

            if (isAlert)
            {
                // Returning to state 0 from state 1 posts negative stock. From state 2 only the
                // status changes, as ExchangeInventoryNum checks the previous state.
                ExchangeInventoryNum(SelectPurchaseStorModel, 0);

                string _string = string.Format("{0}/{1}反审核了{2}采购入库", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, SelectPurchaseStorModel.v_no);

                SystemLogger.InsertLoggerToSystem(Constants.Operation.ToString(), _string);
            }
        }

        /// <summary>
        /// 销审单据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRepeal_Click(object sender, RoutedEventArgs e)
        {
            // Marks the selected list document as returned (state 2).
            if (SelectPurchaseStorModel == null)
            {
                MessageBoxHelper.ShowTipMsg("请先选择订单后再进行操作", "提示");
                return;
            }

            //当选中单据已通过审核时
            if (SelectPurchaseStorModel.i_state > 0)
            {
                // Only drafts can be marked returned here, because any state above 0 is refused.
                MessageBoxHelper.ShowTipMsg("单据已经通过审核，不能再进行修改！", "提示");
                return;
            }

            bool isAlert = MessageBoxHelper.ShowQuestionMsg("确定要销审单据吗？", "提示");
            if (isAlert)
            {
                // State 2 changes the document status only. ExchangeInventoryNum posts stock for
                // states 1 and 0.
                ExchangeInventoryNum(SelectPurchaseStorModel, 2);

                string _string = string.Format("{0}/{1}作废了{2}入库单", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, ((TextBox)txbPurNo).Text);

                SystemLogger.InsertLoggerToSystem(Constants.Operation.ToString(), _string);
            }
        }

        /// <summary>
        /// 获取当前订单的类型
        /// </summary>
        /// <returns></returns>
        private int PurchaseType()
        {
            // Maps cType to its int value. A type not listed here gives 0.
            int doctype = 0;

            switch (cType)
            {
                case EPurchaseType.UseOrderType:
                    doctype = (int)EPurchaseType.UseOrderType;
                    break;
                case EPurchaseType.ReturnOrderType:
                    doctype = (int)EPurchaseType.ReturnOrderType;
                    break;
                case EPurchaseType.DamagedOrderType:
                    doctype = (int)EPurchaseType.DamagedOrderType;
                    break;
                case EPurchaseType.InputOrderType:
                    doctype = (int)EPurchaseType.InputOrderType;
                    break;
            }
            return doctype;
        }

        #endregion
    }
}
