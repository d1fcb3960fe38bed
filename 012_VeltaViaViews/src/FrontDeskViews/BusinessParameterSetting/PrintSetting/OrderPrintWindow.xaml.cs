/*
 * Shows and edits the front-desk print settings: printer names, copy counts, invoice format and
 * several on/off print options, for normal bills and for 退菜 (returned-dish) bills. The constructor
 * fills the printer and choice lists. The Loaded handler then adjusts a label for the running
 * software version and reads each setting through FrontOfficeParameterSetting into its control,
 * keeping the parsed value in a matching field. On save, each control's current value is compared
 * with that cached field and only keys that differ are written back; a system log entry is then
 * added and the window closes.
 */
using QuaviNex.Log;
using ElmeVia.Modules.DeviceManager;
using ElmeVia.Modules.ParameterSetting;
using FenteTia.Template;
using GarviTro.VersionManager;
using VeltaVia.Modules.LogManager;
using VeltaVia.Modules.StaticVariables;
using VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.ParameterSetting;
using System;
using System.Collections.Generic;
using System.Windows;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.PrintSetting
{
    /// <summary>
    /// OrderPrintWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OrderPrintWindow
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public OrderPrintWindow()
        {
            // InitializeComponent must come first because every later line in the constructor
            // touches controls it creates.
            InitializeComponent();

            // Every cached value starts at -1 (null for printer names). Saved checkbox values are
            // always 0 or 1 and saved copy counts 1 to 5, so a setting missing from storage always
            // differs on save and gets written.
            m_nCashInvoiceFormat = -1;          //发票格式
            m_strPrintName = null;              //打印机
            m_nPrintPageCount = -1;             //打印单据联数
            m_nClockBillPrint = -1;             //钟点房在账单上打印
            m_nNativePrint = -1;                //收银是否打印
            m_nTotalDocuments = -1;             //是否总账分单

            m_nBackItemPrint = -1;              //退菜是否打印
            m_strBackItemPrintName = null;      //退菜打印机
            m_nBackItemCasher = -1;             //退菜发票格式
            m_nBackItemPrintPageCount = -1;     //退菜打印单据联数

            m_nProjectTypePrint = -1;           //结帐单打印项目类型
            m_nAlonePrint = -1;                 //单独打印工单
            m_hProjectTypePrintTui = -1;        //退菜结帐单是否打印项目类型
            m_nAlonePrintTicket = -1;           //收银小票是否单独打印

            // Printers must already be in both printer combos before the Loaded handler runs,
            // since SetUIValueFormDataBase selects a stored name in these lists or falls back to
            // their index 0.
            LoadPrintDevice();

            #region 加载打印机

            // The copy-count choices are the strings "1" to "5". Load selects by the stored string
            // and save turns the selection back into a number with int.Parse, so the items must
            // stay numeric text.
            this.cmbPrintPageCount.Items.Clear();
            this.cmbPrintPageCount.Items.Add("1");
            this.cmbPrintPageCount.Items.Add("2");
            this.cmbPrintPageCount.Items.Add("3");
            this.cmbPrintPageCount.Items.Add("4");
            this.cmbPrintPageCount.Items.Add("5");

            // Index 0 ("1") is what shows until a stored value is applied on load.
            this.cmbPrintPageCount.SelectedIndex = 0;
            // Order matters: index 0 is 有发票 and index 1 is 无发票. The stored invoice format is this
            // index itself, both when loading and when saving.
            this.cmbCasherBill.Items.Add("有发票");
            this.cmbCasherBill.Items.Add("无发票");

            // Selecting by the same string value picks index 0, the same as SelectedIndex = 0.
            this.cmbCasherBill.SelectedItem = "有发票";

            // Same 1–5 list and default as the bill copy count, here for the returned-dish bill.
            this.cmbBackItemPrintPageCount.Items.Clear();
            this.cmbBackItemPrintPageCount.Items.Add("1");
            this.cmbBackItemPrintPageCount.Items.Add("2");
            this.cmbBackItemPrintPageCount.Items.Add("3");
            this.cmbBackItemPrintPageCount.Items.Add("4");
            this.cmbBackItemPrintPageCount.Items.Add("5");

            this.cmbBackItemPrintPageCount.SelectedIndex = 0;
            // Same index-coded choice as cmbCasherBill, but stored under i_BackItemCasher.
            this.cmbBackItemCasher.Items.Add("有发票");
            this.cmbBackItemCasher.Items.Add("无发票");

            this.cmbBackItemCasher.SelectedItem = "有发票";
            #endregion 加载打印机
        }
        /// <summary>
        /// Each field below holds the value last read from, or written to, the settings store for
        /// one control. btnSave_Click compares the control against it to decide whether that key
        /// needs writing.
        /// </summary>
        private int m_nCashInvoiceFormat;
        private string m_strPrintName;

        /// <summary>
        /// Parsed from i_bills_print_count on load; stays -1 when that key is absent.
        /// </summary>
        private int m_nPrintPageCount;

        private int m_nNativePrint;

        private int m_nClockBillPrint;

        private int m_nTotalDocuments;

        private int m_nBackItemPrint;

        /// <summary>
        /// Backs cbProjectTypePrintTui and is stored under i_project_type_tui_print.
        /// </summary>
        private int m_hProjectTypePrintTui;

        private string m_strBackItemPrintName;

        private int m_nBackItemCasher;

        private int m_nBackItemPrintPageCount;

        /// <summary>
        /// 结帐单打印项目类型
        /// </summary>
        private int m_nProjectTypePrint;

        /// <summary>
        /// 单独打印工单
        /// </summary>
        private int m_nAlonePrint;

        /// <summary>
        /// 收银小票是否单独打印
        /// </summary>
        private int m_nAlonePrintTicket;

        /// <summary>
        /// 界面加载完成事件
        /// </summary>
        private void this_Loaded(object sender, RoutedEventArgs e)
        {
             // Runs before the values are loaded, but it only changes a checkbox label, so its
             // order relative to SetUIValueFormDataBase does not affect any loaded value.
             SwitchOverFacilityMode();
             SetUIValueFormDataBase();
        }

        /// <summary>
        /// 从数据库读取数据显示在界面上
        /// </summary>
        private void SetUIValueFormDataBase()
        {
            // Called before any read below, so every GetGeneralSettingForKey lookup in this method
            // works on freshly reloaded settings.
            FrontOfficeParameterSetting.UpdateGeneralSettingFromDatabase();
            string strBillsPrintCount = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_bills_print_count);
            // A null result means the key is not stored. The field then stays -1, so the next save
            // writes whatever copy count is showing.
            if (strBillsPrintCount != null)
            {
                this.cmbPrintPageCount.SelectedItem = strBillsPrintCount;
                // int.Parse throws on non-numeric text and nothing here catches it, so a malformed
                // stored value stops the rest of this load.
                this.m_nPrintPageCount = int.Parse(strBillsPrintCount);
            }
            else
            {
                this.cmbPrintPageCount.SelectedIndex = 0;
            }

            string strBeAlonePrintBills = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_bealone_bills_print);
            if (strBeAlonePrintBills != null)
            {
                this.m_nNativePrint = int.Parse(strBeAlonePrintBills);
                // Only 0 and 1 change the checkbox. Any other stored number leaves the box as the
                // XAML set it, while the field keeps that number, so save sees a difference and
                // writes 0 or 1. Example: a stored "2" with the box left unchecked is saved as
                // "0".
                if (this.m_nNativePrint == 0)
                {
                    this.cbNativePrintBill.IsChecked = false;
                }
                else if (this.m_nNativePrint == 1)
                {
                    this.cbNativePrintBill.IsChecked = true;
                }
            }

            this.m_strPrintName = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.strPrintName);
            // A missing or empty stored name falls back to the first listed printer.
            if (this.m_strPrintName != null && this.m_strPrintName.Length > 0)
            {
                // The stored name stays cached in m_strPrintName, so save writes this key only if
                // the user picks a different entry.
                this.cmbPrinterName.SelectedItem = this.m_strPrintName;
            }
            else
            {
                // With no printers listed, the combo is empty, SelectedItem stays null, and
                // nothing is stored or cached.
                this.cmbPrinterName.SelectedIndex = 0;
                if (this.cmbPrinterName.SelectedItem != null)
                {
                    // The fallback printer is written to storage right away, during load, and also
                    // cached, so a later save does not write it a second time.
                    FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.strPrintName, this.cmbPrinterName.SelectedItem.ToString());
                    m_strPrintName = this.cmbPrinterName.SelectedItem.ToString();
                }
            }
            string strPrintformat = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_Printformat);
            if (strPrintformat != null)
            {
                this.m_nCashInvoiceFormat = int.Parse(strPrintformat);
                // The stored number is used directly as the list index: "0" selects 有发票 and "1"
                // selects 无发票.
                this.cmbCasherBill.SelectedIndex = this.m_nCashInvoiceFormat;
            }

            string strClockBillPrint = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_clock_bill_print);
            if (strClockBillPrint != null)
            {
                this.m_nClockBillPrint = int.Parse(strClockBillPrint);
                // Same 0/1 mapping as cbNativePrintBill; other numbers leave the box unchanged and
                // force a write on save.
                if (this.m_nClockBillPrint == 0)
                {
                    this.cbclockPrintBill.IsChecked = false;
                }
                else if (this.m_nClockBillPrint == 1)
                {
                    this.cbclockPrintBill.IsChecked = true;
                }
            }

            string strTotalDocumentsPrint = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_totalDocumentsPrint);
            if (strTotalDocumentsPrint != null)
            {
                this.m_nTotalDocuments = int.Parse(strTotalDocumentsPrint);
                // Same 0/1 mapping for the total-documents option.
                if (this.m_nTotalDocuments == 0)
                {
                    this.totalDocumentsPrint.IsChecked = false;
                }
                else if (this.m_nTotalDocuments == 1)
                {
                    this.totalDocumentsPrint.IsChecked = true;
                }
            }

            #region 退菜相关参数

            // The returned-dish settings follow the same patterns as above: checkboxes map 0/1,
            // the printer falls back to the first entry, the invoice format is an index, and the
            // copy count is matched as text.
            string strBackItemPrint = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_back_item_print);
            if (strBackItemPrint != null)
            {
                this.m_nBackItemPrint = int.Parse(strBackItemPrint);
                if (this.m_nBackItemPrint == 0)
                {
                    this.cbBackItemPrint.IsChecked = false;
                }
                else if (this.m_nBackItemPrint == 1)
                {
                    this.cbBackItemPrint.IsChecked = true;
                }
            }

             string strProjectTypePrintTui = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_project_type_tui_print);
            if (strProjectTypePrintTui != null)
            {
                this.m_hProjectTypePrintTui = int.Parse(strProjectTypePrintTui);
                // Same 0/1 mapping, kept in m_hProjectTypePrintTui for the comparison in
                // btnSave_Click.
                if (this.m_hProjectTypePrintTui == 0)
                {
                    this.cbProjectTypePrintTui.IsChecked = false;
                }
                else if (this.m_hProjectTypePrintTui == 1)
                {
                    this.cbProjectTypePrintTui.IsChecked = true;
                }
            }

            // Read independently of the bill printer, so the two keys may name different printers.
            this.m_strBackItemPrintName = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.strBackItemPrintName);
            if (this.m_strBackItemPrintName != null && this.m_strBackItemPrintName.Length > 0)
            {
                this.cmbBackItemPrinterName.SelectedItem = this.m_strBackItemPrintName;
            }
            else
            {
                // Same first-entry fallback as the bill printer, also written immediately and
                // cached.
                this.cmbBackItemPrinterName.SelectedIndex = 0;
                if (this.cmbBackItemPrinterName.SelectedItem != null)
                {
                    FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.strBackItemPrintName, this.cmbBackItemPrinterName.SelectedItem.ToString());
                    m_strBackItemPrintName = this.cmbBackItemPrinterName.SelectedItem.ToString();
                }
            }
            string strBackItemCasher = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_BackItemCasher);
            if (strBackItemCasher != null)
            {
                this.m_nBackItemCasher = int.Parse(strBackItemCasher);
                this.cmbBackItemCasher.SelectedIndex = this.m_nBackItemCasher;
            }

            string strBackItemPrintPageCount = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_back_item_print_page_count);
            if (strBackItemPrintPageCount != null)
            {
                // Selected by the stored text, as for cmbPrintPageCount, while the parsed number
                // is cached for comparison.
                this.cmbBackItemPrintPageCount.SelectedItem = strBackItemPrintPageCount;
                this.m_nBackItemPrintPageCount = int.Parse(strBackItemPrintPageCount);
            }
            else
            {
                this.cmbBackItemPrintPageCount.SelectedIndex = 0;
            }
            #endregion 退菜相关参数

            //打印结帐单是否打印项目类型
            string strProjectTypePrint = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_project_type_print);
            if (strProjectTypePrint != null)
            {
                this.m_nProjectTypePrint = int.Parse(strProjectTypePrint);
                // Same 0/1 mapping for the bill's item-type option.
                if (this.m_nProjectTypePrint == 0)
                {
                    this.cbProjectTypePrint.IsChecked = false;
                }
                else if (this.m_nProjectTypePrint == 1)
                {
                    this.cbProjectTypePrint.IsChecked = true;
                }
            }
             
            //工单单独打印功能
            string strAlonePrint = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_alone_print_work_order);
            if (strAlonePrint != null)
            {
                this.m_nAlonePrint = int.Parse(strAlonePrint);
                // Same 0/1 mapping for printing work orders on their own.
                if (this.m_nAlonePrint == 0)
                {
                    this.cbAlonePrintWorkOrder.IsChecked = false;
                }
                else if (this.m_nAlonePrint == 1)
                {
                    this.cbAlonePrintWorkOrder.IsChecked = true;
                }
            }

            //是否单独打印收银小票
            string strAlonePrintTicket = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.i_alone_print_ticket);
            if(strAlonePrintTicket != null)
            {
                m_nAlonePrintTicket =int.Parse(strAlonePrintTicket);
                // Unlike the other checkboxes, any stored value other than 1, including unexpected
                // numbers, clears this box.
                if (this.m_nAlonePrintTicket == 1)
                {
                    this.cbAlonePrintTicket.IsChecked = true;
                }
                else
                {
                    this.cbAlonePrintTicket.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// 加载打印机
        /// </summary>
        private void LoadPrintDevice()
        {
            // Both printer combos receive the same list in the same order, so index 0 is the same
            // printer in each.
            try
            {
                //获得所有打印机
                List<string> plist = LocalSystemPrinter.GetLocalPrinters();
                foreach (string item in plist)
                {
                    //打印机名称
                    this.cmbPrinterName.Items.Add(item);
                    this.cmbBackItemPrinterName.Items.Add(item);
                }
            }
            catch (Exception)
            {
                // Any exception while enumerating printers is reported in a message box and
                // loading continues. If the enumeration itself failed, both combos stay empty.
                FenteTia.MessageBoxs.ZenrarenMessageBox.Show("打印机不存在，请检查系统打印机状态！", "提示");
            }
        }

        /// <summary>
        ///  加载小票机名称
        /// </summary>
        private void LoadTicketPrinterDevice()
        {
            LogHelper.WriteInfoLog(typeof(OrderPrintWindow), "调用OrderPrintWindow.LoadTicketPrinterDevice()");
            #region 加载打印机
            try
            {
                // SelectedIndex below 1 covers both no selection (-1) and the first entry. Only
                // then is the stored port name, if any, placed in the combo's text; otherwise the
                // first entry is selected.
                if (this.cmbPort.SelectedIndex < 1)
                {
                    string strComName = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.v_ltpport_name);
                    if (!string.IsNullOrEmpty(strComName))
                    {
                        cmbPort.Text = strComName;
                    }
                    else
                    {
                        this.cmbPort.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is logged when one exists, otherwise the outer
                // one; the whole exception is passed to the logger as well.
                string errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogHelper.WriteErrorLog(typeof(OrderPrintWindow), "OrderPrintWindow.LoadTicketPrinterDevice()发生错误:" + errMsg, ex);
            }
            #endregion 加载打印机
            LogHelper.WriteInfoLog(typeof(OrderPrintWindow), "OrderPrintWindow.LoadTicketPrinterDevice()方法执行结束");
        }

        /// <summary>
        /// 下拉框值改变时，分解对应的值
        /// </summary>
        private void cmbPort_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Entry 0 is skipped; only later entries call OpenLTP.
            if (this.cmbPort.SelectedIndex > 0)
            {
                OpenLTP();
            }
        }

        /// <summary>
        /// 小票机
        /// </summary>
        private bool OpenLTP()
        {
            bool isOpen = true;
            return isOpen;
        }

        /// <summary>
        /// 保存 
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            #region 保存业务参数
            // Save mirrors the load. Each control's value is compared with the field cached at
            // load, and its key is written only when the two differ.
            if (this.cmbPrintPageCount.SelectedItem != null)
            {
                // The items are "1" to "5", so this parse cannot fail. Example: choosing "3" when
                // the cached value is 2 writes "3".
                int nValue = int.Parse(this.cmbPrintPageCount.SelectedItem.ToString());
                if (this.m_nPrintPageCount != nValue)
                {
                    FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_bills_print_count, nValue.ToString());
                }
            }

            // GetValueOrDefault turns an indeterminate (null) IsChecked into false, so such a box
            // saves as 0.
            int bCheckValue = this.cbNativePrintBill.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (this.m_nNativePrint != bCheckValue)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_bealone_bills_print, bCheckValue.ToString());
            }

            if (this.cmbPrinterName.SelectedItem != null)
            {
                // Compared as text with the name cached at load, or with the name chosen by the
                // load fallback.
                if (this.m_strPrintName != this.cmbPrinterName.SelectedItem.ToString())
                {
                    FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.strPrintName, this.cmbPrinterName.SelectedItem.ToString());
                }
            }

            // Checked saves 1 and unchecked saves 0; a cached -1 from a missing key always forces
            // a write.
            int nClockBillCheckValue = this.cbclockPrintBill.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (m_nClockBillPrint != nClockBillCheckValue)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_clock_bill_print, nClockBillCheckValue.ToString());
            }

            // Writes the index itself, matching how load reads it. With the key missing, the
            // cached -1 differs from any selection, so 0 or 1 is stored.
            if (m_nCashInvoiceFormat != this.cmbCasherBill.SelectedIndex)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_Printformat, this.cmbCasherBill.SelectedIndex.ToString());
            }


            int nTotalDocumentsCheckValue = this.totalDocumentsPrint.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (this.m_nTotalDocuments != nTotalDocumentsCheckValue)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_totalDocumentsPrint, nTotalDocumentsCheckValue.ToString());
            }
            #region 退菜相关参数

            // Same checkbox-to-0/1 comparison for printing returned-dish bills.
            int nBackItemPrintType = this.cbBackItemPrint.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (this.m_nBackItemPrint != nBackItemPrintType)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_back_item_print, nBackItemPrintType.ToString());
            }

            // Index-coded like cmbCasherBill, compared with the index cached from
            // i_BackItemCasher.
            if (this.m_nBackItemCasher != this.cmbBackItemCasher.SelectedIndex)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_BackItemCasher, this.cmbBackItemCasher.SelectedIndex.ToString());
            }

            if (this.cmbBackItemPrinterName.SelectedItem != null)
            {
                // Compared with the cached returned-dish printer, independently of the bill
                // printer.
                if (this.m_strBackItemPrintName != this.cmbBackItemPrinterName.SelectedItem.ToString())
                {
                    FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.strBackItemPrintName, this.cmbBackItemPrinterName.SelectedItem.ToString());
                }
            }

            if (this.cmbBackItemPrintPageCount.SelectedItem != null)
            {
                // Same numeric comparison as the bill copy count, against
                // m_nBackItemPrintPageCount.
                int nValue = int.Parse(this.cmbBackItemPrintPageCount.SelectedItem.ToString());
                if (this.m_nBackItemPrintPageCount != nValue)
                {
                    FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_back_item_print_page_count, nValue.ToString());
                }
            }
            #endregion 退菜相关参数

            //打印结帐单项目类型
            int nProjectTypePrintValue = this.cbProjectTypePrint.IsChecked.GetValueOrDefault() ? 1 : 0;
            // Same 0/1 comparison; the button shown by cbProjectTypePrint_Checked does not affect
            // what is saved here.
            if (m_nProjectTypePrint != nProjectTypePrintValue)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_project_type_print, nProjectTypePrintValue.ToString());
            }
         
            //工单单独打印
            int nAlonePrintValue = this.cbAlonePrintWorkOrder.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (this.m_nAlonePrint != nAlonePrintValue)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_alone_print_work_order, nAlonePrintValue.ToString());
            }

            //退菜结帐单打印项目类型
            int nProjectTypePrintTuiVlue = this.cbProjectTypePrintTui.IsChecked.GetValueOrDefault() ? 1 : 0;
            // Compared with m_hProjectTypePrintTui, which load filled from
            // i_project_type_tui_print.
            if (this.m_hProjectTypePrintTui != nProjectTypePrintTuiVlue)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_project_type_tui_print, nProjectTypePrintTuiVlue.ToString());
            }

            //是否单独打印收银小票
            int nTicketPrintValue = this.cbAlonePrintTicket.IsChecked.GetValueOrDefault() ? 1 : 0;
            // Load cleared this box for any value other than 1. A stored value such as 2 therefore
            // saves back as 0.
            if(this.m_nAlonePrintTicket != nTicketPrintValue)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.i_alone_print_ticket,nTicketPrintValue.ToString());
            }

            // The log entry is added on every save, whether or not any key above was actually
            // written.
            string strDetails = string.Format("操作员 :{0} ,工号:{1} 打印设置信息发生改变",
                PublicVariables.CurrentUser.v_name, PublicVariables.CurrentUser.v_no);
            SystemLogger.InsertLoggerToSystem("收银参数设置", strDetails, 0);
            #endregion 保存业务参数
            // Closing is the last step, after all writes and the log entry.
            this.Close();
        }

        /// <summary>
        /// 结帐单项目类型
        /// </summary>
        private void SettingItemsType_Click(object sender, RoutedEventArgs e)
        {
            // Opens the item-type selector in OrderPrint mode, for the normal bill;
            // SettingItemsTypeTui_Click opens it in TuiOrderPrint mode.
            SelectItemsTypeSetting sets = new SelectItemsTypeSetting();
            // Owned by the application's current window rather than by this window.
            sets.Owner = PublicVariables.CurrentWindow;
            sets.m_showType = SelectItemsTypeSetting.showType.OrderPrint;
            // ShowDialog blocks until the selector closes, and nothing from it is read back here.
            sets.ShowDialog();
        }

        private void cbProjectTypePrint_Checked(object sender, RoutedEventArgs e)
        {
            // The item-type button is shown only while cbProjectTypePrint is checked.
            ButtonProjectType.Visibility = Visibility.Visible;
        }

        private void cbProjectTypePrint_Unchecked(object sender, RoutedEventArgs e)
        {
            // Hidden still reserves the button's layout space, so the surrounding controls do not
            // shift.
            ButtonProjectType.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 切换收银设置项显示模式
        /// </summary>
        private void SwitchOverFacilityMode()
        {
            // Only the Mb version changes anything, by widening the clock-room checkbox label.
            // Every other version keeps the XAML text.
            switch (PublicVariables.CurrentVersion.CurrentSoftVersion)
            {
                case SoftVersionType.Moderate:
                    break;

                case SoftVersionType.Red:
                    break;

                case SoftVersionType.Lite:
                    break;

                case SoftVersionType.Shuju:
                    break;

                case SoftVersionType.Mb:
                    this.cbclockPrintBill.Content = "钟点房/临时房在账单上打印";
                    break;
            }
        }

        private void cbProjectTypePrint_Checked_1(object sender, RoutedEventArgs e)
        {
            // Same show/hide behavior as cbProjectTypePrint_Checked, but for ButtonProjectTypeTui.
            ButtonProjectTypeTui.Visibility = Visibility.Visible;
        }

        private void cbProjectTypePrint_Unchecked_1(object sender, RoutedEventArgs e)
        {
            // Hidden, not Collapsed, so the layout does not shift.
            ButtonProjectTypeTui.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 退菜结帐单项目类型
        /// </summary>
        private void SettingItemsTypeTui_Click(object sender, RoutedEventArgs e)
        {
            // Same as SettingItemsType_Click except for the TuiOrderPrint mode.
            SelectItemsTypeSetting sets = new SelectItemsTypeSetting();
            sets.Owner = PublicVariables.CurrentWindow;
            sets.m_showType = SelectItemsTypeSetting.showType.TuiOrderPrint;
            sets.ShowDialog();
        }
    }
}
