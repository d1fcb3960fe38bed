/*
 * Edits per-goods commission rows for either one employee or one duty, chosen by a tab that a
 * staff setting reduces to a single visible page. Loading the window fills the duty grid, the duty
 * filter combo box and the goods-type combo box. A new duty filter reloads the employees, and any
 * change of employee, duty, tab, goods type or search text calls InitServeItem. InitServeItem
 * builds the row list on a worker task through CreateNewItemLists, pairing each goods item with
 * its stored commission row or a new default one. It applies the result on the UI thread only if
 * no later load has started, tracked by m_loadVersion. Single-row edits are saved through
 * ItemRato, and the select-all box writes every listed row: new rows one by one, stored rows in
 * one transaction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;

namespace VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeCommission
{
    /// <summary>
    /// 员工商品提成设置
    /// </summary>
    public partial class EmployeeGoodsCommission : WindowBase
    {
        #region 变量参数
        /// <summary>
        /// 加载窗口
        /// </summary>
        Visibility m_isBusyVisibility = Visibility.Collapsed;

        /// <summary>
        /// Bound visibility of the busy indicator; InitServeItem and UpdateItemPushMoneyList set it
        /// to Visible while they work and back to Collapsed when they finish.
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return m_isBusyVisibility; }
            set
            {
                this.m_isBusyVisibility = value;
                OnPropertyChanged("IsBusyVisibility");
            }
        }

        /// <summary>
        /// 选择员工数据
        /// </summary>
        public GarviTro.emp_staff_info selectEmployeeData;

        /// <summary>
        /// Employee whose rows are shown on tab index 0; InitServeItem returns early while it is
        /// null on that tab, and CreateNewItemLists reads its pk and v_name.
        /// </summary>
        public GarviTro.emp_staff_info SelectEmployeeData
        {
            get { return selectEmployeeData; }
            set
            {
                selectEmployeeData = value;
                OnPropertyChanged("SelectEmployeeData");
            }
        }

        /// <summary>
        /// 员工数据
        /// </summary>
        List<GarviTro.emp_staff_info> m_employeeDataLists;

        /// <summary>
        /// Employees of the duty chosen in the filter combo box, reloaded by
        /// comoboxDutyList_SelectionChanged.
        /// </summary>
        public List<GarviTro.emp_staff_info> EmployeeDataLists
        {
            get { return m_employeeDataLists; }
            set
            {
                m_employeeDataLists = value;
                OnPropertyChanged("EmployeeDataLists");
            }
        }

        /// <summary>
        /// 选择岗位数据
        /// </summary>
        public GarviTro.base_duty_info selectDutyData;

        /// <summary>
        /// Duty whose rows are shown on tab index 1, playing there the role SelectEmployeeData
        /// plays on tab index 0.
        /// </summary>
        public GarviTro.base_duty_info SelectDutyData
        {
            get { return selectDutyData; }
            set
            {
                selectDutyData = value;
                OnPropertyChanged("SelectDutyData");
            }
        }

        /// <summary>
        /// 岗位数据
        /// </summary>
        public List<GarviTro.base_duty_info> dutyDataLists;

        public List<GarviTro.base_duty_info> DutyDataLists
        {
            get { return dutyDataLists; }
            set
            {
                dutyDataLists = value;
                OnPropertyChanged("DutyDataLists");
            }
        }

        /// <summary>
        /// 下拉框岗位列表
        /// </summary>
        public List<GarviTro.base_duty_info> cmbDutyDataList;

        /// <summary>
        /// Duty filter list built by InitComboBox: a leading entry with pk 0 and name 全部, then the
        /// entries of DutyDataLists.
        /// </summary>
        public List<GarviTro.base_duty_info> CmbDutyDataList
        {
            get { return cmbDutyDataList; }
            set
            {
                cmbDutyDataList = value;
                OnPropertyChanged("CmbDutyDataList");
            }
        }

        /// <summary>
        /// 下拉框选择的数据
        /// </summary>
        public GarviTro.base_duty_info cmbDutyData;

        /// <summary>
        /// comoboxDutyList_SelectionChanged returns early while this is null; otherwise its pk
        /// selects the employees to list.
        /// </summary>
        public GarviTro.base_duty_info CmbDutyData
        {
            get { return cmbDutyData; }
            set
            {
                cmbDutyData = value;
                OnPropertyChanged("CmbDutyData");
            }
        }

        /// <summary>
        /// 商品类别
        /// </summary>
        public List<GarviTro.base_goods_type> cmbServeDataList;

        /// <summary>
        /// Goods types from GetTypeModelList(1), ordered by v_no in InitDutyComboBox.
        /// </summary>
        public List<GarviTro.base_goods_type> CmbServeDataList
        {
            get { return cmbServeDataList; }
            set
            {
                cmbServeDataList = value;
                OnPropertyChanged("CmbServeDataList");
            }
        }

        /// <summary>
        /// 选商品类别
        /// </summary>
        public GarviTro.base_goods_type cmbServeData;

        /// <summary>
        /// Goods type whose v_no limits the goods loaded by InitServeItem; while it is null no load
        /// starts.
        /// </summary>
        public GarviTro.base_goods_type CmbServeData
        {
            get { return cmbServeData; }
            set
            {
                cmbServeData = value;
                OnPropertyChanged("CmbServeData");
            }
        }

        /// <summary>
        /// 选择的商品数据
        /// </summary>
        public GarviTro.emp_goods_push_money selectServeData;

        /// <summary>
        /// Commission row selected in the grid; ItemRato saves exactly this row, and
        /// SelectItem_Click sets it to null before a bulk change.
        /// </summary>
        public GarviTro.emp_goods_push_money SelectServeData
        {
            get { return selectServeData; }
            set
            {
                selectServeData = value;
                OnPropertyChanged("SelectServeData");
            }
        }

        /// <summary>
        /// 商品列表
        /// </summary>
        public ObservableCollection<GarviTro.emp_goods_push_money> employeeItemDataLists;

        /// <summary>
        /// Rows shown in the commission grid. Loads replace the whole instance rather than editing
        /// it, so this property's change notification is what carries the new rows to bindings.
        /// </summary>
        public ObservableCollection<GarviTro.emp_goods_push_money> EmployeeItemDataLists
        {
            get { return employeeItemDataLists; }
            set
            {
                employeeItemDataLists = value;
                OnPropertyChanged("EmployeeItemDataLists");
            }
        }

        /// <summary>
        /// 是否全选
        /// </summary>
        private bool m_isCheckAll;

        /// <summary>
        /// State of the select-all box. After each load it is true only when no listed row has
        /// i_enabled 0, and SelectItem_Click reads it to choose the value written to every row.
        /// </summary>
        public bool IsCheckAll
        {
            get { return m_isCheckAll; }
            set
            {
                this.m_isCheckAll = value;
                OnPropertyChanged("IsCheckAll");
            }
        }

        /// <summary>
        /// 员工列表
        /// </summary>
        private List<GarviTro.emp_staff_info> cmbEmployeeDataList;

        /// <summary>
        /// 商品基础数据
        /// </summary>
        public List<GarviTro.base_goods_info> ServeDataLists;

        /// <summary>
        /// 商品加载序号
        /// </summary>
        private int m_loadVersion;
        #endregion

        #region 构造函数
        public EmployeeGoodsCommission()
        {
            // The row collection exists before InitializeComponent, so InitServeItem can call
            // Clear on it even when no load has finished yet.
            this.employeeItemDataLists = new ObservableCollection<GarviTro.emp_goods_push_money>();
            this.cmbEmployeeDataList = new List<GarviTro.emp_staff_info>();
            this.ServeDataLists = null;
            InitializeComponent();
        }
        #endregion

        #region 事件

        /// <summary>
        /// 加载页面
        /// </summary>
        /// <param name="sender"></param> 
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            IsBusyVisibility = Visibility.Collapsed;
            // Duties are loaded before InitComboBox, which copies them into the filter list.
            DutyDataLists = GarviTro.BLL.BaseDataManagement
                .DutyManager.Instance.GetDutyInfoModelList();
            // Selecting the first duty raises zenrarenDataGridDuty_SelectionChanged and so
            // InitServeItem, whose guards stop it until a goods type and the needed employee or
            // duty are set.
            zenrarenDataGridDuty.SelectedIndex = 0;
            zenrarenDataGridDuty.Focus();
            InitComboBox();
            InitDutyComboBox();
            // InitTabType runs last, so a tab switch it causes reloads with the goods type already
            // chosen by InitDutyComboBox.
            InitTabType();
        }

        /// <summary>
        /// 岗位列表初始化
        /// </summary>
        private void InitComboBox()
        {
            try
            {
                CmbDutyDataList = new List<GarviTro.base_duty_info>();
                GarviTro.base_duty_info info = new GarviTro.base_duty_info();
                // The pk 0 entry heads the list; when it is the selection, pk 0 is what
                // comoboxDutyList_SelectionChanged passes to GetEmployeeInfoModelLists.
                info.pk = 0;
                info.v_name = "全部";
                info.v_no = null;
                CmbDutyDataList.Add(info);
                comoboxDutyList.SelectedIndex = 0;
                // With no duties loaded, the list keeps only the leading entry.
                if (DutyDataLists != null)
                {
                    CmbDutyDataList.AddRange(DutyDataLists);
                }
            }
            catch (Exception Ex)
            {
                // Logs the inner exception's message when there is one, else the outer message,
                // and the window carries on with whatever the list already held.
                string strErr = Ex.InnerException == null ? Ex.Message : Ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "员工商品提成设置，初始化列表参数出现异常：" + strErr, Ex);
            }
        }

        /// <summary>
        /// 员工数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comoboxDutyList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No employees are loaded until the filter has a selection.
            if (CmbDutyData == null) return;
            EmployeeDataLists = GarviTro.BLL.EmployeeManagement
               .EmployeeManager.Instance.GetEmployeeInfoModelLists(CmbDutyData.pk);
            // Selecting the first employee fires zenrarenDataGrid_SelectionChanged, which loads
            // that employee's goods.
            this.zenrarenDataGrid.SelectedIndex = 0;
            this.zenrarenDataGrid.Focus();
            // SelectionChanged is a bubbling routed event; marking it handled keeps it from
            // reaching SelectionChanged handlers on ancestor elements.
            e.Handled = true;
        }

        /// <summary>
        /// 商品类型初始化
        /// </summary>
        private void InitDutyComboBox()
        {
            try
            {
                CmbServeDataList = new List<GarviTro.base_goods_type>();
                // Sorting by v_no makes the entry selected below the type with the lowest code.
                CmbServeDataList = GarviTro.BLL.GoodsManagement
                    .GoodsManagement.Instance.GetTypeModelList(1).OrderBy(x => x.v_no).ToList();
                if (CmbServeDataList != null || CmbServeDataList.Count != 0)
                {
                    // Selecting the first type raises comoboxServerKind_SelectionChanged, which
                    // starts a goods load through InitServeItem.
                    comoboxServerKind.SelectedIndex = 0;
                    // ServeDataLists starts as every goods item sorted by v_no; each applied load
                    // in InitServeItem later replaces it with that load's filtered goods.
                    ServeDataLists = GarviTro.BLL.GoodsManagement
                        .GoodsManagement.Instance.GetGoodsModelList().OrderBy(x => x.v_no).ToList();
                }
            }
            catch (Exception Ex)
            {
                string strErr = Ex.InnerException == null ? Ex.Message : Ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "员工商品提成设置，初始化列表参数出现异常：" + strErr, Ex);
            }
        }

        /// <summary>
        /// 商品列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comoboxServerKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            InitServeItem();
        }

        /// <summary>
        /// Starts a reload of the rows for the current goods type, tab, employee or duty, and
        /// search text. Each call takes a new number from m_loadVersion, and the UI-thread callback
        /// applies its rows only if that number is still the latest, so a slow earlier load cannot
        /// overwrite a newer one. Example: calls numbered 4 and 5 overlap; when 4 finishes after 5
        /// it sees m_loadVersion 5 and returns without touching the grid.
        /// </summary>
        private void InitServeItem()
        {
            if (CmbServeData == null) return;
            // Tab index 0 needs an employee; any other index needs a duty.
            if (TabControlType.SelectedIndex == 0)
            {
                if (SelectEmployeeData == null) return;

            }
            else
            {
                if (SelectDutyData == null) return;
            }
            GarviTro.BLL.EmployeeManagement
                .EmployeeManager.Instance.deleteGoodsItemPushMoneyListsByItemType();
            // The search text and tab index are read here and captured, because WPF controls may
            // only be accessed from the UI thread, not from the worker.
            string searchStr = zenrarenTextBoxExSearch.Text.Trim();
            int m_type = TabControlType.SelectedIndex;
            // Prefix increment: with m_loadVersion at 3, both it and loadVersion become 4.
            int loadVersion = ++m_loadVersion;
            IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Goods are fetched by the selected type's v_no, with an empty second
                    // argument.
                    var goodsLists = GarviTro.BLL.GoodsManagement
                        .GoodsManagement.Instance.GetGoodsModelList(CmbServeData.v_no, "");
                    if (!string.IsNullOrEmpty(searchStr))
                    {
                        // The search text is upper-cased and then matched against the short code
                        // with a case-sensitive Contains. A short code stored with lower-case
                        // letters will not match, and a goods row with a null short code does not
                        // match.
                        goodsLists = goodsLists.Where(x => x.v_short_code != null && x.v_short_code.Contains(searchStr.ToUpper())).ToList();
                    }
                    // CreateNewItemLists runs on the worker and reads SelectEmployeeData or
                    // SelectDutyData at the moment it runs.
                    var itemLists = CreateNewItemLists(goodsLists, m_type); //提成数据
                    // The result is applied on the UI thread at Background priority, which runs
                    // after pending input and render work.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                    {
                        // A superseded load drops its result and leaves the busy indicator to the
                        // later load.
                        if (loadVersion != m_loadVersion) return;
                        ServeDataLists = goodsLists;
                        if (ServeDataLists == null)
                        {
                            IsBusyVisibility = Visibility.Collapsed;
                            return;
                        }
                        //商品数据
                        EmployeeItemDataLists.Clear();
                        EmployeeItemDataLists = new ObservableCollection<GarviTro.emp_goods_push_money>(itemLists);
                        if (itemLists != null)
                        {
                            // IsCheckAll becomes true when no row has i_enabled 0, an empty list
                            // included; for example, rows with i_enabled 1, 1, 0 give false.
                            var isEnabled = itemLists.Where(x => x.i_enabled == 0).FirstOrDefault();
                            if (isEnabled == null)
                            {
                                IsCheckAll = true;
                            }
                            else
                            {
                                IsCheckAll = false;
                            }
                        }
                        IsBusyVisibility = Visibility.Collapsed;
                    }));
                }
                catch (Exception Ex)
                {
                    string strErr = Ex.InnerException == null ? Ex.Message : Ex.InnerException.Message;
                    QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "员工商品提成设置，初始化商品出现异常：" + strErr, Ex);
                    // On failure only the latest load hides the busy indicator, as in the version
                    // check above.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (loadVersion == m_loadVersion) IsBusyVisibility = Visibility.Collapsed;
                    }));
                }
            });
        }

        /// <summary>
        /// 创建商品数据
        /// </summary>
        /// <param name="item">商品基础数据</param>
        /// <param name="type">类型：0员工，1岗位</param>
        /// <returns></returns>
        private List<GarviTro.emp_goods_push_money> CreateNewItemLists(List<GarviTro.base_goods_info> item, int type)
        {
            // Builds one row per goods item, in input order. Type 0 looks rows up and names them
            // for SelectEmployeeData, type 1 for SelectDutyData; the constant 1 passed to
            // GetItemPushMoneyModels matches the i_item_type of 1 given to new rows.
            List<GarviTro.emp_goods_push_money> moneyLists = new List<GarviTro.emp_goods_push_money>();
            GarviTro.emp_goods_push_money itemInfo = null;
            foreach (var info in item)
            {
                if (type == 0)
                {
                    itemInfo = GarviTro.BLL.EmployeeManagement
                       .EmployeeManager.Instance.GetItemPushMoneyModels(type, 1, SelectEmployeeData.pk, info.pk);
                }
                else
                {
                    itemInfo = GarviTro.BLL.EmployeeManagement
                       .EmployeeManager.Instance.GetItemPushMoneyModels(type, 1, SelectDutyData.pk, info.pk);
                }
                // With no stored row, a new row is made, enabled by default and copying the goods
                // item's own commission style. Its pk is not assigned here, and SelectItem_Click
                // treats a pk not above 0 as not yet stored.
                if (itemInfo == null)
                {
                    itemInfo = new GarviTro.emp_goods_push_money();
                    itemInfo.i_item_type = 1;
                    itemInfo.v_item_no = info.v_no;
                    itemInfo.v_item_name = info.v_name;
                    itemInfo.v_item_short_code = info.v_short_code;
                    itemInfo.i_item_pk = info.pk;
                    itemInfo.i_model_type = type;
                    itemInfo.i_enabled = 1;
                    if (type == 0)
                    {
                        itemInfo.i_model_pk = SelectEmployeeData.pk;
                        itemInfo.v_model_name = SelectEmployeeData.v_name;
                    }
                    else
                    {
                        itemInfo.i_model_pk = SelectDutyData.pk;
                        itemInfo.v_model_name = SelectDutyData.v_name;
                    }
                    itemInfo.i_fzdktc_type = info.i_brokerage_style;
                    // Style 0 puts f_brokerage_params into f_fzdktc_money, and any other style
                    // puts it into f_fzdktc_rato, zeroing the other field. Example: style 0 with
                    // params 5 gives money 5 and rato 0; style 1 with params 5 gives money 0 and
                    // rato 5.
                    if (info.i_brokerage_style == 0)
                    {
                        itemInfo.f_fzdktc_money = info.f_brokerage_params;
                        itemInfo.f_fzdktc_rato = decimal.Zero;
                    }
                    else
                    {
                        itemInfo.f_fzdktc_money = decimal.Zero;
                        itemInfo.f_fzdktc_rato = info.f_brokerage_params;
                    }
                }
                else
                {
                    // A stored row keeps its commission values; only the goods and model display
                    // names are refreshed, and the model name follows the row's own i_model_type.
                    itemInfo.v_item_name = info.v_name;
                    itemInfo.v_item_short_code = info.v_short_code;
                    if (itemInfo.i_model_type == 0)
                    {
                        itemInfo.v_model_name = SelectEmployeeData.v_name;
                    }
                    else
                    {
                        itemInfo.v_model_name = SelectDutyData.v_name;
                    }
                }
                moneyLists.Add(itemInfo);
            }
            return moneyLists;
        }

        /// <summary>
        /// 文本框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenDecmalTextBoxEx_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only the decimal text box type leads to a save; other senders are ignored.
            var item = sender as FenteTia.Controls.TextBoxs.ZenrarenDecmalTextBoxEx;
            if (item == null) return;
            ItemRato();
        }

        /// <summary>
        /// Saves the selected row. It looks for a stored row by the selected row's model type,
        /// model pk and goods pk, adds the selected row when none exists and updates it otherwise,
        /// and in both cases then calls UpdateEmpGoodCommission with the selected row's pk. The
        /// three keys are read with .Value, which throws when a key is null, so each must be set.
        /// </summary>
        private void ItemRato()
        {
            if (SelectServeData == null) return;
            var itemInfo = GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance
                .GetItemPushMoneyModels(SelectServeData.i_model_type.Value, 1, SelectServeData.i_model_pk.Value, SelectServeData.i_item_pk.Value);
            if (itemInfo == null)
            {
                GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.AddItemPushMoney(SelectServeData);
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateEmpGoodCommission(SelectServeData.pk.ToString());
            }
            else
            {
                GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.UpdateItemPushMoney(SelectServeData);
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateEmpGoodCommission(SelectServeData.pk.ToString());
            }
        }

        private void ZenrarenComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection change on this combo box saves the selected row through ItemRato, and
            // does nothing when no row is selected.
            if (SelectServeData == null) return;
            ItemRato();
        }

        /// <summary>
        /// 切换类别
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabControlType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // InitServeItem uses the tab index as the model type: 0 for an employee, 1 for a duty.
            InitServeItem();
        }

        /// <summary>
        /// 复制提成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // Opens the matching copy dialog modally, owned by this window, with itemType 1; tab
            // indexes other than 0 and 1 open nothing.
            if (TabControlType.SelectedIndex == 0)
            {
                var win = new EmployeeCommissionCopy();
                win.m_model = SelectEmployeeData;
                win.itemType = 1;
                win.Owner = this;
                win.ShowDialog();
            }
            else if (TabControlType.SelectedIndex == 1)
            {
                var win = new DutyCommissionCopy();
                win.m_model = selectDutyData;
                win.itemType = 1;
                win.Owner = this;
                win.ShowDialog();
            }
        }

        /// <summary>
        /// 数据基础数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // IsCheckAll is reset before the reload, and the applied load sets it again from the
            // new rows.
            IsCheckAll = false;
            InitServeItem();
            e.Handled = true;
        }

        /// <summary>
        /// 提成数据基础数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenDataGridDuty_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            InitServeItem();
            e.Handled = true;
        }

        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenTextBoxExSearch_OnSearch(object sender, FenteTia.Controls.TextBoxs.SearchEventArgs e)
        {
            InitServeItem();
        }

        /// <summary>
        /// 全选/全清
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectItem_Click(object sender, RoutedEventArgs e)
        {
            // With the selection cleared, the handlers that save the selected row through ItemRato
            // return early while the rows are rewritten.
            SelectServeData = null;
            if (EmployeeItemDataLists != null && EmployeeItemDataLists.Count > 0)
            {
                List<GarviTro.emp_goods_push_money> addItemLists = new List<GarviTro.emp_goods_push_money>();
                List<GarviTro.emp_goods_push_money> updateItemLists = new List<GarviTro.emp_goods_push_money>();
                foreach (var item in EmployeeItemDataLists)
                {
                    // IsCheckAll false writes i_enabled 0 to every row; true writes 1.
                    if (IsCheckAll == false)
                    {
                        item.i_enabled = 0;
                    }
                    else
                    {
                        item.i_enabled = 1;
                    }
                    // Rows with pk above 0 are stored and go to the batch update. The others are
                    // added and reported one at a time right here, and are also collected in
                    // addItemLists.
                    if (item.pk > 0)
                    {
                        updateItemLists.Add(item);
                    }
                    else
                    {
                        addItemLists.Add(item);
                        GarviTro.BLL.EmployeeManagement.EmployeeManager.Instance.AddItemPushMoney(item);
                        ElmeVia.Modules.WebManager.WebServiceManager.Instance.UpdateEmpGoodCommission(item.pk.ToString());
                    }
                }
                UpdateItemPushMoneyList(addItemLists, updateItemLists);
            }
        }

        /// <summary>
        /// 批量更新
        /// </summary>
        /// <param name="addItemLists">插入数据</param>
        /// <param name="updateItemLists">更新数据</param>
        private void UpdateItemPushMoneyList(List<GarviTro.emp_goods_push_money> addItemLists,
            List<GarviTro.emp_goods_push_money> updateItemLists)
        {
            // Shows the busy indicator; the worker task then queues the database work straight
            // back onto the UI thread at Background priority, so the work runs on the UI thread
            // after pending render work.
            IsBusyVisibility = Visibility.Visible;
            Task.Factory.StartNew(() =>
            {
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    // A new context and transaction cover the bulk update, SaveChanges and the web
                    // call, so an exception in any of them leads to the rollback below.
                    using (GarviTro.zenraren_vip_proEntitiesConn helper = new GarviTro.zenraren_vip_proEntitiesConn())
                    {
                        using (var transaction = helper.Database.BeginTransaction())
                        {
                            bool failed = false;
                            try
                            {
                                // Lazy loading, proxy creation and automatic change detection are
                                // turned off for this context before the bulk update.
                                helper.Configuration.LazyLoadingEnabled = false;
                                helper.Configuration.ProxyCreationEnabled = false;
                                helper.Configuration.AutoDetectChangesEnabled = false;
                                helper.BulkUpdate<GarviTro.emp_goods_push_money>(updateItemLists);
                                helper.Configuration.AutoDetectChangesEnabled = false;
                                helper.Configuration.ValidateOnSaveEnabled = false;
                                helper.SaveChanges();
                                // The batch web call sends only the first row's pk and i_enabled;
                                // SelectItem_Click writes the same i_enabled to every row in the
                                // list.
                                if (updateItemLists != null && updateItemLists.Count > 0)
                                {
                                    ElmeVia.Modules.WebManager.WebServiceManager.Instance.
                                        EmpBatchUpdateEnabledGoodsCommission(updateItemLists[0].pk.ToString(), updateItemLists[0].i_enabled.ToString());
                                }
                                transaction.Commit();
                            }
                            catch (Exception Ex)
                            {
                                // Errors are logged and shown after the rollback, and the rows are
                                // reloaded from the database below.
                                transaction.Rollback();
                                failed = true;
                                string strErr = Ex.InnerException == null ? Ex.Message : Ex.InnerException.Message;
                                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "员工商品提成设置，批量更新出现异常：" + strErr, Ex);
                                MessageBoxHelper.Show("批量更新失败：" + strErr, "提示");
                            }
                            // addItemLists is not read here: it is cleared and reused to copy the
                            // current rows into a new collection. Assigning that collection raises
                            // EmployeeItemDataLists' change notification, which bindings need to
                            // pick up the new i_enabled values.
                            addItemLists.Clear();
                            addItemLists.AddRange(EmployeeItemDataLists);
                            EmployeeItemDataLists = new ObservableCollection<GarviTro.emp_goods_push_money>(addItemLists);
                            IsBusyVisibility = Visibility.Collapsed;
                            if (failed) InitServeItem();
                        }
                    }
                }));
            });
        }

        /// <summary>
        /// 编辑区域
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ServeData_Click(object sender, RoutedEventArgs e)
        {
            if (SelectServeData == null) return;
            ItemRato();
        }

        /// <summary>
        /// 判断提成类型
        /// </summary>
        private void InitTabType()
        {
            // Reads the staff setting stored under the employee-or-duty commission key.
            string itemPush = ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting
                .GetStaffManagerSettingForKey(ElmeVia.Modules.ParameterSetting.EmployeeParameterSetting.i_enabled_staff_or_Duty_commission);
            // The value 员工 hides the employee tab and selects the duty tab; any other value, null
            // included, hides the duty tab and selects the employee tab. A change of selected tab
            // raises TabControlType_SelectionChanged and so a reload.
            if (itemPush != null && itemPush == "员工")
            {
                TabItemEmpComms.Visibility = System.Windows.Visibility.Collapsed;
                TabItemDutyComms.IsSelected = true;
            }
            else
            {
                TabItemDutyComms.Visibility = System.Windows.Visibility.Collapsed;
                TabItemEmpComms.IsSelected = true;
            }
        }
        #endregion
    }
}
