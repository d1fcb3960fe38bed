/*
 * Lets the user choose front-desk check-in printing options and stores them as general settings.
 * The constructor fills the printer list and two option lists. Window_Loaded then calls
 * LoadSetting, which refreshes the settings from the database, selects the stored values and
 * records them in the four fields. btnSave_Click compares each control with its recorded value,
 * writes only the settings that differ, then closes. The fields start at -1 or null, so a key that
 * was never loaded counts as changed and is written on save.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.GuestRoomSeting
{
    /// <summary>
    /// GuestRoomPrint.xaml 的交互逻辑
    /// </summary>
    public partial class GuestRoomPrint : WindowBase
    {
        /// <summary>
        /// Holds the last loaded print-bill flag, or -1 if none was loaded; save compares the
        /// checkbox state against it.
        /// </summary>
        int cbfontsize = -1;
        int preprintPageCount = -1;
        int format = -1;
        /// <summary>
        /// Holds the printer name that was loaded or defaulted; save writes a new name only when
        /// the selection's text differs from it.
        /// </summary>
        string _checkinname = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public GuestRoomPrint()
        {
            InitializeComponent();
            // Printers are added before LoadSetting runs, so the stored printer name can be
            // matched when it is assigned to SelectedItem.
            InitPrinterComboBox(); //加载本机安装打印机列表

            cmbCheckInPrintPageCount.Items.Clear();
            cmbCheckInPrintPageCount.Items.Add("<" + Constants.A3 + ">");
            cmbCheckInPrintPageCount.Items.Add("<" + Constants.A4 + ">");
            cmbCheckInPrintPageCount.Items.Add("<" + Constants.B3 + ">");
            cmbCheckInPrintPageCount.Items.Add("<" + Constants.B4 + ">");
            cmbCheckInPrintPageCount.Items.Add("<" + Constants.B5 + ">");
            cmbCheckInPrintPageCount.SelectedIndex = 0;

            cmbCheckInFormat.Items.Add("<" + Constants.A3 + ">");
            cmbCheckInFormat.Items.Add("<" + Constants.A4 + ">");
            cmbCheckInFormat.Items.Add("<" + Constants.B3 + ">");
            cmbCheckInFormat.Items.Add("<" + Constants.B4 + ">");
            // Selects index 0. If no format is stored, format stays -1, so save writes "0".
            cmbCheckInFormat.SelectedItem = "<" + Constants.A3 + ">";
            
        }

        /// <summary>
        /// 窗口载入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadSetting();
        }
        /// <summary>
        /// 加载本机安装打印机列表
        /// </summary>
        private void InitPrinterComboBox()
        {
            try
            {
                List<string> localPrinters = ElmeVia.Modules.DeviceManager.LocalSystemPrinter.GetLocalPrinters();
                foreach (string printer in localPrinters)
                {
                    this.cmbCheckInName.Items.Add(printer);
                }
            }
            catch (Exception)
            {
                // If listing printers throws, an error is shown and the window still opens,
                // keeping any printers already added.
                MessageBoxHelper.ShowError(Constants.A25, Constants.A24);
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            // Unchecked and indeterminate both map to 0. Example: loaded 1, now unchecked gives 0
            // != 1, so "0" is written.
            int fp = this.cbCheckInPrintBill.IsChecked.GetValueOrDefault() ? 1 : 0;
            if (cbfontsize != fp)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting
                    .i_check_in_print_bill, fp.ToString());
            }
            // The format is stored as a list index, so reordering the items in the constructor
            // changes what saved values mean.
            if (this.format != cmbCheckInFormat.SelectedIndex)
            {
                //保存格式
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting
                    .i_check_in_format, cmbCheckInFormat.SelectedIndex.ToString());
            }

            // With no selection an empty string is produced; it is written if the loaded name was
            // anything else.
            string printerName = this.cmbCheckInName.SelectedItem==null?"":this.cmbCheckInName.SelectedItem.ToString();
            if (this._checkinname != printerName)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.
                    SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.v_check_in_Name, printerName);
            }

            // The selected item is parsed as a number, and only numeric item text is written; the
            // stored setting is compared as an integer, not as text.
            string checkinPreCount = this.cmbCheckInPrintPageCount.SelectedItem == null ? "3482" : this.cmbCheckInPrintPageCount.SelectedItem.ToString();
            int icheckinprecount;
            
            if(int.TryParse(checkinPreCount, out icheckinprecount) && this.preprintPageCount != icheckinprecount)
            {
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.
                    SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_checkin_printpage_count, icheckinprecount.ToString());
            }

            
            // Closes only after every changed setting has been written.
            Close();
        }

        private void cmbPort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void LoadSetting()
        {
            // Reloads from the database before any read, so the values below reflect stored data.
            ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.UpdateGeneralSettingFromDatabase();

            //加载是否打印入住单的配置
            string v1 = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_check_in_print_bill);
            // A null value means the key is absent; cbfontsize stays -1 and the checkbox keeps its
            // designed state.
            if (v1 != null)
            {
                // int.Parse throws FormatException on non-numeric stored text, which ends
                // LoadSetting before the remaining settings load.
                cbfontsize = int.Parse(v1);
                // A number other than 0 or 1 leaves the checkbox unchanged; because cbfontsize
                // keeps that number, the next save writes 0 or 1.
                if (cbfontsize == 0)
                {
                    this.cbCheckInPrintBill.IsChecked = false;
                }
                else if (cbfontsize == 1)
                {
                    this.cbCheckInPrintBill.IsChecked = true;
                }
            }

            string checkinPreCount = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_checkin_printpage_count);
            if (checkinPreCount != null)
            {
                // The selection is matched by equality between the stored text and the item
                // values.
                this.cmbCheckInPrintPageCount.SelectedItem = checkinPreCount;
                this.preprintPageCount = int.Parse(checkinPreCount);
            }
            else
            {
                this.cmbCheckInPrintPageCount.SelectedIndex = 0;
            }

            string v3 = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.
                GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.i_check_in_format);
            if (v3 != null)
            {
                this.format = int.Parse(v3);
                // The stored index is applied as is; format keeps it for the comparison on save.
                this.cmbCheckInFormat.SelectedIndex = format;
            }

            //加载打印机配置
            this._checkinname = ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.
                 GetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.v_check_in_Name);

            // An empty name is treated like a missing one.
            if (_checkinname != null && _checkinname.Length > 0)
            {
                cmbCheckInName.SelectedItem = _checkinname;
            }
            else
            {
                // Falls back to the first printer and saves it right away, before the user presses
                // save; updating _checkinname stops btnSave_Click from writing it again unless the
                // selection changes.
                this.cmbCheckInName.SelectedIndex = 0;
                string printerName = this.cmbCheckInName.SelectedItem == null ? "" : this.cmbCheckInName.SelectedItem.ToString();
                ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.
                  SetGeneralSettingForKey(ElmeVia.Modules.ParameterSetting.FrontOfficeParameterSetting.v_check_in_Name, printerName);
                this._checkinname = printerName;
            }

          
        }

    }
}
