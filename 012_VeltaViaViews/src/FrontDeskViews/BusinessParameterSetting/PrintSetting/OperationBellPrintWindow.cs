/*
 * Edits the printer settings for the clock-up slip: which printer, how many copies, which slip
 * format, and whether one consumption bill is printed as well. The constructor fills the printer,
 * copy-count and format lists. Window_Loaded then reads each stored setting, selects the matching
 * entry and keeps the value it read in a field. btnSave_Click compares every control against its
 * field and writes a setting only where the two differ, so a field still at -1 or null causes the
 * current selection to be written.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ElmeVia.Modules.DeviceManager;
using ElmeVia.Modules.ParameterSetting;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.PrintSetting
{
    /// <summary>
    /// OperationBellPrintWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OperationBellPrintWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 上钟单格式类型
        /// </summary>
        int FormatType = -1;

        /// <summary>
        /// Holds the printer name read in Window_Loaded, or the first printer when none was stored;
        /// btnSave_Click writes a new name only when the selection differs from it.
        /// </summary>
        string PrinterName = null;
        /// <summary>
        /// 上钟单打印张数
        /// </summary>
        int DownPrintNum = -1;
        /// <summary>
        /// 加打一张消费单
        /// </summary>
        int UpAlsoPrintBill = -1;
        public OperationBellPrintWindow()
        {
            // The combo boxes must exist before AddPrinterToCombApp and the list fills below can
            // use them.
            InitializeComponent();
            AddPrinterToCombApp();
            cmbUpClockPrintPageCount.Items.Clear();
            // Entry 0 stands for one copy and is not a number, so btnSave_Click derives its count
            // from the index; the other entries are parsed as numbers.
            cmbUpClockPrintPageCount.Items.Add("单张");
            cmbUpClockPrintPageCount.Items.Add("2");
            cmbUpClockPrintPageCount.Items.Add("3");
            cmbUpClockPrintPageCount.Items.Add("4");
            cmbUpClockPrintPageCount.Items.Add("5");
            //默认0
            cmbUpClockPrintPageCount.SelectedIndex = 0;
            // Each format entry's position is the stored format type, 0 for the first and 1 for
            // the 80mm one, because Window_Loaded and btnSave_Click use SelectedIndex directly.
            cmbUpClockCasherBill.Items.Add("电脑打印单");
            cmbUpClockCasherBill.Items.Add("80mm筛纸打印单");
            cmbUpClockCasherBill.SelectedItem = this.cmbUpClockCasherBill.Items[0];
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs before any key is read, so the fields filled below reflect the stored settings
            // and serve as the baseline for btnSave_Click.
            FrontOfficeParameterSetting.UpdateGeneralSettingFromDatabase();
            //获取打印单张数
            string I_Up_clock_print_countinfo = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_Up_clock_print_count);
            if (I_Up_clock_print_countinfo != null)
            {
                // Selects the entry whose text equals the stored value, e.g. "3"; the parsed
                // number goes to DownPrintNum for comparison on save.
                this.cmbUpClockPrintPageCount.SelectedItem = I_Up_clock_print_countinfo;
                DownPrintNum = int.Parse(I_Up_clock_print_countinfo);
            }
            else
            {
                //默认0
                this.cmbUpClockPrintPageCount.SelectedIndex = 0;
            }

            PrinterName = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.strUpClockPrintName);
            if (PrinterName != null && PrinterName.Length > 0)
            {
                this.cmbUpClockPrint.SelectedItem = PrinterName;
            }
            else
            {
                // With no stored printer, the first listed printer is chosen and stored at once,
                // and PrinterName is set to match, so saving without changing it writes nothing
                // more. If the list is empty, nothing is stored and PrinterName stays as read.
                this.cmbUpClockPrint.SelectedIndex = 0;

                //上钟单默认选择打印机，检测到第一个打印机的状态和名称
                if (this.cmbUpClockPrint.SelectedItem != null)
                {
                    FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.strUpClockPrintName, this.cmbUpClockPrint.SelectedItem.ToString());
                    PrinterName = this.cmbUpClockPrint.SelectedItem.ToString();
                }
            }
            //获取上钟单格式类型
            string formatType = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_UpClockPrintformatType);
            if (formatType != null)
            {
                // The stored number is used directly as the list position, so it must be 0 or 1 to
                // match an entry.
                this.FormatType = int.Parse(formatType);
                this.cmbUpClockCasherBill.SelectedIndex = this.FormatType;
            }
            string UpAlsoPrintBillinfo = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_cbUpClockPrintBill);
            if (UpAlsoPrintBillinfo != null)
            {
                UpAlsoPrintBill = int.Parse(UpAlsoPrintBillinfo);
                // Only 0 and 1 change the check box; any other stored number leaves it as it is,
                // though the number is still kept for comparison.
                if (this.UpAlsoPrintBill == 0)
                {
                    this.cbUpClockPrintBill.IsChecked = false;
                }
                else if (this.UpAlsoPrintBill == 1)
                {
                    this.cbUpClockPrintBill.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// 加载打印机列表
        /// </summary>
        private void AddPrinterToCombApp()
        {
            try
            {
                #region 加载本机打印机
                // If listing fails, a message is shown and the printer list stays empty, so
                // Window_Loaded finds no item to select.
                List<string> printerList = LocalSystemPrinter.GetLocalPrinters();
                foreach (string str in printerList)
                {
                    this.cmbUpClockPrint.Items.Add(str);
                }
                #endregion
            }
            catch (Exception)
            {
                MessageBoxHelper.ShowMessageBox("加载打印机列表失败", "提示");
            }
        }
        /// <summary>
        /// 加载打印口
        /// </summary>
        private void AddPortToCombApp()
        {
            QuaviNex.Log.LogHelper.WriteInfoLog(typeof(OperationBellPrintWindow), "开始加载打印口");
            try
            {
                //判断如果没有选择ComboxBox。需要设定默认值
                if (this.cmbUpClockPort.SelectedIndex < 1)
                {
                    string defaultPort = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.v_ltpport_name);
                    if (!string.IsNullOrEmpty(defaultPort))
                    {
                        //如果存在默认值，自动选择就显示默认值
                        this.cmbUpClockPort.Text = defaultPort;
                    }
                    else
                    {
                        //如果不存在默认值，自动选择第一个值
                        this.cmbUpClockPort.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception exp)
            {
                string message = exp.InnerException == null ? exp.Message : exp.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(typeof(OperationBellPrintWindow), "加载打印口时出错" + message, exp);
            }
            QuaviNex.Log.LogHelper.WriteInfoLog(typeof(OperationBellPrintWindow), "加载打印口结束");
        }
        /// <summary>
        /// 如选择了其他串口，需要校验此串口类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbCusListPrintMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.cmbUpClockPort.SelectedIndex > 0)
            {
                SetCustomListPrintMethodWhenSelectThePort();
            }
        }

        /// <summary>
        /// 打印方式选择后的检测
        /// </summary>
        /// <returns>bool</returns>
        private bool SetCustomListPrintMethodWhenSelectThePort()
        {
            bool result = true;
            return result;
        }

        /// <summary>
        /// 保存上钟点参数设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (this.cmbUpClockPrintPageCount.SelectedItem != null)
            {
                int tempValue;
                // Selecting "3" parses to 3, while the first entry fails to parse and gives index
                // 0 + 1 = 1. The count is written only when it differs from DownPrintNum, which is
                // -1 when nothing was stored.
                if (!int.TryParse(this.cmbUpClockPrintPageCount.SelectedItem.ToString(), out tempValue))
                {
                    // The first entry is a text label for a single page; its count follows its position.
                    tempValue = this.cmbUpClockPrintPageCount.SelectedIndex + 1;
                }
                if (DownPrintNum != tempValue)
                {
                    FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_Up_clock_print_count, tempValue.ToString());
                }
            }
            // A null selection, as with no printers, skips the write instead of storing an empty
            // name.
            if (this.cmbUpClockPrint.SelectedItem != null
            && PrinterName != this.cmbUpClockPrint.SelectedItem.ToString())
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.strUpClockPrintName, this.cmbUpClockPrint.SelectedItem.ToString());
            }
            // FormatType is -1 when no format was stored, so in that case the current index is
            // always written.
            if (this.FormatType != this.cmbUpClockCasherBill.SelectedIndex)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_UpClockPrintformatType, this.cmbUpClockCasherBill.SelectedIndex.ToString());
            }

            // An unset check box, where IsChecked is null, counts as unchecked and is saved as 0.
            int ChceckBoxResult = this.cbUpClockPrintBill.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (this.UpAlsoPrintBill != ChceckBoxResult)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_cbUpClockPrintBill, ChceckBoxResult.ToString());
            }
            //记录日志
            string message = string.Format("用户[{0}:{1}]，保存班长签到参数值！", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            // The log entry is written on every save, whether or not any setting changed, and the
            // window closes right after.
            SystemLogger.InsertLoggerToSystem("钟道参数", message, 0);
            this.Close();
        }

    }
}
