/*
 * Edits one room area's print settings for the current workstation; the caller assigns
 * RoomAreaItemaModel and, optionally, IsClockOrMove before showing the window. The constructor
 * fills the installed-printer list and the fixed paper-size and bill choices. Loaded copies any
 * stored parameter into the controls, or selects first entries when none exists. Save writes the
 * controls back, either updating the existing parameter or adding a new one keyed to the area.
 * Settings are tagged with a site number looked up from this machine's MAC address, so each
 * workstation keeps its own.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenteTia.Template;
using ElmeVia.Modules.DeviceManager;
using VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure;

namespace VeltaVia.Views.FrontDeskViews.BusinessParameterSetting.PrintSetting
{
    /// <summary>
    /// RoomAreaPrintSetingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RoomAreaPrintSetingWindow : WindowBase
    {
        /// <summary>
        /// 区域模型
        /// </summary>
        public RoomAreaItemInfo RoomAreaItemaModel { get; set; }
        /// <summary>
        /// 是否钟点房或转房时设置
        /// </summary>
        public bool IsClockOrMove = false;
        /// <summary>
        /// 构造方法
        /// </summary>
        public RoomAreaPrintSetingWindow()
        {
            InitializeComponent();
            //获取打印机信息
            GetPrintInfo();
            // Paper-size entries are positional: the saved value is the index plus one, so
            // reordering or inserting entries changes what stored values mean.
            this.cmbPrintPageCount.Items.Clear();
            this.cmbPrintPageCount.Items.Add("3.6*8.4(58*76)");
            this.cmbPrintPageCount.Items.Add("7.2*8.4(105*76)");
            this.cmbPrintPageCount.Items.Add("7.2*90(105*90)");
            this.cmbPrintPageCount.Items.Add("7.2*96(105*96)");
            this.cmbPrintPageCount.Items.Add("7.2*102(105*102)");
            this.cmbPrintPageCount.SelectedIndex = 0;
            // The bill choice is also stored by position: 0 for the first entry, 1 for the second.
            this.cmbCasherBill.Items.Add("账单与水单");
            this.cmbCasherBill.Items.Add("账单");
            this.cmbCasherBill.SelectedItem = "账单与水单";
        }
        /// <summary>
        /// 获取打印机信息
        /// </summary>
        private void GetPrintInfo()
        {
            try
            {
                List<string> printerList = new List<string>();
                // A failure while listing printers is caught and reported, leaving the combo with
                // whatever was added before it, and the window still opens.
                printerList = LocalSystemPrinter.GetLocalPrinters();
                foreach (string p in printerList)
                {
                    this.cmbPrinterName.Items.Add(p);
                }
            }
            catch (Exception)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show("获取本机默认打印机失败", "提示");
            }
        }
        /// <summary>
        /// 窗体Loaded事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // This only relabels the group box and title; saving behaves the same whatever the
            // flag is.
            if (IsClockOrMove)
            {
                this.gbName.Header = "钟点房";
                this.WindowTitle = "钟点房打印设置";
            }
            // RoomAreaItemaModel must be assigned before the window loads, since it is read here
            // without a check.
            if (this.RoomAreaItemaModel.RoomAreaParameter != null)
            {
                // The stored amount is one-based: a stored 2 selects index 1, the second paper
                // size.
                int PagetCount = RoomAreaItemaModel.RoomAreaParameter.i_printer_amount.Value;
                this.cmbPrintPageCount.SelectedIndex = PagetCount - 1;
                // The printer is matched by exact name; if it isn't installed on this machine,
                // IndexOf returns -1 and no printer is selected.
                this.cmbPrinterName.SelectedIndex = this.cmbPrinterName.Items.IndexOf(this.RoomAreaItemaModel.RoomAreaParameter.v_printer_name);
                // Only type 1 (client printing) checks the box; any other value leaves it
                // unchecked.
                this.cbPrintMode.IsChecked = RoomAreaItemaModel.RoomAreaParameter.i_printer_type.Value == 1;
                this.cmbCasherBill.SelectedIndex = RoomAreaItemaModel.RoomAreaParameter.i_printer_selsect_page.Value;
            }
            else
            {
                // No stored setting for this area yet, so the first entries serve as defaults.
                this.cmbPrintPageCount.SelectedIndex = 0;
                this.cmbPrinterName.SelectedIndex = 0;
                this.cbPrintMode.IsChecked = false;
                this.cmbCasherBill.SelectedIndex = 0;
            }

        }
        /// <summary>
        /// 保存点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            bool flag = false;
            // This site number is what gets written into v_mac, tying the saved setting to this
            // workstation.
            string siteno = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());
            if (this.RoomAreaItemaModel.RoomAreaParameter != null)
            {
                int pageCount = 0;
                // The entries are size labels such as "3.6*8.4(58*76)", not integers, so the stored
                // value is the selected position plus one, matching what Loaded expects.
                pageCount = this.cmbPrintPageCount.SelectedIndex + 1;
                this.RoomAreaItemaModel.RoomAreaParameter.i_printer_amount = (int)pageCount;
                // With no printer selected, SelectedValue is null and Convert.ToString yields an
                // empty string.
                this.RoomAreaItemaModel.RoomAreaParameter.v_printer_name = Convert.ToString(this.cmbPrinterName.SelectedValue);
                this.RoomAreaItemaModel.RoomAreaParameter.i_printer_type = this.cbPrintMode.IsChecked.GetValueOrDefault() ? 1 : 0;//0：直接铅印；1：客户端打印
                this.RoomAreaItemaModel.RoomAreaParameter.i_printer_selsect_page = this.cmbCasherBill.SelectedIndex;
                this.RoomAreaItemaModel.RoomAreaParameter.v_mac = siteno;
                this.RoomAreaItemaModel.RoomAreaParameter.i_operater_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                this.RoomAreaItemaModel.RoomAreaParameter.v_operater = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                // RoomAreaPrintWindow looks parameters up with this same type value 1, so both
                // places must agree.
                this.RoomAreaItemaModel.RoomAreaParameter.i_type = 1;
                // This updates the model object the list window passed in, so its row changes even
                // before the reload.
                flag = GarviTro.BLL.BaseDataManagement.HandManager.Instance.UpdateHandTypeParameter(this.RoomAreaItemaModel.RoomAreaParameter);
            }
            else
            {
                // There is no record for this area and site yet, so a new one is built and keyed
                // by the area's pk and name.
                GarviTro.base_hand_type_parameter parameter = new GarviTro.base_hand_type_parameter();
                parameter.i_hand_type_pk = this.RoomAreaItemaModel.RoomArea.pk;
                parameter.v_hand_type_name = this.RoomAreaItemaModel.RoomArea.v_name;
                int pageCount = 0;
                pageCount = this.cmbPrintPageCount.SelectedIndex + 1;
                parameter.i_printer_amount = (int)pageCount;
                parameter.v_printer_name = Convert.ToString(this.cmbPrinterName.SelectedValue);
                parameter.i_printer_type = this.cbPrintMode.IsChecked.GetValueOrDefault() ? 1 : 0;//0：直接铅印；1：客户端打印
                parameter.i_printer_selsect_page = this.cmbCasherBill.SelectedIndex;
                parameter.v_mac = siteno;
                parameter.i_operater_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                parameter.v_operater = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                parameter.i_type = 1;
                flag = GarviTro.BLL.BaseDataManagement.HandManager.Instance.AddHandTypeParameter(parameter);
            }
            // If saving fails, no message is shown and the window stays open.
            if (flag)
            {
                Xceed.Wpf.Toolkit.MessageBox.Show("保存成功", "提示");
                this.Close();
            }
        }
    }
}
