/*
 * Backs a WPF settings window whose tabs cover serial lamp control, remote intercom audio prompts,
 * voice-controlled electrical devices and four-line lamp control. On Loaded, each tab's loader
 * reads stored values through DeviceParamenterSetting into the controls and into m_ fields that
 * remember the loaded state. Save picks one save method from the selected tab's header; that
 * method writes only values that differ from those fields, and the window closes when it returns
 * true. Several Checked handlers undo their own check when a conflicting feature is on. Worker
 * threads, a Task and a DispatcherTimer update the UI through the Dispatcher; the timer probes
 * device connectivity and is stopped when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaviNex.Common;
using ElmeVia.Common;
using ElmeVia.Models.Model;
using ElmeVia.Modules.CloudServerHelper;
using ElmeVia.Modules.OutsideDevice;
using ElmeVia.Modules.OutsideDevice.SDK;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.WebManager;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Properties;
using VeltaVia.Views.BackgroundViews.CommonForm;
using VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.FourGConfiguration;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting.SoundElectricDevice;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting
{
    /// <summary>
    /// DeviceParameterSettingWindowSD.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceParameterSettingWindowSD : FenteTia.Template.WindowBase
    {
        #region 受控设备灯控设置参数
        /// <summary>
        /// The lamp fields hold each value as loaded or last saved. saveDengKongSetting compares
        /// the controls against them to decide what to write, push and report.
        /// </summary>
        public int m_i_enable_lamp_control = 0;
        public int m_i_host_lamp_control = 0;
        public int m_i_lamp_control_manufacturer = 0;
        public int m_i_lamp_com_port = 0;
        public int m_i_lamp_baud_rate = 0;
        public int m_i_lamp_data_bits = 0;
        public int m_i_lamp_stop_bits = 0;
        public int m_i_lamp_check_bits = 0;
        public int m_i_lamp_model = 0;
        #endregion

        #region 远程对讲设备
        /// <summary>
        /// 1 only when the stored enable flag was exactly "1"; LoadIPSoundConfig sets 0 for null or
        /// any other text.
        /// </summary>
        public int m_i_enable_ip_sound = 0;
        /// <summary>
        /// Starts at -1. If nothing is stored and the brand combobox also has no selection
        /// (SelectedIndex -1), the two match and saveIPsound writes nothing for the brand.
        /// </summary>
        public int m_i_ip_sound_device = -1;
        /// <summary>
        /// Matches the value saveIPsound falls back to when neither the second nor the third music
        /// option is checked, so an untouched form with nothing stored writes nothing.
        /// </summary>
        public string m_v_ip_sound_music_tips = "MUSIC1";
        public string m_v_ip_sound_sjds_content = "";
        public string m_v_ip_sound_yebz_content = "";
        /// <summary>
        /// Created lazily by TimerTestClose, which runs only when a device list loads with at least
        /// one entry. WindowBase_Closed stops it and drops the reference, so it may be null at any
        /// time.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer TestCloseTimer;
        #endregion

        #region 声控电器参数
        public int m_i_enable_voice_electric_sound = 0;
        public int m_i_enable_voice_control = 0;
        public int m_i_enable_electric_control = 0;
        /// <summary>
        /// Tip indexes read at load, used as the baseline for saving. They stay 0 when the
        /// voice-electric feature is off at load, because the stored indexes are read only in the
        /// enabled branch.
        /// </summary>
        private int TimingReminde = 0;
        private int AmountReminders = 0;
        private base_device_info _selectVoiceElectricDevice;
        private ObservableCollection<base_device_info> _voiceElectricDeviceList;
        /// <summary>
        /// The setter raises OnPropertyChanged so that bound controls follow it.
        /// LoadSoundElectricDeviceList sets it only while it is null, and every device button
        /// handler reads it as its target.
        /// </summary>
        public base_device_info SelectVoiceElectricDevice
        {
            get { return _selectVoiceElectricDevice; }
            set
            {
                _selectVoiceElectricDevice = value;
                OnPropertyChanged("SelectVoiceElectricDevice");
            }
        }
        /// <summary>
        /// Replaced as a whole on every reload, never edited in place. The connectivity probe finds
        /// its entries by pk for exactly this reason.
        /// </summary>
        public ObservableCollection<base_device_info> VoiceElectricDeviceList
        {
            get { return _voiceElectricDeviceList; }
            set
            {
                _voiceElectricDeviceList = value;
                OnPropertyChanged("VoiceElectricDeviceList");
            }
        }
        #endregion

        #region 四线制灯控
        /// <summary>
        /// Stored four-line control flag, 0 or 1. CheckFourLampControl uses it to decide whether to
        /// run the licence check, and save4LampSet uses it to detect a change.
        /// </summary>
        int fourGControl = 0;
        #endregion
        public DeviceParameterSettingWindowSD()
        {
            // InitializeComponent builds the XAML controls. Handlers that can fire during
            // construction, such as the manufacturer SelectionChanged, check for controls that do
            // not exist yet.
            InitializeComponent();
        }
        //保存按钮事件
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            // The tab header text, not the index, chooses the save routine. A header that matches
            // no case, or a selected item that is not a TabItem, runs no save, and the window
            // stays open.
            var trabSelect = tabControlParameterSetting.SelectedItem as TabItem;
            string tableItemHeader = "";
            if (trabSelect != null)
            {
                tableItemHeader = trabSelect.Header.ToString();
            }
            bool keepClose = false;
            switch (tableItemHeader)
            {
                case "灯控设置":
                    {
                        keepClose = saveDengKongSetting();
                        break;
                    }
                case "远程对讲设置":
                    {
                        keepClose = saveIPsound();
                        break;
                    }
                case "声音智能电器":
                    {
                        keepClose = saveSoundElectricSetting();
                        break;
                    }
                case "4线灯控设置":
                    {
                        keepClose = save4LampSet();
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            // The window closes only on true. Every save routine returns false when its validation
            // fails, so the user can correct the input without losing the form.
            if (keepClose) { this.Close(); };
        }
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // LoadSoftVersionConfig runs first so that the IP-sound parameters are refreshed and
            // the tab visibility is settled before the tab loaders fill their controls.
            LoadSoftVersionConfig();
            LoadDengkongConfig();
            LoadIPSoundConfig();
            LoadSoundElectricSetting();
            Load4Page();
        }
        //按软件版本调整页面
        private void LoadSoftVersionConfig()
        {
            // Reloads the IP-sound manager's parameters from the database before any tab is
            // adjusted.
            ElmeVia.Modules.ParameterSetting.IPSoundParamenterManager.UpdateIPSoundManagerParameterSettingFromDatabase();
            // Branches on the configured software version. One version preselects the tab at index
            // 1, one collapses both lamp tabs, and four show the IP-sound tab; any other version
            // keeps the XAML defaults.
            switch (VeltaVia.Modules.StaticVariables.PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.NPFF_TZXVIP:
                    {
                        tabControlParameterSetting.SelectedIndex = 1;
                        break;
                    }
                case GarviTro.VersionManager.SoftVersionType.FN_TZXVIP:
                    {
                        IPSoundTab.Visibility = Visibility.Visible;
                        break;
                    }
                case GarviTro.VersionManager.SoftVersionType.MPN4_TZXVIP:
                    {
                        //灯控 4G灯控屏蔽
                        TabItemDengKong.Visibility = System.Windows.Visibility.Collapsed;
                        TabItemFourDengKong.Visibility = System.Windows.Visibility.Collapsed;
                        break;
                    }
                case GarviTro.VersionManager.SoftVersionType.MPN4HASOUND_TZXVIP:
                    {
                        IPSoundTab.Visibility = Visibility.Visible;
                        break;
                    }
                case GarviTro.VersionManager.SoftVersionType.FNN_TZXVIP:
                    {
                        IPSoundTab.Visibility = Visibility.Visible;
                        break;
                    }
                case GarviTro.VersionManager.SoftVersionType.PN4V2_TZXVIP:
                    {
                        IPSoundTab.Visibility = Visibility.Visible;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
        private void WindowBase_Closed(object sender, EventArgs e)
        {
            // The null check is needed because the timer exists only if a non-empty device list
            // was loaded. Stopping it ends the 5-second probes that would otherwise keep touching
            // the closed window's grid.
            if (TestCloseTimer != null)
            {
                TestCloseTimer.Stop();
                TestCloseTimer = null;
                // Forces a garbage collection right after the timer reference is released.
                GC.Collect();
            }
        }
        //切换
        private void tabControlParameterSetting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Hides all three device-list buttons on every tab change. They are shown again only
            // for the tab at index 5, and only when the voice-electric box is checked.
            btnAddDevice.Visibility = Visibility.Collapsed;
            btnDelDevice.Visibility = Visibility.Collapsed;
            btnRefreshDevice.Visibility = Visibility.Collapsed;
            if (tabControlParameterSetting.SelectedIndex == 5)
            {
                if (TzxCheckBoxVoiceElectricMachine.IsChecked == true)
                {
                    btnAddDevice.Visibility = Visibility.Visible;
                    btnDelDevice.Visibility = Visibility.Visible;
                    btnRefreshDevice.Visibility = Visibility.Visible;
                }
            }
        }

        #region 灯控相关
        //关联语音电器关闭灯控
        private void TzxCheckBoxLampControl_Checked(object sender, RoutedEventArgs e)
        {
            // Enforces mutual exclusion: lamp control can't be switched on while the
            // voice-electric machine box is checked. The checkbox unchecks itself, which raises
            // the empty Unchecked handler below.
            if (TzxCheckBoxVoiceElectricMachine.IsChecked == true)
            {
                TzxCheckBoxLampControl.IsChecked = false;
                MessageBoxHelper.ShowPopWindow("关闭语音电器后，才能启用灯控功能!");
            }
        }
        private void TzxCheckBoxLampControl_Unchecked(object sender, RoutedEventArgs e)
        {
        }
        //加载灯控配置
        private void LoadDengkongConfig()
        {
            // The manufacturer list is built first, because the stored manufacturer value and name
            // are matched against its items further down.
            LoadDengkongProductList();

            // Fills the serial option comboboxes from the static arrays. The stored values read
            // below are indexes into these lists, so their order must match the order used when
            // the values were saved.
            foreach (var station in ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.m_strLampPortArray)
            {
                this.TzxComboBoxLampComPort.Items.Add(station);
            }
            foreach (var baudRate in ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.m_strLampBaudRateArray)
            {
                this.TzxComboBoxLampBaudRate.Items.Add(baudRate);
            }
            foreach (var baudRate in ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.m_strLampDataBitsArray)
            {
                this.TzxComboBoxLampDataBits.Items.Add(baudRate);
            }
            foreach (var baudRate in ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.m_strLampStopBitsArray)
            {
                this.TzxComboBoxLampStopBits.Items.Add(baudRate);
            }
            foreach (var baudRate in ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.m_strLampCheckBitsArray)
            {
                this.TzxComboBoxLampCheckBits.Items.Add(baudRate);
            }

            // A stored display name, if present, takes priority over the stored numeric
            // manufacturer value when the manufacturer is selected.
            string beikongdengkongmingcheng = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.s_lamp_control_name);

            string deviceManufacturer = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.i_lamp_control_manufacturer);
            // A null manufacturer entry skips selection entirely. The combobox then keeps whatever
            // LoadDengkongProductList chose, which is row 0 when the table has rows.
            if (deviceManufacturer != null)
            {
                m_i_lamp_control_manufacturer = deviceManufacturer.ConvertStringToInt();
                if (string.IsNullOrEmpty(beikongdengkongmingcheng))
                {
                    this.TzxComboBoxLampControlManufacturer.SelectedValue = m_i_lamp_control_manufacturer;
                }
                else
                {
                    this.TzxComboBoxLampControlManufacturer.Text = beikongdengkongmingcheng;
                }
                // Falls back to the first manufacturer when neither the stored name nor the stored
                // value matched an item.
                if (this.TzxComboBoxLampControlManufacturer.SelectedIndex < 0 && this.TzxComboBoxLampControlManufacturer.Items.Count > 0)
                {
                    this.TzxComboBoxLampControlManufacturer.SelectedIndex = 0;
                }
            }
            // Default model options until LoadDengkongOption rebuilds them for the selected
            // manufacturer. The stored model index is applied in between and carried over by
            // LoadDengkongOption.
            this.TzxComboBoxLampModel.Items.Clear();
            this.TzxComboBoxLampModel.Items.Add("1路");
            this.TzxComboBoxLampModel.Items.Add("4路");
            this.TzxComboBoxLampModel.SelectedIndex = 0;
            string lampModel = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.i_lamp_model);
            if (lampModel != null)
            {
                m_i_lamp_model = lampModel.ConvertStringToInt();
                this.TzxComboBoxLampModel.SelectedIndex = m_i_lamp_model;
            }
            string lampControl = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.i_enable_lamp_control);
            if (lampControl != null)
            {
                m_i_enable_lamp_control = lampControl.ConvertStringToInt();
                // Only the value 1 checks the box; any other stored number leaves it unchecked.
                this.TzxCheckBoxLampControl.IsChecked = (m_i_enable_lamp_control == 1 ? true : false);
            }
            string hostLampControl = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.i_host_lamp_control);
            if (hostLampControl != null)
            {
                m_i_host_lamp_control = hostLampControl.ConvertStringToInt();
                this.TzxCheckBoxHostLampControl.IsChecked = (m_i_host_lamp_control == 1 ? true : false);
            }
            string lampComPort = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.i_lamp_com_port);
            if (lampComPort != null)
            {
                m_i_lamp_com_port = lampComPort.ConvertStringToInt();
                // As with each serial setting below, the stored number is applied as
                // SelectedIndex, not matched against the option text.
                this.TzxComboBoxLampComPort.SelectedIndex = m_i_lamp_com_port;
            }
            string lampBaudRate = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.i_lamp_baud_rate);
            if (lampBaudRate != null)
            {
                m_i_lamp_baud_rate = lampBaudRate.ConvertStringToInt();
                this.TzxComboBoxLampBaudRate.SelectedIndex = m_i_lamp_baud_rate;
            }
            string lampDataBits = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.i_lamp_data_bits);
            if (lampDataBits != null)
            {
                m_i_lamp_data_bits = lampDataBits.ConvertStringToInt();
                this.TzxComboBoxLampDataBits.SelectedIndex = m_i_lamp_data_bits;
            }
            string lampStopBits = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.i_lamp_stop_bits);
            if (lampStopBits != null)
            {
                m_i_lamp_stop_bits = lampStopBits.ConvertStringToInt();
                this.TzxComboBoxLampStopBits.SelectedIndex = m_i_lamp_stop_bits;
            }
            string lampCheckBits = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.i_lamp_check_bits);
            if (lampCheckBits != null)
            {
                m_i_lamp_check_bits = lampCheckBits.ConvertStringToInt();
                this.TzxComboBoxLampCheckBits.SelectedIndex = m_i_lamp_check_bits;
            }
            // Rebuilds the model choices for the selected manufacturer and keeps the model index
            // applied above.
            LoadDengkongOption();
            // With no stored name, the handler is called by hand with null sender and args, which
            // it never reads. For the two manufacturer values it recognises, this overwrites the
            // baud, data, stop and check selections just restored with its fixed defaults.
            if (string.IsNullOrEmpty(beikongdengkongmingcheng))
                TzxComboBoxLampControlManufacturer_SelectionChanged(null, null);
        }

        /// <summary>
        /// The manufacturer's SelectedValue string chooses the model labels: "1" gives the one-way
        /// and four-way pair, the other recognised value gives the normal and precise pair, and any
        /// other value leaves the list empty after the Clear.
        /// </summary>
        private void LoadDengkongOption()
        {
            if (this.TzxComboBoxLampControlManufacturer.SelectedValue != null && this.TzxComboBoxLampControlManufacturer.SelectedItem != null)
            {
                // Saved before Clear because clearing drops the selection. The index is put back
                // so the same position stays selected across manufacturers.
                int selectIndex = this.TzxComboBoxLampModel.SelectedIndex;
                this.TzxComboBoxLampModel.Items.Clear();
                string lampControlName = this.TzxComboBoxLampControlManufacturer.SelectedValue.ToString();
                if (lampControlName == "1")
                {
                    this.TzxComboBoxLampModel.Items.Add("1路");
                    this.TzxComboBoxLampModel.Items.Add("4路");
                }
                else if (lampControlName == "搜度电子")
                {
                    this.TzxComboBoxLampModel.Items.Add("普通设备");
                    this.TzxComboBoxLampModel.Items.Add("精确设备");
                }
                this.TzxComboBoxLampModel.SelectedIndex = selectIndex;
            }
        }
        private void LoadDengkongProductList()
        {
            this.TzxComboBoxLampControlManufacturer.Items.Clear();

            // Prefers the manufacturer table from the cloud helper. Only when it is null or has no
            // rows is a list built from the local enum.
            DataTable table = ElmeVia.Modules.CloudServerHelper.CloudServerHelper.GetLighControlListDataTable();
            if (table == null || table.Rows.Count == 0)
            {
                // Fallback: every enum value except None is kept only if its integer appears in
                // the cloud's integer list. For example, a cloud list holding just one value
                // yields a single row.
                Array enumValue = Enum.GetValues(typeof(LightControlDeviceManufacturers));
                List<int> cloudData = ElmeVia.Modules.CloudServerHelper.CloudServerHelper.GetLighControlList();
                if (cloudData == null || cloudData.Count == 0)
                {
                    // With no cloud list at all, the method returns before any ItemsSource is set,
                    // so the combobox stays empty and later code that needs a manufacturer shows a
                    // prompt.
                    return;
                }
                foreach (var item in enumValue)
                {
                    int v = (int)item;
                    if (v == (int)LightControlDeviceManufacturers.None)
                    {
                        continue;
                    }
                    bool contains = cloudData.Contains(v);
                    if (contains == false)
                    {
                        continue;
                    }
                    string name = VeltaVia.Modules.Enums.EnumsHelper.NetEnumHelper.DescriptionAttr((Enum)item);
                    var newrow = table.NewRow();
                    // Rows are filled by column position: the description text goes in column 0
                    // and the integer in column 1. The binding paths below address the columns by
                    // name.
                    newrow[0] = name;
                    newrow[1] = (int)item;
                    table.Rows.Add(newrow);
                }

            }
            // SelectedValue comes from the v_enum_name column and the displayed text from
            // v_china_name. The comparisons with "1" elsewhere test the string form of this value.
            this.TzxComboBoxLampControlManufacturer.SelectedValuePath = "v_enum_name";
            this.TzxComboBoxLampControlManufacturer.DisplayMemberPath = "v_china_name";
            this.TzxComboBoxLampControlManufacturer.ItemsSource = table.AsDataView();

            // Selects the first row so that a manufacturer is always chosen when any rows exist.
            if (table != null && table.Rows.Count > 0)
            {
                this.TzxComboBoxLampControlManufacturer.SelectedIndex = 0;
            }
        }
        //保存
        private bool saveDengKongSetting()
        {
            // saveRes only decides whether the restart notice is shown. The method still returns
            // true on every path that gets past the brand check.
            bool saveRes = false;
            string sendText = "";
            // Site number looked up from this machine's MAC address. It goes with every
            // serial-parameter push below.
            string siteNo = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(GetSystemInfo.GetMacAddress());
            //灯控
            int enableLampControl = TzxCheckBoxLampControl.IsChecked == true ? 1 : 0;
            // A brand is required only when lamp control is being enabled. Disabling it saves
            // without a selection.
            if (enableLampControl == 1)
            {
                if (this.TzxComboBoxLampControlManufacturer.SelectedIndex < 0)
                {
                    MessageBoxHelper.ShowPopWindow("请选择灯控品牌!");
                    return false;
                }
            }
            // A change in the enable flag is stored locally, logged with the current user's name
            // and number, and pushed through AddSysParamsHardware.
            if (enableLampControl != this.m_i_enable_lamp_control)
            {
                this.m_i_enable_lamp_control = enableLampControl;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_lamp_control, enableLampControl.ToString());

                saveRes = true;
                if (enableLampControl == 1)
                {
                    sendText = string.Format("Windows管理 {0},{1}执行设置受控灯控设备开关为启用。", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.MainSiteOnly, sendText, 0);
                }
                else
                {
                    sendText = string.Format("Windows管理 {0},{1}执行设置受控灯控设备开关为关闭。", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no);
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.MainSiteOnly, sendText, 0);
                }
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddSysParamsHardware(DeviceParamenterSetting.i_enable_lamp_control);
            }
            int hostLampControl = TzxCheckBoxHostLampControl.IsChecked == true ? 1 : 0;
            // The host lamp flag is stored and pushed when it changes, but it does not set
            // saveRes, so on its own it shows no restart notice.
            if (hostLampControl != this.m_i_host_lamp_control)
            {
                this.m_i_host_lamp_control = hostLampControl;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_host_lamp_control, hostLampControl.ToString());
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddSysParamsHardware(DeviceParamenterSetting.i_host_lamp_control);
            }

            //灯控串口
            var name = this.TzxComboBoxLampControlManufacturer.Text.ToString();
            // The display name is written on every save, changed or not, so the next load selects
            // the manufacturer by this text.
            DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.s_lamp_control_name, name);

            // The manufacturer value is stored when it changes, but it is neither pushed nor
            // counted toward the restart notice.
            int lampControlManufacturer = this.TzxComboBoxLampControlManufacturer.SelectedValue.ConvertObjectToInt();
            if (lampControlManufacturer != this.m_i_lamp_control_manufacturer)
            {
                this.m_i_lamp_control_manufacturer = lampControlManufacturer;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_lamp_control_manufacturer, lampControlManufacturer.ToString());
            }

            // Model and the serial settings below are stored as combobox indexes, not as the
            // values shown. Each change updates the baseline field, sets the notice flag and is
            // pushed with the site number.
            int lampModel = this.TzxComboBoxLampModel.SelectedIndex;
            if (lampModel != this.m_i_lamp_model)
            {
                this.m_i_lamp_model = lampModel;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_lamp_model, lampModel.ToString());
                saveRes = true;
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddSysParamsHardwareSerial(DeviceParamenterSetting.i_lamp_model, siteNo);
            }
            int lampComPort = this.TzxComboBoxLampComPort.SelectedIndex;
            if (lampComPort != this.m_i_lamp_com_port)
            {
                this.m_i_lamp_com_port = lampComPort;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_lamp_com_port, lampComPort.ToString());
                saveRes = true;
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddSysParamsHardwareSerial(DeviceParamenterSetting.i_lamp_com_port, siteNo);
            }
            int lampBaudRate = this.TzxComboBoxLampBaudRate.SelectedIndex;
            if (lampBaudRate != this.m_i_lamp_baud_rate)
            {
                this.m_i_lamp_baud_rate = lampBaudRate;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_lamp_baud_rate, lampBaudRate.ToString());
                saveRes = true;
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddSysParamsHardwareSerial(DeviceParamenterSetting.i_lamp_baud_rate, siteNo);
            }
            int lampDataBits = this.TzxComboBoxLampDataBits.SelectedIndex;
            if (lampDataBits != this.m_i_lamp_data_bits)
            {
                this.m_i_lamp_data_bits = lampDataBits;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_lamp_data_bits, lampDataBits.ToString());
                saveRes = true;
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddSysParamsHardwareSerial(DeviceParamenterSetting.i_lamp_data_bits, siteNo);
            }
            int lampStopBits = this.TzxComboBoxLampStopBits.SelectedIndex;
            if (lampStopBits != this.m_i_lamp_stop_bits)
            {
                this.m_i_lamp_stop_bits = lampStopBits;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_lamp_stop_bits, lampStopBits.ToString());
                saveRes = true;
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddSysParamsHardwareSerial(DeviceParamenterSetting.i_lamp_stop_bits, siteNo);
            }
            int lampCheckBits = this.TzxComboBoxLampCheckBits.SelectedIndex;
            if (lampCheckBits != this.m_i_lamp_check_bits)
            {
                this.m_i_lamp_check_bits = lampCheckBits;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_lamp_check_bits, lampCheckBits.ToString());
                saveRes = true;
                ElmeVia.Modules.WebManager.WebServiceManager.Instance.AddSysParamsHardwareSerial(DeviceParamenterSetting.i_lamp_check_bits, siteNo);
            }

            if (saveRes)
            {
                // The notice tells the user the lamp settings take effect at the next software
                // start.
                MessageBoxHelper.ShowPopWindow("受控设备灯控设置已保存【软件下次启动后生效】");
            }
            // Forced to true, so a save that passes validation always closes the window, whether
            // or not anything changed.
            saveRes = true;
            return saveRes;
        }
        //灯控机测试
        private void btnLampOpen_Click(object sender, RoutedEventArgs e)
        {
            // The four test buttons map onto TestLampDevice(isOpen, isall): single open/close
            // needs a switch number, and all open/close ignores it.
            TestLampDevice(true, false);
        }
        //关闭
        private void btnLampClose_Click(object sender, RoutedEventArgs e)
        {
            TestLampDevice(false, false);
        }
        //测试全开
        private void BtnLampAllOpen_Click(object sender, RoutedEventArgs e)
        {
            TestLampDevice(true, true);
        }
        //全部关闭
        private void BtnLampAllClose_Click(object sender, RoutedEventArgs e)
        {
            TestLampDevice(false, true);
        }
        //测试灯控
        private void TestLampDevice(bool isOpen, bool isall)
        {
            // Checks run in order (brand, module number, switch number when not testing all, port,
            // stop bits), and the first failure shows its prompt and stops.
            if (this.TzxComboBoxLampControlManufacturer.SelectedIndex < 0)
            {
                MessageBoxHelper.ShowPopWindow("请选择灯控品牌!");
                return;
            }
            if (string.IsNullOrEmpty(TzxTextBoxExLampModuleNo.Text.Trim()))
            {
                MessageBoxHelper.ShowPopWindow("请输入模块号。");
                return;
            }
            if (isall == false && (string.IsNullOrEmpty(this.TzxTextBoxExLampSwithNo.Text.Trim())))
            {
                MessageBoxHelper.ShowPopWindow("请输入开关号。");
                return;
            }
            // The manufacturer SelectedValue is cast straight to LightControlDeviceManufacturers.
            var mfr = ((LightControlDeviceManufacturers)this.TzxComboBoxLampControlManufacturer.SelectedValue);
            if (this.TzxComboBoxLampComPort.SelectedValue == null)
            {
                MessageBoxHelper.ShowPopWindow("请选择串口!");
                return;
            }
            if (this.TzxComboBoxLampStopBits.SelectedValue == null)
            {
                MessageBoxHelper.ShowPopWindow("请选择停止位!");
                return;
            }
            // Port and stop bits are passed as the text of the selected items. Baud rate and data
            // bits go through ConvertObjectToInt.
            string com = this.TzxComboBoxLampComPort.SelectedValue.ToString();
            int baudRate = this.TzxComboBoxLampBaudRate.SelectedValue.ConvertObjectToInt();
            string stopBit = this.TzxComboBoxLampStopBits.SelectedValue.ToString();
            int dataBit = this.TzxComboBoxLampDataBits.SelectedValue.ConvertObjectToInt();
            string moduleNo = this.TzxTextBoxExLampModuleNo.Text.Trim();
            string switchNo = this.TzxTextBoxExLampSwithNo.Text.Trim();
            // The model combobox index is cast to LightControlDeviceModelEnum, so the order of the
            // model labels has to follow that enum's order.
            LightControlDeviceManager.TestLightControlDevice(mfr, com, baudRate, stopBit, dataBit, moduleNo, switchNo, isOpen, isall, (LightControlDeviceModelEnum)this.TzxComboBoxLampModel.SelectedIndex);
        }
        //灯控设备选择
        private void TzxComboBoxLampControlManufacturer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both SelectedValue and SelectedItem must be set; otherwise the all-on/all-off
            // buttons are hidden.
            if (this.TzxComboBoxLampControlManufacturer.SelectedValue != null && this.TzxComboBoxLampControlManufacturer.SelectedItem != null)
            {
                string lampControlName = this.TzxComboBoxLampControlManufacturer.SelectedValue.ToString();
                // Both recognised manufacturers get the same fixed serial defaults. They are
                // chosen by item text, so each text must exist in the matching option array or
                // that selection has no match.
                if (lampControlName == "1" || lampControlName == "搜度电子")
                {
                    this.TzxComboBoxLampBaudRate.SelectedItem = "8686";
                    this.TzxComboBoxLampDataBits.SelectedItem = "8";
                    this.TzxComboBoxLampStopBits.SelectedItem = "1";
                    this.TzxComboBoxLampCheckBits.SelectedItem = "无";
                }
                // All-on/all-off buttons are hidden for value "1" and shown for the other
                // recognised value. Other manufacturers keep whatever visibility the buttons
                // already had.
                if (lampControlName == "1")
                {
                    this.BtnLampAllClose.Visibility = Visibility.Hidden;
                    this.BtnLampAllOpen.Visibility = Visibility.Hidden;
                }
                else if (lampControlName == "搜度电子")
                {
                    this.BtnLampAllClose.Visibility = Visibility.Visible;
                    this.BtnLampAllOpen.Visibility = Visibility.Visible;
                }
                LoadDengkongOption();
            }
            else
            {
                // These null checks are needed because the handler can fire while
                // InitializeComponent is still creating the buttons.
                if (BtnLampAllOpen != null)
                    this.BtnLampAllOpen.Visibility = Visibility.Hidden;
                if (BtnLampAllClose != null)
                    this.BtnLampAllClose.Visibility = Visibility.Hidden;
            }

        }
        #endregion

        #region IP广播
        private void TzxCheckBoxIpSound_Unchecked(object sender, RoutedEventArgs e)
        {
            // Hiding the brand panel does not clear the chosen brand; saveIPsound still reads
            // cmbIPSoundFactory.
            this.wpIPSoundFactory.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void TzxCheckBoxIpSound_Checked(object sender, RoutedEventArgs e)
        {
            // Intercom can't be enabled while voice-controlled electric control is checked.
            // Unchecking here raises the Unchecked handler, which keeps the brand panel hidden.
            if (TzxCheckBoxVoiceControlElectric.IsChecked == true)
            {
                cbxEnableIPSound.IsChecked = false;
                MessageBoxHelper.ShowPopWindow("受控语音模式下，关闭远程对讲功能!");
            }
            else
                this.wpIPSoundFactory.Visibility = System.Windows.Visibility.Visible;
        }
        //保存IP
        private bool saveIPsound()
        {
            // A brand is required only when intercom is enabled. After that check, every path
            // returns true, so this tab's save always closes the window.
            int enableIPSound = this.cbxEnableIPSound.IsChecked == true ? 1 : 0;
            int ipSoundFactory = this.cmbIPSoundFactory.SelectedIndex;
            if (enableIPSound == 1)
            {
                if (ipSoundFactory < 0)
                {
                    MessageBoxHelper.ShowPopWindow("请选择远程对讲品牌!");
                    return false;
                }
            }
            // Each value is written only when it differs from the loaded baseline.
            if (m_i_enable_ip_sound != enableIPSound)
            {
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_ip_sound, enableIPSound.ToString());
            }

            if (m_i_ip_sound_device != ipSoundFactory)
            {
                m_i_ip_sound_device = ipSoundFactory;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_ip_sound_device, ipSoundFactory.ToString());
                // The brand's text is stored next to its index, so LoadIPSoundConfig can restore
                // the selection by name.
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.s_ip_sound_device_name, this.cmbIPSoundFactory.Text);
            }
            string v_ip_sound_music_tips = "MUSIC1";
            // The second option wins over the third, and the first is the default. For example, if
            // both the second and third are checked, "MUSIC2" is stored.
            if (TzxCheckBoxMusic2.IsChecked == true) { v_ip_sound_music_tips = "MUSIC2"; }
            else if (TzxCheckBoxMusic3.IsChecked == true) { v_ip_sound_music_tips = "MUSIC3"; }
            if (m_v_ip_sound_music_tips != v_ip_sound_music_tips)
            {
                m_v_ip_sound_music_tips = v_ip_sound_music_tips;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.v_ip_sound_music_tips, v_ip_sound_music_tips);
            }

            string v_ip_sound_sjds_content = TextBoxIpSjds.Text;
            if (v_ip_sound_sjds_content != m_v_ip_sound_sjds_content)
            {
                m_v_ip_sound_sjds_content = v_ip_sound_sjds_content;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.v_ip_sound_sjds_content, v_ip_sound_sjds_content);
            }
            string v_ip_sound_yebz_content = TextBoxIpYebz.Text;
            if (v_ip_sound_yebz_content != m_v_ip_sound_yebz_content)
            {
                m_v_ip_sound_yebz_content = v_ip_sound_yebz_content;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.v_ip_sound_yebz_content, v_ip_sound_yebz_content);
            }
            return true;
        }
        //加载IP配置
        private void LoadIPSoundConfig()
        {
            // Only the exact text "1" enables intercom; null or any other text counts as disabled
            // and collapses the brand panel.
            string enableIPSound = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_ip_sound);
            if (enableIPSound == "1")
            {
                m_i_enable_ip_sound = 1;
                this.cbxEnableIPSound.IsChecked = true;
                this.wpIPSoundFactory.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                m_i_enable_ip_sound = 0;
                this.cbxEnableIPSound.IsChecked = false;
                this.wpIPSoundFactory.Visibility = System.Windows.Visibility.Collapsed;
            }
            string ipSoundFactory = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_ip_sound_device);
            // As with the lamp manufacturer, a stored brand name takes priority over the stored
            // index.
            if (ipSoundFactory != null)
            {
                m_i_ip_sound_device = ipSoundFactory.ConvertStringToInt();
                string beikongdengkongmingcheng = ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.s_ip_sound_device_name);
                if (string.IsNullOrEmpty(beikongdengkongmingcheng))
                {
                    // The stored index text is assigned to SelectedValue as a string.
                    this.cmbIPSoundFactory.SelectedValue = ipSoundFactory;
                }
                else
                {
                    this.cmbIPSoundFactory.Text = beikongdengkongmingcheng;
                }
            }
            var ipSoundTips = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.v_ip_sound_music_tips);
            if (ipSoundTips != null)
            {
                m_v_ip_sound_music_tips = ipSoundTips;
                // The first option is checked before the switch, so a stored value other than the
                // three known ones still leaves the first option checked.
                TzxCheckBoxMusic1.IsChecked = true;
                switch (m_v_ip_sound_music_tips)
                {
                    case "MUSIC1":
                        TzxCheckBoxMusic1.IsChecked = true;
                        break;
                    case "MUSIC2":
                        TzxCheckBoxMusic2.IsChecked = true;
                        break;
                    case "MUSIC3":
                        TzxCheckBoxMusic3.IsChecked = true;
                        break;
                    default:
                        break;
                }
            }
            var ipSoundTipsSjds = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.v_ip_sound_sjds_content);
            if (ipSoundTipsSjds != null)
            {
                m_v_ip_sound_sjds_content = ipSoundTipsSjds;
                TextBoxIpSjds.Text = ipSoundTipsSjds;
            }
            var ipSoundTipsYebz = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.v_ip_sound_yebz_content);
            if (ipSoundTipsYebz != null)
            {
                m_v_ip_sound_yebz_content = ipSoundTipsYebz;
                TextBoxIpYebz.Text = ipSoundTipsYebz;
            }
        }
        //试听1
        private void ImageMusic1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The Tag "play" marks a preview in progress; clicking again while it is set does
            // nothing.
            if (ImageMusic1.Tag.ToString() == "play")
            {
                return;
            }
            var darray = VeltaVia.Properties.Resources.候车厅广播声音;
            string str = "emsmedia_52703";
            if (darray == null)
            {
                return;
            }
            // stopAllMp3 closes any open media and resets all three icons, so starting one preview
            // cancels the others.
            stopAllMp3();
            // No callback pointer is passed to the player.
            IntPtr pCallBack = IntPtr.Zero;

            Mp3Player mp3Player = new Mp3Player(darray, pCallBack, str);
            mp3Player.Open();

            // The reset runs on its own thread, so the fixed wait does not block the UI.
            System.Threading.Thread testThread = new System.Threading.Thread(Mp3PlayerTimer);
            testThread.Start();
            ImageMusic1.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Resources/Images/play.png", UriKind.Relative));
            ImageMusic1.Tag = "play";
        }
        //试听2
        private void ImageMusic2_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ImageMusic2.Tag.ToString() == "play")
            {
                return;
            }
            var darray = VeltaVia.Properties.Resources.TipSound1;
            string str = "emsmedia1553";
            if (darray == null)
            {
                return;
            }
            stopAllMp3();
            IntPtr pCallBack = IntPtr.Zero;

            Mp3Player mp3Player = new Mp3Player(darray, pCallBack, str);
            mp3Player.Open();

            System.Threading.Thread testThread = new System.Threading.Thread(Mp3Test2);
            testThread.Start();
            ImageMusic2.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Resources/Images/play.png", UriKind.Relative));
            ImageMusic2.Tag = "play";
        }
        //试听3
        private void ImageMusic3_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ImageMusic3.Tag.ToString() == "play")
            {
                return;
            }
            var darray = VeltaVia.Properties.Resources.叮咚门铃声;
            string str = "emsmedia53268";
            if (darray == null)
            {
                return;
            }
            stopAllMp3();
            IntPtr pCallBack = IntPtr.Zero;

            Mp3Player mp3Player = new Mp3Player(darray, pCallBack, str);
            mp3Player.Open();

            System.Threading.Thread testThread = new System.Threading.Thread(Mp3Test3);
            testThread.Start();
            ImageMusic3.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Resources/Images/play.png", UriKind.Relative));
            ImageMusic3.Tag = "play";
        }
        //试听1播放结束
        private void Mp3PlayerTimer()
        {
            // Fixed waits of 6200, 1700 and 4200 ms decide when each icon resets, independent of
            // when playback actually ends. If another preview starts first, stopAllMp3 resets the
            // icons at once, and this thread resets its icon again later.
            Thread.Sleep(6200);
            // Invoke marshals the icon change back to the UI thread, because the image controls
            // belong to it.
            this.Dispatcher.Invoke(new Action(() =>
            {
                ImageMusic1.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Resources/Images/play_default.png", UriKind.Relative));
                ImageMusic1.Tag = "";
            }));
        }
        //试听2播放结束
        private void Mp3Test2()
        {
            Thread.Sleep(1700);
            this.Dispatcher.Invoke(new Action(() =>
            {
                ImageMusic2.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Resources/Images/play_default.png", UriKind.Relative));
                ImageMusic2.Tag = "";
            }));
        }
        //试听3播放结束
        private void Mp3Test3()
        {
            Thread.Sleep(4200);
            this.Dispatcher.Invoke(new Action(() =>
            {
                ImageMusic3.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Resources/Images/play_default.png", UriKind.Relative));
                ImageMusic3.Tag = "";
            }));
        }
        private void stopAllMp3()
        {
            // Closes the current media through the static CloseMedia call before the icons are
            // reset.
            QuaviNex.Common.Mp3Player.CloseMedia();
            ImageMusic1.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Resources/Images/play_default.png", UriKind.Relative));
            ImageMusic1.Tag = "";
            ImageMusic2.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Resources/Images/play_default.png", UriKind.Relative));
            ImageMusic2.Tag = "";
            ImageMusic3.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Resources/Images/play_default.png", UriKind.Relative));
            ImageMusic3.Tag = "";
        }
        //试听余额不足 内容替换
        private void ImageIpYebz_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The two spoken previews block each other: while either icon is tagged "play",
            // neither starts.
            if (ImageIpSjds.Tag.ToString() == "play")
            {
                return;
            }
            if (ImageIpYebz.Tag.ToString() == "play")
            {
                return;
            }
            string text = TextBoxIpYebz.Text;
            if (string.IsNullOrEmpty(text))
            {
                MessageBoxHelper.ShowTipMsg("无语音提示可试听!");
                return;
            }
            // Placeholders are replaced with fixed sample values so the preview speaks a concrete
            // sentence: the yebz placeholder becomes "001" and the csbz placeholder becomes "1".
            if (text.Contains(DeviceParamenterSetting.v_ip_sound_yebz_replace_param))
            {
                text = text.Replace(DeviceParamenterSetting.v_ip_sound_yebz_replace_param, "001");
            }
            if (text.Contains(DeviceParamenterSetting.v_ip_sound_csbz_replace_param))
            {
                text = text.Replace(DeviceParamenterSetting.v_ip_sound_csbz_replace_param, "1");
            }

            Thread thread = new System.Threading.Thread(delegate ()
            {
                VeltaVia.Modules.Voice.SpeechManager.Speak(text);
                // The wait is estimated from text length with integer division. For example, 10
                // characters give (10 / 4 + 1) × 1000 = 3000 ms before the icon resets.
                Thread.Sleep((text.Length / 4 + 1) * 1000);
                this.Dispatcher.Invoke(new Action(() =>
                {
                    ImageIpYebz.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Resources/Images/play_default.png", UriKind.Relative));
                    ImageIpYebz.Tag = "";
                }));
            });
            thread.Start();
            ImageIpYebz.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Resources/Images/play.png", UriKind.Relative));
            ImageIpYebz.Tag = "play";
        }
        //试听时间到点 内容替换
        private void ImageIpSjds_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ImageIpSjds.Tag.ToString() == "play")
            {
                return;
            }
            if (ImageIpYebz.Tag.ToString() == "play")
            {
                return;
            }
            string text = TextBoxIpSjds.Text;
            if (string.IsNullOrEmpty(text))
            {
                MessageBoxHelper.ShowTipMsg("无语音提示可试听!");
                return;
            }
            if (text.Contains(DeviceParamenterSetting.v_ip_sound_sjds_replace_param))
            {
                // Here the sjds placeholder becomes "0752" and the csbz placeholder "1"; the rest
                // matches the other spoken preview.
                text = text.Replace(DeviceParamenterSetting.v_ip_sound_sjds_replace_param, "0752");
            }
            if (text.Contains(DeviceParamenterSetting.v_ip_sound_csbz_replace_param))
            {
                text = text.Replace(DeviceParamenterSetting.v_ip_sound_csbz_replace_param, "1");
            }
            Thread thread = new System.Threading.Thread(delegate ()
            {
                VeltaVia.Modules.Voice.SpeechManager.Speak(text);
                Thread.Sleep((text.Length / 4 + 1) * 1000);
                this.Dispatcher.Invoke(new Action(() =>
                {
                    ImageIpSjds.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Resources/Images/play_default.png", UriKind.Relative));
                    ImageIpSjds.Tag = "";
                }));
            });
            thread.Start();
            ImageIpSjds.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/Resources/Images/play.png", UriKind.Relative));
            ImageIpSjds.Tag = "play";
        }
        #endregion

        #region 声控语音提示设置
        private void LoadSoundElectricSetting()
        {
            // The tip comboboxes always default to index 0; stored indexes are applied only when
            // the feature is enabled.
            this.cbxTimeTip.Items.Add("超时提示语一");
            this.cbxTimeTip.Items.Add("超时提示语二");
            this.cbxTimeTip.Items.Add("超时提示语三");
            this.cbxTimeTip.Items.Add("超时提示语四");
            this.cbxTimeTip.SelectedIndex = 0;

            this.cbxMoneyTip.Items.Add("欠费提示语一");
            this.cbxMoneyTip.Items.Add("欠费提示语二");
            this.cbxMoneyTip.SelectedIndex = 0;

            // Switch numbers 1 through 32 (the loop stops before 33). The device buttons send the
            // selected number as text.
            for (int i = 1; i < 33; i++)
            {
                this.cbxSwitchNo.Items.Add(i);
            }
            string enableElectric = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_voice_electric_control);
            bool electricAu = CloudServerHelper.GetVoiceElectricAuthority();
            // The box is checked only when the stored flag is "1" and the cloud authority check
            // also passes.
            if (enableElectric == "1" && electricAu)
            {
                TzxCheckBoxVoiceElectricMachine.IsChecked = true;
            }
            else
            {
                TzxCheckBoxVoiceElectricMachine.IsChecked = false;
            }
            // The baseline is the stored value even when authority is denied. For example, stored
            // "1" with no authority leaves the box unchecked, and a later save writes "0" because
            // 0 differs from 1.
            m_i_enable_voice_electric_sound = enableElectric.ConvertObjectToInt();

            if (TzxCheckBoxVoiceElectricMachine.IsChecked == false)
            {
                // With the feature off, its panels are disabled and both sub-options are cleared.
                this.gridVoiceTip.IsEnabled = false;
                this.wpControl.IsEnabled = false;
                this.TzxCheckBoxControlVoice.IsChecked = false;
                this.TzxCheckBoxVoiceControlElectric.IsChecked = false;
                this.gropuDeviceList.IsEnabled = false;
            }
            else
            {
                this.gridVoiceTip.IsEnabled = true;
                this.wpControl.IsEnabled = true;
                this.gropuDeviceList.IsEnabled = true;
                //加载列表数据
                LoadSoundElectricDeviceList();
                btnAddDevice.Visibility = Visibility.Visible;
                btnDelDevice.Visibility = Visibility.Visible;
                btnRefreshDevice.Visibility = Visibility.Visible;
                string enableVoiceControl = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_voice_control);
                if (enableVoiceControl == "1")
                {
                    TzxCheckBoxControlVoice.IsChecked = true;
                }
                else
                {
                    TzxCheckBoxControlVoice.IsChecked = false;
                }
                m_i_enable_voice_control = enableVoiceControl.ConvertObjectToInt();

                string enableVoiceElectric = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_electric_control);
                if (enableVoiceElectric == "1")
                {
                    TzxCheckBoxVoiceControlElectric.IsChecked = true;
                }
                else
                {
                    TzxCheckBoxVoiceControlElectric.IsChecked = false;
                }
                m_i_enable_electric_control = enableVoiceElectric.ConvertObjectToInt();

                var indexTimeTip = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_over_time_tips_index);
                // A missing or invalid stored index becomes whatever ConvertObjectToInt yields,
                // and that number is applied straight to SelectedIndex.
                this.TimingReminde = indexTimeTip.ConvertObjectToInt();
                this.cbxTimeTip.SelectedIndex = this.TimingReminde;

                var indexMoneyTip = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_over_money_tips_index);
                this.AmountReminders = indexMoneyTip.ConvertObjectToInt();
                this.cbxMoneyTip.SelectedIndex = this.AmountReminders;
            }
        }
        //保存配置
        bool saveSoundElectricSetting()
        {
            // Each of the five steps reassigns isSave, so the returned value reflects only the
            // last step, the arrears-tip index. It is true when that index is unchanged, otherwise
            // whatever the setter returned.
            bool isSave = false;
            int enableElectric = this.TzxCheckBoxVoiceElectricMachine.IsChecked == true ? 1 : 0;
            if (m_i_enable_voice_electric_sound != enableElectric)
            {
                isSave = DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_voice_electric_control, enableElectric.ToString());
            }
            else
            {
                isSave = true;
            }
            int enableVoiceSound = this.TzxCheckBoxControlVoice.IsChecked == true ? 1 : 0;
            if (m_i_enable_voice_control != enableVoiceSound)
            {
                isSave = DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_voice_control, enableVoiceSound.ToString());
            }
            else
            {
                isSave = true;
            }
            int enableVoiceElectric = this.TzxCheckBoxVoiceControlElectric.IsChecked == true ? 1 : 0;
            if (m_i_enable_electric_control != enableVoiceElectric)
            {
                isSave = DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_electric_control, enableVoiceElectric.ToString());
            }
            else
            {
                isSave = true;
            }
            var indexTimeTip = this.cbxTimeTip.SelectedIndex;
            if (TimingReminde != indexTimeTip)//超时
            {
                isSave = DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_over_time_tips_index, indexTimeTip.ToString());
            }
            else
            {
                isSave = true;
            }
            var indexMoneyTip = this.cbxMoneyTip.SelectedIndex;
            if (AmountReminders != indexMoneyTip)//欠费
            {
                isSave = DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_over_money_tips_index, indexMoneyTip.ToString());
            }
            else
            {
                isSave = true;
            }
            return isSave;
        }

        #region 操作
        //修改
        private void tzxDataGridVoiceElectricEquipment_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking a row opens AddDevice modally with the selected device. The list is
            // reloaded after the dialog closes.
            base_device_info selectDeviceInfo = this.tzxDataGridVoiceElectricEquipment.SelectedItem as base_device_info;
            if (selectDeviceInfo == null)
            {
                return;
            }
            AddDevice addDevice = new AddDevice(selectDeviceInfo);
            addDevice.Owner = this;
            addDevice.ShowDialog();

            LoadSoundElectricDeviceList();
        }

        //加载设备列表
        private void LoadSoundElectricDeviceList()
        {
            List<base_device_info> list = new List<base_device_info>();
            // Loads the device list with argument 0.
            list = GarviTro.BLL.BaseDataManagement.BaseDeviceInfoManager.Instance.GetDeviceModelList(0);
            if (list != null && list.Count > 0)
                TestDeviceConnectionState();
            foreach (var device in list)
            {
                // Every row starts with state "否" until a probe result replaces it.
                device.v_state_remark = "否";
            }
            VoiceElectricDeviceList = new ObservableCollection<base_device_info>(list);
            // The selection is set only while none exists. Later reloads keep the earlier object,
            // which need not be part of the new collection.
            if (SelectVoiceElectricDevice == null)
            {
                if (list != null && list.Count > 0)
                {
                    SelectVoiceElectricDevice = VoiceElectricDeviceList.FirstOrDefault();
                    this.cbxSwitchNo.SelectedIndex = 0;

                    // The periodic probe starts the first time a non-empty list is loaded.
                    TimerTestClose();
                }
            }
        }

        //添加
        private void AddDeviceButton_Click(object sender, RoutedEventArgs e)
        {
            AddDevice addDevice = new AddDevice();
            addDevice.Owner = this;
            addDevice.ShowDialog();
            LoadSoundElectricDeviceList();
            // This probe runs after the reload, so it checks the newly loaded collection.
            TestDeviceConnectionState();
        }

        private void RefreshDeviceButton_Click(object sender, RoutedEventArgs e)
        {
            LoadSoundElectricDeviceList();
            TestDeviceConnectionState();
        }

        //删除
        private void DelDeviceButton_Click(object sender, RoutedEventArgs e)
        {
            base_device_info selectDeviceInfo = this.tzxDataGridVoiceElectricEquipment.SelectedItem as base_device_info;

            if (selectDeviceInfo == null)
            {
                MessageBoxHelper.ShowPopWindow("请选择声控电器!能");
                return;
            }
            // Deletion needs a confirmation dialog, removes the device by pk, then reloads the
            // grid.
            bool keep = MessageBoxHelper.ShowAskMsg("确认删除设备【" + selectDeviceInfo.v_no + "】吗!");
            if (!keep) return;
            GarviTro.BLL.BaseDataManagement.BaseDeviceInfoManager.Instance.DelDevice(selectDeviceInfo.pk);
            LoadSoundElectricDeviceList();
        }
        #endregion

        //独立灯控打开，关闭声控控制灯
        private void TzxCheckBoxControlVoice_Checked(object sender, RoutedEventArgs e)
        {
            string enableElectric = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_lamp_control);
            // The exclusion is decided by the lamp checkbox on screen, not by the stored value
            // read above.
            if (TzxCheckBoxLampControl.IsChecked == true)
            {
                this.TzxCheckBoxControlVoice.IsChecked = false;
                MessageBoxHelper.ShowPopWindow("关闭灯控后，才能启用语音动态!");
            }
        }
        //远程对讲打开 关闭受控语音
        private void TzxCheckBoxVoiceControlElectric_Checked(object sender, RoutedEventArgs e)
        {
            // Voice-controlled electric control and intercom exclude each other in both
            // directions; see TzxCheckBoxIpSound_Checked.
            if (this.cbxEnableIPSound.IsChecked == true)
            {
                this.TzxCheckBoxVoiceControlElectric.IsChecked = false;
                MessageBoxHelper.ShowPopWindow("关闭远程对讲后，才能启用语音动态!");
            }
        }

        private void TzxCheckBoxVoiceElectricMachine_Checked(object sender, RoutedEventArgs e)
        {
            // Authority is checked again each time the box is ticked. On refusal the box unchecks
            // itself, which runs the Unchecked handler and disables the panels.
            bool electricAu = CloudServerHelper.GetVoiceElectricAuthority();
            if (!electricAu)
            {
                TzxCheckBoxVoiceElectricMachine.IsChecked = false;
                MessageBoxHelper.ShowPopWindow("该市分行暂无此权限，请联系销售咨询!");
                return;
            }
            this.gridVoiceTip.IsEnabled = true;
            this.wpControl.IsEnabled = true;
            this.gropuDeviceList.IsEnabled = true;
            //加载列表数据
            LoadSoundElectricDeviceList();
            btnAddDevice.Visibility = Visibility.Visible;
            btnDelDevice.Visibility = Visibility.Visible;
            btnRefreshDevice.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Unchecking disables the panels, clears both sub-options and hides the device-list
        /// buttons, mirroring the disabled branch of LoadSoundElectricSetting.
        /// </summary>
        private void TzxCheckBoxVoiceElectricMachine_Unchecked(object sender, RoutedEventArgs e)
        {
            this.gridVoiceTip.IsEnabled = false;
            this.wpControl.IsEnabled = false;
            this.gropuDeviceList.IsEnabled = false;
            this.TzxCheckBoxControlVoice.IsChecked = false;
            this.TzxCheckBoxVoiceControlElectric.IsChecked = false;
            btnAddDevice.Visibility = Visibility.Collapsed;
            btnDelDevice.Visibility = Visibility.Collapsed;
            btnRefreshDevice.Visibility = Visibility.Collapsed;
        }

        private void btnVoiceElectricOpen_Click(object sender, RoutedEventArgs e)
        {
            if (SelectVoiceElectricDevice == null)
            {
                MessageBoxHelper.ShowPopWindow("请选择声控电器!");
                return;
            }
            // Single-switch commands send the device IP, its v_no and the selected switch number.
            // The all-switch handlers below send no switch number.
            string ip = SelectVoiceElectricDevice.v_ip_address;
            string voiceNo = SelectVoiceElectricDevice.v_no;
            string switchNo = cbxSwitchNo.SelectedItem.ToString();
            JxdLightControlDevice.ControlLightDevice(ip, voiceNo, switchNo, true);
        }
        private void btnVoiceElectricClose_Click(object sender, RoutedEventArgs e)
        {
            if (SelectVoiceElectricDevice == null)
            {
                MessageBoxHelper.ShowPopWindow("请选择声控电器!");
                return;
            }
            string ip = SelectVoiceElectricDevice.v_ip_address;
            string voiceNo = SelectVoiceElectricDevice.v_no;
            string switchNo = cbxSwitchNo.SelectedItem.ToString();
            JxdLightControlDevice.ControlLightDevice(ip, voiceNo, switchNo, false);
        }
        private void btnAllOpenDevice_Click(object sender, RoutedEventArgs e)
        {
            if (SelectVoiceElectricDevice == null)
            {
                MessageBoxHelper.ShowPopWindow("请选择声控电器!");
                return;
            }
            string ip = SelectVoiceElectricDevice.v_ip_address;
            string voiceNo = SelectVoiceElectricDevice.v_no;
            JxdLightControlDevice.ControlAllLightDevice(ip, voiceNo, true);
        }

        private void btnAllCloseDevice_Click(object sender, RoutedEventArgs e)
        {
            if (SelectVoiceElectricDevice == null)
            {
                MessageBoxHelper.ShowPopWindow("请选择声控电器!");
                return;
            }
            string ip = SelectVoiceElectricDevice.v_ip_address;
            string voiceNo = SelectVoiceElectricDevice.v_no;
            JxdLightControlDevice.ControlAllLightDevice(ip, voiceNo, false);
        }

        //播放提示声音
        private void btnTimeTryListen_Click(object sender, RoutedEventArgs e)
        {
            if (SelectVoiceElectricDevice == null)
            {
                MessageBoxHelper.ShowPopWindow("请选择声控电器!");
                return;
            }
            string ip = SelectVoiceElectricDevice.v_ip_address;
            string voiceNo = SelectVoiceElectricDevice.v_no;
            string switchNo = cbxSwitchNo.SelectedItem.ToString();
            // The voice code is "3" followed by two digits chosen by the tip index. For example,
            // index 2 gives "333"; any index without a case sends just "3".
            string voiceCode = "3";
            switch (this.cbxTimeTip.SelectedIndex)
            {
                case 0:
                    voiceCode += "31";
                    break;
                case 1:
                    voiceCode += "32";
                    break;
                case 2:
                    voiceCode += "33";
                    break;
                case 3:
                    voiceCode += "34";
                    break;
                default:
                    break;
            }
            JxdLightControlDevice.PlayLightDeviceVoiceNum(ip, voiceNo, switchNo, voiceCode);
        }
        //播放提示声音
        private void btnMoneyTryListen_Click(object sender, RoutedEventArgs e)
        {
            if (SelectVoiceElectricDevice == null)
            {
                MessageBoxHelper.ShowPopWindow("请选择声控电器!");
                return;
            }
            string ip = SelectVoiceElectricDevice.v_ip_address;
            string voiceNo = SelectVoiceElectricDevice.v_no;
            string switchNo = cbxSwitchNo.SelectedItem.ToString();
            // Same scheme as the time tips: index 0 gives "321" and index 1 gives "322".
            string voiceCode = "3";
            switch (this.cbxMoneyTip.SelectedIndex)
            {
                case 0:
                    voiceCode += "21";
                    break;
                case 1:
                    voiceCode += "22";
                    break;
                default:
                    break;
            }
            JxdLightControlDevice.PlayLightDeviceVoiceNum(ip, voiceNo, switchNo, voiceCode);
        }



        #endregion

        #region 定时关闭
        private void TimerTestClose()
        {
            // The timer is created and its Tick handler attached only once. IsEnabled keeps
            // repeated calls from restarting it, so there is one probe every 5000 ms.
            if (TestCloseTimer == null)
            {
                TestCloseTimer = new System.Windows.Threading.DispatcherTimer();
                TestCloseTimer.Interval = TimeSpan.FromMilliseconds(5000);
                TestCloseTimer.Tick += TestCloseTimer_Tick;
            }
            if (!TestCloseTimer.IsEnabled)
            {
                TestCloseTimer.Start();
            }
        }
        private void TestCloseTimer_Tick(object sender, EventArgs e)
        {
            TestDeviceConnectionState();
        }
        //检测互联设备状态
        private void TestDeviceConnectionState()
        {
            // Nothing to probe when the list is absent or empty.
            if (VoiceElectricDeviceList == null || VoiceElectricDeviceList.Count == 0)
            {
                return;
            }

            // The lock covers only the copy and the task launch. The background task works on the
            // snapshot, so a reload during probing does not change what it iterates.
            lock (VoiceElectricDeviceList)
            {
                var list = VoiceElectricDeviceList.ToList();
                Task.Factory.StartNew(() =>
                {
                    foreach (var item in list)
                    {
                        VerivyDeviceConnectionState(item);
                    }
                });

            }
        }
        private void VerivyDeviceConnectionState(base_device_info model)
        {
            try
            {
                string strOkValue = "";
                // An address that fails GetIPConnectionState is marked "是" without a socket
                // attempt.
                bool isConnect = WinodwsIPUtils.GetIPConnectionState(model.v_ip_address);
                if (isConnect)
                {
                    Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    // Asynchronous TCP connect to port 8000, waited on for at most 1000 ms. If it
                    // has not completed by then, the state is "是"; if it completed, "否".
                    var ar = sock.BeginConnect(model.v_ip_address, 8000, null, null);
                    ar.AsyncWaitHandle.WaitOne(1000, true);
                    if (!ar.IsCompleted)
                        strOkValue = "是";
                    else
                        strOkValue = "否";
                    sock.Close();
                    sock = null;
                    // Forces a collection right after the socket is closed.
                    GC.Collect();
                }
                else
                {
                    strOkValue = "是";
                }
                // Results are posted to the application dispatcher, because the grid and the
                // collection belong to the UI thread.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The item is found by pk in the current collection, since a reload may have
                    // replaced the collection after the snapshot was taken.
                    var findModel = VoiceElectricDeviceList.FirstOrDefault(a => a.pk == model.pk);
                    if (findModel != null)
                    {
                        findModel.v_state_remark = strOkValue;
                    }
                    model.v_state_remark = strOkValue;
                    // Items.Refresh is needed because changing v_state_remark is not reflected in
                    // the grid without it.
                    this.tzxDataGridVoiceElectricEquipment.Items.Refresh();
                }), null);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region 声控设备设置
        private void btnSettingDevice_Click(object sender, RoutedEventArgs e)
        {
            if (SelectVoiceElectricDevice == null)
            {
                MessageBoxHelper.ShowPopWindow("请选择设备!");
                return;
            }
            // Opens the device configuration dialog with the device's v_no and IP. Afterwards, a
            // different m_sDeviceIpAddress is copied to the selected device and persisted.
            DeviceConfigView view = new DeviceConfigView(SelectVoiceElectricDevice.v_no, SelectVoiceElectricDevice.v_ip_address);
            view.Owner = this;
            view.ShowDialog();
            if (view.m_sDeviceIpAddress != SelectVoiceElectricDevice.v_ip_address)
            {
                SelectVoiceElectricDevice.v_ip_address = view.m_sDeviceIpAddress;
                // The in-memory IP is already changed before the update call. The grid refreshes
                // only when UpdateDevice reports success.
                if (GarviTro.BLL.BaseDataManagement.BaseDeviceInfoManager.Instance.UpdateDevice(SelectVoiceElectricDevice))
                {
                    this.tzxDataGridVoiceElectricEquipment.Items.Refresh();
                }
            }
        }
        #endregion

        #region 4路设置
        //加载参数
        private void Load4Page()
        {
            // Reads the stored four-line flag through GetJccsValueByKey. Only the value 1 checks
            // the box.
            var parameterModel = GarviTro.BLL.BaseDataManagement.DeviceParamenterSettingManager.Instance.GetJccsValueByKey(ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.fourGControl);
            if (parameterModel != null)
            {
                fourGControl = parameterModel.ConvertStringToInt();
                this.TzxCheckBoxFourLampControl.IsChecked = (fourGControl == 1 ? true : false);
            }

            // Also applies the button state and licence check for the loaded value.
            CheckFourLampControl();
        }
        //关闭时，检测4路
        private void TzxCheckBoxFourLampControl_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckFourLampControl();
        }
        private void TzxCheckBoxFourLampControl_Checked(object sender, RoutedEventArgs e)
        {
            CheckFourLampControl();
        }
        private void CheckFourLampControl()
        {
            // The licence is checked only when the box is on but the stored flag is 0, so an
            // already enabled setting never triggers it. Unchecking here re-enters this method
            // through the Unchecked handler, which disables the query button.
            if (this.TzxCheckBoxFourLampControl.IsChecked == true && fourGControl == 0)
            {
                if (PublicVariables.CurrentLicenseData.SoftRegInfo == null)
                {
                    MessageBoxHelper.ShowPopWindow("软件未授权，请联系厂家授权后使用【3,0,1】");
                    this.TzxCheckBoxFourLampControl.IsChecked = false;
                    return;
                }
            }
            if (this.TzxCheckBoxFourLampControl.IsChecked == true)
            {
                tzxButtonEx4G.IsEnabled = true;
            }
            else
            {
                tzxButtonEx4G.IsEnabled = false;
            }
        }

        //查询受控设备列表
        private void TzxButtonEx4G_Click(object sender, RoutedEventArgs e)
        {
            // The query button is disabled, and a separate thread re-enables it after 3000 ms
            // whatever the result. Meanwhile the web query runs synchronously on the UI thread.
            tzxButtonEx4G.IsEnabled = false;
            Thread thread = new Thread(delegate () { ComLightControlDeviceList(); });
            thread.Start();

            string retMsg = "";
            if (!WebServiceManager.Instance.getHardwareFourDeviceList(ref retMsg))
            {
                // On failure the grid is cleared and the service message is shown.
                this.DataGridFourLampInfo.ItemsSource = null;
                MessageBoxHelper.ShowPopWindow(retMsg);
                return;
            }
            LoadFourLampDataGrid();
        }
        //查询按钮延时恢复
        private void ComLightControlDeviceList()
        {
            Thread.Sleep(3000);
            this.Dispatcher.Invoke(new Action(() =>
            {
                tzxButtonEx4G.IsEnabled = true;
            }));
        }
        //加载列表
        private void LoadFourLampDataGrid()
        {
            this.DataGridFourLampInfo.ItemsSource = GetFourLampDataGrid();
        }
        //加载列表数据
        private List<FourGLampModel> GetFourLampDataGrid()
        {
            List<FourGLampModel> list = new List<FourGLampModel>();

            // Rows with i_type 1 are not listed themselves. They serve only as room bindings for
            // rows of device type 3.
            var outList = GarviTro.BLL.BaseDataManagement.BaseDeviceInfoManager.Instance.getDksbLBList();
            if (outList == null || outList.Count == 0)
            {
                return list;
            }

            FourGLampModel model = null;
            foreach (var item in outList)
            {
                if (item.i_type == 1)
                {
                    continue;
                }
                model = new FourGLampModel();
                model.FourModel = item;
                model.Pzcs = "4路";
                model.RoomNo = item.v_czzl_no;
                // The action label reads "绑定" (bind) when no room number is set and "解绑" (unbind)
                // otherwise.
                if (string.IsNullOrEmpty(model.RoomNo))
                {
                    model.GlTable = "绑定";
                }
                else
                {
                    model.GlTable = "解绑";
                }
                if (item.i_device_type == 3)
                {
                    model.DeviceType = "网线上控";

                    // A type-3 device collects its room numbers from binding rows with the same
                    // v_device_id and v_vendor_no. For example, two such rows with rooms "A" and
                    // "B" show "A,B". Its label is always "绑定".
                    var bindList = outList.Where(a => a.v_device_id == item.v_device_id && a.v_vendor_no == item.v_vendor_no && a.i_type == 1).ToList();
                    if (bindList == null || bindList.Count == 0)
                    {
                        model.RoomNo = "";
                    }
                    else
                    {
                        model.RoomNo = string.Join(",", bindList.Select(a => a.v_czzl_no).ToList());
                    }
                    model.GlTable = "绑定";
                }
                else if (item.i_device_type == 2)
                {
                    model.DeviceType = "音电转换";
                }
                else if (item.i_device_type == 1)
                {
                    model.DeviceType = "门禁控制境";
                }
                // A status of 1 is shown as "否" and every other status as "是".
                if (item.i_device_status == 1)
                {
                    model.VStatus = "否";
                }
                else
                {
                    model.VStatus = "是";
                }
                list.Add(model);
            }
            return list;
        }

        //查看参数
        private void hyperlinkSeeLampParameter_Click(object sender, RoutedEventArgs e)
        {
            var selectModel = this.DataGridFourLampInfo.SelectedItem as FourGLampModel;
            if (selectModel == null)
            {
                return;
            }
            var fourmodel = selectModel.FourModel;
            if (fourmodel == null)
            {
                return;
            }
            string retMsg = "";
            List<DeviceGetSettingParam> paramList = null;
            // Fetches the device's current settings first; on failure the message is shown and no
            // window opens.
            if (!WebServiceManager.Instance.getHardwareFourDeviceGetSetting(fourmodel, ref paramList, ref retMsg))
            {
                MessageBoxHelper.ShowPopWindow(retMsg);
                return;
            }
            // The settings window is chosen by device type. Types other than 1, 2 and 3 open
            // nothing.
            if (fourmodel.i_device_type == 1)
            {
                var window = new FourAccessControlSetting();
                window.m_dksbModel = fourmodel;
                window.paramList = paramList;
                window.Owner = this;
                window.ShowDialog();
            }
            else if (fourmodel.i_device_type == 2)
            {
                var window = new FourAcoustoElectricitySetting();
                window.m_dksbModel = fourmodel;
                window.paramList = paramList;
                window.Owner = this;
                window.ShowDialog();
            }
            else if (fourmodel.i_device_type == 3)
            {
                var window = new FourNetworkWiredSetting();
                window.m_dksbModel = fourmodel;
                window.paramList = paramList;
                window.Owner = this;
                window.ShowDialog();
            }
        }
        //查看线路
        private void hyperlinkSeeLampLine_Click(object sender, RoutedEventArgs e)
        {
            var selectModel = this.DataGridFourLampInfo.SelectedItem as FourGLampModel;
            if (selectModel == null)
            {
                return;
            }
            var fourmodel = selectModel.FourModel;
            if (fourmodel == null)
            {
                return;
            }
            // Type-3 devices open the line form. Other types either unbind an existing room after
            // confirmation or open the table picker to bind one.
            if (fourmodel.i_device_type == 3)
            {
                FourGHardwareLineForm window = new FourGHardwareLineForm();
                window.m_dksbModel = fourmodel;
                window.Owner = this;
                window.ShowDialog();
            }
            else
            {
                if (!string.IsNullOrEmpty(fourmodel.v_czzl_no))
                {
                    var okkkk = MessageBoxHelper.ShowAskMsg("此设备处置阻拦已绑定确定解绑吗!");
                    if (!okkkk)
                    {
                        return;
                    }
                    string paramtext = string.Format("解除灯控ID【{0}】设备名称【{1}】处置阻拦编号【{2}】的绑定关系", fourmodel.v_device_id, fourmodel.v_device_name, fourmodel.v_czzl_no);
                    string retMsg = "";
                    // The unbind goes through the web service, and the log entry is written only
                    // after it succeeds.
                    if (!WebServiceManager.Instance.deleteHardwareFourRoom(fourmodel, ref retMsg))
                    {
                        MessageBoxHelper.ShowPopWindow(retMsg);
                        return;
                    }
                    VeltaVia.Modules.LogManager.SystemLogger.InsertLoggerToSystem(Constants.MainSiteOnly, paramtext, 0);
                }
                else
                {
                    SelectTableInfoWindow window = new SelectTableInfoWindow();
                    window.m_dksbModel = fourmodel;
                    window.Owner = this;
                    window.ShowDialog();
                }
            }
            // The grid is reloaded after each path that reaches here. Cancelling or a failed
            // unbind returns earlier and skips the reload.
            LoadFourLampDataGrid();

        }
        //保存
        private bool save4LampSet()
        {
            bool keep = true;

            // The setting is sent only when the checkbox differs from the stored flag. An
            // unchanged value returns true and closes the window.
            int lampControl = TzxCheckBoxFourLampControl.IsChecked == true ? 1 : 0;
            if (lampControl != this.fourGControl)
            {
                List<DeviceGetSettingParam> paramList = new List<DeviceGetSettingParam>();
                var item = new DeviceGetSettingParam();
                // The change is sent to the web service as a single key/value pair under key
                // "6006".
                item.paramKey = "6006";
                item.paramValue = lampControl.ToString();
                paramList.Add(item);
                string retMsg = "";
                keep = WebServiceManager.Instance.UpdateHardwareFourSaveSetting(null, paramList, ref retMsg);
                // On failure the message is shown and false keeps the window open. fourGControl
                // stays unchanged, so a later save retries.
                if (keep == false)
                {
                    MessageBoxHelper.ShowPopWindow(retMsg);
                    return keep;
                }
                // Only after the remote update succeeds are the baseline and the local stored
                // value updated.
                this.fourGControl = lampControl;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.fourGControl, lampControl.ToString());
            }
            return keep;
        }
        #endregion
    }
}
