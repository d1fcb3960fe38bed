/*
 * Main front-desk window for rooms and tables. The constructor builds the XAML. It appends the
 * version to the title, preloads item data, and registers a wait on the program-started handle so
 * that a signal brings this window forward on the UI thread. The Loaded handler then does most of
 * the setup. It hands this window's methods to child controls as delegates, reads device and local
 * settings, starts timers and background managers, picks the layout for the reception mode, and
 * publishes the window as PublicVariables.MainView. Left and right clicks on the table list go to
 * the methods below, which open billing, checkout, lamp, repair and time-editing actions for the
 * clicked room.
 */
#pragma warning disable CS8618


using ElmeVia.Modules.RulesManager;
namespace VeltaVia.Views.FrontDeskViews.FrontDeskViews
{
    using GarviTro;
    using GarviTro.BLL.BaseDataManagement;
    using GarviTro.BLL.BillsManagement;
    using GarviTro.BLL.SystemManagement;
    using VeltaVia.Modules.ClockTelegraph;
    using VeltaVia.Modules.Common;
    using VeltaVia.Modules.ItemsManager;
    using VeltaVia.Modules.LogManager;
    using VeltaVia.Modules.OperateShow;
    using VeltaVia.Modules.StaticVariables;
    using VeltaVia.Views.FrontDeskViews;
    using VeltaVia.Views.FrontDeskViews.FrontDeskViews;
    using VeltaVia.Views.FrontDeskViews.FrontUserControl;
    using VeltaVia.Views.FrontDeskViews.handUserControl;
    using VeltaVia.Views.FrontDeskViews.RoomControls;
    using VeltaVia.Views.FrontDeskViews.RoomTableOperation.TableOperation;
    using ElmeVia.Models.Model;
    using FenteTia.Controls.Buttons;
    using FenteTia.Controls.TextBoxs;
    using FenteTia.Template;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Markup;
    using System.Windows.Threading;
    using Newtonsoft.Json.Linq;
    using VeltaVia.Modules.ForegroundManager;
    using static FenteTia.Controls.Buttons.ZenrarenImageButtonEx;
    using static VeltaVia.Views.FrontDeskViews.RoomControls.RoomTableListUCtrl;
    using ElmeVia.Modules.RulesManager;
    using ElmeVia.Modules.DeviceManager;
    using System.Data.Entity.Validation;
    using ElmeVia.Modules.RoomManager;
    using VeltaVia.Views.FrontDeskViews.HandManagementControls;
    using ElmeVia.Modules.EmployeeManagerMCB;
    using ElmeVia.Modules.SchedulingManager;
    using ElmeVia.Modules.CheckoutManager;
    using ElmeVia.Modules.ParameterSetting;
    using VeltaVia.Modules.EmpManage;

    /// <summary>
    /// RoomTableModelFrontMainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RoomTableModelFrontMainWindow : WindowBase
    {
        // 导航栏是否显示
        private bool _isVisibleNav = true;

        private NotificationRemindUserControl.NoticeBzqFastServerDelegate noticeBzqFastServer = null;

        public string message = "";

        /// <summary>
        /// 保存当前上钟人选中的包厢资料
        /// </summary>
        private base_room_Info currentyRoomInfoModel = null;

        /// <summary>
        /// 房间和前台状态组，用于局部刷新
        /// </summary>
        private List<base_room_Info> roomInfoGroupByFrontStatus = null;

        /// <summary>
        /// 员工列表
        /// </summary>
        public List<emp_staff_info> m_StaffModelLists = new List<emp_staff_info>();

        /// <summary>
        /// Pixel width of the bill-list column when the navigation pane is shown. The Loaded
        /// handler uses 420 instead when this is zero or less.
        /// </summary>
        private int WindowBJTWidth = 420;
        private int WindowBJTHeight = 250;

        /// <summary>
        /// 消息窗口计时
        /// </summary>
        public static System.Windows.Threading.DispatcherTimer timer;

        /// <summary>
        /// 1.0初始化窗口组件.....
        /// </summary>
        public RoomTableModelFrontMainWindow()
        {
            // Must run first. Named elements and the XAML-defined Title only exist after this
            // call, and the lines below read Title and the Loaded handler uses the named controls.
            this.InitializeComponent();

            // With no handle present, no wait is registered, and a later signal will not bring
            // this window forward.
            if (SingleInstance.FrontProgramStarted != null)
            {
                // A timeout of -1 waits without limit, and executeOnlyOnce false keeps the
                // registration active after each signal. The callback therefore runs on a
                // thread-pool thread every time the handle is signaled, not just once.
                System.Threading.ThreadPool.RegisterWaitForSingleObject(
                    SingleInstance.FrontProgramStarted,
                    FrontProgramStartedCallback,
                    null,
                    -1,
                    false);
            }

            // Marks this instance as the main form so that code checking WindowType can tell it
            // apart from other windows.
            this.WindowType = ActiveWindowType.MainFormWindow;

            string s = PublicVariables.CurrentVersionNumberStr;
            // The version is appended with no separator. A XAML title "T" and version string "V"
            // give "TV".
            this.Title = string.Format("{0}{1}", this.Title, s);

            //前台数据缓存(应为操作之后更新缓存的数据)
            ElmeVia.Modules.CheckoutManager.CommodityManger.LoadItemsInfo(false, false);


        }

        /// <summary>
        /// The wait callback runs on a thread-pool thread, which may not touch WPF objects. The
        /// work is queued to the application dispatcher at Background priority, so it runs after
        /// pending input and rendering. With an infinite timeout, timedOut is false here.
        /// </summary>
        private void FrontProgramStartedCallback(object state, bool timedOut)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(ShowWindowToFront));
        }

        /// <summary>
        /// Walks the ownership chain by taking the last entry of OwnedWindows at each level until a
        /// window owns nothing. For example, if the main window owns A and B and B owns C, the
        /// result is C. The recursion depth equals the length of that chain.
        /// </summary>
        private Window FindTopWindow(Window window)
        {

            var windows = window.OwnedWindows;
            if (windows == null || windows.Count == 0)
            {
                return window;
            }
            int count = windows.Count;
            var newWindow = windows[count - 1];
            return FindTopWindow(newWindow);
        }

        #region 2.0窗体加载完成

        /// <summary>
        /// Order matters here. Shortcut keys are loaded before the toolbars read their texts, and
        /// the room and staff lists are loaded before the table-list click delegates are attached.
        /// PublicVariables.MainView is only set near the end, so code running earlier in this
        /// handler sees its previous value.
        /// </summary>
        private void WindowFloorFrame_Loaded(object sender, RoutedEventArgs e)
        {

            // Reloads base data before redrawing the table list, so the refresh shows the freshly
            // loaded data rather than the cached rows.
            RefreshClickEvent = (s, a) => { VeltaVia.Modules.BCCallManager.ReloadBaseData(); UpdateTableInfoListUIControl(); };

            //加载一些静态数据到窗体中
            this.ConfigurePageTileItemDisplay();

            //窗体大小
            LoadedControlSize();
            

            //双屏状态异常
            VeltaVia.Modules.DoubleScreenView.DoubleScreenManager.ShowDoubleScreenView();

            //加载快捷键
            ShortCutKeysToolStripManager.loadToolStripShortCutKeys();
            // These toolbars read key texts that loadToolStripShortCutKeys has just loaded, so the
            // two calls must stay after it.
            this.handToolsBarUserControl.loadShortcutKeyText();
            this.RoomToolBarUCtrl.loadShortcutKeyText();

            // 包厢顶部功能按钮
            this.RoomTopUCtrl.roomTopBarDalegate = OnToolCommand;

            //公用功能按钮
            PoolRoomEmpUC.poolRoomEmpDelegate = TimeRuleHanlder;

            // The shared employee control raises appointment, pending-order and equipment-rental
            // actions through these delegates. Each delegate routes to a handler method on this
            // window.
            PoolRoomEmpUC.appointmentDalegate = BindAppointmentRoom;
            PoolRoomEmpUC.poolRoomPendingOrderDelegate = ExecuteOpenAssetsManagementOperation;

            PoolRoomEmpUC.equipmentRentoutDelegate = ExecuteRentoutEquipmentCommand;


            //选项账单点击事件
            this.RoomBillListUCtrls.delegateItemBillListControl = TempDelegateItemBillListControl;

            // If the setting is missing, the selection type defaults to 0. A present but
            // non-numeric value, such as "abc" or an empty string, makes int.Parse throw and stops
            // the rest of this handler.
            int select_type = 0;
            string select_type_str = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_select_Items_type_show);
            if (select_type_str != null)
            {
                select_type = int.Parse(select_type_str);
            }
            // The display text is passed on as read, which may be null, together with the parsed
            // type to build the product list.
            string select_text = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.v_select_Items_type_show);
            ElmeVia.Modules.CheckoutManager.CommodityManger.loadAllProductInfoList(select_type, select_text, false);

            // Operator number "9999" skips the permission lookup entirely. For any other operator
            // whose record has i_zksq_flag equal to 1, the consumption statistics panel is
            // collapsed.
            if (PublicVariables.CurrentUser.v_no != "9999")
            {
                var tsett = OperatorManager.Instance.GetOperatorModel(PublicVariables.CurrentUser.v_no);
                if (tsett != null)
                {
                    if (tsett.i_zksq_flag == 1)
                    {
                        this.consumptionStatisticalUser.Visibility = Visibility.Collapsed;
                    }
                }
            }
            // The statistics are refreshed whether or not the panel was just collapsed.
            this.consumptionStatisticalUser.refreshConsumptionStatistical();
            LoadRoomAndEmpInfo();

            //註冊有设置上下班时间的员工
            VoluntarilyLowerClockManager.Instance.EmpArrivalLowerClockTimer();


            // The click delegates are attached only after LoadRoomAndEmpInfo has filled the list.
            // Clicks on the list are handled here only from this point on.
            RoomTableListUCtrls.delegateOnTableInfoLeftClickSelectedEvent = TableInfoLeftClickSelectedEvent;
            RoomTableListUCtrls.delegateOnTableInfoRightClickEvent = TableInfoRightClickEvent;

            //加载包厢空闲情况状态
            RoomInfoUControl.LoadRoomsStatusDataDelegate = SearchRoomStatus;

            //帮厨助手控件
            footTechHelpControl.footTechHelpDalegate = SearchRoomStatus;


            //加载服务桌牌商品信息
            SmartWaiterManager.instance.InitTablewareDataFromDatabase();



            //添加自动叫铃线程
            ClockAutomaticCallBellManager.AddAutomaticCallBellClick();

            //加载班次信息
            SchedulingWorkManager.LoadWorkInfoThread();

            //房间计算包费提醒
            PaymentRuleRemindManager.Instance.AddCalRoomMoneyTimer();

            //创建提醒或关灯线程
            TableInfoManager.CreateRemindOrTurnOffLightsThread();

            this.LoadEmpData();

            //轮询
            DispatchSequenceManager.RefreshClockProjectOrderList();

            // 加载商品语音播报
            ItemVoiceBroadcastManager.ItemVoiceBroadcastTimer();

            //最初最大化按钮功能
            string str = FrontOfficeParameterSetting.GetLoaclMacParamSetting(FrontOfficeParameterSetting.i_front_view_max);
            // Only the exact value "0" switches to Normal. A missing setting or any other value
            // keeps the window state defined in XAML.
            if (str == "0")
            {
                this.WindowState = WindowState.Normal;
            }

            // Foot-tech helper mode narrows the layout. It sets a 1024 minimum width and hides the
            // staff grid, the room staff list and their splitter.
            if (PublicVariables.CurrentReceptionPattern == PublicVariables.RoomHandPattern.FootTechHelpPattern)
            {

                //足艺室模式前台的最小宽度
                this.MinWidth = 1024;

                this.GridEmpList.Visibility = Visibility.Collapsed;

                //房台技师列表
                this.RoomEmployeeListUC.Visibility = Visibility.Collapsed;

                this.gridSplitterStaff.Visibility = Visibility.Collapsed;

                String lockService = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_login_lock_screen);

                // The lock screen is modal. The prestore check below runs only after the dialog
                // closes and the login state it sets is available.
                if (lockService == "1")
                {
                    LockScreenWindow lockScreen = new LockScreenWindow() { Owner = PublicVariables.CurrentWindow };
                    lockScreen.ShowDialog();

                    string uclock_order = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_uclock_order);
                    // This requires four things. The login is not a minister login, a logged-in
                    // employee exists, that employee has both a non-empty prestore key and a
                    // non-null t_alone_time, and the order setting is "1". The negated OR is
                    // equivalent to requiring both of the employee's fields.
                    if (!PublicVariables.CurrentLoginMinister && PublicVariables.CurrentLoginEmp != null && !(string.IsNullOrEmpty(PublicVariables.CurrentLoginEmp.v_prestore_item_key) || PublicVariables.CurrentLoginEmp.t_alone_time == null) && uclock_order == "1")
                    {
                        // A stored order tied to a hand number (v_sp_no) takes priority over one
                        // tied to a room number (v_room_no). If neither is set, or the lookup
                        // returns null, nothing is opened.
                        bill_prestore_item model = BillsManager.Instance.GetPrestoreItemModel(PublicVariables.CurrentLoginEmp.v_prestore_item_key);
                        if (model != null)
                        {
                            //挂单按小单接单用户
                            if (!string.IsNullOrEmpty(model.v_sp_no))
                            {
                                var currentHandInfo = HandManager.Instance.GetHandInfoModelToNo(model.v_sp_no);
                                if (currentHandInfo != null)
                                {
                                    OperateShowManager.HandConsumptionBooked(currentHandInfo, null);
                                }
                            }
                            else
                            {
                                //挂单按包厢接单用户
                                if (!string.IsNullOrEmpty(model.v_room_no))
                                {
                                    var roomInfo = RoomInfoManager.Instance.getCzzlLbModelByNo(model.v_room_no);
                                    if (roomInfo != null)
                                    {
                                        OperateShowManager.HandConsumptionBooked(null, roomInfo);
                                    }
                                }
                            }
                        }
                    }

                }


            }

            // Published after the layout and any lock-screen flow, for other code that reaches the
            // main view through PublicVariables.
            PublicVariables.MainView = this;

            //判断 导航栏是否可视
            string dmbccStr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_room_view_nav_hide);
            // The value "1" hides the navigation pane. The bill list is collapsed, the splitter is
            // disabled, the button pair is swapped, and the column is set to 0 pixels so it takes
            // no space.
            if (dmbccStr == "1")
            {
                _isVisibleNav = false;
                SplitterLeftRight.IsEnabled = false;
                this.gridBillList.Visibility = Visibility.Collapsed;
                this.btnCollapseNav.Visibility = Visibility.Visible;
                this.btnVisibleNav.Visibility = Visibility.Collapsed;
                this.ColumnWidth.Width = new GridLength(0, GridUnitType.Pixel);
            }
            else
            {
                _isVisibleNav = true;
                SplitterLeftRight.IsEnabled = true;
                this.gridBillList.Visibility = Visibility.Visible;
                this.btnCollapseNav.Visibility = Visibility.Collapsed;
                this.btnVisibleNav.Visibility = Visibility.Visible;
                // A zero or negative configured width would also hide the column, so 420 is used
                // in that case.
                if (WindowBJTWidth <= 0)
                {
                    this.ColumnWidth.Width = new GridLength(420, GridUnitType.Pixel);
                }
                else
                {
                    this.ColumnWidth.Width = new GridLength(WindowBJTWidth, GridUnitType.Pixel);
                }
            }

            Task.Factory.StartNew(() =>
            {
            });

        }
        #endregion

        private void LoadEmpData()
        {
        }

        /// <summary>
        /// 窗体类型
        /// </summary>
        public enum ActiveWindowType
        {
            MainFormWindow
        }

        /// <summary>
        /// Set to MainFormWindow in the constructor. Callers read it to identify this window.
        /// </summary>
        public ActiveWindowType WindowType { get; set; }

        /// <summary>
        /// 加载房台与员工
        /// </summary>
        private void LoadRoomAndEmpInfo()
        {
            // Fills the room table list first and then the staff list. Both run inside the Loaded
            // handler.
            RoomTableListUCtrls.LoadedRoomTableList();
            RoomEmployeeListUC.LoadedRoomStaffList();
        }

        /// <summary>
        /// 房台左键选中：加载选中房台的账单、灯态与工具栏
        /// </summary>
        private void TableInfoLeftClickSelectedEvent(ListBoxsModel roomTableModel, bool uclick)
        {
            // The list can raise a selection with no model or no room data. In that case nothing
            // is loaded and the current bill view stays as it was.
            if (roomTableModel == null || roomTableModel.Data == null)
            {
                return;
            }
            loadRoomTabelSelectOrderData(roomTableModel.Data);
        }

        /// <summary>
        /// 账单列表按钮：验券、结账
        /// </summary>
        private void TempDelegateItemBillListControl(string buttonName)
        {
            // Only "Coupon" and "CheckOut" have an effect. Any other button name is ignored.
            switch (buttonName)
            {
                case "Coupon":
                    AuthenEmployee();
                    break;
                case "CheckOut":
                    // Checkout needs a selected room with data. Without a selection, the button
                    // does nothing.
                    if (RoomTableListUCtrls.RoomDataModel != null && RoomTableListUCtrls.RoomDataModel.Data != null)
                    {
                        CheckoutRoom(RoomTableListUCtrls.RoomDataModel.Data);
                    }
                    break;
            }
        }

        /// <summary>
        /// 包厢特色项目：打开选中房台的项目
        /// </summary>
        private void RoomInfoPopup(ListBoxsModel roomTableModel)
        {
            ShowUsingItemsSelectTable(roomTableModel);
        }

        /// <summary>
        /// 报修
        /// </summary>
        private void RoomRepairClick(ListBoxsModel roomTableModel)
        {
            // A missing model or missing room data ends the call before any window is opened.
            if (roomTableModel == null || roomTableModel.Data == null)
            {
                return;
            }
            OperateShowManager.ShowRoomOperationWindow(roomTableModel.Data, null, RoomOperationType.repairOperation, false);
            // Redraws the table list after the repair operation call returns, so a changed room
            // status shows up.
            UpdateTableInfoListUIControl();
        }


        #region 5.0 窗体右键菜单
        /// <summary>
        /// Right-click menu dispatcher. Actions are gated by room status before the switch. For
        /// example, a room with i_status 2 can still have its lamp switched on, but a checkout on
        /// it shows an error and stops.
        /// </summary>
        private void TableInfoRightClickEvent(ListBoxsModel tempModel, TableRightClick operation)
        {
            if (tempModel == null)
            {
                return;
            }

            // Lamp actions skip the status check. Every other action needs i_status equal to 1,
            // except repair, which is allowed in any status.
            if (operation != TableRightClick.OpenLamp && operation != TableRightClick.CloseLamp)
            {
                if (tempModel.Data.i_status != 1 && operation != TableRightClick.MenuItemRepair)
                {
                    MessageBoxHelper.ShowError("该房台当前状态不能进行此操作!");
                    return;
                }
            }

            switch (operation)
            {
                case TableRightClick.EliminateTable:
                    {
                        // 撤台
                        StripButtonSweepTable(tempModel);
                    }
                    break;
                case TableRightClick.TurnTable:
                    {
                        // 转台
                        ChangeTable(tempModel);
                    }
                    break;

                case TableRightClick.OpenLamp:
                    {
                        // The lamp branch returns early when the row has no room data, so no
                        // device command, timing update or log is attempted.
                        if (tempModel.Data == null)
                        {
                            break;
                        }

                        // Rooms in status 1 or 2 switch the lamp on at once, without asking for a
                        // duration. Other statuses fall through to the lamp-duration setting
                        // below.
                        if (tempModel.Data.i_status == 1 || tempModel.Data.i_status == 2)
                        {
                            TableInfoManager.IsRoomLightControlDevice(tempModel.Data, true);
                            FourHardwareClass.Instance.IsToFourHardware(tempModel.Data, FourHardwareOperateEnum.OpenLamp, 1, 1, 0);

                            // Resets the lamp timing to the current time, with type and duration
                            // set to 0. The reset is saved so that stored lamp timing matches the
                            // manual switch-on.
                            tempModel.Data.t_bkt_kdtime = DateTime.Now;
                            tempModel.Data.i_bkt_kdlx = 0;
                            tempModel.Data.i_bkt_kdsc = 0;
                            RoomInfoManager.Instance.UpdateCzzlBktKdkz(tempModel.Data);

                            SystemLogger.InsertLoggerToSystem(Constants.包厢操作日志,
                                                              string.Format("房台：{0}{1}开灯", tempModel.Data.v_name, tempModel.Data.v_no), 0);
                            break;
                        }

                        // 判断该房台是否开启控灯开关
                        string strLamp = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_lamp_duration_control);
                        // With lamp duration control set to "1", a dialog receives the room and
                        // handles the switch-on. Otherwise the same direct switch-on, timing reset
                        // and log run here.
                        if (strLamp != null && strLamp == "1")
                        {
                            TableSelectionKdxzForm tableSelectionKd = new TableSelectionKdxzForm();
                            tableSelectionKd.roomModel = tempModel.Data;
                            tableSelectionKd.ShowDialog();
                        }
                        else
                        {
                            TableInfoManager.IsRoomLightControlDevice(tempModel.Data, true);
                            FourHardwareClass.Instance.IsToFourHardware(tempModel.Data, FourHardwareOperateEnum.OpenLamp, 1, 1, 0);

                            tempModel.Data.t_bkt_kdtime = DateTime.Now;
                            tempModel.Data.i_bkt_kdlx = 0;
                            tempModel.Data.i_bkt_kdsc = 0;
                            RoomInfoManager.Instance.UpdateCzzlBktKdkz(tempModel.Data);

                            SystemLogger.InsertLoggerToSystem(Constants.包厢操作日志,
                                                              string.Format("房台：{0}{1}开灯", tempModel.Data.v_name, tempModel.Data.v_no), 0);
                        }
                    }
                    break;

                case TableRightClick.CloseLamp:
                    {
                        // The lamp timing fields are reset and saved before the device is switched
                        // off.
                        tempModel.Data.t_bkt_kdtime = DateTime.Now;
                        tempModel.Data.i_bkt_kdlx = 0;
                        tempModel.Data.i_bkt_kdsc = 0;
                        RoomInfoManager.Instance.UpdateCzzlBktKdkz(tempModel.Data);

                        // 关灯
                        TableInfoManager.IsRoomLightControlDevice(tempModel.Data, false);
                    }
                    break;

                case TableRightClick.Order:
                    {
                        // Reuses the left-click path, so ordering loads the room's bill exactly as
                        // a selection does, with uclick set to false.
                        TableInfoLeftClickSelectedEvent(tempModel, false);
                    }
                    break;

                case TableRightClick.FastPosting:
                    {
                        // 快速挂账
                        FastPostingMethod(tempModel);
                    }
                    break;


                case TableRightClick.PlayingAdvance:
                    {
                        ShowUsingItemsSelectTable(tempModel);
                    }
                    break;

                case TableRightClick.Checkout:
                    {
                        // App.m_isHandPattern decides the checkout flow: room checkout when false,
                        // hand checkout when true.
                        if (!App.m_isHandPattern)
                        {
                            //轮询模式结账
                            CheckoutRoom(tempModel.Data, false);
                        }
                        else
                        {
                            //手工模式结账
                            CheckoutRoomHands(tempModel);
                        }


                    }
                    break;

                case TableRightClick.UpdateOpenRoomTime:
                    {
                        //GTVip 锁台状态
                        if (tempModel.Data.i_ztjf == 1)
                        {

                            MessageBoxHelper.ShowError("当前锁台状态为超时锁台,不允许解锁!");
                            break;
                        }
                        //如果有正在解锁中的状态
                        if (tempModel.Data.i_ztsc != null && tempModel.Data.i_ztsc > 0)
                        {
                            if (MessageBoxHelper.ShowQuestion("该桌台正在解锁,是否取消解锁?") != true)
                            {
                                break;
                            }

                            VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.包厢操作日志,
                                                                                            "员工：" + PublicVariables.CurrentUser.v_name + "(" + PublicVariables.CurrentUser.v_no + ")" + "取消包厢：" + tempModel.Data.v_no + " 解锁【" + tempModel.Data.i_ztsc + "】分钟"
                                                                                            , 0);


                            tempModel.Data.i_ztsc = 0;
                            RoomInfoManager.Instance.UpdateRoomInfo(tempModel.Data);

                            // The order is found through the room's v_dd_no. If no order is found,
                            // only the room record is reset.
                            bill_order_data orderData = BillsManager.Instance.GetBillOrderDataModel(tempModel.Data.v_dd_no);
                            if (orderData != null)
                            {
                                orderData.i_ztjfsc = 0;
                                BillsManager.Instance.UpdateBillOrderData(orderData);
                            }
                        }

                        // The same editor window serves both menu entries. The updateRoom mode
                        // selects opening-time editing here, and the dialog is modal, owned by
                        // this window.
                        UpdateRoomInfoOpenTimeWindow updateRoomInfoOpenTimeWindow = new UpdateRoomInfoOpenTimeWindow();
                        updateRoomInfoOpenTimeWindow.roomInfo = tempModel.Data;
                        updateRoomInfoOpenTimeWindow.updateRoom = UpdateRoomInfo.UpdateRoomOpenTime;

                        updateRoomInfoOpenTimeWindow.Owner = this;
                        updateRoomInfoOpenTimeWindow.ShowDialog();
                    }
                    break;

                case TableRightClick.UpdateAccountingRules:
                    {
                        // Same dialog as above in time-rule mode. There is no lock check, so it
                        // opens for any room in status 1.
                        UpdateRoomInfoOpenTimeWindow updateRoomInfoOpenTimeWindow = new UpdateRoomInfoOpenTimeWindow();
                        updateRoomInfoOpenTimeWindow.roomInfo = tempModel.Data;
                        updateRoomInfoOpenTimeWindow.updateRoom = UpdateRoomInfo.UpdateRoomTimeRule;

                        updateRoomInfoOpenTimeWindow.Owner = this;
                        updateRoomInfoOpenTimeWindow.ShowDialog();
                    }
                    break;

                case TableRightClick.UpdateRoomInfor:
                    {
                        this.RoomInfoPopup(tempModel);
                    }
                    break;

                case TableRightClick.MenuItemRepair:
                    {
                        // Repair acts on the table list's current RoomDataModel, not on the
                        // right-clicked tempModel passed into this method.
                        this.RoomRepairClick(RoomTableListUCtrls.RoomDataModel);
                    }
                    break;
            }
        }
        #endregion

    }


}
