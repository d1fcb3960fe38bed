/*
 * Shows the live on-duty staff list held in SchedulingWorkManager.m_trueWorkList as
 * AttendanceStaffInfo rows and lets the operator change each employee's plate number
 * (i_now_number) or turn count. WindowLoaded must run first. It reads display flags from one of
 * two parameter sources, builds the rows with LoadData, starts a 10-second refresh timer and fills
 * the two combo boxes from the same work_list. Button handlers and drag-and-drop change the shared
 * ItemData records in place, then call UpTrueWorkList(false), write system log entries and reload
 * with LoadData(0). In sort mode "1", dropped rows are renumbered in memory and written to the
 * database only when the plate edit button is switched back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using ElmeVia.Modules.ParameterSetting;
using FenteTia.Controls.ListBoxs;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.BLL.BillsManagement;
using ElmeVia.Modules.SchedulingManager;
using GarviTro.Common;
using VeltaVia.Modules.DragDropHelper;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.EmployeeManagement.AttendanceShift;

namespace VeltaVia.Views.FrontDeskViews.ClockRoomManager
{
    /// <summary>
    /// 标房调整窗口
    /// </summary>
    public partial class MarkAdjustmentWindow : WindowBase
    {
        #region 字段

        /// <summary>
        /// True while a drag started from the list is in progress. The timer tick checks it and
        /// skips LoadData, because LoadData clears and rebuilds the collection the drag is working
        /// on.
        /// </summary>
        private bool IsMouseDown;
        /// <summary>
        /// Gates ListBoxs_Drop. WindowLoaded sets it true when the sort mode is not "1". In mode
        /// "1" it stays false until the edit-plate button is pressed, and pressing save sets it
        /// false again.
        /// </summary>
        private bool IsCanMove; // 是否可以拖动
        private int _CornerRadius = 5; // 通知的圆角值
        private ObservableCollection<AttendanceStaffInfo> _attendanceStaffInfoList = new ObservableCollection<AttendanceStaffInfo>();
        private AttendanceStaffInfo _selectEmpStaffModel; // 选中员工标房信息
        private string m_str_OClockShow = ""; // 显示钟
        private string m_str_DoublePumpClockShow = ""; // 电钟
        private string m_str_OvertimeShow = ""; // 加班
        private string m_str_CallClockShow = ""; // 现钟
        private string m_str_DesignateClockShow = ""; // 点钟
        /// <summary>
        /// Each of the display flags below is compared with "1" (show a counter on every row) or
        /// "0" (hide a status in filtered views). WindowLoaded overwrites all of them, so these
        /// initial values apply only before load.
        /// </summary>
        private string m_str_JiaShowInt = ""; // 钟
        private string m_str_KxShowInt = "1"; // 显示空闲
        private string m_str_PgShow = "1"; // 显示排钟
        private string m_str_SzShow = "1"; // 上钟
        private string m_str_XbShow = "1"; // 显示小班
        private string m_str_XjShow = "1"; // 显示休假
        private string m_str_XxShow = "1"; // 显示下休
        /// <summary>
        /// Result of the last LoadData. For type 0 it is the same list object as
        /// SchedulingWorkManager.m_trueWorkList, and for a filter it is a new filtered list.
        /// UpdateWorkCount counts it, and LoadCmbSoucreData fills the combo boxes from it.
        /// </summary>
        private List<WordStaffInfo> work_list; // 员工排钟明细列表
        /// <summary>
        /// Remembers the selected row across reloads so LoadData can select the same employee again
        /// after the rows are replaced by new objects.
        /// </summary>
        private AttendanceStaffInfo M_SelectEmpStaffModel_temp; // 临时存储选中员工标房信息
        /// <summary>
        /// 排序方式:1-钟顺;2-牌顺
        /// </summary>
        private string str_clock_identical_sort_mode = "0";
        /// <summary>
        /// 判断是否是中房调整
        /// </summary>
        public bool IsZhongFang = false;
        // 新的拖动方案
        private System.Windows.Threading.DispatcherTimer updateRoomStateDispatcherTimer; // 定时器
        // 出发开始拖动时,源Item 的数据
        private AttendanceStaffInfo model;
        // 移动到目标ListBox的目标Item的数据
        private AttendanceStaffInfo model2;
        // 显示拖动效果的类
        private AdornerLayer adornerLayer = null;
        // 临时存储
        private List<AttendanceStaffInfo> tempAttendanceStaffInfoList = null;


        #endregion

        #region 构造方法

        /// <summary>
        /// 构造函数
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "<挂起>")]
        public MarkAdjustmentWindow()
        {
            // The XAML elements referenced below, such as ListBoxs, cmbTuneCards and
            // TzxButtonExBJPW, exist only after this call.
            InitializeComponent();
            // Bindings in the XAML to AttendanceStaffInfoList, SelectEmpStaffModel and
            // CornerRadius resolve against this window's own properties.
            this.DataContext = this;
            // Goes through the property setter rather than the field so that OnPropertyChanged
            // fires for the bound corner radius.
            CornerRadius = 5;
        }
        #endregion

        #region 属性

        /// <summary>
        /// 默认开始圆角
        /// </summary>
        public int CornerRadius
        {
            get { return _CornerRadius; }
            // Raises change notification so bound elements pick up the new radius.
            set { _CornerRadius = value; OnPropertyChanged("CornerRadius"); }
        }

        /// <summary>
        /// 员工标房信息列表
        /// </summary>
        public ObservableCollection<AttendanceStaffInfo> AttendanceStaffInfoList
        {
            get { return _attendanceStaffInfoList; }
            // Replacing the collection notifies bindings. LoadData keeps the same instance and
            // uses Clear/Add on it instead.
            set { _attendanceStaffInfoList = value; OnPropertyChanged("AttendanceStaffInfoList"); }
        }

        /// <summary>
        /// 当前选中员工信息
        /// </summary>
        public AttendanceStaffInfo SelectEmpStaffModel
        {
            get { return _selectEmpStaffModel; }
            // The single-employee buttons read this. A null value means no row is selected, and
            // those buttons then only show a prompt.
            set { _selectEmpStaffModel = value; OnPropertyChanged("SelectEmpStaffModel"); }
        }
        #endregion

        #region 事件

        /// <summary>
        /// 窗口加载事件
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // 报表操作日志，系统操作日志汇总
            string str_content = string.Format(Constants.f_window_mark_room_on_duty_adjustment_log_14, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            // Writes one system log entry naming the current user each time the window loads.
            SystemLogger.InsertLoggerToSystem(Constants.F_WINDOW_MARK_ROOM_ON_DUTY_ADJUSTMENT, str_content);

            // The same twelve display keys are read from the front-office device settings for a
            // normal window, or from the system work parameters when IsZhongFang is set.
            if (IsZhongFang == false)
            {
                m_str_OClockShow = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_lun_clock);//显示钟
                m_str_DoublePumpClockShow = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_dian_clock);//电钟
                m_str_OvertimeShow = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_jia_ban);//加班
                m_str_CallClockShow = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_call_clock);//现钟
                m_str_DesignateClockShow = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_select_clock);//点钟
                m_str_JiaShowInt = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_jia_clock);//钟
                m_str_KxShowInt = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_staff_kx);//显示空闲
                m_str_PgShow = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_staff_pg);//显示排钟
                m_str_SzShow = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_staff_sz);//上钟
                m_str_XbShow = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_staff_xb);//显示小班
                m_str_XjShow = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_staff_xj);//显示休假
                m_str_XxShow = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_staff_xx);//显示下休
            }
            else
            {
                m_str_OClockShow = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_lun_clock);//显示钟
                m_str_DoublePumpClockShow = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_dian_clock);//电钟
                m_str_OvertimeShow = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_jia_ban);//加班
                m_str_CallClockShow = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_call_clock);//现钟
                m_str_DesignateClockShow = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_select_clock);//点钟
                m_str_JiaShowInt = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_jia_clock);//钟
                m_str_KxShowInt = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_staff_kx);//显示空闲
                m_str_PgShow = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_staff_pg);//显示排钟
                m_str_SzShow = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_staff_sz);//上钟
                m_str_XbShow = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_staff_xb);//显示小班
                m_str_XjShow = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_staff_xj);//显示休假
                m_str_XxShow = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_show_staff_xx);//显示下休
            }

            // Must run before LoadCmbSoucreData, because LoadData is what assigns work_list, and
            // LoadCmbSoucreData iterates it.
            LoadData(0); // 员工标房信息

            // ====显示依次;定时刷新
            btnStart_Click();

            // The combo boxes are filled once here from the unfiltered list. The timer reloads
            // only the rows, so employees added later do not appear in the combos until the window
            // loads again.
            LoadCmbSoucreData();

            // 得到排序方式
            str_clock_identical_sort_mode = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_clock_identical_sort_mode);

            // Mode "1" shows the edit/save plate panel and leaves IsCanMove false, so drags are
            // refused until editing starts. Any other mode allows dragging at once.
            if (str_clock_identical_sort_mode == "1")
            {
                wpBtnBJPW.Visibility = Visibility.Visible;
            }
            else
            {
                IsCanMove = true;
            }

            // Only row-clock modes 4 and 5 show the re-scheduling button, matching the cases
            // TzxButtonExCXPZ_Click acts on.
            switch (SchedulingWorkManager.m_i_row_clock_mode)
            {
                case 4:
                case 5:
                    TzxButtonExCXPZ.Visibility = Visibility.Visible;
                    break;
                default:
                    TzxButtonExCXPZ.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// 3.开启定时任务
        /// </summary>
        private void btnStart_Click()
        {
            // The timer is created and the Tick handler attached only on the first call. Later
            // calls just restart it, so the handler is never subscribed twice.
            if (updateRoomStateDispatcherTimer == null)
            {
                updateRoomStateDispatcherTimer = new System.Windows.Threading.DispatcherTimer();
                // 1000 * 10 ms gives a refresh every 10 seconds.
                updateRoomStateDispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000 * 10);
                updateRoomStateDispatcherTimer.Tick += UpdateRoomStateDispatcherTimer_Tick;
                updateRoomStateDispatcherTimer.Start();
            }
            else
            {
                updateRoomStateDispatcherTimer.Start();
            }
        }

        private void UpdateRoomStateDispatcherTimer_Tick(object sender, EventArgs e)
        {
            // A reload here would clear AttendanceStaffInfoList while a drag still holds one of
            // its rows in the model field, so ticks during a drag are skipped.
            if (!IsMouseDown)
            {
                LoadData(0);
            }
        }

        /// <summary>
        /// 2.绑定数据
        /// </summary>
        /// <param name="type"></param>
        private void LoadData(int type)
        {
            // Saves the selection before the rows are rebuilt. The old row objects are discarded,
            // so the selection is restored later by employee key, not by reference.
            if (SelectEmpStaffModel != null)
            {
                M_SelectEmpStaffModel_temp = SelectEmpStaffModel;
            }
            AttendanceStaffInfoList.Clear();
            // No copy is made for type 0. Any later change to m_trueWorkList entries is visible
            // through work_list.
            work_list = SchedulingWorkManager.m_trueWorkList;
            // For a filter, the list is first narrowed to the requested status and each "0" flag
            // then removes one more status. For example, type 5 with m_str_KxShowInt "0" removes
            // every remaining entry and leaves the list empty.
            if (type != 0)
            {
                work_list = work_list.Where(e => e.Status == type).ToList();
                if (m_str_KxShowInt == "0")//显示空闲
                {
                    work_list = work_list.Where(e => e.Status != 5).ToList();
                }
                if (m_str_PgShow == "0")//显示排钟
                {
                    work_list = work_list.Where(e => e.Status != 7).ToList();
                }
                if (m_str_SzShow == "0")//上钟
                {
                    work_list = work_list.Where(e => e.Status != 6).ToList();
                }
                if (m_str_XbShow == "0")//显示小班
                {
                    work_list = work_list.Where(e => e.Status != 2).ToList();
                }
                if (m_str_XjShow == "0")//显示休假
                {
                    work_list = work_list.Where(e => e.Status != 4).ToList();
                }
                if (m_str_XxShow == "0")//显示下休
                {
                    work_list = work_list.Where(e => e.Status != 3).ToList();
                }
            }

            // Only rows actually added increment No, so skipped entries leave no gap in numbering.
            // With entries A, (skipped) B, C the rows are numbered 1, 2.
            int No = 1; // 计数器 
            foreach (var item in work_list)
            {
                // Entries whose employee has i_state_type 1 get no row at all.
                if (item.empData.i_state_type == 1)//判断是否是挂单员工
                {

                }
                else
                {
                    // 信息转换
                    AttendanceStaffInfo model = new AttendanceStaffInfo();
                    model.AttendanceName = item.ItemData.v_bc_name; // 班次名称
                    model.ServerWorkModel = item.ItemData; // 班次信息
                    model.StaffInfor = item; // 员工实时状态
                    model.Gender = (item.empData.i_gender == 0) ? "女" : "男"; // 性别
                    model.No = No; // 序号
                    // The counters below use .Value, so each nullable count must hold a value or
                    // the conversion throws.
                    model.OClock = "轮:" + item.ItemData.i_oclock_number.Value.ToString(); // 轮钟
                    model.WheelClock = "排:" + item.ItemData.i_clock_number.Value.ToString(); // 排钟
                    model.SelectClock = "点:" + item.ItemData.i_select_clock_number.Value.ToString(); // 点钟
                    model.CallClock = "现:" + item.ItemData.i_call_clock_number.Value.ToString(); // 现钟
                    model.JiaBan = "加:" + item.ItemData.i_overtime_number.Value.ToString(); // 加班数
                    model.JiaClock = "加:" + item.ItemData.i_jia_clock_number.Value.ToString(); // 加钟数
                    // Produces text such as "12(3)" for employee number 12 in turn 3. A null turn
                    // number concatenates as an empty string, giving "12()".
                    model.StaffNo = item.empData.v_no + "(" + item.ItemData.i_turn_number + ")"; // 员工号+圈数
                    // 查询出对应项目信息
                    bill_prestore_item _prestore_item = BillsManager.Instance.GetPrestoreItemModel(item.empData.v_prestore_item_key);
                    // When no prestore item matches the key, ServerName keeps its default.
                    if (_prestore_item != null)
                    {
                        model.ServerName = _prestore_item.v_item_name; // 项目名称
                    }
                    // Statuses 5, 2 and 3 clear the project name. Statuses 6 and 7 keep it. For
                    // any other status, a label is set only when i_type is 2 and i_status is 3,
                    // and otherwise State and StateColor stay unset.
                    if (item.Status == 5)//闲置
                    {
                        model.State = "闲置";
                        model.StateColor = "#FFfd3d3d";
                        model.ServerName = null;
                    }
                    else if (item.Status == 2)//小班
                    {
                        model.State = "小班";
                        model.StateColor = "#FFdcae18";
                        model.ServerName = null;
                    }
                    else if (item.Status == 3)//下班
                    {
                        model.State = "下班";
                        model.StateColor = "#FFdcae18";
                        model.ServerName = null;
                    }
                    else if (item.Status == 6)//投钟
                    {
                        model.State = "投钟";
                        model.StateColor = "#FF3332ff";
                    }
                    else if (item.Status == 7)//买钟
                    {
                        model.State = "买钟";
                        model.StateColor = "#FF8632ff";
                    }
                    else//休假
                    {
                        if (item.empData.i_type == 2)
                        {
                            if (item.empData.i_status == 3)
                            {
                                model.State = "休假";
                                model.StateColor = "#FFdcae18";
                                model.ServerName = null;
                            }
                        }
                    }
                    // WheelClock is assigned here after the state branch, with the same text built
                    // from i_clock_number.
                    model.WheelClock = "排:" + item.ItemData.i_clock_number.Value.ToString(); // 排钟

                    model.StaffModel = item.empData; // 员工实体
                    // The pairing is as written: IsShowWheelClock follows the wheel-clock flag,
                    // IsShowOClock follows the double-pump flag, and the others match their names.
                    // Only the exact string "1" shows a counter.
                    model.IsShowWheelClock = ((m_str_OClockShow == "1") ? true : false); // 显示钟
                    model.IsShowOClock = ((m_str_DoublePumpClockShow == "1") ? true : false); // 电钟
                    model.IsShowJiaBan = ((m_str_OvertimeShow == "1") ? true : false); // 加班
                    model.IsShowCallClock = ((m_str_CallClockShow == "1") ? true : false); // 现钟
                    model.IsShowSelectClock = ((m_str_DesignateClockShow == "1") ? true : false); // 点钟
                    model.IsShowJiaClock = ((m_str_JiaShowInt == "1") ? true : false); // 显示加钟

                    // Adding to the existing observable collection updates the bound ListBox item
                    // by item.
                    AttendanceStaffInfoList.Add(model);

                    // Incremented only here, inside the branch that adds a row.
                    No++;
                }
            }

            // The rows are new objects, so the previous selection is found again by employee key.
            // If that employee is filtered out or gone, nothing is reselected.
            if (M_SelectEmpStaffModel_temp != null)
            {
                var temp = AttendanceStaffInfoList.FirstOrDefault(e => e.StaffModel.pk == M_SelectEmpStaffModel_temp.StaffModel.pk); // 考虑到时候员工状态的改变
                if (temp != null)
                {
                    // Selects the matching row in the list control again after the rebuild.
                    ListBoxs.SelectedItem = temp; // 让选中的项目保持选中状态
                }
            }

            // The counters reflect work_list as filtered in this call, so the "all" count shows
            // only the filtered rows after a filter button.
            UpdateWorkCount();
        }

        /// <summary>
        /// 1.绑定下拉框数据
        /// </summary>
        private void LoadCmbSoucreData()
        {
            // Both combo boxes receive the same employee records in work_list order. The swap,
            // front and behind handlers convert their SelectedValue to an int and match it against
            // employee keys.
            cmbTuneCards.Items.Clear();
            var target_cloke_staff = work_list;

            cmbTarget.Items.Clear();
            foreach (var item in target_cloke_staff)
            {
                cmbTuneCards.Items.Add(item.empData);
                cmbTarget.Items.Add(item.empData);
            }
        }

        /// <summary>
        /// 4.更新排钟数量：累计
        /// </summary>
        private void UpdateWorkCount()
        {
            // Each button shows a bracketed count, such as "(12)". Status 5 is idle, 6 is 投钟 and 7
            // is 买钟.
            btnAllRoomCount.Content = "(" + work_list.Count() + ")";
            btnFreeCount.Content = ("(" + work_list.Where(e => e.Status == 5).ToList().Count().ToString() + ")");
            btnBebusyCount.Content = ("(" + work_list.Where(e => e.Status == 6).ToList().Count().ToString() + ")");
            btnDispatchCount.Content = ("(" + work_list.Where(e => e.Status == 7).ToList().Count().ToString() + ")");
            // The last button counts status 2 entries and prefixes them with "累计:".
            btnGooffworkCount.Content = ("累计:" + work_list.Where(e => e.Status == 2).ToList().Count().ToString() + ")");
        }

        #endregion

        #region 过滤的按钮事件

        /// <summary>
        /// 全部
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void btnAll_Click(object sender, RoutedEventArgs e)
        {
            // Type 0 skips all status filtering and shows every non-skipped entry.
            LoadData(0);
        }

        /// <summary>
        /// 闲置：正常使用(没有接单)
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void btnIdleRoom_Click(object sender, RoutedEventArgs e)
        {
            // Shows only status 5 entries, still subject to the display flags.
            LoadData(5);
        }

        /// <summary>
        /// 投钟：正常使用
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void btnUse_Click(object sender, RoutedEventArgs e)
        {
            // Shows only status 6 entries.
            LoadData(6);
        }

        /// <summary>
        /// 买钟：正常使用
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void btnMaintain_Click(object sender, RoutedEventArgs e)
        {
            // Shows only status 7 entries.
            LoadData(7);
        }

        /// <summary>
        /// 下班：正常使用
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void btnLock_Click(object sender, RoutedEventArgs e)
        {
            // Filters to status 2, the same status LoadData labels 小班.
            LoadData(2);
        }
        #endregion

        #region 更改号牌的按钮事件

        /// <summary>
        /// 升为1号牌
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void btnNumberOne_Click(object sender, RoutedEventArgs e)
        {
            // The single-employee actions work from the list selection, not the combo boxes.
            if (SelectEmpStaffModel == null)
            {
                MessageBoxHelper.Show("请选择员工！", "提示");
                return;
            }
            // The live scheduling entry is looked up by employee key, and its ItemData is changed
            // in place, so the shared list sees the change directly.
            var item = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(x => x.empData.pk == SelectEmpStaffModel.StaffModel.pk);
            if (item != null)
            {
                bool result = MessageBoxHelper.PromptUser("确定升为最前了吗？", "提示");
                if (result == true)
                {
                    // 0 is below any positive plate number, which places the employee ahead of
                    // every entry numbered from 1. UpTrueWorkList(false) is then called with the
                    // change.
                    item.ItemData.i_now_number = 0; // 升为1号
                    SchedulingWorkManager.UpTrueWorkList(false);

                    string content = string.Format(Constants.f_window_mark_room_on_duty_adjustment_log_1, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, item.empData.v_no, item.empData.v_name);
                    SystemLogger.InsertLoggerToSystem(Constants.F_WINDOW_MARK_ROOM_ON_DUTY_ADJUSTMENT, content);

                    SaveCardLog();
                    MessageBoxHelper.Show("升为最前成功！", "提示");
                }
            }
            // Reloads even when the user cancelled or no entry matched, so the view re-syncs with
            // the shared list.
            LoadData(0);
        }

        /// <summary>
        /// 升为最后
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void btnRearNumberPlate_Click(object sender, RoutedEventArgs e)
        {
            if (SelectEmpStaffModel == null)
            {
                MessageBoxHelper.Show("请选择员工！", "提示");
                return;
            }
            var item = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(x => x.empData.pk == SelectEmpStaffModel.StaffModel.pk); // 上一个操作的员工模型
            if (item != null)
            {
                bool result = MessageBoxHelper.PromptUser("确定升为最后了吗？", "提示");
                if (result == true)
                {
                    // With plates numbered 1 to Count, Count + 1 is larger than all of them. For
                    // example, 8 entries give plate 9.
                    item.ItemData.i_now_number = SchedulingWorkManager.m_trueWorkList.Count() + 1; // 升为最后
                    SchedulingWorkManager.UpTrueWorkList(false);

                    string content = string.Format(Constants.f_window_mark_room_on_duty_adjustment_log_2, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, item.empData.v_no, item.empData.v_name);
                    SystemLogger.InsertLoggerToSystem(Constants.F_WINDOW_MARK_ROOM_ON_DUTY_ADJUSTMENT, content);

                    SaveCardLog();
                    MessageBoxHelper.Show("升为最后成功！", "提示");
                }
            }
            LoadData(0);
        }

        /// <summary>
        /// 再加一圈
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void btnOneMoreRound_Click(object sender, RoutedEventArgs e)
        {
            if (SelectEmpStaffModel == null)
            {
                MessageBoxHelper.Show("请选择员工！", "提示");
                return;
            }
            // Unlike the two handlers above, this lookup result is used without a null check.
            var item = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(x => x.empData.pk == SelectEmpStaffModel.StaffModel.pk); // 上一个操作的员工模型
            base_new_server_work _base_new_server_work = item.ItemData;
            // Nullable addition: if i_turn_number is null it stays null.
            _base_new_server_work.i_turn_number += 1; // 再加一圈
                                                      // 更新数据库
            AttendanceShiftManager.Instance.UpdateTurnNumber(item.ItemData);
            SchedulingWorkManager.UpTrueWorkList(false);
            SaveCardLog();
            LoadData(0);

            string content = string.Format(Constants.f_window_mark_room_on_duty_adjustment_log_3, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, item.empData.v_no, item.empData.v_name);
            SystemLogger.InsertLoggerToSystem(Constants.F_WINDOW_MARK_ROOM_ON_DUTY_ADJUSTMENT, content);
            MessageBoxHelper.Show("加一圈成功！", "提示");
        }

        /// <summary>
        /// 再减一圈
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void btnMinusOneRound_Click(object sender, RoutedEventArgs e)
        {
            if (SelectEmpStaffModel == null)
            {
                MessageBoxHelper.Show("请选择员工！", "提示");
                return;
            }
            var item = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(x => x.empData.pk == SelectEmpStaffModel.StaffModel.pk); // 上一个操作的员工模型
            // Decrements only when the count is above zero. A null count compares false and is
            // left as is. The save, reload, log and message that follow run either way.
            if (item.ItemData.i_turn_number > 0)
            {
                base_new_server_work _base_new_server_work = item.ItemData;
                _base_new_server_work.i_turn_number -= 1; // 再减一圈
                                                          // 更新数据库
                AttendanceShiftManager.Instance.UpdateTurnNumber(item.ItemData);
                SchedulingWorkManager.UpTrueWorkList(false);
            }
            SaveCardLog();
            LoadData(0);
            string content = string.Format(Constants.f_window_mark_room_on_duty_adjustment_log_4, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, item.empData.v_no, item.empData.v_name);
            SystemLogger.InsertLoggerToSystem(Constants.F_WINDOW_MARK_ROOM_ON_DUTY_ADJUSTMENT, content);
            MessageBoxHelper.Show("减一圈成功！", "提示");
        }
        #endregion
        #region 协同平板
        /// <summary>
        /// 协同平板
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void btnCollaborativeTablet_Click(object sender, RoutedEventArgs e)
        {
            // The moving employee is matched on ItemData.i_emp_pk, while the target below is
            // matched on empData.pk. Both use the selected combo values.
            var item = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(x => x.ItemData.i_emp_pk == DataExtensions.ConvertObjectToInt(cmbTuneCards.SelectedValue)); // 调牌员工
            if (item == null)
            {
                MessageBoxHelper.Show("请选择员工！", "提示");
                return;
            }
            // The moving employee's number is captured before either record changes, because the
            // swap overwrites it.
            int i_now_temp = item.ItemData.i_now_number.Value;

            var item2 = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(x => x.empData.pk == DataExtensions.ConvertObjectToInt(cmbTarget.SelectedValue));
            if (item2 == null)
            {
                MessageBoxHelper.Show("请选择员工！", "提示");
                return;
            }
            // Choosing the same employee in both combos is rejected before anything is changed.
            if (DataExtensions.ConvertObjectToInt(cmbTuneCards.SelectedValue) == DataExtensions.ConvertObjectToInt(cmbTarget.SelectedValue))
            {
                MessageBoxHelper.Show("选择的调牌员工不能相同", "提示");
                return;
            }
            int i_now_temp2 = item2.ItemData.i_now_number.Value;
            // 换号
            SchedulingWorkManager.m_trueWorkList.FirstOrDefault(x => x.ItemData.i_emp_pk == item.empData.pk).ItemData.i_now_number = i_now_temp2;
            SchedulingWorkManager.m_trueWorkList.FirstOrDefault(x => x.empData.pk == item2.empData.pk).ItemData.i_now_number = i_now_temp;
            // The shared list is re-sorted by plate number and replaced with a new list. This
            // window's work_list keeps pointing at the old list until the next LoadData.
            SchedulingWorkManager.m_trueWorkList = SchedulingWorkManager.m_trueWorkList.OrderBy(x => x.ItemData.i_now_number).ToList();
            SchedulingWorkManager.UpTrueWorkList(false);

            string content = string.Format(Constants.f_window_mark_room_on_duty_adjustment_log_5, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, item.empData.v_no, item.empData.v_name, item2.empData.v_no, item2.empData.v_name);
            SystemLogger.InsertLoggerToSystem(Constants.F_WINDOW_MARK_ROOM_ON_DUTY_ADJUSTMENT, content);
            SaveCardLog();
            MessageBoxHelper.Show("换牌成功！", "提示");
            // Reloading here also points work_list at the re-sorted list.
            LoadData(0);
        }
        #endregion
        #region 调到最前&调到最后

        /// <summary>
        /// 调到最前
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void btnFront_Click(object sender, RoutedEventArgs e)
        {
            var item = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(x => x.empData.pk == DataExtensions.ConvertObjectToInt(cmbTuneCards.SelectedValue)); // 调牌员工
            if (item == null)
            {
                MessageBoxHelper.Show("请选择员工！", "提示");
                return;
            }
            var item2 = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(x => x.empData.pk == DataExtensions.ConvertObjectToInt(cmbTarget.SelectedValue));
            if (item2 == null)
            {
                MessageBoxHelper.Show("请选择员工！", "提示");
                return;
            }
            else
            {
                // Takes one less than the target's number so the employee sorts just before it.
                // For example, target 5 gives 4, which may equal the number another entry already
                // holds. No check rejects choosing the same employee twice here.
                item.ItemData.i_now_number = item2.ItemData.i_now_number - 1;
                SchedulingWorkManager.UpTrueWorkList(false);

                string content = string.Format(Constants.f_window_mark_room_on_duty_adjustment_log_6, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, item.empData.v_no, item.empData.v_name, item2.empData.v_no, item2.empData.v_name);
                SystemLogger.InsertLoggerToSystem(Constants.F_WINDOW_MARK_ROOM_ON_DUTY_ADJUSTMENT, content);

                SaveCardLog();
                MessageBoxHelper.Show("换牌成功！", "提示");
                LoadData(0);
            }
        }

        /// <summary>
        /// 调到最后
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void btnBehind_Click(object sender, RoutedEventArgs e)
        {
            var item = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(x => x.empData.pk == DataExtensions.ConvertObjectToInt(cmbTuneCards.SelectedValue)); // 调牌员工
            if (item == null)
            {
                MessageBoxHelper.Show("请选择员工！", "提示");
                return;
            }
            var item2 = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(x => x.empData.pk == DataExtensions.ConvertObjectToInt(cmbTarget.SelectedValue));
            if (item2 == null)
            {
                MessageBoxHelper.Show("请选择员工！", "提示");
                return;
            }
            else
            {
                // Two cases. If the employee is currently behind the target, it takes the target's
                // own number: holding 8 with target 5 gives 5. Otherwise it takes one more:
                // holding 2 with target 5 gives 6.
                if (item.ItemData.i_now_number > item2.ItemData.i_now_number)
                {
                    item.ItemData.i_now_number = item2.ItemData.i_now_number;
                }
                else
                {
                    item.ItemData.i_now_number = item2.ItemData.i_now_number + 1;
                }
                SchedulingWorkManager.UpTrueWorkList(false);

                string content = string.Format(Constants.f_window_mark_room_on_duty_adjustment_log_7, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, item.empData.v_no, item.empData.v_name, item2.empData.v_no, item2.empData.v_name);
                SystemLogger.InsertLoggerToSystem(Constants.F_WINDOW_MARK_ROOM_ON_DUTY_ADJUSTMENT, content);

                SaveCardLog();
                MessageBoxHelper.Show("换牌成功！", "提示");
                LoadData(0);
            }
        }
        #endregion

        #region 重新排钟&编辑牌位

        /// <summary>
        /// 重新排钟
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void TzxButtonExCXPZ_Click(object sender, RoutedEventArgs e)
        {
            // Only row-clock modes 4 and 5 open the attendance selection dialog. Other modes do
            // nothing.
            switch (SchedulingWorkManager.m_i_row_clock_mode)
            {
                case 4:
                case 5:
                    SelectAttendanceInfo selectAttendanceInfo = new SelectAttendanceInfo();
                    selectAttendanceInfo.Owner = PublicVariables.CurrentWindow;
                    selectAttendanceInfo.AddStaffAttendanceFlag = false;
                    // Shown modally, so this handler returns only after the dialog closes.
                    selectAttendanceInfo.ShowDialog();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 编辑牌位/保存牌位
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void TzxButtonExBJPW_Click(object sender, RoutedEventArgs e)
        {
            // The button text is the edit state. The text "编辑牌位" means editing is about to begin.
            if (TzxButtonExBJPW.Content.ToString() == "编辑牌位")
            {
                IsCanMove = true;
                if (updateRoomStateDispatcherTimer != null)
                {
                    // The refresh is paused while editing because LoadData would rebuild the rows
                    // from the shared list and discard the reordered view.
                    updateRoomStateDispatcherTimer.Stop();
                }
                TzxButtonExBJPW.Content = "保存牌位";
            }
            else
            {
                // Saving ends editing, so later drops are refused until edit is pressed again.
                IsCanMove = false;
                TzxButtonExBJPW.Content = "编辑牌位";
                // One log entry is built by appending one line per employee below and is written
                // once after the loop.
                string EmpLogger = string.Format(Constants.f_window_mark_room_on_duty_adjustment_log_10, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                #region 更新数据库
                // The snapshot is created by drops in sort mode "1". It stays null if nothing was
                // dropped since load. It is not cleared after saving, so a later save writes the
                // same rows again.
                if (tempAttendanceStaffInfoList != null)
                {
                    foreach (var item in tempAttendanceStaffInfoList)
                    {
                        // Each row records its fixed, original and now numbers. Those numbers are
                        // written to the database by the three update calls that follow.
                        EmpLogger += string.Format(Constants.f_window_mark_room_on_duty_adjustment_log_11, item.StaffModel.v_no, item.ServerWorkModel.i_fixed_number, item.ServerWorkModel.i_original_number, item.ServerWorkModel.i_now_number);
                        //更新员工固定牌号
                        AttendanceShiftManager.Instance.UpdateFixedNumber(item.ServerWorkModel);
                        //更新员工原始牌号
                        AttendanceShiftManager.Instance.UpdateOriginalNumber(item.ServerWorkModel);
                        //更新员工现在牌号
                        AttendanceShiftManager.Instance.UpdateNowNumber(item.ServerWorkModel);
                    }
                }
                #endregion
                // Written whether or not any rows were saved.
                SystemLogger.InsertLoggerToSystem(Constants.F_WINDOW_MARK_ROOM_ON_DUTY_ADJUSTMENT, EmpLogger);
                if (updateRoomStateDispatcherTimer != null)
                {
                    // Restarts the 10-second refresh stopped when editing began.
                    updateRoomStateDispatcherTimer.Start();
                }
            }
        }
        #endregion

        #region 关闭窗口
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Goes through WindowBase_Closing, which can cancel the close while plates are being
            // edited.
            Close();
        }
        #endregion

        #region 拖动方案（长按列表框的元素进行拖动，最后放到指定ListBox中）
        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void ListBoxs_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Only the custom list control starts a drag. Any other sender is ignored.
            var targetElement = sender as ZenrarenListBoxEx;

            if (targetElement == null)
            {
                return;
            }

            // Moves without the left button held do nothing, so a drag begins on the first move
            // after pressing.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Set before hit testing so a timer tick cannot rebuild the rows while the drag
                // starts. Every early exit below resets it.
                IsMouseDown = true;
                // 拿到鼠标位置
                Point pt = e.GetPosition(targetElement);
                // 拿到在这个位置上的项 
                var result = VisualTreeHelper.HitTest(targetElement, pt);
                // No visual under the pointer means there is nothing to drag.
                if (result == null)
                {
                    IsMouseDown = false;
                    return;
                }
                // 拿到containerElement
                ListBoxItem containerElement = VeltaVia.Common.ZenrarenHelpr.FindAncestor<ListBoxItem>(result.VisualHit);

                // Both the containing row and the list itself must be found, or the drag is
                // abandoned.
                ZenrarenListBoxEx sourceElement = VeltaVia.Common.ZenrarenHelpr.FindAncestor<ZenrarenListBoxEx>(result.VisualHit);
                if (sourceElement != null && containerElement != null)
                {
                    try
                    {
                        // Stored in the field so ListBoxs_Drop can find the dragged row's index
                        // and employee key.
                        model = containerElement.Content as AttendanceStaffInfo;
                        if (model == null)
                        {
                            IsMouseDown = false;
                            return;
                        }
                        //实现拖动效果
                        DragDropAdorner adorner = new DragDropAdorner(containerElement);

                        // The adorner is drawn on the source list's adorner layer. The layer is
                        // kept in a field so QueryContinueDrag can refresh it.
                        adornerLayer = AdornerLayer.GetAdornerLayer(sourceElement);
                        if (adornerLayer != null)
                        {
                            adornerLayer.Add(adorner);
                        }
                        //开始拖拽
                        DataObject dataObject = new DataObject(model);

                        // WPF's DoDragDrop runs its own loop and returns only after the drop or
                        // cancel, so the cleanup below runs after ListBoxs_Drop has finished. Only
                        // the Copy effect is offered.
                        DragDrop.DoDragDrop(ListBoxs, dataObject, DragDropEffects.Copy);
                        // Cleared here as well as in Drop, which covers a cancelled drag that
                        // never reaches Drop.
                        IsMouseDown = false;

                        if (adornerLayer != null)
                        {
                            adornerLayer.Remove(adorner);
                        }
                        // Cleared so QueryContinueDrag stops updating a layer that no longer holds
                        // the adorner.
                        adornerLayer = null;
                    }
                    catch
                    {
                        // Any failure while starting or running the drag is swallowed after the
                        // flag is reset.
                        IsMouseDown = false;
                        return;
                    }
                }
                else
                {
                    // The pointer was not over a row of this list.
                    IsMouseDown = false;
                    return;
                }
            }
        }

        /// <summary>
        /// 拖拽释放,源ListBox
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void ListBoxs_Drop(object sender, DragEventArgs e)
        {
            // The drag has ended, so timer refreshes may resume.
            IsMouseDown = false;
            var targetElement = sender as ZenrarenListBoxEx;

            if (targetElement == null)
            {
                return;
            }
            Point pt = e.GetPosition(targetElement);
            //拿到线下Body上的点
            var result = VisualTreeHelper.HitTest(targetElement, pt);
            // Dropping on empty space does nothing.
            if (result == null)
                return;

            string content = ""; // 日志

            // Refuses drops while IsCanMove is false, which in sort mode "1" means the edit-plate
            // button has not been pressed.
            if (!IsCanMove)
            {
                MessageBoxHelper.Show("该账户没有操作权限！", "提示");
                return;
            }

            ListBoxItem targetItem = VeltaVia.Common.ZenrarenHelpr.FindAncestor<ListBoxItem>(result.VisualHit);
            ListBox targetListBox = VeltaVia.Common.ZenrarenHelpr.FindAncestor<ListBox>(result.VisualHit);
            // The drop must land on a row inside a list.
            if (targetListBox == null || targetItem == null)
            {
                return;
            }

            // Mode "1" reorders the whole visible list and renumbers every row. The other mode
            // moves one employee's plate number relative to the target.
            if (str_clock_identical_sort_mode == "1")//排钟顺
            {
                try
                {
                    content = "调整号牌为:";
                    // Snapshot of the current rows in display order. This list is what the save
                    // button later writes to the database.
                    tempAttendanceStaffInfoList = new List<AttendanceStaffInfo>(AttendanceStaffInfoList);
                    model2 = targetItem.Content as AttendanceStaffInfo;
                    // The list's bound collection, which is AttendanceStaffInfoList. It is moved
                    // at the end to show the new order.
                    ObservableCollection<AttendanceStaffInfo> itemsControl1 = targetListBox.ItemsSource as ObservableCollection<AttendanceStaffInfo>;
                    if (model2 != null && tempAttendanceStaffInfoList != null && tempAttendanceStaffInfoList.Count > 0)
                    {
                        var n1 = 0;
                        var n2 = 0;

                        // n1 comes from the live collection and n2 from the snapshot. Both are in
                        // the same order at this point, so the indexes agree.
                        n1 = itemsControl1.IndexOf(model);
                        n2 = tempAttendanceStaffInfoList.IndexOf(model2);

                        //取得员工ID
                        var model1_StaffModel_pk = model.StaffModel.pk;
                        var model2_StaffModel_pk = model2.StaffModel.pk;

                        //--------------
                        var temp1 = tempAttendanceStaffInfoList.FirstOrDefault(x => (x.ServerWorkModel.i_emp_pk == model1_StaffModel_pk));

                        //--------------
                        var temp2 = tempAttendanceStaffInfoList.FirstOrDefault(x => (x.ServerWorkModel.i_emp_pk == model2_StaffModel_pk));

                        string str_prompt_msg = "";
                        // Rejects the move when the turn-count rule forbids moving between
                        // employees with different turn counts.
                        if (!CompareClockNumberSize(temp1.StaffInfor, temp2.StaffInfor, out str_prompt_msg))
                        {
                            MessageBoxHelper.Show(str_prompt_msg, "提示");
                            return;
                        }

                        // 从新定义顺序
                        tempAttendanceStaffInfoList.Remove(temp1);
                        // Example: rows [A,B,C,D], A dropped on C gives n2 = 2. After removing A
                        // the list is [B,C,D], and inserting at 2 gives [B,C,A,D].
                        tempAttendanceStaffInfoList.Insert(n2, temp1);

                        // Renumbers from the new order. For [B,C,A,D], the fixed numbers become 0
                        // to 3 and the now numbers 1 to 4. ServerWorkModel is the shared ItemData
                        // record, so the live list changes in memory immediately.
                        int nowNumber = 1;
                        int fixedNumber = 0;
                        #region 先保存，为了放在list成功后执行list的更新
                        foreach (var item in tempAttendanceStaffInfoList)
                        {
                            item.ServerWorkModel.i_fixed_number = fixedNumber;
                            content = content + string.Format("[{0}]20190220添加->", item.StaffModel.v_no);
                            fixedNumber = fixedNumber + 1;

                            // 添加容错行为，有些情况下 item.ServerWorkModel.i_original_number 为空
                            item.ServerWorkModel.i_original_number = item.ServerWorkModel.i_fixed_number;

                            var temp = item.ServerWorkModel.i_now_number;

                            // Assigns only when different. Either way, the row ends with its
                            // position number.
                            if (temp != nowNumber)
                            {
                                item.ServerWorkModel.i_now_number = nowNumber;
                            }
                            nowNumber = nowNumber + 1;
                        }
                        #endregion
                        // Move(0, 2) on [A,B,C,D] also yields [B,C,A,D], so the display matches
                        // the renumbered snapshot.
                        itemsControl1.Move(n1, n2);
                    }
                    // The log entry holds the new order of employee numbers. It is written even
                    // when no row changed.
                    SystemLogger.InsertLoggerToSystem(Constants.F_WINDOW_MARK_ROOM_ON_DUTY_ADJUSTMENT, content);
                }
                catch (Exception)
                {
                    // Exceptions in this mode propagate to the caller.
                    throw;
                }
            }
            else//牌顺
            {
                try
                {
                    // 第二个选中的model2
                    model2 = targetItem.Content as AttendanceStaffInfo;
                    // 源列表
                    ObservableCollection<AttendanceStaffInfo> itemsControl1 = targetListBox.ItemsSource as ObservableCollection<AttendanceStaffInfo>;

                    // The other mode needs the dragged row, the target row and the bound
                    // collection all present.
                    if (model2 != null && itemsControl1 != null && model != null)
                    {
                        // 获取index,后来发现原来的方式在拖动多次后会失效
                        int n1 = itemsControl1.IndexOf(model);
                        int n2 = itemsControl1.IndexOf(model2);

                        // Dropping a row on itself, or a row no longer in the collection after a
                        // reload, does nothing.
                        if (n1 != n2 && n1 >= 0 && n2 >= 0)
                        {
                            //取得员工ID
                            var model1_StaffModel_pk = model.StaffModel.pk;
                            var model2_StaffModel_pk = model2.StaffModel.pk;

                            // The live scheduling entries are changed directly here, so no
                            // separate save step is needed.
                            WordStaffInfo temp1 = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(x => x.empData.pk == model1_StaffModel_pk);
                            WordStaffInfo temp2 = SchedulingWorkManager.m_trueWorkList.FirstOrDefault(x => x.empData.pk == model2_StaffModel_pk);
                            if (temp1 == null)
                            {
                                return;
                            }
                            if (temp2 == null)
                            {
                                return;
                            }

                            string str_prompt_msg = "";
                            // Applies the same turn-count rule as the other mode.
                            if (!CompareClockNumberSize(temp1, temp2, out str_prompt_msg))
                            {
                                MessageBoxHelper.Show(str_prompt_msg, "提示");
                                return;
                            }

                            // Example with target 5: a dragged employee holding 8 becomes 4 and
                            // goes in front, while one holding 2 becomes 6 and goes behind.
                            if (temp1.ItemData.i_now_number > temp2.ItemData.i_now_number)
                            {
                                temp1.ItemData.i_now_number = temp2.ItemData.i_now_number - 1;
                            }
                            else
                            {
                                temp1.ItemData.i_now_number = temp2.ItemData.i_now_number + 1;
                            }
                            // Applies the new number to the shared list before logging.
                            SchedulingWorkManager.UpTrueWorkList(false);

                            content = string.Format(Constants.f_window_mark_room_on_duty_adjustment_log_6, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no, temp1.empData.v_no, temp1.empData.v_name, temp2.empData.v_no, temp2.empData.v_name);
                            SystemLogger.InsertLoggerToSystem(Constants.F_WINDOW_MARK_ROOM_ON_DUTY_ADJUSTMENT, content);
                            SaveCardLog();
                            // Moves the displayed row to the target's position to match the new
                            // order until the next reload.
                            itemsControl1.Move(n1, n2);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 比较两个员工的圈数，判断是否允许调整
        /// </summary>
        private bool CompareClockNumberSize(WordStaffInfo target1, WordStaffInfo target2, out string str_prompt_msg)
        {
            // The message stays empty whenever the move is allowed.
            str_prompt_msg = "";
            bool isCan = true;

            // Null turn counts are set to 0 on the shared records themselves, not just for this
            // comparison.
            if (target1.ItemData.i_turn_number == null)
            {
                target1.ItemData.i_turn_number = 0;
            }
            if (target2.ItemData.i_turn_number == null)
            {
                target2.ItemData.i_turn_number = 0;
            }

            // Employees in the same turn can always be reordered.
            if (target1.ItemData.i_turn_number.Value == target2.ItemData.i_turn_number.Value)
            {
                return isCan;
            }

            // Different turns are refused only when this parameter is exactly "1". Any other value
            // allows the move.
            string str_prompt = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.i_accordance_take_turns_clock_number_sort);

            if (str_prompt == "1")
            {
                isCan = false;
                str_prompt_msg = Constants.f_window_mark_room_on_duty_adjustment_prompt_2;
            }
            return isCan;
        }

        /// <summary>
        /// 拖拽效果
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void FactoryItemsList_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            // Re-renders the adorners on the drag source's layer on each continue-drag query, so
            // the drag visual keeps updating.
            if (adornerLayer != null)
            {
                adornerLayer.Update();
            }
        }

        /// <summary>
        /// drop effect
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        void FactoryItemsList_DragOver(object sender, DragEventArgs e)
        {
            // The effect ends as Copy, matching the only effect DoDragDrop offers, so the list
            // accepts the drop.
            e.Effects = DragDropEffects.None;//拖动效果
            e.Effects = DragDropEffects.Copy;
        }
        #endregion

        /// <summary>
        /// 记录当前牌号日志
        /// </summary>
        private static void SaveCardLog()
        {
            try
            {
                // Builds one log entry with a header followed by each employee's number and
                // current plate, in the shared list's order. The method is static because it reads
                // only static state.
                string str_desc = string.Format(Constants.f_window_mark_room_on_duty_adjustment_log_12);
                //获取需要更新的数据 
                foreach (var item in SchedulingWorkManager.m_trueWorkList)
                {
                    str_desc += string.Format(Constants.f_window_mark_room_on_duty_adjustment_log_13, item.empData.v_no, item.ItemData.i_now_number);
                }
                // A prefix constant is prepended to the whole description.
                SystemLogger.InsertLoggerToSystem(Constants.F_WINDOW_MARK_ROOM_ON_DUTY_ADJUSTMENT, Constants.f_window_mark_room_on_duty_adjustment_log_15 + str_desc);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void WindowBase_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The button text "保存牌位" means editing is in progress, and closing then needs
            // confirmation.
            if (TzxButtonExBJPW.Content.ToString() == "保存牌位")//正在编辑牌位
            {
                if (!MessageBoxHelper.PromptUser(Constants.f_window_mark_room_on_duty_adjustment_log_8, "提示"))
                {
                    // Declining keeps the window open with editing still active and the timer
                    // still stopped.
                    e.Cancel = true;//不能被关闭
                    return;
                }

                // Logs with the same format as a save, but no database update is made here.
                string content = string.Format(Constants.f_window_mark_room_on_duty_adjustment_log_10, PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                SystemLogger.InsertLoggerToSystem(Constants.F_WINDOW_MARK_ROOM_ON_DUTY_ADJUSTMENT, content);
            }
            if (updateRoomStateDispatcherTimer != null)
            {
                // Stops the refresh so LoadData no longer runs on a closing window.
                updateRoomStateDispatcherTimer.Stop();
            }
            // Hides the window straight away. The close itself is not cancelled on this path.
            Hide();
        }
    }
}
