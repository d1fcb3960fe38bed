/*
 * Lets the user pick a ticket print mode and a local printer, and stores both as general settings.
 * The constructor fills the printer list and the two mode entries and selects the first of each.
 * On load, the stored settings are reloaded and applied over those defaults, and the applied
 * values are remembered in two fields. Saving compares the current selections with those
 * remembered values and writes only the ones that differ.
 */
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using ElmeVia.Modules.DeviceManager;
using ElmeVia.Modules.ParameterSetting;


namespace VeltaVia.Views.FrontDeskViews.GuestRoomWindow
{
    /// <summary>
    /// TicketPrintWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TicketPrintWindow : WindowBase
    {
        /// <summary>
        /// Stays -1 when no stored print type exists, so on save any selected mode index counts as
        /// changed and is written.
        /// </summary>
        private int mPrintTypeIndex = -1;
        private string mPrintName = null;
        public TicketPrintWindow()
        {
            InitializeComponent();
            getLocalPrinters();
            // The position of each entry is the value saved under ticket_print_type: 0 for preview
            // from template, 1 for direct print from template.
            comboBoxPrintMode.Items.Add("根据模板打印预览");
            comboBoxPrintMode.Items.Add("根据模板直接打印");
            comboBoxPrintMode.SelectedIndex = 0;
        }
        /// <summary>
        /// 获取本地打印机
        /// </summary>
        private void getLocalPrinters()
        {
            // Printers are added in the order returned, and index 0 becomes the default before any
            // stored printer name is applied.
            var printNames = LocalSystemPrinter.GetLocalPrinters();
            foreach (var printName in printNames)
            {
                this.comboBoxPrinterName.Items.Add(printName);
            }
            this.comboBoxPrinterName.SelectedIndex = 0;
        }
        /// <summary>
        /// 打开窗口事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            FrontOfficeParameterSetting.UpdateGeneralSettingFromDatabase();
            string printType = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.ticket_print_type);
            if (printType != null)
            {
                // The stored text must be an integer, because int.Parse throws on anything else;
                // the number is used directly as the mode index.
                mPrintTypeIndex = int.Parse(printType);
                this.comboBoxPrintMode.SelectedIndex = mPrintTypeIndex;
            }
            string printName = FrontOfficeParameterSetting.GetGeneralSettingForKey(FrontOfficeParameterSetting.ticket_print_name);
            if (printName != null && printName.Length > 0)
            {
                this.comboBoxPrinterName.SelectedItem = printName;
                mPrintName = printName;
            }
            else
            {
                // With no stored printer, the first listed printer is written to the settings at
                // once, without pressing save, and mPrintName records it so a later save does not
                // write the same name again.
                this.comboBoxPrinterName.SelectedIndex = 0;
                if (this.comboBoxPrinterName.SelectedItem != null)
                {
                    FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.ticket_print_name, this.comboBoxPrinterName.SelectedItem.ToString());
                    mPrintName = this.comboBoxPrinterName.SelectedItem.ToString();
                }
            }
        }
        /// <summary>
        /// 保存操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            int iPrintTypeIndex = comboBoxPrintMode.SelectedIndex;
            if (mPrintTypeIndex != iPrintTypeIndex)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.ticket_print_type, iPrintTypeIndex.ToString());
            }
            // With no printer selected, an empty string is compared and, if it differs, saved as
            // the printer name.
            string strPrintName = this.comboBoxPrinterName.SelectedItem == null ? "" : this.comboBoxPrinterName.SelectedItem.ToString();
            if (mPrintName != strPrintName)
            {
                FrontOfficeParameterSetting.SetGeneralSettingForKey(FrontOfficeParameterSetting.ticket_print_name, strPrintName);
            }
        }
        /// <summary>
        /// 取消操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Closing does not undo a default printer name already written during load.
            this.Close();
        }
    }
}
