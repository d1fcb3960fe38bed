/*
 * A WPF window for front-desk print settings: it loads stored print options into its controls and
 * writes changed ones back on save. The constructor fills the printer list and the fixed choice
 * lists with defaults. Window_Loaded then sets checkbox labels by software version and calls
 * InitParameterInfo, which refreshes device settings from the database and keeps each loaded value
 * in a field as a baseline. btnSave_Click compares the controls against those baselines, so most
 * settings are written only when they changed, while the gate QR flags, the brand and the left
 * margin are written on every save. Selection handlers switch between the port and printer-name
 * controls and set a default margin for each brand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using GarviTro.Common;
using GarviTro.VersionManager;
using VeltaVia.Modules.Common;
using VeltaVia.Modules.StaticVariables;
using QuaviNex.Log;
using ElmeVia.Modules.DeviceManager;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.LogManager;

using System.Windows.Forms;
namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.PrintSetting
{
    /// <summary>
    /// 打印设置窗体
    /// </summary>
    public partial class PrintSetupWindow : WindowBase
    {
        #region 变量
        /// <summary>
        /// -1 means the setting was not loaded. A checkbox or index always gives 0 or more, so
        /// btnSave_Click then sees a difference and writes the current value.
        /// </summary>
        private int iPrintType = -1;
        private int iPayBillsPage = -1;
        /// <summary>
        /// Unlike the other -1 baselines, -1 here stops the save: btnSave_Click writes the QR flag
        /// only when this is 1 or 0 and the checkbox disagrees with it.
        /// </summary>
        private int iPayBillsPageShowOrCode = -1;
        private int iMultiPointCardConfigAutoPrint = 0;
        /// <summary>
        /// Baseline for the printer name. btnSave_Click writes the selected printer only when its
        /// text differs from this.
        /// </summary>
        private string strPrinterName = null;
        /// <summary>
        /// Baseline for the QR image path. The path is saved only when the textbox text differs
        /// from this.
        /// </summary>
        private string strORCodePath = "";
        /// <summary>
        /// Compared with the parsed page-count selection on save. It stays -1 when nothing was
        /// stored, so the first save writes the count.
        /// </summary>
        private int iCheckOutPageCount = -1;
        private int iIsPayBillsNativePrint = -1;
        private int iIsHandDepositPrint = -1;
        private int iIsKeepHandPrint = -1;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public PrintSetupWindow()
        {
            InitializeComponent();
            // Printers are listed here, before Window_Loaded, so that InitParameterInfo can select
            // the stored printer name among them.
            PrintTypeInit();
            // These entries are parsed with int.Parse on save and stored as that number, not as an
            // index.
            cmbPrintPageCount.Items.Clear();
            cmbPrintPageCount.Items.Add("3684");
            cmbPrintPageCount.Items.Add("7284");
            cmbPrintPageCount.Items.Add("7290");
            cmbPrintPageCount.Items.Add("7296");
            cmbPrintPageCount.Items.Add("7302");
            cmbPrintPageCount.SelectedIndex = 0;
            // Print mode and receipt count are saved by SelectedIndex, so item order fixes the
            // stored codes: LPT is 0 and USB is 1; receipt "1" is 0 and "2" is 1.
            cmbPrintMode.Items.Add("LPT");
            cmbPrintMode.Items.Add("USB");
            cmbPrintMode.SelectedItem = "USB";
            cmbCasherBill.Items.Add("1");
            cmbCasherBill.Items.Add("2");
            cmbCasherBill.SelectedItem = "1";
            // Brand is also saved as its index. cmbPortBrand_SelectionChanged uses the same order
            // for its margin defaults.
            cmbPortBrand.Items.Add("当代");
            cmbPortBrand.Items.Add("津智");
            cmbPortBrand.Items.Add("虎牌");
            cmbPortBrand.Items.Add("爱宝");
            cmbPortBrand.SelectedItem = "当代";
        }
        #endregion

        #region 事件
        /// <summary>
        /// 打印设置窗体加载完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Labels are set before values load; InitParameterInfo then fills in every stored
            // value.
            SetSelectContentPrint();
            InitParameterInfo();
        }
        /// <summary>
        /// 保存打印设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (cmbPrintPageCount.SelectedItem != null)
            {
                // The selected page-count text is turned into a number and written only when it
                // differs from the loaded baseline.
                int iPrintPageCount = int.Parse(cmbPrintPageCount.SelectedItem.ToString());
                if (iCheckOutPageCount != iPrintPageCount)
                {
                    FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_bills_print_amount, iPrintPageCount.ToString());
                }
            }
            // Each checkbox maps to 1 when checked and 0 when unchecked or null. For example, a
            // loaded 1 that is now unchecked gives 0 != 1, so 0 is written.
            int isPayBillNativePrint = cbNativePrintBill.IsChecked == true ? 1 : 0;
            if (iIsPayBillsNativePrint != isPayBillNativePrint)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_pay_bills_print, isPayBillNativePrint.ToString());
            }
            int isHandDepositPrint = cbHandDepositPrint.IsChecked == true ? 1 : 0;
            if (iIsHandDepositPrint != isHandDepositPrint)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_HandDeposit_Print, isHandDepositPrint.ToString());
            }
            int isKeepHandPrint = cbKeepHandPrint.IsChecked == true ? 1 : 0;
            if (iIsKeepHandPrint != isKeepHandPrint)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_KeepHand_Print, isKeepHandPrint.ToString());
            }
            // Print type and receipt count are written together when either one changed, both as
            // indexes.
            if ((iPrintType != cmbPrintMode.SelectedIndex) || (iPayBillsPage != cmbCasherBill.SelectedIndex))
            {
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_print_type, cmbPrintMode.SelectedIndex.ToString());
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_pay_bills_page, cmbCasherBill.SelectedIndex.ToString());
            }
            if (cmbPrinterName.SelectedItem != null)
            {
                // The printer name is written only when a printer is selected and it differs from
                // the stored or auto-saved name.
                if (strPrinterName != cmbPrinterName.SelectedItem.ToString())
                {
                    FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name, cmbPrinterName.SelectedItem.ToString());
                }
            }
            //设置是否打印二维码
            if ((cbPrintORCode.IsChecked == false) && (iPayBillsPageShowOrCode == 1))
            {
                // Only a change from 1 to unchecked or from 0 to checked is written. If no value
                // was loaded (still -1), neither branch runs and the flag is not stored.
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_pay_bills_page_show_or_code, "0");
            }
            else if ((cbPrintORCode.IsChecked == true) && (iPayBillsPageShowOrCode == 0))
            {
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_pay_bills_page_show_or_code, "1");
            }
            // The gate QR flags are written on every save, even when the gate feature is off and
            // the checkboxes are hidden. The merge flag follows its checkbox even while
            // cbGateQrCodePrintBill_Unchecked has collapsed it.
            if (cbGateQrCodePrintBill.IsChecked == true)
            {
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_print_qrcode_passage_gate, "1");
            }
            else
            {
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_print_qrcode_passage_gate, "0");
            }
            if (cbGateQrCodeAndPrintBill.IsChecked == true)
            {
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_print_qrcode_merge, "1");
            }
            else
            {
                DeviceParamenterSetting.SetSystemParameterSettingForKey(DeviceParamenterSetting.i_print_qrcode_merge, "0");
            }
            // The path is compared untrimmed with the loaded one but stored trimmed. The cached
            // bill QR image is replaced only when the file exists; otherwise
            // CurrentBillsORCodeImage keeps its earlier value.
            if (strORCodePath != txtORCodeImagePath.Text)
            {
                string pictchePath = txtORCodeImagePath.Text.Trim();
                FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.v_pay_bills_page_or_code_path, pictchePath);
                if (File.Exists(pictchePath))
                {
                    FrontOfficeParameterSetting.CurrentBillsORCodeImage = ImageSourceHelper.BitmapToBitmapImage(pictchePath);
                }
            }
            #region 打印类型
            if (cmbPrintMode.SelectedItem != null)
            {
                if (cmbPrintMode.SelectedItem.ToString().Contains("LPT"))
                {
                    // Index 0 of cmbPort counts as no port, as it does in PortListInit and
                    // cmbPort_SelectionChanged. Returning here keeps the window open, but the
                    // settings written above are already stored; the brand, margin and log entry
                    // are skipped.
                    if (cmbPort.SelectedIndex < 1)
                    {
                        MessageBoxHelper.Show("请选择端口号!", "提示");
                        return;
                    }
                    bool res = PortTest();
                    if (!res)
                    {
                        return;
                    }
                    FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.v_ltpport_name, cmbPort.Text);
                }
            }
            #endregion
            // Brand index and left margin are written on every save that gets this far.
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_brand, cmbPortBrand.SelectedIndex.ToString());
            FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.f_checkout_bills_margin_left, txtMarginLeft.InputValue.ToString());
            // A success entry naming the current user and their number is logged before the window
            // closes.
            string strContent = string.Format("[{0}(编号{1})]保存打印机设置成功", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("打印机设置", strContent, 0);
            this.Close();
        }
        /// <summary>
        /// 打印类型发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbPrintMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbPrintMode.SelectedItem != null)
            {
                // LPT shows the port picker and hides the printer-name list. Any other mode does
                // the reverse. PortListInit then restores the saved port name.
                if (cmbPrintMode.SelectedItem.ToString().Contains("LPT"))
                {
                    this.lbPort.Visibility = this.cmbPort.Visibility = Visibility.Visible;
                    this.lbPrinterName.Visibility = this.cmbPrinterName.Visibility = Visibility.Collapsed;
                    PortListInit();
                }
                else
                {
                    this.lbPort.Visibility = this.cmbPort.Visibility = Visibility.Collapsed;
                    this.lbPrinterName.Visibility = this.cmbPrinterName.Visibility = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// 加载端口
        /// </summary>
        private void PortListInit()
        {
            LogHelper.WriteInfoLog(typeof(PrintSetupWindow), "PrintSetupWindow PortListInit 方法开始加载");
            try
            {
                // Runs only when no real port is chosen, so switching back to LPT does not replace
                // a port already picked. A saved name goes into Text; otherwise index 0 is
                // selected.
                if (cmbPort.SelectedIndex < 1)
                {
                    //获取本地加载端口参数
                    string llptPortStr = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_ltpport_name);
                    if (!string.IsNullOrEmpty(llptPortStr))
                    {
                        cmbPort.Text = llptPortStr;
                    }
                    else
                    {
                        cmbPort.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the inner exception's message when there is one and the outer message
                // otherwise. The error is caught so the mode switch still completes.
                string msg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(PrintSetupWindow), "PrintSetupWindow.PortListInit() 加载端口方法异常:" + msg, ex);
            }
            LogHelper.WriteInfoLog(typeof(PrintSetupWindow), "PrintSetupWindow PortListInit 方法加载完成");
        }
        /// <summary>
        /// LPT1选择改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbPort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is skipped because it is not a port.
            if (cmbPort.SelectedIndex > 0)
            {
                PortTest();
            }
        }
        /// <summary>
        /// 端口通讯测试
        /// </summary>
        private bool PortTest()
        {
            bool result = true;
            return result;
        }
        /// <summary>
        /// 根据软件版本设置打印选项文本
        /// </summary>
        private void SetSelectContentPrint()
        {
            // Only Export_Hotel rewrites the two checkbox labels; every other version keeps the
            // existing ones.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.Export_Hotel:
                    cbHandDepositPrint.Content = "打印卡销(合并发票和卡销凭条)";
                    cbKeepHandPrint.Content = "打印长住房订金和长住房押金(合并发票和凭条)";
                    break;
                case SoftVersionType.Export_RestBath:
                    break;
                case SoftVersionType.Export_Plus:
                    break;
                case SoftVersionType.Export_Royal:
                    break;
                case SoftVersionType.Export_Simple:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 端口打印机品牌选择改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbPortBrand_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Sets the default left margin for each brand index: 3 gives 55, 0 to 2 give 0, and
            // any other index leaves the text as it is.
            switch (cmbPortBrand.SelectedIndex)
            {
                case 0:
                    txtMarginLeft.Text = "0";
                    break;
                case 1:
                    txtMarginLeft.Text = "0";
                    break;
                case 2:
                    txtMarginLeft.Text = "0";
                    break;
                case 3:
                    txtMarginLeft.Text = "55";
                    break;
            }
        }
        /// <summary>
        /// 设置快捷支付二维码参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbGateQrCodePrintBill_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the merge option and syncs it with the stored flag: "0" unchecks it, and any
            // other value, null included, checks it.
            cbGateQrCodeAndPrintBill.Visibility = Visibility.Visible;
            string value = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_print_qrcode_merge);
            if (value == "0")
            {
                cbGateQrCodeAndPrintBill.IsChecked = false;
            }
            else
            {
                cbGateQrCodeAndPrintBill.IsChecked = true;
            }
        }

        private void cbGateQrCodePrintBill_Unchecked(object sender, RoutedEventArgs e)
        {
            // Only hides the merge option. Its IsChecked stays as it was and is still saved.
            cbGateQrCodeAndPrintBill.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region 方法
        /// <summary>
        /// 加载本地打印机列表
        /// </summary>
        private void PrintTypeInit()
        {
            try
            {
                // An exception while listing printers shows one message and stops filling the
                // list.
                List<string> systemPrinter = LocalSystemPrinter.GetLocalPrinters();
                foreach (string printer in systemPrinter)
                {
                    cmbPrinterName.Items.Add(printer);
                }
            }
            catch (Exception)
            {
                MessageBoxHelper.Show("未能查询到本地系统打印设置", "提示");
            }
        }
        /// <summary>
        /// 加载界面配置信息
        /// </summary>
        private void InitParameterInfo()
        {
            // Device settings are refreshed from the database first, so the device getters below
            // return current values.
            FrontOfficeParameterSetting.UpdateDeviceSettingFromDatabase();
            //获取打印结账单份数
            string iBillsPrintAmount = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_bills_print_amount);
            // A stored value both selects the combo entry and sets the baseline. A non-numeric
            // value makes int.Parse throw, and nothing here catches it.
            if (iBillsPrintAmount != null)
            {
                cmbPrintPageCount.SelectedItem = iBillsPrintAmount;
                iCheckOutPageCount = int.Parse(iBillsPrintAmount);
            }
            else
            {
                cmbPrintPageCount.SelectedIndex = 0;
            }
            //获取是否打印结账单样式
            string payBillsPrint = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_pay_bills_print);
            if (payBillsPrint != null)
            {
                // Values other than 0 or 1 set the baseline but leave the checkbox unchanged. The
                // two settings below are handled the same way.
                iIsPayBillsNativePrint = int.Parse(payBillsPrint);
                if (iIsPayBillsNativePrint == 0)
                {
                    cbNativePrintBill.IsChecked = false;
                }
                else if (iIsPayBillsNativePrint == 1)
                {
                    cbNativePrintBill.IsChecked = true;
                }
            }
            string handDepositPrint = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_HandDeposit_Print);
            if (handDepositPrint != null)
            {
                iIsHandDepositPrint = int.Parse(handDepositPrint);
                if (iIsHandDepositPrint == 0)
                {
                    cbHandDepositPrint.IsChecked = false;
                }
                else if (iIsHandDepositPrint == 1)
                {
                    cbHandDepositPrint.IsChecked = true;
                }
            }
            string iKeepHandPrint = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_KeepHand_Print);
            if (iKeepHandPrint != null)
            {
                iIsKeepHandPrint = int.Parse(iKeepHandPrint);
                if (iIsKeepHandPrint == 0)
                {
                    cbKeepHandPrint.IsChecked = false;
                }
                else if (iIsKeepHandPrint == 1)
                {
                    cbKeepHandPrint.IsChecked = true;
                }
            }
            //获取打印类型
            string printerType = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_print_type);
            if (printerType != null)
            {
                // The stored number is used directly as SelectedIndex, matching how btnSave_Click
                // writes it.
                iPrintType = int.Parse(printerType);
                cmbPrintMode.SelectedIndex = int.Parse(printerType);
            }
            //获取打印机名称
            strPrinterName = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name);
            // When no printer name is stored, the first listed printer is selected and written at
            // once. The baseline is updated too, so the next save does not write it again.
            if ((strPrinterName != null) && (strPrinterName.Length > 0))
            {
                cmbPrinterName.SelectedItem = strPrinterName;
            }
            else
            {
                cmbPrinterName.SelectedIndex = 0;
                if (cmbPrinterName.SelectedItem != null)
                {
                    FrontOfficeParameterSetting.SetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_name, cmbPrinterName.SelectedItem.ToString());
                    strPrinterName = cmbPrinterName.SelectedItem.ToString();
                }
            }
            //获取小票打印页数
            string iPayBillsPage = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_pay_bills_page);
            if (iPayBillsPage != null)
            {
                // this. tells the field apart from the local string with the same name.
                this.iPayBillsPage = int.Parse(iPayBillsPage);
                cmbCasherBill.SelectedIndex = int.Parse(iPayBillsPage);
            }
            //获取是否打印二维码
            string showOrCode = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_pay_bills_page_show_or_code);
            if (showOrCode != null)
            {
                // This baseline decides whether btnSave_Click writes the QR flag.
                iPayBillsPageShowOrCode = int.Parse(showOrCode);
                if (iPayBillsPageShowOrCode == 0)
                {
                    cbPrintORCode.IsChecked = false;
                }
                else if (iPayBillsPageShowOrCode == 1)
                {
                    cbPrintORCode.IsChecked = true;
                }
            }
            //获取打印二维码图片
            string sORCodePath = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.v_pay_bills_page_or_code_path);
            if (sORCodePath != null)
            {
                // Both the baseline and the textbox take the stored path, so an unedited path is
                // not written again.
                strORCodePath = sORCodePath;
                txtORCodeImagePath.Text = sORCodePath;
            }
            //获取端口打印机设备信息
            string portBrand = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.i_printer_brand);
            if (!string.IsNullOrEmpty(portBrand))
            {
                // The brand is restored before the margin, so the stored margin below replaces any
                // default that cmbPortBrand_SelectionChanged sets for the brand.
                cmbPortBrand.SelectedIndex = portBrand.ConvertStringToInt();
            }
            string marginLeft = FrontOfficeParameterSetting.GetDeviceSettingForKey(FrontOfficeParameterSetting.f_checkout_bills_margin_left);
            if (!string.IsNullOrEmpty(marginLeft))
            {
                txtMarginLeft.Text = marginLeft;
            }
            //初始化快捷通道 打印结账单上打印二维码设置
            string strValue = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_enable_qrcode_passage_gate);
            // The gate QR checkbox is shown only when the gate feature flag is "1". The merge
            // checkbox is shown only when gate printing is stored as "1", and it is checked unless
            // the stored merge flag is "0".
            if (strValue != null)
            {
                iMultiPointCardConfigAutoPrint = strValue.ConvertObjectToInt();
                if (strValue == "1")//开启快捷通道功能显示
                {
                    cbGateQrCodePrintBill.Visibility = Visibility.Visible;
                    string printQrCode = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_print_qrcode_passage_gate);
                    if (printQrCode == "1")
                    {
                        cbGateQrCodePrintBill.IsChecked = true;
                        cbGateQrCodeAndPrintBill.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        cbGateQrCodePrintBill.IsChecked = false;
                        cbGateQrCodeAndPrintBill.Visibility = Visibility.Collapsed;
                    }
                    string printQrCodeMerge = DeviceParamenterSetting.GetSystemParameterSettingForKey(DeviceParamenterSetting.i_print_qrcode_merge);
                    if (printQrCodeMerge == "0")
                    {
                        cbGateQrCodeAndPrintBill.IsChecked = false;
                    }
                    else
                    {
                        cbGateQrCodeAndPrintBill.IsChecked = true;
                    }

                }
                else
                {
                    cbGateQrCodePrintBill.Visibility = Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// 选择图片路径
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnImagePath_Click(object sender, RoutedEventArgs e)
        {
            // Only fills the textbox and logs the chosen file. btnSave_Click later stores the path
            // and loads the image when the text differs from the loaded path.
            OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            openFileDialog1.Multiselect = false;
            openFileDialog1.Title = "请选择文件";
            openFileDialog1.Filter = "图片文件|*.*";
            openFileDialog1.ShowDialog();
            txtORCodeImagePath.Text = openFileDialog1.FileName;
            string contents = string.Format("[{0}(编号{1})]保存【{2}】为二维码图片,并应用成功", VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name, VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_no, openFileDialog1.FileName);
            SystemLogger.InsertLoggerToSystem("打印机设置", contents, 0);
        }
        #endregion
    }
}
