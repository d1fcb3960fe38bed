/*
 * A dialog that lets the user pick which hand types, or room types when roomTypeFlag is set, are
 * shown, then stores their PKs as one device setting. On load it fetches the source records, then
 * queues a dispatcher job that turns each record into a DataSelectModel row. A row is pre-checked
 * when its PK is in the stored setting, or in every case when nothing is stored yet. IsCheckAll
 * and the row check boxes are kept in step by the click handlers. Saving writes the checked PKs
 * and a log entry, then closes the window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using FenteTia.Controls.Buttons;
using FenteTia.Controls.TextBoxs;
using ElmeVia.Modules.ParameterSetting;
using GarviTro.BLL.BaseDataManagement;
using GarviTro;
using QuaviNex.Log;
using VeltaVia.ViewModel;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Modules.LogManager;
using FenteTia.Controls.DataGrids;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting
{
    /// <summary>
    /// SelectTypeSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectTypeSetting
    {
        /// <summary>
        /// 商品数据列表
        /// </summary>
        private ObservableCollection<DataSelectModel> _commodityDataLists;
        /// <summary>
        /// One row per hand or room type. ExecuteRealGetData clears and refills it, and
        /// SaveButton_Click reads the checked rows back.
        /// </summary>
        public ObservableCollection<DataSelectModel> CommodityDataLists
        {
            get { return _commodityDataLists; }
            set
            {
                _commodityDataLists = value;
                this.OnPropertyChanged("CommodityDataLists");
            }
        }
        /// <summary>
        /// Made visible before the list is built and collapsed when the dispatched build finishes,
        /// or when scheduling it throws.
        /// </summary>
        private Visibility _isBusyVisibility = Visibility.Collapsed;
        /// <summary>
        /// IsBusy是否可见
        /// </summary>
        public Visibility IsBusyVisibility
        {
            get { return _isBusyVisibility; }
            set
            {
                _isBusyVisibility = value;
                this.OnPropertyChanged("IsBusyVisibility");
            }
        }
        /// <summary>
        /// True only while no row is unchecked. CheckBox_Click recomputes it, and TextBox_Click
        /// copies it onto every row.
        /// </summary>
        private bool _isCheckAll;
        public bool IsCheckAll
        {
            get { return _isCheckAll; }
            set
            {
                _isCheckAll = value;
                this.OnPropertyChanged("IsCheckAll");
            }
        }
        /// <summary>
        /// Hand type records used to build the rows in hand mode; GetData replaces this list.
        /// </summary>
        private List<base_hand_type> _handTypeModelList;
        /// <summary>
        /// 构造函数
        /// </summary>
        public SelectTypeSetting()
        {
            this.CommodityDataLists = new ObservableCollection<DataSelectModel>();
            _handTypeModelList = new List<base_hand_type>();
            _roomTypeModelList = new List<base_room_type>();
            // Defaults to hand mode. A caller switches to room mode by setting the public field
            // after construction but before the window's Loaded event.
            roomTypeFlag = false;
            InitializeComponent();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="title"></param>
        public SelectTypeSetting(string title):this()
        {
            // A null or empty title keeps whatever Title the window already has.
            if (!string.IsNullOrEmpty(title))
            {
                this.Title= title;
            }
        }
        /// <summary>
        /// 窗体加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The source list must be filled here, synchronously, because the queued build only
            // reads it.
            if(!roomTypeFlag)
            {
                GetData();
            }
            else
            {
                GetRoomTypeData();
                // Room mode narrows the window and hides the color setting column.
                this.Width = 400;
                this.colorSettingColumn.Visibility = Visibility.Collapsed;
            }
            GetDataAsync();
        }
        /// <summary>
        /// 获取酒店类型数据
        /// </summary>
        private void GetData()
        {
            _handTypeModelList.Clear();
            // Clear empties the previous list instance; the field then points to the list the
            // manager returns.
            _handTypeModelList = HandManager.Instance.GetHandTypeModelList();
        }
        /// <summary>
        /// 获取房型数据
        /// </summary>
        private void GetRoomTypeData()
        {
            _roomTypeModelList.Clear();
            _roomTypeModelList = RoomInfoManager.Instance.GetRoomTypeModelList();
        }
        /// <summary>
        /// 异步获取
        /// </summary>
        private void GetDataAsync()
        {
            this.IsBusyVisibility = Visibility.Visible;
            // The task only queues ExecuteRealGetData's work back onto the dispatcher, so the rows
            // are built on the UI thread.
            Task.Factory.StartNew(ExecuteRealGetData);
        }
        /// <summary>
        /// 勾选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Counts unchecked rows. Zero means all are checked, and an empty list also gives
            // zero, so IsCheckAll becomes true.
            int showCount = this.CommodityDataLists.Where(p => p.IsChecked == false).ToList().Count;
            if (showCount == 0)
            {
                this.IsCheckAll = true;
            }
            else
            {
                this.IsCheckAll = false;
            }
        }
        /// <summary>
        /// Read both at load and at save, so one value chooses both the list shown and the setting
        /// key written.
        /// </summary>
        public bool roomTypeFlag;
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            string showIds = string.Empty;
            string showNames = string.Empty;
            // With no rows, the method returns without any message and the window stays open.
            if (this.CommodityDataLists == null || this.CommodityDataLists.Count == 0) return;

            foreach (DataSelectModel model in this.CommodityDataLists)
            {
                if (model.IsChecked)
                {
                    // Each checked PK gets a trailing comma. For example, checked PKs 3 and 7 give
                    // "3,7,", and the names are joined the same way for the log.
                    showIds = showIds + model.PK.ToString() + ",";
                    showNames = showNames + model.Name + ",";   
                }
            }
            // If nothing is checked, a message is shown, nothing is stored and the window stays
            // open.
            if (string.IsNullOrEmpty(showIds))
            {
                MessageBoxHelper.TipMessageShow("展示列表不允许设置为0项，该设备设置失败", "信息提示");
                return;
            }
            // The flag picks the setting key. Both branches log under the same category string
            // with the current user's name and number.
            if(!roomTypeFlag)
            {
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.v_select_hand_type_show, showIds);
                string sContext = string.Format("{0}({1})已设置酒店类型展示页面以下内容（{2}）", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, showNames);
                SystemLogger.InsertLoggerToSystem("酒店类型显示设置", sContext, 0);
            }
            else
            {
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.v_select_room_type_show, showIds);
                string sContext = string.Format("{0}({1})已设置房型展示页面以下内容（{2}）", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, showNames);
                SystemLogger.InsertLoggerToSystem("酒店类型显示设置", sContext, 0);
            }
            // The window closes only after the setting and the log entry are written.
            this.Close();
        }

        private void DataGridTextColumn_Click(object sender, RoutedEventArgs e)
        {
            // A click in the text column re-runs the IsCheckAll check, as a check box click does.
            this.CheckBox_Click(sender, e);
        }

        private List<base_room_type> _roomTypeModelList;

        /// <summary>
        /// Pushes the current IsCheckAll value onto every row. This relies on the binding having
        /// already updated IsCheckAll when the click arrives.
        /// </summary>
        private void TextBox_Click(object sender, RoutedEventArgs e)
        {
            foreach (DataSelectModel model in this.CommodityDataLists)
            {
                if (IsCheckAll == true)
                {
                    model.IsChecked = true;
                }
                else
                {
                    model.IsChecked = false;
                }
            }
        }     

        /// <summary>
        /// 异步获取
        /// </summary>
        private void ExecuteRealGetData()
        {
            try
            {
                // Background priority lets pending UI work run first. Because the delegate runs on
                // the dispatcher thread, CommodityDataLists is changed on the thread that owns it.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate
                {
                    this.CommodityDataLists.Clear();
                    if (!roomTypeFlag)
                    {
                        //实际的酒店类型表数据
                        string result = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_select_hand_type_show);
                        string[] ids = null;
                        // When no setting is stored, ids stays null and every row starts checked.
                        // Otherwise, a stored "3,7," splits into "3", "7" and "".
                        if (!string.IsNullOrEmpty(result)) ids = result.Split(',');
                        DataSelectModel selectModel = null;
                        foreach (var model in _handTypeModelList)
                        {
                            selectModel = new DataSelectModel();
                            // A match is an exact string comparison of the PK. With ids
                            // "3","7","", PK 7 is checked and PK 5 is not.
                            if (ids == null)
                                selectModel.IsChecked = true;
                            else if (ids.Contains(model.pk.ToString())) selectModel.IsChecked = true;
                            else selectModel.IsChecked = false;
                            selectModel.Name = model.v_name;
                            selectModel.No = model.v_no;
                            selectModel.PK = model.pk;
                            this.CommodityDataLists.Add(selectModel);
                        }
                    }
                    else
                    {
                        //实际的房型表数据
                        string result = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_select_room_type_show);
                        string[] ids = null;
                        // Same rule as in hand mode, applied to the room type setting key and
                        // list.
                        if (!string.IsNullOrEmpty(result)) ids = result.Split(',');
                        DataSelectModel selectModel = null;
                        foreach (var model in _roomTypeModelList)
                        {
                            selectModel = new DataSelectModel();
                            if (ids == null)
                                selectModel.IsChecked = true;
                            else if (ids.Contains(model.pk.ToString())) selectModel.IsChecked = true;
                            else selectModel.IsChecked = false;
                            selectModel.Name = model.v_name;
                            selectModel.No = model.v_no;
                            selectModel.PK = model.pk;
                            this.CommodityDataLists.Add(selectModel);
                        }
                    }
                    
                    // Called after the rows are added so that IsCheckAll matches the loaded check
                    // states.
                    this.CheckBox_Click(null, null);
                    this.IsBusyVisibility = Visibility.Collapsed;
                });
            }
            catch (Exception ex)
            {
                // Hides the busy indicator so the window is usable again after a failure here.
                this.IsBusyVisibility = Visibility.Collapsed;
                // The inner exception's message is logged when there is one, otherwise the outer
                // message.
                string exmsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(SelectTypeSetting), "ExecuteRealGetData发生异常" + exmsg, ex);
            }
        }

        private void TzxButtonEx_Click(object sender, RoutedEventArgs e)
        {
            // The row button acts on the row whose button was clicked, taken from its data context.
            var element = sender as FrameworkElement;
            // Clicks from a sender that is not a FrameworkElement, or whose data context is not a
            // row model, are ignored.
            if (element == null) return;
            var vm = element.DataContext as DataSelectModel;
            if (vm == null) return;
            // Fetches the hand type record again by the row's PK; if none comes back, no dialog
            // opens.
            var model = GarviTro.BLL.BaseDataManagement.HandManager.Instance.GetHandTypeModel(vm.PK);
            if (model == null) return;
            HandColorSettings ucsi = new HandColorSettings()
            {
                handType = model,
                Owner = this
            };
            // Opened modally with this window as owner, so this window waits until the color
            // dialog closes.
            ucsi.ShowDialog();
        }
    }
}
