/*
 * Shows and saves two groups of print settings, next-bell and up-clock: printer name, page count,
 * paper format and two print check boxes. The constructor fills each combo's items. SetLastParam
 * runs on Loaded, reads every stored general setting, selects it in its control and keeps the
 * value in a field. btnSave_Click then compares each control with its field and writes a key only
 * when the value differs. It then logs the update and closes. The fields are the shared state, so
 * SetLastParam must have run before a save for "differs" to mean "changed by the user".
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using ElmeVia.Modules.DeviceManager;
using VeltaVia.Modules.StaticVariables;
using GarviTro.Common;
using VeltaVia.Modules.LogManager;
namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.PrintSetting
{
    /// <summary>
    /// NextBellPrintWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NextBellPrintWindow : WindowBase
    {
        /// <summary>
        /// Each field holds the value SetLastParam read for one setting, and btnSave_Click compares
        /// against it. A start value of -1 means nothing was read, so any control value differs and
        /// is written. For example, CasherBillPaper -1 against index 0 gives a write of "0".
        /// </summary>
        private int CasherBillPaper = -1;
        private string NextBellPrintName = null;
        private int NextBellPrintCount = -1;
        /// <summary>
        /// Unlike the others this starts at 0, but SetLastParam always overwrites it with the
        /// converted stored value.
        /// </summary>
        private int PrintNextBellClockBills = 0;
        private int NextBellPrintBill = -1;
        private int UpClockPrintCasherBillPaper = -1;
        private string UpClockPrintName = null;
        private int UpClockPrintCount = -1;
        private int UpClockPrintBill = -1;
        /// <summary>
        /// Printers are added first so that SetLastParam, run later on Loaded, can select a stored
        /// printer name among them. The paper combos depend on item order: index 0 is A4 and index
        /// 1 is 76, and that index is what gets saved.
        /// </summary>
        public NextBellPrintWindow()
        {            
            InitializeComponent();
            LoadLocalPrinter();
            cmbPrintPageCount.Items.Clear();
            cmbPrintPageCount.Items.Add("PrintCountStr");
            cmbPrintPageCount.Items.Add("TravelVoucher");
            cmbPrintPageCount.Items.Add("PrintCutTravelVoucher");
            cmbPrintPageCount.Items.Add("PrintTwoCutTravelVoucher");
            cmbPrintPageCount.Items.Add("PrintTrhreeCutTravelVoucher");
            cmbPrintPageCount.SelectedIndex = 0;            
            cmbCasherBill.Items.Add("CN_Str_Employee_Pageprinting_A4");
            cmbCasherBill.Items.Add("CN_Str_Employee_Pageprinting_76");
            cmbCasherBill.SelectedItem = "CN_Str_Employee_Pageprinting_A4";
            cmbUpClockPrintPageCount.Items.Clear();
            cmbUpClockPrintPageCount.Items.Add("PrintCountStr");
            cmbUpClockPrintPageCount.Items.Add("TravelVoucher");
            cmbUpClockPrintPageCount.Items.Add("PrintCutTravelVoucher");
            cmbUpClockPrintPageCount.Items.Add("PrintTwoCutTravelVoucher");
            cmbUpClockPrintPageCount.Items.Add("PrintTrhreeCutTravelVoucher");
            cmbUpClockPrintPageCount.SelectedIndex = 0;
            cmbUpClockCasherBill.Items.Add("CN_Str_Employee_Pageprinting_A4");
            cmbUpClockCasherBill.Items.Add("CN_Str_Employee_Pageprinting_76");
            cmbUpClockCasherBill.SelectedItem = "CN_Str_Employee_Pageprinting_A4";
        }
        /// <summary>
        /// Runs after the constructor has filled every combo, so selections made from stored
        /// settings can find their items.
        /// </summary>
        private void winPrintSetup_Loaded(object sender, RoutedEventArgs e)
        {
            SetLastParam();
        }
        private void SetLastParam()
        {
            // The refresh is called once, before every GetGeneralSettingForKey call in this
            // method.
            ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.UpdateGeneralSettingFromDatabase();
            string NextBellPrintCountStr = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_NextBell_print_count);
            if (NextBellPrintCountStr != null)
            {
                // The stored count text is matched against the combo items as a string. The parsed
                // number is kept for the change check on save.
                cmbPrintPageCount.SelectedItem = NextBellPrintCountStr;
                NextBellPrintCount = int.Parse(NextBellPrintCountStr);
            }
            else
            {
                // With no stored count the first item is selected and NextBellPrintCount stays -1,
                // so the first save writes a count.
                cmbPrintPageCount.SelectedIndex = 0;
            }
            NextBellPrintName = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.strNextBellPrintName);
            // An empty or missing name falls back to the first local printer, and that choice is
            // stored at once. It is also kept in the field, so a save without a change writes
            // nothing more. When nothing ends up selected, an empty string is stored.
            if (NextBellPrintName != null && NextBellPrintName.Length > 0)
            {
                cmbNextBellPrint.SelectedItem = NextBellPrintName;
            }
            else
            {
                cmbNextBellPrint.SelectedIndex = 0;
                string selectitem = cmbNextBellPrint.SelectedItem == null ? "" : cmbNextBellPrint.SelectedItem.ToString();
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.strNextBellPrintName, selectitem);
                NextBellPrintName = selectitem;
            }
            string PrintNextBellClockBills1 = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_all_emp_print_The_clock_bills);
            PrintNextBellClockBills = DataExtensions.ConvertStringToInt(PrintNextBellClockBills1);
            // Only the value 1 checks the box; any other number leaves it unchecked.
            cbNextAllBellPrintBill.IsChecked = PrintNextBellClockBills == 1 ? true : false;
            string CasherBillPaperStr = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_PrintformatType);
            // The stored paper value is used directly as the combo index. When it is absent,
            // CasherBillPaper stays -1 and the constructor's A4 selection (index 0) remains.
            if (CasherBillPaperStr != null)
            {
                CasherBillPaper = int.Parse(CasherBillPaperStr);
                cmbCasherBill.SelectedIndex = CasherBillPaper;
            }
            string PrintNextBell = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_cbNextBellPrintBill);
            // Only 0 and 1 set the check box. Another stored number, such as 2, is kept in
            // NextBellPrintBill while the box keeps its default state, so the next save rewrites
            // it as 0 or 1.
            if (PrintNextBell != null)
            {
                NextBellPrintBill = int.Parse(PrintNextBell);
                if (NextBellPrintBill == 0)
                {
                    cbNextBellPrintBill.IsChecked = false;
                }
                else if (NextBellPrintBill == 1)
                {
                    cbNextBellPrintBill.IsChecked = true;
                }
            }
            // The up-clock group repeats the same read pattern with its own keys, controls and
            // fields.
            string UpClockPrintCountStr = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_Up_clock_print_count);
            if (UpClockPrintCountStr != null)
            {
                cmbUpClockPrintPageCount.SelectedItem = UpClockPrintCountStr;
                UpClockPrintCount = int.Parse(UpClockPrintCountStr);
            }
            else
            {
                cmbUpClockPrintPageCount.SelectedIndex = 0;
            }
            UpClockPrintName = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.strUpClockPrintName);
            if (UpClockPrintName != null && UpClockPrintName.Length > 0)
            {
                cmbUpClockPrint.SelectedItem = UpClockPrintName;
            }
            else
            {
                // As with the next-bell printer, the first printer is stored straight away when no
                // name was saved.
                cmbUpClockPrint.SelectedIndex = 0;
                string selectitem = cmbUpClockPrint.SelectedItem == null ? "" : cmbUpClockPrint.SelectedItem.ToString();
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.strUpClockPrintName, selectitem);
                UpClockPrintName = selectitem;
            }
            string UpClockPrintCasherBill = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_UpClockPrintformatType);
            if (UpClockPrintCasherBill != null)
            {
                UpClockPrintCasherBillPaper = int.Parse(UpClockPrintCasherBill);
                cmbUpClockCasherBill.SelectedIndex = UpClockPrintCasherBillPaper;
            }
            string UpClockPrintAllBill = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_cbUpClockPrintBill);
            if (UpClockPrintAllBill != null)
            {
                UpClockPrintBill = int.Parse(UpClockPrintAllBill);
                if (UpClockPrintBill == 0)
                {
                    cbUpClockPrintBill.IsChecked = false;
                }
                else if (UpClockPrintBill == 1)
                {
                    cbUpClockPrintBill.IsChecked = true;
                }
            }
        }
        /// <summary>
        /// 加载系统打印机
        /// </summary>
        private void LoadLocalPrinter()
        {
            try
            {
                List<string> myPrinters = LocalSystemPrinter.GetLocalPrinters();
                //获取系统的打印机
                foreach (string printer in myPrinters)
                {
                    cmbNextBellPrint.Items.Add(printer);                    
                    cmbUpClockPrint.Items.Add(printer);
                }
            }
            catch (Exception)
            {
                MessageBoxHelper.Show("加载本地打印机失败", "提示");
            }
        }
        /// <summary>
        /// The stored port name is applied only while nothing past the first item is selected. The
        /// name is typed into the combo text, and a missing or empty name selects index 0. On error
        /// the inner exception's message is logged when there is one, and otherwise the outer one.
        /// </summary>
        private void LoadPortName()
        {
            QuaviNex.Log.LogHelper.WriteInfoLog(this.GetType(), "加载串口号选项 开始");
            try
            {
                if (cmbPort.SelectedIndex < 1)//第一次进入加载最后一次使用的串口号
                {
                    string portName = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.v_ltpport_name);
                    if (!string.IsNullOrEmpty(portName))
                    {
                        cmbPort.Text = portName;
                    }
                    else
                    {
                        cmbPort.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                string str = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                QuaviNex.Log.LogHelper.WriteErrorLog(this.GetType(), "加载闹钟退房打印机名称 失败" + str, ex);
            }
            QuaviNex.Log.LogHelper.WriteInfoLog(this.GetType(), "加载串口号选项 完成");
        }
        /// <summary>
        /// Index 0 and a cleared selection (-1) both skip the reader check; only later items
        /// trigger it.
        /// </summary>
        private void CmbPort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbPort.SelectedIndex > 0)
            {
                TestReader();
            }
        }
        private bool TestReader()
        {
            bool result = true;
            return result;
        }
        /// <summary>
        /// Check boxes are saved as 1 when checked and 0 when unchecked or indeterminate, because
        /// GetValueOrDefault turns null into false. Each key is written only when its control
        /// differs from the value loaded by SetLastParam.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With no selection the count falls back to "3". Item text that is not an integer
            // keeps the loaded count, or "3" when none was loaded.
            int Nextpagetype;
            if (!int.TryParse(cmbPrintPageCount.SelectedItem == null ? "3" : cmbPrintPageCount.SelectedItem.ToString(), out Nextpagetype))
            {
                Nextpagetype = NextBellPrintCount != -1 ? NextBellPrintCount : 3;
            }
            // With nothing loaded (-1), an unparsable item falls back to 3, and -1 differs from 3,
            // so "3" is written. When a count was loaded, the fallback equals it and nothing is
            // written.
            if (NextBellPrintCount != Nextpagetype)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_NextBell_print_count, Nextpagetype.ToString());
            }
            // A null selection never overwrites the stored name. Otherwise the item text is
            // compared with the name loaded, or stored, in SetLastParam.
            if (cmbNextBellPrint.SelectedItem != null && NextBellPrintName != cmbNextBellPrint.SelectedItem.ToString())
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.strNextBellPrintName, cmbNextBellPrint.SelectedItem.ToString());
            }
            int cbnextallbellprint = cbNextAllBellPrintBill.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (PrintNextBellClockBills != cbnextallbellprint)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_all_emp_print_The_clock_bills, cbnextallbellprint.ToString());
            }
            // The selected index itself is stored, so the saved value is 0 for A4 and 1 for 76. An
            // empty selection gives -1, which is compared and written the same way.
            if (CasherBillPaper != cmbCasherBill.SelectedIndex)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_PrintformatType, cmbCasherBill.SelectedIndex.ToString());
            }
            int cbnextbellprintbill = cbNextBellPrintBill.IsChecked.GetValueOrDefault() ? 1 : 0;//这里的状态要保存到数据库
            if (NextBellPrintBill != cbnextbellprintbill)//修改过再更新保存
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_cbNextBellPrintBill, cbnextbellprintbill.ToString());
            }
            // The up-clock count uses "3" when nothing is selected. It parses the item text
            // directly, with no fallback to UpClockPrintCount.
            string Updatepagetype = cmbUpClockPrintPageCount.SelectedItem == null ? "3" : cmbUpClockPrintPageCount.SelectedItem.ToString();
            int Updatepage = int.Parse(Updatepagetype);
            if (UpClockPrintCount != Updatepage)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_Up_clock_print_count, Updatepage.ToString());
            }
            // As with the next-bell printer, a null selection leaves the stored name untouched.
            if (cmbUpClockPrint.SelectedItem != null && UpClockPrintName != cmbUpClockPrint.SelectedItem.ToString())
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.strUpClockPrintName, cmbUpClockPrint.SelectedItem.ToString());
            }
            if (UpClockPrintCasherBillPaper != cmbUpClockCasherBill.SelectedIndex)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_UpClockPrintformatType, cmbUpClockCasherBill.SelectedIndex.ToString());
            }
            int upclockprintbill = cbUpClockPrintBill.IsChecked.GetValueOrDefault() ? 1 : 0;//这里的状态要保存到数据库
            if (UpClockPrintBill != upclockprintbill)//修改过再更新保存
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_cbUpClockPrintBill, upclockprintbill.ToString());
            }
            // The log entry is written on every save, even when no key changed. It reads
            // PublicVariables.CurrentUser, which must be set before saving.
            string logStr = string.Format("更新了传音设备的连接配置 操作人姓名:{0},操作人号码:{1} ", PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("更新了传音设备的连接配置", logStr, 0);
            // The window closes only after all writes and the log entry. An exception in any
            // earlier step leaves it open.
            this.Close();
        }
        private void zenrarenButtonCancel_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
