/*
 * Lets the operator choose the printer and the receipt layout for on-site hand-tag printing, and
 * stores both as general front-office settings. On load it fills the printer list from the
 * installed local printers and refreshes settings from the database. It then selects the stored
 * printer and layout index and remembers them in two fields. Saving compares the current
 * selections with those remembered values, writes only what changed, and closes. Cancel closes
 * without writing anything.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FenteTia.Template;
using VeltaVia.ViewModel;
using ElmeVia.Models;
using ElmeVia.Modules.PrintManagerHelper;
using QuaviNex.Common;

namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    /// <summary>
    /// BeOnTheSceneHandSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BeOnTheSceneHandSettingWindow : WindowBase
    {
        /// <summary>
        /// 现场打印机名称
        /// </summary>
        private string localPrinterName = null;

        /// <summary>
        /// 小票打印样式
        /// </summary>
        private int localPrintMode = 0;

        public BeOnTheSceneHandSettingWindow()
        {
            this.InitializeComponent();
        }

        private void WindowSmallTaskPriceAdjust_Loaded(object sender, RoutedEventArgs e)
        {
            // Printers are listed first so that the stored printer name can be selected from them
            // further down.
            this.GetAllLocalPrinterName();
           
            //加载小票打印样式
            this.comboBoxPrintMode.Items.Add("普通模式");
            // The layout's position in this list is what gets stored: 0 for normal mode and 1 for
            // special mode (B).
            this.comboBoxPrintMode.Items.Add("特殊模式(B)");

            this.comboBoxPrintMode.SelectedItem = "普通模式";
            //获取现场手牌打印机
            ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.UpdateDeviceSettingFromDatabase();
            localPrinterName = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.v_beonthescenehand_printer_name);
            if (localPrinterName != null && localPrinterName.Length > 0)
            {
                this.comboBoxPrinterName.SelectedItem = localPrinterName;
            }
            else
            {
                // With no stored printer, the first installed printer is chosen and written
                // straight back, so the setting exists even if the dialog is then cancelled. For
                // example, printers A and B give A. It is also remembered as the loaded value, so
                // a later save with A still selected writes nothing.
                this.comboBoxPrinterName.SelectedIndex = 0;
                string printerName = this.comboBoxPrinterName.SelectedItem == null ? "" : this.comboBoxPrinterName.SelectedItem.ToString();
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.v_beonthescenehand_printer_name, printerName);
                localPrinterName = printerName;
            }
            //加载小票样式
            string modelvalue = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_beonthescenehand_receipt_page_index);
            if (modelvalue != null)
            {
                // The stored layout is text holding the list index, so "1" selects special mode
                // (B). With nothing stored, localPrintMode stays 0 and normal mode remains
                // selected.
                localPrintMode = int.Parse(modelvalue);
                this.comboBoxPrintMode.SelectedIndex = localPrintMode;
            }
        }

        // 获取所有安装的本地打印机
        private void GetAllLocalPrinterName()
        {
            List<string> listPrinter = ElmeVia.Modules.DeviceManager.LocalSystemPrinter.GetLocalPrinters();
            foreach (var item in listPrinter)
            {
                comboBoxPrinterName.Items.Add(item);
            }
            // Selecting index 0 here gives a default choice before any stored printer is applied.
            comboBoxPrinterName.SelectedIndex = 0;
        }

        // 保存
        private void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            //保存本地打印机名
            string printerName = this.comboBoxPrinterName.SelectedItem == null ? "" : this.comboBoxPrinterName.SelectedItem.ToString();
            // A value is written only when it differs from what was loaded. An empty string is
            // saved when no printer is selected.
            if (localPrinterName != printerName)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(
                    ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.v_beonthescenehand_printer_name, printerName);
            }
            //保存小票打印样式
            if (localPrintMode != this.comboBoxPrintMode.SelectedIndex)
            {
                // The layout is stored as the selected index's text, so index 1 becomes "1", which
                // is the form the load handler parses.
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(
                    ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_beonthescenehand_receipt_page_index, this.comboBoxPrintMode.SelectedIndex.ToString());
            }
            MessageBoxHelper.ShowMessageBoxInfo("设置保存成功！", "提示");
            this.Close();
        }

        // 取消
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
