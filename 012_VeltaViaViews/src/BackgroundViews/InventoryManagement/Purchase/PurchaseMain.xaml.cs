/*
 * Runs a two-tab window for stock-in receipts of one document type (purchase, return, use or
 * damaged), set at construction and mapped to a number by CheckPurType. Tab 0 edits the open
 * receipt as rows of PurchaseInputModel; tab 1 filters saved inv_purchase_stor headers and shows
 * the items of the selected one. On Loaded, AddPurchaseRecord loads goods, suppliers and
 * warehouses and keeps a trailing blank row through AddNewInputRow, while cell events keep row
 * amounts and footer totals in step. Save builds a header with GetPurchaseStorRecord and items
 * with AddPurchaseStorItemRecords, stores them through InventoryManager, then
 * UpdatePurchaseRecordState changes i_state and RecordRecord books or reverses stock.
 * _CurrentPurchaseData is the state they share: null means not yet saved, and an i_state above 0
 * (confirmed 1, void 2) blocks edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Collections.ObjectModel;

using FenteTia.Template;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Controls.TextBoxs;
using GarviTro;
using GarviTro.BLL.InventoryManagement;

using QuaviNex.Log;
using GarviTro.BLL.ParamsSettingManagment;
using GarviTro.BLL.GoodsManagement;
using VeltaVia.Views.BackgroundViews.BaseInfo.CommodityProjectInfo;
using ElmeVia.Models.Model;
using VeltaVia.Modules.LogManager;
using GarviTro.BLL.Login;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.StaticVariables;
using System.Threading.Tasks;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement.Purchase
{
    /// <summary>
    /// 采购、采购退货、调拨、调拨退回
    /// </summary>
    public partial class PurchaseMain : WindowBase
    {
        private string _SerachPlaceHoderStr = "商品名称/快捷码/条码/编号";
        private ObservableCollection<PurchaseInputModel> _InputGoodsDataSurces;
        private ObservableCollection<base_goods_info> _GoodsInfoLists;
        private PurchaseInputModel _SelectInputModel;
        private string _SearchString;
        private ObservableCollection<inv_supplier_info> _SupplierDatas;
        private ObservableCollection<inv_warehouse_info> _WarehouseDatas;
        private inv_supplier_info _SelectSupplierItem;
        private inv_warehouse_info _SelectWarehouseItem;
        /// <summary>
        /// Footer totals; CheckTotalNumAndMomoey rebuilds these three from the rows rather than
        /// adjusting them step by step.
        /// </summary>
        private decimal _TotalInputNum;
        private decimal _TotalInputMoney;
        private decimal _TotalGiveCount;
        /// <summary>
        /// True while the open receipt can be edited; UpdatePurchaseRecordState and the loaders set
        /// it to false on confirmed (1) or void (2) and back to true on unconfirmed (0).
        /// </summary>
        private bool _IsEditMode = true;
        /// <summary>
        /// The receipt open in the entry tab. Null means the rows have never been saved, so Save
        /// inserts and GetPurNo issues a number; otherwise Save updates this same object in place.
        /// Handlers that change rows check its i_state first and refuse when it is above 0.
        /// </summary>
        private inv_purchase_stor _CurrentPurchaseData = null;
        /// <summary>
        /// Document type passed in by the caller; CheckPurType turns it into the stored
        /// i_document_type, and the list tab and number generator are filtered by it.
        /// </summary>
        private EPurchaseType _CurrentPurchaseType = EPurchaseType.InputOrderType;
        /// <summary>
        /// Tab index seen on the last SelectionChanged, so tabPurchase_SelectionChanged can tell a
        /// real switch from a repeated event on the same tab.
        /// </summary>
        private int _CurrentPageIndex = 0;
        /// <summary>
        /// List-tab supplier filter; loadDataPreview builds it with an extra "全部" entry of pk 0
        /// that means no supplier filter.
        /// </summary>
        private ObservableCollection<inv_supplier_info> _SupplierDatasPreview;
        private inv_supplier_info _SelectSupplierItemPreview;
        /// <summary>
        /// Headers shown on the list tab, already filtered by date, number, supplier, operator and
        /// state in loadDataPreview.
        /// </summary>
        private ObservableCollection<inv_purchase_stor> _PurchaseStorDatas;
        private ObservableCollection<inv_purchase_stor_item> _PurchaseStorItmesDatas;
        private inv_purchase_stor _SelectPurchaseStorModel;
        private inv_purchase_stor_item _SelectPurchaseStorItemModel;
        /// <summary>
        /// Operator filter for the list tab; the "全部" entry has pk -1 and turns the filter off.
        /// </summary>
        private ObservableCollection<base_user_account> _AccountUsers;
        private base_user_account _SelectAccount;
        /// <summary>
        /// 入库商品列表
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
        /// 选择item
        /// </summary>
        public PurchaseInputModel SelectInputModel
        {
            get { return _SelectInputModel; }
            set
            {
                _SelectInputModel = value;
                OnPropertyChanged("SelectInputModel");
            }
        }
        /// <summary>
        /// 商品列表
        /// </summary>
        public ObservableCollection<base_goods_info> GoodsInfoLists
        {
            get { return _GoodsInfoLists; }
            set
            {
                _GoodsInfoLists = value;
                OnPropertyChanged("GoodsInfoLists");
            }
        }
        /// <summary>
        /// 搜索写入
        /// </summary>
        public string SerachPlaceHoderStr
        {
            get { return _SerachPlaceHoderStr; }
            set
            {
                _SerachPlaceHoderStr = value;
                OnPropertyChanged("SerachPlaceHoderStr");
            }
        }
        /// <summary>
        /// 搜索条件
        /// </summary>
        public string SearchString
        {
            get { return _SearchString; }
            set
            {
                _SearchString = value;
                // A value equal to the placeholder is searched as an empty string, and
                // Contains("") is true, so every goods item matches and the full list comes back.
                string ss = "";
                if (this.SearchString != this.SerachPlaceHoderStr)
                {
                    ss = this._SearchString;
                }
                // Matches name, barcode, short code or goods number by substring, e.g. typing "69"
                // keeps goods whose barcode contains 69. The shared GoodsInfoLists is left as it
                // is.
                var matchingGoods = GoodsInfoLists.Where(e => e.v_name.Contains(ss) || (e.v_barcode != null && e.v_barcode.Contains(ss)) || (e.v_short_code != null && e.v_short_code.Contains(ss)) || e.v_no.Contains(ss)).ToList();
                // Only the selected row's drop-down source is replaced, so other rows keep their
                // own lists; with no row selected the result is discarded.
                if (SelectInputModel != null)
                    SelectInputModel.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(matchingGoods);
                OnPropertyChanged("SearchString");
            }
        }

        /// <summary>
        /// 供应商数据源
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
        /// 选择的供应商
        /// </summary>
        public inv_supplier_info SelectSupplierItem
        {
            get { return _SelectSupplierItem; }
            set
            {
                _SelectSupplierItem = value;
                OnPropertyChanged("SelectSupplierItem");
            }
        }
        /// <summary>
        /// 仓库数据源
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
        /// 选择的仓库
        /// </summary>
        public inv_warehouse_info SelectWarehouseItem
        {
            get { return _SelectWarehouseItem; }
            set
            {
                _SelectWarehouseItem = value;
                OnPropertyChanged("SelectWarehouseItem");
            }
        }
        /// <summary>
        /// 合计入库数量
        /// </summary>
        public decimal TotalInputNum
        {
            get { return _TotalInputNum; }
            set
            {
                _TotalInputNum = value;
                OnPropertyChanged("TotalInputNum");
            }
        }
        /// <summary>
        /// 合计入库金额
        /// </summary>
        public decimal TotalInputMoney
        {
            get { return _TotalInputMoney; }
            set
            {
                _TotalInputMoney = value;
                OnPropertyChanged("TotalInputMoney");
            }
        }
        /// <summary>
        /// 合计赠送数量
        /// </summary>
        public decimal TotalGiveCount
        {
            get { return _TotalGiveCount; }
            set
            {
                _TotalGiveCount = value;
                OnPropertyChanged("TotalGiveCount");
            }
        }

        /// <summary>
        /// 编辑状态
        /// </summary>
        public bool IsEditMode
        {
            get { return _IsEditMode; }
            set
            {
                _IsEditMode = value;
                OnPropertyChanged("IsEditMode");
            }
        }
        /// <summary>
        /// Creates the collections before InitializeComponent and sets defaults for a new, unsaved
        /// purchase receipt; loading from storage waits for Loaded.
        /// </summary>
        public PurchaseMain()
        {
            InputGoodsDataSurces = new ObservableCollection<PurchaseInputModel>();
            GoodsInfoLists = new ObservableCollection<base_goods_info>();
            WarehouseDatas = new ObservableCollection<inv_warehouse_info>();
            IsEditMode = true;
            _CurrentPurchaseData = null;
            this._CurrentPurchaseType = EPurchaseType.InputOrderType;
            this._CurrentPageIndex = 0;
            InitializeComponent();
        }
        /// <summary>
        /// 提供给外部的一个方法入口方便确定是采购 还是 采购退货 
        /// 0采购 1 采购退货 
        /// </summary>
        /// <param name="oType"></param>
        public PurchaseMain(EPurchaseType oType):this()
        {
            // Overrides the default set by the chained constructor; the value is read later when
            // Loaded saves numbers and filters, so it must be set before the window is shown.
            this._CurrentPurchaseType = oType;
        }
        #region 页面加载
        /// <summary>
        /// 切换到单据查看页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            string content = string.Format("「{0}」{1} 入库管理 进行界面跳转", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("操作员操作记录", content);
            // Selecting tab 1 raises tabPurchase_SelectionChanged, which loads the list through
            // loadDataPreview when coming from tab 0.
            tabPurchase.SelectedIndex = 1;
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 初始化账号日期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Loads the entry tab first; the date pickers are then given a range because
            // loadDataPreview reads SelectedDate.Value and needs both dates set before the list
            // tab opens.
            AddPurchaseRecord();
            // Default list range is the last seven days up to today.
            dateStart.SelectedDate = DateTime.Now.AddDays(-7);
            dateEnd.SelectedDate = DateTime.Now;
        }
        #endregion

        #region 商品列表操作
        /// <summary>
        /// 选择商品之后设置单位和进货价
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Conversion rate given to the fallback unit created when the goods has no unit
            // relations, so one purchase unit equals one base unit.
            int index = 1; //如果没有计量单位换算表 则默认一格

            ZenrarenSearchComboBoxEx tzxSearchComboBox = sender as ZenrarenSearchComboBoxEx; //combox
            if (tzxSearchComboBox == null)
                return;
            // Edits go to SelectInputModel, the selected grid row, not to an object taken from the
            // combo box itself.
            if (SelectInputModel == null)
                return;
            base_goods_info gi = tzxSearchComboBox.SelectedItem as base_goods_info;
            if (gi == null)
                return;
            this.SelectInputModel.Name = gi.v_name;
            this.SelectInputModel.UnitName = gi.v_unit_name;
            // A barcode already typed in the row is kept; only an empty barcode is filled from the
            // chosen goods.
            if(string.IsNullOrEmpty(SelectInputModel.Barcode))
            {
                this.SelectInputModel.Barcode = gi.v_barcode;
            }
            
            // A price already on the row stays; when it is 0 the last purchase price is fetched,
            // which GetPurchasePrice returns as 0 unless the IsQuotePrice parameter is "1".
            if (this.SelectInputModel.PurchasePirce == 0)
            {
                // The price is written onto the goods object, which the row drop-down lists share
                // by reference, so the fallback unit below reads this same value.
                gi.f_purchase_price = GetPurchasePrice(gi.pk);
                this.SelectInputModel.PurchasePirce = gi.f_purchase_price.HasValue ? gi.f_purchase_price.Value : 0;
            }
            
            // Adds a blank row after this one if the last row now has a name; picking goods in the
            // last row therefore opens the next line.
            AddNewInputRow();
            //查询计量单位
            List<base_goods_unit_relation> list = GoodsManagement.Instance.GetGoodsUnitRelationModelList(gi.pk);
            // With no relations, one synthetic unit in the goods' base unit, rate 1 and the
            // fetched price is built for purchase and a second one for give.
            if (list == null || list.Count == 0)
            {
                // Existing unit lists are cleared and reused rather than replaced; the give list
                // is expected to exist whenever the purchase list does.
                if (SelectInputModel.GoodsMultiUnits == null)
                {
                    SelectInputModel.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                    SelectInputModel.GiveGoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                }
                else
                {
                    SelectInputModel.GoodsMultiUnits.Clear();
                    SelectInputModel.GiveGoodsMultiUnits.Clear();
                }
                    
                base_goods_unit_relation goodsMultiUnit = new base_goods_unit_relation();
                goodsMultiUnit.v_unit_name = SelectInputModel.UnitName;
                goodsMultiUnit.f_conversionrate = index;
                goodsMultiUnit.f_purchase_price = gi.f_purchase_price == null ? 0 : gi.f_purchase_price.Value;
                SelectInputModel.GoodsMultiUnits.Add(goodsMultiUnit);
                SelectInputModel.RelationObject = goodsMultiUnit;

                // A separate object for the give unit, so changing the give selection or rate does
                // not touch the purchase unit.
                goodsMultiUnit = new base_goods_unit_relation();
                goodsMultiUnit.v_unit_name = SelectInputModel.UnitName;
                goodsMultiUnit.f_conversionrate = index;
                goodsMultiUnit.f_purchase_price = gi.f_purchase_price == null ? 0 : gi.f_purchase_price.Value;
                SelectInputModel.GiveGoodsMultiUnits.Add(goodsMultiUnit);
                SelectInputModel.GiveRelationObject = goodsMultiUnit;
            }
            else
            {
                // With relations, both lists start from the same relation objects and default to
                // the first entry, which makes the purchase and give selections the same object.
                SelectInputModel.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(list);
                SelectInputModel.RelationObject = SelectInputModel.GoodsMultiUnits.FirstOrDefault();

                SelectInputModel.GiveGoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(list); 
                SelectInputModel.GiveRelationObject = SelectInputModel.GiveGoodsMultiUnits.FirstOrDefault();
            }
        }

        
        /// <summary>
        /// 回车添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxDecmalTextBoxEx_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter in a numeric cell asks for a new blank row; AddNewInputRow adds it only when
            // the last row has a name.
            if (e.Key == Key.Return)
            {
                AddNewInputRow();
            }
        }
        /// <summary>
        /// 设置item的下标从1开始
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void datagrideinput_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        /// <summary>
        /// 单位选择修改金额
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // On a unit change the row price becomes that unit's purchase price and the amount is
            // price × InputNum, e.g. a unit priced 24.00 with InputNum 3 gives 72.00. A unit
            // without a price leaves the row unchanged, and footer totals wait for the next
            // recalculation.
            if (SelectInputModel != null && SelectInputModel.RelationObject != null)
            {
                if (SelectInputModel.RelationObject.f_purchase_price.HasValue)
                {
                    SelectInputModel.PurchasePirce = SelectInputModel.RelationObject.f_purchase_price.Value; 
                    SelectInputModel.TotalMoney = SelectInputModel.RelationObject.f_purchase_price.Value * SelectInputModel.InputNum;
                }
            }
        }
        /// <summary>
        /// 回车进入下一个input
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txbName_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter or Tab walks through the row's editors with extra rules for the barcode, name
            // and amount cells; marking the event handled stops the grid from moving on its own.
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                // Row index taken before focus moves; it locates cell elements with DataGridHelper
                // and shows whether the selection changed row.
                int currentI = dataGridInput.SelectedIndex;
                UIElement currentControl = Keyboard.FocusedElement as UIElement;
                int colIndex = 0;
                if (currentControl == null)
                {
                    return;
                }
                e.Handled = true;
                // Focus is moved first and the current column read afterwards, so colIndex is the
                // column that received focus.
                currentControl.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                colIndex = dataGridInput.Columns.IndexOf(dataGridInput.CurrentColumn);
                
                ZenrarenTextBoxEx txb = currentControl as ZenrarenTextBoxEx;
                // Leaving the barcode box puts the grid on the name column (index 2) using the
                // third selected cell, so at least three cells of the row must be selected.
                if (txb != null && txb.Name == "txbBarCode")
                {
                    var cell = dataGridInput.SelectedCells[2];
                    colIndex = 2;
                    dataGridInput.CurrentColumn = cell.Column;
                    // With an empty barcode, focus goes back when the row has no goods yet and
                    // forward past the name when it does, and nothing else runs.
                    if (string.IsNullOrEmpty(txb.InputValue))
                    {
                        if (SelectInputModel.CurrentObject == null || string.IsNullOrEmpty(SelectInputModel.Name))
                        {
                            currentControl.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                        }
                        else
                        {
                            currentControl.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                        return;
                    }
                }

                if (dataGridInput.CurrentCell.Column != null)
                {
                    // In the name column the first match in the drop-down is picked and closed,
                    // then focus jumps to the UnitPrice editor in column 5 with its text selected.
                    // An empty drop-down stops here and focus stays on the name.
                    if (dataGridInput.CurrentCell.Column.DisplayIndex == 2)
                    {
                        object cellElement = VeltaVia.Modules.Common.DataGridHelper.FindElementName(dataGridInput, colIndex, currentI, "cboName");
                        if (cellElement != null)
                        {
                            ZenrarenSearchComboBoxEx txbBarCode = cellElement as ZenrarenSearchComboBoxEx;
                            if (txbBarCode != null)
                            {
                                if (txbBarCode.Items.Count > 0)
                                {
                                    txbBarCode.SelectedIndex = 0;
                                    txbBarCode.IsDropDownOpen = false;
                                }
                                else
                                    return;
                                currentControl.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                                // Column 5 is looked up by position, so reordering the grid
                                // columns changes which editor receives focus.
                                object unitPriceCell = VeltaVia.Modules.Common.DataGridHelper.FindElementName(dataGridInput, 5, currentI, "UnitPrice");
                                if(unitPriceCell!=null)
                                {
                                    ZenrarenDecmalTextBoxEx item = unitPriceCell as ZenrarenDecmalTextBoxEx;
                                    if(item!=null)
                                    {
                                        item.Focus();
                                        item.SelectAll();
                                    }
                                }
                            }
                        }
                    }
                    else if (dataGridInput.CurrentCell.Column.DisplayIndex == dataGridInput.Columns.Count - 1)
                    {
                        // In the last column focus goes to the last element only while the
                        // selection is still on the starting row.
                        if (currentI == dataGridInput.SelectedIndex)
                        {
                            currentControl.MoveFocus(new TraversalRequest(FocusNavigationDirection.Last));
                        }
                    }
                    else
                    {
                        // Other columns: move forward again, then look for a UnitPrice editor in
                        // the column that now has focus.
                        if (currentControl != null)
                        {
                            currentControl.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                        colIndex = dataGridInput.Columns.IndexOf(dataGridInput.CurrentColumn);

                        object obj = VeltaVia.Modules.Common.DataGridHelper.FindElementName(dataGridInput, colIndex, currentI, "UnitPrice");
                        if (obj != null)
                        {
                            ZenrarenDecmalTextBoxEx decimalBox = obj as ZenrarenDecmalTextBoxEx;
                            if (decimalBox != null)
                            {
                                // An editor tagged "p" is the amount box (LostFocus treats "p" as
                                // amount and divides it into a price), and it ends the row: the
                                // next row's name drop-down is opened and focused. Any other tag
                                // just focuses and selects the editor found.
                                if (decimalBox.Tag != null && decimalBox.Tag.ToString().Contains("p"))
                                {
                                    currentI += 1;
                                    object nextNameCell = VeltaVia.Modules.Common.DataGridHelper.FindElementName(dataGridInput, 2, currentI, "cboName");
                                    if (nextNameCell != null)
                                    {
                                        ZenrarenSearchComboBoxEx searchComboBoxEx = nextNameCell as ZenrarenSearchComboBoxEx;
                                        if (searchComboBoxEx != null)
                                        {
                                            // Assumes grid row n is InputGoodsDataSurces[n];
                                            // finding a name cell at currentI means that row
                                            // exists.
                                            this.SelectInputModel = this.InputGoodsDataSurces[currentI];
                                            searchComboBoxEx.IsDropDownOpen = true;
                                            searchComboBoxEx.Focus();
                                        }
                                    }
                                }
                                else
                                {

                                    decimalBox.Focus();
                                    decimalBox.SelectAll();
                                }

                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 获取最新的进货价格
        /// </summary>
        /// <param name="pk">商品PK</param>
        /// <returns>最新进货价格</returns>
        private decimal GetPurchasePrice(int pk)
        {
            // Price of the goods' last purchase item when the IsQuotePrice parameter is "1", else
            // 0. An exception while reading the parameter or item also gives 0, so the row simply
            // starts with no price.
            decimal price = 0.0M;
            try
            {
                mem_basic_parameter para = BaseParamManager.Instance.GetBaseParameterModel("IsQuotePrice");
                if (para != null && para.v_value == "1")
                {
                    inv_purchase_stor_item item = InventoryManager.Instance.GetLastItemModel(pk);
                    if (item != null)
                    {
                        price = item.f_purchas_price.HasValue ? item.f_purchas_price.Value : 0;
                    }
                }
            }
            catch
            {
            }
            return price;
        }
        /// <summary>
        /// 商品选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGoodsSelect_Click(object sender, RoutedEventArgs e)
        {
            int index = 1; //如果没有计量单位换算表 则默认一格
            // Confirmed (1) or void (2) receipts are read-only, so no goods may be added.
            if (this._CurrentPurchaseData != null && this._CurrentPurchaseData.i_state != null && this._CurrentPurchaseData.i_state > 0)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("该订单状态不能修改！");
                return;
            }
            //1.获取已添加的商品 打开商品选择
            List<int> arr = new List<int>();
            // Goods already present in rows are passed to the picker by pk; blank rows have no
            // CurrentObject and are left out.
            foreach (var item in InputGoodsDataSurces)
            {
                if (item.CurrentObject != null)
                {
                    arr.Add(item.CurrentObject.pk);
                }
            }
            // The dialog is modal, so GoodsDic is read only after it closes.
            CommoditySelectWindow window = new CommoditySelectWindow(arr);
            window.ShowDialog();
            // When something was picked, the blank row (goods pk 0) is removed so new rows go
            // before the blank row appended at the end.
            if (window.GoodsDic != null && window.GoodsDic.Count > 0)
            {
                var nullItem = InputGoodsDataSurces.Where(e => e.CurrentObject.pk == 0).FirstOrDefault();
                if (nullItem != null)
                    InputGoodsDataSurces.Remove(nullItem);
            }
            //将新选择的封装到PurchaseInputModel列表里面
            foreach (var item in window.GoodsDic)
            {
                // Entries picked without goods data are skipped.
                if (item.Value == null)
                {
                    continue;
                }
                // Each picked goods becomes a row with a new Guid; on save that Guid becomes the
                // item's v_no, which is how btnDelete_Click later finds the stored item.
                PurchaseInputModel PIM = new PurchaseInputModel();
                PIM.Guid = Guid.NewGuid().ToString();
                PIM.Name = item.Value.v_name;
                PIM.Barcode = item.Value.v_barcode;
                PIM.UnitName = item.Value.v_unit_name;

                List<base_goods_info> dataSource = this.GoodsInfoLists.ToList();
                PIM.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(dataSource);
                // CurrentObject is looked up in GoodsInfoLists by key, so it is set only for goods
                // that manage inventory; the fetched last price is stored on that goods object.
                var gis = PIM.GoodsInfoDataSource.Where(e => e.pk == item.Key).FirstOrDefault();
                if (gis != null)
                {
                    PIM.CurrentObject = gis;
                    gis.f_purchase_price = GetPurchasePrice(gis.pk);
                    PIM.PurchasePirce = gis.f_purchase_price.HasValue ? item.Value.f_purchase_price.Value : 0;
                }
                //查询计量单位
                List<base_goods_unit_relation> list = GoodsManagement.Instance.GetGoodsUnitRelationModelList(item.Key);
                // Same fallback as choosing goods in the drop-down: one rate-1 unit for purchase
                // and one for give, priced from the picked goods.
                if (list == null || list.Count == 0)
                {
                    PIM.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                    PIM.GoodsMultiUnits.Clear();
                    base_goods_unit_relation goodsMultiUnit = new base_goods_unit_relation();
                    goodsMultiUnit.v_unit_name = item.Value.v_unit_name;
                    goodsMultiUnit.f_conversionrate = index;
                    goodsMultiUnit.f_purchase_price = item.Value.f_purchase_price == null ? 0 : item.Value.f_purchase_price.Value;
                    PIM.GoodsMultiUnits.Add(goodsMultiUnit);
                    PIM.RelationObject = goodsMultiUnit;

                    goodsMultiUnit = new base_goods_unit_relation();
                    goodsMultiUnit.v_unit_name = item.Value.v_unit_name;
                    goodsMultiUnit.f_conversionrate = index;
                    goodsMultiUnit.f_purchase_price = item.Value.f_purchase_price == null ? 0 : item.Value.f_purchase_price.Value;
                    PIM.GiveGoodsMultiUnits.Add(goodsMultiUnit);
                    PIM.GiveRelationObject = goodsMultiUnit;

                }
                else
                {
                    // With relations the first entry becomes the default for both purchase and
                    // give.
                    PIM.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(list);
                    PIM.RelationObject = PIM.GoodsMultiUnits.FirstOrDefault();

                    PIM.GiveGoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(list);
                    PIM.GiveRelationObject = PIM.GiveGoodsMultiUnits.FirstOrDefault();
                }

                InputGoodsDataSurces.Add(PIM);
            }
            // Appends the trailing blank row after the picked goods.
            AddNewInputRow();
        }
        /// <summary>
        /// 保存入库单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The warehouse entry named "请选择" counts as no selection.
            if (this.SelectWarehouseItem == null || this.SelectWarehouseItem.v_name =="请选择")
            {
                MessageBoxHelper.Instance.ShowWarningMessage("请选择仓库信息！");
                return;
            }
            if (this._CurrentPurchaseData != null && this._CurrentPurchaseData.i_state != null && this._CurrentPurchaseData.i_state > 0)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("该订单状态不能修改！");
                return;
            }
            bool isLast = false;
            // True means no row has goods, only blank rows.
            isLast = ValidateSubmitBalance();
            if (isLast)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("请添加商品数据！");
                return;
            }

            // Save(false) stores the receipt and then asks whether to confirm it; the log uses the
            // number Save has put into txbPurNo.
            Save(false);
            string content = string.Format("「{0}」{1} 点击保存入库单「{2}」", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this.txbPurNo.Text);
            SystemLogger.InsertLoggerToSystem("操作员操作记录", content);
        }
        /// <summary>
        /// 删除行代码
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (this._CurrentPurchaseData != null && this._CurrentPurchaseData.i_state != null && this._CurrentPurchaseData.i_state > 0)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("该订单状态不能修改！");
                return;
            }
            if (SelectInputModel == null)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("请选择要删除的单据！");
                return;
            }
            // Blank rows carry no goods and cannot be deleted.
            if (SelectInputModel.CurrentObject == null || SelectInputModel.CurrentObject.pk == 0)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("数据为空不能删除！");
                return;
            }

            bool isOk = MessageBoxHelper.Instance.ShowOKCanelMessage("是否确认删除数据？");
            if (!isOk)
                return;
            // The row Guid is matched against stored item v_no. A row never saved finds no item
            // and is only removed from the grid; a stored one is deleted from storage first.
            inv_purchase_stor_item mode = InventoryManager.Instance.GetPurchaseStorItemModel(SelectInputModel.Guid);
            if (mode != null)
            {
                isOk = InventoryManager.Instance.DeletePurchaseStorItem(mode.pk);
                string content = string.Format("「{0}」{1} 操作删除了单号为：{2} 的商品记录 ", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, _CurrentPurchaseData.v_no);
                SystemLogger.InsertLoggerToSystem("操作员操作记录", content);
            }
            InputGoodsDataSurces.Remove(SelectInputModel);

            // Items.Refresh redraws the rows so the 1-based row headers are renumbered after the
            // removal.
            dataGridInput.Items.Refresh();
        }
        /// <summary>
        /// 刷新商品列表 用户重新修改数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            dataGridInput.Items.Refresh();
        }
        #endregion

        /// <summary>
        /// 采购 导出Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEaport_Click(object sender, RoutedEventArgs e)
        {
            bool isLast = false;
            isLast = ValidateSubmitBalance();
            if (isLast)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("请添加商品数据！");
                return;
            }
            // Exports tzxDataGrid, the grid that UpdatePurchaseRecordState refreshes while the
            // list tab is shown, after checking that the entry rows hold goods.
            ExportDataHelper.ExportDataGridSaveAs(true, tzxDataGrid);
        }
        #region 业务流程
        /// <summary>
        /// 修改单价和金额
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxDecmalTextBoxEx_LostFocus(object sender, RoutedEventArgs e)
        {
            if (SelectInputModel == null) return;
            ZenrarenDecmalTextBoxEx textBox = sender as ZenrarenDecmalTextBoxEx;
            if (textBox != null && textBox.Tag != null)
            {
                string str = textBox.Tag.ToString();
                // The Tag names which value the box edits. "m": the box holds a quantity, amount =
                // value × price (4 × 2.50 = 10.00). "Num": the box holds a price, amount = value ×
                // InputNum. "p": the box holds the amount, price = amount ÷ InputNum (12.00 ÷ 4 =
                // 3.00).
                switch (str)
                {
                    case "m":
                        SelectInputModel.TotalMoney = textBox.InputValue * SelectInputModel.PurchasePirce;
                        break;
                    case "Num":
                        SelectInputModel.TotalMoney = textBox.InputValue * SelectInputModel.InputNum;
                        break;
                    case "p":
                        // With InputNum 0 the price is left unchanged instead of dividing by zero.
                        if (SelectInputModel.InputNum != 0)
                        {
                            SelectInputModel.PurchasePirce = SelectInputModel.TotalMoney / SelectInputModel.InputNum;
                        }
                        break;
                }
                //当出现总价 为0的情况下 保证总价和单价数据一致
                if (SelectInputModel.TotalMoney == 0)
                {
                    // This uses the edited box's value times the price whatever the tag was.
                    SelectInputModel.TotalMoney = textBox.InputValue * SelectInputModel.PurchasePirce;
                }
            }
            //计算总价
            CheckTotalNumAndMomoey();
        }
        /// <summary>
        /// 文本行数据修改或者操作后 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AmountOrCount_TextChanged(object sender, RoutedEventArgs e)
        {
            //计算总价
            CheckTotalNumAndMomoey();
        }
        /// <summary>
        /// 新增入库单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Starts a new receipt. Rows with goods trigger a save or a confirmation first, and
            // the form is then reset in both cases.
            List<PurchaseInputModel> addedGoodsList = this.InputGoodsDataSurces.ToList();
            // The blank row (goods pk 0) is dropped from this copy so only real goods count toward
            // the check below.
            var gis = addedGoodsList.Where(es => es.CurrentObject.pk == 0).FirstOrDefault();
            //移除空数据
            if (gis != null)
                addedGoodsList.Remove(gis);
            if (addedGoodsList != null && addedGoodsList.Count > 0)
            {
                // Never saved: ask, then Save(false), which stores the receipt and asks again
                // whether to confirm it.
                if (this._CurrentPurchaseData == null)
                {
                    bool IsOk = MessageBoxHelper.Instance.ShowOKCanelMessage("确定要保存该订单？");
                    if (IsOk)
                    {
                        //添加保存方法
                        Save(false);
                        SystemLogger.InsertLoggerToSystem("操作员操作记录", PublicVariables.CurrentUser.v_name + " 操作保存了入库单");
                    }
                }
                else
                {
                    //修改状态
                    if (this._CurrentPurchaseData.i_state == 0)
                    {
                        // Saved but unconfirmed: confirming books stock through RecordRecord using
                        // the stored items, not the current grid values. Confirmed or void
                        // receipts are simply left.
                        bool IsOk = MessageBoxHelper.Instance.ShowOKCanelMessage("确定要保存该订单？");
                        if (IsOk)
                        {
                            UpdatePurchaseRecordState(this._CurrentPurchaseData, 1);
                        }
                    }
                }
            }
            // Reset to an empty, editable form for a new receipt.
            this.IsEditMode = true;
            // Sets the field, so no change notification is raised for the selection.
            this._SelectInputModel = null;
            this.InputGoodsDataSurces.Clear();
            // _CurrentPurchaseData is still the previous receipt here; if it was confirmed or
            // void, AddNewInputRow adds nothing. The call after it is cleared adds the blank row,
            // and if one was already added that call sees an unnamed last row and adds none.
            AddNewInputRow();

            TotalGiveCount = 0;
            TotalInputMoney = 0;
            TotalInputNum = 0;

            this.lbOrderStatus.Content = "未确认";
            this.lbOrderStatus.Foreground = Brushes.Black;
            this.txbPurNo.Text = "";
            this.txbAuditName.Text = "";
            this.dateAudit.SelectedDate = null;
            this._CurrentPurchaseData = null;
            AddNewInputRow();
            
        }
        #endregion

        #region 页面操作
        /// <summary>
        /// 确认单据操作 然后将数据记录到物品入库记录信息表里面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPreviewAudit_Click(object sender, RoutedEventArgs e)
        {
            // These actions use the list-tab selection, not the receipt open in the entry tab.
            if(this.SelectPurchaseStorModel==null)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("请选择要操作的数据！");
                return;
            }
            // Only unconfirmed (0) receipts can be confirmed; void receipts cannot be revived this
            // way.
            if (this.SelectPurchaseStorModel.i_state > 0)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("该订单状态不允许操作！");
                return;
            }
            bool IsOk = MessageBoxHelper.Instance.ShowOKCanelMessage("是否确认了该订单已到货？");
            if (IsOk)
            {
                // Confirms and books stock; with tab 1 selected UpdatePurchaseRecordState
                // refreshes the list grid instead of the entry status label.
                UpdatePurchaseRecordState(this.SelectPurchaseStorModel, 1);
                string content = string.Format("「{0}」{1} 操作了确认单据,单号为「{2}」 ", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this.SelectPurchaseStorModel.v_no);
                SystemLogger.InsertLoggerToSystem("操作员操作记录", content);

            }
        }

        /// <summary>
        /// 作废订单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRepeal_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectPurchaseStorModel == null)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("请选择要操作的数据！");
                return;
            }
            // Only unconfirmed receipts can be voided.
            if (this.SelectPurchaseStorModel.i_state > 0)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("该订单状态不允许操作！");
                return;
            }
            bool IsOk = MessageBoxHelper.Instance.ShowOKCanelMessage("是否作废该订单？");
            if (IsOk)
            {
                // Stamps the current user as auditor and sets state 2.
                UpdatePurchaseRecordState(this.SelectPurchaseStorModel, 2);
                string content = string.Format("「{0}」{1} 操作了作废单据,单号为「{2}」 ", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this.SelectPurchaseStorModel.v_no);
                SystemLogger.InsertLoggerToSystem("操作员操作记录", content);
            }
        }

        /// <summary>
        /// 撤销订单 恢复为未确认状态并回退库存和流水账
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReAuditOrder_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectPurchaseStorModel == null)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("请选择要操作的数据！");
                return;
            }
            // Reverting resets the receipt to unconfirmed; stock is reversed only for a confirmed
            // one, since void booked none.
            if (this.SelectPurchaseStorModel.i_state == 0)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("该订单未确认，无需撤销！");
                return;
            }
            bool IsOk = MessageBoxHelper.Instance.ShowOKCanelMessage("是否撤销该订单操作？");
            if (IsOk)
            {
                // The button is shown only when the IsAllowRevokeAudit parameter is "1" (see
                // loadDataPreview). Moving a void receipt back to 0 books nothing.
                UpdatePurchaseRecordState(this.SelectPurchaseStorModel, 0);
                string content = string.Format("「{0}」{1} 操作了撤销已审核订单,采购单号为「{2}」 ", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this.SelectPurchaseStorModel.v_no);
                SystemLogger.InsertLoggerToSystem("操作员操作记录", content);
            }

        }
        /// <summary>
        /// 订单删除 加载列表界面并开启线程 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeleteOrder_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectPurchaseStorModel == null)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("请选择要删除的数据！");
                return;
            }
            // Confirmed or void receipts cannot be deleted.
            if (this.SelectPurchaseStorModel.i_state > 0)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("该订单状态不允许删除！");
                return;
            }
            bool IsOk = MessageBoxHelper.Instance.ShowOKCanelMessage("是否删除该订单？");
            if (!IsOk)
                return;
            // Number and pk are copied before deleting, for the log and for the comparison with
            // the open receipt.
            string purno = this.SelectPurchaseStorModel.v_no;
            int purpk = this.SelectPurchaseStorModel.pk;
            IsOk = InventoryManager.Instance.DeletePurchaseStor(this.SelectPurchaseStorModel.pk);
            if (IsOk)
            {
                // If the deleted receipt is open in the entry tab, the form is detached from it so
                // the next save inserts a new receipt instead of updating a deleted one.
                if (this._CurrentPurchaseData != null && this._CurrentPurchaseData.pk == purpk)
                {
                    this._CurrentPurchaseData = null;
                }
                MessageBoxHelper.Instance.ShowWarningMessage("删除数据成功！");
                //记录日志
                string content = string.Format("「{0}」{1} 操作删除了采购单号为「{2}」 ", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, purno);
                SystemLogger.InsertLoggerToSystem("操作员操作记录", content);

                // The filter range is reset to the last seven days before reloading.
                dateStart.SelectedDate = DateTime.Now.AddDays(-7);
                dateEnd.SelectedDate = DateTime.Now;
                // loadDataPreview runs on a worker task, but its body is posted to the UI
                // dispatcher, so the controls are still touched on the UI thread.
                System.Threading.Tasks.Task.Factory.StartNew(delegate ()
                {
                    loadDataPreview();
                });
            }
        }
        #endregion
        #region 新增或者修改判断
        /// <summary>
        /// 返回数据单类型
        /// </summary>
        /// <returns></returns>
        private int CheckPurType()
        {
            // Maps purchase to 0, return to 1, use to 2 and damaged to 3; these numbers go into
            // i_document_type and select the list. A type not listed gives 0.
            int type = 0;
            switch (this._CurrentPurchaseType)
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
            }
            return type;

        }
        #endregion
        #region 页面方法
        /// <summary>
        /// 加载数据
        /// </summary>
        private void AddPurchaseRecord()
        {
            // Fills the entry tab for a new receipt or for _CurrentPurchaseData: reference data,
            // rows, status label, edit mode and totals.
            this.IsEditMode = true;
            this.dateOrder.SelectedDate = DateTime.Now; //配置保存订单时间问题
            this.txbOperater.Text = PublicVariables.CurrentUser.v_name;
            //商品列表数据
            List<base_goods_info> lists = GoodsManagement.Instance.GetGoodsModelList();
            // Only goods with i_manage_inv == 1 are offered; rows for other goods get no
            // CurrentObject.
            lists = lists.Where(e => e.i_manage_inv == 1).ToList();
            GoodsInfoLists = new ObservableCollection<base_goods_info>(lists);
            //供应商
            List<inv_supplier_info> its = GoodsManagement.Instance.GetSupplierInfoList();
            SupplierDatas = new ObservableCollection<inv_supplier_info>(its);
            //仓库
            var wos = InventoryManager.Instance.GetWarehouseModelList().Where(e => e.v_parent_no != "0").ToList();
            WarehouseDatas = new ObservableCollection<inv_warehouse_info>(wos);
            // Defaults, loaded rows and status are set only when at least one supplier exists;
            // with none, only the lists and totals are refreshed.
            if (SupplierDatas != null && SupplierDatas.Count > 0)
            {
                if(this._CurrentPurchaseData==null)
                {
                    //未打开旧的数据
                    this.SelectSupplierItem = SupplierDatas.FirstOrDefault();
                    // New receipt: the first supplier and warehouse are selected and a blank row
                    // is added.
                    this.SelectWarehouseItem = WarehouseDatas.FirstOrDefault();
                    AddNewInputRow();
                    this.lbOrderStatus.Content = "未确认";

                }
                else
                {
                    //打开订单数据方法
                    this.SelectSupplierItem = SupplierDatas.Where(e => e.pk == this._CurrentPurchaseData.i_supplier_pk).FirstOrDefault();
                    // Stored supplier and warehouse are selected by pk; one that is no longer
                    // listed leaves the selection null.
                    this.SelectWarehouseItem = WarehouseDatas.Where(e => e.pk == this._CurrentPurchaseData.i_warehouse_pk).FirstOrDefault();
                    this.txbPurNo.Text = this._CurrentPurchaseData.v_no;
                    this.dateOrder.SelectedDate = this._CurrentPurchaseData.t_make;
                    this.txbRemark.Text = this._CurrentPurchaseData.v_remark;
                    // Confirmed or void receipts get their rows without a blank row; unconfirmed
                    // ones get a trailing blank row for more goods.
                    if(this._CurrentPurchaseData.i_state>0)
                    {
                        this.txbAuditName.Text = this._CurrentPurchaseData.v_auditor;
                        this.dateAudit.SelectedDate = this._CurrentPurchaseData.t_audit;
                        LoadInputRecord(); //加载库存记录
                    }
                    else
                    { 
                        LoadInputRecord(); //加载库存记录
                        AddNewInputRow();
                    }


                    // Status label: unconfirmed red, confirmed green and read-only, void red and
                    // read-only.
                    if(this._CurrentPurchaseData.i_state==0)
                    {
                        this.lbOrderStatus.Content = "未确认";
                        this.lbOrderStatus.Foreground = Brushes.Red;
                    }
                    else if(this._CurrentPurchaseData.i_state==1)
                    {
                        this.lbOrderStatus.Content = "已确认";
                        this.txbAuditName.Text = PublicVariables.CurrentUser.v_name;
                        this.dateAudit.SelectedDate = DateTime.Now;
                        this.lbOrderStatus.Foreground = Brushes.Green;
                        this.IsEditMode = false;
                    }
                    else if (this._CurrentPurchaseData.i_state == 2)
                    {
                        this.lbOrderStatus.Content = "已作废";
                        this.txbAuditName.Text = PublicVariables.CurrentUser.v_name;
                        this.dateAudit.SelectedDate = DateTime.Now;
                        this.lbOrderStatus.Foreground = Brushes.Red;
                        this.IsEditMode = false;
                    }
                    
                }
                
            }
            // Footer totals are rebuilt from the rows just loaded.
            CheckTotalNumAndMomoey();
        }

        /// <summary>
        ///加载库存记录
        /// </summary>
        private void LoadInputRecord()
        {
            // Rate for the fallback unit when the goods has no unit relations.
            int index = 1; //如果没有计量单位换算表 则默认一格
            LogHelper.WriteInfoLog(typeof(PurchaseMain), "加载入库数据");
            try
            {
                if (this._CurrentPurchaseData == null)
                    return;
                List<inv_purchase_stor_item> item = null;
                int pk = this._CurrentPurchaseData.pk;
                // Each stored item becomes a row whose Guid is the item's v_no, so later saves and
                // deletes refer to the same item.
                item = InventoryManager.Instance.GetPurchaseStorItemModelList(pk);
                foreach (var items in item)
                {
                    PurchaseInputModel model = new PurchaseInputModel();
                    model.Guid = items.v_no;
                    // The nullable fields are read with .Value; a null one throws, the catch below
                    // logs it, and rows built before that item stay in the grid.
                    model.GiveMoney = items.f_give_money.Value;
                    model.GiveNum = items.f_give_num.Value;
                    
                    
                    model.InputNum = items.f_purchas_num.Value;
                    model.PurchasePirce = items.f_purchas_price.Value;
                    model.TotalMoney = items.f_storage_money.Value;
                    model.Name = items.v_goods_info;
                    List<base_goods_info> dataSource = this.GoodsInfoLists.ToList();
                    model.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(dataSource);
                    // The goods is looked up by pk among goods that manage inventory; the stored
                    // item's Pk is copied only when it is found.
                    var gis = model.GoodsInfoDataSource.Where(e => e.pk == items.i_goods_pk).FirstOrDefault();
                    if (gis != null)
                    {
                        model.UnitName = gis.v_unit_name;
                        model.Barcode = gis.v_barcode;
                        model.Pk = items.pk;
                        model.RetailPrice = gis.f_retail_price.Value;
                        model.CurrentObject = gis;
                    }
                    //查询计量单位
                    List<base_goods_unit_relation> list = GoodsManagement.Instance.GetGoodsUnitRelationModelList(items.i_goods_pk.Value);
                    // Fallback units take their name from the stored input unit rather than from
                    // the goods.
                    if (list == null || list.Count == 0)
                    {
                        model.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                        model.GoodsMultiUnits.Clear();

                        model.GiveGoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>();
                        model.GiveGoodsMultiUnits.Clear();
                        base_goods_unit_relation goodsMultiUnit = new base_goods_unit_relation();
                        goodsMultiUnit.v_unit_name = items.v_input_unit;
                        goodsMultiUnit.f_conversionrate = index;
                        goodsMultiUnit.f_purchase_price = gis.f_purchase_price == null ? 0 : gis.f_purchase_price.Value;
                        model.GoodsMultiUnits.Add(goodsMultiUnit);
                        model.RelationObject = goodsMultiUnit;

                        goodsMultiUnit = new base_goods_unit_relation();
                        goodsMultiUnit.v_unit_name = items.v_input_unit;
                        goodsMultiUnit.f_conversionrate = index;
                        goodsMultiUnit.f_purchase_price = gis.f_purchase_price == null ? 0 : gis.f_purchase_price.Value;
                        model.GiveGoodsMultiUnits.Add(goodsMultiUnit);
                        model.GiveRelationObject = goodsMultiUnit;
                    }
                    else
                    {
                        model.GoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(list);
                        model.RelationObject = model.GoodsMultiUnits.FirstOrDefault();

                        model.GiveGoodsMultiUnits = new ObservableCollection<base_goods_unit_relation>(list);
                        model.GiveRelationObject = model.GiveGoodsMultiUnits.FirstOrDefault();
                    }
                    // The stored conversion rate overrides the default unit's rate. With unit
                    // relations RelationObject and GiveRelationObject are the same object, so the
                    // give rate changes too.
                    model.RelationObject.f_conversionrate = items.f_base_onversion;
                    // The stock figure saved with the item is put back on the goods object, so a
                    // later save writes it as f_storage_over again.
                    model.CurrentObject.f_inventory_num = items.f_storage_over;
                    this.InputGoodsDataSurces.Add(model);
                }
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one, else the outer message.
                string message = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(PurchaseMain), "加载入库数据异常：" + message, ex);
            }
            LogHelper.WriteInfoLog(typeof(PurchaseMain), "加载入库数据完毕");
        }

        /// <summary>
        /// 未确认的订单在末尾追加一个空的商品行
        /// </summary>
        private void AddNewInputRow()
        {
            // Confirmed or void receipts get no blank row.
            if (this._CurrentPurchaseData != null && this._CurrentPurchaseData.i_state > 0)
                return;
            PurchaseInputModel last = this.InputGoodsDataSurces.LastOrDefault();
            // A row is added when the list is empty or the last row has a name, so repeated calls
            // still leave one trailing blank row.
            if (last == null)
            {
                PurchaseInputModel model = new PurchaseInputModel();
                model.Guid = Guid.NewGuid().ToString();
                // Each row gets its own copy of the goods list, so SearchString can filter one
                // row's drop-down without affecting the others.
                List<base_goods_info> dataSource = this.GoodsInfoLists.ToList();
                model.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(dataSource);
                this.InputGoodsDataSurces.Add(model);
            }
            else if (!string.IsNullOrEmpty(last.Name))
            {
                PurchaseInputModel model = new PurchaseInputModel();
                model.Guid = Guid.NewGuid().ToString();
                List<base_goods_info> dataSource = this.GoodsInfoLists.ToList();
                model.GoodsInfoDataSource = new ObservableCollection<base_goods_info>(dataSource);
                this.InputGoodsDataSurces.Add(model);
            }
            // Scrolls the grid so the last row, usually the blank row, is visible.
            dataGridInput.ScrollIntoView(this.InputGoodsDataSurces.LastOrDefault());
        }
        #endregion
        #region  保存  修改类
        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="isHiden">隐藏时 不需要确认直接确认订单</param>
        /// <returns></returns>
        private void Save(bool isHiden = false)
        {
            // Saving is refused for confirmed or void receipts.
            if (this._CurrentPurchaseData != null && this._CurrentPurchaseData.i_state > 0)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("该订单状态不能保存！");
                return;
            }
            // An empty row list is refused before building the copy below.
            if (this.InputGoodsDataSurces == null || this.InputGoodsDataSurces.Count == 0)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("请添加商品数据！");
                return;
            }
            //获取商品数据判断是否
            List<PurchaseInputModel> addedGoodsList = this.InputGoodsDataSurces.ToList();

            // Only the first row with goods pk 0 is removed; with none, List.Remove(null) finds
            // nothing and changes nothing.
            var gis = addedGoodsList.Where(es => es.CurrentObject.pk == 0).FirstOrDefault();
            //移除空数据
            addedGoodsList.Remove(gis);
            //为空进行判断
            if (addedGoodsList.Count == 0)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("请添加商品数据！");
                return;
            }
            // order counts rows up to the first with InputNum 0, giving its 1-based position; rows
            // with quantities 5, 0, 3 report row 2.
            int order = 0;
            bool isOrderAdd = false;
            foreach (var item in addedGoodsList)
            {
                order++;
                if (item.InputNum == 0)
                {
                    isOrderAdd = true;
                    break;
                }
            }
            if (isOrderAdd)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("第" + order.ToString() + "个商品入库数量不能为0！");
                return;
            }

            // Builds the header and one item per remaining row; GetPurchaseStorRecord resets the
            // header state to 0.
            inv_purchase_stor mode = GetPurchaseStorRecord();
            List<inv_purchase_stor_item> items = AddPurchaseStorItemRecords(addedGoodsList);
            bool IsSuccess = false;
            bool IsOk = false;
            // New receipt: AddPurchaseStor returns the stored header, which becomes the open
            // receipt and shows its number. A null result leaves IsSuccess false and stops here
            // without a message.
            if (this._CurrentPurchaseData == null)
            {
                this._CurrentPurchaseData = InventoryManager.Instance.AddPurchaseStor(mode, items);

                if (this._CurrentPurchaseData != null)
                {
                    this.IsEditMode = true;
                    this.txbPurNo.Text = this._CurrentPurchaseData.v_no;
                    IsSuccess = true;
                    this.lbOrderStatus.Content = "未确认";
                    this.lbOrderStatus.Foreground = Brushes.Red;
                }
            }
            else
            {
                // Existing receipt: mode is the same object as _CurrentPurchaseData, so the header
                // and its items are updated in place.
                IsSuccess = InventoryManager.Instance.UpdataPurchaseStor(mode, items);
                this._CurrentPurchaseData = mode;
            }
            if (IsSuccess)
            {
                // Save(true) from btnReAudit_Click confirms without asking; Save(false) asks and
                // logs the save.
                if (!isHiden)
                {
                    //订单确认
                    IsOk = MessageBoxHelper.Instance.ShowOKCanelMessage("确定要确认订单吗？");
                    string content = string.Format("「{0}」{1} 操作保存了入库单号为「{2}」", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this._CurrentPurchaseData.v_no);
                    SystemLogger.InsertLoggerToSystem("操作员操作记录", content);
                }
                else
                {
                    IsOk = true;
                }

                if (IsOk)
                {
                    // Confirming books stock from the stored items and removes the blank row,
                    // because confirmed receipts take no new rows.
                    UpdatePurchaseRecordState(this._CurrentPurchaseData, 1);
                    var gi = this.InputGoodsDataSurces.Where(es => es.CurrentObject.pk == 0).FirstOrDefault();
                    //移除空数据
                    if (gi != null)
                        this.InputGoodsDataSurces.Remove(gi);
                }
            }
        }

        /// <summary>
        /// 验证是否没有可提交的商品数据
        /// </summary>
        /// <returns>没有商品数据时返回true</returns>
        private bool ValidateSubmitBalance()
        {
            // True when no row has goods: either the single row is blank or every row has goods pk
            // 0.
            bool isEmpty = false;
            // Shortcut for the usual empty form, which holds just the blank row.
            if (this.InputGoodsDataSurces != null && this.InputGoodsDataSurces.Count == 1)
            {
                if (this.InputGoodsDataSurces.FirstOrDefault().CurrentObject.pk == 0)
                {
                    isEmpty = true;
                    return isEmpty;
                }
            }
            // General case: drop every blank row and see if anything remains.
            List<PurchaseInputModel> addedGoodsList = this.InputGoodsDataSurces.ToList();
            var emptyItems = addedGoodsList.Where(es => es.CurrentObject.pk == 0).ToList();
            //移除空数据
            foreach (var item in emptyItems)
            {
                addedGoodsList.Remove(item);
            }
            if (addedGoodsList.Count == 0)
            {
                isEmpty = true;
            }
            return isEmpty;
        }

        /// <summary>
        /// 验证商品数据是否可以保存
        /// </summary>
        /// <returns></returns>
        private bool ValidateInputRows()
        {
            // The same row checks as Save, run before Save(true) so a bad row stops the flow
            // before anything is stored; returns false after showing the warning.
            List<PurchaseInputModel> addedGoodsList = this.InputGoodsDataSurces.ToList();
            var gis = addedGoodsList.Where(es => es.CurrentObject.pk == 0).FirstOrDefault();
            //移除空数据
            addedGoodsList.Remove(gis);
            if (addedGoodsList.Count == 0)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("请添加商品数据！");
                return false;
            }
            int order = 0;
            bool isOrderAdd = false;
            foreach (var item in addedGoodsList)
            {
                order++;
                if (item.InputNum == 0)
                {
                    isOrderAdd = true;
                    break;
                }
            }
            if (isOrderAdd)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("第" + order.ToString() + "个商品入库数量不能为0！");
                return false;
            }
            return true;
        }

        /// <summary>
        /// purachseStor对象
        /// </summary>
        private inv_purchase_stor GetPurchaseStorRecord()
        {
            // New receipt: a fresh header with a generated number, settlement 0 and the order date
            // (today if none is picked). Existing receipt: the open header itself is changed, so
            // Save's update writes this object.
            inv_purchase_stor mode = null;
            if (this._CurrentPurchaseData == null)
            {
                mode = new inv_purchase_stor();
                mode.v_no = GetPurNo();
                mode.i_settleaccounts = 0;
                mode.t_make = this.dateOrder.SelectedDate.HasValue ? this.dateOrder.SelectedDate.Value : DateTime.Now;
            }
            else
            {
                mode = this._CurrentPurchaseData;
                mode.t_make = this.dateOrder.SelectedDate.HasValue ? this.dateOrder.SelectedDate.Value : DateTime.Now;
            }
            mode.i_operator_pk = PublicVariables.CurrentUser.pk;
            // State is set back to 0 on each save; confirming is a separate step in
            // UpdatePurchaseRecordState.
            mode.i_state = 0;
            // Supplier and warehouse must be selected; their pk and name are copied onto the
            // header.
            mode.i_supplier_pk = this.SelectSupplierItem.pk;
            mode.v_operator = PublicVariables.CurrentUser.v_name;
            mode.v_supplier = this.SelectSupplierItem.v_name;
            mode.i_warehouse_pk = this.SelectWarehouseItem.pk;
            mode.v_warehouse = this.SelectWarehouseItem.v_name;
            mode.v_remark = this.txbRemark.InputValue;
            // Document type follows the window type, the same value written into each item.
            mode.i_document_type = CheckPurType();
            return mode;
        }
        /// <summary>
        /// 生成入库单号
        /// </summary>
        /// <returns></returns>
        private string GetPurNo()
        {
            string newNo = "";
            //从数据入库的那条数据开始 
            inv_purchase_stor model = InventoryManager.Instance.GetPurchaseStorMaxModel(this._CurrentPurchaseType);
            if (model == null)
            {
                // First number of a type: "IN", the day as yyyyMMdd, then 000000.
                newNo = "IN" + DateTime.Now.ToString("yyyyMMdd") + "000000";
            }
            else
            {
                // Replace strips every "IN" in the number; a rest that is not numeric parses as 0,
                // giving "IN1".
                string str = model.v_no.Replace("IN", "");
                decimal m = 0;
                decimal.TryParse(str, out m);
                m += 1;
                // The number is built from the decimal, so leading zeros are lost: "IN000123"
                // becomes 123, then "IN124".
                newNo = "IN" + m.ToString();
            }
            return newNo;
        }
        /// <summary>
        /// 获取商品数据列表
        /// </summary>
        /// <returns></returns>
        private List<inv_purchase_stor_item> AddPurchaseStorItemRecords(List<PurchaseInputModel> addedGoodsList)
        {
            List<inv_purchase_stor_item> items = new List<inv_purchase_stor_item>();
            foreach (var item in addedGoodsList)
            {
                inv_purchase_stor_item mode = new inv_purchase_stor_item();
                // Pk is set only on rows loaded by LoadInputRecord; the Guid stays the item's
                // identifying number.
                mode.pk = item.Pk;
                mode.v_no = item.Guid;
                mode.f_base_onversion = item.RelationObject.f_conversionrate;
                mode.f_give_money = item.GiveMoney;
                mode.f_give_num = item.GiveNum;
                mode.i_give_unit = item.GiveRelationObject.pk;
                mode.v_give_unit = item.GiveRelationObject.v_unit_name;
                mode.f_give_onversion = item.GiveRelationObject.f_conversionrate;
                // Give quantity in base units = GiveNum × give rate, e.g. 2 cartons at rate 12
                // gives 24.
                mode.f_give_conv_num = item.GiveNum * item.GiveRelationObject.f_conversionrate;

                mode.f_purchas_num = item.InputNum;
                // Purchase quantity in base units, computed the same way from the purchase rate;
                // RecordRecord books these converted figures.
                mode.f_input_conv_num = item.InputNum * mode.f_base_onversion;

                mode.f_purchas_price = item.PurchasePirce;
                mode.f_storage_money = item.TotalMoney;
                // Records the goods' stock figure as it is on the goods object at save time.
                mode.f_storage_over = item.CurrentObject.f_inventory_num;
                mode.i_input_unit = item.RelationObject.pk;
                mode.v_input_unit = item.RelationObject.v_unit_name;
                mode.i_operator_pk = PublicVariables.CurrentUser.pk;
                mode.t_create_time = DateTime.Now;
                mode.v_goods_info = item.Name;
                mode.v_goods_no = item.CurrentObject.v_no;
                mode.v_operator = PublicVariables.CurrentUser.v_name;
                mode.i_goods_pk = item.CurrentObject.pk;
                mode.v_remark = "";
                mode.i_document_type = CheckPurType();
                items.Add(mode);
            }
            return items;
        }
        /// <summary>
        /// 计算数量
        /// </summary>
        private void CheckTotalNumAndMomoey()
        {
            // Sums GiveNum, TotalMoney and InputNum over every row, blank rows included; rows (3,
            // 30.00) and (2, 15.00) give a count of 5 and an amount of 45.00.
            this.TotalGiveCount = 0;
            this.TotalInputMoney = 0;
            this.TotalInputNum = 0;
            foreach (var item in InputGoodsDataSurces)
            {
                this.TotalGiveCount += item.GiveNum;
                this.TotalInputMoney += item.TotalMoney;
                this.TotalInputNum += item.InputNum;
            }
        }
        /// <summary>
        /// 修改订单状态并且记录
        /// 0 未确认 1已确认  2已作废
        /// </summary>
        /// <param name="mode"></param>
        private bool UpdatePurchaseRecordState(inv_purchase_stor mode, int state = 1)
        {
            if (mode == null)
                return false;
            bool isBool = false;
            // Kept because mode is changed below and the stock step needs the old state.
            var previousState = mode.i_state;
            mode.i_state = state;
            // Auditor and audit time are stamped for each change of state, including void and
            // revert.
            mode.i_auditor = PublicVariables.CurrentUser.pk;
            mode.v_auditor = PublicVariables.CurrentUser.v_name;
            mode.t_audit = DateTime.Now;
            // Only the header object is passed; the items are read back later by RecordRecord.
            isBool = InventoryManager.Instance.UpdataPurchaseStor(mode);
            // On failure nothing on screen or in stock changes, though mode already holds the new
            // state in memory.
            if (isBool)
            {
                this.txbAuditName.Text = PublicVariables.CurrentUser.v_name;
                this.dateAudit.SelectedDate = DateTime.Now;
                // On the entry tab the status label and edit mode follow the new state; on the
                // list tab the grid is refreshed to show it.
                if (tabPurchase.SelectedIndex == 0)
                {
                    switch (state)
                    {
                        case 1:
                            //	未确认 =0   已确认 =1   已作废 = 2
                            this.lbOrderStatus.Content = "已确认";
                            this.lbOrderStatus.Foreground = Brushes.Green;
                            MessageBoxHelper.Instance.ShowWarningMessage("订单已确认！");
                            this.IsEditMode = false;
                            break;
                        case 2:
                            this.lbOrderStatus.Content = "已作废";
                            this.lbOrderStatus.Foreground = Brushes.Red;
                            MessageBoxHelper.Instance.ShowWarningMessage("订单已作废！");
                            this.IsEditMode = false;
                            break;
                        case 0:
                            this.lbOrderStatus.Content = "未确认";
                            this.lbOrderStatus.Foreground = Brushes.Red;
                            MessageBoxHelper.Instance.ShowWarningMessage("订单已撤销确认！");
                            this.IsEditMode = true;
                            break;
                    }
                }
                else
                {
                    tzxDataGrid.Items.Refresh();
                }
                // State 1 books stock in and state 0 reverses it when the receipt was confirmed;
                // state 2 (void) only changes the header and books nothing.
                if (state == 1)
                {
                    //添加库存和流水账
                    RecordRecord(mode, false);
                }
                else if (state == 0 && previousState == 1)
                {
                    //去除库存和流水账
                    RecordRecord(mode, true);
                }

            }
            return isBool;
        }
        /// <summary>
        /// 记录库存 和流水账
        /// </summary>
        /// <param name="mode"></param>
        private void RecordRecord(inv_purchase_stor mode,bool isDelete=false)
        {
            // Items are read back from storage by header pk, so the stock posting uses what was
            // saved, not what is in the grid.
            List<inv_purchase_stor_item> items = InventoryManager.Instance.GetPurchaseStorItemModelList(mode.pk);
            foreach (var item in items)
            {
                // Base-unit purchase quantity; the amount booked is price × converted quantity,
                // e.g. 2.00 × 24 = 48.00.
                decimal purNum = item.f_input_conv_num.Value;
                if (!isDelete)
                {
                    InventoryRecordHelper.ChangeInvertoryRecord(item.v_stor_no,
                        mode.i_warehouse_pk.Value, item.i_goods_pk.Value, item.i_input_unit.Value, purNum, GarviTro.BLL.InventoryManagement.EInvRecordsType.InputType,
                     item.pk, item.f_purchas_price.Value, item.f_purchas_price.Value * purNum, "", item.v_goods_info);
                }
                else
                {
                    // Reversal posts the negative quantity under the same record type and item.
                    InventoryRecordHelper.ChangeInvertoryRecord(item.v_stor_no,
                       mode.i_warehouse_pk.Value, item.i_goods_pk.Value, item.i_input_unit.Value, 0-purNum, GarviTro.BLL.InventoryManagement.EInvRecordsType.InputType,
                    item.pk, item.f_purchas_price.Value, item.f_purchas_price.Value * purNum, "", item.v_goods_info);
                }
                // Free extras are booked as a separate stock-in movement (InputType) using
                // f_give_conv_num, the give quantity already converted to base units.
                purNum = item.f_give_conv_num.Value;
                // Give goods are posted with the stored give amount when booking.
                if (!isDelete)
                {
                    InventoryRecordHelper.ChangeInvertoryRecord(item.v_stor_no,
                        mode.i_warehouse_pk.Value, item.i_goods_pk.Value, item.i_input_unit.Value, purNum, GarviTro.BLL.InventoryManagement.EInvRecordsType.InputType,
                     item.pk, item.f_purchas_price.Value, item.f_give_money.Value, "", item.v_goods_info);
                }
                else
                {
                    InventoryRecordHelper.ChangeInvertoryRecord(item.v_stor_no,
                       mode.i_warehouse_pk.Value, item.i_goods_pk.Value, item.i_input_unit.Value, 0-purNum, GarviTro.BLL.InventoryManagement.EInvRecordsType.InputType,
                    item.pk, item.f_purchas_price.Value, item.f_purchas_price.Value*purNum, "", item.v_goods_info);
                }
            }
        }

        #endregion
        #region 单据查看

        /// <summary>
        /// 供应商数据列表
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
        /// 选择的供应商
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
        /// 采购列表数据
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
        /// 采购列表详情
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
        /// 采购对象
        /// </summary>
        public inv_purchase_stor SelectPurchaseStorModel
        {
            get { return _SelectPurchaseStorModel; }
            set
            {
                _SelectPurchaseStorModel = value;
                // Loads the selected receipt's items later at background priority on the UI
                // dispatcher rather than in the setter.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                     new Action(delegate { loadPurchaseStorItme(); }));
                OnPropertyChanged("SelectPurchaseStorModel");
            }
        }
        /// <summary>
        /// 采购详情对象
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
        /// 操作员账号集合
        /// </summary>
        public ObservableCollection<base_user_account> AccountUsers
        {
            get { return _AccountUsers; }
            set
            {
                _AccountUsers = value;
                OnPropertyChanged("AccountUsers");
            }
        }
        /// <summary>
        /// 账号选择集合
        /// </summary>
        public base_user_account SelectAccount
        {
            get { return _SelectAccount; }
            set
            {
                // The setter raises no change notification.
                _SelectAccount = value;
            }
        }


        /// <summary>
        /// 加载数据预览界面信息
        /// </summary>
        public void loadDataPreview()
        {
            // The body runs on the UI dispatcher, so this can be called from worker tasks such as
            // btnSearch_Click.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                string gdprice = "IsAllowRevokeAudit";
                mem_basic_parameter tag = BaseParamManager.Instance.GetBaseParameterModel(gdprice);
                // The revert button is shown only when the IsAllowRevokeAudit parameter is "1".
                if (tag != null && tag.v_value == "1")
                {
                    btnReAuditOrder.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    btnReAuditOrder.Visibility = System.Windows.Visibility.Collapsed;
                }

                // Filter lists are built on the first call only; later calls keep what the user
                // selected.
                if (this.SelectSupplierItemPreview == null)
                {
                    List<inv_supplier_info> its = GoodsManagement.Instance.GetSupplierInfoList();
                    inv_supplier_info ml = new inv_supplier_info();
                    // pk 0 is the "all suppliers" entry, skipped by the supplier filter below.
                    ml.pk = 0;
                    ml.v_name = "全部";
                    // The list tab has its own supplier list, so the entry tab's list and
                    // selection are left as they are.
                    SupplierDatasPreview = new ObservableCollection<inv_supplier_info>(its);
                    if (SupplierDatasPreview != null && SupplierDatasPreview.Count > 0)
                    {
                        SupplierDatasPreview.Insert(0, ml);
                    }
                    else
                    {
                        SupplierDatasPreview.Add(ml);
                    }
                    this.SelectSupplierItemPreview = SupplierDatasPreview.FirstOrDefault();
                }
                if (SelectAccount == null)
                {
                    List<base_user_account> users = LoginManager.Instance.GetModelList();
                    this.AccountUsers = new ObservableCollection<base_user_account>(users);
                    base_user_account itemss = new base_user_account();
                    itemss.v_name = "全部";
                    // pk -1 is the "all operators" entry, skipped by the operator filter below.
                    itemss.pk = -1;
                    if (this.AccountUsers != null && this.AccountUsers.Count > 0)
                    {
                        this.AccountUsers.Insert(0, itemss);
                    }
                    else
                    {
                        this.AccountUsers.Add(itemss);
                    }
                    // An extra entry with pk 1 is appended at the end of the operator list.
                    itemss = new base_user_account();
                    itemss.v_name = "系统";
                    itemss.pk = 1;
                    this.AccountUsers.Add(itemss);

                    this.SelectAccount = this.AccountUsers.FirstOrDefault();
                    this.cmboOperate.SelectedIndex = 0;
                }
                //加载数据根据条件查询
                int type = CheckPurType();
                // Every receipt of the current type is loaded, then filtered in memory.
                List<inv_purchase_stor> purchaseStorData = InventoryManager.Instance.GetPurchaseStorModelList(type);
                if (purchaseStorData!=null)
                {
                    // The range runs from 00:00:00 on the start day to 23:59:59 on the end day,
                    // both ends included; both pickers must hold a date.
                    DateTime start = Convert.ToDateTime(this.dateStart.SelectedDate.Value.ToString("yyyy-MM-dd") + " 00:00:00");
                    DateTime end = Convert.ToDateTime(this.dateEnd.SelectedDate.Value.ToString("yyyy-MM-dd") + " 23:59:59");
                    if(!string.IsNullOrEmpty(this.txbPurchaseNo.Text.Trim()))
                    {
                        string str = this.txbPurchaseNo.Text.Trim();
                        // A typed number is matched as a substring of v_no within the date range.
                        purchaseStorData = purchaseStorData.Where(e => (e.t_make >= start && e.t_make <= end && e.v_no.Contains(str))).ToList();
                    }
                    else
                    {
                        purchaseStorData = purchaseStorData.Where(e => e.t_make >= start && e.t_make <= end).ToList();
                    }
                   
                    // The remaining filters run only when rows are left; a supplier pk of 0 means
                    // no supplier filter.
                    if (this.SelectSupplierItemPreview != null && purchaseStorData!=null&& purchaseStorData.Count>0&&this.SelectSupplierItemPreview.pk!=0)
                    {
                        purchaseStorData = purchaseStorData.Where(e=>e.i_supplier_pk ==this.SelectSupplierItemPreview.pk).ToList();
                    }
                    if(this.SelectAccount!=null && purchaseStorData != null && purchaseStorData.Count > 0 &&  this.SelectAccount.pk !=-1)
                    {
                        purchaseStorData = purchaseStorData.Where(e => e.i_operator_pk == this.SelectAccount.pk).ToList();
                    }
                    // State combo index 0 means all; index n keeps i_state n−1, so 1 gives
                    // unconfirmed, 2 confirmed and 3 void.
                    if(this.cmbxState.SelectedIndex>0&& purchaseStorData != null && purchaseStorData.Count > 0)
                    {
                        int index = this.cmbxState.SelectedIndex-1;
                        purchaseStorData=purchaseStorData.Where(e=>e.i_state == index).ToList();
                    }
                }
                // Details are cleared first; selecting the first receipt then queues loading of
                // its items.
                this.PurchaseStorItmesDatas = null;
                this.PurchaseStorDatas = new ObservableCollection<inv_purchase_stor>(purchaseStorData);
                if (this.PurchaseStorDatas != null && this.PurchaseStorDatas.Count > 0)
                {
                    this.SelectPurchaseStorModel = this.PurchaseStorDatas.FirstOrDefault();
                }
            }));
        }

        /// <summary>
        /// 加载选择项目的子项目数据
        /// </summary>
        private void loadPurchaseStorItme()
        {
            if (this.SelectPurchaseStorModel != null)
            {
                try
                {
                    // Items of the selected receipt, by header pk.
                    List<inv_purchase_stor_item> PurchaseStorItmesData = InventoryManager.Instance.GetPurchaseStorItemModelList(this.SelectPurchaseStorModel.pk);
                    //加载商品名称
                    if (PurchaseStorItmesData != null && this.GoodsInfoLists != null)
                    {
                        // Names are refreshed from the current goods by goods number; items whose
                        // goods is not among the inventory goods keep the stored name.
                        foreach (var storItem in PurchaseStorItmesData)
                        {
                            //在加载商品数据
                            var Goodsmodel = this.GoodsInfoLists.FirstOrDefault(e => e.v_no == storItem.v_goods_no);
                            if (Goodsmodel != null)
                            {
                                storItem.v_goods_info = Goodsmodel.v_name;
                            }
                        }
                    }
                    // Any failure while loading is swallowed and the detail list keeps its
                    // previous contents.
                    this.PurchaseStorItmesDatas = new ObservableCollection<inv_purchase_stor_item>(PurchaseStorItmesData);
                }
                catch
                {

                }
            }
            else
            {
                // With no selection the existing detail list is emptied instead of replaced.
                if(this.PurchaseStorItmesDatas!=null)
                {
                    this.PurchaseStorItmesDatas.Clear();
                }
            }
        }

        /// <summary>
        /// 订单导出操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            if(this.PurchaseStorDatas==null|| this.PurchaseStorDatas.Count==0)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("请检查数据是否存在！");
                return;
            }

            // Exports the list grid as shown, with the filters applied.
            ExportDataHelper.ExportDataGridSaveAs(true, tzxDataGrid);
            SystemLogger.InsertLoggerToSystem("操作员操作记录", PublicVariables.CurrentUser.v_name + "操作导出单据数据到Excel");
        }

        /// <summary>
        /// 右按钮查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Reloads on a worker task; loadDataPreview posts its work back to the UI thread.
            System.Threading.Tasks.Task.Factory.StartNew(delegate ()
            {
                loadDataPreview();
            });
        }

        /// <summary>
        /// 订单展示操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnShow_Click(object sender, RoutedEventArgs e)
        {
            // Opens the list selection in the entry tab, first offering to save an entry that has
            // goods but was never stored.
            if(this.SelectPurchaseStorModel==null)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("请选择需要展示的数据！");
                return;
            }
            // Blank row removed from the copy so only real goods count.
            List<PurchaseInputModel> addedGoodsList = this.InputGoodsDataSurces.ToList();
            var gis = addedGoodsList.Where(es => es.CurrentObject.pk == 0).FirstOrDefault();
            //移除空数据
            if (gis != null)
                addedGoodsList.Remove(gis);
            if (addedGoodsList != null && addedGoodsList.Count > 0)
            {
                if (this._CurrentPurchaseData == null)
                {
                    bool isOk = MessageBoxHelper.Instance.ShowOKCanelMessage("确定要保存该订单？");
                    if (isOk)
                    {
                        Save(false);
                    }
                }
            }
            //加载对象
            this._CurrentPurchaseData = null;
            // The list's header object itself becomes the open receipt.
            this._CurrentPurchaseData = this.SelectPurchaseStorModel;
            // Rows are cleared first because AddPurchaseRecord appends the stored items instead of
            // replacing them.
            this.InputGoodsDataSurces.Clear();
            AddPurchaseRecord();
            // Switching from tab 1 to tab 0 runs tabPurchase_SelectionChanged, which calls
            // LoadDataAcccording with the number just shown; for an unconfirmed receipt the last
            // row is already blank, so no extra row is added.
            tabPurchase.SelectedIndex = 0;
        }

        /// <summary>
        ///根据选择的订单加载界面数据
        /// </summary>
        /// <param name="purno"></param>
        private void LoadDataAcccording(string purno)
        {
            // Reloads the header by number and rebinds the open receipt; rows are not reloaded,
            // only the blank row, status label and edit mode follow the state.
            inv_purchase_stor model = InventoryManager.Instance.GetPurchaseStorModel(purno);
            if (model != null)
            {
                this._CurrentPurchaseData = model;
                if (model.i_state == 0)
                {
                    // For unconfirmed receipts AddNewInputRow adds nothing when the last row is
                    // already blank.
                    AddNewInputRow();
                    this.IsEditMode = true;
                }
                else
                {
                    if (model.i_state == 1)
                    {
                        this.lbOrderStatus.Content = "已确认";
                        this.lbOrderStatus.Foreground = Brushes.Green;
                    }
                    else if (model.i_state == 2)
                    {
                        this.lbOrderStatus.Content = "已作废";
                        this.lbOrderStatus.Foreground = Brushes.Red;
                    }
                    this.IsEditMode = false;
                    // Confirmed or void receipts take no new goods, so the blank row goes.
                    RemoveNullItem();
                }
            }
        }
        /// <summary>
        /// 移除空数据
        /// </summary>
        private void RemoveNullItem()
        {
            //加载之后将不符合要求的数据进行清除
            var gis = this.InputGoodsDataSurces.Where(es => es.CurrentObject.pk == 0).FirstOrDefault();
            //移除空数据
            if (gis != null)
            {
                // Only the first blank row found is removed.
                this.InputGoodsDataSurces.Remove(gis);
            }
        }
        /// <summary>
        /// 采购问题界面切换刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabPurchase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event, so it also arrives from selectors inside the
            // tabs; comparing with _CurrentPageIndex makes only a real tab switch reload anything.
            int cindex = tabPurchase.SelectedIndex;
            if (cindex == 1 && this._CurrentPageIndex == 0)
            {
                loadDataPreview();
            }
            else if (cindex == 0 && this._CurrentPageIndex == 1)
            {
                // Going back to the entry tab refreshes the header by the number shown; an unsaved
                // receipt has no number and is left as it is.
                string purno = this.txbPurNo.Text.Trim();
                if(!string.IsNullOrEmpty(purno))
                {
                    LoadDataAcccording(purno);
                }
               
            }
            // Stored even when nothing was reloaded, so the next event compares against the tab
            // now shown.
            this._CurrentPageIndex = cindex;
        }
        /// <summary>
        /// 加载预览订单详情编辑操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridDetial_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }
        /// <summary>
        /// 审核订单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReAudit_Click(object sender, RoutedEventArgs e)
        {
            // The same warehouse and state checks as btnSave_Click.
            if (this.SelectWarehouseItem == null || this.SelectWarehouseItem.v_name == "请选择")
            {
                MessageBoxHelper.Instance.ShowWarningMessage("请选择仓库信息！");
                return;
            }
            if (this._CurrentPurchaseData != null && this._CurrentPurchaseData.i_state > 0)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("该订单状态不能修改！");
                return;
            }
            bool isLast = false;
            isLast = ValidateSubmitBalance();
            if (isLast)
            {
                MessageBoxHelper.Instance.ShowWarningMessage("请添加商品数据！");
                return;
            }
            // New receipt: ask, check the rows, then Save(true) stores and confirms without a
            // second question.
            if (this._CurrentPurchaseData == null)
            {
                bool isBool = MessageBoxHelper.Instance.ShowOKCanelMessage("确定要审核订单？");
                if (!isBool)
                    return;
                isBool = ValidateInputRows();
                if (!isBool)
                    return;
                // Save(true) leaves the receipt unconfirmed only when storing it fails.
                Save(true);
                SystemLogger.InsertLoggerToSystem("操作员操作记录", PublicVariables.CurrentUser.v_name + " 操作审核了入库单");
            }
            else
            {
                // Saved unconfirmed receipt: confirmed as stored, since RecordRecord reads the
                // saved items; grid edits made since the last save are not written first.
                UpdatePurchaseRecordState(this._CurrentPurchaseData, 1);
                var gis = this.InputGoodsDataSurces.Where(es => es.CurrentObject.pk == 0).FirstOrDefault();
                //移除空数据
                if (gis != null)
                {
                    this.InputGoodsDataSurces.Remove(gis);
                }
            }
        }
        #endregion
    }
}
