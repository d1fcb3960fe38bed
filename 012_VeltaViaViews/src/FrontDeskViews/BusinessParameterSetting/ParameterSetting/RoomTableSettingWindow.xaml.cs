/*
 * Loads the front-desk display, hand-card, ordering, consumption-item, printer and take-shoe
 * parameters from FrontOfficeParameterSetting into the window's controls, lets the user preview
 * sizes, and writes the edited values back when Save is clicked. On Loaded,
 * _LoadApplicationCurrentModule and LoadHandKeyBoard hide tabs and controls by reception pattern
 * and soft version. The Parameter...Start, OrderItemStart and _IniTakeShoePalette loaders then
 * fill the controls and cache each stored value in an m_ field. btnSave_Click runs the matching
 * save methods, which compare controls against those cached fields so that most keys are written
 * only when they differ, then refresh any open main window, log the edit, and either close or
 * restart the program. Values are stored as strings, mostly "0"/"1" flags, integer sizes and combo
 * indexes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;
using VeltaVia;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.LogManager;
using GarviTro.Common;
using ElmeVia.Modules.DeviceManager;
using FenteTia.Template;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting
{
    /// <summary>
    /// RoomTableSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RoomTableSettingWindow : WindowBase
    {
        #region 字段 fields
        /// <summary>
        /// 记录房台标准高
        /// </summary>
        int m_i_table_standard_height;

        /// <summary>
        /// 记录房台标准宽
        /// </summary>
        int m_i_table_standard_width;

        /// <summary>
        /// 记录房台标准字体
        /// </summary>
        int m_i_table_standard_fontsize;

        /// <summary>
        ///开启房台单点开单记录值
        /// </summary>
        int m_i_is_open_single_point_oper;

        /// <summary>
        ///显示房间号记录值
        /// </summary>
        int m_i_show_room_no;

        /// <summary>
        ///显示房间名记录值
        /// </summary>
        int m_i_show_room_name;

        /// <summary>
        ///隐藏房台物品总金额
        /// </summary>
        public int m_i_table_hide_room_money;

        /// <summary>
        /// 开房界面类型显示
        /// </summary>
        public int m_i_table_Type_show_set;

        /// <summary>
        /// 开房界面开单类型显示
        /// </summary>
        public int m_i_select_room_type_show;
        /// <summary>
        ///开启手牌单点开单记录值
        /// </summary>
        int m_i_is_open_single_point_hand_oper;

        /// <summary>
        ///手牌标准宽
        /// </summary>
        int m_I_handStandardWidth;

        /// <summary>
        ///手牌标准高
        /// </summary>
        int m_I_handStandardHeight;


        /// <summary>
        ///手牌类型边角圆弧度
        /// </summary>
        int m_i_hand_radius;

        /// <summary>
        /// 启用模式显示
        /// </summary>
        public int m_i_start_enabled_hand_pattern;

        /// <summary>
        ///手牌显示的类型
        /// </summary>
        string m_v_items_type_show;

        /// <summary>
        ///开启自助充值
        /// </summary>
        int m_i_open_self_motion_deal;

        /// <summary>
        ///确认手牌资料
        /// </summary>
        int m_i_is_confirmed_hand_infor;

        /// <summary>
        ///确认手牌信息记录值
        /// </summary>
        int m_i_confirm_hand_infor;

        /// <summary>
        ///隐藏消费信息
        /// </summary>
        int m_i_is_hand_hide_consumitem;

        /// <summary>
        ///选择手牌类型是否显示
        /// </summary>
        int m_i_is_select_type_show;
        /// <summary>
        /// 开始用餐点击自动生成押金记录
        /// </summary>
        int m_i_is_open_pay_deposit;

        /// <summary>
        /// 自动生成押金的金额
        /// </summary>
        decimal m_d_open_pay_deposit_over;
        /// <summary>
        /// 账单转组是否修改本桌
        /// </summary>
        int m_i_transfer_bill_one_group;
        /// <summary>
        /// 自动合并房台的组
        /// </summary>
        decimal m_d_auto_merge_group;

        /// <summary>
        ///读取手牌信息
        /// </summary>
        int m_i_is_read_hand_inf;

        /// <summary>
        ///排钟由远及近
        /// </summary>
        int m_i_sort_send_time;

        /// <summary>
        /// 手牌的编号和姓名显示0编号1姓名
        /// </summary>
        int m_i_is_no_name_hand;

        /// <summary>
        /// 消费物品选服务人员设置
        /// </summary>
        int m_i_show_items_type;

        /// <summary>
        /// 消费物品是否选营销人员
        /// </summary>
        int m_i_show_goods_marketing_emp;

        /// <summary>
        /// 消费物品类型是否显示
        /// </summary>
        int m_i_is_select_items_type_show;

        /// <summary>
        /// 手牌结账带出客人信息
        /// </summary>
        int m_i_hand_checkout_belt_guest_info;

        /// <summary>
        /// 是否从自助模式打开
        /// </summary>
        public bool isSelfHelp;

        /// <summary>
        /// Backing store for M_handCornerRadius. Loaders and preview buttons assign it through the
        /// property so change notification fires; only the constructor writes the field directly,
        /// before InitializeComponent.
        /// </summary>
        int m_handCornerRadius;

        /// <summary>
        /// 手牌边角圆弧度
        /// </summary>
        public int M_handCornerRadius
        {
            get
            {
                return m_handCornerRadius;
            }

            set
            {
                m_handCornerRadius = value;
                // The notification uses the property's exact name, which is how bindings that
                // reach this window through its DataContext (the window itself, set in the
                // constructor) learn of a new radius. If the property is renamed, this string must
                // be renamed with it.
                OnPropertyChanged("M_handCornerRadius");
            }
        }

        /// <summary>
        /// 小票打印名称
        /// </summary>
        string m_v_print_name;

        /// <summary>
        /// 结账单打印模板
        /// </summary>
        int m_i_pay_for_print_format;

        /// <summary>
        /// 收银单打印份数
        /// </summary>
        int m_i_print_Bill_count;

        /// <summary>
        /// Cached i_bealone_bills_print flag read by OrderItemStart and compared in
        /// OnSavePrinterSettingsPrinterChange. It stays -1 when the key is absent, so the first
        /// save writes the checkbox state.
        /// </summary>
        int m_i_is_native_print_bill;

        /// <summary>
        /// 是否合并打印
        /// </summary>
        int m_i_is_total_print;

        /// <summary>
        /// 下钟提醒
        /// </summary>
        int m_i_checkout_takeshoe_time;

        /// <summary>
        ///小票打印名称
        /// </summary>
        string m_v_print_takeshoe_name;

        /// <summary>
        ///小票打印模板
        /// </summary>
        int m_i_takeshoe_format = 0;

        /// <summary>
        /// Cached i_cbTakeShoePrintBill flag from _IniTakeShoePalette. It stays -1 when the key is
        /// absent, so ParameterTackShoeLastFrontSaveParameterChange sees a difference and writes 0
        /// or 1.
        /// </summary>
        int m_i_is_takeshoe_print_ticket;

        /// <summary>
        ///小票打印份数
        /// </summary>
        int m_i_print_takeshoe_count = 0;
        #endregion

        #region 构造函数 constructors
        /// <summary>
        /// 初始化一个<see cref=" RoomTableSettingWindow"/>类型的实例
        /// </summary>
        public RoomTableSettingWindow()
        {
            // These values stand whenever a loader finds no stored key. Table 150 wide by 96 high
            // matches btn_recover_Click, and hand 100 by 110 with radius 2 matches
            // btn_HandRecover_Click, so a reset preview and an unconfigured install agree.
            m_i_table_standard_height = 96;
            m_i_table_standard_width = 150;
            m_i_table_standard_fontsize = 15;
            m_i_is_open_single_point_oper = 0;
            m_i_show_room_name = 0;
            m_i_show_room_no = 0;
            m_i_table_hide_room_money = 0;
            m_i_table_Type_show_set = 0;
            m_i_select_room_type_show = 0;
            m_i_is_open_single_point_hand_oper = 0;
            m_I_handStandardWidth = 100;
            m_I_handStandardHeight = 110;
            m_i_hand_radius = 2;
            m_i_start_enabled_hand_pattern = 0;
            m_v_items_type_show = "";
            m_i_open_self_motion_deal = 0;
            // -1 can never equal the 0 or 1 computed from TzxCheckBoxHandInfor, so when no
            // i_hand_Information value was loaded the first save writes the key whichever way the
            // box is set.
            m_i_is_confirmed_hand_infor = -1;
            m_i_confirm_hand_infor = 0;
            m_i_is_hand_hide_consumitem = 0;
            m_handCornerRadius = 2;
            m_i_is_select_type_show = 0;
            m_i_is_open_pay_deposit = 0;
            m_d_open_pay_deposit_over = 0;
            // Transfer-bill defaults to 1 (checked). ParameterHandStart keeps this unless the
            // stored value is exactly "0".
            m_i_transfer_bill_one_group = 1;
            m_d_auto_merge_group = 0;
            m_i_is_read_hand_inf = 0;
            m_i_sort_send_time = 0;
            m_i_is_no_name_hand = 0;
            m_i_show_items_type = 0;
            m_i_show_goods_marketing_emp = 0;
            m_i_is_select_items_type_show = 0;
            m_i_hand_checkout_belt_guest_info = 0;
            m_v_print_name = null;
            // The print caches start at -1 and the printer names at null. When nothing is stored,
            // the save methods then see a difference and write the current control state; for
            // example, cmbCasherBill index 0 != -1 writes "0" to i_Printformat.
            m_i_pay_for_print_format = -1;
            m_i_print_Bill_count = -1;
            m_i_is_native_print_bill = -1;
            m_i_is_total_print = -1;
            m_i_checkout_takeshoe_time = 0;
            m_v_print_takeshoe_name = null;
            // The take-shoe caches use the same -1 convention as the cashier print fields above,
            // so ParameterTackShoeLastFrontSaveParameterChange writes their keys on the first save
            // after an empty store.
            m_i_takeshoe_format = -1;
            m_i_is_takeshoe_print_ticket = -1;
            m_i_print_takeshoe_count = -1;
            isSelfHelp = false;
            // The named controls exist only after InitializeComponent, so every loader must run
            // later, from the Loaded handler.
            this.InitializeComponent();
            // Making the window its own DataContext lets XAML bindings reach public members such
            // as M_handCornerRadius.
            this.DataContext = this;
        }
        #endregion

        #region 方法: 事件处理程序 MethodEvents
        /// <summary>
        /// 触发<see cref="e:RoomTableSettingWindow.Window_Loaded"/>事件
        /// </summary>
        /// <param name="sender">向其发送了事件的对象</param>
        /// <param name="e">事件数据</param>
        private void RoomTableSettingWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // When the guest-room manager window exists, the horizontal room-type panel is hidden
            // here and TabItemPattern is hidden after the loaders.
            if (App.m_GuestRoomManagerWinodw != null)
            {
                WrapPanelFangJianTypeHeng.Visibility = Visibility.Collapsed;
            }
            // The visibility pass runs first. Each loader then both fills its controls and caches
            // the values that btnSave_Click's save methods compare against, so all of them must
            // finish before Save can be used meaningfully.
            _LoadApplicationCurrentModule();
            ParameterTableStart();//加载房台参数
            ParameterHandStart();//加载手牌参数
            ParameterPatternStart();
            ParameterItemStart();
            ParameterTackShoeLastStart();
            LoadHandKeyBoard();
            ParameterLastStart();
            OrderItemStart();
            // isSelfHelp is set by whoever opens the window, before it loads. This block runs
            // after _LoadApplicationCurrentModule and overrides it: only the consumption-item and
            // order-print tabs stay shown and tab index 2 is selected.
            if (isSelfHelp)
            {
                TabControl.SelectedIndex = 2;
                TabItemRoomSetting.Visibility = Visibility.Collapsed;
                TabItemHandSetting.Visibility = Visibility.Collapsed;
                TabItemInterfaceSettings.Visibility = Visibility.Collapsed;
                TabItemComsumptionPartment.Visibility = Visibility.Visible;
                tabItemOrderPrint.Visibility = Visibility.Visible;
            }
            if (App.m_GuestRoomManagerWinodw != null)
            {
                TabItemPattern.Visibility = Visibility.Collapsed;
            }
            // Runs last and fills the take-shoe controls. It calls LoadPrintSet, which adds the
            // local printers to both printer combos.
            _IniTakeShoePalette();
        }

        /// <summary>
        /// 加载各软件的模块
        /// </summary>
        private void _LoadApplicationCurrentModule()
        {
            // Both tabs start collapsed. The take-shoe tab is shown only by the ShoeBarMode case,
            // and the order-setting tab only by the soft-version check below.
            TabItemOrderSetting.Visibility = Visibility.Collapsed;
            TabItemTakeShoeSettings.Visibility = Visibility.Collapsed;
            // Hides or shows tabs by the current reception pattern. For example, HandPattern hides
            // the room tab and focuses the hand tab, while SelfHelPattern and ClockMode leave
            // everything as the XAML defines it.
            switch (PublicVariables.CurrentReceptionPattern)
            {
                case PublicVariables.RoomHandPattern.RooomPattern:
                    this.wpPlaceOrder.Visibility = Visibility.Collapsed;
                    this.TabItemHandSetting.Visibility = Visibility.Collapsed;
                    break;
                case PublicVariables.RoomHandPattern.RooomHandPattern:
                    this.wpPlaceOrder.Visibility = Visibility.Collapsed;
                    this.TabItemInterfaceSettings.Visibility = Visibility.Visible;
                    break;
                case PublicVariables.RoomHandPattern.HandPattern:
                    this.TabItemRoomSetting.Visibility = Visibility.Collapsed;
                    this.wpPlaceOrder.Visibility = Visibility.Collapsed;
                    this.TabItemInterfaceSettings.Visibility = Visibility.Visible;
                    TabItemHandSetting.Focus();
                    break;
                case PublicVariables.RoomHandPattern.HandLobbyPattern:
                    this.TabItemPattern.Visibility = Visibility.Collapsed;
                    TabItemRoomSetting.Visibility = Visibility.Collapsed;
                    this.TabItemInterfaceSettings.Visibility = Visibility.Visible;
                    TabItemHandSetting.Focus();
                    break;
                case PublicVariables.RoomHandPattern.FootTechHelpPattern:
                    this.TabItemInterfaceSettings.Visibility = Visibility.Visible;
                    break;
                case PublicVariables.RoomHandPattern.SelfHelPattern:
                    break;
                case PublicVariables.RoomHandPattern.ClockMode:
                    break;
                // Shoe-bar mode turns the window into a take-shoe dialog. It selects the hand tab,
                // hides the room, pattern and interface tabs and the hand single-point checkbox,
                // shows the take-shoe tab and replaces the title.
                case PublicVariables.RoomHandPattern.ShoeBarMode:
                    TabControl.SelectedItem = TabItemHandSetting;
                    TabItemRoomSetting.Visibility = Visibility.Collapsed;
                    TabItemPattern.Visibility = Visibility.Collapsed;
                    TabItemInterfaceSettings.Visibility = Visibility.Collapsed;
                    TzxCheckBoxHandOpenSinglePoint.Visibility = Visibility.Collapsed;
                    TabItemTakeShoeSettings.Visibility = Visibility.Visible;
                    WindowTitle = "气泡模式设置";
                    break;
                default:
                    break;
            }

            // The order-setting tab appears only for the three soft versions tested here.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.华旅模式版
                || PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.台球厅版
                || PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.VIP模式版)
            {
                // ShoeBarMode keeps the order-setting tab hidden even under those versions.
                if (PublicVariables.CurrentReceptionPattern != PublicVariables.RoomHandPattern.ShoeBarMode)
                {
                    TabItemOrderSetting.Visibility = Visibility.Visible;
                }

            }

            // The call-hand and completion-queue checkboxes are shown only for this one soft
            // version. ParameterItemStart and ParameterItemFrontSaveParameterChange still load and
            // save their flags while they are hidden.
            if (PublicVariables.CurrentVersion.CurrentSoftVersion == GarviTro.VersionManager.SoftVersionType.台球厅版)
            {
                TzxCmbOrderCallHand.Visibility = Visibility.Visible;
                TzxCmbOrderCompletionQueue.Visibility = Visibility.Visible;
            }
        }



        /// <summary>
        /// 触发<see cref="e:RoomTableSettingWindow.btnSave_Click"/>事件
        /// </summary>
        /// <param name="sender">向其发送了事件的对象</param>
        /// <param name="e">事件数据</param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Each save method compares its controls with the values cached on load. The printer
            // and take-shoe saves write general settings; the others write device settings.
            OnShowOtherTableStateSaveApp();
            OnShowOtherHandStateSaveApp();
            ParameterItemFrontSaveParameterChange();
            OnOrderSaveParameterSetting();
            OnSavePrinterSettingsPrinterChange();
            ParameterLastFrontSaveParameterChange();
            // In HandLobbyPattern the pattern tab is hidden, so the pattern save is skipped.
            // Neither the stored start pattern nor PublicVariables.CurrentReceptionPattern changes
            // from this window in that mode.
            if (PublicVariables.CurrentReceptionPattern != PublicVariables.RoomHandPattern.HandLobbyPattern)
            {
                ParameterPatternFrontSaveParameterChange();
            }
            ParameterTackShoeLastFrontSaveParameterChange(); 
            
            //添加日志
            string v_context = string.Format("{0}>>{1}在系统设置界面对房台物品总金额类型显示进行修改", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            // This log entry is added on every save, whether or not any value changed.
            SystemLogger.InsertLoggerToSystem(Constants.系统设置日志报表名称, v_context, 0);
            // When the window was opened for self-help while the reception pattern is not
            // SelfHelPattern, saving sets ACC_SELF_HELP_KEY to "Y", starts a fresh VeltaVia.exe
            // from the application base directory, and exits this process with code 0. Any other
            // case just closes the window.
            if (PublicVariables.CurrentReceptionPattern != PublicVariables.RoomHandPattern.SelfHelPattern && isSelfHelp)
            {
                VeltaVia.Modules.Common.ConfigManager.Instance.SetSettingValue(Constants.ACC_SELF_HELP_KEY, "Y");
                // The new process reuses PublicVariables.StartExeParams when it is non-empty, so
                // it starts with the same command-line arguments as this one.
                var path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VeltaVia.exe");
                if (string.IsNullOrEmpty(PublicVariables.StartExeParams))
                {
                    System.Diagnostics.Process.Start(path);
                }
                else
                {
                    System.Diagnostics.Process.Start(path, PublicVariables.StartExeParams);
                }
                // Environment.Exit ends the process immediately after the new one has been
                // started. Nothing after this line runs.
                Environment.Exit(0);
            }
            else
            { 
                this.Close();
            }
        }
        /// <summary>
        /// 排钟界面基础设置
        /// </summary>
        private void ParameterTackShoeLastStart()
        {
            // This condition is repeated in OnOrderSaveParameterSetting. When the staff auto-sort
            // state is "1" and the row-clock type is anything other than "1", only the old
            // ordering may be used.
            string v_row_bell_name = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.v_row_clock_type);
            string SControlOrNot = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_autosort_staff_state);
            // For example, auto-sort "1" with clock type "0" disables rdbTableNewOrder. Auto-sort
            // "0", or clock type "1", leaves it enabled.
            if (SControlOrNot == "1" && v_row_bell_name != "1")
            {
                rdbTableNewOrder.IsEnabled = false;
            }
            else
            {
                rdbTableNewOrder.IsEnabled = true;
            }

            string SNewOrOld = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_new_or_old_Order);
            // A null or empty key is seeded with "0" and written back, but no radio is checked on
            // that path. The save then writes whichever radio the user picks, or nothing if
            // neither is checked.
            if (string.IsNullOrEmpty(SNewOrOld))
            {
                SNewOrOld = "0";
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_new_or_old_Order, SNewOrOld.ToString());
            }
            else
            {
                // Stored values other than "0" and "1" leave both radios as the XAML set them.
                if (SNewOrOld == "0")
                {
                    rdbTableOreder.IsChecked = true;
                }
                else if (SNewOrOld == "1")
                {
                    rdbTableNewOrder.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// 排钟界面设置保存
        /// </summary>
        private void OnOrderSaveParameterSetting()
        {
            // The restriction is re-read at save time instead of relying on the disabled radio.
            string v_row_bell_name = WorkParamenterSetting.GetSystemParameterSettingForKey(WorkParamenterSetting.v_row_clock_type);
            string SControlOrNot = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_staff_autosort_staff_state);
            // While the restriction holds, the stored order is forced to "0" and the old-order
            // radio is checked, even if the key held "1" before.
            if (SControlOrNot == "1" && v_row_bell_name != "1")
            {
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_new_or_old_Order, "0");
                rdbTableOreder.IsChecked = true;
            }
            else
            {
                // Without the restriction, a checked radio decides the value: old order writes
                // "0", new order writes "1". If neither radio is checked, nothing is written.
                if (rdbTableOreder.IsChecked == true)
                {
                    FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_new_or_old_Order, "0");
                }
                else if (rdbTableNewOrder.IsChecked == true)
                {
                    FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_new_or_old_Order, "1");
                }
            }
        }

        /// <summary>
        /// 功能界面显示设置
        /// </summary>
        private void ParameterItemStart()
        {
            // The mapping is inverted relative to the radio order: "0" checks rdbTableNewInterface
            // and "1" checks rdbTableOldInterface. A missing value is seeded as "0" without
            // checking either radio.
            string SNewOrOld = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_new_or_old_hall_bealone_interface);
            if (string.IsNullOrEmpty(SNewOrOld))
            {
                SNewOrOld = "0";
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_new_or_old_hall_bealone_interface, SNewOrOld.ToString());
            }
            else
            {
                if (SNewOrOld == "0")
                {
                    rdbTableNewInterface.IsChecked = true;
                }
                else if (SNewOrOld == "1")
                {
                    rdbTableOldInterface.IsChecked = true;
                }
            }

            // Each of the three flags below is checked only for the exact string "1". A null or
            // any other value unchecks it.
            string SHideMoney = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hide_list_money);
            if (SHideMoney == "1")
            {
                TzxCmbHideMoney.IsChecked = true;
            }
            else
            {
                TzxCmbHideMoney.IsChecked = false;
            }

            string SCallHand = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_order_call_hand);
            if (SCallHand == "1")
            {
                TzxCmbOrderCallHand.IsChecked = true;
            }
            else
            {
                TzxCmbOrderCallHand.IsChecked = false;
            }

            string SComplatition = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_order_completion_queue);
            if (SComplatition == "1")
            {
                TzxCmbOrderCompletionQueue.IsChecked = true;
            }
            else
            {
                TzxCmbOrderCompletionQueue.IsChecked = false;
            }
        }
        /// <summary>
        /// 功能界面显示设置保存
        /// </summary>
        private void ParameterItemFrontSaveParameterChange()
        {
            // The interface key is written only when one of its radios is checked. The three
            // checkbox flags that follow are written as "1" or "0" on every save, without
            // comparing against a cache.
            if (rdbTableNewInterface.IsChecked == true)
            {
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_new_or_old_hall_bealone_interface, "0");
            }
            else if (rdbTableOldInterface.IsChecked == true)
            {
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_new_or_old_hall_bealone_interface, "1");
            }
            // For example, a checked TzxCmbHideMoney stores "1" under i_hide_list_money.
            int temp_hide_money = TzxCmbHideMoney.IsChecked == true ? 1 : 0;
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_hide_list_money, temp_hide_money.ToString());//房台物品-显示物品单价及总金额(0显示1隐藏）值

            int temp_call_hand = TzxCmbOrderCallHand.IsChecked == true ? 1 : 0;
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_order_call_hand, temp_call_hand.ToString());

            int temp_completionqueu = TzxCmbOrderCompletionQueue.IsChecked == true ? 1 : 0;
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_order_completion_queue, temp_completionqueu.ToString());
        }
        /// <summary>
        /// 触发<see cref="e:RoomTableSettingWindow.ParameterTableStart"/>事件
        /// </summary>
        private void ParameterTableStart()
        {
            // Each key here is read as a string. Null means absent and keeps the constructor
            // default; any other value goes through int.Parse, which throws FormatException for
            // text that is not an integer.
            string SsingleRoom = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_table_Single_Point);
            if (SsingleRoom != null)
            {
                m_i_is_open_single_point_oper = int.Parse(SsingleRoom);
                TzxCheckBoxOpenTableSinglePoint.IsChecked = m_i_is_open_single_point_oper == 1 ? true : false;
            }


            // Unlike the other flags, an absent room-name or room-number key defaults to 1 and a
            // checked box. The save therefore sees no change unless the user unchecks it.
            string Sshow_room_name = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_room_name);
            if (Sshow_room_name != null)
            {
                m_i_show_room_name = int.Parse(Sshow_room_name);
                if (m_i_show_room_name == 1)
                {
                    this.cbShowRoomName.IsChecked = true;
                }
                else
                {
                    this.cbShowRoomName.IsChecked = false;
                }
            }
            else
            {
                // The default 1 is cached here as well as shown, so the comparison in
                // OnShowOtherTableStateSaveApp does not write the key on a plain save.
                m_i_show_room_name = 1;//默认为显示
                this.cbShowRoomName.IsChecked = true;
            }

            string Sshow_room_NO = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_room_no);
            if (Sshow_room_NO != null)
            {
                m_i_show_room_no = int.Parse(Sshow_room_NO);
                if (m_i_show_room_no == 1)
                {
                    this.cbShowRoomNo.IsChecked = true;
                }
                else
                {
                    this.cbShowRoomNo.IsChecked = false;
                }
            }
            else
            {
                m_i_show_room_no = 1;//默认为显示
                this.cbShowRoomNo.IsChecked = true;
            }


            // The stored text goes into the box unchanged, while the parsed number is cached for
            // the save comparison and for the preview border below.
            string strWidth = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_table_area_size_width);
            if (strWidth != null)
            {
                m_i_table_standard_width = int.Parse(strWidth);

                this.TzxDecmalTextBoxExWidth.Text = strWidth;
            }

            string strHeight = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_table_area_size_height);
            if (strHeight != null)
            {
                m_i_table_standard_height = int.Parse(strHeight);
                this.TzxDecmalTextBoxExHeight.Text = strHeight;
            }

            // Load sets the combo's Text. The save reads SelectionBoxItem and writes nothing when
            // SelectedItem is null.
            string strFontSize = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_table_font_size);
            if (strFontSize != null)
            {

                m_i_table_standard_fontsize = int.Parse(strFontSize);
                this.cbTableFontSize.Text = strFontSize;
            }

            // The preview border uses the cached or default size. For example, with nothing stored
            // it shows 150 by 96.
            this.BorderBut.Width = m_i_table_standard_width;
            this.BorderBut.Height = m_i_table_standard_height;


            string strHideRoomMoney = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_table_hide_room_money);
            if (strHideRoomMoney != null)
            {
                this.m_i_table_hide_room_money = int.Parse(strHideRoomMoney);
                this.TzxCheckBoxHideRoomMoney.IsChecked = m_i_table_hide_room_money == 1 ? true : false;
            }
            // 0 checks the horizontal option and 1 checks the vertical one. Any other integer
            // unchecks both, and the save then treats that as 1 because it tests only the
            // horizontal box.
            string strTableTypeShow = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_table_type_show_set);
            if (strTableTypeShow != null)
            {
                m_i_table_Type_show_set = int.Parse(strTableTypeShow);
                this.TzxFangJianTypeHeng.IsChecked = m_i_table_Type_show_set == 0 ? true : false;
                this.TzxFangJianTypeShu.IsChecked = m_i_table_Type_show_set == 1 ? true : false;

            }
            string strRoomTypeShow = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_select_room_type_show);
            if (strRoomTypeShow != null)
            {
                m_i_select_room_type_show = int.Parse(strRoomTypeShow);
                // Any nonzero stored value checks the box; only 0 leaves it unchecked.
                this.TzxCheckBoxSelectRoomTypeShow.IsChecked = m_i_select_room_type_show == 0 ? false : true;
            }
            // The click handler is called directly, with null sender and args, to match
            // ButtonShowRoomType's visibility to the loaded checkbox state. The handler reads only
            // the checkbox, so the nulls are never used.
            TzxCheckBoxSelectRoomTypeShow_Click(null, null);
        }







        /// <summary>
        ///于触发<see cref="e:RoomTableSettingWindow.ParameterTableFrontSaveParameterChange"/>
        ///事件
        /// </summary>
        private void OnShowOtherTableStateSaveApp()
        {
            // IsDataChanage decides whether the open room-table list is resized and a change entry
            // is logged at the end of this method.
            bool IsDataChanage = false;

            int iTempIsOpenSinglePointOper = this.TzxCheckBoxOpenTableSinglePoint.IsChecked == true ? 1 : 0;

            // Each flag is written only when it differs from the cached load value. The cache is
            // updated at the same time, so repeating the call without further edits writes
            // nothing.
            if (iTempIsOpenSinglePointOper != m_i_is_open_single_point_oper)
            {
                m_i_is_open_single_point_oper = iTempIsOpenSinglePointOper;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_table_Single_Point, iTempIsOpenSinglePointOper.ToString());
                IsDataChanage = true;
            }

            int iTempIsShowRoomName = this.cbShowRoomName.IsChecked == true ? 1 : 0;
            if (iTempIsShowRoomName != m_i_show_room_name)
            {
                m_i_show_room_name = iTempIsShowRoomName;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_room_name, iTempIsShowRoomName.ToString());
                IsDataChanage = true;
            }

            int iTempIsShowRoomNO = this.cbShowRoomNo.IsChecked == true ? 1 : 0;
            if (iTempIsShowRoomNO != m_i_show_room_no)
            {
                m_i_show_room_no = iTempIsShowRoomNO;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_room_no, iTempIsShowRoomNO.ToString());
                IsDataChanage = true;

            }

            // The raw box text is parsed as an integer. A decimal or empty entry such as "150.5"
            // or "" keeps the stored value.
            int iWidthOption;
            if (!int.TryParse(this.TzxDecmalTextBoxExWidth.Text.Trim(), out iWidthOption))
                iWidthOption = m_i_table_standard_width;

            // For example, with 150 stored, "180" in the box writes "180", updates the cache and
            // marks a change. "abc" falls back to 150 and writes nothing.
            if (iWidthOption != m_i_table_standard_width)
            {
                m_i_table_standard_width = iWidthOption;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_table_area_size_width, iWidthOption.ToString());
                IsDataChanage = true;
            }

            int iHeightOption;
            if (!int.TryParse(this.TzxDecmalTextBoxExHeight.Text.Trim(), out iHeightOption))
                iHeightOption = m_i_table_standard_height;

            if (iHeightOption != m_i_table_standard_height)
            {
                m_i_table_standard_height = iHeightOption;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_table_area_size_height, iHeightOption.ToString());
                IsDataChanage = true;
            }

            // SelectionBoxItem is an empty string when no item is selected. In that case the
            // stored font size is left alone.
            if (this.cbTableFontSize.SelectedItem != null)
            {
                // Compared with the cached size so that an unchanged selection writes nothing. For
                // example, cached 15 with "18" selected stores "18" and marks a change.
                int iFontSizeOption = int.Parse(this.cbTableFontSize.SelectionBoxItem.ToString().Trim());

                if (iFontSizeOption != m_i_table_standard_fontsize)
                {
                    m_i_table_standard_fontsize = iFontSizeOption;
                    FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_table_font_size, iFontSizeOption.ToString());
                    IsDataChanage = true;
                }
            }

            // The hide-money flag is written and IsDataChanage is set on every save, so the room
            // list resize and the log entry below happen every time this method runs.
            int iHideRoommoney = this.TzxCheckBoxHideRoomMoney.IsChecked == true ? 1 : 0;
            m_i_table_hide_room_money = iHideRoommoney;
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_table_hide_room_money, iHideRoommoney.ToString());
            IsDataChanage = true;

            // The horizontal box decides the value: checked gives 0, and anything else, including
            // neither box checked, gives 1.
            int tableType = TzxFangJianTypeHeng.IsChecked == true ? 0 : 1;
            if (tableType != m_i_table_Type_show_set)
            {
                m_i_table_Type_show_set = tableType;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_table_type_show_set, tableType.ToString());
                IsDataChanage = true;
            }

            // Stored as 1 or 0 from TzxCheckBoxSelectRoomTypeShow and written only when it differs
            // from the loaded value.
            int iSelectTypeShow = this.TzxCheckBoxSelectRoomTypeShow.IsChecked == true ? 1 : 0;
            if (iSelectTypeShow != m_i_select_room_type_show)
            {
                m_i_select_room_type_show = iSelectTypeShow;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_select_room_type_show, iSelectTypeShow.ToString());
                IsDataChanage = true;
            }

            // The room-table main window is refreshed only if it is open (non-null); otherwise the
            // new sizes are only stored.
            if (IsDataChanage == true)
            {
                if (App.m_RoomTableModelFrontMainWindow != null)
                    App.m_RoomTableModelFrontMainWindow.RoomTableListUCtrls.initRoomTabelSize();

                string strContext = string.Format("{0}>>{1}在系统设置界面对房台及单位属性进行了修改", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                SystemLogger.InsertLoggerToSystem(Constants.系统设置日志报表名称, strContext, 0);
            }
        }


        /// <summary>
        ///何于触发<see cref="e:RoomTableSettingWindow.btn_Size_Clic"/>事件
        /// </summary>
        /// <param name="sender">向其发送了事件的对象</param>
        /// <param name="e">事件数据</param>
        private void btn_Size_Click(object sender, RoutedEventArgs e)
        {
            // Preview only: nothing is stored until Save. Both boxes must parse as double or the
            // preview is left unchanged.
            double width, height;
            if (!double.TryParse(this.TzxDecmalTextBoxExWidth.Text, out width) || !double.TryParse(this.TzxDecmalTextBoxExHeight.Text, out height))
                return;
            // This accepts decimals that the save's int.TryParse rejects. For example, "150.5"
            // previews at 150.5 while Save keeps the stored width.
            this.BorderBut.Width = width;
            this.BorderBut.Height = height;
        }

        /// <summary>
        ///于触发<see cref="e:RoomTableSettingWindow.btn_recover_Click"/>事件
        /// </summary>
        /// <param name="sender">向其发送了事件的对象</param>
        /// <param name="e">事件数据</param>
        private void btn_recover_Click(object sender, RoutedEventArgs e)
        {
            // Restores the constructor defaults in the boxes and the preview. They are stored only
            // if Save then finds them different from the cached values.
            this.TzxDecmalTextBoxExWidth.Text = "150";
            this.TzxDecmalTextBoxExHeight.Text = "96";
            this.BorderBut.Width = 150;
            this.BorderBut.Height = 96;
        }

        /// <summary>
        ///加载手牌界面基础设置
        /// </summary>
        private void ParameterHandStart()
        {
            // Absent keys keep the constructor defaults. Present keys go through int.Parse, as in
            // ParameterTableStart.
            string SShowTypeShow = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_select_hand_type_show);
            if (SShowTypeShow != null)
            {
                m_i_is_select_type_show = int.Parse(SShowTypeShow);
                this.TzxCheckBoxSelectTypeShow.IsChecked = m_i_is_select_type_show == 1 ? true : false;
            }

            // Caches the hand type list as loaded. OnShowOtherHandStateSaveApp re-reads the same
            // key at save time and refreshes the hand list's types if the value changed while this
            // window was open.
            m_v_items_type_show = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_select_hand_type_show);
            // The type-selection button follows the cached flag; 0, including an absent key, hides
            // it.
            if (m_i_is_select_type_show == 0)
            {
                ButtonHandType.Visibility = Visibility.Collapsed;
            }
            else
            {
                ButtonHandType.Visibility = Visibility.Visible;
            }

            string strHide_hand_Information = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_Information);
            if (strHide_hand_Information != null)
            {
                m_i_is_confirmed_hand_infor = int.Parse(strHide_hand_Information);
                this.TzxCheckBoxHandInfor.IsChecked = m_i_is_confirmed_hand_infor == 1 ? true : false;
            }

            string strHide_consum_Information = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hide_consum_Infor);
            if (strHide_consum_Information != null)
            {
                m_i_is_hand_hide_consumitem = int.Parse(strHide_consum_Information);
                this.CheckBoxsHideConsumInfor.IsChecked = m_i_is_hand_hide_consumitem == 1 ? true : false;
            }

            // 1 selects the number radio and any other integer selects the name radio. An absent
            // key leaves both radios as the XAML set them.
            string strHand_is_No_name = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_display_hand_no_or_name);
            if (strHand_is_No_name != null)
            {
                m_i_is_no_name_hand = int.Parse(strHand_is_No_name);
                if (m_i_is_no_name_hand == 1)
                {
                    this.radioButtonHandNo.IsChecked = true;
                    this.radioButtonHandName.IsChecked = false;
                }
                else
                {
                    this.radioButtonHandNo.IsChecked = false;
                    this.radioButtonHandName.IsChecked = true;
                }
            }

            // Hand sizes follow the same pattern as the table sizes: raw text into the box, parsed
            // value into the cache used by the save and the preview.
            string strHandWidth = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_area_size_width);
            if (strHandWidth != null)
            {
                m_I_handStandardWidth = int.Parse(strHandWidth);
                this.TzxDecmalTextBoxExHandWidth.Text = strHandWidth;
            }

            string strHandHeight = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_area_size_height);
            if (strHandHeight != null)
            {
                m_I_handStandardHeight = int.Parse(strHandHeight);
                this.TzxDecmalTextBoxExHandHeight.Text = strHandHeight;
            }

            string strHandCornerRadius = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_area_size_corner_redius);
            if (strHandCornerRadius != null)
            {
                m_i_hand_radius = int.Parse(strHandCornerRadius);
                this.TzxDecmalTextBoxExHandCornerRadius.Text = strHandCornerRadius;
            }

            // The hand preview uses the cached or default sizes. The radius goes through
            // M_handCornerRadius so that its change notification is raised.
            this.BorderHandBut.Width = m_I_handStandardWidth;
            this.BorderHandBut.Height = m_I_handStandardHeight;
            M_handCornerRadius = m_i_hand_radius;


            string strOpenSelfMotionDeal = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_open_self_motion_deal);
            if (strOpenSelfMotionDeal != null)
            {
                m_i_open_self_motion_deal = int.Parse(strOpenSelfMotionDeal);
                this.TzxCheckBoxOpenSelfDeal.IsChecked = m_i_open_self_motion_deal == 1 ? true : false;
            }
            // Only the boolean result of HasEnableSmartLock matters here; the out value is not
            // used. It decides whether the two smart-lock checkboxes are shown and loaded.
            decimal deciAutoSendSmartLockHand = 0m;
            //智能锁
            if (Modules.SmartCabinetLock.SmartCabinetLockManagment.HasEnableSmartLock(out deciAutoSendSmartLockHand))
            {
                TzxCheckBoxAutoReadHandInfo.Visibility = Visibility.Visible;
                string strReadHandInfIntelligentLock = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_open_self_motion_deal_smart_lock);
                if (strReadHandInfIntelligentLock == "1")
                {
                    this.TzxCheckBoxAutoReadHandInfo.IsChecked = true;
                }
                else
                {
                    this.TzxCheckBoxAutoReadHandInfo.IsChecked = false;
                }
                string strCheckoutClearLock = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_smart_lock_checkout_clear);
                if (strCheckoutClearLock == "1")
                {
                    CheckBoxClearLockHand.IsChecked = true;
                }
                else
                {
                    CheckBoxClearLockHand.IsChecked = false;
                }
            }
            else
            {
                // Without a smart lock both boxes are unchecked and Hidden, so they keep their
                // layout space. The save checks HasEnableSmartLock again and then skips their
                // keys.
                this.TzxCheckBoxAutoReadHandInfo.IsChecked = false;
                this.TzxCheckBoxAutoReadHandInfo.Visibility = Visibility.Hidden;
                CheckBoxClearLockHand.IsChecked = false;
                CheckBoxClearLockHand.Visibility = Visibility.Hidden;

            }
            // Exactly "1" checks the swipe-card box and caches 1. A null or any other value caches
            // 0, so an absent key is written only if the user checks the box.
            string strCheckoutClear = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_read_hand_ins);
            if (strCheckoutClear == "1")
            {
                this.CheckBoxSwipeCard.IsChecked = true;
                m_i_is_read_hand_inf = 1;
            }
            else
            {
                this.CheckBoxSwipeCard.IsChecked = false;
                m_i_is_read_hand_inf = 0;
            }

            string strgSortSend = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_sort_send_time);
            if (strgSortSend == "1")
            {
                this.CheckBoxSendTimeSort.IsChecked = true;
                m_i_sort_send_time = 1;
            }
            else
            {
                this.CheckBoxSendTimeSort.IsChecked = false;
                m_i_sort_send_time = 0;
            }

            // The stored group offset goes through DataExtensions.ConvertStringToDecimal and is
            // shown with decimal.ToString. The same decimal is compared at save time.
            m_d_auto_merge_group = DataExtensions.ConvertStringToDecimal(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_auto_merge_group));
            this.TzxDecmalGroupHand.Text = m_d_auto_merge_group.ToString();

            string strConfirmHandInfo = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_confirm_hand_infor);
            if (strConfirmHandInfo != null)
            {
                m_i_confirm_hand_infor = int.Parse(strConfirmHandInfo);

            }

            string strisOpenOneClick = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_hand_Single_Point);
            if (strisOpenOneClick != null)
            {
                m_i_is_open_single_point_hand_oper = int.Parse(strisOpenOneClick);

                this.TzxCheckBoxHandOpenSinglePoint.IsChecked = m_i_is_open_single_point_hand_oper == 1 ? true : false;

            }

            string strAutoPayDeposit = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_start_deposit_flag);
            if (strAutoPayDeposit != null)
            {
                m_i_is_open_pay_deposit = int.Parse(strAutoPayDeposit);
                this.CheckBoxsStartDeposit.IsChecked = m_i_is_open_pay_deposit == 1 ? true : false;

            }
            // The deposit amount is handled like the group offset: converted to decimal, cached,
            // and shown through ToString.
            m_d_open_pay_deposit_over = DataExtensions.ConvertStringToDecimal(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetDeviceSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_open_start_deposit_money));
            this.TzxDecmalTextBoxExDepositInt.Text = m_d_open_pay_deposit_over.ToString();

            string str_transfer_bill_one_group = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_transfer_bill_one_group);
            // Only an explicit "0" unchecks the transfer box. Null, empty or any other value
            // checks it and caches 1.
            if (!string.IsNullOrEmpty(str_transfer_bill_one_group) && str_transfer_bill_one_group == "0")
            {
                m_i_transfer_bill_one_group = 0;
                this.CheckBoxTransferBillOneGroup.IsChecked = false;
            }
            else
            {
                m_i_transfer_bill_one_group = 1;
                this.CheckBoxTransferBillOneGroup.IsChecked = true;
            }


            // Only "0" unchecks the show-use-time box, so an absent key shows it checked.
            string showHandTimeUse = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_hand_user_time);
            if (showHandTimeUse == "0")
            {
                this.CheckBoxShowUseTime.IsChecked = false;
            }
            else
            {
                this.CheckBoxShowUseTime.IsChecked = true;
            }

            string strCheckoutGuestInfo = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_checkout_belt_guest_info);
            // Any nonzero converted value checks the guest-info box.
            m_i_hand_checkout_belt_guest_info = DataExtensions.ConvertStringToInt(strCheckoutGuestInfo);
            this.CheckBoxHandCheckoutGuestInfo.IsChecked = m_i_hand_checkout_belt_guest_info == 0 ? false : true;

        }

        /// <summary>
        ///于触发<see cref="e:RoomTableSettingWindow.ParameterHandFrontSaveParameterChange"/>
        ///事件
        /// </summary>
        private void OnShowOtherHandStateSaveApp()
        {
            // IsDataChanage decides whether the hand list is resized and the change is logged.
            // Several writes below (hand info, single point, deposit flag and amount, hide
            // consumption) do not set it.
            bool IsDataChanage = false;

            bool? isSelectHandTypeShow = TzxCheckBoxSelectTypeShow.IsChecked;
            int iTempIsSelectHandType = isSelectHandTypeShow == true ? 1 : 0;
            // A change to the type-show flag refreshes the open hand window's item types at once,
            // in addition to the resize at the end.
            if (iTempIsSelectHandType != m_i_is_select_type_show)
            {
                m_i_is_select_type_show = iTempIsSelectHandType;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_select_hand_type_show, iTempIsSelectHandType.ToString());
                IsDataChanage = true;
                if (App.m_HandManagementFrontMainWindow != null)//刷新手牌
                {
                    App.m_HandManagementFrontMainWindow.handListUserControl.loadedItemsType();
                }
            }

            bool? isHandInfo = TzxCheckBoxHandInfor.IsChecked;
            int iTempIshandInfo = isHandInfo == true ? 1 : 0;
            // If the load found no key, the cache is -1 and the key is written whichever way the
            // box is set.
            if (iTempIshandInfo != m_i_is_confirmed_hand_infor)
            {
                m_i_is_confirmed_hand_infor = iTempIshandInfo;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_Information, m_i_is_confirmed_hand_infor.ToString());
            }

            bool? isOpenOneClick = TzxCheckBoxHandOpenSinglePoint.IsChecked;
            int iTempisOpenOneClick = isOpenOneClick == true ? 1 : 0;
            if (iTempisOpenOneClick != m_i_is_open_single_point_hand_oper)
            {
                m_i_is_open_single_point_hand_oper = iTempisOpenOneClick;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_hand_Single_Point, iTempisOpenOneClick.ToString());
            }
            bool?IsopnePayDeposit = CheckBoxsStartDeposit.IsChecked;
            int idutempIsopenPay = IsopnePayDeposit == true ? 1 : 0;
            if (idutempIsopenPay != m_i_is_open_pay_deposit)
            {
                m_i_is_open_pay_deposit = idutempIsopenPay;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_start_deposit_flag, idutempIsopenPay.ToString());
            }
            // Decimal equality compares values, not scale. For example, cached 50 and InputValue
            // 50.00 are equal, so nothing is written.
            decimal  utempOverTimePayDeposit = TzxDecmalTextBoxExDepositInt.InputValue;
            if (m_d_open_pay_deposit_over != utempOverTimePayDeposit)
            {
                m_d_open_pay_deposit_over = utempOverTimePayDeposit;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_open_start_deposit_money, utempOverTimePayDeposit.ToString());
            }

            // The key is re-read here and compared with the value captured on load, which detects
            // a change made while this window was open.
            string v_items_type_show = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_select_hand_type_show);
            if (m_v_items_type_show != v_items_type_show)
            {
                if (App.m_HandManagementFrontMainWindow != null)//刷新手牌
                {
                    App.m_HandManagementFrontMainWindow.handListUserControl.loadedItemsType();
                }
            }
            bool? isCheckHandHideConsumItem = CheckBoxsHideConsumInfor.IsChecked;
            int iTempIsCheckHandHideConsumItem = isCheckHandHideConsumItem == true ? 1 : 0;
            if (iTempIsCheckHandHideConsumItem != m_i_is_hand_hide_consumitem)
            {
                m_i_is_hand_hide_consumitem = iTempIsCheckHandHideConsumItem;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_hide_consum_Infor, iTempIsCheckHandHideConsumItem.ToString());
            }

            // The number/name choice is written on every save. The number radio gives 1 and
            // anything else gives 0, and a change is always marked.
            bool? isIsMNumber = radioButtonHandNo.IsChecked;
            if (isIsMNumber == true)
            {
                int temp_isShow_NoName = 1;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_display_hand_no_or_name, temp_isShow_NoName.ToString());
                IsDataChanage = true;
            }
            else
            {
                int temp_isShow_NoName = 0;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_display_hand_no_or_name, temp_isShow_NoName.ToString());
                IsDataChanage = true;
            }

            // As with the room table size, raw text that is not an integer keeps the stored value.
            int iTempHandWidth;
            if (!int.TryParse(this.TzxDecmalTextBoxExHandWidth.Text.Trim(), out iTempHandWidth))
                iTempHandWidth = m_I_handStandardWidth;
            // For example, a cached width of 100 and "120" in the box writes "120" and marks a
            // change.
            if (iTempHandWidth != m_I_handStandardWidth)
            {
                m_I_handStandardWidth = iTempHandWidth;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_area_size_width, iTempHandWidth.ToString());
                IsDataChanage = true;
            }

            int iTempHandHeight;
            if (!int.TryParse(this.TzxDecmalTextBoxExHandHeight.Text.Trim(), out iTempHandHeight))
                iTempHandHeight = m_I_handStandardHeight;
            if (iTempHandHeight != m_I_handStandardHeight)
            {
                m_I_handStandardHeight = iTempHandHeight;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_area_size_height, iTempHandHeight.ToString());
                IsDataChanage = true;
            }

            // The corner radius follows the same rules as the hand width and height.
            int iTempHandRadius;
            if (!int.TryParse(this.TzxDecmalTextBoxExHandCornerRadius.Text.Trim(), out iTempHandRadius))
                iTempHandRadius = m_i_hand_radius;
            if (iTempHandRadius != m_i_hand_radius)
            {
                m_i_hand_radius = iTempHandRadius;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_area_size_corner_redius, iTempHandRadius.ToString());
                IsDataChanage = true;
            }

            bool? isOpenSelfMotionDeal = TzxCheckBoxOpenSelfDeal.IsChecked;
            int temp_OpenSelfMotionDea = isOpenSelfMotionDeal == true ? 1 : 0;
            if (temp_OpenSelfMotionDea != m_i_open_self_motion_deal)
            {
                m_i_open_self_motion_deal = temp_OpenSelfMotionDea;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_open_self_motion_deal, temp_OpenSelfMotionDea.ToString());
                IsDataChanage = true;
            }
            // When a smart lock is enabled, both smart-lock keys are written and a change is
            // marked on every save.
            decimal deciAutoSendSmartLockHand = 0m;
            if (Modules.SmartCabinetLock.SmartCabinetLockManagment.HasEnableSmartLock(out deciAutoSendSmartLockHand))
            {
                this.TzxCheckBoxAutoReadHandInfo.Visibility = Visibility.Visible;
                bool? isReadHandInfIntelligentLock = TzxCheckBoxAutoReadHandInfo.IsChecked;
                int iReadHandInfIntelligentLock = isReadHandInfIntelligentLock == true ? 1 : 0;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_open_self_motion_deal_smart_lock, iReadHandInfIntelligentLock.ToString());
                IsDataChanage = true;


                // Unchecking auto-read also clears PublicVariables.AutoSendSmartLockHand at once.
                // Checking it does not set that variable here.
                bool? isAutoReadHand = TzxCheckBoxAutoReadHandInfo.IsChecked;
                if (isAutoReadHand == false)
                {
                    PublicVariables.AutoSendSmartLockHand = false;
                }

                this.CheckBoxClearLockHand.Visibility = Visibility.Visible;
                bool? isCHackoutClearHand = CheckBoxClearLockHand.IsChecked;
                int temp_IsCheckoutClear = isCHackoutClearHand == true ? 1 : 0;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_smart_lock_checkout_clear, temp_IsCheckoutClear.ToString());
                IsDataChanage = true;
            }

            // A changed group offset is stored, and the in-memory PublicVariables.GroupHandOffset
            // is updated too, converted to int through DataExtensions.ConvertObjectToInt.
            decimal utempgroupHand = TzxDecmalGroupHand.InputValue;
            if (m_d_auto_merge_group != utempgroupHand)
            {
                m_d_auto_merge_group = utempgroupHand;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_auto_merge_group, utempgroupHand.ToString());
                VeltaVia.Modules.StaticVariables.PublicVariables.GroupHandOffset = GarviTro.Common.DataExtensions.ConvertObjectToInt(utempgroupHand);
            }

            bool? isTransferBillOneGroup = CheckBoxTransferBillOneGroup.IsChecked;
            int temp_TransferBilGr = isTransferBillOneGroup == true ? 1 : 0;
            if (temp_TransferBilGr != m_i_transfer_bill_one_group)
            {
                m_i_transfer_bill_one_group = temp_TransferBilGr;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_transfer_bill_one_group, temp_TransferBilGr.ToString());
                IsDataChanage = true;
            }

            bool? isReadHand = CheckBoxSwipeCard.IsChecked;
            int temp_IsReadHand = isReadHand == true ? 1 : 0;
            if (temp_IsReadHand != m_i_is_read_hand_inf)
            {
                m_i_is_read_hand_inf = temp_IsReadHand;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_read_hand_ins, temp_IsReadHand.ToString());
                IsDataChanage = true;
            }

            bool? isSortTime = CheckBoxSendTimeSort.IsChecked;//排钟由远及近
            int temo_SortTime = isSortTime == true ? 1 : 0;
            if (temo_SortTime != m_i_sort_send_time)
            {
                m_i_sort_send_time = temo_SortTime;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_sort_send_time, temo_SortTime.ToString());
                IsDataChanage = true;
            }

            // Written and marked as a change on every save, which also makes the hand-list resize
            // and log below happen each time.
            bool? isShowUseTime = CheckBoxShowUseTime.IsChecked;
            int temo_ShowUseTime = isShowUseTime == true ? 1 : 0;
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_show_hand_user_time, temo_ShowUseTime.ToString());
            IsDataChanage = true;

            bool? OnCheckOutGuestInfo = CheckBoxHandCheckoutGuestInfo.IsChecked;
            int tempOnCheckOutGuestInfo = OnCheckOutGuestInfo == true ? 1 : 0;
            if (tempOnCheckOutGuestInfo != m_i_hand_checkout_belt_guest_info)
            {
                m_i_hand_checkout_belt_guest_info = tempOnCheckOutGuestInfo;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_hand_checkout_belt_guest_info, tempOnCheckOutGuestInfo.ToString());
                IsDataChanage = true;
            }


            // The hand management window is refreshed only if it is open.
            if (IsDataChanage == true)
            {
                if (App.m_HandManagementFrontMainWindow != null)
                    App.m_HandManagementFrontMainWindow.handListUserControl.initHandRectangleSize();

                string strContext = string.Format("{0}>>{1}在系统设置界面对手牌类型显示进行了修改", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                SystemLogger.InsertLoggerToSystem(Constants.系统设置日志报表名称, strContext, 0);
            }
        }
        /// <summary>
        ///触发<see cref="e:RoomTableSettingWindow.btn_HandSize_Click"/>事件
        /// </summary>
        /// <param name="sender">向其发送了事件的对象</param>
        /// <param name="e">事件数据</param>
        private void btn_HandSize_Click(object sender, RoutedEventArgs e)
        {
            // Uses each box's InputValue rather than its text. Nothing is stored until Save.
            this.BorderHandBut.Width = Convert.ToDouble(this.TzxDecmalTextBoxExHandWidth.InputValue);
            this.BorderHandBut.Height = Convert.ToDouble(this.TzxDecmalTextBoxExHandHeight.InputValue);
            // Convert.ToInt32 on a decimal rounds to the nearest integer, with halves going to
            // even. For example, 2.5 becomes 2 and 3.5 becomes 4.
            this.M_handCornerRadius = Convert.ToInt32(this.TzxDecmalTextBoxExHandCornerRadius.InputValue);
        }

        /// <summary>
        ///何于触发<see cref="e:RoomTableSettingWindow.btn_HandRecover_Click"/>事件
        /// </summary>
        /// <param name="sender">向其发送了事件的对象</param>
        /// <param name="e">事件数据</param>
        private void btn_HandRecover_Click(object sender, RoutedEventArgs e)
        {
            // Restores the constructor defaults (100, 110, radius 2) in the boxes and the preview.
            // Save stores them only if they differ from the cached values.
            this.TzxDecmalTextBoxExHandWidth.Text = "100";
            this.TzxDecmalTextBoxExHandHeight.Text = "110";
            this.TzxDecmalTextBoxExHandCornerRadius.Text = "2";
            this.BorderHandBut.Width = 100;
            this.BorderHandBut.Height = 110;
            this.M_handCornerRadius = 2;
        }


        /// <summary>
        /// 触发<see cref="e:RoomTableSettingWindow.cbx_ItemTypeShow_Checked"/>事件
        /// </summary>
        /// <param name="sender">向其发送了事件的对象</param>
        /// <param name="e">事件数据</param>
        private void cbx_ItemTypeShow_Checked(object sender, RoutedEventArgs e)
        {
            // Shows or hides the type button live, following the same rule ParameterHandStart
            // applies on load.
            bool? isCheckItemTypeShow = TzxCheckBoxSelectTypeShow.IsChecked;
            if (isCheckItemTypeShow == true)
            {
                ButtonHandType.Visibility = Visibility.Visible;
            }
            else
            {
                ButtonHandType.Visibility = Visibility.Collapsed;
            }


        }

        /// <summary>
        /// 触发<see cref="e:RoomTableSettingWindow.btnSelectItemType_Click"/>事件
        /// </summary>
        /// <param name="sender">向其发送了事件的对象</param>
        /// <param name="e">事件数据</param>
        private void btnSelectItemType_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the dialog closes. Its owner is
            // PublicVariables.CurrentWindow, not this window.
            SelectTypeSetting selectTypeSetting = new SelectTypeSetting();
            selectTypeSetting.Owner = PublicVariables.CurrentWindow;
            selectTypeSetting.ShowDialog();
        }

        private void btn_HandColorSettings(object sender, RoutedEventArgs e)
        {
            // Modal dialog owned by this window, so it stays above the settings window until
            // closed.
            HandColorSettings handColorSettings = new HandColorSettings();
            handColorSettings.Owner = this;
            handColorSettings.ShowDialog();
        }
        #endregion

        #region 房台显示开单类型及加单类型
        private void ParameterPatternStart()
        {
            // Stored 0, 1, 2 and 3 check the table, hand+table, hand and self-help radios
            // respectively. Any other value leaves the radios unchanged, and an absent key keeps
            // the cache at 0.
            string strStartEnabledHandPattern = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_enabled_hand_pattern);
            if (strStartEnabledHandPattern != null)
            {
                m_i_start_enabled_hand_pattern = int.Parse(strStartEnabledHandPattern);
                if (m_i_start_enabled_hand_pattern == 0)
                {
                    this.rdbTable.IsChecked = true;
                }
                else if (m_i_start_enabled_hand_pattern == 1)
                {

                    this.rdbHandTable.IsChecked = true;
                }
                else if (m_i_start_enabled_hand_pattern == 2)
                {
                    this.rdbHand.IsChecked = true;
                }
                else if (m_i_start_enabled_hand_pattern == 3)
                {
                    this.rdbSelfHelp.IsChecked = true;
                }

            }


        }
        /// <summary>
        /// 保存启用模式设置
        /// </summary>
        private void ParameterPatternFrontSaveParameterChange()
        {
            // If no radio is checked, the value stays 0, the table pattern.
            int iStartEnabledFrontMainWindow = 0;
            if (this.rdbTable.IsChecked == true)
            {
                iStartEnabledFrontMainWindow = 0;
            }
            else if (this.rdbHandTable.IsChecked == true)
            {
                iStartEnabledFrontMainWindow = 1;
            }
            else if (this.rdbHand.IsChecked == true)
            {
                iStartEnabledFrontMainWindow = 2;
            }
            else if (this.rdbSelfHelp.IsChecked == true)
            {
                iStartEnabledFrontMainWindow = 3;

            }

            // The in-memory reception pattern changes immediately, unless it is
            // FootTechHelpPattern.
            if (PublicVariables.CurrentReceptionPattern != PublicVariables.RoomHandPattern.FootTechHelpPattern)
            {
                if (iStartEnabledFrontMainWindow == 3)
                {
                    PublicVariables.CurrentReceptionPattern = PublicVariables.RoomHandPattern.SelfHelPattern;
                }
                else
                {
                    // 0, 1 and 2 are cast directly, so they map to whichever RoomHandPattern
                    // members have those underlying values. Value 3 is mapped explicitly to
                    // SelfHelPattern above.
                    PublicVariables.CurrentReceptionPattern = (PublicVariables.RoomHandPattern)iStartEnabledFrontMainWindow;
                }
            }

            bool IsDataChanage = false;

            // The stored key is written only on change. Only then is the room-table window's tile
            // display reconfigured, if that window is open.
            if (m_i_start_enabled_hand_pattern != iStartEnabledFrontMainWindow)
            {
                m_i_start_enabled_hand_pattern = iStartEnabledFrontMainWindow;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_enabled_hand_pattern, iStartEnabledFrontMainWindow.ToString());
                IsDataChanage = true;
            }

            // Logged on every call, changed or not.
            string strContext = string.Format("{0}>>{1}在系统设置小屏界面对显示开单及加单类型进行修改", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem(Constants.系统设置日志报表名称, strContext, 0);

            if (IsDataChanage == true)
            {
                if (App.m_RoomTableModelFrontMainWindow != null)
                {
                    App.m_RoomTableModelFrontMainWindow.ConfigurePageTileItemDisplay();
                }

            }
        }

        /// <summary>
        /// 触发<see cref="e:RoomTableSettingWindow.lblRoomTypeShow_Click"/>事件
        /// </summary>
        /// <param name="sender">向其发送了事件的对象</param>
        /// <param name="e">事件数据</param>
        private void lblRoomTypeShow_Click(object sender, RoutedEventArgs e)
        {
            // The string passed to the constructor, and roomTypeFlag set before ShowDialog,
            // distinguish this room-type use of SelectTypeSetting from the hand-type use in
            // btnSelectItemType_Click.
            SelectTypeSetting selectTypeSetting = new SelectTypeSetting("房台开单类型");
            selectTypeSetting.Owner = PublicVariables.CurrentWindow;
            selectTypeSetting.roomTypeFlag = true;
            selectTypeSetting.ShowDialog();
        }

        /// <summary>
        ///于触发<see cref="e:RoomTableSettingWindow.cbx_RoomTypeShow_Checked"/>事件
        /// </summary>
        /// <param name="sender">向其发送了事件的对象</param>
        /// <param name="e">事件数据</param>
        private void TzxCheckBoxSelectRoomTypeShow_Click(object sender, RoutedEventArgs e)
        {
            // Used as the checkbox's click handler and also called by ParameterTableStart after
            // loading, so visibility matches the checkbox in both cases.
            bool? isCheckRoomItemTypeShow = TzxCheckBoxSelectRoomTypeShow.IsChecked;
            if (isCheckRoomItemTypeShow == true)
            {

                ButtonShowRoomType.Visibility = Visibility.Visible;
            }
            else
            {
                ButtonShowRoomType.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        #region 软件版本显示设置
       /// <summary>
       /// 按软件版本设置控件显示
       /// </summary>
        private void LoadHandKeyBoard()
        {
            // The guest-info checkbox and the self-help radio are collapsed first, and only the
            // VIP version shows them again. Versions without a case keep this state.
            CheckBoxHandCheckoutGuestInfo.Visibility = Visibility.Collapsed;
            rdbSelfHelp.Visibility = Visibility.Collapsed;
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.宏远鸿翔版:
                    rdbHandTable.Visibility = Visibility.Collapsed;
                    break;
                case GarviTro.VersionManager.SoftVersionType.华旅模式版:
                    break;
                case GarviTro.VersionManager.SoftVersionType.台球厅版:
                    break;
                case GarviTro.VersionManager.SoftVersionType.VIP模式版:
                    rdbSelfHelp.Visibility = Visibility.Visible;
                    CheckBoxHandCheckoutGuestInfo.Visibility = Visibility.Visible;
                    break;
                case GarviTro.VersionManager.SoftVersionType.足浴模式版:
                case GarviTro.VersionManager.SoftVersionType.完美模式版:
                    this.TabItemPattern.Visibility = Visibility.Collapsed;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 加载消费物品设置
        /// </summary>
        private void ParameterLastStart()
        {
            // An absent key leaves the cache at 0. "0" and "1" set the checkbox; any other integer
            // is cached but leaves the checkbox as it was.
            string strStartGoodItemSelectEmp = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_goods_item_select_marketing_emp);
            if (strStartGoodItemSelectEmp != null)
            {
                m_i_show_goods_marketing_emp = int.Parse(strStartGoodItemSelectEmp);
                if (strStartGoodItemSelectEmp == "0")
                {
                    cbGoodChoiceMarket.IsChecked = false;
                }
                else if (strStartGoodItemSelectEmp == "1")
                {
                    cbGoodChoiceMarket.IsChecked = true;
                }
            }
            string strConsumpItemSet = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_consumption_item_set);
            // int.TryParse leaves 0 on failure, so unparsable text selects index 0. The number is
            // used directly as the combo's SelectedIndex.
            if (!string.IsNullOrEmpty(strConsumpItemSet))
            {
                int icheckOpItieSet = 0;
                int.TryParse(strConsumpItemSet, out icheckOpItieSet);
                m_i_show_items_type = icheckOpItieSet;
                cbServerChoiceTechnician.SelectedIndex = icheckOpItieSet;
                
            }
            // 1 checks the box and shows the type button. Other values leave the button's
            // visibility as the XAML set it.
            string strgoodSetSelectItemsType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_select_Items_type_show);
            if (strgoodSetSelectItemsType != null)
            {
                m_i_is_select_items_type_show = int.Parse(strgoodSetSelectItemsType);
                TzxCheckBoxSelectGoodTypeShow.IsChecked = m_i_is_select_items_type_show == 1 ? true : false;
                if (m_i_is_select_items_type_show == 1)
                {
                    ButtonGoodConsumptionType.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 保存消费物品设置
        /// </summary>
        private void ParameterLastFrontSaveParameterChange()
        {

            // Each of the three keys is written only when it differs from its cached load value,
            // and the cache is updated with it.
            int temp_RrewPrintStaff = this.cbGoodChoiceMarket.IsChecked == true ? 1 : 0;
            if (temp_RrewPrintStaff != m_i_show_goods_marketing_emp)
            {
                m_i_show_goods_marketing_emp = temp_RrewPrintStaff;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_start_goods_item_select_marketing_emp, m_i_show_goods_marketing_emp.ToString());
            }

            // With nothing selected, SelectedIndex is -1, and that value is stored if it differs
            // from the cache.
            int temp_IsFoot = this.cbServerChoiceTechnician.SelectedIndex;
            if (temp_IsFoot != m_i_show_items_type)
            {
                m_i_show_items_type = temp_IsFoot;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_consumption_item_set, m_i_show_items_type.ToString());
            }

             int tempShowItemType= TzxCheckBoxSelectGoodTypeShow.IsChecked == true ? 1 : 0;
            if (tempShowItemType != m_i_is_select_items_type_show)
            {
                m_i_is_select_items_type_show = tempShowItemType;
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_select_Items_type_show, m_i_is_select_items_type_show.ToString());
            }
        }

        /// <summary>
        /// 触发事件
        /// </summary>
        /// <param name="sender">向其发送了事件的对象</param>
        /// <param name="e">事件数据</param>
        private void ButtonGoodConsumptionType_MouseDown(object sender, RoutedEventArgs e)
        {
            // The dialog is shown modally in items-type mode. No owner is set here.
            SelectItemsTypeSetting selectItems = new SelectItemsTypeSetting();
            selectItems.m_showType = SelectItemsTypeSetting.showType.ItemsType;
            selectItems.ShowDialog();
        }

        /// <summary>
        /// 触发 TzxCheckBoxSelectGoodTypeShow_Checked 事件
        /// </summary>
        /// <param name="sender">向其发送了事件的对象</param>
        /// <param name="e">事件数据</param>
        private void TzxCheckBoxSelectGoodTypeShow_Checked(object sender, RoutedEventArgs e)
        {
            // Live counterpart of the load rule in ParameterLastStart for the consumption-type
            // button.
            bool? isGoodCheckItemTypeShow = TzxCheckBoxSelectGoodTypeShow.IsChecked;
            if (isGoodCheckItemTypeShow == true)
            {
                ButtonGoodConsumptionType.Visibility = Visibility.Visible;
            }
            else
            {
                ButtonGoodConsumptionType.Visibility = Visibility.Collapsed;
            }
        }

        private void _IniTakeShoePalette()
        {
            try
            {
                // Any exception inside this try ends the load at that point. Values set before it
                // remain, and no error is shown.
                LoadPrintSet();
                // The reminder minutes are shown as stored text and cached as an int for the save
                // comparison.
                string stMsg = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_checkout_takeshoe_time);
                if (stMsg != null)
                {
                    m_i_checkout_takeshoe_time = DataExtensions.ConvertStringToInt(stMsg);
                    this.tzxCheckResidueServeMinuteTheClock.Text = stMsg;
                }

                // The counts are added as strings so that a stored count such as "3" can be
                // matched by SelectedItem. The parsed count is cached even if it matches no item.
                this.cmbTakeShoePrintPageCount.Items.Clear();
                cmbTakeShoePrintPageCount.Items.Add("1");
                cmbTakeShoePrintPageCount.Items.Add("2");
                cmbTakeShoePrintPageCount.Items.Add("3");
                cmbTakeShoePrintPageCount.Items.Add("4");
                cmbTakeShoePrintPageCount.Items.Add("5");
                this.cmbTakeShoePrintPageCount.SelectedIndex = 0;

                // The format combo's index is the stored format value: 0 for the first item, 1 for
                // the second.
                cmbTakeShoeBill.Items.Add("票据格式一");
                cmbTakeShoeBill.Items.Add("票据格式二");
                this.cmbTakeShoeBill.SelectedItem = "票据格式一";

                // This and the following take-shoe print values are general settings, unlike the
                // device settings used above.
                string vStart_HomePrint = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_take_shoe_print_count);
                if (vStart_HomePrint != null)
                {
                    this.cmbTakeShoePrintPageCount.SelectedItem = vStart_HomePrint;
                    m_i_print_takeshoe_count = int.Parse(vStart_HomePrint);
                }
                else
                {
                    this.cmbTakeShoePrintPageCount.SelectedIndex = 0;
                }

                // An absent or empty printer name falls back to the first printer in the list.
                // That name, or "" when there is no printer, is stored immediately.
                m_v_print_takeshoe_name = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.strTakeShoePrintName);
                if (m_v_print_takeshoe_name != null && m_v_print_takeshoe_name.Length > 0)
                {
                    this.cmbTakeShoePrint.SelectedItem = m_v_print_takeshoe_name;

                }
                else
                {
                    // With an empty printer list, SelectedIndex 0 leaves SelectedItem null. Then
                    // "" is stored and the cache keeps the empty value read above.
                    this.cmbTakeShoePrint.SelectedIndex = 0;
                    string sC_bill_Printname = "";

                    sC_bill_Printname = (this.cmbTakeShoePrint.SelectedItem == null) ? "" : this.cmbTakeShoePrint.SelectedItem.ToString();
                    FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.strTakeShoePrintName, sC_bill_Printname);
                    if (this.cmbTakeShoePrint.SelectedItem != null)
                    {
                        m_v_print_takeshoe_name = this.cmbTakeShoePrint.SelectedItem.ToString();
                    }
                }


                // The stored index selects the ticket format directly; int.Parse throws on
                // non-integer text, which the surrounding catch absorbs.
                string vc_takeShoe_format = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_TakeShoePrintformatType);
                if (vc_takeShoe_format != null)
                {
                    m_i_takeshoe_format = int.Parse(vc_takeShoe_format);
                    this.cmbTakeShoeBill.SelectedIndex = m_i_takeshoe_format;
                }
                // "0" unchecks and "1" checks the take-shoe ticket box. Other integers are cached
                // but leave the box unchanged.
                string vc_print_takeshoebill = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_cbTakeShoePrintBill);
                if (vc_print_takeshoebill != null)
                {
                    m_i_is_takeshoe_print_ticket = int.Parse(vc_print_takeshoebill);
                    if (m_i_is_takeshoe_print_ticket == 0)
                    {
                        this.cbTakeShoePrintBill.IsChecked = false;
                    }
                    else if (m_i_is_takeshoe_print_ticket == 1)
                    {
                        this.cbTakeShoePrintBill.IsChecked = true;
                    }
                }

            }
            catch
            {
            }
        }
        /// <summary>
        /// 保存气泡界面设置
        /// </summary>
        private void ParameterTackShoeLastFrontSaveParameterChange()
        {
            try
            {
                // The explicit cast truncates toward zero. For example, 4.9 minutes is stored as
                // "4".
                int i_takeShoe = (int)this.tzxCheckResidueServeMinuteTheClock.InputValue;
                if (m_i_checkout_takeshoe_time != i_takeShoe)
                {
                    m_i_checkout_takeshoe_time = i_takeShoe;
                    FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_checkout_takeshoe_time, i_takeShoe.ToString());
                }
                // Count, printer name, format and ticket flag are compared with the values cached
                // on load, which are not updated after writing.
                if (this.cmbTakeShoePrintPageCount.SelectedItem != null)
                {
                    int i_Start_HomePrint_Bill_Count = int.Parse(this.cmbTakeShoePrintPageCount.SelectedItem.ToString());
                    if (m_i_print_takeshoe_count != i_Start_HomePrint_Bill_Count)
                    {
                        FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_take_shoe_print_count, i_Start_HomePrint_Bill_Count.ToString());
                    }
                }
                if (this.cmbTakeShoePrint.SelectedItem != null)
                {
                    if (m_v_print_takeshoe_name != this.cmbTakeShoePrint.SelectedItem.ToString())
                    {
                        string sB_bill_Printname = "";
                        sB_bill_Printname = (this.cmbTakeShoePrint.SelectedItem == null) ? "" : this.cmbTakeShoePrint.SelectedItem.ToString();
                        FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.strTakeShoePrintName, sB_bill_Printname);
                    }
                }
                // Compared by index, so -1 (no selection) is stored if it differs from the cache.
                if (m_i_takeshoe_format != this.cmbTakeShoeBill.SelectedIndex)
                {
                    FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_TakeShoePrintformatType, this.cmbTakeShoeBill.SelectedIndex.ToString());
                }

                int igbtTakeShoePrintBill = this.cbTakeShoePrintBill.IsChecked == true ? 1 : 0;
                if (m_i_is_takeshoe_print_ticket != igbtTakeShoePrintBill)
                {
                    FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_cbTakeShoePrintBill, igbtTakeShoePrintBill.ToString());
                }

                // Logged on every save unless an earlier exception jumped to the catch.
                string strLog = string.Format("{0}>>{1}在系统消费物品界面对钟牌相关时间内红灯提醒、钟牌打印名称、打印份数、钟牌标签打印模式进行了修改", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                SystemLogger.InsertLoggerToSystem(Constants.系统设置日志报表名称, strLog, 0);
            }
            catch
            {
            }
        }


        /// <summary>
        /// 单据打印设置保存
        /// </summary>
        private void OnSavePrinterSettingsPrinterChange()
        {
            // The cashier print settings are compared with the values OrderItemStart cached. They
            // are written as general settings, and the caches are not updated after writing.
            int icbvPrintBill = this.cbNativePrintBill.IsChecked == true ? 1 : 0;
            if (m_i_is_native_print_bill != icbvPrintBill)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_bealone_bills_print, icbvPrintBill.ToString());
            }

            // The printer name is written only when a printer is selected and its name differs
            // from the cached one.
            if (this.cmbPrinterName.SelectedItem != null)
            {
                if (m_v_print_name != this.cmbPrinterName.SelectedItem.ToString())
                {
                    //打印机名称 
                    FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.strPrintName, this.cmbPrinterName.SelectedItem.ToString());
                }
            }

            //打印格式
            if (this.m_i_pay_for_print_format != this.cmbCasherBill.SelectedIndex)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_Printformat, this.cmbCasherBill.SelectedIndex.ToString());
            }


            int i_is_toal_print = this.totalDocumentsPrint.IsChecked == true ? 1 : 0;
            if (m_i_is_total_print != i_is_toal_print)
            {
                //是否合并打印
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_totalDocumentsPrint, i_is_toal_print.ToString());
            }

            // No count selected is treated as "0", which then differs from any cached count of 1
            // to 5.
            string s_print = this.cmbPrintPageCount.SelectedItem == null ? "0" : this.cmbPrintPageCount.SelectedItem.ToString();
            int iTempPrintBillCount = int.Parse(s_print);
            if (m_i_print_Bill_count != iTempPrintBillCount)
            {
                //收银打印份数
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_bills_print_count, iTempPrintBillCount.ToString());
            }
        }
        /// <summary>
        /// 触发<see cref="e:RoomTableSettingWindow. OrderItemStart"/>事件
        /// </summary>
        private void OrderItemStart()
        {
            // Runs before the general-setting reads below, so they see whatever this loads.
            ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.UpdateGeneralSettingFromDatabase();

            // Counts are strings "1" to "5", matched against the stored string the same way as in
            // _IniTakeShoePalette.
            this.cmbPrintPageCount.Items.Clear();
            cmbPrintPageCount.Items.Add("1");
            cmbPrintPageCount.Items.Add("2");
            cmbPrintPageCount.Items.Add("3");
            cmbPrintPageCount.Items.Add("4");
            cmbPrintPageCount.Items.Add("5");
            this.cmbPrintPageCount.SelectedIndex = 0;
            string vStartHomePrint = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_bills_print_count);
            if (vStartHomePrint != null)
            {
                this.cmbPrintPageCount.SelectedItem = vStartHomePrint;
                m_i_print_Bill_count = int.Parse(vStartHomePrint);
            }
            else
            {
                this.cmbPrintPageCount.SelectedIndex = 0;
            }

            //独立小票
            string vStartBealongTicketPrint = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_bealone_bills_print);
            if (vStartBealongTicketPrint != null)
            {
                m_i_is_native_print_bill = int.Parse(vStartBealongTicketPrint);
                if (m_i_is_native_print_bill == 0)
                {
                    this.cbNativePrintBill.IsChecked = false;
                }
                else if (m_i_is_native_print_bill == 1)
                {
                    this.cbNativePrintBill.IsChecked = true;
                }
            }

            //打印机名称
            m_v_print_name = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.strPrintName);
            if (m_v_print_name != null && m_v_print_name.Length > 0)
            {
                this.cmbPrinterName.SelectedItem = m_v_print_name;

            }
            else
            {


                // An absent or empty printer name falls back to the first item. Its name, or "",
                // is stored and cached at once.
                this.cmbPrinterName.SelectedIndex = 0;
                string sC_bill_Printname = "";

                sC_bill_Printname = (this.cmbPrinterName.SelectedItem == null) ? "" : this.cmbPrinterName.SelectedItem.ToString();
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.strPrintName, sC_bill_Printname);
                m_v_print_name = sC_bill_Printname;
            }

            // Item 0 is the default format. A stored i_Printformat index overrides it below.
            cmbCasherBill.Items.Add("票据格式一");
            cmbCasherBill.Items.Add("票据格式二");
            this.cmbCasherBill.SelectedItem = "票据格式一";

            //打印格式
            string vcPrintFormat = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_Printformat);
            // The parsed index is both cached and applied as SelectedIndex.
            if (vcPrintFormat != null)
            {
                m_i_pay_for_print_format = int.Parse(vcPrintFormat);
                this.cmbCasherBill.SelectedIndex = m_i_pay_for_print_format;
            }

            //是否合并打印
            string vcPrintBill = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_totalDocumentsPrint);
            // "0" and "1" set the combined-print box. Other integers are cached without changing
            // it.
            if (vcPrintBill != null)
            {
                m_i_is_total_print = int.Parse(vcPrintBill);
                if (m_i_is_total_print == 0)
                {
                    this.totalDocumentsPrint.IsChecked = false;
                }
                else if (m_i_is_total_print == 1)
                {
                    this.totalDocumentsPrint.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// 触发<see cref="e:RoomTableSettingWindow.LoadPrintSet"/>事件
        /// </summary>
        private void LoadPrintSet()
        {
            try
            {
                // Every local printer name is added to both printer combos in the same order, so
                // the same index names the same printer in each.
                List<string> printNames = LocalSystemPrinter.GetLocalPrinters();
                foreach (string lprint in printNames)
                {
                    this.cmbPrinterName.Items.Add(lprint);
                    this.cmbTakeShoePrint.Items.Add(lprint);
                }
            }
            catch (Exception)
            {
                VeltaVia.Modules.Common.ConfigManager.Instance.SetSettingValue("该系统没有安装打印机,请联系管理员安装打印机", "Y");
            }
        }

        private void cbHideConsume_Click(object sender, RoutedEventArgs e)
        {
            // Unchecks and disables the self-service deal option. cbHideConsume_Click_1 re-enables
            // it but leaves it unchecked.
            this.TzxCheckBoxOpenSelfDeal.IsChecked = false;
            this.TzxCheckBoxOpenSelfDeal.IsEnabled = false;
        }

        private void cbHideConsume_Click_1(object sender, RoutedEventArgs e)
        {
            // Only re-enables the box; its previous checked state is not restored.
            this.TzxCheckBoxOpenSelfDeal.IsEnabled = true;
        }

        private void cbSmartLockHand_Unchecked(object sender, RoutedEventArgs e)
        {
            // Whenever this handler runs, a checked CheckBoxClearLockHand is unchecked.
            if (this.CheckBoxClearLockHand.IsChecked == true)
            {
                this.CheckBoxClearLockHand.IsChecked = false;
            }
        }

        private void cbReadHand_Checked(object sender, RoutedEventArgs e)
        {
            if (this.TzxCheckBoxAutoReadHandInfo.IsChecked == false)
            {
                this.TzxCheckBoxAutoReadHandInfo.IsChecked = true;
            }
        }

        private void CheckBoxsStartDeposit_Checked(object sender, RoutedEventArgs e)
        {
            this.CheckBoxsStartDeposit.IsChecked = false;
            this.CheckBoxsStartDeposit.IsEnabled = false;
        }

        private void CheckBoxsStartDeposit_Click(object sender, RoutedEventArgs e)
        {
            this.CheckBoxsStartDeposit.IsEnabled = true;
        }
    }
}
