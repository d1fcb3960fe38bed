/*
 * Shows the front desk's staff tiles. It reads per-device display settings, builds one tab per
 * department that has matching employees, and fills StaffDataList with ListBoxsModel tiles; in
 * vertical mode it also builds one StaffTypeShu group per department. Loading starts in
 * Control_Loaded, which runs initRoomStaffSize and then LoadTableTypeList. Selecting a tab
 * re-reads the settings and calls LoadedRoomStaffList, which gathers employees, service items,
 * prestore items, orders and the scheduler's lists on a background task, turns each employee into
 * a tile through LoadedRoomStaff, and hands the sorted result back to the UI thread. The
 * right-click popup's buttons act on SelectStaffData, and selectEmpModel remembers the chosen
 * employee across rebuilds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using FenteTia.Controls.Buttons;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using GarviTro.BLL.EmployeeManagement;
using System.Linq;
using ElmeVia.Modules.EmployeeManagerMCB;
using System.Windows.Controls;
using ElmeVia.Modules.LogManager;
using System.Windows.Controls.Primitives;
using ElmeVia.Modules.SchedulingManager;
using System.Windows.Threading;
using System.Windows;
using GarviTro.Common;
using QuaviNex.Log;
using GarviTro.VersionManager;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.ResourceManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.EmployeeAttendance;
using VeltaVia.Views.FrontDeskViews.HandOperation;
using ElmeVia.Models.Model;
using ElmeVia.Modules.MarketingTimeHelper;
using System.Threading.Tasks;
using System.Windows.Media.Effects;

namespace VeltaVia.Views.FrontDeskViews.RoomControls
{
    /// <summary>
    /// RoomEmployeeListUCtrl.xaml 的交互逻辑
    /// 所有员工的展示
    /// </summary>
    public partial class RoomEmployeeListUCtrl : UserControl, INotifyPropertyChanged
    {
        #region 新版时钟面板属性
        /// <summary>
        /// Starts as a new TabItem rather than null, because TabControlsRoom_SelectionChanged only
        /// does its work while this property is non-null.
        /// </summary>
        TabItem tabItemStaffType = new TabItem();
        public TabItem TabItemStaffType
        {
            get { return tabItemStaffType; }
            set
            {
                tabItemStaffType = value;
                this.OnPropertyChanged("TabItemStaffType");
            }
        }
        /// <summary>
        /// 员工显示数据列表
        /// </summary>
        private static ObservableCollection<ListBoxsModel> staffDataList = new ObservableCollection<ListBoxsModel>();
        /// <summary>
        /// The XAML binds the horizontal tile list to this property. LoadedRoomStaffList and
        /// UpdateRoomStaffInfoList replace the whole collection on the UI thread instead of editing
        /// it, so the binding is refreshed through the PropertyChanged raised here.
        /// </summary>
        public ObservableCollection<ListBoxsModel> StaffDataList
        {
            get { return staffDataList; }
            set
            {
                staffDataList = value;
                this.OnPropertyChanged("StaffDataList");
            }
        }
        /// <summary>
        /// The field is static, so every instance of this control shares one selected tile. It is
        /// set by mouse clicks, and after each list rebuild it is set again by matching the
        /// employee pk held in selectEmpModel.
        /// </summary>
        private static ListBoxsModel selectStaffData = new ListBoxsModel();
        public ListBoxsModel SelectStaffData
        {
            get { return selectStaffData; }
            set
            {
                selectStaffData = value;
                this.OnPropertyChanged("SelectStaffData");
            }
        }
        private Visibility showEmpNo = Visibility.Visible;
        /// <summary>
        /// Collapsed when the i_show_staff_no device setting is anything other than 1;
        /// initRoomStaffSize applies this on every tab change.
        /// </summary>
        public Visibility ShowEmpNo
        {
            get { return showEmpNo; }
            set
            {
                showEmpNo = value;
                this.OnPropertyChanged("ShowEmpNo");
            }
        }

        private Visibility showEmpName = Visibility.Visible;
        /// <summary>
        /// When this is Collapsed, LoadedRoomStaff also blanks RoomName. Any state suffix in
        /// parentheses is still appended to the blank name, so only that suffix is shown.
        /// </summary>
        public Visibility ShowEmpName
        {
            get { return showEmpName; }
            set
            {
                showEmpName = value;
                this.OnPropertyChanged("ShowEmpName");
            }
        }
        /// <summary>
        /// The default of 12 applies only when the i_staff_font_size device setting is missing.
        /// </summary>
        private int empFontSize = 12;
        public int EmpFontSize
        {
            get { return empFontSize; }
            set
            {
                empFontSize = value;
                this.OnPropertyChanged("EmpFontSize");
            }
        }
        /// <summary>
        /// Holds the vertical-mode groups, one per department that has a tab. RefreshStaffShuList
        /// refills each group's tiles and drops groups that have none. The field is static, so
        /// every instance of the control shares it.
        /// </summary>
        private static ObservableCollection<StaffTypeShu> staffShuDataList = new ObservableCollection<StaffTypeShu>();
        public ObservableCollection<StaffTypeShu> StaffShuDataList
        {
            get { return staffShuDataList; }
            set
            {
                staffShuDataList = value;
                this.OnPropertyChanged("StaffShuDataList");
            }
        }
        #endregion

        #region 双击事件 
        public delegate void OnTableInfoLeftClickSelectedEvent(ListBoxsModel roomTableModel, bool uclick);
        public OnTableInfoLeftClickSelectedEvent delegateOnTableInfoLeftClickSelectedEvent = null;
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the change notification that the XAML bindings need. Every property setter above
        /// calls this after storing its new value.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Click position relative to the clicked tile, shifted by (-10, -10). The popup's
        /// placement callback reads this field when the popup opens, so it always uses the most
        /// recent right-click.
        /// </summary>
        private Point p_RoomRightMenu;
        /// <summary>
        /// Department pk passed to GetJSDepartmentEmployeeInfoModelLists. It is set from tbtags
        /// when a tab is selected (the placeholder tab gives -1), and initRoomStaffSize forces it
        /// to 0 whenever the vertical layout is on.
        /// </summary>
        public int DepartmentPk = 0;
        public static ListBoxsModel m_roomStaffModel = null;

        public static int i_serve_state = 0;

        #region 员工配置属性
        /// <summary>
        /// The default tile width and height. initRoomStaffSize overwrites them from device
        /// settings, and LoadedRoomStaff copies them onto every tile.
        /// </summary>
        private int i_StaffTypeSetWidth = 110;
        private int i_StaffTypeSetHeight = 70;
        //员工区域配置属性
        private int i_StaffTypeShow = 0;
        /// <summary>
        /// When this is 0, loadNoChimesClock returns false after setting only the basic state text,
        /// so LoadedRoomStaff skips its detailed status switch for that employee.
        /// </summary>
        private int i_Staff_Show = 0;
        private int i_show_staff_no = 1;
        private int i_show_staff_name = 1;


        /// <summary>
        /// Maps a tab's position in TabControlsRoom to its department pk. Position 0 is always the
        /// placeholder department with pk -1, because LoadTableTypeList adds that tab first.
        /// </summary>
        private Dictionary<int, int> tbtags = new Dictionary<int, int>();
        //计钟来源
        //是否启用钟钟
        private int i_show_row_clocking = 0;
        //计时来源
        private int i_show_row_clock = 0;

        /// <summary>
        /// Each of these six strings turns one bracketed counter on when it equals "1". MarquerTxt
        /// and GetServeCountString both emit the counters in this field order. A null setting
        /// counts as off.
        /// </summary>
        private string i_show_lun_clock = "";
        private string i_show_dian_clock = "";
        private string i_show_jia_ban = "";
        private string i_show_call_clock = "";
        private string i_show_select_clock = "";
        private string i_show_jia_clock = "";

        /// <summary>
        /// Each of these six strings is a filter switch for FilterEmployeDataSource, where "1"
        /// hides one group of employees. initRoomStaffSize overwrites the "1" defaults with the
        /// device settings, and a missing setting (null) turns that filter off.
        /// </summary>
        private string s_show_staff_kx = "1";
        private string s_show_staff_pg = "1";
        private string s_show_staff_sz = "1";
        private string s_show_staff_xb = "1";
        private string s_show_staff_xj = "1";
        private string s_show_staff_xx = "1";
        #endregion

        /// <summary>
        /// Tiles that the current load marks for removal. loadChimesClock adds employees that have
        /// no queue entry or shift, and UpdateRoomStaffInfoList adds tiles whose employee is no
        /// longer returned. Both loaders clear this list before and after use, and it is filled
        /// from background tasks.
        /// </summary>
        private List<ListBoxsModel> noCustomerInfo = new List<ListBoxsModel>();

        /// <summary>
        /// Remembers the last clicked or acted-on employee. After each rebuild, the tile with the
        /// same StaffData.pk becomes SelectStaffData again, because the rebuilt list holds new tile
        /// objects.
        /// </summary>
        private ListBoxsModel selectEmpModel = null;
        /// <summary>
        /// 排钟信息刷新计时器
        /// </summary>
        public DispatcherTimer m_time = null;

        public RoomEmployeeListUCtrl()
        {
            InitializeComponent();
            // Binding to the control itself lets the XAML reach StaffDataList, StaffShuDataList
            // and the visibility and font properties directly.
            this.DataContext = this;
        }

        private void Control_Loaded(object sender, RoutedEventArgs e)
        {
            SetRightMenuData();
        }

        /// <summary>
        /// async void lets the Loaded handler start initialisation without waiting for it. Any
        /// exception escaping initStaffSetAsync would surface on the dispatcher, but both steps
        /// inside catch and log their own errors.
        /// </summary>
        private async void SetRightMenuData()
        {
            await initStaffSetAsync();
        }

        #region 初始化员工配置
        /// <summary>
        /// 初始化员工配置
        /// </summary>
        /// <returns></returns>
        private async Task initStaffSetAsync()
        {
            // Settings must be read first, because LoadTableTypeList selects tab 0, which can
            // trigger TabControlsRoom_SelectionChanged and load tiles using these settings.
            initRoomStaffSize();
            LoadTableTypeList();
            await Task.Delay(50);

        }

        #region 异步控件加载事件
        /// <summary>
        /// 时钟业务主线程事件
        /// </summary>
        public void Timer_Tick(object sender, EventArgs e)
        {
            // Runs SchedulingWorkManager.LoadWorkInfo through a delegate's BeginInvoke, so the
            // ten-second tick returns right away and the UI thread does not wait for the scheduler
            // reload. The result handle is not awaited.
            System.Windows.Forms.MethodInvoker method = new System.Windows.Forms.MethodInvoker(SchedulingWorkManager.LoadWorkInfo);
            IAsyncResult result = method.BeginInvoke(null, null);
        }

        /// <summary>
        /// 初始化员工区域配置
        /// </summary>
        public void initRoomStaffSize()
        {
            // Every setting is parsed with int.Parse in sequence. A non-numeric value throws, the
            // catch logs it, and any setting after that one keeps its previous value for this
            // call.
            try
            {
                string strDeviceSettingForKey = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_area_size_width);
                if (strDeviceSettingForKey != null)
                {
                    i_StaffTypeSetWidth = int.Parse(strDeviceSettingForKey);
                }
                string heightSetting = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_area_size_height);
                if (heightSetting != null)
                {
                    i_StaffTypeSetHeight = int.Parse(heightSetting);
                }

                string StaffTypeShow = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_type_show_set);
                if (StaffTypeShow != null)
                {
                    i_StaffTypeShow = int.Parse(StaffTypeShow);
                }
                // The vertical layout shows every department's group together, so the department
                // filter is reset to 0. This runs after TabControlsRoom_SelectionChanged has
                // stored the tab's pk, which means that pk is overridden in this mode.
                if (i_StaffTypeShow == 1)
                {
                    GridTypeShu.Visibility = Visibility.Visible;
                    GridTypeHeng.Visibility = Visibility.Collapsed;
                    DepartmentPk = 0;
                }
                else
                {
                    GridTypeShu.Visibility = Visibility.Collapsed;
                    GridTypeHeng.Visibility = Visibility.Visible;
                }

                string EmpFontSizeStr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_font_size);
                if (EmpFontSizeStr != null)
                {
                    EmpFontSize = int.Parse(EmpFontSizeStr);
                }
                string ShowEmpNostr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_staff_no);
                if (ShowEmpNostr != null)
                {
                    i_show_staff_no = int.Parse(ShowEmpNostr);
                }
                // Any stored value other than 1, for example 0, collapses the employee number.
                if (i_show_staff_no == 1)
                {
                    ShowEmpNo = Visibility.Visible;
                }
                else
                {
                    ShowEmpNo = Visibility.Collapsed;
                }
                string ShowEmpNamestr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_staff_name);
                if (ShowEmpNamestr != null)
                {
                    i_show_staff_name = int.Parse(ShowEmpNamestr);
                }
                if (i_show_staff_name == 1)
                {
                    ShowEmpName = Visibility.Visible;
                }
                else
                {
                    ShowEmpName = Visibility.Collapsed;
                }
                string i_Staff_Showstr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_automatic_managementopen_state);
                if (i_Staff_Showstr != null)
                {
                    i_Staff_Show = int.Parse(i_Staff_Showstr);
                }

                string IShowRowClocking = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_autosort_staff_state);
                // These two values use ConvertStringToInt instead of int.Parse. Both must equal 1
                // for queue mode to apply in LoadedRoomStaff and UpdateRoomStaffInfoList.
                i_show_row_clocking = IShowRowClocking.ConvertStringToInt();

                string Ishow_row_clock = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.v_row_clock_type);
                i_show_row_clock = Ishow_row_clock.ConvertStringToInt();

                #region  时钟配置
                // These six strings are stored as read, without parsing, and are compared only
                // with "1" later on.
                i_show_lun_clock = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_lun_clock);
                i_show_dian_clock = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_dian_clock);
                i_show_jia_ban = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_jia_ban);
                i_show_call_clock = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_call_clock);
                i_show_select_clock = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_select_clock);
                i_show_jia_clock = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_jia_clock);

                s_show_staff_kx = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_staff_kx);
                s_show_staff_pg = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_staff_pg);
                s_show_staff_sz = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_staff_sz);
                s_show_staff_xb = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_staff_xb);
                s_show_staff_xj = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_staff_xj);
                s_show_staff_xx = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_staff_xx);
                #endregion
                // The null check means the timer is created at most once per control instance,
                // even though this method runs again on every tab change. If queue mode is later
                // switched off, a timer that is already running keeps ticking.
                if (m_time == null)
                    if (i_show_row_clocking == 1 && i_show_row_clock == 1)
                    {
                        // Writes a system broadcast log entry naming the current user each time
                        // the timer is set up. Only the first format argument appears in the text.
                        string content = string.Format("{0}更改了排钟的记数规则，按1执行 2销号 6记钟 7点钟 8轮钟 9温馨提示", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                        SystemLogger.InsertLoggerToSystem("系统广播", content, 0);
                        m_time = new System.Windows.Threading.DispatcherTimer();
                        // The timer reloads scheduler data every 10 000 ms, that is, every ten
                        // seconds.
                        m_time.Interval = TimeSpan.FromMilliseconds(10000);
                        m_time.Tick += new EventHandler(Timer_Tick);
                        m_time.Start();
                    }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when there is one, because it usually
                // carries the underlying cause.
                string strException = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(base.GetType(), "初始化员工配置失败" + strException, ex);
            }
        }


        /// <summary>
        /// 加载工种列表
        /// </summary>
        public void LoadTableTypeList()
        {
            try
            {
                // Both the vertical groups and the tabs are rebuilt from scratch. tbtags is
                // cleared along with the tabs so that tab positions and department pks stay in
                // step.
                StaffShuDataList.Clear();
                List<base_department_info> lstTableTypeInfo = new List<base_department_info>();
                // A placeholder department with pk -1 is put first. It always gets tab 0 and a
                // tbtags entry, but it gets no vertical-mode group.
                base_department_info tableType = new base_department_info();
                tableType.pk = -1;
                tableType.v_name = "未设置";
                lstTableTypeInfo.Add(tableType);

                TabControlsRoom.Items.Clear();
                tbtags.Clear();
                // Starts at -1 and is incremented before each CreateTableTypeList call, so the
                // first tab gets position 0. This matches the index TabControl reports in
                // SelectedIndex.
                int TabIndex = -1;
                List<base_department_info> depList = DepartmentManager.Instance.GetDepartmentModelList();
                lstTableTypeInfo.AddRange(depList);

                List<emp_staff_info> staffInfos = EmployeeManager.Instance.GetEmployeeInfoModelList();
                foreach (base_department_info info in lstTableTypeInfo)
                {
                    if (info.pk == -1)
                    {
                        TabIndex = TabIndex + 1;
                        CreateTableTypeList(info, TabIndex);
                    }
                    else
                    {
                        // A real department gets a tab and a vertical group only if at least one
                        // employee has i_js_flag 1, i_state_type 0 and that department's pk. For
                        // example, a department whose employees all have i_js_flag 0 is skipped,
                        // so later tabs shift down one position.
                        emp_staff_info item = staffInfos.Where(x => x.i_js_flag == 1 && x.i_state_type == 0 && x.i_department_pk == info.pk).FirstOrDefault();
                        if (item != null)
                        {
                            TabIndex = TabIndex + 1;
                            CreateTableTypeList(info, TabIndex);

                            #region 竖排模式部门创建
                            StaffTypeShu shu = new StaffTypeShu();
                            shu.staffType = info;
                            StaffShuDataList.Add(shu);
                            #endregion
                        }
                    }
                }
                // Selecting the first tab (the placeholder) can raise
                // TabControlsRoom_SelectionChanged, which loads that tab's tiles.
                TabControlsRoom.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                string strException = (ex.InnerException == null) ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(base.GetType(), "加载桌台类型列表失败" + strException, ex);
            }
        }

        private void CreateTableTypeList(base_department_info item, int i)
        {
            // Header, size, margin and font are set in code because tabs are created here at run
            // time, not in XAML.
            TabItem tabItem = new TabItem() { Header = item.v_name, Height = 50, MinWidth = 67.0 };
            Thickness margin = new Thickness(1, 1, 1, 1);
            tabItem.Margin = margin;
            tabItem.FontSize = 14.0;
            // Stores the department pk in TabIndex. The lookup used on selection is tbtags, keyed
            // by position.
            tabItem.TabIndex = item.pk;

            TabControlsRoom.Items.Add(tabItem);
            // Dictionary.Add throws on a duplicate key. Keys are consecutive positions from a
            // fresh, cleared dictionary, so each key is new.
            tbtags.Add(i, item.pk);
        }

        private void TabControlsRoom_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Ignores selection events while there are no tabs, for example right after
            // Items.Clear in LoadTableTypeList.
            if (this.TabControlsRoom.Items.Count > 0 && this.TabItemStaffType != null)
            {
                // If the position has no tbtags entry, such as -1 when nothing is selected,
                // DepartmentPk keeps its previous value.
                if (this.tbtags.ContainsKey(this.TabControlsRoom.SelectedIndex))
                {
                    int	str = 0;
                    this.tbtags.TryGetValue(this.TabControlsRoom.SelectedIndex, out str);
                    this.DepartmentPk = str;
                }
                // Re-reads device settings on every tab switch, so changed settings take effect
                // without reopening the control. In vertical mode this also resets DepartmentPk to
                // 0.
                this.initRoomStaffSize();
                this.LoadedRoomStaffList();
            }
        }
        #endregion
        #endregion

        #region 员工显示配置
        /// <summary>
        /// 加载房间
        /// </summary>
        public void LoadedRoomStaffList()
        {
            // All data gathering and tile building run on a thread-pool task. Only the final
            // collection swap in Dispatcher.BeginInvoke touches the UI thread.
            Task.Factory.StartNew(() =>
             {
                 #region 员工基础数据
                 List<emp_staff_info> staffinfos = EmployeeManager.Instance.GetJSDepartmentEmployeeInfoModelLists(DepartmentPk).ToList();
                 // Applies the device-setting filters before any tile is built, so hidden
                 // employees never get a tile.
                 staffinfos = FilterEmployeDataSource(staffinfos);
                 //所有上班员工
                 //获取服务项目数据
                 DateTime strDate = DateTime.Today;
                 // The service-item query covers one marketing day. MarketingTime.GetMarketingTime
                 // returns its start (true) and end (false) for today's date.
                 DateTime StartTime = MarketingTime.GetMarketingTime(strDate, true);
                 DateTime EndTime = MarketingTime.GetMarketingTime(strDate, false);
                 List<emp_serve_item> empserveitem = EmployeeManager.Instance.getEmpServeItemList(0, StartTime, EndTime);
                 if (empserveitem == null)
                 {
                     empserveitem = new List<emp_serve_item>();
                 }
                 List<ListBoxsModel> list_room = new List<ListBoxsModel>();
                 noCustomerInfo.Clear();
                 ListBoxsModel staffInfo = null;
                 List<bill_prestore_item> prestoreItems = BillsManager.Instance.GetPrestoreItemByAllEmpGuid();
                 List<string> billsNos = new List<string>();
                 if (prestoreItems != null)
                 {
                     // Collects each distinct bill number once. For example, prestore items with
                     // bill numbers A, B and A give [A, B], which is passed to GetOrderDatasByDDS.
                     foreach (bill_prestore_item item in prestoreItems)
                     {
                         string str = billsNos.FirstOrDefault(x => x == item.v_bills_no);
                         if (string.IsNullOrEmpty(str)) billsNos.Add(item.v_bills_no);
                     }
                 }

                 List<bill_order_data> billOrderDatas = BillsManager.Instance.GetOrderDatasByDDS(billsNos);
                 if (billOrderDatas == null)
                 {
                     billOrderDatas = new List<bill_order_data>();
                 }

                 // These shared scheduler lists can be null. Each is replaced with an empty list
                 // so the lookups in LoadedRoomStaff can run without null checks.
                 List<base_new_server_work> newServerWork = SchedulingWorkManager.m_newServerWork;
                 if (newServerWork == null)
                 {
                     newServerWork = new List<base_new_server_work>();
                 }

                 List<base_attendance_shift> attendanceStaffList = SchedulingWorkManager.m_attendanceShiftList;
                 if (attendanceStaffList == null)
                 {
                     attendanceStaffList = new List<base_attendance_shift>();
                 }
                 #endregion
                 // A fresh tile is built for every employee. Any exception is rethrown, which ends
                 // the whole task, so StaffDataList keeps its previous content.
                 foreach (emp_staff_info item in staffinfos)
                 {
                     try
                     {
                         staffInfo = new ListBoxsModel();
                         LoadedRoomStaff(staffInfo, item, empserveitem, prestoreItems, billOrderDatas, newServerWork, attendanceStaffList);
                         list_room.Add(staffInfo);
                     }
                     catch (Exception ex)
                     {
                         throw ex;
                     }

                 }
                 // Tiles that loadChimesClock marked (employees with no queue entry or no shift)
                 // are taken out after the loop, because the list cannot be changed while it is
                 // being built.
                 if (noCustomerInfo.Count > 0)
                 {
                     foreach (var data in noCustomerInfo)
                     {
                         list_room.Remove(data);
                     }
                     noCustomerInfo.Clear();
                 }
                 // OrderBy is stable. In queue mode, Number is the queue position, so tiles follow
                 // queue order. In the other mode every Number is 0, so the order stays as the
                 // employees were fetched.
                 ObservableCollection<ListBoxsModel> list_data = new ObservableCollection<ListBoxsModel>(list_room.OrderBy(p => p.Number).ToList());
                 this.Dispatcher.BeginInvoke(new Action(() =>
                 {
                     // Replaces the whole collection through the property setter, so the binding
                     // sees one PropertyChanged instead of many item notifications.
                     StaffDataList = list_data;
                     if (selectEmpModel != null)
                     {
                         // Selection is restored by employee pk because the new tiles are
                         // different objects. If that employee is gone, SelectStaffData keeps its
                         // old value.
                         ListBoxsModel roomSelected = StaffDataList.FirstOrDefault(t => t.StaffData.pk == selectEmpModel.StaffData.pk);
                         if (roomSelected != null)
                         {
                             SelectStaffData = roomSelected;
                         }
                     }
                     // UseDuration is used here as a 1-based display position. For example, the
                     // third tile after sorting gets "3".
                     int index = 0;
                     foreach (var item in StaffDataList)
                     {
                         index = index + 1;
                         item.UseDuration = index.ToString();
                     }
                     // Rebuilds the vertical-mode groups from the new StaffDataList. It returns at
                     // once when the vertical layout is off.
                     RefreshStaffShuList();
                 }));
             });
        }

        /// <summary>
        /// 刷新当前员工列表的状态
        /// </summary>
        public void UpdateRoomStaffInfoList()
        {
            // In queue mode, membership and order come from the scheduler, so the list is fully
            // rebuilt. Otherwise the existing tiles are updated in place.
            if (i_show_row_clocking == 1 && i_show_row_clock == 1)
            {
                LoadedRoomStaffList();
            }
            else
            {
                // Takes a snapshot of the tiles currently shown. Only these tiles are refreshed,
                // so employees who were not already in the list are not added by this path.
                List<ListBoxsModel> list_room = StaffDataList.ToList();
                Task.Run(() =>
                {
                    // The data gathering below matches LoadedRoomStaffList, so both paths build
                    // tiles from the same inputs.
                    List<emp_staff_info> staffinfos = EmployeeManager.Instance.GetJSDepartmentEmployeeInfoModelLists(DepartmentPk).ToList();
                    staffinfos = FilterEmployeDataSource(staffinfos);
                    DateTime strDate = DateTime.Today;
                    DateTime StartTime = MarketingTime.GetMarketingTime(strDate, true);
                    DateTime EndTime = MarketingTime.GetMarketingTime(strDate, false);
                    List<emp_serve_item> empserveitem = EmployeeManager.Instance.getEmpServeItemList(0, StartTime, EndTime);
                    if (empserveitem == null)
                    {
                        empserveitem = new List<emp_serve_item>();
                    }
                    List<bill_prestore_item> prestoreItems = BillsManager.Instance.GetPrestoreItemByAllEmpGuid();
                    List<string> billsNos = new List<string>();
                    if (prestoreItems != null)
                    {
                        foreach (bill_prestore_item item in prestoreItems)
                        {
                            string str = billsNos.FirstOrDefault(x => x == item.v_bills_no);
                            if (string.IsNullOrEmpty(str)) billsNos.Add(item.v_bills_no);
                        }
                    }

                    List<bill_order_data> billOrderDatas = BillsManager.Instance.GetOrderDatasByDDS(billsNos);
                    if (billOrderDatas == null)
                    {
                        billOrderDatas = new List<bill_order_data>();
                    }

                    List<base_new_server_work> newServerWork = SchedulingWorkManager.m_newServerWork;
                    if (newServerWork == null)
                    {
                        newServerWork = new List<base_new_server_work>();
                    }

                    List<base_attendance_shift> attendanceStaffList = SchedulingWorkManager.m_attendanceShiftList;
                    if (attendanceStaffList == null)
                    {
                        attendanceStaffList = new List<base_attendance_shift>();
                    }

                    noCustomerInfo.Clear();
                    foreach (ListBoxsModel staffInfo in list_room)
                    {
                        // A tile whose employee no longer passes the query or the filters is
                        // marked for removal. A surviving tile is overwritten with fresh state by
                        // LoadedRoomStaff.
                        emp_staff_info item = staffinfos.FirstOrDefault(x => x.pk == staffInfo.StaffData.pk);
                        if (item == null)
                        {
                            noCustomerInfo.Add(staffInfo);
                            continue;
                        }
                        LoadedRoomStaff(staffInfo, item, empserveitem, prestoreItems, billOrderDatas, newServerWork, attendanceStaffList);
                    }
                    if (noCustomerInfo.Count > 0)
                    {
                        foreach (var data in noCustomerInfo)
                        {
                            list_room.Remove(data);
                        }
                        noCustomerInfo.Clear();
                    }
                    // Re-sorts by Number. Unlike LoadedRoomStaffList, this path does not renumber
                    // UseDuration for the horizontal list; only RefreshStaffShuList renumbers
                    // within vertical groups.
                    ObservableCollection<ListBoxsModel> list_data = new ObservableCollection<ListBoxsModel>(list_room.OrderBy(p => p.Number).ToList());
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        StaffDataList = new ObservableCollection<ListBoxsModel>(list_data);
                        if (selectEmpModel != null)
                        {
                            // Restores the selection by pk, the same way as in
                            // LoadedRoomStaffList.
                            ListBoxsModel roomSelected = StaffDataList.FirstOrDefault(t => t.StaffData.pk == selectEmpModel.StaffData.pk);
                            if (roomSelected != null)
                            {
                                SelectStaffData = roomSelected;
                            }
                        }
                        RefreshStaffShuList();
                    }));
                });
            }
        }

        /// <summary>
        /// 对员工列表进行过滤
        /// </summary>
        private List<emp_staff_info> FilterEmployeDataSource(List<emp_staff_info> _staffInfos)
        {
            // Each enabled switch removes one group, and the checks run in sequence on the
            // narrowed list. "kx" drops i_type 0 (可安排).
            if (s_show_staff_kx == "1")
            {
                _staffInfos = _staffInfos.Where(x => x.i_type != 0).ToList();
            }
            if (s_show_staff_pg == "1")
            {
                // When "pg" is on, running employees (i_type 2) with no t_alone_time are dropped.
                // Running employees with a start time stay.
                _staffInfos = _staffInfos.Where(x => x.i_type != (int)StaffState.运钟中 || (x.i_type == (int)StaffState.运钟中 && x.t_alone_time != null)).ToList();
            }
            if (s_show_staff_sz == "1")
            {
                // When "sz" is on, the opposite group is dropped: running employees that do have a
                // t_alone_time. With both pg and sz on, no running employee remains.
                _staffInfos = _staffInfos.Where(x => x.i_type != (int)StaffState.运钟中 || (x.i_type == (int)StaffState.运钟中 && x.t_alone_time == null)).ToList();
            }
            if (s_show_staff_xb == "1")
            {
                // The next three switches filter by i_status: "xb" drops 0, "xj" drops 3 and "xx"
                // drops 2. For example, with only xx on, an employee with i_status 2 is hidden and
                // one with i_status 1 stays.
                _staffInfos = _staffInfos.Where(x => x.i_status != 0).ToList();
            }
            if (s_show_staff_xj == "1")
            {
                _staffInfos = _staffInfos.Where(x => x.i_status != 3).ToList();
            }
            if (s_show_staff_xx == "1")
            {
                _staffInfos = _staffInfos.Where(x => x.i_status != 2).ToList();
            }
            return _staffInfos;
        }

        /// <summary>
        /// 加载房
        /// </summary>
        public void LoadedRoomStaff(ListBoxsModel staffInfo, emp_staff_info item, List<emp_serve_item> serveItem, List<bill_prestore_item> empPreItemList,
                                    List<bill_order_data> empBillList, List<base_new_server_work> newServerWork, List<base_attendance_shift> attendanceStaffList)
        {
            // Cleared first because UpdateRoomStaffInfoList reuses tile objects, and a previous
            // shift label must not remain on the tile.
            staffInfo.ItemsBarcode = "";
            var currentWork = newServerWork.FirstOrDefault(t => t.i_emp_pk == item.pk);
            // The shift label is filled only when the employee's scheduler entry has a shift pk
            // above 0 that matches a known shift.
            if (currentWork != null && currentWork.i_bc_pk > 0)
            {
                var currentShift = attendanceStaffList.FirstOrDefault(t => t.pk == currentWork.i_bc_pk);
                if (currentShift != null)//如果有关联班次
                {
                    staffInfo.ItemsBarcode = currentShift.v_name;  //取值班次
                    // Keeps at most two characters of the shift name. A four-character name
                    // becomes its first two characters, and a name of one or two characters is
                    // kept whole.
                    if (staffInfo.ItemsBarcode.Length > 2)
                    {
                        staffInfo.ItemsBarcode = currentShift.v_name.Substring(0, 2);
                    }
                }
            }
            // Narrows the day's service items to this employee. loadNoChimesClock counts them by
            // i_clock_way.
            List<emp_serve_item> empserveitem = serveItem.Where(t => t.i_emp_pk == item.pk).ToList();  //获取当前员工的服务项目
            staffInfo.Width = i_StaffTypeSetWidth;
            staffInfo.Height = i_StaffTypeSetHeight;
            staffInfo.RoomId = item.v_no;
            staffInfo.RoomName = item.v_name;
            // The name is blanked here, before the state suffix is appended at the end of this
            // method.
            if (ShowEmpName == Visibility.Collapsed)
            {
                staffInfo.RoomName = "";
            }
            staffInfo.StaffData = item;
            // Reset before the state switch so that a suffix from an earlier refresh of a reused
            // tile does not remain.
            staffInfo.PeopleNumber = "";
            staffInfo.TextConsInfo = "";
            bool _isSuccess = false;

            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.四川绵阳_康体:
                case SoftVersionType.浙江蜂蝶_家庭:
                case SoftVersionType.高发版:
                    // For these three versions the popup buttons are relabelled on the UI thread,
                    // because this method runs on a background task. They always use the no-queue
                    // path, whatever the queue settings are.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.btnUpClock.Content = "加钟";
                        this.btnDownClock.Content = "下钟";
                        this.btnEmpSpeedUp.Content = "换钟";
                        this.btnEmpRest.Content = "修改";
                    }));
                    _isSuccess = loadNoChimesClock(staffInfo, item, empserveitem);
                    break;
                default:
                    // For other versions, queue mode needs both settings to equal 1. Otherwise the
                    // no-queue path is used.
                    if (i_show_row_clocking == 1 && i_show_row_clock == 1)
                    {
                        _isSuccess = loadChimesClock(staffInfo, item);
                    }
                    else
                    {
                        _isSuccess = loadNoChimesClock(staffInfo, item, empserveitem);
                    }
                    break;
            }

            // A false result means the helper has already set the tile's final text. The status
            // switch below is skipped, and no suffix is added to the name.
            if (!_isSuccess)
            {
                return;
            }
            // Writes back into the employee record held in StaffData. An employee whose i_status
            // is not 1 and who is not running is displayed as stopped (中止), and later checks of
            // StaffData.i_type see that value.
            if (item.i_status != 1 && item.i_type != (int)StaffState.运钟中)  //未上班且不在服务中的员工按中止显示
            {
                item.i_type = (int)StaffState.中止;
            }
            // Only i_type values 0, 2 and 3 have a branch. Any other value leaves ConsInfo and
            // ColorStr as they were before.
            switch (item.i_type)
            {
                case (int)StaffState.可安排:
                    staffInfo.ConsInfo = "待命中";
                    staffInfo.ColorStr = "#29D15C";
                    staffInfo.RoomNo = "";
                    break;
                case (int)StaffState.运钟中:
                    // A running employee with no start time shows a prefix text followed by the
                    // time since the order was placed on the linked prestore item, matched by
                    // v_prestore_item_key.
                    if (item.t_alone_time == null)
                    {
                        staffInfo.ConsInfo = "还差：";
                        staffInfo.ColorStr = "#FFE800";
                        bill_prestore_item PrestoreItem = empPreItemList.FirstOrDefault(t => t.v_dishes_key == item.v_prestore_item_key);
                        if (PrestoreItem != null)
                        {
                            // A null t_place_order_time makes this lifted comparison false, so no
                            // duration is added and only the prefix remains.
                            if (PrestoreItem.t_place_order_time < DateTime.Now)
                            {
                                staffInfo.ConsInfo += DataExtensions.execDateDiff(PrestoreItem.t_place_order_time.Value, DateTime.Now, true);
                            }
                        }

                        //根据状态设置提示信息
                        switch (item.i_serve_state)
                        {
                            case 1:
                                staffInfo.PeopleNumber = LanauageManager.GetStringByKey("10051", "到点");
                                break;
                            case 2:
                                staffInfo.PeopleNumber = LanauageManager.GetStringByKey("10048", "下钟");
                                break;
                            case 3:
                                staffInfo.PeopleNumber = "投诉";
                                break;
                            case 4:
                                staffInfo.PeopleNumber = "待命";
                                break;
                            case 5:
                                staffInfo.PeopleNumber = "计算";
                                break;
                            case 6:
                                staffInfo.PeopleNumber = "早退";
                                break;
                        }
                    }
                    else
                    {
                        // End time is start plus i_service_time minutes. For example, a start of
                        // 14:00, a service time of 60 and a current time of 14:45 give an end of
                        // 15:00, which is not yet past, so 15 minutes remaining is shown through
                        // execDateDiff.
                        DateTime endTime = item.t_alone_time.Value;
                        // A null or zero service time skips the countdown and goes straight to the
                        // ended text.
                        if (item.i_service_time != null && item.i_service_time != 0)
                        {
                            endTime = endTime.AddMinutes(item.i_service_time.Value);
                            if (endTime < DateTime.Now)
                            {
                                staffInfo.ConsInfo = "计时结束";
                                staffInfo.ColorStr = "#FF0000";
                                //根据状态设置提示信息
                                switch (item.i_serve_state)
                                {
                                    case 1:
                                        staffInfo.PeopleNumber = LanauageManager.GetStringByKey("10051", "到点");
                                        break;
                                    case 2:
                                        staffInfo.PeopleNumber = LanauageManager.GetStringByKey("10048", "下钟");
                                        break;
                                    case 3:
                                        staffInfo.PeopleNumber = "投诉";
                                        break;
                                    case 4:
                                        staffInfo.PeopleNumber = "待命";
                                        break;
                                    case 5:
                                        staffInfo.PeopleNumber = "计算";
                                        break;
                                    case 6:
                                        staffInfo.PeopleNumber = "早退";
                                        break;
                                }
                            }
                            else
                            {
                                staffInfo.ConsInfo = DataExtensions.execDateDiff(DateTime.Now, endTime, true);
                                staffInfo.ColorStr = "#FF0000";
                                //根据状态设置提示信息
                                switch (item.i_serve_state)
                                {
                                    case 1:
                                        staffInfo.PeopleNumber = LanauageManager.GetStringByKey("10051", "到点");
                                        break;
                                    case 2:
                                        staffInfo.PeopleNumber = LanauageManager.GetStringByKey("10048", "下钟");
                                        break;
                                    case 3:
                                        staffInfo.PeopleNumber = "投诉";
                                        break;
                                    case 4:
                                        staffInfo.PeopleNumber = "待命";
                                        break;
                                    case 5:
                                        staffInfo.PeopleNumber = "计算";
                                        break;
                                    case 6:
                                        staffInfo.PeopleNumber = "早退";
                                        break;
                                }
                            }
                        }
                        else
                        {
                            staffInfo.ConsInfo = "计时结束";
                            staffInfo.ColorStr = "#FF0000";
                            //根据状态设置提示信息
                            switch (item.i_serve_state)
                            {
                                case 1:
                                    staffInfo.PeopleNumber = LanauageManager.GetStringByKey("10051", "到点");
                                    break;
                                case 2:
                                    staffInfo.PeopleNumber = LanauageManager.GetStringByKey("10048", "下钟");
                                    break;
                                case 3:
                                    staffInfo.PeopleNumber = "投诉";
                                    break;
                                case 4:
                                    staffInfo.PeopleNumber = "待命";
                                    break;
                                case 5:
                                    staffInfo.PeopleNumber = "计算";
                                    break;
                                case 6:
                                    staffInfo.PeopleNumber = "早退";
                                    break;
                            }
                        }
                    }
                    // The room comes from the linked prestore item first, then from the bill order
                    // that has the same bill number if one is found, so the order's room name
                    // wins.
                    if (!string.IsNullOrEmpty(item.v_prestore_item_key))
                    {
                        bill_prestore_item prestoreItem = empPreItemList.FirstOrDefault(t => t.v_dishes_key == item.v_prestore_item_key);
                        if (prestoreItem != null)
                        {
                            staffInfo.RoomNo = prestoreItem.v_room_name;
                            bill_order_data billOrderData = empBillList.FirstOrDefault(t => t.v_no == prestoreItem.v_bills_no);
                            if (billOrderData != null)
                            {
                                staffInfo.RoomNo = billOrderData.v_room_name;
                            }
                        }
                    }
                    else
                    {
                        // A running employee with no prestore key always ends with the ended text
                        // and colour, which replaces whatever the time branches above had set.
                        staffInfo.ConsInfo = "计时结束";
                        staffInfo.ColorStr = "#FF0000";
                    }
                    break;
                case (int)StaffState.中止:
                    staffInfo.RoomNo = "";
                    staffInfo.ConsInfo = "休息中...";
                    // Stopped employees get their text from i_status: 0 and 2 and 3 have their own
                    // texts, and any other value keeps the default rest text.
                    if (item.i_status == 0)
                    {
                        staffInfo.ConsInfo = "待命中...";
                    }
                    else if (item.i_status == 2)
                    {
                        staffInfo.ConsInfo = "校准中...";
                    }
                    else if (item.i_status == 3)
                    {
                        staffInfo.ConsInfo = "私照中...";
                    }
                    staffInfo.ColorStr = "#2161DC";
                    break;
            }

            // Appends the serve-state suffix in parentheses. For example, name N with suffix S
            // becomes "N(S)".
            if (!string.IsNullOrEmpty(staffInfo.PeopleNumber))
            {
                staffInfo.RoomName = staffInfo.RoomName + string.Format("({0})", staffInfo.PeopleNumber);
            }
        }

        /// <summary>
        /// 加载无时钟员工
        /// </summary>
        public bool loadNoChimesClock(ListBoxsModel staffInfo, emp_staff_info item, List<emp_serve_item> serveItem)
        {
            // Sets the tile's counter text from the day's service items. Number is 0, so in this
            // mode sorting keeps the fetch order.
            staffInfo.TextConsInfo = GetServeCountString(serveItem);    //获取服务项目统计
            staffInfo.Number = 0;
            // With automatic management off (0), the tile shows only rest or idle text with no
            // room. Returning false makes LoadedRoomStaff skip its status switch, so a running
            // employee also shows the idle text.
            if (i_Staff_Show == 0)
            {
                staffInfo.RoomNo = "";
                if (item.i_type == (int)StaffState.中止)
                {
                    staffInfo.ConsInfo = "休息中...";
                    staffInfo.ColorStr = "#2161DC";
                }
                else
                {
                    staffInfo.ConsInfo = "待命中";
                    staffInfo.ColorStr = "#29D15C";
                }

                //有计时任务时
                if (item.i_type == (int)StaffState.运钟中)
                {
                    if (item.t_alone_time != null)
                    {
                        DateTime endTime = item.t_alone_time.Value;
                        // An employee whose timed service has run past start plus i_service_time
                        // minutes is reset through EmpMcbManager, and a log entry is written. A
                        // null service time skips this, while 0 makes the end equal the start.
                        if (item.i_service_time != null)
                        {
                            endTime = endTime.AddMinutes(item.i_service_time.Value);
                            if (endTime < DateTime.Now)
                            {
                                EmpMcbManager.resetEmpInfo(ref item);
                                EmpMcbManager.EmpSystemLoggerMessage(item, null, "钟点工时已到，完成工作");
                            }
                        }
                    }
                }
                return false;
            }
            else
            {
                // In the managed path, only the prestore key is copied. LoadedRoomStaff then fills
                // in the full status from the employee record.
                staffInfo.V_prestore_item_key = item.v_prestore_item_key;
                return true;
            }
        }

        /// <summary>
        /// 加载计钟员工
        /// </summary>
        public bool loadChimesClock(ListBoxsModel staffInfo, emp_staff_info item)
        {
            // m_trueWorkList holds the employees who have a queue position. Only they go on to the
            // full status display, with Number taken from i_now_number.
            var currentWork = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(t => t.ItemData.i_emp_pk == item.pk);
            if (currentWork == null)
            {
                staffInfo.RoomNo = "";
                staffInfo.ConsInfo = "休息中...";
                // Text for an employee outside the queue depends on i_status. Unlike
                // LoadedRoomStaff's stopped branch, status 1 shows the same text as status 2 here.
                if (item.i_status == 0)
                {
                    staffInfo.ConsInfo = "待命中...";
                }
                else if (item.i_status == 1 || item.i_status == 2)
                {
                    staffInfo.ConsInfo = "校准中...";
                }
                else if (item.i_status == 3)
                {
                    staffInfo.ConsInfo = "私照中...";
                }
                staffInfo.ColorStr = "#2161DC";
                // Every employee outside the queue gets one number: the queue count plus 1. For
                // example, with 5 queued entries each such employee gets 6, which sorts after any
                // queued employee whose i_now_number is lower.
                staffInfo.Number = SchedulingWorkManager.m_trueWorkList.Count() + 1;

                currentWork = SchedulingWorkManager.m_workList.FirstOrDefault(t => t.ItemData.i_emp_pk == item.pk);
                // An employee with no entry in m_workList, or with shift pk 0, is marked for
                // removal, so the employee disappears from the tiles after this load.
                if (currentWork == null || currentWork.ItemData.i_bc_pk == 0)
                {
                    noCustomerInfo.Add(staffInfo);
                }
                else
                {
                    ///  通过选项信息加载消费信息显示
                    staffInfo.TextConsInfo = MarquerTxt(currentWork.ItemData);
                }
                return false;
            }
            else
            {
                // A queued employee's Number is the queue position, which LoadedRoomStaffList
                // sorts by.
                staffInfo.Number = currentWork.ItemData.i_now_number.Value;
                staffInfo.TextConsInfo = MarquerTxt(currentWork.ItemData);
                return true;
            }
        }
        /// <summary>
        /// 生成滚动文
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private string MarquerTxt(base_new_server_work e)
        {
            // Builds a counter text from the scheduler entry, adding "[n] " for each enabled
            // counter. For example, with only the first two counters on and values 3 and 1, the
            // result is "[3] [1] ". With none on, the result is empty.
            string strInfo = "";
            if (i_show_lun_clock == "1")
            {
                strInfo += string.Format("[{0}] ", e.i_clock_number);
            }

            if (i_show_dian_clock == "1")
            {
                strInfo += string.Format("[{0}] ", e.i_oclock_number);
            }
            if (i_show_jia_ban == "1")
            {
                strInfo += string.Format("[{0}] ", e.i_overtime_number);
            }
            if (i_show_call_clock == "1")
            {
                strInfo += string.Format("[{0}] ", e.i_call_clock_number);
            }
            if (i_show_select_clock == "1")
            {
                strInfo += string.Format("[{0}] ", e.i_select_clock_number);
            }
            if (i_show_jia_clock == "1")
            {
                strInfo += string.Format("[{0}] ", e.i_jia_clock_number);
            }
            return strInfo;
        }

        /// <summary>
        /// 获取钟钟服务次数
        /// </summary>
        /// <returns></returns>
        private string GetServeCountString(List<emp_serve_item> e)
        {
            // Gives the same layout as MarquerTxt, but each bracket counts the employee's service
            // items with i_clock_way 0 to 5 in order. For example, ways 0, 0 and 1 with the first
            // two counters on give "[2] [1] ".
            string strInfo = "";
            if (i_show_lun_clock == "1")
            {
                strInfo += string.Format("[{0}] ", e.Count(a => a.i_clock_way == 0));
            }

            if (i_show_dian_clock == "1")
            {
                strInfo += string.Format("[{0}] ", e.Count(a => a.i_clock_way == 1));
            }
            if (i_show_jia_ban == "1")
            {
                strInfo += string.Format("[{0}] ", e.Count(a => a.i_clock_way == 2));
            }
            if (i_show_call_clock == "1")
            {
                strInfo += string.Format("[{0}] ", e.Count(a => a.i_clock_way == 3));
            }
            if (i_show_select_clock == "1")
            {
                strInfo += string.Format("[{0}] ", e.Count(a => a.i_clock_way == 4));
            }
            if (i_show_jia_clock == "1")
            {
                strInfo += string.Format("[{0}] ", e.Count(a => a.i_clock_way == 5));
            }
            return strInfo;
        }
        #endregion
        #region 右键控制事件
        /// <summary>
        /// 检查左右键事件
        /// </summary>

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // For these two versions, a double-click with either button runs the clock-down
            // button's handler, and the context menu is never shown.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.四川绵阳_康体:
                case SoftVersionType.浙江蜂蝶_家庭:
                    if (e.ClickCount >= 2)
                    {
                        btnDownClock.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    }
                    break;
                default:
                    //右键点击事件
                    if (e.RightButton == MouseButtonState.Pressed)
                    {
                        Border objDataControl = sender as Border;
                        SelectStaffData = objDataControl.DataContext as ListBoxsModel;

                        if (SelectStaffData != null && SelectStaffData.StaffData != null)
                        {
                            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                            {
                                case SoftVersionType.四川绵阳_康体:
                                case SoftVersionType.浙江蜂蝶_家庭:
                                case SoftVersionType.高发版:
                                    if (SelectStaffData.StaffData.i_status == 2)
                                    {
                                        btnEmpRest.Content = "启用";
                                    }
                                    else
                                    {
                                        btnEmpRest.Content = "修改";
                                    }
                                    break;
                                default:
                                    if (SelectStaffData.StaffData.i_status == 2)
                                    {
                                        btnEmpRest.Content = "启用";
                                    }
                                    else
                                    {
                                        btnEmpRest.Content = "休息";
                                    }
                                    break;
                            }
                            Border objSender = sender as Border;
                            menuPop.Placement = PlacementMode.Custom;
                            // The position is taken relative to the clicked Border, which is also
                            // set as PlacementTarget, so the custom placement offset is measured
                            // from that tile.
                            p_RoomRightMenu = e.GetPosition(objSender);
                            p_RoomRightMenu = new Point(p_RoomRightMenu.X - 10, p_RoomRightMenu.Y - 10);
                            // The callback returns one placement at the stored point, with no
                            // preferred axis.
                            menuPop.CustomPopupPlacementCallback = new CustomPopupPlacementCallback((popupSize, targetSize, offset) =>
                            {
                                CustomPopupPlacement[] ttplaces = new CustomPopupPlacement[1] {
                                                                     new CustomPopupPlacement(p_RoomRightMenu,
                                                                                              PopupPrimaryAxis.None)
                                                                };
                                return ttplaces;
                            });
                            menuPop.PlacementTarget = objSender;
                            menuPop.IsOpen = true;
                            // Saved so that the next rebuild reselects this employee's tile.
                            selectEmpModel = SelectStaffData;
                        }

                    }
                    else if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        //获取当前数据
                        Border objData = sender as Border;
                        // A left-click only changes the selection, and the popup is not opened.
                        SelectStaffData = objData.DataContext as ListBoxsModel;
                        if (SelectStaffData != null)
                        {
                            selectEmpModel = SelectStaffData;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 员工房右键加钟事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpClock_Click(object sender, RoutedEventArgs e)
        {
            if (SelectStaffData == null || SelectStaffData.StaffData == null)
            {
                return;
            }
            selectEmpModel = SelectStaffData;
            // Fetches a fresh record by pk instead of using the tile's StaffData, which may be out
            // of date or may have had i_type rewritten by LoadedRoomStaff.
            emp_staff_info staff_info = EmployeeManager.Instance.GetEmployeeInfoModel(SelectStaffData.StaffData.pk);
            if (staff_info == null)
            {
                return;
            }
            EmpMcbManager.empUpClock(staff_info);
            // The menu is closed only after a valid employee was found and the action ran.
            menuPop.IsOpen = false;
        }

        /// <summary>
        /// 员工房右键下钟事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDownClock_Click(object sender, RoutedEventArgs e)
        {
            if (SelectStaffData == null)
            {
                return;
            }
            selectEmpModel = SelectStaffData;
            emp_staff_info staff_info = null;
            ListBoxsModel staffModel = SelectStaffData;
            // Acts only on employees the tile shows as running. For any other i_type, nothing
            // happens and the menu stays open.
            if (staffModel.StaffData.i_type == (int)StaffState.运钟中)
            {
                staff_info = EmployeeManager.Instance.GetEmployeeInfoModel(staffModel.StaffData.pk);
                if (staff_info == null)
                {
                    return;
                }
                // A running employee with no start time gets a message. One with a start time is
                // asked to confirm, and on yes the bill is voided through EmpMcbManager.billZN.
                if (!staff_info.t_alone_time.HasValue)
                {
                    MessageBoxHelper.ShowMessage("当前员工没有服务中,无法操作 ", "温馨提示");
                }
                else
                {
                    string _strss = "员工正在服务中，不可下钟操作。\r\n是否强制原单作废";
                    // The family edition shows slightly different confirmation wording.
                    if (PublicVariables.CurrentVersion.CurrentSoftVersion == SoftVersionType.家庭版)
                    {
                        _strss = "员工正在服务中，不可下钟操作。\r\n是否强制原账单作废";
                    }
                    if (MessageBoxHelper.ShowQuestion(_strss, "温馨提示"))
                    {
                        EmpMcbManager.billZN(staff_info);
                    }
                }
            }
        }

        /// <summary>
        /// 员工右键更换项目事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChangeItems_Click_1(object sender, RoutedEventArgs e)
        {
            if (SelectStaffData == null || SelectStaffData.StaffData == null)
            {
                return;
            }
            selectEmpModel = SelectStaffData;
            emp_staff_info staff_info = EmployeeManager.Instance.GetEmployeeInfoModel(SelectStaffData.StaffData.pk);
            if (staff_info == null)
            {
                return;
            }
            // The item-selection dialog opens modally with the fresh employee record, only for
            // running employees. The message for other employees depends on the version.
            if (staff_info.i_type == (int)StaffState.运钟中)
            {
                StaffSelectItemsWindow selectItemsWindow = new StaffSelectItemsWindow();
                selectItemsWindow.Owner = PublicVariables.CurrentWindow;
                selectItemsWindow.m_staffModel = staff_info;
                selectItemsWindow.ShowDialog();
            }
            else
            {
                switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                {
                    case SoftVersionType.四川绵阳_康体:
                    case SoftVersionType.浙江蜂蝶_家庭:
                    case SoftVersionType.高发版:
                        MessageBoxHelper.ShowDialog("当前员工没有服务中,无法更换项目", "温馨提示");
                        break;
                    default:
                        MessageBoxHelper.ShowDialog("当前员工没有接单,无法更换项目", "温馨提示");
                        break;
                }
            }
        }

        /// <summary>
        /// 员工速度加钟事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void btnEmpSpeedUp_Click(object sender, RoutedEventArgs e)
        {
            if (SelectStaffData == null)
            {
                return;
            }
            selectEmpModel = SelectStaffData;
            #region 员工加钟
            emp_staff_info staff_info = EmployeeManager.Instance.GetEmployeeInfoModel(SelectStaffData.StaffData.pk);
            if (staff_info == null)
            {
                return;
            }
            // Adds clock time through EmpMcbManager.empPlusClock for running employees only.
            // Others get a message that depends on the version.
            if (staff_info.i_type == (int)StaffState.运钟中)
            {
                EmpMcbManager.empPlusClock(staff_info);
            }
            else
            {
                switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
                {
                    case SoftVersionType.四川绵阳_康体:
                    case SoftVersionType.浙江蜂蝶_家庭:
                    case SoftVersionType.高发版:
                        MessageBoxHelper.ShowDialog("当前员工没有服务中,无法操作 ", "温馨提示");
                        break;
                    default:
                        MessageBoxHelper.ShowDialog("当前员工没有接单,无法操作加钟", "温馨提示");
                        break;
                }
            }
            #endregion
        }

        /// <summary>
        /// 员工请休息或启用事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEmpRest_Click(object sender, RoutedEventArgs e)
        {
            if (SelectStaffData == null)
            {
                return;
            }
            selectEmpModel = SelectStaffData;
            emp_staff_info staff_info = EmployeeManager.Instance.GetEmployeeInfoModel(SelectStaffData.StaffData.pk);
            if (staff_info == null)
            {//没有当前数据
                return;
            }
            // Any non-zero i_serve_state needs an extra confirmation. Declining stops the whole
            // action.
            if (staff_info.i_serve_state != 0)
            {
                if (!MessageBoxHelper.ShowWarning("该员工正在服务中，是否解除关联账单继续操作", "温馨提示"))
                {
                    return;
                }
            }
            ListBoxsModel staffModel = SelectStaffData;
            // Status 2 (resting) toggles back to working. The tile is updated at once, then
            // i_status is set to 1 on the fresh record, the record is reset, and a log entry is
            // written.
            if (staff_info.i_status == 2)
            {
                if (MessageBoxHelper.ShowQuestion("员工休息中，是否确认上班", "温馨提示"))
                {
                    staffModel.ConsInfo = "待命中";
                    staffModel.ColorStr = "#29D15C";
                    emp_staff_info model = staff_info;
                    model.i_status = 1;
                    EmpMcbManager.resetEmpInfo(ref model);
                    EmpMcbManager.EmpSystemLoggerMessage(model, null, "员工上班");
                }
            }
            else if (staff_info.i_status == 0 || staff_info.i_status == 3)
            {
                MessageBoxHelper.ShowMessage("员工当前状态不可设置休息", "温馨提示");
            }
            else
            {
                // Other statuses open the rest dialog. The tile's text changes only if the dialog
                // left i_status at 2.
                EmpRestWindow empRestWindow = new EmpRestWindow();
                empRestWindow.Owner = PublicVariables.CurrentWindow;
                empRestWindow.m_empInfo = staff_info;
                empRestWindow.ShowDialog();
                if (empRestWindow.m_empInfo.i_status == 2)
                {
                    staffModel.ConsInfo = "休息中...";
                    staffModel.ColorStr = "#2161DC";
                }
            }
        }

        #endregion
        #region 类型标签右键页面
        private void RefreshStaffShuList()
        {
            // Vertical groups are maintained only in the vertical layout.
            if (i_StaffTypeShow == 0)
            {
                return;
            }
            List<StaffTypeShu> list = new List<StaffTypeShu>();
            foreach (StaffTypeShu shu2 in StaffShuDataList)
            {
                // Groups tiles by department pk from the current StaffDataList. The query is
                // deferred, so it is enumerated once by Count and once when the group's collection
                // is built.
                IEnumerable<ListBoxsModel> enumerable = from e in StaffDataList
                                                        where e.StaffData.i_department_pk == shu2.staffType.pk
                                                        select e;
                shu2.StrCount = string.Format("({0})", enumerable.Count<ListBoxsModel>());
                shu2.TypeHeight = this.i_StaffTypeSetHeight;
                // Each group gets a new collection, and its tiles are renumbered 1..n within the
                // group. This overwrites the list-wide UseDuration for the same tile objects.
                shu2.StaffDataList = new ObservableCollection<ListBoxsModel>(enumerable);
                int num = 0;
                foreach (ListBoxsModel model in shu2.StaffDataList)
                {
                    num++;
                    model.UseDuration = num.ToString();
                }
                // Empty groups are collected here and removed after the loop, because removing
                // from StaffShuDataList while iterating it would throw. A removed group comes back
                // only when LoadTableTypeList rebuilds the groups.
                if (num == 0)
                {
                    list.Add(shu2);
                }
                // A group's selection is set to the current tile only if it belongs to that
                // department and the group has no selection yet.
                if (this.SelectStaffData != null && shu2.staffType.pk == this.SelectStaffData.StaffData.i_department_pk && (shu2.ShuSelectStaffData == null))
                {
                    shu2.ShuSelectStaffData = this.SelectStaffData;
                }
            }
            foreach (StaffTypeShu item in list)
            {
                this.StaffShuDataList.Remove(item);
            }
        }

        private void StaffShuListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps selectEmpModel in step, then clears the selection of every group outside the
            // selected employee's department, so only one group shows a selected tile.
            if (this.SelectStaffData != null)
            {
                this.selectEmpModel = this.SelectStaffData;
                if (i_StaffTypeShow == 0)
                {
                    return;
                }
                foreach (StaffTypeShu item in StaffShuDataList)
                {
                    if (item.ShuSelectStaffData != null && item.staffType.pk != SelectStaffData.StaffData.i_department_pk)
                    {
                        item.ShuSelectStaffData = null;
                    }
                }
            }
        }

        private void listBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            //如果事件已经被处理过了，不管
            if (!e.Handled)
            {
                // The inner list box would otherwise consume the wheel. The original event is
                // marked handled, and a copy is raised as MouseWheel on the parent so the outer
                // container scrolls.
                e.Handled = true;
                MouseWheelEventArgs eventCopy = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventCopy.RoutedEvent = MouseWheelEvent;
                eventCopy.Source = sender;
                // Assumes the sender is a Control whose logical parent is a UIElement. Otherwise
                // the cast throws.
                UIElement parent = (UIElement)((Control)sender).Parent;
                parent.RaiseEvent(eventCopy);
            }
        }

        private void lbImgs_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!e.Handled)
            {
                // Re-raises the wheel as a MouseWheel event on lbImgs itself with a fixed
                // timestamp of 1. The original event is not marked handled.
                MouseWheelEventArgs args = new MouseWheelEventArgs(e.MouseDevice, 1, e.Delta) { RoutedEvent = MouseWheelEvent, Source = sender };
                this.lbImgs.RaiseEvent(args);
            }
        }
        #endregion
    }

    /// <summary>
    /// 员工房显示状态（emp_staff_info.i_type）
    /// </summary>
    public enum StaffState
    {
        /// <summary>
        /// Values of emp_staff_info.i_type. Only these three get a display branch in
        /// LoadedRoomStaff.
        /// </summary>
        可安排 = 0,
        运钟中 = 2,
        中止 = 3
    }
}
