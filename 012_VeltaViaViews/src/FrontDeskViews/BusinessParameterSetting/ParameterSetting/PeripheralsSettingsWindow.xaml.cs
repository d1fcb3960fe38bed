/*
 * Edits, tests and saves the front-desk peripheral settings: the cash drawer port and open
 * command, the customer display's type, port, baud rate, display mode and price flag, and, for one
 * smart lock type, the reader's serial port. The constructor fills the combo boxes from the
 * FrontOfficeParameterSetting arrays. The load handler then reloads settings from the database and
 * selects the stored values, copying each into a field. On save, a setting is written only when
 * its control differs from that field. The window then reloads settings, logs the operator and
 * closes.
 */
using FenteTia.Controls.Buttons;
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO.Ports;
using ElmeVia.Modules.DeviceManager;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.OutsideDevice;
using System.Printing;
using VeltaVia.Modules.LogManager;
using QuaviNex.Log;
using VeltaVia.Modules.SmartCabinetLock;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting
{
    /// <summary>
    /// PeripheralsSettingsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PeripheralsSettingsWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// Stored cash drawer port index as last loaded; the save step compares the combo box
        /// against it so unchanged values are not rewritten.
        /// </summary>
        private int m_intCashboxPortIndex = 0;

        /// <summary>
        /// Stays null when no command is stored, and null differs from any string, so saving then
        /// always writes the text box content.
        /// </summary>
        private string m_strCashboxCommand = null;

        /// <summary>
        /// These defaults remain when a key is missing, and the save step writes a value only when
        /// the selection differs from the default.
        /// </summary>
        private int m_intGuestShowComPort= 1;

        private int m_intGuestShowType= 0;

        private int m_intGuestBaudRate = 1;

        /// <summary>
        /// Stored as 1 or 0 and mapped onto the price checkbox.
        /// </summary>
        private int m_intDisplayPrice = 1;

        private int m_intGuestShowDisplayType = 1;



        public PeripheralsSettingsWindow()
        {
            InitializeComponent();
            // Runs before the window loads, so the Show methods can set SelectedIndex on lists
            // that already hold their items.
            LoadPortToCombobox();
        }


        #region  载入所有外设设置

        private void winLoaded(object sender, RoutedEventArgs e)
        {
            // Refreshes the cached device settings first, so the controls show what the database
            // currently holds.
            FrontOfficeParameterSetting.UpdateDeviceSettingFromDatabase();
            ShowCanboxPort();
            ShowGuestShowDevice();

            ShowSmartCabinetLock();
        }

        private void LoadPortToCombobox()
        {
            cmbCashboxPort.Items.Clear();
            cmbGuestShowType.Items.Clear();
            cmbGuestShowComPort.Items.Clear();
            // The save methods store SelectedIndex, not the text, so the order of each array
            // defines what a stored index means; reordering an array changes the meaning of
            // existing settings.
            foreach (string str in FrontOfficeParameterSetting.m_strCashboxPortArray)
            {
                cmbCashboxPort.Items.Add(str);
            }

            foreach (string str in FrontOfficeParameterSetting.m_strGuestShowTypeArray)
            {
                cmbGuestShowType.Items.Add(str);
            }

            foreach (string str in FrontOfficeParameterSetting.m_strGuestShowPortArray)
            {
                cmbGuestShowComPort.Items.Add(str);
            }

            foreach (string str in FrontOfficeParameterSetting.m_strGuestShowBaudRateArray)
            {
                cmbGuestShowBaudRate.Items.Add(str);
            }

            foreach (string str in FrontOfficeParameterSetting.m_strGuestShowDispiayTypeArray)
            {
                cmbGuestShowDispiayType.Items.Add(str);
            }
        }

        #endregion

        #region 钱箱的接口配置与测试
        private void ShowCanboxPort()
        {
            try
            {
                // A stored value that is not an integer makes int.Parse throw, so the catch below
                // skips the rest of this method and the command is not shown.
                string str = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_cashbox_port_index);
                if (str != null)
                {
                    m_intCashboxPortIndex = int.Parse(str.ToString());
                    cmbCashboxPort.SelectedIndex = m_intCashboxPortIndex;
                }
                string commorStr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_cashbox_command);
                if (commorStr != null)
                {
                    m_strCashboxCommand = commorStr;
                    txtCashboxCommand.Text = m_strCashboxCommand;
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when there is one, since it is
                // usually the more specific cause.
                string errorM = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "设备管理-钱箱设置-读取失败:" + errorM, ex);
            }
        }

        private void SaveCashboxSettingWithoutLog()
        {
            // Example: loaded index 0, user picks 1, so "1" is written; if the user leaves it at
            // 0, nothing is written.
            if(m_intCashboxPortIndex != cmbCashboxPort.SelectedIndex )
            {
                FrontOfficeParameterSetting.SetDeviceSettingForKey(
                    FrontOfficeParameterSetting.i_cashbox_port_index, cmbCashboxPort.SelectedIndex.ToString());
            }
            if(m_strCashboxCommand!= txtCashboxCommand.Text)
            {
                FrontOfficeParameterSetting.SetDeviceSettingForKey(
                    FrontOfficeParameterSetting.v_cashbox_command, txtCashboxCommand.Text);
            }
        }

        //连接设备
        private void btnTestOpenCashDrawer_Click(object sender, RoutedEventArgs e)
        {
            // The test reads the printer name and command from the refreshed settings, not from
            // the text box, so unsaved edits to the command are not tested.
            FrontOfficeParameterSetting.UpdateDeviceSettingFromDatabase();
            int cashboxPort = cmbCashboxPort.SelectedIndex;
            // Index 0 is the printer-driver path; any other port only builds a message here and
            // opens nothing.
            if (cashboxPort == 0)//钱箱：打印机驱动
            {
                String strPrinterName = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
                // A missing or empty printer name falls back to the system default printer.
                if (strPrinterName == null || strPrinterName.Length == 0)//默认打印机
                {
                    strPrinterName = LocalSystemPrinter.DefaultPrinter();
                }
                String commond = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_cashbox_command);
                // A missing or empty command is passed on as an empty string rather than null.
                if (commond != null && commond.Length > 0)
                {
                    CashDrawer.OpenCashDrawer(strPrinterName, commond);
                }
                else
                {
                    CashDrawer.OpenCashDrawer(strPrinterName, "");
                }
            }
            else
            {
                String str = string.Format("客显设置：钱箱端口（{0}）暂不支持.", cashboxPort);
            }
        }
        #endregion

        #region　客显屏的端口设置与连接测试
        //显示商配客显
        private void ShowGuestShowDevice()
        {
            try
            {
                // Each value is parsed in turn, so one bad stored value aborts every setting after
                // it.
                string str = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_guest_show_type_index);
                if (str != null)
                {
                    m_intGuestShowType = int.Parse(str.ToString());
                    cmbGuestShowType.SelectedIndex = m_intGuestShowType;
                }
                string portIndexSetting = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_guest_show_port_index);
                if (portIndexSetting != null)
                {
                    m_intGuestShowComPort = int.Parse(portIndexSetting.ToString());
                    cmbGuestShowComPort.SelectedIndex = m_intGuestShowComPort;
                }

                string str1Baud = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_guest_show_baud_rate);
                if (str1Baud != null)
                {
                    m_intGuestBaudRate = int.Parse(str1Baud.ToString());
                    cmbGuestShowBaudRate.SelectedIndex = m_intGuestBaudRate;
                }

                string str1DisplayType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_guest_show_dispiay_type);
                if (str1DisplayType != null)
                {
                    m_intGuestShowDisplayType = int.Parse(str1DisplayType.ToString());
                    cmbGuestShowDispiayType.SelectedIndex = m_intGuestShowDisplayType;
                }

                string displayPrice = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_guest_show_dispiay_price);
                if (displayPrice != null)
                {
                    m_intDisplayPrice = int.Parse(displayPrice.ToString());
                    // Only 0 and 1 change the checkbox; any other stored value leaves it as the
                    // XAML defines it.
                    if (m_intDisplayPrice == 0)
                    {
                        cbDisplayPrice.IsChecked = false;
                    }
                    else if(m_intDisplayPrice == 1)
                    {
                        cbDisplayPrice.IsChecked = true;
                    }
                }
            }
            catch (Exception ex)
            {
                string errorM = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(this.GetType(), "设备管理-客显设置-读取失败:" + errorM, ex);
            }
        }

 
        private void SaveGuestShowDeviceSettingWithoutLog()
        {
     

            // Each block below writes its key only when the control differs from the value loaded
            // into the matching field.
            if (m_intGuestShowType != cmbGuestShowType.SelectedIndex)
            {
                FrontOfficeParameterSetting.SetDeviceSettingForKey(
                    FrontOfficeParameterSetting.i_guest_show_type_index, cmbGuestShowType.SelectedIndex.ToString());
            }

            if (m_intGuestShowComPort != cmbGuestShowComPort.SelectedIndex)
            {
                FrontOfficeParameterSetting.SetDeviceSettingForKey(
                   FrontOfficeParameterSetting.i_guest_show_port_index, cmbGuestShowComPort.SelectedIndex.ToString());
            }

            if (m_intGuestBaudRate != cmbGuestShowBaudRate.SelectedIndex)
            {
                FrontOfficeParameterSetting.SetDeviceSettingForKey(
                    FrontOfficeParameterSetting.i_guest_show_baud_rate, cmbGuestShowBaudRate.SelectedIndex.ToString());
            }

            if (m_intGuestShowDisplayType != cmbGuestShowDispiayType.SelectedIndex)
            {
                FrontOfficeParameterSetting.SetDeviceSettingForKey(
                    FrontOfficeParameterSetting.i_guest_show_dispiay_type, cmbGuestShowDispiayType.SelectedIndex.ToString());
            }



            // IsChecked is nullable; an unchecked or indeterminate box both count as 0.
            var priceState = cbDisplayPrice.IsChecked == true ? 1 : 0;
            if (m_intDisplayPrice != priceState)
            {
                FrontOfficeParameterSetting.SetDeviceSettingForKey(
                    FrontOfficeParameterSetting.i_guest_show_dispiay_price, priceState.ToString());
            }
        }

        //商配客显-测试
        private void btnTestCustomerDisplay_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CustomerDisplay customerDisplay;
                // With no baud rate selected, 2400 is used; otherwise the selected item's text is
                // parsed as the rate.
                string baudRate = cmbGuestShowBaudRate.SelectedItem == null ? "2400" : cmbGuestShowBaudRate.SelectedItem.ToString();
                // The port is passed as the combo box text (the port name), with one stop bit and
                // 8 data bits.
                customerDisplay = new CustomerDisplay(
                    cmbGuestShowComPort.Text,
                    int.Parse(baudRate),
                    StopBits.One.ToString(), 8);

                // Matches the visible display-type text; text that matches no case leaves
                // DispiayType unset here.
                switch (cmbGuestShowDispiayType.Text)
                {
                    case "实收金额":
                        customerDisplay.DispiayType = CustomerDispiayType.Price;
                        break;
                    case "需收金额":
                        customerDisplay.DispiayType = CustomerDispiayType.Recive;
                        break;
                    case "总共金额":
                        customerDisplay.DispiayType = CustomerDispiayType.Total;
                        break;
                    case "找零金额":
                        customerDisplay.DispiayType = CustomerDispiayType.Change;
                        break;
                }

                // Sends the typed test amount to the display as text.
                customerDisplay.DisplayData(txtGuestShowTestPrice.InputValue.ToString());
            }
            catch (Exception ex)
            {
                // Any failure, including a bad baud rate or port, is written to the console and
                // reported with a generic error box.
                Console.WriteLine(ex.ToString());
                FenteTia.MessageBoxs.ZenrarenMessageBox.ShowError("客显设置：操作无效", "Error");
            }
        }

        #endregion
 
        #region  保存与取消设置

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            //保存全部配置
            SaveCashboxSettingWithoutLog();
            // The three groups are saved before the reload, so the cached settings afterwards
            // include the new values.
            SaveGuestShowDeviceSettingWithoutLog();

            SaveSmartCabinetLock();

            FrontOfficeParameterSetting.UpdateDeviceSettingFromDatabase();


            string strInfo = string.Format("设备管理-操作成功:更新设备配置:操作员【{0}-{1}】.",
                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            // Records which operator changed the device settings, using the current user's name
            // and number.
            SystemLogger.InsertLoggerToSystem("设备管理 装修", strInfo, 0);

            this.Close();


        }
        #endregion

        #region  智能LED柜锁配置

        private void LoadPortToCombobox_1()
        {
            // Adds COM1 through COM9 as plain strings; the show method calls this once per load,
            // before selecting the stored port.
            for (int i = 1; i <= 9; i++)
            {
                ZenrarenComboComPort.Items.Add("COM" + i.ToString());
            }
        }

        /// <summary>
        /// 显示智能柜锁的配置
        /// </summary>
        private void ShowSmartCabinetLock()
        {
            Decimal cabinetLock_num;

            // The port grid is shown only when a smart lock is enabled and its type is WestonLock;
            // the out count is not used here.
            if (SmartCabinetLockManagment.HasEnableSmartLock(out cabinetLock_num)
                && SmartCabinetLockManagment.CurrentCabinetLockType == CabinetLockType.WestonLock)
            {
                LoadPortToCombobox_1();
                gridCabinetLockPort.Visibility = System.Windows.Visibility.Visible;
                string strPort = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.s_Lock_Reader_Port);
                if (!string.IsNullOrEmpty(strPort))
                {
                    // Items are plain strings, so SelectedValue matches by string; a stored port
                    // outside COM1–COM9 leaves nothing selected.
                    ZenrarenComboComPort.SelectedValue = strPort;
                }
            }
            else
            {
                gridCabinetLockPort.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// 保存智能柜锁的配置
        /// </summary>
        private void SaveSmartCabinetLock()
        {
            Decimal cabinetLock_num;

            // Same condition as the show method, so the port is saved only when its grid was
            // visible.
            if (SmartCabinetLockManagment.HasEnableSmartLock(out cabinetLock_num)
                && SmartCabinetLockManagment.CurrentCabinetLockType == CabinetLockType.WestonLock)
            {
                // With no port selected an empty string is saved. This value is written on every
                // save, unlike the change-checked settings above.
                string strPort = "";
                if (ZenrarenComboComPort.SelectedValue != null)
                {
                    strPort = ZenrarenComboComPort.SelectedValue.ToString();
                }


                ElmeVia.Modules.ParameterSetting.DeviceParamenterSetting.
                    SetSystemParameterSettingForKey(DeviceParamenterSetting.s_Lock_Reader_Port, strPort);

            }
        }

        #endregion
    }
}
