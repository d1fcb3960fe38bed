/*
 * Settings window for shift-handover printing. The constructor fills the printer list from the
 * local printers, the page-count choices 1 to 5 and two template choices. On load it reads the
 * saved general settings for page count, printer name and template index, selects them, and
 * remembers them in fields. Save writes back only the values that differ from those remembered
 * ones, then closes. Until the load step runs, the remembered fields hold -1 and null, so every
 * value would count as changed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using GarviTro;
using GarviTro.Common;
using FenteTia.Template;
using System.Windows.Controls;

namespace VeltaVia.Views.BackgroundViews.ReportsCenter.CashierAndShift
{
    /// <summary>
    /// HandOverPrintSetWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HandOverPrintSetWindow : WindowBase
    {
        #region 初始化

        public HandOverPrintSetWindow()
        {
            InitializeComponent();
            InitialPrinterConfig();
            // Clearing first keeps items "1" to "5" at indexes 0 to 4. The load step relies on
            // this by selecting index (count − 1).
            cmbPrintPageCount.Items.Clear();
            cmbPrintPageCount.Items.Add("1");
            cmbPrintPageCount.Items.Add("2");
            cmbPrintPageCount.Items.Add("3");
            cmbPrintPageCount.Items.Add("4");
            cmbPrintPageCount.Items.Add("5");
            cmbPrintPageCount.SelectedIndex = 0;
            // The stored format type is the selected index, not this text: 0 for the first
            // template, 1 for the second.
            cmbCasherBill.Items.Add("常用模板");
            cmbCasherBill.Items.Add("其他模板");
            cmbCasherBill.SelectedItem = "常用模板";

        }
        #endregion

        /// <summary>
        /// 初始化打印机列表
        /// </summary>
        private void InitialPrinterConfig()
        {
            try
            {
                // Any exception from the lookup leaves the printer list empty and shows a message
                // instead of failing construction.
                List<string> printerarr = ElmeVia.Modules.DeviceManager.LocalSystemPrinter.GetLocalPrinters();
                foreach (string p in printerarr)
                {
                    cmbShiftOverPrint.Items.Add(p);
                }
            }
            catch (Exception)
            {
                MessageBoxHelper.Show("未能找到本地打印机", "错误");

            }
        }

        /// <summary>
        /// These fields hold the values as loaded from settings. Save compares against them to skip
        /// writes that would change nothing.
        /// </summary>
        int currentformatType = -1;

        //记录当前设置的打印机
        string currentPrintName = null;

        //当前打印的数量页

        int currentPrintCount = -1;


        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            //加载当前参数配置
            ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.UpdateGeneralSettingFromDatabase();

         

            // For example, a stored "3" becomes 3 and selects index 2, which is item "3".
            string printcount = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_ShiftOver_print_count);
            if (printcount != null)
            {      
                currentPrintCount = printcount.ConvertStringToInt();

                cmbPrintPageCount.SelectedIndex = currentPrintCount - 1;

            }
            else {

                this.cmbPrintPageCount.SelectedIndex = 0;
            }
            currentPrintName = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.strShiftOverPrintName);

            // If no name is stored, the first printer is chosen and saved at once, so the setting
            // exists even if the window is closed without saving.
            if (currentPrintName != null && currentPrintName.Length > 0)
            {
                this.cmbShiftOverPrint.SelectedItem = currentPrintName;
            }
            else
            {
                this.cmbShiftOverPrint.SelectedIndex = 0;
                // When the printer list is empty, nothing is selected and an empty name is stored.
                string printname = this.cmbShiftOverPrint.SelectedItem == null ? "" : this.cmbShiftOverPrint.SelectedItem.ToString();
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.strShiftOverPrintName, printname);
                currentPrintName = printname;
            }

            string formatType = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_ShiftOver_PrintformatType);
            if (formatType != null)
            {

                currentformatType = formatType.ConvertStringToInt();
                // The stored value is used directly as the template index.
                this.cmbCasherBill.SelectedIndex = currentformatType;
            }
            else
            {  
                //指定默认值
                this.cmbCasherBill.SelectedIndex = 0;
            }

          
        }

        /// <summary>
        /// 保存交班单打印设置
        /// </summary>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // Written as the index string, matching how the load step reads it back.
            if (currentformatType != this.cmbCasherBill.SelectedIndex)
            {
                //保存
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_ShiftOver_PrintformatType, this.cmbCasherBill.SelectedIndex.ToString());
            }

            // An empty string when nothing is selected, so a cleared selection still differs from
            // a stored name and gets saved.
            string printname = this.cmbShiftOverPrint.SelectedItem == null ? "": this.cmbShiftOverPrint.SelectedItem.ToString();
            if (currentPrintName != printname)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.strShiftOverPrintName, printname);
            }

            // Falls back to "1" when no page count is selected.
            string ptcount = this.cmbPrintPageCount.SelectedItem == null ? "1" : this.cmbPrintPageCount.SelectedItem.ToString();

            int newPrintCount = ptcount.ConvertStringToInt();

            // For example, loaded 2 and picked "4": since 4 ≠ 2, "4" is written.
            if (currentPrintCount != newPrintCount)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_ShiftOver_print_count, newPrintCount.ToString());

            }
            // Closes whether or not any setting changed.
            base.Close();

        }
    }
}
