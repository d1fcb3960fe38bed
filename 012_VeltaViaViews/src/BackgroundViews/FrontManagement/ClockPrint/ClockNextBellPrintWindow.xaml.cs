/*
 * Edits the printer setting of one room area for this client site, in a modal dialog. The
 * constructor fills the printer list from the local system printers and adds fixed page-count and
 * receipt-mode options. On load, the controls are filled from RoomAreaItemaModel's existing
 * parameter, or from defaults when there is none. Saving either updates that parameter in place or
 * creates a new type-3 record keyed by the room area, then closes the window on success.
 * RoomAreaItemaModel, and IsClockOrMove if wanted, must be set before the window is shown, because
 * the Loaded handler reads them.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace VeltaVia.Views.BackgroundViews.FrontManagement.ClockPrint
{
    /// <summary>
    /// 区域时钟下钟单专用打印机设置
    /// </summary>
    public partial class ClockNextBellPrintWindow : FenteTia.Template.WindowBase
    {
        /// <summary>
        /// 打印机设置
        /// </summary>
        public VeltaVia.Views.BackgroundViews.FrontManagement.ClockTreasure.RoomAreaItemInfo RoomAreaItemaModel { get; set; }
        /// <summary>
        /// 是否为换房单打印设置
        /// </summary>
        public bool IsClockOrMove = false;
        /// <summary>
        /// The combo boxes are created by InitializeComponent, so filling them must come after it.
        /// </summary>
        public ClockNextBellPrintWindow()
        {
            RuntimeSupport.RuntimeInitializer.Initialize();
            InitializeComponent();
            LoadPrinters();
            this.cmbPrintPageCount.Items.Clear();
            // The items run from "1页" to "5页", so index = page count − 1: a stored amount of 3
            // selects index 2, and saving trims "页" from "3页" to get 3 again.
            this.cmbPrintPageCount.Items.Add("1页");
            this.cmbPrintPageCount.Items.Add("2页");
            this.cmbPrintPageCount.Items.Add("3页");
            this.cmbPrintPageCount.Items.Add("4页");
            this.cmbPrintPageCount.Items.Add("5页");
            this.cmbPrintPageCount.SelectedIndex = 0;

            // Index 0 is the A4 ticket-count mode and index 1 prints a ticket for all pages. The
            // index itself is what gets stored in i_printer_selsect_page.
            this.cmbCasherBill.Items.Add("A4小票张数");
            this.cmbCasherBill.Items.Add("全部页打印小票");
            this.cmbCasherBill.SelectedItem = "A4小票张数";
        }
        /// <summary>
        /// 加载打印机属性
        /// </summary>
        private void LoadPrinters()
        {
            try
            {
                // If listing printers throws, a message is shown and the printer list stays empty,
                // so save stops at its "choose a printer" check.
                var printers = ElmeVia.Modules.DeviceManager.LocalSystemPrinter.GetLocalPrinters();
                foreach (var item in printers)
                {
                    this.cmbNextBellPrint.Items.Add(item);
                }
            }
            catch (Exception)
            {
                MessageBoxHelper.ShowDialog("获取系统打印机异常！", "提示");
            }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // When set, only the group header and window title change to the room-change slip
            // wording; the fields and saved type stay the same.
            if (IsClockOrMove)
            {
                this.gbName.Header = "换房单打印设置";
                this.WindowTitle = "打印机设置/ 换房单";
            }
            if (this.RoomAreaItemaModel.RoomAreaParameter != null)
            {
                int page = this.RoomAreaItemaModel.RoomAreaParameter.i_printer_amount.Value;
                this.cmbPrintPageCount.SelectedIndex = page - 1;
                // IndexOf returns -1 when the saved printer name is no longer installed, which
                // leaves no printer selected, and save then asks the user to choose one.
                this.cmbNextBellPrint.SelectedIndex = this.cmbNextBellPrint.Items.IndexOf(this.RoomAreaItemaModel.RoomAreaParameter.v_printer_name);
                // A checked box means printer type 1, which the setting list shows as a regular
                // printer; unchecked means 0, thermal.
                this.cbNextBellPrintBill.IsChecked = this.RoomAreaItemaModel.RoomAreaParameter.i_printer_type.Value == 1 ? true : false;
                this.cmbCasherBill.SelectedIndex = this.RoomAreaItemaModel.RoomAreaParameter.i_printer_selsect_page.Value;
            }
            else
            {
                this.cmbPrintPageCount.SelectedIndex = 0;
                // With no saved parameter, the first installed printer is preselected if there is
                // one.
                this.cmbNextBellPrint.SelectedIndex = 0;
                this.cbNextBellPrintBill.IsChecked = false;
                this.cmbCasherBill.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // This stays false if the business call fails, and then the window stays open without
            // a message.
            bool isSave = false;
            if (this.cmbNextBellPrint.SelectedValue == null)
            {
                MessageBoxHelper.ShowDialog("请选择打印机！", "提示");
                return;
            }
            // The site number comes from the MAC address in the same way ClockNextBellPrintSetting
            // looks records up, so the saved record will be found by that list.
            string mac = GarviTro.BLL.BaseDataManagement.ClientSiteManager.Instance.getSiteNoByMac(QuaviNex.Common.GetSystemInfo.GetMacAddress());

            // The update path changes the parameter object shared with the setting list; that list
            // reloads from storage once the dialog closes.
            if (this.RoomAreaItemaModel.RoomAreaParameter != null)
            {
                int printPage = 0;
                // If parsing fails, TryParse leaves printPage at 0, but the fixed "N页" items
                // always parse.
                int.TryParse(this.cmbPrintPageCount.SelectedValue.ToString().TrimEnd('页'), out printPage);
                this.RoomAreaItemaModel.RoomAreaParameter.i_printer_amount = printPage;
                // SelectedValue was checked for null at the start of this method.
                this.RoomAreaItemaModel.RoomAreaParameter.v_printer_name = this.cmbNextBellPrint.SelectedValue.ToString();
                this.RoomAreaItemaModel.RoomAreaParameter.i_printer_type = this.cbNextBellPrintBill.IsChecked == true ? 1 : 0;
                this.RoomAreaItemaModel.RoomAreaParameter.i_printer_selsect_page = this.cmbCasherBill.SelectedIndex;
                this.RoomAreaItemaModel.RoomAreaParameter.v_mac = mac;
                this.RoomAreaItemaModel.RoomAreaParameter.i_operater_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                this.RoomAreaItemaModel.RoomAreaParameter.v_operater = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                this.RoomAreaItemaModel.RoomAreaParameter.i_type = 3;//区域时钟打印机设置
                isSave = GarviTro.BLL.BaseDataManagement.HandManager.Instance.UpdateHandTypeParameter(this.RoomAreaItemaModel.RoomAreaParameter);
            }
            else
            {
                // A new record is tied to the room area by its pk and name, the same pk the
                // setting list passes when looking it up.
                var HandTypeParameter = new GarviTro.base_hand_type_parameter();
                HandTypeParameter.i_hand_type_pk = this.RoomAreaItemaModel.RoomArea.pk;
                HandTypeParameter.v_hand_type_name = this.RoomAreaItemaModel.RoomArea.v_name;

                int printPage = 0;
                int.TryParse(this.cmbPrintPageCount.SelectedValue.ToString().TrimEnd('页'), out printPage);
                HandTypeParameter.i_printer_amount = printPage;
                HandTypeParameter.v_printer_name = this.cmbNextBellPrint.SelectedValue.ToString();
                HandTypeParameter.i_printer_type = this.cbNextBellPrintBill.IsChecked == true ? 1 : 0;
                HandTypeParameter.i_printer_selsect_page = this.cmbCasherBill.SelectedIndex;
                HandTypeParameter.v_mac = mac;
                HandTypeParameter.i_operater_pk = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.pk;
                HandTypeParameter.v_operater = VeltaVia.Modules.StaticVariables.PublicVariables.CurrentUser.v_name;
                HandTypeParameter.i_type = 3;//区域时钟打印机设置
                isSave = GarviTro.BLL.BaseDataManagement.HandManager.Instance.AddHandTypeParameter(HandTypeParameter);
            }
            // On success the user is told, and the dialog closes, which lets
            // ClockNextBellPrintSetting reload its list.
            if (isSave)
            {
                MessageBoxHelper.ShowDialog("打印机设置成功！", "提示");
                this.Close();
            }
        }
    }
}
