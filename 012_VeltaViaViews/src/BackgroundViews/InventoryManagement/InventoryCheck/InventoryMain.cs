/*
 * Drives a WPF stocktake window with two tabs: an entry grid where the lines of one check order
 * are typed or picked, and a list of saved check orders filtered by date, number, warehouse and
 * operator. On load it fetches goods and warehouses and adds a blank entry row. Choosing goods
 * fills each row's book quantity from the selected warehouse's stock, less pending sale quantity
 * when that warehouse is the default one. Saving packs the header and rows through
 * InventoryManager, and auditing sets the state and writes stock records. The shared state is
 * InventoryCheckOrder, which is null for an unsaved order and otherwise carries i_state (0
 * unaudited, 1 effective, 2 void), plus a trailing blank row whose CurrentGoods.pk is 0.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using FenteTia.Controls.Buttons;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.GoodsManagement;
using GarviTro.BLL.InventoryManagement;
using GarviTro.BLL.Login;
using VeltaVia.Models.Model;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Log;
using VeltaVia.Views.BackgroundViews.BaseInfo.CommodityProjectInfo;
using VeltaVia.Views.BackgroundViews.InventoryManagement.Warehouse;
using VeltaVia.Modules.InventoryOperation;
using VeltaVia.Modules.LogManager;

namespace VeltaVia.Views.BackgroundViews.InventoryManagement.InventoryCheck
{
    /// <summary>
    /// InventoryMain.xaml 的交互逻辑
    /// </summary>
    public partial class InventoryMain : WindowBase
    {
        #region 属性
        /// <summary>
        /// 所有商品集合
        /// </summary>
        private ObservableCollection<base_goods_info> _AllGoodsList;
        /// <summary>
        /// 所有商品集合
        /// </summary>
        public ObservableCollection<base_goods_info> AllGoodsList
        {
            get { return _AllGoodsList; }
            set 
            { 
                _AllGoodsList = value;
                this.OnPropertyChanged("AllGoodsList");
            }
        }

        /// <summary>
        /// 盘点录入商品
        /// </summary>
        private ObservableCollection<InvertoryModel> _ImportInStorageOrderList;
        /// <summary>
        /// 盘点录入商品
        /// </summary>
        public ObservableCollection<InvertoryModel> InvertoryInputList
        {
            get { return _ImportInStorageOrderList; }
            set
            {
                _ImportInStorageOrderList = value;
                this.OnPropertyChanged("InvertoryInputList");
            }
        }

        /// <summary>
        /// 单一的录入商品
        /// </summary>
        private InvertoryModel _SelectInvertoryItem;
        /// <summary>
        /// 单一的录入商品
        /// </summary>
        public InvertoryModel SelectInvertoryItem
        {
            get { return _SelectInvertoryItem; }
            set
            {
                _SelectInvertoryItem = value;
                this.OnPropertyChanged("SelectInvertoryItem");
            }
        }

        /// <summary>
        /// 所有仓库集合
        /// </summary>
        private ObservableCollection<inv_warehouse_info> _WarehouseList;
        /// <summary>
        /// 所有仓库集合
        /// </summary>
        public ObservableCollection<inv_warehouse_info> WarehouseList
        {
            get { return _WarehouseList; }
            set 
            { 
                _WarehouseList = value;
                this.OnPropertyChanged("WarehouseList");
            }
        }

        /// <summary>
        /// 当前选择的盘点仓库
        /// </summary>
        private inv_warehouse_info _SelectWarehouseItem;
        /// <summary>
        /// 当前选择的盘点仓库
        /// </summary>
        public inv_warehouse_info SelectWarehouseItem
        {
            get { return _SelectWarehouseItem; }
            set
            {
                _SelectWarehouseItem = value;
                this.OnPropertyChanged("SelectWarehouseItem");
            }
        }

        /// <summary>
        /// 当前预览选择的仓库
        /// </summary>
        private inv_warehouse_info _SelectWarehousePreview;
        /// <summary>
        /// 当前预览选择的仓库
        /// </summary>
        public inv_warehouse_info SelectWarehousePreview
        {
            get { return _SelectWarehousePreview; }
            set
            {
                _SelectWarehousePreview = value;
                this.OnPropertyChanged("SelectWarehousePreview");
            }
        }
        /// <summary>
        /// 所有账户集合
        /// </summary>
        private ObservableCollection<base_user_account> _AccountUsers;
        /// <summary>
        /// 所有账户集合
        /// </summary>
        public ObservableCollection<base_user_account> AccountUsers
        {
            get { return _AccountUsers; }
            set 
            { 
                _AccountUsers = value;
                this.OnPropertyChanged("AccountUsers");
            }
        }

        /// <summary>
        /// 当前选择的操作账户
        /// </summary>
        private base_user_account _SelectAccount;
        /// <summary>
        /// 当前选择的操作账户
        /// </summary>
        public base_user_account SelectAccount
        {
            get { return _SelectAccount; }
            set
            {
                _SelectAccount = value;
                this.OnPropertyChanged("SelectAccount");
            }
        }

        /// <summary>
        /// 盘点单列表
        /// </summary>
        private ObservableCollection<inv_inventory_check> _InventoryCheckList;
        /// <summary>
        /// 盘点单列表
        /// </summary>
        public ObservableCollection<inv_inventory_check> InventoryCheckList
        {
            get { return _InventoryCheckList; }
            set 
            { 
                _InventoryCheckList = value;
                this.OnPropertyChanged("InventoryCheckList");
            }
        }

        /// <summary>
        /// 当前选中的盘点单
        /// </summary>
        private inv_inventory_check _SelectChectItem;
        /// <summary>
        /// 当前选中的盘点单
        /// </summary>
        public inv_inventory_check SelectChectItem
        {
            get { return _SelectChectItem; }
            set
            {
                _SelectChectItem = value;
                if (_SelectChectItem != null)
                {
                    // Each new selection reloads that order's items from the store. Null clears
                    // the existing collection instead of replacing it, so the bound grid keeps the
                    // same instance.
                    GetCheckItems(_SelectChectItem.pk);
                }
                else
                {
                    if (InventoryCheckItemList != null)
                    {
                        InventoryCheckItemList.Clear();
                    }
                }
                this.OnPropertyChanged("SelectChectItem");
            }
        }
        
        /// <summary>
        /// 盘点单子项列表
        /// </summary>
        private ObservableCollection<inv_inventory_check_item> _InventoryCheckItemList;
        /// <summary>
        /// 盘点单子项列表
        /// </summary>
        public ObservableCollection<inv_inventory_check_item> InventoryCheckItemList
        {
            get { return _InventoryCheckItemList; }
            set
            {
                _InventoryCheckItemList = value;
                this.OnPropertyChanged("InventoryCheckItemList");
            }
        }

        /// <summary>
        /// 查询关键字
        /// </summary>
        private string _SearchString;
        /// <summary>
        /// 查询关键字
        /// </summary>
        public string SearchString
        {
            get { return _SearchString; }
            set
            {
                _SearchString = value;
                #region 商品匹配搜索
                // The placeholder text counts as an empty filter. Contains("") is true for any
                // string, so the full goods list comes back.
                var serchString = "";
                if (SearchString != SerachPlaceHoderStr)
                {
                    serchString = _SearchString;
                }
                // Matches name, barcode, short code or number as a substring; barcode and short
                // code may be null, while name and number are read directly. AllGoodsList must
                // already be loaded, which happens in the Loaded handler.
                var _findBaseGoodsList = AllGoodsList.Where(e => e.v_name.Contains(serchString) || (e.v_barcode != null && e.v_barcode.Contains(serchString)) || (e.v_short_code != null && e.v_short_code.Contains(serchString))  || e.v_no.Contains(serchString)).ToList();

                // The filtered list only replaces the dropdown source of the currently selected
                // row; other rows keep their own sources.
                if (SelectInvertoryItem != null)
                {
                    SelectInvertoryItem.GoodsDataSource = new ObservableCollection<base_goods_info>(_findBaseGoodsList);
                }
                #endregion

                this.OnPropertyChanged("SearchString");
            }
        }
        /// <summary>
        /// ComboBox搜索框中默认字符串
        /// </summary>
        private string _SerachPlaceHoderStr;
        /// <summary>
        /// ComboBox搜索框中默认字符串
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
        /// 编辑状态
        /// </summary>
        private bool _IsEditMode;
        /// <summary>
        /// 编辑状态
        /// </summary>
        public bool IsEditMode
        {
            get { return _IsEditMode; }
            set
            {
                _IsEditMode = value;
                this.OnPropertyChanged("IsEditMode");
            }
        }

        /// <summary>
        /// 账面数量
        /// </summary>
        private decimal _TotalSysNum;
        /// <summary>
        /// 账面数量
        /// </summary>
        public decimal TotalSysNum
        {
            get { return _TotalSysNum; }
            set
            {
                _TotalSysNum = value;
                this.OnPropertyChanged("TotalSysNum");
            }
        }
        /// <summary>
        /// 实际数量
        /// </summary>
        private decimal _TotalCostNum;
        /// <summary>
        /// 实际数量
        /// </summary>
        public decimal TotalCostNum
        {
            get { return _TotalCostNum; }
            set
            {
                _TotalCostNum = value;
                this.OnPropertyChanged("TotalCostNum");
            }
        }
        /// <summary>
        /// 盘点盈亏数量
        /// </summary>
        private decimal _OffsetNum;
        /// <summary>
        /// 盘点盈亏数量
        /// </summary>
        public decimal OffsetNum
        {
            get { return _OffsetNum; }
            set
            {
                _OffsetNum = value;
                this.OnPropertyChanged("OffsetNum");
            }
        }

        /// <summary>
        /// 盘点盈亏金额
        /// </summary>
        private decimal _OffsetMoney;
        /// <summary>
        /// 盘点盈亏金额
        /// </summary>
        public decimal OffsetMoney
        {
            get 
            {
                // The getter rounds the stored value to two decimals and writes it back, with
                // Math.Round's default to-even rule on decimals. For example, 3.456 becomes 3.46
                // and 2.345 becomes 2.34. Every read therefore also changes the stored value.
                this._OffsetMoney = Math.Round(this._OffsetMoney,2);
                return _OffsetMoney; 
            }
            set
            {
                _OffsetMoney = value;
                this.OnPropertyChanged("OffsetMoney");
            }
        }

        /// <summary>
        /// 盘点单
        /// </summary>
        private inv_inventory_check InventoryCheckOrder;

        /// <summary>
        /// Tab index seen before the latest switch; TabPurchase_SelectionChanged compares it with
        /// the new index to tell which way the user moved.
        /// </summary>
        private int selectTabIndex;
        #endregion

        public InventoryMain()
        {
            // The collections are created before InitializeComponent so XAML bindings find
            // non-null lists when the window builds.
            InvertoryInputList = new ObservableCollection<InvertoryModel>();
            WarehouseList = new ObservableCollection<inv_warehouse_info>();
            AccountUsers = new ObservableCollection<base_user_account>();
            InventoryCheckList = new ObservableCollection<inv_inventory_check>();
            InventoryCheckItemList = new ObservableCollection<inv_inventory_check_item>();
            // SearchString compares against this exact text to tell the placeholder apart from a
            // real search.
            SerachPlaceHoderStr = "按商品名称或编号快速搜索";
            // Null here means the entry tab holds a new, unsaved order; save, load and preview
            // paths replace it with a stored order.
            InventoryCheckOrder = null;
            selectTabIndex = 0;
            InitializeComponent();
            IsEditMode = true;
        }
        #region 初始化数据

        /// <summary>
        /// 加载所有商品数据
        /// </summary>
        private void GetAllBaseGoodsInfos()
        {
            try
            {
                // Only goods with i_manage_inv equal to 1 are kept for stocktaking. A null result
                // reaches the ObservableCollection constructor, which throws
                // ArgumentNullException; the catch below logs it.
                var _listGoods = GoodsManagement.Instance.GetGoodsModelList();
                if (_listGoods != null && _listGoods.Count > 0)
                {
                    _listGoods = _listGoods.Where(e => e.i_manage_inv == 1).ToList();
                }
                AllGoodsList = new ObservableCollection<base_goods_info>(_listGoods);

                // Warehouses whose v_parent_no is "1" are left out of both the entry and the list
                // filter choices.
                var _listWarehouse = InventoryManager.Instance.GetWarehouseModelList().Where(e => e.v_parent_no != "1").ToList();
                WarehouseList = new ObservableCollection<inv_warehouse_info>(_listWarehouse);
                if (WarehouseList != null && WarehouseList.Count > 0)
                {
                    // The first warehouse is preselected for entry and for list filtering, so
                    // later code that reads SelectWarehouseItem.pk has a value.
                    SelectWarehouseItem = WarehouseList.FirstOrDefault();
                    SelectWarehousePreview = WarehouseList.FirstOrDefault();
                }
                else
                {
                    // With no usable warehouse, the user may open the warehouse window, owned by
                    // the current main window when one is set. This window closes whether or not
                    // they accept.
                    bool isSure = MessageBoxHelper.SureOrCancle("需先建立仓库，是否现在建立仓库？", "提示");
                    if (isSure)
                    {
                        WarehouseMain view = new WarehouseMain();
                        if (PublicVariables.CurrentWindow != null)
                        {
                            view.Owner = PublicVariables.CurrentWindow;
                        }
                        view.Show();
                    }
                    Close();
                }
            }
            catch (Exception ex)
            {
                // The log message takes the inner exception's text when one exists and otherwise
                // the outer message.
                string str = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "InventoryMain.GetAllGoods异常：" + str, ex);
            }
        }
        /// <summary>
        /// 异步启动加载数据
        /// </summary>
        private void StartAsyncAction()
        {
            try
            {
                // Queues AsyncSearchData on the application dispatcher at Background priority. It
                // then runs on the UI thread after pending higher-priority work, which it needs
                // because it reads date pickers and text boxes and replaces bound collections.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(AsyncSearchData));
            }
            catch (Exception ex)
            {
                string str = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(GetType(), "InventoryMain.StartAsyncAction异常：" + str, ex);
            }
        }

        /// <summary>
        /// 获取盘点单子项数据
        /// </summary>
        /// <param name="id"></param>
        private void GetCheckItems(int id)
        {
            // The returned list feeds a new collection assigned through the property, so the item
            // grid is notified of the replacement.
            var _list = InventoryManager.Instance.GetCheckItemModelList(id);
            InventoryCheckItemList = new ObservableCollection<inv_inventory_check_item>(_list);
        }
        #endregion

        #region 采购录入
        /// <summary>
        /// 录入数据自动添加新行
        /// </summary>
        private void AutoAddImportRow()
        {
            // Effective or void orders (state above 0) get no new entry rows.
            if (this.InventoryCheckOrder != null && this.InventoryCheckOrder.i_state > 0)
            {
                return;
            }
            // A blank row is added when the grid is empty or when the last row already has a goods
            // name. This keeps at most one trailing blank row for input.
            var _currentModel = InvertoryInputList.LastOrDefault();
            if (_currentModel == null)
            {
                var _invertoryModel = new InvertoryModel();
                _invertoryModel.Guid = Guid.NewGuid().ToString();
                var _list = AllGoodsList.ToList();
                // Each blank row gets its own copy of the goods list as its dropdown source, so
                // filtering one row's dropdown does not affect the others.
                _invertoryModel.GoodsDataSource = new ObservableCollection<base_goods_info>(_list);
                this.InvertoryInputList.Add(_invertoryModel);
            }
            if (_currentModel != null && !string.IsNullOrEmpty(_currentModel.CurrentGoods.v_name))
            {
                var _invertoryModel = new InvertoryModel();
                _invertoryModel.Guid = Guid.NewGuid().ToString();
                var _list = AllGoodsList.ToList();
                _invertoryModel.GoodsDataSource = new ObservableCollection<base_goods_info>(_list);
                this.InvertoryInputList.Add(_invertoryModel);
            }
            // Totals are recomputed after every row change here; the blank row adds zeros.
            this.CalcalateTotalColumn();
        }
        /// <summary>
        /// tab切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabPurchase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int tabIndex = this.tabPurchase.SelectedIndex;
            // Moving from the entry tab to the list tab starts the order search.
            if (tabIndex == 1 && selectTabIndex == 0)
            {
                selectTabIndex = 1;
                StartAsyncAction();
            }
            else if (tabIndex == 0 && selectTabIndex == 1)
            {
                // Moving back to the entry tab reloads state from the order number shown in the
                // header box, when there is one.
                var _order = this.txbPurNo.Text.Trim();
                if (!string.IsNullOrEmpty(_order))
                {
                    LoadingOrderByKey(_order);
                }
            }
            selectTabIndex = tabIndex;
        }

        /// <summary>
        /// 加载盘点单
        /// </summary>
        /// <param name="key"></param>
        private void LoadingOrderByKey(string key)
        {
            // When the key matches nothing, the current state is left as it was. Only the header
            // state and edit mode are set here; the grid rows are not reloaded.
            var _orderModel = InventoryManager.Instance.GetCheckOrderModel(key);
            if (_orderModel != null)
            {
                InventoryCheckOrder = _orderModel;
                // An unaudited order stays editable and keeps a blank input row. Effective and
                // void orders become read-only, show their status label and lose the blank row.
                if (_orderModel.i_state == 0)
                {
                    AutoAddImportRow();
                    this.IsEditMode = true;
                }
                else
                {
                    if (_orderModel.i_state == 1)
                    {
                        this.lbOrderStatus.Content = "生效";
                        this.lbOrderStatus.Foreground = Brushes.Green;
                    }
                    else if (_orderModel.i_state == 2)
                    {
                        this.lbOrderStatus.Content = "作废";
                        this.lbOrderStatus.Foreground = Brushes.Red;
                    }
                    this.IsEditMode = false;
                    DeleteDefaultModel();
                }
            }
        }
        /// <summary>
        /// 去除空白行商品数据
        /// </summary>
        private void DeleteDefaultModel()
        {
            // Removes only the first row without goods, which AutoAddImportRow keeps to one.
            var _lastRow = InvertoryInputList.FirstOrDefault(e => e.CurrentGoods.pk == 0);
            if (_lastRow != null)
            {
                InvertoryInputList.Remove(_lastRow);
            }
        }

        /// <summary>
        /// 搜索商品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnGoodsSelect_Click(object sender, RoutedEventArgs e)
        {
            // Effective orders cannot take more goods.
            if (this.InventoryCheckOrder != null && this.InventoryCheckOrder.i_state > 0)
            {
                MessageBoxHelper.MessageTipDialogWindow("盘点单已经生效，不能修改！", "提示");
                return;
            }
            // Rows without goods are skipped, so only real goods keys go to the picker.
            var _listID = new List<int>();
            foreach (InvertoryModel model in InvertoryInputList)
            {
                if (model.CurrentGoods == null || model.CurrentGoods.pk == 0)
                { 
                    continue; 
                }
                _listID.Add(model.CurrentGoods.pk);
            }

            CommoditySelectWindow window = new CommoditySelectWindow(_listID);
            window.ShowDialog();
            // When the picker returns goods, the blank row is removed first. New rows then follow
            // the real ones, and AutoAddImportRow re-adds a blank row at the end.
            if (window.GoodsDic != null && window.GoodsDic.Count > 0)
            {
                #region 清除空行

                var _lastRow = InvertoryInputList.FirstOrDefault(x => x.CurrentGoods.pk == 0);
                if (_lastRow != null)
                {
                    InvertoryInputList.Remove(_lastRow);
                }
                #endregion
            }
            #region 添加明细商品
            // GoodsDic is keyed by goods pk; the key is used both for price and stock lookups and
            // for finding the goods in AllGoodsList.
            foreach (var temp in window.GoodsDic)
            {
                var _goods = temp.Value;
                if (_goods == null) 
                { 
                    continue; 
                }
                var _invertoryMode = new InvertoryModel();

                // Cost money here uses the quantity returned by the picker, before the stock
                // fallback below.
                _invertoryMode.CostPrice = GetGoodsPurchasePrice(temp.Key);
                _invertoryMode.CostMoney = _invertoryMode.CostPrice * _goods.f_inventory_num.Value;
                _invertoryMode.InvertoryNumber = _goods.f_inventory_num.Value;
                _invertoryMode.SysNumber = _invertoryMode.InvertoryNumber;
                var _inventroyNum = 0.0m;
                // Book quantity is the goods' stock in the selected warehouse. It replaces the
                // picker quantity set just above.
                _inventroyNum = InventoryRecordHelper.GetGoodsInventroyNum(this.SelectWarehouseItem.pk, temp.Key);
                // For the default warehouse, quantity already sold but not yet shipped is
                // subtracted. For example, stock 50 with a pending sale of 8 gives a book quantity
                // of 42.
                if (this.SelectWarehouseItem != null && this.SelectWarehouseItem.i_default == 1)
                {
                    //本仓库设定为默认仓库
                    //计算实时待拣货明细
                    var _saleOrderItme = InventoryHelper.GetGoodsSaleItem(temp.Key);
                    if (_saleOrderItme != null)
                    {
                        _inventroyNum -= _saleOrderItme.f_amount.Value;
                    }
                }
                _invertoryMode.SysNumber = _inventroyNum;
                // A picked count of zero is replaced with the book quantity, so a row starts with
                // no gain or loss.
                if (_invertoryMode.InvertoryNumber == 0M)
                {
                    _invertoryMode.InvertoryNumber = _inventroyNum;
                }
                _invertoryMode.GoodsDataSource = AllGoodsList;
                // CurrentGoods is taken from the same list the row uses as its source, so the
                // combo box can show it as selected.
                _invertoryMode.CurrentGoods = _invertoryMode.GoodsDataSource.FirstOrDefault(x => x.pk == temp.Key);
                _invertoryMode.Guid = Guid.NewGuid().ToString();
                _invertoryMode.ProfitMoney = 0.0m;
                _invertoryMode.ProfitNumber = 0.0m;
                // Retail figures are filled only when the goods has a retail price; otherwise they
                // keep the row model's defaults.
                if (_goods.f_retail_price != null)
                {
                    _invertoryMode.RetailMoney = _invertoryMode.InvertoryNumber * _goods.f_retail_price.Value;
                    _invertoryMode.RetailPrice = _goods.f_retail_price.Value; 
                }
                InvertoryInputList.Add(_invertoryMode);
            }
            #endregion
            // Refreshes the entry grid so the appended rows and their values show before the blank
            // row is re-added.
            this.dataGridInput.Items.Refresh();
            this.AutoAddImportRow();
        }

        /// <summary>
        /// 刷新商品按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.dataGridInput.Items.Refresh();
        }

        
        /// <summary>
        /// 取消单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancle_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 导出盘点单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExportInventory_Click(object sender, RoutedEventArgs e)
        {
            bool canOperate = false;
            // VerifyOrderBeforeSave returns true when no row has goods, so true means there is
            // nothing to export.
            canOperate = VerifyOrderBeforeSave();
            if (canOperate)
            {
                MessageBoxHelper.MessageTipDialogWindow("单据中没有数据可操作。", "提示");
            }
            else
                ExportDataHelper.ExportDataGridSaveAs(true, tzxDataGrid);
        }
        /// <summary>
        /// 盘点单审核
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAudit_Click(object sender, RoutedEventArgs e)
        {
            // The warehouse whose name equals this fixed text is treated as no choice at all.
            if (this.SelectWarehouseItem == null || this.SelectWarehouseItem.v_name == "新建仓库")
            {
                MessageBoxHelper.MessageTipDialogWindow("请先选择仓库再操作。", "提示");
                return;
            }
            bool canOperate = false;
            canOperate = VerifyOrderBeforeSave();
            if (canOperate)
            {
                MessageBoxHelper.MessageTipDialogWindow("单据中没有数据可操作。", "提示");
                return;
            }
            // An unsaved order is offered a save first. SaveInvertoryOrder may audit it itself if
            // the user confirms its own prompt, so the state check stops a second audit and a
            // second set of stock records.
            if (this.InventoryCheckOrder == null)
            {
                canOperate = MessageBoxHelper.SureOrCancle("盘点单未保存，是否现在保存？", "提示");
                if (canOperate)
                {
                    SaveInvertoryOrder();
                    if (this.InventoryCheckOrder != null && !(this.InventoryCheckOrder.i_state > 0))
                    {
                        AuditOrder(this.InventoryCheckOrder);
                        string _record = string.Format("操作人：{0}，工号：{1}，操作内容：盘点单({2})审核/生效", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this.InventoryCheckOrder.v_no);
                        SystemLogger.InsertLoggerToSystem(Constants.KeHuGuanLi, _record);
                    }
                }
            }
            else
            {
                // An existing order that is already effective or void is not audited again.
                if (this.InventoryCheckOrder.i_state > 0)
                {
                    MessageBoxHelper.MessageTipDialogWindow("盘点单已生效。", "提示");
                    return;
                }
                AuditOrder(this.InventoryCheckOrder);
                string _record = string.Format("操作人：{0}，工号：{1}，操作内容：盘点单({2})审核/生效", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this.InventoryCheckOrder.v_no);
                SystemLogger.InsertLoggerToSystem(Constants.KeHuGuanLi, _record);
            }
        }
        /// <summary>
        /// 单据审核并生成调整记录
        /// </summary>
        /// <param name="model"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        private bool AuditOrder(inv_inventory_check model, int state = 1)
        {
            // The passed order object itself is changed: state, auditor key, audit time and
            // auditor name are set before the update call.
            if (model == null)
                return false;

            var _updatemodel = model;
            _updatemodel.i_state = state;
            _updatemodel.i_auditor = PublicVariables.CurrentUser.pk;
            _updatemodel.t_audit = DateTime.Now;
            _updatemodel.v_auditor = PublicVariables.CurrentUser.v_name;

            bool isSure = InventoryManager.Instance.UpdataCheckOrder(_updatemodel);
            // On the entry tab the header fields are refreshed from InventoryCheckOrder, which
            // must then be non-null. On the list tab the list grid is redrawn to show the new
            // state.
            if (tabPurchase.SelectedIndex == 0)
            {
                this.txbPurNo.Text = this.InventoryCheckOrder.v_no;
                this.dateOrder.SelectedDate = this.InventoryCheckOrder.t_make;
                this.txbAuditName.Text = this.InventoryCheckOrder.v_auditor;
                this.dateAudit.SelectedDate = this.InventoryCheckOrder.t_audit;
            }
            else
            {
                this.tzxDataGrid.Items.Refresh();
            }
            // Stock records are written only after a successful update to state 1; voiding (state
            // 2) writes none.
            if (isSure && state == 1)
            {
                CreateInvertoryRecord(_updatemodel);
            }
            return isSure;
        }

        /// <summary>
        ///  添加库存流水记录
        /// </summary>
        /// <param name="e"></param>
        private void CreateInvertoryRecord(inv_inventory_check e)
        {
            // Items are read back from the store, so the records use the saved values rather than
            // the grid rows.
            var _list = InventoryManager.Instance.GetCheckItemModelList(e.pk);
            foreach (inv_inventory_check_item _item in _list)
            {
                // When the order's warehouse is the selected default warehouse, the pending sale
                // quantity is added back to the counted amount. This undoes the subtraction made
                // at entry; for example, counted 42 with a pending sale of 8 records 50.
                if (e.i_warehouse == this.SelectWarehouseItem.pk && this.SelectWarehouseItem.i_default == 1)
                {
                    //本仓库设定为默认仓库,计算实时待拣货明细
                    var _saleOrderItem = InventoryHelper.GetGoodsSaleItem(_item.i_goods.Value);
                    if (_saleOrderItem!=null)
                    {
                        // The cast to int truncates the pending amount, so 8.5 adds 8. Only the
                        // in-memory item changes here.
                        _item.f_inventory_amount += (int)_saleOrderItem.f_amount.Value;
                    }
                }
                // One record of type InventoryType is written per item, carrying the item key,
                // cost price and money, and the goods guid and name.
                InventoryRecordHelper.ChangeInvertoryRecord(_item.v_check_no, e.i_warehouse.Value, _item.i_goods.Value, 0, _item.f_inventory_amount.Value, EInvRecordsType.InventoryType, _item.pk, _item.f_cost_price.Value, _item.f_cost_money.Value, _item.v_goods_guid, _item.v_goods);
            }
        }

        
        private void BtnAddOrder_Click(object sender, RoutedEventArgs e)
        {
            // Switching to the list tab fires TabPurchase_SelectionChanged, which starts the
            // search.
            tabPurchase.SelectedIndex = 1;
        }

        /// <summary>
        /// 初始加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InventoryMain_Loaded(object sender, RoutedEventArgs e)
        {
            DateTime startTime = Convert.ToDateTime("1990-07-01");
            DateTime endTime = DateTime.Now;
            // Called first, with a range from a fixed early date up to now, before goods and rows
            // are loaded.
            InventoryHelper.SetGoodsDicData(startTime,endTime);
            this.dateOrder.SelectedDate = DateTime.Now;
            // Goods must be loaded before AutoAddImportRow, because the blank row copies
            // AllGoodsList as its dropdown source.
            GetAllBaseGoodsInfos();
            AutoAddImportRow();
            // The order list filter starts at the last seven days.
            this.dateStart.SelectedDate = DateTime.Now.AddDays(-7);
            this.dateEnd.SelectedDate = DateTime.Now;
            // The displayed batch is the highest stored batch plus one, or 1 when there is none.
            int batch = GetCheckBatch();
            this.txbOperater.Text = PublicVariables.CurrentUser.v_name;
            this.txbInvertoryBatch.Text = "第" + batch.ToString() + "批次盘点";
        }

        /// <summary>
        /// 切换商品事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CmbxGoods_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs for the current row's goods combo box and does nothing until the row has a
            // named goods.
            if (this.SelectInvertoryItem == null || this.SelectInvertoryItem.CurrentGoods == null)
                return;
            if (this.SelectInvertoryItem != null && !string.IsNullOrEmpty(this.SelectInvertoryItem.CurrentGoods.v_name))
            {
                // Goodspk records the chosen goods; the row delete handler matches rows by it.
                this.SelectInvertoryItem.Goodspk = this.SelectInvertoryItem.CurrentGoods.pk;
                // A null or zero retail price leaves the row's existing retail price unchanged.
                if (this.SelectInvertoryItem.CurrentGoods.f_retail_price != null && this.SelectInvertoryItem.CurrentGoods.f_retail_price != 0.0m)
                {
                    this.SelectInvertoryItem.RetailPrice = this.SelectInvertoryItem.CurrentGoods.f_retail_price.Value;
                }
                var _inventroyNum =0.0m;

                // Book quantity is the stock in the selected warehouse. For the default warehouse,
                // unshipped sale quantity is subtracted, as in the picker path.
                _inventroyNum = InventoryRecordHelper.GetGoodsInventroyNum(this.SelectWarehouseItem.pk,this.SelectInvertoryItem.CurrentGoods.pk);
                //本仓库设定为默认仓库
                if (this.SelectWarehouseItem != null && this.SelectWarehouseItem.i_default == 1)
                {
                    //计算未发货的订单
                    var _saleOrderItme = InventoryHelper.GetGoodsSaleItem(this.SelectInvertoryItem.CurrentGoods.pk);
                    if (_saleOrderItme!=null)
                    {
                        _inventroyNum -= _saleOrderItme.f_amount.Value;
                    }
                }
                this.SelectInvertoryItem.SysNumber = _inventroyNum;
                // A count already typed is kept; only a zero count falls back to the book
                // quantity.
                if (this.SelectInvertoryItem.InvertoryNumber == 0M)
                {
                    this.SelectInvertoryItem.InvertoryNumber = _inventroyNum;
                }
                var _goodsPurchasePrice = GetGoodsPurchasePrice(this.SelectInvertoryItem.CurrentGoods.pk);
                this.SelectInvertoryItem.CostPrice = _goodsPurchasePrice;
                // Cost money is purchase price times counted quantity, for example 5 × 42 = 210.
                this.SelectInvertoryItem.CostMoney = _goodsPurchasePrice * this.SelectInvertoryItem.InvertoryNumber;
                // Gain or loss is counted minus book, so counting 45 against 42 gives +3 and
                // counting 40 gives -2.
                this.SelectInvertoryItem.ProfitNumber = this.SelectInvertoryItem.InvertoryNumber - this.SelectInvertoryItem.SysNumber;
                this.SelectInvertoryItem.ProfitMoney = this.SelectInvertoryItem.ProfitNumber * this.SelectInvertoryItem.ProfitNumber;
                this.SelectInvertoryItem.RetailMoney = this.SelectInvertoryItem.InvertoryNumber * this.SelectInvertoryItem.RetailPrice;
                // Once the last row has goods, a new blank input row is appended.
                this.AutoAddImportRow();
            }
        }
        #endregion

        #region 采购录入
        /// <summary>
        /// 保存按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveInvertoryOrder();
        }

        /// <summary>
        /// 保存盘点单
        /// </summary>
        private void SaveInvertoryOrder()
        {
            // Saving needs a real warehouse, an order that is not yet effective, and at least one
            // row with goods.
            if (this.SelectWarehouseItem == null || this.SelectWarehouseItem.v_name == "新建仓库")
            {
                MessageBoxHelper.MessageTipDialogWindow("请先选择仓库再操作。", "提示");
                return;
            }
            if (InventoryCheckOrder != null && InventoryCheckOrder.i_state > 0)
            {
                MessageBoxHelper.MessageTipDialogWindow("盘点单已经生效，不能再做修改。", "提示");
                return;
            }
            bool canOperate = false;
            canOperate = VerifyOrderBeforeSave();
            if (canOperate)
            {
                MessageBoxHelper.MessageTipDialogWindow("单据中没有数据可操作。", "提示");
                return;
            }
            // Blank rows are dropped from a working copy only; the grid keeps its trailing input
            // row.
            var _list = InvertoryInputList.ToList<InvertoryModel>();
            var _listFiiter = _list.Where(e => e.CurrentGoods.pk == 0).ToList<InvertoryModel>();
            foreach (var temp in _listFiiter)
            {
                _list.Remove(temp); 
            }
            // PackOrderItem keeps the row order, so _list[i] and _orderItemList[i] describe the
            // same line in the key copy-back loops below.
            var _orderModel = this.PackInvertoryOrder();
            var _orderItemList = this.PackOrderItem(_list); 
            bool isSuccess = false;
            if (this.InventoryCheckOrder == null)
            {
                // A null result means the add did not go through; the code then returns without a
                // message.
                var mode = InventoryManager.Instance.AddCheckOrder(_orderModel, _orderItemList);
                if (mode != null)
                {
                    this.InventoryCheckOrder = mode;
                    this.lbOrderTitle.Content = mode.v_no;
                    // The grid rows take the keys of the saved lines, so a later save updates them
                    // instead of adding them again.
                    for (int i = 0; i < _list.Count; i++)
                        _list[i].Pk = _orderItemList[i].pk;

                    // After the first save the user chooses whether to make the order effective
                    // now or leave it unaudited.
                    isSuccess = MessageBoxHelper.SureOrCancle("盘点单保存成功，是否生效？（可以生效也可以稍后生效）", "提示");
                    string _record = string.Format("操作人：{0}，工号：{1}，操作内容：新建盘点单(编号：{2})", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this.InventoryCheckOrder.v_no);
                    SystemLogger.InsertLoggerToSystem(Constants.KeHuGuanLi, _record); 
                    if (isSuccess)
                    {
                        // Auditing right away also writes stock records. The grid then drops its
                        // blank rows and becomes read-only, and the header shows the effective
                        // state.
                        AuditOrder(this.InventoryCheckOrder);
                        var _editList = InvertoryInputList.Where(e => e.CurrentGoods.pk == 0).ToList();
                        foreach (var _edit in _editList) 
                        {
                            InvertoryInputList.Remove(_edit);
                        }
                        IsEditMode =false;
                       
                        TitletLable_Select(1);
                        this.txbPurNo.Text = this.InventoryCheckOrder.v_no;
                        this.dateOrder.SelectedDate = this.InventoryCheckOrder.t_make;
                        this.txbAuditName.Text = this.InventoryCheckOrder.v_auditor;
                        this.dateAudit.SelectedDate = this.InventoryCheckOrder.t_audit;
                    }
                    else
                    {
                        this.txbPurNo.Text = this.InventoryCheckOrder.v_no;
                        TitletLable_Select(0);
                    }
                }
                // The add path ends here, so the update call below runs only for an order that was
                // already stored.
                return;
            }
            // PackInvertoryOrder returned the same object held in InventoryCheckOrder, with its
            // state reset to 0, so the stored order is updated in place.
            isSuccess = InventoryManager.Instance.UpdataCheckOrder(_orderModel, _orderItemList);
            if (isSuccess)
            {
                // New lines get their stored keys after the update, so the next save updates them
                // instead of adding them again.
                for (int i = 0; i < _list.Count; i++)
                    _list[i].Pk = _orderItemList[i].pk;
                MessageBoxHelper.MessageTipDialogWindow("盘点单保存成功。", "提示");
                string _record = string.Format("操作人：{0}，工号：{1}，操作内容：修改盘点单(编号：{2})", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this.InventoryCheckOrder.v_no);
                SystemLogger.InsertLoggerToSystem(Constants.KeHuGuanLi, _record);
                TitletLable_Select(0);
            }
        }

        /// <summary>
        /// 背景标识颜色选择
        /// </summary>
        /// <param name="number"></param>
        private void TitletLable_Select(int number)
        {
            // -1 shows the new-order label, 0 unaudited, 1 effective and 2 void. Only the
            // effective state is green, and any other number leaves the label unchanged.
            switch (number)
            {
                case -1:
                    this.lbOrderStatus.Content = "新建";
                    this.lbOrderStatus.Foreground = Brushes.Red;
                    break;
                case 0:
                    this.lbOrderStatus.Content = "未审核";
                    this.lbOrderStatus.Foreground = Brushes.Red;
                    break;
                case 1:
                    this.lbOrderStatus.Content = "生效";
                    this.lbOrderStatus.Foreground = Brushes.Green;
                    break;
                case 2:
                    this.lbOrderStatus.Content = "作废";
                    this.lbOrderStatus.Foreground = Brushes.Red;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 预览或生成单据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnShow_Click(object sender, RoutedEventArgs e)
        {
            // Preview needs an order selected in the list.
            if (SelectChectItem == null)
            {
                MessageBoxHelper.MessageTipDialogWindow("当前没有盘点单可预览。", "提示");
                return;
            }
            // If the entry tab holds unsaved rows with goods, the user is offered a save;
            // declining discards them at the clear below. An already stored order is simply
            // detached.
            if (InventoryCheckOrder == null)
            {
                bool canOperate = false;
                canOperate = VerifyOrderBeforeSave();
                if (!canOperate)
                {
                    canOperate = MessageBoxHelper.SureOrCancle("盘点单未保存，是否现在保存？", "提示");
                    if (canOperate)
                    {
                        SaveInvertoryOrder();
                    }
                }
            }
            else
            {
                InventoryCheckOrder = null;
            }
            // The entry grid is emptied and refilled from the list selection. Effective or void
            // orders open read-only and unaudited ones open editable.
            InvertoryInputList.Clear();
            this.InventoryCheckOrder = SelectChectItem;
            if (SelectChectItem.i_state > 0)
            {
                IsEditMode = false;
            }
            else
            {
                IsEditMode = true;
            }
            TitleLableBinding();
        }


        /// <summary>
        /// 绑定单据中商品信息
        /// </summary>
        private void TitleLableBinding()
        {
            // With no order, the status label shows a new order and no rows are loaded.
            if (this.InventoryCheckOrder == null)
            {
                this.TitletLable_Select(-1);
                return;
            }
            // Each stored item becomes a grid row. Stored cost, quantity, gain or loss and retail
            // values are used as they are, with nulls read as 0.
            var _listOrderItem = InventoryManager.Instance.GetCheckItemModelList(this.InventoryCheckOrder.pk);
            foreach (var _item in _listOrderItem)
            {
                var _invertoryModel = new InvertoryModel();
                _invertoryModel.CostPrice = this.GetGoodsPurchasePrice(_item.pk);
                _invertoryModel.Pk = _item.pk;
                _invertoryModel.CostMoney = _item.f_cost_money==null?0:_item.f_cost_money.Value;
                _invertoryModel.CostPrice = _item.f_cost_price==null?0:_item.f_cost_price.Value;
                _invertoryModel.InvertoryNumber = _item.f_inventory_amount==null?0:_item.f_inventory_amount.Value;
                _invertoryModel.SysNumber = _item.f_sys_amount==null?0:_item.f_sys_amount.Value;
                _invertoryModel.GoodsDataSource = AllGoodsList;
                // Goods are matched by the item's goods key in AllGoodsList. A goods missing from
                // that list, such as one filtered out for i_manage_inv, leaves CurrentGoods null.
                _invertoryModel.CurrentGoods = _invertoryModel.GoodsDataSource.FirstOrDefault(e => e.pk == _item.i_goods);
                _invertoryModel.Guid = Guid.NewGuid().ToString();
                _invertoryModel.ProfitMoney = _item.f_offset_money == null ? 0 : _item.f_offset_money.Value;
                _invertoryModel.ProfitNumber = _item.f_offset == null ? 0 : _item.f_offset.Value;
                _invertoryModel.RetailMoney = _item.f_retail_money == null ? 0 : _item.f_retail_money.Value;
                _invertoryModel.RetailPrice = _item.f_retail_price == null ? 0 : _item.f_retail_price.Value;
                InvertoryInputList.Add(_invertoryModel);
            }
            // Unaudited orders get a blank input row. Other states show their label and fill the
            // header number, dates and auditor.
            if (this.InventoryCheckOrder.i_state == 0)
            {
                TitletLable_Select(0);
                AutoAddImportRow();
            }
            else
            {
                TitletLable_Select((int)this.InventoryCheckOrder.i_state);
                this.txbPurNo.Text = this.InventoryCheckOrder.v_no;
                this.dateOrder.SelectedDate = this.InventoryCheckOrder.t_make;
                this.txbAuditName.Text = this.InventoryCheckOrder.v_auditor;
                this.dateAudit.SelectedDate = this.InventoryCheckOrder.t_audit;
            }
            // Setting the tab to entry fires TabPurchase_SelectionChanged. Coming from the list
            // tab, it reloads header state from the order number in txbPurNo.
            this.tabPurchase.SelectedIndex = 0;
            this.CalcalateTotalColumn();
        }

        /// <summary>
        /// 审核盘点单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPreviewAudit_Click(object sender, RoutedEventArgs e)
        {
            // Only an unaudited order selected in the list can be audited here. AuditOrder runs
            // from the list tab, so it redraws the list grid instead of filling the entry header.
            if (this.SelectChectItem == null)
            {
                MessageBoxHelper.MessageTipDialogWindow("没有盘点单可预览。", "提示");
                return;
            }
            if (SelectChectItem.i_state > 0)
            {
                MessageBoxHelper.MessageTipDialogWindow("当前盘点单已经审核", "提示");
                return;
            }
            SelectChectItem.i_state = 1;
            bool isSure = AuditOrder(this.SelectChectItem);
            if (isSure)
            {
                SelectChectItem.i_state = 1;
                MessageBoxHelper.MessageTipDialogWindow("审核成功", "提示");
                string _record = string.Format("操作人：{0}，工号：{1}，操作内容：盘点单审核(编号：{2})", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this.SelectChectItem.v_no);
                SystemLogger.InsertLoggerToSystem(Constants.KeHuGuanLi, _record);
            }
            this.tzxDataGrid.Items.Refresh();
        }
        
        /// <summary>
        /// 取消强制 作废盘点单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRepeal_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectChectItem == null)
            {
                MessageBoxHelper.MessageTipDialogWindow("没有盘点单行可操作。", "提示");
                return;
            }
            if (SelectChectItem.i_state > 0)
            {
                MessageBoxHelper.MessageTipDialogWindow("盘点单已经审核完成", "提示");
                return;
            }
            // State 2 voids the order. Only unaudited orders reach this call, and no stock records
            // are written for it.
            bool isSure = AuditOrder(this.SelectChectItem, 2);
            if (isSure)
            {
                 MessageBoxHelper.MessageTipDialogWindow("操作成功，盘点单已取消强制。", "提示");
                 string _record = string.Format("操作人：{0}，工号：{1}，操作内容：取消强制/作废盘点单(编号：{2})", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this.SelectChectItem.v_no);
                 SystemLogger.InsertLoggerToSystem(Constants.KeHuGuanLi, _record);
            }
            this.tzxDataGrid.Items.Refresh();
        }



        /// <summary>
        /// 删除盘点单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDeleteOrder_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectChectItem == null)
            {
                MessageBoxHelper.MessageTipDialogWindow("没有盘点单行可操作。", "提示");
                return;
            }
            // Only unaudited orders can be deleted, and only after a confirmation.
            if (SelectChectItem.i_state > 0)
            {
                MessageBoxHelper.MessageTipDialogWindow("已生效状态盘点单不允许删除。", "提示");
                return;
            }
            bool isSure = MessageBoxHelper.SureOrCancle("盘点单删除之后不可恢复，确定要删除吗？", "删除确认");
            if (!isSure)
                return;
            // The number and key are saved before deletion because the selection changes below.
            var _orderNo = SelectChectItem.v_no;
            var _id = SelectChectItem.pk;
            isSure = InventoryManager.Instance.DeleteCheckOrder(SelectChectItem.pk);
            if (isSure)
            {
                // If the entry tab holds the deleted order, it is detached so a later save creates
                // a new order.
                if (InventoryCheckOrder!=null && InventoryCheckOrder.pk==_id)
                {
                    InventoryCheckOrder = null;
                }
                // After removal, the first remaining order is selected, which loads its items
                // through the setter; with none left, the item grid is cleared.
                InventoryCheckList.Remove(SelectChectItem);
                if (InventoryCheckList != null && InventoryCheckList.Count > 0)
                {
                    this.SelectChectItem = InventoryCheckList.FirstOrDefault();

                }
                else
                {
                    this.SelectChectItem = null;
                    InventoryCheckItemList.Clear();
                }
                string _record = string.Format("操作人：{0}，工号：{1}，操作内容：删除盘点单(编号：{2})", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, _orderNo);
                SystemLogger.InsertLoggerToSystem(Constants.KeHuGuanLi, _record);
                MessageBoxHelper.MessageTipDialogWindow("删除成功", "提示");
            }
        }

        /// <summary>
        /// 新建盘点单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancleOrder_Click(object sender, RoutedEventArgs e)
        {
            // Starts a new order, but only when the grid has at least one row with goods; with an
            // empty grid nothing happens.
            bool canOperate = this.VerifyOrderBeforeSave();
            if (!canOperate)
            {
                // An unsaved order is offered a save, and an unaudited stored one is offered an
                // audit, before the grid is reset.
                if (this.InventoryCheckOrder == null)
                {
                    canOperate = MessageBoxHelper.SureOrCancle("盘点单未保存，是否现在保存？", "提示");
                    if (canOperate)
                    {
                        SaveInvertoryOrder();
                        string _record = string.Format("操作人：{0}，工号：{1}，操作内容：保存盘点单(编号：{2})", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, this.InventoryCheckOrder.v_no);
                        SystemLogger.InsertLoggerToSystem(Constants.KeHuGuanLi, _record);
                    }
                }
                else
                {
                   var _state= InventoryCheckOrder.i_state;
                    if (_state ==0)
                    {
                        bool issure = MessageBoxHelper.SureOrCancle("当前是未审核状态更改与否","提示");
                        if (issure)
                        {
                            AuditOrder(this.InventoryCheckOrder);
                        }
                    }
                }
                // Resets to a new unsaved order: no order object, one blank row, the new-order
                // label and editable rows.
                this.InventoryCheckOrder = null;
                this.InvertoryInputList.Clear();
                this.AutoAddImportRow();
                this.TitletLable_Select(-1);
                this.IsEditMode = true;
            }
        }
        /// <summary>
        /// 取消 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancleOrder_Click2(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 计算列合计
        /// </summary>
        private void CalcalateTotalColumn()
        {
            // All four totals are reset and then summed over every row, including the blank row,
            // which adds zeros.
            this.TotalSysNum = 0.0m;
            this.TotalCostNum = 0.0m;
            this.OffsetNum = 0.0m;
            this.OffsetMoney = 0;
            foreach (var _invertroy in InvertoryInputList)
            {
                TotalSysNum += _invertroy.SysNumber;
                // TotalCostNum sums the counted quantities.
                TotalCostNum += _invertroy.InvertoryNumber;
                OffsetNum += _invertroy.ProfitNumber;
                // Each += reads OffsetMoney through its rounding getter, so every partial sum is
                // rounded. For three rows of 0.333 the stored sums are 0.333, 0.663 and 0.993,
                // which reads as 0.99, where rounding once at the end would give 1.00.
                OffsetMoney += _invertroy.ProfitMoney;
            }
        }

        /// <summary>
        /// 查询盘点单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // The task only queues AsyncSearchData back on the dispatcher, so the query itself
            // runs on the UI thread.
            Task.Factory.StartNew(() =>
                {
                    this.StartAsyncAction();
                });
        }
        /// <summary>
        /// 查询盘点单列表
        /// </summary>
        private void AsyncSearchData()
        {
            // Both date pickers must hold a value; the Loaded handler sets them.
            DateTime _start = (DateTime)this.dateStart.SelectedDate.Value;
            DateTime _end = (DateTime)this.dateEnd.SelectedDate.Value;
            // The end bound moves one day and one second past the chosen date, so orders made any
            // time on that day are included.
            _end = _end.AddDays(1);
            _end = _end.AddSeconds(1);
            // All orders are loaded and then filtered in memory, by make time, then by number
            // substring, warehouse and operator.
            var _list = InventoryManager.Instance.GetCheckOrderModelList();
            if (_list!=null)
            {
                _list = _list.Where(e => e.t_make >= _start && e.t_make <= _end).ToList();
                var _orderKey = this.txbNo.Text.Trim();
                if (!string.IsNullOrEmpty(_orderKey))
                {
                    _list = _list.Where(e => e.v_no.Contains(_orderKey)).ToList();
                }
                // The warehouse filter is skipped when no warehouse is chosen, its key is 0, or
                // its name contains the placeholder text.
                if (SelectWarehousePreview != null && SelectWarehousePreview.pk != 0
                    && !SelectWarehousePreview.v_name.Contains("新建仓库"))
                {
                    _list = _list.Where(e => e.i_warehouse == this.SelectWarehousePreview.pk).ToList();
                }
                // The operator filter is skipped for the "全部" entry, whose key is 0.
                if (this.SelectAccount!=null && this.SelectAccount.pk!=0)
                {
                    _list = _list.Where(e => e.i_operator_pk == this.SelectAccount.pk).ToList();
                }
            }
            InventoryCheckList = new ObservableCollection<inv_inventory_check>(_list);
            if (this.InventoryCheckList!=null)
            {
                // Selecting the first order loads its items through the SelectChectItem setter; an
                // empty list clears them.
                SelectChectItem = this.InventoryCheckList.FirstOrDefault(); 
            }
            // The operator list is built only while no operator is selected. The entry with key 0
            // goes first and is selected, so later searches keep the user's choice.
            if (this.SelectAccount == null)
            {
                var _accountUsers = LoginManager.Instance.GetModelList();
                AccountUsers = new ObservableCollection<base_user_account>(_accountUsers);
                var _user = new base_user_account();
                _user.v_name = "全部";
                _user.pk = 0;
                if (AccountUsers != null && AccountUsers.Count>0)
                {
                    AccountUsers.Insert(0,_user);
                }
                else
                {
                    AccountUsers.Add(_user);
                }
                
                if (AccountUsers != null && AccountUsers.Count > 0)
                {
                    this.SelectAccount = AccountUsers.FirstOrDefault();
                    this.cmboOperate.SelectedIndex = 0;
                }
            }
        }
        #endregion

        #region 盘点明细
        /// <summary>
        /// 掉价tag属性值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TzxDecmalTextBoxEx_LostFocus(object sender, RoutedEventArgs e)
        {
            // The Tag of the edited decimal box names which field changed, and only the matching
            // amounts of the selected row are recomputed.
            var _setObj = sender as FenteTia.Controls.TextBoxs.ZenrarenDecmalTextBoxEx;
            if (_setObj == null || _setObj.Tag == null)
                return;
            var _tag = _setObj.Tag.ToString();
            switch (_tag)
            {
                // A counted quantity edit recomputes gain or loss and amounts. For example,
                // counted 40, book 42 and cost 5 give -2, -10 money and 200 cost money.
                case "TotalCostNum":
                    this.SelectInvertoryItem.ProfitNumber = this.SelectInvertoryItem.InvertoryNumber - this.SelectInvertoryItem.SysNumber;
                    this.SelectInvertoryItem.ProfitMoney = this.SelectInvertoryItem.ProfitNumber * this.SelectInvertoryItem.CostPrice;
                    this.SelectInvertoryItem.ProfitMoney = this.SelectInvertoryItem.ProfitNumber * this.SelectInvertoryItem.CostPrice;
                    this.SelectInvertoryItem.CostMoney = this.SelectInvertoryItem.CostPrice * this.SelectInvertoryItem.InvertoryNumber;
                    this.SelectInvertoryItem.RetailMoney = this.SelectInvertoryItem.RetailPrice * this.SelectInvertoryItem.InvertoryNumber;
                    break;
                case "CostPrice":
                    this.SelectInvertoryItem.RetailMoney = this.SelectInvertoryItem.RetailPrice * this.SelectInvertoryItem.InvertoryNumber;
                    break;
                case "RetailPrice":
                    this.SelectInvertoryItem.ProfitMoney = this.SelectInvertoryItem.ProfitNumber * this.SelectInvertoryItem.CostPrice;
                    this.SelectInvertoryItem.CostMoney = this.SelectInvertoryItem.CostPrice * this.SelectInvertoryItem.InvertoryNumber;
                    break;
                default:
                    break;
            }
            // Column totals are refreshed after every edit.
            this.CalcalateTotalColumn();
            return;
        }

        /// <summary>
        /// 删除盘点单子项(盘点单中)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnDeleteOrder_Click2(object sender, RoutedEventArgs e)
        {
            // Rows can be deleted only from unaudited or unsaved orders whose grid has at least
            // one row with goods.
            if (this.InventoryCheckOrder != null && this.InventoryCheckOrder.i_state > 0)
            {
                MessageBoxHelper.MessageTipDialogWindow("当前盘点单已经审核", "提示");
                return;
            }
            bool canOperate = VerifyOrderBeforeSave();
            if (canOperate)
            {
                MessageBoxHelper.MessageTipDialogWindow("单据中没有数据可操作。", "提示");
                return;
            }
            if (this.SelectInvertoryItem == null)
            {
                MessageBoxHelper.MessageTipDialogWindow("没有盘点单子项行可操作。", "提示");
                return;
            }
            if (this.SelectInvertoryItem != null && this.SelectInvertoryItem.CurrentGoods != null)
            {
                // The blank input row cannot be deleted.
                if (this.SelectInvertoryItem.CurrentGoods.pk == 0)
                {
                    MessageBoxHelper.MessageTipDialogWindow("盘点单子项中没有该商品记录。", "提示");
                    return;
                }
            }
            var _isSure = MessageBoxHelper.SureOrCancle("是否删除该子项？", "删除确认");
            if (_isSure)
            {
                var _invertoryList = InvertoryInputList.ToList<InvertoryModel>();
                // Removes the first row whose Goodspk equals the selected row's; if two rows share
                // a goods, the earlier one goes.
                var _invertory = _invertoryList.FirstOrDefault(x => x.Goodspk == SelectInvertoryItem.Goodspk);
                if (_invertory != null)
                {
                    _invertoryList.Remove(_invertory);
                }
                // A new collection replaces the old one through the property, so the grid rebinds.
                // The deletion reaches the store only on the next save.
                InvertoryInputList = new ObservableCollection<InvertoryModel>(_invertoryList) ;
            }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 查询订单是否有数据
        /// </summary>
        /// <returns></returns>
        private bool VerifyOrderBeforeSave()
        {
            // Returns true when no row has goods, meaning there is nothing to save. Each row must
            // have a non-null CurrentGoods for the pk test.
            bool isFalse = false;
            if (InvertoryInputList == null && InvertoryInputList.Count == 1)
            { isFalse = true;
            return isFalse; }
            List<InvertoryModel> listAll = InvertoryInputList.ToList();
            var _defaultRow = listAll.Where(e => e.CurrentGoods.pk == 0).ToList();
            foreach (InvertoryModel _remove in _defaultRow)
            {
                listAll.Remove(_remove);
            }
            if (listAll.Count == 0)
            {
                isFalse = true;
            }
            return isFalse;
        }

        /// <summary>
        /// 生成盘点单号
        /// </summary>
        /// <returns></returns>
        private string CreateOrderNO()
        {
            var _orderNO = "";
            // With no stored order, the number is "PD" plus today's date and "0001". Otherwise the
            // digits of the latest number are parsed and increased by one, so a trailing 0009
            // becomes 0010 and the date part is not renewed.
            var _orderModel = InventoryManager.Instance.GetCheckOrderModel();
            if (_orderModel == null)
            {
                _orderNO = "PD" + DateTime.Now.ToString("yyyyMMdd") + "0001";
                return _orderNO;
            }
            var _no = _orderModel.v_no.Replace("PD", "");
            decimal _orderId = 0;
            // If parsing fails, _orderId stays 0 and the new number is "PD1".
            decimal.TryParse(_no, out _orderId);
            _orderId += 1;
            _orderNO = "PD" + _orderId.ToString();
            return _orderNO;
        }

        /// <summary>
        /// 创建盘点单
        /// </summary>
        /// <returns></returns>
        private inv_inventory_check PackInvertoryOrder()
        {
            var _model = new inv_inventory_check();
            // A new order gets a number, a guid and a make time from the date picker, or now when
            // it is empty. An existing order object is reused and changed in place.
            if (InventoryCheckOrder == null)
            {
                _model = new inv_inventory_check();
                _model.v_no = CreateOrderNO();
                _model.v_guid = Guid.NewGuid().ToString();
                _model.t_make = this.dateOrder.SelectedDate == null ? DateTime.Now : (DateTime)this.dateOrder.SelectedDate.Value;
            }
            else
            {
                _model = this.InventoryCheckOrder;
                _model.t_make = this.dateOrder.SelectedDate == null ? DateTime.Now : (DateTime)this.dateOrder.SelectedDate.Value;
            }
            // The batch is recomputed on every save from the current highest batch.
            _model.i_invertory_count = GetCheckBatch();
            _model.i_marker = PublicVariables.CurrentUser.pk;//制单人
            _model.v_remark = this.txbRemark.Text.Trim();
            // The warehouse comes from the current entry selection, which the callers check first.
            _model.i_warehouse = this.SelectWarehouseItem.pk;
            _model.v_warehouse = this.SelectWarehouseItem.v_name;
            // Every save resets the state to unaudited; auditing sets it later.
            _model.i_state = 0;
            _model.i_operator_pk = PublicVariables.CurrentUser.pk;
            return _model;
        }

        /// <summary>
        /// 获取盘点单子项数据
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private List<inv_inventory_check_item> PackOrderItem(List<InvertoryModel> e)
        {
            // Builds one item per row, in row order. The row's stored key, 0 for a new line, tells
            // add from update.
            var _list =new List<inv_inventory_check_item>();
            foreach (var _model in e)
            {
                var _orderItme = new inv_inventory_check_item();
                _orderItme.pk = _model.Pk;
                _orderItme.f_cost_money = _model.CostMoney;
                _orderItme.f_cost_price = _model.CostPrice;
                _orderItme.f_inventory_amount = _model.InvertoryNumber;
                // Counted money reuses the row's cost money.
                _orderItme.f_inventory_money = _model.CostMoney;
                _orderItme.f_offset = _model.ProfitNumber;
                _orderItme.f_offset_money = _model.ProfitMoney;
                _orderItme.f_retail_money = _model.RetailMoney;
                _orderItme.f_retail_price = _model.RetailPrice;
                _orderItme.f_sys_amount = _model.SysNumber;
                // Book money is cost price times book quantity, for example 5 × 42 = 210.
                _orderItme.f_sys_money = _model.CostPrice * _model.SysNumber;
                _orderItme.i_goods = _model.CurrentGoods.pk;
                _orderItme.i_operate = PublicVariables.CurrentUser.pk;
                _orderItme.v_goods = _model.CurrentGoods.v_name;
                _orderItme.v_operate = PublicVariables.CurrentUser.v_name;
                _orderItme.v_goods_guid = _model.CurrentGoods.v_guid;
                _orderItme.v_barcode = _model.CurrentGoods.v_barcode;
                _orderItme.v_unit_name = _model.CurrentGoods.v_unit_name;
                _list.Add(_orderItme);
            }
            return _list;
        }

        /// <summary>
        /// 获取商品进价
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private decimal GetGoodsPurchasePrice(int id)
        {
            // Returns 0 when the goods is not found or has no purchase price.
            decimal _cost = 0.0m;
            var _model = GoodsManagement.Instance.GetGoodsModel(id);
            if (_model!=null)
            {
                _cost = _model.f_purchase_price == null ? 0.0m : _model.f_purchase_price.Value;
            }
            return _cost;
        }

        /// <summary>
        /// 获取盘点批次
        /// </summary>
        /// <returns></returns>
        private int GetCheckBatch() 
        {
            // The next batch is the highest stored batch plus one, starting at 1.
            var _batch = 0;
            var _model = InventoryManager.Instance.GetMaxCheckBatchModel();
            if (_model != null)
            {
                _batch = _model.i_invertory_count.Value + 1;
            }
            else
            {
                _batch = 1;
            }
            return _batch;
        }
        #endregion

        /// <summary>
        /// 数据搜索框键盘存储过程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridImport_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter and Tab move focus to the next element in the entry grid instead of their
            // default handling.
            if (e.Key == Key.Return|| e.Key == Key.Tab)
            {
                var _selectIndex = this.dataGridInput.SelectedIndex;
                var _focusElement = Keyboard.FocusedElement as UIElement;
                int _columIndex = 0;
                if (_focusElement == null)
                {
                    return;
                }
                e.Handled = true;
                _focusElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                _columIndex = dataGridInput.Columns.IndexOf(dataGridInput.CurrentColumn);

                var _textBoxEx = _focusElement as FenteTia.Controls.TextBoxs.ZenrarenTextBoxEx;
                if (_textBoxEx != null)
                {
                    // On the box named LoseQtyInput, the current column becomes the third selected
                    // cell's column. An empty value sends focus back when the row has no goods yet
                    // and forward otherwise.
                    if (_textBoxEx != null && _textBoxEx.Name == "LoseQtyInput")
                    {
                        var _cellInfo = dataGridInput.SelectedCells[2];
                        _columIndex = 2;
                        dataGridInput.CurrentColumn = _cellInfo.Column;
                        if (string.IsNullOrEmpty(_textBoxEx.InputValue))
                        {
                            if (this.SelectInvertoryItem.CurrentGoods == null || string.IsNullOrEmpty(this.SelectInvertoryItem.CurrentGoods.v_name))
                            {
                                _focusElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                                return;
                            }
                            _focusElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                            return;
                        }
                    }
                }

                if (dataGridInput.CurrentCell.Column == null)
                    return;
                // Leaving the column at display index 1 jumps to the WarehouseAmountInput box in
                // column 6 of the same row, focusing it and selecting its text.
                if (dataGridInput.CurrentCell.Column.DisplayIndex == 1)
                {
                    _focusElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    var _element = DataGridHelper.FindElementName(dataGridInput, 6, _selectIndex, "WarehouseAmountInput");
                    if(_element!=null)
                    {
                        var _cost = _element as FenteTia.Controls.TextBoxs.ZenrarenDecmalTextBoxEx;
                        if(_cost!=null)
                        {
                            _cost.Focus();
                            _cost.SelectAll();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 单据列表中导出excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExport_Click2(object sender, RoutedEventArgs e)
        {
            // Exports the order-list grid, and only when the current filter returned at least one
            // order.
            if (this.InventoryCheckList == null || this.InventoryCheckList.Count == 0)
            {
                MessageBoxHelper.MessageTipDialogWindow("当前条件下没有盘点单可以导出。", "提示");
                return;
            }
            ExportDataHelper.ExportDataGridSaveAs(true, tzxDataGrid);
        }

        /// <summary>
        /// 仓库选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CmbxWarehouse_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing warehouse recomputes every row that has goods from the new warehouse's
            // stock. Here both book and counted quantities take the stock value, with no
            // pending-sale subtraction, so each row's gain or loss becomes 0.
            foreach (var _invertory in InvertoryInputList)
            {
                if (_invertory == null || string.IsNullOrEmpty(_invertory.CurrentGoods.v_name))
                { continue; }
                // As in goods selection, a null or zero retail price leaves the row's price
                // unchanged.
                if (_invertory.CurrentGoods.f_retail_price != null && _invertory.CurrentGoods.f_retail_price != 0.0m)
                {
                    _invertory.RetailPrice = _invertory.CurrentGoods.f_retail_price.Value;
                }
                var _inventroyNum = 0.0m;
                _inventroyNum = InventoryRecordHelper.GetGoodsInventroyNum(this.SelectWarehouseItem.pk, _invertory.CurrentGoods.pk);
                _invertory.SysNumber = _inventroyNum;
                _invertory.InvertoryNumber = _inventroyNum;
                var _goodsPurchasePrice = GetGoodsPurchasePrice(_invertory.CurrentGoods.pk);
                _invertory.CostPrice = _goodsPurchasePrice;
                _invertory.CostMoney = _goodsPurchasePrice * _invertory.InvertoryNumber;
                _invertory.ProfitNumber = _invertory.InvertoryNumber - _invertory.SysNumber;
                _invertory.ProfitMoney = _invertory.ProfitNumber * _invertory.ProfitNumber;
                _invertory.RetailMoney = _invertory.InvertoryNumber * _invertory.RetailPrice;
            }
        }
    }
}
