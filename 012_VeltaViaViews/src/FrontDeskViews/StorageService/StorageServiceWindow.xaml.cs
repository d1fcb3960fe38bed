/*
 * Runs the front-desk storage window. It builds two navigation trees, one for pickup status and
 * one for storage location, and fills a grid of stored-item records from StorageServiceManager.
 * Button clicks add, collect, edit, process or soft-delete the selected record. Every grid load
 * goes through the StorageItemsList setter, which replaces the whole list and raises a change
 * notification so the binding picks up the new rows. Record actions first check i_status (0, 1 and
 * 2 match the status tree's nodes), then open a modal dialog or call UpdateStorageItems, write a
 * log entry naming the current operator, and reload the list. The search bar combines a date-range
 * preset, a state combo, free text and two mutually exclusive overdue checkboxes.
 */
using System;
using System.Windows;
using FenteTia.Template;
using System.Collections.ObjectModel;
using VeltaVia.Modules.StaticVariables;
using System.Collections.Generic;
using GarviTro.BLL.StorageServiceManagement;
using LogManager = VeltaVia.Modules.LogManager;
using System.Windows.Controls;
using FenteTia.Controls.DataGrids;
using System.Windows.Input;
using GarviTro;

namespace VeltaVia.Views.FrontDeskViews.StorageService
{
    /// <summary>
    /// StorageServiceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StorageServiceWindow : WindowBase
    {
        /// <summary>
        /// Backing fields for the bound properties. The constructor creates all three, so they are
        /// non-null unless a setter is handed null.
        /// </summary>
        private ObservableCollection<StorageStatus> _StorageStatusList;
        private List<storage_items> _StorageItemsList;
        private ObservableCollection<StorageLocation> _ItemsLocationList;

        /// <summary>
        /// Root nodes of the status tree. The collection is filled in place by Add, so its own
        /// notifications reach the view; the setter only matters when the whole collection is
        /// swapped.
        /// </summary>
        public ObservableCollection<StorageStatus> StorageStatusList
        {
            get
            {
                return _StorageStatusList;
            }
            set
            {
                _StorageStatusList = value;
                this.OnPropertyChanged("StorageStatusList");
            }
        }

        /// <summary>
        /// Rows of the grid. A plain List does not announce item changes, so only replacing the
        /// whole list through this setter refreshes the view. Every loader in this window works
        /// that way.
        /// </summary>
        public List<storage_items> StorageItemsList
        {
            get
            {
                return _StorageItemsList;
            }
            set
            {
                _StorageItemsList = value;
                this.OnPropertyChanged("StorageItemsList");
            }
        }

        /// <summary>
        /// Root nodes of the location tree. It is cleared and refilled in place by
        /// loadStoragLocationTree, so its own collection notifications update the view.
        /// </summary>
        public ObservableCollection<StorageLocation> ItemsLocationList
        {
            get
            {
                return _ItemsLocationList;
            }
            set
            {
                _ItemsLocationList = value;
                this.OnPropertyChanged("ItemsLocationList");
            }
        }

        /// <summary>
        /// Counter handed to each add dialog. It cycles through 1 to 9 and then wraps to 0 (see
        /// BtnAdd_Click).
        /// </summary>
        public int code = 0;

        public StorageServiceWindow()
        {
            // The collections are created before InitializeComponent, so anything bound to them
            // during XAML setup sees empty collections rather than null.
            _StorageStatusList = new ObservableCollection<StorageStatus>();
            _StorageItemsList = new List<storage_items>();
            _ItemsLocationList = new ObservableCollection<StorageLocation>();
            InitializeComponent();
        }

        /// <summary>
        /// Load order: fill the date presets (selecting the first one), set the state combo, build
        /// both trees, then load every record into the grid.
        /// </summary>
        private void winStorageService_Loaded(object sender, RoutedEventArgs e)
        {
            setDateValue();
            comboBoxExState.SelectedIndex = 3;
            loadStorageServiceTree();
            loadStorageStatesList(true);
        }
        #region  加载存包状态样式树 
        /// <summary>
        /// 加载存包状态样式树
        /// </summary>
        public void loadStorageServiceTree()
        {
            // The status tree has one root node with No "-1" and three children with No "0", "2"
            // and "1". The tree selection handler parses No as an int, so every node here must
            // stay numeric. The child order is the display order, not numeric order.
            StorageStatus storageStatus = new StorageStatus();
            storageStatus.No = "-1";
            storageStatus.Name = "存包信息";
            storageStatus.StorageStatusList = new List<StorageStatus>();

            StorageStatus items = new StorageStatus();
            items.No = "0";
            items.Name = "未取";
            storageStatus.StorageStatusList.Add(items);
            items = new StorageStatus();
            items.No = "2";
            items.Name = "已处理";
            storageStatus.StorageStatusList.Add(items);

            items = new StorageStatus();
            items.No = "1";
            items.Name = "已取";
            storageStatus.StorageStatusList.Add(items);
            this.StorageStatusList.Add(storageStatus);
            // Ends by building the location tree, so the single call from Loaded fills both trees.
            loadStoragLocationTree();
        }
        /// <summary>
        /// 加载存包位置样式树
        /// </summary>
        public void loadStoragLocationTree()
        {
            // Clearing first lets this method run again after the type and location dialogs close,
            // rebuilding the tree instead of appending a second root.
            ItemsLocationList.Clear();
            StorageLocation storage = new StorageLocation();
            storage.v_no = "-1";
            storage.v_name = "存包位置";
            // The children are storage_items_location records, while the root is a
            // StorageLocation. The location selection handler relies on that difference to tell
            // the root from a real location.
            storage.StorageLocationList = StorageServiceManager.Instance.getItemsLocationList();
            ItemsLocationList.Add(storage);
        }

        /// <summary>
        /// 加载存包状态列表
        /// </summary>
        /// <param name="isAll"></param>
        /// <param name="status"></param>
        public void loadStorageStatesList(bool isAll, int status = 0)
        {
            // Callers that want every record pass isAll true with the default status 0. Only the
            // status tree passes isAll false together with a specific status.
            StorageItemsList = StorageServiceManager.Instance.getStorageStatesAllGoods(isAll, status);//存包状态列表
        }
        /// <summary>
        /// 加载存包位置列表
        /// </summary>
        /// <param name="pk">位置ID</param>
        private void loadStorageLocationList(int pk)
        {
            // Replaces the grid rows with the records stored at one location, identified by its pk
            // from the location tree.
            StorageItemsList = StorageServiceManager.Instance.getStorageLocationAllGoods(pk);
        }
        #endregion
        #region  添加按钮
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            //没有数据返回
            System.Collections.Generic.List<storage_items_location> resx = StorageServiceManager.Instance.getItemsLocationList();
            // Adding is blocked unless at least one storage location and one storage type exist,
            // since the edit dialog has nothing to offer otherwise.
            if (resx == null || resx.Count == 0)
            {
                MessageBoxHelper.ShowWarningMessage("未添加存包位置，请联系管理人员！");
                return;
            }
            System.Collections.Generic.List<storage_items_type> resy = StorageServiceManager.Instance.getItemsTypeList();
            if (resy == null || resy.Count == 0)
            {
                MessageBoxHelper.ShowWarningMessage("未添加存包类型，请联系管理人员！");
                return;
            }
            string str = string.Format("({0})[{1}]操作[添加存包]，这次操作的内存包信息为", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            LogManager.SystemLogger.InsertLoggerToSystem(Constants.Debug.ToString(), str, 0);

            StorageServiceEditWindow StorageServiceEditWindow = new StorageServiceEditWindow();
            // Advances the counter before each add. Starting at 0, successive clicks give 1, 2, …
            // 9, then 0, then 1 again.
            if (code < 9)
            {
                code += 1;
            }
            else
            {
                code = 0;
            }
            StorageServiceEditWindow.code = code;
            StorageServiceEditWindow.isAddOrUpdate = false;
            StorageServiceEditWindow.ShowDialog();
            // Reloads all records after the dialog closes, whether or not anything was saved.
            loadStorageStatesList(true);


        }
        #endregion
        #region 取包按钮
        private void btnGet_Click(object sender, RoutedEventArgs e)
        {
            // A selection that is not a storage_items row falls through to the as-cast check below
            // and returns silently, with no warning.
            if (tzxDataGrid.SelectedItem == null)
            {
                MessageBoxHelper.ShowWarningMessage("没有选定项！");
                return;
            }
            storage_items storageModel = tzxDataGrid.SelectedItem as storage_items;
            #region 空判断
            if (storageModel == null)
            {
                return;
            }
            #endregion 
            // Status 1 marks a record as already collected, so a second collection is refused.
            if (storageModel.i_status == 1)
            {
                MessageBoxHelper.ShowWarningMessage("该客户在此操作前已完成取包操作，无需再次操作！");
                return;
            }
            if (MessageBoxHelper.ShowMessageBoxConfirm("确定取走[" + storageModel.v_kh_name + "]的包吗？客户：[" + storageModel.v_kh_name + "]") == false)
            {
                return;
            }
            // The collection fields are written onto the grid's own row object before the update
            // call. If the update fails, the reload at the end replaces that object with fresh
            // data from the manager.
            storageModel.i_status = 1;
            storageModel.t_lq_time = DateTime.Now;
            storageModel.i_lq_operator_pk = PublicVariables.CurrentUser.pk; ;
            storageModel.v_lq_operator_name = PublicVariables.CurrentUser.v_name;
            bool result = StorageServiceManager.Instance.UpdateStorageItems(storageModel);
            if (result == true)
            {

                string str = string.Format("({0})[{1}]操作[客户取包]，这次操作客户【{2}】已完成[客户取包]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, storageModel.v_kh_name, storageModel.v_kh_name);
                LogManager.SystemLogger.InsertLoggerToSystem(Constants.Debug.ToString(), str, 0);
                MessageBoxHelper.ShowSuccessMessage("[客户取包]操作成功");
            }
            loadStorageStatesList(true);
        }
        #endregion
        #region 修改按钮
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            updateData();
        }

        private void updateData()
        {
            if (tzxDataGrid.SelectedItem == null)
            {
                MessageBoxHelper.ShowWarningMessage("没有选定项！");
                return;
            }
            storage_items storageModel = tzxDataGrid.SelectedItem as storage_items;
            #region 空判断
            if (storageModel == null)
            {
                return;
            }
            #endregion 
            #region 判断是否更新本数据
            // Editing is refused for status 1 (collected) and status 2 (processed). Any other
            // status value reaches the dialog.
            if (storageModel.i_status == 1)
            {
                MessageBoxHelper.ShowWarningMessage("无法修改已经取走的客户内存包数据");
                return;
            }
            if (storageModel.i_status == 2)
            {
                MessageBoxHelper.ShowWarningMessage("无法修改已经处理的客户内存包数据");
                return;
            }
            #endregion
            StorageServiceEditWindow winStorageUpdate = new StorageServiceEditWindow();
            winStorageUpdate.Owner = this;
            winStorageUpdate.isAddOrUpdate = true;
            winStorageUpdate.m_StorageModel = storageModel;
            winStorageUpdate.ShowDialog();
            // The list is reloaded only when the dialog sets m_IsRefresh, so closing the dialog
            // without saving keeps the current grid and filter.
            if (winStorageUpdate.m_IsRefresh == true)
            {
                loadStorageStatesList(true);
            }
        }
        #endregion
        #region 处理按钮
        private void btnDealWith_Click(object sender, RoutedEventArgs e)
        {
            deal();
        }

        private void deal()
        {
            if (tzxDataGrid.SelectedItem == null)
            {
                MessageBoxHelper.ShowWarningMessage("没有选定项！");
                return;
            }
            storage_items storageModel = tzxDataGrid.SelectedItem as storage_items;
            #region 空判断
            if (storageModel == null)
            {
                return;
            }
            #endregion
            // Collected records cannot be processed. Records that were already processed (status
            // 2) may be processed again after the user confirms.
            if (storageModel.i_status == 1)
            {
                MessageBoxHelper.ShowWarningMessage("无法处理已经取走的客户内存包数据");
                return;
            }
            if (storageModel.i_status == 2)
            {
                if (MessageBoxHelper.ShowMessageBoxConfirm("该包已于25天前被工作人员开包并进行了处理,确认继续修改吗") == false)
                {
                    return;
                }
            }
            StorageServiceDealWithWindow StorageServiceDealWithWindow = new StorageServiceDealWithWindow();
            StorageServiceDealWithWindow.m_StorageModel = storageModel;
            StorageServiceDealWithWindow.Owner = this;
            StorageServiceDealWithWindow.ShowDialog();
            // The log entry is written once the dialog closes, whatever the user did in it.
            string str = string.Format("({0})[{1}]操作[处理存包],这次操作的处理包信息为：", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            LogManager.SystemLogger.InsertLoggerToSystem(Constants.Debug.ToString(), str, 0);
        }
        #endregion
        #region 删除按钮
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (tzxDataGrid.SelectedItem == null)
            {
                MessageBoxHelper.ShowWarningMessage("没有选定项！");
                return;
            }
            storage_items storageModel = tzxDataGrid.SelectedItem as storage_items;
            #region 空判断
            if (storageModel == null)
            {
                return;
            }
            #endregion
            // Only records with a nonzero status, meaning collected or processed, can be deleted,
            // and only after confirmation. Records still in storage (status 0) are refused.
            if (storageModel.i_status != 0)
            {

                if (MessageBoxHelper.ShowMessageBoxConfirm("确定要删除[" + storageModel.v_kh_name + "]存包[" + storageModel.v_wp_name + "]吗") == false)
                {
                    return;
                }
            }
            else
            {
                MessageBoxHelper.ShowWarningMessage("无法删除未取走的客户内存包数据");
                return;
            }
            // Deletion sets the i_delete flag and saves the record through UpdateStorageItems
            // rather than removing the row. The log line is written before the save result is
            // known.
            storageModel.i_delete = 1;
            string str = string.Format("({0})[{1}]操作[删除存物信息],这次操作客户[{2}]的存物[{3}]已被删除，删除时间为{4}", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, storageModel.v_kh_name, storageModel.v_wp_name, DateTime.Now);
            LogManager.SystemLogger.InsertLoggerToSystem(Constants.Debug.ToString(), str, 0);

            bool result = StorageServiceManager.Instance.UpdateStorageItems(storageModel);
            if (result == true)
            {
                MessageBoxHelper.ShowSuccessMessage("[删除]操作成功");
            }
            loadStorageStatesList(true);
        }
        #endregion
        #region 存包类型按钮
        private void btnStorageType_Click(object sender, RoutedEventArgs e)
        {
            // Closing the type dialog rebuilds the location tree afterwards.
            StorageTypeWindow StorageTypeWindow = new StorageTypeWindow();
            StorageTypeWindow.Owner = this;
            StorageTypeWindow.ShowDialog();
            string str = string.Format("({0})[{1}]操作[类型]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            LogManager.SystemLogger.InsertLoggerToSystem(Constants.Debug.ToString(), str, 0);
            this.loadStoragLocationTree();
        }
        #endregion
        #region 存包位置按钮
        private void btnStorageLocation_Click(object sender, RoutedEventArgs e)
        {
            // Locations may have been added or removed in this dialog, so the location tree is
            // rebuilt after it closes.
            StorageLocationWindow StorageLocationWindow = new StorageLocationWindow();
            StorageLocationWindow.Owner = this;
            StorageLocationWindow.ShowDialog();

            string str = string.Format("({0})[{1}]操作[存包位置]", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            LogManager.SystemLogger.InsertLoggerToSystem(Constants.Debug.ToString(), str, 0);
            this.loadStoragLocationTree();
        }
        #endregion
        #region 刷新按钮
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Reloads every record, dropping any tree filter or search result currently shown.
            loadStorageStatesList(true);
        }

        #endregion

        #region "存包状态"选择  树文本改变事件【treeViewNodeAllState_SelectedItemChanged】

        private void treeViewNodeAllState_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            StorageStatus Action = this.treeViewNodeAllState.SelectedItem as StorageStatus;
            // No selection, or the root node "-1", shows all records. A child node filters by its
            // parsed No; for example, the node with No "2" calls loadStorageStatesList(false, 2).
            if (Action == null || int.Parse(Action.No) == -1)
            {
                loadStorageStatesList(true);
            }
            else
            {
                loadStorageStatesList(false, int.Parse(Action.No));
            }
        }

        #endregion

        #region "存包位置"选择  树文本改变事件【treeViewNodeAllLocation_SelectedItemChanged】

        private void treeViewNodeAllLocation_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The root node is a StorageLocation, so this cast yields null for it, and selecting
            // the root shows all records. Only real location records filter by pk.
            storage_items_location Action = this.treeViewNodeAllLocation.SelectedItem as storage_items_location;
            if (Action == null)
            {
                loadStorageStatesList(true);
            }
            else
            {
                loadStorageLocationList(Action.pk);
            }
        }

        #endregion

        #region 时间段选择控件

        /// <summary>
        /// The switch in cmbSelectDate_SelectionChanged matches these exact texts, so a label must
        /// be changed in both places. Selecting index 0 makes today the default range.
        /// </summary>
        private void setDateValue()
        {
            cmbSelectDate.Items.Clear();
            cmbSelectDate.Items.Add("今天");
            cmbSelectDate.Items.Add("昨天");
            cmbSelectDate.Items.Add("前天");
            cmbSelectDate.Items.Add("本周");
            cmbSelectDate.Items.Add("上周");
            cmbSelectDate.Items.Add("上月");
            cmbSelectDate.Items.Add("本月");
            cmbSelectDate.SelectedIndex = 0;
        }

        #endregion

        #region "cmbSelectDate"时间选择改变事件【cmbSelectDate_SelectionChanged】
        private void cmbSelectDate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection, for example while the items are being cleared, is treated as the
            // first preset.
            string str = cmbSelectDate.SelectedItem == null ? "今天" : cmbSelectDate.SelectedItem.ToString(); ;
            switch (str)
            {
                case "今天":
                    dateTimeInputStartDate.SelectedDate = DateTime.Today;
                    dateTimeInputEndDate.SelectedDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd 23:59:59"));
                    break;
                case "昨天":
                    dateTimeInputStartDate.SelectedDate = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd 00:00:00"));
                    dateTimeInputEndDate.SelectedDate = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd 23:59:59"));
                    break;
                case "前天":
                    dateTimeInputStartDate.SelectedDate = DateTime.Parse(DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd 00:00:00"));
                    dateTimeInputEndDate.SelectedDate = DateTime.Parse(DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd 23:59:59"));
                    break;
                case "本周":
                    // (DayOfWeek + 6) % 7 gives the number of days since Monday: Sunday (0) gives
                    // 6, Monday (1) gives 0, Wednesday (3) gives 2. The range runs from that
                    // Monday at midnight to the end of today.
                    dateTimeInputStartDate.SelectedDate = DateTime.Parse(DateTime.Now.AddDays(0 - ((int)DateTime.Now.DayOfWeek + 6) % 7).ToString("yyyy-MM-dd 00:00:00"));
                    dateTimeInputEndDate.SelectedDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd 23:59:59"));
                    break;
                case "上周":
                    // Last week runs from the Monday seven days before this week's Monday to the
                    // day before this week's Monday, a Sunday, at 23:59:59. For a Wednesday, that
                    // is 9 days back to 3 days back.
                    dateTimeInputStartDate.SelectedDate = DateTime.Parse(DateTime.Now.AddDays(0 - ((int)DateTime.Now.DayOfWeek + 6) % 7 - 7).ToString("yyyy-MM-dd 00:00:00"));
                    dateTimeInputEndDate.SelectedDate = DateTime.Parse(DateTime.Now.AddDays(0 - ((int)DateTime.Now.DayOfWeek + 6) % 7 - 1).ToString("yyyy-MM-dd 23:59:59"));
                    break;
                case "本月":
                    // Building the date from a format string with a literal "01" pins the day to
                    // the 1st of the current month.
                    dateTimeInputStartDate.SelectedDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01 00:00:00"));
                    dateTimeInputEndDate.SelectedDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd 23:59:59"));
                    break;
                case "上月":
                    dateTimeInputStartDate.SelectedDate = DateTime.Parse(DateTime.Now.AddMonths(-1).ToString("yyyy-MM-01 00:00:00"));
                    // On 15 March, the range runs from 1 February 00:00:00 to 1 March minus one
                    // second, which is the last second of February, whatever February's length.
                    dateTimeInputEndDate.SelectedDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01 00:00:00")).AddSeconds(-1);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 超期控件事件
        /// <summary>
        /// 开始超期选中
        /// </summary>
        private void  checkBoxOverEndDate_Click(object sender, RoutedEventArgs e)
        {
            // The two overdue checkboxes exclude each other. While either is checked, the date
            // group is disabled, because the search then ignores the date range.
            if (checkBoxOverEndDate.IsChecked == true)
            {
                checkBoxOverLaterDate.IsChecked = false;
                this.groupBoxTime.IsEnabled = false;
                
            }
            else
            {
                this.groupBoxTime.IsEnabled = true;
            }
        }

        /// <summary>
        /// 超期未处理选中
        /// </summary>
        private void checkBoxOverLaterDate_Click(object sender, RoutedEventArgs e)
        {
            if (checkBoxOverLaterDate.IsChecked == true)
            {
                checkBoxOverEndDate.IsChecked = false;
                this.groupBoxTime.IsEnabled = false;
            }
            else
            {
                this.groupBoxTime.IsEnabled = true;
            }
        }

        #endregion

        #region 查询按钮
        private void tzxButtonExSearch_Click(object sender, RoutedEventArgs e)
        {

            // The raw index of the state combo is passed to the search, so the order of its items
            // must match what getDataSearch expects.
            int cat = comboBoxExState.SelectedIndex;
            // The date range is validated even when an overdue checkbox will make the search
            // ignore it.
            if (dateTimeInputStartDate.SelectedDate == null || dateTimeInputEndDate.SelectedDate == null)
            {
                MessageBoxHelper.ShowWarningMessage("请选择正确的日期区间");
                return;
            }
            DateTime startdt = dateTimeInputStartDate.SelectedDate.Value;
            // The end date is stretched to 23:59:59 of its day so that records from the whole end
            // day are included.
            DateTime enddt = DateTime.Parse(dateTimeInputEndDate.SelectedDate.Value.ToString("yyyy-MM-dd 23:59:59"));
            string searchText = txtSearch.Text.ToString().Trim();
            if (startdt > enddt)
            {
                MessageBoxHelper.ShowWarningMessage("请选择正确的日期区间");
                return;
            }
            else
            {
                // The overdue checkboxes take priority. They call getDataSearchOverDate (false for
                // the end-date box, true for the later-date box) and skip the state, date and text
                // filters entirely.
                if (checkBoxOverEndDate.IsChecked == true)
                {
                    this.StorageItemsList = StorageServiceManager.Instance.getDataSearchOverDate(false);
                    return;
                }
                if (checkBoxOverLaterDate.IsChecked == true)
                {
                    this.StorageItemsList = StorageServiceManager.Instance.getDataSearchOverDate(true);
                    return;
                }
                this.StorageItemsList = StorageServiceManager.Instance.getDataSearch(cat, startdt, enddt, searchText);
            }
        }


        #endregion

        #region 退出按钮
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion

        private void tzxDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking a row starts an edit of the selected record. The null arguments are
            // fine because the handler never reads them.
            btnUpdate_Click(null,null);
        }

    }
}
