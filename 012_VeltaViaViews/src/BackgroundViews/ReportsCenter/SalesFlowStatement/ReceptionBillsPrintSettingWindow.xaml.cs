/*
 * Shows a print-settings dialog that lists the local printers and offers a voucher choice.
 * Clicking save copies the chosen printer name and voucher index into public fields, sets isFlag
 * and closes, so a caller reads those fields once the window closes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ElmeVia.Modules.DeviceManager;
using FenteTia.Controls.ComboBoxs;
using FenteTia.Template;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.SalesFlowStatement
{
    /// <summary>
    /// ReceptionBillsPrintSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ReceptionBillsPrintSettingWindow : WindowBase
    {
        public bool isFlag = false;
        public string printName = "";
        /// <summary>
        /// Defaults to 1, the index of 结算, which the constructor preselects; after save it holds
        /// the voucher index, 0 for 预结算 or 1 for 结算.
        /// </summary>
        public int printType = 1;
        public ReceptionBillsPrintSettingWindow()
        {
            InitializeComponent();
            InitComb();
            cmbPrintMode.Items.Add("票据");
            cmbPrintMode.SelectedItem = "票据";
            comboBoxVoucher.Items.Add("预结算");
            comboBoxVoucher.Items.Add("结算");
            comboBoxVoucher.SelectedItem = "结算";
        }

        /// <summary>
        /// 获取打印机列表
        /// </summary>
        private void InitComb()
        {
            List<string> lstDevice= LocalSystemPrinter.GetLocalPrinters();
            foreach (string item in lstDevice)
            {
                cmbPrinterName.Items.Add(item);
            }
            cmbPrinterName.SelectedIndex = 0;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            isFlag = true;
            // Falls back to an empty name when no printer is selected.
            printName = cmbPrinterName.SelectedItem?.ToString() ?? "";
            printType = comboBoxVoucher.SelectedIndex;
            this.Close();
        }
    }
}
