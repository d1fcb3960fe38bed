/*
 * Shows and saves device settings on three tab pages: a clock/bell device page (TabItemBZQ), a
 * cabinet-lock page with COM-port options (tabLock) and a Wifi shoe-lock page (tabShoeLock). On
 * load, the software version decides which tabs show. Each page then reads its stored key/value
 * settings into the controls and copies the numeric ones into the m_i_ fields. Save handles only
 * the selected tab: it compares the controls with those fields, writes the changed keys through
 * ClockTelegraphSetting or DeviceParamenterSetting, passes them to
 * WebServiceManager.AddSysParamsHardware and logs enable or disable changes. A true result closes
 * the window. The lock-type rules that show or hide option panels appear in the Checked handler,
 * the selection handler and the save code, so those type lists must change together.
 */
using FenteTia.Controls;
using FenteTia.Template;
using GarviTro.Common;
using VeltaVia.Modules;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.SmartCabinetLock;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.LockView;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using GarviTro.BLL.BaseDataManagement;
using System.Linq;
using GarviTro;
using System.Windows.Markup;
using ElmeVia.Modules.ParameterSetting;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using CalneZa.UI;
using System.Windows.Threading;
using ElmeVia.Modules;
using ElmeVia.Modules.CloudServerHelper;
using ElmeVia.Modules.WebManager;
using FenteTia.Controls.TextBoxs;
using FenteTia.Controls.DataGrids;
using System.Resources;
using WPFComboBox = System.Windows.Controls.ComboBox;
using FenteTia.Controls.CheckBoxs;
using System.Collections.Concurrent;
using QuaviNex.Core;
using System.Runtime.CompilerServices;
using VeltaVia.Modules.ShoeCabinetLock;
using GarviTro.VersionManager;


namespace VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting
{
    public partial class DeviceParameterSettingWindow : WindowBase
    {
        /// <summary>
        /// 1- 启用   0 -- 禁用
        /// </summary>
        public int m_i_start_clock_treasure_function = 0;

        /// <summary>
        /// Stored index of TzxComboBoxEquipment. Index 0 hides gridEqusType; any other index shows
        /// it. The save compares the combo with this value to decide whether to write the key.
        /// </summary>
        public int m_i_start_clock_treasure_manufacturers = 0;

        /// <summary>
        /// Stored index of TzxComboBoxEquipmentType. It is written back only when the selected
        /// index differs at save time.
        /// </summary>
        public int m_i_bell_clock_type = 0;

        /// <summary>
        /// 时钟宝 端口号 
        /// </summary>
        public int m_i_clock_treasure_port_number = 8900;

        public string m_v_clock_call_bell = "";

        public int m_i_clock_Automatic_Alarm = 0;

        public int m_i_clock_voice_remind = 0;

        public int m_i_call_server_remind = 0;

        public int m_i_call_bell_soon = 0;

        /// <summary>
        /// 是否启用智能鞋柜
        /// </summary>
        public int m_i_Enable_Lock_Cabinet = 0;

        /// <summary>
        /// 当前智能鞋柜类型
        /// </summary>
        public int m_i_Lock_Cabinet_Manufacturer = -1;

        /// <summary>
        /// 是否启用 Wifi 鞋锁
        /// </summary>
        public int m_i_Enable_Online_Lock_Cabinet = 0;

        /// <summary>
        /// 当前 Wifi 鞋锁类型
        /// </summary>
        public int m_i_Online_Lock_Cabinet_Manufacturer = -1;




        /// <summary>
        /// 鞋柜锁的当前状态
        /// </summary>
        public ShoeLockType currentShoeLockType = ShoeLockType.FanDunLock;


        /// <summary>
        /// Builds the XAML tree only. No setting is read here, so every control keeps its XAML
        /// default until the load steps run.
        /// </summary>
        public DeviceParameterSettingWindow()
        {
            // Controls declared in XAML are created here. Checked handlers that fire during this
            // call can see later-declared controls still null, which is why the checkbox handlers
            // test for null.
            this.InitializeComponent();
        }



        #region unit event

        /// <summary>
        /// 界面退出事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowBaseClosed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowBaseLoaded(object sender, RoutedEventArgs e)
        {
            // 加载各种接口
            this.LoadOptions();

            /// 鞋宝加载参数
            this.InitParameterBZQSetting();

            // 传感器/智能鞋柜界面 
            this.LoadSmartLock();

            // 初始化串口
            this.LoadCommPort();

            // 初始化Wifi 鞋柜信息
            this.InitOnlineShoeLock();
        }

        /// <summary>
        /// Chooses which tabs are visible and which tab opens first, based on the running software
        /// version. It runs before any page loads its values.
        /// </summary>
        private void LoadOptions() 
        {
            ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.ClockTelegraphSettingToDatabase();

            ElmeVia.Modules.ParameterSetting.IPSoundParamenterManager.UpdateIPSoundManagerParameterSettingFromDatabase();


            // Each case sets only what differs for that version. FollowMeVersion and any version
            // without a case keep the XAML visibility and selection unchanged.
            switch (Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.EnglishVersion:
                    {
                        // Hiding a tab header does not change the selected tab, so the selection
                        // moves to index 1 to open a page that is still shown.
                        this.TabItemBZQ.Visibility = Visibility.Hidden;
                        this.tabControlParameterSetting.SelectedIndex = 1;
                        break;
                    }
                case GarviTro.VersionManager.SoftVersionType.DefaultVersion:
                    {
                        this.TabItemBZQ.Visibility = Visibility.Visible;
                        ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.ClockTelegraphSettingToDatabase();
                        break;
                    }
                case GarviTro.VersionManager.SoftVersionType.VTechVersion:
                    {
                        this.TabItemBZQ.Visibility = Visibility.Hidden;
                        this.tabControlParameterSetting.SelectedIndex = 1;
                        break;
                    }
                case GarviTro.VersionManager.SoftVersionType.NewCenturyVersion:
                    {
                        this.TabItemBZQ.Visibility = Visibility.Visible;
                        break;
                    }
                case GarviTro.VersionManager.SoftVersionType.FollowMeVersion:
                    {
                        break;
                    }
                case GarviTro.VersionManager.SoftVersionType.T57YAVersion:
                    {
                        // This version hides both the clock/bell tab and the cabinet-lock tab, so
                        // the selection jumps to index 2.
                        this.TabItemBZQ.Visibility = Visibility.Hidden;
                        this.tabLock.Visibility = Visibility.Hidden;
                        this.tabControlParameterSetting.SelectedIndex = 2;

                        break;
                    }
            }
        }

        /// <summary>
        /// 初始化鞋宝基础信息
        /// </summary>
        private void InitParameterBZQSetting()
        {
           
            /// 初始化各种选项信息 
            this.TzxComboBoxEquipment.Items.Add("报警器");
            // The item order matters: the stored manufacturer value is used directly as an index
            // into this list, and index 0 hides gridEqusType in
            // ComboBoxEquipment_SelectionChanged.
            this.TzxComboBoxEquipment.Items.Add("设备");

            /// 可提供 更多设备选项
            this.TzxComboBoxEquipmentType.Items.Add("贝梦");
            // The item positions here match the stored m_i_bell_clock_type value, which is applied
            // as SelectedIndex.
            this.TzxComboBoxEquipmentType.Items.Add("创玖");

            // Default used when no manufacturer value is stored. Index 1 keeps the type grid
            // visible.
            this.TzxComboBoxEquipment.SelectedIndex = 1;

            //// 启用时钟宝 
            string _v_start_clock_treasure_function = ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_start_clock_treasure_function);
            // A null result means the key is absent. The field then stays 0 and the checkbox keeps
            // its XAML state. Any stored text other than "1" counts as disabled.
            if (_v_start_clock_treasure_function != null)
            {
                if (_v_start_clock_treasure_function == "1")
                {
                    this.m_i_start_clock_treasure_function = 1;

                    this.TzxCheckBoxClockTreasure.IsChecked = true;
                }
                else
                {
                    this.m_i_start_clock_treasure_function = 0;

                    this.TzxCheckBoxClockTreasure.IsChecked = false;
                }
            }

            //// 类型
            string _i_start_clock_treasure_manufacturers = ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_start_clock_treasure_manufacturers);
            if (_i_start_clock_treasure_manufacturers != null)
            {
                // The stored text becomes the combo index unchanged. For example, a stored "0"
                // selects the first item and later hides the type grid.
                this.m_i_start_clock_treasure_manufacturers = GarviTro.Common.DataExtensions.ConvertStringToInt(_i_start_clock_treasure_manufacturers);
                this.TzxComboBoxEquipment.SelectedIndex = this.m_i_start_clock_treasure_manufacturers;
            }

            /// 设备ComboBoxEquipment_SelectionChanged
            this.ComboBoxEquipment_SelectionChanged(null, null);

            //i_bell_clock_type   
            string _i_bell_clock_type = ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_bell_clock_type);
            if (_i_bell_clock_type != null)
            {
                this.m_i_bell_clock_type = GarviTro.Common.DataExtensions.ConvertStringToInt(_i_bell_clock_type);
                // Applied after the equipment call above, so the type combo shows its stored index
                // even when the grid holding it is hidden.
                this.TzxComboBoxEquipmentType.SelectedIndex = this.m_i_bell_clock_type;
            }

            // 端口号  
            string m_v_clock_treasure_port_number = ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_clock_treasure_port_number);
            if (m_v_clock_treasure_port_number != null)
            {
                // Runs after ComboBoxEquipment_SelectionChanged, so a stored non-zero port
                // replaces the 8900 that handler may have written. The field keeps 8900 when the
                // key is absent.
                this.m_i_clock_treasure_port_number = GarviTro.Common.DataExtensions.ConvertStringToInt(m_v_clock_treasure_port_number);

                this.TzxDecmalTextBoxExPort.Text = this.m_i_clock_treasure_port_number.ToString();
            }
        }

        /// <summary>
        /// 保存按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSaveButtonClick(object sender, RoutedEventArgs e)
        {
            // Save acts on one page only, found through the selected tab. With nothing selected
            // the header stays empty, no branch matches, and the window stays open.
            System.Windows.Controls.TabItem _tabItem = this.tabControlParameterSetting.SelectedItem as System.Windows.Controls.TabItem;

            string _v_header = "";
            if (_tabItem != null)
            {
                _v_header = _tabItem.Header.ToString();
            }

            bool _b_issuccess = false;

            // Pages are matched by comparing header text, so the three tab headers must differ for
            // the right update method to run.
            if (_v_header == this.TabItemBZQ.Header.ToString())
            {
                /// 鞋宝功能更新
                _b_issuccess = this.UpdateParameterBZQSetting();
            }
            else if (_v_header == this.tabLock.Header.ToString())
            {
                // 更新 传感器/智能鞋柜 界面
                _b_issuccess = this.UpdateSmartLock();
            }
            else if (_v_header == this.tabShoeLock.Header.ToString())
            {
                // 更新 Wifi在线锁控制 界面
                _b_issuccess = this.UpdateOnlineShoeLock();
            }

            // A false result, such as a failed validation, keeps the window open so the user can
            // correct the input; true closes it.
            if (_b_issuccess)
            {
                this.Close();
            }
        }

        #endregion // unit event


        #region 鞋宝

        /// <summary>
        /// Compares each control with the value loaded into its m_i_ field. It writes and reports
        /// only the keys that changed, and updates the field so a repeated save does not write the
        /// same key again.
        /// </summary>
        private bool UpdateParameterBZQSetting()
        {
            bool _b_issuccess = false;

            // The list is emptied before any setting is written in this save.
            ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.BzqParamsList.Clear();

            string _v_log = null;
            /// 鞋宝功能
            int _i_start_clock_treasure_function_new = this.TzxCheckBoxClockTreasure.IsChecked == true ? 1 : 0;

            if (_i_start_clock_treasure_function_new != this.m_i_start_clock_treasure_function)
            {
                this.m_i_start_clock_treasure_function = _i_start_clock_treasure_function_new;


                ClockTelegraphSetting.SetBellSingleSettingForKey(ClockTelegraphSetting.i_start_clock_treasure_function, _i_start_clock_treasure_function_new.ToString());
                _b_issuccess = true;

                // Only a changed key is passed on. An unchanged checkbox produces no device call,
                // no log entry and no AddSysParamsHardware call.
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddSysParamsHardware(ClockTelegraphSetting.i_start_clock_treasure_function);

                if (_i_start_clock_treasure_function_new == 1)
                {
                    // Enabling installs the bell device and disabling uninstalls it. Both paths
                    // write the same log category, with the current user's name and number.
                    DataServerHelper.IServer.InstallBellDevice();

                    _v_log = string.Format("鞋宝功能设置，员工[{0}]，工号[{1}] 启用 鞋宝功能！",
                        PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no);

                    SystemLogger.InsertLoggerToSystem("选项日志", _v_log);
                }
                else
                {
                    DataServerHelper.IServer.UnInstallBellDevice();

                    _v_log = string.Format("鞋宝功能设置，员工[{0}]，工号[{1}] 禁用 鞋宝功能！",
                        PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no);

                    SystemLogger.InsertLoggerToSystem("选项日志", _v_log);
                }
            }

            /// 鞋宝类型 
            int _i_start_clock_treasure_manufacturers_new = this.TzxComboBoxEquipment.SelectedIndex;

            // SelectedIndex is stored as-is. An empty selection would store -1.
            if (_i_start_clock_treasure_manufacturers_new != this.m_i_start_clock_treasure_manufacturers)
            {
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddSysParamsHardware(ClockTelegraphSetting.i_start_clock_treasure_manufacturers);

                this.m_i_start_clock_treasure_manufacturers = _i_start_clock_treasure_manufacturers_new;

                ClockTelegraphSetting.SetBellSingleSettingForKey(ClockTelegraphSetting.i_start_clock_treasure_manufacturers, this.m_i_start_clock_treasure_manufacturers.ToString());

                _b_issuccess = true;
            }

            int _i_bell_clock_type_new = this.TzxComboBoxEquipmentType.SelectedIndex;

            if (_i_bell_clock_type_new != this.m_i_bell_clock_type)
            {
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddSysParamsHardware(ClockTelegraphSetting.i_bell_clock_type);

                this.m_i_bell_clock_type = _i_bell_clock_type_new;

                ClockTelegraphSetting.SetBellSingleSettingForKey(ClockTelegraphSetting.i_bell_clock_type, this.m_i_bell_clock_type.ToString());

                _b_issuccess = true;
            }

            /// 端口
            int _i_ClockTreasurePortNumber = System.Convert.ToInt32(this.TzxDecmalTextBoxExPort.InputValue);

            // When the port changes, it is written, logged and passed to AddSysParamsHardware. An
            // unchanged port does none of these.
            if (_i_ClockTreasurePortNumber != this.m_i_clock_treasure_port_number)
            {
                this.m_i_clock_treasure_port_number = _i_ClockTreasurePortNumber;

                ClockTelegraphSetting.SetBellSingleSettingForKey(ClockTelegraphSetting.i_clock_treasure_port_number, _i_ClockTreasurePortNumber.ToString());
                _b_issuccess = true;


                _v_log = string.Format("鞋宝端口变更，员工[{0}]，工号[{1}] 写入鞋宝端口[{2}]！",
                                        PublicVariables.CurrentUser.v_name,
                                        PublicVariables.CurrentUser.v_no,
                                        _i_ClockTreasurePortNumber);

                SystemLogger.InsertLoggerToSystem("选项日志", _v_log);

                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddSysParamsHardware(ClockTelegraphSetting.i_clock_treasure_port_number);
            }

            // The result is set to true whatever changed, so saving this page always closes the
            // window, including when no setting differed.
            _b_issuccess = true;

            return _b_issuccess;
        }


        #region 时钟宝功能
        /// <summary>
        /// 鞋宝功能 选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBoxEquipment_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Index 0 hides the type selection and leaves the port untouched. Any other index
            // shows the type grid and may fill a default port.
            if (this.TzxComboBoxEquipment.SelectedIndex == 0)
            {
                this.gridEqusType.Visibility = Visibility.Hidden;
            }
            else
            {
                this.gridEqusType.Visibility = Visibility.Visible;

                // This reads the stored port key, despite the variable name. The default of 8900
                // goes into the text box only when that key is missing, empty or "0", so a
                // configured port is never replaced here.
                string _i_start_clock_treasure_function = ElmeVia.Modules.ParameterSetting.ClockTelegraphSetting.GetClockTelegraphManagerSettingForKey(ClockTelegraphSetting.i_clock_treasure_port_number);

                if (string.IsNullOrEmpty(_i_start_clock_treasure_function) || _i_start_clock_treasure_function == "0")
                {
                    this.TzxDecmalTextBoxExPort.Text = "8900";
                }
            }
        }

        private void ComboBoxEquipmentType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

        }

        private void Textbox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion // 时钟宝功能

        #endregion // 鞋宝功能

        #region 智能控制器


        /// <summary>
        /// 启用鞋柜
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxEnableLockCabinet_Checked(object sender, RoutedEventArgs e)
        {
            // The panel is shown before the null checks because the option panels inside it are
            // set only when the combo and grids already exist.
            this.wpLockCabinet.Visibility = Visibility.Visible;

            // Checked can fire while XAML is still loading. These checks skip the per-type layout
            // until the named controls exist.
            if (this.cmbLockCabinetManufacturer != null && this.gridTimeSetting != null && this.wpLockQR != null)
            {
                // Every type-dependent panel is reset to hidden first, so only the rules below
                // decide what shows. Switching from a WestonLock to another type therefore hides
                // the port grid again.
                this.gridPortSetting.Visibility = Visibility.Hidden;
                this.gridTimeSetting.Visibility = Visibility.Hidden;

                this.wpLockShoePwd.Visibility = Visibility.Hidden;

                // The combo's SelectedValue is the "id" column of the lock list, converted to an
                // int and then read as a CabinetLockType.
                int _i_cabinet_type = DataExtensions.ConvertObjectToInt(this.cmbLockCabinetManufacturer.SelectedValue);

                CabinetLockType _type = (CabinetLockType)_i_cabinet_type;

                if (_type == CabinetLockType.Null || _type == CabinetLockType.DeCardLock)
                {
                    // Unlike the selection handler, this path can run with nothing selected. The
                    // time grid then stays hidden until a type is chosen.
                    if (this.cmbLockCabinetManufacturer.SelectedItem == null)
                    {
                        this.gridTimeSetting.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        this.gridTimeSetting.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    this.gridTimeSetting.Visibility = Visibility.Hidden;

                    if (_type == CabinetLockType.WestonLock)
                    {
                        // Only WestonLock uses the COM-port grid. Its buttons below also need a
                        // port before they talk to the lock.
                        this.gridPortSetting.Visibility = Visibility.Visible;
                    }
                }

                /// 是否显示二维码 选择框
                if (_type == CabinetLockType.RF009ProLock || _type == CabinetLockType.RF008QRLock || _type == CabinetLockType.RF003QRLock)
                {
                    // QR types (RF009ProLock, RF008QRLock, RF003QRLock) show the QR print option
                    // and never the shoe-password option. UpdateSmartLock saves the QR flag for
                    // these same three types.
                    wpLockQR.Visibility = Visibility.Visible;
                    wpLockShoePwd.Visibility = Visibility.Hidden;
                }
                else
                {
                    /// 是否显示 鞋码 选择框  
                    if (_type == CabinetLockType.RF003Lock || _type == CabinetLockType.RF008Lock
                        || _type == CabinetLockType.RF008Lock_JY || _type == CabinetLockType.RF008Lock_WINER
                        || _type == CabinetLockType.RF009Lock || _type == CabinetLockType.T57YALock)
                    {
                        // The six types here show the shoe-password print option. UpdateSmartLock
                        // saves that flag only for this same list, so adding a type needs both
                        // places changed.
                        this.wpLockShoePwd.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.wpLockShoePwd.Visibility = Visibility.Hidden;
                    }

                    wpLockQR.Visibility = Visibility.Hidden;
                }

                /// 清除
                this.wpClearLock.Visibility = Visibility.Visible;

                /// 标签模式 
                this.wpLockBatchSendHand.Visibility = Visibility.Visible;
            }
        }


        /// <summary>
        /// Each group is checked for null on its own because Unchecked can also fire while the XAML
        /// is loading.
        /// </summary>
        private void cbxEnableLockCabinet_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.wpLockCabinet != null)
            {
                this.wpLockCabinet.Visibility = Visibility.Hidden;

                this.wpLockShoePwd.Visibility = Visibility.Hidden;
            }

            if (this.wpLockQR != null)
            {
                this.wpLockQR.Visibility = Visibility.Hidden;
                this.wpLockShoePwd.Visibility = Visibility.Hidden;
            }

            if (this.wpClearLock != null)
            {
                this.wpClearLock.Visibility = Visibility.Hidden;
            }
            if (this.wpLockBatchSendHand != null)
            {
                this.wpLockBatchSendHand.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 加载 鞋柜的端口
        /// </summary>
        private void LoadCommPort()
        {
            // The bound i < 10 lists COM1 through COM9; the loop never adds COM0 or COM10. The
            // stored reader port is matched against these strings.
            for (int i = 1; i < 10; i++)
            {
                this.TzxComboComPort.Items.Add("COM" + i.ToString());
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void LoadSmartCabinetLock()
        {
            /// 读取数据库
            DataTable _dt = ElmeVia.Modules.CloudServerHelper.CloudServerHelper.GetSmartLockListDataTable();

            // When the stored list table is missing rows, rows are built from the CabinetLockType
            // values whose numbers appear in GetSmartLockList. An empty or null list leaves the
            // combo unbound and skips the time-grid step below.
            if (_dt == null || _dt.Rows.Count == 0)
            { 
                List<int> _lockList = ElmeVia.Modules.CloudServerHelper.CloudServerHelper.GetSmartLockList();

                Array _array = Enum.GetValues(typeof(CabinetLockType));

                if (_lockList == null || _lockList.Count == 0)
                {
                    return;
                }
                // Enum.GetValues gives the values in ascending numeric order, so the combo lists
                // the allowed types in that order, not in the order of _lockList.
                foreach (var _type in _array)
                {
                    int id = (int)(_type);

                    bool _contains = _lockList.Contains(id);

                    if (!_contains)
                    {
                        continue;
                    }

                    // Column 0 gets the enum's description text and column 1 its number. These are
                    // the "name" and "id" columns bound below.
                    string _name = VeltaVia.Modules.Enums.EnumsHelper.NetEnumHelper.DescriptionAttr((Enum)(CabinetLockType)_type);
                    DataRow dr = _dt.NewRow();
                    dr[0] = _name;
                    dr[1] = (int)_type;
                    _dt.Rows.Add(dr);
                }

            }

            // SelectedValue is the numeric "id", which the lock-type rules and the save convert to
            // a CabinetLockType. The "name" column is what shows and what Text matches.
            this.cmbLockCabinetManufacturer.SelectedValuePath = "id";
            this.cmbLockCabinetManufacturer.DisplayMemberPath = "name";
            if (_dt != null && _dt.Rows.Count > 0)
            {
                this.cmbLockCabinetManufacturer.ItemsSource = _dt.AsDataView();
                // The first row is selected, so a type is always chosen whenever the list has
                // rows. This selection can be replaced by the stored value in LoadSmartLock.
                this.cmbLockCabinetManufacturer.SelectedIndex = 0;
            }
            else
            {
                // With no lock types to choose from, the time grid has nothing to configure, so it
                // is hidden.
                this.gridTimeSetting.Visibility = Visibility.Hidden;  /// 隐藏时间
            }

        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void LoadOnlineShoeLock()
        {
            /// 读取数据库
            DataTable _dt = ElmeVia.Modules.CloudServerHelper.CloudServerHelper.GetOnlineLockListDataTable();

            // Same fallback as LoadSmartCabinetLock, using ShoeLockType and GetOnlineSmartLockList
            // in place of the cabinet-lock ones.
            if (_dt == null || _dt.Rows.Count == 0)
            {
                List<int> _lockList = ElmeVia.Modules.CloudServerHelper.CloudServerHelper.GetOnlineSmartLockList();

                Array _array = Enum.GetValues(typeof(ShoeLockType));

                if (_lockList == null || _lockList.Count == 0)
                {
                    return;
                }
                foreach (var _type in _array)
                {
                    int id = (int)(_type);

                    bool _contains = _lockList.Contains(id);

                    if (!_contains)
                    {
                        continue;
                    }

                    string _name = VeltaVia.Modules.Enums.EnumsHelper.NetEnumHelper.DescriptionAttr((Enum)(ShoeLockType)_type);
                    DataRow dr = _dt.NewRow();
                    dr[0] = _name;
                    dr[1] = (int)_type;
                    _dt.Rows.Add(dr);
                }

            }

            this.cmbShoeLockManufacturer.SelectedValuePath = "id";
            this.cmbShoeLockManufacturer.DisplayMemberPath = "name";
            if (_dt != null && _dt.Rows.Count > 0)
            {
                this.cmbShoeLockManufacturer.ItemsSource = _dt.AsDataView();
                // Selecting row 0 fires cmbShoeLockManufacturer_SelectionChanged, which sets
                // currentShoeLockType and the grids before InitOnlineShoeLock applies the stored
                // type.
                this.cmbShoeLockManufacturer.SelectedIndex = 0;
            }
        }


        private void cmbLockCabinetManufacturer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The layout changes only while cabinet locks are enabled. With the checkbox off, the
            // option panels stay as the Unchecked handler left them.
            if (this.cmbLockCabinetManufacturer.SelectedValue != null && this.cbxEnableLockCabinet.IsChecked == true)
            {
                this.gridPortSetting.Visibility = Visibility.Hidden;
                this.gridTimeSetting.Visibility = Visibility.Hidden;

                this.wpLockShoePwd.Visibility = Visibility.Hidden;

                int _i_cabinet_type = DataExtensions.ConvertObjectToInt(this.cmbLockCabinetManufacturer.SelectedValue);

                CabinetLockType _type = (CabinetLockType)_i_cabinet_type;

                if (_type == CabinetLockType.Null || _type == CabinetLockType.DeCardLock)
                {
                    // Null and DeCardLock are the only types that show the lock-time grid.
                    // txbLockTime.InputValue is also what btnSendLock_Click passes to
                    // WriteCabinetLockCode.
                    this.gridTimeSetting.Visibility = Visibility.Visible;
                }
                else
                {
                    this.gridTimeSetting.Visibility = Visibility.Hidden;

                    if (_type == CabinetLockType.WestonLock)
                    {
                        this.gridPortSetting.Visibility = Visibility.Visible;
                    }
                }

                /// 是否显示二维码 选择框
                if (_type == CabinetLockType.RF009ProLock || _type == CabinetLockType.RF008QRLock || _type == CabinetLockType.RF003QRLock)
                {
                    this.wpLockQR.Visibility = Visibility.Visible;
                    this.wpLockShoePwd.Visibility = Visibility.Hidden;
                }
                else
                {
                    /// 是否显示 鞋码 选择框 
                    if (_type == CabinetLockType.RF003Lock || _type == CabinetLockType.RF008Lock
                        || _type == CabinetLockType.RF008Lock_JY || _type == CabinetLockType.RF008Lock_WINER
                         || _type == CabinetLockType.RF009Lock || _type == CabinetLockType.T57YALock)
                    {
                        this.wpLockShoePwd.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.wpLockShoePwd.Visibility = Visibility.Hidden;
                    }

                    this.wpLockQR.Visibility = Visibility.Hidden;
                }
            }
        }

        #region 基本信息

        /// <summary>
        /// Hands the chosen serial port to the Weston SDK. With no port chosen, the user is asked
        /// for one and false is returned.
        /// </summary>
        private bool SetWestonLockPort()
        {
            if (this.TzxComboComPort.SelectedValue == null)
            {
                MessageBoxHelper.ShowMessage("请选择串口", PublicVariables.CurrentVersion.CurrentSoftTitle);
                return false;
            }
            // The port string is the selected COM item text, for example "COM3", as added by
            // LoadCommPort.
            VeltaVia.Modules.SmartCabinetLock.SDK.WestonLockSDK.SetLockPort(this.TzxComboComPort.SelectedValue.ToString());
            return true;
        }

        private void btnReadLock_Click(object sender, RoutedEventArgs e)
        {
            // Each lock button first checks that a cabinet type is selected, then sets the type in
            // SmartCabinetLockManagment before any device call, so the call acts on the type
            // shown.
            if (cmbLockCabinetManufacturer.SelectedValue != null &&
                    !string.IsNullOrEmpty(cmbLockCabinetManufacturer.SelectedValue.ToString()))
            {
                int _i_cabinet_type = DataExtensions.ConvertObjectToInt(this.cmbLockCabinetManufacturer.SelectedValue);

                CabinetLockType _type = (CabinetLockType)_i_cabinet_type;

                SmartCabinetLockManagment.CurrentCabinetLockType = _type;

                /// 欧深特特殊处理
                if (_type == CabinetLockType.WestonLock)
                {
                    // A missing COM port stops the action after the prompt in SetWestonLockPort.
                    // No device call is made for a WestonLock without a port.
                    if (!SetWestonLockPort())
                    {
                        return;
                    }
                }

                // Only the read button calls SetCurrentLockType after setting the type. The write,
                // clear and QR buttons call their operation straight after setting
                // CurrentCabinetLockType.
                SmartCabinetLockManagment.SetCurrentLockType();

                string _lockInnerCode = SmartCabinetLockManagment.GetCabinetLockUniqueCode();

                // An empty or null code counts as a failed read. The text box keeps its previous
                // content, because this button, unlike the others, does not clear it first.
                if (!string.IsNullOrEmpty(_lockInnerCode))
                {
                    this.txbLockInnerCode.Text = _lockInnerCode;
                }
                else
                {
                    MessageBoxHelper.ShowMessage("读取鞋锁唯一码失败！", PublicVariables.CurrentVersion.CurrentSoftTitle);
                }
            }
            else
            {
                MessageBoxHelper.ShowMessage("请选择鞋柜类型", PublicVariables.CurrentVersion.CurrentSoftTitle);
            }
        }

        private void btnSendLock_Click(object sender, RoutedEventArgs e)
        {
            // Cleared first so a failed write never leaves the previous code on screen.
            this.txbLockInnerCode.Text = "";
            if (cmbLockCabinetManufacturer.SelectedValue != null &&
                    !string.IsNullOrEmpty(cmbLockCabinetManufacturer.SelectedValue.ToString()))
            {
                int _i_cabinet_type = DataExtensions.ConvertObjectToInt(this.cmbLockCabinetManufacturer.SelectedValue);

                CabinetLockType _type = (CabinetLockType)_i_cabinet_type;

                SmartCabinetLockManagment.CurrentCabinetLockType = _type;

                /// 欧深特特殊处理
                if (_type == CabinetLockType.WestonLock)
                {
                    if (!SetWestonLockPort())
                    {
                        return;
                    }
                }

                // The lock time goes in as the text of the decimal InputValue. A non-empty
                // returned code means success and is shown to the user.
                string _lockInnerCode = SmartCabinetLockManagment.WriteCabinetLockCode(this.txbLockTime.InputValue.ToString());

                if (!string.IsNullOrEmpty(_lockInnerCode))
                {
                    this.txbLockInnerCode.Text = _lockInnerCode;
                    MessageBoxHelper.ShowMessage("下发鞋锁唯一码成功！", PublicVariables.CurrentVersion.CurrentSoftTitle);
                }
                else
                {
                    MessageBoxHelper.ShowMessage("下发鞋锁唯一码失败！", PublicVariables.CurrentVersion.CurrentSoftTitle);
                }
            }
            else
            {
                MessageBoxHelper.ShowMessage("请选择鞋柜类型", PublicVariables.CurrentVersion.CurrentSoftTitle);
            }
        }



        private void btnClearLock_Click(object sender, RoutedEventArgs e)
        {
            this.txbLockInnerCode.Text = "";
            if (cmbLockCabinetManufacturer.SelectedValue != null &&
                    !string.IsNullOrEmpty(cmbLockCabinetManufacturer.SelectedValue.ToString()))
            {
                int _i_cabinet_type = DataExtensions.ConvertObjectToInt(this.cmbLockCabinetManufacturer.SelectedValue);

                CabinetLockType _type = (CabinetLockType)_i_cabinet_type;

                SmartCabinetLockManagment.CurrentCabinetLockType = _type;

                /// 欧深特特殊处理
                if (_type == CabinetLockType.WestonLock)
                {
                    if (!SetWestonLockPort())
                    {
                        return;
                    }
                }

                // An empty or null return is treated as failure, the same way as for read and
                // write.
                string _lockInnerCode = VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.ClearCabinetLockCode();

                if (!string.IsNullOrEmpty(_lockInnerCode))
                {
                    this.txbLockInnerCode.Text = _lockInnerCode;
                    MessageBoxHelper.ShowMessage("清除鞋锁唯一码成功！", PublicVariables.CurrentVersion.CurrentSoftTitle);

                }
                else
                {
                    MessageBoxHelper.ShowMessage("清除鞋锁唯一码失败！", PublicVariables.CurrentVersion.CurrentSoftTitle);
                }
            }
            else
            {
                MessageBoxHelper.ShowMessage("请选择鞋柜类型", PublicVariables.CurrentVersion.CurrentSoftTitle);
            }
        }

        private void btnQRReadLock_Click(object sender, RoutedEventArgs e)
        {
            this.txbLockInnerCode.Text = "";
            if (cmbLockCabinetManufacturer.SelectedValue != null &&
                    !string.IsNullOrEmpty(cmbLockCabinetManufacturer.SelectedValue.ToString()))
            {
                int _i_cabinet_type = DataExtensions.ConvertObjectToInt(this.cmbLockCabinetManufacturer.SelectedValue);

                CabinetLockType _type = (CabinetLockType)_i_cabinet_type;

                SmartCabinetLockManagment.CurrentCabinetLockType = _type;

                /// 欧深特特殊处理
                if (_type == CabinetLockType.WestonLock)
                {
                    if (!SetWestonLockPort())
                    {
                        return;
                    }
                }

                // The code comes from HongDaAccessCardText and is passed to GetTakeShoeCode. An
                // empty result shows the failure message.
                string _lockData = SmartCabinetLockManagment.HongDaAccessCardText; /// 鞋柜唯一编码

                string _lockInnerCode = VeltaVia.Modules.SmartCabinetLock.SmartCabinetLockManagment.GetTakeShoeCode(_lockData);

                if (!string.IsNullOrEmpty(_lockInnerCode))
                {
                    this.txbLockInnerCode.Text = _lockInnerCode;
                }
                else
                {
                    MessageBoxHelper.ShowMessage("获取关键编码失败！", PublicVariables.CurrentVersion.CurrentSoftTitle);
                }

            }
            else
            {
                MessageBoxHelper.ShowMessage("请选择鞋柜类型", PublicVariables.CurrentVersion.CurrentSoftTitle);
            }
        }
        #endregion // 基本信息


        #region 在线智能控制器

        /// <summary>
        /// Loading the combo must come first so the stored manufacturer can select a row. The
        /// enable flag, manufacturer, print flag and hand grids are then applied in that order.
        /// </summary>
        private void InitOnlineShoeLock()
        {
            this.LoadOnlineShoeLock();
            string _v_online_enable = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_Enable_Online_Lock_Cabinet);
            // A missing key and any value other than "1" both leave the feature off. Only the "1"
            // branch sets the field to 1; otherwise it keeps or gets 0.
            if (_v_online_enable != null) {
                if (_v_online_enable == "1")
                {
                    this.m_i_Enable_Online_Lock_Cabinet = 1;

                    this.cbxEnableShoeLockCabinet.IsChecked = true;

                    this.wpShoeLockCabinet.Visibility = Visibility.Visible;
                }
                else
                {
                    this.m_i_Enable_Online_Lock_Cabinet = 0;

                    this.cbxEnableShoeLockCabinet.IsChecked = false;

                    this.wpShoeLockCabinet.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                this.cbxEnableShoeLockCabinet.IsChecked = false;

                this.wpShoeLockCabinet.Visibility = Visibility.Hidden;
            }

            string _v_shoe_lock_manufacturer = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_Online_Lock_Cabinet_Manufacturer);

            if (_v_shoe_lock_manufacturer != null) {

                // The field keeps the stored number even when no row has that id.
                // UpdateOnlineShoeLock compares against it and rewrites the key on the next save.
                this.m_i_Online_Lock_Cabinet_Manufacturer = DataExtensions.ConvertObjectToInt(_v_shoe_lock_manufacturer);

                this.cmbShoeLockManufacturer.SelectedValue = this.m_i_Online_Lock_Cabinet_Manufacturer;
                
                // Stored manufacturer 0 shows the online-lock group here. Other values leave the
                // group's visibility to the XAML and the selection handler.
                if(this.m_i_Online_Lock_Cabinet_Manufacturer == 0)
                {
                    this.gbOnlineLock.Visibility = Visibility.Visible;
                }

                // currentShoeLockType follows the combo's selected row, not the stored number, so
                // the stored value changes it only when it matches an id in the loaded list.
                if (this.cmbShoeLockManufacturer.SelectedValue != null)
                {
                    this.currentShoeLockType = (ShoeLockType)this.cmbShoeLockManufacturer.SelectedValue;
                }
            }else{
                this.gbOnlineLock.Visibility = Visibility.Hidden;
            }

            string _v_shoe_is_print_qr = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_print_hand_order);
            // A missing key (null) and any text other than "1" both leave the print checkbox
            // unchecked.
            if (_v_shoe_is_print_qr != "1")
            {
                this.cbxPrintHandShoe.IsChecked = false;
            }else{
                this.cbxPrintHandShoe.IsChecked = true;
            }

            // LanShaLock uses the hand-lock grid and the settings button. FanDunLock uses the
            // per-type box grid. Any other type leaves both grids as they were.
            if (this.currentShoeLockType == ShoeLockType.LanShaLock)
            {
                this.btnShoeLockSetting.Visibility = Visibility.Visible;
                this.DataGridHandLock.Visibility = Visibility.Visible;
                this.DataGridHandType.Visibility = Visibility.Hidden;

                this.DataGridHandLock.ItemsSource = HandManager.Instance.GetHandLockList();

                
            }

            // currentShoeLockType starts as FanDunLock, so with nothing stored and no rows loaded
            // this branch still runs and fills the box grid.
            if (this.currentShoeLockType == ShoeLockType.FanDunLock)
            {
                this.btnShoeLockSetting.Visibility = Visibility.Hidden;
                this.DataGridHandLock.Visibility = Visibility.Hidden;
                this.DataGridHandType.Visibility = Visibility.Visible;

                LoadHandBoxs();
            }

            
        }

        /// <summary>
        /// Builds one box row per hand type. An existing box is matched by v_hand_type_no == v_no;
        /// otherwise a new row is made, so a type never gets two rows from this loop.
        /// </summary>
        private void LoadHandBoxs() 
        {
            var handTypins = HandManager.Instance.GetHandTypeModelList();
            var handBoxList = HandManager.Instance.GetHandBoxList();

            if (handBoxList == null)
            {
                // A null box list is replaced by an empty one, so every hand type then gets a new
                // default row.
                handBoxList = new List<hand_box_setting>();
            }

            var handinfos = HandManager.Instance.GetHandModelList();

            foreach (var handType in handTypins)
            {
                hand_box_setting boxModel = handBoxList.FirstOrDefault(e => e.v_hand_type_no == handType.v_no);

                if (boxModel != null)
                {
                    boxModel.v_hand_type_name = handType.v_name;

                    // The count is the number of hand records whose i_type_pk equals the type's
                    // pk. For example, three records with i_type_pk 5 give i_hand_count 3 for the
                    // type with pk 5.
                    boxModel.i_hand_count = handinfos.Where(e => e.i_type_pk == handType.pk).ToList().Count;
                }
                else
                {
                    // New rows get area 1 and an empty server string, and no pk is set here. The
                    // save adds rows whose pk is 0 and updates the rest.
                    hand_box_setting _box = new hand_box_setting();
                    _box.i_box_area = 1;
                    _box.v_hand_type_no = handType.v_no;
                    _box.v_hand_type_name = handType.v_name;
                    _box.v_box_server = "";
                    _box.i_hand_count = handinfos.Where(e => e.i_type_pk == handType.pk).ToList().Count;

                    handBoxList.Add(_box);
                }
            }

            // The grid is bound to the same List instance that UpdateOnlineShoeLock reads back and
            // saves, so grid edits reach the save.
            this.DataGridHandType.ItemsSource = handBoxList;
        }

        private void btnOpenShoeLock_Click(object sender, RoutedEventArgs e)
        {

            // Opens modally with this window as owner, so this window waits until the dialog
            // closes.
            HandOnlineLockView _view = new HandOnlineLockView();
            _view.Owner = this;
            _view.ShowDialog();
        }


        /// <summary>
        /// 是否启用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxEnableShoeLockCabinet_Checked(object sender, RoutedEventArgs e)
        {
            // The null check covers Checked firing during XAML load. The group is shown only when
            // a manufacturer row is selected.
            if (this.wpShoeLockCabinet != null)
            {
                this.wpShoeLockCabinet.Visibility = Visibility.Visible;

                if (this.cmbShoeLockManufacturer.SelectedItem != null)
                {
                    this.gbOnlineLock.Visibility = Visibility.Visible;
                }
                else
                {
                    this.gbOnlineLock.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Hides both the panel and the group, so re-checking decides the group again from the
        /// current selection.
        /// </summary>
        private void cbxEnableShoeLockCabinet_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.wpShoeLockCabinet != null)
            {
                this.wpShoeLockCabinet.Visibility = Visibility.Hidden;

                this.gbOnlineLock.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 类型选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbShoeLockManufacturer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The group follows the selection: shown for any selected row, hidden when the
            // selection is cleared.
            if (this.cmbShoeLockManufacturer.SelectedItem != null)
            {
                this.gbOnlineLock.Visibility = Visibility.Visible;
            }
            else
            {
                this.gbOnlineLock.Visibility = Visibility.Hidden;
            }

            // With no selection, currentShoeLockType and the grids keep their last state.
            if (this.cmbShoeLockManufacturer.SelectedValue == null)
            {
                return;
            }

            // Updates the shared type that InitOnlineShoeLock also reads. Only LanShaLock and
            // FanDunLock change the grids below.
            this.currentShoeLockType = (ShoeLockType)this.cmbShoeLockManufacturer.SelectedValue;

            if (this.currentShoeLockType == ShoeLockType.LanShaLock)
            {
                this.btnShoeLockSetting.Visibility = Visibility.Visible;
                this.DataGridHandLock.Visibility = Visibility.Visible;
                this.DataGridHandType.Visibility = Visibility.Hidden;

                // The hand-lock list is fetched again on every switch to LanShaLock, so it
                // reflects any changes made in HandLockView.
                this.DataGridHandLock.ItemsSource = HandManager.Instance.GetHandLockList();
            }

            if (this.currentShoeLockType == ShoeLockType.FanDunLock)
            {
                this.btnShoeLockSetting.Visibility = Visibility.Hidden;
                this.DataGridHandLock.Visibility = Visibility.Hidden;
                this.DataGridHandType.Visibility = Visibility.Visible;

                LoadHandBoxs();
            }
        }

        private void btnOnlineEquSetting_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button _sender = sender as System.Windows.Controls.Button;

            if (_sender == null || _sender.Tag == null)
            {
                return;
            }
            // The button's Tag is passed as text to HandLockView. A sender that is not a Button,
            // or has no Tag, does nothing.
            string _v_tag = _sender.Tag.ToString();

            HandLockView _view = new HandLockView(_v_tag);

            _view.Owner = this;

            _view.ShowDialog();
        }


        /// <summary>
        /// 保存 智能控制器！
        /// </summary>
        private bool UpdateOnlineShoeLock()
        {
            // Starts as true and is never set false later. Only the validation return below can
            // keep the window open.
            bool _b_issuccess = true;

            string _v_log = null;


            #region 验证数据
            // A manufacturer is required only when the feature is enabled. Saving with the feature
            // off needs no selection.
            if (this.cbxEnableShoeLockCabinet.IsChecked == true)
            {
                if (this.cmbShoeLockManufacturer.SelectedIndex < 0)
                {
                    MessageBoxHelper.ShowMessage("请选择 Wifi 鞋柜类型", PublicVariables.CurrentVersion.CurrentSoftTitle);
                    return false;
                }
            }
            #endregion // 验证数据

            /// 是否启用鞋柜
            int _i_isenable_online__lock_cabinet = this.cbxEnableShoeLockCabinet.IsChecked == true ? 1 : 0;

            // Written, logged and passed to AddSysParamsHardware only when the flag changed since
            // load.
            if (_i_isenable_online__lock_cabinet != this.m_i_Enable_Online_Lock_Cabinet)
            {
                this.m_i_Enable_Online_Lock_Cabinet = _i_isenable_online__lock_cabinet;

                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_Enable_Online_Lock_Cabinet, _i_isenable_online__lock_cabinet.ToString());

                _b_issuccess = true;

                if (_i_isenable_online__lock_cabinet == 1)
                {
                    _v_log = string.Format("智能鞋柜设置，员工[{0}]，工号[{1}] 启用 Wifi 鞋柜功能！", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    
                    SystemLogger.InsertLoggerToSystem("选项日志", _v_log);
                }
                else
                {
                    _v_log = string.Format("智能鞋柜设置，员工[{0}]，工号[{1}] 禁用 Wifi 鞋柜功能！", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);

                    SystemLogger.InsertLoggerToSystem("选项日志", _v_log);
                }

                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddSysParamsHardware(DeviceParamenterSetting.i_Enable_Online_Lock_Cabinet);

                if (this.cbxEnableShoeLockCabinet.IsChecked == true && _b_issuccess)
                {
                    // Setting HasEnableShoeSmartLock here depends on the enable flag having
                    // changed in this save and now being checked.
                    PublicVariables.HasEnableShoeSmartLock = true;
                }
            }


            // The selected id converted to an int. It is compared with the loaded manufacturer,
            // and both the key and its AddSysParamsHardware call happen only on change.
            int _i_lockCabinetManufacturer = DataExtensions.ConvertObjectToInt(this.cmbShoeLockManufacturer.SelectedValue);

            if (_i_lockCabinetManufacturer != this.m_i_Online_Lock_Cabinet_Manufacturer)
            {
                this.m_i_Online_Lock_Cabinet_Manufacturer = _i_lockCabinetManufacturer;

                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_Online_Lock_Cabinet_Manufacturer, _i_lockCabinetManufacturer.ToString());

                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddSysParamsHardware(DeviceParamenterSetting.i_Online_Lock_Cabinet_Manufacturer);
            }

            /// 隐藏小票
            string _hidden_printing_mode = this.cbxPrintHandShoe.IsChecked == true ? "1" : "0";
            // The print flag is written on every save, whether or not it changed.
            DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_print_hand_order, _hidden_printing_mode);

            if (_b_issuccess)
            {
                try
                {
                    // The cast gives null unless the grid holds the List set by LoadHandBoxs. In
                    // that case no box row is saved.
                    List<hand_box_setting> _boxList2 = this.DataGridHandType.ItemsSource as List<hand_box_setting>;
                    if (_boxList2 != null)
                    {
                        bool _isOkk = false;
                        foreach (var item in _boxList2)
                        {
                            // pk 0 marks a row built in LoadHandBoxs that is not stored yet. Other
                            // rows are updated in place.
                            if (item.pk == 0)
                            {
                                _isOkk = HandManager.Instance.AddHandBox(item);
                            }
                            else
                            {
                                _isOkk = HandManager.Instance.UpdateHandBox(item);
                            }

                            // Each failed row is reported by its type name, and the loop goes on
                            // with the remaining rows. An exception ends the loop and is swallowed
                            // by the catch below.
                            if (!_isOkk)
                            {
                                MessageBoxHelper.ShowMessage(item.v_hand_type_name + "  更新失败 ！", PublicVariables.CurrentVersion.CurrentSoftTitle);
                            }
                        }
                    }
                }
                catch
                {

                }
            }

            return _b_issuccess;
        }

        #endregion // 在线智能控制器


        #region 智能锁

        /// <summary>
        /// 初始化智能锁界面
        /// </summary>
        private void LoadSmartLock()
        {
            // The combo rows must exist before the stored manufacturer or name can select one.
            this.LoadSmartCabinetLock();

            string _v_lock_cabinet_enable = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_Enable_Lock_Cabinet);
            // A missing key leaves both the checkbox and the field at their defaults.
            if (_v_lock_cabinet_enable != null)
            {
                if (_v_lock_cabinet_enable == "1")
                {
                    this.m_i_Enable_Lock_Cabinet = 1;

                    this.cbxEnableLockCabinet.IsChecked = true;

                    this.wpLockCabinet.Visibility = Visibility.Visible;

                }
                else
                {
                    this.m_i_Enable_Lock_Cabinet = 0;

                    this.cbxEnableLockCabinet.IsChecked = false;

                    this.wpLockCabinet.Visibility = Visibility.Hidden;
                }
            }

            string _v_lock_cabinet_manufacturer = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_Lock_Cabinet_Manufacturer);

            if (_v_lock_cabinet_manufacturer != null)
            {
                this.m_i_Lock_Cabinet_Manufacturer = DataExtensions.ConvertStringToInt(_v_lock_cabinet_manufacturer);

                string _v_lock_cabinet_bell = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_Lock_Cabinet_Name);

                // A stored display name takes priority and selects the row by its text. Only when
                // the name is empty is the numeric id used through SelectedValue.
                if (string.IsNullOrEmpty(_v_lock_cabinet_bell))
                {
                    this.cmbLockCabinetManufacturer.SelectedValue = this.m_i_Lock_Cabinet_Manufacturer;
                }
                else
                {
                    this.cmbLockCabinetManufacturer.Text = _v_lock_cabinet_bell;
                }

                /// 绑定时间设置界面
                int _i_cabinet_type = DataExtensions.ConvertObjectToInt(this.cmbLockCabinetManufacturer.SelectedValue);

                CabinetLockType _type = (CabinetLockType)_i_cabinet_type;

                if (_type == CabinetLockType.Null || _type == CabinetLockType.DeCardLock)
                {
                    this.gridTimeSetting.Visibility = Visibility.Visible;
                }
                else
                {
                    this.gridTimeSetting.Visibility = Visibility.Hidden;
                }
            }

            string _v_lock_cabinet_enable_time = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_Lock_Cabinet_Enable_Time);

            decimal _d_lock_cabinet_enable_time;
            // TryParse leaves 0 on null or bad text, so only a positive stored time replaces the
            // text box's default. A stored "0" or "abc" is not shown.
            decimal.TryParse(_v_lock_cabinet_enable_time, out _d_lock_cabinet_enable_time);
            if (_d_lock_cabinet_enable_time > 0)
            {
                this.txbLockTime.Text = _v_lock_cabinet_enable_time;
            }

            string _v_print_qr_setting = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.s_Lock_Print_QRData);

            // Like the other flags below, only "1" checks the box; null or any other text unchecks
            // it.
            if (_v_print_qr_setting == "1")
            {
                this.cbxEnableLockCabinetQR.IsChecked = true;
            }
            else
            {
                this.cbxEnableLockCabinetQR.IsChecked = false;
            }

            string _v_print_shoepwd_setting = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.s_Lock_Print_PwdData);

            if (_v_print_shoepwd_setting == "1")
            {
                this.cbxEnableLockCabinetShoePwd.IsChecked = true;
            }
            else
            {
                this.cbxEnableLockCabinetShoePwd.IsChecked = false;
            }

            string _v_clear_lock_view_setting = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_Close_Clear_Lock_View);

            if (_v_clear_lock_view_setting == "1")
            {
                this.cbxClearLockSetting.IsChecked = true;
            }
            else
            {
                this.cbxClearLockSetting.IsChecked = false;
            }

            string _v_lockCabinet_port = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.s_Lock_Reader_Port);

            // An empty stored port, which the save writes when no COM port was chosen, leaves the
            // combo unchanged.
            if (!string.IsNullOrEmpty(_v_lockCabinet_port))
            {
                this.TzxComboComPort.SelectedValue = _v_lockCabinet_port;
            }

            string _v_isbatch_send = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_Lock_Batch_Send);

            if (_v_isbatch_send == "1")
            {
                this.cbxEnableBatchLockCabinet.IsChecked = true;
            }
            else
            {
                this.cbxEnableBatchLockCabinet.IsChecked = false;
            }



        }

        /// <summary>
        /// 更新智能控制器界面
        /// </summary>
        private bool UpdateSmartLock()
        {
            // Stays false only on the validation failure. The method ends by returning true
            // otherwise.
            bool _b_issuccess = false;

            string _v_log = null;

            #region 验证数据
            // A type is required only when cabinet locks are enabled; returning false keeps the
            // window open.
            if (this.cbxEnableLockCabinet.IsChecked == true)
            {
                if (this.cmbLockCabinetManufacturer.SelectedIndex < 0)
                {
                    MessageBoxHelper.ShowMessage("请选择鞋柜类型", PublicVariables.CurrentVersion.CurrentSoftTitle);
                    return _b_issuccess;
                }
            }
            #endregion // 验证数据

            /// 是否启用鞋柜
            int _i_lock_cabinet_enable = this.cbxEnableLockCabinet.IsChecked == true ? 1 : 0;

            // Only a change since load is written, logged and passed on. The HasEnableSmartLock
            // flag is set only when the change is to enabled.
            if (_i_lock_cabinet_enable != this.m_i_Enable_Lock_Cabinet)
            {
                this.m_i_Enable_Lock_Cabinet = _i_lock_cabinet_enable;

                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_Enable_Lock_Cabinet, _i_lock_cabinet_enable.ToString());

                _b_issuccess = true;

                if (_i_lock_cabinet_enable == 1)
                {
                    _v_log = string.Format("智能鞋柜设置，员工[{0}]，工号[{1}] 启用 智能鞋柜功能！",
                        PublicVariables.CurrentUser.v_name,
                        PublicVariables.CurrentUser.v_no);

                    SystemLogger.InsertLoggerToSystem("选项日志", _v_log);
                }
                else
                {
                    _v_log = string.Format("智能鞋柜设置，员工[{0}]，工号[{1}] 禁用 智能鞋柜功能！",
                                            PublicVariables.CurrentUser.v_name,
                                            PublicVariables.CurrentUser.v_no);

                    SystemLogger.InsertLoggerToSystem("选项日志", _v_log);
                }

                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddSysParamsHardware(DeviceParamenterSetting.i_Enable_Lock_Cabinet);

                if (this.cbxEnableLockCabinet.IsChecked == true && _b_issuccess)
                {
                    PublicVariables.HasEnableSmartLock = true;
                }

            }

            /// 鞋柜类型
            string _v_lock_cabinet_ = this.cmbLockCabinetManufacturer.Text.ToString();

            // The display name is written on every save. LoadSmartLock prefers it over the numeric
            // id when selecting the row.
            DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_Lock_Cabinet_Name, _v_lock_cabinet_);

            int _i_lockCabinetManufacturer = DataExtensions.ConvertObjectToInt(this.cmbLockCabinetManufacturer.SelectedValue);

            // On a type change, both the id key and the name key are passed to
            // AddSysParamsHardware. An unchanged id passes neither, even though the name key was
            // rewritten.
            if (_i_lockCabinetManufacturer != this.m_i_Lock_Cabinet_Manufacturer)
            {
                this.m_i_Lock_Cabinet_Manufacturer = _i_lockCabinetManufacturer;

                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_Lock_Cabinet_Manufacturer, _i_lockCabinetManufacturer.ToString());

                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddSysParamsHardware(DeviceParamenterSetting.i_Lock_Cabinet_Manufacturer);
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddSysParamsHardware(DeviceParamenterSetting.i_Lock_Cabinet_Name);

            }

            /// 驗證通過
            string _v_lock_cabinet_enable_time = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_Lock_Cabinet_Enable_Time);
            decimal __d_lock_cabinet_enable_time = this.txbLockTime.InputValue;

            // The stored time text is compared with the box's Text, but InputValue is what gets
            // written. For example, stored "30" and text "30" write nothing, while stored null
            // against any text writes the decimal value.
            if (_v_lock_cabinet_enable_time != this.txbLockTime.Text)
            {
                _b_issuccess = DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_Lock_Cabinet_Enable_Time, __d_lock_cabinet_enable_time.ToString());
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddSysParamsHardware(DeviceParamenterSetting.i_Lock_Cabinet_Enable_Time);
            }

            // The per-type print flags, the clear-view flag, the batch flag and the reader port
            // are saved only when a cabinet type is selected.
            if (this.cmbLockCabinetManufacturer.SelectedValue != null)
            {
                int _cabinet_type = DataExtensions.ConvertObjectToInt(this.cmbLockCabinetManufacturer.SelectedValue);
                CabinetLockType _type = (CabinetLockType)_cabinet_type;

                /// 鞋柜唯一码使能
                if (_type == CabinetLockType.RF009ProLock || _type == CabinetLockType.RF008QRLock || _type == CabinetLockType.RF003QRLock)
                {
                    /// 手机摄像头读取的码
                    string _v_print_qr_setting = this.cbxEnableLockCabinetQR.IsChecked == true ? "1" : "0";

                    // For the three QR types, the QR flag is written and passed to
                    // AddSysParamsHardware. The shoe-password flag is left as stored.
                    DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.s_Lock_Print_QRData, _v_print_qr_setting.ToString());

                    ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddSysParamsHardware(DeviceParamenterSetting.s_Lock_Print_QRData);
                }
                else
                {
                    /// 是否显示 鞋码 选择框 
                    if (_type == CabinetLockType.RF003Lock || _type == CabinetLockType.RF008Lock || _type == CabinetLockType.RF008Lock_JY
                        || _type == CabinetLockType.RF008Lock_WINER || _type == CabinetLockType.RF009Lock || _type == CabinetLockType.T57YALock)
                    {
                        // Saved for the same six types that show wpLockShoePwd. Types in neither
                        // list write no print flag.
                        string _v_print_shoepwd_setting = this.cbxEnableLockCabinetShoePwd.IsChecked == true ? "1" : "0";
                        DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.s_Lock_Print_PwdData, _v_print_shoepwd_setting.ToString());
                    }
                }

                string _v_clear_lock_view_setting = this.cbxClearLockSetting.IsChecked == true ? "1" : "0";

                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_Close_Clear_Lock_View, _v_clear_lock_view_setting.ToString());


                string _v_isbatch_send = this.cbxEnableBatchLockCabinet.IsChecked == true ? "1" : "0";

                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_Lock_Batch_Send, _v_isbatch_send.ToString());


                // With no COM port chosen, an empty string is stored, which LoadSmartLock skips
                // when it restores the selection.
                string _port = "";
                if (this.TzxComboComPort.SelectedValue != null)
                {
                    _port = this.TzxComboComPort.SelectedValue.ToString();
                }
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.s_Lock_Reader_Port, _port);


            }


            // Returns true after every save that passes validation, so the window closes even when
            // a setting write reported failure.
            return true;
        }

        #endregion // 智能锁

        private void tabControlParameterSetting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        #endregion // 智能控制器

    }
}
