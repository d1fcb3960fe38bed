/*
 * Edits stored hardware parameters for three device groups, each on its own tab: a passage gate
 * with its controllers and doors, a vending machine, and face devices. When the window loads, each
 * tab fills its model combo box, then reads stored values through DeviceParamenterSetting into
 * both the m_ fields and the controls. From then on the m_ fields hold the last stored values, and
 * the save methods compare against them so that only changed keys are written, logged and queued
 * for online sync through WebServiceManager. The save button picks one save method from the
 * selected tab's header text and closes the window only when that method returns true. The
 * controller, door and face device grids are read from AccessGateManager and FaceDeviceManager,
 * and each grid is read again after any add, edit or delete dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using QuaviNex.Core;
using GarviTro;
using GarviTro.BLL.BaseDataManagement;
using GarviTro.Common;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using ElmeVia.Modules.CloudServerHelper;
using ElmeVia.Modules.FaceDeviceManager;
using ElmeVia.Modules.ParameterSetting;
using ElmeVia.Modules.WebManager;

namespace VeltaVia.Views.BackgroundViews.SystemManagement.ParameterSetting
{
    /// <summary>
    /// DeviceParameterSettingWindowOther.xaml 的交互逻辑
    /// 硬件参数设置-通道闸、售货机及人脸设备
    /// </summary>
    public partial class DeviceParameterSettingWindowOther : WindowBase
    {
        /// <summary>
        /// Setting this property raises OnPropertyChanged, so bindings to the controller grid only
        /// see a new list when a new instance is assigned. Every add, edit and delete path
        /// reassigns it from AccessGateManager rather than changing the list in place.
        /// </summary>
        public List<base_mdz_info> MdzInfoList
        {
            get
            {
                return _MdzInfoList;
            }
            set
            {
                _MdzInfoList = value;
                this.OnPropertyChanged(nameof(MdzInfoList));
            }
        }

        /// <summary>
        /// Holds the door rows for the controller selected in the grid.
        /// zenrarenDataGridEquipment_SelectionChanged rebuilds it as a new list, and the property
        /// raises OnPropertyChanged on each assignment. The backing field starts as an empty list,
        /// so a binding never reads null before any controller is selected.
        /// </summary>
        public List<MdzDeviceInfoModel> MdzDeviceInfoList
        {
            get
            {
                return _MdzDeviceInfoList;
            }
            set
            {
                _MdzDeviceInfoList = value;
                this.OnPropertyChanged(nameof(MdzDeviceInfoList));
            }
        }

        /// <summary>
        /// 是否启用通道闸
        /// </summary>
        public int m_i_enable_passage_gate;
        /// <summary>
        /// 闸机类型
        /// </summary>
        public int m_i_passage_gate_manufacturer;
        /// <summary>
        /// 地址
        /// </summary>
        public string m_v_equipment_address;
        /// <summary>
        /// 端口
        /// </summary>
        public string m_v_equipment_port;
        /// <summary>
        /// 是否启用扫码通道闸
        /// </summary>
        public int m_i_enable_qrcode_passage_gate;
        /// <summary>
        /// 是否启用售货机
        /// </summary>
        public int m_i_enable_vending_machine;
        /// <summary>
        /// 售货机类型
        /// </summary>
        public int m_i_vending_machine_manufacturer;


        /// <summary>
        /// 控制器列表
        /// </summary>
        private List<base_mdz_info> _MdzInfoList;
        /// <summary>
        /// 控制器设备列表
        /// </summary>
        private List<MdzDeviceInfoModel> _MdzDeviceInfoList = new List<MdzDeviceInfoModel>();
        /// <summary>
        /// 是否启用人脸设备
        /// </summary>
        private int m_i_enable_face_device;
        /// <summary>
        /// 人脸设备类型
        /// </summary>
        private int m_i_vending_face_device;


        /// <summary>
        /// These defaults stand until the Loaded handler reads the stored keys, and any key that is
        /// missing keeps its default. An enable value of 0 means disabled. The face device type
        /// starts at -1, so if no type is stored, the first face save sees a difference from any
        /// selected type and writes it.
        /// </summary>
        public DeviceParameterSettingWindowOther()
        {
            #region | 通道闸参数 |
            this.m_i_enable_passage_gate = 0;
            this.m_i_passage_gate_manufacturer = 0;
            this.m_v_equipment_address = "";
            this.m_v_equipment_port = "";
            this.m_i_enable_qrcode_passage_gate = 0;
            #endregion

            #region | 售货机参数 |
            this.m_i_enable_vending_machine = 0;
            this.m_i_vending_machine_manufacturer = 0;
            #endregion

            m_i_enable_face_device = 0;
            m_i_vending_face_device = -1;

            InitializeComponent();
        }

        /// <summary>
        /// The handler finds the save method from the header text of the selected tab, so the three
        /// case strings must match the XAML tab headers exactly. If no tab matches, or nothing is
        /// selected, result stays false and the window stays open.
        /// </summary>
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            // The "as" cast gives null when the selected item is not a TabItem. In that case
            // itemHeader stays empty and no save runs.
            TabItem selectedItem = tabControlParameterSetting.SelectedItem as TabItem;
            //获取TabItem的标题
            string itemHeader = "";
            if (selectedItem != null)
            {
                itemHeader = selectedItem.Header.ToString();
            }

            bool result = false;
            switch (itemHeader)
            {
                case "声波通道闸":
                    result = SaveChangesGate();
                    break;
                case "微等设备":
                    result = SaveChangesVendingMachine();
                    break;
                case "人脸设备":
                    result = SaveChangesFaceDevice();
                    break;
            }
            // Each save method returns false only when its model combo box has no selection, after
            // showing a prompt. Any other path returns true, even when nothing changed, so the
            // window then closes.
            if (result)
            {
                this.Close();
            }
        }

        /// <summary>
        /// 窗口加载完毕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // InitSoftVersionSetting may switch the selected tab before any stored value is read.
            // Each of the three loaders after it fills its model list before applying stored
            // values, because a stored type or name can only select an item that is already in the
            // list.
            this.InitSoftVersionSetting();
            this.GetParamAccessGateAsync();
            this.GetParamVendingMachineAsync();
            this.GetParamFaceDeviceAsync();
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Closed(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 根据软件版本初始化参数及选项卡
        /// </summary>
        private void InitSoftVersionSetting()
        {
            // Both calls run for every software version, before the switch. The
            // ClockTelegraphVersion case below calls ClockTelegraphSettingToDatabase a second
            // time.
            ClockTelegraphSetting.ClockTelegraphSettingToDatabase();
            IPSoundParamenterManager.UpdateIPSoundManagerParameterSettingFromDatabase();

            // Tab index 1 is the vending tab and index 2 is the face tab. These indexes must
            // follow the XAML tab order, which addEquipment_Click, delEquipment_Click and the tab
            // selection handler also rely on. Any other version keeps the tab selected in XAML.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case GarviTro.VersionManager.SoftVersionType.VendingMachineVersion:
                    tabControlParameterSetting.SelectedIndex = 1;
                    break;
                case GarviTro.VersionManager.SoftVersionType.ClockTelegraphVersion:
                    ClockTelegraphSetting.ClockTelegraphSettingToDatabase();
                    break;
                case GarviTro.VersionManager.SoftVersionType.FaceDeviceVersion:
                    tabControlParameterSetting.SelectedIndex = 2;
                    break;
            }
        }

        /// <summary>
        /// 启用通道闸
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxEnablePassageGate_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the gate panel, the controller and door grids, and the shared add and delete
            // buttons. It also enables the QR code gate box, which can only be ticked while the
            // gate is enabled.
            wpPassageGate.Visibility = System.Windows.Visibility.Visible;
            wpEquipment.Visibility = System.Windows.Visibility.Visible;
            zenrarenDataGridEquipment.Visibility = System.Windows.Visibility.Visible;
            zenrarenDataGridEquipmentSet.Visibility = System.Windows.Visibility.Visible;
            addEquipment.Visibility = System.Windows.Visibility.Visible;
            delEquipment.Visibility = System.Windows.Visibility.Visible;
            addDoorNo.Visibility = System.Windows.Visibility.Visible;
            delDoorNo.Visibility = System.Windows.Visibility.Visible;
            cbxQRcodePassageGate.IsEnabled = true;
        }

        /// <summary>
        /// 取消启用通道闸
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxEnablePassageGate_Unchecked(object sender, RoutedEventArgs e)
        {
            wpPassageGate.Visibility = System.Windows.Visibility.Collapsed;
            wpEquipment.Visibility = System.Windows.Visibility.Collapsed;
            zenrarenDataGridEquipment.Visibility = System.Windows.Visibility.Collapsed;
            zenrarenDataGridEquipmentSet.Visibility = System.Windows.Visibility.Collapsed;
            addEquipment.Visibility = System.Windows.Visibility.Collapsed;
            delEquipment.Visibility = System.Windows.Visibility.Collapsed;
            addDoorNo.Visibility = System.Windows.Visibility.Collapsed;
            delDoorNo.Visibility = System.Windows.Visibility.Collapsed;
            // Unchecking also clears the QR code box. For example, with gate 1 and QR 1 stored,
            // unticking the gate and saving changes both keys to 0, which writes two log entries
            // and two sync calls, and skips the gate initialisation because QR is now 0.
            cbxQRcodePassageGate.IsEnabled = false;
            cbxQRcodePassageGate.IsChecked = false;
        }


        /// <summary>
        /// 加载通道闸型号列表
        /// </summary>
        private void LoadAccessGateModelList()
        {
            // The model list comes from a cloud table with the columns v_name and enm_type, which
            // the binding below names. When that table comes back with no rows, rows are built
            // from the passageGate enum members whose int value appears in the cloud id list. Each
            // row is filled by column position, so the name must come first and the type second.
            DataTable dt = CloudServerHelper.GetAccessGateListDataTable();
            if (dt == null || dt.Rows.Count == 0)
            {
                List<int> mList = CloudServerHelper.GetAccessGateList();
                if (mList == null || mList.Count == 0)
                {
                    // With no ids the method returns before ItemsSource is set. The combo box then
                    // has no items and SelectedIndex stays -1, so SaveChangesGate refuses to save
                    // and shows its model prompt.
                    return;
                }

                // Enum.GetValues returns the members in order of their underlying values, and only
                // ids in mList get a row. For example, with members 1, 2, 3 and 5 and an mList of
                // {5, 2}, the rows are 2 and then 5.
                Array ems = Enum.GetValues(typeof(Modules.SmartCabinetLock.passageGate));
                foreach (var eml in ems)
                {
                    int id = (int)eml;
                    if (!mList.Contains(id))
                    {
                        continue;
                    }

                    // The enum member's description becomes the displayed name and its int value
                    // becomes the type, so SelectedValue later gives back that int.
                    string desc = VeltaVia.Modules.Enums.EnumsHelper.NetEnumHelper.DescriptionAttr((Enum)eml);
                    var row = dt.NewRow();
                    row[0] = desc;
                    row[1] = (int)eml;
                    dt.Rows.Add(row);
                }
            }

            // SelectedValue reads the enm_type column and the displayed text reads v_name. The
            // save compares SelectedValue with the stored type after converting it to a string and
            // then to an int.
            cmbPassageGateManufacturer.SelectedValuePath = "enm_type";
            cmbPassageGateManufacturer.DisplayMemberPath = "v_name";
            cmbPassageGateManufacturer.ItemsSource = dt.AsDataView();
            if (dt != null && dt.Rows.Count > 0)
            {
                // The first row is pre-selected so that a model is chosen whenever the list has
                // items. The stored type or name, applied afterwards in GetParamAccessGateAsync,
                // replaces this choice.
                cmbPassageGateManufacturer.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 获取通道闸参数-并加载通道闸型号列表
        /// </summary>
        private void GetParamAccessGateAsync()
        {
            #region 加载型号列表
            // Runs synchronously on the UI thread despite its name. The model list must be loaded
            // first, because the stored type or name below selects from it.
            LoadAccessGateModelList();
            #endregion

            #region | 配置文件参数 |  
            //读取参数
            string param = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_passage_gate);
            // A null result means the key is absent: the field keeps 0 and the checkbox keeps its
            // XAML state. Any stored value other than "1", such as "0" or "", counts as disabled.
            if (param != null)
            {
                if (param == "1")
                {
                    this.m_i_enable_passage_gate = 1;
                    (this.cbxEnablePassageGate).IsChecked = true;
                    this.wpPassageGate.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.m_i_enable_passage_gate = 0;
                    (this.cbxEnablePassageGate).IsChecked = false;
                    this.wpPassageGate.Visibility = System.Windows.Visibility.Collapsed;
                }
            }

            //读取参数
            string i_enable_qrcode_passage_gate = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_qrcode_passage_gate);
            // Same rule as the gate flag: only "1" enables the QR code gate, and null leaves both
            // the field and the checkbox untouched.
            if (i_enable_qrcode_passage_gate != null)
            {
                if (i_enable_qrcode_passage_gate == "1")
                {
                    this.m_i_enable_qrcode_passage_gate = 1;
                    this.cbxQRcodePassageGate.IsChecked = true;
                }
                else
                {
                    this.m_i_enable_qrcode_passage_gate = 0;
                    this.cbxQRcodePassageGate.IsChecked = false;
                }
            }



            //读取参数
            string i_passage_gate_manufacturer = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_passage_gate_manufacturer);
            // The cached type always comes from the stored type key. When a name is also stored,
            // setting Text selects the item by its displayed name, and the stored type only
            // decides the selection when no name is stored. If the name picks a row with a
            // different type, the next save sees a difference and writes the new type.
            if (i_passage_gate_manufacturer != null)
            {
                this.m_i_passage_gate_manufacturer = i_passage_gate_manufacturer.ConvertStringToInt();
                string s_passage_gate_name = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.s_passage_gate_name);
                if (string.IsNullOrEmpty(s_passage_gate_name))
                {
                    cmbPassageGateManufacturer.SelectedValue = this.m_i_passage_gate_manufacturer;
                }
                else
                {
                    cmbPassageGateManufacturer.Text = s_passage_gate_name;
                }

            }

            //读取设备IP地址
            string v_equipment_address = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.v_equipment_address);
            // The cached address is what SaveChangesGate compares the text box against. If the key
            // is absent, the cache stays "" from the constructor.
            if (v_equipment_address != null)
            {
                this.m_v_equipment_address = v_equipment_address;
                (this.ZenrarenDecmalTextEquipmentAddress).Text = v_equipment_address;
            }

            //读取设备端口
            string v_equipment_port = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.v_equipment_port);
            // The port is kept as text and compared as a string on save. No number parsing or
            // range check happens in this window.
            if (v_equipment_port != null)
            {
                this.m_v_equipment_port = v_equipment_port;
                (this.ZenrarenDecmalTextBoxExEquipmentPort).Text = v_equipment_port;
            }
            #endregion

            // The controller list comes from the local database. The first controller is selected
            // so the door grid on the right fills through
            // zenrarenDataGridEquipment_SelectionChanged.
            MdzInfoList = AccessGateManager.Instance.GetMdzInfoSetModelList();
            // A null or empty list leaves the grid with no selection and MdzDeviceInfoList
            // unchanged.
            if (MdzInfoList != null && MdzInfoList.Count > 0)
            {
                zenrarenDataGridEquipment.SelectedItem = MdzInfoList.FirstOrDefault();
            }
        }

        /// <summary>
        /// 保存通道闸更改信息
        /// </summary>
        private bool SaveChangesGate()
        {
            // The method returns false only from the model check just below, and every later path
            // returns true.
            bool isChange = false;
            string logContent = "";

            // A missing model stops the save before anything is written, including the enable
            // flags.
            if (cmbPassageGateManufacturer.SelectedIndex < 0)
            {
                MessageBoxHelper.Show("请选择型号", "温馨提示");
                return isChange;
            }

            #region 保存关闸启用有效与型号与 普通闸有效性 
            //是否启用通道闸
            int i_enable_passage_gate = this.cbxEnablePassageGate.IsChecked.GetValueOrDefault() ? 1 : 0;
            // The cached field is updated before the write, so a second save with the same
            // checkbox state writes nothing. Each change persists the key, logs the current user's
            // name and number, and then queues the key for online sync.
            if (i_enable_passage_gate != this.m_i_enable_passage_gate)
            {
                this.m_i_enable_passage_gate = i_enable_passage_gate;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_passage_gate, i_enable_passage_gate.ToString());

                isChange = true;
                //添加日志到数据库
                if (i_enable_passage_gate == 1)
                {
                    logContent = string.Format("操作人员[{0}:{1}]启用已启用", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem("通道闸设置", logContent);
                }
                else
                {
                    logContent = string.Format("操作人员[{0}:{1}]取消启用已启用", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem("通道闸设置", logContent);
                }
                // The sync call gets only the key name, not the value, and runs after the local
                // write.
                WebServiceManager.Instance.AddSysParamsHardware(DeviceParamenterSetting.i_enable_passage_gate);               
            }

            //是否启用扫码通道闸
            int i_enable_qrcode_passage_gate = this.cbxQRcodePassageGate.IsChecked.GetValueOrDefault() ? 1 : 0;
            // Compares the current QR checkbox with the value loaded at start or written by the
            // last save. A change goes through the same write, log and sync steps as the gate
            // flag.
            if (i_enable_qrcode_passage_gate != this.m_i_enable_qrcode_passage_gate)
            {
                this.m_i_enable_qrcode_passage_gate = i_enable_qrcode_passage_gate;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_qrcode_passage_gate, i_enable_qrcode_passage_gate.ToString());
                isChange = true;

                //添加日志到数据库
                if (i_enable_qrcode_passage_gate == 1)
                {
                    logContent = string.Format("操作人员[{0}:{1}]扫码闸机启用", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem("通道闸设置", logContent);
                }
                else
                {
                    logContent = string.Format("操作人员[{0}:{1}]扫码闸机取消启用", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem("通道闸设置", logContent);
                }
                WebServiceManager.Instance.AddSysParamsHardware(DeviceParamenterSetting.i_enable_qrcode_passage_gate);
            }
            #endregion

            #region 保存型号及参数
            //保存其他
            string s_passage_gate_name = this.cmbPassageGateManufacturer.Text.ToString();
            // The displayed model name is written on every save, changed or not.
            DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.s_passage_gate_name, s_passage_gate_name);

            string v_equipment_address = this.ZenrarenDecmalTextEquipmentAddress.Text;
            // Address and port are compared as plain strings. For example, a stored port of "8000"
            // with "8001" typed writes and syncs the new port; with "8000" typed, nothing happens.
            if (v_equipment_address != this.m_v_equipment_address)
            {
                this.m_v_equipment_address = v_equipment_address;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.v_equipment_address, v_equipment_address.ToString());

                WebServiceManager.Instance.AddSysParamsHardware(DeviceParamenterSetting.v_equipment_address);
            }
            string v_equipment_port = this.ZenrarenDecmalTextBoxExEquipmentPort.Text;
            if (v_equipment_port != this.m_v_equipment_port)
            {
                this.m_v_equipment_port = v_equipment_port;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.v_equipment_port, v_equipment_port.ToString());

                WebServiceManager.Instance.AddSysParamsHardware(DeviceParamenterSetting.v_equipment_port);
            }
            // The selected model type is compared with the cached field, which was loaded from
            // the stored value.
            int i_passage_gate_manufacturer = Convert.ToString(cmbPassageGateManufacturer.SelectedValue).ConvertStringToInt();
            // Example: the stored type is 2 and the user picks the row whose enm_type is 4. The
            // type key becomes "4", and both the type key and the name key are queued for sync.
            if (i_passage_gate_manufacturer != this.m_i_passage_gate_manufacturer)
            {
                this.m_i_passage_gate_manufacturer = i_passage_gate_manufacturer;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_passage_gate_manufacturer, i_passage_gate_manufacturer.ToString());

                WebServiceManager.Instance.AddSysParamsHardware(DeviceParamenterSetting.i_passage_gate_manufacturer);
                // The name key is synced together with the type, so the online copy gets both
                // whenever the model changes.
                WebServiceManager.Instance.AddSysParamsHardware(DeviceParamenterSetting.s_passage_gate_name);
            }

            // The test uses the current QR checkbox state, not whether it changed, so the gate is
            // initialised on every save while QR is ticked and both address and port are
            // non-empty. SelectedIndex was already checked at the top, so only the address and
            // port decide here.
            if (i_enable_qrcode_passage_gate == 1)
            {
                //判断设备操作
                try
                {
                    if (cmbPassageGateManufacturer.SelectedIndex >= 0 && (!string.IsNullOrEmpty(v_equipment_address) && !string.IsNullOrEmpty(v_equipment_port)))
                    {
                        //初始化通道闸
                        DataServerHelper.IServer.InitAccessGate();
                    }
                }
                catch { }
            }


            // Anything InitAccessGate throws is caught and discarded above, so a failed
            // initialisation still lets the save report success and close the window.
            return true;
            #endregion
        }


        /// <summary>
        /// 加载售货机型号列表
        /// </summary>
        private void LoadVendingMachineModelList()
        {
            // Works the same way as the gate model list: a cloud table first, otherwise rows built
            // from the VendingMachineType members whose ids appear in the cloud list. An empty id
            // list leaves the combo box empty, which blocks SaveChangesVendingMachine.
            DataTable dt = CloudServerHelper.GetVendingMachineListDataTable();
            if (dt == null || dt.Rows.Count == 0)
            {
                List<int> mList = CloudServerHelper.GetVendingMachineList();
                if (mList == null || mList.Count == 0)
                {
                    return;
                }

                Array ems = Enum.GetValues(typeof(ElmeVia.Modules.VendingMachineDeviceManager.VendingMachineType));
                foreach (var eml in ems)
                {
                    int id = (int)eml;
                    if (!mList.Contains(id))
                    {
                        continue;
                    }

                    string desc = VeltaVia.Modules.Enums.EnumsHelper.NetEnumHelper.DescriptionAttr((Enum)eml);
                    var row = dt.NewRow();
                    row[0] = desc;
                    row[1] = (int)eml;
                    dt.Rows.Add(row);
                }
            }

            // Uses the same column names as the gate combo box, so either source of the table must
            // provide enm_type and v_name.
            cmbVendingMachineManufacturer.SelectedValuePath = "enm_type";
            cmbVendingMachineManufacturer.DisplayMemberPath = "v_name";
            cmbVendingMachineManufacturer.ItemsSource = dt.AsDataView();
            if (dt != null && dt.Rows.Count > 0)
            {
                cmbVendingMachineManufacturer.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 获取售货机参数-并加载售货机型号列表
        /// </summary>
        private void GetParamVendingMachineAsync()
        {
            #region 加载型号列表
            // Loads the model list before reading the stored type and name, which select within
            // it.
            LoadVendingMachineModelList();
            #endregion

            #region | 配置文件参数 |  
            //读取参数
            string param = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_vending_machine);
            // Only "1" enables the vending machine and shows its panel. Any other stored value
            // disables it, and a missing key leaves the XAML state and a cached 0.
            if (param != null)
            {
                if (param == "1")
                {
                    this.m_i_enable_vending_machine = 1;
                    (this.ZenrarenCheckBoxVendingMachine).IsChecked = true;
                    this.wpVendingMachine.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.m_i_enable_vending_machine = 0;
                    (this.ZenrarenCheckBoxVendingMachine).IsChecked = false;
                    this.wpVendingMachine.Visibility = System.Windows.Visibility.Collapsed;
                }
            }

            //读取参数
            string i_vending_machine_manufacturer = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_vending_machine_manufacturer);
            // As with the gate, a stored name selects by displayed text, and the stored type is
            // used only when no name exists. The cached type always comes from the type key.
            if (i_vending_machine_manufacturer != null)
            {
                this.m_i_vending_machine_manufacturer = i_vending_machine_manufacturer.ConvertStringToInt();
                string s_vending_machine_manufacturer_name = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.s_vending_machine_manufacturer_name);
                if (string.IsNullOrEmpty(s_vending_machine_manufacturer_name))
                {
                    cmbVendingMachineManufacturer.SelectedValue = this.m_i_vending_machine_manufacturer;
                }
                else
                {
                    cmbVendingMachineManufacturer.Text = s_vending_machine_manufacturer_name;
                }
            }
            #endregion
        }

        /// <summary>
        /// 保存微等设备数据
        /// </summary>
        private bool SaveChangesVendingMachine()
        {
            // Returns false only when no vending model is selected. After that check it always
            // returns true, so saveBtn_Click closes the window.
            bool isChange = false;
            string logContent = "";

            if (cmbVendingMachineManufacturer.SelectedIndex < 0)
            {
                MessageBoxHelper.Show("请选择型号", "温馨提示");
                return isChange;
            }

            #region 保存售货机启用有效性 
            //是否启用售货机
            int enable_vending_machine = this.ZenrarenCheckBoxVendingMachine.IsChecked.GetValueOrDefault() ? 1 : 0;
            // The enable flag is written, logged and synced only when the checkbox differs from
            // the cached value. The log category string is the same one the gate save uses.
            if (enable_vending_machine != this.m_i_enable_vending_machine)
            {
                this.m_i_enable_vending_machine = enable_vending_machine;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_vending_machine, enable_vending_machine.ToString());
                isChange = true;

                //添加日志到数据库
                if (enable_vending_machine == 1)
                {
                    logContent = string.Format("操作人员[{0}:{1}]启用售货机功能", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem("通道闸设置", logContent);
                }
                else
                {
                    logContent = string.Format("操作人员[{0}:{1}]取消启用售货机功能", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem("通道闸设置", logContent);
                }
                WebServiceManager.Instance.AddSysParamsHardware(DeviceParamenterSetting.i_enable_vending_machine);
            }
            #endregion

            #region 保存型号及参数
            //保存其他

            int i_vending_machine_manufacturer = Convert.ToString(cmbVendingMachineManufacturer.SelectedValue).ConvertStringToInt();
            // While vending is enabled, the type is rewritten, synced and
            // StartVendingMachineService is called on every save, even with no change. For
            // example, with type 3 stored and selected and the checkbox ticked, all three still
            // run; with the checkbox unticked and 3 still selected, all are skipped.
            if (i_vending_machine_manufacturer != this.m_i_vending_machine_manufacturer || enable_vending_machine == 1)
            {
                this.m_i_vending_machine_manufacturer = i_vending_machine_manufacturer;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_vending_machine_manufacturer, i_vending_machine_manufacturer.ToString());

                WebServiceManager.Instance.AddSysParamsHardware(DeviceParamenterSetting.i_vending_machine_manufacturer);

                // StartVendingMachineService also runs when the model type changes with vending
                // disabled.
                DataServerHelper.IServer.StartVendingMachineService();
            }
            // The name is written after the type, on every save, and is not synced online.
            string s_vending_machine_manufacturer_name = this.cmbVendingMachineManufacturer.Text.ToString();
            DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.s_vending_machine_manufacturer_name, s_vending_machine_manufacturer_name);


            return true;
            #endregion
        }

        /// <summary>
        /// 加载人脸设备型号列表
        /// </summary>
        private void LoadFaceDeviceModelList()
        {
            // Follows the gate and vending pattern with the FaceDeviceType enum. If the cloud
            // table and the id list are both empty, the combo box stays empty and
            // SaveChangesFaceDevice shows its model prompt.
            DataTable dt = CloudServerHelper.GetFaceDeviceListDataTable();
            if (dt == null || dt.Rows.Count == 0)
            {
                List<int> mList = CloudServerHelper.GetFaceDeviceList();
                if (mList == null || mList.Count == 0)
                {
                    return;
                }

                Array ems = Enum.GetValues(typeof(ElmeVia.Modules.FaceDeviceManager.FaceDeviceType));
                foreach (var eml in ems)
                {
                    int id = (int)eml;
                    if (!mList.Contains(id))
                    {
                        continue;
                    }

                    string desc = VeltaVia.Modules.Enums.EnumsHelper.NetEnumHelper.DescriptionAttr((Enum)eml);
                    var row = dt.NewRow();
                    row[0] = desc;
                    row[1] = (int)eml;
                    dt.Rows.Add(row);
                }
            }

            cmbFaceDeviceManufacturer.SelectedValuePath = "enm_type";
            cmbFaceDeviceManufacturer.DisplayMemberPath = "v_name";
            cmbFaceDeviceManufacturer.ItemsSource = dt.AsDataView();
            if (dt != null && dt.Rows.Count > 0)
            {
                cmbFaceDeviceManufacturer.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 获取人脸设备参数-并加载人脸设备型号列表
        /// </summary>
        private void GetParamFaceDeviceAsync()
        {
            #region 加载型号列表
            // Loads the model list first so that the stored type or name below can select from it.
            LoadFaceDeviceModelList();
            #endregion

            #region 配置文件参数 
            //读取参数
            string param = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_face_device);
            // Only "1" enables face devices and shows their panel. With no stored key, the cached
            // flag stays 0.
            if (param != null)
            {
                if (param == "1")
                {
                    m_i_enable_face_device = 1;
                    (cbxEnableFaceDevice).IsChecked = true;
                    this.wpFaceDevice.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    m_i_enable_face_device = 0;
                    (cbxEnableFaceDevice).IsChecked = false;
                    this.wpFaceDevice.Visibility = System.Windows.Visibility.Collapsed;
                }
            }


            //读取参数
            string i_vending_face_device = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_vending_face_device);
            // Stored name first, stored type as fallback, as in the other tabs. With no stored
            // type, the cache keeps the constructor's -1.
            if (i_vending_face_device != null)
            {
                m_i_vending_face_device = i_vending_face_device.ConvertStringToInt();
                string face_device_name = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.s_face_device_name);
                if (string.IsNullOrEmpty(face_device_name))
                {
                    cmbFaceDeviceManufacturer.SelectedValue = this.m_i_vending_face_device;
                }
                else
                {
                    cmbFaceDeviceManufacturer.Text = face_device_name;
                }
            }
            #endregion

            // An empty or null result clears the grid by setting ItemsSource to null.
            List<GarviTro.base_face_device_info> list = GarviTro.BLL.BaseDataManagement.FaceDeviceManager.Instance.GetFaceDeviceInfoSetModelList();
            if (list != null && list.Count > 0)
            {
                zenrarenDataGridFaceDevice.ItemsSource = list;
            }
            else
            {
                zenrarenDataGridFaceDevice.ItemsSource = null;
            }

        }

        /// <summary>
        /// 保存人脸设备更改信息
        /// </summary>
        private bool SaveChangesFaceDevice()
        {
            // Returns false only when no face model is selected. Every other path returns true.
            bool isChange = false;
            string logContent = "";

            if (cmbFaceDeviceManufacturer.SelectedIndex < 0)
            {
                MessageBoxHelper.Show("请选择型号", "温馨提示");
                return isChange;
            }

            #region 保存关闸启用有效 
            //是否启用人脸设备
            int i_enable_face_device = this.cbxEnableFaceDevice.IsChecked.GetValueOrDefault() ? 1 : 0;
            // A change is written and logged but, unlike the gate and vending flags, not passed to
            // AddSysParamsHardware. The log text and category are the same strings the gate save
            // uses.
            if (i_enable_face_device != this.m_i_enable_face_device)
            {
                this.m_i_enable_face_device = i_enable_face_device;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_face_device, i_enable_face_device.ToString());
                isChange = true;
                //添加日志到数据库
                if (i_enable_face_device == 1)
                {
                    logContent = string.Format("操作人员[{0}:{1}]启用已启用", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem("通道闸设置", logContent);
                }
                else
                {
                    logContent = string.Format("操作人员[{0}:{1}]取消启用已启用", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
                    SystemLogger.InsertLoggerToSystem("通道闸设置", logContent);
                }
            }
            #endregion

            #region 保存型号型号 
            //人脸设备型号
            int i_vending_face_device = Convert.ToString(cmbFaceDeviceManufacturer.SelectedValue).ConvertStringToInt();
            // The write is skipped only when the type equals the cached value and is not 1. The
            // model key is not synced online.
            if (i_vending_face_device != this.m_i_vending_face_device || i_vending_face_device == 1)
            {
                // Example: with no stored type, the cache is -1, so the first save writes whatever
                // type is selected. After that, only a different type, or a selected type of 1,
                // writes again.
                this.m_i_vending_face_device = i_vending_face_device;
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_vending_face_device, i_vending_face_device.ToString());
            }

            //保存其他
            string face_device_name = this.cmbFaceDeviceManufacturer.Text.ToString();
            // The displayed face model name is written on every save, and it decides the selection
            // the next time the window loads.
            DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.s_face_device_name, face_device_name);

            return true;
            #endregion
        }

        /// <summary>
        /// 型号列表的选项改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbPassageGateManufacturer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }


        /// <summary>
        /// 添加控制器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void addEquipment_Click(object sender, RoutedEventArgs e)
        {
            // The add button is shared between tabs. Tab 0 opens the controller dialog, tab 2
            // opens the face device dialog, and tab 1 does nothing. The "== false" test lets a
            // null (indeterminate) checkbox through.
            if (tabControlParameterSetting.SelectedIndex == 0)
            {
                if (this.cbxEnablePassageGate.IsChecked == false)
                {
                    MessageBoxHelper.Show("请启用声波闸机后再添加", "温馨提示");
                    return;
                }


                // The dialog is modal. The list is read again after it closes, whatever the
                // dialog's result. Selecting the first controller then refreshes the door grid
                // through the selection handler.
                AddEquipmentWindow open = new AddEquipmentWindow();
                open.Owner = this;
                open.ShowDialog();

                MdzInfoList = AccessGateManager.Instance.GetMdzInfoSetModelList();
                if (MdzInfoList != null && MdzInfoList.Count > 0)
                {
                    zenrarenDataGridEquipment.SelectedItem = MdzInfoList.FirstOrDefault();
                }
            }
            else if (tabControlParameterSetting.SelectedIndex == 2)
            {
                if (this.cbxEnableFaceDevice.IsChecked == false)
                {
                    MessageBoxHelper.Show("请启用人脸抓拍设备后再添加", "温馨提示");
                    return;
                }

                // After the face dialog closes, the grid is reassigned only when the list has
                // items. An empty result leaves the previous ItemsSource in place.
                AddFaceDeviceWindow open = new AddFaceDeviceWindow();
                open.Owner = this;
                open.ShowDialog();

                List<GarviTro.base_face_device_info> list = GarviTro.BLL.BaseDataManagement.FaceDeviceManager.Instance.GetFaceDeviceInfoSetModelList();
                if (list != null && list.Count > 0)
                {
                    zenrarenDataGridFaceDevice.ItemsSource = list;
                }

            }
        }

        /// <summary>
        /// 双击DataGrid
        /// </summary>
        /// <param name="sender"></param>
        private void zenrarenDataGridEquipment_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Double-clicking a controller opens the same dialog as adding, but with mdz_Info set
            // to the selected row so that it edits that controller.
            if (this.cbxEnablePassageGate.IsChecked == false)
            {
                MessageBoxHelper.Show("请启用声波闸机后再添加", "温馨提示");
                return;
            }

            // SelectedItem is null when the double-click lands where no row is selected, and then
            // no dialog opens.
            base_mdz_info model = zenrarenDataGridEquipment.SelectedItem as base_mdz_info;
            if (model == null)
            {
                return;
            }

            AddEquipmentWindow open = new AddEquipmentWindow();
            open.mdz_Info = model;
            open.Owner = this;
            open.ShowDialog();

            // After an edit, the selection goes back to the first controller, not the one that was
            // edited.
            MdzInfoList = AccessGateManager.Instance.GetMdzInfoSetModelList();
            if (MdzInfoList != null && MdzInfoList.Count > 0)
            {
                zenrarenDataGridEquipment.SelectedItem = MdzInfoList.FirstOrDefault();
            }
        }

        /// <summary>
        /// 删除设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void delEquipment_Click(object sender, RoutedEventArgs e)
        {
            // Deleting a controller that has doors asks once for confirmation. It then deletes
            // each door locally and requests its online removal by i_web_id before deleting the
            // controller. For example, a controller with three doors gives one prompt, three local
            // deletes and three online door deletes, then the controller delete. A controller with
            // no doors is deleted without a prompt.
            if (tabControlParameterSetting.SelectedIndex == 0)//通道闸
            {
                if (this.cbxEnablePassageGate.IsChecked == false)
                {
                    MessageBoxHelper.Show("请启用声波闸机后再添加", "温馨提示");
                    return;
                }
                base_mdz_info model = zenrarenDataGridEquipment.SelectedItem as base_mdz_info;
                if (model == null)
                {
                    return;
                }

                List<base_mdz_device_info> list = AccessGateManager.Instance.GetMdzInfoDeviceSetToInfoModel(model.pk);
                if (list != null && list.Count > 0)
                {
                    if (!MessageBoxHelper.Confirm($"该控制器下有控制门,请问是否一起删除？", "温馨提示"))
                    {
                        return;
                    }

                    foreach (var info in list)
                    {
                        AccessGateManager.Instance.DeleteMdzInfoDeviceSet(info.pk);
                        WebServiceManager.Instance.DeleteDoorMdzSysParamsHardware(info.i_web_id.ToString());
                    }
                }

                // The online controller delete is requested only after the local delete succeeds.
                bool result = AccessGateManager.Instance.DeleteMdzInfoSet(model.pk);
                if (result)
                {
                    MessageBoxHelper.Show("删除成功", "温馨提示");
                    WebServiceManager.Instance.DeleteMdzSysParamsHardware(model.i_web_id.ToString());
                }
                else
                {
                    MessageBoxHelper.Show("删除失败", "温馨提示");
                }

                // The list is read again whether the delete worked or not. When controllers
                // remain, the first one is selected so that the door grid follows it.
                MdzInfoList = AccessGateManager.Instance.GetMdzInfoSetModelList();
                if (MdzInfoList != null && MdzInfoList.Count > 0)
                {
                    zenrarenDataGridEquipment.SelectedItem = MdzInfoList.FirstOrDefault();
                }
            }
            else if (tabControlParameterSetting.SelectedIndex == 2)//人脸
            {
                // Face devices always ask for confirmation. The grid is read again only after a
                // successful delete, and an empty result clears it.
                if (this.cbxEnableFaceDevice.IsChecked == false)
                {
                    MessageBoxHelper.Show("请启用人脸抓拍设备后再删除", "温馨提示");
                    return;
                }
                base_face_device_info model = zenrarenDataGridFaceDevice.SelectedItem as base_face_device_info;
                if (model == null)
                {
                    return;
                }
                if (MessageBoxHelper.Confirm($"确定要删除该设备吗？", "温馨提示"))
                {
                    bool result = GarviTro.BLL.BaseDataManagement.FaceDeviceManager.Instance.DeleteFaceDeviceInfoSet(model.pk);
                    if (result)
                    {
                        MessageBoxHelper.Show("删除成功", "温馨提示");

                        List<GarviTro.base_face_device_info> list = GarviTro.BLL.BaseDataManagement.FaceDeviceManager.Instance.GetFaceDeviceInfoSetModelList();
                        if (list != null && list.Count > 0)
                        {
                            zenrarenDataGridFaceDevice.ItemsSource = list;
                        }
                        else
                        {
                            zenrarenDataGridFaceDevice.ItemsSource = null;
                        }
                    }
                    else
                    {
                        MessageBoxHelper.Show("删除失败", "温馨提示");
                    }
                }
            }
        }

        /// <summary>
        /// 添加门名称
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void addDoorNo_Click(object sender, RoutedEventArgs e)
        {
            // A door can only be added under a selected controller, which is passed to the dialog
            // as mdzInfo.
            if (this.cbxEnablePassageGate.IsChecked == false)
            {
                MessageBoxHelper.Show("请启用声波闸机后再添加", "温馨提示");
                return;
            }

            base_mdz_info model = zenrarenDataGridEquipment.SelectedItem as base_mdz_info;
            if (model == null)
            {
                MessageBoxHelper.Show("请选择控制器信息后再添加", "温馨提示");
                return;
            }


            AddDoorNoWindow open = new AddDoorNoWindow();
            open.Owner = this;
            open.mdzInfo = model;
            open.ShowDialog();

            // Calls the selection handler directly with null arguments to rebuild the door list
            // for the still-selected controller; the handler never reads its arguments.
            zenrarenDataGridEquipment_SelectionChanged(null, null);
        }

        /// <summary>
        /// 双击DataGrid
        /// </summary>
        /// <param name="sender"></param>
        private void zenrarenDataGridEquipmentSet_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.cbxEnablePassageGate.IsChecked == false)
            {
                MessageBoxHelper.Show("请启用声波闸机后再添加", "温馨提示");
                return;
            }

            // The grid rows are MdzDeviceInfoModel wrappers, so the inner MdzDeviceInfo record is
            // what the dialog gets to edit.
            MdzDeviceInfoModel model = zenrarenDataGridEquipmentSet.SelectedItem as MdzDeviceInfoModel;
            if (model == null)
            {
                return;
            }

            AddDoorNoWindow open = new AddDoorNoWindow();
            open.Owner = this;
            open.mdzDeviceModel = model.MdzDeviceInfo;
            open.ShowDialog();

            zenrarenDataGridEquipment_SelectionChanged(null, null);
        }

        /// <summary>
        /// 控制器数据列表选项更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zenrarenDataGridEquipment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs on grid selection and is also called directly after door changes. With no
            // controller selected, it returns and leaves the previous door list bound.
            base_mdz_info model = zenrarenDataGridEquipment.SelectedItem as base_mdz_info;
            if (model == null)
            {
                return;
            }

            // Each door record is wrapped with a state label for the grid. An i_door_flag of 1
            // gives the disabled label, and any other value, including null through
            // GetValueOrDefault, gives the enabled label. For example, flags null, 0 and 1 give
            // enabled, enabled and disabled.
            List<MdzDeviceInfoModel> list = new List<MdzDeviceInfoModel>();
            List<base_mdz_device_info> infoList = AccessGateManager.Instance.GetMdzInfoDeviceSetToInfoModel(model.pk);
            if (infoList != null && infoList.Count > 0)
            {
                foreach (var info in infoList)
                {
                    MdzDeviceInfoModel modelV = new MdzDeviceInfoModel();
                    modelV.MdzDeviceInfo = info;
                    modelV.State = "启用";
                    if (info.i_door_flag.GetValueOrDefault() == 1)
                    {
                        modelV.State = "禁用";
                    }
                    list.Add(modelV);
                }
            }
            // Assigns a new list so that the property setter raises the change notification for
            // the door grid.
            MdzDeviceInfoList = list;
        }

        private void tabControlParameterSetting_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// 选项卡更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabControlParameterSetting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // btnAddDevice and btnRefreshDevice are collapsed whenever this handler runs, on every
            // tab. SelectionChanged is a bubbling routed event, so if this handler is attached to
            // the TabControl, selection changes in combo boxes or grids inside the tabs also reach
            // it and the visibility is worked out again.
            btnAddDevice.Visibility = System.Windows.Visibility.Collapsed;
            btnRefreshDevice.Visibility = System.Windows.Visibility.Collapsed;

            //根据Tab进行判断
            if (tabControlParameterSetting.SelectedIndex == 0)
            {
                // On the gate tab, all four buttons follow the gate checkbox. A null IsChecked
                // counts as unchecked here through GetValueOrDefault.
                if (cbxEnablePassageGate.IsChecked.GetValueOrDefault())
                {
                    addEquipment.Visibility = System.Windows.Visibility.Visible;
                    delEquipment.Visibility = System.Windows.Visibility.Visible;
                    addDoorNo.Visibility = System.Windows.Visibility.Visible;
                    delDoorNo.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    addEquipment.Visibility = System.Windows.Visibility.Collapsed;
                    delEquipment.Visibility = System.Windows.Visibility.Collapsed;
                    addDoorNo.Visibility = System.Windows.Visibility.Collapsed;
                    delDoorNo.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else if (tabControlParameterSetting.SelectedIndex == 2)
            {
                if (cbxEnableFaceDevice.IsChecked.GetValueOrDefault())
                {
                    addEquipment.Visibility = System.Windows.Visibility.Visible;
                    delEquipment.Visibility = System.Windows.Visibility.Visible;
                    // Hidden keeps the door buttons' layout space on the face tab, while Collapsed
                    // elsewhere removes it.
                    addDoorNo.Visibility = System.Windows.Visibility.Hidden;
                    delDoorNo.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    addEquipment.Visibility = System.Windows.Visibility.Collapsed;
                    delEquipment.Visibility = System.Windows.Visibility.Collapsed;
                    addDoorNo.Visibility = System.Windows.Visibility.Collapsed;
                    delDoorNo.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else
            {
                addEquipment.Visibility = System.Windows.Visibility.Collapsed;
                delEquipment.Visibility = System.Windows.Visibility.Collapsed;
                addDoorNo.Visibility = System.Windows.Visibility.Collapsed;
                delDoorNo.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 删除门号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void delDoorNo_Click(object sender, RoutedEventArgs e)
        {
            // Deletes the selected door at once, without a confirmation prompt, unlike controller
            // deletion.
            if (this.cbxEnablePassageGate.IsChecked == false)
            {
                MessageBoxHelper.Show("请启用声波闸机后再添加", "温馨提示");
                return;
            }

            MdzDeviceInfoModel model = zenrarenDataGridEquipmentSet.SelectedItem as MdzDeviceInfoModel;
            if (model == null)
            {
                return;
            }
            // The online door removal by i_web_id is requested only after the local delete
            // succeeds. The door grid is then rebuilt for the current controller either way.
            bool result = AccessGateManager.Instance.DeleteMdzInfoDeviceSet(model.MdzDeviceInfo.pk);
            if (result)
            {
                MessageBoxHelper.Show("删除成功", "温馨提示");
                WebServiceManager.Instance.DeleteDoorMdzSysParamsHardware(model.MdzDeviceInfo.i_web_id.ToString());
            }
            else
            {
                MessageBoxHelper.Show("删除失败", "温馨提示");
            }
            zenrarenDataGridEquipment_SelectionChanged(null, null);
        }

        /// <summary>
        /// 取消启用售货机
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UnrightRadiobtn_Unchecked(object sender, RoutedEventArgs e)
        {
            // The null check covers the handler firing while InitializeComponent is still building
            // the window, before wpVendingMachine has been assigned.
            if (wpVendingMachine != null)
            {
                wpVendingMachine.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 启用售货机
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RightRadiobtn_Checked(object sender, RoutedEventArgs e)
        {
            if (wpVendingMachine != null)
            {
                wpVendingMachine.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// 添加声电设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void addDevice_Click(object sender, RoutedEventArgs e)
        {
            // Opens the device dialog modally. Nothing in this window is reloaded after it closes.
            Views.BackgroundViews.SystemManagement.ParameterSetting.SoundElectricDevice.AddDevice add =
                new Views.BackgroundViews.SystemManagement.ParameterSetting.SoundElectricDevice.AddDevice();
            add.Owner = this;
            add.ShowDialog();
        }

        /// <summary>
        /// 刷新设备列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RefreshDevice_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 清空记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {

        }


        /// <summary>
        /// 隐藏声电设备按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UnrightRadiobtn_Face_Unchecked(object sender, RoutedEventArgs e)
        {
            // Only btnAddDevice and btnRefreshDevice are collapsed; the face panel and the shared
            // buttons keep their visibility.
            btnAddDevice.Visibility = System.Windows.Visibility.Collapsed;
            btnRefreshDevice.Visibility = System.Windows.Visibility.Collapsed;

        }

        /// <summary>
        /// 启用人脸设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RightRadiobtn_Face_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the face panel and the shared add and delete buttons whichever tab is
            // selected. The door buttons are set to Hidden, which keeps their layout space.
            wpFaceDevice.Visibility = System.Windows.Visibility.Visible;
            addEquipment.Visibility = System.Windows.Visibility.Visible;
            delEquipment.Visibility = System.Windows.Visibility.Visible;
            addDoorNo.Visibility = System.Windows.Visibility.Hidden;
            delDoorNo.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// 取消启用人脸设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxEnableFaceDevice_Unchecked(object sender, RoutedEventArgs e)
        {
            // Collapses the face panel and the shared add and delete buttons. The door buttons
            // keep their current visibility.
            wpFaceDevice.Visibility = System.Windows.Visibility.Collapsed;
            addEquipment.Visibility = System.Windows.Visibility.Collapsed;
            delEquipment.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// 双击DataGrid
        /// </summary>
        /// <param name="sender"></param>
        private void zenrarenDataGridFaceDevice_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Same rule as adding: editing a face device needs the face checkbox ticked, and a
            // null IsChecked passes the "== false" test.
            if (this.cbxEnableFaceDevice.IsChecked == false)
            {
                MessageBoxHelper.Show("请启用人脸设备再添加", "温馨提示");
                return;
            }

            base_face_device_info model = zenrarenDataGridFaceDevice.SelectedItem as base_face_device_info;
            if (model == null)
            {
                return;
            }

            AddFaceDeviceWindow open = new AddFaceDeviceWindow();
            open.Owner = this;
            // Passing the selected row as deviceInfo makes the dialog edit that device instead of
            // adding one.
            open.deviceInfo = model;
            open.ShowDialog();

            // The grid is reassigned only when the list has items, so an empty result leaves the
            // previous rows shown.
            List<GarviTro.base_face_device_info> list = GarviTro.BLL.BaseDataManagement.FaceDeviceManager.Instance.GetFaceDeviceInfoSetModelList();
            if (list != null && list.Count > 0)
            {
                zenrarenDataGridFaceDevice.ItemsSource = list;
            }
        }

        /// <summary>
        /// 测试设备
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTestDevice_Click(object sender, RoutedEventArgs e)
        {
            // Address and port must both be non-empty before testing. This check reads the text
            // boxes directly, not the stored values.
            string ipaddress = ZenrarenDecmalTextEquipmentAddress.Text;
            string port = ZenrarenDecmalTextBoxExEquipmentPort.Text;
            if (string.IsNullOrEmpty(ipaddress) || string.IsNullOrEmpty(port))
            {
                MessageBoxHelper.Show("IP地址与端口不能为空", "温馨提示");
                return;
            }

            //进行保存参数
            bool result = SaveChangesGate();
            // The test first saves the gate parameters so that the test view works with stored
            // values. If no model is selected, the save prompts and returns false, and no test
            // view opens. Unlike the save button, a successful save here does not close the
            // window.
            if (!result)
            {
                return;
            }

            GateTestView.GateDeviceView gateDeviceView = new GateTestView.GateDeviceView();
            gateDeviceView.Owner = this;
            gateDeviceView.ShowDialog();
        }

        /// <summary>
        /// 开启通道闸
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpenGate_Click(object sender, RoutedEventArgs e)
        {
            // Opening a gate also saves the gate tab first, and the same model check can stop it.
            bool result = SaveChangesGate();
            if (!result)
            {
                return;
            }

            // Both a controller and one of its doors must be selected. Without either, the handler
            // returns with no message.
            base_mdz_info model = zenrarenDataGridEquipment.SelectedItem as base_mdz_info;
            if (model == null)
            {
                return;
            }

            MdzDeviceInfoModel infoModel = zenrarenDataGridEquipmentSet.SelectedItem as MdzDeviceInfoModel;
            if (infoModel == null)
            {
                return;
            }

            string errMsg = "";
            // OpenAccessGate reports failure through errMsg by reference. An empty errMsg after
            // the call counts as success; for example, if it stays "", the open is logged and the
            // success message shows.
            DataServerHelper.IServer.OpenAccessGate(model.v_id, infoModel.MdzDeviceInfo.v_no, ref errMsg);
            if (string.IsNullOrEmpty(errMsg))
            {
                string logTip = $"{PublicVariables.CurrentUser.v_name}[{PublicVariables.CurrentUser.v_no}]进行声波闸机通道闸[{model.v_id}:{infoModel.MdzDeviceInfo.v_no}]进行直开";
                SystemLogger.InsertLoggerToSystem("声波通道闸", logTip);

                MessageBoxHelper.Show("打开成功", "温馨提示");
            }
            else
            {
                MessageBoxHelper.Show("打开失败", "温馨提示");
            }
        }

        /// <summary>
        /// 发布人脸设备参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTestFaceDevice_Click(object sender, RoutedEventArgs e)
        {
            // Passing true shows a message for each device that accepts the parameters.
            BindingFaceDeviceUrlAsync(true);
        }

        /// <summary>
        /// 绑定人脸推荐的连接
        /// </summary>
        /// <param name="isShow">推送连接显示信息</param>
        private void BindingFaceDeviceUrlAsync(bool isShow = true)
        {
            // Publishes connection parameters to every configured face device in turn,
            // synchronously on the UI thread. Each device's IP, name, account and password are
            // copied into a FaceDeviceModel and sent with SetZenrarenParamsDevice.
            List<base_face_device_info> list = FaceDeviceManager.Instance.GetFaceDeviceInfoSetModelList();
            foreach (var item in list)
            {
                FaceDeviceModel model = new FaceDeviceModel();
                model.DeviceIP = item.v_device_ip;
                model.DeviceName = item.v_device_name;
                model.DeviceUserName = item.v_device_account;
                model.DevicePwd = item.v_device_pwd;
                //进行发布
                if (FaceDeviceManagerment.SetZenrarenParamsDevice(model) && isShow)
                {
                    // One message per successful device. A device that fails shows nothing, so
                    // with three devices and one failure only two messages appear.
                    MessageBoxHelper.Show("发布" + item.v_device_ip + "设备成功", "温馨提示");
                }
            }
        }
    }
}
